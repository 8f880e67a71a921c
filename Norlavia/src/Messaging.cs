/*
 * Managed view of the Java Messaging interface's constant. MessageSentStateKey is a compile-time
 * string. The internal and private constructors keep both classes from being instantiated outside
 * this assembly, and the obsolete MessagingConsts just inherits the constant.
 */
using System;
using Android.Runtime;

namespace Norlavia {
	[global::Android.Runtime.Register ("com/norlavia/sdk/interfaces/Messaging", DoNotGenerateAcw=true)]
	public abstract class Messaging : global::Java.Lang.Object {

		[Register ("MessageSentStateKey")]
		public const string MessageSentStateKey = "MessageSentStateKey";

		internal Messaging () {}
	}
	
	// Metadata.xml XPath class reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/class[@name='Messaging']"
	[global::Android.Runtime.Register ("com/norlavia/sdk/interfaces/Messaging", DoNotGenerateAcw=true)]
	[global::System.Obsolete ("Use the 'Messaging' type. This type will be removed in a future release.")]
	public abstract class MessagingConsts : Norlavia.Messaging {

		private MessagingConsts () {}
	}
}
