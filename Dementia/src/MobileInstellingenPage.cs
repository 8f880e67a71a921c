/*
 * Builds a settings page with two tabs (MIJN_PROFIEL and KOPPELING), a version label, and save and
 * sign-out actions. The constructor creates only the outer three-row grid. Create fills it in
 * once, the first time OnAppearing runs, and then opens the MIJN_PROFIEL tab. Each tab's view is
 * built the first time the tab is chosen, kept in _Views, and shown or hidden in the same grid
 * cell. Saving asks every view that has been built to save, sends the user and patient updates,
 * then pops the page. _IsReturning is shared by return and sign-out so that only one of them can
 * run at a time, and OnAppearing clears it again.
 */
using System;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Windows.Input;
using XLabs;
using XLabs.Ioc;
using Splat;
using Xamarin.Forms;
using Newtonsoft.Json;
using Xamarin;
using XLabs.Platform.Device;
using XLabs.Platform.Services;
using System.Runtime.CompilerServices;
using System.Net.Http;
using Plugin.Connectivity;
using Acr.UserDialogs;

namespace Dementia
{
    /// <summary>
    /// Tab views live in row 2 of ScreenGrid. The tab toggles sit in _MainView in row 1, and the
    /// title bar is in row 0.
    /// </summary>
    internal class MobileInstellingenPage : MobilePage
    {
        /// <summary>
        /// Backing field for the User property. Writing this field directly skips the
        /// OnConnectPatient refresh that the setter does.
        /// </summary>
        public User _User;
        /// <summary>
        /// Set when a pop or sign-out starts, so a second tap does nothing. OnAppearing resets it
        /// after Create.
        /// </summary>
        bool _IsReturning;

        /// <summary>
        /// COUNT is not a tab. It is the loop bound the save command uses to visit every real tab
        /// in enum order.
        /// </summary>
        public enum TTab { MIJN_PROFIEL, KOPPELING, COUNT }

        RxToggleImage2 _MySettings;
        RxToggleImage2 _MyCouplings;

        ICommand _MySettingsCmd;
        ICommand _MyCouplingsCmd;
        ICommand _ReceiverSettingsCmd;
        Command _SaveCommand;

        Grid ScreenGrid;
        Grid _MainView;

        bool _Pressed;

        /// <summary>
        /// Filled lazily by the tab commands, so it holds only the tabs the user has opened. Save
        /// and Update skip tabs that were never opened.
        /// </summary>
        Dictionary<TTab, InstellingenView> _Views = new Dictionary<TTab, InstellingenView>();

        public MobileInstellingenPage()
        {
            Title = Strings.Instellingen;
            NavigationPage.SetHasNavigationBar(this, false);

            // The first two rows have fixed pixel heights. The third row uses Star units, so its
            // computed number acts as a weight, not as a pixel size.
            ScreenGrid = new Grid()
            {
                Padding = 0,
                RowSpacing = 0,
                ColumnSpacing = 0,
                BackgroundColor = RxColors.DESKTOP_BKG_COLOR,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Start,
                RowDefinitions = {
                    new RowDefinition { Height = new GridLength(Preferences._MobileHeaderHeight, GridUnitType.Absolute) },
                    new RowDefinition { Height = new GridLength(Preferences._MobileTabHeight, GridUnitType.Absolute) },
                    new RowDefinition { Height = new GridLength(Preferences._ScreenHeight - Preferences._MobileHeaderHeight - Preferences._MobileTabHeight * 2, GridUnitType.Star) }
                },
                ColumnDefinitions = {
                    new ColumnDefinition { Width = new GridLength(1.0, GridUnitType.Star) }
                },
            };

            Content = ScreenGrid;
        }

        public User User
        {
            get { return _User; }
            // Assigning the same reference does nothing. A new user triggers
            // OnConnectPatient(true), which may show the coupled-patient alert and refreshes every
            // built view.
            set
            {
                if (_User != value)
                {
                    _User = value;
                    OnConnectPatient(true);
                }
            }
        }

        /// <summary>
        /// A non-null _MainView means the page is already built. This lets OnAppearing call Create
        /// each time it shows without duplicating controls.
        /// </summary>
        void Create()
        {
            if (ScreenGrid == null || _MainView != null)
                return;

            // Batching defers layout until BatchCommit at the end, while many children are added.
            ScreenGrid.BatchBegin();

            // Shared by the title bar's back command and the save button, so leaving through the
            // header also saves.
            _SaveCommand = new Command(async o =>
            {
                ScreensaverPage.Touch();

                if (App.Instance.CheckInternet() == false)
                    return;

                bool _Dirty = false;
                bool _PatientDirty = false;
                // Tabs are visited in enum order, so MIJN_PROFIEL is checked before KOPPELING.
                for (int i = 0; i < (int)TTab.COUNT; i++)
                {
                    TTab t = (TTab)i;

                    switch (t)
                    {
                        case TTab.MIJN_PROFIEL:
                            // Save is called only on a view that exists. Its true result marks the
                            // user as dirty.
                            _Dirty = _Dirty || (_Views.ContainsKey(t) && _Views[t].Save());
                            break;
                        case TTab.KOPPELING:
                            // The view's Save is evaluated before "|| _Dirty", so it always runs.
                            // _PatientDirty becomes true if either view reported changes. For
                            // example, profile true and koppeling false gives _Dirty and
                            // _PatientDirty both true, so both updates are sent.
                            bool __Dirty = (_Views.ContainsKey(t) && _Views[t].Save()) || _Dirty;
                            _Dirty = __Dirty;
                            _PatientDirty = __Dirty;
                            break;

                    }
                }

                UserDialogs.Instance.ShowLoading(Strings.Saving);

                // Yields to the UI loop so the loading overlay can appear before the network
                // calls.
                await Task.Delay(100);

                if (_Dirty)
                {
                    await AccountService.Instance.UpdateCurrentUser();
                }

                if (_PatientDirty)
                {
                    await AccountService.Instance.UpdateCurrentPatient();

                    // Runs only after the patient update has completed, passing the patient's
                    // unique id and false.
                    InstellingenViewKoppelen.SendUserUpdateMsg(AccountService.Instance.GetPatientUniqueId(), false);
                }

                AccountService.Instance._IsAccountCreated = false;
                // Pops the page unless a return or sign-out is already in progress. The loading
                // overlay is hidden afterwards either way.
                InternalReturn();

                UserDialogs.Instance.HideLoading();
            });

            Grid _TitleBar = new MobileChatHeader()
            {
                Title = String.Empty,
                Subtitle = Title,

                BackCommand = _SaveCommand,
            };

            RxLabel _Version = new RxLabel()
            {
                TranslationY = Preferences._Padding,
                Text = "Titel",
                TextColor = RxColors.HEADER_TEXT_COLOR,
                FontFamily = "DIN-Medium",
                FontSize = RxFonts.FontsizeM,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,
            };
            // Replaces the "Titel" placeholder with "versie <version>-<build>".
            _Version.Text = "versie " + Preferences.VersionNumber + "-" + Preferences.BuildNumber;

            // Placed in column 1, row 0 of the header grid.
            _TitleBar.Children.Add(_Version, 1, 0);

            RxImageButton _Logout = new RxImageButton()
            {
                Padding = Preferences._PaddingSmall,
                BackgroundColor = RxColors.MOBILE_BUTTON_SELECT_COLOR,
                BorderWidth = 0,
                BorderRadius = 0,
                Text = Strings.SignOut,
                TextColor = RxColors.HEADER_TEXT_COLOR,
                FontFamily = "DIN-Regular",
                FontSize = RxFonts.FontsizeM,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.End,
                IconSource = RxImageSource.FromFile("iclogoff.png"),
                IconHeightRequest = ModelSettings.ScaleUniform(50),
                IconWidthRequest = ModelSettings.ScaleUniform(50),
                IconOrientation = XLabs.Enums.ImageOrientation.ImageOnTop,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
            };
            _Logout.Label.VerticalOptions = LayoutOptions.End;
            _Logout.Label.HorizontalOptions = LayoutOptions.Center;
            // Sign-out checks connectivity first, then claims _IsReturning so it cannot overlap a
            // save-return or a repeated tap.
            _Logout.Command = new Command(async o =>
            {
                ScreensaverPage.Touch();

                if (App.Instance.CheckInternet() == false)
                    return;

                if (_IsReturning)
                    return;

                _IsReturning = true;

                DialogService.ShowLoading(Strings.SignOut + "...");
                await Task.Delay(100);

                AccountService.Instance.SignOut();

                DialogService.HideLoading();
                await Task.Delay(100);

                // Resets the init page's state when an instance is registered, before returning to
                // the root page.
                if (RxInitPage.mThis != null)
                    RxInitPage.mThis.ResetStates();

                await App.Instance.Navigation.Navigation.PopToRootAsync();
            });

            RxImageButton _Save = new RxImageButton()
            {
                Padding = Preferences._PaddingSmall,
                BackgroundColor = RxColors.MOBILE_BUTTON_COLOR,
                BorderWidth = 0,
                BorderRadius = 0,
                Text = Strings.Save,
                TextColor = RxColors.HEADER_TEXT_COLOR,
                FontFamily = "DIN-Regular",
                FontSize = RxFonts.FontsizeM,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.End,
                IconSource = RxImageSource.FromFile("icsave2.png"),
                IconHeightRequest = ModelSettings.ScaleUniform(50),
                IconWidthRequest = ModelSettings.ScaleUniform(50),
                IconOrientation = XLabs.Enums.ImageOrientation.ImageOnTop,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                Command = _SaveCommand
            };
            _Save.Label.VerticalOptions = LayoutOptions.EndAndExpand;
            _Save.Label.HorizontalOptions = LayoutOptions.CenterAndExpand;

            Grid _TopLeft = new Grid()
            {
                Padding = 1,
                BackgroundColor = RxColors.HEADER_BKG_COLOR.AddLuminosity(-0.05),
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                RowSpacing = 0,
                ColumnSpacing = 1,
                RowDefinitions = 
                {
                    new RowDefinition { Height = new GridLength(1.0, GridUnitType.Auto) },
                },
                ColumnDefinitions = 
                {
                    new ColumnDefinition { Width = new GridLength(1.0, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(1.0, GridUnitType.Star) }
                },
            };
            _TopLeft.Children.Add(_Logout, 0, 0);

            double _H = Preferences._MobileTabHeight;

            // Hides the KOPPELING view, then selects MIJN_PROFIEL. The view is built and placed in
            // row 2 on first use and refreshed with Update on later uses.
            _MySettingsCmd = new Command(delegate(object o) 
            {
                if (_MyCouplings != null)
                {
                    _MyCouplings.UnSelect();
                    if (_Views.ContainsKey(TTab.KOPPELING))
                        _Views[TTab.KOPPELING].IsVisible = false;
                }

                if (_MySettings != null)
                {
                    _MySettings.Select();
                    if (_Views.ContainsKey(TTab.MIJN_PROFIEL) == false)
                    {
                        // CreateView gives this view the current account user.
                        _Views[TTab.MIJN_PROFIEL] = CreateView(TTab.MIJN_PROFIEL);
                        if (ScreenGrid != null)
                            ScreenGrid.Children.Add(_Views[TTab.MIJN_PROFIEL], 0, 2);
                    }
                    else
                    {
                        _Views[TTab.MIJN_PROFIEL].Update();
                    }

                    _Views[TTab.MIJN_PROFIEL].IsVisible = true;
                }
            });
            // Mirror of the MIJN_PROFIEL command for the KOPPELING tab.
            _MyCouplingsCmd = new Command(delegate(object o) 
            {
                if (_MySettings != null)
                {
                    _MySettings.UnSelect();
                    if (_Views.ContainsKey(TTab.MIJN_PROFIEL))
                        _Views[TTab.MIJN_PROFIEL].IsVisible = false;
                }

                if (_MyCouplings != null)
                {
                    _MyCouplings.Select();
                    if (_Views.ContainsKey(TTab.KOPPELING) == false)
                    {
                        _Views[TTab.KOPPELING] = CreateView(TTab.KOPPELING);
                        if (ScreenGrid != null)
                        {
                            ScreenGrid.Children.Add(_Views[TTab.KOPPELING], 0, 2);

                            // The coupling event is subscribed only when the view is created, so
                            // it is attached once per view instance. Its results go to
                            // OnConnectPatient.
                            if (_Views[TTab.KOPPELING] is MobileInstellingenViewKoppelen)
                            {
                                ((MobileInstellingenViewKoppelen)_Views[TTab.KOPPELING]).OnKoppelingEvent += OnConnectPatient;
                            }
                        }
                    }
                    else
                    {
                        _Views[TTab.KOPPELING].Update();
                    }

                    _Views[TTab.KOPPELING].IsVisible = true;
                }
            });
            // Unselects both toggles and hides both views, leaving no tab active.
            _ReceiverSettingsCmd = new Command(delegate(object o) 
            {
                if (_MySettings != null)
                {
                    _MySettings.UnSelect();
                    if (_Views.ContainsKey(TTab.MIJN_PROFIEL))
                        _Views[TTab.MIJN_PROFIEL].IsVisible = false;
                }

                if (_MyCouplings != null)
                {
                    _MyCouplings.UnSelect();
                    if (_Views.ContainsKey(TTab.KOPPELING))
                        _Views[TTab.KOPPELING].IsVisible = false;
                }
            });

            _MySettings = new RxToggleImage2()
            {
                Padding = new Thickness(Preferences._PaddingSmall),
                BackgroundColor = Color.Transparent,
                Text = Strings.MijnProfiel,
                TextColor = RxColors.HEADER_TEXT_COLOR,
                FontFamily = "DIN-Regular",
                FontSize = RxFonts.FontsizeM,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                NormalImage = RxImageSource.FromFile("icrmijninstellingen.png"),
                SelectedBackgroundColor = RxColors.MOBILE_BUTTON_SELECT_COLOR,
                SelectedTextColor = RxColors.HEADER_TEXT_COLOR,
                NormalBackgroundColor = RxColors.MOBILE_BUTTON_COLOR,
                NormalTextColor = RxColors.HEADER_TEXT_COLOR,
                ImageHeightRequest = ModelSettings.ScaleUniform(50),
                ImageWidthRequest = ModelSettings.ScaleUniform(50),
                ImageOrientation = XLabs.Enums.ImageOrientation.ImageOnTop,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                Command = _MySettingsCmd
            };
            _MyCouplings = new RxToggleImage2()
            {
                Padding = new Thickness(Preferences._PaddingSmall),
                BackgroundColor = Color.Transparent,
                Text = Strings.Mijnzorgcirkel,
                TextColor = RxColors.HEADER_TEXT_COLOR,
                FontFamily = "DIN-Regular",
                FontSize = RxFonts.FontsizeM,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                NormalImage = RxImageSource.FromFile("icrkoppeling.png"),
                SelectedBackgroundColor = RxColors.MOBILE_BUTTON_SELECT_COLOR,
                SelectedTextColor = RxColors.HEADER_TEXT_COLOR,
                NormalBackgroundColor = RxColors.MOBILE_BUTTON_COLOR,
                NormalTextColor = RxColors.HEADER_TEXT_COLOR,
                ImageHeightRequest = ModelSettings.ScaleUniform(50),
                ImageWidthRequest = ModelSettings.ScaleUniform(50),
                ImageOrientation = XLabs.Enums.ImageOrientation.ImageOnTop,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                Command = _MyCouplingsCmd
            };

            // Two equal star columns hold the two tab toggles side by side.
            _MainView = new Grid()
            {
                BackgroundColor = RxColors.HEADER_BKG_COLOR.AddLuminosity(-0.05),
                Padding = 1,
                ColumnSpacing = 1,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Start,
                RowDefinitions = {
                    new RowDefinition { Height = new GridLength(1.0, GridUnitType.Star) },
                },
                ColumnDefinitions = 
                {
                    new ColumnDefinition { Width = new GridLength(1.0, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(1.0, GridUnitType.Star) }
                },
            };
            _MainView.Children.Add(_MySettings, 0, 0);
            _MainView.Children.Add(_MyCouplings, 1, 0);

            ScreenGrid.Children.Add(_TitleBar, 0, 0);
            ScreenGrid.Children.Add(_MainView, 0, 1);

            // Opens MIJN_PROFIEL by default, so a view is built and visible when the page first
            // shows.
            _MySettingsCmd.Execute(null);

            ScreenGrid.BatchCommit();
        }

        /// <summary>
        /// Makes only pTab visible and refreshes every built view. The chosen view is shown before
        /// Update, and the others are updated before they are hidden.
        /// </summary>
        void SelectView(TTab pTab)
        {
            foreach (KeyValuePair<TTab, InstellingenView> _KVP in _Views)
            {
                if (_KVP.Key == pTab)
                {
                    _KVP.Value.IsVisible = true;
                    _KVP.Value.Update();
                }
                else
                {
                    _KVP.Value.Update();
                    _KVP.Value.IsVisible = false;
                }
            }
        }

        /// <summary>
        /// Any value other than KOPPELING, including COUNT, gets the MIJN_PROFIEL view.
        /// </summary>
        InstellingenView CreateView(TTab pTab)
        {
            switch (pTab)
            {
                case TTab.MIJN_PROFIEL: return new MobileInstellingenViewGegevens(this) { User = AccountService.Instance.User };
                case TTab.KOPPELING: return new MobileInstellingenViewKoppelen();
                default: return new MobileInstellingenViewGegevens(this) { User = AccountService.Instance.User };
            }
        }

        /// <summary>
        /// Routes the main menu's show and hide notifications through the normal page lifecycle
        /// handlers.
        /// </summary>
        public override void OnMainMenuAppear()
        {
            OnAppearing();
        }

        public override void OnMainMenuDisappear()
        {
            OnDisappearing();
        }

        protected override void OnAppearing()
        {
            RxStats.LogPage("MobileInstellingen");

            base.OnAppearing();

            // Runs on the main thread behind a loading overlay. Create builds the page only on the
            // first appearance, and _IsReturning is cleared only after that work is done.
            Device.BeginInvokeOnMainThread(async () =>
            {
                DialogService.ShowLoading(Strings.Loading);
                await Task.Delay(100);

                Create();

                DialogService.HideLoading();

                _IsReturning = false;   
            });
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // Forces a full garbage collection each time the page goes away.
            GC.Collect();
        }

        /// <summary>
        /// The flag blocks a second PopAsync while the first is running. It stays set until the
        /// next OnAppearing.
        /// </summary>
        public async void InternalReturn()
        {
            if (_IsReturning)
                return;

            _IsReturning = true;
            await Navigation.PopAsync();
        }

        /// <summary>
        /// Reached from the User setter, the KOPPELING view's event and OnCouplingEvent. The work
        /// is marshalled to the main thread because the event may arrive from elsewhere.
        /// </summary>
        public void OnConnectPatient(bool pSuccess)
        {
            ScreensaverPage.Touch();

            Device.BeginInvokeOnMainThread(() =>
            {
                // The alert is shown only when coupling succeeded and a patient is loaded. It
                // fills the patient's full name into the localized message.
                if (pSuccess && AccountService.Instance.Patient != null)
                {
                    UserDialogs.Instance.Alert(
                                String.Format(Strings.InstellingenGekoppeld, AccountService.Instance.Patient.FullName),
                                String.Empty,
                                Strings.OK
                    );
                }

                // Flags the contacts page as stale whether or not coupling succeeded, then
                // refreshes every built view.
                MobileContactsPage._IsDirty = true;

                Update();
            });
        }

        /// <summary>
        /// Does nothing when pBool is false. Otherwise it sets the application type (PATIENT unless
        /// the user is a mantelzorger) and fills in missing user fields before sending an update.
        /// </summary>
        void OnRegisterUser(bool pBool)
        {
            if (pBool)
            {
                ModelSettings.ApplicationType = TApplicationType.PATIENT;
                if (AccountService.Instance.User != null && AccountService.Instance.User.IsMantelzorger)
                    ModelSettings.ApplicationType = TApplicationType.MANTELZORGER;

                if (AccountService.Instance != null && AccountService.Instance.User != null)
                {
                    // A coupling code is generated from the user Id only when none is set, so an
                    // existing code is kept.
                    if ((String.IsNullOrEmpty(AccountService.Instance.User.CouplingCode)))
                        AccountService.Instance.User.CouplingCode = RxUtils.NewCouplingCode(AccountService.Instance.User.Id);

                    AccountService.Instance.User.Platform = Device.OS.ToString();
                    AccountService.Instance.User.Culture = ModelData.Culture.NativeName;

                    // This update is started but not awaited, so the method returns before it
                    // completes.
                    AccountService.Instance.UpdateCurrentUser();
                }
            }
        }

        /// <summary>
        /// Refreshes only the views built so far, in dictionary order.
        /// </summary>
        public void Update()
        {
            if (_Views != null)
            {
                foreach (KeyValuePair<TTab, InstellingenView> _KVP in _Views)
                {
                    _KVP.Value.Update();
                }
            }
        }

        /// <summary>
        /// Forwards the coupling result to the same handler the KOPPELING view uses.
        /// </summary>
        public override void OnCouplingEvent(object sender, MobileEventArgs pArgs)
        {
            OnConnectPatient(pArgs._Success);
        }

        /// <summary>
        /// This page takes no action on user command notifications.
        /// </summary>
        public override void OnUserCMDNotification(object sender, MobileEventArgs pArgs)
        {
        }
    }
}
