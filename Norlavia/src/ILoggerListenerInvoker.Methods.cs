/*
 * Forwards a log call to the Java logger listener's OnLog method, converting the two string
 * arguments into Java strings for the duration of the call.
 */
using System;
using Android.Runtime;

namespace Norlavia {
	// The wrapper methods ILoggerListenerInvoker lacked; each calls the Java method its interface member registers.
	internal partial class ILoggerListenerInvoker {

		public void OnLog (Norlavia.LoggerListenerLogLevel p0, string p1, string p2)
		{
			if (id_OnLog_Lcom_norlavia_sdk_api_LoggerListener_LogLevel_Ljava_lang_String_Ljava_lang_String_ == IntPtr.Zero)
				id_OnLog_Lcom_norlavia_sdk_api_LoggerListener_LogLevel_Ljava_lang_String_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "OnLog", "(Lcom/norlavia/sdk/api/LoggerListener$LogLevel;Ljava/lang/String;Ljava/lang/String;)V");
			// Each string gets its own local reference, and both are freed after the call returns.
			// The level travels as an object handle and needs no conversion.
			IntPtr native_p1 = JNIEnv.NewString (p1);
			IntPtr native_p2 = JNIEnv.NewString (p2);
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_OnLog_Lcom_norlavia_sdk_api_LoggerListener_LogLevel_Ljava_lang_String_Ljava_lang_String_, new JValue (p0), new JValue (native_p1), new JValue (native_p2));
			JNIEnv.DeleteLocalRef (native_p1);
			JNIEnv.DeleteLocalRef (native_p2);
		}
	}
}
