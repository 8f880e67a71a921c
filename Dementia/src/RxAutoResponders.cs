/*
 * Tracks which contacts are online, which screen they are on and how many unread chats they have,
 * and answers presence and video-call commands that arrive through RxNotificationHub.
 * ActivateResponder clears the status list, subscribes a handler for each command name and pings
 * the relevant ids; DeactivateResponder clears the list and removes the same subscriptions.
 * Incoming ping, pong, signoff, userlogout, chat and screen commands update RxUserStatus entries
 * keyed by the sender's id. Connect requests go to LaunchVideoChat, which either opens a call page
 * or replies with accept or deny.
 */
using System;
using System.Collections.Generic;
using Dementia;
using Plugin.Connectivity;
using Xamarin.Forms;
using XLabs.Forms.Controls;
using Microsoft.WindowsAzure.MobileServices;
using XLabs.Platform.Services;
using XLabs.Platform.Services.Media;
using XLabs.Serialization;
using Acr.UserDialogs;
using Plugin.Connectivity.Abstractions;
using Xamarin.InAppBilling;

namespace Dementia
{
	public class RxUserStatus
	{
		public User _User;
		public bool _IsOnline;
		/// <summary>
		/// Starts a day in the past, but the constructor's Set call immediately replaces it with
		/// the current time.
		/// </summary>
		public DateTime _LastSeen = DateTime.Now.AddDays (-1);
		public string _Screen = string.Empty;
		public int _BadgeCount = 0;

		public RxUserStatus(User pUser, bool pOnlineFlag)
		{
			_User = pUser;
			this.Set (pOnlineFlag);
			// The unread count starts from the new chats already stored for this user, so a new
			// entry is not zero when such chats exist.
			_BadgeCount = ModelData.GetNewChatsFrom (_User.UniqueId).Count;
		}

		//===============================================================
		public void Set(bool pOnlineFlag)
		{
			_IsOnline = pOnlineFlag;
			_LastSeen = DateTime.Now;
		}
	}

	public class RxAutoResponders 
	{
		/// <summary>
		/// Keyed by the chat id as it appears in a command's _FromID. Entries are created only by
		/// UpdateStatus, and only for ids that resolve to a known contact, so the other lookups
		/// treat every other id as absent.
		/// </summary>
		private Dictionary<string, RxUserStatus> _OnlineList = new Dictionary<string, RxUserStatus> ();

		public RxAutoResponders ()
		{
		}

		//============================================================
		public void SendPong(string pTo)
		{
			RxNotificationCMD lCmd = new RxNotificationCMD ("pong", AccountService.Instance.GetUniqueId(), pTo);
			// The device id lets a receiving install recognise commands that came from itself, as
			// the connect handler below does.
			lCmd.Set ("device", ModelData.UniqueInstanceId);
			RxNotificationHub.SendCmd (lCmd);
		}

		//============================================================
		public void SendPing(string pTo)
		{
			RxNotificationCMD lCmd = new RxNotificationCMD ("ping", AccountService.Instance.GetUniqueId(), pTo);
			lCmd.Set ("device", ModelData.UniqueInstanceId);
			RxNotificationHub.SendCmd (lCmd);
		}

		//============================================================
		public void SignOff(string pTo)
		{
			RxNotificationCMD lCmd = new RxNotificationCMD ("signoff", AccountService.Instance.GetUniqueId(), pTo);
			lCmd.Set ("device", ModelData.UniqueInstanceId);
			RxNotificationHub.SendCmd (lCmd);
		}

		//============================================================
		public void SendCurrentScreen(string pTo, string pScreenName)
		{
			RxNotificationCMD lCmd = new RxNotificationCMD ("screen", AccountService.Instance.GetUniqueId(), pTo);
			lCmd.Set ("location", pScreenName);
			lCmd.Set ("device", ModelData.UniqueInstanceId);
			RxNotificationHub.SendCmd (lCmd);
		}

		//============================================================
		public void SetLocation(string pChatId, string pLocationStr)
		{
			if (_OnlineList.ContainsKey (pChatId)) {
				_OnlineList [pChatId]._Screen = pLocationStr;
			}
		}

		//============================================================
		public void ResetBadgeCount(string pChatId)
		{
			if (_OnlineList.ContainsKey (pChatId)) {
				_OnlineList [pChatId]._BadgeCount = 0;
			}
		}

		//============================================================
		public int GetBadgeCount(string pChatId)
		{
			if (_OnlineList.ContainsKey (pChatId)) {
				return _OnlineList [pChatId]._BadgeCount;
			}
			// -1 tells an unknown chat id apart from a tracked contact that has zero unread chats.
			return -1;
		}

		//============================================================
		public void UpdateBadgeCount(string pChatId)
		{
			if (_OnlineList.ContainsKey (pChatId)) {
				_OnlineList[pChatId]._BadgeCount += 1;
			}
		}

		//============================================================
		public void UpdateStatus(string pChatId, bool pStatus)
		{
			if (_OnlineList.ContainsKey (pChatId)) {
				_OnlineList [pChatId].Set (pStatus);
			} else {
				// A sender that is not in the contact list is never added, so later badge,
				// location and online queries for it keep returning their defaults.
				var lUser = ModelData.GetContactByChatId (pChatId);
				if (lUser != null) {
					var lStatus = new RxUserStatus (lUser, pStatus);
					_OnlineList.Add (pChatId, lStatus);
				}
			}
		}

		//============================================================
		public User GetOnlineUser(string pChatId)
		{
			if (_OnlineList.ContainsKey (pChatId)) {
				return _OnlineList [pChatId]._User;
			}
			return null;
		}

		//============================================================
		public bool IsOnline(string pChatId)
		{
			if (_OnlineList.ContainsKey (pChatId)) {
				return _OnlineList [pChatId]._IsOnline;
			}
			return false;
		}

		//============================================================
		public string GetLocation(string pChatId)
		{
			// A tracked contact that is offline reports "OFFLINE" just as an unknown one does, and
			// its last screen is not returned.
			if (_OnlineList.ContainsKey (pChatId) && _OnlineList [pChatId]._IsOnline) {
				return _OnlineList [pChatId]._Screen;
			}
			return "OFFLINE";
		}

		//============================================================
		public void PingEveryone()
		{
			Console.WriteLine ("PingEveryone");
			// Example: with patient id "42", a signed-in user pings "mz42", and a Mantelzorger
			// user also pings "42". Nothing is sent when the patient id is empty.
			if (AccountService.Instance._IsSignedIn && AccountService.Instance.GetPatientUniqueId () != String.Empty) {
				this.SendPing ("mz" + AccountService.Instance.GetPatientUniqueId ());
				if (AccountService.Instance.User.IsMantelzorger) {
					this.SendPing (AccountService.Instance.GetPatientUniqueId ());
				}
			}
			Console.WriteLine ("PingEveryone Done");
		}

		//============================================================
		public void SignOffToEveryone()
		{
			Console.WriteLine ("SignOffToEveryone");
			// Uses the same recipients as PingEveryone, so the ids that were pinged also receive
			// the signoff.
			if (AccountService.Instance._IsSignedIn && AccountService.Instance.GetPatientUniqueId () != String.Empty) {
				this.SignOff ("mz" + AccountService.Instance.GetPatientUniqueId ());
				if (AccountService.Instance.User.IsMantelzorger) {
					this.SignOff (AccountService.Instance.GetPatientUniqueId ());
				}
			}
			Console.WriteLine ("SignOffToEveryone Done");
		}

		//============================================================
		public void ScreenToEveryone(string pScreen)
		{
			// Only patient accounts report their screen, and always to "mz" plus their own unique
			// id.
			if (AccountService.Instance.User.IsPatient) {
				Console.WriteLine ("ScreenToEveryone:mz" + AccountService.Instance.GetUniqueId() + ":" + pScreen);
				this.SendCurrentScreen ("mz" + AccountService.Instance.GetUniqueId(), pScreen);
			}
		}

		//============================================================
		public async void InternalLaunchVideoChat(User pUser, string pGUID) 
		{
			// Tablets open MobileVideoCallPage and other idioms open RxVideoCallPage. A null user
			// opens nothing.
			if (pUser != null) {
				if (Device.Idiom == TargetIdiom.Tablet) {
					await App.Current.MainPage.Navigation.PushAsync (new MobileVideoCallPage (pUser, pGUID, false));
				} else {
					await App.Current.MainPage.Navigation.PushAsync (new Dementia.RxVideoCallPage (pUser, pGUID, false));
				}
			}
		}

		//============================================================
		public void LaunchVideoChat(string pUserID, string pGUID) 
		{
			// The tablet and phone branches follow the same rules against their own page classes.
			// With a chat page open, a request from the current contact is accepted and any other
			// request is denied. With neither page open, the call page is opened for a known
			// contact. When only the call page is open, the request is ignored.
			if (Device.Idiom == TargetIdiom.Tablet) {
				if (MobileVideoChatPage._IsOpened) {
					if (MobileVideoChatPage.mContactId == pUserID) 
					{
						// Respond to myself on the device I'm currently chatting with
						RxNotificationCMD lCMD = new RxNotificationCMD ("accept", RxNotificationHub.GetUniqueUserID (), pUserID);
						lCMD.Set ("guid", pGUID);
						RxNotificationHub.SendCmd (lCMD);
					} else {
						// Respond to myself on the device I'm currently NOT chatting with
						if (pGUID != MobileVideoCallPage._GUIDStr) { // Don't response if you sending a request (can happen if there's call forking)
							// The deny carries the request's guid, and under "busy" it carries the
							// GUID of the call this device holds.
							RxNotificationCMD lCMD = new RxNotificationCMD ("deny", RxNotificationHub.GetUniqueUserID (), pUserID);
							lCMD.Set ("guid", pGUID);
							lCMD.Set ("busy", MobileVideoCallPage._GUIDStr);
							RxNotificationHub.SendCmd (lCMD);

							// Send cancel on all other devices
							RxNotificationCMD lCancelCMD = new RxNotificationCMD ("cancel", RxNotificationHub.GetUniqueUserID (), RxNotificationHub.GetUniqueUserID ());
							lCancelCMD.Set ("device", ModelData.UniqueInstanceId);

							RxNotificationHub.SendCmd (lCancelCMD);
						}
					}

				} else if (!MobileVideoCallPage._IsOpened && !MobileVideoChatPage._IsOpened) {
					var lUser = ModelData.GetContactByChatId (pUserID);
					if (lUser != null) {
						// Skipped when the request's GUID equals the call GUID this device already
						// holds. Navigation must run on the UI thread, so it is posted there.
						if (MobileVideoCallPage._GUIDStr != pGUID) {
							Xamarin.Forms.Device.BeginInvokeOnMainThread (() => {
								InternalLaunchVideoChat (lUser, pGUID);
							});
						}
					} else {
						DialogService.ShowError ("Mislukt verzoek tot connectie:" + pUserID);
					}
				}
			}
			else {
				if (Dementia.RxVideoChatPage._IsOpened) {
					var lContact = ModelData.GetContactByChatId (pUserID);
					if (lContact != null) {
						// Unlike the tablet branch, the phone shows a notice naming the caller
						// whenever a chat page is open, and it broadcasts no cancel after a deny.
						DialogService.ShowSuccess ("Connectie verzoek van " + lContact.Firstname);					
					}

					if (Dementia.RxVideoChatPage.mContactId == pUserID) 
					{
						// Respond to myself on the device I'm currently chatting with
						RxNotificationCMD lCMD = new RxNotificationCMD ("accept", RxNotificationHub.GetUniqueUserID (), pUserID);
						lCMD.Set ("guid", pGUID);
						RxNotificationHub.SendCmd (lCMD);
					} else {
						// Respond to myself on the device I'm currently NOT chatting with
						if (pGUID != Dementia.RxVideoCallPage._GUIDStr) { // Don't response if you sending a request (can happen if there's call forking)
							RxNotificationCMD lCMD = new RxNotificationCMD ("deny", RxNotificationHub.GetUniqueUserID (), pUserID);
							lCMD.Set ("guid", pGUID);
							lCMD.Set ("busy", Dementia.RxVideoCallPage._GUIDStr);
							RxNotificationHub.SendCmd (lCMD);
						}
					}

				} else if (!Dementia.RxVideoCallPage._IsOpened && !Dementia.RxVideoChatPage._IsOpened) {
					var lUser = ModelData.GetContactByChatId (pUserID);
					if (lUser != null) {
						if (Dementia.RxVideoCallPage._GUIDStr != pGUID) {
							Xamarin.Forms.Device.BeginInvokeOnMainThread (() => {
								InternalLaunchVideoChat (lUser, pGUID);
							});
						}
					} else {
						DialogService.ShowError ("Mislukt verzoek tot connectie:" + pUserID);
					}
				}			
			}
		}

		//============================================================
		public void RegisterAutoResponders() 
		{
			// Each subscription is registered under a command name and a subscription id, with
			// this instance as user data, and DeactivateResponder must unsubscribe with the same
			// pairs. A connect is ignored while signing out, or when its device id is this
			// install's own.
			RxNotificationHub.Subscribe ("connect", "RxAutoResponders-connect", this, (RxNotificationCMD pCMD, String pID, object pResponder) =>
			{
				if (AccountService.Instance._IsSignedIn && pCMD != null && !App.SigningOut)
				{
					var lDevice = pCMD.Get("device");
					bool isMyDevice = ModelData.IsUniqueInstanceId(lDevice);
					if (!isMyDevice) {
						this.LaunchVideoChat (pCMD._FromID, pCMD.Get ("guid"));
					}
				}
			});
			RxNotificationHub.Subscribe ("ping", "RxAutoResponders-ping", this, (RxNotificationCMD pCMD, String pID, object pResponder) =>
			{
				if (AccountService.Instance._IsSignedIn && pCMD != null)
				{
					// isMe is true only for a Mantelzorger account that sees a command sent under
					// its own id. Such commands are dropped here, while patient accounts still
					// handle them.
					bool isMe = AccountService.Instance.User.IsMantelzorger && (AccountService.Instance.GetUniqueId() == pCMD._FromID);
					if (!isMe) {
						// Besides replying with a pong, the pinger is marked online here, so
						// presence is learned in both directions.
						this.SendPong (pCMD._FromID);
						this.UpdateStatus (pCMD._FromID, true);
						MantelZorgerHeader.Debug ("rec-ping:" + pCMD._FromID);
						FriendService.Instance.SortPatientFriendsListByOnline ();
					}
				}
			});
			RxNotificationHub.Subscribe ("signoff", "RxAutoResponders-signoff", this, (RxNotificationCMD pCMD, String pID, object pResponder) =>
			{
				var lMyId = AccountService.Instance.GetUniqueId(); 
				if (AccountService.Instance._IsSignedIn && pCMD != null)
				{
					bool isMe = AccountService.Instance.User.IsMantelzorger && (AccountService.Instance.GetUniqueId() == pCMD._FromID);
					if (!isMe) {
						this.UpdateStatus (pCMD._FromID, false);
						MantelZorgerHeader.Debug ("rec-signoff:" + pCMD._FromID);
						FriendService.Instance.SortPatientFriendsListByOnline ();
					}
				}
			});
			RxNotificationHub.Subscribe ("pong", "RxAutoResponders-pong", this, (RxNotificationCMD pCMD, String pID, object pResponder) =>
			{
				var lMyId = AccountService.Instance.GetUniqueId(); 
				if (AccountService.Instance._IsSignedIn && pCMD != null)
				{
					bool isMe = AccountService.Instance.User.IsMantelzorger && (AccountService.Instance.GetUniqueId() == pCMD._FromID);
					if (!isMe) {
						this.UpdateStatus (pCMD._FromID, true);
						MantelZorgerHeader.Debug ("rec-pong:" + pCMD._FromID);
						FriendService.Instance.SortPatientFriendsListByOnline ();
					}
				}
			});
			// A logout is handled like a signoff: the sender is marked offline and the list is
			// re-sorted.
			RxNotificationHub.Subscribe ("userlogout", "RxAutoResponders-pong", this, (RxNotificationCMD pCMD, String pID, object pResponder) =>
			{
				var lMyId = AccountService.Instance.GetUniqueId(); 
				if (AccountService.Instance._IsSignedIn && pCMD != null)
				{
					bool isMe = AccountService.Instance.User.IsMantelzorger && (AccountService.Instance.GetUniqueId() == pCMD._FromID);
					if (!isMe) {
						this.UpdateStatus (pCMD._FromID, false);
						MantelZorgerHeader.Debug ("rec-logoff:" + pCMD._FromID);
						FriendService.Instance.SortPatientFriendsListByOnline ();
					}
				}
			});
			RxNotificationHub.Subscribe ("chat", "RxAutoResponders-chat", this, (RxNotificationCMD pCMD, String pID, object pResponder) =>
			{
				if (AccountService.Instance._IsSignedIn && pCMD != null)
				{
					bool isMe = AccountService.Instance.User.IsMantelzorger && (AccountService.Instance.GetUniqueId() == pCMD._FromID);
					if (!isMe) {
						var lIsSystem = pCMD.Get ("crid");
						// A command whose crid equals SYSTEM, ignoring case, goes only to the
						// tablet main page. It returns early and skips the sound, speech, status
						// and badge updates.
						if (String.Compare (lIsSystem, "SYSTEM", true) == 0) {
							if (Device.Idiom == TargetIdiom.Tablet && MobileMainPage.Instance != null) {
                                MobileMainPage.Instance.ReportSystemNotification(pCMD._FromID, pCMD.Get("str"));
							}
							return;
						}
							
						RxSoundSystem.PlayChatSound (AccountService.Instance.User);
						// The sender is looked up before UpdateStatus, so speech is given only for
						// senders already tracked. A first chat from an untracked contact plays
						// the sound but is not spoken.
						var lUser = GetOnlineUser (pCMD._FromID);
						if (lUser != null && (AccountService.Instance.GetUniqueId () != pCMD._FromID) && AccountService.Instance.User.SettingSpeechOn) {
							DependencyService.Get<ITextToSpeechService> ().Speak (string.Format (Strings.SpeakIncommingMessage, lUser.Firstname), Preferences.StdT2SLanguage);
						}

						// UpdateStatus must run first because UpdateBadgeCount only changes
						// existing entries. Without it, the increment for an untracked sender
						// would be lost.
						this.UpdateStatus (pCMD._FromID, true);
						this.UpdateBadgeCount (pCMD._FromID);
						FriendService.Instance.SortPatientFriendsListByOnline ();
						MantelZorgerHeader.Debug ("rec-chat:" + pCMD._FromID);
					}
				}
			});
			RxNotificationHub.Subscribe ("screen", "RxAutoResponders-screen", this, (RxNotificationCMD pCMD, String pID, object pResponder) =>
			{
				if (AccountService.Instance._IsSignedIn && pCMD != null)
				{
					bool isMe = AccountService.Instance.User.IsMantelzorger && (AccountService.Instance.GetUniqueId() == pCMD._FromID);
					if (!isMe) {
						var lScreen = pCMD.Get ("location");
						// UpdateStatus runs before SetLocation for the same reason: SetLocation
						// ignores ids that have no entry yet.
						this.UpdateStatus (pCMD._FromID, true);
						this.SetLocation (pCMD._FromID, lScreen);
						MantelZorgerHeader.Debug ("rec-location:" + pCMD._FromID + ":" + lScreen);
					}
				}
			});
			RxNotificationHub.Subscribe ("bwarning", "RxAutoResponders-battery", this, (RxNotificationCMD pCMD, String pID, object pResponder) =>
			{
				if (AccountService.Instance._IsSignedIn && pCMD != null)
				{
					bool isMe = AccountService.Instance.User.IsMantelzorger && (AccountService.Instance.GetUniqueId() == pCMD._FromID);
					if (!isMe) {
						// A missing level reads as 0. The warning, with a timeout of 3000, is
						// shown only for senders already tracked, because GetOnlineUser returns
						// null otherwise.
						var lLevel = pCMD.GetInt ("level");
						var lPatient = this.GetOnlineUser (pCMD._FromID);
						if (lPatient != null) {
							DialogService.ShowErrorWithTimeOut (string.Format (Strings.ErrorBatteryLevel, lPatient.FullName, lLevel), 3000);
						}
					}
				}
			});		
		}

		//============================================================
		public void ActivateResponder() 
		{
			// Clearing first drops statuses from an earlier session. Pinging only after
			// registering means the pong replies find their handler.
			this._OnlineList.Clear ();
			this.RegisterAutoResponders ();
			this.PingEveryone ();
		}

		//================================================================================
		public void DeactivateResponder() 
		{
			this._OnlineList.Clear ();
			RxNotificationHub.UnSubscribe ("connect", "RxAutoResponders-connect");
			RxNotificationHub.UnSubscribe ("ping", "RxAutoResponders-ping");
			RxNotificationHub.UnSubscribe ("signoff", "RxAutoResponders-signoff");
			RxNotificationHub.UnSubscribe ("pong", "RxAutoResponders-pong");
			// Each id here must equal the one used at registration. userlogout was subscribed
			// under "RxAutoResponders-pong", so it is removed under that id.
			RxNotificationHub.UnSubscribe ("userlogout", "RxAutoResponders-pong");
			RxNotificationHub.UnSubscribe ("chat", "RxAutoResponders-chat");
			RxNotificationHub.UnSubscribe ("screen", "RxAutoResponders-screen");
			RxNotificationHub.UnSubscribe ("bwarning", "RxAutoResponders-battery");
		}
	}
}
