using System;
using Android.Runtime;

namespace Norlavia
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='AVChatListener']"
	[Register ("com/norlavia/sdk/interfaces/AVChatListener", "", "Norlavia.IAVChatListenerInvoker")]
	public partial interface IAVChatListener : IJavaObject {
		
		// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='AVChatListener']/method[@name='onConferenceError' and count(parameter)=1 and parameter[1][@type='sdk_error']]"
		[Register ("onConferenceError", "(Lcom/norlavia/sdk/api/sdk_error;)V", "GetOnConferenceError_Lcom_norlavia_sdk_api_sdk_error_Handler:Norlavia.IAVChatListenerInvoker, Norlavia.Android")]
		void OnConferenceError (Norlavia.Sdk_error p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='AVChatListener']/method[@name='onConferenceStateChanged' and count(parameter)=2 and parameter[1][@type='AVChatListener.ConferenceState'] and parameter[2][@type='sdk_error']]"
		[Register ("onConferenceStateChanged", "(Lcom/norlavia/sdk/interfaces/AVChatListener$ConferenceState;Lcom/norlavia/sdk/api/sdk_error;)V", "GetOnConferenceStateChanged_Lcom_norlavia_sdk_interfaces_AVChatListener_ConferenceState_Lcom_norlavia_sdk_api_sdk_error_Handler:Norlavia.IAVChatListenerInvoker, Norlavia.Android")]
		void OnConferenceStateChanged (Norlavia.AVChatListenerConferenceState p0, Norlavia.Sdk_error p1);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='AVChatListener']/method[@name='onNetworkReliability' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("onNetworkReliability", "(I)V", "GetOnNetworkReliability_IHandler:Norlavia.IAVChatListenerInvoker, Norlavia.Android")]
		void OnNetworkReliability (int p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='AVChatListener']/method[@name='onParticipantJoined' and count(parameter)=2 and parameter[1][@type='Participant'] and parameter[2][@type='java.lang.String']]"
		[Register ("onParticipantJoined", "(Lcom/norlavia/sdk/interfaces/Participant;Ljava/lang/String;)V", "GetOnParticipantJoined_Lcom_norlavia_sdk_interfaces_Participant_Ljava_lang_String_Handler:Norlavia.IAVChatListenerInvoker, Norlavia.Android")]
		void OnParticipantJoined (Norlavia.IParticipant p0, string p1);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='AVChatListener']/method[@name='onParticipantLeft' and count(parameter)=1 and parameter[1][@type='Participant']]"
		[Register ("onParticipantLeft", "(Lcom/norlavia/sdk/interfaces/Participant;)V", "GetOnParticipantLeft_Lcom_norlavia_sdk_interfaces_Participant_Handler:Norlavia.IAVChatListenerInvoker, Norlavia.Android")]
		void OnParticipantLeft (Norlavia.IParticipant p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='AVChatListener']/method[@name='onReceiveData' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='byte[]']]"
		[Register ("onReceiveData", "(Ljava/lang/String;[B)V", "GetOnReceiveData_Ljava_lang_String_arrayBHandler:Norlavia.IAVChatListenerInvoker, Norlavia.Android")]
		void OnReceiveData (string p0, byte[] p1);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='AVChatListener']/method[@name='onSecurityState' and count(parameter)=1 and parameter[1][@type='boolean']]"
		[Register ("onSecurityState", "(Z)V", "GetOnSecurityState_ZHandler:Norlavia.IAVChatListenerInvoker, Norlavia.Android")]
		void OnSecurityState (bool p0);

	}
}
