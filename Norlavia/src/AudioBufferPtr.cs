/*
 * Wraps the Java class com/norlavia/sdk/api/AudioBufferPtr so managed code can create it and call
 * it through JNI. The constructors create the Java peer. If the object is exactly this type they
 * use NewObject on the cached class; for a managed subclass they use
 * StartCreateInstance/FinishCreateInstance. Each bound method looks up its JNI method ID on first
 * use and caches it in a static field. It then calls Java virtually when the runtime type is
 * exactly AudioBufferPtr, and nonvirtually on ThresholdClass otherwise. Each method also has a
 * static n_ callback and a Get...Handler that builds its delegate once, which is how Java calls
 * into managed overrides named in the Register attributes.
 */
using System;
using Android.Runtime;
using Java.Interop;
using Java.Lang;
using Java.Nio;

namespace Norlavia {

	// Metadata.xml XPath class reference: path="/api/package[@name='com.norlavia.sdk.api']/class[@name='AudioBufferPtr']"
	[global::Android.Runtime.Register ("com/norlavia/sdk/api/AudioBufferPtr", DoNotGenerateAcw=true)]
	public partial class AudioBufferPtr : JNIObject {

		/// <summary>
		/// Cached JNI reference to the Java class, zero until class_ref is first read; every
		/// constructor and method ID lookup goes through it.
		/// </summary>
		internal static IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get {
				// The handle is passed by ref so the result of the class lookup is kept in
				// java_class_handle for later reads.
				return JNIEnv.FindClass ("com/norlavia/sdk/api/AudioBufferPtr", ref java_class_handle);
			}
		}

		/// <summary>
		/// ThresholdClass and ThresholdType mark where the bound Java class ends; each method
		/// compares GetType() against ThresholdType to choose virtual or nonvirtual dispatch.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (AudioBufferPtr); }
		}

		/// <summary>
		/// Wraps an already existing Java reference; transfer tells the base whether this wrapper
		/// takes over that JNI reference or leaves it with the caller.
		/// </summary>
		protected AudioBufferPtr (IntPtr javaReference, JniHandleOwnership transfer) 
			: base (javaReference, transfer)
		{
		}

		/// <summary>
		/// One cached constructor ID per Java constructor signature, zero until that constructor is
		/// first used from an exact AudioBufferPtr.
		/// </summary>
		static IntPtr id_ctor_J;
		static IntPtr id_ctor_ILjava_nio_ByteBuffer_I;
		static IntPtr id_ctor_II;
		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.norlavia.sdk.api']/class[@name='AudioBufferPtr']/constructor[@name='AudioBufferPtr' and count(parameter)=1 and parameter[1][@type='long']]"
		[Register (".ctor", "(J)V", "")]
		public unsafe AudioBufferPtr (long p0)
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A nonzero Handle means a Java peer is already attached, so the constructor stops
			// here instead of creating a second Java object.
			if (Handle != IntPtr.Zero)
				return;

			try {

				// A managed subclass needs a Java instance of its own Java type.
				// StartCreateInstance allocates it by the subclass type, and FinishCreateInstance
				// then runs the "(J)V" constructor with the same argument. NewObject on class_ref
				// would give a plain base-class object.
				if (GetType () != typeof (AudioBufferPtr)) {
					SetHandle (
						JNIEnv.StartCreateInstance (GetType (), "(J)V", new JValue (p0)),
						JniHandleOwnership.TransferLocalRef);
					JNIEnv.FinishCreateInstance (Handle, "(J)V", new JValue (p0));
					return;
				}

				if (id_ctor_J == IntPtr.Zero)
					id_ctor_J = JNIEnv.GetMethodID (class_ref, "<init>", "(J)V");
				// NewObject returns a local reference, and TransferLocalRef lets SetHandle take
				// ownership of it.
				SetHandle (
					JNIEnv.NewObject (class_ref, id_ctor_J, new JValue (p0)),
					JniHandleOwnership.TransferLocalRef);

			} finally {
			}
		}


		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.norlavia.sdk.api']/class[@name='AudioBufferPtr']/constructor[@name='AudioBufferPtr' and count(parameter)=3 and parameter[1][@type='int'] and parameter[2][@type='java.nio.ByteBuffer'] and parameter[3][@type='int']]"
		[Register (".ctor", "(ILjava/nio/ByteBuffer;I)V", "")]
		public unsafe AudioBufferPtr (int p0, ByteBuffer p1, int p2)
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// Follows the same creation path as the long constructor; the int, ByteBuffer and int
			// arguments go to Java as JValues in that order.
			if (Handle != IntPtr.Zero)
				return;

			try {

				if (GetType () != typeof (AudioBufferPtr)) {
					SetHandle (
						JNIEnv.StartCreateInstance (GetType (), "(ILjava/nio/ByteBuffer;I)V", new JValue (p0), new JValue (p1), new JValue (p2)),
						JniHandleOwnership.TransferLocalRef);
					JNIEnv.FinishCreateInstance (Handle, "(ILjava/nio/ByteBuffer;I)V", new JValue (p0), new JValue (p1), new JValue (p2));
					return;
				}

				if (id_ctor_ILjava_nio_ByteBuffer_I == IntPtr.Zero)
					id_ctor_ILjava_nio_ByteBuffer_I = JNIEnv.GetMethodID (class_ref, "<init>", "(ILjava/nio/ByteBuffer;I)V");
				SetHandle (
					JNIEnv.NewObject (class_ref, id_ctor_ILjava_nio_ByteBuffer_I, new JValue (p0), new JValue (p1), new JValue (p2)),
					JniHandleOwnership.TransferLocalRef);

			} finally {
			}
		}


		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.norlavia.sdk.api']/class[@name='AudioBufferPtr']/constructor[@name='AudioBufferPtr' and count(parameter)=2 and parameter[1][@type='int'] and parameter[2][@type='int']]"
		[Register (".ctor", "(II)V", "")]
		public unsafe AudioBufferPtr (int p0, int p1)
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// Same creation path again, for the "(II)V" Java constructor.
			if (Handle != IntPtr.Zero)
				return;

			try {

				if (GetType () != typeof (AudioBufferPtr)) {
					SetHandle (
						JNIEnv.StartCreateInstance (GetType (), "(II)V", new JValue (p0), new JValue (p1)),
						JniHandleOwnership.TransferLocalRef);
					JNIEnv.FinishCreateInstance (Handle, "(II)V", new JValue (p0), new JValue (p1));
					return;
				}

				if (id_ctor_II == IntPtr.Zero)
					id_ctor_II = JNIEnv.GetMethodID (class_ref, "<init>", "(II)V");
				SetHandle (
					JNIEnv.NewObject (class_ref, id_ctor_II, new JValue (p0), new JValue (p1)),
					JniHandleOwnership.TransferLocalRef);

			} finally {
			}
		}

		/// <summary>
		/// Holds the marshaling delegate for copyData so it is created at most once;
		/// GetCopyData_Ljava_nio_ByteBuffer_IHandler is the handler named in the Register
		/// attribute.
		/// </summary>
		static Delegate cb_copyData_Ljava_nio_ByteBuffer_I;
#pragma warning disable 0169
		static Delegate GetCopyData_Ljava_nio_ByteBuffer_IHandler ()
		{
			if (cb_copyData_Ljava_nio_ByteBuffer_I == null)
				cb_copyData_Ljava_nio_ByteBuffer_I = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, int>) n_CopyData_Ljava_nio_ByteBuffer_I);
			return cb_copyData_Ljava_nio_ByteBuffer_I;
		}

		/// <summary>
		/// Runs when Java calls copyData on an object with a managed override. It wraps this object
		/// and the buffer with DoNotTransfer, because the references belong to the JNI call, then
		/// dispatches to CopyData virtually.
		/// </summary>
		static void n_CopyData_Ljava_nio_ByteBuffer_I (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, int p1)
		{
			AudioBufferPtr __this = global::Java.Lang.Object.GetObject<AudioBufferPtr> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			ByteBuffer p0 = global::Java.Lang.Object.GetObject<ByteBuffer> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.CopyData (p0, p1);
		}
#pragma warning restore 0169

		static IntPtr id_copyData_Ljava_nio_ByteBuffer_I;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.api']/class[@name='AudioBufferPtr']/method[@name='copyData' and count(parameter)=2 and parameter[1][@type='java.nio.ByteBuffer'] and parameter[2][@type='int']]"
		[Register ("copyData", "(Ljava/nio/ByteBuffer;I)V", "GetCopyData_Ljava_nio_ByteBuffer_IHandler")]
		public virtual unsafe void CopyData (ByteBuffer p0, int p1)
		{
			if (id_copyData_Ljava_nio_ByteBuffer_I == IntPtr.Zero)
				id_copyData_Ljava_nio_ByteBuffer_I = JNIEnv.GetMethodID (class_ref, "copyData", "(Ljava/nio/ByteBuffer;I)V");
			try {

				// For an exact AudioBufferPtr the Java method is called virtually. For a subclass
				// it is called nonvirtually on ThresholdClass, so Java runs the base copyData
				// instead of calling back into the managed override, which would recurse. That
				// branch looks up the method ID on every call.
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod (Handle, id_copyData_Ljava_nio_ByteBuffer_I, new JValue (p0), new JValue (p1));
				else
					JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "copyData", "(Ljava/nio/ByteBuffer;I)V"), new JValue (p0), new JValue (p1));
			} finally {
			}
		}

		static Delegate cb_data;
#pragma warning disable 0169
		static Delegate GetDataHandler ()
		{
			if (cb_data == null)
				cb_data = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_Data);
			return cb_data;
		}

		/// <summary>
		/// Turns the managed byte[] from Data into a new Java byte array and returns its handle to
		/// Java.
		/// </summary>
		static IntPtr n_Data (IntPtr jnienv, IntPtr native__this)
		{
			AudioBufferPtr __this = global::Java.Lang.Object.GetObject<AudioBufferPtr> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewArray (__this.Data ());
		}
#pragma warning restore 0169

		static IntPtr id_data;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.api']/class[@name='AudioBufferPtr']/method[@name='data' and count(parameter)=0]"
		[Register ("data", "()[B", "GetDataHandler")]
		public virtual unsafe byte[] Data ()
		{
			if (id_data == IntPtr.Zero)
				id_data = JNIEnv.GetMethodID (class_ref, "data", "()[B");
			try {

				// GetArray converts the Java byte[] returned by the call into a managed byte[],
				// and TransferLocalRef hands it the local reference the call returned.
				if (GetType () == ThresholdType)
					return (byte[]) JNIEnv.GetArray (JNIEnv.CallObjectMethod  (Handle, id_data), JniHandleOwnership.TransferLocalRef, typeof (byte));
				else
					return (byte[]) JNIEnv.GetArray (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "data", "()[B")), JniHandleOwnership.TransferLocalRef, typeof (byte));
			} finally {
			}
		}

		static Delegate cb_destroyNativeObj_J;
#pragma warning disable 0169
		static Delegate GetDestroyNativeObj_JHandler ()
		{
			if (cb_destroyNativeObj_J == null)
				cb_destroyNativeObj_J = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, long>) n_DestroyNativeObj_J);
			return cb_destroyNativeObj_J;
		}

		/// <summary>
		/// Forwards Java's destroyNativeObj call, with its long argument unchanged, to the managed
		/// DestroyNativeObj.
		/// </summary>
		static void n_DestroyNativeObj_J (IntPtr jnienv, IntPtr native__this, long p0)
		{
			AudioBufferPtr __this = global::Java.Lang.Object.GetObject<AudioBufferPtr> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.DestroyNativeObj (p0);
		}
#pragma warning restore 0169

		static IntPtr id_destroyNativeObj_J;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.api']/class[@name='AudioBufferPtr']/method[@name='destroyNativeObj' and count(parameter)=1 and parameter[1][@type='long']]"
		[Register ("destroyNativeObj", "(J)V", "GetDestroyNativeObj_JHandler")]
		public virtual unsafe void DestroyNativeObj (long p0)
		{
			if (id_destroyNativeObj_J == IntPtr.Zero)
				id_destroyNativeObj_J = JNIEnv.GetMethodID (class_ref, "destroyNativeObj", "(J)V");
			try {

				// Uses the same exact-type versus subclass dispatch as CopyData, passing the long
				// as the only argument.
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod (Handle, id_destroyNativeObj_J, new JValue (p0));
				else
					JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "destroyNativeObj", "(J)V"), new JValue (p0));
			} finally {
			}
		}

		static Delegate cb_generateSweepBuffer;
#pragma warning disable 0169
		static Delegate GetGenerateSweepBufferHandler ()
		{
			if (cb_generateSweepBuffer == null)
				cb_generateSweepBuffer = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GenerateSweepBuffer);
			return cb_generateSweepBuffer;
		}

		static IntPtr n_GenerateSweepBuffer (IntPtr jnienv, IntPtr native__this)
		{
			AudioBufferPtr __this = global::Java.Lang.Object.GetObject<AudioBufferPtr> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// ToLocalJniHandle gives Java a local handle to the Java peer of the managed result,
			// so the object crosses back as a Java reference.
			return JNIEnv.ToLocalJniHandle (__this.GenerateSweepBuffer ());
		}
#pragma warning restore 0169

		static IntPtr id_generateSweepBuffer;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.api']/class[@name='AudioBufferPtr']/method[@name='generateSweepBuffer' and count(parameter)=0]"
		[Register ("generateSweepBuffer", "()Lcom/norlavia/sdk/api/AudioBufferPtr;", "GetGenerateSweepBufferHandler")]
		public virtual unsafe global::Norlavia.AudioBufferPtr GenerateSweepBuffer ()
		{
			if (id_generateSweepBuffer == IntPtr.Zero)
				id_generateSweepBuffer = JNIEnv.GetMethodID (class_ref, "generateSweepBuffer", "()Lcom/norlavia/sdk/api/AudioBufferPtr;");
			try {

				// GetObject wraps the returned Java reference as an AudioBufferPtr and takes over
				// the local reference returned by the call.
				if (GetType () == ThresholdType)
					return GetObject<global::Norlavia.AudioBufferPtr> (JNIEnv.CallObjectMethod  (Handle, id_generateSweepBuffer), JniHandleOwnership.TransferLocalRef);
				else
					return GetObject<global::Norlavia.AudioBufferPtr> (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "generateSweepBuffer", "()Lcom/norlavia/sdk/api/AudioBufferPtr;")), JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}

		static Delegate cb_nGenerateSweepBuffer_J;
#pragma warning disable 0169
		static Delegate GetNGenerateSweepBuffer_JHandler ()
		{
			if (cb_nGenerateSweepBuffer_J == null)
				cb_nGenerateSweepBuffer_J = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, long, long>) n_NGenerateSweepBuffer_J);
			return cb_nGenerateSweepBuffer_J;
		}

		static long n_NGenerateSweepBuffer_J (IntPtr jnienv, IntPtr native__this, long p0)
		{
			AudioBufferPtr __this = global::Java.Lang.Object.GetObject<AudioBufferPtr> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The long argument and long result pass straight through; no conversion is needed for
			// primitive values.
			return __this.NGenerateSweepBuffer (p0);
		}
#pragma warning restore 0169

		static IntPtr id_nGenerateSweepBuffer_J;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.api']/class[@name='AudioBufferPtr']/method[@name='nGenerateSweepBuffer' and count(parameter)=1 and parameter[1][@type='long']]"
		[Register ("nGenerateSweepBuffer", "(J)J", "GetNGenerateSweepBuffer_JHandler")]
		public virtual unsafe long NGenerateSweepBuffer (long p0)
		{
			if (id_nGenerateSweepBuffer_J == IntPtr.Zero)
				id_nGenerateSweepBuffer_J = JNIEnv.GetMethodID (class_ref, "nGenerateSweepBuffer", "(J)J");
			try {

				// Same dispatch rule as the other methods, returning Java's long result directly.
				if (GetType () == ThresholdType)
					return JNIEnv.CallLongMethod (Handle, id_nGenerateSweepBuffer_J, new JValue (p0));
				else
					return JNIEnv.CallNonvirtualLongMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "nGenerateSweepBuffer", "(J)J"), new JValue (p0));
			} finally {
			}
		}

		static Delegate cb_replaceNativeObj_J;
#pragma warning disable 0169
		static Delegate GetReplaceNativeObj_JHandler ()
		{
			if (cb_replaceNativeObj_J == null)
				cb_replaceNativeObj_J = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, long>) n_ReplaceNativeObj_J);
			return cb_replaceNativeObj_J;
		}

		static void n_ReplaceNativeObj_J (IntPtr jnienv, IntPtr native__this, long p0)
		{
			AudioBufferPtr __this = global::Java.Lang.Object.GetObject<AudioBufferPtr> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Forwards Java's replaceNativeObj call, with its long argument, to the managed
			// ReplaceNativeObj.
			__this.ReplaceNativeObj (p0);
		}
#pragma warning restore 0169

		static IntPtr id_replaceNativeObj_J;

		static Delegate cb_size;
#pragma warning disable 0169
		static Delegate GetSizeHandler ()
		{
			if (cb_size == null)
				cb_size = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_Size);
			return cb_size;
		}

		static int n_Size (IntPtr jnienv, IntPtr native__this)
		{
			AudioBufferPtr __this = global::Java.Lang.Object.GetObject<AudioBufferPtr> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The int from the managed Size goes back to Java without conversion.
			return __this.Size ();
		}
#pragma warning restore 0169

		static IntPtr id_size;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.api']/class[@name='AudioBufferPtr']/method[@name='size' and count(parameter)=0]"
		[Register ("size", "()I", "GetSizeHandler")]
		public virtual unsafe int Size ()
		{
			if (id_size == IntPtr.Zero)
				id_size = JNIEnv.GetMethodID (class_ref, "size", "()I");
			try {

				// Exact type calls size virtually; a subclass calls ThresholdClass's size so a
				// managed override is not re-entered.
				if (GetType () == ThresholdType)
					return JNIEnv.CallIntMethod  (Handle, id_size);
				else
					return JNIEnv.CallNonvirtualIntMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "size", "()I"));
			} finally {
			}
		}

		static Delegate cb_write_Ljava_nio_ByteBuffer_I;
#pragma warning disable 0169
		static Delegate GetWrite_Ljava_nio_ByteBuffer_IHandler ()
		{
			if (cb_write_Ljava_nio_ByteBuffer_I == null)
				cb_write_Ljava_nio_ByteBuffer_I = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, int>) n_Write_Ljava_nio_ByteBuffer_I);
			return cb_write_Ljava_nio_ByteBuffer_I;
		}

		static void n_Write_Ljava_nio_ByteBuffer_I (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, int p1)
		{
			AudioBufferPtr __this = global::Java.Lang.Object.GetObject<AudioBufferPtr> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Both references come from the JNI call and stay owned by it; only wrappers are made
			// before dispatching to Write.
			ByteBuffer p0 = global::Java.Lang.Object.GetObject<ByteBuffer> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.Write (p0, p1);
		}
#pragma warning restore 0169

		static IntPtr id_write_Ljava_nio_ByteBuffer_I;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.api']/class[@name='AudioBufferPtr']/method[@name='write' and count(parameter)=2 and parameter[1][@type='java.nio.ByteBuffer'] and parameter[2][@type='int']]"
		[Register ("write", "(Ljava/nio/ByteBuffer;I)V", "GetWrite_Ljava_nio_ByteBuffer_IHandler")]
		public virtual unsafe void Write (ByteBuffer p0, int p1)
		{
			if (id_write_Ljava_nio_ByteBuffer_I == IntPtr.Zero)
				id_write_Ljava_nio_ByteBuffer_I = JNIEnv.GetMethodID (class_ref, "write", "(Ljava/nio/ByteBuffer;I)V");
			try {

				// Same dispatch rule as CopyData: virtual call for an exact AudioBufferPtr,
				// nonvirtual call on ThresholdClass for subclasses.
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod (Handle, id_write_Ljava_nio_ByteBuffer_I, new JValue (p0), new JValue (p1));
				else
					JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "write", "(Ljava/nio/ByteBuffer;I)V"), new JValue (p0), new JValue (p1));
			} finally {
			}
		}

	}
}
