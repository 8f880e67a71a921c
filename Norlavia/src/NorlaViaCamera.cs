using System;
using Android.Runtime;

namespace Norlavia {

	// The SDK's camera class, here only as the holder of its nested state enum (missing from the generated binding).
	[global::Android.Runtime.Register ("com/norlavia/sdk/api/norlaViaCamera", DoNotGenerateAcw=true)]
	public partial class NorlaViaCamera : global::Java.Lang.Object {

		protected NorlaViaCamera (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		// The camera state that onCameraStateChanged reports.
		[global::Android.Runtime.Register ("com/norlavia/sdk/api/norlaViaCamera$norlaViaCameraState", DoNotGenerateAcw=true)]
		public sealed class NorlaViaCameraState : global::Java.Lang.Enum {
			internal static IntPtr java_class_handle;
			internal static IntPtr class_ref {
				get { return JNIEnv.FindClass ("com/norlavia/sdk/api/norlaViaCamera$norlaViaCameraState", ref java_class_handle); }
			}

			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			protected override global::System.Type ThresholdType {
				get { return typeof (NorlaViaCameraState); }
			}

			internal NorlaViaCameraState (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
		}
	}
}
