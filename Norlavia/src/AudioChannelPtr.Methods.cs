/*
 * Adds managed calls for the Java methods of AudioChannelPtr: linking channels, pushing and
 * requesting data, installing data handlers, freeing the native object and building a sweep
 * buffer. Every method follows one path. On first use it resolves the Java method ID against
 * class_ref and keeps it in its id_ field. It then either calls virtually through Handle or, when
 * the object is a managed subclass, calls the method of ThresholdClass non-virtually. Object
 * results are wrapped with TransferLocalRef, so the wrapper takes over the returned local
 * reference.
 */
using System;
using Android.Runtime;

namespace Norlavia {
	// The wrappers AudioChannelPtr lacked for the Java methods whose callbacks it has.
	public partial class AudioChannelPtr {

		/// <summary>
		/// The third Register string names the handler getter that the runtime uses when Java calls
		/// a managed override of Connect. The result is wrapped from whatever reference Java
		/// returns, and is null when Java returns null.
		/// </summary>
		[Register ("Connect", "(Lcom/norlavia/sdk/api/AudioChannelPtr;)Lcom/norlavia/sdk/api/AudioChannelPtr;", "GetConnect_Lcom_norlavia_sdk_api_AudioChannelPtr_Handler")]
		public virtual unsafe global::Norlavia.AudioChannelPtr Connect (global::Norlavia.AudioChannelPtr p0)
		{
			// IntPtr.Zero means the ID has not been looked up yet; once set, later calls skip
			// GetMethodID.
			if (id_Connect_Lcom_norlavia_sdk_api_AudioChannelPtr_ == IntPtr.Zero)
				id_Connect_Lcom_norlavia_sdk_api_AudioChannelPtr_ = JNIEnv.GetMethodID (class_ref, "Connect", "(Lcom/norlavia/sdk/api/AudioChannelPtr;)Lcom/norlavia/sdk/api/AudioChannelPtr;");
			// GetType() equals ThresholdType only for the bound class itself. A managed subclass
			// takes the non-virtual path below, so a subclass override that calls base does not
			// come back into itself through Java.
			if (GetType () == ThresholdType)
				return global::Java.Lang.Object.GetObject<global::Norlavia.AudioChannelPtr> (JNIEnv.CallObjectMethod (Handle, id_Connect_Lcom_norlavia_sdk_api_AudioChannelPtr_, new JValue (p0)), JniHandleOwnership.TransferLocalRef);
			// On this path the method ID is looked up against ThresholdClass on every call, not
			// cached.
			return global::Java.Lang.Object.GetObject<global::Norlavia.AudioChannelPtr> (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "Connect", "(Lcom/norlavia/sdk/api/AudioChannelPtr;)Lcom/norlavia/sdk/api/AudioChannelPtr;"), new JValue (p0)), JniHandleOwnership.TransferLocalRef);
		}
		/// <summary>
		/// ConnectInput and ConnectOutput have the same shape and differ only in the Java name they
		/// resolve; each passes p0's Java handle as its single argument.
		/// </summary>
		[Register ("ConnectInput", "(Lcom/norlavia/sdk/api/AudioChannelPtr;)V", "GetConnectInput_Lcom_norlavia_sdk_api_AudioChannelPtr_Handler")]
		public virtual unsafe void ConnectInput (global::Norlavia.AudioChannelPtr p0)
		{
			if (id_ConnectInput_Lcom_norlavia_sdk_api_AudioChannelPtr_ == IntPtr.Zero)
				id_ConnectInput_Lcom_norlavia_sdk_api_AudioChannelPtr_ = JNIEnv.GetMethodID (class_ref, "ConnectInput", "(Lcom/norlavia/sdk/api/AudioChannelPtr;)V");
			try {
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod (Handle, id_ConnectInput_Lcom_norlavia_sdk_api_AudioChannelPtr_, new JValue (p0));
				else
					JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "ConnectInput", "(Lcom/norlavia/sdk/api/AudioChannelPtr;)V"), new JValue (p0));
			} finally {
			}
		}
		[Register ("ConnectOutput", "(Lcom/norlavia/sdk/api/AudioChannelPtr;)V", "GetConnectOutput_Lcom_norlavia_sdk_api_AudioChannelPtr_Handler")]
		public virtual unsafe void ConnectOutput (global::Norlavia.AudioChannelPtr p0)
		{
			if (id_ConnectOutput_Lcom_norlavia_sdk_api_AudioChannelPtr_ == IntPtr.Zero)
				id_ConnectOutput_Lcom_norlavia_sdk_api_AudioChannelPtr_ = JNIEnv.GetMethodID (class_ref, "ConnectOutput", "(Lcom/norlavia/sdk/api/AudioChannelPtr;)V");
			try {
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod (Handle, id_ConnectOutput_Lcom_norlavia_sdk_api_AudioChannelPtr_, new JValue (p0));
				else
					JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "ConnectOutput", "(Lcom/norlavia/sdk/api/AudioChannelPtr;)V"), new JValue (p0));
			} finally {
			}
		}
		/// <summary>
		/// The two JValues must stay in this order to match the (ByteBuffer, int) signature: p0
		/// goes as its Java handle and p1 as a Java int.
		/// </summary>
		[Register ("DeliverData", "(Ljava/nio/ByteBuffer;I)V", "GetDeliverData_Ljava_nio_ByteBuffer_IHandler")]
		public virtual unsafe void DeliverData (global::Java.Nio.ByteBuffer p0, int p1)
		{
			if (id_DeliverData_Ljava_nio_ByteBuffer_I == IntPtr.Zero)
				id_DeliverData_Ljava_nio_ByteBuffer_I = JNIEnv.GetMethodID (class_ref, "DeliverData", "(Ljava/nio/ByteBuffer;I)V");
			try {
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod (Handle, id_DeliverData_Ljava_nio_ByteBuffer_I, new JValue (p0), new JValue (p1));
				else
					JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "DeliverData", "(Ljava/nio/ByteBuffer;I)V"), new JValue (p0), new JValue (p1));
			} finally {
			}
		}
		/// <summary>
		/// Takes and returns an AudioBufferPtr; the returned wrapper owns the local reference that
		/// came back from Java.
		/// </summary>
		[Register ("RequestData", "(Lcom/norlavia/sdk/api/AudioBufferPtr;)Lcom/norlavia/sdk/api/AudioBufferPtr;", "GetRequestData_Lcom_norlavia_sdk_api_AudioBufferPtr_Handler")]
		public virtual unsafe global::Norlavia.AudioBufferPtr RequestData (global::Norlavia.AudioBufferPtr p0)
		{
			if (id_RequestData_Lcom_norlavia_sdk_api_AudioBufferPtr_ == IntPtr.Zero)
				id_RequestData_Lcom_norlavia_sdk_api_AudioBufferPtr_ = JNIEnv.GetMethodID (class_ref, "RequestData", "(Lcom/norlavia/sdk/api/AudioBufferPtr;)Lcom/norlavia/sdk/api/AudioBufferPtr;");
			if (GetType () == ThresholdType)
				return global::Java.Lang.Object.GetObject<global::Norlavia.AudioBufferPtr> (JNIEnv.CallObjectMethod (Handle, id_RequestData_Lcom_norlavia_sdk_api_AudioBufferPtr_, new JValue (p0)), JniHandleOwnership.TransferLocalRef);
			return global::Java.Lang.Object.GetObject<global::Norlavia.AudioBufferPtr> (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "RequestData", "(Lcom/norlavia/sdk/api/AudioBufferPtr;)Lcom/norlavia/sdk/api/AudioBufferPtr;"), new JValue (p0)), JniHandleOwnership.TransferLocalRef);
		}
		/// <summary>
		/// The IDataHandler that comes back is wrapped through GetObject; a Java object with no
		/// managed peer is seen through its invoker, such as IDataHandlerInvoker.
		/// </summary>
		[Register ("SetDataHandler", "(Lcom/norlavia/sdk/api/AudioChannelPtr$IDataHandler;)Lcom/norlavia/sdk/api/AudioChannelPtr$IDataHandler;", "GetSetDataHandler_Lcom_norlavia_sdk_api_AudioChannelPtr_IDataHandler_Handler")]
		public virtual unsafe global::Norlavia.AudioChannelPtr.IDataHandler SetDataHandler (global::Norlavia.AudioChannelPtr.IDataHandler p0)
		{
			if (id_SetDataHandler_Lcom_norlavia_sdk_api_AudioChannelPtr_IDataHandler_ == IntPtr.Zero)
				id_SetDataHandler_Lcom_norlavia_sdk_api_AudioChannelPtr_IDataHandler_ = JNIEnv.GetMethodID (class_ref, "SetDataHandler", "(Lcom/norlavia/sdk/api/AudioChannelPtr$IDataHandler;)Lcom/norlavia/sdk/api/AudioChannelPtr$IDataHandler;");
			if (GetType () == ThresholdType)
				return global::Java.Lang.Object.GetObject<global::Norlavia.AudioChannelPtr.IDataHandler> (JNIEnv.CallObjectMethod (Handle, id_SetDataHandler_Lcom_norlavia_sdk_api_AudioChannelPtr_IDataHandler_, new JValue (p0)), JniHandleOwnership.TransferLocalRef);
			return global::Java.Lang.Object.GetObject<global::Norlavia.AudioChannelPtr.IDataHandler> (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "SetDataHandler", "(Lcom/norlavia/sdk/api/AudioChannelPtr$IDataHandler;)Lcom/norlavia/sdk/api/AudioChannelPtr$IDataHandler;"), new JValue (p0)), JniHandleOwnership.TransferLocalRef);
		}
		/// <summary>
		/// Uses the same Java signature as SetDataHandler, taking and returning an IDataHandler,
		/// but resolves the Java method SetDataWriter, with its own id_ field.
		/// </summary>
		[Register ("SetDataWriter", "(Lcom/norlavia/sdk/api/AudioChannelPtr$IDataHandler;)Lcom/norlavia/sdk/api/AudioChannelPtr$IDataHandler;", "GetSetDataWriter_Lcom_norlavia_sdk_api_AudioChannelPtr_IDataHandler_Handler")]
		public virtual unsafe global::Norlavia.AudioChannelPtr.IDataHandler SetDataWriter (global::Norlavia.AudioChannelPtr.IDataHandler p0)
		{
			if (id_SetDataWriter_Lcom_norlavia_sdk_api_AudioChannelPtr_IDataHandler_ == IntPtr.Zero)
				id_SetDataWriter_Lcom_norlavia_sdk_api_AudioChannelPtr_IDataHandler_ = JNIEnv.GetMethodID (class_ref, "SetDataWriter", "(Lcom/norlavia/sdk/api/AudioChannelPtr$IDataHandler;)Lcom/norlavia/sdk/api/AudioChannelPtr$IDataHandler;");
			if (GetType () == ThresholdType)
				return global::Java.Lang.Object.GetObject<global::Norlavia.AudioChannelPtr.IDataHandler> (JNIEnv.CallObjectMethod (Handle, id_SetDataWriter_Lcom_norlavia_sdk_api_AudioChannelPtr_IDataHandler_, new JValue (p0)), JniHandleOwnership.TransferLocalRef);
			return global::Java.Lang.Object.GetObject<global::Norlavia.AudioChannelPtr.IDataHandler> (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "SetDataWriter", "(Lcom/norlavia/sdk/api/AudioChannelPtr$IDataHandler;)Lcom/norlavia/sdk/api/AudioChannelPtr$IDataHandler;"), new JValue (p0)), JniHandleOwnership.TransferLocalRef);
		}
		/// <summary>
		/// Same shape as Connect: takes a channel and wraps the channel Java returns, or null.
		/// </summary>
		[Register ("WillDeliverDataTo", "(Lcom/norlavia/sdk/api/AudioChannelPtr;)Lcom/norlavia/sdk/api/AudioChannelPtr;", "GetWillDeliverDataTo_Lcom_norlavia_sdk_api_AudioChannelPtr_Handler")]
		public virtual unsafe global::Norlavia.AudioChannelPtr WillDeliverDataTo (global::Norlavia.AudioChannelPtr p0)
		{
			if (id_WillDeliverDataTo_Lcom_norlavia_sdk_api_AudioChannelPtr_ == IntPtr.Zero)
				id_WillDeliverDataTo_Lcom_norlavia_sdk_api_AudioChannelPtr_ = JNIEnv.GetMethodID (class_ref, "WillDeliverDataTo", "(Lcom/norlavia/sdk/api/AudioChannelPtr;)Lcom/norlavia/sdk/api/AudioChannelPtr;");
			if (GetType () == ThresholdType)
				return global::Java.Lang.Object.GetObject<global::Norlavia.AudioChannelPtr> (JNIEnv.CallObjectMethod (Handle, id_WillDeliverDataTo_Lcom_norlavia_sdk_api_AudioChannelPtr_, new JValue (p0)), JniHandleOwnership.TransferLocalRef);
			return global::Java.Lang.Object.GetObject<global::Norlavia.AudioChannelPtr> (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "WillDeliverDataTo", "(Lcom/norlavia/sdk/api/AudioChannelPtr;)Lcom/norlavia/sdk/api/AudioChannelPtr;"), new JValue (p0)), JniHandleOwnership.TransferLocalRef);
		}
		/// <summary>
		/// Mirrors WillDeliverDataTo with the Java method WillReceiveDataFrom; the two must keep
		/// distinct names in all three places they appear.
		/// </summary>
		[Register ("WillReceiveDataFrom", "(Lcom/norlavia/sdk/api/AudioChannelPtr;)Lcom/norlavia/sdk/api/AudioChannelPtr;", "GetWillReceiveDataFrom_Lcom_norlavia_sdk_api_AudioChannelPtr_Handler")]
		public virtual unsafe global::Norlavia.AudioChannelPtr WillReceiveDataFrom (global::Norlavia.AudioChannelPtr p0)
		{
			if (id_WillReceiveDataFrom_Lcom_norlavia_sdk_api_AudioChannelPtr_ == IntPtr.Zero)
				id_WillReceiveDataFrom_Lcom_norlavia_sdk_api_AudioChannelPtr_ = JNIEnv.GetMethodID (class_ref, "WillReceiveDataFrom", "(Lcom/norlavia/sdk/api/AudioChannelPtr;)Lcom/norlavia/sdk/api/AudioChannelPtr;");
			if (GetType () == ThresholdType)
				return global::Java.Lang.Object.GetObject<global::Norlavia.AudioChannelPtr> (JNIEnv.CallObjectMethod (Handle, id_WillReceiveDataFrom_Lcom_norlavia_sdk_api_AudioChannelPtr_, new JValue (p0)), JniHandleOwnership.TransferLocalRef);
			return global::Java.Lang.Object.GetObject<global::Norlavia.AudioChannelPtr> (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "WillReceiveDataFrom", "(Lcom/norlavia/sdk/api/AudioChannelPtr;)Lcom/norlavia/sdk/api/AudioChannelPtr;"), new JValue (p0)), JniHandleOwnership.TransferLocalRef);
		}
		/// <summary>
		/// p0 goes over as a Java long (J); both are 64-bit, so the value crosses unchanged.
		/// </summary>
		[Register ("destroyNativeObj", "(J)V", "GetDestroyNativeObj_JHandler")]
		public virtual unsafe void DestroyNativeObj (long p0)
		{
			if (id_destroyNativeObj_J == IntPtr.Zero)
				id_destroyNativeObj_J = JNIEnv.GetMethodID (class_ref, "destroyNativeObj", "(J)V");
			try {
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod (Handle, id_destroyNativeObj_J, new JValue (p0));
				else
					JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "destroyNativeObj", "(J)V"), new JValue (p0));
			} finally {
			}
		}
		/// <summary>
		/// The Java name starts in lower case here; the Register attribute, the cached lookup and
		/// the non-virtual lookup must all spell it the same, or GetMethodID fails when the method
		/// is called.
		/// </summary>
		[Register ("generateSweepBuffer", "(Lcom/norlavia/sdk/api/AudioBufferPtr;)Lcom/norlavia/sdk/api/AudioBufferPtr;", "GetGenerateSweepBuffer_Lcom_norlavia_sdk_api_AudioBufferPtr_Handler")]
		public virtual unsafe global::Norlavia.AudioBufferPtr GenerateSweepBuffer (global::Norlavia.AudioBufferPtr p0)
		{
			if (id_generateSweepBuffer_Lcom_norlavia_sdk_api_AudioBufferPtr_ == IntPtr.Zero)
				id_generateSweepBuffer_Lcom_norlavia_sdk_api_AudioBufferPtr_ = JNIEnv.GetMethodID (class_ref, "generateSweepBuffer", "(Lcom/norlavia/sdk/api/AudioBufferPtr;)Lcom/norlavia/sdk/api/AudioBufferPtr;");
			if (GetType () == ThresholdType)
				return global::Java.Lang.Object.GetObject<global::Norlavia.AudioBufferPtr> (JNIEnv.CallObjectMethod (Handle, id_generateSweepBuffer_Lcom_norlavia_sdk_api_AudioBufferPtr_, new JValue (p0)), JniHandleOwnership.TransferLocalRef);
			return global::Java.Lang.Object.GetObject<global::Norlavia.AudioBufferPtr> (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "generateSweepBuffer", "(Lcom/norlavia/sdk/api/AudioBufferPtr;)Lcom/norlavia/sdk/api/AudioBufferPtr;"), new JValue (p0)), JniHandleOwnership.TransferLocalRef);
		}
	}
}
