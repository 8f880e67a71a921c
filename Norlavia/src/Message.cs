using System;
using Android.Runtime;

namespace Norlavia {

	// A messaging message (com.norlavia.sdk.api.Message), named by the Messaging members; missing from the generated binding.
	[global::Android.Runtime.Register ("com/norlavia/sdk/api/Message", DoNotGenerateAcw=true)]
	public partial class Message : global::Java.Lang.Object {

		protected Message (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
	}
}
