/*
 * Binds the Java callback interface com/norlavia/sdk/interfaces/MessagingListener to C#. It
 * declares three void callbacks, for connectivity state, message acknowledgements and received
 * messages. The type-level Register names IMessagingListenerInvoker, which wraps Java objects
 * implementing the interface. Each method's Register gives the Java name, the JNI signature and
 * the handler connector.
 */
using System;
using System.Runtime.CompilerServices;
using Android.Runtime;

namespace Norlavia {
	[global::Android.Runtime.Register ("com/norlavia/sdk/interfaces/MessagingListener", "", "Norlavia.IMessagingListenerInvoker")]
	public interface IMessagingListener : IJavaObject {
		
		/// <summary>
		/// The JNI signature lists a nested Messaging$ConnectivityState, an sdk_error and a
		/// java.lang.String, in that order. The C# parameter order must match it.
		/// </summary>
		[Register ("onConnectivityStateChange", "(Lcom/norlavia/sdk/interfaces/Messaging$ConnectivityState;Lcom/norlavia/sdk/api/sdk_error;Ljava/lang/String;)V", "GetOnConnectivityStateChange_Lcom_norlavia_sdk_interfaces_Messaging_ConnectivityState_Lcom_norlavia_sdk_api_sdk_error_Ljava_lang_String_Handler:Norlavia.IMessagingListenerInvoker, Norlavia.Android")]
		void OnConnectivityStateChange (global::Norlavia.MessagingConnectivityState p0, global::Norlavia.Sdk_error p1, string p2);
		
		[Register ("onMessageAcknowledgementReceived", "(Lcom/norlavia/sdk/interfaces/Messaging$MessageAcknowledgeState;Ljava/lang/String;)V", "GetOnMessageAcknowledgementReceived_Lcom_norlavia_sdk_interfaces_Messaging_MessageAcknowledgeState_Ljava_lang_String_Handler:Norlavia.IMessagingListenerInvoker, Norlavia.Android")]
		void OnMessageAcknowledgementReceived (global::Norlavia.MessagingMessageAcknowledgeState p0, string p1);
		
		[Register ("onMessageReceived", "(Lcom/norlavia/sdk/api/Message;)V", "GetOnMessageReceived_Lcom_norlavia_sdk_api_Message_Handler:Norlavia.IMessagingListenerInvoker, Norlavia.Android")]
		void OnMessageReceived (global::Norlavia.Message p0);
		
	}
}
