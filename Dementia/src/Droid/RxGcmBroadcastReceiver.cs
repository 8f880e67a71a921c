/*
 * Receives GCM intents for boot, messages, registration callbacks and retries, and hands them to
 * RxGcmService. That service registers the device with GCM and then with an Azure Notification Hub
 * under a set of tags. Calls must run in order: Initialize creates the hub, then Register stores
 * the tags and starts GCM registration. The GCM callback OnRegistered stores the registration id
 * in _DeviceID and registers the stored tags. All of this state is static and shared. Incoming
 * messages can carry a Base64 command, which goes to RxNotificationHub, and text, which is shown
 * as a notification.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Gcm.Client;
using System;
using System.Collections.Generic;
using System.Text;
using WindowsAzure.Messaging;

namespace Dementia.Droid
{
    [BroadcastReceiver(Permission = Gcm.Client.Constants.PERMISSION_GCM_INTENTS)]
    [IntentFilter(new[] { Android.Content.Intent.ActionBootCompleted })]
    [IntentFilter(new[] { Gcm.Client.Constants.INTENT_FROM_GCM_MESSAGE }, Categories = new[] { "com.alvelin.dementia" })]
    [IntentFilter(new[] { Gcm.Client.Constants.INTENT_FROM_GCM_REGISTRATION_CALLBACK }, Categories = new[] { "com.alvelin.dementia" })]
    [IntentFilter(new[] { Gcm.Client.Constants.INTENT_FROM_GCM_RETRY }, Categories = new[] { "com.alvelin.dementia" })]
    public class RxGcmBroadcastReceiver : GcmBroadcastReceiverBase<RxGcmService>
    {
        // These fields are read from Preferences once, when the type is first used, so later
        // changes to Preferences do not reach them.
        public static readonly string AzureNotificationHubConnection = Preferences.AzureNotificationHubConnection;
        public static readonly string AzureNotificationHubPath = Preferences.AzureNotificationHubPath;
        public static readonly string AzureNotificationHubName = Preferences.AzureNotificationHubName;
        public static readonly string GCMSenderID = Preferences.GCMSenderID;

        public const string TAG = "MyBroadcastReceiver-GCM";

    }

    [Android.App.Service]
    public class RxGcmService : GcmServiceBase
    {
        /// <summary>
        /// Empty until OnRegistered runs. While it is empty, UnRegister and RegisterTags return
        /// without contacting the hub.
        /// </summary>
        public static string _DeviceID = string.Empty;
        /// <summary>
        /// Holds the tags from the last Register call, so that OnRegistered can register them once
        /// the GCM id arrives.
        /// </summary>
        public static List<string> _TagList = new List<string>();
        /// <summary>
        /// Null until Initialize runs. OnRegistered, UnRegister and RegisterTags all return early
        /// while it is null.
        /// </summary>
        public static NotificationHub _HUB = null;
        private static bool _Reregister = false;

        public RxGcmService() : base(RxGcmBroadcastReceiver.GCMSenderID)
        {
        }
        public static NotificationHub GetHUB()
        {
            return _HUB;
        }
        /// <summary>
        /// Must run before Register. If the hub is still null when GCM calls back, OnRegistered
        /// discards the registration id. Device and manifest checks are skipped on the simulator.
        /// </summary>
        public static void Initialize(Context context)
        {
            if (!Preferences._Simulator)
            {
                GcmClient.CheckDevice(context);
                GcmClient.CheckManifest(context);
            }
            _HUB = new NotificationHub(RxGcmBroadcastReceiver.AzureNotificationHubName, RxGcmBroadcastReceiver.AzureNotificationHubConnection, context);
        }
        /// <summary>
        /// Replaces the stored tags, then starts GCM registration. The result arrives later,
        /// asynchronously, through OnRegistered. For example, Register(ctx, "a", "b") leaves
        /// _TagList as [a, b], and those two tags are registered once GCM answers.
        /// </summary>
        public static void Register(Context Context, params string[] pTagStrs)
        {
            _TagList.Clear();

            foreach (string xTagStr in pTagStrs)
            {
                _TagList.Add(xTagStr);
            }

            GcmClient.Register(Context, RxGcmBroadcastReceiver.GCMSenderID);
        }
        /// <summary>
        /// An empty list still goes through the array overload, which calls UnRegister and then
        /// returns false.
        /// </summary>
        public static bool RegisterTags(List<string> pTagList)
        {
            return (RegisterTags(pTagList.ToArray()));
        }
        /// <summary>
        /// Does not remove the hub registration. It re-registers the device under one fixed tag, so
        /// the device no longer matches its earlier tags. Failures are logged, reported and shown
        /// for 1000 ms, and are not rethrown.
        /// </summary>
        public static void UnRegister()
        {
            if (_HUB == null) { return; }

            if (string.IsNullOrEmpty(_DeviceID))
            {
                Xamarin.Insights.Report(new Exception("UnRegister_DeviceId_IsNullOrEmpty"));
                return;
            }

            try
            {
                List<string> xTagList = new List<string>(); xTagList.Clear();
                xTagList.Add("xxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxx");
                Registration xRegs = _HUB.Register(_DeviceID, xTagList.ToArray());
                if (xRegs != null)
                {
                }
            }
            catch (Exception ex)
            {
                Android.Util.Log.Error(RxGcmBroadcastReceiver.TAG, ex.Message);
                Xamarin.Insights.Report(ex);
                DialogService.ShowErrorWithTimeOut("UnRegister : exception :" + ex.Message, 1000);
            }
        }
        /// <summary>
        /// Returns false if there is no hub or no device id. Otherwise it first calls UnRegister,
        /// then registers the given tags. It returns true only when at least one tag was given and
        /// registration did not throw. In that case RxNotificationHub.OnTagsRegistered is told
        /// which tags were registered.
        /// </summary>
        public static bool RegisterTags(params string[] pTagStrs)
        {
            if (_HUB == null)
            {
                Xamarin.Insights.Report(new Exception("RegisterTags_HUB_is_null"));
                return false;
            }

            if (string.IsNullOrEmpty(_DeviceID))
            {
                Xamarin.Insights.Report(new Exception("RegisterTags_DeviceId_IsNullOrEmpty"));
                DialogService.ShowErrorWithTimeOut("RegisterTags : RegisterTags_DeviceId_IsNullOrEmpty, but _DeviceRegisteredFlag = " + RxNotificationHub._DeviceRegisteredFlag, 2000);
                return false;
            }

            // Runs even when pTagStrs is empty. A call with no tags therefore leaves the device on
            // the fixed tag from UnRegister and returns false.
            UnRegister();

            if (pTagStrs.Length > 0)
            {

                try
                {
                    Registration xTagRegs = _HUB.Register(_DeviceID, pTagStrs);
                    if (xTagRegs != null)
                    {
                    }
                }
                catch (Exception ex)
                {
                    Android.Util.Log.Error(RxGcmBroadcastReceiver.TAG, ex.Message);
                    Xamarin.Insights.Report(ex);
                    DialogService.Alert("RegisterTags", "Exception: " + ex.Message);
                    return false;
                }

                RxNotificationHub.OnTagsRegistered(pTagStrs);

                return true;
            }
            return false;
        }
        /// <summary>
        /// GCM callback that carries the registration id. It stores the id, updates the device info
        /// and registers the tags saved by Register.
        /// </summary>
        protected override void OnRegistered(Context context, string registrationId)
        {
            if (_HUB == null) { return; }

            _DeviceID = string.Copy(registrationId);

            RxNotificationHub.SetDeviceInfo();

            RegisterTags(_TagList);
        }
        /// <summary>
        /// Removes the hub registration when GCM reports unregistration. Errors are logged,
        /// reported and shown to the user.
        /// </summary>
        protected override void OnUnRegistered(Context context, string registrationId)
        {
            try
            {
                if (_HUB != null)
                {
                    _HUB.Unregister();
                }
            }
            catch (Exception ex)
            {
                Android.Util.Log.Error(RxGcmBroadcastReceiver.TAG, ex.Message);
                Xamarin.Insights.Report(ex);
                DialogService.ShowError("OnUnRegistered exeption: " + ex.Message);
            }
        }
        /// <summary>
        /// Reads the "message" and "cmd" extras. The cmd value is Base64-decoded and passed to
        /// ProcessMessage only when it is non-empty. A non-empty message also posts a notification.
        /// </summary>
        protected override void OnMessage(Context context, Intent intent)
        {
            if (intent != null)
            {
                var msg = new StringBuilder();
                string xMessageStr = string.Empty;
                string xCmdStr = string.Empty;
                if (intent.Extras != null)
                {
                    foreach (var key in intent.Extras.KeySet())
                        msg.AppendLine(key + "=" + intent.Extras.Get(key).ToString());

                    xMessageStr = intent.Extras.GetString("message");
                    xCmdStr = intent.Extras.GetString("cmd");
                    // A missing cmd extra gives null; it is set to empty here so the comparison
                    // below skips processing.
                    if (!string.IsNullOrEmpty(xCmdStr))
                    {
                        xCmdStr = RxConversion.Base64Decode(xCmdStr);
                    }
                    else
                    {
                        xCmdStr = string.Empty;
                    }
                    if (xCmdStr != string.Empty)
                    {
                        RxNotificationHub.ProcessMessage(xMessageStr, xCmdStr);
                    }
                }
                // xMessageStr is assigned only inside the Extras block, so an intent with no
                // extras posts no notification.
                if (!string.IsNullOrEmpty(xMessageStr))
                {
                    createNotification2(context, Preferences.ApplicationName, xMessageStr);
                }
            }
        }

        /// <summary>
        /// When MainActivity.instance exists, this uses createNotification, which builds a
        /// notification that opens MainActivity when tapped. Otherwise it posts a plain
        /// notification with no tap action. Each path uses a fixed id, 0 here and 1 there, so a new
        /// message replaces the previous notification of the same kind.
        /// </summary>
        public void createNotification2(Context pContext, string pTitle, string pText)
        {
            if (pContext == null) return;
            if (IsActive())
            {
                createNotification(pTitle, pText);
                return;
            }

            Notification.Builder x = new Notification.Builder(pContext);
            if (x != null)
            {
                x.SetSmallIcon(17301545);
                x.SetContentTitle(pTitle);
                x.SetTicker(pText);
                x.SetContentText(pText);
                NotificationManager notificationManager = NotificationManager.FromContext(pContext);
                notificationManager.Notify(0, x.Build());
            }
        }

        /// <summary>
        /// Uses the service itself as the context. PendingIntent.GetActivity targets MainActivity
        /// with request code 0, and SetAutoCancel clears the notification when the user taps it.
        /// </summary>
        private void createNotification(string title, string desc)
        {
            //Create notification
            NotificationManager notificationManager = GetSystemService(Context.NotificationService) as NotificationManager;

            //Create an intent to show UI
            var uiIntent = new Intent(this, typeof(MainActivity));

            Android.Support.V4.App.NotificationCompat.Builder t = new Android.Support.V4.App.NotificationCompat.Builder(this);

            //Create the notification
            Notification notification = t.SetContentIntent(
                  PendingIntent.GetActivity(this, 0, uiIntent, 0))

                .SetSmallIcon(17301647)
                .SetTicker(title)
                .SetAutoCancel(true)
                .SetContentTitle(title)
                .SetContentText(desc)
                .Build();

            //Show the notification
            notificationManager.Notify(1, notification);
        }
        /// <summary>
        /// True whenever the static MainActivity.instance is set. No other check is made.
        /// </summary>
        public bool IsActive()
        {
            if (MainActivity.instance != null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Shows an alert on MainActivity's UI thread. It needs MainActivity.instance to be
        /// non-null.
        /// </summary>
        protected void dialogNotify(string title, string message)
        {
            MainActivity.instance.RunOnUiThread(() =>
            {
                AlertDialog.Builder dlg = new AlertDialog.Builder(MainActivity.instance);
                AlertDialog alert = dlg.Create();
                alert.SetTitle(title);
                alert.SetButton("Ok", (c, ev) =>
                {
                    alert.Dismiss();
                });
                alert.SetMessage(message);
                alert.Show();
            });
        }

        protected override bool OnRecoverableError(Context context, string errorId)
        {
            return base.OnRecoverableError(context, errorId);
        }
        protected override void OnError(Context context, string errorId)
        {
        }
    }
}
