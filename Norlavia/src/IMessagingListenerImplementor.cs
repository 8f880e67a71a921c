/*
 * Turns Java messaging-listener callbacks into .NET events. The implementor is a Java peer, built
 * through a "mono/"-prefixed Java class, whose callbacks each pack their arguments into an
 * EventArgs object. Each callback then raises the matching public handler field with the stored
 * sender. The three EventArgs classes pass their values on unchanged as read-only P0 to P2
 * properties. __IsEmpty reports whether no handler is attached at all.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Norlavia {
	public class ConnectivityStateChangeEventArgs : global::System.EventArgs {

		/// <summary>
		/// Stores the connectivity state, the error value and the string exactly as the callback
		/// received them. None of them is checked or copied.
		/// </summary>
		public ConnectivityStateChangeEventArgs (global::Norlavia.MessagingConnectivityState p0, global::Norlavia.Sdk_error p1, string p2)
		{
			this.p0 = p0;
			this.p1 = p1;
			this.p2 = p2;
		}

		MessagingConnectivityState p0;
		public global::Norlavia.MessagingConnectivityState P0 {
			get { return p0; }
		}
		
		Sdk_error p1;
		public global::Norlavia.Sdk_error P1 {
			get { return p1; }
		}
		
		string p2;
		public string P2 {
			get { return p2; }
		}
	}

	public class MessageAcknowledgementReceivedEventArgs : global::System.EventArgs {

		public MessageAcknowledgementReceivedEventArgs (global::Norlavia.MessagingMessageAcknowledgeState p0, string p1)
		{
			this.p0 = p0;
			this.p1 = p1;
		}

		MessagingMessageAcknowledgeState p0;
		public global::Norlavia.MessagingMessageAcknowledgeState P0 {
			get { return p0; }
		}
		
		string p1;
		public string P1 {
			get { return p1; }
		}
	}

	public class MessageReceivedEventArgs : global::System.EventArgs {

		public MessageReceivedEventArgs (global::Norlavia.Message p0)
		{
			this.p0 = p0;
		}
		
		Message p0;
		public global::Norlavia.Message P0 {
			get { return p0; }
		}
	}

	[global::Android.Runtime.Register ("mono/com/norlavia/sdk/interfaces/MessagingListenerImplementor")]
		sealed class IMessagingListenerImplementor : global::Java.Lang.Object, IMessagingListener, global::System.IDisposable {

		object sender;

		/// <summary>
		/// StartCreateInstance creates the Java object for the "()V" constructor and returns a
		/// local reference, which the base takes over through TransferLocalRef.
		/// FinishCreateInstance then runs that constructor once the managed peer exists, so these
		/// two steps must stay in this order.
		/// </summary>
		public 
		
		IMessagingListenerImplementor (object sender)
			: base (
				global::Android.Runtime.JNIEnv.StartCreateInstance ("mono/com/norlavia/sdk/interfaces/MessagingListenerImplementor", "()V"),
				JniHandleOwnership.TransferLocalRef)
		{
			global::Android.Runtime.JNIEnv.FinishCreateInstance (((global::Java.Lang.Object) this).Handle, "()V");
			// Every handler receives this sender as its first argument, not the implementor
			// itself.
			this.sender = sender;
		}

		/// <summary>
		/// The handlers are public fields, not events, so callers assign or combine delegates on
		/// them directly.
		/// </summary>
		public EventHandler<ConnectivityStateChangeEventArgs> OnConnectivityStateChangeHandler;

		public void OnConnectivityStateChange (global::Norlavia.MessagingConnectivityState p0, global::Norlavia.Sdk_error p1, string p2)
		{
			// Copying the handler to a local first means that a handler cleared between the null
			// check and the call cannot cause a null invocation.
			var __h = OnConnectivityStateChangeHandler;
			if (__h != null)
				__h (sender, new ConnectivityStateChangeEventArgs (p0, p1, p2));
		}

		public EventHandler<MessageAcknowledgementReceivedEventArgs> OnMessageAcknowledgementReceivedHandler;

		public void OnMessageAcknowledgementReceived (global::Norlavia.MessagingMessageAcknowledgeState p0, string p1)
		{
			var __h = OnMessageAcknowledgementReceivedHandler;
			if (__h != null)
				__h (sender, new MessageAcknowledgementReceivedEventArgs (p0, p1));
		}

		public EventHandler<MessageReceivedEventArgs> OnMessageReceivedHandler;

		public void OnMessageReceived (global::Norlavia.Message p0)
		{
			var __h = OnMessageReceivedHandler;
			if (__h != null)
				__h (sender, new MessageReceivedEventArgs (p0));
		}

		/// <summary>
		/// Returns true only when all three handler fields are null. A single attached handler
		/// makes it false.
		/// </summary>
		internal static bool __IsEmpty (IMessagingListenerImplementor value)
		{
			return value.OnConnectivityStateChangeHandler == null && value.OnMessageAcknowledgementReceivedHandler == null && value.OnMessageReceivedHandler == null;
		}
	}
}
