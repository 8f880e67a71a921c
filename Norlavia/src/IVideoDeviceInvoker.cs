/*
 * Wraps a Java object that implements the video device interface so managed code can use it as
 * IVideoDevice. It also supplies the static callbacks through which Java can call into a managed
 * IVideoDevice. The constructor checks the handle against the interface class, then keeps a global
 * reference to the object's concrete class. Every outgoing call looks up its method ID on that
 * class the first time, caches it per instance, and invokes it on Handle. Incoming calls run the
 * other way: a handler getter builds one delegate and keeps it, and the n_ method it wraps finds
 * the managed peer and turns the result into a JNI value.
 */
using System;
using Android.Runtime;

namespace Norlavia {

	// The invoker that IVideoDevice's [Register] names: a Java object seen as IVideoDevice (missing from the generated binding).
	[global::Android.Runtime.Register ("com/norlavia/sdk/interfaces/VideoDevice", DoNotGenerateAcw=true)]
	internal partial class IVideoDeviceInvoker : global::Java.Lang.Object, IVideoDevice {

		/// <summary>
		/// Resolved once, when the type is first used. Only Validate reads it, to test whether a
		/// handle implements the interface.
		/// </summary>
		static IntPtr java_class_ref = JNIEnv.FindClass ("com/norlavia/sdk/interfaces/VideoDevice");

		/// <summary>
		/// Global reference to the wrapped object's own class, set in the constructor and cleared
		/// by Dispose. Method IDs are looked up on this class rather than on the interface.
		/// </summary>
		IntPtr class_ref;

		public static IVideoDevice GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<IVideoDevice> (handle, transfer);
		}

		/// <summary>
		/// Runs as the base constructor's argument, so a handle of the wrong class throws
		/// InvalidCastException before any wrapper takes ownership of it.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
							JNIEnv.GetClassNameFromInstance (handle), "com.norlavia.sdk.interfaces.VideoDevice"));
			return handle;
		}

		protected override void Dispose (bool disposing)
		{
			// The zero check together with the reset below turns a second Dispose into a no-op,
			// instead of deleting the same global reference twice.
			if (class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (class_ref);
			class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		public IVideoDeviceInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// GetObjectClass returns a local reference that would not outlive the current JNI
			// frame. It is promoted to a global one, and the local reference is freed at once.
			IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
			class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (IVideoDeviceInvoker); }
		}

		/// <summary>
		/// Created on the first request and reused afterwards, so each callback has a single
		/// delegate for the life of the process.
		/// </summary>
		static Delegate cb_getAvailableResolutions;

		static Delegate GetGetAvailableResolutionsHandler ()
		{
			if (cb_getAvailableResolutions == null)
				cb_getAvailableResolutions = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetAvailableResolutions);
			return cb_getAvailableResolutions;
		}

		static IntPtr n_GetAvailableResolutions (IntPtr jnienv, IntPtr native__this)
		{
			// DoNotTransfer because the handle belongs to the Java caller; the managed wrapper
			// must not free it.
			IVideoDevice __this = global::Java.Lang.Object.GetObject<IVideoDevice> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The managed list is copied into a Java list and returned as a local reference, which
			// becomes the Java method's return value.
			return global::Android.Runtime.JavaList<global::Norlavia.VideoControllerResolutionLevel>.ToLocalJniHandle (__this.AvailableResolutions);
		}

		/// <summary>
		/// Zero until AvailableResolutions is first read. It is held per instance because it is
		/// resolved against this instance's class_ref.
		/// </summary>
		IntPtr id_getAvailableResolutions;
		static Delegate cb_isResolutionSupported_Lcom_norlavia_sdk_interfaces_VideoController_ResolutionLevel_;

		static Delegate GetIsResolutionSupported_Lcom_norlavia_sdk_interfaces_VideoController_ResolutionLevel_Handler ()
		{
			if (cb_isResolutionSupported_Lcom_norlavia_sdk_interfaces_VideoController_ResolutionLevel_ == null)
				cb_isResolutionSupported_Lcom_norlavia_sdk_interfaces_VideoController_ResolutionLevel_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, bool>) n_IsResolutionSupported_Lcom_norlavia_sdk_interfaces_VideoController_ResolutionLevel_);
			return cb_isResolutionSupported_Lcom_norlavia_sdk_interfaces_VideoController_ResolutionLevel_;
		}

		static bool n_IsResolutionSupported_Lcom_norlavia_sdk_interfaces_VideoController_ResolutionLevel_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			IVideoDevice __this = global::Java.Lang.Object.GetObject<IVideoDevice> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The enum argument is wrapped the same way, without taking ownership of the caller's
			// reference.
			global::Norlavia.VideoControllerResolutionLevel p0 = global::Java.Lang.Object.GetObject<global::Norlavia.VideoControllerResolutionLevel> (native_p0, JniHandleOwnership.DoNotTransfer);
			return __this.IsResolutionSupported (p0);
		}

		IntPtr id_isResolutionSupported_Lcom_norlavia_sdk_interfaces_VideoController_ResolutionLevel_;
		public bool IsResolutionSupported (global::Norlavia.VideoControllerResolutionLevel p0)
		{
			// The signature string must match the Java declaration exactly, or GetMethodID finds
			// no method.
			if (id_isResolutionSupported_Lcom_norlavia_sdk_interfaces_VideoController_ResolutionLevel_ == IntPtr.Zero)
				id_isResolutionSupported_Lcom_norlavia_sdk_interfaces_VideoController_ResolutionLevel_ = JNIEnv.GetMethodID (class_ref, "isResolutionSupported", "(Lcom/norlavia/sdk/interfaces/VideoController$ResolutionLevel;)Z");
			// p0 goes to Java as its object reference, and the jboolean result is returned
			// unchanged.
			bool __ret = JNIEnv.CallBooleanMethod (((global::Java.Lang.Object) this).Handle, id_isResolutionSupported_Lcom_norlavia_sdk_interfaces_VideoController_ResolutionLevel_, new JValue (p0));
			return __ret;
		}

		static Delegate cb_getID;

		static Delegate GetGetIDHandler ()
		{
			if (cb_getID == null)
				cb_getID = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetID);
			return cb_getID;
		}

		static IntPtr n_GetID (IntPtr jnienv, IntPtr native__this)
		{
			IVideoDevice __this = global::Java.Lang.Object.GetObject<IVideoDevice> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// NewString creates a fresh Java string as a local reference, and that reference is
			// handed back to Java as the result.
			return JNIEnv.NewString (__this.ID);
		}

		IntPtr id_getID;
		static Delegate cb_getName;

		static Delegate GetGetNameHandler ()
		{
			if (cb_getName == null)
				cb_getName = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetName);
			return cb_getName;
		}

		static IntPtr n_GetName (IntPtr jnienv, IntPtr native__this)
		{
			IVideoDevice __this = global::Java.Lang.Object.GetObject<IVideoDevice> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.Name);
		}

		IntPtr id_getName;
		public global::System.Collections.Generic.IList<global::Norlavia.VideoControllerResolutionLevel> AvailableResolutions {
			get {
				if (id_getAvailableResolutions == IntPtr.Zero)
					id_getAvailableResolutions = JNIEnv.GetMethodID (class_ref, "getAvailableResolutions", "()Ljava/util/ArrayList;");
				// TransferLocalRef lets the list wrapper take over the local reference that the
				// call returned and release it later.
				global::System.Collections.Generic.IList<global::Norlavia.VideoControllerResolutionLevel> __ret = global::Android.Runtime.JavaList<global::Norlavia.VideoControllerResolutionLevel>.FromJniHandle (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_getAvailableResolutions), JniHandleOwnership.TransferLocalRef);
				return __ret;
			}
		}

		public string ID {
			get {
				if (id_getID == IntPtr.Zero)
					id_getID = JNIEnv.GetMethodID (class_ref, "getID", "()Ljava/lang/String;");
				// The Java string is copied into a managed string, and its local reference is
				// released as part of the conversion.
				string __ret = JNIEnv.GetString (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_getID), JniHandleOwnership.TransferLocalRef);
				return __ret;
			}
		}

		public string Name {
			get {
				if (id_getName == IntPtr.Zero)
					id_getName = JNIEnv.GetMethodID (class_ref, "getName", "()Ljava/lang/String;");
				// Works the same way as ID, but reads getName.
				string __ret = JNIEnv.GetString (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_getName), JniHandleOwnership.TransferLocalRef);
				return __ret;
			}
		}

	}

}

