/*
 * Keeps a static registry of subscriptions keyed by command string and ID, dispatches incoming
 * notification messages to them, and posts outgoing commands as JSON to api/send under
 * Preferences.AzureMobileServicesUrl. Registration goes through the platform RxINotificationHub
 * obtained from DependencyService. RegisterTags clears the ready flag, and OnTagsRegistered stores
 * the tags, creates the RxAutoResponders once and sets the flag again. SetDeviceInfo must have run
 * before ProcessMessage dispatches anything. Presence, location, badge and ping calls are
 * forwarded to the responder object and fall back to fixed values while it is null.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Xamarin.Forms;
using Newtonsoft.Json;
using System.Threading;

namespace Dementia
{
    public class RxNotificationHub
    {
			/// <summary>
			/// Subscriptions are matched on the exact pair of command string and ID, and Subscribe
			/// keeps at most one per pair.
			/// </summary>
			public static List<RxNotificationSubscription> _SubscriptionList = new List<RxNotificationSubscription>();
        public static Queue<RxNotificationCMD> _CmdQueue = new Queue<RxNotificationCMD>();
        public static RxAutoResponders _Responders;

        public static bool _DeviceRegisteredFlag = false;

				public static string[] _TagStrs = new string[]{"special"};

        static bool _IsReady = false;
        public static bool isReady
        {
            get { return _IsReady; }

        }
        //---------------------------
        public static string GetLocation(string pChatId)
        {
            // Returns "OFFLINE" until OnTagsRegistered has created the responders; IsOnline and
            // GetBadgeCount likewise fall back to false and -1.
            if (_Responders != null)
                return _Responders.GetLocation(pChatId);
            else
                return "OFFLINE";
        }
        //---------------------------
        public static bool IsOnline(string pChatId)
        {
            if (_Responders != null)
                return _Responders.IsOnline(pChatId);
            else
                return false;
        }
        //---------------------------
        public static void ResetBadgeCount(string pChatId)
        {
            if (_Responders != null)
                _Responders.ResetBadgeCount(pChatId);
        }
        //---------------------------
        public static int GetBadgeCount(string pChatId)
        {
            if (_Responders != null)
                return _Responders.GetBadgeCount(pChatId);
            else
                return -1;
        }
        //---------------------------
        public static void SendPing(string pChatId)
        {
            if(_Responders != null)
                _Responders.SendPing(pChatId);
        }
        //---------------------------
        public static void SendLocation(string pScreenName)
        {
        }
        //---------------------------
        public static RxNotificationSubscription FindSubscription(string pCmdStr, string pId)
        {
            // Linear scan that returns the first subscription whose ID and command both equal the
            // arguments, or null when none does.
            foreach (RxNotificationSubscription t_Subscription in _SubscriptionList)
            {
                if (t_Subscription._ID == pId && t_Subscription._CMD == pCmdStr)
                {
										Console.WriteLine("FOUND:" + pCmdStr + ":" + t_Subscription._CMD + " and "
                        + pId + ":" + t_Subscription._ID);
                    
                    return t_Subscription;
                }
            }
            return null;

        }
        //---------------------------
        public static bool _SubScribeBusy = false;
        public static void Subscribe(string pCmdStr, string pId, object pObject, Action<RxNotificationCMD, string, object> pAction)
        {

            // Waits in 10 ms steps while another Subscribe or UnSubscribe holds the busy flag,
            // then takes it; both return paths below clear it again.
            if (_SubScribeBusy)
                do
                {
										Console.WriteLine("***Subscribing:" + pCmdStr + " by " + pId);
                    Thread.Sleep(10);
                }
                while (_SubScribeBusy);

            _SubScribeBusy = true; 

            RxNotificationSubscription t_Subscription = FindSubscription(pCmdStr, pId);
            // A second subscription for the same command and ID is refused, and the existing
            // handler stays in place.
            if (t_Subscription != null)
            {
                Console.WriteLine("Subscription refused : already found!:" + t_Subscription._CMD + ":" + t_Subscription._ID);
                _SubScribeBusy = false;
                return;
            }
						Console.WriteLine("Subscription accepted!:" + pCmdStr + ":" + pId);

						_SubscriptionList.Add(new RxNotificationSubscription(pCmdStr, pId, pObject, pAction));

            _SubScribeBusy = false; 
        }
        //---------------------------
        public static bool UnSubscribe(string pCmdStr, string pId)
        {
            // The loop body runs at least once and then repeats without sleeping until the busy
            // flag is clear; the method returns false when no matching subscription exists.
            do
            {
								Console.WriteLine("***UnSubscribe:" + pCmdStr + " by " + pId);
            }
            while (_SubScribeBusy);
            
            _SubScribeBusy = true; 
            RxNotificationSubscription t_Subscription = FindSubscription(pCmdStr, pId);
            if (t_Subscription == null)
            {
                _SubScribeBusy = false; 
                return false;
            }
						Console.WriteLine("UnSubscribe found!:"+t_Subscription._CMD+":"+t_Subscription._ID );
            _SubscriptionList.Remove(t_Subscription);
            _SubScribeBusy = false; 
            return true;
        }
        //--------------------------
        public static string GetUniqueUserID(string pUserIdStr)
        {
            // Example: "1234-5678-9ABC-DEF0" passes the length check, loses its dashes to become
            // "123456789ABCDEF0", is cut to "123456789ABC" and is returned as "123456789abc".
            // Input shorter than 12 characters yields an empty string.
            string t_UserID = pUserIdStr;
            if (pUserIdStr.Length < 12)
                return string.Empty;

            t_UserID = t_UserID.Replace("-", string.Empty);
            t_UserID = t_UserID.Substring(0, 12);
            return t_UserID.ToLower();
        }
        //--------------------------
        public static string GetUniqueUserID()
        {
            // Yields an empty string when AccountService holds no account.
            if(AccountService.Instance.Account != null)
                return GetUniqueUserID(AccountService.Instance.Account.UserId.ToLower());
            return string.Empty;
        }
        //----------------------------
        public static void SetDeviceInfo()
        {
			_DeviceRegisteredFlag = true;
        }

		//----------------------
		public static void OnTagsRegistered(string[] pTags)
        {
			// Reuses an existing responder object, so repeated tag registrations keep its state;
			// this is the only place where isReady becomes true.
			_TagStrs = pTags;
			_Responders = _Responders == null ? new RxAutoResponders() : _Responders;
			_IsReady = true;
        }
        //----------------------------
        public static void UnRegister()
        {
			// Shows an error and stops when SetDeviceInfo has not run or no platform hub is
			// registered; otherwise it unregisters on the platform and then deactivates the
			// responders if they exist.
			if (!_DeviceRegisteredFlag)
            {
				DialogService.ShowError("UnRegisterTags: NO DEVICE REGISTERED");
				return;
            }
			if (DependencyService.Get<RxINotificationHub>() == null)
            {
				DialogService.ShowError("UnRegisterTags: NO RxINotificationHub");
				return;
            }
			DependencyService.Get<RxINotificationHub>().UnRegister();
			if (_Responders != null)
				_Responders.DeactivateResponder();
        }
        //--------------------------
        public static bool RegisterTags(params string[] pTags)
        {
            if (DependencyService.Get<RxINotificationHub>() == null)
            {
                DialogService.ShowError("RegisterTags: NO RxINotificationHub");
                return false;
            }
            // isReady stays false from here until OnTagsRegistered runs; the return value is
            // whatever the platform hub reports.
            _IsReady = false;
            return DependencyService.Get<RxINotificationHub>().RegisterTags(pTags);
        }
        //--------------------------
        public static bool ProcessMessage(string pMessageTextStr, string pCmdStr)
        {
            // Returns false before device registration and true for an empty command string,
            // without dispatching in either case; after a dispatch it returns false.
            if (!_DeviceRegisteredFlag)
            {
                return false;
            }
            if (pCmdStr == string.Empty)
                return true;

            RxNotificationCMD t_CMD = new RxNotificationCMD(pCmdStr, false);
            t_CMD._Message = pMessageTextStr;
            string t_banner = string.Empty;

            // Dispatch runs over a copy, so a handler that subscribes or unsubscribes during Send
            // changes _SubscriptionList without disturbing this enumeration, which would otherwise
            // throw.
            List<RxNotificationSubscription> t_Subs = new List<RxNotificationSubscription>();
            foreach (RxNotificationSubscription t_Subscription in _SubscriptionList)
            {
                t_Subs.Add(t_Subscription);
            }
            foreach (RxNotificationSubscription t_Subscription in t_Subs)
            {
                if (t_Subscription.Send(t_CMD))
                {
                    // The banner lists the IDs of subscriptions whose Send returned true, e.g.
                    // "[chat][home]", and is passed to the header's debug output.
                    t_banner += "[" + t_Subscription._ID + "]";
                }
            }
            MantelZorgerHeader.Debug(t_banner);
            return false;
        }
        //-------------------------------
        public static RxNotificationCMD DequeueCMD()
        {
            // Returns null on an empty queue instead of throwing.
            if (_CmdQueue.Count > 0)
                return _CmdQueue.Dequeue();
            return null;
        }
        //-------------------------------
        public static async void SendChat(string pUserIDStr, string pChatId, string pStr)
        {
						RxWebFileReader t_File = new RxWebFileReader(string.Empty, false);
            // The command runs from this device's unique user ID to pUserIDStr, with the chat ID
            // and the text added as the crid and str fields before serialisation.
            RxNotificationCMD t_CMD = new RxNotificationCMD("chat", RxNotificationHub.GetUniqueUserID(), pUserIDStr);

            t_CMD.Set("crid", pChatId);
            t_CMD.Set("str", pStr);

            string t_JsonStr = t_CMD.ToSendStr(pStr);

            bool t_Retrieved = await t_File.Load(Preferences.AzureMobileServicesUrl + "api/send", 
                                t_JsonStr);
            
        }
        //--------------------------------------
        public static void SendCmd(RxNotificationCMD pCMD)
        {
			// Moves the send onto the main thread. InternalSendCmd serialises the command with an
			// empty extra string, logs it with a timestamp and posts it to api/send.
			Device.BeginInvokeOnMainThread(() =>
			{
				InternalSendCmd(pCMD);
			});

        }
        public static async void InternalSendCmd(RxNotificationCMD pCMD)
        {

            RxWebFileReader t_File = new RxWebFileReader(string.Empty, false);

            string t_JsonStr = pCMD.ToSendStr(string.Empty);
						Console.WriteLine(DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss]") + ".SendCmd:" + t_JsonStr);


            bool t_Retrieved = await t_File.Load(Preferences.AzureMobileServicesUrl + "api/send",
                                t_JsonStr);
            
        }


    }
}
