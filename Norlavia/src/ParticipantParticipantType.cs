/*
 * Managed peer for the Java participant type enum. It defines no constants of its own, so
 * instances only come about when the runtime wraps a Java value through the internal constructor.
 */
using System;
using Android.Runtime;

namespace Norlavia {

	// The type of a participant (Participant.getType); missing from the generated binding.
	[global::Android.Runtime.Register ("com/norlavia/sdk/interfaces/Participant$ParticipantType", DoNotGenerateAcw=true)]
	public sealed class ParticipantParticipantType : global::Java.Lang.Enum {
		internal static IntPtr java_class_handle;
		internal static IntPtr class_ref {
			// This FindClass overload fills java_class_handle on first use and returns that handle
			// on later reads.
			get { return JNIEnv.FindClass ("com/norlavia/sdk/interfaces/Participant$ParticipantType", ref java_class_handle); }
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (ParticipantParticipantType); }
		}

		internal ParticipantParticipantType (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
	}
}
