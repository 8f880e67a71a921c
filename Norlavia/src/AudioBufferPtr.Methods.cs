/*
 * Adds the managed call for the Java replaceNativeObj(long) method on AudioBufferPtr, looking up
 * its method ID on first use.
 */
using System;
using Android.Runtime;

namespace Norlavia {
	// The wrapper AudioBufferPtr lacked for replaceNativeObj, whose callback it has.
	public partial class AudioBufferPtr {

		[Register ("replaceNativeObj", "(J)V", "GetReplaceNativeObj_JHandler")]
		public virtual unsafe void ReplaceNativeObj (long p0)
		{
			if (id_replaceNativeObj_J == IntPtr.Zero)
				id_replaceNativeObj_J = JNIEnv.GetMethodID (class_ref, "replaceNativeObj", "(J)V");
			try {
				// An exact match calls virtually; a managed subclass calls the Java method
				// non-virtually, so its own override is not re-entered.
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod (Handle, id_replaceNativeObj_J, new JValue (p0));
				else
					JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "replaceNativeObj", "(J)V"), new JValue (p0));
			} finally {
			}
		}
	}
}
