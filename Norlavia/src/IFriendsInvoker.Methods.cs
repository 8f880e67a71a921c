/*
 * Forwards each managed call on the friends interface to the Java method of the same name on the
 * wrapped object, through JNI. Every method follows one pattern. On first use it looks up the
 * method ID against class_ref and caches it. It turns any string argument into a Java local
 * reference, makes a void call on the object's handle, and then frees that reference. No method
 * returns a result: each request passes a result listener that Java receives as an object
 * argument, while SetListener passes a separate listener for friend events.
 */
using System;
using Android.Runtime;

namespace Norlavia {
	// The wrapper methods IFriendsInvoker lacked; each calls the Java method its interface member registers.
	internal partial class IFriendsInvoker {

		/// <summary>
		/// The descriptor reads as (String, result listener) returning void. It must match the Java
		/// method exactly, or GetMethodID finds nothing.
		/// </summary>
		public void AcceptFriend (string p0, Norlavia.INorlaViaSdkResultListener p1)
		{
			// The ID is looked up only while the field is still IntPtr.Zero, so the first call
			// pays for the lookup and later calls reuse the cached ID.
			if (id_acceptFriend_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_ == IntPtr.Zero)
				id_acceptFriend_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_ = JNIEnv.GetMethodID (class_ref, "acceptFriend", "(Ljava/lang/String;Lcom/norlavia/sdk/interfaces/norlaViaSdkResultListener;)V");
			// NewString creates a Java string held as a local reference. Such references
			// accumulate in the current JNI frame until it returns, so a caller issuing many
			// requests from one frame would keep adding to them unless each one is freed.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			// The listener is passed through JValue by its Java handle, so Java reports the
			// outcome on that same listener object rather than on a copy.
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_acceptFriend_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_, new JValue (native_p0), new JValue (p1));
			// This is freed only after CallVoidMethod has returned, because Java reads the string
			// during the call.
			JNIEnv.DeleteLocalRef (native_p0);
		}

		/// <summary>
		/// Follows the same sequence as AcceptFriend, calling blockFriend with the identical
		/// (String, result listener) descriptor.
		/// </summary>
		public void BlockFriend (string p0, Norlavia.INorlaViaSdkResultListener p1)
		{
			if (id_blockFriend_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_ == IntPtr.Zero)
				id_blockFriend_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_ = JNIEnv.GetMethodID (class_ref, "blockFriend", "(Ljava/lang/String;Lcom/norlavia/sdk/interfaces/norlaViaSdkResultListener;)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_blockFriend_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_, new JValue (native_p0), new JValue (p1));
			JNIEnv.DeleteLocalRef (native_p0);
		}

		/// <summary>
		/// Follows the same sequence as AcceptFriend, calling declineFriend. The string gets one
		/// local reference and one matching delete.
		/// </summary>
		public void DeclineFriend (string p0, Norlavia.INorlaViaSdkResultListener p1)
		{
			if (id_declineFriend_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_ == IntPtr.Zero)
				id_declineFriend_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_ = JNIEnv.GetMethodID (class_ref, "declineFriend", "(Ljava/lang/String;Lcom/norlavia/sdk/interfaces/norlaViaSdkResultListener;)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_declineFriend_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_, new JValue (native_p0), new JValue (p1));
			JNIEnv.DeleteLocalRef (native_p0);
		}

		/// <summary>
		/// Takes only the listener, so no Java string is created and nothing needs freeing after
		/// the call.
		/// </summary>
		public void Fetch (Norlavia.INorlaViaSdkResultListener p0)
		{
			if (id_fetch_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_ == IntPtr.Zero)
				id_fetch_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_ = JNIEnv.GetMethodID (class_ref, "fetch", "(Lcom/norlavia/sdk/interfaces/norlaViaSdkResultListener;)V");
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_fetch_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_, new JValue (p0));
		}

		/// <summary>
		/// Follows the same string-plus-listener pattern, calling fetchUserInfo. The string's local
		/// reference lives only for the duration of the call.
		/// </summary>
		public void FetchUserInfo (string p0, Norlavia.INorlaViaSdkResultListener p1)
		{
			if (id_fetchUserInfo_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_ == IntPtr.Zero)
				id_fetchUserInfo_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_ = JNIEnv.GetMethodID (class_ref, "fetchUserInfo", "(Ljava/lang/String;Lcom/norlavia/sdk/interfaces/norlaViaSdkResultListener;)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_fetchUserInfo_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_, new JValue (native_p0), new JValue (p1));
			JNIEnv.DeleteLocalRef (native_p0);
		}

		/// <summary>
		/// Follows the same string-plus-listener pattern, calling friendRequest on the wrapped
		/// object.
		/// </summary>
		public void FriendRequest (string p0, Norlavia.INorlaViaSdkResultListener p1)
		{
			if (id_friendRequest_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_ == IntPtr.Zero)
				id_friendRequest_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_ = JNIEnv.GetMethodID (class_ref, "friendRequest", "(Ljava/lang/String;Lcom/norlavia/sdk/interfaces/norlaViaSdkResultListener;)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_friendRequest_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_, new JValue (native_p0), new JValue (p1));
			JNIEnv.DeleteLocalRef (native_p0);
		}

		/// <summary>
		/// Follows the same string-plus-listener pattern, calling inviteByMail. The string passes
		/// to Java unchanged as a Java string.
		/// </summary>
		public void InviteByMail (string p0, Norlavia.INorlaViaSdkResultListener p1)
		{
			if (id_inviteByMail_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_ == IntPtr.Zero)
				id_inviteByMail_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_ = JNIEnv.GetMethodID (class_ref, "inviteByMail", "(Ljava/lang/String;Lcom/norlavia/sdk/interfaces/norlaViaSdkResultListener;)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_inviteByMail_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_, new JValue (native_p0), new JValue (p1));
			JNIEnv.DeleteLocalRef (native_p0);
		}

		/// <summary>
		/// Takes only the listener, as Fetch does, so the call creates and frees no local
		/// references.
		/// </summary>
		public void PeopleIMayKnow (Norlavia.INorlaViaSdkResultListener p0)
		{
			if (id_peopleIMayKnow_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_ == IntPtr.Zero)
				id_peopleIMayKnow_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_ = JNIEnv.GetMethodID (class_ref, "peopleIMayKnow", "(Lcom/norlavia/sdk/interfaces/norlaViaSdkResultListener;)V");
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_peopleIMayKnow_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_, new JValue (p0));
		}

		/// <summary>
		/// Follows the same string-plus-listener pattern, calling search. The outcome arrives on
		/// the listener, not as a return value.
		/// </summary>
		public void Search (string p0, Norlavia.INorlaViaSdkResultListener p1)
		{
			if (id_search_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_ == IntPtr.Zero)
				id_search_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_ = JNIEnv.GetMethodID (class_ref, "search", "(Ljava/lang/String;Lcom/norlavia/sdk/interfaces/norlaViaSdkResultListener;)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_search_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_, new JValue (native_p0), new JValue (p1));
			JNIEnv.DeleteLocalRef (native_p0);
		}

		/// <summary>
		/// Hands Java a friends-event listener rather than a result listener. Because the
		/// descriptor names FriendsListener, this lookup resolves a different signature from the
		/// one the request methods use.
		/// </summary>
		public void SetListener (Norlavia.IFriendsListener p0)
		{
			if (id_setListener_Lcom_norlavia_sdk_interfaces_FriendsListener_ == IntPtr.Zero)
				id_setListener_Lcom_norlavia_sdk_interfaces_FriendsListener_ = JNIEnv.GetMethodID (class_ref, "setListener", "(Lcom/norlavia/sdk/interfaces/FriendsListener;)V");
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_setListener_Lcom_norlavia_sdk_interfaces_FriendsListener_, new JValue (p0));
		}

		/// <summary>
		/// Follows the same string-plus-listener pattern, calling unblockFriend. Like the others,
		/// it looks up its own method ID on first use and caches it.
		/// </summary>
		public void UnblockFriend (string p0, Norlavia.INorlaViaSdkResultListener p1)
		{
			if (id_unblockFriend_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_ == IntPtr.Zero)
				id_unblockFriend_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_ = JNIEnv.GetMethodID (class_ref, "unblockFriend", "(Ljava/lang/String;Lcom/norlavia/sdk/interfaces/norlaViaSdkResultListener;)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_unblockFriend_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_, new JValue (native_p0), new JValue (p1));
			JNIEnv.DeleteLocalRef (native_p0);
		}
	}
}
