/*
 * Exposes a Java video-rendering view to .NET through JNI. The VideoPanel wrapper reads Java
 * methods such as isChanged and getNativeObj. Static n_ callbacks let Java reach the managed
 * renderer and setter methods, including any overrides. FittingMode wraps a Java enum whose
 * constants are read from static fields. Each listener interface has an Invoker, which wraps a
 * Java listener so managed code can call it, and an Implementor, which is a Java object backed by
 * managed delegates. The VideoRenderStart and VideoRenderStop events share one implementor,
 * reached through a weak reference and registered with SetVideoRenderStateChangeListener.
 */
#pragma warning disable 1591

using System;
using Android.Runtime;

namespace Norlavia {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.norlavia.sdk.api.ui']/class[@name='VideoPanel']"
	[global::Android.Runtime.Register ("com/norlavia/sdk/api/ui/VideoPanel", DoNotGenerateAcw=true)]
	public partial class VideoPanel : global::Android.Opengl.GLSurfaceView, global::Android.Opengl.GLSurfaceView.IRenderer, global::Norlavia.IVideoRender {
		/// <summary>
		/// Cache slot for the Java class reference. class_ref passes it by ref, so FindClass stores
		/// the lookup result here and later reads reuse it.
		/// </summary>
		internal static IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/norlavia/sdk/api/ui/VideoPanel", ref java_class_handle);
			}
		}

		/// <summary>
		/// Used together with ThresholdType by IsChanged and NativeObj to choose between virtual
		/// and nonvirtual Java calls.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (VideoPanel); }
		}

		/// <summary>
		/// Wraps an existing Java instance. transfer tells the wrapper whether it takes over the
		/// given JNI reference or leaves it with the caller.
		/// </summary>
		protected VideoPanel (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		static IntPtr id_ctor_Landroid_content_Context_Landroid_util_AttributeSet_;

		static IntPtr id_ctor_Landroid_content_Context_;

		/// <summary>
		/// Holds the delegate built by GetIsChangedHandler. The same object is handed out on every
		/// request and stays referenced for as long as Java may call it.
		/// </summary>
		static Delegate cb_isChanged;
#pragma warning disable 0169
		/// <summary>
		/// The Register attribute on the IsChanged getter names this method. The runtime calls it
		/// to get the native entry point Java uses when isChanged is invoked on an instance with a
		/// managed override.
		/// </summary>
		static Delegate GetIsChangedHandler ()
		{
			if (cb_isChanged == null)
				cb_isChanged = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_IsChanged);
			return cb_isChanged;
		}

		/// <summary>
		/// Java-to-managed entry point. It finds the managed peer for native__this with
		/// DoNotTransfer, because the reference belongs to the current JNI call. It then reads
		/// IsChanged, which runs a managed override if one exists.
		/// </summary>
		static bool n_IsChanged (IntPtr jnienv, IntPtr native__this)
		{
			global::Norlavia.VideoPanel __this = global::Java.Lang.Object.GetObject<global::Norlavia.VideoPanel> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.IsChanged;
		}
#pragma warning restore 0169

		/// <summary>
		/// Method ID for isChanged. It stays zero until the first getter call looks it up.
		/// </summary>
		static IntPtr id_isChanged;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.api.ui']/class[@name='VideoPanel']/method[@name='isChanged' and count(parameter)=0]"
		public virtual unsafe bool IsChanged {
			[Register ("isChanged", "()Z", "GetIsChangedHandler")]
			get {
				// "()Z" is the JNI signature for no parameters and a boolean result. The lookup
				// runs once, and later reads reuse the cached ID.
				if (id_isChanged == IntPtr.Zero)
					id_isChanged = JNIEnv.GetMethodID (class_ref, "isChanged", "()Z");
				try {

					// On an exact VideoPanel the call is virtual. On a managed subclass it becomes
					// a nonvirtual call to the Java implementation, so a subclass override that
					// calls base.IsChanged does not dispatch back into itself and recurse.
					if (GetType () == ThresholdType)
						return JNIEnv.CallBooleanMethod  (Handle, id_isChanged);
					else
						return JNIEnv.CallNonvirtualBooleanMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "isChanged", "()Z"));
				} finally {
				}
			}
		}

		/// <summary>
		/// Caches the delegate for getNativeObj, in the same way as cb_isChanged.
		/// </summary>
		static Delegate cb_getNativeObj;
#pragma warning disable 0169
		/// <summary>
		/// Named by the Register attribute on the NativeObj getter, so Java can call a managed
		/// override of getNativeObj.
		/// </summary>
		static Delegate GetGetNativeObjHandler ()
		{
			if (cb_getNativeObj == null)
				cb_getNativeObj = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, long>) n_GetNativeObj);
			return cb_getNativeObj;
		}

		/// <summary>
		/// Finds the managed peer without taking ownership of native__this, then returns its
		/// NativeObj value, running an override if there is one.
		/// </summary>
		static long n_GetNativeObj (IntPtr jnienv, IntPtr native__this)
		{
			global::Norlavia.VideoPanel __this = global::Java.Lang.Object.GetObject<global::Norlavia.VideoPanel> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.NativeObj;
		}
#pragma warning restore 0169

		static IntPtr id_getNativeObj;
		/// <summary>
		/// Reads Java's getNativeObj. The "()J" signature means a Java long, so the full 64-bit
		/// value reaches C#. Virtual and nonvirtual dispatch are chosen the same way as in
		/// IsChanged.
		/// </summary>
		protected virtual unsafe long NativeObj {
			[Register ("getNativeObj", "()J", "GetGetNativeObjHandler")]
			get {
				// Looks up the method ID on the first read only.
				if (id_getNativeObj == IntPtr.Zero)
					id_getNativeObj = JNIEnv.GetMethodID (class_ref, "getNativeObj", "()J");
				try {

					if (GetType () == ThresholdType)
						return JNIEnv.CallLongMethod  (Handle, id_getNativeObj);
					else
						return JNIEnv.CallNonvirtualLongMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getNativeObj", "()J"));
				} finally {
				}
			}
		}

		/// <summary>
		/// Caches the delegate that Java calls for onDrawFrame on a managed subclass.
		/// </summary>
		static Delegate cb_onDrawFrame_Ljavax_microedition_khronos_opengles_GL10_;
#pragma warning disable 0169
		/// <summary>
		/// Builds the onDrawFrame delegate once and returns the cached one afterwards.
		/// </summary>
		static Delegate GetOnDrawFrame_Ljavax_microedition_khronos_opengles_GL10_Handler ()
		{
			if (cb_onDrawFrame_Ljavax_microedition_khronos_opengles_GL10_ == null)
				cb_onDrawFrame_Ljavax_microedition_khronos_opengles_GL10_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_OnDrawFrame_Ljavax_microedition_khronos_opengles_GL10_);
			return cb_onDrawFrame_Ljavax_microedition_khronos_opengles_GL10_;
		}

		/// <summary>
		/// Turns the raw JNI handles into managed objects and forwards the call to OnDrawFrame on
		/// the peer.
		/// </summary>
		static void n_OnDrawFrame_Ljavax_microedition_khronos_opengles_GL10_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Norlavia.VideoPanel __this = global::Java.Lang.Object.GetObject<global::Norlavia.VideoPanel> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The GL10 argument is wrapped with DoNotTransfer, because the reference is owned by
			// the calling Java frame and must not be released by the wrapper.
			global::Javax.Microedition.Khronos.Opengles.IGL10 p0 = global::Java.Lang.Object.GetObject<global::Javax.Microedition.Khronos.Opengles.IGL10> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.OnDrawFrame (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached method ID for onDrawFrame. It stays zero until it is looked up.
		/// </summary>
		static IntPtr id_onDrawFrame_Ljavax_microedition_khronos_opengles_GL10_;

		static IntPtr id_onProcessVideoFrame_Lcom_norlavia_sdk_interfaces_VideoFrame_;

		/// <summary>
		/// Caches the delegate for onSurfaceChanged.
		/// </summary>
		static Delegate cb_onSurfaceChanged_Ljavax_microedition_khronos_opengles_GL10_II;
#pragma warning disable 0169
		static Delegate GetOnSurfaceChanged_Ljavax_microedition_khronos_opengles_GL10_IIHandler ()
		{
			if (cb_onSurfaceChanged_Ljavax_microedition_khronos_opengles_GL10_II == null)
				cb_onSurfaceChanged_Ljavax_microedition_khronos_opengles_GL10_II = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, int, int>) n_OnSurfaceChanged_Ljavax_microedition_khronos_opengles_GL10_II);
			return cb_onSurfaceChanged_Ljavax_microedition_khronos_opengles_GL10_II;
		}

		/// <summary>
		/// Wraps the GL10 handle. The two int arguments are primitives and pass through unchanged,
		/// then the call is forwarded to OnSurfaceChanged.
		/// </summary>
		static void n_OnSurfaceChanged_Ljavax_microedition_khronos_opengles_GL10_II (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, int p1, int p2)
		{
			global::Norlavia.VideoPanel __this = global::Java.Lang.Object.GetObject<global::Norlavia.VideoPanel> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Javax.Microedition.Khronos.Opengles.IGL10 p0 = global::Java.Lang.Object.GetObject<global::Javax.Microedition.Khronos.Opengles.IGL10> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.OnSurfaceChanged (p0, p1, p2);
		}
#pragma warning restore 0169

		static IntPtr id_onSurfaceChanged_Ljavax_microedition_khronos_opengles_GL10_II;

		/// <summary>
		/// Caches the delegate for onSurfaceCreated.
		/// </summary>
		static Delegate cb_onSurfaceCreated_Ljavax_microedition_khronos_opengles_GL10_Ljavax_microedition_khronos_egl_EGLConfig_;
#pragma warning disable 0169
		static Delegate GetOnSurfaceCreated_Ljavax_microedition_khronos_opengles_GL10_Ljavax_microedition_khronos_egl_EGLConfig_Handler ()
		{
			if (cb_onSurfaceCreated_Ljavax_microedition_khronos_opengles_GL10_Ljavax_microedition_khronos_egl_EGLConfig_ == null)
				cb_onSurfaceCreated_Ljavax_microedition_khronos_opengles_GL10_Ljavax_microedition_khronos_egl_EGLConfig_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_OnSurfaceCreated_Ljavax_microedition_khronos_opengles_GL10_Ljavax_microedition_khronos_egl_EGLConfig_);
			return cb_onSurfaceCreated_Ljavax_microedition_khronos_opengles_GL10_Ljavax_microedition_khronos_egl_EGLConfig_;
		}

		/// <summary>
		/// Wraps both the GL10 and EGLConfig handles without taking ownership, then calls
		/// OnSurfaceCreated on the managed peer.
		/// </summary>
		static void n_OnSurfaceCreated_Ljavax_microedition_khronos_opengles_GL10_Ljavax_microedition_khronos_egl_EGLConfig_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			global::Norlavia.VideoPanel __this = global::Java.Lang.Object.GetObject<global::Norlavia.VideoPanel> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Javax.Microedition.Khronos.Opengles.IGL10 p0 = global::Java.Lang.Object.GetObject<global::Javax.Microedition.Khronos.Opengles.IGL10> (native_p0, JniHandleOwnership.DoNotTransfer);
			global::Javax.Microedition.Khronos.Egl.EGLConfig p1 = global::Java.Lang.Object.GetObject<global::Javax.Microedition.Khronos.Egl.EGLConfig> (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.OnSurfaceCreated (p0, p1);
		}
#pragma warning restore 0169

		static IntPtr id_onSurfaceCreated_Ljavax_microedition_khronos_opengles_GL10_Ljavax_microedition_khronos_egl_EGLConfig_;

		/// <summary>
		/// Caches the delegate for setVideoFittingMode.
		/// </summary>
		static Delegate cb_setVideoFittingMode_Lcom_norlavia_sdk_api_ui_VideoPanel_FittingMode_;
#pragma warning disable 0169
		static Delegate GetSetVideoFittingMode_Lcom_norlavia_sdk_api_ui_VideoPanel_FittingMode_Handler ()
		{
			if (cb_setVideoFittingMode_Lcom_norlavia_sdk_api_ui_VideoPanel_FittingMode_ == null)
				cb_setVideoFittingMode_Lcom_norlavia_sdk_api_ui_VideoPanel_FittingMode_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetVideoFittingMode_Lcom_norlavia_sdk_api_ui_VideoPanel_FittingMode_);
			return cb_setVideoFittingMode_Lcom_norlavia_sdk_api_ui_VideoPanel_FittingMode_;
		}

		/// <summary>
		/// Converts the Java enum reference into the FittingMode wrapper before calling
		/// SetVideoFittingMode.
		/// </summary>
		static void n_SetVideoFittingMode_Lcom_norlavia_sdk_api_ui_VideoPanel_FittingMode_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Norlavia.VideoPanel __this = global::Java.Lang.Object.GetObject<global::Norlavia.VideoPanel> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Norlavia.VideoPanel.FittingMode p0 = global::Java.Lang.Object.GetObject<global::Norlavia.VideoPanel.FittingMode> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.SetVideoFittingMode (p0);
		}
#pragma warning restore 0169

		static IntPtr id_setVideoFittingMode_Lcom_norlavia_sdk_api_ui_VideoPanel_FittingMode_;

		/// <summary>
		/// Caches the delegate for setVideoOrientationChangesAnimated.
		/// </summary>
		static Delegate cb_setVideoOrientationChangesAnimated_Z;
#pragma warning disable 0169
		static Delegate GetSetVideoOrientationChangesAnimated_ZHandler ()
		{
			if (cb_setVideoOrientationChangesAnimated_Z == null)
				cb_setVideoOrientationChangesAnimated_Z = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, bool>) n_SetVideoOrientationChangesAnimated_Z);
			return cb_setVideoOrientationChangesAnimated_Z;
		}

		/// <summary>
		/// The boolean argument arrives as a primitive, so only the receiver needs resolving before
		/// SetVideoOrientationChangesAnimated runs.
		/// </summary>
		static void n_SetVideoOrientationChangesAnimated_Z (IntPtr jnienv, IntPtr native__this, bool p0)
		{
			global::Norlavia.VideoPanel __this = global::Java.Lang.Object.GetObject<global::Norlavia.VideoPanel> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.SetVideoOrientationChangesAnimated (p0);
		}
#pragma warning restore 0169

		static IntPtr id_setVideoOrientationChangesAnimated_Z;

		/// <summary>
		/// Caches the delegate for setVideoOrientationLocked.
		/// </summary>
		static Delegate cb_setVideoOrientationLocked_Z;
#pragma warning disable 0169
		static Delegate GetSetVideoOrientationLocked_ZHandler ()
		{
			if (cb_setVideoOrientationLocked_Z == null)
				cb_setVideoOrientationLocked_Z = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, bool>) n_SetVideoOrientationLocked_Z);
			return cb_setVideoOrientationLocked_Z;
		}

		/// <summary>
		/// Resolves the receiver and passes the boolean straight through to
		/// SetVideoOrientationLocked.
		/// </summary>
		static void n_SetVideoOrientationLocked_Z (IntPtr jnienv, IntPtr native__this, bool p0)
		{
			global::Norlavia.VideoPanel __this = global::Java.Lang.Object.GetObject<global::Norlavia.VideoPanel> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.SetVideoOrientationLocked (p0);
		}
#pragma warning restore 0169

		static IntPtr id_setVideoOrientationLocked_Z;

		/// <summary>
		/// Caches the delegate for setVideoRenderStateChangeListener.
		/// </summary>
		static Delegate cb_setVideoRenderStateChangeListener_Lcom_norlavia_sdk_api_ui_VideoPanel_VideoRenderStateChangeListener_;
#pragma warning disable 0169
		static Delegate GetSetVideoRenderStateChangeListener_Lcom_norlavia_sdk_api_ui_VideoPanel_VideoRenderStateChangeListener_Handler ()
		{
			if (cb_setVideoRenderStateChangeListener_Lcom_norlavia_sdk_api_ui_VideoPanel_VideoRenderStateChangeListener_ == null)
				cb_setVideoRenderStateChangeListener_Lcom_norlavia_sdk_api_ui_VideoPanel_VideoRenderStateChangeListener_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetVideoRenderStateChangeListener_Lcom_norlavia_sdk_api_ui_VideoPanel_VideoRenderStateChangeListener_);
			return cb_setVideoRenderStateChangeListener_Lcom_norlavia_sdk_api_ui_VideoPanel_VideoRenderStateChangeListener_;
		}

		/// <summary>
		/// Wraps the Java listener as IVideoRenderStateChangeListener. If it is not a managed
		/// implementor, the invoker named in the interface's Register attribute wraps it. The
		/// result is passed to SetVideoRenderStateChangeListener.
		/// </summary>
		static void n_SetVideoRenderStateChangeListener_Lcom_norlavia_sdk_api_ui_VideoPanel_VideoRenderStateChangeListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Norlavia.VideoPanel __this = global::Java.Lang.Object.GetObject<global::Norlavia.VideoPanel> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Norlavia.VideoPanel.IVideoRenderStateChangeListener p0 = global::Java.Lang.Object.GetObject<global::Norlavia.VideoPanel.IVideoRenderStateChangeListener> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.SetVideoRenderStateChangeListener (p0);
		}
#pragma warning restore 0169

		static IntPtr id_setVideoRenderStateChangeListener_Lcom_norlavia_sdk_api_ui_VideoPanel_VideoRenderStateChangeListener_;

		/// <summary>
		/// Caches the delegate for the three-argument takeScreenshot overload.
		/// </summary>
		static Delegate cb_takeScreenshot_Landroid_graphics_Bitmap_CompressFormat_ILcom_norlavia_sdk_api_ui_VideoPanel_ScreenshotTakeListener_;
#pragma warning disable 0169
		static Delegate GetTakeScreenshot_Landroid_graphics_Bitmap_CompressFormat_ILcom_norlavia_sdk_api_ui_VideoPanel_ScreenshotTakeListener_Handler ()
		{
			if (cb_takeScreenshot_Landroid_graphics_Bitmap_CompressFormat_ILcom_norlavia_sdk_api_ui_VideoPanel_ScreenshotTakeListener_ == null)
				cb_takeScreenshot_Landroid_graphics_Bitmap_CompressFormat_ILcom_norlavia_sdk_api_ui_VideoPanel_ScreenshotTakeListener_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, int, IntPtr>) n_TakeScreenshot_Landroid_graphics_Bitmap_CompressFormat_ILcom_norlavia_sdk_api_ui_VideoPanel_ScreenshotTakeListener_);
			return cb_takeScreenshot_Landroid_graphics_Bitmap_CompressFormat_ILcom_norlavia_sdk_api_ui_VideoPanel_ScreenshotTakeListener_;
		}

		/// <summary>
		/// Wraps the compress format and the listener. The int argument p1 passes through
		/// unchanged. All three reach TakeScreenshot.
		/// </summary>
		static void n_TakeScreenshot_Landroid_graphics_Bitmap_CompressFormat_ILcom_norlavia_sdk_api_ui_VideoPanel_ScreenshotTakeListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, int p1, IntPtr native_p2)
		{
			global::Norlavia.VideoPanel __this = global::Java.Lang.Object.GetObject<global::Norlavia.VideoPanel> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Graphics.Bitmap.CompressFormat p0 = global::Java.Lang.Object.GetObject<global::Android.Graphics.Bitmap.CompressFormat> (native_p0, JniHandleOwnership.DoNotTransfer);
			global::Norlavia.VideoPanel.IScreenshotTakeListener p2 = global::Java.Lang.Object.GetObject<global::Norlavia.VideoPanel.IScreenshotTakeListener> (native_p2, JniHandleOwnership.DoNotTransfer);
			__this.TakeScreenshot (p0, p1, p2);
		}
#pragma warning restore 0169

		static IntPtr id_takeScreenshot_Landroid_graphics_Bitmap_CompressFormat_ILcom_norlavia_sdk_api_ui_VideoPanel_ScreenshotTakeListener_;

		/// <summary>
		/// Caches the delegate for the one-argument takeScreenshot overload.
		/// </summary>
		static Delegate cb_takeScreenshot_Lcom_norlavia_sdk_api_ui_VideoPanel_ScreenshotTakeListener_;
#pragma warning disable 0169
		static Delegate GetTakeScreenshot_Lcom_norlavia_sdk_api_ui_VideoPanel_ScreenshotTakeListener_Handler ()
		{
			if (cb_takeScreenshot_Lcom_norlavia_sdk_api_ui_VideoPanel_ScreenshotTakeListener_ == null)
				cb_takeScreenshot_Lcom_norlavia_sdk_api_ui_VideoPanel_ScreenshotTakeListener_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_TakeScreenshot_Lcom_norlavia_sdk_api_ui_VideoPanel_ScreenshotTakeListener_);
			return cb_takeScreenshot_Lcom_norlavia_sdk_api_ui_VideoPanel_ScreenshotTakeListener_;
		}

		/// <summary>
		/// Wraps only the listener and calls the one-argument TakeScreenshot.
		/// </summary>
		static void n_TakeScreenshot_Lcom_norlavia_sdk_api_ui_VideoPanel_ScreenshotTakeListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Norlavia.VideoPanel __this = global::Java.Lang.Object.GetObject<global::Norlavia.VideoPanel> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Norlavia.VideoPanel.IScreenshotTakeListener p0 = global::Java.Lang.Object.GetObject<global::Norlavia.VideoPanel.IScreenshotTakeListener> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.TakeScreenshot (p0);
		}
#pragma warning restore 0169

		static IntPtr id_takeScreenshot_Lcom_norlavia_sdk_api_ui_VideoPanel_ScreenshotTakeListener_;
		/// <summary>
		/// Weak link to the single listener implementor shared by VideoRenderStart and
		/// VideoRenderStop. Both events add to and remove from this one object.
		/// </summary>
		WeakReference weak_implementor_SetVideoRenderStateChangeListener;

		// Metadata.xml XPath event reference: path="/api/package[@name='com.norlavia.sdk.api.ui']/class[@name='VideoPanel']/method[@name='setVideoRenderStateChangeListener' and count(parameter)=1 and parameter[1][@type='com.norlavia.sdk.api.ui.VideoPanel.VideoRenderStateChangeListener']]"
		public event EventHandler VideoRenderStart {
			// EventHelper creates the implementor through the factory and registers it with
			// SetVideoRenderStateChangeListener only when no live one is held. It then adds this
			// handler to the start delegate.
			add {
				Java.Interop.EventHelper.AddEventHandler<VideoPanel.IVideoRenderStateChangeListener, VideoPanel.IVideoRenderStateChangeListenerImplementor>(
						ref weak_implementor_SetVideoRenderStateChangeListener,
						__CreateIVideoRenderStateChangeListenerImplementor,
						SetVideoRenderStateChangeListener,
						__h => __h.OnVideoRenderStartHandler += value);
			}
			// Removes the handler from the start delegate. The Java listener is set to null only
			// when __IsEmpty reports that both start and stop handlers are gone. For example, with
			// one handler on each event, removing the start handler keeps the listener, and
			// removing the stop handler then clears it.
			remove {
				Java.Interop.EventHelper.RemoveEventHandler<VideoPanel.IVideoRenderStateChangeListener, VideoPanel.IVideoRenderStateChangeListenerImplementor>(
						ref weak_implementor_SetVideoRenderStateChangeListener,
						global::Norlavia.VideoPanel.IVideoRenderStateChangeListenerImplementor.__IsEmpty,
						__v => SetVideoRenderStateChangeListener (null),
						__h => __h.OnVideoRenderStartHandler -= value);
			}
		}

		// Metadata.xml XPath event reference: path="/api/package[@name='com.norlavia.sdk.api.ui']/class[@name='VideoPanel']/method[@name='setVideoRenderStateChangeListener' and count(parameter)=1 and parameter[1][@type='com.norlavia.sdk.api.ui.VideoPanel.VideoRenderStateChangeListener']]"
		public event EventHandler VideoRenderStop {
			// Shares the implementor with VideoRenderStart, so subscribing here after
			// VideoRenderStart reuses the already registered listener.
			add {
				Java.Interop.EventHelper.AddEventHandler<VideoPanel.IVideoRenderStateChangeListener, VideoPanel.IVideoRenderStateChangeListenerImplementor>(
						ref weak_implementor_SetVideoRenderStateChangeListener,
						__CreateIVideoRenderStateChangeListenerImplementor,
						SetVideoRenderStateChangeListener,
						__h => __h.OnVideoRenderStopHandler += value);
			}
			// Clears the Java listener only when neither event has any handler left.
			remove {
				Java.Interop.EventHelper.RemoveEventHandler<VideoPanel.IVideoRenderStateChangeListener, VideoPanel.IVideoRenderStateChangeListenerImplementor>(
						ref weak_implementor_SetVideoRenderStateChangeListener,
						global::Norlavia.VideoPanel.IVideoRenderStateChangeListenerImplementor.__IsEmpty,
						__v => SetVideoRenderStateChangeListener (null),
						__h => __h.OnVideoRenderStopHandler -= value);
			}
		}

		/// <summary>
		/// Passes this panel as the sender, so event handlers receive the VideoPanel as their
		/// sender argument.
		/// </summary>
		IVideoRenderStateChangeListenerImplementor __CreateIVideoRenderStateChangeListenerImplementor ()
		{
			return new IVideoRenderStateChangeListenerImplementor (this);
		}
		// Metadata.xml XPath class reference: path="/api/package[@name='com.norlavia.sdk.api.ui']/class[@name='VideoPanel.FittingMode']"
		[global::Android.Runtime.Register ("com/norlavia/sdk/api/ui/VideoPanel$FittingMode", DoNotGenerateAcw=true)]
		public sealed class FittingMode : global::Java.Lang.Enum {
			/// <summary>
			/// Class reference cache for the enum, filled on first use through class_ref.
			/// </summary>
			internal static IntPtr java_class_handle;
			internal static IntPtr class_ref {
				get {
					return JNIEnv.FindClass ("com/norlavia/sdk/api/ui/VideoPanel$FittingMode", ref java_class_handle);
				}
			}

			/// <summary>
			/// ThresholdClass and ThresholdType identify this wrapper's Java class and managed type
			/// to the runtime.
			/// </summary>
			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			protected override global::System.Type ThresholdType {
				get { return typeof (FittingMode); }
			}

			/// <summary>
			/// Internal, so code outside this assembly gets values only through AutoBoxing, FillUp
			/// or Values.
			/// </summary>
			internal FittingMode (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
			{
			}

			/// <summary>
			/// Field ID for AutoBoxing, looked up on the first read.
			/// </summary>
			static IntPtr AutoBoxing_jfieldId;

			// Metadata.xml XPath field reference: path="/api/package[@name='com.norlavia.sdk.api.ui']/class[@name='VideoPanel.FittingMode']/field[@name='AutoBoxing']"
			[Register ("AutoBoxing")]
			public static global::Norlavia.VideoPanel.FittingMode AutoBoxing {
				get {
					// The signature names the enum type itself, because the static field holds one
					// of its constants.
					if (AutoBoxing_jfieldId == IntPtr.Zero)
						AutoBoxing_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "AutoBoxing", "Lcom/norlavia/sdk/api/ui/VideoPanel$FittingMode;");
					IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, AutoBoxing_jfieldId);
					// TransferLocalRef lets the wrapper take over the local reference that
					// GetStaticObjectField returned, so it is released through the wrapper.
					return global::Java.Lang.Object.GetObject<global::Norlavia.VideoPanel.FittingMode> (__ret, JniHandleOwnership.TransferLocalRef);
				}
			}

			/// <summary>
			/// Field ID for FillUp, looked up on the first read.
			/// </summary>
			static IntPtr FillUp_jfieldId;

			// Metadata.xml XPath field reference: path="/api/package[@name='com.norlavia.sdk.api.ui']/class[@name='VideoPanel.FittingMode']/field[@name='FillUp']"
			[Register ("FillUp")]
			public static global::Norlavia.VideoPanel.FittingMode FillUp {
				get {
					// Looked up with the same type signature as AutoBoxing.
					if (FillUp_jfieldId == IntPtr.Zero)
						FillUp_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "FillUp", "Lcom/norlavia/sdk/api/ui/VideoPanel$FittingMode;");
					IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, FillUp_jfieldId);
					// Takes ownership of the local reference, in the same way as AutoBoxing.
					return global::Java.Lang.Object.GetObject<global::Norlavia.VideoPanel.FittingMode> (__ret, JniHandleOwnership.TransferLocalRef);
				}
			}

			static IntPtr id_fromString_Ljava_lang_String_;
			static IntPtr id_valueOf_Ljava_lang_String_;
			/// <summary>
			/// Method ID for the static values method used by Values.
			/// </summary>
			static IntPtr id_values;
			// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.api.ui']/class[@name='VideoPanel.FittingMode']/method[@name='values' and count(parameter)=0]"
			[Register ("values", "()[Lcom/norlavia/sdk/api/ui/VideoPanel$FittingMode;", "")]
			public static unsafe global::Norlavia.VideoPanel.FittingMode[] Values ()
			{
				// "()[L...;" is the JNI signature for a method with no parameters that returns an
				// array of this enum.
				if (id_values == IntPtr.Zero)
					id_values = JNIEnv.GetStaticMethodID (class_ref, "values", "()[Lcom/norlavia/sdk/api/ui/VideoPanel$FittingMode;");
				try {
					// The Java call returns a local reference to the array. GetArray takes it over
					// and builds a managed array with one FittingMode wrapper per element.
					return (VideoPanel.FittingMode[]) JNIEnv.GetArray (JNIEnv.CallStaticObjectMethod  (class_ref, id_values), JniHandleOwnership.TransferLocalRef, typeof (VideoPanel.FittingMode));
				} finally {
				}
			}
		}

		// Metadata.xml XPath interface reference: path="/api/package[@name='com.norlavia.sdk.api.ui']/interface[@name='VideoPanel.ScreenshotTakeListener']"
		[Register ("com/norlavia/sdk/api/ui/VideoPanel$ScreenshotTakeListener", "", "Norlavia.VideoPanel/IScreenshotTakeListenerInvoker")]
		public interface IScreenshotTakeListener : IJavaObject, IDisposable {

			// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.api.ui']/interface[@name='VideoPanel.ScreenshotTakeListener']/method[@name='onScreenshotReady' and count(parameter)=1 and parameter[1][@type='android.graphics.Bitmap']]"
			[Register ("onScreenshotReady", "(Landroid/graphics/Bitmap;)V", "GetOnScreenshotReady_Landroid_graphics_Bitmap_Handler:Norlavia.VideoPanel/IScreenshotTakeListenerInvoker, Norlavia.Android")]
			void OnScreenshotReady (global::Android.Graphics.Bitmap p0);
		}

		[global::Android.Runtime.Register ("com/norlavia/sdk/api/ui/VideoPanel$ScreenshotTakeListener", DoNotGenerateAcw=true)]
		internal partial class IScreenshotTakeListenerInvoker : global::Java.Lang.Object, IScreenshotTakeListener {

			/// <summary>
			/// Resolved once, when the type is initialised, and used by Validate to check each
			/// incoming handle.
			/// </summary>
			static IntPtr java_class_ref = JNIEnv.FindClass ("com/norlavia/sdk/api/ui/VideoPanel$ScreenshotTakeListener");

			/// <summary>
			/// Global reference to the wrapped object's own Java class. ThresholdClass returns it,
			/// and Dispose releases it.
			/// </summary>
			IntPtr class_ref;

			/// <summary>
			/// Returns the managed peer for a Java listener handle, creating an invoker when none
			/// exists.
			/// </summary>
			public static IScreenshotTakeListener GetObject (IntPtr handle, JniHandleOwnership transfer)
			{
				return global::Java.Lang.Object.GetObject<IScreenshotTakeListener> (handle, transfer);
			}

			/// <summary>
			/// Runs before the base constructor takes the handle, so an object that does not
			/// implement the Java interface is rejected with an InvalidCastException naming both
			/// types.
			/// </summary>
			static IntPtr Validate (IntPtr handle)
			{
				if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
					throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
								JNIEnv.GetClassNameFromInstance (handle), "com.norlavia.sdk.api.ui.VideoPanel.ScreenshotTakeListener"));
				return handle;
			}

			/// <summary>
			/// Deletes the global class reference and zeroes it, so a second Dispose does not
			/// delete it again.
			/// </summary>
			protected override void Dispose (bool disposing)
			{
				if (this.class_ref != IntPtr.Zero)
					JNIEnv.DeleteGlobalRef (this.class_ref);
				this.class_ref = IntPtr.Zero;
				base.Dispose (disposing);
			}

			/// <summary>
			/// GetObjectClass returns a local reference, which is valid only during the current JNI
			/// frame. It is promoted to a global reference and the local one is freed.
			/// </summary>
			public IScreenshotTakeListenerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
			{
				IntPtr local_ref = JNIEnv.GetObjectClass (((global::Java.Lang.Object) this).Handle);
				this.class_ref = JNIEnv.NewGlobalRef (local_ref);
				JNIEnv.DeleteLocalRef (local_ref);
			}

			/// <summary>
			/// Returns the object's actual class rather than the interface class.
			/// </summary>
			protected override IntPtr ThresholdClass {
				get { return this.class_ref; }
			}

			protected override global::System.Type ThresholdType {
				get { return typeof (IScreenshotTakeListenerInvoker); }
			}

			/// <summary>
			/// Caches the delegate Java calls for onScreenshotReady on a managed listener.
			/// </summary>
			static Delegate cb_onScreenshotReady_Landroid_graphics_Bitmap_;
#pragma warning disable 0169
			/// <summary>
			/// Builds the onScreenshotReady delegate once and returns the cached one afterwards.
			/// </summary>
			static Delegate GetOnScreenshotReady_Landroid_graphics_Bitmap_Handler ()
			{
				if (cb_onScreenshotReady_Landroid_graphics_Bitmap_ == null)
					cb_onScreenshotReady_Landroid_graphics_Bitmap_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_OnScreenshotReady_Landroid_graphics_Bitmap_);
				return cb_onScreenshotReady_Landroid_graphics_Bitmap_;
			}

			/// <summary>
			/// Resolves the listener peer and the Bitmap without taking ownership, then delivers
			/// the bitmap to OnScreenshotReady.
			/// </summary>
			static void n_OnScreenshotReady_Landroid_graphics_Bitmap_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
			{
				global::Norlavia.VideoPanel.IScreenshotTakeListener __this = global::Java.Lang.Object.GetObject<global::Norlavia.VideoPanel.IScreenshotTakeListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				global::Android.Graphics.Bitmap p0 = global::Java.Lang.Object.GetObject<global::Android.Graphics.Bitmap> (native_p0, JniHandleOwnership.DoNotTransfer);
				__this.OnScreenshotReady (p0);
			}
#pragma warning restore 0169

			IntPtr id_onScreenshotReady_Landroid_graphics_Bitmap_;
		}

		/// <summary>
		/// Event data that carries the Bitmap received by OnScreenshotReady.
		/// </summary>
		public class ScreenshotTakeEventArgs : global::System.EventArgs {

			public ScreenshotTakeEventArgs (global::Android.Graphics.Bitmap p0)
			{
				this.p0 = p0;
			}

			/// <summary>
			/// Stores the Bitmap passed to the constructor, unchanged.
			/// </summary>
			global::Android.Graphics.Bitmap p0;
			public global::Android.Graphics.Bitmap P0 {
				get { return p0; }
			}
		}

		/// <summary>
		/// The Register name gives this managed class a Java peer class, so it can be handed to
		/// Java as a ScreenshotTakeListener.
		/// </summary>
		[global::Android.Runtime.Register ("mono/com/norlavia/sdk/api/ui/VideoPanel_ScreenshotTakeListenerImplementor")]
		internal sealed class IScreenshotTakeListenerImplementor : global::Java.Lang.Object, global::Norlavia.VideoPanel.IScreenshotTakeListener, global::Android.Runtime.IJavaObject {

			object sender;

			/// <summary>
			/// StartCreateInstance allocates the Java peer for the no-argument "()V" constructor.
			/// FinishCreateInstance then runs that constructor on the handle, which is already tied
			/// to this managed object.
			/// </summary>
			public IScreenshotTakeListenerImplementor (object sender)
				: base (
					global::Android.Runtime.JNIEnv.StartCreateInstance ("mono/com/norlavia/sdk/api/ui/VideoPanel_ScreenshotTakeListenerImplementor", "()V"),
					JniHandleOwnership.TransferLocalRef)
			{
				global::Android.Runtime.JNIEnv.FinishCreateInstance (Handle, "()V");
				// Stored so that Handler receives it as the sender.
				this.sender = sender;
			}

			/// <summary>
			/// Public multicast delegate field, so several subscribers can be combined on it.
			/// </summary>
			public EventHandler<global::Norlavia.VideoPanel.ScreenshotTakeEventArgs> Handler;

			public void OnScreenshotReady (global::Android.Graphics.Bitmap p0)
			{
				// Copies the delegate to a local first, so a removal between the null check and
				// the call cannot cause a null invocation.
				var __h = Handler;
				if (__h != null)
					__h (sender, new global::Norlavia.VideoPanel.ScreenshotTakeEventArgs (p0));
			}

			/// <summary>
			/// Returns true once no handler remains, which marks the implementor as no longer
			/// needed.
			/// </summary>
			internal static bool __IsEmpty (IScreenshotTakeListenerImplementor value)
			{
				return value.Handler == null;
			}
		}

		// Metadata.xml XPath interface reference: path="/api/package[@name='com.norlavia.sdk.api.ui']/interface[@name='VideoPanel.VideoRenderStateChangeListener']"
		[Register ("com/norlavia/sdk/api/ui/VideoPanel$VideoRenderStateChangeListener", "", "Norlavia.VideoPanel/IVideoRenderStateChangeListenerInvoker")]
		public interface IVideoRenderStateChangeListener : IJavaObject, IDisposable {

			// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.api.ui']/interface[@name='VideoPanel.VideoRenderStateChangeListener']/method[@name='onVideoRenderStart' and count(parameter)=0]"
			[Register ("onVideoRenderStart", "()V", "GetOnVideoRenderStartHandler:Norlavia.VideoPanel/IVideoRenderStateChangeListenerInvoker, Norlavia.Android")]
			void OnVideoRenderStart ();

			// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.api.ui']/interface[@name='VideoPanel.VideoRenderStateChangeListener']/method[@name='onVideoRenderStop' and count(parameter)=0]"
			[Register ("onVideoRenderStop", "()V", "GetOnVideoRenderStopHandler:Norlavia.VideoPanel/IVideoRenderStateChangeListenerInvoker, Norlavia.Android")]
			void OnVideoRenderStop ();
		}

		/// <summary>
		/// Wraps a Java VideoRenderStateChangeListener so managed code can call its two methods
		/// through JNI.
		/// </summary>
		[global::Android.Runtime.Register ("com/norlavia/sdk/api/ui/VideoPanel$VideoRenderStateChangeListener", DoNotGenerateAcw=true)]
		internal class IVideoRenderStateChangeListenerInvoker : global::Java.Lang.Object, IVideoRenderStateChangeListener {

			/// <summary>
			/// Resolved once, when the type is initialised, and used by Validate to check each
			/// incoming handle.
			/// </summary>
			static IntPtr java_class_ref = JNIEnv.FindClass ("com/norlavia/sdk/api/ui/VideoPanel$VideoRenderStateChangeListener");

			/// <summary>
			/// Global reference to the wrapped object's class, against which this instance's method
			/// IDs are resolved.
			/// </summary>
			IntPtr class_ref;

			/// <summary>
			/// Returns the managed peer for a Java listener handle.
			/// </summary>
			public static IVideoRenderStateChangeListener GetObject (IntPtr handle, JniHandleOwnership transfer)
			{
				return global::Java.Lang.Object.GetObject<IVideoRenderStateChangeListener> (handle, transfer);
			}

			/// <summary>
			/// Rejects handles that do not implement the Java interface before the base constructor
			/// stores them.
			/// </summary>
			static IntPtr Validate (IntPtr handle)
			{
				if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
					throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
								JNIEnv.GetClassNameFromInstance (handle), "com.norlavia.sdk.api.ui.VideoPanel.VideoRenderStateChangeListener"));
				return handle;
			}

			/// <summary>
			/// Releases the global class reference once and zeroes it before the base class
			/// disposes.
			/// </summary>
			protected override void Dispose (bool disposing)
			{
				if (this.class_ref != IntPtr.Zero)
					JNIEnv.DeleteGlobalRef (this.class_ref);
				this.class_ref = IntPtr.Zero;
				base.Dispose (disposing);
			}

			/// <summary>
			/// Promotes the class's local reference to a global one, then frees the local
			/// reference.
			/// </summary>
			public IVideoRenderStateChangeListenerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
			{
				IntPtr local_ref = JNIEnv.GetObjectClass (((global::Java.Lang.Object) this).Handle);
				this.class_ref = JNIEnv.NewGlobalRef (local_ref);
				JNIEnv.DeleteLocalRef (local_ref);
			}

			/// <summary>
			/// Returns the object's actual class rather than the interface class.
			/// </summary>
			protected override IntPtr ThresholdClass {
				get { return this.class_ref; }
			}

			protected override global::System.Type ThresholdType {
				get { return typeof (IVideoRenderStateChangeListenerInvoker); }
			}

			/// <summary>
			/// Caches the delegate Java calls for onVideoRenderStart on a managed listener.
			/// </summary>
			static Delegate cb_onVideoRenderStart;
#pragma warning disable 0169
			/// <summary>
			/// Builds the start delegate once and returns the cached one afterwards.
			/// </summary>
			static Delegate GetOnVideoRenderStartHandler ()
			{
				if (cb_onVideoRenderStart == null)
					cb_onVideoRenderStart = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_OnVideoRenderStart);
				return cb_onVideoRenderStart;
			}

			/// <summary>
			/// Resolves the listener peer and calls its OnVideoRenderStart.
			/// </summary>
			static void n_OnVideoRenderStart (IntPtr jnienv, IntPtr native__this)
			{
				global::Norlavia.VideoPanel.IVideoRenderStateChangeListener __this = global::Java.Lang.Object.GetObject<global::Norlavia.VideoPanel.IVideoRenderStateChangeListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				__this.OnVideoRenderStart ();
			}
#pragma warning restore 0169

			/// <summary>
			/// Kept per instance, because the ID is looked up on this object's own class_ref rather
			/// than on a shared class.
			/// </summary>
			IntPtr id_onVideoRenderStart;
			/// <summary>
			/// Makes a virtual call to the Java object's onVideoRenderStart, looking up the method
			/// ID on the first call.
			/// </summary>
			public unsafe void OnVideoRenderStart ()
			{
				if (id_onVideoRenderStart == IntPtr.Zero)
					id_onVideoRenderStart = JNIEnv.GetMethodID (class_ref, "onVideoRenderStart", "()V");
				JNIEnv.CallVoidMethod  (((global::Java.Lang.Object) this).Handle, id_onVideoRenderStart);
			}

			/// <summary>
			/// Caches the delegate Java calls for onVideoRenderStop.
			/// </summary>
			static Delegate cb_onVideoRenderStop;
#pragma warning disable 0169
			/// <summary>
			/// Builds the stop delegate once and returns the cached one afterwards.
			/// </summary>
			static Delegate GetOnVideoRenderStopHandler ()
			{
				if (cb_onVideoRenderStop == null)
					cb_onVideoRenderStop = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_OnVideoRenderStop);
				return cb_onVideoRenderStop;
			}

			/// <summary>
			/// Resolves the listener peer and calls its OnVideoRenderStop.
			/// </summary>
			static void n_OnVideoRenderStop (IntPtr jnienv, IntPtr native__this)
			{
				global::Norlavia.VideoPanel.IVideoRenderStateChangeListener __this = global::Java.Lang.Object.GetObject<global::Norlavia.VideoPanel.IVideoRenderStateChangeListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				__this.OnVideoRenderStop ();
			}
#pragma warning restore 0169

			/// <summary>
			/// Per-instance method ID for onVideoRenderStop, resolved against class_ref.
			/// </summary>
			IntPtr id_onVideoRenderStop;
			/// <summary>
			/// Makes a virtual call to the Java object's onVideoRenderStop, caching the method ID
			/// on the first call.
			/// </summary>
			public unsafe void OnVideoRenderStop ()
			{
				if (id_onVideoRenderStop == IntPtr.Zero)
					id_onVideoRenderStop = JNIEnv.GetMethodID (class_ref, "onVideoRenderStop", "()V");
				JNIEnv.CallVoidMethod  (((global::Java.Lang.Object) this).Handle, id_onVideoRenderStop);
			}

		}

		/// <summary>
		/// Java-visible listener whose two callbacks raise the VideoRenderStart and VideoRenderStop
		/// handlers.
		/// </summary>
		[global::Android.Runtime.Register ("mono/com/norlavia/sdk/api/ui/VideoPanel_VideoRenderStateChangeListenerImplementor")]
		internal sealed class IVideoRenderStateChangeListenerImplementor : global::Java.Lang.Object, global::Norlavia.VideoPanel.IVideoRenderStateChangeListener {

			object sender;

			/// <summary>
			/// Creates the Java peer with its no-argument constructor, then records the sender,
			/// which is the VideoPanel passed by the factory.
			/// </summary>
			public IVideoRenderStateChangeListenerImplementor (object sender)
				: base (
					global::Android.Runtime.JNIEnv.StartCreateInstance ("mono/com/norlavia/sdk/api/ui/VideoPanel_VideoRenderStateChangeListenerImplementor", "()V"),
					JniHandleOwnership.TransferLocalRef)
			{
				global::Android.Runtime.JNIEnv.FinishCreateInstance (Handle, "()V");
				this.sender = sender;
			}

			/// <summary>
			/// Receives the handlers added and removed through the VideoRenderStart event.
			/// </summary>
			public EventHandler OnVideoRenderStartHandler;

			/// <summary>
			/// Raises the start handlers with the stored sender and a new EventArgs, and does
			/// nothing when none are attached.
			/// </summary>
			public void OnVideoRenderStart ()
			{
				var __h = OnVideoRenderStartHandler;
				if (__h != null)
					__h (sender, new EventArgs ());
			}

			/// <summary>
			/// Receives the handlers added and removed through the VideoRenderStop event.
			/// </summary>
			public EventHandler OnVideoRenderStopHandler;

			/// <summary>
			/// Reads the delegate into a local before the check, in the same way as the start
			/// callback.
			/// </summary>
			public void OnVideoRenderStop ()
			{
				var __h = OnVideoRenderStopHandler;
				if (__h != null)
					__h (sender, new EventArgs ());
			}

			/// <summary>
			/// Returns true only when both delegates are null. While either event still has a
			/// handler, the Java listener stays registered.
			/// </summary>
			internal static bool __IsEmpty (IVideoRenderStateChangeListenerImplementor value)
			{
				return value.OnVideoRenderStartHandler == null && value.OnVideoRenderStopHandler == null;
			}
		}
	}
}
