/*
 * Binds the Java enum Messaging.MessageAcknowledgeState. The Read and Delivered properties each
 * read a static enum constant from the Java class through JNI and wrap it. Values() returns all
 * constants as a managed array. Field and method IDs are looked up once and cached in static
 * fields. The class handle comes from FindClass with the ref cache in java_class_handle, so it is
 * resolved only on the first access.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Norlavia {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/class[@name='Messaging.MessageAcknowledgeState']"
	[Register ("com/norlavia/sdk/interfaces/Messaging$MessageAcknowledgeState", DoNotGenerateAcw=true)]
	public sealed class MessagingMessageAcknowledgeState : Java.Lang.Enum {
		/// <summary>
		/// Zero until Delivered is first read, which is when its field ID is looked up and stored
		/// here.
		/// </summary>
		static IntPtr Delivered_jfieldId;


		// Metadata.xml XPath field reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/class[@name='Messaging.MessageAcknowledgeState']/field[@name='Read']"
		[Register ("Read")]
		public static global::Norlavia.MessagingMessageAcknowledgeState Read {
			get {
				// The field's type signature names the enum class itself, because each constant is
				// an instance of the enum.
				if (Read_jfieldId == IntPtr.Zero)
					Read_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "Read", "Lcom/norlavia/sdk/interfaces/Messaging$MessageAcknowledgeState;");
				// The static field read yields a new local reference. TransferLocalRef gives it to
				// GetObject, which takes ownership, so no explicit DeleteLocalRef is needed.
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, Read_jfieldId);
				return global::Java.Lang.Object.GetObject<global::Norlavia.MessagingMessageAcknowledgeState> (__ret, JniHandleOwnership.TransferLocalRef);
			}
		}
		static IntPtr Read_jfieldId;


		// Metadata.xml XPath field reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/class[@name='Messaging.MessageAcknowledgeState']/field[@name='Delivered']"
		[Register ("Delivered")]
		public static global::Norlavia.MessagingMessageAcknowledgeState Delivered {
			get {
				// Same lazy lookup as Read, but for the "Delivered" constant.
				if (Delivered_jfieldId == IntPtr.Zero)
					Delivered_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "Delivered", "Lcom/norlavia/sdk/interfaces/Messaging$MessageAcknowledgeState;");
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, Delivered_jfieldId);
				return global::Java.Lang.Object.GetObject<global::Norlavia.MessagingMessageAcknowledgeState> (__ret, JniHandleOwnership.TransferLocalRef);
			}
		}
		internal static IntPtr java_class_handle;
		/// <summary>
		/// Each access calls FindClass with java_class_handle as the cache. The first call fills
		/// the cache, and later calls return the stored handle.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/norlavia/sdk/interfaces/Messaging$MessageAcknowledgeState", ref java_class_handle);
			}
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (MessagingMessageAcknowledgeState); }
		}

		/// <summary>
		/// Used when wrapping an existing Java enum reference, as GetObject does for the properties
		/// above.
		/// </summary>
		internal MessagingMessageAcknowledgeState (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
		static IntPtr id_valueOf_Ljava_lang_String_;
		static IntPtr id_values;

		// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/class[@name='Messaging.MessageAcknowledgeState']/method[@name='values' and count(parameter)=0]"
		[Register ("values", "()[Lcom/norlavia/sdk/interfaces/Messaging$MessageAcknowledgeState;", "")]
		public static unsafe global::Norlavia.MessagingMessageAcknowledgeState[] Values ()
		{
			// The "()[L...;" signature means no arguments, returning an array of the enum type.
			if (id_values == IntPtr.Zero)
				id_values = JNIEnv.GetStaticMethodID (class_ref, "values", "()[Lcom/norlavia/sdk/interfaces/Messaging$MessageAcknowledgeState;");
			try {
				// GetArray takes ownership of the returned array reference. Because the element
				// type is given, each element comes back as a MessagingMessageAcknowledgeState
				// wrapper.
				return (global::Norlavia.MessagingMessageAcknowledgeState[]) JNIEnv.GetArray (JNIEnv.CallStaticObjectMethod (class_ref, id_values), JniHandleOwnership.TransferLocalRef, typeof (global::Norlavia.MessagingMessageAcknowledgeState));
			} finally {
			}
		}
	}
}
