using System;
using Android.Runtime;

namespace Norlavia
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='Friend']"
	[Register ("com/norlavia/sdk/interfaces/Friend", "", "Norlavia.IFriendInvoker")]
	public partial interface IFriend : IJavaObject {
		
		/// <summary>
		/// The avatar is returned as a plain string by getAvatarUri, not as a URI object.
		/// </summary>
		string AvatarUri {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='Friend']/method[@name='getAvatarUri' and count(parameter)=0]"
			[Register ("getAvatarUri", "()Ljava/lang/String;", "GetGetAvatarUriHandler:Norlavia.IFriendInvoker, Norlavia.Android")] get;
		}

		/// <summary>
		/// All Friend members are read-only string getters bound to their Java get methods.
		/// </summary>
		string DisplayName {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='Friend']/method[@name='getDisplayName' and count(parameter)=0]"
			[Register ("getDisplayName", "()Ljava/lang/String;", "GetGetDisplayNameHandler:Norlavia.IFriendInvoker, Norlavia.Android")] get;
		}

		/// <summary>
		/// Bound to getID; Friends methods such as AcceptFriend and BlockFriend take a string first
		/// argument.
		/// </summary>
		string ID {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='Friend']/method[@name='getID' and count(parameter)=0]"
			[Register ("getID", "()Ljava/lang/String;", "GetGetIDHandler:Norlavia.IFriendInvoker, Norlavia.Android")] get;
		}

		/// <summary>
		/// Presence is returned here as a string, whereas FriendsListener.OnPresenceChange delivers
		/// a FriendsListenerFriendPresence value.
		/// </summary>
		string Presence {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='Friend']/method[@name='getPresence' and count(parameter)=0]"
			[Register ("getPresence", "()Ljava/lang/String;", "GetGetPresenceHandler:Norlavia.IFriendInvoker, Norlavia.Android")] get;
		}

		/// <summary>
		/// Read-only status string from getStatus, separate from Presence.
		/// </summary>
		string Status {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.norlavia.sdk.interfaces']/interface[@name='Friend']/method[@name='getStatus' and count(parameter)=0]"
			[Register ("getStatus", "()Ljava/lang/String;", "GetGetStatusHandler:Norlavia.IFriendInvoker, Norlavia.Android")] get;
		}

	}
}
