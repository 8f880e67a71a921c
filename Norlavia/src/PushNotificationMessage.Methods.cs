/*
 * Calls the Java destroyNativeObj on a push notification message, passing the long unchanged. The
 * method ID is cached on first use. A managed subclass gets a nonvirtual call through
 * ThresholdClass, so its own override is not re-entered.
 */
using System;
using Android.Runtime;

namespace Norlavia {
	// The wrapper PushNotificationMessage lacked for destroyNativeObj, whose callback it has.
	public partial class PushNotificationMessage {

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
	}
}
