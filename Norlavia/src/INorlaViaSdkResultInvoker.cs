/*
 * Wraps a Java object that implements the result interface, so managed code can read its
 * description, error result and user-info table. The constructor first checks the object's class,
 * then keeps its runtime class as a global reference in class_ref. Each property getter looks up
 * its Java getter on that class on first use and converts what Java returns. The static n_ methods
 * run the other way: when Java calls a getter on a managed implementation, they find the managed
 * peer and send its property value back as a new local reference.
 */
using System;
using Android.Runtime;

namespace Norlavia {

	// The invoker that INorlaViaSdkResult's [Register] names: a Java object seen as INorlaViaSdkResult (missing from the generated binding).
	[global::Android.Runtime.Register ("com/norlavia/sdk/interfaces/norlaViaSdkResult", DoNotGenerateAcw=true)]
	internal partial class INorlaViaSdkResultInvoker : global::Java.Lang.Object, INorlaViaSdkResult {

		/// <summary>
		/// Resolved once, when the type is first used. Only Validate reads it, to test incoming
		/// handles.
		/// </summary>
		static IntPtr java_class_ref = JNIEnv.FindClass ("com/norlavia/sdk/interfaces/norlaViaSdkResult");

		IntPtr class_ref;

		public static INorlaViaSdkResult GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<INorlaViaSdkResult> (handle, transfer);
		}

		/// <summary>
		/// Runs inside the argument of the base constructor call. A handle whose object does not
		/// implement the interface therefore throws InvalidCastException, naming its actual class,
		/// before any wrapper is built.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
							JNIEnv.GetClassNameFromInstance (handle), "com.norlavia.sdk.interfaces.norlaViaSdkResult"));
			return handle;
		}

		/// <summary>
		/// This instance owns class_ref as a global reference. It is deleted once and then zeroed,
		/// so a second Dispose skips the delete, and only after that does the base release the
		/// object handle.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if (class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (class_ref);
			class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		/// <summary>
		/// GetObjectClass returns the object's concrete class as a local reference, which dies with
		/// the current JNI frame. The global copy stays valid for every later GetMethodID call, and
		/// the local one is deleted at once.
		/// </summary>
		public INorlaViaSdkResultInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
			class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (INorlaViaSdkResultInvoker); }
		}

		static Delegate cb_getDescription;

		/// <summary>
		/// Builds the native-callable delegate once and keeps it in a static field. Repeated
		/// requests therefore share one delegate, and it stays reachable for as long as Java can
		/// call it.
		/// </summary>
		static Delegate GetGetDescriptionHandler ()
		{
			if (cb_getDescription == null)
				cb_getDescription = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetDescription);
			return cb_getDescription;
		}

		/// <summary>
		/// Java owns native__this, hence DoNotTransfer. The returned string is a fresh local
		/// reference that becomes Java's return value.
		/// </summary>
		static IntPtr n_GetDescription (IntPtr jnienv, IntPtr native__this)
		{
			INorlaViaSdkResult __this = global::Java.Lang.Object.GetObject<INorlaViaSdkResult> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.Description);
		}

		IntPtr id_getDescription;
		static Delegate cb_getResult;

		static Delegate GetGetResultHandler ()
		{
			if (cb_getResult == null)
				cb_getResult = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetResult);
			return cb_getResult;
		}

		/// <summary>
		/// Same shape as n_GetDescription. ToLocalJniHandle gives Java a new local reference to the
		/// Java object behind the managed Result.
		/// </summary>
		static IntPtr n_GetResult (IntPtr jnienv, IntPtr native__this)
		{
			INorlaViaSdkResult __this = global::Java.Lang.Object.GetObject<INorlaViaSdkResult> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.Result);
		}

		IntPtr id_getResult;
		static Delegate cb_getUserInfo;

		static Delegate GetGetUserInfoHandler ()
		{
			if (cb_getUserInfo == null)
				cb_getUserInfo = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetUserInfo);
			return cb_getUserInfo;
		}

		static IntPtr n_GetUserInfo (IntPtr jnienv, IntPtr native__this)
		{
			INorlaViaSdkResult __this = global::Java.Lang.Object.GetObject<INorlaViaSdkResult> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.UserInfo);
		}

		IntPtr id_getUserInfo;
		public string Description {
			get {
				// The ID is cached in this instance's id_getDescription, so the lookup runs once
				// per wrapped object.
				if (id_getDescription == IntPtr.Zero)
					id_getDescription = JNIEnv.GetMethodID (class_ref, "getDescription", "()Ljava/lang/String;");
				// CallObjectMethod's local reference is transferred to GetString, which converts
				// it and releases it.
				string __ret = JNIEnv.GetString (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_getDescription), JniHandleOwnership.TransferLocalRef);
				return __ret;
			}
		}

		public global::Norlavia.Sdk_error Result {
			get {
				if (id_getResult == IntPtr.Zero)
					id_getResult = JNIEnv.GetMethodID (class_ref, "getResult", "()Lcom/norlavia/sdk/api/sdk_error;");
				// TransferLocalRef hands the reference to the wrapper that GetObject returns, so
				// no stray local reference remains after the getter.
				global::Norlavia.Sdk_error __ret = global::Java.Lang.Object.GetObject<global::Norlavia.Sdk_error> (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_getResult), JniHandleOwnership.TransferLocalRef);
				return __ret;
			}
		}

		public global::Java.Util.Hashtable UserInfo {
			get {
				if (id_getUserInfo == IntPtr.Zero)
					id_getUserInfo = JNIEnv.GetMethodID (class_ref, "getUserInfo", "()Ljava/util/Hashtable;");
				// The descriptor ()Ljava/util/Hashtable; means no arguments and a Hashtable
				// result, which is wrapped in the same way as Result.
				global::Java.Util.Hashtable __ret = global::Java.Lang.Object.GetObject<global::Java.Util.Hashtable> (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_getUserInfo), JniHandleOwnership.TransferLocalRef);
				return __ret;
			}
		}

	}

}

