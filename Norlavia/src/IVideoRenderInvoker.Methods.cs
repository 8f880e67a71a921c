using System;
using Android.Runtime;

namespace Norlavia {
	// The wrapper methods IVideoRenderInvoker lacked; each calls the Java method its interface member registers.
	internal partial class IVideoRenderInvoker {

		public void OnProcessVideoFrame (global::Norlavia.IVideoFrame p0)
		{
			if (id_onProcessVideoFrame_Lcom_norlavia_sdk_interfaces_VideoFrame_ == IntPtr.Zero)
				id_onProcessVideoFrame_Lcom_norlavia_sdk_interfaces_VideoFrame_ = JNIEnv.GetMethodID (class_ref, "onProcessVideoFrame", "(Lcom/norlavia/sdk/interfaces/VideoFrame;)V");
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_onProcessVideoFrame_Lcom_norlavia_sdk_interfaces_VideoFrame_, new JValue (p0));
		}
	}
}
