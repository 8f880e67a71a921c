using System;
using Android.Runtime;

namespace Norlavia {

	// The SDK's base of its native-backed objects (AudioBufferPtr, AudioChannelPtr); missing from the generated binding.
	[global::Android.Runtime.Register ("com/norlavia/sdk/api/JNIObject", DoNotGenerateAcw=true)]
	public partial class JNIObject : global::Java.Lang.Object {

		protected JNIObject (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
	}
}
