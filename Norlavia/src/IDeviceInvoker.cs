/*
 * Wraps a Java object that implements the SDK's Device interface and exposes its ID and Name
 * strings to managed code, while also letting Java read those strings from managed
 * implementations. Validation, the global class reference, disposal and the per-instance method-ID
 * caches follow the same pattern as the audio listener invoker.
 */
using System;
using Android.Runtime;

namespace Norlavia {

	// The invoker that IDevice's [Register] names: a Java object seen as IDevice (missing from the generated binding).
	[global::Android.Runtime.Register ("com/norlavia/sdk/interfaces/Device", DoNotGenerateAcw=true)]
	internal partial class IDeviceInvoker : global::Java.Lang.Object, IDevice {

		static IntPtr java_class_ref = JNIEnv.FindClass ("com/norlavia/sdk/interfaces/Device");

		IntPtr class_ref;

		public static IDevice GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<IDevice> (handle, transfer);
		}

		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
							JNIEnv.GetClassNameFromInstance (handle), "com.norlavia.sdk.interfaces.Device"));
			return handle;
		}

		protected override void Dispose (bool disposing)
		{
			if (class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (class_ref);
			class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		public IDeviceInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
			class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (IDeviceInvoker); }
		}

		/// <summary>
		/// Shared delegate for Java's getID callback, created once by GetGetIDHandler and reused by
		/// every later call.
		/// </summary>
		static Delegate cb_getID;

		static Delegate GetGetIDHandler ()
		{
			if (cb_getID == null)
				cb_getID = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetID);
			return cb_getID;
		}

		static IntPtr n_GetID (IntPtr jnienv, IntPtr native__this)
		{
			IDevice __this = global::Java.Lang.Object.GetObject<IDevice> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The new Java string is a local reference handed back to the Java caller as the
			// return value.
			return JNIEnv.NewString (__this.ID);
		}

		/// <summary>
		/// Cached ID of the Java getID method, used by the ID property; zero until the first read.
		/// </summary>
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
			IDevice __this = global::Java.Lang.Object.GetObject<IDevice> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.Name);
		}

		IntPtr id_getName;
		public string ID {
			get {
				if (id_getID == IntPtr.Zero)
					id_getID = JNIEnv.GetMethodID (class_ref, "getID", "()Ljava/lang/String;");
				// CallObjectMethod yields a local reference; TransferLocalRef lets GetString
				// convert it and then release it, so references do not pile up across reads.
				string __ret = JNIEnv.GetString (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_getID), JniHandleOwnership.TransferLocalRef);
				return __ret;
			}
		}

		public string Name {
			get {
				if (id_getName == IntPtr.Zero)
					id_getName = JNIEnv.GetMethodID (class_ref, "getName", "()Ljava/lang/String;");
				// Name follows the same lookup-then-convert path as ID, with its own cached method
				// ID.
				string __ret = JNIEnv.GetString (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_getName), JniHandleOwnership.TransferLocalRef);
				return __ret;
			}
		}

	}

}

