using Android.Runtime;

namespace Norlavia
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='AudioRouteController.AudioRouteControllerListener']"
	[Register ("com/norlavia/sdk/interfaces/AudioRouteController$AudioRouteControllerListener", "", "Norlavia.IAudioRouteControllerAudioRouteControllerListenerInvoker")]
	public partial interface IAudioRouteControllerAudioRouteControllerListener : IJavaObject {
		
		// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='AudioRouteController.AudioRouteControllerListener']/method[@name='onAudioRouteChanged' and count(parameter)=2 and parameter[1][@type='AudioRoute'] and parameter[2][@type='AudioRoute']]"
		[Register ("onAudioRouteChanged", "(Lcom/norlavia/sdk/interfaces/AudioRoute;Lcom/norlavia/sdk/interfaces/AudioRoute;)V", "GetOnAudioRouteChanged_Lcom_norlavia_sdk_interfaces_AudioRoute_Lcom_norlavia_sdk_interfaces_AudioRoute_Handler:Norlavia.IAudioRouteControllerAudioRouteControllerListenerInvoker, Norlavia.Android")]
		void OnAudioRouteChanged (Norlavia.IAudioRoute p0, Norlavia.IAudioRoute p1);

	}
}
