/*
 * Wraps a Java object that implements the SDK's AudioControllerListener so managed code can call
 * it, and also routes Java calls on such listeners back into managed implementations. Construction
 * first checks the handle against the interface class, then keeps a global reference to the
 * object's own class. Every outbound call uses that reference to look up its Java method ID once
 * and caches it in an instance field. Each callback has a static delegate built on first request
 * and reused; the n_ method it wraps turns raw JNI handles into managed objects without taking
 * ownership and forwards the call. Dispose releases the class reference.
 */
using System;
using Android.Runtime;

namespace Norlavia {

	// The invoker that IAudioControllerListener's [Register] names: a Java object seen as IAudioControllerListener (missing from the generated binding).
	[global::Android.Runtime.Register ("com/norlavia/sdk/interfaces/AudioControllerListener", DoNotGenerateAcw=true)]
	internal partial class IAudioControllerListenerInvoker : global::Java.Lang.Object, IAudioControllerListener {

		/// <summary>
		/// Resolved once when the type is first used; Validate checks every incoming handle against
		/// it.
		/// </summary>
		static IntPtr java_class_ref = JNIEnv.FindClass ("com/norlavia/sdk/interfaces/AudioControllerListener");

		/// <summary>
		/// Global reference to the wrapped object's runtime class, set in the constructor and
		/// deleted in Dispose; all method-ID lookups below use it, so they must run before
		/// disposal.
		/// </summary>
		IntPtr class_ref;

		/// <summary>
		/// The transfer value decides whether the returned wrapper takes over the handle's
		/// reference.
		/// </summary>
		public static IAudioControllerListener GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<IAudioControllerListener> (handle, transfer);
		}

		/// <summary>
		/// Runs before the base constructor, so a handle of the wrong Java type is rejected with an
		/// InvalidCastException naming both types before any wrapper exists.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
							JNIEnv.GetClassNameFromInstance (handle), "com.norlavia.sdk.interfaces.AudioControllerListener"));
			return handle;
		}

		protected override void Dispose (bool disposing)
		{
			// The check and the reset to zero mean a second Dispose deletes nothing, so the global
			// reference is released only once.
			if (class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (class_ref);
			class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		/// <summary>
		/// The base constructor takes over the handle according to transfer; the body reads Handle,
		/// so the class lookup must come after base construction.
		/// </summary>
		public IAudioControllerListenerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// GetObjectClass returns a local reference valid only for the current native frame;
			// promoting it to a global one lets class_ref outlive this call, and the local copy is
			// dropped at once.
			IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
			class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		/// <summary>
		/// Reports the object's class reference and this invoker's type to the Java.Lang.Object
		/// base.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (IAudioControllerListenerInvoker); }
		}

		/// <summary>
		/// Shared by all instances and stays null until the handler getter first runs.
		/// </summary>
		static Delegate cb_onAudioReceiveStateChanged_ZLcom_norlavia_sdk_api_sdk_error_;

		static Delegate GetOnAudioReceiveStateChanged_ZLcom_norlavia_sdk_api_sdk_error_Handler ()
		{
			// Built on the first call only, so every later call returns the same delegate
			// instance.
			if (cb_onAudioReceiveStateChanged_ZLcom_norlavia_sdk_api_sdk_error_ == null)
				cb_onAudioReceiveStateChanged_ZLcom_norlavia_sdk_api_sdk_error_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, bool, IntPtr>) n_OnAudioReceiveStateChanged_ZLcom_norlavia_sdk_api_sdk_error_);
			return cb_onAudioReceiveStateChanged_ZLcom_norlavia_sdk_api_sdk_error_;
		}

		/// <summary>
		/// Entry point for calls from Java: native__this is the receiving object, p0 arrives
		/// already as a bool, and native_p1 is a raw handle to the error object.
		/// </summary>
		static void n_OnAudioReceiveStateChanged_ZLcom_norlavia_sdk_api_sdk_error_ (IntPtr jnienv, IntPtr native__this, bool p0, IntPtr native_p1)
		{
			// DoNotTransfer leaves the incoming references owned by the caller, so the wrapper
			// never deletes them.
			IAudioControllerListener __this = global::Java.Lang.Object.GetObject<IAudioControllerListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// A zero native_p1 gives null here, so the listener then receives a null error.
			global::Norlavia.Sdk_error p1 = global::Java.Lang.Object.GetObject<global::Norlavia.Sdk_error> (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.OnAudioReceiveStateChanged (p0, p1);
		}

		/// <summary>
		/// Per-instance cache of the Java method ID; zero until the first call.
		/// </summary>
		IntPtr id_onAudioReceiveStateChanged_ZLcom_norlavia_sdk_api_sdk_error_;
		public void OnAudioReceiveStateChanged (bool p0, global::Norlavia.Sdk_error p1)
		{
			// In the JNI signature, Z is the boolean, the L...; entry is the error class and V is
			// the void return; a signature that does not match the Java method makes the lookup
			// fail.
			if (id_onAudioReceiveStateChanged_ZLcom_norlavia_sdk_api_sdk_error_ == IntPtr.Zero)
				id_onAudioReceiveStateChanged_ZLcom_norlavia_sdk_api_sdk_error_ = JNIEnv.GetMethodID (class_ref, "onAudioReceiveStateChanged", "(ZLcom/norlavia/sdk/api/sdk_error;)V");
			// p1 is passed as its Java handle and the boolean by value.
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_onAudioReceiveStateChanged_ZLcom_norlavia_sdk_api_sdk_error_, new JValue (p0), new JValue (p1));
		}

		static Delegate cb_onAudioStateChange_Lcom_norlavia_sdk_interfaces_AudioControllerListener_AudioState_;

		static Delegate GetOnAudioStateChange_Lcom_norlavia_sdk_interfaces_AudioControllerListener_AudioState_Handler ()
		{
			if (cb_onAudioStateChange_Lcom_norlavia_sdk_interfaces_AudioControllerListener_AudioState_ == null)
				cb_onAudioStateChange_Lcom_norlavia_sdk_interfaces_AudioControllerListener_AudioState_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_OnAudioStateChange_Lcom_norlavia_sdk_interfaces_AudioControllerListener_AudioState_);
			return cb_onAudioStateChange_Lcom_norlavia_sdk_interfaces_AudioControllerListener_AudioState_;
		}

		/// <summary>
		/// Follows the same path as the receive-state callback, but the only argument after the
		/// receiver is the AudioState handle.
		/// </summary>
		static void n_OnAudioStateChange_Lcom_norlavia_sdk_interfaces_AudioControllerListener_AudioState_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			IAudioControllerListener __this = global::Java.Lang.Object.GetObject<IAudioControllerListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Norlavia.AudioControllerListenerAudioState p0 = global::Java.Lang.Object.GetObject<global::Norlavia.AudioControllerListenerAudioState> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.OnAudioStateChange (p0);
		}

		IntPtr id_onAudioStateChange_Lcom_norlavia_sdk_interfaces_AudioControllerListener_AudioState_;
		public void OnAudioStateChange (global::Norlavia.AudioControllerListenerAudioState p0)
		{
			// The $ in the signature marks AudioState as a class nested in
			// AudioControllerListener.
			if (id_onAudioStateChange_Lcom_norlavia_sdk_interfaces_AudioControllerListener_AudioState_ == IntPtr.Zero)
				id_onAudioStateChange_Lcom_norlavia_sdk_interfaces_AudioControllerListener_AudioState_ = JNIEnv.GetMethodID (class_ref, "onAudioStateChange", "(Lcom/norlavia/sdk/interfaces/AudioControllerListener$AudioState;)V");
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_onAudioStateChange_Lcom_norlavia_sdk_interfaces_AudioControllerListener_AudioState_, new JValue (p0));
		}

		static Delegate cb_onAudioTransmitStateChanged_ZLcom_norlavia_sdk_api_sdk_error_;

		static Delegate GetOnAudioTransmitStateChanged_ZLcom_norlavia_sdk_api_sdk_error_Handler ()
		{
			if (cb_onAudioTransmitStateChanged_ZLcom_norlavia_sdk_api_sdk_error_ == null)
				cb_onAudioTransmitStateChanged_ZLcom_norlavia_sdk_api_sdk_error_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, bool, IntPtr>) n_OnAudioTransmitStateChanged_ZLcom_norlavia_sdk_api_sdk_error_);
			return cb_onAudioTransmitStateChanged_ZLcom_norlavia_sdk_api_sdk_error_;
		}

		/// <summary>
		/// Same shape as the receive-state callback: a boolean and an error handle, converted
		/// without taking ownership.
		/// </summary>
		static void n_OnAudioTransmitStateChanged_ZLcom_norlavia_sdk_api_sdk_error_ (IntPtr jnienv, IntPtr native__this, bool p0, IntPtr native_p1)
		{
			IAudioControllerListener __this = global::Java.Lang.Object.GetObject<IAudioControllerListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Norlavia.Sdk_error p1 = global::Java.Lang.Object.GetObject<global::Norlavia.Sdk_error> (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.OnAudioTransmitStateChanged (p0, p1);
		}

		IntPtr id_onAudioTransmitStateChanged_ZLcom_norlavia_sdk_api_sdk_error_;
		public void OnAudioTransmitStateChanged (bool p0, global::Norlavia.Sdk_error p1)
		{
			// Even though this signature matches the receive-state one, a method ID belongs to a
			// single name, so each method keeps its own cached field.
			if (id_onAudioTransmitStateChanged_ZLcom_norlavia_sdk_api_sdk_error_ == IntPtr.Zero)
				id_onAudioTransmitStateChanged_ZLcom_norlavia_sdk_api_sdk_error_ = JNIEnv.GetMethodID (class_ref, "onAudioTransmitStateChanged", "(ZLcom/norlavia/sdk/api/sdk_error;)V");
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_onAudioTransmitStateChanged_ZLcom_norlavia_sdk_api_sdk_error_, new JValue (p0), new JValue (p1));
		}

		static Delegate cb_onMicrophoneStateChange_ZLcom_norlavia_sdk_api_sdk_error_;

		static Delegate GetOnMicrophoneStateChange_ZLcom_norlavia_sdk_api_sdk_error_Handler ()
		{
			if (cb_onMicrophoneStateChange_ZLcom_norlavia_sdk_api_sdk_error_ == null)
				cb_onMicrophoneStateChange_ZLcom_norlavia_sdk_api_sdk_error_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, bool, IntPtr>) n_OnMicrophoneStateChange_ZLcom_norlavia_sdk_api_sdk_error_);
			return cb_onMicrophoneStateChange_ZLcom_norlavia_sdk_api_sdk_error_;
		}

		/// <summary>
		/// Forwards the microphone state and error in the same way as the other boolean-plus-error
		/// callbacks.
		/// </summary>
		static void n_OnMicrophoneStateChange_ZLcom_norlavia_sdk_api_sdk_error_ (IntPtr jnienv, IntPtr native__this, bool p0, IntPtr native_p1)
		{
			IAudioControllerListener __this = global::Java.Lang.Object.GetObject<IAudioControllerListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Norlavia.Sdk_error p1 = global::Java.Lang.Object.GetObject<global::Norlavia.Sdk_error> (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.OnMicrophoneStateChange (p0, p1);
		}

		IntPtr id_onMicrophoneStateChange_ZLcom_norlavia_sdk_api_sdk_error_;
		public void OnMicrophoneStateChange (bool p0, global::Norlavia.Sdk_error p1)
		{
			if (id_onMicrophoneStateChange_ZLcom_norlavia_sdk_api_sdk_error_ == IntPtr.Zero)
				id_onMicrophoneStateChange_ZLcom_norlavia_sdk_api_sdk_error_ = JNIEnv.GetMethodID (class_ref, "onMicrophoneStateChange", "(ZLcom/norlavia/sdk/api/sdk_error;)V");
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_onMicrophoneStateChange_ZLcom_norlavia_sdk_api_sdk_error_, new JValue (p0), new JValue (p1));
		}

		static Delegate cb_onSpeakerStateChange_ZLcom_norlavia_sdk_api_sdk_error_;

		static Delegate GetOnSpeakerStateChange_ZLcom_norlavia_sdk_api_sdk_error_Handler ()
		{
			if (cb_onSpeakerStateChange_ZLcom_norlavia_sdk_api_sdk_error_ == null)
				cb_onSpeakerStateChange_ZLcom_norlavia_sdk_api_sdk_error_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, bool, IntPtr>) n_OnSpeakerStateChange_ZLcom_norlavia_sdk_api_sdk_error_);
			return cb_onSpeakerStateChange_ZLcom_norlavia_sdk_api_sdk_error_;
		}

		/// <summary>
		/// Forwards the speaker state and error, converting the handles without taking ownership.
		/// </summary>
		static void n_OnSpeakerStateChange_ZLcom_norlavia_sdk_api_sdk_error_ (IntPtr jnienv, IntPtr native__this, bool p0, IntPtr native_p1)
		{
			IAudioControllerListener __this = global::Java.Lang.Object.GetObject<IAudioControllerListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Norlavia.Sdk_error p1 = global::Java.Lang.Object.GetObject<global::Norlavia.Sdk_error> (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.OnSpeakerStateChange (p0, p1);
		}

		IntPtr id_onSpeakerStateChange_ZLcom_norlavia_sdk_api_sdk_error_;
		public void OnSpeakerStateChange (bool p0, global::Norlavia.Sdk_error p1)
		{
			// The lookup happens once per instance; later calls reuse the cached ID.
			if (id_onSpeakerStateChange_ZLcom_norlavia_sdk_api_sdk_error_ == IntPtr.Zero)
				id_onSpeakerStateChange_ZLcom_norlavia_sdk_api_sdk_error_ = JNIEnv.GetMethodID (class_ref, "onSpeakerStateChange", "(ZLcom/norlavia/sdk/api/sdk_error;)V");
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_onSpeakerStateChange_ZLcom_norlavia_sdk_api_sdk_error_, new JValue (p0), new JValue (p1));
		}

	}

}

