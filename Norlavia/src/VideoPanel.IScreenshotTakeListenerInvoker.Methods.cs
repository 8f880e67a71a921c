using System;
using Android.Runtime;

namespace Norlavia {
	public partial class VideoPanel {
		// The wrapper method IScreenshotTakeListenerInvoker lacked; it calls the Java method its interface member registers.
		internal partial class IScreenshotTakeListenerInvoker {

			public void OnScreenshotReady (global::Android.Graphics.Bitmap p0)
			{
				if (id_onScreenshotReady_Landroid_graphics_Bitmap_ == IntPtr.Zero)
					id_onScreenshotReady_Landroid_graphics_Bitmap_ = JNIEnv.GetMethodID (class_ref, "onScreenshotReady", "(Landroid/graphics/Bitmap;)V");
				JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_onScreenshotReady_Landroid_graphics_Bitmap_, new JValue (p0));
			}
		}
	}
}
