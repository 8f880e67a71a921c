/*
 * Shows a full-screen screensaver page with the user's next three appointments and/or a moments
 * view, depending on two screensaver settings of the signed-in user. Static members work as a
 * process-wide idle timer: Touch moves the last-activity time, Block and Unblock hold the timer
 * off, and Refresh opens the page through Launch once the configured idle time has passed and no
 * instance is open. Each instance keeps its cards current from the app timer: it drops
 * appointments that have ended, fills the cards, writes a countdown or status title, and switches
 * night mode on or off. A full-size button behind the input-transparent content pops the page on
 * any tap, while the two tab buttons reload the list for today or tomorrow.
 */
using System;
using System.Collections.Generic;

using Akavache;

using Acr.UserDialogs;

using Xamarin.Forms;

using Plugin.Connectivity;

namespace Dementia
{
    internal class ScreensaverPage : ContentPage
    {
        // Kinderslot
        private static bool _Blocked = false;

        // Refresh
        public static bool _IsOpened = false;
        /// <summary>
        /// Time of the last activity. Refresh measures the idle time from it, so the count starts
        /// when the class is first used.
        /// </summary>
        public static DateTime _LastRefresh = DateTime.Now;

        // Elements
        Grid HeaderGrid;
        Grid mDesktopGrid;
        Grid ScreenGrid;
        ContentView mMomentView;
        Label mNachtModeTxt;
        Grid mAgendapunten;
        /// <summary>
        /// Three card slots, one per row of mAgendapunten: slot 0 holds the main card, slots 1 and
        /// 2 hold dimmed cards.
        /// </summary>
        ContentView[] mAppointmentList = new ContentView[3];
        RxScreenSaverMoments _Moments;
        /// <summary>
        /// Appointments being shown. OnTimerTick removes ended entries from this list in place, so
        /// its first entry is the next or current appointment.
        /// </summary>
        List<ModelAppointment> _AgendaList;
        DateTime mLastAppointmentsUpdate = DateTime.MinValue;

        /// <summary>
        /// Date the tab commands load appointments for: the current time for the lVandaag tab, the
        /// value from ModelData.ClearTimeDate for the next day on the lMorgen tab.
        /// </summary>
        DateTime mToday;
        RxButton lVandaag;
        RxButton lMorgen;

        RxOptionContentView _AppointmentsView;
        Grid _NavigationView;

        /// <summary>
        /// Set while a pop is under way so that repeated taps do not pop more than one page;
        /// OnAppearing clears it.
        /// </summary>
        bool _IsReturning;

        /// <summary>
        /// Builds the fixed parts first (header, tabs, cards), then a desktop grid whose layout
        /// depends on the user's settings, and puts it all into ScreenGrid. It marks the page as
        /// opened before it is pushed, so a Launch call that comes in meanwhile does not push a
        /// second page.
        /// </summary>
        public ScreensaverPage()
        {
            _IsOpened = true;
            Title = Strings.Screensaver;
            NavigationPage.SetHasNavigationBar(this, false);

            HeaderGrid = new ScreensaverHeader()
            {
                BackgroundColor = RxColors.PHOTO_DESKTOP_BKG_COLOR,
                InputTransparent = true
            };

            // Runs when the background button is tapped; all other content except the tabs is
            // input transparent, so a tap almost anywhere leaves the page.
            var lReturn = new Command(o =>
            {
                InternalReturn();
            });

            // Hidden by default; night mode shows it in the cell that the moments view uses and
            // hides the moments view.
            mNachtModeTxt = new Label()
            {
                TranslationX = ModelSettings.ScaleX(10),
                Text = Strings.NightSetting,
                TextColor = RxColors.HEADER_TEXT_COLOR,
                FontFamily = "DIN-Medium",
                FontSize = RxFonts.FontsizeXL,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                IsVisible = false,
                InputTransparent = true
            };

            lVandaag = new RxButton()
            {
                BackgroundColor = RxColors.MOBILE_TAB_COLOR.AddLuminosity(-0.1),
                BorderWidth = 0,
                BorderRadius = 0,
                Text = Strings.ChatToday,
                TextColor = RxColors.HEADER_TEXT_COLOR.AddLuminosity(-0.1),
                FontFamily = "DIN-Medium",
                FontSize = RxFonts.FontsizeMPlus,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                Command = new Command(() =>
                {
                    // Block keeps Refresh from launching while the list is reloaded; Unblock also
                    // calls Touch, so the idle time starts again after the tap.
                    Block();
                    SelectVandaag();
                    _AgendaList = ModelData.GetAppointments(mToday);
                    mLastAppointmentsUpdate = DateTime.Now;
                    // Runs one tick at once so the cards and title show the new list without
                    // waiting for the app timer.
                    OnTimerTick(null, null);
                    Unblock();
                })
            };
            lMorgen = new RxButton()
            {
                BackgroundColor = RxColors.MOBILE_TAB_COLOR.AddLuminosity(-0.1),
                BorderWidth = 0,
                BorderRadius = 0,
                Text = Strings.Morgen,
                TextColor = RxColors.HEADER_TEXT_COLOR.AddLuminosity(-0.1),
                FontFamily = "DIN-Medium",
                FontSize = RxFonts.FontsizeMPlus,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                Command = new Command(() =>
                {
                    Block();
                    SelectMorgen();
                    // SelectMorgen has just set mToday to the next day, so this loads tomorrow's
                    // appointments.
                    _AgendaList = ModelData.GetAppointments(mToday);
                    mLastAppointmentsUpdate = DateTime.Now;
                    OnTimerTick(null, null);
                    Unblock();
                })
            };

            // Two equal star columns hold the two tab buttons side by side in one auto-height row.
            _NavigationView = new Grid()
            {
                Padding = 1,
                BackgroundColor = RxColors.PHOTO_DESKTOP_BKG_COLOR,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Fill,
                RowSpacing = 0,
                ColumnSpacing = 1,
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(1,GridUnitType.Auto) },
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(1,GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(1,GridUnitType.Star) }
                }
            };
            _NavigationView.Children.Add(lVandaag, 0, 0);
            _NavigationView.Children.Add(lMorgen, 1, 0);

            // Three fixed rows, scaled by ModelSettings.ScaleY: 120 for the main card and 80 each
            // for the two smaller cards.
            mAgendapunten = new Grid()
            {
                BackgroundColor = Color.Transparent,
                ColumnSpacing = 0,
                RowSpacing = ModelSettings.ScaleY(8),
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Start,
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(ModelSettings.ScaleY(120), GridUnitType.Absolute) },
                    new RowDefinition { Height = new GridLength(ModelSettings.ScaleY(80), GridUnitType.Absolute) },
                    new RowDefinition { Height = new GridLength(ModelSettings.ScaleY(80), GridUnitType.Absolute) },
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(100,GridUnitType.Star) },
                }
            };
            mAppointmentList[0] = new MijnDagAgendaMainView(null, false, true, false);
            mAppointmentList[1] = new MijnDagAgendaView(null, false, true)
            {
                Opacity = 0.35
            };
            mAppointmentList[2] = new MijnDagAgendaView(null, false, true)
            {
                Opacity = 0.35
            };
            // Places card i in row i, so row order matches the order of _AgendaList.
            for (int i = 0; i < 3; i++)
            {
                mAgendapunten.Children.Add(mAppointmentList[i], 0, i);
            }

            // Starts with an empty title; OnTimerTick writes the countdown or status text into it
            // on each tick.
            _AppointmentsView = new RxOptionContentView()
            {
                BackgroundColor = RxColors.PHOTO_FOOTER_BKG_COLOR,
                TitleText = string.Empty,
                TitleColor = Color.Transparent,
                TitleTextColor = RxColors.DESKTOP_TEXT_COLOR,
                InputTransparent = true,
                ContentView = mAgendapunten
            };

            // Picks one of three layouts: both settings on gives appointments and moments side by
            // side, appointments alone gives a single centred column, and any other combination
            // gives moments only. With no user, no desktop grid is built.
            if (AccountService.Instance.User != null)
            {
                // Pro of Oma+van betaald account
                if (AccountService.Instance.User.SettingScreensaverAppointmentsOn && AccountService.Instance.User.SettingScreensaverMomentsOn)
                {
                    // Moments get half the page width less three paddings and 2 more units; for
                    // example, a page width of 1000 and a padding of 10 give 500 - 30 - 2 = 468.
                    var lMomentsWidth = (int)(Preferences._ScreenSaverPageWidth / 2) - Preferences._Padding * 3 - 2;
                    // Height is the scaled 582 middle row less top and bottom padding and the
                    // height of the tab row above.
                    var lMomentsHeight = ModelSettings.ScaleY(582) - Preferences._Padding * 2 - Preferences._MobileAgendaHeaderHeight;

                    _Moments = new RxScreenSaverMoments(lMomentsWidth, lMomentsHeight);
                    mDesktopGrid = new Grid()
                    {
                        RowSpacing = 0,
                        ColumnSpacing = Preferences._Padding,
                        BackgroundColor = RxColors.PHOTO_DESKTOP_BKG_COLOR,
                        HorizontalOptions = LayoutOptions.Fill,
                        VerticalOptions = LayoutOptions.Start,
                        WidthRequest = ModelSettings.ScaleX(1024),
                        HeightRequest = ModelSettings.ScaleY(642),
                        RowDefinitions =
                        {
                            new RowDefinition { Height = new GridLength(ModelSettings.ScaleY(20), GridUnitType.Star) },
                            new RowDefinition { Height = new GridLength(ModelSettings.ScaleY(582), GridUnitType.Star) },
                            new RowDefinition { Height = new GridLength(ModelSettings.ScaleY(40), GridUnitType.Star) },
                        },
                        ColumnDefinitions =
                        {
                            new ColumnDefinition { Width = new GridLength(Preferences._ScreenSaverSideWidth, GridUnitType.Absolute) },
                            new ColumnDefinition { Width = new GridLength(50,GridUnitType.Star) },
                            new ColumnDefinition { Width = new GridLength(50,GridUnitType.Star) },
                            new ColumnDefinition { Width = new GridLength(Preferences._ScreenSaverSideWidth, GridUnitType.Absolute) },
                        }
                    };
                    // Shifts the tabs past the left side column and one padding and makes them as
                    // wide as the rest of the left half, so they sit over the appointments column.
                    // With a screen width of 1024, a side width of 40 and a padding of 10, the
                    // offset is 50 and the width is 512 - 50 = 462.
                    _NavigationView.TranslationX = Preferences._ScreenSaverSideWidth + Preferences._Padding;
                    _NavigationView.WidthRequest = Preferences._ScreenWidth * 0.5 - (Preferences._ScreenSaverSideWidth + Preferences._Padding);
                    _AppointmentsView.InputTransparent = true;
                    mDesktopGrid.Children.Add(new StackLayout()
                    {
                        HorizontalOptions = LayoutOptions.Fill,
                        VerticalOptions = LayoutOptions.Fill,
                        BackgroundColor = RxColors.PHOTO_FOOTER_BKG_COLOR,
                        Children =
                        {
                            _AppointmentsView
                        },
                        InputTransparent = true
                    }, 1, 1);
                    mMomentView = new ContentView()
                    {
                        BackgroundColor = RxColors.PHOTO_FOOTER_BKG_COLOR,
                        Padding = Preferences._Padding,
                        Content = _Moments,
                        InputTransparent = true,
                    };
                    // The night-mode label and the moment view share cell (2,1); night mode
                    // switches which of the two is visible.
                    mDesktopGrid.Children.Add(mNachtModeTxt, 2, 1);
                    mDesktopGrid.Children.Add(mMomentView, 2, 1);
                }
                // Oma
                else if (AccountService.Instance.User.SettingScreensaverAppointmentsOn)
                {
                    // Three columns: the two fixed side columns and one star column between them
                    // that takes the appointments.
                    mDesktopGrid = new Grid()
                    {
                        RowSpacing = ModelSettings.ScaleUniform(0),
                        ColumnSpacing = ModelSettings.ScaleUniform(10),
                        BackgroundColor = RxColors.PHOTO_DESKTOP_BKG_COLOR,
                        HorizontalOptions = LayoutOptions.Fill,
                        VerticalOptions = LayoutOptions.Start,
                        WidthRequest = ModelSettings.ScaleX(1024),
                        HeightRequest = ModelSettings.ScaleY(642),
                        RowDefinitions =
                        {
                            new RowDefinition { Height = new GridLength(ModelSettings.ScaleY(20), GridUnitType.Star) },
                            new RowDefinition { Height = new GridLength(ModelSettings.ScaleY(582), GridUnitType.Star) },
                            new RowDefinition { Height = new GridLength(ModelSettings.ScaleY(40), GridUnitType.Star) },
                        },
                        ColumnDefinitions =
                        {
                            new ColumnDefinition { Width = new GridLength(Preferences._ScreenSaverSideWidth, GridUnitType.Absolute) },
                            new ColumnDefinition { Width = new GridLength(1,GridUnitType.Star) },
                            new ColumnDefinition { Width = new GridLength(Preferences._ScreenSaverSideWidth, GridUnitType.Absolute) },
                        }
                    };
                    _AppointmentsView.HorizontalOptions = LayoutOptions.Center;
                    _AppointmentsView.VerticalOptions = LayoutOptions.Start;
                    _AppointmentsView.InputTransparent = true;
                    mDesktopGrid.Children.Add(new StackLayout()
                    {
                        HorizontalOptions = LayoutOptions.Fill,
                        VerticalOptions = LayoutOptions.Fill,
                        BackgroundColor = RxColors.PHOTO_FOOTER_BKG_COLOR,
                        Children =
                        {
                            _AppointmentsView
                        },
                        InputTransparent = true
                    }, 1, 1);
                    mDesktopGrid.Children.Add(mNachtModeTxt, 1, 1);
                    _NavigationView.TranslationX = Preferences._ScreenSaverSideWidth + Preferences._Padding;
                    // The tabs span the whole screen less the offset on both sides; with the
                    // numbers above, 1024 - 2 × 50 = 924.
                    _NavigationView.WidthRequest = Preferences._ScreenWidth - (Preferences._ScreenSaverSideWidth + Preferences._Padding) * 2;
                }
                // Opa
                else
                {
                    // With no appointments column, the moments take the full page width less one
                    // padding on each side.
                    var lMomentsWidth = Preferences._ScreenSaverPageWidth - Preferences._Padding * 2;
                    var lMomentsHeight = ModelSettings.ScaleY(582) - Preferences._Padding * 2 - Preferences._MobileAgendaHeaderHeight;

                    _Moments = new RxScreenSaverMoments(lMomentsWidth, lMomentsHeight);
                    mDesktopGrid = new Grid()
                    {
                        RowSpacing = ModelSettings.ScaleUniform(0),
                        ColumnSpacing = ModelSettings.ScaleUniform(0),
                        BackgroundColor = RxColors.PHOTO_DESKTOP_BKG_COLOR,
                        HorizontalOptions = LayoutOptions.Fill,
                        VerticalOptions = LayoutOptions.Start,
                        WidthRequest = ModelSettings.ScaleX(1024),
                        HeightRequest = ModelSettings.ScaleY(642),
                        RowDefinitions =
                        {
                            new RowDefinition { Height = new GridLength(ModelSettings.ScaleY(20), GridUnitType.Star) },
                            new RowDefinition { Height = new GridLength(ModelSettings.ScaleY(582), GridUnitType.Star) },
                            new RowDefinition { Height = new GridLength(ModelSettings.ScaleY(40), GridUnitType.Star) },
                        },
                        ColumnDefinitions =
                        {
                            new ColumnDefinition { Width = new GridLength(Preferences._ScreenSaverSideWidth, GridUnitType.Absolute) },
                            new ColumnDefinition { Width = new GridLength(50,GridUnitType.Star) },
                            new ColumnDefinition { Width = new GridLength(Preferences._ScreenSaverSideWidth, GridUnitType.Absolute) },
                        }
                    };
                    mMomentView = new ContentView()
                    {
                        BackgroundColor = RxColors.PHOTO_FOOTER_BKG_COLOR,
                        Padding = Preferences._Padding,
                        Content = _Moments,
                        InputTransparent = true,
                    };
                    mDesktopGrid.Children.Add(mNachtModeTxt, 1, 1);
                    mDesktopGrid.Children.Add(mMomentView, 1, 1);
                }
            }



            // Three rows: the header, the tab row at the height of the mobile agenda header, and
            // the desktop grid filling the rest.
            ScreenGrid = new Grid()
            {
                BackgroundColor = RxColors.PHOTO_DESKTOP_BKG_COLOR,
                ColumnSpacing = 0,
                RowSpacing = 0,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(Preferences._HeaderHeight, GridUnitType.Absolute) },
                    new RowDefinition { Height = new GridLength(Preferences._MobileAgendaHeaderHeight, GridUnitType.Absolute) },
                    new RowDefinition { Height = new GridLength(1,GridUnitType.Star) },
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(ModelSettings.ScaleX(1024),GridUnitType.Star) },
                }
            };
            // Spans column 0 and rows 0 to 2. It is added first, so it lies behind every later
            // child, and taps that pass through the input-transparent content reach it and call
            // InternalReturn.
            ScreenGrid.Children.Add(new Button()
            {
                BackgroundColor = RxColors.PHOTO_DESKTOP_BKG_COLOR,
                VerticalOptions = LayoutOptions.Fill,
                HorizontalOptions = LayoutOptions.Fill,
                Command = lReturn
            }, 0, 1, 0, 3);
            ScreenGrid.Children.Add(HeaderGrid, 0, 0);
            ScreenGrid.Children.Add(_NavigationView, 0, 1);
            ScreenGrid.Children.Add(mDesktopGrid, 0, 2);
            HeaderGrid.InputTransparent = true;
            mDesktopGrid.InputTransparent = true;

            Content = ScreenGrid;

            // Subscribed in the constructor; OnDisappearing unsubscribes it and OnAppearing subscribes it again.
            App.Instance.AppTimer += OnTimerTick;

            // Loads today's appointments and runs one tick, so the cards are filled before the
            // page is shown.
            Appear();
        }

        /// <summary>
        /// Pushes a new instance onto the navigation stack of the current main page; being async
        /// void, the caller does not wait for the push.
        /// </summary>
        static public async void InternalLaunchPage()
        {
            // En naar screensaver pagina gaan
            await Application.Current.MainPage.Navigation.PushAsync(new ScreensaverPage());
        }
        static public void Launch()
        {
            if (!_IsOpened)
            {
                // The push is posted to the main thread, so Launch can be called from timer or
                // background code.
                Device.BeginInvokeOnMainThread(() =>
                {
                    InternalLaunchPage();
                });
            }
        }

        static public bool IsBlocked()
        {
            return _Blocked;
        }
        static public void Block()
        {
            _Blocked = true;
        }
        static public void Unblock()
        {
            _Blocked = false;
            // Clearing the block also resets the idle time, so the screensaver waits a full
            // interval after the blocked work.
            Touch();
        }
        static public void Touch()
        {
            _LastRefresh = DateTime.Now;
        }
        /// <summary>
        /// Sets the last activity into the future or past, which delays or brings forward the next
        /// launch. For example, Touch(10) with a 300-second setting means Refresh launches no
        /// sooner than 15 minutes later.
        /// </summary>
        static public void Touch(double pMinutes)
        {
            _LastRefresh = DateTime.Now.AddMinutes(pMinutes);
        }

        /// <summary>
        /// A pCustomTime of zero or more is used as the idle time in seconds; a negative value
        /// takes the idle time from the user's SettingToScreensaverTime. Refresh does nothing while
        /// blocked or signed out.
        /// </summary>
        static public void Refresh(int pCustomTime = -1)
        {
            if (_Blocked)
            {
                return;
            }
            if (!AccountService.Instance._IsSignedIn)
            {
                return;
            }

            // The default of 300 seconds also applies when the setting holds a value other than 0
            // to 3.
            int lSeconds = 300;
            if (pCustomTime < 0)
            {
                switch (AccountService.Instance.User.SettingToScreensaverTime)
                {
                    case 0:
                        // Don't open screensaver
                        return;
                    case 1:
                        // 5 x 60 = 300
                        lSeconds = 300;
                        break;
                    case 2:
                        // 30 x 60 = 1800
                        lSeconds = 1800;
                        break;
                    case 3:
                        // 60 x 60 = 3600
                        lSeconds = 3600;
                        break;
                }
            }
            else
            {
                lSeconds = pCustomTime;
            }
            // For example, with setting 2 (1800 seconds) and 600 seconds since the last activity,
            // 600 < 1800, so nothing happens yet.
            if ((DateTime.Now - _LastRefresh).TotalSeconds < lSeconds)
            {
                // Ga er van uit dat app verder gaat met schermtijd teller, en deze dus niet hoeft te resetten
                return;
            }
            // The time is reset before launching, so the next launch again needs a full idle
            // interval.
            _LastRefresh = DateTime.Now;
            Launch();
        }
        /// <summary>
        /// Puts the page back into its normal, non-night state, so the night-mode checks in
        /// OnTimerTick and OnAppearing start from a known state. It also stops the moments and
        /// detaches from the agenda and timer events.
        /// </summary>
        protected override void OnDisappearing()
        {
            if (HeaderGrid != null)
            {
                HeaderGrid.Opacity = 1;
            }
            if (mDesktopGrid != null)
            {
                mDesktopGrid.Opacity = 1;
            }
            if (mMomentView != null)
            {
                mMomentView.IsVisible = true;
            }
            if (mNachtModeTxt != null)
            {
                mNachtModeTxt.IsVisible = false;
            }
            if (_NavigationView != null)
            {
                _NavigationView.IsVisible = true;
            }

            base.OnDisappearing();
            if (_Moments != null)
            {
                _Moments.Close();
            }
            _IsOpened = false;

            // Detached here so an off-screen page does not keep redrawing; OnAppearing attaches
            // both handlers again.
            AgendaService.Instance.AppointmentChanged -= OnAppointmentAdded;
            App.Instance.AppTimer -= OnTimerTick;
        }
        /// <summary>
        /// Logs the page view, attaches the event handlers, applies night mode or starts the
        /// moments, and selects the lVandaag tab.
        /// </summary>
        protected override void OnAppearing()
        {
            RxStats.LogPage("Screensaver");
            _IsOpened = true;

            base.OnAppearing();
            AgendaService.Instance.AppointmentChanged += OnAppointmentAdded;
            // Removing first keeps a single subscription, since the constructor may already have
            // added the handler.
            App.Instance.AppTimer -= OnTimerTick;
            App.Instance.AppTimer += OnTimerTick;
            // In night mode the header and desktop are dimmed to 0.2, the moments are replaced by
            // the night-mode label, the tabs are hidden and sleep is enabled; otherwise the
            // moments are started.
            if (AccountService.Instance.User != null && AccountService.Instance.User.IsNightModeActive())
            {
                if (HeaderGrid != null)
                {
                    HeaderGrid.Opacity = 0.2;
                }
                if (mDesktopGrid != null)
                {
                    mDesktopGrid.Opacity = 0.2;
                }
                if (mMomentView != null)
                {
                    mMomentView.IsVisible = false;
                }
                if (mNachtModeTxt != null)
                {
                    mNachtModeTxt.IsVisible = true;
                }
                if (_NavigationView != null)
                {
                    _NavigationView.IsVisible = false;
                }
                if (_Moments != null)
                {
                    _Moments.Close();
                }
                ModelData.EnableSleep(true);
            }
            else if (_Moments != null)
            {
                _Moments.Open();
            }

            // SelectVandaag sets mToday again and gives the lVandaag tab the selected look.
            mToday = DateTime.Now;
            SelectVandaag();

            _IsReturning = false;
        }
        /// <summary>
        /// Reloads appointments from the current time and redraws at once; it runs after
        /// construction and on each AppointmentChanged event.
        /// </summary>
        public void Appear()
        {
            _AgendaList = ModelData.GetAppointments(DateTime.Now);
            mLastAppointmentsUpdate = DateTime.Now;
            OnTimerTick(null, null);
        }
        /// <summary>
        /// Pops this page once per appearance. An exception from the pop is logged rather than
        /// thrown, since the method is async void.
        /// </summary>
        public async void InternalReturn()
        {
            if (_IsReturning)
            {
                return;
            }

            _IsReturning = true;
            try
            {
                await Navigation.PopAsync();
            }
            catch (Exception lEx)
            {
                RxStats.LogError(string.Format("ScreensaverPage.OnReturnButtonGo: {0}", lEx.Message), lEx);
            }
        }

        /// <summary>
        /// Runs on each app timer tick, and directly after a reload. It keeps the cards, the title
        /// and the night-mode state in line with the current time, and returns at once while there
        /// is no account.
        /// </summary>
        void OnTimerTick(object sender, EventArgs pArgs)
        {
            if (AccountService.Instance.Account == null)
            {
                return;
            }

            if ((DateTime.Now - mLastAppointmentsUpdate).Hours > 1)
            {
                _AgendaList = ModelData.GetAppointments(DateTime.Now);
                mLastAppointmentsUpdate = DateTime.Now;
            }

            if (_AgendaList != null)
            {
                // Goes backwards so that removing an entry does not shift the entries still to be
                // checked.
                for (int i = _AgendaList.Count - 1; i >= 0; i--)
                {
                    if (_AgendaList[i].EndDate < DateTime.Now)
                    {
                        _AgendaList.RemoveAt(i);
                    }
                }
                // Hides a slot when the list has fewer entries; for example, with two entries
                // left, slot 2 is hidden.
                for (int i = 0; i < 3; i++)
                {
                    if (i >= _AgendaList.Count)
                    {
                        mAppointmentList[i].IsVisible = false;
                        continue;
                    }
                    // The slot is first tried as a MijnDagAgendaView; when that cast fails, it is
                    // tried as a MijnDagAgendaMainView, the type placed in slot 0.
                    var lAppointmentCard = mAppointmentList[i] as MijnDagAgendaView;
                    if (lAppointmentCard == null)
                    {
                        var lAppointmentMainCard = mAppointmentList[i] as MijnDagAgendaMainView;
                        if (lAppointmentMainCard != null && lAppointmentMainCard.Appointment != _AgendaList[i])
                        {
                            lAppointmentMainCard.Appointment = _AgendaList[i];
                            lAppointmentMainCard.IsVisible = true;
                        }
                        continue;
                    }
                    // A card is only set when its appointment reference changes, so a tick with an
                    // unchanged list does not rebuild the cards.
                    if (lAppointmentCard.Appointment != _AgendaList[i])
                    {
                        lAppointmentCard.Appointment = _AgendaList[i];
                        lAppointmentCard.IsVisible = true;
                    }
                }

                // The title follows the first entry: a countdown before it starts, a busy text
                // while it runs, and a no-appointment text when the list is empty.
                if (_AgendaList.Count > 0)
                {
                    if (DateTime.Now < _AgendaList[0].StartDate)
                    {
                        var lTimeSpan = _AgendaList[0].StartDate - DateTime.Now;
                        if (_AppointmentsView.TitleText != null)
                        {
                            _AppointmentsView.TitleTextColor = RxColors.HEADER_TEXT_COLOR;
                            // The countdown is formatted from RxConversion.TimeDiffToString on the
                            // start date into the ScreenSaverNextAppointmentCountdown string.
                            if (lTimeSpan.TotalSeconds > 0)
                            {
                                _AppointmentsView.TitleText = String.Format(Strings.ScreenSaverNextAppointmentCountdown, RxConversion.TimeDiffToString(_AgendaList[0].StartDate));
                            }
                        }
                    }
                    else if (DateTime.Now < _AgendaList[0].EndDate)
                    {
                        // The first entry has started and not ended, so the title switches to the
                        // busy text in the header background color.
                        if (_AppointmentsView.TitleText != null)
                        {
                            _AppointmentsView.TitleTextColor = RxColors.HEADER_BKG_COLOR;
                            _AppointmentsView.TitleText = Strings.BusyAppointment;
                        }
                    }
                }
                else
                {
                    // With no appointment left, the title text is reset to its normal color.
                    _AppointmentsView.TitleTextColor = RxColors.HEADER_TEXT_COLOR;
                    _AppointmentsView.TitleText = String.Format(Strings.NoNextAppointment);
                }

                // Night mode turns on or off here while the page stays open, not only when it
                // appears.
                if (AccountService.Instance.User != null && AccountService.Instance.User.IsNightModeActive())
                {
                    // The label's visibility marks whether night mode is already applied, so the
                    // dimming and the closing of the moments happen once when night mode starts.
                    if (mNachtModeTxt != null && !mNachtModeTxt.IsVisible)
                    {
                        if (HeaderGrid != null)
                        {
                            HeaderGrid.Opacity = 0.2;
                        }
                        if (mDesktopGrid != null)
                        {
                            mDesktopGrid.Opacity = 0.2;
                        }
                        if (mMomentView != null)
                        {
                            mMomentView.IsVisible = false;
                        }
                        if (mNachtModeTxt != null)
                        {
                            mNachtModeTxt.IsVisible = true;
                        }
                        if (_NavigationView != null)
                        {
                            _NavigationView.IsVisible = false;
                        }
                        if (_Moments != null)
                        {
                            _Moments.Close();
                        }
                    }
                    // Sleep is enabled on every tick while night mode is active.
                    ModelData.EnableSleep(true);
                }
                else if (HeaderGrid != null && HeaderGrid.Opacity < 1)
                {
                    // Reached only when night mode has ended and the header is still dimmed, which
                    // means the page was in night mode; this restores full opacity, shows the
                    // moments and tabs again, and disables sleep.
                    if (HeaderGrid != null)
                    {
                        HeaderGrid.Opacity = 1;
                    }
                    if (mDesktopGrid != null)
                    {
                        mDesktopGrid.Opacity = 1;
                    }
                    if (mMomentView != null)
                    {
                        mMomentView.IsVisible = true;
                    }
                    if (mNachtModeTxt != null)
                    {
                        mNachtModeTxt.IsVisible = false;
                    }
                    if (_NavigationView != null)
                    {
                        _NavigationView.IsVisible = true;
                    }
                    if (_Moments != null)
                    {
                        _Moments.Open();
                    }

                    ModelData.EnableSleep(false);
                }
            }
        }

        /// <summary>
        /// Any change reported by AgendaService reloads from the current time and redraws.
        /// </summary>
        void OnAppointmentAdded(object pSender, EventArgs pArgs)
        {
            Appear();
        }
        /// <summary>
        /// Gives the lVandaag tab the selected color and DIN-Medium, dims lMorgen and sets it to
        /// DIN-Regular, then sets mToday to the current time.
        /// </summary>
        protected void SelectVandaag()
        {
            if (lVandaag != null)
            {
                lVandaag.BackgroundColor = RxColors.MOBILE_TAB_COLOR;
                lVandaag.TextColor = RxColors.HEADER_TEXT_COLOR;
                lVandaag.FontFamily = "DIN-Medium";
            }
            if (lMorgen != null)
            {
                lMorgen.BackgroundColor = RxColors.MOBILE_TAB_COLOR.AddLuminosity(-0.1);
                lMorgen.TextColor = RxColors.HEADER_TEXT_COLOR.AddLuminosity(-0.1);
                lMorgen.FontFamily = "DIN-Regular";
            }
            mToday = DateTime.Now;
        }
        /// <summary>
        /// Mirror of SelectVandaag: highlights the lMorgen tab and dims lVandaag.
        /// </summary>
        protected void SelectMorgen()
        {
            if (lMorgen != null)
            {
                lMorgen.BackgroundColor = RxColors.MOBILE_TAB_COLOR;
                lMorgen.TextColor = RxColors.HEADER_TEXT_COLOR;
                lMorgen.FontFamily = "DIN-Medium";
            }
            if (lVandaag != null)
            {
                lVandaag.BackgroundColor = RxColors.MOBILE_TAB_COLOR.AddLuminosity(-0.1);
                lVandaag.TextColor = RxColors.HEADER_TEXT_COLOR.AddLuminosity(-0.1);
                lVandaag.FontFamily = "DIN-Regular";
            }
            // The value is the result of ModelData.ClearTimeDate for the current time plus one
            // day, so the lMorgen command loads appointments for that date.
            mToday = ModelData.ClearTimeDate(DateTime.Now.AddDays(1));
        }
    }
}
