/*
 * Declares the managed peer of the Java GLPerformanceUtils class: the two performance-level string
 * constants, the cached class lookup that every JNI call in the class goes through, and the
 * threshold overrides read by the Java.Lang.Object base.
 */
using System;
using Android.Runtime;
using Android.Views;
using Java.Interop;

namespace Norlavia {
	/// <summary>
	/// <para>Utilities for detecting device performance</para>
	/// </summary>
	/// <java-name>com/norlavia/sdk/api/GLPerformanceUtils</java-name>
	[global::Android.Runtime.Register ("com/norlavia/sdk/api/GLPerformanceUtils", DoNotGenerateAcw=true)]
	public sealed partial class GLPerformanceUtils : global::Java.Lang.Object {
		/// <java-name>VGA_PERFORMANCE</java-name>
		[global::Android.Runtime.Register ("VGA_PERFORMANCE")]
		public const string VgaPerformance = (string) "vga";

		/// <java-name>CIF_PERFORMANCE</java-name>
		[global::Android.Runtime.Register ("CIF_PERFORMANCE")]
		public const string CifPerformance = (string) "cif";
		/// <summary>
		/// Holds the class handle once FindClass has resolved it, and stays zero until class_ref is
		/// first read.
		/// </summary>
		internal static IntPtr java_class_handle;

		static IntPtr id_getPerfValue_Ljava_lang_String_;

		/// <summary>
		/// Constructor for wrapping an existing Java instance; transfer states who owns the passed
		/// reference.
		/// </summary>
		internal GLPerformanceUtils (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		/// <summary>
		/// Resolves com/norlavia/sdk/api/GLPerformanceUtils once and afterwards returns the cached
		/// handle.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/norlavia/sdk/api/GLPerformanceUtils", ref java_class_handle);
			}
		}

		/// <summary>
		/// Together with ThresholdType, reports this class's Java class and managed type to the
		/// Java.Lang.Object base, mirroring ColorFormat.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (GLPerformanceUtils); }
		}
	}
}
