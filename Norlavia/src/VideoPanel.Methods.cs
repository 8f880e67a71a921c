/*
 * Gives the managed VideoPanel a Context constructor and forwards rendering and configuration
 * calls to the Java panel. The constructor either keeps an existing handle, has the runtime create
 * a Java object for a managed subclass, or runs the panel's own Java constructor. The other
 * methods rely on the Handle this step sets. Every method caches its method ID on class_ref at
 * first use, then dispatches virtually for the plain type or nonvirtually through ThresholdClass
 * for a subclass. Arguments pass straight through as Java references or primitives, and nothing is
 * returned.
 */
using System;
using Android.Runtime;

namespace Norlavia {
	// The members VideoPanel lacked: its Context constructor and the wrappers of its Java methods.
	public partial class VideoPanel {

		// The constructor the renderer calls; a managed subclass gets its own peer as the other generated constructors do.
		[Register (".ctor", "(Landroid/content/Context;)V", "")]
		public unsafe VideoPanel (global::Android.Content.Context p0) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// The base constructor receives no handle, so Handle is nonzero here only if the
			// runtime has already bound this instance to a Java object. In that case no second
			// Java object is created.
			if (Handle != IntPtr.Zero)
				return;
			// A managed subclass needs a Java object of its own registered Java class so that Java
			// calls reach its overrides. StartCreateInstance finds that class from GetType and the
			// Context signature.
			if (GetType () != typeof (VideoPanel)) {
				// TransferLocalRef makes this peer take over the new local reference.
				SetHandle (global::Android.Runtime.JNIEnv.StartCreateInstance (GetType (), "(Landroid/content/Context;)V", new JValue (p0)), JniHandleOwnership.TransferLocalRef);
				// Allocation and the Java constructor run as two separate steps. The handle is
				// therefore already set on this peer before Java constructor code can call back
				// into managed overrides.
				global::Android.Runtime.JNIEnv.FinishCreateInstance (Handle, "(Landroid/content/Context;)V", new JValue (p0));
				return;
			}
			// For VideoPanel itself, the Java constructor is looked up directly on class_ref. The
			// ID is cached for later instances.
			if (id_ctor_Landroid_content_Context_ == IntPtr.Zero)
				id_ctor_Landroid_content_Context_ = JNIEnv.GetMethodID (class_ref, "<init>", "(Landroid/content/Context;)V");
			// Same two-step creation as the subclass path, but using the cached constructor ID on
			// class_ref.
			SetHandle (global::Android.Runtime.JNIEnv.StartCreateInstance (class_ref, id_ctor_Landroid_content_Context_, new JValue (p0)), JniHandleOwnership.TransferLocalRef);
			JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor_Landroid_content_Context_, new JValue (p0));
		}

		[Register ("onDrawFrame", "(Ljavax/microedition/khronos/opengles/GL10;)V", "GetOnDrawFrame_Ljavax_microedition_khronos_opengles_GL10_Handler")]
		public virtual unsafe void OnDrawFrame (global::Javax.Microedition.Khronos.Opengles.IGL10 p0)
		{
			// p0 goes to Java as its object reference, unchanged.
			if (id_onDrawFrame_Ljavax_microedition_khronos_opengles_GL10_ == IntPtr.Zero)
				id_onDrawFrame_Ljavax_microedition_khronos_opengles_GL10_ = JNIEnv.GetMethodID (class_ref, "onDrawFrame", "(Ljavax/microedition/khronos/opengles/GL10;)V");
			try {
				// Virtual dispatch for the plain type. For a subclass, the nonvirtual call stops
				// an override that calls base from looping back into itself.
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod (Handle, id_onDrawFrame_Ljavax_microedition_khronos_opengles_GL10_, new JValue (p0));
				else
					JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "onDrawFrame", "(Ljavax/microedition/khronos/opengles/GL10;)V"), new JValue (p0));
			} finally {
			}
		}
		[Register ("onSurfaceChanged", "(Ljavax/microedition/khronos/opengles/GL10;II)V", "GetOnSurfaceChanged_Ljavax_microedition_khronos_opengles_GL10_IIHandler")]
		public virtual unsafe void OnSurfaceChanged (global::Javax.Microedition.Khronos.Opengles.IGL10 p0, int p1, int p2)
		{
			// The two ints are passed in order after the GL object, matching the II in the
			// signature.
			if (id_onSurfaceChanged_Ljavax_microedition_khronos_opengles_GL10_II == IntPtr.Zero)
				id_onSurfaceChanged_Ljavax_microedition_khronos_opengles_GL10_II = JNIEnv.GetMethodID (class_ref, "onSurfaceChanged", "(Ljavax/microedition/khronos/opengles/GL10;II)V");
			try {
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod (Handle, id_onSurfaceChanged_Ljavax_microedition_khronos_opengles_GL10_II, new JValue (p0), new JValue (p1), new JValue (p2));
				else
					JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "onSurfaceChanged", "(Ljavax/microedition/khronos/opengles/GL10;II)V"), new JValue (p0), new JValue (p1), new JValue (p2));
			} finally {
			}
		}
		[Register ("onSurfaceCreated", "(Ljavax/microedition/khronos/opengles/GL10;Ljavax/microedition/khronos/egl/EGLConfig;)V", "GetOnSurfaceCreated_Ljavax_microedition_khronos_opengles_GL10_Ljavax_microedition_khronos_egl_EGLConfig_Handler")]
		public virtual unsafe void OnSurfaceCreated (global::Javax.Microedition.Khronos.Opengles.IGL10 p0, global::Javax.Microedition.Khronos.Egl.EGLConfig p1)
		{
			// The GL object and the EGL config both go to Java as their object references.
			if (id_onSurfaceCreated_Ljavax_microedition_khronos_opengles_GL10_Ljavax_microedition_khronos_egl_EGLConfig_ == IntPtr.Zero)
				id_onSurfaceCreated_Ljavax_microedition_khronos_opengles_GL10_Ljavax_microedition_khronos_egl_EGLConfig_ = JNIEnv.GetMethodID (class_ref, "onSurfaceCreated", "(Ljavax/microedition/khronos/opengles/GL10;Ljavax/microedition/khronos/egl/EGLConfig;)V");
			try {
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod (Handle, id_onSurfaceCreated_Ljavax_microedition_khronos_opengles_GL10_Ljavax_microedition_khronos_egl_EGLConfig_, new JValue (p0), new JValue (p1));
				else
					JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "onSurfaceCreated", "(Ljavax/microedition/khronos/opengles/GL10;Ljavax/microedition/khronos/egl/EGLConfig;)V"), new JValue (p0), new JValue (p1));
			} finally {
			}
		}
		public virtual unsafe void OnProcessVideoFrame (global::Norlavia.IVideoFrame p0)
		{
			// p0 goes to Java as its object reference. The method ID uses the VideoFrame interface
			// signature.
			if (id_onProcessVideoFrame_Lcom_norlavia_sdk_interfaces_VideoFrame_ == IntPtr.Zero)
				id_onProcessVideoFrame_Lcom_norlavia_sdk_interfaces_VideoFrame_ = JNIEnv.GetMethodID (class_ref, "onProcessVideoFrame", "(Lcom/norlavia/sdk/interfaces/VideoFrame;)V");
			try {
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod (Handle, id_onProcessVideoFrame_Lcom_norlavia_sdk_interfaces_VideoFrame_, new JValue (p0));
				else
					JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "onProcessVideoFrame", "(Lcom/norlavia/sdk/interfaces/VideoFrame;)V"), new JValue (p0));
			} finally {
			}
		}
		[Register ("setVideoFittingMode", "(Lcom/norlavia/sdk/api/ui/VideoPanel$FittingMode;)V", "GetSetVideoFittingMode_Lcom_norlavia_sdk_api_ui_VideoPanel_FittingMode_Handler")]
		public virtual unsafe void SetVideoFittingMode (global::Norlavia.VideoPanel.FittingMode p0)
		{
			// The fitting mode goes to Java as the object reference of the enum constant it wraps.
			if (id_setVideoFittingMode_Lcom_norlavia_sdk_api_ui_VideoPanel_FittingMode_ == IntPtr.Zero)
				id_setVideoFittingMode_Lcom_norlavia_sdk_api_ui_VideoPanel_FittingMode_ = JNIEnv.GetMethodID (class_ref, "setVideoFittingMode", "(Lcom/norlavia/sdk/api/ui/VideoPanel$FittingMode;)V");
			try {
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod (Handle, id_setVideoFittingMode_Lcom_norlavia_sdk_api_ui_VideoPanel_FittingMode_, new JValue (p0));
				else
					JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setVideoFittingMode", "(Lcom/norlavia/sdk/api/ui/VideoPanel$FittingMode;)V"), new JValue (p0));
			} finally {
			}
		}
		[Register ("setVideoOrientationChangesAnimated", "(Z)V", "GetSetVideoOrientationChangesAnimated_ZHandler")]
		public virtual unsafe void SetVideoOrientationChangesAnimated (bool p0)
		{
			// The bool is passed as a jboolean, matching the Z in the signature.
			if (id_setVideoOrientationChangesAnimated_Z == IntPtr.Zero)
				id_setVideoOrientationChangesAnimated_Z = JNIEnv.GetMethodID (class_ref, "setVideoOrientationChangesAnimated", "(Z)V");
			try {
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod (Handle, id_setVideoOrientationChangesAnimated_Z, new JValue (p0));
				else
					JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setVideoOrientationChangesAnimated", "(Z)V"), new JValue (p0));
			} finally {
			}
		}
		[Register ("setVideoOrientationLocked", "(Z)V", "GetSetVideoOrientationLocked_ZHandler")]
		public virtual unsafe void SetVideoOrientationLocked (bool p0)
		{
			// Same as SetVideoOrientationChangesAnimated, but calls the locking setter.
			if (id_setVideoOrientationLocked_Z == IntPtr.Zero)
				id_setVideoOrientationLocked_Z = JNIEnv.GetMethodID (class_ref, "setVideoOrientationLocked", "(Z)V");
			try {
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod (Handle, id_setVideoOrientationLocked_Z, new JValue (p0));
				else
					JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setVideoOrientationLocked", "(Z)V"), new JValue (p0));
			} finally {
			}
		}
		[Register ("setVideoRenderStateChangeListener", "(Lcom/norlavia/sdk/api/ui/VideoPanel$VideoRenderStateChangeListener;)V", "GetSetVideoRenderStateChangeListener_Lcom_norlavia_sdk_api_ui_VideoPanel_VideoRenderStateChangeListener_Handler")]
		public virtual unsafe void SetVideoRenderStateChangeListener (global::Norlavia.VideoPanel.IVideoRenderStateChangeListener p0)
		{
			// The listener goes to Java as its object reference. The signature names the nested
			// listener interface of the Java panel.
			if (id_setVideoRenderStateChangeListener_Lcom_norlavia_sdk_api_ui_VideoPanel_VideoRenderStateChangeListener_ == IntPtr.Zero)
				id_setVideoRenderStateChangeListener_Lcom_norlavia_sdk_api_ui_VideoPanel_VideoRenderStateChangeListener_ = JNIEnv.GetMethodID (class_ref, "setVideoRenderStateChangeListener", "(Lcom/norlavia/sdk/api/ui/VideoPanel$VideoRenderStateChangeListener;)V");
			try {
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod (Handle, id_setVideoRenderStateChangeListener_Lcom_norlavia_sdk_api_ui_VideoPanel_VideoRenderStateChangeListener_, new JValue (p0));
				else
					JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setVideoRenderStateChangeListener", "(Lcom/norlavia/sdk/api/ui/VideoPanel$VideoRenderStateChangeListener;)V"), new JValue (p0));
			} finally {
			}
		}
		[Register ("takeScreenshot", "(Landroid/graphics/Bitmap$CompressFormat;ILcom/norlavia/sdk/api/ui/VideoPanel$ScreenshotTakeListener;)V", "GetTakeScreenshot_Landroid_graphics_Bitmap_CompressFormat_ILcom_norlavia_sdk_api_ui_VideoPanel_ScreenshotTakeListener_Handler")]
		public virtual unsafe void TakeScreenshot (global::Android.Graphics.Bitmap.CompressFormat p0, int p1, global::Norlavia.VideoPanel.IScreenshotTakeListener p2)
		{
			// Format, the int p1 and the listener are passed in signature order. The method
			// returns void, so any screenshot can only come back through p2.
			if (id_takeScreenshot_Landroid_graphics_Bitmap_CompressFormat_ILcom_norlavia_sdk_api_ui_VideoPanel_ScreenshotTakeListener_ == IntPtr.Zero)
				id_takeScreenshot_Landroid_graphics_Bitmap_CompressFormat_ILcom_norlavia_sdk_api_ui_VideoPanel_ScreenshotTakeListener_ = JNIEnv.GetMethodID (class_ref, "takeScreenshot", "(Landroid/graphics/Bitmap$CompressFormat;ILcom/norlavia/sdk/api/ui/VideoPanel$ScreenshotTakeListener;)V");
			try {
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod (Handle, id_takeScreenshot_Landroid_graphics_Bitmap_CompressFormat_ILcom_norlavia_sdk_api_ui_VideoPanel_ScreenshotTakeListener_, new JValue (p0), new JValue (p1), new JValue (p2));
				else
					JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "takeScreenshot", "(Landroid/graphics/Bitmap$CompressFormat;ILcom/norlavia/sdk/api/ui/VideoPanel$ScreenshotTakeListener;)V"), new JValue (p0), new JValue (p1), new JValue (p2));
			} finally {
			}
		}
		[Register ("takeScreenshot", "(Lcom/norlavia/sdk/api/ui/VideoPanel$ScreenshotTakeListener;)V", "GetTakeScreenshot_Lcom_norlavia_sdk_api_ui_VideoPanel_ScreenshotTakeListener_Handler")]
		public virtual unsafe void TakeScreenshot (global::Norlavia.VideoPanel.IScreenshotTakeListener p0)
		{
			// Keeps its own method ID, separate from the three-argument overload, because JNI
			// resolves each signature on its own. Only the listener is passed.
			if (id_takeScreenshot_Lcom_norlavia_sdk_api_ui_VideoPanel_ScreenshotTakeListener_ == IntPtr.Zero)
				id_takeScreenshot_Lcom_norlavia_sdk_api_ui_VideoPanel_ScreenshotTakeListener_ = JNIEnv.GetMethodID (class_ref, "takeScreenshot", "(Lcom/norlavia/sdk/api/ui/VideoPanel$ScreenshotTakeListener;)V");
			try {
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod (Handle, id_takeScreenshot_Lcom_norlavia_sdk_api_ui_VideoPanel_ScreenshotTakeListener_, new JValue (p0));
				else
					JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "takeScreenshot", "(Lcom/norlavia/sdk/api/ui/VideoPanel$ScreenshotTakeListener;)V"), new JValue (p0));
			} finally {
			}
		}
	}
}
