/*
 * Wraps a Java object that implements the AVChatConnectionStatistics interface so managed code can
 * read its two packet-loss values (double) and two bandwidth values (long) through JNI. The
 * constructor checks the handle against the Java interface class, then keeps a global reference to
 * the object's runtime class. That reference serves as ThresholdClass and as the class for method
 * ID lookups, and Dispose releases it. Each property looks up its JNI method ID on first read and
 * caches it per instance. The static n_ callbacks take a JNI environment and an object handle,
 * resolve the managed peer, and return its property value.
 */
using System;
using Android.Runtime;

namespace Norlavia {
	
	
	// Metadata.xml XPath class reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='AVChatConnectionStatistics']"
	[global::Android.Runtime.Register ("com/norlavia/sdk/interfaces/AVChatConnectionStatistics", DoNotGenerateAcw=true)]
	internal partial class IAVChatConnectionStatisticsInvoker : global::Java.Lang.Object, global::Norlavia.IAVChatConnectionStatistics {
		
		/// <summary>
		/// Looked up once when the type initializes; in this class only Validate uses it, to check
		/// that a handle implements the interface.
		/// </summary>
		static IntPtr java_class_ref = JNIEnv.FindClass ("com/norlavia/sdk/interfaces/AVChatConnectionStatistics");
		
		/// <summary>
		/// Global reference to the wrapped object's actual class, which may be an implementing
		/// class rather than the interface itself; method IDs are resolved against it.
		/// </summary>
		IntPtr class_ref;
		
		public static new global::Norlavia.IAVChatConnectionStatistics GetObject (IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<global::Norlavia.IAVChatConnectionStatistics> (handle, transfer);
		}
		
		/// <summary>
		/// Runs inside the base constructor call, so a handle of the wrong type throws before the
		/// wrapper takes it; the message names the real Java class.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new System.InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.", 
				        JNIEnv.GetClassNameFromInstance (handle), "com.norlavia.sdk.interfaces.AVChatConnectionStatistics"));
			return handle;
		}
		
		protected override void Dispose (bool disposing)
		{
			// Zeroing after deletion means a second Dispose call skips DeleteGlobalRef instead of
			// releasing the same reference twice.
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}
		public IAVChatConnectionStatisticsInvoker (IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// The local reference from GetObjectClass is promoted to a global one so it stays
			// valid beyond the current JNI frame, then the local one is freed at once.
			IntPtr local_ref = JNIEnv.GetObjectClass (base.Handle);
			this.class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}
		
		protected override IntPtr ThresholdClass {
			get { return this.class_ref; }
		}
		
		protected override global::System.Type ThresholdType {
			get { return typeof (IAVChatConnectionStatisticsInvoker); }
		}

		static Delegate cb_getInBoundPacketLoss;
#pragma warning disable 0169
		/// <summary>
		/// The delegate is built on the first request and the same instance is returned afterwards.
		/// </summary>
		static Delegate GetGetInBoundPacketLossHandler ()
		{
			if (cb_getInBoundPacketLoss == null)
				cb_getInBoundPacketLoss = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, double>) n_GetInBoundPacketLoss);
			return cb_getInBoundPacketLoss;
		}
		
		static double n_GetInBoundPacketLoss (IntPtr jnienv, IntPtr native__this)
		{
			// DoNotTransfer is used because the handle belongs to the calling native frame, not to
			// the wrapper.
			global::Norlavia.IAVChatConnectionStatistics __this = global::Java.Lang.Object.GetObject<global::Norlavia.IAVChatConnectionStatistics> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.InBoundPacketLoss;
		}
#pragma warning restore 0169
		
		/// <summary>
		/// IntPtr.Zero marks "not yet looked up"; the cached ID is tied to class_ref, so it is per
		/// instance.
		/// </summary>
		IntPtr id_getInBoundPacketLoss;
		public unsafe double InBoundPacketLoss {
			get {
				if (id_getInBoundPacketLoss == IntPtr.Zero)
					id_getInBoundPacketLoss = JNIEnv.GetMethodID (class_ref, "getInBoundPacketLoss", "()D");
				return JNIEnv.CallDoubleMethod (((global::Java.Lang.Object) this).Handle, id_getInBoundPacketLoss);
			}
		}

		static Delegate cb_getInboundBandwidth;
#pragma warning disable 0169
		static Delegate GetGetInboundBandwidthHandler ()
		{
			if (cb_getInboundBandwidth == null)
				cb_getInboundBandwidth = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, long>) n_GetInboundBandwidth);
			return cb_getInboundBandwidth;
		}
		
		static long n_GetInboundBandwidth (IntPtr jnienv, IntPtr native__this)
		{
			global::Norlavia.IAVChatConnectionStatistics __this = global::Java.Lang.Object.GetObject<global::Norlavia.IAVChatConnectionStatistics> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.InboundBandwidth;
		}
#pragma warning restore 0169
		
		IntPtr id_getInboundBandwidth;
		public unsafe long InboundBandwidth {
			get {
				if (id_getInboundBandwidth == IntPtr.Zero)
					id_getInboundBandwidth = JNIEnv.GetMethodID (class_ref, "getInboundBandwidth", "()J");
				return JNIEnv.CallLongMethod (((global::Java.Lang.Object) this).Handle, id_getInboundBandwidth);
			}
		}

		static Delegate cb_getOutboundBandwidth;
#pragma warning disable 0169
		static Delegate GetGetOutboundBandwidthHandler ()
		{
			if (cb_getOutboundBandwidth == null)
				cb_getOutboundBandwidth = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, long>) n_GetOutboundBandwidth);
			return cb_getOutboundBandwidth;
		}
		
		static long n_GetOutboundBandwidth (IntPtr jnienv, IntPtr native__this)
		{
			global::Norlavia.IAVChatConnectionStatistics __this = global::Java.Lang.Object.GetObject<global::Norlavia.IAVChatConnectionStatistics> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.OutboundBandwidth;
		}
#pragma warning restore 0169
		
		IntPtr id_getOutboundBandwidth;
		public unsafe long OutboundBandwidth {
			get {
				if (id_getOutboundBandwidth == IntPtr.Zero)
					id_getOutboundBandwidth = JNIEnv.GetMethodID (class_ref, "getOutboundBandwidth", "()J");
				return JNIEnv.CallLongMethod (((global::Java.Lang.Object) this).Handle, id_getOutboundBandwidth);
			}
		}

		static Delegate cb_getOutboundPacketLoss;
#pragma warning disable 0169
		static Delegate GetGetOutboundPacketLossHandler ()
		{
			if (cb_getOutboundPacketLoss == null)
				cb_getOutboundPacketLoss = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, double>) n_GetOutboundPacketLoss);
			return cb_getOutboundPacketLoss;
		}
		
		static double n_GetOutboundPacketLoss (IntPtr jnienv, IntPtr native__this)
		{
			global::Norlavia.IAVChatConnectionStatistics __this = global::Java.Lang.Object.GetObject<global::Norlavia.IAVChatConnectionStatistics> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.OutboundPacketLoss;
		}
#pragma warning restore 0169
		
		IntPtr id_getOutboundPacketLoss;
		public unsafe double OutboundPacketLoss {
			get {
				if (id_getOutboundPacketLoss == IntPtr.Zero)
					id_getOutboundPacketLoss = JNIEnv.GetMethodID (class_ref, "getOutboundPacketLoss", "()D");
				// The call goes through the wrapped object's handle, so the Java implementation
				// computes the value on every read; nothing is cached here except the method ID.
				return JNIEnv.CallDoubleMethod (((global::Java.Lang.Object) this).Handle, id_getOutboundPacketLoss);
			}
		}
		
	}
	
}
