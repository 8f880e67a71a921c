/*
 * Managed peer for the Java remote video state enum, exposing its four constants as static
 * properties. Each property caches its static field ID on first read, then fetches the field's
 * current object from Java and wraps it. All four share class_ref, whose class handle is looked up
 * once and reused. Values come only from Java, through the internal constructor, so managed code
 * cannot create new states.
 */
using System;
using Android.Runtime;

namespace Norlavia {

	// The state of a participant's video that onRemoteVideoStateChanged reports (missing from the generated binding).
	[global::Android.Runtime.Register ("com/norlavia/sdk/interfaces/VideoControllerListener$RemoteVideoState", DoNotGenerateAcw=true)]
	public sealed class VideoControllerListenerRemoteVideoState : global::Java.Lang.Enum {
		internal static IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get { return JNIEnv.FindClass ("com/norlavia/sdk/interfaces/VideoControllerListener$RemoteVideoState", ref java_class_handle); }
		}

		/// <summary>
		/// Stays zero until RVSStarted is first read. The field signature must name the enum type
		/// itself.
		/// </summary>
		static IntPtr RVSStarted_jfieldId;
		[Register ("RVSStarted")]
		public static VideoControllerListenerRemoteVideoState RVSStarted {
			get {
				if (RVSStarted_jfieldId == IntPtr.Zero)
					RVSStarted_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "RVSStarted", "Lcom/norlavia/sdk/interfaces/VideoControllerListener$RemoteVideoState;");
				// Each read fetches the static field again. TransferLocalRef lets the wrapper
				// release the local reference that GetStaticObjectField returned.
				return global::Java.Lang.Object.GetObject<VideoControllerListenerRemoteVideoState> (JNIEnv.GetStaticObjectField (class_ref, RVSStarted_jfieldId), JniHandleOwnership.TransferLocalRef);
			}
		}

		static IntPtr RVSStopped_jfieldId;
		[Register ("RVSStopped")]
		public static VideoControllerListenerRemoteVideoState RVSStopped {
			get {
				if (RVSStopped_jfieldId == IntPtr.Zero)
					RVSStopped_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "RVSStopped", "Lcom/norlavia/sdk/interfaces/VideoControllerListener$RemoteVideoState;");
				// Same pattern as RVSStarted, using its own field ID.
				return global::Java.Lang.Object.GetObject<VideoControllerListenerRemoteVideoState> (JNIEnv.GetStaticObjectField (class_ref, RVSStopped_jfieldId), JniHandleOwnership.TransferLocalRef);
			}
		}

		static IntPtr RVSPaused_jfieldId;
		[Register ("RVSPaused")]
		public static VideoControllerListenerRemoteVideoState RVSPaused {
			get {
				if (RVSPaused_jfieldId == IntPtr.Zero)
					RVSPaused_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "RVSPaused", "Lcom/norlavia/sdk/interfaces/VideoControllerListener$RemoteVideoState;");
				// Same pattern as RVSStarted, using its own field ID.
				return global::Java.Lang.Object.GetObject<VideoControllerListenerRemoteVideoState> (JNIEnv.GetStaticObjectField (class_ref, RVSPaused_jfieldId), JniHandleOwnership.TransferLocalRef);
			}
		}

		static IntPtr RVSResumed_jfieldId;
		[Register ("RVSResumed")]
		public static VideoControllerListenerRemoteVideoState RVSResumed {
			get {
				if (RVSResumed_jfieldId == IntPtr.Zero)
					RVSResumed_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "RVSResumed", "Lcom/norlavia/sdk/interfaces/VideoControllerListener$RemoteVideoState;");
				// Same pattern as RVSStarted, using its own field ID.
				return global::Java.Lang.Object.GetObject<VideoControllerListenerRemoteVideoState> (JNIEnv.GetStaticObjectField (class_ref, RVSResumed_jfieldId), JniHandleOwnership.TransferLocalRef);
			}
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (VideoControllerListenerRemoteVideoState); }
		}

		/// <summary>
		/// Only the runtime builds instances, passing a Java reference together with its ownership.
		/// </summary>
		internal VideoControllerListenerRemoteVideoState (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
	}
}
