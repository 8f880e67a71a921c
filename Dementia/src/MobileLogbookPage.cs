/*
 * Builds a mobile logbook screen with four parts: a header chosen by application type, a grouped
 * list of user logs with one group per day, a coupling warning laid over the list, and a bottom
 * tab bar. The constructor lays these out in a three-row grid. When a user is logged in, it then
 * runs OnCouplingEvent, which sets the warning through UpdateView and rebuilds the day groups
 * through FillAgenda. Each time the page appears, that refresh runs again and the list scrolls to
 * today's group. Selecting a row opens an edit page, either for an existing log or for a new log
 * on that row's day.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Xamarin.Forms;
using XLabs.Enums;

namespace Dementia
{
    internal class MobileLogbookPage : MobilePage
    {
        Grid HeaderGrid;
        public List<LogbookViewModel> _Agenda { get; set; }

        private ListView _AgendaView;
        /// <summary>
        /// Holds one LogbookGroup per day. FillAgenda replaces this list on every rebuild, and
        /// GotoDate and FindLogbookGroupIndex read whichever list is current.
        /// </summary>
        public List<LogbookGroup> _Groups = new List<LogbookGroup>();
        /// <summary>
        /// Set while the settings page is being pushed, so a second tap on the options button
        /// before PushAsync returns does not push another page.
        /// </summary>
        private bool _Pressed = false;

        private Grid _NavigationView;
        RxImageButton lHome;
        RxImageButton lOptions;
        RxImageButton lZorgOptions;
        RxImageButton CouplingWarning;

        /// <summary>
        /// The settings page last opened from the options tab. OnCouplingEvent forwards events to
        /// it while it is visible. OnMainMenuAppear sets it back to null once this page is shown
        /// again.
        /// </summary>
        MobileInstellingenPage _OptionPage = null;
        Command _OptionsCmd;
        Command _ZorgOptionsCmd;

        public MobileLogbookPage()
        {
            Title = Strings.MijnDag;

            if (_Agenda == null)
            {
                _Agenda = new List<LogbookViewModel>();
            }

            try
            {
                // Hides the platform navigation bar. The page supplies its own header row and tab
                // row instead.
                NavigationPage.SetHasNavigationBar(this, false);

                ScreensaverPage.Touch();

                if (_AgendaView == null)
                {
                    // Rows are recycled as the list scrolls. Each item is rendered by LogbookCell
                    // and each group header by LogHeaderCell, with the header bound to the group's
                    // Today value. The initial ItemsSource is the empty _Groups list, which
                    // FillAgenda replaces.
                    _AgendaView = new ListView(ListViewCachingStrategy.RecycleElement)
                    {
                        BackgroundColor = RxColors.PHOTO_DESKTOP_BKG_COLOR,

                        IsGroupingEnabled = true,
                        GroupDisplayBinding = new Binding("Today"),
                        ItemTemplate = new DataTemplate(typeof(LogbookCell)),
                        ItemsSource = _Groups,
                        GroupHeaderTemplate = new DataTemplate(typeof(LogHeaderCell)),
                        HasUnevenRows = true,

                        SeparatorVisibility = SeparatorVisibility.None,
                        VerticalOptions = LayoutOptions.Fill,
                        HorizontalOptions = LayoutOptions.Fill
                    };

                    // OnSelection clears the selection after handling it, so tapping the same row
                    // again fires this event again.
                    _AgendaView.ItemSelected += OnSelection;
                }

                // Any application type other than MANTELZORGER, including unknown values, gets the
                // patient header.
                switch (ModelSettings.ApplicationType)
                {
                    case TApplicationType.PATIENT:
                    default:

                        HeaderGrid = new MobilePatientHeader() { Title = Strings.Logboek };
                        break;

                    case TApplicationType.MANTELZORGER:

                        // Uses the plain logbook title when the current patient account is a trial
                        // (IsProef). Otherwise, including when there is no patient, it uses the
                        // "logbook of" title.
                        HeaderGrid = new MobileMantelZorgerHeader( MobileMantelZorgerHeader.TMode.LOGBOEK ) { Title = ( AccountService.Instance.Patient != null && AccountService.Instance.Patient.IsProef ) ? Strings.Logboek : Strings.LogbookOf };
                        break;
                }

                // A red, semi-transparent banner that starts hidden. UpdateView decides when it
                // shows and which text it carries. Tapping it pushes the coupling page.
                CouplingWarning = new RxImageButton()
                {
                    Text = Strings.WarningCouplingPatientNeeded,
                    TextColor = Color.White,
                    FontSize = RxFonts.FontsizeL,
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Start,
                    Padding = new Thickness(Preferences._PaddingSmall),
                    BackgroundColor = Color.Red,
                    Opacity = 0.6,
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.End,
                    Command = new Command( async (o) => {
                        WelcomeAskNewPage _NextPage = new WelcomeAskNewPage(true);
                        _NextPage.OnKoppelingEvent += OnKoppelEvent;
                        await Navigation.PushAsync(_NextPage);

                        // Runs only after PushAsync has completed, and puts the opacity back to
                        // 0.6.
                        CouplingWarning.Opacity = 0.6;
                    }),
                    IsVisible = false
                };

                // Clears _Pressed only after the push completes, so taps that arrive while the
                // push is in flight are ignored.
                _OptionsCmd = new Command(async (o) =>
                {
                    if (!_Pressed)
                    {
                        _Pressed = true;

                        _OptionPage = new MobileInstellingenPage();

                        await Navigation.PushAsync(_OptionPage);
                        _Pressed = false;
                    }
                });

                // Does nothing when no patient is loaded. A trial patient is sent to the coupling
                // page, and any other patient to the patient settings page. Both pages report back
                // through OnKoppelEvent.
                _ZorgOptionsCmd = new Command(async (o) =>
                {
                    if (AccountService.Instance.Patient != null )
                    {
                        if ( ( AccountService.Instance.Patient.IsProef ) )
                            {
                                WelcomeAskNewPage _NextPage = new WelcomeAskNewPage(true);
                                _NextPage.OnKoppelingEvent += OnKoppelEvent;
                                await Navigation.PushAsync(_NextPage);
                            }
                            else
                            {
                                var _Page = new MobileInstellingenPatientPage();
                                _Page.OnKoppelingEvent += OnKoppelEvent;
                                await Navigation.PushAsync(_Page);
                            }
                        }
                });

                lHome = new RxImageButton()
                {
                    Padding = Preferences._PaddingSmall,
                    HeightRequest = Preferences._MobileTabHeight,
                    BackgroundColor = RxColors.MOBILE_TAB_COLOR,
                    BorderWidth = 0,
                    BorderRadius = 0,
                    Text = Strings.ChatToday,
                    TextColor = RxColors.HEADER_TEXT_COLOR,
                    FontFamily = "DIN-Regular",
                    FontSize = RxFonts.FontsizeM,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.End,
                    IconSource = RxImageSource.FromFile("ichome.png"),
                    IconHeightRequest = ModelSettings.ScaleUniform(50),
                    IconWidthRequest = ModelSettings.ScaleUniform(50),
                    IconOrientation = ImageOrientation.ImageOnTop,
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill
                };
                lHome.Label.VerticalOptions = LayoutOptions.End;
                lHome.Label.HorizontalOptions = LayoutOptions.Center;
                // Scrolls the list back to today's day group.
                lHome.Command = new Command((o) => { GotoHome(true); });

                // The font is 0.9 times the medium size, a little smaller than the other two tab
                // labels.
                lZorgOptions = new RxImageButton()
                {
                    Padding = Preferences._PaddingSmall,
                    HeightRequest = Preferences._MobileTabHeight,
                    BackgroundColor = RxColors.MOBILE_TAB_COLOR,
                    BorderWidth = 0,
                    BorderRadius = 0,
                    Text = Strings.PatientInstellingen,
                    TextColor = RxColors.HEADER_TEXT_COLOR,
                    FontFamily = "DIN-Regular",
                    FontSize = RxFonts.FontsizeM * 0.9,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.End,
                    IconSource = RxImageSource.FromFile("icrzorgontvangerinstellingen"),
                    IconHeightRequest = ModelSettings.ScaleUniform(50),
                    IconWidthRequest = ModelSettings.ScaleUniform(50),
                    IconOrientation = ImageOrientation.ImageOnTop,
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                    Command = _ZorgOptionsCmd
                };
                lZorgOptions.Label.VerticalOptions = LayoutOptions.End;
                lZorgOptions.Label.HorizontalOptions = LayoutOptions.Center;

                lOptions = new RxImageButton()
                {
                    Padding = Preferences._PaddingSmall,
                    HeightRequest = Preferences._MobileTabHeight,
                    BackgroundColor = RxColors.MOBILE_TAB_COLOR,
                    BorderWidth = 0,
                    BorderRadius = 0,
                    Text = Strings.Instellingen,
                    TextColor = RxColors.HEADER_TEXT_COLOR,
                    FontFamily = "DIN-Regular",
                    FontSize = RxFonts.FontsizeM,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.End,
                    IconSource = RxImageSource.FromFile("icropties"),
                    IconHeightRequest = ModelSettings.ScaleUniform(50),
                    IconWidthRequest = ModelSettings.ScaleUniform(50),
                    IconOrientation = ImageOrientation.ImageOnTop,
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                    Command = _OptionsCmd
                };
                lOptions.Label.VerticalOptions = LayoutOptions.End;
                lOptions.Label.HorizontalOptions = LayoutOptions.Center;

                // Four equal star columns, so each tab button is a quarter of the width.
                _NavigationView = new Grid()
                {
                    Padding = new Thickness(1),
                    BackgroundColor = RxColors.HEADER_BKG_COLOR.AddLuminosity(-0.05),
                    HeightRequest = Preferences._MobileTabHeight,
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.End,
                    RowSpacing = 0,
                    ColumnSpacing = 1,
                    RowDefinitions =
                    {
                       new RowDefinition { Height = new GridLength( 1, GridUnitType.Auto )  }
                    },
                    ColumnDefinitions =
                    {
                          new ColumnDefinition { Width = new GridLength( 1, GridUnitType.Star) },
                          new ColumnDefinition { Width = new GridLength( 1, GridUnitType.Star) },
                          new ColumnDefinition { Width = new GridLength( 1, GridUnitType.Star) },
                          new ColumnDefinition { Width = new GridLength( 1, GridUnitType.Star) },
                    }
                };

                _NavigationView.Children.Add(lHome, 0, 0);
                // Column 1 is left empty, so this button sits in the third quarter and the options
                // button in the last quarter.
                _NavigationView.Children.Add(lZorgOptions, 2, 0);
                _NavigationView.Children.Add(lOptions, 3, 0);

                // A one-unit line drawn across the top of the tab row. It is input-transparent so
                // taps pass through it to the buttons underneath.
                ContentView _Div = new ContentView() {
                        Padding = 0,
                        BackgroundColor = RxColors.HEADER_TEXT_COLOR,
                        HorizontalOptions = LayoutOptions.Fill,
                        VerticalOptions = LayoutOptions.Start,
                        HeightRequest = 1,
                        InputTransparent = true
                    };

                // Three rows: a fixed-height header, a list row that takes all remaining space,
                // and a fixed-height tab row.
                var _Cont = new Grid
                {
                    BackgroundColor = Color.White,
                    Padding = 0,
                    RowSpacing = 0,
                    ColumnSpacing = 0,

                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,

                    RowDefinitions =
                    {
                         new RowDefinition { Height = new GridLength( Preferences._MobileHeaderHeight, GridUnitType.Absolute ) },
                         new RowDefinition { Height = new GridLength( 1, GridUnitType.Star) },
                         new RowDefinition { Height = new GridLength( Preferences._MobileTabHeight, GridUnitType.Absolute ) }
                    },
                    ColumnDefinitions =
                    {
                          new ColumnDefinition { Width = new GridLength( 1, GridUnitType.Star) }
                    },
                };
 
                _Cont.Children.Add(HeaderGrid, 0, 0);
                _Cont.Children.Add(_AgendaView, 0, 1);
                // Added after the list in the same cell, so it draws on top of the list. Its End
                // alignment places it at the bottom of the list area.
                _Cont.Children.Add(CouplingWarning, 0, 1);
                _Cont.Children.Add(_NavigationView, 0, 2);
                // Added after the navigation grid, so the divider draws above the tab buttons.
                _Cont.Children.Add(_Div, 0, 2);

                Content = _Cont;

                // The coupling refresh runs only when a user is logged in, because OnCouplingEvent
                // and UpdateView both read the user without a null check.
                if (AccountService.Instance.User != null)
                {
                    if (AccountService.Instance.User.IsPatient)
                    {
                        // The event carries the caretaker id, plus true when that id is empty. A
                        // patient user is coupled through its caretaker, and any other user
                        // through its patient.
                        OnCouplingEvent(null, new MobileEventArgs(AccountService.Instance.User.Mantelzorger, string.IsNullOrEmpty(AccountService.Instance.User.Mantelzorger), string.Empty, string.Empty));
                    }
                    else
                    {
                        OnCouplingEvent(null, new MobileEventArgs(AccountService.Instance.User.Patient, string.IsNullOrEmpty(AccountService.Instance.User.Patient), string.Empty, string.Empty));
                    }
                }
            }
            catch (Exception pExcep)
            {
                // Any exception while building the page is shown as an alert containing its full
                // text. Construction stops at the failing step, so later parts such as Content may
                // not be set.
                string stacktrace = pExcep.ToString();
                DisplayAlert(Title, stacktrace, Strings.EULA_OKBTN, Strings.CANCEL);
            }

            Console.WriteLine(DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss]") + " Construct mijn Dag End");
        }

        public void OnEnter()
        {
        }

        public void OnExit()
        {
            // Calls RxImageSource.Clear when the page is exited. OnEnter has no matching setup.
            RxImageSource.Clear();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Runs the same refresh the main menu uses, so the page is rebuilt every time it
            // becomes visible.
            OnMainMenuAppear();
        }

        public override void OnMainMenuAppear()
        {
            RxStats.LogPage("MobileLogboek");

            // Once this page is showing again, the settings page is no longer in front, so
            // coupling events stop being forwarded to it.
            _OptionPage = null;
            if (AccountService.Instance.User != null)
            {
                UpdateView();
            }
            // Called even when no user is logged in. FillAgenda catches and logs any exception it
            // raises.
            FillAgenda();
        }

        public override void OnMainMenuDisappear()
        {
            GC.Collect();
        }

        protected override void OnDisappearing()
        {
            Console.WriteLine(DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss]") + " OnDisappearing: ");
            base.OnDisappearing();
            OnMainMenuDisappear();
        }

        public void UpdateView()
        {
            // A caretaker (Mantelzorger) needs a real patient: the warning shows when there is no
            // patient or the patient is a temporary account. Any other user sees the warning only
            // when no caretaker is loaded. The list is made visible in both cases.
            if (AccountService.Instance.User.IsMantelzorger)
            {
                if (_AgendaView != null)
                {
                    _AgendaView.IsVisible = true;
                }
                if (CouplingWarning != null)
                {
                    CouplingWarning.Text = Strings.WarningCouplingPatientNeeded;
                    CouplingWarning.IsVisible = (AccountService.Instance.Patient == null) || ((AccountService.Instance.Patient != null) && (AccountService.Instance.Patient.IsTempAccount));
                }
            }
            else
            {
                if (_AgendaView != null)
                {
                    _AgendaView.IsVisible = true;
                }
                if (CouplingWarning != null)
                {
                    CouplingWarning.Text = Strings.WarningCouplingCaretakerNeeded;
                    CouplingWarning.IsVisible = (AccountService.Instance.Mantelzorger == null);
                }
            }
        }

        async public void ShowHelp()
        {
            String url = "Help";
            // Appends the current time of day in seconds, so every call builds a different URL.
            // For example, a call at 01:00:00 adds ?cclear=3600.
            String param = "?cclear=" + DateTime.Now.TimeOfDay.TotalSeconds;
            var pageUrl = Preferences.StandardHelpURL + "help.html";
            url = Strings.UitlegMijnDag;
            pageUrl = Preferences.StandardHelpURL + "mijndag.html";
            var helpPage = new MobileWebViewPage(url, pageUrl + param);
            // Hides the help button in the help page's own header.
            helpPage._Header.HideShowHelp(false);
            await Navigation.PushAsync(helpPage);
        }

        #region Events & Delegate methods

        private void OnSelection(object sender, SelectedItemChangedEventArgs e)
        {
            var item = e.SelectedItem as LogbookViewModel;
            // Also fires with a null item when this handler clears SelectedItem at the end. That
            // callback returns here.
            if (item == null)
            {
                return;
            }

            ScreensaverPage.Touch();

            // The push is queued on the main thread, so the selection reset below runs first.
            Device.BeginInvokeOnMainThread(async () =>
            {
                ScreensaverPage.Touch();

                if ( item._Item != null )
                {
                    if ( item.IsUserlog )
                    {
                        // Opens the log for editing with its day's list. The last argument is true
                        // when the log's owner is not the current user.
                        await Navigation.PushAsync(new MobileLogbookEditPage( item._Item.Userlog.Date, item._ParentList, item._Item, item._Item.Userlog.OwnerId != AccountService.Instance.User.Id ));
                    }
                    else
                    {
                        DialogService.Alert("Not a log item", e.SelectedItem.ToString());
                    }
                }
                else
                {
                    // A null _Item marks the trailing row that FillAgenda adds to each day for
                    // users who may edit. It opens an empty edit page for that row's day.
                    await Navigation.PushAsync(new MobileLogbookEditPage( item._StartDate, item._ParentList, null, false ));
                }
            });

            ((ListView)sender).SelectedItem = null;
        }

        /// <summary>
        /// Rebuilds the day groups from ModelData. The list's ItemsSource is reassigned only after
        /// the whole list is built, so an exception leaves the view showing the previous groups.
        /// </summary>
        private void FillAgenda()
        {
            try
            {
                _Groups = new List<LogbookGroup>();

                var Lastday = ModelData.ClearTimeDate(DateTime.MinValue);
                var aday = ModelData.ClearTimeDate(ModelData.FirstAppDate);
                var today = ModelData.ClearTimeDate(DateTime.Now);
                LogbookGroup G = null;

                // Walks every day from FirstAppDate through LastAppDate inclusive, with times
                // stripped. Lastday stays at its starting value, so each day gets its own group,
                // including days without logs. For example, a first day D and a last day D+2 give
                // three groups.
                for (; aday <= ModelData.ClearTimeDate(ModelData.LastAppDate); aday = aday.AddDays(1))
                {
                    if ((Lastday != aday) || (G == null))
                    {
                        G = new LogbookGroup(aday);
                        _Groups.Add(G);
                    }

                    var appsToday = ModelData.GetAppointments(aday);
                    // Each log of the day is wrapped as a MijnLogItem and the day's list is sorted
                    // with MijnLogItem.Sort. Every row view model then shares that sorted list as
                    // its parent list.
                    var logsToday = ModelData.GetUserLogs(aday);
                    var LijstVandaag = new List<MijnLogItem>();

                    foreach (var app in appsToday)
                    {
                    }

                    foreach (var log in logsToday)
                    {
                        LijstVandaag.Add(new MijnLogItem(log));
                    }

                    LijstVandaag.Sort(MijnLogItem.Sort);

                    foreach (var item in LijstVandaag)
                    {
                        G.Add(new LogbookViewModel(item, LijstVandaag));
                    }

                    // Users with agenda-edit rights, and caretakers, get one extra row at the end
                    // of each day with a null item and that day's date. OnSelection treats that
                    // row as "add a new log".
                    if ( AccountService.Instance.User.RechtenAgendaEdit || AccountService.Instance.User.IsMantelzorger )
                    {
                        var LogItem = new LogbookViewModel(null, LijstVandaag ) { _StartDate = aday };
                        G.Add(LogItem);
                    }
                }

                _AgendaView.ItemsSource = _Groups;
                // Scrolls to today after every rebuild, including the rebuild that runs each time
                // the page appears.
                GotoHome( false );
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
            }
        }

        public void GotoHome( bool pAnimate = false )
        {
            // GotoDate strips the time, so any moment of today finds today's group.
            GotoDate( DateTime.Now ); 
        }

        public void GotoDate( DateTime pDate, bool pAnimate = false )
        {
            int ndx = FindLogbookGroupIndex(pDate);

            // A date outside the FirstAppDate..LastAppDate range has no group, so nothing scrolls.
            if (ndx >= 0)
            {
                // A group with rows scrolls to its first row. An empty group, for a day with no
                // logs and no add row, is scrolled to with a null item and the group itself.
                if (_Groups[ndx].Count > 0)
                {
                    _AgendaView.ScrollTo(_Groups[ndx][0], _Groups[ndx], ScrollToPosition.Start, pAnimate);
                }
                else
                {
                    _AgendaView.ScrollTo(null, _Groups[ndx], ScrollToPosition.Start, pAnimate);
                }
            }
        }

        /// <summary>
        /// Linear scan that returns the index of the first group whose _Today equals the date-only
        /// value of pToday, or -1 when there is no match or _Groups is null.
        /// </summary>
        private int FindLogbookGroupIndex(DateTime pToday )
        {
            var _Today = ModelData.ClearTimeDate(pToday);

            if (_Groups != null)
            {
                for (int ndx = 0; ndx < _Groups.Count; ndx++)
                {
                    var G = _Groups[ndx];
                    if ((G != null) && (G._Today == _Today))
                    {
                        return ndx;
                    }
                }
            }

            return -1;
        }

        public override void OnCouplingEvent(Object sender, MobileEventArgs pArgs)
        {
            // True when the current user has a counterpart: a caretaker id for a patient user, or
            // a patient id for any other user. It is worked out from the account itself, not from
            // pArgs.
            bool ok = (AccountService.Instance.User.IsPatient ? !string.IsNullOrEmpty(AccountService.Instance.User.Mantelzorger) : !string.IsNullOrEmpty(AccountService.Instance.User.Patient));

            if ((_OptionPage != null) && (_OptionPage.IsVisible))
            {
                // Forwarded only while the settings page opened from this page is still set and
                // visible.
                _OptionPage.OnCouplingEvent(sender, pArgs);
            }

            if (_AgendaView != null)
            {
                _AgendaView.IsVisible = ok;
            }

            // Re-evaluates the warning banner and rebuilds the day groups after the coupling state
            // changes.
            UpdateView();
            FillAgenda();
        }

        /// <summary>
        /// Receives the result from the coupling and patient settings pages. It only waits one
        /// millisecond and changes nothing on this page.
        /// </summary>
        async public void OnKoppelEvent(bool pSuccess)
        {
            await Task.Delay(1);
        }
        #endregion
    }
}
