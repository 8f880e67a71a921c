/*
 * Lets managed code call the client's Java methods: one static setter that needs no instance, and
 * instance wrappers that take strings, listeners, plain objects or a long. Each wrapper resolves
 * its method ID on class_ref on first use and caches it. Instance calls dispatch virtually when
 * the object is exactly the bound type, and nonvirtually through ThresholdClass for a managed
 * subclass. Every call returns void, so the only results are any effects Java produces through the
 * listener arguments.
 */
using System;
using Android.Runtime;

namespace Norlavia {
	// The members NorlaViaClientImpl lacked: the wrappers of its Java methods whose callbacks exist.
	public abstract partial class NorlaViaClientImpl {

		// Hands the SDK the application context (MainActivity calls it before any other use).
		[Register ("setContext", "(Landroid/content/Context;)V", "")]
		public static unsafe void SetContext (global::Android.Content.Context p0)
		{
			// Resolved with GetStaticMethodID and called on the class itself, so no client
			// instance is needed.
			if (id_setContext_Landroid_content_Context_ == IntPtr.Zero)
				id_setContext_Landroid_content_Context_ = JNIEnv.GetStaticMethodID (class_ref, "setContext", "(Landroid/content/Context;)V");
			// The context goes to Java as its object reference.
			JNIEnv.CallStaticVoidMethod (class_ref, id_setContext_Landroid_content_Context_, new JValue (p0));
		}

		[Register ("attach", "(Ljava/lang/Object;)V", "GetAttach_Ljava_lang_Object_Handler")]
		protected virtual unsafe void Attach (global::Java.Lang.Object p0)
		{
			// Protected, so it is reachable only from subclasses. The argument can be any Java
			// object, matching the java.lang.Object parameter.
			if (id_attach_Ljava_lang_Object_ == IntPtr.Zero)
				id_attach_Ljava_lang_Object_ = JNIEnv.GetMethodID (class_ref, "attach", "(Ljava/lang/Object;)V");
			try {
				// The nonvirtual branch keeps a managed subclass that overrides this method and
				// calls base from being dispatched back into its own override.
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod (Handle, id_attach_Ljava_lang_Object_, new JValue (p0));
				else
					JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "attach", "(Ljava/lang/Object;)V"), new JValue (p0));
			} finally {
			}
		}
		[Register ("authorizeClient", "(Ljava/lang/String;Lcom/norlavia/sdk/interfaces/norlaViaSdkResultListener;)V", "GetAuthorizeClient_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_Handler")]
		public virtual unsafe void AuthorizeClient (string p0, global::Norlavia.INorlaViaSdkResultListener p1)
		{
			if (id_authorizeClient_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_ == IntPtr.Zero)
				id_authorizeClient_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_ = JNIEnv.GetMethodID (class_ref, "authorizeClient", "(Ljava/lang/String;Lcom/norlavia/sdk/interfaces/norlaViaSdkResultListener;)V");
			// The managed string becomes a Java local reference here, and the finally block
			// releases it whether or not the call throws.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod (Handle, id_authorizeClient_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_, new JValue (native_p0), new JValue (p1));
				else
					JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "authorizeClient", "(Ljava/lang/String;Lcom/norlavia/sdk/interfaces/norlaViaSdkResultListener;)V"), new JValue (native_p0), new JValue (p1));
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}
		[Register ("destroyNativeObj", "(J)V", "GetDestroyNativeObj_JHandler")]
		protected virtual unsafe void DestroyNativeObj (long p0)
		{
			// p0 is passed unchanged as a jlong, matching the J in the signature. Changing its
			// type would also require changing both signature strings.
			if (id_destroyNativeObj_J == IntPtr.Zero)
				id_destroyNativeObj_J = JNIEnv.GetMethodID (class_ref, "destroyNativeObj", "(J)V");
			try {
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod (Handle, id_destroyNativeObj_J, new JValue (p0));
				else
					JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "destroyNativeObj", "(J)V"), new JValue (p0));
			} finally {
			}
		}
		[Register ("updateConfig", "(Lcom/norlavia/sdk/interfaces/norlaViaSdkResultListener;)V", "GetUpdateConfig_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_Handler")]
		public virtual unsafe void UpdateConfig (global::Norlavia.INorlaViaSdkResultListener p0)
		{
			// Same caching and dispatch as the other instance wrappers. The listener is passed as
			// its Java reference.
			if (id_updateConfig_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_ == IntPtr.Zero)
				id_updateConfig_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_ = JNIEnv.GetMethodID (class_ref, "updateConfig", "(Lcom/norlavia/sdk/interfaces/norlaViaSdkResultListener;)V");
			try {
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod (Handle, id_updateConfig_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_, new JValue (p0));
				else
					JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "updateConfig", "(Lcom/norlavia/sdk/interfaces/norlaViaSdkResultListener;)V"), new JValue (p0));
			} finally {
			}
		}
	}
}
