using System;
using Android.Runtime;

namespace Norlavia
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='Friends']"
	[Register ("com/norlavia/sdk/interfaces/Friends", "", "Norlavia.IFriendsInvoker")]
	public partial interface IFriends : IJavaObject {
		
		// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='Friends']/method[@name='acceptFriend' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='norlaViaSdkResultListener']]"
		[Register ("acceptFriend", "(Ljava/lang/String;Lcom/norlavia/sdk/interfaces/norlaViaSdkResultListener;)V", "GetAcceptFriend_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_Handler:Norlavia.IFriendsInvoker, Norlavia.Android")]
		void AcceptFriend (string p0, Norlavia.INorlaViaSdkResultListener p1);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='Friends']/method[@name='blockFriend' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='norlaViaSdkResultListener']]"
		[Register ("blockFriend", "(Ljava/lang/String;Lcom/norlavia/sdk/interfaces/norlaViaSdkResultListener;)V", "GetBlockFriend_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_Handler:Norlavia.IFriendsInvoker, Norlavia.Android")]
		void BlockFriend (string p0, Norlavia.INorlaViaSdkResultListener p1);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='Friends']/method[@name='declineFriend' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='norlaViaSdkResultListener']]"
		[Register ("declineFriend", "(Ljava/lang/String;Lcom/norlavia/sdk/interfaces/norlaViaSdkResultListener;)V", "GetDeclineFriend_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_Handler:Norlavia.IFriendsInvoker, Norlavia.Android")]
		void DeclineFriend (string p0, Norlavia.INorlaViaSdkResultListener p1);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='Friends']/method[@name='fetch' and count(parameter)=1 and parameter[1][@type='norlaViaSdkResultListener']]"
		[Register ("fetch", "(Lcom/norlavia/sdk/interfaces/norlaViaSdkResultListener;)V", "GetFetch_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_Handler:Norlavia.IFriendsInvoker, Norlavia.Android")]
		void Fetch (Norlavia.INorlaViaSdkResultListener p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='Friends']/method[@name='fetchUserInfo' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='norlaViaSdkResultListener']]"
		[Register ("fetchUserInfo", "(Ljava/lang/String;Lcom/norlavia/sdk/interfaces/norlaViaSdkResultListener;)V", "GetFetchUserInfo_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_Handler:Norlavia.IFriendsInvoker, Norlavia.Android")]
		void FetchUserInfo (string p0, Norlavia.INorlaViaSdkResultListener p1);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='Friends']/method[@name='friendRequest' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='norlaViaSdkResultListener']]"
		[Register ("friendRequest", "(Ljava/lang/String;Lcom/norlavia/sdk/interfaces/norlaViaSdkResultListener;)V", "GetFriendRequest_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_Handler:Norlavia.IFriendsInvoker, Norlavia.Android")]
		void FriendRequest (string p0, Norlavia.INorlaViaSdkResultListener p1);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='Friends']/method[@name='inviteByMail' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='norlaViaSdkResultListener']]"
		[Register ("inviteByMail", "(Ljava/lang/String;Lcom/norlavia/sdk/interfaces/norlaViaSdkResultListener;)V", "GetInviteByMail_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_Handler:Norlavia.IFriendsInvoker, Norlavia.Android")]
		void InviteByMail (string p0, Norlavia.INorlaViaSdkResultListener p1);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='Friends']/method[@name='peopleIMayKnow' and count(parameter)=1 and parameter[1][@type='norlaViaSdkResultListener']]"
		[Register ("peopleIMayKnow", "(Lcom/norlavia/sdk/interfaces/norlaViaSdkResultListener;)V", "GetPeopleIMayKnow_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_Handler:Norlavia.IFriendsInvoker, Norlavia.Android")]
		void PeopleIMayKnow (Norlavia.INorlaViaSdkResultListener p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='Friends']/method[@name='search' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='norlaViaSdkResultListener']]"
		[Register ("search", "(Ljava/lang/String;Lcom/norlavia/sdk/interfaces/norlaViaSdkResultListener;)V", "GetSearch_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_Handler:Norlavia.IFriendsInvoker, Norlavia.Android")]
		void Search (string p0, Norlavia.INorlaViaSdkResultListener p1);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='Friends']/method[@name='setListener' and count(parameter)=1 and parameter[1][@type='FriendsListener']]"
		[Register ("setListener", "(Lcom/norlavia/sdk/interfaces/FriendsListener;)V", "GetSetListener_Lcom_norlavia_sdk_interfaces_FriendsListener_Handler:Norlavia.IFriendsInvoker, Norlavia.Android")]
		void SetListener (Norlavia.IFriendsListener p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='Friends']/method[@name='unblockFriend' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='norlaViaSdkResultListener']]"
		[Register ("unblockFriend", "(Ljava/lang/String;Lcom/norlavia/sdk/interfaces/norlaViaSdkResultListener;)V", "GetUnblockFriend_Ljava_lang_String_Lcom_norlavia_sdk_interfaces_norlaViaSdkResultListener_Handler:Norlavia.IFriendsInvoker, Norlavia.Android")]
		void UnblockFriend (string p0, Norlavia.INorlaViaSdkResultListener p1);

	}
}
