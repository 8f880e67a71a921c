/*
 * Reads device performance figures by calling static, argument-less Java methods on
 * GLPerformanceUtils through JNI. Each property returns the primitive result directly, converted
 * only from its JNI type. Each property caches its own method ID in a static field on first read,
 * and all of them resolve the Java class through the shared class_ref. Nothing is cached apart
 * from the IDs, so every read calls into Java again.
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
	public sealed partial class GLPerformanceUtils {
		/// <summary>
		/// Method ID of getCurrentCpuFrequency, which stays zero until CurrentCpuFrequency is first
		/// read.
		/// </summary>
		static IntPtr id_getCurrentCpuFrequency;
		public static int CurrentCpuFrequency {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.api']/class[@abstract='false'][@deprecated='not deprecated'][@final='true'][@name='GLPerformanceUtils'][@static='false'][@visibility='public']/method[@abstract='false'][@deprecated='not deprecated'][@final='false'][@name='getCurrentCpuFrequency'][@native='false'][@static='true'][@synchronized='false'][@visibility='public']"
			[Register ("getCurrentCpuFrequency", "()I", "GetGetCurrentCpuFrequencyHandler")]
			get  {
				if (id_getCurrentCpuFrequency == IntPtr.Zero)
					id_getCurrentCpuFrequency = JNIEnv.GetStaticMethodID (class_ref, "getCurrentCpuFrequency", "()I");
				try {
					// The Java int comes back unchanged; no value is stored, so each read asks
					// Java afresh.
					return JNIEnv.CallStaticIntMethod (class_ref, id_getCurrentCpuFrequency);
				} finally {
				}
			}
		}

		static IntPtr id_getEnableThreshold;
		public static long EnableThreshold {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.api']/class[@abstract='false'][@deprecated='not deprecated'][@final='true'][@name='GLPerformanceUtils'][@static='false'][@visibility='public']/method[@abstract='false'][@deprecated='not deprecated'][@final='false'][@name='getEnableThreshold'][@native='false'][@static='true'][@synchronized='false'][@visibility='public']"
			[Register ("getEnableThreshold", "()J", "GetGetEnableThresholdHandler")]
			get  {
				// ()J is the JNI descriptor of a method returning a Java long, which maps onto
				// this property's C# long.
				if (id_getEnableThreshold == IntPtr.Zero)
					id_getEnableThreshold = JNIEnv.GetStaticMethodID (class_ref, "getEnableThreshold", "()J");
				try {
					return JNIEnv.CallStaticLongMethod (class_ref, id_getEnableThreshold);
				} finally {
				}
			}
		}

		static IntPtr id_isTegraDetected;
		public static bool IsTegraDetected {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.api']/class[@abstract='false'][@deprecated='not deprecated'][@final='true'][@name='GLPerformanceUtils'][@static='false'][@visibility='public']/method[@abstract='false'][@deprecated='not deprecated'][@final='false'][@name='isTegraDetected'][@native='false'][@static='true'][@synchronized='false'][@visibility='public']"
			[Register ("isTegraDetected", "()Z", "GetIsTegraDetectedHandler")]
			get  {
				if (id_isTegraDetected == IntPtr.Zero)
					id_isTegraDetected = JNIEnv.GetStaticMethodID (class_ref, "isTegraDetected", "()Z");
				try {
					// ()Z denotes a Java boolean result, which CallStaticBooleanMethod turns into
					// a C# bool.
					return JNIEnv.CallStaticBooleanMethod (class_ref, id_isTegraDetected);
				} finally {
				}
			}
		}

		static IntPtr id_getNumCores;
		public static int NumCores {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.api']/class[@abstract='false'][@deprecated='not deprecated'][@final='true'][@name='GLPerformanceUtils'][@static='false'][@visibility='public']/method[@abstract='false'][@deprecated='not deprecated'][@final='false'][@name='getNumCores'][@native='false'][@static='true'][@synchronized='false'][@visibility='public']"
			[Register ("getNumCores", "()I", "GetGetNumCoresHandler")]
			get  {
				// Same lazy ID lookup as the other properties; the core count comes straight from
				// the Java method on every read.
				if (id_getNumCores == IntPtr.Zero)
					id_getNumCores = JNIEnv.GetStaticMethodID (class_ref, "getNumCores", "()I");
				try {
					return JNIEnv.CallStaticIntMethod (class_ref, id_getNumCores);
				} finally {
				}
			}
		}
	}
}
