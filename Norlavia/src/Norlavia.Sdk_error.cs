/*
 * Exposes the constants and static methods of the Java enum com/norlavia/sdk/api/sdk_error to C#
 * through JNI. Each constant property looks up its Java static field once, caches the field ID in
 * a matching static IntPtr, then reads the field on every access and wraps the returned local
 * reference as an Sdk_error. FromInt, GetErrorString and Values forward to the Java static methods
 * in the same way, caching method IDs instead of field IDs. All JNI calls go through class_ref,
 * which resolves the Java class once and keeps the handle in java_class_handle. The only managed
 * state is these cached IDs and that handle; the enum values themselves always live on the Java
 * side.
 */
using System;
using Android.Runtime;

#region Java.Lang.Enum.cs
namespace Norlavia
{

	/// <summary>
	/// <para>All error values used by the SDK</para>
	/// </summary>
	// Metadata.xml XPath class reference: path="/api/package[@name='com.norlavia.sdk.api']/enum-class[@name='sdk_error']"
	[global::Android.Runtime.Register("com/norlavia/sdk/api/sdk_error", DoNotGenerateAcw=true)]
	public sealed class Sdk_error : global::Java.Lang.Enum {
	

		/// <summary>
		/// Cached JNI field ID for the Java static field AccessDenied; IntPtr.Zero means it has not
		/// been looked up yet. Every constant below repeats this pattern of one static ID plus one
		/// getter, differing only in the Java field name passed to the lookup.
		/// </summary>
		static IntPtr AccessDenied_jfieldId;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.norlavia.sdk.api']/enum-class[@name='sdk_error']/field[@name='AccessDenied']"
		[Register ("AccessDenied")]
		public static global::Norlavia.Sdk_error AccessDenied {
			// Only the field ID is cached, not the wrapper, so each read of this property makes a
			// JNI call for the field value. Reading a constant inside a tight loop therefore costs
			// one JNI round trip per access.
			get {
				// Lazy lookup: on the first read the ID is zero, so GetStaticFieldID resolves it
				// by name and type descriptor and stores it, and later reads skip straight to the
				// field read. Two threads reading at the same moment may both do the lookup, and
				// each stores the ID the JVM returns for the same field.
				if (AccessDenied_jfieldId == IntPtr.Zero)
					AccessDenied_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "AccessDenied", "Lcom/norlavia/sdk/api/sdk_error;");
				// Returns a JNI local reference to the Java enum object, or IntPtr.Zero if the
				// Java static field holds null.
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, AccessDenied_jfieldId);
				// TransferLocalRef hands the local reference to the wrapping code, which releases
				// it, so no DeleteLocalRef follows here. A zero handle makes GetObject return
				// null. The internal constructor further down is what builds the wrapper around
				// the reference.
				return global::Java.Lang.Object.GetObject<global::Norlavia.Sdk_error> (__ret, JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// The name string passed to GetStaticFieldID is case-sensitive and must match the Java
		/// field exactly. The Register attribute carries the same name for the binding runtime, so
		/// renaming the field on the Java side means updating both strings.
		/// </summary>
		static IntPtr ActionNotPermitted_jfieldId;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.norlavia.sdk.api']/enum-class[@name='sdk_error']/field[@name='ActionNotPermitted']"
		[Register ("ActionNotPermitted")]
		public static global::Norlavia.Sdk_error ActionNotPermitted {
			get {
				// The descriptor Lcom/norlavia/sdk/api/sdk_error; is the JNI type of the field, an
				// object of this enum class. If the Java class is moved or renamed, this
				// descriptor changes in every getter, in the method signatures and in the
				// class_ref name, all together.
				if (ActionNotPermitted_jfieldId == IntPtr.Zero)
					ActionNotPermitted_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "ActionNotPermitted", "Lcom/norlavia/sdk/api/sdk_error;");
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, ActionNotPermitted_jfieldId);
				return global::Java.Lang.Object.GetObject<global::Norlavia.Sdk_error> (__ret, JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// If no static field matches the name and descriptor, the lookup fails before the
		/// assignment runs. The cached ID then stays zero, so the next access tries the lookup
		/// again rather than using a stale value.
		/// </summary>
		static IntPtr AlreadyInSession_jfieldId;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.norlavia.sdk.api']/enum-class[@name='sdk_error']/field[@name='AlreadyInSession']"
		[Register ("AlreadyInSession")]
		public static global::Norlavia.Sdk_error AlreadyInSession {
			get {
				// The getters are independent: reading AlreadyInSession resolves only its own ID
				// and never the IDs of other constants, so each cached field is filled only when
				// its own property is first used.
				if (AlreadyInSession_jfieldId == IntPtr.Zero)
					AlreadyInSession_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "AlreadyInSession", "Lcom/norlavia/sdk/api/sdk_error;");
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, AlreadyInSession_jfieldId);
				return global::Java.Lang.Object.GetObject<global::Norlavia.Sdk_error> (__ret, JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Like every getter, this one reads class_ref twice on its first access, once for the
		/// lookup and once for the field read, and once on later accesses. After the first
		/// resolution class_ref returns the cached handle, so these reads do not search for the
		/// class again.
		/// </summary>
		static IntPtr ApiVersionNotFound_jfieldId;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.norlavia.sdk.api']/enum-class[@name='sdk_error']/field[@name='ApiVersionNotFound']"
		[Register ("ApiVersionNotFound")]
		public static global::Norlavia.Sdk_error ApiVersionNotFound {
			get {
				if (ApiVersionNotFound_jfieldId == IntPtr.Zero)
					ApiVersionNotFound_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "ApiVersionNotFound", "Lcom/norlavia/sdk/api/sdk_error;");
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, ApiVersionNotFound_jfieldId);
				return global::Java.Lang.Object.GetObject<global::Norlavia.Sdk_error> (__ret, JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Managed property names and Java field names are the same for this constant, so the
		/// Register name, the lookup string and the C# name are three copies of one identifier.
		/// </summary>
		static IntPtr AppIdNotValid_jfieldId;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.norlavia.sdk.api']/enum-class[@name='sdk_error']/field[@name='AppIdNotValid']"
		[Register ("AppIdNotValid")]
		public static global::Norlavia.Sdk_error AppIdNotValid {
			get {
				if (AppIdNotValid_jfieldId == IntPtr.Zero)
					AppIdNotValid_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "AppIdNotValid", "Lcom/norlavia/sdk/api/sdk_error;");
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, AppIdNotValid_jfieldId);
				return global::Java.Lang.Object.GetObject<global::Norlavia.Sdk_error> (__ret, JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// The property has no setter, because the value is owned by the JVM and this getter only
		/// reads it.
		/// </summary>
		static IntPtr AuthenticationFailed_jfieldId;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.norlavia.sdk.api']/enum-class[@name='sdk_error']/field[@name='AuthenticationFailed']"
		[Register ("AuthenticationFailed")]
		public static global::Norlavia.Sdk_error AuthenticationFailed {
			get {
				if (AuthenticationFailed_jfieldId == IntPtr.Zero)
					AuthenticationFailed_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "AuthenticationFailed", "Lcom/norlavia/sdk/api/sdk_error;");
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, AuthenticationFailed_jfieldId);
				return global::Java.Lang.Object.GetObject<global::Norlavia.Sdk_error> (__ret, JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Each read creates or obtains a managed wrapper for the Java object; the object itself
		/// stays a Java static, so its lifetime is not tied to the wrapper returned here.
		/// </summary>
		static IntPtr CameraIdNotValid_jfieldId;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.norlavia.sdk.api']/enum-class[@name='sdk_error']/field[@name='CameraIdNotValid']"
		[Register ("CameraIdNotValid")]
		public static global::Norlavia.Sdk_error CameraIdNotValid {
			get {
				if (CameraIdNotValid_jfieldId == IntPtr.Zero)
					CameraIdNotValid_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "CameraIdNotValid", "Lcom/norlavia/sdk/api/sdk_error;");
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, CameraIdNotValid_jfieldId);
				return global::Java.Lang.Object.GetObject<global::Norlavia.Sdk_error> (__ret, JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// To add a constant by hand, write a new static IntPtr and a getter of this same shape
		/// whose name string matches a field that exists in the Java class. The Java values() list,
		/// not these properties, is what Values returns.
		/// </summary>
		static IntPtr ClientIdNotValid_jfieldId;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.norlavia.sdk.api']/enum-class[@name='sdk_error']/field[@name='ClientIdNotValid']"
		[Register ("ClientIdNotValid")]
		public static global::Norlavia.Sdk_error ClientIdNotValid {
			get {
				if (ClientIdNotValid_jfieldId == IntPtr.Zero)
					ClientIdNotValid_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "ClientIdNotValid", "Lcom/norlavia/sdk/api/sdk_error;");
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, ClientIdNotValid_jfieldId);
				return global::Java.Lang.Object.GetObject<global::Norlavia.Sdk_error> (__ret, JniHandleOwnership.TransferLocalRef);
			}
		}

		static IntPtr ConferenceIdNotValid_jfieldId;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.norlavia.sdk.api']/enum-class[@name='sdk_error']/field[@name='ConferenceIdNotValid']"
		[Register ("ConferenceIdNotValid")]
		public static global::Norlavia.Sdk_error ConferenceIdNotValid {
			get {
				if (ConferenceIdNotValid_jfieldId == IntPtr.Zero)
					ConferenceIdNotValid_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "ConferenceIdNotValid", "Lcom/norlavia/sdk/api/sdk_error;");
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, ConferenceIdNotValid_jfieldId);
				return global::Java.Lang.Object.GetObject<global::Norlavia.Sdk_error> (__ret, JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Traced example: the first read of ConnectionTimeout finds ConnectionTimeout_jfieldId
		/// equal to IntPtr.Zero, calls GetStaticFieldID once and stores the nonzero result. A
		/// second read finds it nonzero and goes directly to GetStaticObjectField.
		/// </summary>
		static IntPtr ConnectionTimeout_jfieldId;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.norlavia.sdk.api']/enum-class[@name='sdk_error']/field[@name='ConnectionTimeout']"
		[Register ("ConnectionTimeout")]
		public static global::Norlavia.Sdk_error ConnectionTimeout {
			get {
				if (ConnectionTimeout_jfieldId == IntPtr.Zero)
					ConnectionTimeout_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "ConnectionTimeout", "Lcom/norlavia/sdk/api/sdk_error;");
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, ConnectionTimeout_jfieldId);
				return global::Java.Lang.Object.GetObject<global::Norlavia.Sdk_error> (__ret, JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// The properties are ordered alphabetically by name here, and that order has no link to
		/// the ordinal of each constant on the Java side.
		/// </summary>
		static IntPtr CreateGroupFailed_jfieldId;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.norlavia.sdk.api']/enum-class[@name='sdk_error']/field[@name='CreateGroupFailed']"
		[Register ("CreateGroupFailed")]
		public static global::Norlavia.Sdk_error CreateGroupFailed {
			get {
				if (CreateGroupFailed_jfieldId == IntPtr.Zero)
					CreateGroupFailed_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "CreateGroupFailed", "Lcom/norlavia/sdk/api/sdk_error;");
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, CreateGroupFailed_jfieldId);
				return global::Java.Lang.Object.GetObject<global::Norlavia.Sdk_error> (__ret, JniHandleOwnership.TransferLocalRef);
			}
		}

		static IntPtr DeviceNotFound_jfieldId;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.norlavia.sdk.api']/enum-class[@name='sdk_error']/field[@name='DeviceNotFound']"
		[Register ("DeviceNotFound")]
		public static global::Norlavia.Sdk_error DeviceNotFound {
			get {
				if (DeviceNotFound_jfieldId == IntPtr.Zero)
					DeviceNotFound_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "DeviceNotFound", "Lcom/norlavia/sdk/api/sdk_error;");
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, DeviceNotFound_jfieldId);
				return global::Java.Lang.Object.GetObject<global::Norlavia.Sdk_error> (__ret, JniHandleOwnership.TransferLocalRef);
			}
		}

		static IntPtr DeviceNotInitialized_jfieldId;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.norlavia.sdk.api']/enum-class[@name='sdk_error']/field[@name='DeviceNotInitialized']"
		[Register ("DeviceNotInitialized")]
		public static global::Norlavia.Sdk_error DeviceNotInitialized {
			get {
				if (DeviceNotInitialized_jfieldId == IntPtr.Zero)
					DeviceNotInitialized_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "DeviceNotInitialized", "Lcom/norlavia/sdk/api/sdk_error;");
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, DeviceNotInitialized_jfieldId);
				return global::Java.Lang.Object.GetObject<global::Norlavia.Sdk_error> (__ret, JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// The field ID lookup depends only on the class and the name, never on any instance, which
		/// is why one static cache per constant is enough for the whole process.
		/// </summary>
		static IntPtr DisconnectedByPeer_jfieldId;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.norlavia.sdk.api']/enum-class[@name='sdk_error']/field[@name='DisconnectedByPeer']"
		[Register ("DisconnectedByPeer")]
		public static global::Norlavia.Sdk_error DisconnectedByPeer {
			get {
				if (DisconnectedByPeer_jfieldId == IntPtr.Zero)
					DisconnectedByPeer_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "DisconnectedByPeer", "Lcom/norlavia/sdk/api/sdk_error;");
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, DisconnectedByPeer_jfieldId);
				return global::Java.Lang.Object.GetObject<global::Norlavia.Sdk_error> (__ret, JniHandleOwnership.TransferLocalRef);
			}
		}

		static IntPtr DuplicateParticipantId_jfieldId;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.norlavia.sdk.api']/enum-class[@name='sdk_error']/field[@name='DuplicateParticipantId']"
		[Register ("DuplicateParticipantId")]
		public static global::Norlavia.Sdk_error DuplicateParticipantId {
			get {
				if (DuplicateParticipantId_jfieldId == IntPtr.Zero)
					DuplicateParticipantId_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "DuplicateParticipantId", "Lcom/norlavia/sdk/api/sdk_error;");
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, DuplicateParticipantId_jfieldId);
				return global::Java.Lang.Object.GetObject<global::Norlavia.Sdk_error> (__ret, JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// The C# property named Error is one more constant getter of the same shape. The general
		/// lookup of text for any constant is GetErrorString further down.
		/// </summary>
		static IntPtr Error_jfieldId;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.norlavia.sdk.api']/enum-class[@name='sdk_error']/field[@name='Error']"
		[Register ("Error")]
		public static global::Norlavia.Sdk_error Error {
			get {
				if (Error_jfieldId == IntPtr.Zero)
					Error_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "Error", "Lcom/norlavia/sdk/api/sdk_error;");
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, Error_jfieldId);
				return global::Java.Lang.Object.GetObject<global::Norlavia.Sdk_error> (__ret, JniHandleOwnership.TransferLocalRef);
			}
		}

		static IntPtr ExpiredToken_jfieldId;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.norlavia.sdk.api']/enum-class[@name='sdk_error']/field[@name='ExpiredToken']"
		[Register ("ExpiredToken")]
		public static global::Norlavia.Sdk_error ExpiredToken {
			get {
				if (ExpiredToken_jfieldId == IntPtr.Zero)
					ExpiredToken_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "ExpiredToken", "Lcom/norlavia/sdk/api/sdk_error;");
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, ExpiredToken_jfieldId);
				return global::Java.Lang.Object.GetObject<global::Norlavia.Sdk_error> (__ret, JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// As with the others, the exact spelling GroupQuotaExceeded appears three times: in the
		/// Register attribute, the property name and the lookup string. Only the lookup string and
		/// the attribute are seen by the JVM.
		/// </summary>
		static IntPtr GroupQuotaExceeded_jfieldId;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.norlavia.sdk.api']/enum-class[@name='sdk_error']/field[@name='GroupQuotaExceeded']"
		[Register ("GroupQuotaExceeded")]
		public static global::Norlavia.Sdk_error GroupQuotaExceeded {
			get {
				if (GroupQuotaExceeded_jfieldId == IntPtr.Zero)
					GroupQuotaExceeded_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "GroupQuotaExceeded", "Lcom/norlavia/sdk/api/sdk_error;");
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, GroupQuotaExceeded_jfieldId);
				return global::Java.Lang.Object.GetObject<global::Norlavia.Sdk_error> (__ret, JniHandleOwnership.TransferLocalRef);
			}
		}

		static IntPtr Held_jfieldId;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.norlavia.sdk.api']/enum-class[@name='sdk_error']/field[@name='Held']"
		[Register ("Held")]
		public static global::Norlavia.Sdk_error Held {
			get {
				if (Held_jfieldId == IntPtr.Zero)
					Held_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "Held", "Lcom/norlavia/sdk/api/sdk_error;");
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, Held_jfieldId);
				return global::Java.Lang.Object.GetObject<global::Norlavia.Sdk_error> (__ret, JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// When a JNI call in this getter fails, for example because the Java class cannot be
		/// found, it raises an exception rather than returning a default constant.
		/// </summary>
		static IntPtr HttpServerError_jfieldId;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.norlavia.sdk.api']/enum-class[@name='sdk_error']/field[@name='HttpServerError']"
		[Register ("HttpServerError")]
		public static global::Norlavia.Sdk_error HttpServerError {
			get {
				if (HttpServerError_jfieldId == IntPtr.Zero)
					HttpServerError_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "HttpServerError", "Lcom/norlavia/sdk/api/sdk_error;");
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, HttpServerError_jfieldId);
				return global::Java.Lang.Object.GetObject<global::Norlavia.Sdk_error> (__ret, JniHandleOwnership.TransferLocalRef);
			}
		}

		static IntPtr InvalidContentType_jfieldId;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.norlavia.sdk.api']/enum-class[@name='sdk_error']/field[@name='InvalidContentType']"
		[Register ("InvalidContentType")]
		public static global::Norlavia.Sdk_error InvalidContentType {
			get {
				if (InvalidContentType_jfieldId == IntPtr.Zero)
					InvalidContentType_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "InvalidContentType", "Lcom/norlavia/sdk/api/sdk_error;");
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, InvalidContentType_jfieldId);
				return global::Java.Lang.Object.GetObject<global::Norlavia.Sdk_error> (__ret, JniHandleOwnership.TransferLocalRef);
			}
		}

		static IntPtr InvalidOperation_jfieldId;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.norlavia.sdk.api']/enum-class[@name='sdk_error']/field[@name='InvalidOperation']"
		[Register ("InvalidOperation")]
		public static global::Norlavia.Sdk_error InvalidOperation {
			get {
				if (InvalidOperation_jfieldId == IntPtr.Zero)
					InvalidOperation_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "InvalidOperation", "Lcom/norlavia/sdk/api/sdk_error;");
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, InvalidOperation_jfieldId);
				return global::Java.Lang.Object.GetObject<global::Norlavia.Sdk_error> (__ret, JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// The type descriptor and class name used here match those in every other getter; a change
		/// to one without the rest makes only that property fail at run time, since none of these
		/// strings are checked at compile time.
		/// </summary>
		static IntPtr InvalidParameter_jfieldId;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.norlavia.sdk.api']/enum-class[@name='sdk_error']/field[@name='InvalidParameter']"
		[Register ("InvalidParameter")]
		public static global::Norlavia.Sdk_error InvalidParameter {
			get {
				if (InvalidParameter_jfieldId == IntPtr.Zero)
					InvalidParameter_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "InvalidParameter", "Lcom/norlavia/sdk/api/sdk_error;");
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, InvalidParameter_jfieldId);
				return global::Java.Lang.Object.GetObject<global::Norlavia.Sdk_error> (__ret, JniHandleOwnership.TransferLocalRef);
			}
		}

		static IntPtr InvalidPointer_jfieldId;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.norlavia.sdk.api']/enum-class[@name='sdk_error']/field[@name='InvalidPointer']"
		[Register ("InvalidPointer")]
		public static global::Norlavia.Sdk_error InvalidPointer {
			get {
				if (InvalidPointer_jfieldId == IntPtr.Zero)
					InvalidPointer_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "InvalidPointer", "Lcom/norlavia/sdk/api/sdk_error;");
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, InvalidPointer_jfieldId);
				return global::Java.Lang.Object.GetObject<global::Norlavia.Sdk_error> (__ret, JniHandleOwnership.TransferLocalRef);
			}
		}

		static IntPtr InvalidToken_jfieldId;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.norlavia.sdk.api']/enum-class[@name='sdk_error']/field[@name='InvalidToken']"
		[Register ("InvalidToken")]
		public static global::Norlavia.Sdk_error InvalidToken {
			get {
				if (InvalidToken_jfieldId == IntPtr.Zero)
					InvalidToken_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "InvalidToken", "Lcom/norlavia/sdk/api/sdk_error;");
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, InvalidToken_jfieldId);
				return global::Java.Lang.Object.GetObject<global::Norlavia.Sdk_error> (__ret, JniHandleOwnership.TransferLocalRef);
			}
		}

		static IntPtr MethodNotImplemented_jfieldId;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.norlavia.sdk.api']/enum-class[@name='sdk_error']/field[@name='MethodNotImplemented']"
		[Register ("MethodNotImplemented")]
		public static global::Norlavia.Sdk_error MethodNotImplemented {
			get {
				if (MethodNotImplemented_jfieldId == IntPtr.Zero)
					MethodNotImplemented_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "MethodNotImplemented", "Lcom/norlavia/sdk/api/sdk_error;");
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, MethodNotImplemented_jfieldId);
				return global::Java.Lang.Object.GetObject<global::Norlavia.Sdk_error> (__ret, JniHandleOwnership.TransferLocalRef);
			}
		}

		static IntPtr MicrophoneIdNotValid_jfieldId;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.norlavia.sdk.api']/enum-class[@name='sdk_error']/field[@name='MicrophoneIdNotValid']"
		[Register ("MicrophoneIdNotValid")]
		public static global::Norlavia.Sdk_error MicrophoneIdNotValid {
			get {
				if (MicrophoneIdNotValid_jfieldId == IntPtr.Zero)
					MicrophoneIdNotValid_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "MicrophoneIdNotValid", "Lcom/norlavia/sdk/api/sdk_error;");
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, MicrophoneIdNotValid_jfieldId);
				return global::Java.Lang.Object.GetObject<global::Norlavia.Sdk_error> (__ret, JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// NoAvs is used as the Java field name exactly as written, with the same lookup and wrap
		/// steps as the other constants.
		/// </summary>
		static IntPtr NoAvs_jfieldId;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.norlavia.sdk.api']/enum-class[@name='sdk_error']/field[@name='NoAvs']"
		[Register ("NoAvs")]
		public static global::Norlavia.Sdk_error NoAvs {
			get {
				if (NoAvs_jfieldId == IntPtr.Zero)
					NoAvs_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "NoAvs", "Lcom/norlavia/sdk/api/sdk_error;");
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, NoAvs_jfieldId);
				return global::Java.Lang.Object.GetObject<global::Norlavia.Sdk_error> (__ret, JniHandleOwnership.TransferLocalRef);
			}
		}

		static IntPtr NoInternetConnection_jfieldId;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.norlavia.sdk.api']/enum-class[@name='sdk_error']/field[@name='NoInternetConnection']"
		[Register ("NoInternetConnection")]
		public static global::Norlavia.Sdk_error NoInternetConnection {
			get {
				if (NoInternetConnection_jfieldId == IntPtr.Zero)
					NoInternetConnection_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "NoInternetConnection", "Lcom/norlavia/sdk/api/sdk_error;");
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, NoInternetConnection_jfieldId);
				return global::Java.Lang.Object.GetObject<global::Norlavia.Sdk_error> (__ret, JniHandleOwnership.TransferLocalRef);
			}
		}

		static IntPtr NotAuthorized_jfieldId;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.norlavia.sdk.api']/enum-class[@name='sdk_error']/field[@name='NotAuthorized']"
		[Register ("NotAuthorized")]
		public static global::Norlavia.Sdk_error NotAuthorized {
			get {
				if (NotAuthorized_jfieldId == IntPtr.Zero)
					NotAuthorized_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "NotAuthorized", "Lcom/norlavia/sdk/api/sdk_error;");
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, NotAuthorized_jfieldId);
				return global::Java.Lang.Object.GetObject<global::Norlavia.Sdk_error> (__ret, JniHandleOwnership.TransferLocalRef);
			}
		}

		static IntPtr NotEnoughMemory_jfieldId;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.norlavia.sdk.api']/enum-class[@name='sdk_error']/field[@name='NotEnoughMemory']"
		[Register ("NotEnoughMemory")]
		public static global::Norlavia.Sdk_error NotEnoughMemory {
			get {
				if (NotEnoughMemory_jfieldId == IntPtr.Zero)
					NotEnoughMemory_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "NotEnoughMemory", "Lcom/norlavia/sdk/api/sdk_error;");
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, NotEnoughMemory_jfieldId);
				return global::Java.Lang.Object.GetObject<global::Norlavia.Sdk_error> (__ret, JniHandleOwnership.TransferLocalRef);
			}
		}

		static IntPtr NotInitialized_jfieldId;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.norlavia.sdk.api']/enum-class[@name='sdk_error']/field[@name='NotInitialized']"
		[Register ("NotInitialized")]
		public static global::Norlavia.Sdk_error NotInitialized {
			get {
				if (NotInitialized_jfieldId == IntPtr.Zero)
					NotInitialized_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "NotInitialized", "Lcom/norlavia/sdk/api/sdk_error;");
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, NotInitialized_jfieldId);
				return global::Java.Lang.Object.GetObject<global::Norlavia.Sdk_error> (__ret, JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// The managed property is named Ok, while the Java field and the Register attribute use
		/// OK. The lookup string must stay OK even if the C# name changes, since JNI names are
		/// case-sensitive and a lookup for Ok would find no field.
		/// </summary>
		static IntPtr OK_jfieldId;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.norlavia.sdk.api']/enum-class[@name='sdk_error']/field[@name='OK']"
		[Register ("OK")]
		public static global::Norlavia.Sdk_error Ok {
			get {
				// Here the cache field carries the Java spelling OK_jfieldId, while the property
				// uses the managed spelling Ok.
				if (OK_jfieldId == IntPtr.Zero)
					OK_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "OK", "Lcom/norlavia/sdk/api/sdk_error;");
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, OK_jfieldId);
				return global::Java.Lang.Object.GetObject<global::Norlavia.Sdk_error> (__ret, JniHandleOwnership.TransferLocalRef);
			}
		}

		static IntPtr ParameterAlreadySet_jfieldId;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.norlavia.sdk.api']/enum-class[@name='sdk_error']/field[@name='ParameterAlreadySet']"
		[Register ("ParameterAlreadySet")]
		public static global::Norlavia.Sdk_error ParameterAlreadySet {
			get {
				if (ParameterAlreadySet_jfieldId == IntPtr.Zero)
					ParameterAlreadySet_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "ParameterAlreadySet", "Lcom/norlavia/sdk/api/sdk_error;");
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, ParameterAlreadySet_jfieldId);
				return global::Java.Lang.Object.GetObject<global::Norlavia.Sdk_error> (__ret, JniHandleOwnership.TransferLocalRef);
			}
		}

		static IntPtr ParticipantIdNotValid_jfieldId;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.norlavia.sdk.api']/enum-class[@name='sdk_error']/field[@name='ParticipantIdNotValid']"
		[Register ("ParticipantIdNotValid")]
		public static global::Norlavia.Sdk_error ParticipantIdNotValid {
			get {
				if (ParticipantIdNotValid_jfieldId == IntPtr.Zero)
					ParticipantIdNotValid_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "ParticipantIdNotValid", "Lcom/norlavia/sdk/api/sdk_error;");
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, ParticipantIdNotValid_jfieldId);
				return global::Java.Lang.Object.GetObject<global::Norlavia.Sdk_error> (__ret, JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// The longest names work the same way as the short ones; JNI takes the full name string
		/// unchanged, with no length limit in play here.
		/// </summary>
		static IntPtr PreviousOperationNotCompleted_jfieldId;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.norlavia.sdk.api']/enum-class[@name='sdk_error']/field[@name='PreviousOperationNotCompleted']"
		[Register ("PreviousOperationNotCompleted")]
		public static global::Norlavia.Sdk_error PreviousOperationNotCompleted {
			get {
				if (PreviousOperationNotCompleted_jfieldId == IntPtr.Zero)
					PreviousOperationNotCompleted_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "PreviousOperationNotCompleted", "Lcom/norlavia/sdk/api/sdk_error;");
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, PreviousOperationNotCompleted_jfieldId);
				return global::Java.Lang.Object.GetObject<global::Norlavia.Sdk_error> (__ret, JniHandleOwnership.TransferLocalRef);
			}
		}

		static IntPtr Reconnecting_jfieldId;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.norlavia.sdk.api']/enum-class[@name='sdk_error']/field[@name='Reconnecting']"
		[Register ("Reconnecting")]
		public static global::Norlavia.Sdk_error Reconnecting {
			get {
				if (Reconnecting_jfieldId == IntPtr.Zero)
					Reconnecting_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "Reconnecting", "Lcom/norlavia/sdk/api/sdk_error;");
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, Reconnecting_jfieldId);
				return global::Java.Lang.Object.GetObject<global::Norlavia.Sdk_error> (__ret, JniHandleOwnership.TransferLocalRef);
			}
		}

		static IntPtr ResolutionNotSupported_jfieldId;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.norlavia.sdk.api']/enum-class[@name='sdk_error']/field[@name='ResolutionNotSupported']"
		[Register ("ResolutionNotSupported")]
		public static global::Norlavia.Sdk_error ResolutionNotSupported {
			get {
				if (ResolutionNotSupported_jfieldId == IntPtr.Zero)
					ResolutionNotSupported_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "ResolutionNotSupported", "Lcom/norlavia/sdk/api/sdk_error;");
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, ResolutionNotSupported_jfieldId);
				return global::Java.Lang.Object.GetObject<global::Norlavia.Sdk_error> (__ret, JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// The uppercase prefix in SSLCertificateVerificationFailed is part of the Java field name
		/// and must be kept exactly in the lookup string.
		/// </summary>
		static IntPtr SSLCertificateVerificationFailed_jfieldId;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.norlavia.sdk.api']/enum-class[@name='sdk_error']/field[@name='SSLCertificateVerificationFailed']"
		[Register ("SSLCertificateVerificationFailed")]
		public static global::Norlavia.Sdk_error SSLCertificateVerificationFailed {
			get {
				if (SSLCertificateVerificationFailed_jfieldId == IntPtr.Zero)
					SSLCertificateVerificationFailed_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "SSLCertificateVerificationFailed", "Lcom/norlavia/sdk/api/sdk_error;");
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, SSLCertificateVerificationFailed_jfieldId);
				return global::Java.Lang.Object.GetObject<global::Norlavia.Sdk_error> (__ret, JniHandleOwnership.TransferLocalRef);
			}
		}

		static IntPtr ServerAddressNotValid_jfieldId;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.norlavia.sdk.api']/enum-class[@name='sdk_error']/field[@name='ServerAddressNotValid']"
		[Register ("ServerAddressNotValid")]
		public static global::Norlavia.Sdk_error ServerAddressNotValid {
			get {
				if (ServerAddressNotValid_jfieldId == IntPtr.Zero)
					ServerAddressNotValid_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "ServerAddressNotValid", "Lcom/norlavia/sdk/api/sdk_error;");
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, ServerAddressNotValid_jfieldId);
				return global::Java.Lang.Object.GetObject<global::Norlavia.Sdk_error> (__ret, JniHandleOwnership.TransferLocalRef);
			}
		}

		static IntPtr SpeakerIdNotValid_jfieldId;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.norlavia.sdk.api']/enum-class[@name='sdk_error']/field[@name='SpeakerIdNotValid']"
		[Register ("SpeakerIdNotValid")]
		public static global::Norlavia.Sdk_error SpeakerIdNotValid {
			get {
				if (SpeakerIdNotValid_jfieldId == IntPtr.Zero)
					SpeakerIdNotValid_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "SpeakerIdNotValid", "Lcom/norlavia/sdk/api/sdk_error;");
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, SpeakerIdNotValid_jfieldId);
				return global::Java.Lang.Object.GetObject<global::Norlavia.Sdk_error> (__ret, JniHandleOwnership.TransferLocalRef);
			}
		}

		static IntPtr UnsupportedContentType_jfieldId;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.norlavia.sdk.api']/enum-class[@name='sdk_error']/field[@name='UnsupportedContentType']"
		[Register ("UnsupportedContentType")]
		public static global::Norlavia.Sdk_error UnsupportedContentType {
			get {
				if (UnsupportedContentType_jfieldId == IntPtr.Zero)
					UnsupportedContentType_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "UnsupportedContentType", "Lcom/norlavia/sdk/api/sdk_error;");
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, UnsupportedContentType_jfieldId);
				return global::Java.Lang.Object.GetObject<global::Norlavia.Sdk_error> (__ret, JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// This is the last of the constant getters; the members after it call Java static methods
		/// with the same cache-then-call scheme, using method IDs in place of field IDs.
		/// </summary>
		static IntPtr VolumeNotValid_jfieldId;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.norlavia.sdk.api']/enum-class[@name='sdk_error']/field[@name='VolumeNotValid']"
		[Register ("VolumeNotValid")]
		public static global::Norlavia.Sdk_error VolumeNotValid {
			get {
				if (VolumeNotValid_jfieldId == IntPtr.Zero)
					VolumeNotValid_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "VolumeNotValid", "Lcom/norlavia/sdk/api/sdk_error;");
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, VolumeNotValid_jfieldId);
				return global::Java.Lang.Object.GetObject<global::Norlavia.Sdk_error> (__ret, JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Cached JNI method ID for the static Java method fromInt; the descriptor (I)L...; says it
		/// takes one Java int and returns this enum type.
		/// </summary>
		static IntPtr id_fromInt_I;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.api']/enum-class[@name='sdk_error']/method[@name='fromInt' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("fromInt", "(I)Lcom/norlavia/sdk/api/sdk_error;", "")]
		public static global::Norlavia.Sdk_error FromInt (int i)
		{
			// Same lazy lookup as the field IDs: resolved by name and descriptor on the first
			// call, reused afterwards.
			if (id_fromInt_I == IntPtr.Zero)
				id_fromInt_I = JNIEnv.GetStaticMethodID (class_ref, "fromInt", "(I)Lcom/norlavia/sdk/api/sdk_error;");
			try {
				// A one-slot JValue array carries the single int argument; the count and types
				// must agree with the descriptor, or the JVM reads the arguments wrongly.
				JValue[] __args = new JValue [1];
				__args [0] = new JValue (i);
				// CallStaticObjectMethod returns a local reference to whatever constant the Java
				// fromInt chooses for i; which integer maps to which constant, and what happens
				// for an unknown one, is decided on the Java side. A null result becomes a null
				// wrapper, and a Java exception raised by fromInt surfaces as a managed exception
				// from this call.
				global::Norlavia.Sdk_error __rsval = global::Java.Lang.Object.GetObject<global::Norlavia.Sdk_error> (JNIEnv.CallStaticObjectMethod (class_ref, id_fromInt_I, __args), JniHandleOwnership.TransferLocalRef);
				return __rsval;
			} finally {
			}
		}

		/// <summary>
		/// Cached JNI method ID for the static Java method getErrorString, which takes one object
		/// of this enum type and returns a Java String.
		/// </summary>
		static IntPtr id_getErrorString_Lcom_norlavia_sdk_api_sdk_error_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.api']/enum-class[@name='sdk_error']/method[@name='getErrorString' and count(parameter)=1 and parameter[1][@type='com.norlavia.sdk.api.sdk_error']]"
		[Register ("getErrorString", "(Lcom/norlavia/sdk/api/sdk_error;)Ljava/lang/String;", "")]
		public static string GetErrorString (global::Norlavia.Sdk_error p0)
		{
			// Resolved on the first call only; the descriptor must match the Java declaration
			// exactly, parameter type included.
			if (id_getErrorString_Lcom_norlavia_sdk_api_sdk_error_ == IntPtr.Zero)
				id_getErrorString_Lcom_norlavia_sdk_api_sdk_error_ = JNIEnv.GetStaticMethodID (class_ref, "getErrorString", "(Lcom/norlavia/sdk/api/sdk_error;)Ljava/lang/String;");
			try {
				JValue[] __args = new JValue [1];
				// JValue wraps p0 as a Java object argument by passing its JNI handle, so p0 must
				// still refer to a live Java object when the call runs.
				__args [0] = new JValue (p0);
				// The local reference to the returned Java string is converted to a .NET string
				// and released through TransferLocalRef; a null Java result gives a null string.
				// The text itself comes entirely from the Java method, and nothing is cached per
				// constant.
				string __rsval = JNIEnv.GetString (JNIEnv.CallStaticObjectMethod (class_ref, id_getErrorString_Lcom_norlavia_sdk_api_sdk_error_, __args), JniHandleOwnership.TransferLocalRef);
				return __rsval;
			} finally {
			}
		}

		/// <summary>
		/// Holds the Java class reference once FindClass has resolved it, and stays zero until
		/// class_ref is first read.
		/// </summary>
		internal static IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get {
				// FindClass with the ref argument resolves the class by its slash-separated JNI
				// name only while java_class_handle is zero, then keeps returning the stored
				// handle. Every field, method and ID lookup in this class goes through this
				// property, so the class is normally resolved only once.
				return JNIEnv.FindClass ("com/norlavia/sdk/api/sdk_error", ref java_class_handle);
			}
		}

		/// <summary>
		/// ThresholdClass and ThresholdType tell the Java.Lang.Object base which Java class and
		/// which managed type this binding covers; the base uses them when it decides how to
		/// dispatch calls on instances of this type.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		/// <summary>
		/// Returns the managed type that pairs with the Java class from class_ref; since the class
		/// is sealed, every instance has exactly this type.
		/// </summary>
		protected override global::System.Type ThresholdType {
			get { return typeof (Sdk_error); }
		}

		/// <summary>
		/// Used when GetObject or GetArray wraps an existing Java enum object; transfer says
		/// whether the new wrapper takes ownership of javaReference. The constructor is internal
		/// and the class sealed, so outside code never creates instances, and every value comes
		/// from the Java side.
		/// </summary>
		internal Sdk_error (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		static IntPtr id_valueOf_Ljava_lang_String_;
		/// <summary>
		/// Cached JNI method ID for the values() method that Java generates for every enum.
		/// </summary>
		static IntPtr id_values;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.api']/enum-class[@name='sdk_error']/method[@name='values' and count(parameter)=0]"
		[Register ("values", "()[Lcom/norlavia/sdk/api/sdk_error;", "")]
		public static global::Norlavia.Sdk_error[] Values ()
		{
			// Lazy lookup as in the other members; the descriptor ()[L...; means no arguments and
			// an array of this enum type as the result.
			if (id_values == IntPtr.Zero)
				id_values = JNIEnv.GetStaticMethodID (class_ref, "values", "()[Lcom/norlavia/sdk/api/sdk_error;");
			try {
				// values() returns a fresh Java array of all constants in declaration order.
				// GetArray copies it into a managed Sdk_error[] with one wrapper per element and
				// releases the array's local reference. The order follows the Java declaration,
				// not the alphabetical order of the properties above, and changing the managed
				// array does not change Java.
				return (global::Norlavia.Sdk_error[]) JNIEnv.GetArray (JNIEnv.CallStaticObjectMethod  (class_ref, id_values), JniHandleOwnership.TransferLocalRef, typeof (global::Norlavia.Sdk_error));
			} finally {
			}
		}

	}
}
#endregion
