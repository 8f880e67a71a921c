using Android.Runtime;

namespace Norlavia
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='Messaging']"
	[Register ("com/norlavia/sdk/interfaces/Messaging", "", "Norlavia.IMessagingInvoker")]
	public partial interface IMessaging : IJavaObject {
		
		/// <summary>
		/// Bound to the Java isConnected method with signature ()Z; Connect and Disconnect are the
		/// registered ways to change this state.
		/// </summary>
		bool IsConnected {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='Messaging']/method[@name='isConnected' and count(parameter)=0]"
			[Register ("isConnected", "()Z", "GetIsConnectedHandler:Norlavia.IMessagingInvoker, Norlavia.Android")] get;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='Messaging']/method[@name='connect' and count(parameter)=0]"
		[Register ("connect", "()V", "GetConnectHandler:Norlavia.IMessagingInvoker, Norlavia.Android")]
		void Connect ();

		// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='Messaging']/method[@name='disconnect' and count(parameter)=0]"
		[Register ("disconnect", "()V", "GetDisconnectHandler:Norlavia.IMessagingInvoker, Norlavia.Android")]
		void Disconnect ();

		// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='Messaging']/method[@name='sendAcknowledgement' and count(parameter)=3 and parameter[1][@type='Messaging.MessageAcknowledgeState'] and parameter[2][@type='Message'] and parameter[3][@type='norlaViaSdkResultListener']]"
		[Register ("sendAcknowledgement", "(Lcom/norlavia/sdk/interfaces/Messaging$MessageAcknowledgeState;Lcom/norlavia/sdk/api/Message;Lcom/norlavia/sdk/interfaces/norlaViaSdkResultListener;)V", "GetSendAcknowledgement_Lcom_norlavia_sdk_interfaces_Messaging_MessageAcknowledgeState_Lcom_norlavia_sdk_api_Message_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_Handler:Norlavia.IMessagingInvoker, Norlavia.Android")]
		void SendAcknowledgement (Norlavia.MessagingMessageAcknowledgeState p0, Norlavia.Message p1, Norlavia.INorlaViaSdkResultListener p2);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='Messaging']/method[@name='sendMessage' and count(parameter)=2 and parameter[1][@type='Message'] and parameter[2][@type='norlaViaSdkResultListener']]"
		[Register ("sendMessage", "(Lcom/norlavia/sdk/api/Message;Lcom/norlavia/sdk/interfaces/norlaViaSdkResultListener;)V", "GetSendMessage_Lcom_norlavia_sdk_api_Message_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_Handler:Norlavia.IMessagingInvoker, Norlavia.Android")]
		void SendMessage (Norlavia.Message p0, Norlavia.INorlaViaSdkResultListener p1);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='Messaging']/method[@name='setListener' and count(parameter)=1 and parameter[1][@type='MessagingListener']]"
		[Register ("setListener", "(Lcom/norlavia/sdk/interfaces/MessagingListener;)V", "GetSetListener_Lcom_norlavia_sdk_interfaces_MessagingListener_Handler:Norlavia.IMessagingInvoker, Norlavia.Android")]
		void SetListener (Norlavia.IMessagingListener p0);

	}
}
