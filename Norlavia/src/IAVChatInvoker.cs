/*
 * Lets managed code use a Java object that implements AVChat as an IAVChat, and lets Java reach
 * managed IAVChat implementations. The constructor checks the handle against java_class_ref, then
 * keeps a global reference to the object's runtime class in class_ref; every method-ID lookup goes
 * through class_ref, and Dispose releases it. Managed-to-Java calls resolve their ID once into an
 * id_ field and call through Handle. Java-to-managed calls enter through the static n_ methods,
 * reached by delegates that the Get…Handler methods create and cache; each finds the managed
 * IAVChat and forwards to it.
 */
using System;
using Android.Runtime;

namespace Norlavia {

	// The invoker that IAVChat's [Register] names: a Java object seen as IAVChat (missing from the generated binding).
	[global::Android.Runtime.Register ("com/norlavia/sdk/interfaces/AVChat", DoNotGenerateAcw=true)]
	internal partial class IAVChatInvoker : global::Java.Lang.Object, IAVChat {

		/// <summary>
		/// Looked up once, when the type is first initialised, and read only by Validate.
		/// </summary>
		static IntPtr java_class_ref = JNIEnv.FindClass ("com/norlavia/sdk/interfaces/AVChat");

		/// <summary>
		/// The runtime class of this particular object, which can be a concrete class implementing
		/// AVChat, so method IDs are resolved against the real class.
		/// </summary>
		IntPtr class_ref;

		/// <summary>
		/// Returns the managed peer for handle; transfer says whether the caller's reference is
		/// handed over.
		/// </summary>
		public static IAVChat GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<IAVChat> (handle, transfer);
		}

		/// <summary>
		/// Runs before the base constructor takes the handle, so a handle of the wrong Java class
		/// throws InvalidCastException naming both classes, before any wrapper exists.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
							JNIEnv.GetClassNameFromInstance (handle), "com.norlavia.sdk.interfaces.AVChat"));
			return handle;
		}

		/// <summary>
		/// The global class reference is deleted before base disposal; zeroing it makes a second
		/// Dispose skip the delete.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if (class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (class_ref);
			class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		/// <summary>
		/// Validate runs inside the base call, so the body below only ever sees an AVChat handle.
		/// </summary>
		public IAVChatInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// GetObjectClass gives a local reference, which lasts only for the current JNI frame;
			// it is promoted to a global one for class_ref and the local one is freed at once.
			IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
			class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		/// <summary>
		/// Returning this object's own class and the invoker type makes the base class treat the
		/// invoker as the bound type itself.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		/// <summary>
		/// Because ThresholdType is the invoker's own type, the invoker's GetType() matches it.
		/// </summary>
		protected override global::System.Type ThresholdType {
			get { return typeof (IAVChatInvoker); }
		}

		/// <summary>
		/// Each cb_ field holds the JNI-callable delegate for one Java method; its Get…Handler
		/// creates it on the first request and returns the same delegate afterwards.
		/// </summary>
		static Delegate cb_getAudioController;

		static Delegate GetGetAudioControllerHandler ()
		{
			if (cb_getAudioController == null)
				cb_getAudioController = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetAudioController);
			return cb_getAudioController;
		}

		/// <summary>
		/// native__this stays owned by the JNI caller (DoNotTransfer); ToLocalJniHandle gives Java
		/// a new local reference to the result as the return value.
		/// </summary>
		static IntPtr n_GetAudioController (IntPtr jnienv, IntPtr native__this)
		{
			IAVChat __this = global::Java.Lang.Object.GetObject<IAVChat> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.AudioController);
		}

		IntPtr id_getAudioController;
		static Delegate cb_getAvailableResolutions;

		static Delegate GetGetAvailableResolutionsHandler ()
		{
			if (cb_getAvailableResolutions == null)
				cb_getAvailableResolutions = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetAvailableResolutions);
			return cb_getAvailableResolutions;
		}

		/// <summary>
		/// The managed list is turned into a Java list handle for the return value.
		/// </summary>
		static IntPtr n_GetAvailableResolutions (IntPtr jnienv, IntPtr native__this)
		{
			IAVChat __this = global::Java.Lang.Object.GetObject<IAVChat> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return global::Android.Runtime.JavaList<global::Norlavia.VideoControllerResolutionLevel>.ToLocalJniHandle (__this.AvailableResolutions);
		}

		IntPtr id_getAvailableResolutions;
		static Delegate cb_IsDataChannelPermit;

		static Delegate GetIsDataChannelPermitHandler ()
		{
			if (cb_IsDataChannelPermit == null)
				cb_IsDataChannelPermit = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_IsDataChannelPermit);
			return cb_IsDataChannelPermit;
		}

		/// <summary>
		/// The managed property's bool becomes the JNI boolean return.
		/// </summary>
		static bool n_IsDataChannelPermit (IntPtr jnienv, IntPtr native__this)
		{
			IAVChat __this = global::Java.Lang.Object.GetObject<IAVChat> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.IsDataChannelPermit;
		}

		IntPtr id_IsDataChannelPermit;
		static Delegate cb_isSslVerifyPeer;

		static Delegate GetIsSslVerifyPeerHandler ()
		{
			if (cb_isSslVerifyPeer == null)
				cb_isSslVerifyPeer = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_IsSslVerifyPeer);
			return cb_isSslVerifyPeer;
		}

		static bool n_IsSslVerifyPeer (IntPtr jnienv, IntPtr native__this)
		{
			IAVChat __this = global::Java.Lang.Object.GetObject<IAVChat> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.SslVerifyPeer;
		}

		IntPtr id_isSslVerifyPeer;
		static Delegate cb_setSslVerifyPeer_Z;

		static Delegate GetSetSslVerifyPeer_ZHandler ()
		{
			if (cb_setSslVerifyPeer_Z == null)
				cb_setSslVerifyPeer_Z = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, bool>) n_SetSslVerifyPeer_Z);
			return cb_setSslVerifyPeer_Z;
		}

		/// <summary>
		/// A Java call to setSslVerifyPeer lands here and goes through the SslVerifyPeer setter of
		/// the managed object.
		/// </summary>
		static void n_SetSslVerifyPeer_Z (IntPtr jnienv, IntPtr native__this, bool p0)
		{
			IAVChat __this = global::Java.Lang.Object.GetObject<IAVChat> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.SslVerifyPeer = p0;
		}

		IntPtr id_setSslVerifyPeer_Z;
		static Delegate cb_getVideoController;

		static Delegate GetGetVideoControllerHandler ()
		{
			if (cb_getVideoController == null)
				cb_getVideoController = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetVideoController);
			return cb_getVideoController;
		}

		static IntPtr n_GetVideoController (IntPtr jnienv, IntPtr native__this)
		{
			IAVChat __this = global::Java.Lang.Object.GetObject<IAVChat> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.VideoController);
		}

		IntPtr id_getVideoController;
		static Delegate cb_isResolutionSupported_Lcom_norlavia_sdk_interfaces_VideoController_ResolutionLevel_;

		static Delegate GetIsResolutionSupported_Lcom_norlavia_sdk_interfaces_VideoController_ResolutionLevel_Handler ()
		{
			if (cb_isResolutionSupported_Lcom_norlavia_sdk_interfaces_VideoController_ResolutionLevel_ == null)
				cb_isResolutionSupported_Lcom_norlavia_sdk_interfaces_VideoController_ResolutionLevel_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, bool>) n_IsResolutionSupported_Lcom_norlavia_sdk_interfaces_VideoController_ResolutionLevel_);
			return cb_isResolutionSupported_Lcom_norlavia_sdk_interfaces_VideoController_ResolutionLevel_;
		}

		/// <summary>
		/// The resolution level arrives as a Java object and is wrapped as
		/// VideoControllerResolutionLevel, not converted to a C# enum.
		/// </summary>
		static bool n_IsResolutionSupported_Lcom_norlavia_sdk_interfaces_VideoController_ResolutionLevel_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			IAVChat __this = global::Java.Lang.Object.GetObject<IAVChat> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Norlavia.VideoControllerResolutionLevel p0 = global::Java.Lang.Object.GetObject<global::Norlavia.VideoControllerResolutionLevel> (native_p0, JniHandleOwnership.DoNotTransfer);
			return __this.IsResolutionSupported (p0);
		}

		IntPtr id_isResolutionSupported_Lcom_norlavia_sdk_interfaces_VideoController_ResolutionLevel_;
		/// <summary>
		/// p0 goes as its Java handle; the Z in the signature makes the Java result a boolean.
		/// </summary>
		public bool IsResolutionSupported (global::Norlavia.VideoControllerResolutionLevel p0)
		{
			if (id_isResolutionSupported_Lcom_norlavia_sdk_interfaces_VideoController_ResolutionLevel_ == IntPtr.Zero)
				id_isResolutionSupported_Lcom_norlavia_sdk_interfaces_VideoController_ResolutionLevel_ = JNIEnv.GetMethodID (class_ref, "isResolutionSupported", "(Lcom/norlavia/sdk/interfaces/VideoController$ResolutionLevel;)Z");
			bool __ret = JNIEnv.CallBooleanMethod (((global::Java.Lang.Object) this).Handle, id_isResolutionSupported_Lcom_norlavia_sdk_interfaces_VideoController_ResolutionLevel_, new JValue (p0));
			return __ret;
		}

		static Delegate cb_join_Ljava_lang_String_Ljava_lang_String_;

		static Delegate GetJoin_Ljava_lang_String_Ljava_lang_String_Handler ()
		{
			if (cb_join_Ljava_lang_String_Ljava_lang_String_ == null)
				cb_join_Ljava_lang_String_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_Join_Ljava_lang_String_Ljava_lang_String_);
			return cb_join_Ljava_lang_String_Ljava_lang_String_;
		}

		/// <summary>
		/// Both Java strings are read into C# strings; DoNotTransfer leaves their references with
		/// the caller.
		/// </summary>
		static void n_Join_Ljava_lang_String_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			IAVChat __this = global::Java.Lang.Object.GetObject<IAVChat> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			string p1 = JNIEnv.GetString (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.Join (p0, p1);
		}

		IntPtr id_join_Ljava_lang_String_Ljava_lang_String_;
		/// <summary>
		/// The C# strings have to become Java strings before the call, because the signature takes
		/// java.lang.String.
		/// </summary>
		public void Join (string p0, string p1)
		{
			if (id_join_Ljava_lang_String_Ljava_lang_String_ == IntPtr.Zero)
				id_join_Ljava_lang_String_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "join", "(Ljava/lang/String;Ljava/lang/String;)V");
			// NewString creates one local reference per argument, in argument order.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			IntPtr native_p1 = JNIEnv.NewString (p1);
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_join_Ljava_lang_String_Ljava_lang_String_, new JValue (native_p0), new JValue (native_p1));
			// Both local references are deleted once the call returns, so repeated joins do not
			// fill the local reference table.
			JNIEnv.DeleteLocalRef (native_p0);
			JNIEnv.DeleteLocalRef (native_p1);
		}

		static Delegate cb_leave;

		static Delegate GetLeaveHandler ()
		{
			if (cb_leave == null)
				cb_leave = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_Leave);
			return cb_leave;
		}

		static void n_Leave (IntPtr jnienv, IntPtr native__this)
		{
			IAVChat __this = global::Java.Lang.Object.GetObject<IAVChat> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.Leave ();
		}

		IntPtr id_leave;
		/// <summary>
		/// No arguments, so the call passes only Handle and the cached ID.
		/// </summary>
		public void Leave ()
		{
			if (id_leave == IntPtr.Zero)
				id_leave = JNIEnv.GetMethodID (class_ref, "leave", "()V");
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_leave);
		}

		static Delegate cb_registerPlugin_Lcom_norlavia_sdk_interfaces_PluginFactory_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_;

		static Delegate GetRegisterPlugin_Lcom_norlavia_sdk_interfaces_PluginFactory_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_Handler ()
		{
			if (cb_registerPlugin_Lcom_norlavia_sdk_interfaces_PluginFactory_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_ == null)
				cb_registerPlugin_Lcom_norlavia_sdk_interfaces_PluginFactory_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_RegisterPlugin_Lcom_norlavia_sdk_interfaces_PluginFactory_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_);
			return cb_registerPlugin_Lcom_norlavia_sdk_interfaces_PluginFactory_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_;
		}

		/// <summary>
		/// Both arguments are wrapped without taking ownership of their references.
		/// </summary>
		static void n_RegisterPlugin_Lcom_norlavia_sdk_interfaces_PluginFactory_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			IAVChat __this = global::Java.Lang.Object.GetObject<IAVChat> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Norlavia.IPluginFactory p0 = global::Java.Lang.Object.GetObject<global::Norlavia.IPluginFactory> (native_p0, JniHandleOwnership.DoNotTransfer);
			global::Norlavia.INorlaViaSdkResultListener p1 = global::Java.Lang.Object.GetObject<global::Norlavia.INorlaViaSdkResultListener> (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.RegisterPlugin (p0, p1);
		}

		IntPtr id_registerPlugin_Lcom_norlavia_sdk_interfaces_PluginFactory_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_;
		/// <summary>
		/// Unlike Join, both arguments are already Java objects, so their handles go straight into
		/// JValue and nothing is freed afterwards.
		/// </summary>
		public void RegisterPlugin (global::Norlavia.IPluginFactory p0, global::Norlavia.INorlaViaSdkResultListener p1)
		{
			if (id_registerPlugin_Lcom_norlavia_sdk_interfaces_PluginFactory_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_ == IntPtr.Zero)
				id_registerPlugin_Lcom_norlavia_sdk_interfaces_PluginFactory_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_ = JNIEnv.GetMethodID (class_ref, "registerPlugin", "(Lcom/norlavia/sdk/interfaces/PluginFactory;Lcom/norlavia/sdk/interfaces/norlaViaSdkResultListener;)V");
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_registerPlugin_Lcom_norlavia_sdk_interfaces_PluginFactory_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_, new JValue (p0), new JValue (p1));
		}

		static Delegate cb_sendData_arrayB;

		static Delegate GetSendData_arrayBHandler ()
		{
			if (cb_sendData_arrayB == null)
				cb_sendData_arrayB = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_SendData_arrayB);
			return cb_sendData_arrayB;
		}

		/// <summary>
		/// The Java byte[] is read into a managed byte[], and the Sdk_error result goes back to
		/// Java as a new local reference.
		/// </summary>
		static IntPtr n_SendData_arrayB (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			IAVChat __this = global::Java.Lang.Object.GetObject<IAVChat> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			byte[] p0 = (byte[]) JNIEnv.GetArray (native_p0, JniHandleOwnership.DoNotTransfer, typeof (byte));
			return JNIEnv.ToLocalJniHandle (__this.SendData (p0));
		}

		IntPtr id_sendData_arrayB;
		/// <summary>
		/// The two SendData overloads resolve different Java signatures, ([B) and (String, [B),
		/// into separate id_ fields.
		/// </summary>
		public global::Norlavia.Sdk_error SendData (byte[] p0)
		{
			if (id_sendData_arrayB == IntPtr.Zero)
				id_sendData_arrayB = JNIEnv.GetMethodID (class_ref, "sendData", "([B)Lcom/norlavia/sdk/api/sdk_error;");
			// NewArray builds a Java byte[] from p0 for the call; only this argument's local
			// reference is deleted afterwards, while the result's reference belongs to its
			// wrapper.
			IntPtr native_p0 = JNIEnv.NewArray (p0);
			global::Norlavia.Sdk_error __ret = global::Java.Lang.Object.GetObject<global::Norlavia.Sdk_error> (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_sendData_arrayB, new JValue (native_p0)), JniHandleOwnership.TransferLocalRef);
			JNIEnv.DeleteLocalRef (native_p0);
			return __ret;
		}

		static Delegate cb_sendData_Ljava_lang_String_arrayB;

		static Delegate GetSendData_Ljava_lang_String_arrayBHandler ()
		{
			if (cb_sendData_Ljava_lang_String_arrayB == null)
				cb_sendData_Ljava_lang_String_arrayB = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr>) n_SendData_Ljava_lang_String_arrayB);
			return cb_sendData_Ljava_lang_String_arrayB;
		}

		static IntPtr n_SendData_Ljava_lang_String_arrayB (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			IAVChat __this = global::Java.Lang.Object.GetObject<IAVChat> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			byte[] p1 = (byte[]) JNIEnv.GetArray (native_p1, JniHandleOwnership.DoNotTransfer, typeof (byte));
			return JNIEnv.ToLocalJniHandle (__this.SendData (p0, p1));
		}

		IntPtr id_sendData_Ljava_lang_String_arrayB;
		/// <summary>
		/// The string and the array are created in argument order and both are deleted after the
		/// call, before the wrapped result is returned.
		/// </summary>
		public global::Norlavia.Sdk_error SendData (string p0, byte[] p1)
		{
			if (id_sendData_Ljava_lang_String_arrayB == IntPtr.Zero)
				id_sendData_Ljava_lang_String_arrayB = JNIEnv.GetMethodID (class_ref, "sendData", "(Ljava/lang/String;[B)Lcom/norlavia/sdk/api/sdk_error;");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			IntPtr native_p1 = JNIEnv.NewArray (p1);
			global::Norlavia.Sdk_error __ret = global::Java.Lang.Object.GetObject<global::Norlavia.Sdk_error> (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_sendData_Ljava_lang_String_arrayB, new JValue (native_p0), new JValue (native_p1)), JniHandleOwnership.TransferLocalRef);
			JNIEnv.DeleteLocalRef (native_p0);
			JNIEnv.DeleteLocalRef (native_p1);
			return __ret;
		}

		static Delegate cb_setListener_Lcom_norlavia_sdk_interfaces_AVChatListener_;

		static Delegate GetSetListener_Lcom_norlavia_sdk_interfaces_AVChatListener_Handler ()
		{
			if (cb_setListener_Lcom_norlavia_sdk_interfaces_AVChatListener_ == null)
				cb_setListener_Lcom_norlavia_sdk_interfaces_AVChatListener_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetListener_Lcom_norlavia_sdk_interfaces_AVChatListener_);
			return cb_setListener_Lcom_norlavia_sdk_interfaces_AVChatListener_;
		}

		/// <summary>
		/// The listener is wrapped without taking over the caller's reference, then passed to the
		/// managed SetListener.
		/// </summary>
		static void n_SetListener_Lcom_norlavia_sdk_interfaces_AVChatListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			IAVChat __this = global::Java.Lang.Object.GetObject<IAVChat> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Norlavia.IAVChatListener p0 = global::Java.Lang.Object.GetObject<global::Norlavia.IAVChatListener> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.SetListener (p0);
		}

		IntPtr id_setListener_Lcom_norlavia_sdk_interfaces_AVChatListener_;
		/// <summary>
		/// p0's Java handle is passed as the single argument.
		/// </summary>
		public void SetListener (global::Norlavia.IAVChatListener p0)
		{
			if (id_setListener_Lcom_norlavia_sdk_interfaces_AVChatListener_ == IntPtr.Zero)
				id_setListener_Lcom_norlavia_sdk_interfaces_AVChatListener_ = JNIEnv.GetMethodID (class_ref, "setListener", "(Lcom/norlavia/sdk/interfaces/AVChatListener;)V");
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_setListener_Lcom_norlavia_sdk_interfaces_AVChatListener_, new JValue (p0));
		}

		static Delegate cb_unregisterPlugin_Lcom_norlavia_sdk_interfaces_PluginFactory_;

		static Delegate GetUnregisterPlugin_Lcom_norlavia_sdk_interfaces_PluginFactory_Handler ()
		{
			if (cb_unregisterPlugin_Lcom_norlavia_sdk_interfaces_PluginFactory_ == null)
				cb_unregisterPlugin_Lcom_norlavia_sdk_interfaces_PluginFactory_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_UnregisterPlugin_Lcom_norlavia_sdk_interfaces_PluginFactory_);
			return cb_unregisterPlugin_Lcom_norlavia_sdk_interfaces_PluginFactory_;
		}

		/// <summary>
		/// Wraps the factory without ownership and forwards it to the managed UnregisterPlugin, the
		/// counterpart of RegisterPlugin.
		/// </summary>
		static void n_UnregisterPlugin_Lcom_norlavia_sdk_interfaces_PluginFactory_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			IAVChat __this = global::Java.Lang.Object.GetObject<IAVChat> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Norlavia.IPluginFactory p0 = global::Java.Lang.Object.GetObject<global::Norlavia.IPluginFactory> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.UnregisterPlugin (p0);
		}

		IntPtr id_unregisterPlugin_Lcom_norlavia_sdk_interfaces_PluginFactory_;
		/// <summary>
		/// Only the factory is passed; unlike RegisterPlugin, there is no listener argument.
		/// </summary>
		public void UnregisterPlugin (global::Norlavia.IPluginFactory p0)
		{
			if (id_unregisterPlugin_Lcom_norlavia_sdk_interfaces_PluginFactory_ == IntPtr.Zero)
				id_unregisterPlugin_Lcom_norlavia_sdk_interfaces_PluginFactory_ = JNIEnv.GetMethodID (class_ref, "unregisterPlugin", "(Lcom/norlavia/sdk/interfaces/PluginFactory;)V");
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_unregisterPlugin_Lcom_norlavia_sdk_interfaces_PluginFactory_, new JValue (p0));
		}

		/// <summary>
		/// Every read calls Java again and wraps the current result; only the method ID is kept
		/// between reads.
		/// </summary>
		public global::Norlavia.IAudioController AudioController {
			get {
				if (id_getAudioController == IntPtr.Zero)
					id_getAudioController = JNIEnv.GetMethodID (class_ref, "getAudioController", "()Lcom/norlavia/sdk/interfaces/AudioController;");
				global::Norlavia.IAudioController __ret = global::Java.Lang.Object.GetObject<global::Norlavia.IAudioController> (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_getAudioController), JniHandleOwnership.TransferLocalRef);
				return __ret;
			}
		}

		/// <summary>
		/// Java returns a java.util.ArrayList, which FromJniHandle presents as an IList of
		/// VideoControllerResolutionLevel and which takes over the local reference.
		/// </summary>
		public global::System.Collections.Generic.IList<global::Norlavia.VideoControllerResolutionLevel> AvailableResolutions {
			get {
				if (id_getAvailableResolutions == IntPtr.Zero)
					id_getAvailableResolutions = JNIEnv.GetMethodID (class_ref, "getAvailableResolutions", "()Ljava/util/ArrayList;");
				global::System.Collections.Generic.IList<global::Norlavia.VideoControllerResolutionLevel> __ret = global::Android.Runtime.JavaList<global::Norlavia.VideoControllerResolutionLevel>.FromJniHandle (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_getAvailableResolutions), JniHandleOwnership.TransferLocalRef);
				return __ret;
			}
		}

		/// <summary>
		/// The Java name here starts with a capital I, unlike isSslVerifyPeer; the lookup string
		/// must match the Java spelling exactly.
		/// </summary>
		public bool IsDataChannelPermit {
			get {
				if (id_IsDataChannelPermit == IntPtr.Zero)
					id_IsDataChannelPermit = JNIEnv.GetMethodID (class_ref, "IsDataChannelPermit", "()Z");
				bool __ret = JNIEnv.CallBooleanMethod (((global::Java.Lang.Object) this).Handle, id_IsDataChannelPermit);
				return __ret;
			}
		}

		/// <summary>
		/// The getter and setter map to two Java methods, isSslVerifyPeer and setSslVerifyPeer,
		/// each with its own cached ID.
		/// </summary>
		public bool SslVerifyPeer {
			get {
				if (id_isSslVerifyPeer == IntPtr.Zero)
					id_isSslVerifyPeer = JNIEnv.GetMethodID (class_ref, "isSslVerifyPeer", "()Z");
				bool __ret = JNIEnv.CallBooleanMethod (((global::Java.Lang.Object) this).Handle, id_isSslVerifyPeer);
				return __ret;
			}
			// value goes to Java as a boolean (Z); the setter returns nothing to read back.
			set {
				if (id_setSslVerifyPeer_Z == IntPtr.Zero)
					id_setSslVerifyPeer_Z = JNIEnv.GetMethodID (class_ref, "setSslVerifyPeer", "(Z)V");
				JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_setSslVerifyPeer_Z, new JValue (value));
			}
		}

		/// <summary>
		/// Like AudioController, each read asks Java again and wraps a fresh local reference.
		/// </summary>
		public global::Norlavia.IVideoController VideoController {
			get {
				if (id_getVideoController == IntPtr.Zero)
					id_getVideoController = JNIEnv.GetMethodID (class_ref, "getVideoController", "()Lcom/norlavia/sdk/interfaces/VideoController;");
				global::Norlavia.IVideoController __ret = global::Java.Lang.Object.GetObject<global::Norlavia.IVideoController> (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_getVideoController), JniHandleOwnership.TransferLocalRef);
				return __ret;
			}
		}

	}

}

