/*
 * Adds Login to IAccountInvoker: it looks up the Java login method on first use and then calls it
 * on the wrapped object with the string and the listener.
 */
using System;
using Android.Runtime;

namespace Norlavia {
	// The wrapper methods IAccountInvoker lacked; each calls the Java method its interface member registers.
	internal partial class IAccountInvoker {

		public void Login (string p0, Norlavia.INorlaViaSdkResultListener p1)
		{
			if (id_login_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_ == IntPtr.Zero)
				id_login_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_ = JNIEnv.GetMethodID (class_ref, "login", "(Ljava/lang/String;Lcom/norlavia/sdk/interfaces/norlaViaSdkResultListener;)V");
			// The Java string is a local reference that the call does not keep, so it is deleted
			// as soon as the call returns.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_login_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_, new JValue (native_p0), new JValue (p1));
			JNIEnv.DeleteLocalRef (native_p0);
		}
	}
}
