using Android.Runtime;

namespace Norlavia
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='AudioControllerListener']"
	[Register ("com/norlavia/sdk/interfaces/AudioControllerListener", "", "Norlavia.IAudioControllerListenerInvoker")]
	public partial interface IAudioControllerListener : IJavaObject {
		
		// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='AudioControllerListener']/method[@name='onAudioReceiveStateChanged' and count(parameter)=2 and parameter[1][@type='boolean'] and parameter[2][@type='sdk_error']]"
		[Register ("onAudioReceiveStateChanged", "(ZLcom/norlavia/sdk/api/sdk_error;)V", "GetOnAudioReceiveStateChanged_ZLcom_norlavia_sdk_api_sdk_error_Handler:Norlavia.IAudioControllerListenerInvoker, Norlavia.Android")]
		void OnAudioReceiveStateChanged (bool p0, Norlavia.Sdk_error p1);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='AudioControllerListener']/method[@name='onAudioStateChange' and count(parameter)=1 and parameter[1][@type='AudioControllerListener.AudioState']]"
		[Register ("onAudioStateChange", "(Lcom/norlavia/sdk/interfaces/AudioControllerListener$AudioState;)V", "GetOnAudioStateChange_Lcom_norlavia_sdk_interfaces_AudioControllerListener_AudioState_Handler:Norlavia.IAudioControllerListenerInvoker, Norlavia.Android")]
		void OnAudioStateChange (Norlavia.AudioControllerListenerAudioState p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='AudioControllerListener']/method[@name='onAudioTransmitStateChanged' and count(parameter)=2 and parameter[1][@type='boolean'] and parameter[2][@type='sdk_error']]"
		[Register ("onAudioTransmitStateChanged", "(ZLcom/norlavia/sdk/api/sdk_error;)V", "GetOnAudioTransmitStateChanged_ZLcom_norlavia_sdk_api_sdk_error_Handler:Norlavia.IAudioControllerListenerInvoker, Norlavia.Android")]
		void OnAudioTransmitStateChanged (bool p0, Norlavia.Sdk_error p1);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='AudioControllerListener']/method[@name='onMicrophoneStateChange' and count(parameter)=2 and parameter[1][@type='boolean'] and parameter[2][@type='sdk_error']]"
		[Register ("onMicrophoneStateChange", "(ZLcom/norlavia/sdk/api/sdk_error;)V", "GetOnMicrophoneStateChange_ZLcom_norlavia_sdk_api_sdk_error_Handler:Norlavia.IAudioControllerListenerInvoker, Norlavia.Android")]
		void OnMicrophoneStateChange (bool p0, Norlavia.Sdk_error p1);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='AudioControllerListener']/method[@name='onSpeakerStateChange' and count(parameter)=2 and parameter[1][@type='boolean'] and parameter[2][@type='sdk_error']]"
		[Register ("onSpeakerStateChange", "(ZLcom/norlavia/sdk/api/sdk_error;)V", "GetOnSpeakerStateChange_ZLcom_norlavia_sdk_api_sdk_error_Handler:Norlavia.IAudioControllerListenerInvoker, Norlavia.Android")]
		void OnSpeakerStateChange (bool p0, Norlavia.Sdk_error p1);

	}
}
