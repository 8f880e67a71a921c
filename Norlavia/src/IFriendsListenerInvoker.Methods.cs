/*
 * Lets managed code raise the friends-listener events on a Java listener object. Each method
 * caches its method ID against class_ref on first use, then makes a void JNI call on the wrapped
 * handle with both arguments passed as object handles.
 */
using System;
using Android.Runtime;

namespace Norlavia {
	// The wrapper methods IFriendsListenerInvoker lacked; each calls the Java method its interface member registers.
	internal partial class IFriendsListenerInvoker {

		/// <summary>
		/// Both arguments are Java-backed objects passed by handle, so unlike the string-taking
		/// calls nothing is created here and nothing has to be freed. The $ in the descriptor marks
		/// FriendNegotation as a type nested in FriendsListener.
		/// </summary>
		public void OnNegotationReceived (Norlavia.IFriend p0, Norlavia.FriendsListenerFriendNegotation p1)
		{
			if (id_onNegotationReceived_Lcom_norlavia_sdk_interfaces_Friend_Lcom_norlavia_sdk_interfaces_FriendsListener_FriendNegotation_ == IntPtr.Zero)
				id_onNegotationReceived_Lcom_norlavia_sdk_interfaces_Friend_Lcom_norlavia_sdk_interfaces_FriendsListener_FriendNegotation_ = JNIEnv.GetMethodID (class_ref, "onNegotationReceived", "(Lcom/norlavia/sdk/interfaces/Friend;Lcom/norlavia/sdk/interfaces/FriendsListener$FriendNegotation;)V");
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_onNegotationReceived_Lcom_norlavia_sdk_interfaces_Friend_Lcom_norlavia_sdk_interfaces_FriendsListener_FriendNegotation_, new JValue (p0), new JValue (p1));
		}

		/// <summary>
		/// Follows the same pattern as OnNegotationReceived, except that the descriptor names the
		/// nested FriendPresence type as the second parameter.
		/// </summary>
		public void OnPresenceChange (Norlavia.IFriend p0, Norlavia.FriendsListenerFriendPresence p1)
		{
			if (id_onPresenceChange_Lcom_norlavia_sdk_interfaces_Friend_Lcom_norlavia_sdk_interfaces_FriendsListener_FriendPresence_ == IntPtr.Zero)
				id_onPresenceChange_Lcom_norlavia_sdk_interfaces_Friend_Lcom_norlavia_sdk_interfaces_FriendsListener_FriendPresence_ = JNIEnv.GetMethodID (class_ref, "onPresenceChange", "(Lcom/norlavia/sdk/interfaces/Friend;Lcom/norlavia/sdk/interfaces/FriendsListener$FriendPresence;)V");
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_onPresenceChange_Lcom_norlavia_sdk_interfaces_Friend_Lcom_norlavia_sdk_interfaces_FriendsListener_FriendPresence_, new JValue (p0), new JValue (p1));
		}
	}
}
