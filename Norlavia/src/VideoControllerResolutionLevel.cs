/*
 * Exposes the five constants of a Java enum class to C# as read-only static properties. Each
 * property reads the matching Java static field over JNI and wraps the handle it gets back in a
 * managed VideoControllerResolutionLevel. Every member goes through class_ref, which resolves the
 * Java class on first use and keeps its handle in java_class_handle. Field and method IDs are
 * looked up once and cached in static IntPtr fields, where zero means not yet resolved. Values
 * calls the Java values() method and converts the returned Java array into a managed array of the
 * same wrapper type.
 */
using System;

using Android.Runtime;
using Java.Interop;
using Java.Lang;

namespace Norlavia {
	// Metadata.xml XPath enum reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/class[@name='VideoController.ResolutionLevel']"
	[global::Android.Runtime.Register ("com/norlavia/sdk/interfaces/VideoController$ResolutionLevel", DoNotGenerateAcw=true)]
	public sealed class VideoControllerResolutionLevel : global::Java.Lang.Enum {


		// Metadata.xml XPath field reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/class[@name='VideoController.ResolutionLevel']/field[@name='ResolutionLevelHD']"
		[Register ("ResolutionLevelHD")]
		public static global::Norlavia.VideoControllerResolutionLevel ResolutionLevelHD {
			get {
				// The field ID is resolved only on the first read, and later reads reuse it
				// because a JNI field ID stays valid while its class is loaded. Only the ID is
				// cached: the constant itself is fetched from Java again on every read.
				if (ResolutionLevelHD_jfieldId == IntPtr.Zero)
					ResolutionLevelHD_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "ResolutionLevelHD", "Lcom/norlavia/sdk/interfaces/VideoController$ResolutionLevel;");
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, ResolutionLevelHD_jfieldId);
				// With TransferLocalRef, GetObject takes over the local reference returned by
				// GetStaticObjectField, so nothing here deletes it separately. A zero handle
				// yields null.
				return global::Java.Lang.Object.GetObject<global::Norlavia.VideoControllerResolutionLevel> (__ret, JniHandleOwnership.TransferLocalRef);
			}
		}
		static IntPtr ResolutionLevelHD_jfieldId;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/class[@name='VideoController.ResolutionLevel']/field[@name='ResolutionLevelHigh']"
		[Register ("ResolutionLevelHigh")]
		public static global::Norlavia.VideoControllerResolutionLevel ResolutionLevelHigh {
			get {
				// Same lazy lookup as for ResolutionLevelHD. Each constant keeps its own cached ID
				// field.
				if (ResolutionLevelHigh_jfieldId == IntPtr.Zero)
					ResolutionLevelHigh_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "ResolutionLevelHigh", "Lcom/norlavia/sdk/interfaces/VideoController$ResolutionLevel;");
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, ResolutionLevelHigh_jfieldId);
				return global::Java.Lang.Object.GetObject<global::Norlavia.VideoControllerResolutionLevel> (__ret, JniHandleOwnership.TransferLocalRef);
			}
		}
		static IntPtr ResolutionLevelHigh_jfieldId;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/class[@name='VideoController.ResolutionLevel']/field[@name='ResolutionLevelLow']"
		[Register ("ResolutionLevelLow")]
		public static global::Norlavia.VideoControllerResolutionLevel ResolutionLevelLow {
			get {
				if (ResolutionLevelLow_jfieldId == IntPtr.Zero)
					ResolutionLevelLow_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "ResolutionLevelLow", "Lcom/norlavia/sdk/interfaces/VideoController$ResolutionLevel;");
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, ResolutionLevelLow_jfieldId);
				return global::Java.Lang.Object.GetObject<global::Norlavia.VideoControllerResolutionLevel> (__ret, JniHandleOwnership.TransferLocalRef);
			}
		}
		static IntPtr ResolutionLevelLow_jfieldId;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/class[@name='VideoController.ResolutionLevel']/field[@name='ResolutionLevelMed']"
		[Register ("ResolutionLevelMed")]
		public static global::Norlavia.VideoControllerResolutionLevel ResolutionLevelMed {
			get {
				if (ResolutionLevelMed_jfieldId == IntPtr.Zero)
					ResolutionLevelMed_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "ResolutionLevelMed", "Lcom/norlavia/sdk/interfaces/VideoController$ResolutionLevel;");
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, ResolutionLevelMed_jfieldId);
				return global::Java.Lang.Object.GetObject<global::Norlavia.VideoControllerResolutionLevel> (__ret, JniHandleOwnership.TransferLocalRef);
			}
		}
		static IntPtr ResolutionLevelMed_jfieldId;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/class[@name='VideoController.ResolutionLevel']/field[@name='ResolutionLevelNotSpecified']"
		[Register ("ResolutionLevelNotSpecified")]
		public static global::Norlavia.VideoControllerResolutionLevel ResolutionLevelNotSpecified {
			get {
				// The name and type signature strings must match the Java field exactly. A
				// mismatch is only noticed when GetStaticFieldID fails on the first read, not at
				// build time.
				if (ResolutionLevelNotSpecified_jfieldId == IntPtr.Zero)
					ResolutionLevelNotSpecified_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "ResolutionLevelNotSpecified", "Lcom/norlavia/sdk/interfaces/VideoController$ResolutionLevel;");
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, ResolutionLevelNotSpecified_jfieldId);
				return global::Java.Lang.Object.GetObject<global::Norlavia.VideoControllerResolutionLevel> (__ret, JniHandleOwnership.TransferLocalRef);
			}
		}
		static IntPtr ResolutionLevelNotSpecified_jfieldId;

		internal static IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get {
				// Passing java_class_handle by ref lets FindClass fill it on the first call and
				// return it afterwards. As a result, all getters and Values share one class
				// lookup.
				return JNIEnv.FindClass ("com/norlavia/sdk/interfaces/VideoController$ResolutionLevel", ref java_class_handle);
			}
		}

		/// <summary>
		/// Tells the Java.Lang.Object base which Java class this wrapper is bound to. ThresholdType
		/// below names the matching managed type.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (VideoControllerResolutionLevel); }
		}

		/// <summary>
		/// Reached when GetObject or GetArray wraps an existing Java constant; it creates no Java
		/// object. transfer states whether the wrapper takes ownership of javaReference.
		/// </summary>
		internal VideoControllerResolutionLevel (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		static IntPtr id_valueOf_Ljava_lang_String_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/class[@name='VideoController.ResolutionLevel']/method[@name='values' and count(parameter)=0]"
		[Register ("values", "()[Lcom/norlavia/sdk/interfaces/VideoController$ResolutionLevel;", "")]
		public static unsafe global::Norlavia.VideoControllerResolutionLevel[] Values ()
		{
			if (id_values == IntPtr.Zero)
				id_values = JNIEnv.GetStaticMethodID (class_ref, "values", "()[Lcom/norlavia/sdk/interfaces/VideoController$ResolutionLevel;");
			try {
				// CallStaticObjectMethod returns a local reference to a Java array, and GetArray
				// takes it over through TransferLocalRef. GetArray then builds a managed array
				// with one wrapper per element, in the order values() returns them. Each call
				// yields a new managed array, so a caller changing it does not affect other calls.
				return (VideoControllerResolutionLevel[]) JNIEnv.GetArray (JNIEnv.CallStaticObjectMethod  (class_ref, id_values), JniHandleOwnership.TransferLocalRef, typeof (VideoControllerResolutionLevel));
			} finally {
			}
		}
		/// <summary>
		/// Cached method ID for values(), zero until Values first runs.
		/// </summary>
		static IntPtr id_values;

	}
}
