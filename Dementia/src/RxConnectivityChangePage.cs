/*
 * Shows a full-screen "internet disconnected" page and removes it once a remote host answers
 * again; a battery warning check also lives here. Static Refresh, throttled to once a minute,
 * records the connection types and probes Preferences.RemoteHost. A failed probe calls Launch,
 * which waits ten seconds and then pushes this page only if ModelSettings.HasInternet is still
 * false and no page is open. A successful probe closes the open page through Current. The static
 * flags _IsOpened, _IsLaunching and Current are shared between these statics and the page
 * instance. Once the page appears, the RxStateList machine sounds an alarm, blinks the message and
 * calls Refresh, until Close requests StateStopTimer.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using XLabs.Platform.Services;
using XLabs.Ioc;
using Acr.UserDialogs;

using Xamarin.Forms.Xaml;
using XLabs.Serialization;
using XLabs.Platform.Device;
using Plugin.Connectivity.Abstractions;
using Plugin.Connectivity;

namespace Dementia
{
    public class RxConnectivityChangePage : ContentPage
    {
        #region ////// States ///////

        /// <summary>
        /// InitStates registers the handlers and goes to StateInit in the constructor; Open starts
        /// the machine from OnAppearing.
        /// </summary>
        public RxStateList mStates = new RxStateList("RxConnectivityChangePage");
                                
        #endregion

        #region ////// Member Fields ///////

        /// <summary>
        /// Launch multiplies this by 1000 for Task.Delay, giving ten seconds, and StateWait
        /// compares GetTimeActive against it directly.
        /// </summary>
        const int DELAY_TASK_DURATION = 10;

        /// <summary>
        /// Holds ModelSettings.OnBackPressedEnabled as it was before OnAppearing, so OnDisappearing
        /// can restore it.
        /// </summary>
        bool _BackButtonEnabled;

        RxFancyLabel _InfoText;
        /// <summary>
        /// Set to the most recently constructed page; CheckRemote closes it when the host is
        /// reachable again.
        /// </summary>
        public static RxConnectivityChangePage Current;

        /// <summary>
        /// _IsClosing blocks repeated Close requests until StateStopTimer or Open clears it;
        /// _IsReturning makes InternalReturn pop at most once per instance.
        /// </summary>
        bool _IsClosing;
        bool _IsReturning;

        #endregion

        /////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////
        /////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////
        #region ////// Create & setup ///////

        public RxConnectivityChangePage()
        {
            // This runs synchronously inside InternalLaunchPage, before its await. A Launch that
            // arrives while the push is still in progress therefore already sees a page as open.
            _IsOpened = true;
            Current = this;

            NavigationPage.SetHasNavigationBar(this, false);

            Create();
            InitStates();
        }

        /// <summary>
        /// Stops a second delayed launch being scheduled; Launch sets it and clears it after its
        /// delayed check, and Close also clears it.
        /// </summary>
        static bool _IsLaunching = false;
        public static async void InternalLaunchPage()
        {
            await Application.Current.MainPage.Navigation.PushAsync(new RxConnectivityChangePage());
        }

        public static void Launch()
        {
            // Example: a Launch at 0 s with no page open sets the flag, and a second call at 3 s
            // returns at once. At 10 s the page is pushed only if HasInternet is still false and
            // no page opened in the meantime.
            if (!_IsOpened && !_IsLaunching)
            {
                _IsLaunching = true;
                Console.WriteLine("******* Update : ");
                Task.Run(async () =>
                {
                    await Task.Delay(DELAY_TASK_DURATION * 1000);
                    
                    if (!ModelSettings.HasInternet && !_IsOpened)
                    {
                        // Navigation has to run on the UI thread, but this continuation runs on a
                        // thread-pool thread started by Task.Run.
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            InternalLaunchPage();
                            _IsLaunching = false;
                            Console.WriteLine("******* START: ");
                        });
                    }
                    else
                    {
                        _IsLaunching = false;
                    }
                });
            }
        }

        /// <summary>
        /// Cleared and refilled by each GetInfo call, so it holds only the latest snapshot.
        /// </summary>
        public static List<ConnectionType> _ConnectionTypeList = new List<ConnectionType>();

        public static void GetInfo()
        {
            _ConnectionTypeList.Clear();
            foreach (var item in CrossConnectivity.Current.ConnectionTypes)
            {
                _ConnectionTypeList.Add(item);
                Console.WriteLine("Connection:" + item.ToString());
            }
        }

        public static  async void  CheckRemote()
        {
            // The INetwork status is only logged; the decision below rests on the reachability
            // probe alone.
            var network = DependencyService.Get<INetwork>();
            if (network != null)
            {
                Console.WriteLine("DependencyService:" + network.InternetConnectionStatus().ToString());

            }

            // Probes port 80 with a 5000 ms timeout. Because this method is async void, Refresh
            // returns before the result is known.
            var isRemoteReachable = await CrossConnectivity.Current.IsRemoteReachable(Preferences.RemoteHost, 80, 5000);
            Console.WriteLine("CheckRemote:" + isRemoteReachable);
            if (!isRemoteReachable)
            {
                // After its delay, Launch rechecks ModelSettings.HasInternet rather than this
                // probe before pushing the page.
                Launch();
            }
            else if (_IsOpened && Current != null)
            {
                Current.Close();
            }
        }

        /// <summary>
        /// Offset below 40 percent for the next warning; 0 means a reading of 40 or less warns.
        /// </summary>
        public static int BatteryWarningState = 0;
        public static DateTime _LastRefresh = DateTime.Now;

        public static void CheckBattery()
        {
            var device = Resolver.Resolve<IDevice>();
            if (device != null)
            {
                var battery = device.Battery;
                // Nothing is checked while ModelSettings.HasInternet is false, so no warning is
                // sent and the threshold does not move while offline.
                if (battery != null && ModelSettings.HasInternet)
                {
                    Console.WriteLine("Is charging:"+ battery.Charging);
                    Console.WriteLine("Level:" + battery.Level);
                    // After each warning the threshold drops to one below the warned level: 40%,
                    // then 39%, then 38%. So one warning fires per percent of discharge instead of
                    // on every check. The counter is reset while charging.
                    if (battery.Charging)
                    {
                        BatteryWarningState = 0;
                    }
                    // Worked example: with state 0 and a first reading of 30, 30 <= 40 holds, so
                    // the state becomes 11 and the next warning needs 29 or lower.
                    if (!battery.Charging && battery.Level <= (40- BatteryWarningState))
                    {
                        // This is set before the patient check, so the threshold advances for
                        // every user, though only patients send the notification.
                        BatteryWarningState = (40 - battery.Level) + 1;

                        //Check if patient 
                        if (AccountService.Instance.User.IsPatient)
                        {
                            //Notify battery warning
                            var cmd = new RxNotificationCMD("bwarning", AccountService.Instance.GetUniqueId(), "mz" + AccountService.Instance.GetPatientUniqueId());
                            cmd.SetInt("level", battery.Level);
                            RxNotificationHub.SendCmd(cmd);
                        }
                    }
                }

            }

        }

        /// <summary>
        /// True from construction or OnAppearing until OnDisappearing; Launch and CheckRemote both
        /// read it.
        /// </summary>
        public static bool _IsOpened = false;

        public static void Refresh()
        {
            // _LastRefresh starts at DateTime.Now when the static fields are initialized, so calls
            // in the first minute after that also return here.
            if ((DateTime.Now - _LastRefresh).TotalSeconds < 60) { return; }
            _LastRefresh = DateTime.Now;
            GetInfo();
            CheckRemote();
        }       

        public void Open()
        {
            // The machine is started only when it is not already running, so a repeated
            // OnAppearing does not restart it.
            if (!mStates.IsRunning())
            {
                mStates.Start(1000);
                _IsClosing = false;
            }
        }

        public void Close()
        {
            // Handles a page that is still open while its machine already sits at StateEnd after
            // an earlier stop. The guard is cleared and the machine restarted, so the stop request
            // below can run again.
            if (_IsOpened && mStates.GetCurrentState() == "StateEnd")
            {
                _IsClosing = false;
                if (!mStates.IsRunning())
                {
                    mStates.Start(1000);
                }
            }
            if (_IsClosing)
            {
                return;
            }
            // Clearing _IsLaunching lets a later Launch schedule a new page once this one is gone.
            _IsClosing = true;
            _IsLaunching = false;
            mStates.Request("StateStopTimer");
        }

        public void Create()
        {
            // A single label holds the whole message and covers the screen, sized from
            // Preferences.ScreenWidth and ScreenHeight at position 0,0.
            _InfoText = new RxFancyLabel
            {
                Text = "",
                TextColor = RxColors.HEADER_TEXT_COLOR,
                FontFamily = "DIN-Medium",
                FontSize = RxFonts.FontsizeXL,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                LineBreakMode = LineBreakMode.WordWrap,
                HeightRequest = Preferences.ScreenHeight,
                WidthRequest = Preferences.ScreenWidth,

            };
            AbsoluteLayout.SetLayoutFlags(_InfoText, AbsoluteLayoutFlags.None);
            AbsoluteLayout.SetLayoutBounds(_InfoText, new Rectangle(0, 0, Preferences.ScreenWidth, Preferences.ScreenHeight));

            this.Content = new AbsoluteLayout()
            {
                BackgroundColor = RxColors.PHOTO_DESKTOP_BKG_COLOR,
                WidthRequest = Preferences.ScreenWidth,
                HeightRequest = Preferences.ScreenHeight,

                Children =
                {
                    _InfoText,

                }
            };
        }

        public async void InternalReturn()
        {
            // Keeps a repeated stop request from popping a further page off the navigation stack.
            if (_IsReturning) { return; }

            _IsReturning = true;
            await Navigation.PopAsync();
        }

        protected override void OnAppearing()
        {
            RxStats.LogPage("Internet verbinding verbroken");
            _IsOpened = true;
            base.OnAppearing();

            // Back-press handling is saved and then turned off while this page shows;
            // OnDisappearing puts the saved value back.
            _BackButtonEnabled = ModelSettings.OnBackPressedEnabled;
            ModelSettings.OnBackPressedEnabled = false;
            DialogService.HideLoading();
            Console.WriteLine("***********OnAppearing*********:");
            Open();
        }

        protected override void OnDisappearing()
        {
            RxSoundSystem.Stop(-1);

            base.OnDisappearing();

            ModelSettings.OnBackPressedEnabled = _BackButtonEnabled;

            Console.WriteLine("***********OnDisappearing*********:");

            // With this cleared, Launch may push a new page and CheckRemote no longer tries to
            // close this one.
            _IsOpened = false;
        }

        #endregion

        /////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////
        /////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////
        #region ////// State functions ///////

        bool lInOutFlag = false;

        public int StateInit(RxState pState, float pTime)
        {
            mStates.mDegbugOnOff = false;

            RxSoundSystem.PlayAlarmSound(AccountService.Instance.User);
            _InfoText.Text = Strings.InternetDisconnected;
            if (AccountService.Instance.User != null && AccountService.Instance.User.SettingSpeechOn)
                DependencyService.Get<ITextToSpeechService>().Speak(Strings.SpeakInternetDisconnected, Preferences.StdT2SLanguage);

            ScreensaverPage.Touch();
            pState.Next();
            return 0;
        }

        public int StateWait(RxState pState, float pTime)
        {
            ScreensaverPage.Touch();
            // Flipped on every StateWait pass, so "..." shows only on alternate passes and the
            // message blinks.
            lInOutFlag = !lInOutFlag;
            _InfoText.Text = Strings.InternetDisconnected + (lInOutFlag ? ".." : "");
            // The state moves on only after it has been active for longer than
            // DELAY_TASK_DURATION.
            if (pState.GetTimeActive() > DELAY_TASK_DURATION)
            {
                pState.Next();
            }
            return 0;
        }
        
        public int StateTest(RxState pState, float pTime)
        {
            // Refresh is throttled to once a minute, so most passes here do nothing. When a probe
            // succeeds, CheckRemote calls Close on Current, which requests StateStopTimer.
            Refresh();
            // Going back to waiting keeps the page cycling until Close requests StateStopTimer.
            mStates.Request("StateWait");
            return 0;
        }

        public int StateStopTimer(RxState pState, float pTime)
        {
            // InternalReturn is async void, so this only starts the pop; the machine is stopped
            // right after.
            InternalReturn();
            mStates.Stop();

            _IsClosing = false;
            pState.Next();
            return 0;
        }

        public int StateEnd(RxState pState, float pTime)
        {
            return 0;
        }

        /// <summary>
        /// No-op used as the second handler of every state.
        /// </summary>
        public int StateEmptyGUI(RxState pState, float pTime)
        {
            return 0;
        }

        public void InitStates()
        {
            // Each state is registered under the name that Request, Goto and GetCurrentState use
            // elsewhere in this class.
            mStates.Add(0, "StateInit", StateInit, StateEmptyGUI);
            mStates.Add(0, "StateWait", StateWait, StateEmptyGUI);
            mStates.Add(0, "StateTest", StateTest, StateEmptyGUI);

            mStates.Add(0, "StateStopTimer", StateStopTimer, StateEmptyGUI);
            mStates.Add(0, "StateEnd", StateEnd, StateEmptyGUI);

            // This only positions the machine at StateInit; nothing runs until Open calls Start.
            mStates.Goto("StateInit");
        }

        #endregion

        
    }
}
