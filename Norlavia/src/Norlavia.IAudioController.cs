/*
 * Lets C# code call the Java AudioController interface, and lets managed classes implement it for
 * Java callers. IAudioController declares the members, each tied by its Register attribute to a
 * Java method name, a JNI signature and a handler in IAudioControllerInvoker. Calls from C# on a
 * Java object go through the invoker, which checks the object's type when built and keeps a global
 * reference to the object's class. It resolves each method ID on first use and marshals arguments
 * into stack-allocated JValue arrays. Calls from Java into a managed implementation go the other
 * way, through the static n_ methods, which the Get...Handler methods wrap as cached delegates;
 * Dispose releases the invoker's class reference.
 */
#pragma warning disable 1591

using System;
using System.Collections.Generic;
using System.ComponentModel;
using Android.Runtime;

	namespace Norlavia {
		// Metadata.xml XPath interface reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='AudioController']"
		[Register ("com/norlavia/sdk/interfaces/AudioController", "", "Norlavia.IAudioControllerInvoker")]
		public interface IAudioController : IJavaObject {
			
			// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='AudioController']/method[@name='getAudioRouteController' and count(parameter)=0]"
			[Register ("getAudioRouteController", "()Lcom/norlavia/sdk/interfaces/AudioRouteController;", "GetGetAudioRouteControllerHandler:Norlavia.IAudioControllerInvoker, Norlavia.Android, Version=2.3.0.0, Culture=neutral, PublicKeyToken=null")]
			global::Norlavia.IAudioRouteController AudioRouteController { get; }
			
			// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='AudioController']/method[@name='getEffectList' and count(parameter)=0]"
			[Register ("getEffectList", "()Ljava/util/ArrayList;", "GetGetEffectListHandler:Norlavia.IAudioControllerInvoker, Norlavia.Android, Version=2.3.0.0, Culture=neutral, PublicKeyToken=null")]
			global::System.Collections.Generic.IList<global::Norlavia.IEffect> EffectList { get; }
			
			// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='AudioController']/method[@name='isPlaybackMuted' and count(parameter)=0]"
			[Register ("isPlaybackMuted", "()Z", "GetIsPlaybackMutedHandler:Norlavia.IAudioControllerInvoker, Norlavia.Android, Version=2.3.0.0, Culture=neutral, PublicKeyToken=null")]
			[Browsable (false)]
			bool PlaybackMuted { get; [Register ("setPlaybackMuted", "(Z)V", "GetSetPlaybackMuted_ZHandler:Norlavia.IAudioControllerInvoker, Norlavia.Android, Version=2.3.0.0, Culture=neutral, PublicKeyToken=null")] set; }
			
			// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='AudioController']/method[@name='isRecordMuted' and count(parameter)=0]"
			[Register ("isRecordMuted", "()Z", "GetIsRecordMutedHandler:Norlavia.IAudioControllerInvoker, Norlavia.Android, Version=2.3.0.0, Culture=neutral, PublicKeyToken=null")]
			[Browsable (false)]
			bool RecordMuted { get; [Register ("setRecordMuted", "(Z)V", "GetSetRecordMuted_ZHandler:Norlavia.IAudioControllerInvoker, Norlavia.Android, Version=2.3.0.0, Culture=neutral, PublicKeyToken=null")] set; }
			
			// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='AudioController']/method[@name='getConfig' and count(parameter)=1 and parameter[1][@type='com.norlavia.sdk.interfaces.AudioController.AudioConfigKey']]"
			[Register ("getConfig", "(Lcom/norlavia/sdk/interfaces/AudioController$AudioConfigKey;)Ljava/lang/String;", "GetGetConfig_Lcom_norlavia_sdk_interfaces_AudioController_AudioConfigKey_Handler:Norlavia.IAudioControllerInvoker, Norlavia.Android, Version=2.3.0.0, Culture=neutral, PublicKeyToken=null")]
			string GetConfig (global::Norlavia.AudioControllerAudioConfigKey p0);
			
			// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='AudioController']/method[@name='initAudio' and count(parameter)=1 and parameter[1][@type='com.norlavia.sdk.interfaces.norlaViaSdkResultListener']]"
			[Register ("initAudio", "(Lcom/norlavia/sdk/interfaces/norlaViaSdkResultListener;)V", "GetInitAudio_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_Handler:Norlavia.IAudioControllerInvoker, Norlavia.Android, Version=2.3.0.0, Culture=neutral, PublicKeyToken=null")]
			void InitAudio (global::Norlavia.INorlaViaSdkResultListener p0);
			
			// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='AudioController']/method[@name='setAudioRouteMode' and count(parameter)=1 and parameter[1][@type='com.norlavia.sdk.interfaces.AudioController.AudioRouteMode']]"
			[Register ("setAudioRouteMode", "(Lcom/norlavia/sdk/interfaces/AudioController$AudioRouteMode;)V", "GetSetAudioRouteMode_Lcom_norlavia_sdk_interfaces_AudioController_AudioRouteMode_Handler:Norlavia.IAudioControllerInvoker, Norlavia.Android, Version=2.3.0.0, Culture=neutral, PublicKeyToken=null")]
			void SetAudioRouteMode (global::Norlavia.AudioControllerAudioRouteMode p0);
			
			// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='AudioController']/method[@name='setConfig' and count(parameter)=2 and parameter[1][@type='com.norlavia.sdk.interfaces.AudioController.AudioConfigKey'] and parameter[2][@type='java.lang.String']]"
			[Register ("setConfig", "(Lcom/norlavia/sdk/interfaces/AudioController$AudioConfigKey;Ljava/lang/String;)V", "GetSetConfig_Lcom_norlavia_sdk_interfaces_AudioController_AudioConfigKey_Ljava_lang_String_Handler:Norlavia.IAudioControllerInvoker, Norlavia.Android, Version=2.3.0.0, Culture=neutral, PublicKeyToken=null")]
			void SetConfig (global::Norlavia.AudioControllerAudioConfigKey p0, string p1);
			
			// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='AudioController']/method[@name='setListener' and count(parameter)=1 and parameter[1][@type='com.norlavia.sdk.interfaces.AudioControllerListener']]"
			[Register ("setListener", "(Lcom/norlavia/sdk/interfaces/AudioControllerListener;)V", "GetSetListener_Lcom_norlavia_sdk_interfaces_AudioControllerListener_Handler:Norlavia.IAudioControllerInvoker, Norlavia.Android, Version=2.3.0.0, Culture=neutral, PublicKeyToken=null")]
			void SetListener (global::Norlavia.IAudioControllerListener p0);
			
			// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='AudioController']/method[@name='uninitAudio' and count(parameter)=1 and parameter[1][@type='com.norlavia.sdk.interfaces.norlaViaSdkResultListener']]"
			[Register ("uninitAudio", "(Lcom/norlavia/sdk/interfaces/norlaViaSdkResultListener;)V", "GetUninitAudio_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_Handler:Norlavia.IAudioControllerInvoker, Norlavia.Android, Version=2.3.0.0, Culture=neutral, PublicKeyToken=null")]
			void UninitAudio (global::Norlavia.INorlaViaSdkResultListener p0);
			
		}
		
		/// <summary>
		/// Registered under the same Java interface name with DoNotGenerateAcw=true, so it wraps
		/// Java objects implementing AudioController rather than defining a Java class; the
		/// interface's Register attribute names it as the invoker type.
		/// </summary>
		[global::Android.Runtime.Register ("com/norlavia/sdk/interfaces/AudioController", DoNotGenerateAcw=true)]
		internal class IAudioControllerInvoker : global::Java.Lang.Object, global::Norlavia.IAudioController {
			
			/// <summary>
			/// Looked up when the type is initialised and used only by Validate to test handles
			/// against the interface; nothing in this class releases it.
			/// </summary>
			static IntPtr java_class_ref = JNIEnv.FindClass ("com/norlavia/sdk/interfaces/AudioController");
			/// <summary>
			/// Global reference to the wrapped object's own Java class, which may be any class
			/// implementing AudioController; method IDs are resolved against it, which is why each
			/// method-ID cache below is an instance field rather than static.
			/// </summary>
			IntPtr class_ref;
			
			/// <summary>
			/// Validate runs as the base constructor argument, so a handle of the wrong type throws
			/// InvalidCastException before the base takes over the reference.
			/// </summary>
			public IAudioControllerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
			{
				// GetObjectClass returns a local reference that is valid only in the current JNI
				// frame, so it is promoted to a global reference that outlives this call, and the
				// local one is deleted at once.
				IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
				this.class_ref = JNIEnv.NewGlobalRef (local_ref);
				JNIEnv.DeleteLocalRef (local_ref);
				
			}
			
			/// <summary>
			/// Returns the object's concrete class from class_ref, not the interface class that
			/// java_class_ref holds.
			/// </summary>
			protected override IntPtr ThresholdClass { 
				get { return this.class_ref; } 
			}
			
			protected override global::System.Type ThresholdType { 
				get { return typeof (IAudioControllerInvoker); } 
			}
			
			/// <summary>
			/// Wraps a handle as IAudioController, reusing a managed peer already registered for
			/// that Java object; transfer decides whether the wrapper frees the handle.
			/// </summary>
			public static global::Norlavia.IAudioController GetObject (IntPtr handle, JniHandleOwnership transfer)
			{
				return global::Java.Lang.Object.GetObject<global::Norlavia.IAudioController> (handle, transfer);
			}
			
			static IntPtr Validate (IntPtr handle)
			{
				// On mismatch, the message names the handle's actual Java class and the expected
				// interface com.norlavia.sdk.interfaces.AudioController.
				if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
					throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.", 
							JNIEnv.GetClassNameFromInstance (handle), "com.norlavia.sdk.interfaces.AudioController"));
				return handle;
			}
			
			protected override void Dispose (bool disposing)
			{
				// Deletes the global class reference before base.Dispose and then zeroes it, so a
				// second Dispose skips the delete instead of releasing the reference twice.
				if (this.class_ref != IntPtr.Zero)
					JNIEnv.DeleteGlobalRef (this.class_ref);
				this.class_ref = IntPtr.Zero;
				base.Dispose (disposing);
			}
			
			/// <summary>
			/// Delegate for the getAudioRouteController handler, built on first request and reused
			/// for every later request.
			/// </summary>
			static Delegate cb_getAudioRouteController;
#pragma warning disable 0169
			/// <summary>
			/// Named in the interface's Register attribute; the runtime asks it for the delegate
			/// when Java's getAudioRouteController is bound to a managed class implementing
			/// IAudioController.
			/// </summary>
			static Delegate GetGetAudioRouteControllerHandler ()
			{
				if (cb_getAudioRouteController == null)
					cb_getAudioRouteController = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetAudioRouteController);
				return cb_getAudioRouteController;
			}
			
			static IntPtr n_GetAudioRouteController (IntPtr jnienv, IntPtr native__this)
			{
				// DoNotTransfer, because native__this belongs to the Java caller's frame and must
				// not be freed here; GetObject finds the managed object behind it.
				global::Norlavia.IAudioController __this = global::Java.Lang.Object.GetObject<global::Norlavia.IAudioController> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				// ToLocalJniHandle makes a new local reference that becomes Java's return value; a
				// null controller becomes a Java null.
				return JNIEnv.ToLocalJniHandle (__this.AudioRouteController);
			}
#pragma warning restore 0169
			
			/// <summary>
			/// Zero until the first read, then reused; it is resolved against this instance's
			/// class_ref.
			/// </summary>
			IntPtr id_getAudioRouteController;
			public unsafe global::Norlavia.IAudioRouteController AudioRouteController {
				get {
					if (id_getAudioRouteController == IntPtr.Zero)
						id_getAudioRouteController = JNIEnv.GetMethodID (class_ref, "getAudioRouteController", "()Lcom/norlavia/sdk/interfaces/AudioRouteController;");
					// The cast to Java.Lang.Object selects the wrapper's Handle; the returned
					// local reference is wrapped and released through TransferLocalRef.
					return global::Java.Lang.Object.GetObject<global::Norlavia.IAudioRouteController> (JNIEnv.CallObjectMethod  (((global::Java.Lang.Object) this).Handle, id_getAudioRouteController), JniHandleOwnership.TransferLocalRef);
				}
			}
			
			static Delegate cb_getEffectList;
#pragma warning disable 0169
			static Delegate GetGetEffectListHandler ()
			{
				if (cb_getEffectList == null)
					cb_getEffectList = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetEffectList);
				return cb_getEffectList;
			}
			
			static IntPtr n_GetEffectList (IntPtr jnienv, IntPtr native__this)
			{
				global::Norlavia.IAudioController __this = global::Java.Lang.Object.GetObject<global::Norlavia.IAudioController> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				// JavaList<IEffect>.ToLocalJniHandle converts the managed list into a Java list
				// handle for the caller, so a managed implementation can return any
				// IList<IEffect>.
				return JavaList<global::Norlavia.IEffect>.ToLocalJniHandle (__this.EffectList);
			}
#pragma warning restore 0169
			
			IntPtr id_getEffectList;
			public unsafe global::System.Collections.Generic.IList<global::Norlavia.IEffect> EffectList {
				get {
					if (id_getEffectList == IntPtr.Zero)
						id_getEffectList = JNIEnv.GetMethodID (class_ref, "getEffectList", "()Ljava/util/ArrayList;");
					// The Java method is declared to return java.util.ArrayList; FromJniHandle
					// wraps that handle as IList<IEffect> and takes over the local reference.
					return JavaList<global::Norlavia.IEffect>.FromJniHandle (JNIEnv.CallObjectMethod  (((global::Java.Lang.Object) this).Handle, id_getEffectList), JniHandleOwnership.TransferLocalRef);
				}
			}
			
			static Delegate cb_isPlaybackMuted;
#pragma warning disable 0169
			static Delegate GetIsPlaybackMutedHandler ()
			{
				if (cb_isPlaybackMuted == null)
					cb_isPlaybackMuted = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_IsPlaybackMuted);
				return cb_isPlaybackMuted;
			}
			
			static bool n_IsPlaybackMuted (IntPtr jnienv, IntPtr native__this)
			{
				global::Norlavia.IAudioController __this = global::Java.Lang.Object.GetObject<global::Norlavia.IAudioController> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				// The managed value goes back to Java as a jboolean through the delegate's bool
				// return.
				return __this.PlaybackMuted;
			}
#pragma warning restore 0169

			static Delegate cb_setPlaybackMuted_Z;
#pragma warning disable 0169
			static Delegate GetSetPlaybackMuted_ZHandler ()
			{
				if (cb_setPlaybackMuted_Z == null)
					cb_setPlaybackMuted_Z = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, bool>) n_SetPlaybackMuted_Z);
				return cb_setPlaybackMuted_Z;
			}
			
			static void n_SetPlaybackMuted_Z (IntPtr jnienv, IntPtr native__this, bool p0)
			{
				global::Norlavia.IAudioController __this = global::Java.Lang.Object.GetObject<global::Norlavia.IAudioController> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				__this.PlaybackMuted = p0;
			}
#pragma warning restore 0169
			
			/// <summary>
			/// The getter and setter map to two Java methods, isPlaybackMuted and setPlaybackMuted,
			/// so each keeps its own cached ID.
			/// </summary>
			IntPtr id_isPlaybackMuted;
			IntPtr id_setPlaybackMuted_Z;
			public unsafe bool PlaybackMuted {
				get {
					if (id_isPlaybackMuted == IntPtr.Zero)
						id_isPlaybackMuted = JNIEnv.GetMethodID (class_ref, "isPlaybackMuted", "()Z");
					// Every read asks Java; the muted state is not cached on the C# side.
					return JNIEnv.CallBooleanMethod (((global::Java.Lang.Object) this).Handle, id_isPlaybackMuted);
				}
				set {
					if (id_setPlaybackMuted_Z == IntPtr.Zero)
						id_setPlaybackMuted_Z = JNIEnv.GetMethodID (class_ref, "setPlaybackMuted", "(Z)V");
					// One JValue holds the single boolean argument; stackalloc keeps it on the
					// stack for the call, so nothing needs freeing afterwards.
					JValue* __args = stackalloc JValue [1];
					__args [0] = new JValue (value);
					JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_setPlaybackMuted_Z, __args);
				}
			}
			
			static Delegate cb_isRecordMuted;
#pragma warning disable 0169
			static Delegate GetIsRecordMutedHandler ()
			{
				if (cb_isRecordMuted == null)
					cb_isRecordMuted = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_IsRecordMuted);
				return cb_isRecordMuted;
			}
			
			static bool n_IsRecordMuted (IntPtr jnienv, IntPtr native__this)
			{
				global::Norlavia.IAudioController __this = global::Java.Lang.Object.GetObject<global::Norlavia.IAudioController> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				return __this.RecordMuted;
			}
#pragma warning restore 0169

			static Delegate cb_setRecordMuted_Z;
#pragma warning disable 0169
			static Delegate GetSetRecordMuted_ZHandler ()
			{
				if (cb_setRecordMuted_Z == null)
					cb_setRecordMuted_Z = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, bool>) n_SetRecordMuted_Z);
				return cb_setRecordMuted_Z;
			}
			
			static void n_SetRecordMuted_Z (IntPtr jnienv, IntPtr native__this, bool p0)
			{
				global::Norlavia.IAudioController __this = global::Java.Lang.Object.GetObject<global::Norlavia.IAudioController> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				__this.RecordMuted = p0;
			}
#pragma warning restore 0169
			
			IntPtr id_isRecordMuted;
			IntPtr id_setRecordMuted_Z;
			/// <summary>
			/// Same two-method pattern as PlaybackMuted, against isRecordMuted and setRecordMuted.
			/// </summary>
			public unsafe bool RecordMuted {
				get {
					if (id_isRecordMuted == IntPtr.Zero)
						id_isRecordMuted = JNIEnv.GetMethodID (class_ref, "isRecordMuted", "()Z");
					return JNIEnv.CallBooleanMethod (((global::Java.Lang.Object) this).Handle, id_isRecordMuted);
				}
				set {
					if (id_setRecordMuted_Z == IntPtr.Zero)
						id_setRecordMuted_Z = JNIEnv.GetMethodID (class_ref, "setRecordMuted", "(Z)V");
					JValue* __args = stackalloc JValue [1];
					__args [0] = new JValue (value);
					JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_setRecordMuted_Z, __args);
				}
			}
			
			/// <summary>
			/// The delegate takes the JNI env, this and the key as IntPtr and returns the Java
			/// string as IntPtr.
			/// </summary>
			static Delegate cb_getConfig_Lcom_norlavia_sdk_interfaces_AudioController_AudioConfigKey_;
#pragma warning disable 0169
			static Delegate GetGetConfig_Lcom_norlavia_sdk_interfaces_AudioController_AudioConfigKey_Handler ()
			{
				if (cb_getConfig_Lcom_norlavia_sdk_interfaces_AudioController_AudioConfigKey_ == null)
					cb_getConfig_Lcom_norlavia_sdk_interfaces_AudioController_AudioConfigKey_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_GetConfig_Lcom_norlavia_sdk_interfaces_AudioController_AudioConfigKey_);
				return cb_getConfig_Lcom_norlavia_sdk_interfaces_AudioController_AudioConfigKey_;
			}
			
			static IntPtr n_GetConfig_Lcom_norlavia_sdk_interfaces_AudioController_AudioConfigKey_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
			{
				global::Norlavia.IAudioController __this = global::Java.Lang.Object.GetObject<global::Norlavia.IAudioController> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				// The key arrives as a Java enum handle and is mapped to its
				// AudioControllerAudioConfigKey wrapper without taking ownership.
				global::Norlavia.AudioControllerAudioConfigKey p0 = global::Java.Lang.Object.GetObject<global::Norlavia.AudioControllerAudioConfigKey> (native_p0, JniHandleOwnership.DoNotTransfer);
				// NewString creates a local reference to a Java copy of the managed result;
				// returning it hands that reference to the Java caller.
				IntPtr __ret = JNIEnv.NewString (__this.GetConfig (p0));
				return __ret;
			}
#pragma warning restore 0169
			
			IntPtr id_getConfig_Lcom_norlavia_sdk_interfaces_AudioController_AudioConfigKey_;
			public unsafe string GetConfig (global::Norlavia.AudioControllerAudioConfigKey p0)
			{
				if (id_getConfig_Lcom_norlavia_sdk_interfaces_AudioController_AudioConfigKey_ == IntPtr.Zero)
					id_getConfig_Lcom_norlavia_sdk_interfaces_AudioController_AudioConfigKey_ = JNIEnv.GetMethodID (class_ref, "getConfig", "(Lcom/norlavia/sdk/interfaces/AudioController$AudioConfigKey;)Ljava/lang/String;");
				JValue* __args = stackalloc JValue [1];
				// JValue built from a wrapper stores its Handle, so Java receives the enum
				// constant that p0 wraps, and a null key as a null reference.
				__args [0] = new JValue (p0);
				// GetString copies the returned Java string into a managed string and, via
				// TransferLocalRef, frees the local reference; a Java null yields null.
				string __ret = JNIEnv.GetString (JNIEnv.CallObjectMethod  (((global::Java.Lang.Object) this).Handle, id_getConfig_Lcom_norlavia_sdk_interfaces_AudioController_AudioConfigKey_, __args), JniHandleOwnership.TransferLocalRef);
				return __ret;
			}
			
			static Delegate cb_initAudio_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_;
#pragma warning disable 0169
			static Delegate GetInitAudio_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_Handler ()
			{
				if (cb_initAudio_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_ == null)
					cb_initAudio_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_InitAudio_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_);
				return cb_initAudio_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_;
			}
			
			static void n_InitAudio_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
			{
				global::Norlavia.IAudioController __this = global::Java.Lang.Object.GetObject<global::Norlavia.IAudioController> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				// The listener handle is wrapped as INorlaViaSdkResultListener without ownership,
				// so the managed InitAudio gets a usable object while Java keeps the reference.
				global::Norlavia.INorlaViaSdkResultListener p0 = global::Java.Lang.Object.GetObject<global::Norlavia.INorlaViaSdkResultListener> (native_p0, JniHandleOwnership.DoNotTransfer);
				__this.InitAudio (p0);
			}
#pragma warning restore 0169
			
			IntPtr id_initAudio_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_;
			public unsafe void InitAudio (global::Norlavia.INorlaViaSdkResultListener p0)
			{
				if (id_initAudio_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_ == IntPtr.Zero)
					id_initAudio_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_ = JNIEnv.GetMethodID (class_ref, "initAudio", "(Lcom/norlavia/sdk/interfaces/norlaViaSdkResultListener;)V");
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (p0);
				// The Java method runs before CallVoidMethod returns; a Java exception thrown
				// there surfaces in C# as a managed exception.
				JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_initAudio_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_, __args);
			}
			
			static Delegate cb_setAudioRouteMode_Lcom_norlavia_sdk_interfaces_AudioController_AudioRouteMode_;
#pragma warning disable 0169
			static Delegate GetSetAudioRouteMode_Lcom_norlavia_sdk_interfaces_AudioController_AudioRouteMode_Handler ()
			{
				if (cb_setAudioRouteMode_Lcom_norlavia_sdk_interfaces_AudioController_AudioRouteMode_ == null)
					cb_setAudioRouteMode_Lcom_norlavia_sdk_interfaces_AudioController_AudioRouteMode_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetAudioRouteMode_Lcom_norlavia_sdk_interfaces_AudioController_AudioRouteMode_);
				return cb_setAudioRouteMode_Lcom_norlavia_sdk_interfaces_AudioController_AudioRouteMode_;
			}
			
			static void n_SetAudioRouteMode_Lcom_norlavia_sdk_interfaces_AudioController_AudioRouteMode_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
			{
				global::Norlavia.IAudioController __this = global::Java.Lang.Object.GetObject<global::Norlavia.IAudioController> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				// Maps the Java route-mode constant to its managed wrapper before the managed
				// implementation is called.
				global::Norlavia.AudioControllerAudioRouteMode p0 = global::Java.Lang.Object.GetObject<global::Norlavia.AudioControllerAudioRouteMode> (native_p0, JniHandleOwnership.DoNotTransfer);
				__this.SetAudioRouteMode (p0);
			}
#pragma warning restore 0169
			
			IntPtr id_setAudioRouteMode_Lcom_norlavia_sdk_interfaces_AudioController_AudioRouteMode_;
			public unsafe void SetAudioRouteMode (global::Norlavia.AudioControllerAudioRouteMode p0)
			{
				if (id_setAudioRouteMode_Lcom_norlavia_sdk_interfaces_AudioController_AudioRouteMode_ == IntPtr.Zero)
					id_setAudioRouteMode_Lcom_norlavia_sdk_interfaces_AudioController_AudioRouteMode_ = JNIEnv.GetMethodID (class_ref, "setAudioRouteMode", "(Lcom/norlavia/sdk/interfaces/AudioController$AudioRouteMode;)V");
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (p0);
				JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_setAudioRouteMode_Lcom_norlavia_sdk_interfaces_AudioController_AudioRouteMode_, __args);
			}
			
			/// <summary>
			/// Delegate for the setConfig handler; its four IntPtr parameters are the JNI env,
			/// this, the key and the string.
			/// </summary>
			static Delegate cb_setConfig_Lcom_norlavia_sdk_interfaces_AudioController_AudioConfigKey_Ljava_lang_String_;
#pragma warning disable 0169
			static Delegate GetSetConfig_Lcom_norlavia_sdk_interfaces_AudioController_AudioConfigKey_Ljava_lang_String_Handler ()
			{
				if (cb_setConfig_Lcom_norlavia_sdk_interfaces_AudioController_AudioConfigKey_Ljava_lang_String_ == null)
					cb_setConfig_Lcom_norlavia_sdk_interfaces_AudioController_AudioConfigKey_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_SetConfig_Lcom_norlavia_sdk_interfaces_AudioController_AudioConfigKey_Ljava_lang_String_);
				return cb_setConfig_Lcom_norlavia_sdk_interfaces_AudioController_AudioConfigKey_Ljava_lang_String_;
			}
			
			static void n_SetConfig_Lcom_norlavia_sdk_interfaces_AudioController_AudioConfigKey_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
			{
				global::Norlavia.IAudioController __this = global::Java.Lang.Object.GetObject<global::Norlavia.IAudioController> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				global::Norlavia.AudioControllerAudioConfigKey p0 = global::Java.Lang.Object.GetObject<global::Norlavia.AudioControllerAudioConfigKey> (native_p0, JniHandleOwnership.DoNotTransfer);
				// GetString with DoNotTransfer copies the Java string but leaves the caller's
				// reference alone, since Java still owns it.
				string p1 = JNIEnv.GetString (native_p1, JniHandleOwnership.DoNotTransfer);
				__this.SetConfig (p0, p1);
			}
#pragma warning restore 0169
			
			IntPtr id_setConfig_Lcom_norlavia_sdk_interfaces_AudioController_AudioConfigKey_Ljava_lang_String_;
			public unsafe void SetConfig (global::Norlavia.AudioControllerAudioConfigKey p0, string p1)
			{
				if (id_setConfig_Lcom_norlavia_sdk_interfaces_AudioController_AudioConfigKey_Ljava_lang_String_ == IntPtr.Zero)
					id_setConfig_Lcom_norlavia_sdk_interfaces_AudioController_AudioConfigKey_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "setConfig", "(Lcom/norlavia/sdk/interfaces/AudioController$AudioConfigKey;Ljava/lang/String;)V");
				// The managed string must become a Java string before the call; NewString creates
				// a local reference that this method owns.
				IntPtr native_p1 = JNIEnv.NewString (p1);
				// Two slots in argument order, [0] the config key and [1] the new value, matching
				// the (AudioConfigKey, String) JNI signature.
				JValue* __args = stackalloc JValue [2];
				__args [0] = new JValue (p0);
				__args [1] = new JValue (native_p1);
				JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_setConfig_Lcom_norlavia_sdk_interfaces_AudioController_AudioConfigKey_Ljava_lang_String_, __args);
				// Frees the string reference once Java has returned, so repeated SetConfig calls
				// on one thread do not accumulate local references.
				JNIEnv.DeleteLocalRef (native_p1);
			}
			
			static Delegate cb_setListener_Lcom_norlavia_sdk_interfaces_AudioControllerListener_;
#pragma warning disable 0169
			static Delegate GetSetListener_Lcom_norlavia_sdk_interfaces_AudioControllerListener_Handler ()
			{
				if (cb_setListener_Lcom_norlavia_sdk_interfaces_AudioControllerListener_ == null)
					cb_setListener_Lcom_norlavia_sdk_interfaces_AudioControllerListener_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetListener_Lcom_norlavia_sdk_interfaces_AudioControllerListener_);
				return cb_setListener_Lcom_norlavia_sdk_interfaces_AudioControllerListener_;
			}
			
			static void n_SetListener_Lcom_norlavia_sdk_interfaces_AudioControllerListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
			{
				global::Norlavia.IAudioController __this = global::Java.Lang.Object.GetObject<global::Norlavia.IAudioController> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				// If Java passes null, GetObject yields null, and that null is forwarded to the
				// managed SetListener.
				global::Norlavia.IAudioControllerListener p0 = global::Java.Lang.Object.GetObject<global::Norlavia.IAudioControllerListener> (native_p0, JniHandleOwnership.DoNotTransfer);
				__this.SetListener (p0);
			}
#pragma warning restore 0169
			
			IntPtr id_setListener_Lcom_norlavia_sdk_interfaces_AudioControllerListener_;
			public unsafe void SetListener (global::Norlavia.IAudioControllerListener p0)
			{
				if (id_setListener_Lcom_norlavia_sdk_interfaces_AudioControllerListener_ == IntPtr.Zero)
					id_setListener_Lcom_norlavia_sdk_interfaces_AudioControllerListener_ = JNIEnv.GetMethodID (class_ref, "setListener", "(Lcom/norlavia/sdk/interfaces/AudioControllerListener;)V");
				JValue* __args = stackalloc JValue [1];
				// A null listener reaches Java as a null reference, because JValue uses a zero
				// handle for a null wrapper.
				__args [0] = new JValue (p0);
				JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_setListener_Lcom_norlavia_sdk_interfaces_AudioControllerListener_, __args);
			}
			
			static Delegate cb_uninitAudio_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_;
#pragma warning disable 0169
			static Delegate GetUninitAudio_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_Handler ()
			{
				if (cb_uninitAudio_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_ == null)
					cb_uninitAudio_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_UninitAudio_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_);
				return cb_uninitAudio_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_;
			}
			
			static void n_UninitAudio_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
			{
				global::Norlavia.IAudioController __this = global::Java.Lang.Object.GetObject<global::Norlavia.IAudioController> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				global::Norlavia.INorlaViaSdkResultListener p0 = global::Java.Lang.Object.GetObject<global::Norlavia.INorlaViaSdkResultListener> (native_p0, JniHandleOwnership.DoNotTransfer);
				// The listener is wrapped without ownership and forwarded to the managed
				// UninitAudio, the same way the initAudio callback does it.
				__this.UninitAudio (p0);
			}
#pragma warning restore 0169
			
			IntPtr id_uninitAudio_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_;
			public unsafe void UninitAudio (global::Norlavia.INorlaViaSdkResultListener p0)
			{
				if (id_uninitAudio_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_ == IntPtr.Zero)
					id_uninitAudio_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_ = JNIEnv.GetMethodID (class_ref, "uninitAudio", "(Lcom/norlavia/sdk/interfaces/norlaViaSdkResultListener;)V");
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (p0);
				// Same one-argument call shape as InitAudio, using the separately cached
				// uninitAudio method ID.
				JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_uninitAudio_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_, __args);
			}
			
		}
	}
#pragma warning restore 1591
