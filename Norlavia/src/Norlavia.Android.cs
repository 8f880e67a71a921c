/*
 * Lets .NET code on Android use three Java enum types and two Java listener interfaces through
 * JNI. Each enum wrapper reads a constant from a static Java field and can return all constants as
 * a managed array, caching the class reference and every field or method ID after the first
 * lookup. For each listener, an invoker wraps a Java object that implements the interface and
 * receives Java calls through static callbacks. Those callbacks turn JNI handles into managed
 * objects before calling the managed interface method. An implementor goes the other way: it
 * creates a Java peer and turns each interface call into an EventHandler call whose EventArgs
 * carry the arguments. Every ID lookup is resolved against the class reference, so the class must
 * be found first.
 */
using System;
using Android.Runtime;


namespace Norlavia {

	// Metadata.xml XPath class reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/class[@name='FriendsListener.FriendPresence']"
	[global::Android.Runtime.Register ("com/norlavia/sdk/interfaces/FriendsListener$FriendPresence", DoNotGenerateAcw=true)]
	public sealed class FriendsListenerFriendPresence : global::Java.Lang.Enum {


		/// <summary>
		/// Cached JNI field ID for the Java constant. Zero means it has not been looked up yet, so
		/// the getter resolves it once and reuses it on later calls.
		/// </summary>
		static IntPtr Available_jfieldId;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/class[@name='FriendsListener.FriendPresence']/field[@name='Available']"
		[Register ("Available")]
		public static global::Norlavia.FriendsListenerFriendPresence Available {
			get {
				// The lookup goes through class_ref, which finds and caches the Java class first.
				// The type descriptor must match the Java field's declared type exactly, or the
				// field ID lookup fails.
				if (Available_jfieldId == IntPtr.Zero)
					Available_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "Available", "Lcom/norlavia/sdk/interfaces/FriendsListener$FriendPresence;");
				// GetStaticObjectField returns a new local reference to the enum constant, valid
				// only in the current JNI frame.
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, Available_jfieldId);
				// TransferLocalRef hands that local reference to the wrapper machinery to release,
				// so each call to the getter leaves no local reference behind.
				return global::Java.Lang.Object.GetObject<global::Norlavia.FriendsListenerFriendPresence> (__ret, JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Same lazy caching as Available_jfieldId, kept separately because each constant has its
		/// own field ID.
		/// </summary>
		static IntPtr Away_jfieldId;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/class[@name='FriendsListener.FriendPresence']/field[@name='Away']"
		[Register ("Away")]
		public static global::Norlavia.FriendsListenerFriendPresence Away {
			get {
				if (Away_jfieldId == IntPtr.Zero)
					Away_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "Away", "Lcom/norlavia/sdk/interfaces/FriendsListener$FriendPresence;");
				// The field is read again on every access and only the ID is cached, so each call
				// makes one JNI field read.
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, Away_jfieldId);
				return global::Java.Lang.Object.GetObject<global::Norlavia.FriendsListenerFriendPresence> (__ret, JniHandleOwnership.TransferLocalRef);
			}
		}

		static IntPtr Busy_jfieldId;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/class[@name='FriendsListener.FriendPresence']/field[@name='Busy']"
		[Register ("Busy")]
		public static global::Norlavia.FriendsListenerFriendPresence Busy {
			get {
				// On the first access this triggers the class lookup through class_ref, if no
				// other constant or Values has triggered it yet.
				if (Busy_jfieldId == IntPtr.Zero)
					Busy_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "Busy", "Lcom/norlavia/sdk/interfaces/FriendsListener$FriendPresence;");
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, Busy_jfieldId);
				return global::Java.Lang.Object.GetObject<global::Norlavia.FriendsListenerFriendPresence> (__ret, JniHandleOwnership.TransferLocalRef);
			}
		}

		static IntPtr Invisible_jfieldId;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/class[@name='FriendsListener.FriendPresence']/field[@name='Invisible']"
		[Register ("Invisible")]
		public static global::Norlavia.FriendsListenerFriendPresence Invisible {
			get {
				// The descriptor names the nested Java type with '$', the JNI form for an inner
				// class.
				if (Invisible_jfieldId == IntPtr.Zero)
					Invisible_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "Invisible", "Lcom/norlavia/sdk/interfaces/FriendsListener$FriendPresence;");
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, Invisible_jfieldId);
				return global::Java.Lang.Object.GetObject<global::Norlavia.FriendsListenerFriendPresence> (__ret, JniHandleOwnership.TransferLocalRef);
			}
		}

		static IntPtr Unavailable_jfieldId;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/class[@name='FriendsListener.FriendPresence']/field[@name='Unavailable']"
		[Register ("Unavailable")]
		public static global::Norlavia.FriendsListenerFriendPresence Unavailable {
			get {
				// The same pattern as the other constants; the property is static, so no wrapper
				// instance is needed to reach it.
				if (Unavailable_jfieldId == IntPtr.Zero)
					Unavailable_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "Unavailable", "Lcom/norlavia/sdk/interfaces/FriendsListener$FriendPresence;");
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, Unavailable_jfieldId);
				return global::Java.Lang.Object.GetObject<global::Norlavia.FriendsListenerFriendPresence> (__ret, JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Holds the class reference that FindClass fills in on its first call. class_ref passes it
		/// by ref, so later calls return the cached handle instead of searching again.
		/// </summary>
		internal static IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get {
				// Every static property and Values depends on this lookup. If the Java class
				// cannot be found, each of them fails here.
				return JNIEnv.FindClass ("com/norlavia/sdk/interfaces/FriendsListener$FriendPresence", ref java_class_handle);
			}
		}

		/// <summary>
		/// ThresholdClass and ThresholdType tell the Java.Lang.Object base which Java class and
		/// which managed type this wrapper binds.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (FriendsListenerFriendPresence); }
		}

		/// <summary>
		/// The runtime calls this when it wraps an existing Java enum instance; transfer says
		/// whether the wrapper takes ownership of the passed reference. Because it is internal,
		/// code outside the assembly gets instances only through the static properties or Values.
		/// </summary>
		internal FriendsListenerFriendPresence (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		static IntPtr id_valueOf_Ljava_lang_String_;
		static IntPtr id_values;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/class[@name='FriendsListener.FriendPresence']/method[@name='values' and count(parameter)=0]"
		[Register ("values", "()[Lcom/norlavia/sdk/interfaces/FriendsListener$FriendPresence;", "")]
		public static unsafe global::Norlavia.FriendsListenerFriendPresence[] Values ()
		{
			// The method ID is cached just like the field IDs and is looked up against the same
			// class reference.
			if (id_values == IntPtr.Zero)
				id_values = JNIEnv.GetStaticMethodID (class_ref, "values", "()[Lcom/norlavia/sdk/interfaces/FriendsListener$FriendPresence;");
			try {
				// Java's values() returns a new array. GetArray copies its elements into a managed
				// array of wrappers in the same order, and TransferLocalRef releases the local
				// reference to the Java array.
				return (FriendsListenerFriendPresence[]) JNIEnv.GetArray (JNIEnv.CallStaticObjectMethod  (class_ref, id_values), JniHandleOwnership.TransferLocalRef, typeof (FriendsListenerFriendPresence));
			} finally {
			}
		}

	}

	// Metadata.xml XPath interface reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='FriendsListener']"
	[Register ("com/norlavia/sdk/interfaces/FriendsListener", DoNotGenerateAcw=true)]
	internal partial class IFriendsListenerInvoker : global::Java.Lang.Object, global::Norlavia.IFriendsListener {
		/// <summary>
		/// Global reference to the runtime class of the wrapped Java object, which can be a class
		/// implementing the interface rather than the interface itself. This instance owns it and
		/// releases it in Dispose.
		/// </summary>
		IntPtr class_ref;

		/// <summary>
		/// Interface class reference, resolved once when the type is first initialized; Validate
		/// checks incoming instances against it.
		/// </summary>
		static IntPtr java_class_ref = JNIEnv.FindClass ("com/norlavia/sdk/interfaces/FriendsListener");

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (IFriendsListenerInvoker); }
		}

		/// <summary>
		/// Validate runs as an argument to the base constructor, so a handle that does not
		/// implement the Java interface throws before the base class wraps or takes ownership of
		/// it.
		/// </summary>
		public IFriendsListenerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// GetObjectClass returns a local reference that is valid only in the current JNI
			// frame. Promoting it to a global reference keeps class_ref usable across later calls.
			// Deleting the local copy afterwards stops it from taking up a slot in the local
			// reference table.
			IntPtr local_ref = JNIEnv.GetObjectClass (((global::Java.Lang.Object) this).Handle);
			this.class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		/// <summary>
		/// Calls Java.Lang.Object.GetObject with the result typed as IFriendsListener. The 'new'
		/// modifier hides the inherited static member of the same name.
		/// </summary>
		public static new global::Norlavia.IFriendsListener GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<global::Norlavia.IFriendsListener> (handle, transfer);
		}

		static IntPtr Validate (IntPtr handle)
		{
			// The exception message names the actual Java class of the instance, so a wrong handle
			// fails at wrapping time rather than at the first listener call.
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "com.norlavia.sdk.interfaces.FriendsListener"));
			return handle;
		}

		protected override void Dispose (bool disposing)
		{
			// Zeroing the field after the release makes a second Dispose skip the delete, so an
			// already freed global reference is never deleted twice. base.Dispose runs last, after
			// the class reference is gone.
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		/// <summary>
		/// The callback delegate is kept in a static field, so it is created once and stays
		/// reachable for as long as the runtime holds onto it.
		/// </summary>
		static Delegate cb_onNegotationReceived_Lcom_norlavia_sdk_interfaces_Friend_Lcom_norlavia_sdk_interfaces_FriendsListener_FriendNegotation_;
		/// <summary>
		/// Supplies the delegate when the Java method is bound to native code. CreateDelegate wraps
		/// the static method so that managed exceptions are handled at the JNI boundary.
		/// </summary>
		static Delegate GetOnNegotationReceived_Lcom_norlavia_sdk_interfaces_Friend_Lcom_norlavia_sdk_interfaces_FriendsListener_FriendNegotation_Handler ()
		{
			if (cb_onNegotationReceived_Lcom_norlavia_sdk_interfaces_Friend_Lcom_norlavia_sdk_interfaces_FriendsListener_FriendNegotation_ == null)
				cb_onNegotationReceived_Lcom_norlavia_sdk_interfaces_Friend_Lcom_norlavia_sdk_interfaces_FriendsListener_FriendNegotation_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_OnNegotationReceived_Lcom_norlavia_sdk_interfaces_Friend_Lcom_norlavia_sdk_interfaces_FriendsListener_FriendNegotation_);
			return cb_onNegotationReceived_Lcom_norlavia_sdk_interfaces_Friend_Lcom_norlavia_sdk_interfaces_FriendsListener_FriendNegotation_;
		}

		/// <summary>
		/// Java calls this for onNegotationReceived. jnienv and native__this identify the JNI
		/// environment and the Java listener; native_p0 and native_p1 are the friend and the
		/// negotiation value. DoNotTransfer leaves all references owned by the Java caller, which
		/// owns arguments passed into native methods. The managed listener found for native__this
		/// then receives the converted arguments.
		/// </summary>
		static void n_OnNegotationReceived_Lcom_norlavia_sdk_interfaces_Friend_Lcom_norlavia_sdk_interfaces_FriendsListener_FriendNegotation_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			global::Norlavia.IFriendsListener __this = global::Java.Lang.Object.GetObject<global::Norlavia.IFriendsListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Norlavia.IFriend p0 = global::Java.Lang.Object.GetObject<global::Norlavia.IFriend> (native_p0, JniHandleOwnership.DoNotTransfer);
			global::Norlavia.FriendsListenerFriendNegotation p1 = global::Java.Lang.Object.GetObject<global::Norlavia.FriendsListenerFriendNegotation> (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.OnNegotationReceived (p0, p1);
		}

		static Delegate cb_onPresenceChange_Lcom_norlavia_sdk_interfaces_Friend_Lcom_norlavia_sdk_interfaces_FriendsListener_FriendPresence_;
		/// <summary>
		/// Same lazy creation as the negotiation handler, with a delegate of four IntPtr parameters
		/// matching the native callback below.
		/// </summary>
		static Delegate GetOnPresenceChange_Lcom_norlavia_sdk_interfaces_Friend_Lcom_norlavia_sdk_interfaces_FriendsListener_FriendPresence_Handler ()
		{
			if (cb_onPresenceChange_Lcom_norlavia_sdk_interfaces_Friend_Lcom_norlavia_sdk_interfaces_FriendsListener_FriendPresence_ == null)
				cb_onPresenceChange_Lcom_norlavia_sdk_interfaces_Friend_Lcom_norlavia_sdk_interfaces_FriendsListener_FriendPresence_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_OnPresenceChange_Lcom_norlavia_sdk_interfaces_Friend_Lcom_norlavia_sdk_interfaces_FriendsListener_FriendPresence_);
			return cb_onPresenceChange_Lcom_norlavia_sdk_interfaces_Friend_Lcom_norlavia_sdk_interfaces_FriendsListener_FriendPresence_;
		}

		/// <summary>
		/// Works like the negotiation callback, except that native_p1 is wrapped as a
		/// FriendsListenerFriendPresence, the enum defined at the top of this file.
		/// </summary>
		static void n_OnPresenceChange_Lcom_norlavia_sdk_interfaces_Friend_Lcom_norlavia_sdk_interfaces_FriendsListener_FriendPresence_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			global::Norlavia.IFriendsListener __this = global::Java.Lang.Object.GetObject<global::Norlavia.IFriendsListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Norlavia.IFriend p0 = global::Java.Lang.Object.GetObject<global::Norlavia.IFriend> (native_p0, JniHandleOwnership.DoNotTransfer);
			global::Norlavia.FriendsListenerFriendPresence p1 = global::Java.Lang.Object.GetObject<global::Norlavia.FriendsListenerFriendPresence> (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.OnPresenceChange (p0, p1);
		}

		IntPtr id_onNegotationReceived_Lcom_norlavia_sdk_interfaces_Friend_Lcom_norlavia_sdk_interfaces_FriendsListener_FriendNegotation_;
		IntPtr id_onPresenceChange_Lcom_norlavia_sdk_interfaces_Friend_Lcom_norlavia_sdk_interfaces_FriendsListener_FriendPresence_;
	}

	/// <summary>
	/// Carries the two onNegotationReceived arguments to EventHandler subscribers. The values are
	/// fixed when it is built and exposed read-only.
	/// </summary>
	public class NegotationReceivedEventArgs : global::System.EventArgs {

		public NegotationReceivedEventArgs (global::Norlavia.IFriend p0, global::Norlavia.FriendsListenerFriendNegotation p1)
		{
			this.p0 = p0;
			this.p1 = p1;
		}

		global::Norlavia.IFriend p0;
		public global::Norlavia.IFriend P0 {
			get { return p0; }
		}

		global::Norlavia.FriendsListenerFriendNegotation p1;
		public global::Norlavia.FriendsListenerFriendNegotation P1 {
			get { return p1; }
		}
	}

	/// <summary>
	/// Presence counterpart of NegotationReceivedEventArgs; P1 is the presence wrapper passed to
	/// OnPresenceChange.
	/// </summary>
	public class PresenceChangeEventArgs : global::System.EventArgs {

		public PresenceChangeEventArgs (global::Norlavia.IFriend p0, global::Norlavia.FriendsListenerFriendPresence p1)
		{
			this.p0 = p0;
			this.p1 = p1;
		}

		global::Norlavia.IFriend p0;
		public global::Norlavia.IFriend P0 {
			get { return p0; }
		}

		global::Norlavia.FriendsListenerFriendPresence p1;
		public global::Norlavia.FriendsListenerFriendPresence P1 {
			get { return p1; }
		}
	}

	// Metadata.xml XPath interface reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='FriendsListener']"
	[global::Android.Runtime.Register ("mono/com/norlavia/sdk/interfaces/FriendsListenerImplementor")]
	internal sealed class IFriendsListenerImplementor : global::Java.Lang.Object, global::Norlavia.IFriendsListener {

		/// <summary>
		/// Object passed as the sender of every event this implementor raises; it is assigned in
		/// the constructor after the Java peer is constructed.
		/// </summary>
		object sender;

		/// <summary>
		/// StartCreateInstance allocates the Java peer for the registered implementor class, and
		/// the base class takes over its local reference. FinishCreateInstance then runs the
		/// no-argument constructor ("()V"). Splitting allocation from construction binds the
		/// managed object to the handle before the Java constructor runs.
		/// </summary>
		public IFriendsListenerImplementor (object sender) : base (
			global::Android.Runtime.JNIEnv.StartCreateInstance ("mono/com/norlavia/sdk/interfaces/FriendsListenerImplementor", "()V"),
			JniHandleOwnership.TransferLocalRef)
		{
			global::Android.Runtime.JNIEnv.FinishCreateInstance (((global::Java.Lang.Object) this).Handle, "()V");
			this.sender = sender;
		}

		/// <summary>
		/// Subscribers for negotiation callbacks; null means none are attached. Because it is a
		/// public field, callers combine or remove delegates on it directly.
		/// </summary>
		public EventHandler<global::Norlavia.NegotationReceivedEventArgs> OnNegotationReceivedHandler;

		public void OnNegotationReceived (global::Norlavia.IFriend p0, global::Norlavia.FriendsListenerFriendNegotation p1)
		{
			// Copying the field to a local means a handler removed on another thread between the
			// null check and the call cannot cause a null invocation.
			var __h = OnNegotationReceivedHandler;
			if (__h != null)
				__h (sender, new global::Norlavia.NegotationReceivedEventArgs (p0, p1));
		}

		public EventHandler<global::Norlavia.PresenceChangeEventArgs> OnPresenceChangeHandler;

		/// <summary>
		/// With no handler attached, the Java callback is accepted and ignored. Otherwise each call
		/// builds a new PresenceChangeEventArgs for the subscribers.
		/// </summary>
		public void OnPresenceChange (global::Norlavia.IFriend p0, global::Norlavia.FriendsListenerFriendPresence p1)
		{
			var __h = OnPresenceChangeHandler;
			if (__h != null)
				__h (sender, new global::Norlavia.PresenceChangeEventArgs (p0, p1));
		}

		/// <summary>
		/// True only when both handler fields are null. If only OnPresenceChangeHandler is set, for
		/// example, it returns false.
		/// </summary>
		internal static bool __IsEmpty (IFriendsListenerImplementor value)
		{
			return value.OnNegotationReceivedHandler == null && value.OnPresenceChangeHandler == null;
		}
	}


	// Metadata.xml XPath class reference: path="/api/package[@name='com.norlavia.sdk.api']/class[@name='LoggerListener.LogLevel']"
	[global::Android.Runtime.Register ("com/norlavia/sdk/api/LoggerListener$LogLevel", DoNotGenerateAcw=true)]
	public sealed class LoggerListenerLogLevel : global::Java.Lang.Enum {


		/// <summary>
		/// Cached field ID for the Debug constant, resolved on first access like the presence
		/// constants above.
		/// </summary>
		static IntPtr Debug_jfieldId;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.norlavia.sdk.api']/class[@name='LoggerListener.LogLevel']/field[@name='Debug']"
		[Register ("Debug")]
		public static global::Norlavia.LoggerListenerLogLevel Debug {
			get {
				if (Debug_jfieldId == IntPtr.Zero)
					Debug_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "Debug", "Lcom/norlavia/sdk/api/LoggerListener$LogLevel;");
				// Each read returns a new local reference, which the next line hands off together
				// with ownership.
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, Debug_jfieldId);
				return global::Java.Lang.Object.GetObject<global::Norlavia.LoggerListenerLogLevel> (__ret, JniHandleOwnership.TransferLocalRef);
			}
		}

		static IntPtr Error_jfieldId;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.norlavia.sdk.api']/class[@name='LoggerListener.LogLevel']/field[@name='Error']"
		[Register ("Error")]
		public static global::Norlavia.LoggerListenerLogLevel Error {
			get {
				if (Error_jfieldId == IntPtr.Zero)
					Error_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "Error", "Lcom/norlavia/sdk/api/LoggerListener$LogLevel;");
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, Error_jfieldId);
				return global::Java.Lang.Object.GetObject<global::Norlavia.LoggerListenerLogLevel> (__ret, JniHandleOwnership.TransferLocalRef);
			}
		}

		static IntPtr Fatal_jfieldId;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.norlavia.sdk.api']/class[@name='LoggerListener.LogLevel']/field[@name='Fatal']"
		[Register ("Fatal")]
		public static global::Norlavia.LoggerListenerLogLevel Fatal {
			get {
				// Descriptors in this enum use the com/norlavia/sdk/api package, not the
				// interfaces package used by the other two enums.
				if (Fatal_jfieldId == IntPtr.Zero)
					Fatal_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "Fatal", "Lcom/norlavia/sdk/api/LoggerListener$LogLevel;");
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, Fatal_jfieldId);
				return global::Java.Lang.Object.GetObject<global::Norlavia.LoggerListenerLogLevel> (__ret, JniHandleOwnership.TransferLocalRef);
			}
		}

		static IntPtr Info_jfieldId;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.norlavia.sdk.api']/class[@name='LoggerListener.LogLevel']/field[@name='Info']"
		[Register ("Info")]
		public static global::Norlavia.LoggerListenerLogLevel Info {
			get {
				if (Info_jfieldId == IntPtr.Zero)
					Info_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "Info", "Lcom/norlavia/sdk/api/LoggerListener$LogLevel;");
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, Info_jfieldId);
				return global::Java.Lang.Object.GetObject<global::Norlavia.LoggerListenerLogLevel> (__ret, JniHandleOwnership.TransferLocalRef);
			}
		}

		static IntPtr None_jfieldId;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.norlavia.sdk.api']/class[@name='LoggerListener.LogLevel']/field[@name='None']"
		[Register ("None")]
		public static global::Norlavia.LoggerListenerLogLevel None {
			get {
				// A constant named None is still a real Java object, so this getter returns a
				// wrapper rather than null whenever the Java field holds a value.
				if (None_jfieldId == IntPtr.Zero)
					None_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "None", "Lcom/norlavia/sdk/api/LoggerListener$LogLevel;");
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, None_jfieldId);
				return global::Java.Lang.Object.GetObject<global::Norlavia.LoggerListenerLogLevel> (__ret, JniHandleOwnership.TransferLocalRef);
			}
		}

		static IntPtr Trace_jfieldId;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.norlavia.sdk.api']/class[@name='LoggerListener.LogLevel']/field[@name='Trace']"
		[Register ("Trace")]
		public static global::Norlavia.LoggerListenerLogLevel Trace {
			get {
				if (Trace_jfieldId == IntPtr.Zero)
					Trace_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "Trace", "Lcom/norlavia/sdk/api/LoggerListener$LogLevel;");
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, Trace_jfieldId);
				return global::Java.Lang.Object.GetObject<global::Norlavia.LoggerListenerLogLevel> (__ret, JniHandleOwnership.TransferLocalRef);
			}
		}

		static IntPtr Warning_jfieldId;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.norlavia.sdk.api']/class[@name='LoggerListener.LogLevel']/field[@name='Warning']"
		[Register ("Warning")]
		public static global::Norlavia.LoggerListenerLogLevel Warning {
			get {
				if (Warning_jfieldId == IntPtr.Zero)
					Warning_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "Warning", "Lcom/norlavia/sdk/api/LoggerListener$LogLevel;");
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, Warning_jfieldId);
				return global::Java.Lang.Object.GetObject<global::Norlavia.LoggerListenerLogLevel> (__ret, JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Class handle for LogLevel, cached separately from the other enums because each Java
		/// class needs its own reference.
		/// </summary>
		internal static IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/norlavia/sdk/api/LoggerListener$LogLevel", ref java_class_handle);
			}
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (LoggerListenerLogLevel); }
		}

		/// <summary>
		/// Internal wrapping constructor; the static properties and Values reach it through
		/// GetObject and GetArray.
		/// </summary>
		internal LoggerListenerLogLevel (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		static IntPtr id_fromInt_I;
		static IntPtr id_fromString_Ljava_lang_String_;
		static IntPtr id_levelToInt_Lcom_norlavia_sdk_api_LoggerListener_LogLevel_;
		static IntPtr id_valueOf_Ljava_lang_String_;
		static IntPtr id_values;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.api']/class[@name='LoggerListener.LogLevel']/method[@name='values' and count(parameter)=0]"
		[Register ("values", "()[Lcom/norlavia/sdk/api/LoggerListener$LogLevel;", "")]
		public static unsafe global::Norlavia.LoggerListenerLogLevel[] Values ()
		{
			// Only values() is wrapped as a method here, and its ID is cached on first use.
			if (id_values == IntPtr.Zero)
				id_values = JNIEnv.GetStaticMethodID (class_ref, "values", "()[Lcom/norlavia/sdk/api/LoggerListener$LogLevel;");
			try {
				// The returned managed array is a copy, so changing its elements does not touch
				// the Java array, whose local reference is released.
				return (LoggerListenerLogLevel[]) JNIEnv.GetArray (JNIEnv.CallStaticObjectMethod  (class_ref, id_values), JniHandleOwnership.TransferLocalRef, typeof (LoggerListenerLogLevel));
			} finally {
			}
		}

	}

	// Metadata.xml XPath interface reference: path="/api/package[@name='com.norlavia.sdk.api']/interface[@name='LoggerListener']"
	[Register ("com/norlavia/sdk/api/LoggerListener", DoNotGenerateAcw=true)]
	internal partial class ILoggerListenerInvoker : global::Java.Lang.Object, global::Norlavia.ILoggerListener {
		/// <summary>
		/// Owned global reference to the wrapped logger object's Java class, released in Dispose.
		/// </summary>
		IntPtr class_ref;

		static IntPtr java_class_ref = JNIEnv.FindClass ("com/norlavia/sdk/api/LoggerListener");

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (ILoggerListenerInvoker); }
		}

		/// <summary>
		/// As with the friends invoker, Validate rejects a handle that does not implement the Java
		/// LoggerListener before the base class wraps it.
		/// </summary>
		public ILoggerListenerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// The local reference is promoted to a global one and then deleted, for the same
			// lifetime reasons as in the friends invoker.
			IntPtr local_ref = JNIEnv.GetObjectClass (((global::Java.Lang.Object) this).Handle);
			this.class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		public static new global::Norlavia.ILoggerListener GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<global::Norlavia.ILoggerListener> (handle, transfer);
		}

		static IntPtr Validate (IntPtr handle)
		{
			// Throws InvalidCastException that names both the actual Java class and the
			// LoggerListener interface.
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "com.norlavia.sdk.api.LoggerListener"));
			return handle;
		}

		protected override void Dispose (bool disposing)
		{
			// Guarded release followed by zeroing keeps repeated Dispose calls from freeing the
			// same global reference twice.
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		/// <summary>
		/// The static cache keeps the OnLog delegate alive and makes it a one-time allocation.
		/// </summary>
		static Delegate cb_OnLog_Lcom_norlavia_sdk_api_LoggerListener_LogLevel_Ljava_lang_String_Ljava_lang_String_;
		static Delegate GetOnLog_Lcom_norlavia_sdk_api_LoggerListener_LogLevel_Ljava_lang_String_Ljava_lang_String_Handler ()
		{
			// The delegate has five IntPtr parameters: the environment, the listener, and three
			// arguments.
			if (cb_OnLog_Lcom_norlavia_sdk_api_LoggerListener_LogLevel_Ljava_lang_String_Ljava_lang_String_ == null)
				cb_OnLog_Lcom_norlavia_sdk_api_LoggerListener_LogLevel_Ljava_lang_String_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr>) n_OnLog_Lcom_norlavia_sdk_api_LoggerListener_LogLevel_Ljava_lang_String_Ljava_lang_String_);
			return cb_OnLog_Lcom_norlavia_sdk_api_LoggerListener_LogLevel_Ljava_lang_String_Ljava_lang_String_;
		}

		/// <summary>
		/// Java calls this for OnLog. The level is wrapped as LoggerListenerLogLevel, and the two
		/// Java strings are converted with JNIEnv.GetString. DoNotTransfer leaves all three
		/// references owned by the Java caller.
		/// </summary>
		static void n_OnLog_Lcom_norlavia_sdk_api_LoggerListener_LogLevel_Ljava_lang_String_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1, IntPtr native_p2)
		{
			global::Norlavia.ILoggerListener __this = global::Java.Lang.Object.GetObject<global::Norlavia.ILoggerListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Norlavia.LoggerListenerLogLevel p0 = global::Java.Lang.Object.GetObject<global::Norlavia.LoggerListenerLogLevel> (native_p0, JniHandleOwnership.DoNotTransfer);
			string p1 = JNIEnv.GetString (native_p1, JniHandleOwnership.DoNotTransfer);
			string p2 = JNIEnv.GetString (native_p2, JniHandleOwnership.DoNotTransfer);
			// Calls the managed listener found for native__this, passing the converted level and
			// both strings in their original order.
			__this.OnLog (p0, p1, p2);
		}

		IntPtr id_OnLog_Lcom_norlavia_sdk_api_LoggerListener_LogLevel_Ljava_lang_String_Ljava_lang_String_;
	}

	/// <summary>
	/// Carries one log call to subscribers: P0 is the level and P1 and P2 are the two strings, in
	/// the order OnLog received them.
	/// </summary>
	public class LoggerEventArgs : global::System.EventArgs {

		public LoggerEventArgs (global::Norlavia.LoggerListenerLogLevel p0, string p1, string p2)
		{
			this.p0 = p0;
			this.p1 = p1;
			this.p2 = p2;
		}

		global::Norlavia.LoggerListenerLogLevel p0;
		public global::Norlavia.LoggerListenerLogLevel P0 {
			get { return p0; }
		}

		string p1;
		public string P1 {
			get { return p1; }
		}

		string p2;
		public string P2 {
			get { return p2; }
		}
	}

	// Metadata.xml XPath interface reference: path="/api/package[@name='com.norlavia.sdk.api']/interface[@name='LoggerListener']"
	[global::Android.Runtime.Register ("mono/com/norlavia/sdk/api/LoggerListenerImplementor")]
	internal sealed class ILoggerListenerImplementor : global::Java.Lang.Object, global::Norlavia.ILoggerListener {

		/// <summary>
		/// Sender reported to log subscribers; it is set in the constructor after the Java peer is
		/// built.
		/// </summary>
		object sender;

		/// <summary>
		/// Allocation and construction of the Java peer are split in the same way as for the
		/// friends implementor, using the logger implementor's registered class name.
		/// </summary>
		public ILoggerListenerImplementor (object sender) : base (
			global::Android.Runtime.JNIEnv.StartCreateInstance ("mono/com/norlavia/sdk/api/LoggerListenerImplementor", "()V"),
			JniHandleOwnership.TransferLocalRef)
		{
			global::Android.Runtime.JNIEnv.FinishCreateInstance (((global::Java.Lang.Object) this).Handle, "()V");
			this.sender = sender;
		}

		/// <summary>
		/// Single subscriber field for log calls; null means log messages are dropped.
		/// </summary>
		public EventHandler<global::Norlavia.LoggerEventArgs> Handler;

		public void OnLog (global::Norlavia.LoggerListenerLogLevel p0, string p1, string p2)
		{
			// The local copy keeps the null check and the call consistent if Handler changes on
			// another thread.
			var __h = Handler;
			if (__h != null)
				__h (sender, new global::Norlavia.LoggerEventArgs (p0, p1, p2));
		}

		/// <summary>
		/// True when no log handler is attached; the friends implementor has two handler fields to
		/// check, this one has only one.
		/// </summary>
		internal static bool __IsEmpty (ILoggerListenerImplementor value)
		{
			return value.Handler == null;
		}
	}


	// Metadata.xml XPath class reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/class[@name='Messaging.ConnectivityState']"
	[global::Android.Runtime.Register ("com/norlavia/sdk/interfaces/Messaging$ConnectivityState", DoNotGenerateAcw=true)]
	public sealed class MessagingConnectivityState : global::Java.Lang.Enum {


		/// <summary>
		/// Cached field ID for the Connected constant, looked up against the ConnectivityState
		/// class on first access.
		/// </summary>
		static IntPtr Connected_jfieldId;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/class[@name='Messaging.ConnectivityState']/field[@name='Connected']"
		[Register ("Connected")]
		public static global::Norlavia.MessagingConnectivityState Connected {
			get {
				if (Connected_jfieldId == IntPtr.Zero)
					Connected_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "Connected", "Lcom/norlavia/sdk/interfaces/Messaging$ConnectivityState;");
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, Connected_jfieldId);
				// The local reference is transferred and released, so repeated reads of Connected
				// leave no local references behind.
				return global::Java.Lang.Object.GetObject<global::Norlavia.MessagingConnectivityState> (__ret, JniHandleOwnership.TransferLocalRef);
			}
		}

		static IntPtr Disconnected_jfieldId;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/class[@name='Messaging.ConnectivityState']/field[@name='Disconnected']"
		[Register ("Disconnected")]
		public static global::Norlavia.MessagingConnectivityState Disconnected {
			get {
				// Disconnected uses its own cached ID; finding one constant does not resolve the
				// other.
				if (Disconnected_jfieldId == IntPtr.Zero)
					Disconnected_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "Disconnected", "Lcom/norlavia/sdk/interfaces/Messaging$ConnectivityState;");
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, Disconnected_jfieldId);
				return global::Java.Lang.Object.GetObject<global::Norlavia.MessagingConnectivityState> (__ret, JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Class handle for ConnectivityState, filled in by the first FindClass call through
		/// class_ref.
		/// </summary>
		internal static IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/norlavia/sdk/interfaces/Messaging$ConnectivityState", ref java_class_handle);
			}
		}

		/// <summary>
		/// The Java class and managed type returned here are the ones this wrapper binds for the
		/// Java.Lang.Object base.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (MessagingConnectivityState); }
		}

		/// <summary>
		/// Internal wrapping constructor; callers get instances from Connected, Disconnected or
		/// Values.
		/// </summary>
		internal MessagingConnectivityState (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		static IntPtr id_valueOf_Ljava_lang_String_;
		static IntPtr id_values;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/class[@name='Messaging.ConnectivityState']/method[@name='values' and count(parameter)=0]"
		[Register ("values", "()[Lcom/norlavia/sdk/interfaces/Messaging$ConnectivityState;", "")]
		public static unsafe global::Norlavia.MessagingConnectivityState[] Values ()
		{
			// The method ID for values() is cached in the same way as the field IDs.
			if (id_values == IntPtr.Zero)
				id_values = JNIEnv.GetStaticMethodID (class_ref, "values", "()[Lcom/norlavia/sdk/interfaces/Messaging$ConnectivityState;");
			try {
				// Produces a managed array with one wrapper for each element of the Java array, in
				// Java's order, and releases the local reference to the array.
				return (MessagingConnectivityState[]) JNIEnv.GetArray (JNIEnv.CallStaticObjectMethod  (class_ref, id_values), JniHandleOwnership.TransferLocalRef, typeof (MessagingConnectivityState));
			} finally {
			}
		}

	}
}
