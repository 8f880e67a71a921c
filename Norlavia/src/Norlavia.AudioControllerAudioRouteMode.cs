/*
 * Binds the Java enum AudioController$AudioRouteMode, exposing its two constants and values() to
 * C#. Each getter caches its static field ID on first use. It then reads the field again on every
 * call and wraps the returned local reference. Every Java call goes through the class reference
 * that class_ref caches in java_class_handle.
 */
#pragma warning disable 1591

using System;
using Android.Runtime;

	namespace Norlavia {
		[global::Android.Runtime.Register ("com/norlavia/sdk/interfaces/AudioController$AudioRouteMode", DoNotGenerateAcw=true)]
		public sealed class AudioControllerAudioRouteMode : global::Java.Lang.Enum {
			[global::Android.Runtime.Register ("AudioRouteModeVideoChat")]
			public static global::Norlavia.AudioControllerAudioRouteMode AudioRouteModeVideoChat {
				get {
					// The ID lives in AudioRouteModeVideoChat_jfieldId and survives across calls,
					// so later reads skip the name-and-signature lookup.
					if (AudioRouteModeVideoChat_jfieldId == IntPtr.Zero)
						AudioRouteModeVideoChat_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "AudioRouteModeVideoChat", "Lcom/norlavia/sdk/interfaces/AudioController$AudioRouteMode;");
					IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, AudioRouteModeVideoChat_jfieldId);
					return global::Java.Lang.Object.GetObject<global::Norlavia.AudioControllerAudioRouteMode> (__ret, JniHandleOwnership.TransferLocalRef);
				}
			}
			static IntPtr AudioRouteModeVideoChat_jfieldId;

			[global::Android.Runtime.Register ("AudioRouteModeVoiceChat")]
			public static global::Norlavia.AudioControllerAudioRouteMode AudioRouteModeVoiceChat {
				get {
					if (AudioRouteModeVoiceChat_jfieldId == IntPtr.Zero)
						AudioRouteModeVoiceChat_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "AudioRouteModeVoiceChat", "Lcom/norlavia/sdk/interfaces/AudioController$AudioRouteMode;");
					IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, AudioRouteModeVoiceChat_jfieldId);
					return global::Java.Lang.Object.GetObject<global::Norlavia.AudioControllerAudioRouteMode> (__ret, JniHandleOwnership.TransferLocalRef);
				}
			}
			static IntPtr AudioRouteModeVoiceChat_jfieldId;
			
			internal static IntPtr java_class_handle;
			internal static IntPtr class_ref {
				get {
					// The class is found once and reused; both constant getters, Values and
					// ThresholdClass depend on this reference.
					return JNIEnv.FindClass ("com/norlavia/sdk/interfaces/AudioController$AudioRouteMode", ref java_class_handle);
				}
			}

			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			protected override global::System.Type ThresholdType {
				get { return typeof (AudioControllerAudioRouteMode); }
			}

			/// <summary>
			/// Internal, and it wraps an existing Java handle; GetObject in the getters and
			/// GetArray in Values reach it that way.
			/// </summary>
			internal AudioControllerAudioRouteMode (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
			{
			}
			
			static IntPtr id_valueOf_Ljava_lang_String_;
			static IntPtr id_values;
			[global::Android.Runtime.Register ("values", "()[Lcom/norlavia/sdk/interfaces/AudioController$AudioRouteMode;", "")]
			public static unsafe global::Norlavia.AudioControllerAudioRouteMode[] Values ()
			{
				if (id_values == IntPtr.Zero)
					id_values = JNIEnv.GetStaticMethodID (class_ref, "values", "()[Lcom/norlavia/sdk/interfaces/AudioController$AudioRouteMode;");
				try {
					// Each call makes Java build a new array, so changing the returned managed
					// array does not affect what later calls return.
					return (global::Norlavia.AudioControllerAudioRouteMode[]) JNIEnv.GetArray (JNIEnv.CallStaticObjectMethod  (class_ref, id_values), JniHandleOwnership.TransferLocalRef, typeof (global::Norlavia.AudioControllerAudioRouteMode));
				} finally {
				}
			}
			
		}
	}
#pragma warning restore 1591
