/*
 * Wraps a Java object that implements the Messaging interface so that managed code can call it
 * through JNI. It also provides static callbacks that let Java calls reach a managed IMessaging
 * implementation. Each outbound member looks up its JNI method ID on first use and caches it. The
 * lookup runs against class_ref, the runtime class of the wrapped instance. The member then calls
 * that method on the object's handle, with each argument boxed as a JValue. Each inbound n_ method
 * maps the raw receiver and argument references to managed objects without taking ownership, then
 * forwards the call. The constructor validates the handle and pins class_ref as a global reference
 * before any call can be made, and Dispose releases it.
 */
using System;
using Android.Runtime;

namespace Norlavia {
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='Messaging']"
	[Register ("com/norlavia/sdk/interfaces/Messaging", DoNotGenerateAcw=true)]
	internal class IMessagingInvoker : global::Java.Lang.Object, global::Norlavia.IMessaging {

		/// <summary>
		/// Global reference to the wrapped object's runtime class. It is created in the constructor
		/// and deleted in Dispose. Every method-ID lookup below resolves against it, so it must be
		/// nonzero whenever a call is made.
		/// </summary>
		IntPtr class_ref;

		/// <summary>
		/// Cached JNI method ID, where IntPtr.Zero means it has not been looked up yet. These id_
		/// fields belong to each instance, so every new invoker repeats each lookup once, on its
		/// first use.
		/// </summary>
		IntPtr id_isConnected;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='Messaging']/method[@name='isConnected' and count(parameter)=0]"
		public bool IsConnected {
			get {
				// On the first call this resolves "isConnected" with signature "()Z", which takes
				// no arguments and returns a boolean. Later calls reuse the stored ID.
				if (id_isConnected == IntPtr.Zero)
					id_isConnected = JNIEnv.GetMethodID (class_ref, "isConnected", "()Z");
				// The cast to Java.Lang.Object selects the base Handle of the wrapped Java object,
				// which is the receiver of the call.
				return JNIEnv.CallBooleanMethod (((global::Java.Lang.Object) this).Handle, id_isConnected);
			}
		}

		/// <summary>
		/// Holds the cached ID for connect(). It follows the same lazy, per-instance caching as
		/// id_isConnected.
		/// </summary>
		IntPtr id_connect;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='Messaging']/method[@name='connect' and count(parameter)=0]"
		public void Connect ()
		{
			// The "()V" signature means no arguments and a void return.
			if (id_connect == IntPtr.Zero)
				id_connect = JNIEnv.GetMethodID (class_ref, "connect", "()V");
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_connect);
		}

		/// <summary>
		/// Holds the cached ID for disconnect(), resolved once per instance like the others.
		/// </summary>
		IntPtr id_disconnect;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='Messaging']/method[@name='disconnect' and count(parameter)=0]"
		public void Disconnect ()
		{
			if (id_disconnect == IntPtr.Zero)
				id_disconnect = JNIEnv.GetMethodID (class_ref, "disconnect", "()V");
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_disconnect);
		}

		/// <summary>
		/// The long name encodes the Java parameter types, so each overload of a method would get
		/// its own cache field.
		/// </summary>
		IntPtr id_sendAcknowledgement_Lcom_norlavia_sdk_interfaces_Messaging_MessageAcknowledgeState_Lcom_norlavia_sdk_api_Message_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='Messaging']/method[@name='sendAcknowledgement' and count(parameter)=3 and parameter[1]/@type='com.norlavia.sdk.interfaces.Messaging.MessageAcknowledgeState' and parameter[2]/@type='com.norlavia.sdk.api.Message' and parameter[3]/@type='com.norlavia.sdk.interfaces.norlaViaSdkResultListener']"
		public void SendAcknowledgement (global::Norlavia.MessagingMessageAcknowledgeState p0, global::Norlavia.Message p1, global::Norlavia.INorlaViaSdkResultListener p2)
		{
			// In the signature, "Messaging$MessageAcknowledgeState" is the JNI form of the enum
			// nested in Messaging. The argument order is state, message, listener.
			if (id_sendAcknowledgement_Lcom_norlavia_sdk_interfaces_Messaging_MessageAcknowledgeState_Lcom_norlavia_sdk_api_Message_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_ == IntPtr.Zero)
				id_sendAcknowledgement_Lcom_norlavia_sdk_interfaces_Messaging_MessageAcknowledgeState_Lcom_norlavia_sdk_api_Message_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_ = JNIEnv.GetMethodID (class_ref, "sendAcknowledgement", "(Lcom/norlavia/sdk/interfaces/Messaging$MessageAcknowledgeState;Lcom/norlavia/sdk/api/Message;Lcom/norlavia/sdk/interfaces/norlaViaSdkResultListener;)V");
			// Each JValue carries the JNI reference of its argument. The three values must stay in
			// the same order as the signature string, or the call will not match the looked-up
			// method.
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_sendAcknowledgement_Lcom_norlavia_sdk_interfaces_Messaging_MessageAcknowledgeState_Lcom_norlavia_sdk_api_Message_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_, new JValue (p0), new JValue (p1), new JValue (p2));
		}

		/// <summary>
		/// Holds the cached ID for the two-argument sendMessage overload.
		/// </summary>
		IntPtr id_sendMessage_Lcom_norlavia_sdk_api_Message_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='Messaging']/method[@name='sendMessage' and count(parameter)=2 and parameter[1]/@type='com.norlavia.sdk.api.Message' and parameter[2]/@type='com.norlavia.sdk.interfaces.norlaViaSdkResultListener']"
		public void SendMessage (global::Norlavia.Message p0, global::Norlavia.INorlaViaSdkResultListener p1)
		{
			if (id_sendMessage_Lcom_norlavia_sdk_api_Message_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_ == IntPtr.Zero)
				id_sendMessage_Lcom_norlavia_sdk_api_Message_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_ = JNIEnv.GetMethodID (class_ref, "sendMessage", "(Lcom/norlavia/sdk/api/Message;Lcom/norlavia/sdk/interfaces/norlaViaSdkResultListener;)V");
			// The arguments are the message and then the listener, matching the
			// "(Lcom/norlavia/sdk/api/Message;L...norlaViaSdkResultListener;)V" signature.
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_sendMessage_Lcom_norlavia_sdk_api_Message_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_, new JValue (p0), new JValue (p1));
		}

		/// <summary>
		/// Holds the cached ID for setListener, keyed by its single MessagingListener parameter.
		/// </summary>
		IntPtr id_setListener_Lcom_norlavia_sdk_interfaces_MessagingListener_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='Messaging']/method[@name='setListener' and count(parameter)=1 and parameter[1]/@type='com.norlavia.sdk.interfaces.MessagingListener']"
		public void SetListener (global::Norlavia.IMessagingListener p0)
		{
			if (id_setListener_Lcom_norlavia_sdk_interfaces_MessagingListener_ == IntPtr.Zero)
				id_setListener_Lcom_norlavia_sdk_interfaces_MessagingListener_ = JNIEnv.GetMethodID (class_ref, "setListener", "(Lcom/norlavia/sdk/interfaces/MessagingListener;)V");
			// Passes the listener's JNI reference to the Java object.
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_setListener_Lcom_norlavia_sdk_interfaces_MessagingListener_, new JValue (p0));
		}

		/// <summary>
		/// The cb_ fields are static and so are shared by all instances. Each is created on the
		/// first request and then reused.
		/// </summary>
		static Delegate cb_isConnected;
#pragma warning disable 0169
		/// <summary>
		/// Creates the delegate around n_IsConnected once and returns the cached copy after that.
		/// The Func cast fixes the native shape: two IntPtr values (the JNI environment and the
		/// receiver) in, and a bool out.
		/// </summary>
		static Delegate GetIsConnectedHandler ()
		{
			if (cb_isConnected == null)
				cb_isConnected = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_IsConnected);
			return cb_isConnected;
		}

		/// <summary>
		/// Entry point for a Java call to isConnected on an object backed by a managed IMessaging.
		/// The managed property's value is returned to Java.
		/// </summary>
		static bool n_IsConnected (IntPtr jnienv, IntPtr native__this)
		{
			// DoNotTransfer is used because the receiver reference belongs to the current JNI
			// call. The wrapper must neither keep nor free it.
			global::Norlavia.IMessaging __this = global::Java.Lang.Object.GetObject<global::Norlavia.IMessaging> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.IsConnected;
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached delegate for n_Connect, shared across instances.
		/// </summary>
		static Delegate cb_connect;
#pragma warning disable 0169
		/// <summary>
		/// The Action&lt;IntPtr, IntPtr&gt; cast matches a void, no-argument Java method: it takes
		/// only the environment and receiver.
		/// </summary>
		static Delegate GetConnectHandler ()
		{
			if (cb_connect == null)
				cb_connect = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_Connect);
			return cb_connect;
		}

		/// <summary>
		/// Maps the Java receiver to its managed implementation and runs Connect on it.
		/// </summary>
		static void n_Connect (IntPtr jnienv, IntPtr native__this)
		{
			global::Norlavia.IMessaging __this = global::Java.Lang.Object.GetObject<global::Norlavia.IMessaging> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.Connect ();
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached delegate for n_Disconnect, shared across instances.
		/// </summary>
		static Delegate cb_disconnect;
#pragma warning disable 0169
		static Delegate GetDisconnectHandler ()
		{
			if (cb_disconnect == null)
				cb_disconnect = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_Disconnect);
			return cb_disconnect;
		}

		/// <summary>
		/// Same shape as n_Connect, but forwards to Disconnect.
		/// </summary>
		static void n_Disconnect (IntPtr jnienv, IntPtr native__this)
		{
			global::Norlavia.IMessaging __this = global::Java.Lang.Object.GetObject<global::Norlavia.IMessaging> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.Disconnect ();
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached delegate for the three-argument acknowledgement callback.
		/// </summary>
		static Delegate cb_sendAcknowledgement_Lcom_norlavia_sdk_interfaces_Messaging_MessageAcknowledgeState_Lcom_norlavia_sdk_api_Message_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_;
#pragma warning disable 0169
		/// <summary>
		/// The delegate type has five IntPtr parameters: the environment, the receiver, and one raw
		/// reference for each of the three Java arguments.
		/// </summary>
		static Delegate GetSendAcknowledgement_Lcom_norlavia_sdk_interfaces_Messaging_MessageAcknowledgeState_Lcom_norlavia_sdk_api_Message_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_Handler ()
		{
			if (cb_sendAcknowledgement_Lcom_norlavia_sdk_interfaces_Messaging_MessageAcknowledgeState_Lcom_norlavia_sdk_api_Message_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_ == null)
				cb_sendAcknowledgement_Lcom_norlavia_sdk_interfaces_Messaging_MessageAcknowledgeState_Lcom_norlavia_sdk_api_Message_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr>) n_SendAcknowledgement_Lcom_norlavia_sdk_interfaces_Messaging_MessageAcknowledgeState_Lcom_norlavia_sdk_api_Message_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_);
			return cb_sendAcknowledgement_Lcom_norlavia_sdk_interfaces_Messaging_MessageAcknowledgeState_Lcom_norlavia_sdk_api_Message_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_;
		}

		/// <summary>
		/// Each argument arrives as a raw JNI reference and is mapped to its managed wrapper. The
		/// mapping keeps the Java signature's order: state, message, listener.
		/// </summary>
		static void n_SendAcknowledgement_Lcom_norlavia_sdk_interfaces_Messaging_MessageAcknowledgeState_Lcom_norlavia_sdk_api_Message_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1, IntPtr native_p2)
		{
			global::Norlavia.IMessaging __this = global::Java.Lang.Object.GetObject<global::Norlavia.IMessaging> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// This overload of GetObject takes no jnienv. Like the receiver, each argument is
			// wrapped without taking ownership of its reference.
			global::Norlavia.MessagingMessageAcknowledgeState p0 = global::Java.Lang.Object.GetObject<global::Norlavia.MessagingMessageAcknowledgeState> (native_p0, JniHandleOwnership.DoNotTransfer);
			global::Norlavia.Message p1 = global::Java.Lang.Object.GetObject<global::Norlavia.Message> (native_p1, JniHandleOwnership.DoNotTransfer);
			global::Norlavia.INorlaViaSdkResultListener p2 = global::Java.Lang.Object.GetObject<global::Norlavia.INorlaViaSdkResultListener> (native_p2, JniHandleOwnership.DoNotTransfer);
			__this.SendAcknowledgement (p0, p1, p2);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached delegate for the two-argument sendMessage callback.
		/// </summary>
		static Delegate cb_sendMessage_Lcom_norlavia_sdk_api_Message_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_;
#pragma warning disable 0169
		static Delegate GetSendMessage_Lcom_norlavia_sdk_api_Message_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_Handler ()
		{
			if (cb_sendMessage_Lcom_norlavia_sdk_api_Message_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_ == null)
				cb_sendMessage_Lcom_norlavia_sdk_api_Message_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_SendMessage_Lcom_norlavia_sdk_api_Message_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_);
			return cb_sendMessage_Lcom_norlavia_sdk_api_Message_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_;
		}

		/// <summary>
		/// Maps the message and listener references in order and forwards them to the managed
		/// SendMessage.
		/// </summary>
		static void n_SendMessage_Lcom_norlavia_sdk_api_Message_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			global::Norlavia.IMessaging __this = global::Java.Lang.Object.GetObject<global::Norlavia.IMessaging> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Norlavia.Message p0 = global::Java.Lang.Object.GetObject<global::Norlavia.Message> (native_p0, JniHandleOwnership.DoNotTransfer);
			global::Norlavia.INorlaViaSdkResultListener p1 = global::Java.Lang.Object.GetObject<global::Norlavia.INorlaViaSdkResultListener> (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.SendMessage (p0, p1);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached delegate for the setListener callback.
		/// </summary>
		static Delegate cb_setListener_Lcom_norlavia_sdk_interfaces_MessagingListener_;
#pragma warning disable 0169
		static Delegate GetSetListener_Lcom_norlavia_sdk_interfaces_MessagingListener_Handler ()
		{
			if (cb_setListener_Lcom_norlavia_sdk_interfaces_MessagingListener_ == null)
				cb_setListener_Lcom_norlavia_sdk_interfaces_MessagingListener_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetListener_Lcom_norlavia_sdk_interfaces_MessagingListener_);
			return cb_setListener_Lcom_norlavia_sdk_interfaces_MessagingListener_;
		}

		/// <summary>
		/// Wraps the incoming listener reference as an IMessagingListener before handing it to the
		/// managed SetListener.
		/// </summary>
		static void n_SetListener_Lcom_norlavia_sdk_interfaces_MessagingListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Norlavia.IMessaging __this = global::Java.Lang.Object.GetObject<global::Norlavia.IMessaging> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Norlavia.IMessagingListener p0 = global::Java.Lang.Object.GetObject<global::Norlavia.IMessagingListener> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.SetListener (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// Resolved once, when the type is initialized. Validate uses it to type-check incoming
		/// handles. It is separate from the per-instance class_ref.
		/// </summary>
		static IntPtr java_class_ref = JNIEnv.FindClass ("com/norlavia/sdk/interfaces/Messaging");

		/// <summary>
		/// Reported to the Java.Lang.Object base as the Java class for this binding. Here that is
		/// the wrapped instance's runtime class, not the interface itself.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (IMessagingInvoker); }
		}

		/// <summary>
		/// Validate runs inside the base-constructor argument list. A handle that is not a
		/// Messaging instance therefore throws before the base class takes ownership of it.
		/// </summary>
		public IMessagingInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// GetObjectClass returns a local reference. It is promoted to a global one so that it
			// outlives the current JNI frame, and the local reference is then deleted right away.
			IntPtr local_ref = JNIEnv.GetObjectClass (((global::Java.Lang.Object) this).Handle);
			class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		/// <summary>
		/// The "new" modifier hides the base GetObject. It maps a raw handle to an IMessaging
		/// through the runtime lookup, using the given ownership.
		/// </summary>
		public static new global::Norlavia.IMessaging GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<global::Norlavia.IMessaging> (handle, transfer);
		}

		/// <summary>
		/// For example, a handle whose class does not implement Messaging throws an
		/// InvalidCastException. The message names the handle's actual Java class and the expected
		/// interface.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
							JNIEnv.GetClassNameFromInstance (handle), "com.norlavia.sdk.interfaces.Messaging"));
			return handle;
		}

		/// <summary>
		/// The global class reference is deleted only if set, then zeroed, so a second Dispose will
		/// not delete it again. The base disposal then releases the object handle itself.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

	}
}
