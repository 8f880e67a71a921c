/*
 * Exposes the Java enum FriendsListener$FriendNegotation to C# as a sealed Java.Lang.Enum subclass
 * whose four constants are read from Java static fields when requested. Each constant property
 * looks up its JNI field ID on first use and caches it in a static field. It then reads the
 * current field value through the class handle from class_ref and wraps the returned local
 * reference as a managed object. Values() uses the same lazy-ID pattern for the static values()
 * method and turns the returned Java array into a managed array.
 */
using System;
using Java.Interop;
using Android.Runtime;

namespace Norlavia {
	/// <summary>
	/// Register maps this type to the nested Java enum by its JNI name, and DoNotGenerateAcw means
	/// no Android callable wrapper is generated for it.
	/// </summary>
	[global::Android.Runtime.Register ("com/norlavia/sdk/interfaces/FriendsListener$FriendNegotation", DoNotGenerateAcw=true)]
	public sealed class FriendsListenerFriendNegotation : global::Java.Lang.Enum {


		/// <summary>
		/// JNI field ID for the Java static field Subscribe. It stays IntPtr.Zero until the getter
		/// first runs and is reused by every later read.
		/// </summary>
		static IntPtr Subscribe_jfieldId;

		[global::Android.Runtime.Register ("Subscribe")]
		public static global::Norlavia.FriendsListenerFriendNegotation Subscribe {
			get {
				// The IntPtr.Zero check keeps the field lookup to one GetStaticFieldID call; after
				// that, each read costs only a GetStaticObjectField call.
				if (Subscribe_jfieldId == IntPtr.Zero)
					Subscribe_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "Subscribe", "Lcom/norlavia/sdk/interfaces/FriendsListener$FriendNegotation;");
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, Subscribe_jfieldId);
				// TransferLocalRef hands the local reference from GetStaticObjectField to the
				// wrapper, which then releases it, so no local reference is left behind on each
				// read.
				return global::Java.Lang.Object.GetObject<global::Norlavia.FriendsListenerFriendNegotation> (__ret, JniHandleOwnership.TransferLocalRef);
			}
		}

		static IntPtr Subscribed_jfieldId;

		[global::Android.Runtime.Register ("Subscribed")]
		public static global::Norlavia.FriendsListenerFriendNegotation Subscribed {
			get {
				if (Subscribed_jfieldId == IntPtr.Zero)
					Subscribed_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "Subscribed", "Lcom/norlavia/sdk/interfaces/FriendsListener$FriendNegotation;");
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, Subscribed_jfieldId);
				return global::Java.Lang.Object.GetObject<global::Norlavia.FriendsListenerFriendNegotation> (__ret, JniHandleOwnership.TransferLocalRef);
			}
		}

		static IntPtr Unsibscribe_jfieldId;

		[global::Android.Runtime.Register ("Unsibscribe")]
		public static global::Norlavia.FriendsListenerFriendNegotation Unsibscribe {
			get {
				if (Unsibscribe_jfieldId == IntPtr.Zero)
					Unsibscribe_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "Unsibscribe", "Lcom/norlavia/sdk/interfaces/FriendsListener$FriendNegotation;");
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, Unsibscribe_jfieldId);
				return global::Java.Lang.Object.GetObject<global::Norlavia.FriendsListenerFriendNegotation> (__ret, JniHandleOwnership.TransferLocalRef);
			}
		}

		static IntPtr Unsibscribed_jfieldId;

		[global::Android.Runtime.Register ("Unsibscribed")]
		public static global::Norlavia.FriendsListenerFriendNegotation Unsibscribed {
			get {
				if (Unsibscribed_jfieldId == IntPtr.Zero)
					Unsibscribed_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "Unsibscribed", "Lcom/norlavia/sdk/interfaces/FriendsListener$FriendNegotation;");
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, Unsibscribed_jfieldId);
				return global::Java.Lang.Object.GetObject<global::Norlavia.FriendsListenerFriendNegotation> (__ret, JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Used by the runtime to wrap an existing Java enum object; the handle and the ownership
		/// flag go straight to the Java.Lang.Enum base.
		/// </summary>
		internal FriendsListenerFriendNegotation (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		internal static IntPtr java_class_handle;
		/// <summary>
		/// FindClass with the ref argument fills java_class_handle on first access and returns the
		/// cached handle afterwards, so every static lookup in this class shares one class handle.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/norlavia/sdk/interfaces/FriendsListener$FriendNegotation", ref java_class_handle);
			}
		}

		/// <summary>
		/// ThresholdClass and ThresholdType tell the Java.Lang.Object base which Java class and
		/// managed type this wrapper stands for.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (FriendsListenerFriendNegotation); }
		}


		static IntPtr id_valueOf_Ljava_lang_String_;

		static IntPtr id_values;
		[global::Android.Runtime.Register ("values", "()[Lcom/norlavia/sdk/interfaces/FriendsListener$FriendNegotation;", "")]
		public static new global::Norlavia.FriendsListenerFriendNegotation[] Values ()
		{
			if (id_values == IntPtr.Zero)
				id_values = JNIEnv.GetStaticMethodID (class_ref, "values", "()[Lcom/norlavia/sdk/interfaces/FriendsListener$FriendNegotation;");
			try {
				// values() returns a Java array of all constants. GetArray converts it into
				// FriendsListenerFriendNegotation elements and, with TransferLocalRef, takes over
				// the array's local reference.
				return (FriendsListenerFriendNegotation[]) JNIEnv.GetArray (JNIEnv.CallStaticObjectMethod  (class_ref, id_values), JniHandleOwnership.TransferLocalRef, typeof (FriendsListenerFriendNegotation));
			} finally {
			}
		}
	}
}
