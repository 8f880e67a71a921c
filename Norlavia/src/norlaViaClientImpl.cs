/*
 * Binds an abstract Java client class so managed code can read and write its static
 * client-instance and context fields and its per-object modules table, query static device and
 * version values, and get or set peer verification. Every JNI field and method ID is looked up on
 * first use and kept in a static field, so all instances, invokers included, share it. Instance
 * members call Java virtually or nonvirtually depending on whether GetType() equals ThresholdType,
 * while static members call the class directly. Pairs of static handlers and n_ callbacks let Java
 * calls reach managed overrides of authorization, peer verification, Attach, crash and update
 * checks, UpdateConfig and DestroyNativeObj. The internal invoker subclass gives the runtime a
 * concrete type for wrapping Java instances of this abstract class.
 */
using System;
using System.Text;
using Android.Runtime;

namespace Norlavia
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.norlavia.sdk.api']/class[@name='norlaViaClientImpl']"
	[global::Android.Runtime.Register ("com/norlavia/sdk/api/norlaViaClientImpl", DoNotGenerateAcw=true)]
	public abstract partial class NorlaViaClientImpl : global::Java.Lang.Object {
		// Metadata.xml XPath field reference: path="/api/package[@name='com.norlavia.sdk.api']/class[@name='norlaViaClientImpl']/field[@name='clientInstance']"
		[Register ("clientInstance")]
		protected static global::Norlavia.NorlaViaClientImpl ClientInstance {
			// Reads a static Java field, so every wrapper sees the same value; TransferLocalRef
			// lets GetObject free the local reference returned by GetStaticObjectField once the
			// wrapper exists.
			get {
				if (clientInstance_jfieldId == IntPtr.Zero)
					clientInstance_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "clientInstance", "Lcom/norlavia/sdk/api/norlaViaClientImpl;");
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, clientInstance_jfieldId);
				return global::Java.Lang.Object.GetObject<global::Norlavia.NorlaViaClientImpl> (__ret, JniHandleOwnership.TransferLocalRef);
			}
			// Makes a temporary local reference for value; the Java field keeps its own reference,
			// so the temporary is deleted in finally, even if SetStaticField throws.
			set {
				if (clientInstance_jfieldId == IntPtr.Zero)
					clientInstance_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "clientInstance", "Lcom/norlavia/sdk/api/norlaViaClientImpl;");
				IntPtr native_value = JNIEnv.ToLocalJniHandle (value);
				try {
					JNIEnv.SetStaticField (class_ref, clientInstance_jfieldId, native_value);
				} finally {
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}
		static IntPtr clientInstance_jfieldId;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.norlavia.sdk.api']/class[@name='norlaViaClientImpl']/field[@name='context']"
		[Register ("context")]
		protected static global::Android.Content.Context Context {
			// Follows the same read pattern as ClientInstance, for the static context field.
			get {
				if (context_jfieldId == IntPtr.Zero)
					context_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "context", "Landroid/content/Context;");
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, context_jfieldId);
				return global::Java.Lang.Object.GetObject<global::Android.Content.Context> (__ret, JniHandleOwnership.TransferLocalRef);
			}
			// Follows the same temporary-reference pattern as the ClientInstance setter; the
			// context is shared by the class, not by one object.
			set {
				if (context_jfieldId == IntPtr.Zero)
					context_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "context", "Landroid/content/Context;");
				IntPtr native_value = JNIEnv.ToLocalJniHandle (value);
				try {
					JNIEnv.SetStaticField (class_ref, context_jfieldId, native_value);
				} finally {
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}
		static IntPtr context_jfieldId;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.norlavia.sdk.api']/class[@name='norlaViaClientImpl']/field[@name='modules']"
		[Register ("modules")]
		protected global::Java.Util.Hashtable Modules {
			// Unlike the two static fields, modules is read from this object's Handle with an
			// instance field ID, so each client object has its own table.
			get {
				if (modules_jfieldId == IntPtr.Zero)
					modules_jfieldId = JNIEnv.GetFieldID (class_ref, "modules", "Ljava/util/Hashtable;");
				IntPtr __ret = JNIEnv.GetObjectField (Handle, modules_jfieldId);
				return global::Java.Lang.Object.GetObject<global::Java.Util.Hashtable> (__ret, JniHandleOwnership.TransferLocalRef);
			}
			set {
				if (modules_jfieldId == IntPtr.Zero)
					modules_jfieldId = JNIEnv.GetFieldID (class_ref, "modules", "Ljava/util/Hashtable;");
				// Deletes the local handle in finally, as the static setters do; SetField targets
				// Handle, so only this object's field changes.
				IntPtr native_value = JNIEnv.ToLocalJniHandle (value);
				try {
					JNIEnv.SetField (Handle, modules_jfieldId, native_value);
				} finally {
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}
		static IntPtr modules_jfieldId;

		internal static IntPtr java_class_handle;
		/// <summary>
		/// Caches the class lookup in java_class_handle; every field ID, method ID and static call
		/// in this file starts from it.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/norlavia/sdk/api/norlaViaClientImpl", ref java_class_handle);
			}
		}
		/// <summary>
		/// Nonvirtual calls for managed subclasses are made against this class.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		/// <summary>
		/// The invoker subclass overrides this, so its instances still count as an exact match and
		/// use virtual calls.
		/// </summary>
		protected override global::System.Type ThresholdType {
			get { return typeof (NorlaViaClientImpl); }
		}

		protected NorlaViaClientImpl (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		static IntPtr id_ctor_arrayLjava_lang_String_;

		static Delegate cb_isAuthorized;
		static IntPtr id_isAuthorized;

		/// <summary>
		/// Builds the delegate on the first request and keeps it in a static field, so one delegate
		/// serves every instance and stays alive while native code holds it.
		/// </summary>
		static Delegate GetIsAuthorizedHandler ()
		{
			if (cb_isAuthorized == null)
				cb_isAuthorized = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_IsAuthorized);
			return cb_isAuthorized;
		}

		static bool n_IsAuthorized (IntPtr jnienv, IntPtr native__this)
		{
			// DoNotTransfer leaves the Java frame's reference with its caller; the managed
			// IsAuthorized, possibly an override, supplies the result.
			global::Norlavia.NorlaViaClientImpl __this = global::Java.Lang.Object.GetObject<global::Norlavia.NorlaViaClientImpl> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.IsAuthorized;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.api']/class[@name='norlaViaClientImpl']/method[@name='isAuthorized' and count(parameter)=0]"
		public virtual bool IsAuthorized {
			[Register ("isAuthorized", "()Z", "GetIsAuthorizedHandler")]
			get {
				if (id_isAuthorized == IntPtr.Zero)
					id_isAuthorized = JNIEnv.GetMethodID (class_ref, "isAuthorized", "()Z");
				try {
					// An exact type match uses a virtual Java call. Otherwise a managed subclass
					// is involved, and a virtual call could come back through n_IsAuthorized into
					// the override, so the nonvirtual call runs this class's own Java method.
					if (GetType () == ThresholdType)
						return JNIEnv.CallBooleanMethod  (Handle, id_isAuthorized);
					else
						return JNIEnv.CallNonvirtualBooleanMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "isAuthorized", "()Z"));
				} finally {
				}
			}
		}

		static IntPtr id_isDeviceSupported;

		// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.api']/class[@name='norlaViaClientImpl']/method[@name='isDeviceSupported' and count(parameter)=0]"
		public static bool IsDeviceSupported {
			[Register ("isDeviceSupported", "()Z", "GetIsDeviceSupportedHandler")]
			get {
				// Static methods have no receiver to dispatch on, so there is no type check, and
				// the call goes straight to class_ref.
				if (id_isDeviceSupported == IntPtr.Zero)
					id_isDeviceSupported = JNIEnv.GetStaticMethodID (class_ref, "isDeviceSupported", "()Z");
				try {
					return JNIEnv.CallStaticBooleanMethod  (class_ref, id_isDeviceSupported);
				} finally {
				}
			}
		}

		static IntPtr id_isTablet;

		// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.api']/class[@name='norlaViaClientImpl']/method[@name='isTablet' and count(parameter)=0]"
		public static bool IsTablet {
			[Register ("isTablet", "()Z", "GetIsTabletHandler")]
			get {
				// Works the same way as IsDeviceSupported: a cached static method ID and a direct
				// static boolean call.
				if (id_isTablet == IntPtr.Zero)
					id_isTablet = JNIEnv.GetStaticMethodID (class_ref, "isTablet", "()Z");
				try {
					return JNIEnv.CallStaticBooleanMethod  (class_ref, id_isTablet);
				} finally {
				}
			}
		}

		static IntPtr id_getSdkVersion;

		// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.api']/class[@name='norlaViaClientImpl']/method[@name='getSdkVersion' and count(parameter)=0]"
		public static string SdkVersion {
			[Register ("getSdkVersion", "()Ljava/lang/String;", "GetGetSdkVersionHandler")]
			get {
				if (id_getSdkVersion == IntPtr.Zero)
					id_getSdkVersion = JNIEnv.GetStaticMethodID (class_ref, "getSdkVersion", "()Ljava/lang/String;");
				try {
					// GetString copies the returned Java string into a managed string;
					// TransferLocalRef lets it free the local reference afterwards.
					return JNIEnv.GetString (JNIEnv.CallStaticObjectMethod  (class_ref, id_getSdkVersion), JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		static Delegate cb_isSslPeerVerify;
		static IntPtr id_isSslPeerVerify;

		static Delegate GetIsSslPeerVerifyHandler ()
		{
			if (cb_isSslPeerVerify == null)
				cb_isSslPeerVerify = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_IsSslPeerVerify);
			return cb_isSslPeerVerify;
		}

		static bool n_IsSslPeerVerify (IntPtr jnienv, IntPtr native__this)
		{
			global::Norlavia.NorlaViaClientImpl __this = global::Java.Lang.Object.GetObject<global::Norlavia.NorlaViaClientImpl> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Goes through the managed getter, so an override in a subclass decides what Java
			// receives.
			return __this.SslPeerVerify;
		}

		static Delegate cb_setSslPeerVerify_Z;
		static IntPtr id_setSslPeerVerify_Z;

		static Delegate GetSetSslPeerVerify_ZHandler ()
		{
			if (cb_setSslPeerVerify_Z == null)
				cb_setSslPeerVerify_Z = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, bool>) n_SetSslPeerVerify_Z);
			return cb_setSslPeerVerify_Z;
		}

		static void n_SetSslPeerVerify_Z (IntPtr jnienv, IntPtr native__this, bool p0)
		{
			global::Norlavia.NorlaViaClientImpl __this = global::Java.Lang.Object.GetObject<global::Norlavia.NorlaViaClientImpl> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Assigning the property runs the managed setter, or its override, with the value Java
			// passed.
			__this.SslPeerVerify = p0;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.api']/class[@name='norlaViaClientImpl']/method[@name='isSslPeerVerify' and count(parameter)=0]"
		public virtual bool SslPeerVerify {
			// The getter and the setter are registered each with its own Java method;
			// n_SetSslPeerVerify_Z reaches the setter.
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
			[Register ("setSslPeerVerify", "(Z)V", "GetSetSslPeerVerify_ZHandler")]
			set {
				if (id_setSslPeerVerify_Z == IntPtr.Zero)
					id_setSslPeerVerify_Z = JNIEnv.GetMethodID (class_ref, "setSslPeerVerify", "(Z)V");
				// The bool is wrapped in a JValue, the form JNI argument arrays take; the choice
				// between virtual and nonvirtual calls follows the same rule as the getter.
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_setSslPeerVerify_Z, new JValue (value));
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setSslPeerVerify", "(Z)V"), new JValue (value));
			}
		}

		static Delegate cb_attach_Ljava_lang_Object_;
		static IntPtr id_attach_Ljava_lang_Object_;

		static Delegate GetAttach_Ljava_lang_Object_Handler ()
		{
			if (cb_attach_Ljava_lang_Object_ == null)
				cb_attach_Ljava_lang_Object_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_Attach_Ljava_lang_Object_);
			return cb_attach_Ljava_lang_Object_;
		}

		static void n_Attach_Ljava_lang_Object_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Norlavia.NorlaViaClientImpl __this = global::Java.Lang.Object.GetObject<global::Norlavia.NorlaViaClientImpl> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The argument is wrapped as a plain Java object without taking ownership, because the
			// caller still owns the reference.
			global::Java.Lang.Object p0 = global::Java.Lang.Object.GetObject<global::Java.Lang.Object> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.Attach (p0);
		}

		static Delegate cb_authorizeClient_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_;
		static IntPtr id_authorizeClient_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_;

		static Delegate GetAuthorizeClient_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_Handler ()
		{
			if (cb_authorizeClient_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_ == null)
				cb_authorizeClient_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_AuthorizeClient_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_);
			return cb_authorizeClient_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_;
		}

		static void n_AuthorizeClient_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			global::Norlavia.NorlaViaClientImpl __this = global::Java.Lang.Object.GetObject<global::Norlavia.NorlaViaClientImpl> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Copies the Java string into a managed string and leaves the Java reference for the
			// caller to free.
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			// Wraps the listener as the managed interface type, again without taking ownership of
			// the reference.
			global::Norlavia.INorlaViaSdkResultListener p1 = global::Java.Lang.Object.GetObject<global::Norlavia.INorlaViaSdkResultListener> (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.AuthorizeClient (p0, p1);
		}

		static Delegate cb_checkForCrashes;
		static IntPtr id_checkForCrashes;

		static Delegate GetCheckForCrashesHandler ()
		{
			if (cb_checkForCrashes == null)
				cb_checkForCrashes = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_CheckForCrashes);
			return cb_checkForCrashes;
		}

		static void n_CheckForCrashes (IntPtr jnienv, IntPtr native__this)
		{
			global::Norlavia.NorlaViaClientImpl __this = global::Java.Lang.Object.GetObject<global::Norlavia.NorlaViaClientImpl> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.CheckForCrashes ();
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.api']/class[@name='norlaViaClientImpl']/method[@name='checkForCrashes' and count(parameter)=0]"
		[Register ("checkForCrashes", "()V", "GetCheckForCrashesHandler")]
		protected virtual void CheckForCrashes ()
		{
				// The method is protected virtual, so a subclass can override it, and the Register
				// attribute lets a Java call reach that override through n_CheckForCrashes.
				if (id_checkForCrashes == IntPtr.Zero)
					id_checkForCrashes = JNIEnv.GetMethodID (class_ref, "checkForCrashes", "()V");
				try {
					if (GetType () == ThresholdType)
						JNIEnv.CallVoidMethod  (Handle, id_checkForCrashes);
					else
						JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "checkForCrashes", "()V"));
				} finally {
				}
			}

		static Delegate cb_checkForUpdates;
		static IntPtr id_checkForUpdates;

		static Delegate GetCheckForUpdatesHandler ()
		{
			if (cb_checkForUpdates == null)
				cb_checkForUpdates = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_CheckForUpdates);
			return cb_checkForUpdates;
		}

		static void n_CheckForUpdates (IntPtr jnienv, IntPtr native__this)
		{
			global::Norlavia.NorlaViaClientImpl __this = global::Java.Lang.Object.GetObject<global::Norlavia.NorlaViaClientImpl> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.CheckForUpdates ();
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.api']/class[@name='norlaViaClientImpl']/method[@name='checkForUpdates' and count(parameter)=0]"
		[Register ("checkForUpdates", "()V", "GetCheckForUpdatesHandler")]
		protected virtual void CheckForUpdates ()
		{
				// Uses the same lazy ID lookup and the same choice between virtual and nonvirtual
				// calls as CheckForCrashes.
				if (id_checkForUpdates == IntPtr.Zero)
					id_checkForUpdates = JNIEnv.GetMethodID (class_ref, "checkForUpdates", "()V");
				try {
					if (GetType () == ThresholdType)
						JNIEnv.CallVoidMethod  (Handle, id_checkForUpdates);
					else
						JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "checkForUpdates", "()V"));
				} finally {
				}
			}

		static Delegate cb_destroyNativeObj_J;
		static IntPtr id_destroyNativeObj_J;

		static Delegate GetDestroyNativeObj_JHandler ()
		{
			if (cb_destroyNativeObj_J == null)
				cb_destroyNativeObj_J = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, long>) n_DestroyNativeObj_J);
			return cb_destroyNativeObj_J;
		}

		static void n_DestroyNativeObj_J (IntPtr jnienv, IntPtr native__this, long p0)
		{
			// Follows the same forwarding pattern as the matching callback in
			// PushNotificationMessage: the long from Java goes unchanged to this object's
			// DestroyNativeObj.
			global::Norlavia.NorlaViaClientImpl __this = global::Java.Lang.Object.GetObject<global::Norlavia.NorlaViaClientImpl> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.DestroyNativeObj (p0);
		}

		static IntPtr id_setContext_Landroid_content_Context_;
		static IntPtr id_setHockeyAppId_Ljava_lang_String_;
		static IntPtr id_setLogLevel_Lcom_norlavia_sdk_api_LoggerListener_LogLevel_;
		static IntPtr id_setLogger_Lcom_norlavia_sdk_api_LoggerListener_Lcom_norlavia_sdk_api_LoggerListener_LogLevel_;

		static Delegate cb_updateConfig_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_;
		static IntPtr id_updateConfig_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_;

		static Delegate GetUpdateConfig_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_Handler ()
		{
			if (cb_updateConfig_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_ == null)
				cb_updateConfig_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_UpdateConfig_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_);
			return cb_updateConfig_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_;
		}

		static void n_UpdateConfig_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Norlavia.NorlaViaClientImpl __this = global::Java.Lang.Object.GetObject<global::Norlavia.NorlaViaClientImpl> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Converts the listener from the Java reference without taking ownership, then passes
			// it to the managed UpdateConfig.
			global::Norlavia.INorlaViaSdkResultListener p0 = global::Java.Lang.Object.GetObject<global::Norlavia.INorlaViaSdkResultListener> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.UpdateConfig (p0);
		}

	}

	[global::Android.Runtime.Register ("com/norlavia/sdk/api/norlaViaClientImpl", DoNotGenerateAcw=true)]
	internal partial class NorlaViaClientImplInvoker : NorlaViaClientImpl {

		/// <summary>
		/// NorlaViaClientImpl is abstract and cannot be instantiated, so this public constructor
		/// gives the runtime a concrete type to create when it wraps a Java reference as that
		/// abstract type.
		/// </summary>
		public NorlaViaClientImplInvoker (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) {}

		/// <summary>
		/// Returning the invoker type makes GetType() == ThresholdType true for invoker instances,
		/// so they take the virtual path and reach the Java class that actually implements each
		/// method; if they returned the base type, every call would take the nonvirtual path.
		/// </summary>
		protected override global::System.Type ThresholdType {
			get { return typeof (NorlaViaClientImplInvoker); }
		}
	}

}
