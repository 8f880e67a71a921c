/*
 * Lets managed code invoke the Java logger listener's two OnLog overloads and SetClientListener.
 * Each wrapper caches its method ID on first use and turns string arguments into Java local
 * references before the call. It then picks a virtual or a nonvirtual call, depending on whether
 * the instance is exactly the bound type. Every local reference made here is freed in a finally
 * block, even when the Java call throws.
 */
using System;
using Android.Runtime;

namespace Norlavia {
	// The wrappers InternalLoggerListener lacked for the Java methods whose callbacks it has.
	public partial class InternalLoggerListener {

		[Register ("OnLog", "(ILjava/lang/String;)V", "GetOnLog_ILjava_lang_String_Handler")]
		public virtual unsafe void OnLog (int p0, string p1)
		{
			// Looked up on class_ref on the first call and reused afterwards. The overloads keep
			// separate IDs because JNI tells them apart by signature.
			if (id_OnLog_ILjava_lang_String_ == IntPtr.Zero)
				id_OnLog_ILjava_lang_String_ = JNIEnv.GetMethodID (class_ref, "OnLog", "(ILjava/lang/String;)V");
			IntPtr native_p1 = JNIEnv.NewString (p1);
			try {
				// For the bound type the call dispatches virtually. For a managed subclass it
				// calls the Java implementation on ThresholdClass directly, so a subclass override
				// that calls base does not loop back into itself through Java.
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod (Handle, id_OnLog_ILjava_lang_String_, new JValue (p0), new JValue (native_p1));
				else
					JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "OnLog", "(ILjava/lang/String;)V"), new JValue (p0), new JValue (native_p1));
			} finally {
				// Released even if Java throws, so frequent logging does not fill the local
				// reference table.
				JNIEnv.DeleteLocalRef (native_p1);
			}
		}
		[Register ("OnLog", "(ILjava/lang/String;Ljava/lang/String;)V", "GetOnLog_ILjava_lang_String_Ljava_lang_String_Handler")]
		public virtual unsafe void OnLog (int p0, string p1, string p2)
		{
			if (id_OnLog_ILjava_lang_String_Ljava_lang_String_ == IntPtr.Zero)
				id_OnLog_ILjava_lang_String_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "OnLog", "(ILjava/lang/String;Ljava/lang/String;)V");
			IntPtr native_p1 = JNIEnv.NewString (p1);
			// Both strings are created before the try block, and the finally block below releases
			// both of them.
			IntPtr native_p2 = JNIEnv.NewString (p2);
			try {
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod (Handle, id_OnLog_ILjava_lang_String_Ljava_lang_String_, new JValue (p0), new JValue (native_p1), new JValue (native_p2));
				else
					JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "OnLog", "(ILjava/lang/String;Ljava/lang/String;)V"), new JValue (p0), new JValue (native_p1), new JValue (native_p2));
			} finally {
				JNIEnv.DeleteLocalRef (native_p1);
				JNIEnv.DeleteLocalRef (native_p2);
			}
		}
		[Register ("SetClientListener", "(Lcom/norlavia/sdk/api/LoggerListener;Lcom/norlavia/sdk/api/LoggerListener$LogLevel;)V", "GetSetClientListener_Lcom_norlavia_sdk_api_LoggerListener_Lcom_norlavia_sdk_api_LoggerListener_LogLevel_Handler")]
		public virtual unsafe void SetClientListener (global::Norlavia.ILoggerListener p0, global::Norlavia.LoggerListenerLogLevel p1)
		{
			if (id_SetClientListener_Lcom_norlavia_sdk_api_LoggerListener_Lcom_norlavia_sdk_api_LoggerListener_LogLevel_ == IntPtr.Zero)
				id_SetClientListener_Lcom_norlavia_sdk_api_LoggerListener_Lcom_norlavia_sdk_api_LoggerListener_LogLevel_ = JNIEnv.GetMethodID (class_ref, "SetClientListener", "(Lcom/norlavia/sdk/api/LoggerListener;Lcom/norlavia/sdk/api/LoggerListener$LogLevel;)V");
			try {
				// The listener and the level go to Java as their object references. Nothing is
				// created here, so nothing needs to be released.
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod (Handle, id_SetClientListener_Lcom_norlavia_sdk_api_LoggerListener_Lcom_norlavia_sdk_api_LoggerListener_LogLevel_, new JValue (p0), new JValue (p1));
				else
					JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "SetClientListener", "(Lcom/norlavia/sdk/api/LoggerListener;Lcom/norlavia/sdk/api/LoggerListener$LogLevel;)V"), new JValue (p0), new JValue (p1));
			} finally {
			}
		}
	}
}
