/*
 * Bridges the result-listener interface in both directions. When managed code calls OnResult on
 * this invoker, the call is forwarded to the Java listener's onResult through a method ID cached
 * on class_ref. When Java calls onResult on a managed listener, the call enters through the static
 * n_ method, which looks up the managed listener and the result argument and invokes OnResult.
 * Construction validates the handle and keeps a global reference to its class, and Dispose
 * releases it.
 */
using System;
using Android.Runtime;

namespace Norlavia {

	// The invoker that INorlaViaSdkResultListener's [Register] names: a Java object seen as INorlaViaSdkResultListener (missing from the generated binding).
	[global::Android.Runtime.Register ("com/norlavia/sdk/interfaces/norlaViaSdkResultListener", DoNotGenerateAcw=true)]
	internal partial class INorlaViaSdkResultListenerInvoker : global::Java.Lang.Object, INorlaViaSdkResultListener {

		/// <summary>
		/// Looked up once per type and used only by Validate.
		/// </summary>
		static IntPtr java_class_ref = JNIEnv.FindClass ("com/norlavia/sdk/interfaces/norlaViaSdkResultListener");

		IntPtr class_ref;

		public static INorlaViaSdkResultListener GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<INorlaViaSdkResultListener> (handle, transfer);
		}

		/// <summary>
		/// Throws InvalidCastException, naming both classes, for a handle that is not a result
		/// listener.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
							JNIEnv.GetClassNameFromInstance (handle), "com.norlavia.sdk.interfaces.norlaViaSdkResultListener"));
			return handle;
		}

		/// <summary>
		/// Deletes the owned class reference once and zeroes it, so repeated disposal does not
		/// delete it twice.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if (class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (class_ref);
			class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		/// <summary>
		/// Validate runs before the base constructor stores the handle. The class reference
		/// obtained afterwards is promoted to a global reference so it outlives this call.
		/// </summary>
		public INorlaViaSdkResultListenerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
			class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (INorlaViaSdkResultListenerInvoker); }
		}

		static Delegate cb_onResult_Lcom_norlavia_sdk_interfaces_norlaViaSdkResult_;

		/// <summary>
		/// Created on first request and held in a static field, so one delegate stays reachable
		/// while Java may invoke it. The Action takes JNIEnv, this and one object handle, which
		/// matches the void onResult(result) descriptor.
		/// </summary>
		static Delegate GetOnResult_Lcom_norlavia_sdk_interfaces_norlaViaSdkResult_Handler ()
		{
			if (cb_onResult_Lcom_norlavia_sdk_interfaces_norlaViaSdkResult_ == null)
				cb_onResult_Lcom_norlavia_sdk_interfaces_norlaViaSdkResult_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_OnResult_Lcom_norlavia_sdk_interfaces_norlaViaSdkResult_);
			return cb_onResult_Lcom_norlavia_sdk_interfaces_norlaViaSdkResult_;
		}

		/// <summary>
		/// Neither incoming reference belongs to this method, so both objects are obtained with
		/// DoNotTransfer and Java remains responsible for releasing them.
		/// </summary>
		static void n_OnResult_Lcom_norlavia_sdk_interfaces_norlaViaSdkResult_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			INorlaViaSdkResultListener __this = global::Java.Lang.Object.GetObject<INorlaViaSdkResultListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Norlavia.INorlaViaSdkResult p0 = global::Java.Lang.Object.GetObject<global::Norlavia.INorlaViaSdkResult> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.OnResult (p0);
		}

		IntPtr id_onResult_Lcom_norlavia_sdk_interfaces_norlaViaSdkResult_;
		public void OnResult (global::Norlavia.INorlaViaSdkResult p0)
		{
			if (id_onResult_Lcom_norlavia_sdk_interfaces_norlaViaSdkResult_ == IntPtr.Zero)
				id_onResult_Lcom_norlavia_sdk_interfaces_norlaViaSdkResult_ = JNIEnv.GetMethodID (class_ref, "onResult", "(Lcom/norlavia/sdk/interfaces/norlaViaSdkResult;)V");
			// The result is passed by its Java handle, so the Java listener receives the same
			// object that was passed in.
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_onResult_Lcom_norlavia_sdk_interfaces_norlaViaSdkResult_, new JValue (p0));
		}

	}

}

