/*
 * Binds the Java VideoController interface, covering camera, preview, transmit and remote control
 * and the selection of device, effect and resolution. Each Java getX/setX pair becomes one C#
 * property, with a separate Register on each accessor, so members that bind only a getter are
 * read-only here. SetListener takes an IVideoControllerListener. BindRender and UnbindRender take
 * an IVideoRender, the interface whose OnProcessVideoFrame receives IVideoFrame objects.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Android.Runtime;

namespace Norlavia {
	[global::Android.Runtime.Register ("com/norlavia/sdk/interfaces/VideoController", "", "Norlavia.IVideoControllerInvoker")]
	public interface IVideoController : IJavaObject {
		/// <summary>
		/// The accessors are bound separately. get maps to getActiveDevice, which returns a
		/// VideoDevice, and set maps to setActiveDevice, which takes one and returns void. A
		/// mismatch in either signature breaks only that accessor.
		/// </summary>
		global::Norlavia.IVideoDevice ActiveDevice {
			[Register ("getActiveDevice", "()Lcom/norlavia/sdk/interfaces/VideoDevice;", "GetGetActiveDeviceHandler:Norlavia.IVideoControllerInvoker, Norlavia.Android")] get;
			[Register ("setActiveDevice", "(Lcom/norlavia/sdk/interfaces/VideoDevice;)V", "GetSetActiveDevice_Lcom_norlavia_sdk_interfaces_VideoDevice_Handler:Norlavia.IVideoControllerInvoker, Norlavia.Android")] set;
		}

		global::Norlavia.IEffect ActiveEffect {
			[Register ("getActiveEffect", "()Lcom/norlavia/sdk/interfaces/Effect;", "GetGetActiveEffectHandler:Norlavia.IVideoControllerInvoker, Norlavia.Android")] get;
			[Register ("setActiveEffect", "(Lcom/norlavia/sdk/interfaces/Effect;)V", "GetSetActiveEffect_Lcom_norlavia_sdk_interfaces_Effect_Handler:Norlavia.IVideoControllerInvoker, Norlavia.Android")] set;
		}

		/// <summary>
		/// The nested Java type VideoController$ResolutionLevel is written with $ in the JNI
		/// signature and flattened to VideoControllerResolutionLevel in C#. SizeToResolutionLevel
		/// and IVideoDevice use the same type.
		/// </summary>
		global::Norlavia.VideoControllerResolutionLevel ActiveResolution {
			[Register ("getActiveResolution", "()Lcom/norlavia/sdk/interfaces/VideoController$ResolutionLevel;", "GetGetActiveResolutionHandler:Norlavia.IVideoControllerInvoker, Norlavia.Android")] get;
			[Register ("setActiveResolution", "(Lcom/norlavia/sdk/interfaces/VideoController$ResolutionLevel;)V", "GetSetActiveResolution_Lcom_norlavia_sdk_interfaces_VideoController_ResolutionLevel_Handler:Norlavia.IVideoControllerInvoker, Norlavia.Android")] set;
		}

		/// <summary>
		/// The JNI signature says only java.util.ArrayList, with no element type. The IVideoDevice
		/// element type comes from this C# declaration alone, and EffectList follows the same
		/// pattern with IEffect.
		/// </summary>
		IList<global::Norlavia.IVideoDevice> DeviceList {
			[Register ("getDeviceList", "()Ljava/util/ArrayList;", "GetGetDeviceListHandler:Norlavia.IVideoControllerInvoker, Norlavia.Android")] get;
		}

		IList<global::Norlavia.IEffect> EffectList {
			[Register ("getEffectList", "()Ljava/util/ArrayList;", "GetGetEffectListHandler:Norlavia.IVideoControllerInvoker, Norlavia.Android")] get;
		}

		int Fps {
			[Register ("getFps", "()I", "GetGetFpsHandler:Norlavia.IVideoControllerInvoker, Norlavia.Android")] get;
			[Register ("setFps", "(I)V", "GetSetFps_IHandler:Norlavia.IVideoControllerInvoker, Norlavia.Android")] set;
		}

		/// <summary>
		/// Only the getter is bound, isTransmited with signature ()Z, a Java boolean, so the
		/// property cannot be set from C#.
		/// </summary>
		bool IsTransmited {
			[Register ("isTransmited", "()Z", "GetIsTransmitedHandler:Norlavia.IVideoControllerInvoker, Norlavia.Android")] get;
		}

		/// <summary>
		/// BindRender takes a java.lang.String and a VideoRender and returns void. UnbindRender
		/// below has exactly the same argument types.
		/// </summary>
		[Register ("bindRender", "(Ljava/lang/String;Lcom/norlavia/sdk/interfaces/VideoRender;)V", "GetBindRender_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_VideoRender_Handler:Norlavia.IVideoControllerInvoker, Norlavia.Android")]
		void BindRender (string p0, global::Norlavia.IVideoRender p1);
		
		[Register ("closeCamera", "()V", "GetCloseCameraHandler:Norlavia.IVideoControllerInvoker, Norlavia.Android")]
		void CloseCamera ();
		
		[Register ("closePreview", "()V", "GetClosePreviewHandler:Norlavia.IVideoControllerInvoker, Norlavia.Android")]
		void ClosePreview ();
		
		/// <summary>
		/// GetConfig and SetConfig use the nested Java type VideoController$VideoConfigKey as the
		/// key. Values are java.lang.String in both directions, so the caller converts any numeric
		/// or boolean setting to and from text.
		/// </summary>
		[Register ("getConfig", "(Lcom/norlavia/sdk/interfaces/VideoController$VideoConfigKey;)Ljava/lang/String;", "GetGetConfig_Lcom_norlavia_sdk_interfaces_VideoController_VideoConfigKey_Handler:Norlavia.IVideoControllerInvoker, Norlavia.Android")]
		string GetConfig (global::Norlavia.VideoControllerVideoConfigKey p0);
		
		[Register ("openCamera", "()V", "GetOpenCameraHandler:Norlavia.IVideoControllerInvoker, Norlavia.Android")]
		void OpenCamera ();
		
		[Register ("openPreview", "()V", "GetOpenPreviewHandler:Norlavia.IVideoControllerInvoker, Norlavia.Android")]
		void OpenPreview ();
		
		[Register ("registerRemote", "(Ljava/lang/String;)V", "GetRegisterRemote_Ljava_lang_String_Handler:Norlavia.IVideoControllerInvoker, Norlavia.Android")]
		void RegisterRemote (string p0);
		
		[Register ("setConfig", "(Lcom/norlavia/sdk/interfaces/VideoController$VideoConfigKey;Ljava/lang/String;)V", "GetSetConfig_Lcom_norlavia_sdk_interfaces_VideoController_VideoConfigKey_Ljava_lang_String_Handler:Norlavia.IVideoControllerInvoker, Norlavia.Android")]
		void SetConfig (global::Norlavia.VideoControllerVideoConfigKey p0, string p1);
		
		/// <summary>
		/// This is the only member of the interface that accepts an IVideoControllerListener.
		/// </summary>
		[Register ("setListener", "(Lcom/norlavia/sdk/interfaces/VideoControllerListener;)V", "GetSetListener_Lcom_norlavia_sdk_interfaces_VideoControllerListener_Handler:Norlavia.IVideoControllerInvoker, Norlavia.Android")]
		void SetListener (global::Norlavia.IVideoControllerListener p0);
		
		/// <summary>
		/// The signature (II) takes two Java ints and returns a VideoController$ResolutionLevel,
		/// the same type ActiveResolution reads and writes.
		/// </summary>
		[Register ("sizeToResolutionLevel", "(II)Lcom/norlavia/sdk/interfaces/VideoController$ResolutionLevel;", "GetSizeToResolutionLevel_IIHandler:Norlavia.IVideoControllerInvoker, Norlavia.Android")]
		global::Norlavia.VideoControllerResolutionLevel SizeToResolutionLevel (int p0, int p1);
		
		[Register ("startTransmit", "()V", "GetStartTransmitHandler:Norlavia.IVideoControllerInvoker, Norlavia.Android")]
		void StartTransmit ();
		
		[Register ("stopTransmit", "()V", "GetStopTransmitHandler:Norlavia.IVideoControllerInvoker, Norlavia.Android")]
		void StopTransmit ();
		
		[Register ("unbindRender", "(Ljava/lang/String;Lcom/norlavia/sdk/interfaces/VideoRender;)V", "GetUnbindRender_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_VideoRender_Handler:Norlavia.IVideoControllerInvoker, Norlavia.Android")]
		void UnbindRender (string p0, global::Norlavia.IVideoRender p1);
		
		[Register ("unregisterRemote", "(Ljava/lang/String;)V", "GetUnregisterRemote_Ljava_lang_String_Handler:Norlavia.IVideoControllerInvoker, Norlavia.Android")]
		void UnregisterRemote (string p0);
		
	}
}
