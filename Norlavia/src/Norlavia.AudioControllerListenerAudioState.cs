/*
 * Binds the Java enum AudioControllerListener$AudioState, with its Hold and Unhold constants and
 * values(), for managed code. Each constant getter caches its JNI field ID on first use and reads
 * the Java static field on every access. It returns the managed peer for that field, using the
 * class reference that class_ref looks up once.
 */
#pragma warning disable 1591

using System;
using Android.Runtime;

	namespace Norlavia {
		[global::Android.Runtime.Register ("com/norlavia/sdk/interfaces/AudioControllerListener$AudioState", DoNotGenerateAcw=true)]
		public sealed class AudioControllerListenerAudioState : global::Java.Lang.Enum {
			[global::Android.Runtime.Register ("Hold")]
			public static global::Norlavia.AudioControllerListenerAudioState Hold {
				get {
					if (Hold_jfieldId == IntPtr.Zero)
						Hold_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "Hold", "Lcom/norlavia/sdk/interfaces/AudioControllerListener$AudioState;");
					// GetStaticObjectField returns a new local reference on each call; the next
					// line gives it to GetObject with TransferLocalRef, so it is freed and does
					// not pile up in the current JNI frame.
					IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, Hold_jfieldId);
					return global::Java.Lang.Object.GetObject<global::Norlavia.AudioControllerListenerAudioState> (__ret, JniHandleOwnership.TransferLocalRef);
				}
			}
			static IntPtr Hold_jfieldId;

			[global::Android.Runtime.Register ("Unhold")]
			public static global::Norlavia.AudioControllerListenerAudioState Unhold {
				get {
					if (Unhold_jfieldId == IntPtr.Zero)
						Unhold_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "Unhold", "Lcom/norlavia/sdk/interfaces/AudioControllerListener$AudioState;");
					IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, Unhold_jfieldId);
					return global::Java.Lang.Object.GetObject<global::Norlavia.AudioControllerListenerAudioState> (__ret, JniHandleOwnership.TransferLocalRef);
				}
			}
			static IntPtr Unhold_jfieldId;
			
			internal static IntPtr java_class_handle;
			internal static IntPtr class_ref {
				get {
					// Shared class reference for both getters, Values and ThresholdClass, held in
					// java_class_handle after the first lookup.
					return JNIEnv.FindClass ("com/norlavia/sdk/interfaces/AudioControllerListener$AudioState", ref java_class_handle);
				}
			}

			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			protected override global::System.Type ThresholdType {
				get { return typeof (AudioControllerListenerAudioState); }
			}

			/// <summary>
			/// Wraps a handle obtained from Java; the Hold and Unhold getters reach it through
			/// GetObject, and Values reaches it through GetArray.
			/// </summary>
			internal AudioControllerListenerAudioState (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
			{
			}
			
			static IntPtr id_valueOf_Ljava_lang_String_;
			static IntPtr id_values;
			[global::Android.Runtime.Register ("values", "()[Lcom/norlavia/sdk/interfaces/AudioControllerListener$AudioState;", "")]
			public static unsafe global::Norlavia.AudioControllerListenerAudioState[] Values ()
			{
				if (id_values == IntPtr.Zero)
					id_values = JNIEnv.GetStaticMethodID (class_ref, "values", "()[Lcom/norlavia/sdk/interfaces/AudioControllerListener$AudioState;");
				try {
					// GetArray turns the Java array from values() into a managed array holding one
					// wrapper per constant, and releases the local array reference.
					return (global::Norlavia.AudioControllerListenerAudioState[]) JNIEnv.GetArray (JNIEnv.CallStaticObjectMethod  (class_ref, id_values), JniHandleOwnership.TransferLocalRef, typeof (global::Norlavia.AudioControllerListenerAudioState));
				} finally {
				}
			}
			
		}
	}
#pragma warning restore 1591
