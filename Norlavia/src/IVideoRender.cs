/*
 * Binds the Java VideoRender interface, whose single void callback onProcessVideoFrame receives an
 * IVideoFrame. IVideoController.BindRender and UnbindRender take objects of this type.
 */
using System.Runtime.CompilerServices;
using Android.Runtime;

namespace Norlavia {
	[global::Android.Runtime.Register ("com/norlavia/sdk/interfaces/VideoRender", "", "Norlavia.IVideoRenderInvoker")]
	public interface IVideoRender : IJavaObject {
		
		[Register ("onProcessVideoFrame", "(Lcom/norlavia/sdk/interfaces/VideoFrame;)V", "GetOnProcessVideoFrame_Lcom_norlavia_sdk_interfaces_VideoFrame_Handler:Norlavia.IVideoRenderInvoker, Norlavia.Android")]
		void OnProcessVideoFrame (global::Norlavia.IVideoFrame p0);
		
	}
}
