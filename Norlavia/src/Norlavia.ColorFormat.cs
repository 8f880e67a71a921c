/*
 * Exposes the constants of the Java enum com/norlavia/sdk/interfaces/ColorFormat to C# through
 * JNI. Each static property looks up its Java static field ID once and stores it in its own static
 * IntPtr. It then reads the field through class_ref and wraps the returned local reference as a
 * managed ColorFormat. class_ref resolves the Java class through JNIEnv.FindClass and keeps the
 * handle in java_class_handle, so every accessor shares one class lookup. Values calls Java's
 * static values() the same way and converts the returned Java array into a managed array. No call
 * order is required, because each accessor performs its own lazy lookup.
 */
using System;
using Android.Runtime;
using Android.Views;
using Java.Interop;

namespace Norlavia {
	/// <summary>
	/// <para>Enum to defined supported color format of video stream
	/// </para>
	/// </summary>
	/// <java-name>com/norlavia/sdk/interfaces/ColorFormat</java-name>
	[global::Android.Runtime.Register ("com/norlavia/sdk/interfaces/ColorFormat", DoNotGenerateAcw=true)]
	public sealed partial class ColorFormat : global::Java.Lang.Enum {
		/// <summary>
		/// Cached JNI field ID of the Java BGR24 constant; IntPtr.Zero means it has not been looked
		/// up yet, and each sibling *_jfieldId field below plays the same role for its own
		/// constant.
		/// </summary>
		static IntPtr BGR24_jfieldId;

		static IntPtr BGR32_jfieldId;

		static IntPtr GRAY_jfieldId;

		static IntPtr GRAYA_jfieldId;

		static IntPtr NONE_jfieldId;

		static IntPtr NV12_jfieldId;

		static IntPtr NV21_jfieldId;

		static IntPtr RAW_jfieldId;

		static IntPtr RGB24_jfieldId;

		static IntPtr RGB32_jfieldId;

		static IntPtr SURFACE_jfieldId;

		static IntPtr UYVY_jfieldId;

		static IntPtr YUV420_jfieldId;

		static IntPtr YUV420A_jfieldId;

		static IntPtr YUV444A_jfieldId;

		static IntPtr YUY2_jfieldId;

		static IntPtr YV12_jfieldId;
		/// <summary>
		/// Filled in by JNIEnv.FindClass through class_ref on first use and reused afterwards, so
		/// the Java class is looked up once and then shared by every accessor in this class.
		/// </summary>
		internal static IntPtr java_class_handle;

		/// <summary>
		/// Wraps an already existing Java ColorFormat object, with transfer stating whether this
		/// wrapper takes ownership of the reference; Java.Lang.Object.GetObject relies on this
		/// (IntPtr, JniHandleOwnership) shape when it has to build a managed peer.
		/// </summary>
		internal ColorFormat (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		/// <java-name>
		/// BGR24
		/// </java-name>
		[Register ("BGR24")]
		public static global::Norlavia.ColorFormat Bgr24 {
			// Each read goes back to Java for the field value; only the field ID is cached, never
			// the returned object.
			get {
				// The descriptor string passed to the lookup is the JNI type of the field, so it
				// must match the Java declaration exactly or the lookup fails.
				if (BGR24_jfieldId == IntPtr.Zero)
					BGR24_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "BGR24", "Lcom/norlavia/sdk/interfaces/ColorFormat;");
				// Yields a JNI local reference to the Java constant, which has to be released once
				// it is wrapped.
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, BGR24_jfieldId);
				// TransferLocalRef hands that local reference to GetObject, which takes over
				// releasing it, so repeated reads do not pile up local references.
				return global::Java.Lang.Object.GetObject<global::Norlavia.ColorFormat> (__ret, JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <java-name>
		/// BGR32
		/// </java-name>
		[Register ("BGR32")]
		public static global::Norlavia.ColorFormat Bgr32 {
			get {
				// Same lazy pattern as Bgr24: a zero ID triggers GetStaticFieldID for BGR32 on the
				// first read only, and later reads go straight to GetStaticObjectField.
				if (BGR32_jfieldId == IntPtr.Zero)
					BGR32_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "BGR32", "Lcom/norlavia/sdk/interfaces/ColorFormat;");
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, BGR32_jfieldId);
				return global::Java.Lang.Object.GetObject<global::Norlavia.ColorFormat> (__ret, JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <java-name>
		/// GRAY
		/// </java-name>
		[Register ("GRAY")]
		public static global::Norlavia.ColorFormat Gray {
			get {
				if (GRAY_jfieldId == IntPtr.Zero)
					GRAY_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "GRAY", "Lcom/norlavia/sdk/interfaces/ColorFormat;");
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, GRAY_jfieldId);
				return global::Java.Lang.Object.GetObject<global::Norlavia.ColorFormat> (__ret, JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <java-name>
		/// GRAYA
		/// </java-name>
		[Register ("GRAYA")]
		public static global::Norlavia.ColorFormat Graya {
			get {
				if (GRAYA_jfieldId == IntPtr.Zero)
					GRAYA_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "GRAYA", "Lcom/norlavia/sdk/interfaces/ColorFormat;");
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, GRAYA_jfieldId);
				return global::Java.Lang.Object.GetObject<global::Norlavia.ColorFormat> (__ret, JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <java-name>
		/// NONE
		/// </java-name>
		[Register ("NONE")]
		public static global::Norlavia.ColorFormat None {
			// NONE gets no special handling: the getter returns whatever the Java field holds,
			// wrapped the same way as every other constant.
			get {
				if (NONE_jfieldId == IntPtr.Zero)
					NONE_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "NONE", "Lcom/norlavia/sdk/interfaces/ColorFormat;");
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, NONE_jfieldId);
				return global::Java.Lang.Object.GetObject<global::Norlavia.ColorFormat> (__ret, JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <java-name>
		/// NV12
		/// </java-name>
		[Register ("NV12")]
		public static global::Norlavia.ColorFormat Nv12 {
			get {
				if (NV12_jfieldId == IntPtr.Zero)
					NV12_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "NV12", "Lcom/norlavia/sdk/interfaces/ColorFormat;");
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, NV12_jfieldId);
				return global::Java.Lang.Object.GetObject<global::Norlavia.ColorFormat> (__ret, JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <java-name>
		/// NV21
		/// </java-name>
		[Register ("NV21")]
		public static global::Norlavia.ColorFormat Nv21 {
			get {
				if (NV21_jfieldId == IntPtr.Zero)
					NV21_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "NV21", "Lcom/norlavia/sdk/interfaces/ColorFormat;");
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, NV21_jfieldId);
				return global::Java.Lang.Object.GetObject<global::Norlavia.ColorFormat> (__ret, JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <java-name>
		/// RAW
		/// </java-name>
		[Register ("RAW")]
		public static global::Norlavia.ColorFormat Raw {
			get {
				if (RAW_jfieldId == IntPtr.Zero)
					RAW_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "RAW", "Lcom/norlavia/sdk/interfaces/ColorFormat;");
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, RAW_jfieldId);
				return global::Java.Lang.Object.GetObject<global::Norlavia.ColorFormat> (__ret, JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <java-name>
		/// RGB24
		/// </java-name>
		[Register ("RGB24")]
		public static global::Norlavia.ColorFormat Rgb24 {
			get {
				if (RGB24_jfieldId == IntPtr.Zero)
					RGB24_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "RGB24", "Lcom/norlavia/sdk/interfaces/ColorFormat;");
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, RGB24_jfieldId);
				return global::Java.Lang.Object.GetObject<global::Norlavia.ColorFormat> (__ret, JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <java-name>
		/// RGB32
		/// </java-name>
		[Register ("RGB32")]
		public static global::Norlavia.ColorFormat Rgb32 {
			get {
				if (RGB32_jfieldId == IntPtr.Zero)
					RGB32_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "RGB32", "Lcom/norlavia/sdk/interfaces/ColorFormat;");
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, RGB32_jfieldId);
				return global::Java.Lang.Object.GetObject<global::Norlavia.ColorFormat> (__ret, JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <java-name>
		/// SURFACE
		/// </java-name>
		[Register ("SURFACE")]
		public static global::Norlavia.ColorFormat Surface {
			// The lookup is keyed by the Java name SURFACE in the string, not by the C# property
			// name, so renaming the property leaves the binding intact but changing the string
			// breaks it.
			get {
				if (SURFACE_jfieldId == IntPtr.Zero)
					SURFACE_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "SURFACE", "Lcom/norlavia/sdk/interfaces/ColorFormat;");
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, SURFACE_jfieldId);
				return global::Java.Lang.Object.GetObject<global::Norlavia.ColorFormat> (__ret, JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <java-name>
		/// UYVY
		/// </java-name>
		[Register ("UYVY")]
		public static global::Norlavia.ColorFormat Uyvy {
			get {
				if (UYVY_jfieldId == IntPtr.Zero)
					UYVY_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "UYVY", "Lcom/norlavia/sdk/interfaces/ColorFormat;");
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, UYVY_jfieldId);
				return global::Java.Lang.Object.GetObject<global::Norlavia.ColorFormat> (__ret, JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <java-name>
		/// YUV420
		/// </java-name>
		[Register ("YUV420")]
		public static global::Norlavia.ColorFormat Yuv420 {
			get {
				if (YUV420_jfieldId == IntPtr.Zero)
					YUV420_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "YUV420", "Lcom/norlavia/sdk/interfaces/ColorFormat;");
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, YUV420_jfieldId);
				return global::Java.Lang.Object.GetObject<global::Norlavia.ColorFormat> (__ret, JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <java-name>
		/// YUV420A
		/// </java-name>
		[Register ("YUV420A")]
		public static global::Norlavia.ColorFormat Yuv420a {
			get {
				if (YUV420A_jfieldId == IntPtr.Zero)
					YUV420A_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "YUV420A", "Lcom/norlavia/sdk/interfaces/ColorFormat;");
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, YUV420A_jfieldId);
				return global::Java.Lang.Object.GetObject<global::Norlavia.ColorFormat> (__ret, JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <java-name>
		/// YUV444A
		/// </java-name>
		[Register ("YUV444A")]
		public static global::Norlavia.ColorFormat Yuv444a {
			get {
				if (YUV444A_jfieldId == IntPtr.Zero)
					YUV444A_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "YUV444A", "Lcom/norlavia/sdk/interfaces/ColorFormat;");
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, YUV444A_jfieldId);
				return global::Java.Lang.Object.GetObject<global::Norlavia.ColorFormat> (__ret, JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <java-name>
		/// YUY2
		/// </java-name>
		[Register ("YUY2")]
		public static global::Norlavia.ColorFormat Yuy2 {
			get {
				if (YUY2_jfieldId == IntPtr.Zero)
					YUY2_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "YUY2", "Lcom/norlavia/sdk/interfaces/ColorFormat;");
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, YUY2_jfieldId);
				return global::Java.Lang.Object.GetObject<global::Norlavia.ColorFormat> (__ret, JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <java-name>
		/// YV12
		/// </java-name>
		[Register ("YV12")]
		public static global::Norlavia.ColorFormat Yv12 {
			// Last constant accessor; each constant needs its own *_jfieldId field and a getter
			// that uses the exact Java name and descriptor.
			get {
				if (YV12_jfieldId == IntPtr.Zero)
					YV12_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "YV12", "Lcom/norlavia/sdk/interfaces/ColorFormat;");
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, YV12_jfieldId);
				return global::Java.Lang.Object.GetObject<global::Norlavia.ColorFormat> (__ret, JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Calls FindClass on every access, and FindClass returns the cached java_class_handle once
		/// it is set; every field and method lookup in this class goes through here.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/norlavia/sdk/interfaces/ColorFormat", ref java_class_handle);
			}
		}

		/// <summary>
		/// ThresholdClass and ThresholdType report this binding's Java class and managed type to
		/// the Java.Lang.Object base class.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (ColorFormat); }
		}

		static IntPtr id_valueOf_Ljava_lang_String_;
		/// <summary>
		/// Cached JNI method ID of the static Java values() method, looked up lazily like the field
		/// IDs.
		/// </summary>
		static IntPtr id_values;

		// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/enum[@abstract='true'][@deprecated='not deprecated'][@final='true'][@name='ColorFormat'][@static='false'][@visibility='public']/method[@abstract='false'][@deprecated='not deprecated'][@final='false'][@name='values'][@static='true'][@synchronized='false'][@visibility='public']"
		[Register ("values", "()[Lcom/norlavia/sdk/interfaces/ColorFormat;", "")]
		public static unsafe global::Norlavia.ColorFormat[] Values ()
		{
			if (id_values == IntPtr.Zero)
				id_values = JNIEnv.GetStaticMethodID (class_ref, "values", "()[Lcom/norlavia/sdk/interfaces/ColorFormat;");
			try {
				// CallStaticObjectMethod returns a local reference to a Java array, and GetArray
				// copies its elements into a new managed ColorFormat[] while TransferLocalRef
				// releases the array reference. Java's values() lists constants in declaration
				// order, so indexes follow the Java enum rather than the alphabetical order of the
				// properties here.
				return (global::Norlavia.ColorFormat[]) JNIEnv.GetArray (JNIEnv.CallStaticObjectMethod  (class_ref, id_values), JniHandleOwnership.TransferLocalRef, typeof (global::Norlavia.ColorFormat));
			} finally {
			}
		}
	}
}
