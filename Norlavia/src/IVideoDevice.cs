/*
 * Binds the Java VideoDevice interface and extends IDevice with resolution queries.
 * AvailableResolutions returns an IList of VideoControllerResolutionLevel backed by a Java
 * ArrayList. IsResolutionSupported checks a single level and returns a Java boolean (Z).
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Android.Runtime;

namespace Norlavia {
	[global::Android.Runtime.Register ("com/norlavia/sdk/interfaces/VideoDevice", "", "Norlavia.IVideoDeviceInvoker")]
	public interface IVideoDevice : IDevice {
		IList<global::Norlavia.VideoControllerResolutionLevel> AvailableResolutions {
			[Register ("getAvailableResolutions", "()Ljava/util/ArrayList;", "GetGetAvailableResolutionsHandler:Norlavia.IVideoDeviceInvoker, Norlavia.Android")] get;
		}

		[Register ("isResolutionSupported", "(Lcom/norlavia/sdk/interfaces/VideoController$ResolutionLevel;)Z", "GetIsResolutionSupported_Lcom_norlavia_sdk_interfaces_VideoController_ResolutionLevel_Handler:Norlavia.IVideoDeviceInvoker, Norlavia.Android")]
		bool IsResolutionSupported (global::Norlavia.VideoControllerResolutionLevel p0);
		
	}
}
