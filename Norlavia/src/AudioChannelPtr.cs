/*
 * Exposes the Java class com.norlavia.sdk.api.AudioChannelPtr to .NET through JNI, in both
 * directions. Outgoing calls such as IsInputConnected, Disconnect and Name look up a JNI method ID
 * once, cache it in a static field, and invoke the Java method on Handle. They use a virtual call
 * for plain instances and a nonvirtual call when a managed subclass is involved. Incoming calls go
 * through static Get…Handler methods that build and cache delegates to n_ callbacks, which turn
 * raw JNI handles into managed wrappers and call the managed members. The nested IDataHandler
 * interface and its invoker let a Java-side handler object be used as a .NET interface.
 */
using System;
using Android.Runtime;

namespace Norlavia {

	// Metadata.xml XPath class reference: path="/api/package[@name='com.norlavia.sdk.api']/class[@name='AudioChannelPtr']"
	[global::Android.Runtime.Register ("com/norlavia/sdk/api/AudioChannelPtr", DoNotGenerateAcw=true)]
	public partial class AudioChannelPtr : JNIObject {
		/// <summary>
		/// Passed by ref to JNIEnv.FindClass, which fills it on the first lookup and returns the
		/// stored class reference afterwards, so the class is resolved once per process and shared
		/// by all instances.
		/// </summary>
		internal static IntPtr java_class_handle;

		static IntPtr id_ctor_Ljava_lang_String_ZIILcom_norlavia_sdk_api_AudioChannelPtr_IDataHandler_;
		static IntPtr id_ctor_Ljava_lang_String_ZII;
		static IntPtr id_ctor_JLjava_lang_String_;

		/// <summary>
		/// Wraps an already existing Java object; transfer tells the base class whether it takes
		/// over the JNI reference in javaReference or must make its own.
		/// </summary>
		protected AudioChannelPtr (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		/// <summary>
		/// Every method-ID lookup and every nonvirtual call in this class goes through this
		/// property, so the first access of any member triggers the class lookup.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/norlavia/sdk/api/AudioChannelPtr", ref java_class_handle);
			}
		}

		/// <summary>
		/// The Java class whose implementation the nonvirtual branches call; paired with
		/// ThresholdType in the dispatch test of each wrapper.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		/// <summary>
		/// Compared against GetType() in each wrapper: equality means the instance is exactly this
		/// binding type, not a managed subclass.
		/// </summary>
		protected override global::System.Type ThresholdType {
			get { return typeof (AudioChannelPtr); }
		}

		/// <summary>
		/// Static so the single delegate stays reachable for the life of the type; Java holds a
		/// native pointer to it once registered, and a collected delegate would leave that pointer
		/// dangling.
		/// </summary>
		static Delegate cb_isInputConnected;
#pragma warning disable 0169
		/// <summary>
		/// Named by the Register attribute on IsInputConnected; the runtime calls it when a managed
		/// subclass overrides the property, so Java calls to isInputConnected are routed to
		/// n_IsInputConnected.
		/// </summary>
		static Delegate GetIsInputConnectedHandler ()
		{
			if (cb_isInputConnected == null)
				cb_isInputConnected = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_IsInputConnected);
			return cb_isInputConnected;
		}

		/// <summary>
		/// Entry point from Java: resolves the managed peer for native__this and reads the property
		/// virtually, so a managed override answers the Java call.
		/// </summary>
		static bool n_IsInputConnected (IntPtr jnienv, IntPtr native__this)
		{
			// DoNotTransfer because the JNI reference belongs to the calling Java frame; the
			// wrapper must not delete it.
			global::Norlavia.AudioChannelPtr __this = global::Java.Lang.Object.GetObject<global::Norlavia.AudioChannelPtr> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.IsInputConnected;
		}
#pragma warning restore 0169

		static IntPtr id_isInputConnected;
		public virtual bool IsInputConnected {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.api']/class[@name='AudioChannelPtr']/method[@name='isInputConnected' and count(parameter)=0]"
			[Register ("isInputConnected", "()Z", "GetIsInputConnectedHandler")]
			get {
				// The descriptor ()Z means no parameters and a boolean result; the ID is looked up
				// on first use and reused by later calls on any instance.
				if (id_isInputConnected == IntPtr.Zero)
					id_isInputConnected = JNIEnv.GetMethodID (class_ref, "isInputConnected", "()Z");
				try {

					// For a plain AudioChannelPtr, GetType() equals ThresholdType and a normal
					// virtual call is made. For a subclass MyChannel calling
					// base.IsInputConnected, the types differ, so a nonvirtual call pins the Java
					// implementation; a virtual call would reach the override again and recurse.
					// That branch looks up its method ID on every call.
					if (GetType () == ThresholdType)
						return JNIEnv.CallBooleanMethod  (Handle, id_isInputConnected);
					else
						return JNIEnv.CallNonvirtualBooleanMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "isInputConnected", "()Z"));
				} finally {
				}
			}
		}

		/// <summary>
		/// Cached delegate for Java-to-managed calls of isOutputConnected, kept alive in a static
		/// field for the same reason as cb_isInputConnected.
		/// </summary>
		static Delegate cb_isOutputConnected;
#pragma warning disable 0169
		static Delegate GetIsOutputConnectedHandler ()
		{
			if (cb_isOutputConnected == null)
				cb_isOutputConnected = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_IsOutputConnected);
			return cb_isOutputConnected;
		}

		static bool n_IsOutputConnected (IntPtr jnienv, IntPtr native__this)
		{
			global::Norlavia.AudioChannelPtr __this = global::Java.Lang.Object.GetObject<global::Norlavia.AudioChannelPtr> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.IsOutputConnected;
		}
#pragma warning restore 0169

		static IntPtr id_isOutputConnected;
		/// <summary>
		/// Mirrors IsInputConnected: cached ()Z method ID, then a virtual or nonvirtual boolean
		/// call chosen by the ThresholdType test.
		/// </summary>
		public virtual bool IsOutputConnected {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.api']/class[@name='AudioChannelPtr']/method[@name='isOutputConnected' and count(parameter)=0]"
			[Register ("isOutputConnected", "()Z", "GetIsOutputConnectedHandler")]
			get {
				if (id_isOutputConnected == IntPtr.Zero)
					id_isOutputConnected = JNIEnv.GetMethodID (class_ref, "isOutputConnected", "()Z");
				try {

					if (GetType () == ThresholdType)
						return JNIEnv.CallBooleanMethod  (Handle, id_isOutputConnected);
					else
						return JNIEnv.CallNonvirtualBooleanMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "isOutputConnected", "()Z"));
				} finally {
				}
			}
		}

		/// <summary>
		/// One delegate for all instances, created on first request and reused afterwards.
		/// </summary>
		static Delegate cb_Connect_Lcom_norlavia_sdk_api_AudioChannelPtr_;
#pragma warning disable 0169
		static Delegate GetConnect_Lcom_norlavia_sdk_api_AudioChannelPtr_Handler ()
		{
			if (cb_Connect_Lcom_norlavia_sdk_api_AudioChannelPtr_ == null)
				cb_Connect_Lcom_norlavia_sdk_api_AudioChannelPtr_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_Connect_Lcom_norlavia_sdk_api_AudioChannelPtr_);
			return cb_Connect_Lcom_norlavia_sdk_api_AudioChannelPtr_;
		}

		/// <summary>
		/// The managed result of Connect is returned to Java as a JNI local reference from
		/// ToLocalJniHandle, which the Java caller's frame then owns.
		/// </summary>
		static IntPtr n_Connect_Lcom_norlavia_sdk_api_AudioChannelPtr_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Norlavia.AudioChannelPtr __this = global::Java.Lang.Object.GetObject<global::Norlavia.AudioChannelPtr> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The argument wrapper is resolved from the raw handle with DoNotTransfer, because
			// Java still owns that reference for the duration of the call.
			global::Norlavia.AudioChannelPtr p0 = global::Java.Lang.Object.GetObject<global::Norlavia.AudioChannelPtr> (native_p0, JniHandleOwnership.DoNotTransfer);
			IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.Connect (p0));
			return __ret;
		}
#pragma warning restore 0169

		static IntPtr id_Connect_Lcom_norlavia_sdk_api_AudioChannelPtr_;

		static Delegate cb_ConnectInput_Lcom_norlavia_sdk_api_AudioChannelPtr_;
#pragma warning disable 0169
		/// <summary>
		/// Same lazy pattern as the other handlers: the first call builds the delegate to
		/// n_ConnectInput…, and later calls return the cached one.
		/// </summary>
		static Delegate GetConnectInput_Lcom_norlavia_sdk_api_AudioChannelPtr_Handler ()
		{
			if (cb_ConnectInput_Lcom_norlavia_sdk_api_AudioChannelPtr_ == null)
				cb_ConnectInput_Lcom_norlavia_sdk_api_AudioChannelPtr_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_ConnectInput_Lcom_norlavia_sdk_api_AudioChannelPtr_);
			return cb_ConnectInput_Lcom_norlavia_sdk_api_AudioChannelPtr_;
		}

		/// <summary>
		/// Void callback: no result is converted back, so the Java caller gets nothing beyond any
		/// exception raised by the managed ConnectInput.
		/// </summary>
		static void n_ConnectInput_Lcom_norlavia_sdk_api_AudioChannelPtr_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Norlavia.AudioChannelPtr __this = global::Java.Lang.Object.GetObject<global::Norlavia.AudioChannelPtr> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Norlavia.AudioChannelPtr p0 = global::Java.Lang.Object.GetObject<global::Norlavia.AudioChannelPtr> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.ConnectInput (p0);
		}
#pragma warning restore 0169

		static IntPtr id_ConnectInput_Lcom_norlavia_sdk_api_AudioChannelPtr_;

		static Delegate cb_ConnectOutput_Lcom_norlavia_sdk_api_AudioChannelPtr_;
#pragma warning disable 0169
		static Delegate GetConnectOutput_Lcom_norlavia_sdk_api_AudioChannelPtr_Handler ()
		{
			if (cb_ConnectOutput_Lcom_norlavia_sdk_api_AudioChannelPtr_ == null)
				cb_ConnectOutput_Lcom_norlavia_sdk_api_AudioChannelPtr_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_ConnectOutput_Lcom_norlavia_sdk_api_AudioChannelPtr_);
			return cb_ConnectOutput_Lcom_norlavia_sdk_api_AudioChannelPtr_;
		}

		/// <summary>
		/// Java-to-managed path for ConnectOutput; the peer channel is resolved the same way as in
		/// the ConnectInput callback.
		/// </summary>
		static void n_ConnectOutput_Lcom_norlavia_sdk_api_AudioChannelPtr_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Norlavia.AudioChannelPtr __this = global::Java.Lang.Object.GetObject<global::Norlavia.AudioChannelPtr> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Norlavia.AudioChannelPtr p0 = global::Java.Lang.Object.GetObject<global::Norlavia.AudioChannelPtr> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.ConnectOutput (p0);
		}
#pragma warning restore 0169

		static IntPtr id_ConnectOutput_Lcom_norlavia_sdk_api_AudioChannelPtr_;

		static Delegate cb_DeliverData_Ljava_nio_ByteBuffer_I;
#pragma warning disable 0169
		static Delegate GetDeliverData_Ljava_nio_ByteBuffer_IHandler ()
		{
			if (cb_DeliverData_Ljava_nio_ByteBuffer_I == null)
				cb_DeliverData_Ljava_nio_ByteBuffer_I = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, int>) n_DeliverData_Ljava_nio_ByteBuffer_I);
			return cb_DeliverData_Ljava_nio_ByteBuffer_I;
		}

		/// <summary>
		/// The Java ByteBuffer is wrapped as a managed Java.Nio.ByteBuffer, while the int argument
		/// p1 crosses JNI as a primitive and is passed on unchanged.
		/// </summary>
		static void n_DeliverData_Ljava_nio_ByteBuffer_I (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, int p1)
		{
			global::Norlavia.AudioChannelPtr __this = global::Java.Lang.Object.GetObject<global::Norlavia.AudioChannelPtr> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Java.Nio.ByteBuffer p0 = global::Java.Lang.Object.GetObject<global::Java.Nio.ByteBuffer> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.DeliverData (p0, p1);
		}
#pragma warning restore 0169

		static IntPtr id_DeliverData_Ljava_nio_ByteBuffer_I;

		static Delegate cb_Disconnect;
#pragma warning disable 0169
		static Delegate GetDisconnectHandler ()
		{
			if (cb_Disconnect == null)
				cb_Disconnect = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_Disconnect);
			return cb_Disconnect;
		}

		/// <summary>
		/// Invokes the managed Disconnect, which may be an override in a managed subclass.
		/// </summary>
		static void n_Disconnect (IntPtr jnienv, IntPtr native__this)
		{
			global::Norlavia.AudioChannelPtr __this = global::Java.Lang.Object.GetObject<global::Norlavia.AudioChannelPtr> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.Disconnect ();
		}
#pragma warning restore 0169

		/// <summary>
		/// Static, so one lookup serves every instance; zero means not yet resolved.
		/// </summary>
		static IntPtr id_Disconnect;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.api']/class[@name='AudioChannelPtr']/method[@name='Disconnect' and count(parameter)=0]"
		[Register ("Disconnect", "()V", "GetDisconnectHandler")]
		public virtual unsafe void Disconnect ()
		{
			// The descriptor ()V means no parameters and no result.
			if (id_Disconnect == IntPtr.Zero)
				id_Disconnect = JNIEnv.GetMethodID (class_ref, "Disconnect", "()V");
			try {

				// Same dispatch choice as in IsInputConnected, with void calls: the nonvirtual
				// form keeps base.Disconnect() in an override from calling itself.
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_Disconnect);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "Disconnect", "()V"));
			} finally {
			}
		}

		static Delegate cb_DisconnectInput;
#pragma warning disable 0169
		static Delegate GetDisconnectInputHandler ()
		{
			if (cb_DisconnectInput == null)
				cb_DisconnectInput = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_DisconnectInput);
			return cb_DisconnectInput;
		}

		/// <summary>
		/// Callback for DisconnectInput; it only resolves the peer and forwards, so any behaviour
		/// comes from the managed member.
		/// </summary>
		static void n_DisconnectInput (IntPtr jnienv, IntPtr native__this)
		{
			global::Norlavia.AudioChannelPtr __this = global::Java.Lang.Object.GetObject<global::Norlavia.AudioChannelPtr> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.DisconnectInput ();
		}
#pragma warning restore 0169

		static IntPtr id_DisconnectInput;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.api']/class[@name='AudioChannelPtr']/method[@name='DisconnectInput' and count(parameter)=0]"
		[Register ("DisconnectInput", "()V", "GetDisconnectInputHandler")]
		public virtual unsafe void DisconnectInput ()
		{
			// Lazy lookup of the ()V method ID, shared by all instances once set.
			if (id_DisconnectInput == IntPtr.Zero)
				id_DisconnectInput = JNIEnv.GetMethodID (class_ref, "DisconnectInput", "()V");
			try {

				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_DisconnectInput);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "DisconnectInput", "()V"));
			} finally {
			}
		}

		static Delegate cb_DisconnectOutput;
#pragma warning disable 0169
		static Delegate GetDisconnectOutputHandler ()
		{
			if (cb_DisconnectOutput == null)
				cb_DisconnectOutput = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_DisconnectOutput);
			return cb_DisconnectOutput;
		}

		/// <summary>
		/// Callback for DisconnectOutput, forwarding to the managed member on the resolved peer.
		/// </summary>
		static void n_DisconnectOutput (IntPtr jnienv, IntPtr native__this)
		{
			global::Norlavia.AudioChannelPtr __this = global::Java.Lang.Object.GetObject<global::Norlavia.AudioChannelPtr> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.DisconnectOutput ();
		}
#pragma warning restore 0169

		static IntPtr id_DisconnectOutput;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.api']/class[@name='AudioChannelPtr']/method[@name='DisconnectOutput' and count(parameter)=0]"
		[Register ("DisconnectOutput", "()V", "GetDisconnectOutputHandler")]
		public virtual unsafe void DisconnectOutput ()
		{
			// Same cached-ID and virtual-or-nonvirtual pattern as DisconnectInput.
			if (id_DisconnectOutput == IntPtr.Zero)
				id_DisconnectOutput = JNIEnv.GetMethodID (class_ref, "DisconnectOutput", "()V");
			try {

				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_DisconnectOutput);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "DisconnectOutput", "()V"));
			} finally {
			}
		}

		static Delegate cb_RequestData_Lcom_norlavia_sdk_api_AudioBufferPtr_;
#pragma warning disable 0169
		static Delegate GetRequestData_Lcom_norlavia_sdk_api_AudioBufferPtr_Handler ()
		{
			if (cb_RequestData_Lcom_norlavia_sdk_api_AudioBufferPtr_ == null)
				cb_RequestData_Lcom_norlavia_sdk_api_AudioBufferPtr_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_RequestData_Lcom_norlavia_sdk_api_AudioBufferPtr_);
			return cb_RequestData_Lcom_norlavia_sdk_api_AudioBufferPtr_;
		}

		/// <summary>
		/// Unlike the channel callbacks, the argument here is resolved as an AudioBufferPtr, and
		/// the returned object goes back to Java as a local reference.
		/// </summary>
		static IntPtr n_RequestData_Lcom_norlavia_sdk_api_AudioBufferPtr_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Norlavia.AudioChannelPtr __this = global::Java.Lang.Object.GetObject<global::Norlavia.AudioChannelPtr> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Norlavia.AudioBufferPtr p0 = global::Java.Lang.Object.GetObject<global::Norlavia.AudioBufferPtr> (native_p0, JniHandleOwnership.DoNotTransfer);
			IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.RequestData (p0));
			return __ret;
		}
#pragma warning restore 0169

		static IntPtr id_RequestData_Lcom_norlavia_sdk_api_AudioBufferPtr_;

		static Delegate cb_SetDataHandler_Lcom_norlavia_sdk_api_AudioChannelPtr_IDataHandler_;
#pragma warning disable 0169
		static Delegate GetSetDataHandler_Lcom_norlavia_sdk_api_AudioChannelPtr_IDataHandler_Handler ()
		{
			if (cb_SetDataHandler_Lcom_norlavia_sdk_api_AudioChannelPtr_IDataHandler_ == null)
				cb_SetDataHandler_Lcom_norlavia_sdk_api_AudioChannelPtr_IDataHandler_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_SetDataHandler_Lcom_norlavia_sdk_api_AudioChannelPtr_IDataHandler_);
			return cb_SetDataHandler_Lcom_norlavia_sdk_api_AudioChannelPtr_IDataHandler_;
		}

		/// <summary>
		/// The managed SetDataHandler receives the handler as an IDataHandler, and its result is
		/// handed back to Java as a local reference.
		/// </summary>
		static IntPtr n_SetDataHandler_Lcom_norlavia_sdk_api_AudioChannelPtr_IDataHandler_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Norlavia.AudioChannelPtr __this = global::Java.Lang.Object.GetObject<global::Norlavia.AudioChannelPtr> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// If the Java object is not backed by a managed implementation, GetObject wraps it in
			// IDataHandlerInvoker, the invoker type named by the interface's Register attribute,
			// so the managed side can call HandleData on it.
			global::Norlavia.AudioChannelPtr.IDataHandler p0 = global::Java.Lang.Object.GetObject<global::Norlavia.AudioChannelPtr.IDataHandler> (native_p0, JniHandleOwnership.DoNotTransfer);
			IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.SetDataHandler (p0));
			return __ret;
		}
#pragma warning restore 0169

		static IntPtr id_SetDataHandler_Lcom_norlavia_sdk_api_AudioChannelPtr_IDataHandler_;

		static Delegate cb_SetDataWriter_Lcom_norlavia_sdk_api_AudioChannelPtr_IDataHandler_;
#pragma warning disable 0169
		static Delegate GetSetDataWriter_Lcom_norlavia_sdk_api_AudioChannelPtr_IDataHandler_Handler ()
		{
			if (cb_SetDataWriter_Lcom_norlavia_sdk_api_AudioChannelPtr_IDataHandler_ == null)
				cb_SetDataWriter_Lcom_norlavia_sdk_api_AudioChannelPtr_IDataHandler_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_SetDataWriter_Lcom_norlavia_sdk_api_AudioChannelPtr_IDataHandler_);
			return cb_SetDataWriter_Lcom_norlavia_sdk_api_AudioChannelPtr_IDataHandler_;
		}

		/// <summary>
		/// Same conversions as the SetDataHandler callback: an IDataHandler argument in, a JNI
		/// local reference out.
		/// </summary>
		static IntPtr n_SetDataWriter_Lcom_norlavia_sdk_api_AudioChannelPtr_IDataHandler_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Norlavia.AudioChannelPtr __this = global::Java.Lang.Object.GetObject<global::Norlavia.AudioChannelPtr> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Norlavia.AudioChannelPtr.IDataHandler p0 = global::Java.Lang.Object.GetObject<global::Norlavia.AudioChannelPtr.IDataHandler> (native_p0, JniHandleOwnership.DoNotTransfer);
			IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.SetDataWriter (p0));
			return __ret;
		}
#pragma warning restore 0169

		static IntPtr id_SetDataWriter_Lcom_norlavia_sdk_api_AudioChannelPtr_IDataHandler_;

		static Delegate cb_WillDeliverDataTo_Lcom_norlavia_sdk_api_AudioChannelPtr_;
#pragma warning disable 0169
		static Delegate GetWillDeliverDataTo_Lcom_norlavia_sdk_api_AudioChannelPtr_Handler ()
		{
			if (cb_WillDeliverDataTo_Lcom_norlavia_sdk_api_AudioChannelPtr_ == null)
				cb_WillDeliverDataTo_Lcom_norlavia_sdk_api_AudioChannelPtr_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_WillDeliverDataTo_Lcom_norlavia_sdk_api_AudioChannelPtr_);
			return cb_WillDeliverDataTo_Lcom_norlavia_sdk_api_AudioChannelPtr_;
		}

		/// <summary>
		/// Takes another channel from Java, resolves it to its managed wrapper, and returns the
		/// managed result as a local reference.
		/// </summary>
		static IntPtr n_WillDeliverDataTo_Lcom_norlavia_sdk_api_AudioChannelPtr_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Norlavia.AudioChannelPtr __this = global::Java.Lang.Object.GetObject<global::Norlavia.AudioChannelPtr> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Norlavia.AudioChannelPtr p0 = global::Java.Lang.Object.GetObject<global::Norlavia.AudioChannelPtr> (native_p0, JniHandleOwnership.DoNotTransfer);
			IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.WillDeliverDataTo (p0));
			return __ret;
		}
#pragma warning restore 0169

		static IntPtr id_WillDeliverDataTo_Lcom_norlavia_sdk_api_AudioChannelPtr_;

		static Delegate cb_WillReceiveDataFrom_Lcom_norlavia_sdk_api_AudioChannelPtr_;
#pragma warning disable 0169
		static Delegate GetWillReceiveDataFrom_Lcom_norlavia_sdk_api_AudioChannelPtr_Handler ()
		{
			if (cb_WillReceiveDataFrom_Lcom_norlavia_sdk_api_AudioChannelPtr_ == null)
				cb_WillReceiveDataFrom_Lcom_norlavia_sdk_api_AudioChannelPtr_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_WillReceiveDataFrom_Lcom_norlavia_sdk_api_AudioChannelPtr_);
			return cb_WillReceiveDataFrom_Lcom_norlavia_sdk_api_AudioChannelPtr_;
		}

		/// <summary>
		/// Counterpart of the WillDeliverDataTo callback with identical argument and result
		/// handling.
		/// </summary>
		static IntPtr n_WillReceiveDataFrom_Lcom_norlavia_sdk_api_AudioChannelPtr_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Norlavia.AudioChannelPtr __this = global::Java.Lang.Object.GetObject<global::Norlavia.AudioChannelPtr> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Norlavia.AudioChannelPtr p0 = global::Java.Lang.Object.GetObject<global::Norlavia.AudioChannelPtr> (native_p0, JniHandleOwnership.DoNotTransfer);
			IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.WillReceiveDataFrom (p0));
			return __ret;
		}
#pragma warning restore 0169

		static IntPtr id_WillReceiveDataFrom_Lcom_norlavia_sdk_api_AudioChannelPtr_;

		static Delegate cb_destroyNativeObj_J;
#pragma warning disable 0169
		static Delegate GetDestroyNativeObj_JHandler ()
		{
			if (cb_destroyNativeObj_J == null)
				cb_destroyNativeObj_J = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, long>) n_DestroyNativeObj_J);
			return cb_destroyNativeObj_J;
		}

		/// <summary>
		/// The Java long argument arrives as a C# long and is passed through as is to
		/// DestroyNativeObj.
		/// </summary>
		static void n_DestroyNativeObj_J (IntPtr jnienv, IntPtr native__this, long p0)
		{
			global::Norlavia.AudioChannelPtr __this = global::Java.Lang.Object.GetObject<global::Norlavia.AudioChannelPtr> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.DestroyNativeObj (p0);
		}
#pragma warning restore 0169

		static IntPtr id_destroyNativeObj_J;

		static Delegate cb_generateSweepBuffer_Lcom_norlavia_sdk_api_AudioBufferPtr_;
#pragma warning disable 0169
		static Delegate GetGenerateSweepBuffer_Lcom_norlavia_sdk_api_AudioBufferPtr_Handler ()
		{
			if (cb_generateSweepBuffer_Lcom_norlavia_sdk_api_AudioBufferPtr_ == null)
				cb_generateSweepBuffer_Lcom_norlavia_sdk_api_AudioBufferPtr_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_GenerateSweepBuffer_Lcom_norlavia_sdk_api_AudioBufferPtr_);
			return cb_generateSweepBuffer_Lcom_norlavia_sdk_api_AudioBufferPtr_;
		}

		/// <summary>
		/// Resolves the AudioBufferPtr argument, calls the managed GenerateSweepBuffer, and
		/// converts its result to a JNI local reference for Java.
		/// </summary>
		static IntPtr n_GenerateSweepBuffer_Lcom_norlavia_sdk_api_AudioBufferPtr_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Norlavia.AudioChannelPtr __this = global::Java.Lang.Object.GetObject<global::Norlavia.AudioChannelPtr> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Norlavia.AudioBufferPtr p0 = global::Java.Lang.Object.GetObject<global::Norlavia.AudioBufferPtr> (native_p0, JniHandleOwnership.DoNotTransfer);
			IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.GenerateSweepBuffer (p0));
			return __ret;
		}
#pragma warning restore 0169

		static IntPtr id_generateSweepBuffer_Lcom_norlavia_sdk_api_AudioBufferPtr_;

		static Delegate cb_name;
#pragma warning disable 0169
		static Delegate GetNameHandler ()
		{
			if (cb_name == null)
				cb_name = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_Name);
			return cb_name;
		}

		/// <summary>
		/// Callback for name(): the managed string is not a Java object, so it is converted with
		/// JNIEnv.NewString into a new Java string reference that is returned.
		/// </summary>
		static IntPtr n_Name (IntPtr jnienv, IntPtr native__this)
		{
			global::Norlavia.AudioChannelPtr __this = global::Java.Lang.Object.GetObject<global::Norlavia.AudioChannelPtr> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.Name ());
		}
#pragma warning restore 0169

		/// <summary>
		/// Shared cache for the ()Ljava/lang/String; method ID of name.
		/// </summary>
		static IntPtr id_name;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.api']/class[@name='AudioChannelPtr']/method[@name='name' and count(parameter)=0]"
		[Register ("name", "()Ljava/lang/String;", "GetNameHandler")]
		public virtual unsafe string Name ()
		{
			if (id_name == IntPtr.Zero)
				id_name = JNIEnv.GetMethodID (class_ref, "name", "()Ljava/lang/String;");
			try {

				// TransferLocalRef lets GetString take ownership of the local reference from the
				// call, convert it to a .NET string and delete it, so repeated calls do not pile
				// up local references.
				if (GetType () == ThresholdType)
					return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_name), JniHandleOwnership.TransferLocalRef);
				else
					return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "name", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}

		// Metadata.xml XPath interface reference: path="/api/package[@name='com.norlavia.sdk.api']/class[@name='AudioChannelPtr']/interface[@name='AudioChannelPtr.IDataHandler']"
		[Register ("com/norlavia/sdk/api/AudioChannelPtr$IDataHandler", "", "Norlavia.AudioChannelPtr/IDataHandlerInvoker")]
		public interface IDataHandler : IJavaObject, IDisposable {

			// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.api']/class[@name='AudioChannelPtr']/interface[@name='AudioChannelPtr.IDataHandler']/method[@name='HandleData' and count(parameter)=1 and parameter[1][@type='com.norlavia.sdk.api.AudioBufferPtr']]"
			[Register ("HandleData", "(Lcom/norlavia/sdk/api/AudioBufferPtr;)Lcom/norlavia/sdk/api/AudioBufferPtr;", "GetHandleData_Lcom_norlavia_sdk_api_AudioBufferPtr_Handler:Norlavia.AudioChannelPtr/IDataHandlerInvoker, Norlavia.Android")]
			AudioBufferPtr HandleData (AudioBufferPtr p0);

		}

		[global::Android.Runtime.Register ("com/norlavia/sdk/api/AudioChannelPtr$IDataHandler", DoNotGenerateAcw=true)]
		internal partial class IDataHandlerInvoker : global::Java.Lang.Object, IDataHandler {
			/// <summary>
			/// Per-instance global reference to the runtime class of the wrapped Java object, which
			/// may be any implementation of the interface; it serves as this invoker's
			/// ThresholdClass.
			/// </summary>
			IntPtr class_ref;

			/// <summary>
			/// Validate runs before the base constructor stores the handle, so a handle of the
			/// wrong Java type fails with InvalidCastException and is never wrapped.
			/// </summary>
			public IDataHandlerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
			{
				// GetObjectClass yields a local reference valid only in the current JNI frame;
				// promoting it to a global reference keeps it usable across calls, and the local
				// one is deleted at once to free its slot.
				IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
				this.class_ref = JNIEnv.NewGlobalRef (local_ref);
				JNIEnv.DeleteLocalRef (local_ref);
			}

			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			protected override global::System.Type ThresholdType {
				get { return typeof (IDataHandlerInvoker); }
			}

			/// <summary>
			/// Resolves a raw handle to the managed IDataHandler, reusing an existing peer or
			/// creating an invoker as registered for the interface.
			/// </summary>
			public static IDataHandler GetObject (IntPtr handle, JniHandleOwnership transfer)
			{
				return global::Java.Lang.Object.GetObject<AudioChannelPtr.IDataHandler> (handle, transfer);
			}

			static IntPtr Validate (IntPtr handle)
			{
				// Checks the handle against the interface class loaded in java_class_ref; the
				// exception message names the actual Java class of the instance.
				if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
					throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
							JNIEnv.GetClassNameFromInstance (handle), "com.norlavia.sdk.api.AudioChannelPtr.IDataHandler"));
				return handle;
			}

			/// <summary>
			/// Releases the global class reference taken in the constructor before the base class
			/// releases the object handle.
			/// </summary>
			protected override void Dispose (bool disposing)
			{
				if (this.class_ref != IntPtr.Zero)
					JNIEnv.DeleteGlobalRef (this.class_ref);
				// Zeroing the field makes a second Dispose, for example from the finalizer after
				// an explicit Dispose, skip DeleteGlobalRef instead of freeing the same reference
				// twice.
				this.class_ref = IntPtr.Zero;
				base.Dispose (disposing);
			}

			/// <summary>
			/// Initialised once when the type is first used and shared by all invokers for the
			/// instance check in Validate.
			/// </summary>
			static IntPtr java_class_ref = JNIEnv.FindClass ("com/norlavia/sdk/api/AudioChannelPtr$IDataHandler");

			static Delegate cb_HandleData_Lcom_norlavia_sdk_api_AudioBufferPtr_;
#pragma warning disable 0169
			/// <summary>
			/// Named in the Register attribute on IDataHandler.HandleData; it provides the delegate
			/// through which Java calls reach a managed IDataHandler implementation.
			/// </summary>
			static Delegate GetHandleData_Lcom_norlavia_sdk_api_AudioBufferPtr_Handler ()
			{
				if (cb_HandleData_Lcom_norlavia_sdk_api_AudioBufferPtr_ == null)
					cb_HandleData_Lcom_norlavia_sdk_api_AudioBufferPtr_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_HandleData_Lcom_norlavia_sdk_api_AudioBufferPtr_);
				return cb_HandleData_Lcom_norlavia_sdk_api_AudioBufferPtr_;
			}

			/// <summary>
			/// Resolves the managed handler behind native__this, passes the wrapped AudioBufferPtr
			/// to its HandleData, and returns the resulting buffer to Java as a local reference.
			/// </summary>
			static IntPtr n_HandleData_Lcom_norlavia_sdk_api_AudioBufferPtr_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
			{
				global::Norlavia.AudioChannelPtr.IDataHandler __this = global::Java.Lang.Object.GetObject<global::Norlavia.AudioChannelPtr.IDataHandler> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				global::Norlavia.AudioBufferPtr p0 = global::Java.Lang.Object.GetObject<global::Norlavia.AudioBufferPtr> (native_p0, JniHandleOwnership.DoNotTransfer);
				IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.HandleData (p0));
				return __ret;
			}
#pragma warning restore 0169

#pragma warning disable 0649
			IntPtr id_HandleData_Lcom_norlavia_sdk_api_AudioBufferPtr_;
#pragma warning restore 0649
		}
	}
}
