/*
 * Wraps a Java object that implements com/norlavia/sdk/interfaces/VideoFrame so managed code can
 * read it through IVideoFrame. Construction first checks the handle against the interface class,
 * then keeps a global reference to the object's own runtime class. Each property getter lazily
 * resolves its method ID on that class, caches it in a per-instance field, and calls the Java
 * getter, wrapping object results and returning primitives directly. The static n_ callbacks work
 * in the other direction: Java calls into them, and they find the managed IVideoFrame for the this
 * handle and return the matching property, with object values converted to new local references.
 */
using System;
using Java.Nio;
using Android.Runtime;
using System.Runtime.CompilerServices;

namespace Norlavia
{
	/// <summary>
	/// DoNotGenerateAcw means no Java callable wrapper is generated, because the Java type already
	/// exists.
	/// </summary>
	[global::Android.Runtime.RegisterAttribute("com/norlavia/sdk/interfaces/VideoFrame", DoNotGenerateAcw=true)]
	internal class IVideoFrameInvoker : global::Java.Lang.Object, IVideoFrame {
		/// <summary>
		/// Global reference to the wrapped object's concrete class, created in the constructor and
		/// released in Dispose. Every id_ lookup below uses it, which is why the method IDs are
		/// instance fields rather than static ones.
		/// </summary>
		IntPtr class_ref;

		/// <summary>
		/// Callback delegates are static and shared by all instances, built on first request by
		/// their Get...Handler methods; each paired id_ field holds a method ID for this instance's
		/// class_ref.
		/// </summary>
		static Delegate cb_getColorFormat;
		IntPtr id_getColorFormat;
		static Delegate cb_getData;
		IntPtr id_getData;
		static Delegate cb_getDeviceRotationAngle;
		IntPtr id_getDeviceRotationAngle;
		static Delegate cb_getFrameNumber;
		IntPtr id_getFrameNumber;
		static Delegate cb_getHeight;
		IntPtr id_getHeight;
		static Delegate cb_isKeyFrame;
		IntPtr id_isKeyFrame;
		static Delegate cb_isMirror;
		IntPtr id_isMirror;
		static Delegate cb_getRotationAngle;
		IntPtr id_getRotationAngle;
		static Delegate cb_getTime;
		IntPtr id_getTime;
		static Delegate cb_getWidth;
		IntPtr id_getWidth;

		/// <summary>
		/// Validate runs before the base constructor takes the handle, so a non-VideoFrame object
		/// fails with InvalidCastException before any wrapper exists. The class lookup returns a
		/// local reference, which is promoted to a global one and then freed, so class_ref stays
		/// valid beyond the current JNI frame.
		/// </summary>
		public IVideoFrameInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
			class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}
		protected override global::System.Type ThresholdType {
			get { return typeof (IVideoFrameInvoker); }
		}

		/// <summary>
		/// Returns the managed wrapper for the handle; transfer decides whether that wrapper takes
		/// ownership.
		/// </summary>
		public static global::Norlavia.IVideoFrame GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<global::Norlavia.IVideoFrame> (handle, transfer);
		}

		static IntPtr Validate (IntPtr handle)
		{
			// java_class_ref is the interface class, not the concrete one, so any implementing
			// class passes; the message names the actual Java class of the rejected object.
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.", JNIEnv.GetClassNameFromInstance (handle), "com.norlavia.sdk.interfaces.VideoFrame"));
			return handle;
		}

		/// <summary>
		/// Zeroing class_ref after deletion means a second Dispose skips DeleteGlobalRef; disposal
		/// then continues in the base class.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if (class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (class_ref);
			class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		static Delegate GetGetColorFormatHandler ()
		{
			if (cb_getColorFormat == null)
				cb_getColorFormat = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetColorFormat);
			return cb_getColorFormat;
		}

		/// <summary>
		/// Called from Java with a borrowed this handle; ToLocalJniHandle turns the managed
		/// ColorFormat into a fresh local reference for Java to receive.
		/// </summary>
		static IntPtr n_GetColorFormat (IntPtr jnienv, IntPtr native__this)
		{
			IVideoFrame __this = global::Java.Lang.Object.GetObject<Norlavia.IVideoFrame> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.ColorFormat);
		}
		
		public Norlavia.ColorFormat ColorFormat {
			get {
				if (id_getColorFormat == IntPtr.Zero)
					id_getColorFormat = JNIEnv.GetMethodID (class_ref, "getColorFormat", "()Lcom/norlavia/sdk/interfaces/ColorFormat;");
				// The returned local reference is given to the wrapper through TransferLocalRef,
				// so the wrapper owns and releases it.
				return global::Java.Lang.Object.GetObject<Norlavia.ColorFormat> (JNIEnv.CallObjectMethod  (Handle, id_getColorFormat), JniHandleOwnership.TransferLocalRef);
			}
		}

		static Delegate GetGetDataHandler ()
		{
			if (cb_getData == null)
				cb_getData = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetData);
			return cb_getData;
		}

		static IntPtr n_GetData (IntPtr jnienv, IntPtr native__this)
		{
			IVideoFrame __this = global::Java.Lang.Object.GetObject<Norlavia.IVideoFrame> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.Data);
		}
		
		public Norlavia.IVideoData Data {
			get {
				if (id_getData == IntPtr.Zero)
					id_getData = JNIEnv.GetMethodID (class_ref, "getData", "()Lcom/norlavia/sdk/interfaces/VideoData;");
				// Same ownership hand-off as in ColorFormat; the result is wrapped as IVideoData.
				return global::Java.Lang.Object.GetObject<Norlavia.IVideoData> (JNIEnv.CallObjectMethod  (Handle, id_getData), JniHandleOwnership.TransferLocalRef);
			}
		}

		static Delegate GetGetDeviceRotationAngleHandler ()
		{
			if (cb_getDeviceRotationAngle == null)
				cb_getDeviceRotationAngle = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetDeviceRotationAngle);
			return cb_getDeviceRotationAngle;
		}

		static int n_GetDeviceRotationAngle (IntPtr jnienv, IntPtr native__this)
		{
			IVideoFrame __this = global::Java.Lang.Object.GetObject<Norlavia.IVideoFrame> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.DeviceRotationAngle;
		}
		
		public int DeviceRotationAngle {
			get {
				if (id_getDeviceRotationAngle == IntPtr.Zero)
					id_getDeviceRotationAngle = JNIEnv.GetMethodID (class_ref, "getDeviceRotationAngle", "()I");
				// Primitive results need no wrapping; the int is returned exactly as Java produced
				// it.
				return JNIEnv.CallIntMethod  (Handle, id_getDeviceRotationAngle);
			}
		}

		static Delegate GetGetFrameNumberHandler ()
		{
			if (cb_getFrameNumber == null)
				cb_getFrameNumber = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, short>) n_GetFrameNumber);
			return cb_getFrameNumber;
		}

		/// <summary>
		/// FrameNumber uses a Java short (signature S), so values range from -32768 to 32767 on
		/// both sides.
		/// </summary>
		static short n_GetFrameNumber (IntPtr jnienv, IntPtr native__this)
		{
			IVideoFrame __this = global::Java.Lang.Object.GetObject<Norlavia.IVideoFrame> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.FrameNumber;
		}
		
		public short FrameNumber {
			get {
				if (id_getFrameNumber == IntPtr.Zero)
					id_getFrameNumber = JNIEnv.GetMethodID (class_ref, "getFrameNumber", "()S");
				return JNIEnv.CallShortMethod  (Handle, id_getFrameNumber);
			}
		}

		static Delegate GetGetHeightHandler ()
		{
			if (cb_getHeight == null)
				cb_getHeight = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetHeight);
			return cb_getHeight;
		}

		static int n_GetHeight (IntPtr jnienv, IntPtr native__this)
		{
			IVideoFrame __this = global::Java.Lang.Object.GetObject<Norlavia.IVideoFrame> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.Height;
		}
		
		public int Height {
			get {
				if (id_getHeight == IntPtr.Zero)
					id_getHeight = JNIEnv.GetMethodID (class_ref, "getHeight", "()I");
				return JNIEnv.CallIntMethod  (Handle, id_getHeight);
			}
		}

		static Delegate GetIsKeyFrameHandler ()
		{
			if (cb_isKeyFrame == null)
				cb_isKeyFrame = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_IsKeyFrame);
			return cb_isKeyFrame;
		}

		/// <summary>
		/// A Java boolean (signature Z) is marshalled to bool in both directions.
		/// </summary>
		static bool n_IsKeyFrame (IntPtr jnienv, IntPtr native__this)
		{
			IVideoFrame __this = global::Java.Lang.Object.GetObject<Norlavia.IVideoFrame> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.IsKeyFrame;
		}
		
		public bool IsKeyFrame {
			get {
				if (id_isKeyFrame == IntPtr.Zero)
					id_isKeyFrame = JNIEnv.GetMethodID (class_ref, "isKeyFrame", "()Z");
				return JNIEnv.CallBooleanMethod  (Handle, id_isKeyFrame);
			}
		}

		static Delegate GetIsMirrorHandler ()
		{
			if (cb_isMirror == null)
				cb_isMirror = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_IsMirror);
			return cb_isMirror;
		}

		static bool n_IsMirror (IntPtr jnienv, IntPtr native__this)
		{
			IVideoFrame __this = global::Java.Lang.Object.GetObject<Norlavia.IVideoFrame> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.IsMirror;
		}
		
		public bool IsMirror {
			get {
				if (id_isMirror == IntPtr.Zero)
					id_isMirror = JNIEnv.GetMethodID (class_ref, "isMirror", "()Z");
				return JNIEnv.CallBooleanMethod  (Handle, id_isMirror);
			}
		}

		static Delegate GetGetRotationAngleHandler ()
		{
			if (cb_getRotationAngle == null)
				cb_getRotationAngle = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetRotationAngle);
			return cb_getRotationAngle;
		}

		static int n_GetRotationAngle (IntPtr jnienv, IntPtr native__this)
		{
			IVideoFrame __this = global::Java.Lang.Object.GetObject<Norlavia.IVideoFrame> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.RotationAngle;
		}
		
		public int RotationAngle {
			get {
				if (id_getRotationAngle == IntPtr.Zero)
					id_getRotationAngle = JNIEnv.GetMethodID (class_ref, "getRotationAngle", "()I");
				return JNIEnv.CallIntMethod  (Handle, id_getRotationAngle);
			}
		}

		static Delegate GetGetTimeHandler ()
		{
			if (cb_getTime == null)
				cb_getTime = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, long>) n_GetTime);
			return cb_getTime;
		}

		static long n_GetTime (IntPtr jnienv, IntPtr native__this)
		{
			IVideoFrame __this = global::Java.Lang.Object.GetObject<Norlavia.IVideoFrame> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.Time;
		}
		
		public long Time {
			get {
				if (id_getTime == IntPtr.Zero)
					id_getTime = JNIEnv.GetMethodID (class_ref, "getTime", "()J");
				// Time is a Java long (signature J), carried as a 64-bit value with no conversion.
				return JNIEnv.CallLongMethod  (Handle, id_getTime);
			}
		}

		static Delegate GetGetWidthHandler ()
		{
			if (cb_getWidth == null)
				cb_getWidth = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetWidth);
			return cb_getWidth;
		}

		static int n_GetWidth (IntPtr jnienv, IntPtr native__this)
		{
			IVideoFrame __this = global::Java.Lang.Object.GetObject<Norlavia.IVideoFrame> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.Width;
		}
		
		public int Width {
			get {
				if (id_getWidth == IntPtr.Zero)
					id_getWidth = JNIEnv.GetMethodID (class_ref, "getWidth", "()I");
				return JNIEnv.CallIntMethod  (Handle, id_getWidth);
			}
		}
		/// <summary>
		/// Resolved once when the type is initialized and shared by all instances; Validate checks
		/// every incoming handle against it.
		/// </summary>
		private static IntPtr java_class_ref = JNIEnv.FindClass ("com/norlavia/sdk/interfaces/VideoFrame");
	}
}
