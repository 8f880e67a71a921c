/*
 * Presents a Java participant object to managed code through its ID string and its participant
 * type, and lets Java read those same values from a managed implementation. The constructor checks
 * the handle against the participant class and keeps a global reference to the object's concrete
 * class. The property getters resolve their Java getters against that class on first use. The
 * static n_ methods serve the reverse calls through delegates created once per type.
 */
using System;
using Android.Runtime;

namespace Norlavia {

	// The invoker that IParticipant's [Register] names: a Java object seen as IParticipant (missing from the generated binding).
	[global::Android.Runtime.Register ("com/norlavia/sdk/interfaces/Participant", DoNotGenerateAcw=true)]
	internal partial class IParticipantInvoker : global::Java.Lang.Object, IParticipant {

		/// <summary>
		/// Used only by Validate, to test each handle before it is wrapped.
		/// </summary>
		static IntPtr java_class_ref = JNIEnv.FindClass ("com/norlavia/sdk/interfaces/Participant");

		IntPtr class_ref;

		public static IParticipant GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<IParticipant> (handle, transfer);
		}

		/// <summary>
		/// Rejects a handle of any other class with an InvalidCastException that carries both class
		/// names, before the base constructor keeps the handle.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
							JNIEnv.GetClassNameFromInstance (handle), "com.norlavia.sdk.interfaces.Participant"));
			return handle;
		}

		/// <summary>
		/// Releases the owned global class reference once and zeroes it, so a repeated Dispose does
		/// nothing extra, before base disposal runs.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if (class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (class_ref);
			class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		/// <summary>
		/// The class is fetched as a local reference and copied to a global one, so it stays usable
		/// for the lazy method lookups in the getters.
		/// </summary>
		public IParticipantInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
			class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (IParticipantInvoker); }
		}

		static Delegate cb_getID;

		/// <summary>
		/// The delegate is made once and kept in a static field. Func&lt;IntPtr, IntPtr, IntPtr&gt;
		/// matches a no-argument getter that returns an object: JNIEnv, this, and the returned
		/// handle.
		/// </summary>
		static Delegate GetGetIDHandler ()
		{
			if (cb_getID == null)
				cb_getID = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetID);
			return cb_getID;
		}

		/// <summary>
		/// Finds the managed peer without taking ownership of native__this and returns its ID as a
		/// new Java string, which Java takes as the getter's result.
		/// </summary>
		static IntPtr n_GetID (IntPtr jnienv, IntPtr native__this)
		{
			IParticipant __this = global::Java.Lang.Object.GetObject<IParticipant> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.ID);
		}

		IntPtr id_getID;
		static Delegate cb_getType;

		static Delegate GetGetTypeHandler ()
		{
			if (cb_getType == null)
				cb_getType = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetType);
			return cb_getType;
		}

		/// <summary>
		/// Returns a new local reference to the Java object behind the managed Type, which Java
		/// takes as the getter's result.
		/// </summary>
		static IntPtr n_GetType (IntPtr jnienv, IntPtr native__this)
		{
			IParticipant __this = global::Java.Lang.Object.GetObject<IParticipant> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.Type);
		}

		IntPtr id_getType;
		public string ID {
			get {
				// The descriptor ()Ljava/lang/String; means no arguments and a String result. The
				// ID is cached in this instance's field after the first lookup.
				if (id_getID == IntPtr.Zero)
					id_getID = JNIEnv.GetMethodID (class_ref, "getID", "()Ljava/lang/String;");
				string __ret = JNIEnv.GetString (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_getID), JniHandleOwnership.TransferLocalRef);
				return __ret;
			}
		}

		public global::Norlavia.ParticipantParticipantType Type {
			get {
				if (id_getType == IntPtr.Zero)
					id_getType = JNIEnv.GetMethodID (class_ref, "getType", "()Lcom/norlavia/sdk/interfaces/Participant$ParticipantType;");
				// The Java return value is a local reference passed with TransferLocalRef, so the
				// returned wrapper takes it over.
				global::Norlavia.ParticipantParticipantType __ret = global::Java.Lang.Object.GetObject<global::Norlavia.ParticipantParticipantType> (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_getType), JniHandleOwnership.TransferLocalRef);
				return __ret;
			}
		}

	}

}

