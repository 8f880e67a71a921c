/*
 * Exposes a Java client object to .NET over JNI. Managed code can read the client's sub-service
 * objects (AV chat, account, messaging, push), its authorization and SSL peer verification flags,
 * and the shared instance. Each call looks up a JNI method ID once against the lazily found Java
 * class, caches it in a static field, and invokes it. Most members also have a static n_ callback
 * and a Get…Handler that builds and caches a delegate, which lets Java call back into managed
 * overrides. Whether a getter dispatches virtually or non-virtually depends on whether the runtime
 * type is exactly NorlaViaClient.
 */
using System;
using Android.Runtime;

namespace Norlavia {

	// Metadata.xml XPath class reference: path="/api/package[@name='com.norlavia.sdk.api']/class[@name='norlaViaClient']"
	[global::Android.Runtime.Register ("com/norlavia/sdk/api/norlaViaClient", DoNotGenerateAcw=true)]
	public partial class NorlaViaClient : global::Norlavia.NorlaViaClientImpl {

		/// <summary>
		/// Cache slot that class_ref passes to JNIEnv.FindClass by ref. The `new` modifier hides
		/// the base type's field, so this class keeps its own Java class handle.
		/// </summary>
		internal static new IntPtr java_class_handle;

		/// <summary>
		/// Wraps an existing Java object; transfer decides whether this wrapper takes over the
		/// incoming JNI reference.
		/// </summary>
		protected NorlaViaClient (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		/// <summary>
		/// Cached constructor method ID; it stays zero until the first construction of an exact
		/// NorlaViaClient.
		/// </summary>
		static IntPtr id_ctor;
		[Register (".ctor", "()V", "")]
		public NorlaViaClient () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A non-zero handle means the base constructor already bound a Java object, so
			// creating another would orphan it.
			if (Handle != IntPtr.Zero)
				return;

			try {
				// For a managed subclass the Java object is created from the subclass's own type,
				// so Java instantiates the subclass's Java peer and not the plain class. Its
				// no-argument "()V" constructor must exist.
				if (GetType () != typeof (NorlaViaClient)) {
					SetHandle (
							global::Android.Runtime.JNIEnv.StartCreateInstance (GetType (), "()V", new global::Android.Runtime.JValue [0]),
							JniHandleOwnership.TransferLocalRef);
					// The subclass path finishes construction here and returns, skipping the
					// exact-type path below.
					global::Android.Runtime.JNIEnv.FinishCreateInstance (Handle, "()V");
					return;
				}

				// Exact type: resolve "<init>" on the Java class once, then create and finish
				// through the cached ID.
				if (id_ctor == IntPtr.Zero)
					id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
				SetHandle (
						global::Android.Runtime.JNIEnv.StartCreateInstance (class_ref, id_ctor),
						JniHandleOwnership.TransferLocalRef);
				JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor);
			} finally {
			}
		}

		/// <summary>
		/// Resolves the Java class by its JNI name; the ref argument lets FindClass store the
		/// handle in java_class_handle for later calls.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/norlavia/sdk/api/norlaViaClient", ref java_class_handle);
			}
		}

		/// <summary>
		/// ThresholdClass and ThresholdType are what each getter compares GetType() against when
		/// choosing between virtual and non-virtual dispatch.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (NorlaViaClient); }
		}

		/// <summary>
		/// Delegate for n_GetAVChat, created on the first request and reused afterwards.
		/// </summary>
		static Delegate cb_getAVChat;
#pragma warning disable 0169
		/// <summary>
		/// Named in the Register attribute on AVChat; binding the Java getAVChat to managed code
		/// through this handler routes Java calls into n_GetAVChat.
		/// </summary>
		static Delegate GetGetAVChatHandler ()
		{
			if (cb_getAVChat == null)
				cb_getAVChat = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetAVChat);
			return cb_getAVChat;
		}

		/// <summary>
		/// Entry point when Java calls getAVChat on an object with a managed peer. It finds the
		/// wrapper without taking ownership of native__this and reads AVChat, so any managed
		/// override runs.
		/// </summary>
		static IntPtr n_GetAVChat (IntPtr jnienv, IntPtr native__this)
		{
			global::Norlavia.NorlaViaClient __this = global::Java.Lang.Object.GetObject<global::Norlavia.NorlaViaClient> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Java expects a JNI reference back, so the managed result is converted to a new local
			// reference.
			return JNIEnv.ToLocalJniHandle (__this.AVChat);
		}
#pragma warning restore 0169

		/// <summary>
		/// Method ID for getAVChat; zero means not looked up yet.
		/// </summary>
		static IntPtr id_getAVChat;
		public virtual unsafe global::Norlavia.IAVChat AVChat {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.api']/class[@name='norlaViaClient']/method[@name='getAVChat' and count(parameter)=0]"
			[Register ("getAVChat", "()Lcom/norlavia/sdk/interfaces/AVChat;", "GetGetAVChatHandler")]
			get {
				if (id_getAVChat == IntPtr.Zero)
					id_getAVChat = JNIEnv.GetMethodID (class_ref, "getAVChat", "()Lcom/norlavia/sdk/interfaces/AVChat;");
				try {
					// Exact type: an ordinary virtual call. For a subclass Foo whose AVChat
					// override calls base.AVChat, GetType() is Foo, so the non-virtual call runs
					// the Java class's own getAVChat. A virtual call would re-enter Foo's override
					// through n_GetAVChat and recurse. This branch looks up the method ID on every
					// call.
					if (GetType () == ThresholdType)
						return global::Java.Lang.Object.GetObject<global::Norlavia.IAVChat> (JNIEnv.CallObjectMethod  (Handle, id_getAVChat), JniHandleOwnership.TransferLocalRef);
					else
						return global::Java.Lang.Object.GetObject<global::Norlavia.IAVChat> (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getAVChat", "()Lcom/norlavia/sdk/interfaces/AVChat;")), JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		/// <summary>
		/// Delegate for n_GetAccount, cached after first use.
		/// </summary>
		static Delegate cb_getAccount;
#pragma warning disable 0169
		/// <summary>
		/// Handler named by the Register attribute on Account.
		/// </summary>
		static Delegate GetGetAccountHandler ()
		{
			if (cb_getAccount == null)
				cb_getAccount = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetAccount);
			return cb_getAccount;
		}

		/// <summary>
		/// Java-to-managed path for getAccount: finds the wrapper without ownership and reads
		/// Account so overrides apply.
		/// </summary>
		static IntPtr n_GetAccount (IntPtr jnienv, IntPtr native__this)
		{
			global::Norlavia.NorlaViaClient __this = global::Java.Lang.Object.GetObject<global::Norlavia.NorlaViaClient> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The result goes back to Java as a new local reference.
			return JNIEnv.ToLocalJniHandle (__this.Account);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID for getAccount.
		/// </summary>
		static IntPtr id_getAccount;
		public virtual unsafe global::Norlavia.IAccount Account {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.api']/class[@name='norlaViaClient']/method[@name='getAccount' and count(parameter)=0]"
			[Register ("getAccount", "()Lcom/norlavia/sdk/interfaces/Account;", "GetGetAccountHandler")]
			get {
				if (id_getAccount == IntPtr.Zero)
					id_getAccount = JNIEnv.GetMethodID (class_ref, "getAccount", "()Lcom/norlavia/sdk/interfaces/Account;");
				try {
					// Same dispatch rule as AVChat. TransferLocalRef hands the returned local
					// reference to the wrapper that GetObject yields.
					if (GetType () == ThresholdType)
						return global::Java.Lang.Object.GetObject<global::Norlavia.IAccount> (JNIEnv.CallObjectMethod  (Handle, id_getAccount), JniHandleOwnership.TransferLocalRef);
					else
						return global::Java.Lang.Object.GetObject<global::Norlavia.IAccount> (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getAccount", "()Lcom/norlavia/sdk/interfaces/Account;")), JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		/// <summary>
		/// Delegate for n_IsAuthorized, built once.
		/// </summary>
		static Delegate cb_isAuthorized;
#pragma warning disable 0169
		static Delegate GetIsAuthorizedHandler ()
		{
			if (cb_isAuthorized == null)
				cb_isAuthorized = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_IsAuthorized);
			return cb_isAuthorized;
		}

		/// <summary>
		/// Returns a plain bool, so no JNI reference conversion is needed, unlike the
		/// object-returning callbacks.
		/// </summary>
		static bool n_IsAuthorized (IntPtr jnienv, IntPtr native__this)
		{
			global::Norlavia.NorlaViaClient __this = global::Java.Lang.Object.GetObject<global::Norlavia.NorlaViaClient> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.IsAuthorized;
		}
#pragma warning restore 0169

		static IntPtr id_isAuthorized;
		/// <summary>
		/// Overrides the base property and adds the same virtual versus non-virtual choice against
		/// ThresholdType.
		/// </summary>
		public override unsafe bool IsAuthorized {
			[Register ("isAuthorized", "()Z", "GetIsAuthorizedHandler")]
			get {
				// Looked up against class_ref, so the ID belongs to the exact Java class even when
				// called on a subclass.
				if (id_isAuthorized == IntPtr.Zero)
					id_isAuthorized = JNIEnv.GetMethodID (class_ref, "isAuthorized", "()Z");
				try {
					// A Java boolean comes back directly, with no wrapping step.
					if (GetType () == ThresholdType)
						return JNIEnv.CallBooleanMethod  (Handle, id_isAuthorized);
					else
						return JNIEnv.CallNonvirtualBooleanMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "isAuthorized", "()Z"));
				} finally {
				}
			}
		}

		/// <summary>
		/// Delegate for n_GetMessaging, cached after first use.
		/// </summary>
		static Delegate cb_getMessaging;
#pragma warning disable 0169
		static Delegate GetGetMessagingHandler ()
		{
			if (cb_getMessaging == null)
				cb_getMessaging = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetMessaging);
			return cb_getMessaging;
		}

		/// <summary>
		/// Java-to-managed path for getMessaging; reads the possibly overridden Messaging property.
		/// </summary>
		static IntPtr n_GetMessaging (IntPtr jnienv, IntPtr native__this)
		{
			global::Norlavia.NorlaViaClient __this = global::Java.Lang.Object.GetObject<global::Norlavia.NorlaViaClient> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.Messaging);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID for getMessaging.
		/// </summary>
		static IntPtr id_getMessaging;
		public virtual unsafe global::Norlavia.IMessaging Messaging {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.api']/class[@name='norlaViaClient']/method[@name='getMessaging' and count(parameter)=0]"
			[Register ("getMessaging", "()Lcom/norlavia/sdk/interfaces/Messaging;", "GetGetMessagingHandler")]
			get {
				if (id_getMessaging == IntPtr.Zero)
					id_getMessaging = JNIEnv.GetMethodID (class_ref, "getMessaging", "()Lcom/norlavia/sdk/interfaces/Messaging;");
				try {
					// Same dispatch rule as AVChat; the returned local reference goes to the
					// IMessaging wrapper.
					if (GetType () == ThresholdType)
						return global::Java.Lang.Object.GetObject<global::Norlavia.IMessaging> (JNIEnv.CallObjectMethod  (Handle, id_getMessaging), JniHandleOwnership.TransferLocalRef);
					else
						return global::Java.Lang.Object.GetObject<global::Norlavia.IMessaging> (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getMessaging", "()Lcom/norlavia/sdk/interfaces/Messaging;")), JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		/// <summary>
		/// Delegate for n_GetPush, cached after first use.
		/// </summary>
		static Delegate cb_getPush;
#pragma warning disable 0169
		static Delegate GetGetPushHandler ()
		{
			if (cb_getPush == null)
				cb_getPush = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetPush);
			return cb_getPush;
		}

		/// <summary>
		/// Java-to-managed path for getPush; returns the managed Push value as a new local
		/// reference.
		/// </summary>
		static IntPtr n_GetPush (IntPtr jnienv, IntPtr native__this)
		{
			global::Norlavia.NorlaViaClient __this = global::Java.Lang.Object.GetObject<global::Norlavia.NorlaViaClient> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.Push);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID for getPush.
		/// </summary>
		static IntPtr id_getPush;
		public virtual unsafe global::Norlavia.IPush Push {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.api']/class[@name='norlaViaClient']/method[@name='getPush' and count(parameter)=0]"
			[Register ("getPush", "()Lcom/norlavia/sdk/interfaces/Push;", "GetGetPushHandler")]
			get {
				if (id_getPush == IntPtr.Zero)
					id_getPush = JNIEnv.GetMethodID (class_ref, "getPush", "()Lcom/norlavia/sdk/interfaces/Push;");
				try {
					// Same dispatch rule as the other getters.
					if (GetType () == ThresholdType)
						return global::Java.Lang.Object.GetObject<global::Norlavia.IPush> (JNIEnv.CallObjectMethod  (Handle, id_getPush), JniHandleOwnership.TransferLocalRef);
					else
						return global::Java.Lang.Object.GetObject<global::Norlavia.IPush> (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getPush", "()Lcom/norlavia/sdk/interfaces/Push;")), JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		/// <summary>
		/// Delegate for the getter callback n_IsSslPeerVerify.
		/// </summary>
		static Delegate cb_isSslPeerVerify;
#pragma warning disable 0169
		static Delegate GetIsSslPeerVerifyHandler ()
		{
			if (cb_isSslPeerVerify == null)
				cb_isSslPeerVerify = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_IsSslPeerVerify);
			return cb_isSslPeerVerify;
		}

		/// <summary>
		/// Java reads the flag through the managed SslPeerVerify property, so overrides decide the
		/// value.
		/// </summary>
		static bool n_IsSslPeerVerify (IntPtr jnienv, IntPtr native__this)
		{
			global::Norlavia.NorlaViaClient __this = global::Java.Lang.Object.GetObject<global::Norlavia.NorlaViaClient> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.SslPeerVerify;
		}
#pragma warning restore 0169

		/// <summary>
		/// Delegate for the setter callback; it uses Action because Java's setSslPeerVerify returns
		/// void.
		/// </summary>
		static Delegate cb_setSslPeerVerify_Z;
#pragma warning disable 0169
		static Delegate GetSetSslPeerVerify_ZHandler ()
		{
			if (cb_setSslPeerVerify_Z == null)
				cb_setSslPeerVerify_Z = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, bool>) n_SetSslPeerVerify_Z);
			return cb_setSslPeerVerify_Z;
		}

		/// <summary>
		/// Java passes the new flag as p0, and it is assigned to SslPeerVerify on the managed
		/// wrapper.
		/// </summary>
		static void n_SetSslPeerVerify_Z (IntPtr jnienv, IntPtr native__this, bool p0)
		{
			global::Norlavia.NorlaViaClient __this = global::Java.Lang.Object.GetObject<global::Norlavia.NorlaViaClient> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.SslPeerVerify = p0;
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached ID for the Java getter isSslPeerVerify.
		/// </summary>
		static IntPtr id_isSslPeerVerify;
#pragma warning disable 0169
		static IntPtr id_setSslPeerVerify_Z;
#pragma warning restore 0169
		/// <summary>
		/// Only the getter calls into Java here; it follows the same threshold comparison as
		/// IsAuthorized.
		/// </summary>
		public override unsafe bool SslPeerVerify {
			[Register ("isSslPeerVerify", "()Z", "GetIsSslPeerVerifyHandler")]
			get {
				if (id_isSslPeerVerify == IntPtr.Zero)
					id_isSslPeerVerify = JNIEnv.GetMethodID (class_ref, "isSslPeerVerify", "()Z");
				try {
					if (GetType () == ThresholdType)
						return JNIEnv.CallBooleanMethod  (Handle, id_isSslPeerVerify);
					else
						return JNIEnv.CallNonvirtualBooleanMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "isSslPeerVerify", "()Z"));
				} finally {
				}
			}
		}

		/// <summary>
		/// Delegate for the two-argument authorizeClient callback, cached after first use.
		/// </summary>
		static Delegate cb_authorizeClient_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_;
#pragma warning disable 0169
		static Delegate GetAuthorizeClient_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_Handler ()
		{
			if (cb_authorizeClient_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_ == null)
				cb_authorizeClient_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_AuthorizeClient_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_);
			return cb_authorizeClient_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_;
		}

		/// <summary>
		/// Converts the Java string to a .NET string and wraps the listener as
		/// INorlaViaSdkResultListener, without taking either reference, then calls AuthorizeClient.
		/// Ownership stays with the Java caller.
		/// </summary>
		static void n_AuthorizeClient_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			global::Norlavia.NorlaViaClient __this = global::Java.Lang.Object.GetObject<global::Norlavia.NorlaViaClient> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			global::Norlavia.INorlaViaSdkResultListener p1 = (global::Norlavia.INorlaViaSdkResultListener)global::Java.Lang.Object.GetObject<global::Norlavia.INorlaViaSdkResultListener> (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.AuthorizeClient (p0, p1);
		}
#pragma warning restore 0169

#pragma warning disable 0169
		static IntPtr id_authorizeClient_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_;
#pragma warning restore 0169

		/// <summary>
		/// Cached ID of the static Java method sharedInstance.
		/// </summary>
		static IntPtr id_sharedInstance;
		[Register ("sharedInstance", "()Lcom/norlavia/sdk/api/norlaViaClient;", "")]
		public static unsafe global::Norlavia.NorlaViaClient SharedInstance ()
		{
			// Static lookup: GetStaticMethodID and CallStaticObjectMethod act on the class itself,
			// so no subclass dispatch choice arises.
			if (id_sharedInstance == IntPtr.Zero)
				id_sharedInstance = JNIEnv.GetStaticMethodID (class_ref, "sharedInstance", "()Lcom/norlavia/sdk/api/norlaViaClient;");
			try {
				// The returned local reference is handed to the NorlaViaClient wrapper that
				// GetObject yields.
				return global::Java.Lang.Object.GetObject<global::Norlavia.NorlaViaClient> (JNIEnv.CallStaticObjectMethod  (class_ref, id_sharedInstance), JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}

		/// <summary>
		/// Delegate for the updateConfig callback, built once.
		/// </summary>
		static Delegate cb_updateConfig_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_;
#pragma warning disable 0169
		static Delegate GetUpdateConfig_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_Handler ()
		{
			if (cb_updateConfig_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_ == null)
				cb_updateConfig_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_UpdateConfig_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_);
			return cb_updateConfig_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_;
		}

		/// <summary>
		/// Wraps the Java listener without taking ownership and passes it to UpdateConfig, so
		/// managed overrides receive Java's call.
		/// </summary>
		static void n_UpdateConfig_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Norlavia.NorlaViaClient __this = global::Java.Lang.Object.GetObject<global::Norlavia.NorlaViaClient> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Norlavia.INorlaViaSdkResultListener p0 = (global::Norlavia.INorlaViaSdkResultListener)global::Java.Lang.Object.GetObject<global::Norlavia.INorlaViaSdkResultListener> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.UpdateConfig (p0);
		}
#pragma warning restore 0169

#pragma warning disable 0169
		static IntPtr id_updateConfig_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_;
#pragma warning restore 0169
	}
}
