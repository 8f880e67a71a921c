/*
 * Makes a Java video-controller listener usable as IVideoControllerListener, and lets Java deliver
 * listener events to a managed implementation. For outgoing calls, each public method caches its
 * method ID on class_ref, converts string arguments into local references, makes a void call and
 * frees those references. For incoming calls, Java reaches a static n_ method through a delegate
 * created once per event. That method turns each handle into a managed object or string without
 * taking ownership and calls the matching member on the managed listener. The constructor
 * validates the handle and keeps a global reference to its class, and Dispose releases it.
 */
using System;
using Android.Runtime;

namespace Norlavia {

	// The invoker that IVideoControllerListener's [Register] names: a Java object seen as IVideoControllerListener (missing from the generated binding).
	[global::Android.Runtime.Register ("com/norlavia/sdk/interfaces/VideoControllerListener", DoNotGenerateAcw=true)]
	internal partial class IVideoControllerListenerInvoker : global::Java.Lang.Object, IVideoControllerListener {

		/// <summary>
		/// Looked up once, when the type is first used. Only Validate reads it.
		/// </summary>
		static IntPtr java_class_ref = JNIEnv.FindClass ("com/norlavia/sdk/interfaces/VideoControllerListener");

		IntPtr class_ref;

		/// <summary>
		/// Returns the managed object for the handle, creating one when none exists yet. The
		/// transfer argument says who releases the handle.
		/// </summary>
		public static IVideoControllerListener GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<IVideoControllerListener> (handle, transfer);
		}

		/// <summary>
		/// Runs as the base constructor's argument, so a handle of the wrong class throws
		/// InvalidCastException, naming its real class, before this object takes it.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
							JNIEnv.GetClassNameFromInstance (handle), "com.norlavia.sdk.interfaces.VideoControllerListener"));
			return handle;
		}

		/// <summary>
		/// This instance owns the global class reference. Zeroing it after deletion keeps a second
		/// Dispose from deleting it twice.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if (class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (class_ref);
			class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		/// <summary>
		/// GetObjectClass returns a local reference that is valid only in the current JNI frame. A
		/// global copy is kept for later method lookups, and the local one is freed.
		/// </summary>
		public IVideoControllerListenerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
			class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		/// <summary>
		/// These two overrides report the wrapped object's concrete Java class and this invoker
		/// type to the Java.Lang.Object base.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (IVideoControllerListenerInvoker); }
		}

		/// <summary>
		/// Held in a static field so that the native-callable delegate is made only once and stays
		/// reachable for as long as Java may call it.
		/// </summary>
		static Delegate cb_onCameraStateChanged_Lcom_norlavia_sdk_api_norlaViaCamera_norlaViaCameraState_Ljava_lang_String_IIILcom_norlavia_sdk_api_sdk_error_;

		/// <summary>
		/// The delegate type lists JNIEnv and this, then one slot per Java parameter in descriptor
		/// order: the state handle, the string handle, three ints for III, and the error handle,
		/// eight slots in all.
		/// </summary>
		static Delegate GetOnCameraStateChanged_Lcom_norlavia_sdk_api_norlaViaCamera_norlaViaCameraState_Ljava_lang_String_IIILcom_norlavia_sdk_api_sdk_error_Handler ()
		{
			if (cb_onCameraStateChanged_Lcom_norlavia_sdk_api_norlaViaCamera_norlaViaCameraState_Ljava_lang_String_IIILcom_norlavia_sdk_api_sdk_error_ == null)
				cb_onCameraStateChanged_Lcom_norlavia_sdk_api_norlaViaCamera_norlaViaCameraState_Ljava_lang_String_IIILcom_norlavia_sdk_api_sdk_error_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr, int, int, int, IntPtr>) n_OnCameraStateChanged_Lcom_norlavia_sdk_api_norlaViaCamera_norlaViaCameraState_Ljava_lang_String_IIILcom_norlavia_sdk_api_sdk_error_);
			return cb_onCameraStateChanged_Lcom_norlavia_sdk_api_norlaViaCamera_norlaViaCameraState_Ljava_lang_String_IIILcom_norlavia_sdk_api_sdk_error_;
		}

		/// <summary>
		/// Every incoming reference stays Java's, so each conversion uses DoNotTransfer and nothing
		/// is deleted here. The three ints need no conversion and go straight to the managed
		/// listener in the same order.
		/// </summary>
		static void n_OnCameraStateChanged_Lcom_norlavia_sdk_api_norlaViaCamera_norlaViaCameraState_Ljava_lang_String_IIILcom_norlavia_sdk_api_sdk_error_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1, int p2, int p3, int p4, IntPtr native_p5)
		{
			IVideoControllerListener __this = global::Java.Lang.Object.GetObject<IVideoControllerListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Norlavia.NorlaViaCamera.NorlaViaCameraState p0 = global::Java.Lang.Object.GetObject<global::Norlavia.NorlaViaCamera.NorlaViaCameraState> (native_p0, JniHandleOwnership.DoNotTransfer);
			// GetString copies the Java string into a managed string without releasing the
			// caller's reference.
			string p1 = JNIEnv.GetString (native_p1, JniHandleOwnership.DoNotTransfer);
			global::Norlavia.Sdk_error p5 = global::Java.Lang.Object.GetObject<global::Norlavia.Sdk_error> (native_p5, JniHandleOwnership.DoNotTransfer);
			__this.OnCameraStateChanged (p0, p1, p2, p3, p4, p5);
		}

		IntPtr id_onCameraStateChanged_Lcom_norlavia_sdk_api_norlaViaCamera_norlaViaCameraState_Ljava_lang_String_IIILcom_norlavia_sdk_api_sdk_error_;
		/// <summary>
		/// Calls the Java listener's onCameraStateChanged. Only the string needs a new local
		/// reference; the state and error go by handle and the three ints by value, keeping the
		/// descriptor's order.
		/// </summary>
		public void OnCameraStateChanged (global::Norlavia.NorlaViaCamera.NorlaViaCameraState p0, string p1, int p2, int p3, int p4, global::Norlavia.Sdk_error p5)
		{
			if (id_onCameraStateChanged_Lcom_norlavia_sdk_api_norlaViaCamera_norlaViaCameraState_Ljava_lang_String_IIILcom_norlavia_sdk_api_sdk_error_ == IntPtr.Zero)
				id_onCameraStateChanged_Lcom_norlavia_sdk_api_norlaViaCamera_norlaViaCameraState_Ljava_lang_String_IIILcom_norlavia_sdk_api_sdk_error_ = JNIEnv.GetMethodID (class_ref, "onCameraStateChanged", "(Lcom/norlavia/sdk/api/norlaViaCamera$norlaViaCameraState;Ljava/lang/String;IIILcom/norlavia/sdk/api/sdk_error;)V");
			IntPtr native_p1 = JNIEnv.NewString (p1);
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_onCameraStateChanged_Lcom_norlavia_sdk_api_norlaViaCamera_norlaViaCameraState_Ljava_lang_String_IIILcom_norlavia_sdk_api_sdk_error_, new JValue (p0), new JValue (native_p1), new JValue (p2), new JValue (p3), new JValue (p4), new JValue (p5));
			// Freed after the call, so repeated camera events raised from one JNI frame do not
			// build up local references.
			JNIEnv.DeleteLocalRef (native_p1);
		}

		/// <summary>
		/// A separate static field per event, so each n_ method keeps its own delegate alive.
		/// </summary>
		static Delegate cb_onRemoteVideoStateChanged_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_VideoControllerListener_RemoteVideoState_IILcom_norlavia_sdk_api_sdk_error_;

		/// <summary>
		/// The descriptor (String, RemoteVideoState, int, int, sdk_error) maps to an Action taking
		/// JNIEnv, this, two handles, two ints and one handle: seven slots.
		/// </summary>
		static Delegate GetOnRemoteVideoStateChanged_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_VideoControllerListener_RemoteVideoState_IILcom_norlavia_sdk_api_sdk_error_Handler ()
		{
			if (cb_onRemoteVideoStateChanged_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_VideoControllerListener_RemoteVideoState_IILcom_norlavia_sdk_api_sdk_error_ == null)
				cb_onRemoteVideoStateChanged_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_VideoControllerListener_RemoteVideoState_IILcom_norlavia_sdk_api_sdk_error_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr, int, int, IntPtr>) n_OnRemoteVideoStateChanged_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_VideoControllerListener_RemoteVideoState_IILcom_norlavia_sdk_api_sdk_error_);
			return cb_onRemoteVideoStateChanged_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_VideoControllerListener_RemoteVideoState_IILcom_norlavia_sdk_api_sdk_error_;
		}

		/// <summary>
		/// Converts the first handle to a string and the second and last to Java-backed objects,
		/// all without taking ownership, then calls the managed OnRemoteVideoStateChanged with the
		/// two ints unchanged.
		/// </summary>
		static void n_OnRemoteVideoStateChanged_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_VideoControllerListener_RemoteVideoState_IILcom_norlavia_sdk_api_sdk_error_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1, int p2, int p3, IntPtr native_p4)
		{
			IVideoControllerListener __this = global::Java.Lang.Object.GetObject<IVideoControllerListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			global::Norlavia.VideoControllerListenerRemoteVideoState p1 = global::Java.Lang.Object.GetObject<global::Norlavia.VideoControllerListenerRemoteVideoState> (native_p1, JniHandleOwnership.DoNotTransfer);
			global::Norlavia.Sdk_error p4 = global::Java.Lang.Object.GetObject<global::Norlavia.Sdk_error> (native_p4, JniHandleOwnership.DoNotTransfer);
			__this.OnRemoteVideoStateChanged (p0, p1, p2, p3, p4);
		}

		IntPtr id_onRemoteVideoStateChanged_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_VideoControllerListener_RemoteVideoState_IILcom_norlavia_sdk_api_sdk_error_;
		/// <summary>
		/// Same shape as OnCameraStateChanged: the leading string is the only argument that gets a
		/// local reference, with a matching delete after the call.
		/// </summary>
		public void OnRemoteVideoStateChanged (string p0, global::Norlavia.VideoControllerListenerRemoteVideoState p1, int p2, int p3, global::Norlavia.Sdk_error p4)
		{
			if (id_onRemoteVideoStateChanged_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_VideoControllerListener_RemoteVideoState_IILcom_norlavia_sdk_api_sdk_error_ == IntPtr.Zero)
				id_onRemoteVideoStateChanged_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_VideoControllerListener_RemoteVideoState_IILcom_norlavia_sdk_api_sdk_error_ = JNIEnv.GetMethodID (class_ref, "onRemoteVideoStateChanged", "(Ljava/lang/String;Lcom/norlavia/sdk/interfaces/VideoControllerListener$RemoteVideoState;IILcom/norlavia/sdk/api/sdk_error;)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_onRemoteVideoStateChanged_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_VideoControllerListener_RemoteVideoState_IILcom_norlavia_sdk_api_sdk_error_, new JValue (native_p0), new JValue (p1), new JValue (p2), new JValue (p3), new JValue (p4));
			JNIEnv.DeleteLocalRef (native_p0);
		}

		static Delegate cb_onTransmitStateChanged_ZLcom_norlavia_sdk_api_sdk_error_;

		/// <summary>
		/// Z is the JNI code for boolean, so the handler is an Action taking JNIEnv, this, a bool,
		/// and one handle for the error.
		/// </summary>
		static Delegate GetOnTransmitStateChanged_ZLcom_norlavia_sdk_api_sdk_error_Handler ()
		{
			if (cb_onTransmitStateChanged_ZLcom_norlavia_sdk_api_sdk_error_ == null)
				cb_onTransmitStateChanged_ZLcom_norlavia_sdk_api_sdk_error_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, bool, IntPtr>) n_OnTransmitStateChanged_ZLcom_norlavia_sdk_api_sdk_error_);
			return cb_onTransmitStateChanged_ZLcom_norlavia_sdk_api_sdk_error_;
		}

		/// <summary>
		/// The bool arrives as a plain value. Only the error handle needs wrapping, with
		/// DoNotTransfer because Java keeps that reference.
		/// </summary>
		static void n_OnTransmitStateChanged_ZLcom_norlavia_sdk_api_sdk_error_ (IntPtr jnienv, IntPtr native__this, bool p0, IntPtr native_p1)
		{
			IVideoControllerListener __this = global::Java.Lang.Object.GetObject<IVideoControllerListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Norlavia.Sdk_error p1 = global::Java.Lang.Object.GetObject<global::Norlavia.Sdk_error> (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.OnTransmitStateChanged (p0, p1);
		}

		IntPtr id_onTransmitStateChanged_ZLcom_norlavia_sdk_api_sdk_error_;
		/// <summary>
		/// No strings are involved, so the call creates no local references and frees nothing.
		/// </summary>
		public void OnTransmitStateChanged (bool p0, global::Norlavia.Sdk_error p1)
		{
			if (id_onTransmitStateChanged_ZLcom_norlavia_sdk_api_sdk_error_ == IntPtr.Zero)
				id_onTransmitStateChanged_ZLcom_norlavia_sdk_api_sdk_error_ = JNIEnv.GetMethodID (class_ref, "onTransmitStateChanged", "(ZLcom/norlavia/sdk/api/sdk_error;)V");
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_onTransmitStateChanged_ZLcom_norlavia_sdk_api_sdk_error_, new JValue (p0), new JValue (p1));
		}

		static Delegate cb_onVideoPreviewStateChanged_ZLcom_norlavia_sdk_api_sdk_error_;

		/// <summary>
		/// This uses the same (ZLcom/norlavia/sdk/api/sdk_error;)V descriptor as the transmit
		/// event, so the delegate has the same shape. It still needs its own static field because
		/// it wraps a different n_ method.
		/// </summary>
		static Delegate GetOnVideoPreviewStateChanged_ZLcom_norlavia_sdk_api_sdk_error_Handler ()
		{
			if (cb_onVideoPreviewStateChanged_ZLcom_norlavia_sdk_api_sdk_error_ == null)
				cb_onVideoPreviewStateChanged_ZLcom_norlavia_sdk_api_sdk_error_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, bool, IntPtr>) n_OnVideoPreviewStateChanged_ZLcom_norlavia_sdk_api_sdk_error_);
			return cb_onVideoPreviewStateChanged_ZLcom_norlavia_sdk_api_sdk_error_;
		}

		/// <summary>
		/// Wraps the error handle without owning it and forwards the bool unchanged to the managed
		/// OnVideoPreviewStateChanged.
		/// </summary>
		static void n_OnVideoPreviewStateChanged_ZLcom_norlavia_sdk_api_sdk_error_ (IntPtr jnienv, IntPtr native__this, bool p0, IntPtr native_p1)
		{
			IVideoControllerListener __this = global::Java.Lang.Object.GetObject<IVideoControllerListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Norlavia.Sdk_error p1 = global::Java.Lang.Object.GetObject<global::Norlavia.Sdk_error> (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.OnVideoPreviewStateChanged (p0, p1);
		}

		IntPtr id_onVideoPreviewStateChanged_ZLcom_norlavia_sdk_api_sdk_error_;
		/// <summary>
		/// Calls Java's onVideoPreviewStateChanged with the bool by value and the error by handle.
		/// As in OnTransmitStateChanged, nothing needs freeing.
		/// </summary>
		public void OnVideoPreviewStateChanged (bool p0, global::Norlavia.Sdk_error p1)
		{
			if (id_onVideoPreviewStateChanged_ZLcom_norlavia_sdk_api_sdk_error_ == IntPtr.Zero)
				id_onVideoPreviewStateChanged_ZLcom_norlavia_sdk_api_sdk_error_ = JNIEnv.GetMethodID (class_ref, "onVideoPreviewStateChanged", "(ZLcom/norlavia/sdk/api/sdk_error;)V");
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_onVideoPreviewStateChanged_ZLcom_norlavia_sdk_api_sdk_error_, new JValue (p0), new JValue (p1));
		}

	}

}

