/*
 * Builds the app's main tabbed screen and relays server notifications to its tab pages. The
 * constructor creates the tabs, choosing some by the signed-in user's role, and attaches each
 * page's handler methods to this class's events. EnableHandlers subscribes to hub channels, drops
 * messages that are null, arrive while signed out or signing out, or echo the user's own id or
 * device, and re-raises the rest as those events. Data reloads from 'userrefresh', app resume and
 * coupling changes run on the main thread, and busy flags let only one reload of each kind run at
 * a time. Instance points at the last constructed page until OnExit clears it, and OnExit also
 * drops the hub and resume subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Akavache;
using Xamarin.Forms;

namespace Dementia
{
	/// <summary>
	/// Root tabbed page; the tab pages never talk to the hub directly but receive everything
	/// through the events declared below.
	/// </summary>
	public class MobileMainPage : RxTabbedPage
    {
        /// <summary>
        /// Tab pages are kept in fields so the constructor can attach their handler methods to this
        /// page's events after creating them.
        /// </summary>
        private MobileAgendaPage _AgendaPage;
        private MobileMomentsPage _MomentPage;
        private MobileContactsPage _ContactPage;
        /// <summary>
        /// Holds a MobileMediaPage for a patient user and a MobileLogbookPage otherwise, so the
        /// event wiring below is the same for both roles.
        /// </summary>
        private MobilePage _LogPage;
        private MobilePage _OptionsPage;
        /// <summary>
        /// Only created when the task preference is on and the role checks in the constructor pass;
        /// otherwise it stays null.
        /// </summary>
        private MobileTaskPage _WMTasksPage;
        /// <summary>
        /// The tab that was current before a switch, saved by OnCurrentMobilePageChanging so
        /// OnCurrentMobilePageChanged can tell it that it disappeared.
        /// </summary>
        private MobilePage _LastPage;

        /// <summary>
        /// Busy flags, each set before a reload is posted to the main thread and cleared when it
        /// ends; a second request of the same kind arriving meanwhile is dropped, not queued.
        /// </summary>
        bool IsHandlingUserUpdate;
        bool IsHandlingAgendaUpdate;
        bool IsHandlingMomentsUpdate;

        /// <summary>
        /// Both public flags count in IsHandlingProcess; IsRefreshingContacts is also the reentry
        /// guard of UpdateContacts.
        /// </summary>
        public bool IsUpdatingContacts = false;
        public bool IsRefreshingContacts = false;

        /// <summary>
        /// Set by the constructor and cleared by OnExit; a second constructed page replaces the
        /// first as Instance.
        /// </summary>
        private static MobileMainPage _Instance = null;
        /// <summary>
        /// Events the tab pages are attached to in the constructor; each is raised with a
        /// MobileEventArgs built by the method that handles the matching message.
        /// </summary>
        public event EventHandler<MobileEventArgs> OnSystemNotification;
        public event EventHandler<MobileEventArgs> OnUserCMDNotification;
        public event EventHandler<MobileEventArgs> OnAgendaCMDNotification;
        public event EventHandler<MobileEventArgs> OnMomentCMDNotification;

        /// <summary>
        /// Raised from the hub subscriptions in EnableHandlers; only the contacts page is attached
        /// to these four.
        /// </summary>
        public event EventHandler<MobileEventArgs> OnChatNotification;
        public event EventHandler<MobileEventArgs> OnPingNotification;
        public event EventHandler<MobileEventArgs> OnPongNotification;
        public event EventHandler<MobileEventArgs> OnSignOffNotification;
        public event EventHandler<MobileEventArgs> OnCouplingEvent;

        static Action atm;

        /// <summary>
        /// Builds the tabs, subscribes to the hub, attaches tab handlers and sets the initial
        /// contact badge.
        /// </summary>
        public MobileMainPage() 
        {
            _Instance = this;
			NavigationPage.SetHasNavigationBar(this, false);

            ToolbarItems.Add(new ToolbarItem("Click", null, () => { Console.WriteLine("Clicked"); }));

            BarTintColor = RxColors.MOBILE_TAB_COLOR;
            { 
                // Tab order matters: agenda is index 0, moments 1, contacts 2, and
                // SetContactBadgeCount writes the unread count into the third badge slot, so the
                // contacts tab must stay at index 2.
                Children.Add(_AgendaPage = new MobileAgendaPage() { BackgroundColor = RxColors.DESKTOP_BKG_COLOR, Title = Strings.MIJNDAGMENU_AGENDA, Icon = "icrmagenda" }); 
                Children.Add(_MomentPage = new MobileMomentsPage() { BackgroundColor = RxColors.PHOTO_DESKTOP_BKG_COLOR, Title = Strings.Fotos, Icon = "icrmfotoalbum" }); 
                Children.Add(_ContactPage = new MobileContactsPage() { BackgroundColor = RxColors.DESKTOP_BKG_COLOR, Title = Strings.ChatContact, Icon = "icrmcontact" }); 

                if (AccountService.Instance.User != null && AccountService.Instance.User.IsPatient)
                {
                    Children.Add(_LogPage = new MobileMediaPage() { BackgroundColor = RxColors.PHOTO_DESKTOP_BKG_COLOR, Title = Strings.Polygoon, Icon = "icrpolygoon" });
                }
                else
                {
                    Children.Add(_LogPage = new MobileLogbookPage() { BackgroundColor = RxColors.DESKTOP_BKG_COLOR, Title = Strings.Logboek, Icon = "icrlogboek" });
                }

                // The task tab appears only when a user exists, the task preference is on, and the
                // user is a patient or the linked patient exists and is not IsProef.
                if (AccountService.Instance.User != null)
                {
                    if (Preferences.WMTASK_ENABLED)
                    {
                        if ((AccountService.Instance.Patient != null && !AccountService.Instance.Patient.IsProef) || AccountService.Instance.User.IsPatient)
                        {
                            Children.Add(_WMTasksPage = new MobileTaskPage() { BackgroundColor = RxColors.DESKTOP_BKG_COLOR, Title = Strings.UitlegOnderzoek, Icon = "icrtask" });
                        }
                    }
                }
            }

            // Hub subscriptions made here are removed by DisableHandlers, which OnExit calls.
            EnableHandlers();

            OnChatNotification += _ContactPage.OnChatNotification;
            OnPingNotification += _ContactPage.OnPingNotification;
            OnPongNotification += _ContactPage.OnPongNotification;
            OnSignOffNotification += _ContactPage.OnSignOffNotification;

            // System notifications fan out to the agenda, moments, contacts and log tabs in this
            // order; the task tab is not attached.
            OnSystemNotification += _AgendaPage.OnSystemNotification;
            OnSystemNotification += _MomentPage.OnSystemNotification;
            OnSystemNotification += _ContactPage.OnSystemNotification;
            OnSystemNotification += _LogPage.OnSystemNotification;

            if (_OptionsPage != null)
            {
                OnSystemNotification += _OptionsPage.OnSystemNotification;
            }

            OnUserCMDNotification += _AgendaPage.OnUserCMDNotification;
            OnUserCMDNotification += _MomentPage.OnUserCMDNotification;
            OnUserCMDNotification += _ContactPage.OnUserCMDNotification;
            OnUserCMDNotification += _LogPage.OnUserCMDNotification;
            if (_OptionsPage != null)
            {
                OnUserCMDNotification += _OptionsPage.OnUserCMDNotification;
            }

            // Agenda reloads reach both the agenda and the log tab, while moment reloads reach
            // only the moments tab.
            OnAgendaCMDNotification += _AgendaPage.OnAgendaCMDNotification;
            OnAgendaCMDNotification += _LogPage.OnAgendaCMDNotification;
            OnMomentCMDNotification += _MomentPage.OnMomentCMDNotification;

            OnCouplingEvent += _AgendaPage.OnCouplingEvent;
            OnCouplingEvent += _MomentPage.OnCouplingEvent;
            OnCouplingEvent += _ContactPage.OnCouplingEvent;
            OnCouplingEvent += _LogPage.OnCouplingEvent;
            if (_OptionsPage != null)
            {
                OnCouplingEvent += _OptionsPage.OnCouplingEvent;
            }

            // Each constructed page adds this handler to the app's resume event; OnExit removes it
            // again.
            App.Instance.OnResumeEvent += OnResume;

            // Changing saves the old tab and shows a loading dialog, Changed notifies both tabs
            // and hides the dialog, so the two handlers work as a pair.
            this.CurrentPageChanging += OnCurrentMobilePageChanging;
            this.CurrentPageChanged += OnCurrentMobilePageChanged;
            this.TabBarSelectedImage = "tabsel.png";

            // Gives Badges one empty slot per tab; SetContactBadgeCount below then replaces the
            // list with its own three entries, for example [null, null, "3"] with three unread
            // messages.
            Badges.Clear();
            for (int i = 0; i < Children.Count; i++)
            {
                Badges.Add(null);
            }

            SetContactBadgeCount(AccountService.Instance.MessageCount);
        }

        /// <summary>
        /// Null before the first page is built and after OnExit, so callers check it before use.
        /// </summary>
        public static MobileMainPage Instance { get { return _Instance; } }

		public MobilePage OptionsPage { get { return _OptionsPage; } }

		/// <summary>
		/// Undoes the hub and resume subscriptions, clears the RxImageSource cache and drops
		/// Instance.
		/// </summary>
		public void OnExit()
		{
            DisableHandlers();
            App.Instance.OnResumeEvent -= OnResume;
            RxImageSource.Clear();
            _Instance = null;
		}

		/// <summary>
		/// Each subscription is registered under a channel name and a key; DisableHandlers removes
		/// them by the same pairs, so both lists must change together.
		/// </summary>
		void EnableHandlers()
		{
            // Awaits the updated message count for the sender, raises the chat event, then sets
            // the badge through Instance, which is re-read after the await in case the page was
            // exited meanwhile.
            RxNotificationHub.Subscribe("chat", "Mobile-chat", this, async (pCMD, pID, pPage) =>
            {
                if (App.SigningOut )
                    return;

                // Drops null commands, messages while not signed in, and messages whose sender id
                // is this user's own id.
                if(pCMD == null || !AccountService.Instance._IsSignedIn || AccountService.Instance.GetUniqueId() == pCMD._FromID)
                    return;

                // The returned count feeds the contact badge below.
                int lCount = await AccountService.Instance.CheckFromUniqueIdAndUpdateMessageCount(pCMD._FromID);

                if (OnChatNotification != null)
                {
                    // Arguments are the 'userid' payload value, true, the sender id and an empty
                    // string; ping, pong and signoff build the same arguments.
                    OnChatNotification.Invoke(this, new MobileEventArgs(pCMD.Get("userid"), true, pCMD._FromID, String.Empty));
                }

                if (MobileMainPage.Instance != null)
                {
                    MobileMainPage.Instance.SetContactBadgeCount(lCount);
                }
            });

            RxNotificationHub.Subscribe("pong", "Mobile-pong", this, (pCMD, pID, pPage) =>
			{
                if (App.SigningOut )
                    return;

                if (pCMD == null || !AccountService.Instance._IsSignedIn || AccountService.Instance.GetUniqueId() == pCMD._FromID)
                    return;

                if (OnPongNotification != null)
                {
                    OnPongNotification.Invoke(this, new MobileEventArgs(pCMD.Get("userid"), true, pCMD._FromID, String.Empty));
                }
			});
            RxNotificationHub.Subscribe("ping", "Mobile-ping", this, (pCMD, pID, pPage) =>
			{
                if (App.SigningOut)
                    return;

                if (pCMD == null || !AccountService.Instance._IsSignedIn || AccountService.Instance.GetUniqueId() == pCMD._FromID)
                    return;

                if (OnPingNotification != null)
                {
                    OnPingNotification.Invoke(this, new MobileEventArgs(pCMD.Get("userid"), true, pCMD._FromID, String.Empty));
                }
			});
            RxNotificationHub.Subscribe("signoff", "Mobile-pong", this, (pCMD, pID, pPage) =>
            {
                if (App.SigningOut)
                    return;

                if (pCMD == null || !AccountService.Instance._IsSignedIn || AccountService.Instance.GetUniqueId() == pCMD._FromID)
                    return;
                
                if (OnSignOffNotification != null)
                {
                    OnSignOffNotification.Invoke(this, new MobileEventArgs(pCMD.Get("userid"), true, pCMD._FromID, String.Empty));
                }
            });
            // The whole handler is wrapped so any failure shows an alert with the stack trace and
            // resets App.SigningOut to false.
            RxNotificationHub.Subscribe("userrefresh", "Mobile-userrefresh", this, (pCMD, pID, pPage) =>
            {
                try
                {
                    if (App.SigningOut)
                        return;

                    if (pCMD == null || !AccountService.Instance._IsSignedIn)
                        return;

                    // Only messages from this same account on this same device instance are
                    // dropped, so another device of the same user still gets reloaded.
                    if (AccountService.Instance.GetUniqueId() == pCMD._FromID && ModelData.IsUniqueInstanceId(pCMD.Get("device")))
                        return;

                    // 'type' selects the data set in UpdateUserData ('user', 'agenda', 'moments'
                    // or 'all'); 'flag' is only passed on to the user update.
                    string lType = pCMD.Get("type");
                    String lMsgUserID = pCMD.Get("userid");
                    String lFlag = pCMD.Get("flag");

                    UpdateUserData(pCMD._FromID, lMsgUserID, lType, lFlag);
                }
				catch(Exception e)
                {
                    DialogService.Alert(": Error userrefresh ", e.StackTrace);
                    App.SigningOut = false;
                }
            });
            // Handles a link being removed by the other party, with the same null, sign-in and
            // same-device checks as 'userrefresh'.
            RxNotificationHub.Subscribe("userlogout", "Mobile-userlogout", this, (pCMD, pID, pPage) =>
			{
                if (App.SigningOut)
                    return;

                if (pCMD == null || !AccountService.Instance._IsSignedIn)
                    return;

                if (AccountService.Instance.GetUniqueId() == pCMD._FromID && ModelData.IsUniqueInstanceId(pCMD.Get("device")))
                    return;

                // A Mantelzorger user is signed out when the message comes from another account or
                // another device.
                if (AccountService.Instance.User.IsMantelzorger)
                {
                    if (AccountService.Instance.GetUniqueId() != pCMD._FromID || !ModelData.IsUniqueInstanceId(pCMD.Get("device")))
                    {
                        App.ForceSignOut();
                    }
                }
				else
				{
                    // For other roles, reloads the user data set for the patient's unique id so
                    // the tabs pick up the removed link, then tells the user with an alert.
                    UpdateUserData(pCMD._FromID, AccountService.Instance.GetPatientUniqueId(), "user");

                    var UserName = AccountService.Instance.User == null ? String.Empty : (AccountService.Instance.User.IsMantelzorger ? (AccountService.Instance.Patient == null ? "uw zorgontvanger" : AccountService.Instance.Patient.FullName) : "uw mantelzorger");
                    DialogService.Alert(Strings.Koppelingen, String.Format(Strings.HasUnfriended, UserName));
                }
            });
        }

		/// <summary>
		/// Channel and key pairs here mirror those in EnableHandlers.
		/// </summary>
		void DisableHandlers()
		{
            RxNotificationHub.UnSubscribe("chat", "Mobile-chat");
            RxNotificationHub.UnSubscribe("pong", "Mobile-pong");
            RxNotificationHub.UnSubscribe("ping", "Mobile-ping");
            RxNotificationHub.UnSubscribe("signoff", "Mobile-pong");
            RxNotificationHub.UnSubscribe("userrefresh", "Mobile-userrefresh");
            RxNotificationHub.UnSubscribe("userlogout", "Mobile-userlogout");
		}

        /// <summary>
        /// While the main page is shown the alarm flag is on and back-press handling is switched
        /// off; the current tab is told it appeared.
        /// </summary>
        protected override void OnAppearing()
        {
            RxAlarmPage._AlarmActive = true;
            ModelSettings.OnBackPressedEnabled = false;
            base.OnAppearing();

            MobilePage page = CurrentPage as MobilePage;

            if (page != null)
            {
                page.IsVisible = true;
                page.OnMainMenuAppear();
            }             
        }

        /// <summary>
        /// Switches back-press handling on again and tells the current tab it disappeared before
        /// forcing a garbage collection.
        /// </summary>
        protected override void OnDisappearing()
        {
            ModelSettings.OnBackPressedEnabled = true;
			base.OnDisappearing();

            MobilePage page = CurrentPage as MobilePage;

            if (page != null)
            {
                page.IsVisible = false;
                page.OnMainMenuDisappear();
            }

            GC.Collect();
		}

		/// <summary>
		/// Runs before the tab switch, so CurrentPage here is still the old tab.
		/// </summary>
		void OnCurrentMobilePageChanging()
		{
			if (CurrentPage != null)
			{
                _LastPage = CurrentPage as MobilePage;
			}

            DialogService.ShowLoading(String.Empty);
		}

        /// <summary>
        /// The old tab is told it disappeared before the new one is told it appeared; when the new
        /// tab is not a MobilePage neither is told, but the loading dialog is still hidden.
        /// </summary>
        void OnCurrentMobilePageChanged()
        {
			MobilePage page = CurrentPage as MobilePage;

			if(page != null)
			{
				if(_LastPage != null)
				{
					_LastPage.OnAndroidDisappear();
                    _LastPage.IsVisible = false;
                }

                page.IsVisible = true;
				page.OnAndroidAppear();
			}

            GC.Collect();
            DialogService.HideLoading();
        }

		/// <summary>
		/// Only runs for a signed-in user with an account; the work is posted to the main thread
		/// because it drives dialogs and the current page.
		/// </summary>
		void OnResume(object pSender, EventArgs pArgs)
		{
			if (AccountService.Instance.Account != null && AccountService.Instance.User != null && AccountService.Instance._IsSignedIn)
			{
                Device.BeginInvokeOnMainThread(async () =>
                {
                    int lTimeOutCount = 0;
                    DialogService.ShowLoading(Strings.InternetSearch);

					// Polls for internet at most ten times, one second apart; if the connection
					// returns after about three seconds, the loop breaks with lTimeOutCount at 3.
					while(lTimeOutCount < 10)
					{
						if(ModelSettings.HasInternet)
							break;

                        await Task.Delay(1000);
						++lTimeOutCount;
					}

                    // The second loading text replaces the first, and the sync steps run only if
                    // internet came back.
                    DialogService.ShowLoading(Strings.Synchronize);

                    if (ModelSettings.HasInternet)
                    {
                        var page = CurrentPage as MobilePage;

                        // The user record is refreshed before the link check below reads
                        // User.Patient and User.Mantelzorger, so the check sees the server's
                        // current state.
                        await AccountService.Instance.KeepAlive();
                        await AccountService.Instance.RefreshCurrentUser();

                        // Signs out when the refreshed record no longer holds a link that the
                        // cached Patient or Mantelzorger object still holds, meaning the link was
                        // removed while the app was in the background.
                        if((AccountService.Instance.User.IsMantelzorger && AccountService.Instance.Patient != null && String.IsNullOrEmpty(AccountService.Instance.User.Patient))
                            ||

                            (AccountService.Instance.User.IsPatient && AccountService.Instance.Mantelzorger != null && String.IsNullOrEmpty(AccountService.Instance.User.Mantelzorger)))
						{
                            DialogService.HideLoading();
                            App.ForceSignOut();
						}
						else
						{
							if (page != null)
							{
								page.OnResume();
							}

							// After a successful resume all responders are pinged, if the
							// responder list exists.
							if (RxNotificationHub._Responders != null)
								RxNotificationHub._Responders.PingEveryone();

                            DialogService.HideLoading();
						}
                    }

                    // Hides the loading dialog on every path, including when the internet wait
                    // timed out.
                    DialogService.HideLoading();
                });           
			}
		}

        /// <summary>
        /// Acts only on messages for the user whose data this device shows: the Patient for a
        /// Mantelzorger, the user otherwise. pDataSet is compared without case, and 'all' starts
        /// all three reloads.
        /// </summary>
        public void UpdateUserData(String pUniqueFromId, String pUniqueUserId, String pDataSet, String pFlag1 = "")
        {
            // Captured at call time; loading dialogs are shown only when this page is on top of
            // the app's navigation.
            var lCanShowProgress = App.Instance.Navigation.CurrentPage == this;
            var lUser = AccountService.Instance.User.IsMantelzorger ? AccountService.Instance.Patient : AccountService.Instance.User;

            if (lUser != null)
            {
                // A substring check, so pUniqueUserId may carry more text than the single hub id
                // it is matched against.
                bool lForMe = pUniqueUserId.Contains(RxNotificationHub.GetUniqueUserID(lUser.Id));
                if (lForMe)
                {
                    if (String.Compare(pDataSet, "user", true) == 0 || String.Compare(pDataSet, "all", true) == 0)
                    {
                        if(!IsHandlingUserUpdate)
                        { 
                            IsHandlingUserUpdate = true;

                            Device.BeginInvokeOnMainThread(async () =>
                            {
                                if (lCanShowProgress)
                                {
                                    DialogService.ShowLoading(String.Empty);
                                }

                                // The event and badge update happen only when the account check
                                // returns true; the dialog is hidden and the flag cleared in both
                                // cases.
                                if (await AccountService.Instance.CheckAccountIsValid(lUser))
                                {
                                    if (OnUserCMDNotification != null)
                                    {
                                        // The second argument is true only when a flag value was
                                        // sent.
                                        OnUserCMDNotification.Invoke(this, new MobileEventArgs(pUniqueUserId, !string.IsNullOrEmpty(pFlag1), pUniqueFromId, pFlag1));
                                    }

                                    SetContactBadgeCount(AccountService.Instance.MessageCount);
                                }

                                if (lCanShowProgress)
                                {
                                    DialogService.HideLoading();
                                }

                                IsHandlingUserUpdate = false;
                            });
                        }
                    }

                    if (String.Compare(pDataSet, "agenda", true) == 0 || String.Compare(pDataSet, "all", true) == 0)
                    {
                        if (!IsHandlingAgendaUpdate)
                        {
                            IsHandlingAgendaUpdate = true;

                            Device.BeginInvokeOnMainThread(async () =>
                            {
                                try
                                {
                                if (AccountService.Instance._IsSignedIn)
                                {
                                    if (lCanShowProgress)
                                    {
                                        DialogService.ShowLoading(Strings.AgendaUpdated);
                                    }

                                    // Agenda, user log and appointment log are reloaded one after
                                    // another before the event, so handlers read the fresh lists.
                                    await AgendaService.Instance.RefreshList();
                                    await UserlogService.Instance.RefreshList();
                                    await AppointmentlogService.Instance.RefreshList();

                                    if (OnAgendaCMDNotification != null)
                                    {
                                        OnAgendaCMDNotification.Invoke(this, new MobileEventArgs(pUniqueUserId, true, pUniqueFromId, String.Empty));
                                    }                                    

                                    if (lCanShowProgress)
                                    {
                                        DialogService.HideLoading();
                                    }
                                }
                                }
                                finally
                                {
                                    // Cleared however the refresh ends, also when signed out or
                                    // when a refresh call throws.
                                    IsHandlingAgendaUpdate = false;
                                }
                            });
                        }
                    }

                    if (String.Compare(pDataSet, "moments", true) == 0 || String.Compare(pDataSet, "all", true) == 0)
                    {
                        if (!IsHandlingMomentsUpdate)
                        {
                            IsHandlingMomentsUpdate = true;

                            Device.BeginInvokeOnMainThread(async () =>
                            {
                                if (AccountService.Instance._IsSignedIn)
                                {
                                    if (lCanShowProgress)
                                    {
                                        DialogService.ShowLoading(Strings.MomentsUpdated);
                                    }

                                    try
                                    {
                                        // Reloads moments; a failure is written to the console and
                                        // the event is then not raised.
                                        await MomentService.Instance.GetMomentsDb(true);

                                        if (OnMomentCMDNotification != null)
                                        {
                                            OnMomentCMDNotification.Invoke(this, new MobileEventArgs(pUniqueUserId, true, pUniqueFromId, String.Empty));
                                        }
                                    }
                                    catch (Exception e)
                                    {
                                        Console.WriteLine(e);
                                    }

                                    if (lCanShowProgress)
                                    {
                                        DialogService.HideLoading();
                                    }
                                }

                                // Cleared also when signed out; a failed moments load is caught
                                // and logged, so the flag is still cleared.
                                IsHandlingMomentsUpdate = false;
                            });
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Re-entry is guarded by IsRefreshingContacts; it calls the contacts tab's handler
        /// directly rather than raising OnUserCMDNotification, so the other tabs are not reloaded.
        /// </summary>
        public void UpdateContacts()
        {
            if (IsRefreshingContacts)
                return;

            IsRefreshingContacts = true;
            Device.BeginInvokeOnMainThread(async () =>
            {
                DialogService.ShowLoading(Strings.RetrievingContacts);

                if (await AccountService.Instance.CheckAccountIsValid(AccountService.Instance.User))
                {
                    if (MobileMainPage.Instance != null && MobileMainPage.Instance._ContactPage != null)
                    {
                        MobileMainPage.Instance._ContactPage.OnUserCMDNotification(this, new MobileEventArgs(AccountService.Instance.User.UniqueId, true, AccountService.Instance.GetPatientId(), String.Empty));
                    }

                    SetContactBadgeCount(AccountService.Instance.MessageCount);
                }

                DialogService.HideLoading();
                IsRefreshingContacts = false;
            });
        }

        /// <summary>
        /// pSuccess true means a link was made: contacts are rebuilt and the other id is stored
        /// only into an empty link field, never overwriting one. False clears a link whose id is no
        /// longer a friend. OnCouplingEvent is raised in both cases after the awaits.
        /// </summary>
        public async void OnKoppelUser(String lUserId, bool pSuccess)
        {
            Console.WriteLine(DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss]") + " OnKoppelEvent: ");

            if (pSuccess)
            {
                #region Update MentelZorger

                await AccountService.Instance.AddFriendsToContacts(true, true);
                if (AccountService.Instance.User.IsPatient)
                {
                    if (String.IsNullOrEmpty(AccountService.Instance.User.Mantelzorger))
                    {
                        AccountService.Instance.User.Mantelzorger = lUserId;
                        await AccountService.Instance.UpdateCurrentUser();
                    }
                }
                else
                {
                    if (String.IsNullOrEmpty(AccountService.Instance.User.Patient))
                    {
                        AccountService.Instance.User.Patient = lUserId;
                        await AccountService.Instance.UpdateCurrentUser();
                    }
                }
                #endregion
            }
            else
            {
                //**************************** UNKOPPEL MANTELZORGER **************************/
                if (AccountService.Instance.User.IsPatient &&
                    !FriendService.Instance.IsFriend(AccountService.Instance.User.Mantelzorger))
                {
                    // Both the stored id and the cached Mantelzorger object are cleared before
                    // saving the user.
                    AccountService.Instance.User.Mantelzorger = String.Empty;
                    AccountService.Instance.Mantelzorger = null;

                    await AccountService.Instance.UpdateCurrentUser();
                }
                //**************************** UNKOPPEL ZORGONTVANGER **************************/
                if (AccountService.Instance.User.IsMantelzorger &&
                    !FriendService.Instance.IsFriend(AccountService.Instance.User.Patient))
                {
                    // Without a DefaultPatient a temporary patient is requested and the user
                    // reloaded; with one, it becomes the current patient and is loaded.
                    AccountService.Instance.MomentUser = null;
                    if (String.IsNullOrEmpty(AccountService.Instance.User.DefaultPatient))
                    {
                        await AccountService.Instance.UpdateCurrentUser();
                        AccountService.Instance.User.Patient = String.Empty;

                        AccountService.Instance.Patient = null;

                        await AccountService.Instance.RequestCreateTempPatient();
                        await AccountService.Instance.RefreshCurrentUser();
                    }
                    else
                    {
                        AccountService.Instance.User.Patient = AccountService.Instance.User.DefaultPatient;
                        AccountService.Instance.Patient = await AccountService.Instance.GetUser(AccountService.Instance.User.Patient);
                    }

                    // Caches are cleared first so the reloads below fill them only with data for
                    // the new patient.
                    MomentService.Instance.Clear();
                    FriendService.Instance.Clear();
                    AgendaService.Instance.Clear();
                    UserlogService.Instance.Clear();

                    await FriendService.Instance.RefreshFriendsList();
                    await FriendService.Instance.RefreshPendingFriendsList();
                    await FriendService.Instance.RefreshPendingMyRequestList();

                    await AgendaService.Instance.RefreshList();
                    await UserlogService.Instance.RefreshList();
                    await AppointmentlogService.Instance.RefreshList();

                    await AccountService.Instance.AddFriendsToContacts(true, true);

                    // MomentUser is reassigned before the moments reload that follows.
                    if (AccountService.Instance.User.IsPatient)
                    {
                        AccountService.Instance.MomentUser = AccountService.Instance.User;
                    }
                    else
                    {
                        AccountService.Instance.MomentUser = AccountService.Instance.Patient;
                    }

                    await MomentService.Instance.GetMomentsDb(true);
                }
            }

            if (this.OnCouplingEvent != null)
			{
                this.OnCouplingEvent.Invoke(this, new MobileEventArgs(lUserId, pSuccess, String.Empty, String.Empty));
			}
        }

        /// <summary>
        /// The notification text goes into the third MobileEventArgs argument, the slot other
        /// events use for the sender id.
        /// </summary>
        public void ReportSystemNotification(string lUserId, string pNotification)
        {
            Console.WriteLine(DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss]") + " OnSystemNotification: ");
            if (this.OnSystemNotification != null)
            {
                this.OnSystemNotification.Invoke(this, new MobileEventArgs(lUserId, true, pNotification, String.Empty));
            }
        }

        /// <summary>
        /// Replaces the badge list with three entries; only the third, the contacts tab, shows a
        /// value, for example 7 gives "7" while 0 or a negative count gives no badge.
        /// </summary>
        public void SetContactBadgeCount(int pCount)
        {
            Badges = new List<string> { 
                null, 
                null, 
                (pCount > 0 ? pCount.ToString() : null),
            };
        }

        /// <summary>
        /// Shows an alert when offline and returns the connection state.
        /// </summary>
        public static bool CheckInternet()
        {
            if (!ModelSettings.HasInternet)
            {
                DialogService.Alert(Strings.NoInternetConnection, Strings.InternetRequired);
            }

            return ModelSettings.HasInternet;
        }

        /// <summary>
        /// Same state as CheckInternet but without the alert.
        /// </summary>
        public static bool AutoCheckInternet()
        {
            return ModelSettings.HasInternet;
        }

		void AddChild(MobilePage pPage)
		{

		}

        /// <summary>
        /// True while any guarded reload or contact update is running.
        /// </summary>
        public bool IsHandlingProcess()
        {
            return (IsHandlingUserUpdate || IsHandlingAgendaUpdate || IsHandlingMomentsUpdate || IsUpdatingContacts || IsRefreshingContacts);
        }

        /// <summary>
        /// A null task is ignored; an open task window is closed first so only one is on the
        /// navigation stack.
        /// </summary>
        public async Task OpenTaskWindow(WMUserTask pTask)
        {
            if(pTask != null)
            { 
                if(RxWMTaskPage.IsOpen)
                    await RxWMTaskPage.Close();

                await Navigation.PushAsync(new RxWMTaskPage(pTask));
            }
        }

        /// <summary>
        /// Closes an open task window if there is one and always returns true.
        /// </summary>
        public async Task<bool> RefreshTaskWindow()
        {
            if(RxWMTaskPage.IsOpen)
                await RxWMTaskPage.Close();

            return true;
        }
	}
}
