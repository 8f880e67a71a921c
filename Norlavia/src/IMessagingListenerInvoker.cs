/*
 * Wraps a Java object that implements the SDK's messaging listener so .NET code can call its three
 * methods. It also supplies static handlers through which Java calls reach a managed
 * IMessagingListener. Outgoing calls look up each Java method ID once, against the object's class,
 * and then call it through JNI. String arguments become local Java references that are freed after
 * each call. Incoming calls run the other way: a delegate for each n_ method, built once, wraps
 * the raw JNI handles as managed objects and forwards them. The constructor checks the handle's
 * type and pins its class with a global reference, which Dispose releases.
 */
using System;
using System.Text;
using Android.Runtime;

namespace Norlavia {
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='MessagingListener']"
	[Register ("com/norlavia/sdk/interfaces/MessagingListener", DoNotGenerateAcw=true)]
	internal class IMessagingListenerInvoker : global::Java.Lang.Object, global::Norlavia.IMessagingListener {

		/// <summary>
		/// Global reference to the runtime Java class of the wrapped object, taken in the
		/// constructor. Every GetMethodID below resolves against it, and Dispose deletes it.
		/// </summary>
		IntPtr class_ref;

		/// <summary>
		/// Cached method ID: IntPtr.Zero until the first call looks it up, then reused on every
		/// later call.
		/// </summary>
		IntPtr id_onConnectivityStateChange_Lcom_norlavia_sdk_interfaces_Messaging_ConnectivityState_Lcom_norlavia_sdk_api_sdk_error_Ljava_lang_String_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='MessagingListener']/method[@name='onConnectivityStateChange' and count(parameter)=3 and parameter[1]/@type='com.norlavia.sdk.interfaces.Messaging.ConnectivityState' and parameter[2]/@type='com.norlavia.sdk.api.sdk.error' and parameter[3]/@type='java.lang.String']"
		public void OnConnectivityStateChange (global::Norlavia.MessagingConnectivityState p0, global::Norlavia.Sdk_error p1, string p2)
		{
			// The JNI signature must match the Java method exactly: the three parameter types in
			// order, then V for a void return, or GetMethodID finds nothing.
			if (id_onConnectivityStateChange_Lcom_norlavia_sdk_interfaces_Messaging_ConnectivityState_Lcom_norlavia_sdk_api_sdk_error_Ljava_lang_String_ == IntPtr.Zero)
				id_onConnectivityStateChange_Lcom_norlavia_sdk_interfaces_Messaging_ConnectivityState_Lcom_norlavia_sdk_api_sdk_error_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "onConnectivityStateChange", "(Lcom/norlavia/sdk/interfaces/Messaging$ConnectivityState;Lcom/norlavia/sdk/api/sdk_error;Ljava/lang/String;)V");
			// The managed string is copied into a new Java string held as a local reference. The
			// finally block deletes it even when the Java call throws, so repeated calls do not
			// pile up local references.
			IntPtr native_p2 = JNIEnv.NewString (p2);
			try {
				// The state and error arguments are already Java objects and go over as their
				// handles inside JValue; only the string needed converting.
				JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_onConnectivityStateChange_Lcom_norlavia_sdk_interfaces_Messaging_ConnectivityState_Lcom_norlavia_sdk_api_sdk_error_Ljava_lang_String_, new JValue (p0), new JValue (p1), new JValue (native_p2));
			} finally {
				JNIEnv.DeleteLocalRef (native_p2);
			}
		}

		IntPtr id_onMessageAcknowledgementReceived_Lcom_norlavia_sdk_interfaces_Messaging_MessageAcknowledgeState_Ljava_lang_String_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='MessagingListener']/method[@name='onMessageAcknowledgementReceived' and count(parameter)=2 and parameter[1]/@type='com.norlavia.sdk.interfaces.Messaging.MessageAcknowledgeState' and parameter[2]/@type='java.lang.String']"
		public void OnMessageAcknowledgementReceived (global::Norlavia.MessagingMessageAcknowledgeState p0, string p1)
		{
			if (id_onMessageAcknowledgementReceived_Lcom_norlavia_sdk_interfaces_Messaging_MessageAcknowledgeState_Ljava_lang_String_ == IntPtr.Zero)
				id_onMessageAcknowledgementReceived_Lcom_norlavia_sdk_interfaces_Messaging_MessageAcknowledgeState_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "onMessageAcknowledgementReceived", "(Lcom/norlavia/sdk/interfaces/Messaging$MessageAcknowledgeState;Ljava/lang/String;)V");
			// Same pattern as OnConnectivityStateChange: create the local Java string, make the
			// call, then delete the reference in finally.
			IntPtr native_p1 = JNIEnv.NewString (p1);
			try {
				JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_onMessageAcknowledgementReceived_Lcom_norlavia_sdk_interfaces_Messaging_MessageAcknowledgeState_Ljava_lang_String_, new JValue (p0), new JValue (native_p1));
			} finally {
				JNIEnv.DeleteLocalRef (native_p1);
			}
		}

		IntPtr id_onMessageReceived_Lcom_norlavia_sdk_api_Message_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='MessagingListener']/method[@name='onMessageReceived' and count(parameter)=1 and parameter[1]/@type='com.norlavia.sdk.api.Message']"
		public void OnMessageReceived (global::Norlavia.Message p0)
		{
			if (id_onMessageReceived_Lcom_norlavia_sdk_api_Message_ == IntPtr.Zero)
				id_onMessageReceived_Lcom_norlavia_sdk_api_Message_ = JNIEnv.GetMethodID (class_ref, "onMessageReceived", "(Lcom/norlavia/sdk/api/Message;)V");
			// Message is already a Java object, so no local reference is created here and nothing
			// needs freeing afterwards.
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_onMessageReceived_Lcom_norlavia_sdk_api_Message_, new JValue (p0));
		}

		/// <summary>
		/// Held in a static field, so the delegate is built once and stays alive for every later
		/// callback.
		/// </summary>
		static Delegate cb_onConnectivityStateChange_Lcom_norlavia_sdk_interfaces_Messaging_ConnectivityState_Lcom_norlavia_sdk_api_sdk_error_Ljava_lang_String_;
#pragma warning disable 0169
		/// <summary>
		/// The five IntPtrs in the Action are the JNI environment, the Java this and the three
		/// arguments, in the order n_OnConnectivityStateChange takes them.
		/// </summary>
		static Delegate GetOnConnectivityStateChange_Lcom_norlavia_sdk_interfaces_Messaging_ConnectivityState_Lcom_norlavia_sdk_api_sdk_error_Ljava_lang_String_Handler ()
		{
			if (cb_onConnectivityStateChange_Lcom_norlavia_sdk_interfaces_Messaging_ConnectivityState_Lcom_norlavia_sdk_api_sdk_error_Ljava_lang_String_ == null)
				cb_onConnectivityStateChange_Lcom_norlavia_sdk_interfaces_Messaging_ConnectivityState_Lcom_norlavia_sdk_api_sdk_error_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr>) n_OnConnectivityStateChange_Lcom_norlavia_sdk_interfaces_Messaging_ConnectivityState_Lcom_norlavia_sdk_api_sdk_error_Ljava_lang_String_);
			return cb_onConnectivityStateChange_Lcom_norlavia_sdk_interfaces_Messaging_ConnectivityState_Lcom_norlavia_sdk_api_sdk_error_Ljava_lang_String_;
		}

		/// <summary>
		/// Entry point for calls from Java. Each handle is wrapped with DoNotTransfer because the
		/// references belong to the JNI call, not to the managed wrappers. The string is copied
		/// into a managed string before the listener runs.
		/// </summary>
		static void n_OnConnectivityStateChange_Lcom_norlavia_sdk_interfaces_Messaging_ConnectivityState_Lcom_norlavia_sdk_api_sdk_error_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1, IntPtr native_p2)
		{
			// Resolves the Java instance that received the call to its managed IMessagingListener,
			// which then handles it.
			global::Norlavia.IMessagingListener __this = global::Java.Lang.Object.GetObject<global::Norlavia.IMessagingListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Norlavia.MessagingConnectivityState p0 = global::Java.Lang.Object.GetObject<global::Norlavia.MessagingConnectivityState> (native_p0, JniHandleOwnership.DoNotTransfer);
			global::Norlavia.Sdk_error p1 = global::Java.Lang.Object.GetObject<global::Norlavia.Sdk_error> (native_p1, JniHandleOwnership.DoNotTransfer);
			string p2 = JNIEnv.GetString (native_p2, JniHandleOwnership.DoNotTransfer);
			__this.OnConnectivityStateChange (p0, p1, p2);
		}
#pragma warning restore 0169

		static Delegate cb_onMessageAcknowledgementReceived_Lcom_norlavia_sdk_interfaces_Messaging_MessageAcknowledgeState_Ljava_lang_String_;
#pragma warning disable 0169
		/// <summary>
		/// Four IntPtrs here: the environment, this, the acknowledge state and the string.
		/// </summary>
		static Delegate GetOnMessageAcknowledgementReceived_Lcom_norlavia_sdk_interfaces_Messaging_MessageAcknowledgeState_Ljava_lang_String_Handler ()
		{
			if (cb_onMessageAcknowledgementReceived_Lcom_norlavia_sdk_interfaces_Messaging_MessageAcknowledgeState_Ljava_lang_String_ == null)
				cb_onMessageAcknowledgementReceived_Lcom_norlavia_sdk_interfaces_Messaging_MessageAcknowledgeState_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_OnMessageAcknowledgementReceived_Lcom_norlavia_sdk_interfaces_Messaging_MessageAcknowledgeState_Ljava_lang_String_);
			return cb_onMessageAcknowledgementReceived_Lcom_norlavia_sdk_interfaces_Messaging_MessageAcknowledgeState_Ljava_lang_String_;
		}

		static void n_OnMessageAcknowledgementReceived_Lcom_norlavia_sdk_interfaces_Messaging_MessageAcknowledgeState_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			global::Norlavia.IMessagingListener __this = global::Java.Lang.Object.GetObject<global::Norlavia.IMessagingListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Norlavia.MessagingMessageAcknowledgeState p0 = global::Java.Lang.Object.GetObject<global::Norlavia.MessagingMessageAcknowledgeState> (native_p0, JniHandleOwnership.DoNotTransfer);
			string p1 = JNIEnv.GetString (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.OnMessageAcknowledgementReceived (p0, p1);
		}
#pragma warning restore 0169

		static Delegate cb_onMessageReceived_Lcom_norlavia_sdk_api_Message_;
#pragma warning disable 0169
		/// <summary>
		/// Three IntPtrs here: the environment, this and the message.
		/// </summary>
		static Delegate GetOnMessageReceived_Lcom_norlavia_sdk_api_Message_Handler ()
		{
			if (cb_onMessageReceived_Lcom_norlavia_sdk_api_Message_ == null)
				cb_onMessageReceived_Lcom_norlavia_sdk_api_Message_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_OnMessageReceived_Lcom_norlavia_sdk_api_Message_);
			return cb_onMessageReceived_Lcom_norlavia_sdk_api_Message_;
		}

		static void n_OnMessageReceived_Lcom_norlavia_sdk_api_Message_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Norlavia.IMessagingListener __this = global::Java.Lang.Object.GetObject<global::Norlavia.IMessagingListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Norlavia.Message p0 = global::Java.Lang.Object.GetObject<global::Norlavia.Message> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.OnMessageReceived (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// Resolved when the type is first used. Validate tests every incoming handle against this
		/// interface class.
		/// </summary>
		static IntPtr java_class_ref = JNIEnv.FindClass ("com/norlavia/sdk/interfaces/MessagingListener");

		/// <summary>
		/// ThresholdClass and ThresholdType tell Java.Lang.Object which Java class and managed type
		/// this wrapper stands for. The class is the object's runtime class taken in the
		/// constructor, not the interface.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (IMessagingListenerInvoker); }
		}

		/// <summary>
		/// Validate runs before the base constructor takes the handle, so a handle of the wrong
		/// type throws before any wrapper is created.
		/// </summary>
		public IMessagingListenerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// GetObjectClass returns a local reference. It is promoted to a global one so it
			// outlives the current JNI frame, and the local copy is freed at once.
			IntPtr local_ref = JNIEnv.GetObjectClass (((global::Java.Lang.Object) this).Handle);
			class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		public static new global::Norlavia.IMessagingListener GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<global::Norlavia.IMessagingListener> (handle, transfer);
		}

		static IntPtr Validate (IntPtr handle)
		{
			// For example, a handle whose class does not implement the interface throws
			// InvalidCastException. The message names that class and
			// com.norlavia.sdk.interfaces.MessagingListener.
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
							JNIEnv.GetClassNameFromInstance (handle), "com.norlavia.sdk.interfaces.MessagingListener"));
			return handle;
		}

		protected override void Dispose (bool disposing)
		{
			// Checking for IntPtr.Zero and resetting the field afterwards means a second Dispose
			// skips the delete, so the global reference is released only once.
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

	}
}
