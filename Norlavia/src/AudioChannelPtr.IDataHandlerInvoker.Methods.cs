/*
 * Gives the IDataHandler invoker its HandleData call: the Java method ID is resolved once, then
 * called on the wrapped object with the buffer.
 */
using System;
using Android.Runtime;

namespace Norlavia {
	public partial class AudioChannelPtr {
		// The wrapper method IDataHandlerInvoker lacked; it calls the Java method its interface member registers.
		internal partial class IDataHandlerInvoker {

			public AudioBufferPtr HandleData (AudioBufferPtr p0)
			{
				if (id_HandleData_Lcom_norlavia_sdk_api_AudioBufferPtr_ == IntPtr.Zero)
					id_HandleData_Lcom_norlavia_sdk_api_AudioBufferPtr_ = JNIEnv.GetMethodID (class_ref, "HandleData", "(Lcom/norlavia/sdk/api/AudioBufferPtr;)Lcom/norlavia/sdk/api/AudioBufferPtr;");
				// TransferLocalRef hands the returned local reference over to the wrapper; a null
				// Java result gives null.
				AudioBufferPtr __ret = global::Java.Lang.Object.GetObject<AudioBufferPtr> (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_HandleData_Lcom_norlavia_sdk_api_AudioBufferPtr_, new JValue (p0)), JniHandleOwnership.TransferLocalRef);
				return __ret;
			}
		}
	}
}
