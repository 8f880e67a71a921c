/*
 * Exposes the five constants of the Java enum AudioController$AudioConfigKey and its values()
 * array as managed wrappers. Each constant getter looks up its JNI field ID once and keeps it in
 * its own static IntPtr. It then reads the static field on every access and wraps the returned
 * reference, so the constant itself is not cached on the C# side. Every lookup goes through the
 * single class reference that class_ref stores in java_class_handle.
 */
#pragma warning disable 1591

using System;
using Android.Runtime;

	namespace Norlavia {
		/// <summary>
		/// DoNotGenerateAcw=true means no Java callable wrapper is produced for this type; it binds
		/// the existing Java enum class named in the attribute instead of defining a new Java
		/// class.
		/// </summary>
		[global::Android.Runtime.Register ("com/norlavia/sdk/interfaces/AudioController$AudioConfigKey", DoNotGenerateAcw=true)]
		public sealed class AudioControllerAudioConfigKey : global::Java.Lang.Enum {
			[global::Android.Runtime.Register ("kAudioCfgAudioSetMode")]
			public static global::Norlavia.AudioControllerAudioConfigKey KAudioCfgAudioSetMode {
				get {
					// Zero means the field ID has not been looked up yet; the ID stays usable
					// while the class is loaded, so only the first read pays for the lookup by
					// name and signature.
					if (kAudioCfgAudioSetMode_jfieldId == IntPtr.Zero)
						kAudioCfgAudioSetMode_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "kAudioCfgAudioSetMode", "Lcom/norlavia/sdk/interfaces/AudioController$AudioConfigKey;");
					IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, kAudioCfgAudioSetMode_jfieldId);
					// TransferLocalRef hands the local reference from GetStaticObjectField to
					// GetObject, which releases it; the result may be a managed peer already
					// created by an earlier read of the same constant.
					return global::Java.Lang.Object.GetObject<global::Norlavia.AudioControllerAudioConfigKey> (__ret, JniHandleOwnership.TransferLocalRef);
				}
			}
			static IntPtr kAudioCfgAudioSetMode_jfieldId;

			[global::Android.Runtime.Register ("kAudioCfgCaptureDeviceId")]
			public static global::Norlavia.AudioControllerAudioConfigKey KAudioCfgCaptureDeviceId {
				get {
					if (kAudioCfgCaptureDeviceId_jfieldId == IntPtr.Zero)
						kAudioCfgCaptureDeviceId_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "kAudioCfgCaptureDeviceId", "Lcom/norlavia/sdk/interfaces/AudioController$AudioConfigKey;");
					IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, kAudioCfgCaptureDeviceId_jfieldId);
					return global::Java.Lang.Object.GetObject<global::Norlavia.AudioControllerAudioConfigKey> (__ret, JniHandleOwnership.TransferLocalRef);
				}
			}
			static IntPtr kAudioCfgCaptureDeviceId_jfieldId;

			[global::Android.Runtime.Register ("kAudioCfgEffectId")]
			public static global::Norlavia.AudioControllerAudioConfigKey KAudioCfgEffectId {
				get {
					if (kAudioCfgEffectId_jfieldId == IntPtr.Zero)
						kAudioCfgEffectId_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "kAudioCfgEffectId", "Lcom/norlavia/sdk/interfaces/AudioController$AudioConfigKey;");
					IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, kAudioCfgEffectId_jfieldId);
					return global::Java.Lang.Object.GetObject<global::Norlavia.AudioControllerAudioConfigKey> (__ret, JniHandleOwnership.TransferLocalRef);
				}
			}
			static IntPtr kAudioCfgEffectId_jfieldId;

			[global::Android.Runtime.Register ("kAudioCfgMixEnable")]
			public static global::Norlavia.AudioControllerAudioConfigKey KAudioCfgMixEnable {
				get {
					if (kAudioCfgMixEnable_jfieldId == IntPtr.Zero)
						kAudioCfgMixEnable_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "kAudioCfgMixEnable", "Lcom/norlavia/sdk/interfaces/AudioController$AudioConfigKey;");
					IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, kAudioCfgMixEnable_jfieldId);
					return global::Java.Lang.Object.GetObject<global::Norlavia.AudioControllerAudioConfigKey> (__ret, JniHandleOwnership.TransferLocalRef);
				}
			}
			static IntPtr kAudioCfgMixEnable_jfieldId;

			[global::Android.Runtime.Register ("kAudioCfgRenderDeviceId")]
			public static global::Norlavia.AudioControllerAudioConfigKey KAudioCfgRenderDeviceId {
				get {
					if (kAudioCfgRenderDeviceId_jfieldId == IntPtr.Zero)
						kAudioCfgRenderDeviceId_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "kAudioCfgRenderDeviceId", "Lcom/norlavia/sdk/interfaces/AudioController$AudioConfigKey;");
					IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, kAudioCfgRenderDeviceId_jfieldId);
					return global::Java.Lang.Object.GetObject<global::Norlavia.AudioControllerAudioConfigKey> (__ret, JniHandleOwnership.TransferLocalRef);
				}
			}
			static IntPtr kAudioCfgRenderDeviceId_jfieldId;
			
			internal static IntPtr java_class_handle;
			internal static IntPtr class_ref {
				get {
					// FindClass with a ref argument performs the lookup only while
					// java_class_handle is zero and stores the result there, so every getter,
					// Values and ThresholdClass share one class reference.
					return JNIEnv.FindClass ("com/norlavia/sdk/interfaces/AudioController$AudioConfigKey", ref java_class_handle);
				}
			}

			/// <summary>
			/// ThresholdClass and ThresholdType tell the Java.Lang.Object base which Java class and
			/// managed type this wrapper binds to.
			/// </summary>
			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			protected override global::System.Type ThresholdType {
				get { return typeof (AudioControllerAudioConfigKey); }
			}

			/// <summary>
			/// Used when an existing Java handle is wrapped, for example by GetObject in the
			/// getters; transfer says whether the wrapper takes over the given reference.
			/// </summary>
			internal AudioControllerAudioConfigKey (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
			{
			}
			
			static IntPtr id_valueOf_Ljava_lang_String_;
			static IntPtr id_values;
			[global::Android.Runtime.Register ("values", "()[Lcom/norlavia/sdk/interfaces/AudioController$AudioConfigKey;", "")]
			public static unsafe global::Norlavia.AudioControllerAudioConfigKey[] Values ()
			{
				if (id_values == IntPtr.Zero)
					id_values = JNIEnv.GetStaticMethodID (class_ref, "values", "()[Lcom/norlavia/sdk/interfaces/AudioController$AudioConfigKey;");
				try {
					// Java's values() returns a new array of all constants in declaration order;
					// GetArray converts it into a managed array of wrappers and, because of
					// TransferLocalRef, frees the local array reference.
					return (global::Norlavia.AudioControllerAudioConfigKey[]) JNIEnv.GetArray (JNIEnv.CallStaticObjectMethod  (class_ref, id_values), JniHandleOwnership.TransferLocalRef, typeof (global::Norlavia.AudioControllerAudioConfigKey));
				} finally {
				}
			}
			
		}
	}
#pragma warning restore 1591
