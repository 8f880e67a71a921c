using System;
using System.Collections.Generic;
using Android.Runtime;

namespace Norlavia
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='AudioController']"
	[Register ("com/norlavia/sdk/interfaces/AudioController", "", "Norlavia.IAudioControllerInvoker")]
	public partial interface IAudioController : IJavaObject {
		
		/// <summary>
		/// Route selection is reached through this nested controller rather than on the audio
		/// controller itself.
		/// </summary>
		IAudioRouteController AudioRouteController {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='AudioController']/method[@name='getAudioRouteController' and count(parameter)=0]"
			[Register ("getAudioRouteController", "()Lcom/norlavia/sdk/interfaces/AudioRouteController;", "GetGetAudioRouteControllerHandler:Norlavia.IAudioControllerInvoker, Norlavia.Android")] get;
		}

		/// <summary>
		/// Returned as a java.util.ArrayList and surfaced as IList of IEffect; each element is
		/// wrapped as an IEffect on the managed side.
		/// </summary>
		IList<IEffect> EffectList {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='AudioController']/method[@name='getEffectList' and count(parameter)=0]"
			[Register ("getEffectList", "()Ljava/util/ArrayList;", "GetGetEffectListHandler:Norlavia.IAudioControllerInvoker, Norlavia.Android")] get;
		}

		/// <summary>
		/// Getter maps to isPlaybackMuted and setter to setPlaybackMuted; both JNI signatures use
		/// Z, the Java boolean.
		/// </summary>
		bool PlaybackMuted {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='AudioController']/method[@name='isPlaybackMuted' and count(parameter)=0]"
			[Register ("isPlaybackMuted", "()Z", "GetIsPlaybackMutedHandler:Norlavia.IAudioControllerInvoker, Norlavia.Android")] get;
			// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='AudioController']/method[@name='setPlaybackMuted' and count(parameter)=1 and parameter[1][@type='boolean']]"
			[Register ("setPlaybackMuted", "(Z)V", "GetSetPlaybackMuted_ZHandler:Norlavia.IAudioControllerInvoker, Norlavia.Android")] set;
		}

		/// <summary>
		/// Recording mute is a separate flag from playback mute, with its own isRecordMuted and
		/// setRecordMuted bindings.
		/// </summary>
		bool RecordMuted {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='AudioController']/method[@name='isRecordMuted' and count(parameter)=0]"
			[Register ("isRecordMuted", "()Z", "GetIsRecordMutedHandler:Norlavia.IAudioControllerInvoker, Norlavia.Android")] get;
			// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='AudioController']/method[@name='setRecordMuted' and count(parameter)=1 and parameter[1][@type='boolean']]"
			[Register ("setRecordMuted", "(Z)V", "GetSetRecordMuted_ZHandler:Norlavia.IAudioControllerInvoker, Norlavia.Android")] set;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='AudioController']/method[@name='getConfig' and count(parameter)=1 and parameter[1][@type='AudioController.AudioConfigKey']]"
		[Register ("getConfig", "(Lcom/norlavia/sdk/interfaces/AudioController$AudioConfigKey;)Ljava/lang/String;", "GetGetConfig_Lcom_norlavia_sdk_interfaces_AudioController_AudioConfigKey_Handler:Norlavia.IAudioControllerInvoker, Norlavia.Android")]
		string GetConfig (Norlavia.AudioControllerAudioConfigKey p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='AudioController']/method[@name='initAudio' and count(parameter)=1 and parameter[1][@type='norlaViaSdkResultListener']]"
		[Register ("initAudio", "(Lcom/norlavia/sdk/interfaces/norlaViaSdkResultListener;)V", "GetInitAudio_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_Handler:Norlavia.IAudioControllerInvoker, Norlavia.Android")]
		void InitAudio (Norlavia.INorlaViaSdkResultListener p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='AudioController']/method[@name='setAudioRouteMode' and count(parameter)=1 and parameter[1][@type='AudioController.AudioRouteMode']]"
		[Register ("setAudioRouteMode", "(Lcom/norlavia/sdk/interfaces/AudioController$AudioRouteMode;)V", "GetSetAudioRouteMode_Lcom_norlavia_sdk_interfaces_AudioController_AudioRouteMode_Handler:Norlavia.IAudioControllerInvoker, Norlavia.Android")]
		void SetAudioRouteMode (Norlavia.AudioControllerAudioRouteMode p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='AudioController']/method[@name='setConfig' and count(parameter)=2 and parameter[1][@type='AudioController.AudioConfigKey'] and parameter[2][@type='java.lang.String']]"
		[Register ("setConfig", "(Lcom/norlavia/sdk/interfaces/AudioController$AudioConfigKey;Ljava/lang/String;)V", "GetSetConfig_Lcom_norlavia_sdk_interfaces_AudioController_AudioConfigKey_Ljava_lang_String_Handler:Norlavia.IAudioControllerInvoker, Norlavia.Android")]
		void SetConfig (Norlavia.AudioControllerAudioConfigKey p0, string p1);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='AudioController']/method[@name='setListener' and count(parameter)=1 and parameter[1][@type='AudioControllerListener']]"
		[Register ("setListener", "(Lcom/norlavia/sdk/interfaces/AudioControllerListener;)V", "GetSetListener_Lcom_norlavia_sdk_interfaces_AudioControllerListener_Handler:Norlavia.IAudioControllerInvoker, Norlavia.Android")]
		void SetListener (Norlavia.IAudioControllerListener p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='AudioController']/method[@name='uninitAudio' and count(parameter)=1 and parameter[1][@type='norlaViaSdkResultListener']]"
		[Register ("uninitAudio", "(Lcom/norlavia/sdk/interfaces/norlaViaSdkResultListener;)V", "GetUninitAudio_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_Handler:Norlavia.IAudioControllerInvoker, Norlavia.Android")]
		void UninitAudio (Norlavia.INorlaViaSdkResultListener p0);

	}
}
