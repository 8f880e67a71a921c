/*
 * Gives C# access to the four constants of a Java enum class of video configuration keys. Each
 * constant is read through a static property that fetches the Java static field over JNI and
 * returns a VideoControllerVideoConfigKey wrapper. The class follows the same pattern as
 * VideoControllerResolutionLevel: class_ref resolves and keeps the Java class, field and method
 * IDs are looked up on first use and cached, and Values converts the Java values() array into a
 * managed array. The two classes share no state, since each keeps its own class handle and IDs.
 */
using System;

using Android.Runtime;
using Java.Interop;
using Java.Lang;

namespace Norlavia {
	// Metadata.xml XPath enum reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/class[@name='VideoController.VideoConfigKey']"
	[global::Android.Runtime.Register ("com/norlavia/sdk/interfaces/VideoController$VideoConfigKey", DoNotGenerateAcw=true)]
	public sealed class VideoControllerVideoConfigKey : global::Java.Lang.Enum {


		// Metadata.xml XPath field reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/class[@name='VideoController.VideoConfigKey']/field[@name='kVideoCfgCaptureDeviceId']"
		[Register ("kVideoCfgCaptureDeviceId")]
		public static global::Norlavia.VideoControllerVideoConfigKey KVideoCfgCaptureDeviceId {
			get {
				// A zero ID means this key has not been read yet. The lookup runs once and the ID
				// is reused on later reads, while the constant itself is fetched anew each time.
				if (kVideoCfgCaptureDeviceId_jfieldId == IntPtr.Zero)
					kVideoCfgCaptureDeviceId_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "kVideoCfgCaptureDeviceId", "Lcom/norlavia/sdk/interfaces/VideoController$VideoConfigKey;");
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, kVideoCfgCaptureDeviceId_jfieldId);
				// The wrapper takes ownership of the local reference, and a zero handle gives
				// null.
				return global::Java.Lang.Object.GetObject<global::Norlavia.VideoControllerVideoConfigKey> (__ret, JniHandleOwnership.TransferLocalRef);
			}
		}
		static IntPtr kVideoCfgCaptureDeviceId_jfieldId;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/class[@name='VideoController.VideoConfigKey']/field[@name='kVideoCfgEffectId']"
		[Register ("kVideoCfgEffectId")]
		public static global::Norlavia.VideoControllerVideoConfigKey KVideoCfgEffectId {
			get {
				if (kVideoCfgEffectId_jfieldId == IntPtr.Zero)
					kVideoCfgEffectId_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "kVideoCfgEffectId", "Lcom/norlavia/sdk/interfaces/VideoController$VideoConfigKey;");
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, kVideoCfgEffectId_jfieldId);
				return global::Java.Lang.Object.GetObject<global::Norlavia.VideoControllerVideoConfigKey> (__ret, JniHandleOwnership.TransferLocalRef);
			}
		}
		static IntPtr kVideoCfgEffectId_jfieldId;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/class[@name='VideoController.VideoConfigKey']/field[@name='kVideoCfgFps']"
		[Register ("kVideoCfgFps")]
		public static global::Norlavia.VideoControllerVideoConfigKey KVideoCfgFps {
			get {
				if (kVideoCfgFps_jfieldId == IntPtr.Zero)
					kVideoCfgFps_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "kVideoCfgFps", "Lcom/norlavia/sdk/interfaces/VideoController$VideoConfigKey;");
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, kVideoCfgFps_jfieldId);
				return global::Java.Lang.Object.GetObject<global::Norlavia.VideoControllerVideoConfigKey> (__ret, JniHandleOwnership.TransferLocalRef);
			}
		}
		static IntPtr kVideoCfgFps_jfieldId;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/class[@name='VideoController.VideoConfigKey']/field[@name='kVideoCfgResolution']"
		[Register ("kVideoCfgResolution")]
		public static global::Norlavia.VideoControllerVideoConfigKey KVideoCfgResolution {
			get {
				// The Register name and the lookup string carry the Java field name,
				// kVideoCfgResolution, not the C# property name.
				if (kVideoCfgResolution_jfieldId == IntPtr.Zero)
					kVideoCfgResolution_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "kVideoCfgResolution", "Lcom/norlavia/sdk/interfaces/VideoController$VideoConfigKey;");
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, kVideoCfgResolution_jfieldId);
				return global::Java.Lang.Object.GetObject<global::Norlavia.VideoControllerVideoConfigKey> (__ret, JniHandleOwnership.TransferLocalRef);
			}
		}
		static IntPtr kVideoCfgResolution_jfieldId;

		internal static IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get {
				// The class name is a JNI binary name, where $ marks the class nested inside
				// VideoController. java_class_handle is filled on the first call and reused
				// afterwards.
				return JNIEnv.FindClass ("com/norlavia/sdk/interfaces/VideoController$VideoConfigKey", ref java_class_handle);
			}
		}

		/// <summary>
		/// Names the Java class this wrapper stands for, and ThresholdType below names the managed
		/// type, for the Java.Lang.Object base.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (VideoControllerVideoConfigKey); }
		}

		/// <summary>
		/// Called when the getters or Values wrap an existing Java constant. transfer decides who
		/// owns javaReference.
		/// </summary>
		internal VideoControllerVideoConfigKey (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		static IntPtr id_valueOf_Ljava_lang_String_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/class[@name='VideoController.VideoConfigKey']/method[@name='values' and count(parameter)=0]"
		[Register ("values", "()[Lcom/norlavia/sdk/interfaces/VideoController$VideoConfigKey;", "")]
		public static unsafe global::Norlavia.VideoControllerVideoConfigKey[] Values ()
		{
			// values() takes no arguments, so its signature holds only the return type, an array
			// of this enum class.
			if (id_values == IntPtr.Zero)
				id_values = JNIEnv.GetStaticMethodID (class_ref, "values", "()[Lcom/norlavia/sdk/interfaces/VideoController$VideoConfigKey;");
			try {
				// The result holds one wrapper per key in Java's order. It is a new managed array
				// on every call, so changing it leaves other callers unaffected.
				return (VideoControllerVideoConfigKey[]) JNIEnv.GetArray (JNIEnv.CallStaticObjectMethod  (class_ref, id_values), JniHandleOwnership.TransferLocalRef, typeof (VideoControllerVideoConfigKey));
			} finally {
			}
		}
		/// <summary>
		/// Cached values() method ID, zero until Values first runs.
		/// </summary>
		static IntPtr id_values;

	}
}
