/*
 * Builds a full-screen page where the signed-in user either registers a new patient account or
 * starts a coupling flow, then pops back to the previous page. The constructor calls
 * CreateRegistreren and CreateKoppelen, which build the entries, the buttons and two half-width
 * panels that share one grid cell under a header. The register button runs CheckInputValid, asks
 * AccountService whether the email exists, then runs ExecuteSignUpUserCommand, and returns only
 * while _SignUpFailed stays false. The flags _IsBusy and _IsReturning stop sign-up and navigation
 * from running twice, and ScreensaverPage.Block and Unblock bracket the awaited actions.
 */
using Acr.UserDialogs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin;
using System.Text.RegularExpressions;
using XLabs.Forms.Controls;

namespace Dementia
{
    class MobileZorgontvangerPage : ContentPage
    {
        /// <summary>
        /// Set by the first InternalReturn call and never cleared, so this page instance pops
        /// itself at most once, even if Cancel, the register button and the coupling command all
        /// ask to return.
        /// </summary>
        bool _IsReturning;

        /// <summary>
        /// Bottom button under the panels. It shows the cancel text and icon, and its only action
        /// is to return to the previous page.
        /// </summary>
        RxImageButton OkBtn;
        // Option: Registreren
        RxOptionContentView _RegistrerenOptions;
        /// <summary>
        /// Created in CreateRegistreren but placed at the top of the coupling panel, not in the
        /// registration panel.
        /// </summary>
        RxLabel _RegisterDesc;
        /// <summary>
        /// One of the five registration entries. The FirstName to PasswordVerify properties read
        /// and write their ValueText, and CheckInputValid turns their captions red with an asterisk
        /// when a value is missing or wrong.
        /// </summary>
        RxLabelEntry mEntryFirstName;
        RxLabelEntry mEntryLastName;
        RxLabelEntry mEntryEmail;
        RxLabelEntry mEntryPassword;
        RxLabelEntry mEntryPasswordVerify;
        // Option: Koppelen
        RxOptionContentView _CouplingOptions;
        RxLabel _CouplingDesc;
        // OR
        RxLabel _CouplingHeader;
        /// <summary>
        /// A label, not an editable entry. It starts empty and sits in a white box inside the
        /// _Koppelcode panel.
        /// </summary>
        RxLabel mEntryCouplingcode;
        Button mChangeCouplingCodeBtn;
        Button mAddContactBtn;
        Button mCouplingBtn;
        // Option: Koppelcode
        RxOptionContentView _Koppelcode;
        /// <summary>
        /// Raised with true after a successful sign-up, and with the given result by
        /// OnConnectPatient. It is also handed to InstellingenViewKoppelen's connect handlers.
        /// Every raise checks for null first, because nothing here subscribes to it.
        /// </summary>
        public RxBoolChangedHandler OnKoppelingEvent;
        /// <summary>
        /// Shared by mAddContactBtn and mCouplingBtn, so both buttons start the same coupling flow.
        /// </summary>
        Command _CouplingCommand;
        // Option: Gekoppelde patiënten
        ListView _ContactsView;

        /// <summary>
        /// Three rows (a top spacer, the panel row and the row for OkBtn) and three columns. Each
        /// outer column is half the desktop side width.
        /// </summary>
        Grid DesktopGrid;
        /// <summary>
        /// The row now marked as selected in _ContactsView. OnSelection unselects it before it
        /// selects a different row.
        /// </summary>
        CouplingContactViewModel _SelectedItem;

        /// <summary>
        /// True while ExecuteSignUpUserCommand runs. A second call during that time returns at once
        /// and does not sign up.
        /// </summary>
        bool _IsBusy;
        /// <summary>
        /// Read by the register button after ExecuteSignUpUserCommand finishes. Each sign-up resets
        /// it to false, and only that method's catch block sets it to true.
        /// </summary>
        bool _SignUpFailed;

        public RxBoolChangedHandler OnRegisterUser;
        /// <summary>
        /// Items source for _ContactsView. CreateKoppelen replaces it with a new empty list before
        /// it builds the list view.
        /// </summary>
        List<CouplingContactViewModel> _Contacts = new List<CouplingContactViewModel>();

        public MobileZorgontvangerPage()
        {
            this.Title = Strings.Patient+" "+Strings.Registreren;
            // The platform navigation bar is hidden because DefaultHeader below draws the title
            // and the help button itself.
            NavigationPage.SetHasNavigationBar(this, false);

            DefaultHeader tHeader = new DefaultHeader()
            {
                Padding = new Thickness(0, 0),
                RowSpacing = 0,
                ColumnSpacing = 0,
                Title = this.Title,
                HelpCommand = new Command(async () =>
                {
                    // Block and Unblock bracket the awaited push, as they do around the other
                    // awaited actions on this page.
                    ScreensaverPage.Block();
                    string helpTitle = Strings.InstellingenHelp;
                    // Adds the current seconds since midnight as a query value, so the help URL
                    // differs on each open. For example, at 13:30:00.5 the suffix is
                    // "?cclear=48600.5".
                    string parameters = "?cclear=" + DateTime.Now.TimeOfDay.TotalSeconds;
                    string url = Preferences.StandardHelpURL + "instellingen_koppeling.html";
                    RxKioskWebViewPage page = new RxKioskWebViewPage(helpTitle, url + parameters);
                    page._Header.HideShowHelp(false);
                    await Navigation.PushAsync(page);
                    ScreensaverPage.Unblock();
                })
            };

            // The corner radius is half of ScaleUniform(55), which is also the button height, so
            // the ends are fully rounded.
            OkBtn = new RxImageButton()
            {
                TranslationY = ModelSettings.ScaleY(-10),
                BackgroundColor = RxColors.MENUBUTTON2_BKG_COLOR,
                Text = Strings.CANCEL,
                TextColor = RxColors.MENUBUTTON2_TEXT_COLOR,
                IconOrientation = XLabs.Enums.ImageOrientation.ImageToLeft,
                FontFamily = RxFonts.FontFamilyMediumName,
                FontSize = RxFonts.FontsizeBtnM,
                BorderColor = RxColors.MENUBUTTON2_BORDER_COLOR,
                BorderWidth = 2,
                BorderRadius = (ModelSettings.ScaleUniform(55) / 2),
                WidthRequest = ModelSettings.ScaleUniform(223),
                HeightRequest = ModelSettings.ScaleUniform(55),
                IconWidthRequest = ModelSettings.ScaleUniform(50),
                IconHeightRequest = ModelSettings.ScaleUniform(50),
                IconSource = RxImageSource.FromFile("icCancel.png"),
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                Command = new Command((o) =>
                {
                    // InternalReturn is async void, so this command does not wait for the pop to
                    // finish.
                    ScreensaverPage.Touch();
                    InternalReturn();
                })
            };

            // Registreren
            CreateRegistreren();

            // Koppelen
            CreateKoppelen();

            DesktopGrid = new Grid()
            {
                RowSpacing = 0,
                ColumnSpacing = 0,
                BackgroundColor = RxColors.DESKTOP_BKG_COLOR,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Start,
                RowDefinitions =
                {
                    new RowDefinition{
                        Height = new GridLength(ModelSettings.ScaleY(20), GridUnitType.Absolute)
                    },
                    new RowDefinition{
                        Height = new GridLength(ModelSettings.ScaleY(542), GridUnitType.Absolute)
                    },
                    new RowDefinition{
                        Height = new GridLength(ModelSettings.ScaleY(80), GridUnitType.Absolute)
                    }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition{
                        // Example: with _ScreenWidth 1024 and _DesktopSideWidth 100, the columns
                        // are 50, 924 and 50 wide, so the side margin is split evenly around the
                        // middle column that holds the panels.
                        Width = new GridLength(Preferences._DesktopSideWidth / 2, GridUnitType.Absolute)
                    },
                    new ColumnDefinition{
                        Width = new GridLength(Preferences._ScreenWidth-Preferences._DesktopSideWidth, GridUnitType.Absolute)
                    },
                    new ColumnDefinition{
                        Width = new GridLength(Preferences._DesktopSideWidth / 2, GridUnitType.Absolute)
                    }
                }
            };

            // Both panels go into the same middle cell. The registration panel aligns Start and
            // the coupling panel aligns End, and each is about half the usable width, so they
            // appear side by side instead of overlapping.
            if(_RegistrerenOptions != null){
                DesktopGrid.Children.Add(_RegistrerenOptions, 1, 1);
            }
            if(_CouplingOptions != null){
                DesktopGrid.Children.Add(_CouplingOptions, 1, 1);
            }
            // OkBtn sits in the bottom row. Its TranslationY of ScaleY(-10) moves it up slightly
            // toward the panels.
            DesktopGrid.Children.Add(OkBtn, 1, 2);

            // The page stacks the header (126 scaled units) above DesktopGrid (642). DesktopGrid's
            // own rows, 20 + 542 + 80, add up to that 642.
            Content = new Grid()
            {
                BackgroundColor = RxColors.DESKTOP_BKG_COLOR,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Start,
                RowDefinitions =
                {
                    new RowDefinition{
                        Height = new GridLength(ModelSettings.ScaleY(126), GridUnitType.Absolute)
                    },
                    new RowDefinition{
                        Height = new GridLength(ModelSettings.ScaleY(642), GridUnitType.Absolute)
                    }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition{
                        Width=new GridLength(ModelSettings.ScaleX(1024), GridUnitType.Absolute)
                    }
                },
                Children =
                {
                    {tHeader, 0, 0},
                    {DesktopGrid, 0, 1}
                }
            };
        }


        /// <summary>
        /// Returns an empty string when the entry is not built yet or its value is null, so
        /// validation can call string methods without null checks. The setter does nothing before
        /// the entry exists, and it raises PropertyChanged only after it assigns the value.
        /// LastName, Email, Password and PasswordVerify follow the same pattern.
        /// </summary>
        public string FirstName
        {
            get => mEntryFirstName?.ValueText ?? string.Empty;
            set {
                if(mEntryFirstName != null){
                    mEntryFirstName.ValueText = value;
                    OnPropertyChanged(nameof(FirstName));
                }
            }
        }

        public string LastName
        {
            get => mEntryLastName?.ValueText ?? string.Empty;
            set
            {
                if(mEntryLastName != null){
                    mEntryLastName.ValueText = value;
                    OnPropertyChanged(nameof(LastName));
                }
            }
        }

        public string Email
        {
            get => mEntryEmail?.ValueText ?? string.Empty;
            set
            {
                if(mEntryEmail != null){
                    mEntryEmail.ValueText = value;
                    OnPropertyChanged(nameof(Email));
                }
            }
        }

        /// <summary>
        /// CheckInputValid rejects values shorter than six characters, and the register button
        /// sends this value unchanged to Register.
        /// </summary>
        public string Password
        {
            get => mEntryPassword?.ValueText ?? string.Empty;
            set
            {
                if(mEntryPassword != null){
                    mEntryPassword.ValueText = value;
                    OnPropertyChanged(nameof(Password));
                }
            }
        }

        public string PasswordVerify
        {
            get => mEntryPasswordVerify?.ValueText ?? string.Empty;
            set
            {
                if(mEntryPasswordVerify != null){
                    mEntryPasswordVerify.ValueText = value;
                    OnPropertyChanged(nameof(PasswordVerify));
                }
            }
        }

        /// <summary>
        /// Creates the five entries in form order, links them through Next, and builds the register
        /// button and the scrolling registration panel. It must run before CreateKoppelen, because
        /// that method places _RegisterDesc, which is created here, into the coupling panel.
        /// </summary>
        void CreateRegistreren()
        {
            _RegisterDesc = new RxLabel()
            {
                IsEnabled = false,
                Text = Strings.RegisterPatientDesc,
                TextColor = RxColors.DESKTOP_TEXT_COLOR,
                FontFamily = RxFonts.FontFamilyRegularName,
                FontSize = RxFonts.FontsizeM,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Start
            };

            // Each OnTextChanged handler restores the plain caption and colour that
            // CheckInputValid may have turned red, so a flagged field looks normal again as soon
            // as it is edited.
            mEntryFirstName = new RxLabelEntry()
            {
                Text = Strings.Firstname,
                ValueText = string.Empty,
                Placeholder = Strings.EntryFirstname,
                TextColor = RxColors.DESKTOP_TEXT_COLOR,
                FontFamily = RxFonts.FontFamilyMediumName,
                FontSize = RxFonts.FontsizeM,
                FontFamilyEntry = RxFonts.FontFamilyRegularName,
                FontSizeEntry = RxFonts.FontsizeM,
                Orientation = XLabs.Enums.ImageOrientation.ImageOnBottom,
                WidthRequest = ModelSettings.ScaleX(380),
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Start,
                OnTextChanged = OnFirstNameChangedEvent
            };
            mEntryLastName = new RxLabelEntry()
            {
                Text = Strings.Lastname,
                ValueText = string.Empty,
                Placeholder = Strings.EntryLastname,
                TextColor = RxColors.DESKTOP_TEXT_COLOR,
                FontFamily = RxFonts.FontFamilyMediumName,
                FontSize = RxFonts.FontsizeM,
                FontFamilyEntry = RxFonts.FontFamilyRegularName,
                FontSizeEntry = RxFonts.FontsizeM,
                Orientation = XLabs.Enums.ImageOrientation.ImageOnBottom,
                WidthRequest = ModelSettings.ScaleX(380),
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Start,
                OnTextChanged = OnLastNameChangedEvent
            };
            // Keyboard.Email asks the platform for its email keyboard layout.
            mEntryEmail = new RxLabelEntry()
            {
                Text = Strings.EmailAddres,
                ValueText = string.Empty,
                Placeholder = Strings.EntryEmail,
                Keyboard = Keyboard.Email,
                TextColor = RxColors.DESKTOP_TEXT_COLOR,
                FontFamily = RxFonts.FontFamilyMediumName,
                FontSize = RxFonts.FontsizeM,
                FontFamilyEntry = RxFonts.FontFamilyRegularName,
                FontSizeEntry = RxFonts.FontsizeM,
                Orientation = XLabs.Enums.ImageOrientation.ImageOnBottom,
                WidthRequest = ModelSettings.ScaleX(380),
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Start,
                OnTextChanged = OnEmailChangedEvent
            };
            // IsPassword masks the typed characters. The PasswordMin caption goes with the
            // six-character minimum that CheckInputValid enforces.
            mEntryPassword = new RxLabelEntry()
            {
                Text = Strings.PasswordMin,
                ValueText = string.Empty,
                Placeholder = Strings.EntryPassword,
                IsPassword = true,
                TextColor = RxColors.DESKTOP_TEXT_COLOR,
                FontFamily = RxFonts.FontFamilyMediumName,
                FontSize = RxFonts.FontsizeM,
                FontFamilyEntry = RxFonts.FontFamilyRegularName,
                FontSizeEntry = RxFonts.FontsizeM,
                Orientation = XLabs.Enums.ImageOrientation.ImageOnBottom,
                WidthRequest = ModelSettings.ScaleX(380),
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Start,
                OnTextChanged = OnPasswordChangedEvent
            };
            mEntryPasswordVerify = new RxLabelEntry()
            {
                Text = Strings.PasswordVerify,
                ValueText = string.Empty,
                Placeholder = Strings.EntryPasswordVerify,
                IsPassword = true,
                TextColor = RxColors.DESKTOP_TEXT_COLOR,
                FontFamily = RxFonts.FontFamilyMediumName,
                FontSize = RxFonts.FontsizeM,
                FontFamilyEntry = RxFonts.FontFamilyRegularName,
                FontSizeEntry = RxFonts.FontsizeM,
                Orientation = XLabs.Enums.ImageOrientation.ImageOnBottom,
                WidthRequest = ModelSettings.ScaleX(380),
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Start,
                OnTextChanged = OnPasswordVerifyChangedEvent
            };

            // Each entry points to the next one in visual order, from first name down to password
            // verify.
            mEntryFirstName.Next = mEntryLastName;
            mEntryLastName.Next = mEntryEmail;
            mEntryEmail.Next = mEntryPassword;
            mEntryPassword.Next = mEntryPasswordVerify;
            // The last entry has no Next, so when its Completed event fires it only drops focus
            // and does not move on to another field.
            mEntryPasswordVerify.Entry.Completed += (sender, e) => mEntryPasswordVerify.Entry.Unfocus(); 

            // The register button. Its command validates the form, checks the server, signs up,
            // and returns to the previous page on success.
            RxImageButton2 MagazineBtn = new RxImageButton2()
            {
                ButtonColor = RxColors.MENUBUTTON1_BKG_COLOR,
                WidthRequest = ModelSettings.ScaleUniform(250),
                HeightRequest = ModelSettings.ScaleUniform(60),
                Text = Strings.RegisterCarereceiver,
                TextColor = RxColors.MENUBUTTON1_TEXT_COLOR,
                FontFamily = RxFonts.FontFamilyMediumName,
                FontSize = RxFonts.FontsizeBtnM,
                LineBreakMode = LineBreakMode.WordWrap,
                BorderWidth = 0,
                BorderRadius = (ModelSettings.ScaleUniform(55) / 2),
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.EndAndExpand,
                Command = new Command(async (o) =>
                {
                    ScreensaverPage.Block();
                    // Only a valid form reaches the server. A failed check just shows an alert,
                    // and the entries keep their values and the red captions that CheckInputValid
                    // set.
                    if (CheckInputValid())
                    {
                        // The loading dialog stays open across the AccountExists call and is
                        // hidden on both branches before any alert appears.
                        UserDialogs.Instance.ShowLoading(Strings.Registreren);

                        // Controleer eerst of email bekend is op de server
                        if (await AccountService.Instance.AccountExists(Email))
                        {
                            // An address the server already knows is reported by name through the
                            // format string, and no account is created.
                            UserDialogs.Instance.HideLoading();
                            await UserDialogs.Instance.AlertAsync(string.Format(Strings.ErrorEmailBekendOpDeServer, Email), Strings.Aanmelden, Strings.OK);
                        }
                        else
                        {
                            // Email en tags in orde
                            await ExecuteSignUpUserCommand();
                            // ExecuteSignUpUserCommand shows and hides its own dialogs. This call
                            // clears any loading dialog that is still open.
                            UserDialogs.Instance.HideLoading();
                            // En retour
                            if (!_SignUpFailed)
                            {
                                // Reached whenever no exception was caught during sign-up. A false
                                // result from Register or a missing internet connection leaves
                                // _SignUpFailed false, so the page still returns.
                                InternalReturn();
                            }
                        }
                    }
                    else
                    {
                        // Input fout
                        await UserDialogs.Instance.AlertAsync(Strings.ErrorGegevensNietCompleet, Strings.Aanmelden, Strings.OK);
                    }
                    ScreensaverPage.Unblock();
                })
            };

            // The suffix is joined with "&", so the configured URL is expected to carry a query
            // part already. On iOS the URL is used unchanged.
            var magazineurl = Preferences.RegisterMoreInformationUrl;
            if(!Preferences._IOS){
                magazineurl += "&Q=0&F=0";
            }

            Button RegistrerenHelpBtn = new Button
            {
                Text = Strings.RegistrerenHelp,
                FontFamily = RxFonts.FontFamilyMediumName,
                FontSize = RxFonts.FontsizeBtnM,
                BackgroundColor = RxColors.MENUBUTTON2_BKG_COLOR,
                TextColor = RxColors.MENUBUTTON2_TEXT_COLOR,
                BorderWidth = 2,
                BorderRadius = (ModelSettings.ScaleUniform(55) / 2),
                BorderColor = RxColors.MENUBUTTON2_BORDER_COLOR,
                WidthRequest = ModelSettings.ScaleUniform(223),
                HeightRequest = ModelSettings.ScaleUniform(55),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.EndAndExpand,
                Command = new Command(async (o) =>
                {
                    ScreensaverPage.Block();
                    UserDialogs.Instance.ShowLoading(string.Empty);
                    // The short awaited delay gives control back to the UI thread, so the loading
                    // dialog can appear before the web view page is built and pushed.
                    await Task.Delay(100);
                    RxKioskWebViewPage page = new RxKioskWebViewPage(Strings.InfoTitle, magazineurl);
                    page._Header.HideShowHelp(false);
                    await Navigation.PushAsync(page);
                    UserDialogs.Instance.HideLoading();
                    ScreensaverPage.Unblock();
                })
            };

            // Width is half of the screen width minus the desktop side and the padding. For
            // example, (1024 − 100 − 20) × 0.5 = 452. Two panels take 904 of a 924-wide middle
            // column and leave 20 as the gap. The entries and the button sit in a scroll view, so
            // the stack can be taller than the panel row.
            _RegistrerenOptions = new RxOptionContentView
            {
                BackgroundColor = RxColors.TABLE_COLOM1_COLOR,
                TitleText = Strings.Registreren,
                TitleColor = RxColors.TABLE_COLOM2_COLOR,
                TitleTextColor = RxColors.DESKTOP_TEXT_COLOR,
                WidthRequest = (Preferences._ScreenWidth - Preferences._DesktopSideWidth - Preferences._Padding) * 0.5,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Fill,
                ContentView = new ExtendedScrollView()
                {
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                    Content = new StackLayout
                    {
                        VerticalOptions = LayoutOptions.Fill,
                        Children = 
                        {
                            mEntryFirstName,
                            mEntryLastName,
                            mEntryEmail,
                            mEntryPassword,
                            mEntryPasswordVerify,
                            new ContentView{HeightRequest = Preferences._Padding},
                            MagazineBtn,
                            new ContentView{HeightRequest = Preferences._PaddingLarge}
                        }
                    }
                }
            };
        }

        /// <summary>
        /// Builds the coupling controls, the command they share, the coupling-code panel, the
        /// contacts list and the coupling panel. The constructor places _CouplingOptions, which
        /// holds _RegisterDesc, the "Of" header, _CouplingDesc and mCouplingBtn, next to the
        /// registration panel.
        /// </summary>
        void CreateKoppelen()
        {
            _CouplingHeader = new RxLabel
            {
                IsEnabled = false,
                Text = "Of",
                TextColor = RxColors.DESKTOP_TEXT_COLOR,
                FontFamily = RxFonts.FontFamilyMediumName,
                FontSize = RxFonts.FontsizeL,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Center
            };

            _CouplingDesc = new RxLabel
            {
                IsEnabled = false,
                Text = Strings.CouplingRequiresPatient,
                TextColor = RxColors.DESKTOP_TEXT_COLOR,
                FontFamily = RxFonts.FontFamilyRegularName,
                FontSize = RxFonts.FontsizeMPlus,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Start
            };   

            mEntryCouplingcode = new RxLabel
            {
                IsEnabled = false,
                Text = string.Empty,
                TextColor = RxColors.DESKTOP_TEXT_COLOR,
                FontFamily = RxFonts.FontFamilyMediumName,
                FontSize = RxFonts.FontsizeL - 4,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };

            // Does nothing but block and unblock the screensaver unless a user is signed in. With
            // a user, it picks the mantelzorger or the patient flow in InstellingenViewKoppelen
            // and passes OnKoppelingEvent on, so that flow can report its result. The page then
            // returns whatever the flow returned.
            _CouplingCommand = new Command( async (o) =>
            {
                ScreensaverPage.Block();
                if (AccountService.Instance.User != null)
                {
                    if (AccountService.Instance.User.IsMantelzorger)
                    {
                        if (await InstellingenViewKoppelen.HandleConnectMantelzorger(OnKoppelingEvent))
                        {
                        }
                    }
                    else
                    {
                        if (await InstellingenViewKoppelen.HandleConnectPatient(OnKoppelingEvent))
                        {
                        }
                    }
                    InternalReturn();
                }
                ScreensaverPage.Unblock();
            });

            // BorderRadius is half of LabelSizeL, truncated to int, and LabelSizeL is also the
            // height, so the ends are rounded. For example, a height of 45 gives a radius of 22.
            mAddContactBtn = new Button()
            {
                BackgroundColor = RxColors.MENUBUTTON1_BKG_COLOR,
                Text = Strings.EmailCouplingCode,
                TextColor = RxColors.MENUBUTTON1_TEXT_COLOR,
                FontFamily = RxFonts.FontFamilyMediumName,
                FontSize = RxFonts.FontsizeM,
                BorderWidth = 0,
                BorderRadius = ((int)(RxFonts.LabelSizeL / 2)),
                WidthRequest = ModelSettings.ScaleUniform(190),
                HeightRequest = RxFonts.LabelSizeL,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.End,
                Command = _CouplingCommand
            };

            mCouplingBtn = new Button()
            {
                BackgroundColor = RxColors.MENUBUTTON1_BKG_COLOR,
                Text = Strings.CONNECT,
                TextColor = RxColors.MENUBUTTON1_TEXT_COLOR,
                FontFamily = RxFonts.FontFamilyMediumName,
                FontSize = RxFonts.FontsizeM,
                BorderWidth = 0,
                BorderRadius = ((int)(RxFonts.LabelSizeL / 2)),
                WidthRequest = ModelSettings.ScaleUniform(190),
                HeightRequest = RxFonts.LabelSizeL,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.End,
                Command = _CouplingCommand
            };

            _Koppelcode = new RxOptionContentView
            {
                BackgroundColor = RxColors.TABLE_COLOM1_COLOR,
                TitleText = Strings.CouplingCode,
                TitleColor = RxColors.TABLE_COLOM2_COLOR,
                TitleTextColor = RxColors.DESKTOP_TEXT_COLOR,
                VerticalOptions = LayoutOptions.StartAndExpand,
                ContentView = new StackLayout
                {
                    Padding = new Thickness(ModelSettings.ScaleUniform(10)),
                    VerticalOptions = LayoutOptions.Fill,
                    Children = 
                    {
                        new StackLayout
                        {
                            // A horizontal stack whose only child fills the row, so the white box
                            // around mEntryCouplingcode stretches across the panel.
                            Orientation = StackOrientation.Horizontal,
                            VerticalOptions = LayoutOptions.Fill,
                            Children = 
                            {
                                new ContentView{HorizontalOptions = LayoutOptions.FillAndExpand, BackgroundColor = Color.White, Content = mEntryCouplingcode}
                            }

                        },
                        new ContentView{ HeightRequest = ModelSettings.ScaleUniform(1) },
                        mAddContactBtn
                    }
                }
            };

            // Runs only from the constructor, where _ContactsView is still null, so the list view
            // is built once, bound to this new list, and wired to OnSelection once.
            _Contacts = new List<CouplingContactViewModel>();
            if (_ContactsView == null)
            {
                // RecycleElement reuses cell instances as rows scroll. Each row is a
                // CouplingContactCell bound to a CouplingContactViewModel, with the same height as
                // a mobile tab.
                _ContactsView = new ListView(ListViewCachingStrategy.RecycleElement)
                {
                    ItemTemplate = new DataTemplate(typeof(CouplingContactCell)),
                    ItemsSource = _Contacts,
                    RowHeight = (int)Preferences._MobileTabHeight,
                    SeparatorVisibility = SeparatorVisibility.None
                };
                _ContactsView.ItemSelected += OnSelection;
            }

            RxOptionContentView tContactsOptions = new RxOptionContentView
            {
                BackgroundColor = RxColors.MOBILE_LOG_BKG_COLOR,
                TitleText = Strings.Koppelingen,
                TitleColor = RxColors.MOBILE_TAB_COLOR_LIGHT,
                TitleTextColor = RxColors.MOBILE_HEADER_TEXT_COLOR,
                HorizontalTitleAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.StartAndExpand,
                ContentPadding = new Thickness(0, 2),
                ContentView = _ContactsView
            };

            // Its background is the registration panel colour with luminosity lowered by 0.05, so
            // the two adjacent panels differ slightly in shade.
            _CouplingOptions = new RxOptionContentView
            {
                BackgroundColor = RxColors.TABLE_COLOM1_COLOR.AddLuminosity(-0.05),
                TitleText = Strings.CONNECT,
                TitleColor = RxColors.TABLE_COLOM2_COLOR,
                TitleTextColor = RxColors.DESKTOP_TEXT_COLOR,
                WidthRequest = (Preferences._ScreenWidth - Preferences._DesktopSideWidth - Preferences._Padding) * 0.5,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Fill,
                ContentView = new StackLayout
                {
                    VerticalOptions = LayoutOptions.Fill,
                    Children =
                    {
                        _RegisterDesc,
                        _CouplingHeader,
                        _CouplingDesc,
                        mCouplingBtn
                    }
                }
            };
        }
            
        void OnFirstNameChangedEvent(string pText)
        {
            if(mEntryFirstName != null){
                mEntryFirstName.TextColor = RxColors.DESKTOP_TEXT_COLOR;
                mEntryFirstName.Text = Strings.Firstname;
            }
        }

        void OnLastNameChangedEvent(string pText)
        {
            if(mEntryLastName != null){
                mEntryLastName.TextColor = RxColors.DESKTOP_TEXT_COLOR;
                mEntryLastName.Text = Strings.Lastname;
            }
        }

        void OnEmailChangedEvent(string pText)
        {
            if(mEntryEmail != null){
                mEntryEmail.TextColor = RxColors.DESKTOP_TEXT_COLOR;
                mEntryEmail.Text = Strings.EmailAddres;
                mEntryEmail.ValueText = pText.ToLower();
            }
        }

        void OnPasswordChangedEvent(string pText)
        {
            if(mEntryPassword != null){
                mEntryPassword.TextColor = RxColors.DESKTOP_TEXT_COLOR;
                mEntryPassword.Text = Strings.PasswordMin;
            }
        }

        void OnPasswordVerifyChangedEvent(string pText)
        {
            if(mEntryPasswordVerify != null){
                mEntryPasswordVerify.TextColor = RxColors.DESKTOP_TEXT_COLOR;
                mEntryPasswordVerify.Text = Strings.PasswordVerify;
            }
        }
            
        /// <summary>
        /// Checks the address with a regular expression and writes the outcome to the console. If
        /// building or matching the pattern throws, it falls back to a simple position check on the
        /// "@".
        /// </summary>
        bool IsValidEmail(string pStr)
        {
            try
            {
                Regex pattern = new Regex(@"^([\w\.\-]+)@([\w\-]+)((\.(\w){2,})+)$");
                System.Text.RegularExpressions.Match match = pattern.Match(pStr);
                if (match.Success)
                {
                    Console.WriteLine("match results: " + match.Groups[1].Value);
                }
                else
                {
                    Console.WriteLine("match failed ");
                }
                return match.Success;
            }
            catch(Exception e)
            {
                Console.WriteLine("Exception: "+e.ToString());
                // Accepts when the first "@" is neither the first nor the last character. For
                // "a@b" the index is 1 and the length is 3, so it passes. "@b" fails.
                return (pStr.Contains("@") && pStr.IndexOf('@') > 0 && pStr.IndexOf('@') < (pStr.Length - 1));
            }
        }

        /// <summary>
        /// Runs every check with no early exit, so all bad fields are marked in one pass. Each
        /// failing field gets a red caption with an asterisk, and the result is true only when no
        /// check failed.
        /// </summary>
        bool CheckInputValid()
        {
            bool pValid = true;

            if(string.IsNullOrEmpty(FirstName)){
                if(mEntryFirstName != null){
                    mEntryFirstName.TextColor = Color.Red;
                    mEntryFirstName.Text += " *";
                }
                pValid = false;
            }

            if(string.IsNullOrEmpty(LastName)){
                if(mEntryLastName != null){
                    mEntryLastName.TextColor = Color.Red;
                    mEntryLastName.Text = Strings.Lastname + " *";
                }
                pValid = false;
            }

            if(string.IsNullOrEmpty(Email) == true){
                if(mEntryEmail != null){
                    mEntryEmail.TextColor = Color.Red;
                    mEntryEmail.Text = Strings.EmailAddres + " *";
                }
                pValid = false;
            }
            else if(!IsValidEmail(Email))
            {
                if(mEntryEmail != null){
                    mEntryEmail.TextColor = Color.Red;
                    mEntryEmail.Text = Strings.EmailAddres + " *";
                }
                pValid = false;
                Console.WriteLine("is valid: " + pValid);
            }

            // A null or empty value also fails here. "abc12" (5 characters) is rejected, and
            // "abc123" passes.
            if(string.IsNullOrEmpty(Password) || Password.Length < 6){
                if(mEntryPassword != null){
                    mEntryPassword.TextColor = Color.Red;
                    mEntryPassword.Text = Strings.PasswordMin + " *";
                }
                pValid = false;
            }

            // An empty verify field is reported first. Otherwise any non-zero CompareTo result
            // against Password counts as a mismatch.
            if(string.IsNullOrEmpty(PasswordVerify)){
                if(mEntryPasswordVerify != null){
                    mEntryPasswordVerify.TextColor = Color.Red;
                    mEntryPasswordVerify.Text = Strings.PasswordVerify + " *";
                }
                pValid = false;
            } else if (PasswordVerify.CompareTo(Password) != 0)
            {
                // On a mismatch, both entries are cleared so both must be typed again. The
                // password field is cleared only when the length check above did not already turn
                // it red; in that case its value is kept.
                if(mEntryPassword != null && mEntryPassword.TextColor != Color.Red){
                    mEntryPassword.ValueText = string.Empty;
                    mEntryPassword.TextColor = Color.Red;
                    mEntryPassword.Text = Strings.PasswordMin + " *";
                }
                if(mEntryPasswordVerify != null){
                    mEntryPasswordVerify.ValueText = string.Empty;
                    mEntryPasswordVerify.TextColor = Color.Red;
                    mEntryPasswordVerify.Text = Strings.PasswordVerify + " *";
                }
                pValid = false;
            }

            // False if any field was flagged. The register button then shows the incomplete-data
            // alert and never contacts the server.
            return pValid;
        }

            
        /// <summary>
        /// Moves the selection mark from the previous row to the tapped one, ignores rows whose
        /// _Item is null, and then clears the list selection so the same row can be tapped again.
        /// The ItemSelected event raised by that clearing carries null and stops at the first
        /// check.
        /// </summary>
        void OnSelection(object sender, SelectedItemChangedEventArgs e)
        {
            CouplingContactViewModel item = e.SelectedItem as CouplingContactViewModel;
            if (item == null){
                return;
            }
            ScreensaverPage.Touch();

            // Tapping the already-selected row neither unselects nor reselects it.
            if (_SelectedItem != null && _SelectedItem != item)
            {
                _SelectedItem.Unselect();
            }

            if (item._Item != null && _SelectedItem != item)
            {
                _SelectedItem = item;
                _SelectedItem.Select();
            }
            ((ListView)sender).SelectedItem = null;
        }

        async Task<bool> SignIn(Account pAccount)
        {
            return await AccountService.Instance.LoginTmp(pAccount);
        }

        /// <summary>
        /// Registers a patient account for the entered details, couples it to the signed-in user,
        /// makes it the current patient, refreshes the cached lists, and waits briefly for the
        /// notification hub before sending an update message. Each step runs only if the one before
        /// it succeeded. Problems are shown in dialogs, and only an exception sets _SignUpFailed.
        /// </summary>
        async Task ExecuteSignUpUserCommand()
        {
            if (_IsBusy){
                return;
            }
            _IsBusy = true;
            // Reset on every run, so a failure left from an earlier attempt does not block a later
            // successful return.
            _SignUpFailed = false;
            // Patiënt, dus jongere dan 18
            ModelSettings.ApplicationType = TApplicationType.PATIENT;
            // ApplicationType is set to PATIENT first, so the role is that enum name, "PATIENT".
            // The app-wide setting stays changed after this method returns.
            string tRole = ModelSettings.ApplicationType.ToString();

            // Birthday is the moment of sign-up, and ProfileImage is the Gravatar URL computed
            // from the email.
            User tUser = new User
            {
                Firstname = FirstName,
                Name = LastName,
                ProfileImage = GravatarService.CalculateUrl(Email),
                Role = tRole,
                Birthday = DateTime.Now
            };

            // The email serves as both username and address. UserId copies whatever Id the new
            // User object holds at this point.
            Account tAccount = new Account
            {
                Username = Email,
                Password = Password,
                Email = Email,
                UserId = tUser.Id
            };

            try
            {
                DialogService.ShowLoading(Strings.CreatingAccount);

                if (ModelSettings.HasInternet)
                {
                    // The third argument is the signed-in account's email, which is passed to
                    // Register as pFrom.
                    bool succeeded = await CreateAccount(tAccount, tUser, AccountService.Instance.Account.Email);
                    if (succeeded)
                    {
                        // Couples the signed-in user to the new user's id. The steps below need
                        // both a true result and an empty FriendService.ErrorCode; otherwise the
                        // method ends without them.
                        succeeded = await FriendService.Instance.CreateFriendshipByUserId(tUser.Id);
                        if (string.IsNullOrEmpty(FriendService.Instance.ErrorCode) && succeeded)
                        {
                            UserDialogs.Instance.ShowLoading(Strings.EditCouplings);
                            await Task.Delay(100);
                            // Makes the new user the current patient and the moment user in
                            // AccountService, stores its id on the signed-in user, and then saves
                            // that user.
                            AccountService.Instance.Patient = tUser;
                            AccountService.Instance.User.Patient = tUser.Id;
                            AccountService.Instance.MomentUser = tUser;
                            await AccountService.Instance.UpdateCurrentUser();

                            // When the new account is a patient with no Mantelzorger set, the
                            // signed-in user's id is stored there and saved.
                            if (tUser.IsPatient == true && string.IsNullOrEmpty(tUser.Mantelzorger))
                            {
                                tUser.Mantelzorger = AccountService.Instance.User.Id;
                                await AccountService.Instance.Update(tUser);
                            }

                            AccountService.Instance.RegisterTags(false);

                            // The friends, pending requests, agenda and both logs are reloaded in
                            // sequence, so they include the new coupling before listeners are
                            // told.
                            await FriendService.Instance.RefreshFriendsList();
                            await FriendService.Instance.RefreshPendingFriendsList();
                            await FriendService.Instance.RefreshPendingMyRequestList();
                            await AgendaService.Instance.RefreshList();
                            await UserlogService.Instance.RefreshList();
                            await AppointmentlogService.Instance.RefreshList();

                            if (OnKoppelingEvent != null)
                            {
                                // Listeners learn of the successful coupling before the wait for
                                // the notification hub below.
                                OnKoppelingEvent(true);
                            }

                            UserDialogs.Instance.ShowLoading(Strings.EditCouplings);
                            if (!Preferences._Simulator)
                            {
                                // Outside the simulator, polls RxNotificationHub.isReady up to ten
                                // times, one second apart, so it waits at most about ten seconds.
                                // The update message is sent whether or not the hub became ready.
                                for (int loop = 0; loop < 10; loop++)
                                {
                                    if (RxNotificationHub.isReady)
                                    {
                                        break;
                                    }
                                    else
                                    {
                                        await Task.Delay(1000);
                                    }
                                }
                            }
                            // Sent with the id from GetPatientUniqueId, which now refers to the
                            // patient set above.
                            InstellingenViewKoppelen.SendUserUpdateMsg(AccountService.Instance.GetPatientUniqueId(), false);
                            UserDialogs.Instance.HideLoading();
                        }
                    }
                    else
                    {
                        UserDialogs.Instance.AlertAsync(Strings.InvalidAccountData, Strings.ErrorTitle, Strings.OK);
                    }
                }
                else
                {
                    // Without internet no account is created and _SignUpFailed stays false.
                    DialogService.ShowError(Strings.NoInternetConnection);
                }
            }
            catch (Exception e)
            {
                // Exceptions are reported to Insights and shown to the user. The caller still
                // hides the loading dialog but stays on this page so the input is kept.
                Insights.Report(e);
                _SignUpFailed = true;
                UserDialogs.Instance.HideLoading();
                await UserDialogs.Instance.AlertAsync(e.Message, Strings.ErrorTitle, Strings.OK);
            }
            finally
            {
                // Runs on every path, including exceptions, so a later tap can sign up again.
                _IsBusy = false;
            }
        }

        async Task<bool> CreateAccount(Account account, User user, string pFrom)
        {
            // Returns Register's result unchanged. A false result makes ExecuteSignUpUserCommand
            // show the invalid-account alert.
            return await AccountService.Instance.Register(account, user, pFrom);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Forces a full garbage collection every time the page disappears, including when the
            // help web view is pushed on top of it.
            GC.Collect();
        }

        // Navigeren naar vorige pagina
        public async void InternalReturn()
        {
            // InternalReturn is async void, so callers cannot await it. This guard makes every
            // call after the first a no-op, even if the first pop has not finished yet.
            if (_IsReturning)
            {
                return;
            }
            _IsReturning = true;

            await Navigation.PopAsync();
        }
            
        public void OnConnectPatient(bool pSuccess)
        {
            // Forwards the result unchanged to OnKoppelingEvent, if anything is subscribed.
            ScreensaverPage.Touch();
            if (OnKoppelingEvent != null)
            {
                OnKoppelingEvent(pSuccess);
            }
        }
    }
}
