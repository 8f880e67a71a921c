/*
 * Drives a Java video controller from managed code: it binds and unbinds renders, reads and writes
 * configuration values, registers remotes, sets a listener and converts two ints into a resolution
 * level. Each method resolves its Java method ID against class_ref the first time it runs. String
 * arguments become Java local references that are freed right after the call. Any object Java
 * returns is wrapped so that the wrapper takes over the JNI local reference.
 */
using System;
using Android.Runtime;

namespace Norlavia {
	// The wrapper methods IVideoControllerInvoker lacked; each calls the Java method its interface member registers.
	internal partial class IVideoControllerInvoker {

		/// <summary>
		/// The string and the render travel as (String, VideoRender) into a void call. The render
		/// is passed by handle, so Java holds the same render object the caller supplied.
		/// </summary>
		public void BindRender (string p0, global::Norlavia.IVideoRender p1)
		{
			if (id_bindRender_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_VideoRender_ == IntPtr.Zero)
				id_bindRender_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_VideoRender_ = JNIEnv.GetMethodID (class_ref, "bindRender", "(Ljava/lang/String;Lcom/norlavia/sdk/interfaces/VideoRender;)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_bindRender_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_VideoRender_, new JValue (native_p0), new JValue (p1));
			JNIEnv.DeleteLocalRef (native_p0);
		}

		/// <summary>
		/// Mirrors BindRender, calling unbindRender with the same descriptor and the same
		/// create-call-free handling of the string.
		/// </summary>
		public void UnbindRender (string p0, global::Norlavia.IVideoRender p1)
		{
			if (id_unbindRender_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_VideoRender_ == IntPtr.Zero)
				id_unbindRender_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_VideoRender_ = JNIEnv.GetMethodID (class_ref, "unbindRender", "(Ljava/lang/String;Lcom/norlavia/sdk/interfaces/VideoRender;)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_unbindRender_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_VideoRender_, new JValue (native_p0), new JValue (p1));
			JNIEnv.DeleteLocalRef (native_p0);
		}

		/// <summary>
		/// Returns whatever String Java's getConfig gives for the key. The local reference from
		/// CallObjectMethod goes to GetString, which converts it and releases it, so nothing
		/// accumulates across calls.
		/// </summary>
		public string GetConfig (global::Norlavia.VideoControllerVideoConfigKey p0)
		{
			if (id_getConfig_Lcom_norlavia_sdk_interfaces_VideoController_VideoConfigKey_ == IntPtr.Zero)
				id_getConfig_Lcom_norlavia_sdk_interfaces_VideoController_VideoConfigKey_ = JNIEnv.GetMethodID (class_ref, "getConfig", "(Lcom/norlavia/sdk/interfaces/VideoController$VideoConfigKey;)Ljava/lang/String;");
			return JNIEnv.GetString (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_getConfig_Lcom_norlavia_sdk_interfaces_VideoController_VideoConfigKey_, new JValue (p0)), JniHandleOwnership.TransferLocalRef);
		}

		/// <summary>
		/// Only the value needs a Java string. The key is already a Java-backed object and goes
		/// across by handle, in the order key and then value.
		/// </summary>
		public void SetConfig (global::Norlavia.VideoControllerVideoConfigKey p0, string p1)
		{
			if (id_setConfig_Lcom_norlavia_sdk_interfaces_VideoController_VideoConfigKey_Ljava_lang_String_ == IntPtr.Zero)
				id_setConfig_Lcom_norlavia_sdk_interfaces_VideoController_VideoConfigKey_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "setConfig", "(Lcom/norlavia/sdk/interfaces/VideoController$VideoConfigKey;Ljava/lang/String;)V");
			IntPtr native_p1 = JNIEnv.NewString (p1);
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_setConfig_Lcom_norlavia_sdk_interfaces_VideoController_VideoConfigKey_Ljava_lang_String_, new JValue (p0), new JValue (native_p1));
			JNIEnv.DeleteLocalRef (native_p1);
		}

		/// <summary>
		/// Takes a single string argument, so the descriptor is (Ljava/lang/String;)V. The string's
		/// local reference is freed once the call returns.
		/// </summary>
		public void RegisterRemote (string p0)
		{
			if (id_registerRemote_Ljava_lang_String_ == IntPtr.Zero)
				id_registerRemote_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "registerRemote", "(Ljava/lang/String;)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_registerRemote_Ljava_lang_String_, new JValue (native_p0));
			JNIEnv.DeleteLocalRef (native_p0);
		}

		/// <summary>
		/// Mirrors RegisterRemote, calling unregisterRemote with the same single-string descriptor.
		/// </summary>
		public void UnregisterRemote (string p0)
		{
			if (id_unregisterRemote_Ljava_lang_String_ == IntPtr.Zero)
				id_unregisterRemote_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "unregisterRemote", "(Ljava/lang/String;)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_unregisterRemote_Ljava_lang_String_, new JValue (native_p0));
			JNIEnv.DeleteLocalRef (native_p0);
		}

		/// <summary>
		/// The VideoControllerListener parameter in the descriptor determines which setListener
		/// signature is called. The listener is passed by handle.
		/// </summary>
		public void SetListener (global::Norlavia.IVideoControllerListener p0)
		{
			if (id_setListener_Lcom_norlavia_sdk_interfaces_VideoControllerListener_ == IntPtr.Zero)
				id_setListener_Lcom_norlavia_sdk_interfaces_VideoControllerListener_ = JNIEnv.GetMethodID (class_ref, "setListener", "(Lcom/norlavia/sdk/interfaces/VideoControllerListener;)V");
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_setListener_Lcom_norlavia_sdk_interfaces_VideoControllerListener_, new JValue (p0));
		}

		/// <summary>
		/// The (II) in the descriptor means two Java ints. A call with 640 and 480 passes those two
		/// values as int JValues in that order, and the ResolutionLevel object Java returns is
		/// wrapped with TransferLocalRef.
		/// </summary>
		public global::Norlavia.VideoControllerResolutionLevel SizeToResolutionLevel (int p0, int p1)
		{
			if (id_sizeToResolutionLevel_II == IntPtr.Zero)
				id_sizeToResolutionLevel_II = JNIEnv.GetMethodID (class_ref, "sizeToResolutionLevel", "(II)Lcom/norlavia/sdk/interfaces/VideoController$ResolutionLevel;");
			return global::Java.Lang.Object.GetObject<global::Norlavia.VideoControllerResolutionLevel> (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_sizeToResolutionLevel_II, new JValue (p0), new JValue (p1)), JniHandleOwnership.TransferLocalRef);
		}
	}
}
