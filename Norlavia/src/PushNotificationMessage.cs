/*
 * Wraps a Java push notification message so managed code can read its payload and property
 * strings, each through a JNI call to the matching Java getter. The class reference and the method
 * IDs are looked up on first use and then kept in static fields that every instance shares. Each
 * getter calls Java virtually or nonvirtually, depending on whether the object's runtime type
 * equals ThresholdType. Each getter also has a static handler and an n_ callback, named in its
 * Register attribute, so that a Java call can reach a managed override. A third callback passes a
 * long from Java on to DestroyNativeObj.
 */
using System;
using System.Text;
using Android.Runtime;

namespace Norlavia
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.norlavia.sdk.api']/class[@name='PushNotificationMessage']"
	[global::Android.Runtime.Register ("com/norlavia/sdk/api/PushNotificationMessage", DoNotGenerateAcw=true)]
	public partial class PushNotificationMessage : global::Java.Lang.Object {


		/// <summary>
		/// Holds the JNI class reference after class_ref first looks it up; while it is zero,
		/// FindClass searches for the class, and afterwards the stored handle is reused.
		/// </summary>
		internal static IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/norlavia/sdk/api/PushNotificationMessage", ref java_class_handle);
			}
		}
		/// <summary>
		/// Nonvirtual calls target this class, so a managed subclass still reaches the Java
		/// implementation of exactly this class.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		/// <summary>
		/// Each getter compares this with GetType(); when they are equal the object is exactly this
		/// wrapper, and an ordinary virtual JNI call is used.
		/// </summary>
		protected override global::System.Type ThresholdType {
			get { return typeof (PushNotificationMessage); }
		}

		/// <summary>
		/// Used when an existing Java object is wrapped; transfer tells the base class how to treat
		/// the incoming reference.
		/// </summary>
		protected PushNotificationMessage (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		static IntPtr id_ctor_Ljava_util_ArrayList_Ljava_lang_String_;
		static IntPtr id_ctor_Ljava_util_ArrayList_Ljava_lang_String_Ljava_lang_String_;

		static Delegate cb_getPayload;
		static IntPtr id_getPayload;

		/// <summary>
		/// Creates the delegate once and keeps it in a static field, so native code never holds a
		/// delegate that has been collected; the Register attribute names this method so the
		/// runtime can find it.
		/// </summary>
		static Delegate GetGetPayloadHandler ()
		{
			if (cb_getPayload == null)
				cb_getPayload = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetPayload);
			return cb_getPayload;
		}

		static IntPtr n_GetPayload (IntPtr jnienv, IntPtr native__this)
		{
			// DoNotTransfer because the reference belongs to the calling Java frame, so the
			// wrapper must not delete it.
			global::Norlavia.PushNotificationMessage __this = global::Java.Lang.Object.GetObject<global::Norlavia.PushNotificationMessage> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// NewString creates a new Java string, which is handed back to Java as the return
			// value.
			return JNIEnv.NewString (__this.Payload);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.api']/class[@name='PushNotificationMessage']/method[@name='getPayload' and count(parameter)=0]"
		public virtual string Payload {
			[Register ("getPayload", "()Ljava/lang/String;", "GetGetPayloadHandler")]
			get {
				// The method ID is resolved on the first read and reused afterwards; zero means it
				// has not been looked up yet.
				if (id_getPayload == IntPtr.Zero)
					id_getPayload = JNIEnv.GetMethodID (class_ref, "getPayload", "()Ljava/lang/String;");
				try {
					// A virtual call from a managed subclass could travel back through
					// n_GetPayload into the override and loop forever, so the else branch calls
					// this class's Java method directly, looking up its ID on ThresholdClass on
					// every call. TransferLocalRef lets GetString free the returned local
					// reference once it has copied the string.
					if (GetType () == ThresholdType)
						return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getPayload), JniHandleOwnership.TransferLocalRef);
					else
						return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getPayload", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		static Delegate cb_getProperty;
		static IntPtr id_getProperty;

		static Delegate GetGetPropertyHandler ()
		{
			if (cb_getProperty == null)
				cb_getProperty = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetProperty);
			return cb_getProperty;
		}

		static IntPtr n_GetProperty (IntPtr jnienv, IntPtr native__this)
		{
			global::Norlavia.PushNotificationMessage __this = global::Java.Lang.Object.GetObject<global::Norlavia.PushNotificationMessage> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.Property);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.api']/class[@name='PushNotificationMessage']/method[@name='getProperty' and count(parameter)=0]"
		public virtual string Property {
			[Register ("getProperty", "()Ljava/lang/String;", "GetGetPropertyHandler")]
			get {
				// Uses the same lazy ID lookup and the same choice between virtual and nonvirtual
				// calls as Payload, here for getProperty.
				if (id_getProperty == IntPtr.Zero)
					id_getProperty = JNIEnv.GetMethodID (class_ref, "getProperty", "()Ljava/lang/String;");
				try {
					if (GetType () == ThresholdType)
						return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getProperty), JniHandleOwnership.TransferLocalRef);
					else
						return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getProperty", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		static Delegate cb_destroyNativeObj_J;
		static IntPtr id_destroyNativeObj_J;

		static Delegate GetDestroyNativeObj_JHandler ()
		{
			if (cb_destroyNativeObj_J == null)
				cb_destroyNativeObj_J = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, long>) n_DestroyNativeObj_J);
			return cb_destroyNativeObj_J;
		}

		/// <summary>
		/// Both this class and NorlaViaClientImpl forward the long value to DestroyNativeObj
		/// without validating it.
		/// </summary>
		static void n_DestroyNativeObj_J (IntPtr jnienv, IntPtr native__this, long p0)
		{
			global::Norlavia.PushNotificationMessage __this = global::Java.Lang.Object.GetObject<global::Norlavia.PushNotificationMessage> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.DestroyNativeObj (p0);
		}

	}

}
