/*
 * Lets .NET code use a Java object that implements com/norlavia/sdk/interfaces/VideoController
 * through the managed IVideoController interface, and lets Java calls reach a managed
 * implementation. In the managed-to-Java direction, each property or method looks up its JNI
 * method ID on first use, caches it per instance, and invokes it on the wrapped handle with JNIEnv
 * calls. In the Java-to-managed direction, the static n_* callbacks resolve the managed
 * IVideoController behind the native this pointer, convert the arguments, and forward the call.
 * Each Get*Handler method builds its callback delegate once and keeps it in a static field. The
 * constructor must create the global class_ref before any method lookup, and Dispose releases it.
 */
using MonoAndroid = global::Android;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text;
using Android.Runtime;
using Java.Interop;

namespace Norlavia {
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='VideoController']"
	[global::Android.Runtime.Register ("com/norlavia/sdk/interfaces/VideoController", DoNotGenerateAcw=true)]
	internal partial class IVideoControllerInvoker : global::Java.Lang.Object, global::Norlavia.IVideoController {
		/// <summary>
		/// Loaded once when the type is initialised and shared by all instances; Validate checks
		/// every incoming handle against it, and nothing in this class releases it.
		/// </summary>
		static IntPtr java_class_ref = global::Android.Runtime.JNIEnv.FindClass ("com/norlavia/sdk/interfaces/VideoController");

		/// <summary>
		/// Global reference to the wrapped object's own runtime class, not the interface class.
		/// Every method ID below is resolved against it. It is set in the constructor and cleared
		/// in Dispose.
		/// </summary>
		IntPtr class_ref;

		/// <summary>
		/// Hides the base lookup so callers get the result typed as IVideoController; the ownership
		/// flag is passed through unchanged to Java.Lang.Object.GetObject.
		/// </summary>
		public static new IVideoController GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<Norlavia.IVideoController> (handle, transfer);
		}

		/// <summary>
		/// Runs before the base constructor stores the handle, so an object that does not implement
		/// the Java interface never becomes a wrapper.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			// For a handle whose class is, for example, java.lang.String, this throws an
			// InvalidCastException naming that class and
			// com.norlavia.sdk.interfaces.VideoController.
			if (!global::Android.Runtime.JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						global::Android.Runtime.JNIEnv.GetClassNameFromInstance (handle), "com.norlavia.sdk.interfaces.VideoController"));
			// The handle is returned unchanged so the call can sit inline in the base-constructor
			// argument list.
			return handle;
		}

		/// <summary>
		/// Deletes the global class reference only while it is non-zero and then zeroes it, so a
		/// second Dispose skips the delete. The base class then releases the object handle itself.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if (class_ref != IntPtr.Zero)
				global::Android.Runtime.JNIEnv.DeleteGlobalRef (class_ref);
			// The lazy method lookups further down need a live class_ref, so they belong before
			// this point.
			class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		/// <summary>
		/// The handle is validated first. Ownership handling then follows the transfer flag through
		/// the Java.Lang.Object base.
		/// </summary>
		public IVideoControllerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// GetObjectClass returns a local reference, which is only valid in the current JNI
			// frame, so it cannot be kept in a field as is.
			IntPtr local_ref = JNIEnv.GetObjectClass (((global::Java.Lang.Object) this).Handle);
			// It is promoted to a global reference so that later calls, possibly from other JNI
			// frames, can resolve method IDs against it.
			class_ref = JNIEnv.NewGlobalRef (local_ref);
			// Once the global copy exists, the local reference is freed so it does not take up a
			// slot in the local reference table.
			JNIEnv.DeleteLocalRef (local_ref);
		}

		/// <summary>
		/// Gives the Java.Lang.Object base the concrete Java class of this instance, matching the
		/// class used for all method lookups here.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		/// <summary>
		/// The managed type reported to the base class, paired with ThresholdClass above.
		/// </summary>
		protected override global::System.Type ThresholdType {
			get { return typeof (IVideoControllerInvoker); }
		}


#pragma warning disable 0169

	/// <summary>
	/// Cached delegate for the Java-to-managed getActiveDevice callback. It stays null until
	/// GetGetActiveDeviceHandler first runs and is shared by all instances.
	/// </summary>
	static Delegate cb_getActiveDevice;
#pragma warning restore 0169

		/// <summary>
		/// Creates the wrapped delegate on the first request and returns the same instance on every
		/// later request. JNINativeWrapper.CreateDelegate adapts the static method for calls
		/// arriving across the JNI boundary.
		/// </summary>
		static Delegate GetGetActiveDeviceHandler ()
		{
			if (cb_getActiveDevice == null)
				cb_getActiveDevice = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetActiveDevice);
			return cb_getActiveDevice;
		}

		/// <summary>
		/// Entry point for Java calling getActiveDevice on a managed implementation. jnienv and
		/// native__this come from the JNI caller.
		/// </summary>
		static IntPtr n_GetActiveDevice (IntPtr jnienv, IntPtr native__this)
		{
			// DoNotTransfer is used because the native this reference belongs to the Java caller's
			// frame, so the wrapper must not delete it.
			IVideoController __this = global::Java.Lang.Object.GetObject<IVideoController> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Converts the managed device to a fresh local JNI reference, which is what a JNI
			// method returning an object hands back to Java.
			return JNIEnv.ToLocalJniHandle (__this.ActiveDevice);
		}

#pragma warning disable 0169
		static Delegate cb_setActiveDevice_Lcom_norlavia_sdk_interfaces_VideoDevice_;
#pragma warning restore 0169

		static Delegate GetSetActiveDevice_Lcom_norlavia_sdk_interfaces_VideoDevice_Handler ()
		{
			if (cb_setActiveDevice_Lcom_norlavia_sdk_interfaces_VideoDevice_ == null)
				cb_setActiveDevice_Lcom_norlavia_sdk_interfaces_VideoDevice_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetActiveDevice_Lcom_norlavia_sdk_interfaces_VideoDevice_);
			return cb_setActiveDevice_Lcom_norlavia_sdk_interfaces_VideoDevice_;
		}

		/// <summary>
		/// Java-to-managed setter: both the target and the argument arrive as JNI references owned
		/// by the caller.
		/// </summary>
		static void n_SetActiveDevice_Lcom_norlavia_sdk_interfaces_VideoDevice_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			IVideoController __this = global::Java.Lang.Object.GetObject<IVideoController> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The device argument is wrapped without taking ownership, for the same reason as the
			// this reference above.
			global::Norlavia.IVideoDevice p0 = global::Java.Lang.Object.GetObject<global::Norlavia.IVideoDevice> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.ActiveDevice = p0;
		}

		/// <summary>
		/// Per-instance method ID caches; IntPtr.Zero means not yet resolved. The getter and the
		/// setter are cached separately.
		/// </summary>
		IntPtr id_getActiveDevice;
		IntPtr id_setActiveDevice_Lcom_norlavia_sdk_interfaces_VideoDevice_;
		/// <summary>
		/// Both accessors resolve their method on class_ref the first time they run, and later
		/// reads or writes reuse the cached ID.
		/// </summary>
		public global::Norlavia.IVideoDevice ActiveDevice {
			get {
				if (id_getActiveDevice == IntPtr.Zero)
					id_getActiveDevice = JNIEnv.GetMethodID (class_ref, "getActiveDevice", "()Lcom/norlavia/sdk/interfaces/VideoDevice;");
				// The returned local reference is handed over with TransferLocalRef, so the
				// resulting managed wrapper owns it and the caller has nothing left to free.
				return global::Java.Lang.Object.GetObject<Norlavia.IVideoDevice> (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_getActiveDevice), JniHandleOwnership.TransferLocalRef);
			}
			set {
				if (id_setActiveDevice_Lcom_norlavia_sdk_interfaces_VideoDevice_ == IntPtr.Zero)
					id_setActiveDevice_Lcom_norlavia_sdk_interfaces_VideoDevice_ = JNIEnv.GetMethodID (class_ref, "setActiveDevice", "(Lcom/norlavia/sdk/interfaces/VideoDevice;)V");
				// The managed device is packed into a JValue as its Java object reference and
				// passed to setActiveDevice, whose signature takes one VideoDevice and returns
				// void.
				JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_setActiveDevice_Lcom_norlavia_sdk_interfaces_VideoDevice_, new JValue (value));
			}
		}


#pragma warning disable 0169
		static Delegate cb_getActiveEffect;
#pragma warning restore 0169

		static Delegate GetGetActiveEffectHandler ()
		{
			if (cb_getActiveEffect == null)
				cb_getActiveEffect = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetActiveEffect);
			return cb_getActiveEffect;
		}

		/// <summary>
		/// Same shape as n_GetActiveDevice but for the effect: it resolves the managed peer without
		/// ownership and returns a new local reference to the current effect.
		/// </summary>
		static IntPtr n_GetActiveEffect (IntPtr jnienv, IntPtr native__this)
		{
			IVideoController __this = global::Java.Lang.Object.GetObject<IVideoController> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.ActiveEffect);
		}

#pragma warning disable 0169
		static Delegate cb_setActiveEffect_Lcom_norlavia_sdk_interfaces_Effect_;
#pragma warning restore 0169

		static Delegate GetSetActiveEffect_Lcom_norlavia_sdk_interfaces_Effect_Handler ()
		{
			if (cb_setActiveEffect_Lcom_norlavia_sdk_interfaces_Effect_ == null)
				cb_setActiveEffect_Lcom_norlavia_sdk_interfaces_Effect_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetActiveEffect_Lcom_norlavia_sdk_interfaces_Effect_);
			return cb_setActiveEffect_Lcom_norlavia_sdk_interfaces_Effect_;
		}

		static void n_SetActiveEffect_Lcom_norlavia_sdk_interfaces_Effect_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			IVideoController __this = global::Java.Lang.Object.GetObject<IVideoController> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The Java Effect argument is wrapped without ownership before it is assigned to the
			// managed property.
			global::Norlavia.IEffect p0 = global::Java.Lang.Object.GetObject<global::Norlavia.IEffect> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.ActiveEffect = p0;
		}

		IntPtr id_getActiveEffect;
		IntPtr id_setActiveEffect_Lcom_norlavia_sdk_interfaces_Effect_;
		/// <summary>
		/// Works like ActiveDevice, using the getActiveEffect and setActiveEffect methods and the
		/// IEffect wrapper type.
		/// </summary>
		public global::Norlavia.IEffect ActiveEffect {
			get {
				if (id_getActiveEffect == IntPtr.Zero)
					id_getActiveEffect = JNIEnv.GetMethodID (class_ref, "getActiveEffect", "()Lcom/norlavia/sdk/interfaces/Effect;");
				// The Effect local reference returned by getActiveEffect is handed to the new
				// wrapper through TransferLocalRef.
				return global::Java.Lang.Object.GetObject<Norlavia.IEffect> (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_getActiveEffect), JniHandleOwnership.TransferLocalRef);
			}
			set {
				if (id_setActiveEffect_Lcom_norlavia_sdk_interfaces_Effect_ == IntPtr.Zero)
					id_setActiveEffect_Lcom_norlavia_sdk_interfaces_Effect_ = JNIEnv.GetMethodID (class_ref, "setActiveEffect", "(Lcom/norlavia/sdk/interfaces/Effect;)V");
				JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_setActiveEffect_Lcom_norlavia_sdk_interfaces_Effect_, new JValue (value));
			}
		}


#pragma warning disable 0169
		static Delegate cb_getActiveResolution;
#pragma warning restore 0169

		static Delegate GetGetActiveResolutionHandler ()
		{
			if (cb_getActiveResolution == null)
				cb_getActiveResolution = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetActiveResolution);
			return cb_getActiveResolution;
		}

		static IntPtr n_GetActiveResolution (IntPtr jnienv, IntPtr native__this)
		{
			IVideoController __this = global::Java.Lang.Object.GetObject<IVideoController> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.ActiveResolution);
		}

#pragma warning disable 0169
		static Delegate cb_setActiveResolution_Lcom_norlavia_sdk_interfaces_VideoController_ResolutionLevel_;
#pragma warning restore 0169

		static Delegate GetSetActiveResolution_Lcom_norlavia_sdk_interfaces_VideoController_ResolutionLevel_Handler ()
		{
			if (cb_setActiveResolution_Lcom_norlavia_sdk_interfaces_VideoController_ResolutionLevel_ == null)
				cb_setActiveResolution_Lcom_norlavia_sdk_interfaces_VideoController_ResolutionLevel_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetActiveResolution_Lcom_norlavia_sdk_interfaces_VideoController_ResolutionLevel_);
			return cb_setActiveResolution_Lcom_norlavia_sdk_interfaces_VideoController_ResolutionLevel_;
		}

		/// <summary>
		/// ResolutionLevel crosses JNI as an object reference rather than an int, so it is wrapped
		/// with GetObject like the other object arguments.
		/// </summary>
		static void n_SetActiveResolution_Lcom_norlavia_sdk_interfaces_VideoController_ResolutionLevel_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			IVideoController __this = global::Java.Lang.Object.GetObject<IVideoController> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The target type VideoControllerResolutionLevel maps to the nested Java class
			// VideoController$ResolutionLevel, where the $ is how JNI names a nested class.
			global::Norlavia.VideoControllerResolutionLevel p0 = global::Java.Lang.Object.GetObject<global::Norlavia.VideoControllerResolutionLevel> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.ActiveResolution = p0;
		}

		IntPtr id_getActiveResolution;
		IntPtr id_setActiveResolution_Lcom_norlavia_sdk_interfaces_VideoController_ResolutionLevel_;
		/// <summary>
		/// The signatures below name VideoController$ResolutionLevel, so the lookup targets the
		/// nested class type and not a top-level one.
		/// </summary>
		public global::Norlavia.VideoControllerResolutionLevel ActiveResolution {
			get {
				if (id_getActiveResolution == IntPtr.Zero)
					id_getActiveResolution = JNIEnv.GetMethodID (class_ref, "getActiveResolution", "()Lcom/norlavia/sdk/interfaces/VideoController$ResolutionLevel;");
				// The result is wrapped as a VideoControllerResolutionLevel, and the wrapper takes
				// over the returned local reference.
				return global::Java.Lang.Object.GetObject<Norlavia.VideoControllerResolutionLevel> (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_getActiveResolution), JniHandleOwnership.TransferLocalRef);
			}
			set {
				if (id_setActiveResolution_Lcom_norlavia_sdk_interfaces_VideoController_ResolutionLevel_ == IntPtr.Zero)
					id_setActiveResolution_Lcom_norlavia_sdk_interfaces_VideoController_ResolutionLevel_ = JNIEnv.GetMethodID (class_ref, "setActiveResolution", "(Lcom/norlavia/sdk/interfaces/VideoController$ResolutionLevel;)V");
				// The resolution object travels to setActiveResolution as a single object JValue.
				JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_setActiveResolution_Lcom_norlavia_sdk_interfaces_VideoController_ResolutionLevel_, new JValue (value));
			}
		}


#pragma warning disable 0169
		static Delegate cb_getDeviceList;
#pragma warning restore 0169

		static Delegate GetGetDeviceListHandler ()
		{
			if (cb_getDeviceList == null)
				cb_getDeviceList = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetDeviceList);
			return cb_getDeviceList;
		}

		/// <summary>
		/// Java-to-managed list getter: the managed IList is converted back into a Java list
		/// reference for the caller.
		/// </summary>
		static IntPtr n_GetDeviceList (IntPtr jnienv, IntPtr native__this)
		{
			IVideoController __this = global::Java.Lang.Object.GetObject<IVideoController> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// JavaList<IVideoDevice>.ToLocalJniHandle produces the local reference that Java
			// receives as the method result.
			return global::Android.Runtime.JavaList<global::Norlavia.IVideoDevice>.ToLocalJniHandle (__this.DeviceList);
		}

		IntPtr id_getDeviceList;
		/// <summary>
		/// Read-only, because only getDeviceList is bound for this list.
		/// </summary>
		public global::System.Collections.Generic.IList<Norlavia.IVideoDevice> DeviceList {
			get {
				if (id_getDeviceList == IntPtr.Zero)
					id_getDeviceList = JNIEnv.GetMethodID (class_ref, "getDeviceList", "()Ljava/util/ArrayList;");
				// JavaList.FromJniHandle wraps the returned ArrayList as an IList<IVideoDevice>
				// and takes ownership of its local reference.
				return global::Android.Runtime.JavaList<global::Norlavia.IVideoDevice>.FromJniHandle (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_getDeviceList), JniHandleOwnership.TransferLocalRef);
			}
		}


#pragma warning disable 0169
		static Delegate cb_getEffectList;
#pragma warning restore 0169

		static Delegate GetGetEffectListHandler ()
		{
			if (cb_getEffectList == null)
				cb_getEffectList = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetEffectList);
			return cb_getEffectList;
		}

		static IntPtr n_GetEffectList (IntPtr jnienv, IntPtr native__this)
		{
			IVideoController __this = global::Java.Lang.Object.GetObject<IVideoController> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Same conversion as n_GetDeviceList, but the elements are IEffect.
			return global::Android.Runtime.JavaList<global::Norlavia.IEffect>.ToLocalJniHandle (__this.EffectList);
		}

		IntPtr id_getEffectList;
		/// <summary>
		/// Read-only list of effects, obtained through getEffectList with the same ArrayList
		/// signature and wrapping as DeviceList.
		/// </summary>
		public global::System.Collections.Generic.IList<Norlavia.IEffect> EffectList {
			get {
				if (id_getEffectList == IntPtr.Zero)
					id_getEffectList = JNIEnv.GetMethodID (class_ref, "getEffectList", "()Ljava/util/ArrayList;");
				return global::Android.Runtime.JavaList<global::Norlavia.IEffect>.FromJniHandle (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_getEffectList), JniHandleOwnership.TransferLocalRef);
			}
		}


#pragma warning disable 0169
		static Delegate cb_getFps;
#pragma warning restore 0169

		static Delegate GetGetFpsHandler ()
		{
			if (cb_getFps == null)
				cb_getFps = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetFps);
			return cb_getFps;
		}

		/// <summary>
		/// An int needs no marshaling across JNI, so the managed Fps value is returned to Java
		/// directly.
		/// </summary>
		static int n_GetFps (IntPtr jnienv, IntPtr native__this)
		{
			IVideoController __this = global::Java.Lang.Object.GetObject<IVideoController> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.Fps;
		}

#pragma warning disable 0169
		static Delegate cb_setFps_I;
#pragma warning restore 0169

		static Delegate GetSetFps_IHandler ()
		{
			if (cb_setFps_I == null)
				cb_setFps_I = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int>) n_SetFps_I);
			return cb_setFps_I;
		}

		/// <summary>
		/// The int argument arrives as a plain value, so it goes straight to the managed setter.
		/// </summary>
		static void n_SetFps_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			IVideoController __this = global::Java.Lang.Object.GetObject<IVideoController> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.Fps = p0;
		}

		IntPtr id_getFps;
		IntPtr id_setFps_I;
		/// <summary>
		/// Signatures "()I" and "(I)V" mean a getter returning int and a setter taking one int and
		/// returning void.
		/// </summary>
		public int Fps {
			get {
				if (id_getFps == IntPtr.Zero)
					id_getFps = JNIEnv.GetMethodID (class_ref, "getFps", "()I");
				// CallIntMethod returns the Java int as is, with no wrapping or reference
				// handling.
				return JNIEnv.CallIntMethod (((global::Java.Lang.Object) this).Handle, id_getFps);
			}
			set {
				if (id_setFps_I == IntPtr.Zero)
					id_setFps_I = JNIEnv.GetMethodID (class_ref, "setFps", "(I)V");
				// For example, assigning 30 wraps 30 in a JValue and calls setFps(30) on the Java
				// object.
				JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_setFps_I, new JValue (value));
			}
		}


#pragma warning disable 0169
		static Delegate cb_isTransmited;
#pragma warning restore 0169

		static Delegate GetIsTransmitedHandler ()
		{
			if (cb_isTransmited == null)
				cb_isTransmited = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_IsTransmited);
			return cb_isTransmited;
		}

		/// <summary>
		/// A boolean result is returned to Java directly, with no reference conversion.
		/// </summary>
		static bool n_IsTransmited (IntPtr jnienv, IntPtr native__this)
		{
			IVideoController __this = global::Java.Lang.Object.GetObject<IVideoController> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.IsTransmited;
		}

		IntPtr id_isTransmited;
		/// <summary>
		/// Read-only flag bound to isTransmited; there is no setter here.
		/// </summary>
		public bool IsTransmited {
			get {
				// "()Z" is the JNI form of a method that takes no arguments and returns a boolean.
				if (id_isTransmited == IntPtr.Zero)
					id_isTransmited = JNIEnv.GetMethodID (class_ref, "isTransmited", "()Z");
				return JNIEnv.CallBooleanMethod (((global::Java.Lang.Object) this).Handle, id_isTransmited);
			}
		}


#pragma warning disable 0169
		static Delegate cb_bindRender_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_VideoRender_;
#pragma warning restore 0169

		static Delegate GetBindRender_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_VideoRender_Handler ()
		{
			if (cb_bindRender_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_VideoRender_ == null)
				cb_bindRender_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_VideoRender_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_BindRender_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_VideoRender_);
			return cb_bindRender_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_VideoRender_;
		}

		/// <summary>
		/// Forwards a Java bindRender call, converting a Java String and a VideoRender object into
		/// managed values before calling the implementation.
		/// </summary>
		static void n_BindRender_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_VideoRender_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			IVideoController __this = global::Java.Lang.Object.GetObject<IVideoController> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// JNIEnv.GetString copies the Java string into a managed string and leaves the
			// caller's reference untouched because of DoNotTransfer.
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			global::Norlavia.IVideoRender p1 = global::Java.Lang.Object.GetObject<global::Norlavia.IVideoRender> (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.BindRender (p0, p1);
		}

		/// <summary>
		/// Slot for caching the JNI method ID of bindRender; it starts as Zero.
		/// </summary>
		IntPtr id_bindRender_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_VideoRender_;


#pragma warning disable 0169
		static Delegate cb_closeCamera;
#pragma warning restore 0169

		static Delegate GetCloseCameraHandler ()
		{
			if (cb_closeCamera == null)
				cb_closeCamera = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_CloseCamera);
			return cb_closeCamera;
		}

		/// <summary>
		/// Java-to-managed entry for closeCamera: it takes no arguments, resolves the managed peer,
		/// and calls it.
		/// </summary>
		static void n_CloseCamera (IntPtr jnienv, IntPtr native__this)
		{
			IVideoController __this = global::Java.Lang.Object.GetObject<IVideoController> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.CloseCamera ();
		}

		IntPtr id_closeCamera;
		/// <summary>
		/// Calls the Java closeCamera with signature "()V", resolving the method ID on first use.
		/// </summary>
		public void CloseCamera ()
		{
			if (id_closeCamera == IntPtr.Zero)
				id_closeCamera = JNIEnv.GetMethodID (class_ref, "closeCamera", "()V");
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_closeCamera);
		}


#pragma warning disable 0169
		static Delegate cb_closePreview;
#pragma warning restore 0169

		static Delegate GetClosePreviewHandler ()
		{
			if (cb_closePreview == null)
				cb_closePreview = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_ClosePreview);
			return cb_closePreview;
		}

		static void n_ClosePreview (IntPtr jnienv, IntPtr native__this)
		{
			IVideoController __this = global::Java.Lang.Object.GetObject<IVideoController> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.ClosePreview ();
		}

		IntPtr id_closePreview;
		/// <summary>
		/// Calls the Java closePreview, using the same lazy method ID lookup as CloseCamera.
		/// </summary>
		public void ClosePreview ()
		{
			if (id_closePreview == IntPtr.Zero)
				id_closePreview = JNIEnv.GetMethodID (class_ref, "closePreview", "()V");
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_closePreview);
		}


#pragma warning disable 0169
		static Delegate cb_getConfig_Lcom_norlavia_sdk_interfaces_VideoController_VideoConfigKey_;
#pragma warning restore 0169

		static Delegate GetGetConfig_Lcom_norlavia_sdk_interfaces_VideoController_VideoConfigKey_Handler ()
		{
			if (cb_getConfig_Lcom_norlavia_sdk_interfaces_VideoController_VideoConfigKey_ == null)
				cb_getConfig_Lcom_norlavia_sdk_interfaces_VideoController_VideoConfigKey_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_GetConfig_Lcom_norlavia_sdk_interfaces_VideoController_VideoConfigKey_);
			return cb_getConfig_Lcom_norlavia_sdk_interfaces_VideoController_VideoConfigKey_;
		}

		/// <summary>
		/// Converts the Java config key object to its managed wrapper, asks the implementation for
		/// the value, and returns it as a Java string.
		/// </summary>
		static IntPtr n_GetConfig_Lcom_norlavia_sdk_interfaces_VideoController_VideoConfigKey_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			IVideoController __this = global::Java.Lang.Object.GetObject<IVideoController> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Norlavia.VideoControllerVideoConfigKey p0 = global::Java.Lang.Object.GetObject<global::Norlavia.VideoControllerVideoConfigKey> (native_p0, JniHandleOwnership.DoNotTransfer);
			// JNIEnv.NewString creates a new Java string local reference from the managed result,
			// which becomes the return value of the Java call.
			IntPtr __ret = JNIEnv.NewString (__this.GetConfig (p0));
			return __ret;
		}

		/// <summary>
		/// Slot for caching the JNI method ID of getConfig; it starts as Zero.
		/// </summary>
		IntPtr id_getConfig_Lcom_norlavia_sdk_interfaces_VideoController_VideoConfigKey_;

#pragma warning disable 0169
		static Delegate cb_openCamera;
#pragma warning restore 0169

		static Delegate GetOpenCameraHandler ()
		{
			if (cb_openCamera == null)
				cb_openCamera = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_OpenCamera);
			return cb_openCamera;
		}

		static void n_OpenCamera (IntPtr jnienv, IntPtr native__this)
		{
			IVideoController __this = global::Java.Lang.Object.GetObject<IVideoController> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.OpenCamera ();
		}

		IntPtr id_openCamera;
		/// <summary>
		/// Calls the Java openCamera with no arguments; the ID is resolved once per instance and
		/// then reused.
		/// </summary>
		public void OpenCamera ()
		{
			if (id_openCamera == IntPtr.Zero)
				id_openCamera = JNIEnv.GetMethodID (class_ref, "openCamera", "()V");
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_openCamera);
		}


#pragma warning disable 0169
		static Delegate cb_openPreview;
#pragma warning restore 0169

		static Delegate GetOpenPreviewHandler ()
		{
			if (cb_openPreview == null)
				cb_openPreview = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_OpenPreview);
			return cb_openPreview;
		}

		static void n_OpenPreview (IntPtr jnienv, IntPtr native__this)
		{
			IVideoController __this = global::Java.Lang.Object.GetObject<IVideoController> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.OpenPreview ();
		}

		IntPtr id_openPreview;
		/// <summary>
		/// Calls the Java openPreview; it follows the same lazy lookup and void call pattern as
		/// OpenCamera.
		/// </summary>
		public void OpenPreview ()
		{
			if (id_openPreview == IntPtr.Zero)
				id_openPreview = JNIEnv.GetMethodID (class_ref, "openPreview", "()V");
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_openPreview);
		}


#pragma warning disable 0169
		static Delegate cb_registerRemote_Ljava_lang_String_;
#pragma warning restore 0169

		static Delegate GetRegisterRemote_Ljava_lang_String_Handler ()
		{
			if (cb_registerRemote_Ljava_lang_String_ == null)
				cb_registerRemote_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_RegisterRemote_Ljava_lang_String_);
			return cb_registerRemote_Ljava_lang_String_;
		}

		/// <summary>
		/// Forwards registerRemote from Java after copying its single String argument into a
		/// managed string.
		/// </summary>
		static void n_RegisterRemote_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			IVideoController __this = global::Java.Lang.Object.GetObject<IVideoController> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.RegisterRemote (p0);
		}

		/// <summary>
		/// Slot for caching the JNI method ID of registerRemote; it starts as Zero.
		/// </summary>
		IntPtr id_registerRemote_Ljava_lang_String_;

#pragma warning disable 0169
		static Delegate cb_setConfig_Lcom_norlavia_sdk_interfaces_VideoController_VideoConfigKey_Ljava_lang_String_;
#pragma warning restore 0169

		static Delegate GetSetConfig_Lcom_norlavia_sdk_interfaces_VideoController_VideoConfigKey_Ljava_lang_String_Handler ()
		{
			if (cb_setConfig_Lcom_norlavia_sdk_interfaces_VideoController_VideoConfigKey_Ljava_lang_String_ == null)
				cb_setConfig_Lcom_norlavia_sdk_interfaces_VideoController_VideoConfigKey_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_SetConfig_Lcom_norlavia_sdk_interfaces_VideoController_VideoConfigKey_Ljava_lang_String_);
			return cb_setConfig_Lcom_norlavia_sdk_interfaces_VideoController_VideoConfigKey_Ljava_lang_String_;
		}

		/// <summary>
		/// Forwards setConfig from Java: the first argument is wrapped as a config key object and
		/// the second is copied as a string.
		/// </summary>
		static void n_SetConfig_Lcom_norlavia_sdk_interfaces_VideoController_VideoConfigKey_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			IVideoController __this = global::Java.Lang.Object.GetObject<IVideoController> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The key is a Java object of the nested type VideoController$VideoConfigKey, so it is
			// wrapped without taking ownership.
			global::Norlavia.VideoControllerVideoConfigKey p0 = global::Java.Lang.Object.GetObject<global::Norlavia.VideoControllerVideoConfigKey> (native_p0, JniHandleOwnership.DoNotTransfer);
			string p1 = JNIEnv.GetString (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.SetConfig (p0, p1);
		}

		/// <summary>
		/// Slot for caching the JNI method ID of setConfig; it starts as Zero.
		/// </summary>
		IntPtr id_setConfig_Lcom_norlavia_sdk_interfaces_VideoController_VideoConfigKey_Ljava_lang_String_;

#pragma warning disable 0169
		static Delegate cb_setListener_Lcom_norlavia_sdk_interfaces_VideoControllerListener_;
#pragma warning restore 0169

		static Delegate GetSetListener_Lcom_norlavia_sdk_interfaces_VideoControllerListener_Handler ()
		{
			if (cb_setListener_Lcom_norlavia_sdk_interfaces_VideoControllerListener_ == null)
				cb_setListener_Lcom_norlavia_sdk_interfaces_VideoControllerListener_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetListener_Lcom_norlavia_sdk_interfaces_VideoControllerListener_);
			return cb_setListener_Lcom_norlavia_sdk_interfaces_VideoControllerListener_;
		}

		/// <summary>
		/// Forwards setListener from Java, wrapping the listener reference as an
		/// IVideoControllerListener without owning it.
		/// </summary>
		static void n_SetListener_Lcom_norlavia_sdk_interfaces_VideoControllerListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			IVideoController __this = global::Java.Lang.Object.GetObject<IVideoController> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Norlavia.IVideoControllerListener p0 = global::Java.Lang.Object.GetObject<global::Norlavia.IVideoControllerListener> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.SetListener (p0);
		}

		/// <summary>
		/// Slot for caching the JNI method ID of setListener; it starts as Zero.
		/// </summary>
		IntPtr id_setListener_Lcom_norlavia_sdk_interfaces_VideoControllerListener_;

#pragma warning disable 0169
		static Delegate cb_sizeToResolutionLevel_II;
#pragma warning restore 0169

		static Delegate GetSizeToResolutionLevel_IIHandler ()
		{
			if (cb_sizeToResolutionLevel_II == null)
				cb_sizeToResolutionLevel_II = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int, int, IntPtr>) n_SizeToResolutionLevel_II);
			return cb_sizeToResolutionLevel_II;
		}

		/// <summary>
		/// Receives two Java ints, which need no conversion, and returns the managed result as a
		/// new local object reference.
		/// </summary>
		static IntPtr n_SizeToResolutionLevel_II (IntPtr jnienv, IntPtr native__this, int p0, int p1)
		{
			IVideoController __this = global::Java.Lang.Object.GetObject<IVideoController> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The resolution level returned by the implementation is an object, so it goes back to
			// Java through ToLocalJniHandle.
			return JNIEnv.ToLocalJniHandle (__this.SizeToResolutionLevel (p0, p1));
		}

		/// <summary>
		/// Slot for caching the JNI method ID of sizeToResolutionLevel, whose suffix II marks the
		/// two int parameters.
		/// </summary>
		IntPtr id_sizeToResolutionLevel_II;

#pragma warning disable 0169
		static Delegate cb_startTransmit;
#pragma warning restore 0169

		static Delegate GetStartTransmitHandler ()
		{
			if (cb_startTransmit == null)
				cb_startTransmit = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_StartTransmit);
			return cb_startTransmit;
		}

		static void n_StartTransmit (IntPtr jnienv, IntPtr native__this)
		{
			IVideoController __this = global::Java.Lang.Object.GetObject<IVideoController> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.StartTransmit ();
		}

		IntPtr id_startTransmit;
		/// <summary>
		/// Calls the Java startTransmit with signature "()V", resolving the method ID the first
		/// time it runs.
		/// </summary>
		public void StartTransmit ()
		{
			if (id_startTransmit == IntPtr.Zero)
				id_startTransmit = JNIEnv.GetMethodID (class_ref, "startTransmit", "()V");
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_startTransmit);
		}


#pragma warning disable 0169
		static Delegate cb_stopTransmit;
#pragma warning restore 0169

		static Delegate GetStopTransmitHandler ()
		{
			if (cb_stopTransmit == null)
				cb_stopTransmit = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_StopTransmit);
			return cb_stopTransmit;
		}

		static void n_StopTransmit (IntPtr jnienv, IntPtr native__this)
		{
			IVideoController __this = global::Java.Lang.Object.GetObject<IVideoController> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.StopTransmit ();
		}

		IntPtr id_stopTransmit;
		/// <summary>
		/// Calls the Java stopTransmit, using the same lazy lookup and void call pattern as
		/// StartTransmit.
		/// </summary>
		public void StopTransmit ()
		{
			if (id_stopTransmit == IntPtr.Zero)
				id_stopTransmit = JNIEnv.GetMethodID (class_ref, "stopTransmit", "()V");
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_stopTransmit);
		}


#pragma warning disable 0169
		static Delegate cb_unbindRender_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_VideoRender_;
#pragma warning restore 0169

		static Delegate GetUnbindRender_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_VideoRender_Handler ()
		{
			if (cb_unbindRender_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_VideoRender_ == null)
				cb_unbindRender_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_VideoRender_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_UnbindRender_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_VideoRender_);
			return cb_unbindRender_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_VideoRender_;
		}

		/// <summary>
		/// Forwards unbindRender from Java, converting the arguments the same way as n_BindRender:
		/// a copied string and a wrapped VideoRender.
		/// </summary>
		static void n_UnbindRender_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_VideoRender_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			IVideoController __this = global::Java.Lang.Object.GetObject<IVideoController> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			global::Norlavia.IVideoRender p1 = global::Java.Lang.Object.GetObject<global::Norlavia.IVideoRender> (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.UnbindRender (p0, p1);
		}

		/// <summary>
		/// Slot for caching the JNI method ID of unbindRender; it starts as Zero.
		/// </summary>
		IntPtr id_unbindRender_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_VideoRender_;

#pragma warning disable 0169
		static Delegate cb_unregisterRemote_Ljava_lang_String_;
#pragma warning restore 0169

		static Delegate GetUnregisterRemote_Ljava_lang_String_Handler ()
		{
			if (cb_unregisterRemote_Ljava_lang_String_ == null)
				cb_unregisterRemote_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_UnregisterRemote_Ljava_lang_String_);
			return cb_unregisterRemote_Ljava_lang_String_;
		}

		/// <summary>
		/// Forwards unregisterRemote from Java after copying its String argument, mirroring
		/// n_RegisterRemote.
		/// </summary>
		static void n_UnregisterRemote_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			IVideoController __this = global::Java.Lang.Object.GetObject<IVideoController> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.UnregisterRemote (p0);
		}

		/// <summary>
		/// Slot for caching the JNI method ID of unregisterRemote; it starts as Zero.
		/// </summary>
		IntPtr id_unregisterRemote_Ljava_lang_String_;

	}
}
