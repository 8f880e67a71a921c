/*
 * Connects a Java conference listener interface and a Java account interface to .NET through JNI,
 * in both directions. The enum wrapper reads its Java constants from static fields, looking each
 * field ID up once and then reusing it. Each invoker class wraps an existing Java object: its
 * constructor checks the object's type and pins its runtime class with a global reference, and
 * each managed method looks up a method ID on first use and calls into Java with it. The static n_
 * methods take the opposite path, from Java into managed code: the delegates returned by the
 * matching Get…Handler methods reach them, and they turn JNI handles into managed objects before
 * calling the managed implementation. The implementor class is a Java peer created from managed
 * code that turns each listener callback into a call to an EventHandler field, passing an
 * EventArgs object that carries the arguments.
 */
using System;
using Android.Runtime;

namespace Norlavia
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/class[@name='AVChatListener.ConferenceState']"
	[global::Android.Runtime.Register ("com/norlavia/sdk/interfaces/AVChatListener$ConferenceState", DoNotGenerateAcw=true)]
	public sealed class AVChatListenerConferenceState : global::Java.Lang.Enum {
		/// <summary>
		/// Cached JNI field IDs, zero until the matching getter first runs. A field ID stays valid
		/// while the class stays loaded, so each ID is looked up only once.
		/// </summary>
		static IntPtr Connecting_jfieldId;
		static IntPtr Disconnected_jfieldId;
		static IntPtr Disconnecting_jfieldId;
		static IntPtr Joined_jfieldId;
		/// <summary>
		/// Passed by ref to JNIEnv.FindClass, which fills it on the first lookup and reuses it on
		/// later reads of class_ref.
		/// </summary>
		internal static IntPtr java_class_handle;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/class[@name='AVChatListener.ConferenceState']/field[@name='Connecting']"
		[Register ("Connecting")]
		public static Norlavia.AVChatListenerConferenceState Connecting {
			get {
				// Lazy lookup: the first read of Connecting pays for GetStaticFieldID, and later
				// reads reuse the stored ID.
				if (Connecting_jfieldId == IntPtr.Zero)
					Connecting_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "Connecting", "Lcom/norlavia/sdk/interfaces/AVChatListener$ConferenceState;");
				// GetStaticObjectField returns a new local reference to the Java constant.
				// TransferLocalRef on the next line hands that reference to GetObject, so the
				// getter leaves no local reference open.
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, Connecting_jfieldId);
				return global::Java.Lang.Object.GetObject<Norlavia.AVChatListenerConferenceState> (__ret, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/class[@name='AVChatListener.ConferenceState']/field[@name='Disconnected']"
		[Register ("Disconnected")]
		public static Norlavia.AVChatListenerConferenceState Disconnected {
			get {
				// Same lazy field-ID caching as Connecting, with its own ID field.
				if (Disconnected_jfieldId == IntPtr.Zero)
					Disconnected_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "Disconnected", "Lcom/norlavia/sdk/interfaces/AVChatListener$ConferenceState;");
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, Disconnected_jfieldId);
				return global::Java.Lang.Object.GetObject<Norlavia.AVChatListenerConferenceState> (__ret, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/class[@name='AVChatListener.ConferenceState']/field[@name='Disconnecting']"
		[Register ("Disconnecting")]
		public static Norlavia.AVChatListenerConferenceState Disconnecting {
			get {
				// Same pattern again, with its own ID field, so looking up one constant never
				// fills another constant's ID.
				if (Disconnecting_jfieldId == IntPtr.Zero)
					Disconnecting_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "Disconnecting", "Lcom/norlavia/sdk/interfaces/AVChatListener$ConferenceState;");
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, Disconnecting_jfieldId);
				return global::Java.Lang.Object.GetObject<Norlavia.AVChatListenerConferenceState> (__ret, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/class[@name='AVChatListener.ConferenceState']/field[@name='Joined']"
		[Register ("Joined")]
		public static Norlavia.AVChatListenerConferenceState Joined {
			get {
				// Same pattern again, with its own ID field.
				if (Joined_jfieldId == IntPtr.Zero)
					Joined_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "Joined", "Lcom/norlavia/sdk/interfaces/AVChatListener$ConferenceState;");
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, Joined_jfieldId);
				return global::Java.Lang.Object.GetObject<Norlavia.AVChatListenerConferenceState> (__ret, JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Resolved through the shared java_class_handle, so every getter and Values() look up
		/// against one class reference.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/norlavia/sdk/interfaces/AVChatListener$ConferenceState", ref java_class_handle);
			}
		}

		/// <summary>
		/// Tells the base Java.Lang.Object which Java class and which managed type its own JNI
		/// calls are made against.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (AVChatListenerConferenceState); }
		}

		/// <summary>
		/// Used when a Java constant is wrapped. transfer says whether the wrapper takes ownership
		/// of javaReference or only borrows it.
		/// </summary>
		internal AVChatListenerConferenceState (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {
		}

		static IntPtr id_valueOf_Ljava_lang_String_;
		/// <summary>
		/// Static method ID for values(), looked up on the first call to Values().
		/// </summary>
		static IntPtr id_values;
		/// <summary>
		/// <para> Returns an array containing the constants of this enum type, in the order they are declared.  This method may be used to iterate over the constants as follows: <code> for (AVChatListener.ConferenceState c : AVChatListener.ConferenceState.values())     System.out.println(c);</code> </para>
		/// </summary>
		/// <returns>an array containing the constants of this enum type, in the order they are declared</returns>
		// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/class[@name='AVChatListener.ConferenceState']/method[@name='values' and count(parameter)=0]"
		[Register ("values", "()[Lcom/norlavia/sdk/interfaces/AVChatListener$ConferenceState;", "")]
		public static unsafe Norlavia.AVChatListenerConferenceState[] Values () {
			// Calls the Java static values(), which returns a new Java array. GetArray copies it
			// into a managed array of enum wrappers, and TransferLocalRef frees the Java array's
			// local reference once the copy is made.
			if (id_values == IntPtr.Zero)
				id_values = JNIEnv.GetStaticMethodID (class_ref, "values", "()[Lcom/norlavia/sdk/interfaces/AVChatListener$ConferenceState;");
			try {
				return (Norlavia.AVChatListenerConferenceState[]) JNIEnv.GetArray (JNIEnv.CallStaticObjectMethod  (class_ref, id_values), JniHandleOwnership.TransferLocalRef, typeof (Norlavia.AVChatListenerConferenceState));
			} finally {
			}
		}

	}

	// Metadata.xml XPath interface reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='AVChatListener']"
	[Register ("com/norlavia/sdk/interfaces/AVChatListener", DoNotGenerateAcw=true)]
	internal class IAVChatListenerInvoker : global::Java.Lang.Object, IAVChatListener {

		/// <summary>
		/// Global reference to the runtime class of the wrapped object, not to the interface class,
		/// so method IDs resolve against the actual implementation. It must be global because it
		/// outlives the constructor's native frame, and Dispose releases it.
		/// </summary>
		IntPtr class_ref;

		/// <summary>
		/// Validate runs before the base constructor, so a handle that does not implement the
		/// interface throws InvalidCastException before the wrapper takes ownership of it.
		/// </summary>
		public IAVChatListenerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// GetObjectClass returns a local reference, which is promoted to a global one and then
			// deleted, so no local reference outlives the constructor.
			IntPtr jclass = JNIEnv.GetObjectClass (Handle);
			class_ref = JNIEnv.NewGlobalRef (jclass);
			JNIEnv.DeleteLocalRef (jclass);
		}

		/// <summary>
		/// Class reference for the interface itself. It is resolved once during type
		/// initialization, and only Validate uses it, for the instance check.
		/// </summary>
		static IntPtr java_class_ref = JNIEnv.FindClass ("com/norlavia/sdk/interfaces/AVChatListener");

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (IAVChatListenerInvoker); }
		}

		/// <summary>
		/// Hides the base GetObject so callers get an IAVChatListener typed result for a raw
		/// handle.
		/// </summary>
		public static new IAVChatListener GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<IAVChatListener> (handle, transfer);
		}

		static IntPtr Validate (IntPtr handle)
		{
			// IsInstanceOf accepts any Java object whose class implements the interface, whatever
			// its concrete class.
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
							JNIEnv.GetClassNameFromInstance (handle), "com.norlavia.sdk.interfaces.AVChatListener"));
			return handle;
		}

		/// <summary>
		/// Deletes the global class reference before base.Dispose, then zeroes it, so a second
		/// Dispose skips DeleteGlobalRef instead of freeing the same reference twice.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if (class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (class_ref);
			class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='AVChatListener']/method[@name='onConferenceError' and count(parameter)=1 and parameter[1][@type='com.norlavia.sdk.api.sdk_error']]"
		[Register ("onConferenceError", "(Lcom/norlavia/sdk/api/sdk_error;)V", "GetOnConferenceError_Lcom_norlavia_sdk_api_sdk_error_Handler")]
		static void n_OnConferenceError_Lcom_norlavia_sdk_api_sdk_error_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			// Entry point for calls from Java into managed code. DoNotTransfer is used because the
			// JNI call frame owns these references and the managed side must not free them. __this
			// is whatever managed object implements the interface, such as an implementor
			// instance.
			Norlavia.IAVChatListener __this = global::Java.Lang.Object.GetObject<Norlavia.IAVChatListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			Norlavia.Sdk_error p0 = global::Java.Lang.Object.GetObject<Norlavia.Sdk_error> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.OnConferenceError (p0);
		}

		/// <summary>
		/// Builds the native-callable delegate once and keeps it in a static field, so the delegate
		/// stays reachable for as long as native code may call it. The Register attribute above
		/// names this method as the handler source.
		/// </summary>
		static Delegate GetOnConferenceError_Lcom_norlavia_sdk_api_sdk_error_Handler ()
		{
			if (cb_onConferenceError_Lcom_norlavia_sdk_api_sdk_error_ == null)
				cb_onConferenceError_Lcom_norlavia_sdk_api_sdk_error_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_OnConferenceError_Lcom_norlavia_sdk_api_sdk_error_);
			return cb_onConferenceError_Lcom_norlavia_sdk_api_sdk_error_;
		}

		static Delegate cb_onConferenceError_Lcom_norlavia_sdk_api_sdk_error_;
		/// <summary>
		/// Method ID cached per instance rather than statically, because class_ref belongs to each
		/// wrapped object's own runtime class.
		/// </summary>
		IntPtr id_onConferenceError_Lcom_norlavia_sdk_api_sdk_error_;
		public void OnConferenceError (Norlavia.Sdk_error p0)
		{
			if (id_onConferenceError_Lcom_norlavia_sdk_api_sdk_error_ == IntPtr.Zero)
				id_onConferenceError_Lcom_norlavia_sdk_api_sdk_error_ = JNIEnv.GetMethodID (class_ref, "onConferenceError", "(Lcom/norlavia/sdk/api/sdk_error;)V");
			// Managed-to-Java direction: the argument is passed as a JValue built from the
			// wrapper, and the call is made on this object's Handle.
			JNIEnv.CallVoidMethod  (Handle, id_onConferenceError_Lcom_norlavia_sdk_api_sdk_error_, new JValue (p0));
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='AVChatListener']/method[@name='onConferenceStateChanged' and count(parameter)=2 and parameter[1][@type='com.norlavia.sdk.interfaces.AVChatListener.ConferenceState'] and parameter[2][@type='com.norlavia.sdk.api.sdk_error']]"
		[Register ("onConferenceStateChanged", "(Lcom/norlavia/sdk/interfaces/AVChatListener$ConferenceState;Lcom/norlavia/sdk/api/sdk_error;)V", "GetOnConferenceStateChanged_Lcom_norlavia_sdk_interfaces_AVChatListener_ConferenceState_Lcom_norlavia_sdk_api_sdk_error_Handler")]
		static void n_OnConferenceStateChanged_Lcom_norlavia_sdk_interfaces_AVChatListener_ConferenceState_Lcom_norlavia_sdk_api_sdk_error_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			Norlavia.IAVChatListener __this = global::Java.Lang.Object.GetObject<Norlavia.IAVChatListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The Java enum argument is wrapped as AVChatListenerConferenceState, the same class
			// whose constants the static getters expose.
			Norlavia.AVChatListenerConferenceState p0 = global::Java.Lang.Object.GetObject<Norlavia.AVChatListenerConferenceState> (native_p0, JniHandleOwnership.DoNotTransfer);
			Norlavia.Sdk_error p1 = global::Java.Lang.Object.GetObject<Norlavia.Sdk_error> (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.OnConferenceStateChanged (p0, p1);
		}

		static Delegate GetOnConferenceStateChanged_Lcom_norlavia_sdk_interfaces_AVChatListener_ConferenceState_Lcom_norlavia_sdk_api_sdk_error_Handler ()
		{
			if (cb_onConferenceStateChanged_Lcom_norlavia_sdk_interfaces_AVChatListener_ConferenceState_Lcom_norlavia_sdk_api_sdk_error_ == null)
				cb_onConferenceStateChanged_Lcom_norlavia_sdk_interfaces_AVChatListener_ConferenceState_Lcom_norlavia_sdk_api_sdk_error_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_OnConferenceStateChanged_Lcom_norlavia_sdk_interfaces_AVChatListener_ConferenceState_Lcom_norlavia_sdk_api_sdk_error_);
			return cb_onConferenceStateChanged_Lcom_norlavia_sdk_interfaces_AVChatListener_ConferenceState_Lcom_norlavia_sdk_api_sdk_error_;
		}

		static Delegate cb_onConferenceStateChanged_Lcom_norlavia_sdk_interfaces_AVChatListener_ConferenceState_Lcom_norlavia_sdk_api_sdk_error_;
		IntPtr id_onConferenceStateChanged_Lcom_norlavia_sdk_interfaces_AVChatListener_ConferenceState_Lcom_norlavia_sdk_api_sdk_error_;
		public void OnConferenceStateChanged (Norlavia.AVChatListenerConferenceState p0, Norlavia.Sdk_error p1)
		{
			// Lazy method-ID lookup against class_ref, done on the first call.
			if (id_onConferenceStateChanged_Lcom_norlavia_sdk_interfaces_AVChatListener_ConferenceState_Lcom_norlavia_sdk_api_sdk_error_ == IntPtr.Zero)
				id_onConferenceStateChanged_Lcom_norlavia_sdk_interfaces_AVChatListener_ConferenceState_Lcom_norlavia_sdk_api_sdk_error_ = JNIEnv.GetMethodID (class_ref, "onConferenceStateChanged", "(Lcom/norlavia/sdk/interfaces/AVChatListener$ConferenceState;Lcom/norlavia/sdk/api/sdk_error;)V");
			// Both object arguments go over as JValues in declaration order, matching the
			// "(…ConferenceState;…sdk_error;)V" signature.
			JNIEnv.CallVoidMethod  (Handle, id_onConferenceStateChanged_Lcom_norlavia_sdk_interfaces_AVChatListener_ConferenceState_Lcom_norlavia_sdk_api_sdk_error_, new JValue (p0), new JValue (p1));
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='AVChatListener']/method[@name='onNetworkReliability' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("onNetworkReliability", "(I)V", "GetOnNetworkReliability_IHandler")]
		static void n_OnNetworkReliability_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			Norlavia.IAVChatListener __this = global::Java.Lang.Object.GetObject<Norlavia.IAVChatListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The int arrives as a JNI primitive and is passed on unchanged, with no handle
			// conversion.
			__this.OnNetworkReliability (p0);
		}

		static Delegate GetOnNetworkReliability_IHandler ()
		{
			if (cb_onNetworkReliability_I == null)
				cb_onNetworkReliability_I = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int>) n_OnNetworkReliability_I);
			return cb_onNetworkReliability_I;
		}

		static Delegate cb_onNetworkReliability_I;
		IntPtr id_onNetworkReliability_I;
		public void OnNetworkReliability (int p0)
		{
			// Lookup uses signature "(I)V", so only an int-taking onNetworkReliability matches.
			if (id_onNetworkReliability_I == IntPtr.Zero)
				id_onNetworkReliability_I = JNIEnv.GetMethodID (class_ref, "onNetworkReliability", "(I)V");
			JNIEnv.CallVoidMethod  (Handle, id_onNetworkReliability_I, new JValue (p0));
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='AVChatListener']/method[@name='onParticipantJoined' and count(parameter)=2 and parameter[1][@type='com.norlavia.sdk.interfaces.Participant'] and parameter[2][@type='java.lang.String']]"
		[Register ("onParticipantJoined", "(Lcom/norlavia/sdk/interfaces/Participant;Ljava/lang/String;)V", "GetOnParticipantJoined_Lcom_norlavia_sdk_interfaces_Participant_Ljava_lang_String_Handler")]
		static void n_OnParticipantJoined_Lcom_norlavia_sdk_interfaces_Participant_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			Norlavia.IAVChatListener __this = global::Java.Lang.Object.GetObject<Norlavia.IAVChatListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			Norlavia.IParticipant p0 = global::Java.Lang.Object.GetObject<Norlavia.IParticipant> (native_p0, JniHandleOwnership.DoNotTransfer);
			// The jstring is copied into a .NET string. With DoNotTransfer the Java string's local
			// reference stays owned by the caller's frame.
			string p1 = JNIEnv.GetString (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.OnParticipantJoined (p0, p1);
		}

		static Delegate GetOnParticipantJoined_Lcom_norlavia_sdk_interfaces_Participant_Ljava_lang_String_Handler ()
		{
			if (cb_onParticipantJoined_Lcom_norlavia_sdk_interfaces_Participant_Ljava_lang_String_ == null)
				cb_onParticipantJoined_Lcom_norlavia_sdk_interfaces_Participant_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_OnParticipantJoined_Lcom_norlavia_sdk_interfaces_Participant_Ljava_lang_String_);
			return cb_onParticipantJoined_Lcom_norlavia_sdk_interfaces_Participant_Ljava_lang_String_;
		}

		static Delegate cb_onParticipantJoined_Lcom_norlavia_sdk_interfaces_Participant_Ljava_lang_String_;
		IntPtr id_onParticipantJoined_Lcom_norlavia_sdk_interfaces_Participant_Ljava_lang_String_;
		public void OnParticipantJoined (Norlavia.IParticipant p0, string p1)
		{
			if (id_onParticipantJoined_Lcom_norlavia_sdk_interfaces_Participant_Ljava_lang_String_ == IntPtr.Zero)
				id_onParticipantJoined_Lcom_norlavia_sdk_interfaces_Participant_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "onParticipantJoined", "(Lcom/norlavia/sdk/interfaces/Participant;Ljava/lang/String;)V");
			// NewString creates a local Java string that must stay alive across the call.
			// DeleteLocalRef afterwards keeps repeated calls from piling up local references in a
			// long-lived native frame.
			IntPtr native_p1 = JNIEnv.NewString (p1);
			JNIEnv.CallVoidMethod  (Handle, id_onParticipantJoined_Lcom_norlavia_sdk_interfaces_Participant_Ljava_lang_String_, new JValue (p0), new JValue (native_p1));
			JNIEnv.DeleteLocalRef (native_p1);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='AVChatListener']/method[@name='onParticipantLeft' and count(parameter)=1 and parameter[1][@type='com.norlavia.sdk.interfaces.Participant']]"
		[Register ("onParticipantLeft", "(Lcom/norlavia/sdk/interfaces/Participant;)V", "GetOnParticipantLeft_Lcom_norlavia_sdk_interfaces_Participant_Handler")]
		static void n_OnParticipantLeft_Lcom_norlavia_sdk_interfaces_Participant_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			Norlavia.IAVChatListener __this = global::Java.Lang.Object.GetObject<Norlavia.IAVChatListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The participant handle is borrowed, not owned, for the same reason as the other
			// callbacks.
			Norlavia.IParticipant p0 = global::Java.Lang.Object.GetObject<Norlavia.IParticipant> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.OnParticipantLeft (p0);
		}

		static Delegate GetOnParticipantLeft_Lcom_norlavia_sdk_interfaces_Participant_Handler ()
		{
			if (cb_onParticipantLeft_Lcom_norlavia_sdk_interfaces_Participant_ == null)
				cb_onParticipantLeft_Lcom_norlavia_sdk_interfaces_Participant_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_OnParticipantLeft_Lcom_norlavia_sdk_interfaces_Participant_);
			return cb_onParticipantLeft_Lcom_norlavia_sdk_interfaces_Participant_;
		}

		static Delegate cb_onParticipantLeft_Lcom_norlavia_sdk_interfaces_Participant_;
		IntPtr id_onParticipantLeft_Lcom_norlavia_sdk_interfaces_Participant_;
		public void OnParticipantLeft (Norlavia.IParticipant p0)
		{
			if (id_onParticipantLeft_Lcom_norlavia_sdk_interfaces_Participant_ == IntPtr.Zero)
				id_onParticipantLeft_Lcom_norlavia_sdk_interfaces_Participant_ = JNIEnv.GetMethodID (class_ref, "onParticipantLeft", "(Lcom/norlavia/sdk/interfaces/Participant;)V");
			// Single-argument call; the participant's handle goes across unchanged.
			JNIEnv.CallVoidMethod  (Handle, id_onParticipantLeft_Lcom_norlavia_sdk_interfaces_Participant_, new JValue (p0));
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='AVChatListener']/method[@name='onReceiveData' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='byte[]']]"
		[Register ("onReceiveData", "(Ljava/lang/String;[B)V", "GetOnReceiveData_Ljava_lang_String_arrayBHandler")]
		static void n_OnReceiveData_Ljava_lang_String_arrayB (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			Norlavia.IAVChatListener __this = global::Java.Lang.Object.GetObject<Norlavia.IAVChatListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			// The Java byte array is copied into a new managed array before the callee runs.
			byte[] p1 = (byte[]) JNIEnv.GetArray (native_p1, JniHandleOwnership.DoNotTransfer, typeof (byte));
			__this.OnReceiveData (p0, p1);
			// Copies back whatever the callee changed, so Java sees the change. For example, if a
			// handler sets p1[0] = 7, index 0 of the Java array becomes 7 after this line. A null
			// array skips the copy.
			if (p1 != null)
				JNIEnv.CopyArray (p1, native_p1);
		}

		static Delegate GetOnReceiveData_Ljava_lang_String_arrayBHandler ()
		{
			if (cb_onReceiveData_Ljava_lang_String_arrayB == null)
				cb_onReceiveData_Ljava_lang_String_arrayB = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_OnReceiveData_Ljava_lang_String_arrayB);
			return cb_onReceiveData_Ljava_lang_String_arrayB;
		}

		static Delegate cb_onReceiveData_Ljava_lang_String_arrayB;
		IntPtr id_onReceiveData_Ljava_lang_String_arrayB;
		public void OnReceiveData (string p0, byte[] p1)
		{
			if (id_onReceiveData_Ljava_lang_String_arrayB == IntPtr.Zero)
				id_onReceiveData_Ljava_lang_String_arrayB = JNIEnv.GetMethodID (class_ref, "onReceiveData", "(Ljava/lang/String;[B)V");
			// Managed-to-Java direction for the same data: the string and the bytes are each
			// copied into new Java objects held as local references.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			IntPtr native_p1 = JNIEnv.NewArray (p1);
			JNIEnv.CallVoidMethod (Handle, id_onReceiveData_Ljava_lang_String_arrayB, new JValue (native_p0), new JValue (native_p1));
			// After the call, changes the Java side made are copied back into the caller's managed
			// array. Only when p1 is non-null is native_p1 copied and deleted.
			if (p1 != null) {
				JNIEnv.CopyArray (native_p1, p1);
				JNIEnv.DeleteLocalRef (native_p1);
			}
			// The string's local reference is deleted last, after the call no longer needs it.
			JNIEnv.DeleteLocalRef (native_p0);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='AVChatListener']/method[@name='onSecurityState' and count(parameter)=1 and parameter[1][@type='boolean']]"
		[Register ("onSecurityState", "(Z)V", "GetOnSecurityState_ZHandler")]
		static void n_OnSecurityState_Z (IntPtr jnienv, IntPtr native__this, bool p0)
		{
			Norlavia.IAVChatListener __this = global::Java.Lang.Object.GetObject<Norlavia.IAVChatListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The JNI boolean is marshalled straight to a .NET bool, with no conversion step here.
			__this.OnSecurityState (p0);
		}

		static Delegate GetOnSecurityState_ZHandler ()
		{
			if (cb_onSecurityState_Z == null)
				cb_onSecurityState_Z = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, bool>) n_OnSecurityState_Z);
			return cb_onSecurityState_Z;
		}

		static Delegate cb_onSecurityState_Z;
		IntPtr id_onSecurityState_Z;
		public void OnSecurityState (bool p0)
		{
			// Lazy method-ID lookup for the "(Z)V" signature.
			if (id_onSecurityState_Z == IntPtr.Zero)
				id_onSecurityState_Z = JNIEnv.GetMethodID (class_ref, "onSecurityState", "(Z)V");
			JNIEnv.CallVoidMethod  (Handle, id_onSecurityState_Z, new JValue (p0));
		}

	}

	/// <summary>
	/// Carries onConferenceError's single argument to event handlers. Properties P0 and P1 are
	/// named by argument position and are read-only once constructed.
	/// </summary>
	public class ConferenceErrorEventArgs : global::System.EventArgs {

		public ConferenceErrorEventArgs (Norlavia.Sdk_error p0)
		{
			this.p0 = p0;
		}

		Norlavia.Sdk_error p0;
		public Norlavia.Sdk_error P0 {
			get { return p0; }
		}
	}

	/// <summary>
	/// Holds the new conference state in P0 and the accompanying error object in P1, in the
	/// callback's argument order.
	/// </summary>
	public class ConferenceStateChangedEventArgs : global::System.EventArgs {

		public ConferenceStateChangedEventArgs (Norlavia.AVChatListenerConferenceState p0, Norlavia.Sdk_error p1)
		{
			this.p0 = p0;
			this.p1 = p1;
		}

		Norlavia.AVChatListenerConferenceState p0;
		public Norlavia.AVChatListenerConferenceState P0 {
			get { return p0; }
		}

		Norlavia.Sdk_error p1;
		public Norlavia.Sdk_error P1 {
			get { return p1; }
		}
	}

	/// <summary>
	/// Holds the int reported by onNetworkReliability exactly as received.
	/// </summary>
	public class NetworkReliabilityEventArgs : global::System.EventArgs {

		public NetworkReliabilityEventArgs (int p0)
		{
			this.p0 = p0;
		}

		int p0;
		public int P0 {
			get { return p0; }
		}
	}

	/// <summary>
	/// Holds the participant wrapper and the string passed to onParticipantJoined.
	/// </summary>
	public class ParticipantJoinedEventArgs : global::System.EventArgs {

		public ParticipantJoinedEventArgs (Norlavia.IParticipant p0, string p1)
		{
			this.p0 = p0;
			this.p1 = p1;
		}

		Norlavia.IParticipant p0;
		public Norlavia.IParticipant P0 {
			get { return p0; }
		}

		string p1;
		public string P1 {
			get { return p1; }
		}
	}

	/// <summary>
	/// Holds the participant wrapper passed to onParticipantLeft.
	/// </summary>
	public class ParticipantLeftEventArgs : global::System.EventArgs {

		public ParticipantLeftEventArgs (Norlavia.IParticipant p0)
		{
			this.p0 = p0;
		}

		Norlavia.IParticipant p0;
		public Norlavia.IParticipant P0 {
			get { return p0; }
		}
	}

	/// <summary>
	/// P1 holds the same array that n_OnReceiveData built, not a copy, so when the call comes from
	/// Java, a handler's changes to P1 are copied back to the Java array once the handler returns.
	/// </summary>
	public class ReceiveDataEventArgs : global::System.EventArgs {

		public ReceiveDataEventArgs (string p0, byte[] p1)
		{
			this.p0 = p0;
			this.p1 = p1;
		}

		string p0;
		public string P0 {
			get { return p0; }
		}

		byte[] p1;
		public byte[] P1 {
			get { return p1; }
		}
	}

	/// <summary>
	/// Holds the boolean reported by onSecurityState.
	/// </summary>
	public class SecurityStateEventArgs : global::System.EventArgs {

		public SecurityStateEventArgs (bool p0)
		{
			this.p0 = p0;
		}

		bool p0;
		public bool P0 {
			get { return p0; }
		}
	}

	/// <summary>
	/// Java-side peer created from managed code. The Register name is the Java class that
	/// StartCreateInstance instantiates, so the two strings must stay identical.
	/// </summary>
	[global::Android.Runtime.Register ("mono/com/norlavia/sdk/interfaces/AVChatListenerImplementor")]
	internal sealed class IAVChatListenerImplementor : global::Java.Lang.Object, IAVChatListener, global::Android.Runtime.IJavaObject { 

		/// <summary>
		/// Passed as sender to every handler; set once in the constructor.
		/// </summary>
		object sender;
		/// <summary>
		/// Public delegate fields rather than events, so owning code can combine and remove
		/// handlers with += and -= and test them with __IsEmpty. A null field means nothing handles
		/// that callback.
		/// </summary>
		public EventHandler<Norlavia.ConferenceErrorEventArgs> OnConferenceErrorHandler;
		public EventHandler<Norlavia.ConferenceStateChangedEventArgs> OnConferenceStateChangedHandler;
		public EventHandler<Norlavia.NetworkReliabilityEventArgs> OnNetworkReliabilityHandler;
		public EventHandler<Norlavia.ParticipantJoinedEventArgs> OnParticipantJoinedHandler;
		public EventHandler<Norlavia.ParticipantLeftEventArgs> OnParticipantLeftHandler;
		public EventHandler<Norlavia.ReceiveDataEventArgs> OnReceiveDataHandler;
		public EventHandler<Norlavia.SecurityStateEventArgs> OnSecurityStateHandler;

		/// <summary>
		/// Allocation and the "()V" constructor call are split between StartCreateInstance and
		/// FinishCreateInstance, and the base constructor takes ownership of the new handle between
		/// the two.
		/// </summary>
		public IAVChatListenerImplementor (object sender)
			: base (
				global::Android.Runtime.JNIEnv.StartCreateInstance ("mono/com/norlavia/sdk/interfaces/AVChatListenerImplementor", "()V"),
				JniHandleOwnership.TransferLocalRef)
		{
			global::Android.Runtime.JNIEnv.FinishCreateInstance (Handle, "()V");
			this.sender = sender;
		}

		public void OnConferenceError (Norlavia.Sdk_error p0)
		{
			// The field is copied into a local before the null check, so a handler removed on
			// another thread between the check and the call cannot cause a NullReferenceException.
			var __h = OnConferenceErrorHandler;
			if (__h != null)
				__h (sender, new Norlavia.ConferenceErrorEventArgs (p0));
		}

		public void OnConferenceStateChanged (Norlavia.AVChatListenerConferenceState p0, Norlavia.Sdk_error p1)
		{
			// Same copy-then-check pattern, with both arguments packed into one EventArgs.
			var __h = OnConferenceStateChangedHandler;
			if (__h != null)
				__h (sender, new Norlavia.ConferenceStateChangedEventArgs (p0, p1));
		}

		public void OnNetworkReliability (int p0)
		{
			// Same pattern; when no handler is set the int is dropped.
			var __h = OnNetworkReliabilityHandler;
			if (__h != null)
				__h (sender, new Norlavia.NetworkReliabilityEventArgs (p0));
		}

		public void OnParticipantJoined (Norlavia.IParticipant p0, string p1)
		{
			// Same pattern for participant joins.
			var __h = OnParticipantJoinedHandler;
			if (__h != null)
				__h (sender, new Norlavia.ParticipantJoinedEventArgs (p0, p1));
		}

		public void OnParticipantLeft (Norlavia.IParticipant p0)
		{
			// Same pattern for participant departures.
			var __h = OnParticipantLeftHandler;
			if (__h != null)
				__h (sender, new Norlavia.ParticipantLeftEventArgs (p0));
		}

		public void OnReceiveData (string p0, byte[] p1)
		{
			// The byte array reaches handlers by reference; see ReceiveDataEventArgs.
			var __h = OnReceiveDataHandler;
			if (__h != null)
				__h (sender, new Norlavia.ReceiveDataEventArgs (p0, p1));
		}

		public void OnSecurityState (bool p0)
		{
			// Same pattern for the security flag.
			var __h = OnSecurityStateHandler;
			if (__h != null)
				__h (sender, new Norlavia.SecurityStateEventArgs (p0));
		}

		/// <summary>
		/// True only when all seven handler fields are null. For example, with just
		/// OnSecurityStateHandler set it returns false; after that handler is removed with -= it
		/// returns true.
		/// </summary>
		internal static bool __IsEmpty (Norlavia.IAVChatListenerImplementor value)
		{
			return value.OnConferenceErrorHandler == null && value.OnConferenceStateChangedHandler == null && value.OnNetworkReliabilityHandler == null && value.OnParticipantJoinedHandler == null && value.OnParticipantLeftHandler == null && value.OnReceiveDataHandler == null && value.OnSecurityStateHandler == null;
		}
	}
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='Account']"
	[Register ("com/norlavia/sdk/interfaces/Account", DoNotGenerateAcw=true)]
	internal partial class IAccountInvoker : global::Java.Lang.Object, IAccount {

		/// <summary>
		/// Per-instance global class reference, with the same role and lifetime as in the listener
		/// invoker.
		/// </summary>
		IntPtr class_ref;

		/// <summary>
		/// Same construction order: validate first, then promote the runtime class to a global
		/// reference and drop the local one.
		/// </summary>
		public IAccountInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			IntPtr jclass = JNIEnv.GetObjectClass (Handle);
			class_ref = JNIEnv.NewGlobalRef (jclass);
			JNIEnv.DeleteLocalRef (jclass);
		}

		/// <summary>
		/// Account interface class, used only by Validate.
		/// </summary>
		static IntPtr java_class_ref = JNIEnv.FindClass ("com/norlavia/sdk/interfaces/Account");

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (IAccountInvoker); }
		}

		/// <summary>
		/// Hides the base GetObject so callers get an IAccount typed result.
		/// </summary>
		public static new IAccount GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<IAccount> (handle, transfer);
		}

		/// <summary>
		/// Throws InvalidCastException with the object's Java class name when the handle does not
		/// implement the Account interface.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
							JNIEnv.GetClassNameFromInstance (handle), "com.norlavia.sdk.interfaces.Account"));
			return handle;
		}

		/// <summary>
		/// Same release-then-zero order as the listener invoker, so repeated disposal deletes the
		/// global reference only once.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if (class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (class_ref);
			class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='Account']/method[@name='getID' and count(parameter)=0]"
		[Register ("getID", "()Ljava/lang/String;", "GetGetIDHandler")]
		static IntPtr n_GetID (IntPtr jnienv, IntPtr native__this)
		{
			// Java-to-managed getter: reads the managed ID and returns a new Java string as the
			// JNI result, for the Java caller to own.
			Norlavia.IAccount __this = global::Java.Lang.Object.GetObject<Norlavia.IAccount> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.ID);
		}

		static Delegate GetGetIDHandler ()
		{
			// Delegate created once and kept in a static field, like the listener handlers.
			if (cb_getID == null)
				cb_getID = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetID);
			return cb_getID;
		}

		static Delegate cb_getID;
		IntPtr id_getID;
		/// <summary>
		/// The ID is not cached; each read calls getID in Java again. Only the method ID is stored.
		/// </summary>
		public unsafe string ID {
			get {
				if (id_getID == IntPtr.Zero)
					id_getID = JNIEnv.GetMethodID (class_ref, "getID", "()Ljava/lang/String;");
				// CallObjectMethod returns a local jstring, which TransferLocalRef hands to
				// GetString to convert and free.
				return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getID), JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='Account']/method[@name='login' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='com.norlavia.sdk.interfaces.norlaViaSdkResultListener']]"
		[Register ("login", "(Ljava/lang/String;Lcom/norlavia/sdk/interfaces/norlaViaSdkResultListener;)V", "GetLogin_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_Handler")]
		static void n_Login_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			// Converts the borrowed string and listener handles into managed objects, then passes
			// them to the managed Login.
			Norlavia.IAccount __this = global::Java.Lang.Object.GetObject<Norlavia.IAccount> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			Norlavia.INorlaViaSdkResultListener p1 = global::Java.Lang.Object.GetObject<Norlavia.INorlaViaSdkResultListener> (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.Login (p0, p1);
		}

		static Delegate GetLogin_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_Handler ()
		{
			// Same once-only delegate creation for login.
			if (cb_login_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_ == null)
				cb_login_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_Login_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_);
			return cb_login_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_;
		}

		static Delegate cb_login_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_;
		IntPtr id_login_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_;

		// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='Account']/method[@name='logout' and count(parameter)=0]"
		[Register ("logout", "()V", "GetLogoutHandler")]
		static void n_Logout (IntPtr jnienv, IntPtr native__this)
		{
			// No arguments to convert, so only the target object is resolved.
			Norlavia.IAccount __this = global::Java.Lang.Object.GetObject<Norlavia.IAccount> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.Logout ();
		}

		static Delegate GetLogoutHandler ()
		{
			// Same once-only delegate creation for logout.
			if (cb_logout == null)
				cb_logout = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_Logout);
			return cb_logout;
		}

		static Delegate cb_logout;
		IntPtr id_logout;
		public void Logout ()
		{
			// Lazy lookup of the "()V" logout method on the wrapped object's runtime class; the
			// call passes no arguments.
			if (id_logout == IntPtr.Zero)
				id_logout = JNIEnv.GetMethodID (class_ref, "logout", "()V");
			JNIEnv.CallVoidMethod  (Handle, id_logout);
		}

	}

}
