using Android.Runtime;

namespace Norlavia
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='FriendsListener']"
	[Register ("com/norlavia/sdk/interfaces/FriendsListener", "", "Norlavia.IFriendsListenerInvoker")]
	public partial interface IFriendsListener : IJavaObject {
		
		// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='FriendsListener']/method[@name='onNegotationReceived' and count(parameter)=2 and parameter[1][@type='Friend'] and parameter[2][@type='FriendsListener.FriendNegotation']]"
		[Register ("onNegotationReceived", "(Lcom/norlavia/sdk/interfaces/Friend;Lcom/norlavia/sdk/interfaces/FriendsListener$FriendNegotation;)V", "GetOnNegotationReceived_Lcom_norlavia_sdk_interfaces_Friend_Lcom_norlavia_sdk_interfaces_FriendsListener_FriendNegotation_Handler:Norlavia.IFriendsListenerInvoker, Norlavia.Android")]
		void OnNegotationReceived (Norlavia.IFriend p0, Norlavia.FriendsListenerFriendNegotation p1);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='FriendsListener']/method[@name='onPresenceChange' and count(parameter)=2 and parameter[1][@type='Friend'] and parameter[2][@type='FriendsListener.FriendPresence']]"
		[Register ("onPresenceChange", "(Lcom/norlavia/sdk/interfaces/Friend;Lcom/norlavia/sdk/interfaces/FriendsListener$FriendPresence;)V", "GetOnPresenceChange_Lcom_norlavia_sdk_interfaces_Friend_Lcom_norlavia_sdk_interfaces_FriendsListener_FriendPresence_Handler:Norlavia.IFriendsListenerInvoker, Norlavia.Android")]
		void OnPresenceChange (Norlavia.IFriend p0, Norlavia.FriendsListenerFriendPresence p1);

	}
}
