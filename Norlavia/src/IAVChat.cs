using System;
using System.Collections.Generic;
using Android.Runtime;

namespace Norlavia
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='AVChat']"
	[Register ("com/norlavia/sdk/interfaces/AVChat", "", "Norlavia.IAVChatInvoker")]
	public partial interface IAVChat : IJavaObject {
		
		/// <summary>
		/// Each property getter is bound to the Java method named in its Register attribute, so
		/// renaming the C# member is harmless but changing the Java name or JNI signature breaks
		/// the lookup at run time.
		/// </summary>
		IAudioController AudioController {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='AVChat']/method[@name='getAudioController' and count(parameter)=0]"
			[Register ("getAudioController", "()Lcom/norlavia/sdk/interfaces/AudioController;", "GetGetAudioControllerHandler:Norlavia.IAVChatInvoker, Norlavia.Android")] get;
		}

		/// <summary>
		/// The Java method returns a java.util.ArrayList, which the binding surfaces as an IList;
		/// the element type comes from the C# declaration, so it must match what the Java list
		/// actually holds.
		/// </summary>
		IList<VideoControllerResolutionLevel> AvailableResolutions {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='AVChat']/method[@name='getAvailableResolutions' and count(parameter)=0]"
			[Register ("getAvailableResolutions", "()Ljava/util/ArrayList;", "GetGetAvailableResolutionsHandler:Norlavia.IAVChatInvoker, Norlavia.Android")] get;
		}

		/// <summary>
		/// The Java getter here is named IsDataChannelPermit with a capital I, unlike the other
		/// getters, and the Register string must keep that exact spelling for JNI to resolve it.
		/// </summary>
		bool IsDataChannelPermit {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='AVChat']/method[@name='IsDataChannelPermit' and count(parameter)=0]"
			[Register ("IsDataChannelPermit", "()Z", "GetIsDataChannelPermitHandler:Norlavia.IAVChatInvoker, Norlavia.Android")] get;
		}

		/// <summary>
		/// Getter and setter register separate Java methods, isSslVerifyPeer with signature ()Z and
		/// setSslVerifyPeer with (Z)V; each accessor is resolved on its own.
		/// </summary>
		bool SslVerifyPeer {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='AVChat']/method[@name='isSslVerifyPeer' and count(parameter)=0]"
			[Register ("isSslVerifyPeer", "()Z", "GetIsSslVerifyPeerHandler:Norlavia.IAVChatInvoker, Norlavia.Android")] get;
			// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='AVChat']/method[@name='setSslVerifyPeer' and count(parameter)=1 and parameter[1][@type='boolean']]"
			[Register ("setSslVerifyPeer", "(Z)V", "GetSetSslVerifyPeer_ZHandler:Norlavia.IAVChatInvoker, Norlavia.Android")] set;
		}

		/// <summary>
		/// The controller is fetched from the Java side on each read through getVideoController, so
		/// callers should not assume two reads give the same managed wrapper.
		/// </summary>
		IVideoController VideoController {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='AVChat']/method[@name='getVideoController' and count(parameter)=0]"
			[Register ("getVideoController", "()Lcom/norlavia/sdk/interfaces/VideoController;", "GetGetVideoControllerHandler:Norlavia.IAVChatInvoker, Norlavia.Android")] get;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='AVChat']/method[@name='isResolutionSupported' and count(parameter)=1 and parameter[1][@type='VideoController.ResolutionLevel']]"
		[Register ("isResolutionSupported", "(Lcom/norlavia/sdk/interfaces/VideoController$ResolutionLevel;)Z", "GetIsResolutionSupported_Lcom_norlavia_sdk_interfaces_VideoController_ResolutionLevel_Handler:Norlavia.IAVChatInvoker, Norlavia.Android")]
		bool IsResolutionSupported (Norlavia.VideoControllerResolutionLevel p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='AVChat']/method[@name='join' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.lang.String']]"
		[Register ("join", "(Ljava/lang/String;Ljava/lang/String;)V", "GetJoin_Ljava_lang_String_Ljava_lang_String_Handler:Norlavia.IAVChatInvoker, Norlavia.Android")]
		void Join (string p0, string p1);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='AVChat']/method[@name='leave' and count(parameter)=0]"
		[Register ("leave", "()V", "GetLeaveHandler:Norlavia.IAVChatInvoker, Norlavia.Android")]
		void Leave ();

		// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='AVChat']/method[@name='registerPlugin' and count(parameter)=2 and parameter[1][@type='PluginFactory'] and parameter[2][@type='norlaViaSdkResultListener']]"
		[Register ("registerPlugin", "(Lcom/norlavia/sdk/interfaces/PluginFactory;Lcom/norlavia/sdk/interfaces/norlaViaSdkResultListener;)V", "GetRegisterPlugin_Lcom_norlavia_sdk_interfaces_PluginFactory_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_Handler:Norlavia.IAVChatInvoker, Norlavia.Android")]
		void RegisterPlugin (Norlavia.IPluginFactory p0, Norlavia.INorlaViaSdkResultListener p1);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='AVChat']/method[@name='sendData' and count(parameter)=1 and parameter[1][@type='byte[]']]"
		[Register ("sendData", "([B)Lcom/norlavia/sdk/api/sdk_error;", "GetSendData_arrayBHandler:Norlavia.IAVChatInvoker, Norlavia.Android")]
		Sdk_error SendData (byte[] p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='AVChat']/method[@name='sendData' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='byte[]']]"
		[Register ("sendData", "(Ljava/lang/String;[B)Lcom/norlavia/sdk/api/sdk_error;", "GetSendData_Ljava_lang_String_arrayBHandler:Norlavia.IAVChatInvoker, Norlavia.Android")]
		Sdk_error SendData (string p0, byte[] p1);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='AVChat']/method[@name='setListener' and count(parameter)=1 and parameter[1][@type='AVChatListener']]"
		[Register ("setListener", "(Lcom/norlavia/sdk/interfaces/AVChatListener;)V", "GetSetListener_Lcom_norlavia_sdk_interfaces_AVChatListener_Handler:Norlavia.IAVChatInvoker, Norlavia.Android")]
		void SetListener (Norlavia.IAVChatListener p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='AVChat']/method[@name='unregisterPlugin' and count(parameter)=1 and parameter[1][@type='PluginFactory']]"
		[Register ("unregisterPlugin", "(Lcom/norlavia/sdk/interfaces/PluginFactory;)V", "GetUnregisterPlugin_Lcom_norlavia_sdk_interfaces_PluginFactory_Handler:Norlavia.IAVChatInvoker, Norlavia.Android")]
		void UnregisterPlugin (Norlavia.IPluginFactory p0);

	}
}
