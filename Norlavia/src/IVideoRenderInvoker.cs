/*
 * Wraps a Java object that implements com/norlavia/sdk/interfaces/VideoRender as IVideoRender. The
 * constructor checks the handle against the interface class and keeps a global reference to the
 * object's runtime class, which Dispose releases. Its one callback lets Java deliver a frame: the
 * n_ method resolves the managed renderer and wraps the incoming VideoFrame handle before calling
 * OnProcessVideoFrame.
 */
using System;
using Java.Nio;
using Android.Runtime;
using System.Runtime.CompilerServices;

namespace Norlavia
{
	[global::Android.Runtime.RegisterAttribute("com/norlavia/sdk/interfaces/VideoRender", DoNotGenerateAcw=true)]
	internal partial class IVideoRenderInvoker : global::Java.Lang.Object, IVideoRender {
		IntPtr class_ref;

		static Delegate cb_onProcessVideoFrame_Lcom_norlavia_sdk_interfaces_VideoFrame_;
		IntPtr id_onProcessVideoFrame_Lcom_norlavia_sdk_interfaces_VideoFrame_;

		/// <summary>
		/// Validate runs before the base constructor, so a non-VideoRender handle throws
		/// InvalidCastException; the class reference is promoted from local to global so it
		/// outlives the current JNI call.
		/// </summary>
		public IVideoRenderInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
			class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}
		protected override global::System.Type ThresholdType {
			get { return typeof (IVideoRenderInvoker); }
		}

		public static global::Norlavia.IVideoRender GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<global::Norlavia.IVideoRender> (handle, transfer);
		}

		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.", JNIEnv.GetClassNameFromInstance (handle), "com.norlavia.sdk.interfaces.VideoRender"));
			return handle;
		}

		/// <summary>
		/// Deleting and then zeroing class_ref keeps repeated Dispose calls from freeing it twice.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if (class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (class_ref);
			class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		static Delegate GetOnProcessVideoFrame_Lcom_norlavia_sdk_interfaces_VideoFrame_Handler ()
		{
			if (cb_onProcessVideoFrame_Lcom_norlavia_sdk_interfaces_VideoFrame_ == null)
				cb_onProcessVideoFrame_Lcom_norlavia_sdk_interfaces_VideoFrame_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_OnProcessVideoFrame_Lcom_norlavia_sdk_interfaces_VideoFrame_);
			return cb_onProcessVideoFrame_Lcom_norlavia_sdk_interfaces_VideoFrame_;
		}

		/// <summary>
		/// The frame handle is borrowed (DoNotTransfer), so the wrapper does not take ownership of
		/// the Java caller's reference.
		/// </summary>
		static void n_OnProcessVideoFrame_Lcom_norlavia_sdk_interfaces_VideoFrame_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			IVideoRender __this = global::Java.Lang.Object.GetObject<Norlavia.IVideoRender> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			Norlavia.IVideoFrame p0 = global::Java.Lang.Object.GetObject<Norlavia.IVideoFrame> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.OnProcessVideoFrame (p0);
		}
		private static IntPtr java_class_ref = JNIEnv.FindClass ("com/norlavia/sdk/interfaces/VideoRender");
	}
}
