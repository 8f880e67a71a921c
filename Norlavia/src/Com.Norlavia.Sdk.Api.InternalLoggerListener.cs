/*
 * Exposes the Java class com/norlavia/sdk/api/InternalLoggerListener to managed code as a peer
 * wrapper over a JNI handle. Calls from managed code into Java look up the class and method IDs
 * lazily, cache them in static fields, and invoke through JNIEnv. Calls from Java into managed
 * code arrive through static n_ callbacks, which the Get...Handler methods wrap as delegates named
 * in the Register attributes. Each callback resolves the managed peer from the raw this handle,
 * converts the arguments, and forwards to the instance member of the same name, so a managed
 * subclass's overrides run when Java calls them.
 */
using System;
using System.Text;
using Android.Runtime;
using System.Runtime.CompilerServices;

namespace Norlavia
{
	[global::Android.Runtime.RegisterAttribute ("com/norlavia/sdk/api/InternalLoggerListener", DoNotGenerateAcw=true)]
	public partial class InternalLoggerListener : global::Java.Lang.Object, global::Java.Lang.IRunnable {
		/// <summary>
		/// Global class reference, filled on the first class_ref read; FindClass receives it by
		/// ref, so later reads reuse it instead of searching again.
		/// </summary>
		internal static IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/norlavia/sdk/api/InternalLoggerListener", ref java_class_handle);
			}
		}

		/// <summary>
		/// Used when wrapping an existing Java object; transfer tells the base class whether this
		/// wrapper now owns the handle or must leave it with the caller.
		/// </summary>
		protected InternalLoggerListener (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		/// <summary>
		/// Java class whose implementations RemoveClientListener and Run call nonvirtually when the
		/// managed type is a subclass.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (InternalLoggerListener); }
		}

		static IntPtr id_getInstance;
		public static unsafe global::Norlavia.InternalLoggerListener Instance {
		[Register ("getInstance", "()Lcom/norlavia/sdk/api/InternalLoggerListener;", "GetGetInstanceHandler")]
			get {
				// The getInstance static method ID is resolved on the first read and reused on
				// every later read.
				if (id_getInstance == IntPtr.Zero)
					id_getInstance = JNIEnv.GetStaticMethodID (class_ref, "getInstance", "()Lcom/norlavia/sdk/api/InternalLoggerListener;");
				try {

					// The static call returns a local reference; TransferLocalRef hands it to the
					// returned wrapper, which becomes responsible for releasing it.
					return global::Java.Lang.Object.GetObject<global::Norlavia.InternalLoggerListener> (JNIEnv.CallStaticObjectMethod  (class_ref, id_getInstance), JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		/// <summary>
		/// Delegate cache for the two-argument OnLog callback; it is created once, so every
		/// registration request receives the same delegate.
		/// </summary>
		static Delegate cb_OnLog_ILjava_lang_String_;
		static IntPtr id_OnLog_ILjava_lang_String_;
		static Delegate GetOnLog_ILjava_lang_String_Handler ()
		{
			if (cb_OnLog_ILjava_lang_String_ == null)
				cb_OnLog_ILjava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int, IntPtr>) n_OnLog_ILjava_lang_String_);
			return cb_OnLog_ILjava_lang_String_;
		}

		/// <summary>
		/// Runs when Java calls OnLog(int, String). The this handle and the string are only
		/// borrowed (DoNotTransfer), so neither is released here, and the int is passed through
		/// unchanged.
		/// </summary>
		static void n_OnLog_ILjava_lang_String_ (IntPtr jnienv, IntPtr native__this, int p0, IntPtr native_p1)
		{
			InternalLoggerListener __this = global::Java.Lang.Object.GetObject<global::Norlavia.InternalLoggerListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// A null Java string becomes a null managed string and is forwarded as is.
			string? p1 = JNIEnv.GetString (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.OnLog (p0, p1);
		}

		static Delegate cb_OnLog_ILjava_lang_String_Ljava_lang_String_;
		static IntPtr id_OnLog_ILjava_lang_String_Ljava_lang_String_;
		static Delegate GetOnLog_ILjava_lang_String_Ljava_lang_String_Handler ()
		{
			if (cb_OnLog_ILjava_lang_String_Ljava_lang_String_ == null)
				cb_OnLog_ILjava_lang_String_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int, IntPtr, IntPtr>) n_OnLog_ILjava_lang_String_Ljava_lang_String_);
			return cb_OnLog_ILjava_lang_String_Ljava_lang_String_;
		}

		/// <summary>
		/// Same as the two-argument form, with a second Java string converted the same way.
		/// </summary>
		static void n_OnLog_ILjava_lang_String_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, int p0, IntPtr native_p1, IntPtr native_p2)
		{
			InternalLoggerListener __this = global::Java.Lang.Object.GetObject<global::Norlavia.InternalLoggerListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string? p1 = JNIEnv.GetString (native_p1, JniHandleOwnership.DoNotTransfer);
			string? p2 = JNIEnv.GetString (native_p2, JniHandleOwnership.DoNotTransfer);
			__this.OnLog (p0, p1, p2);
		}

		static IntPtr id_RemoveClientListener;
		static Delegate cb_RemoveClientListener;
		static Delegate GetRemoveClientListenerHandler ()
		{
			if (cb_RemoveClientListener == null)
				cb_RemoveClientListener = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_RemoveClientListener);
			return cb_RemoveClientListener;
		}

		/// <summary>
		/// Java-side entry point that dispatches to the virtual managed RemoveClientListener, so a
		/// managed override runs instead of the Java body.
		/// </summary>
		static void n_RemoveClientListener (IntPtr jnienv, IntPtr native__this)
		{
			InternalLoggerListener __this = global::Java.Lang.Object.GetObject<global::Norlavia.InternalLoggerListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.RemoveClientListener ();
		}

		[Register ("RemoveClientListener", "()V", "GetRemoveClientListenerHandler")]
		public virtual unsafe void RemoveClientListener ()
		{
			if (id_RemoveClientListener == IntPtr.Zero)
				id_RemoveClientListener = JNIEnv.GetMethodID (class_ref, "RemoveClientListener", "()V");
			try {
				// When the object is exactly this type, a normal virtual call lets Java pick the
				// implementation. For a managed subclass, the nonvirtual call on ThresholdClass
				// runs the Java implementation directly, because a virtual call would route back
				// into the subclass override and recurse. The method ID in that branch is looked
				// up on every call rather than cached.
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod (Handle, id_RemoveClientListener);
				else
					JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "RemoveClientListener", "()V"));
			} finally {
			}
		}

		static Delegate cb_SetClientListener_Lcom_norlavia_sdk_api_LoggerListener_Lcom_norlavia_sdk_api_LoggerListener_LogLevel_;
		static IntPtr id_SetClientListener_Lcom_norlavia_sdk_api_LoggerListener_Lcom_norlavia_sdk_api_LoggerListener_LogLevel_;
		static Delegate GetSetClientListener_Lcom_norlavia_sdk_api_LoggerListener_Lcom_norlavia_sdk_api_LoggerListener_LogLevel_Handler ()
		{
			if (cb_SetClientListener_Lcom_norlavia_sdk_api_LoggerListener_Lcom_norlavia_sdk_api_LoggerListener_LogLevel_ == null)
				cb_SetClientListener_Lcom_norlavia_sdk_api_LoggerListener_Lcom_norlavia_sdk_api_LoggerListener_LogLevel_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_SetClientListener_Lcom_norlavia_sdk_api_LoggerListener_Lcom_norlavia_sdk_api_LoggerListener_LogLevel_);
			return cb_SetClientListener_Lcom_norlavia_sdk_api_LoggerListener_Lcom_norlavia_sdk_api_LoggerListener_LogLevel_;
		}

		/// <summary>
		/// Both arguments are borrowed handles, wrapped as the listener interface and the log-level
		/// object; a null handle gives a null argument.
		/// </summary>
		static void n_SetClientListener_Lcom_norlavia_sdk_api_LoggerListener_Lcom_norlavia_sdk_api_LoggerListener_LogLevel_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			InternalLoggerListener __this = global::Java.Lang.Object.GetObject<global::Norlavia.InternalLoggerListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Norlavia.ILoggerListener? p0 = global::Java.Lang.Object.GetObject<global::Norlavia.ILoggerListener> (native_p0, JniHandleOwnership.DoNotTransfer);
			global::Norlavia.LoggerListenerLogLevel? p1 = global::Java.Lang.Object.GetObject<global::Norlavia.LoggerListenerLogLevel> (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.SetClientListener (p0, p1);
		}

		static IntPtr id_run;
		static Delegate cb_run;
		static Delegate GetRunHandler ()
		{
			if (cb_run == null)
				cb_run = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_Run);
			return cb_run;
		}

		/// <summary>
		/// Java entry point for Runnable.run; it forwards to the managed Run so that a subclass
		/// override is used.
		/// </summary>
		static void n_Run (IntPtr jnienv, IntPtr native__this)
		{
			InternalLoggerListener __this = global::Java.Lang.Object.GetObject<global::Norlavia.InternalLoggerListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.Run ();
		}

		[Register ("run", "()V", "GetRunHandler")]
		public virtual unsafe void Run ()
		{
			if (id_run == IntPtr.Zero)
				id_run = JNIEnv.GetMethodID (class_ref, "run", "()V");
			try {
				// Same exact-type versus subclass split as in RemoveClientListener, for the same
				// reason.
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod (Handle, id_run);
				else
					JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "run", "()V"));
			} finally {
			}
		}

	}
}
