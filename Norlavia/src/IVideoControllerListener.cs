/*
 * Binds the Java VideoControllerListener callback interface, the type that
 * IVideoController.SetListener accepts. All four callbacks return void, and each ends with an
 * Sdk_error mapped from com/norlavia/sdk/api/sdk_error. The camera and remote-video callbacks
 * carry a state enum and ints. The transmit and preview callbacks carry a Java boolean first.
 */
using System;
using System.Runtime.CompilerServices;
using Android.Runtime;

namespace Norlavia {
	[global::Android.Runtime.Register ("com/norlavia/sdk/interfaces/VideoControllerListener", "", "Norlavia.IVideoControllerListenerInvoker")]
	public interface IVideoControllerListener : IJavaObject {
		
		/// <summary>
		/// The state type is the nested Java enum norlaViaCamera$norlaViaCameraState, bound as
		/// NorlaViaCamera.NorlaViaCameraState, followed by a string, three ints and an error, in
		/// that order.
		/// </summary>
		[Register ("onCameraStateChanged", "(Lcom/norlavia/sdk/api/norlaViaCamera$norlaViaCameraState;Ljava/lang/String;IIILcom/norlavia/sdk/api/sdk_error;)V", "GetOnCameraStateChanged_Lcom_norlavia_sdk_api_norlaViaCamera_norlaViaCameraState_Ljava_lang_String_IIILcom_norlavia_sdk_api_sdk_error_Handler:Norlavia.IVideoControllerListenerInvoker, Norlavia.Android")]
		void OnCameraStateChanged (global::Norlavia.NorlaViaCamera.NorlaViaCameraState p0, string p1, int p2, int p3, int p4, global::Norlavia.Sdk_error p5);
		
		/// <summary>
		/// The argument order differs from OnCameraStateChanged. The string comes first, then the
		/// nested VideoControllerListener$RemoteVideoState, two ints and the error.
		/// </summary>
		[Register ("onRemoteVideoStateChanged", "(Ljava/lang/String;Lcom/norlavia/sdk/interfaces/VideoControllerListener$RemoteVideoState;IILcom/norlavia/sdk/api/sdk_error;)V", "GetOnRemoteVideoStateChanged_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_VideoControllerListener_RemoteVideoState_IILcom_norlavia_sdk_api_sdk_error_Handler:Norlavia.IVideoControllerListenerInvoker, Norlavia.Android")]
		void OnRemoteVideoStateChanged (string p0, global::Norlavia.VideoControllerListenerRemoteVideoState p1, int p2, int p3, global::Norlavia.Sdk_error p4);
		
		[Register ("onTransmitStateChanged", "(ZLcom/norlavia/sdk/api/sdk_error;)V", "GetOnTransmitStateChanged_ZLcom_norlavia_sdk_api_sdk_error_Handler:Norlavia.IVideoControllerListenerInvoker, Norlavia.Android")]
		void OnTransmitStateChanged (bool p0, global::Norlavia.Sdk_error p1);
		
		/// <summary>
		/// This callback has the same (ZLcom/norlavia/sdk/api/sdk_error;)V signature as
		/// OnTransmitStateChanged. The two are told apart only by Java method name and connector.
		/// </summary>
		[Register ("onVideoPreviewStateChanged", "(ZLcom/norlavia/sdk/api/sdk_error;)V", "GetOnVideoPreviewStateChanged_ZLcom_norlavia_sdk_api_sdk_error_Handler:Norlavia.IVideoControllerListenerInvoker, Norlavia.Android")]
		void OnVideoPreviewStateChanged (bool p0, global::Norlavia.Sdk_error p1);
		
	}
}
