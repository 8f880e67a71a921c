/*
 * Collects a first name, last name, email address, password and repeated password to register a
 * new care receiver, and builds either a phone layout (CreatePhone with CreateRegistrerenPhone) or
 * a wider layout (Create with CreateRegistreren) once, in the constructor. Both layouts fill the
 * same five entry fields and wire them to the same text-changed handlers, and the public string
 * properties read and write through those fields. The register button runs CheckInputValid, then
 * asks AccountService whether the email is already known, and only then calls
 * ExecuteSignUpUserCommand. That method registers the account, creates a friendship with the new
 * user, makes the user the current patient, refreshes several service lists and raises
 * OnKoppelingEvent. The cancel and back commands leave through InternalReturn, which pops the app
 * navigation stack on the main thread, while _RegistrerenBtnPressed and _IsReturning drop repeated
 * taps during the awaits.
 */
using System;
using System.Threading.Tasks;

using Xamarin.Forms;
using XLabs.Forms.Controls;
using Acr.UserDialogs;
using Xamarin;
using System.Runtime.CompilerServices;

namespace Dementia
{
    /// <summary>
    /// The page builds its whole visual tree in the constructor; OnAppearing adds nothing, so the
    /// layout and any typed values persist for as long as this instance lives.
    /// </summary>
    class RegistrerenZorgontvangerPage : ContentPage
    {
        /// <summary>
        /// Set by InternalReturn before the pop is queued and cleared only after PopAsync
        /// completes, so back or cancel taps in that window are ignored instead of popping a second
        /// page.
        /// </summary>
        private bool _IsReturning = false;
        /// <summary>
        /// Despite the field name, this button is captioned with Strings.CANCEL and leaves the page
        /// through InternalReturn without saving anything.
        /// </summary>
        private RxImageButton OkBtn;
        /// <summary>
        /// Submit button; in both layouts its command validates the form, checks the email with the
        /// server and starts the sign-up.
        /// </summary>
        private RxImageButton RegistrerenBtn;
        /// <summary>
        /// Panel holding the five entry fields inside a scroll view; assigned by CreateRegistreren
        /// or CreateRegistrerenPhone, depending on the layout.
        /// </summary>
        private RxOptionContentView _RegistrerenOptions;

        /// <summary>
        /// Description label inside _RegistrerenText; IsEnabled is false so it only displays text.
        /// </summary>
        private RxLabel _RegisterDesc;
        /// <summary>
        /// The entry fields stay null until one of the Create methods runs, which is why the
        /// properties, handlers and CheckInputValid all test them for null first.
        /// </summary>
        private RxLabelEntry mEntryFirstName;
        private RxLabelEntry mEntryLastName;
        private RxLabelEntry mEntryEmail;
        private RxLabelEntry mEntryPassword;
        private RxLabelEntry mEntryPasswordVerify;

        /// <summary>
        /// Panel that shows the description text; placed to the left of the form in the wide layout
        /// and above it on a phone.
        /// </summary>
        private RxOptionContentView _RegistrerenText;

        /// <summary>
        /// Set at the start of the register command and cleared at its end, so a second tap while
        /// the first attempt is still awaiting returns at once.
        /// </summary>
        private bool _RegistrerenBtnPressed;
        private bool _BackBtnPressed;

        /// <summary>
        /// Raised with true after a completed sign-up and coupling, and with the given argument by
        /// OnConnectPatient; left null, it is simply skipped.
        /// </summary>
        public RxBoolChangedHandler OnKoppelingEvent = null;

        
        /// <summary>
        /// Only assigned in the wide layout, where it holds the two panels in its middle row and
        /// the two buttons in its bottom row.
        /// </summary>
        private Grid DesktopGrid = null;

        /// <summary>
        /// Row currently highlighted by OnSelection; it is kept so that row can be unselected when
        /// another one is chosen.
        /// </summary>
        private CouplingContactViewModel _SelectedItem = null;
        /// <summary>
        /// If TRUE then this page was opened from Mijn Dag page so it needs to go back to this page
        /// </summary>
        private bool _FromMijnDag = false;

        /// <summary>
        /// ExecuteSignUpUserCommand returns at once while this is true and sets it back to false
        /// after each attempt.
        /// </summary>
        private bool _IsBusy = false;

        public RxBoolChangedHandler OnRegisterUser = null;

        /// <summary>
        /// pFromMijnDag defaults to false; only the wide layout's register command reads it, to pop
        /// this page after a valid submission.
        /// </summary>
        public RegistrerenZorgontvangerPage(bool pFromMijnDag = false)
        {
            _FromMijnDag = pFromMijnDag;

            // Title is set before the layout is built because both header types copy it into their
            // own Title.
            Title = Strings.ZorgRegisterHeader;

            // The built-in navigation bar is hidden because each layout draws its own header with
            // a back command.
            NavigationPage.SetHasNavigationBar(this, false);

            // The phone or wide layout is chosen once here, so it does not change if
            // Preferences.IsPhone changes later.
            if (Preferences.IsPhone)
            {
                CreatePhone();
            }
            else
            {
                Create();
            }
        }

        #region Properties
        /// <summary>
        /// If the field does not exist yet, reading gives an empty string (so CheckInputValid
        /// treats it as missing) and writing is dropped with no change notification.
        /// </summary>
        public string FirstName
        {
            get { return mEntryFirstName != null ? mEntryFirstName.ValueText : string.Empty; }
            set
            {
                if (mEntryFirstName != null)
                {
                    mEntryFirstName.ValueText = value;
                    OnPropertyChanged("FirstName");
                }
            }
        }

        /// <summary>
        /// Same pattern as FirstName; the value becomes User.Name in ExecuteSignUpUserCommand.
        /// </summary>
        public string LastName
        {
            get { return mEntryLastName != null ? mEntryLastName.ValueText : string.Empty; }
            set
            {
                if (mEntryLastName != null)
                {
                    mEntryLastName.ValueText = value;
                    OnPropertyChanged("LastName");
                }
            }
        }

        /// <summary>
        /// Used for the server existence check, as the account's Username and Email, and to derive
        /// the profile image URL, so all three get the same text.
        /// </summary>
        public string Email
        {
            get { return mEntryEmail != null ? mEntryEmail.ValueText : string.Empty; }
            set
            {
                if (mEntryEmail != null)
                {
                    mEntryEmail.ValueText = value;
                    OnPropertyChanged("Email");
                }
            }
        }

        /// <summary>
        /// Passed as Account.Password; CheckInputValid requires it to be non-empty and equal to
        /// PasswordVerify.
        /// </summary>
        public string Password
        {
            get { return mEntryPassword != null ? mEntryPassword.ValueText : string.Empty; }
            set
            {
                if (mEntryPassword != null)
                {
                    mEntryPassword.ValueText = value;
                    OnPropertyChanged("Password");
                }
            }
        }

        /// <summary>
        /// Only used for the equality check against Password in CheckInputValid; it is not sent
        /// anywhere.
        /// </summary>
        public string PasswordVerify
        {
            get { return mEntryPasswordVerify != null ? mEntryPasswordVerify.ValueText : string.Empty; }
            set
            {
                if (mEntryPasswordVerify != null)
                {
                    mEntryPasswordVerify.ValueText = value;
                    OnPropertyChanged("PasswordVerify");
                }
            }
        }
        #endregion

        /// <summary>
        /// Builds the wide layout: a header above DesktopGrid, whose middle cell holds the
        /// description and form panels side by side and whose bottom row holds Cancel on the left
        /// and Register on the right.
        /// </summary>
        private void Create()
        {
            DefaultHeader header = new DefaultHeader
            {
                Padding = new Thickness(0, 0),
                RowSpacing = 0,
                ColumnSpacing = 0,
                BackCommand = new Command(
                    (o) =>
                    {
                        // Reports the tap to ScreensaverPage as activity before leaving, as the
                        // other button handlers here do.
                        ScreensaverPage.Touch();
                        InternalReturn();
                    }),
                Title = Title
            };

            double radarSize = ModelSettings.ScaleX(255);
            double micImageWidth = ModelSettings.ScaleY(55);
            double micImageHeight = ModelSettings.ScaleUniform(40);
     
            // BorderRadius is half the standard height truncated to int, e.g. a height of 61 gives
            // 30, which rounds the button ends; TranslationY lifts the button slightly within its
            // row.
            OkBtn = new RxImageButton()
            {
                TranslationY = ModelSettings.ScaleY(-10),
                ButtonColor = RxColors.MENUBUTTON2_BKG_COLOR,
                Text = Strings.CANCEL,
                TextColor = RxColors.MENUBUTTON2_TEXT_COLOR,
                IconOrientation = XLabs.Enums.ImageOrientation.ImageToLeft,
                FontFamily = "DIN-Medium",
                FontSize = RxFonts.FontsizeBtnM,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                BorderColor = RxColors.MENUBUTTON2_BORDER_COLOR,
                BorderWidth = 2,
                BorderRadius = (int)Preferences._StdButtonHeight / 2,
                WidthRequest = Preferences._StdButtonWidth,
                HeightRequest = Preferences._StdButtonHeight,
                IconWidthRequest = Preferences._StdIconSize,
                IconHeightRequest = Preferences._StdIconSize,
                IconSource = RxImageSource.FromFile("icCancel.png"),
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                Command = new Command(
                    (o) =>
                    {
                        ScreensaverPage.Touch();
                        InternalReturn();
                    }),
            };

            // The wide-layout register button shares the cancel button's sizing so the pair lines
            // up in the same grid cell.
            RegistrerenBtn = new RxImageButton()
            {
                TranslationY = ModelSettings.ScaleY(-10),
                BackgroundColor = RxColors.MENUBUTTON2_BKG_COLOR,
                Text = Strings.ZorgRegisterConfirm,
                TextColor = RxColors.MENUBUTTON2_TEXT_COLOR,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                IconOrientation = XLabs.Enums.ImageOrientation.ImageToLeft,
                FontFamily = "DIN-Medium",
                FontSize = RxFonts.FontsizeBtnM,
                BorderColor = RxColors.MENUBUTTON2_BORDER_COLOR,
                BorderWidth = 2,
                BorderRadius = (int)Preferences._StdButtonHeight / 2,
                WidthRequest = Preferences._StdButtonWidth,
                HeightRequest = Preferences._StdButtonHeight,
                IconWidthRequest = Preferences._StdIconSize,
                IconHeightRequest = Preferences._StdIconSize,
                IconSource = RxImageSource.FromFile("icSave.png"),
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
                Command = new Command(
                    async (o) =>
                    {
                        ScreensaverPage.Touch();

                        // Guard against double taps: a tap that arrives while an attempt is still
                        // awaiting leaves here without doing anything.
                        if (_RegistrerenBtnPressed) { return; }
                        _RegistrerenBtnPressed = true;
                        // ScreensaverPage is blocked before validation and the server calls begin.
                        ScreensaverPage.Block();

                        // CheckInputValid marks every failing field, not just the first, so one
                        // tap shows all the problems at once.
                        if (CheckInputValid())
                        {
                            // The loading dialog stays up until one of the two branches below
                            // hides it.
                            UserDialogs.Instance.ShowLoading(Strings.ZorgRegisterConfirm);
                            // The server is asked about the email before anything is created; an
                            // existing account stops the flow with an alert that has the email
                            // formatted into the message.
                            var emailAlreadyInUse = await AccountService.Instance.AccountExists(Email);
                            if (emailAlreadyInUse)
                            {
                                UserDialogs.Instance.HideLoading();
                                UserDialogs.Instance.Alert(string.Format(Strings.ErrorZorgontvangerEmailBekendOpDeServer, Email), Strings.Registreren, Strings.OK);
                            }
                            else
                            {
                                // ExecuteSignUpUserCommand shows its own dialogs and alerts;
                                // HideLoading afterwards closes whichever loading dialog is still
                                // open, including the one it leaves up on early exits.
                                await ExecuteSignUpUserCommand();
                                UserDialogs.Instance.HideLoading();
                            }

                            // Runs after either branch above, so a page opened from Mijn Dag is
                            // popped after any valid submission, including when the email was
                            // already in use.
                            if (_FromMijnDag)
                            {
                                InternalReturn();
                            }
                        }
                        else
                        {
                            // Awaited, so the guard flag stays set until the user dismisses the
                            // alert and taps in the meantime are ignored.
                            await UserDialogs.Instance.AlertAsync(Strings.ErrorGegevensNietCompleet, Strings.Registreren, Strings.OK);
                        }

                        // Clears the guard so the button responds again once the attempt has
                        // finished.
                        _RegistrerenBtnPressed = false;
                    })
            };

            // Must run before the grid is filled because it assigns _RegistrerenOptions and
            // _RegistrerenText; the null checks below skip a panel that was not created.
            CreateRegistreren();
     
            DesktopGrid = new Grid
            {
                ColumnSpacing = 0,
                BackgroundColor = RxColors.DESKTOP_BKG_COLOR,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill
            };
            // Rows: an absolute top gap, one star row for the panels that takes all the remaining
            // height, and an absolute row of ScaleY(80) for the buttons.
            DesktopGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(ModelSettings.ScaleY(20), GridUnitType.Absolute) });
            DesktopGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(ModelSettings.ScaleY(542), GridUnitType.Star) });
            DesktopGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(ModelSettings.ScaleY(80), GridUnitType.Absolute) });
            // Three star columns in proportion Side/2 : Screen − Side : Side/2; for example, a
            // width of 1024 and a side width of 200 give 100 : 824 : 100, so the content is
            // centred.
            DesktopGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(Preferences._DesktopSideWidth / 2, GridUnitType.Star) });
            DesktopGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(Preferences._ScreenWidth - Preferences._DesktopSideWidth, GridUnitType.Star) });
            DesktopGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(Preferences._DesktopSideWidth / 2, GridUnitType.Star) });

            if (_RegistrerenOptions != null)
            {
                // Both panels share cell (1,1); CreateRegistreren gives each half the usable
                // width, aligned Start and End, so they sit side by side rather than overlapping.
                DesktopGrid.Children.Add(_RegistrerenOptions, 1, 1);
            }

            if (_RegistrerenText != null)
            {
                DesktopGrid.Children.Add(_RegistrerenText, 1, 1);
            }


            // Both buttons share cell (1,2) and are kept apart by HorizontalOptions Start for
            // cancel and End for register.
            DesktopGrid.Children.Add(OkBtn, 1, 2);
            DesktopGrid.Children.Add(RegistrerenBtn, 1, 2);

            Grid grid = new Grid
            {
                BackgroundColor = RxColors.DESKTOP_BKG_COLOR,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Start
            };
            // The outer grid has two star rows weighted by ScaleY(126) and ScaleY(642) for the
            // header and the content, in one full-width column.
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(ModelSettings.ScaleY(126), GridUnitType.Star) });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(ModelSettings.ScaleY(642), GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(ModelSettings.ScaleX(1024), GridUnitType.Star) });
            grid.Children.Add(header, 0, 0);
            grid.Children.Add(DesktopGrid, 0, 1);

            Content = grid;
        }

        /// <summary>
        /// Builds the phone layout: a fixed-height header, a scrolling area with the description
        /// above the form, and a fixed-height tab bar at the bottom holding the register button.
        /// </summary>
        private void CreatePhone()
        {
            MobileDefaultHeader header = new MobileDefaultHeader
            {
                Padding = new Thickness(0, 0),
                RowSpacing = 0,
                ColumnSpacing = 0,
                Title = this.Title,
                BackCommand = new Command(
                        (o) =>
                        {
                            ScreensaverPage.Touch();
                            InternalReturn();
                        }),
            };

            // The phone buttons have no border and use the tab colour, with the icon above the
            // caption, so they look like tab bar cells.
            OkBtn = new RxImageButton()
            {
                Padding = Preferences._PaddingSmall,
                BackgroundColor = RxColors.MOBILE_TAB_COLOR,
                BorderWidth = 0,
                BorderRadius = 0,
                Text = Strings.CANCEL,
                TextColor = RxColors.HEADER_TEXT_COLOR,
                FontFamily = "DIN-Regular",
                FontSize = RxFonts.FontsizeBtnM,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.End,

                IconSource = RxImageSource.FromFile("iccancel2.png"),
                IconHeightRequest = ModelSettings.ScaleUniform(50),
                IconWidthRequest = ModelSettings.ScaleUniform(50),
                IconOrientation = XLabs.Enums.ImageOrientation.ImageOnTop,

                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                Command = new Command(
                    (o) =>
                    {
                        ScreensaverPage.Touch();
                        InternalReturn();
                    }),
            };
            // The caption is pushed to the bottom centre so it sits under the top-aligned icon.
            OkBtn.Label.VerticalOptions = LayoutOptions.End;
            OkBtn.Label.HorizontalOptions = LayoutOptions.Center;

            RegistrerenBtn = new RxImageButton()
            {
                Padding = Preferences._PaddingSmall,
                BackgroundColor = RxColors.MOBILE_TAB_COLOR,
                BorderWidth = 0,
                BorderRadius = 0,
                Text = Strings.ZorgRegisterConfirm,
                TextColor = RxColors.HEADER_TEXT_COLOR,
                FontFamily = "DIN-Regular",
                FontSize = RxFonts.FontsizeBtnM,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.End,

                IconSource = RxImageSource.FromFile("icsave2.png"),
                IconHeightRequest = ModelSettings.ScaleUniform(50),
                IconWidthRequest = ModelSettings.ScaleUniform(50),
                IconOrientation = XLabs.Enums.ImageOrientation.ImageOnTop,

                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                Command = new Command(
                    async (o) =>
                    {
                        // Same flow as the wide layout's register command, except that this one
                        // does not pop the page afterwards, even when the page was opened from
                        // Mijn Dag.
                        ScreensaverPage.Touch();

                        // Guard against double taps while an earlier attempt is still awaiting.
                        if (_RegistrerenBtnPressed)
                        {
                            return;
                        }

                        _RegistrerenBtnPressed = true;

                        ScreensaverPage.Block();

                        // Every failing field is marked before the method returns, so the alert
                        // below refers to all of them at once.
                        if (CheckInputValid())
                        {
                            UserDialogs.Instance.ShowLoading(Strings.ZorgRegisterConfirm);
                            // The email is checked with the server before any account is created.
                            var emailAlreadyInUse = await AccountService.Instance.AccountExists(Email);
                            if (emailAlreadyInUse)
                            {
                                UserDialogs.Instance.HideLoading();
                                UserDialogs.Instance.Alert(string.Format(Strings.ErrorZorgontvangerEmailBekendOpDeServer, Email), Strings.Registreren, Strings.OK);
                            }
                            else
                            {
                                // The loading dialog is hidden only after the whole sign-up,
                                // including its list refreshes and any wait on the notification
                                // hub, has finished.
                                await ExecuteSignUpUserCommand();
                                UserDialogs.Instance.HideLoading();
                            }
                        }
                        else
                        {
                            await UserDialogs.Instance.AlertAsync(Strings.ErrorGegevensNietCompleet, Strings.Registreren, Strings.OK);
                        }

                        // Clears the guard so another attempt can start.
                        _RegistrerenBtnPressed = false;
                    })
            };
            RegistrerenBtn.Label.VerticalOptions = LayoutOptions.End;
            RegistrerenBtn.Label.HorizontalOptions = LayoutOptions.Center;

            // Bottom bar: Padding 1 and ColumnSpacing 1 over a slightly darker background leave
            // thin lines between and around its cells that act as separators.
            Grid part1Header = new Grid
            {
                Padding = 1,
                BackgroundColor = RxColors.HEADER_BKG_COLOR.AddLuminosity(-0.05),
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                RowSpacing = 0,
                ColumnSpacing = 1
            };
            // Two equal columns; only the right one gets RegistrerenBtn here, so the left half
            // shows only the bar background.
            part1Header.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            part1Header.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            part1Header.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            part1Header.Children.Add(RegistrerenBtn, 1, 0);

            //---------------------------

            CreateRegistrerenPhone();

            // The description panel is stacked above the form panel at full screen width, and the
            // scroll view below lets both scroll past the fixed header and tab bar.
            StackLayout stackLayout = new StackLayout
            {
                WidthRequest = Preferences.ScreenWidth,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Children = { 
                    _RegistrerenText,
                    _RegistrerenOptions
                    }
            };

            //Extended ScrollView
            ExtendedScrollView scrollView = new ExtendedScrollView
            {
                BackgroundColor = RxColors.DESKTOP_WINDOW2_COLOR,
                VerticalOptions = LayoutOptions.Fill,
                Content = stackLayout
            };

            // Rows: header at _MobileHeaderHeight, the scrolling content in the star row that
            // takes the rest, and the tab bar at _MobileTabHeight.
            Grid grid = new Grid
            {
                RowSpacing = 0,
                ColumnSpacing = 0,
                BackgroundColor = RxColors.DESKTOP_BKG_COLOR,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill
            };
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(Preferences._MobileHeaderHeight, GridUnitType.Absolute) });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(Preferences._MobileTabHeight, GridUnitType.Absolute) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            grid.Children.Add(header, 0, 0);
            grid.Children.Add(scrollView, 0, 1);
            grid.Children.Add(part1Header, 0, 2);
            Content = grid;
        }

        /// <summary>
        /// Creates the wide layout's description panel and form panel; each is (screen width − side
        /// width − padding) × 0.5 wide, e.g. (1024 − 200 − 20) × 0.5 = 402.
        /// </summary>
        private void CreateRegistreren()
        {
            _RegisterDesc = new RxLabel
            {
                IsEnabled = false,
                Text = Strings.ZorgRegisterDesc,
                TextColor = RxColors.DESKTOP_TEXT_COLOR,
                FontFamily = "DIN-Regular",
                FontSize = RxFonts.FontsizeL,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Start,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Start
            };
            Strings.ConvertToFormatText(_RegisterDesc);

            // HorizontalOptions Start puts this panel in the left half of the shared grid cell.
            _RegistrerenText = new RxOptionContentView
            {
                BackgroundColor = RxColors.TABLE_COLOM1_COLOR,
                TitleText = Strings.ZorgRegisterTitle1,
                TitleColor = RxColors.TABLE_COLOM2_COLOR,
                TitleTextColor = RxColors.DESKTOP_TEXT_COLOR,

                WidthRequest = (Preferences._ScreenWidth - Preferences._DesktopSideWidth - Preferences._Padding) * 0.5,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Fill,
                ContentPadding = Preferences._Padding,
                ContentView = _RegisterDesc
            };

            // Each entry's OnTextChanged handler clears the red marking that CheckInputValid puts
            // on that field's label.
            mEntryFirstName = new RxLabelEntry()
            {
                Text = Strings.ZorgFirstname,
                ValueText = string.Empty,
                Placeholder = Strings.EntryZorgFirstname,
                TextColor = RxColors.DESKTOP_TEXT_COLOR,
                FontFamily = "DIN-Medium",
                FontSize = RxFonts.FontsizeMPlus,
                FontFamilyEntry = "DIN-Regular",
                FontSizeEntry = RxFonts.FontsizeMPlus,
                Orientation = XLabs.Enums.ImageOrientation.ImageOnBottom,
                WidthRequest = ModelSettings.ScaleX(380),
                ValueHeightRequest = RxFonts.LabelSizeMPlus,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Start,
                OnTextChanged = OnFirstNameChangedEvent
            };

            mEntryLastName = new RxLabelEntry()
            {
                Text = Strings.ZorgLastname,
                ValueText = string.Empty,
                Placeholder = Strings.EntryZorgLastname,
                TextColor = RxColors.DESKTOP_TEXT_COLOR,
                FontFamily = "DIN-Medium",
                FontSize = RxFonts.FontsizeMPlus,
                FontFamilyEntry = "DIN-Regular",
                FontSizeEntry = RxFonts.FontsizeMPlus,
                Orientation = XLabs.Enums.ImageOrientation.ImageOnBottom,
                WidthRequest = ModelSettings.ScaleX(380),
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Start,
                OnTextChanged = OnLastNameChangedEvent
            };

            // Keyboard.Email requests the email keyboard; the typed text is lower-cased by
            // OnEmailChangedEvent.
            mEntryEmail = new RxLabelEntry()
            {
                Text = Strings.ZorgEmailAddres,
                ValueText = string.Empty,
                Placeholder = Strings.EntryZorgEmail,
                Keyboard = Keyboard.Email,
                TextColor = RxColors.DESKTOP_TEXT_COLOR,
                FontFamily = "DIN-Medium",
                FontSize = RxFonts.FontsizeMPlus,
                FontFamilyEntry = "DIN-Regular",
                FontSizeEntry = RxFonts.FontsizeMPlus,
                Orientation = XLabs.Enums.ImageOrientation.ImageOnBottom,
                WidthRequest = ModelSettings.ScaleX(380),
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Start,
                OnTextChanged = OnEmailChangedEvent
            };

            // IsPassword masks the typed characters; the same applies to the repeat field below.
            mEntryPassword = new RxLabelEntry()
            {
                Text = Strings.ZorgPassword,
                ValueText = string.Empty,
                Placeholder = Strings.EntryZorgPassword,
                IsPassword = true,
                TextColor = RxColors.DESKTOP_TEXT_COLOR,
                FontFamily = "DIN-Medium",
                FontSize = RxFonts.FontsizeMPlus,
                FontFamilyEntry = "DIN-Regular",
                FontSizeEntry = RxFonts.FontsizeMPlus,
                Orientation = XLabs.Enums.ImageOrientation.ImageOnBottom,
                WidthRequest = ModelSettings.ScaleX(380),
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Start,
                OnTextChanged = OnPasswordChangedEvent
            };

            mEntryPasswordVerify = new RxLabelEntry()
            {
                Text = Strings.ZorgPasswordVerify,
                ValueText = string.Empty,
                Placeholder = Strings.EntryZorgPasswordVerify,
                IsPassword = true,
                TextColor = RxColors.DESKTOP_TEXT_COLOR,
                FontFamily = "DIN-Medium",
                FontSize = RxFonts.FontsizeMPlus,
                FontFamilyEntry = "DIN-Regular",
                FontSizeEntry = RxFonts.FontsizeMPlus,
                Orientation = XLabs.Enums.ImageOrientation.ImageOnBottom,
                WidthRequest = ModelSettings.ScaleX(380),
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Start,
                OnTextChanged = OnPasswordVerifyChangedEvent
            };

            // The Next links give the tab order first name, last name, email, password, repeat
            // password.
            mEntryFirstName.Next = mEntryLastName;
            mEntryLastName.Next = mEntryEmail;
            mEntryEmail.Next = mEntryPassword;
            mEntryPassword.Next = mEntryPasswordVerify;
            // The last field has no Next, so completing it only drops focus instead of moving on.
            mEntryPasswordVerify.Entry.Completed += delegate (object sender, EventArgs e)
            {
                mEntryPasswordVerify.Entry.Unfocus();
            };

            string url = Preferences.RegisterMoreInformationUrl;

            if (Preferences._IOS)
            {
            }
            else
            {
                url += "&Q=0&F=0";
            }

            // HorizontalOptions End puts the form in the right half of the same grid cell as the
            // description panel.
            _RegistrerenOptions = new RxOptionContentView
            {
                BackgroundColor = RxColors.TABLE_COLOM1_COLOR,
                TitleText = Strings.ZorgRegisterTitle2,
                TitleColor = RxColors.TABLE_COLOM2_COLOR,
                TitleTextColor = RxColors.DESKTOP_TEXT_COLOR,

                WidthRequest = (Preferences._ScreenWidth - Preferences._DesktopSideWidth - Preferences._Padding) * 0.5,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Fill,

                ContentView = new ExtendedScrollView
                {
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                    Content = new StackLayout
                    {
                        VerticalOptions = LayoutOptions.Fill,
                        Children = { mEntryFirstName, mEntryLastName, mEntryEmail, mEntryPassword, mEntryPasswordVerify }
                    }
                }
            };


        }

        /// <summary>
        /// Builds the same five fields as CreateRegistreren, but with full-width panels, centred
        /// titles, a larger entry font and no fixed widths, and wires them to the same handlers.
        /// </summary>
        private void CreateRegistrerenPhone()
        {
            _RegisterDesc = new RxLabel
            {
                IsEnabled = false,
                Text = Strings.ZorgRegisterDesc,
                TextColor = RxColors.DESKTOP_TEXT_COLOR,
                FontFamily = "DIN-Regular",
                FontSize = RxFonts.FontsizeL,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Start,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Start
            };
            Strings.ConvertToFormatText(_RegisterDesc);

            // No WidthRequest here: the panel fills the stack, which is set to the screen width.
            _RegistrerenText = new RxOptionContentView
            {
                BackgroundColor = RxColors.TABLE_COLOM1_COLOR,
                TitleText = Strings.ZorgRegisterTitle1,
                TitleColor = RxColors.TABLE_COLOM2_COLOR,
                TitleTextColor = RxColors.DESKTOP_TEXT_COLOR,
                HorizontalTitleAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                ContentPadding = Preferences._Padding,
                ContentView = _RegisterDesc
            };

            mEntryFirstName = new RxLabelEntry()
            {
                Text = Strings.ZorgFirstname,
                ValueText = string.Empty,
                Placeholder = Strings.EntryZorgFirstname,
                TextColor = RxColors.DESKTOP_TEXT_COLOR,
                FontFamily = "DIN-Medium",
                FontSize = RxFonts.FontsizeMPlus,
                FontFamilyEntry = "DIN-Regular",
                FontSizeEntry = RxFonts.FontsizeL,
                Orientation = XLabs.Enums.ImageOrientation.ImageOnBottom,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                OnTextChanged = OnFirstNameChangedEvent
            };

            mEntryLastName = new RxLabelEntry()
            {
                Text = Strings.ZorgLastname,
                ValueText = string.Empty,
                Placeholder = Strings.EntryZorgLastname,
                TextColor = RxColors.DESKTOP_TEXT_COLOR,
                FontFamily = "DIN-Medium",
                FontSize = RxFonts.FontsizeMPlus,
                FontFamilyEntry = "DIN-Regular",
                FontSizeEntry = RxFonts.FontsizeL,
                Orientation = XLabs.Enums.ImageOrientation.ImageOnBottom,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Start,
                OnTextChanged = OnLastNameChangedEvent
            };

            mEntryEmail = new RxLabelEntry()
            {
                Text = Strings.ZorgEmailAddres,
                ValueText = string.Empty,
                Placeholder = Strings.EntryZorgEmail,
                Keyboard = Keyboard.Email,
                TextColor = RxColors.DESKTOP_TEXT_COLOR,
                FontFamily = "DIN-Medium",
                FontSize = RxFonts.FontsizeMPlus,
                FontFamilyEntry = "DIN-Regular",
                FontSizeEntry = RxFonts.FontsizeL,
                Orientation = XLabs.Enums.ImageOrientation.ImageOnBottom,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Start,
                OnTextChanged = OnEmailChangedEvent
            };

            mEntryPassword = new RxLabelEntry()
            {
                Text = Strings.ZorgPassword,
                ValueText = string.Empty,
                Placeholder = Strings.EntryZorgPassword,
                IsPassword = true,
                TextColor = RxColors.DESKTOP_TEXT_COLOR,
                FontFamily = "DIN-Medium",
                FontSize = RxFonts.FontsizeMPlus,
                FontFamilyEntry = "DIN-Regular",
                FontSizeEntry = RxFonts.FontsizeL,
                Orientation = XLabs.Enums.ImageOrientation.ImageOnBottom,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Start,
                OnTextChanged = OnPasswordChangedEvent
            };

            mEntryPasswordVerify = new RxLabelEntry()
            {
                Text = Strings.ZorgPasswordVerify,
                ValueText = string.Empty,
                Placeholder = Strings.EntryZorgPasswordVerify,
                IsPassword = true,
                TextColor = RxColors.DESKTOP_TEXT_COLOR,
                FontFamily = "DIN-Medium",
                FontSize = RxFonts.FontsizeMPlus,
                FontFamilyEntry = "DIN-Regular",
                FontSizeEntry = RxFonts.FontsizeL,
                Orientation = XLabs.Enums.ImageOrientation.ImageOnBottom,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Start,
                OnTextChanged = OnPasswordVerifyChangedEvent
            };

            // Same tab order as the wide layout; completing the repeat field drops focus.
            mEntryFirstName.Next = mEntryLastName;
            mEntryLastName.Next = mEntryEmail;
            mEntryEmail.Next = mEntryPassword;
            mEntryPassword.Next = mEntryPasswordVerify;
            mEntryPasswordVerify.Entry.Completed += delegate (object sender, EventArgs e)
            {
                mEntryPasswordVerify.Entry.Unfocus();
            };

            _RegistrerenOptions = new RxOptionContentView
            {
                BackgroundColor = RxColors.TABLE_COLOM1_COLOR,
                TitleText = Strings.ZorgRegisterTitle2,
                TitleColor = RxColors.TABLE_COLOM2_COLOR,
                TitleTextColor = RxColors.DESKTOP_TEXT_COLOR,

                HorizontalTitleAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,

                ContentView = new ExtendedScrollView
                {
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                    Content = new StackLayout
                    {
                        VerticalOptions = LayoutOptions.Fill,
                        Children =
                        {
                            mEntryFirstName, mEntryLastName, mEntryEmail, mEntryPassword, mEntryPasswordVerify,
                            new ContentView{HeightRequest = Preferences._PaddingLarge}
                        }
                    }
                }
            };
        }

        /// <summary>
        /// Resets the label to its normal colour and text, undoing the red " *" marking from
        /// CheckInputValid as soon as the field changes.
        /// </summary>
        private void OnFirstNameChangedEvent(string pText)
        {
            if (mEntryFirstName != null)
            {
                mEntryFirstName.TextColor = RxColors.DESKTOP_TEXT_COLOR;
                mEntryFirstName.Text = Strings.ZorgFirstname;
            }
        }

        /// <summary>
        /// Same reset for the last name label.
        /// </summary>
        private void OnLastNameChangedEvent(string pText)
        {
            if (mEntryLastName != null)
            {
                mEntryLastName.TextColor = RxColors.DESKTOP_TEXT_COLOR;
                mEntryLastName.Text = Strings.ZorgLastname;
            }
        }

        private void OnEmailChangedEvent(string pText)
        {
            if (mEntryEmail != null)
            {
                mEntryEmail.TextColor = RxColors.DESKTOP_TEXT_COLOR;
                mEntryEmail.Text = Strings.ZorgEmailAddres;
                // If writing ValueText raises the change again, the second pass produces the same
                // lower-case text, so the value settles.
                mEntryEmail.ValueText = pText.ToLower();
            }
        }

        /// <summary>
        /// Reset for the password label; this also undoes the marking left after a mismatch once
        /// the user types again.
        /// </summary>
        private void OnPasswordChangedEvent(string pText)
        {
            if (mEntryPassword != null)
            {
                mEntryPassword.TextColor = RxColors.DESKTOP_TEXT_COLOR;
                mEntryPassword.Text = Strings.ZorgPassword;
            }
        }

        /// <summary>
        /// Reset for the repeat password label.
        /// </summary>
        private void OnPasswordVerifyChangedEvent(string pText)
        {
            if (mEntryPasswordVerify != null)
            {
                mEntryPasswordVerify.TextColor = RxColors.DESKTOP_TEXT_COLOR;
                mEntryPasswordVerify.Text = Strings.ZorgPasswordVerify;
            }
        }

        private bool IsValidEmail(string pStr)
        {
            try
            {
                // A new Regex is built on every call; group 1 captures the part before '@', which
                // is what gets logged on success.
                System.Text.RegularExpressions.Regex reg = new System.Text.RegularExpressions.Regex(@"^([\w\.\-]+)@([\w\-]+)((\.(\w){2,})+)$");
                System.Text.RegularExpressions.Match match = reg.Match(pStr);
                if (match.Success)
                    System.Console.WriteLine("match results: " + match.Groups[1].Value);
                else
                    System.Console.WriteLine("match failed ");

                return match.Success;
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("Exception: " + ex.ToString());
                // Fallback used only if the regex throws: it accepts any text whose first '@' is
                // neither the first nor the last character, so "x@y" passes here although the
                // pattern rejects it.
                return pStr.Contains("@") && pStr.IndexOf('@') > 0 && pStr.IndexOf('@') < pStr.Length - 1;
            }
        }

        /// <summary>
        /// Checks every field without stopping at the first failure; each failing field's label
        /// turns red with " *" appended, and the result is true only when no check failed.
        /// </summary>
        private bool CheckInputValid()
        {
            bool ret = true;

            // A field that exists but is empty fails, and so does a missing field, because the
            // property then returns an empty string.
            if (string.IsNullOrEmpty(FirstName))
            {
                if (mEntryFirstName != null)
                {
                    mEntryFirstName.TextColor = Color.Red;
                    mEntryFirstName.Text = Strings.ZorgFirstname + " *";
                }
                ret = false;
            }

            if (string.IsNullOrEmpty(LastName))
            {
                if (mEntryLastName != null)
                {
                    mEntryLastName.TextColor = Color.Red;
                    mEntryLastName.Text = Strings.ZorgLastname + " *";
                }
                ret = false;
            }

            if (string.IsNullOrEmpty(Email))
            {
                if (mEntryEmail != null)
                {
                    mEntryEmail.TextColor = Color.Red;
                    mEntryEmail.Text = Strings.ZorgEmailAddres + " *";
                }
                ret = false;
            }
            else if (!IsValidEmail(Email))
            {
                if (mEntryEmail != null)
                {
                    mEntryEmail.TextColor = Color.Red;
                    mEntryEmail.Text = Strings.ZorgEmailAddres + " *";
                }
                ret = false;

                System.Console.WriteLine("is valid: " + ret);
            }

            // The password empty check runs before the mismatch check below, so its red marking is
            // what that check later sees.
            if (string.IsNullOrEmpty(Password))
            {
                if (mEntryPassword != null)
                {
                    mEntryPassword.TextColor = Color.Red;
                    mEntryPassword.Text = Strings.ZorgPassword + " *";
                }
                ret = false;
            }

            if (string.IsNullOrEmpty(PasswordVerify))
            {
                if (mEntryPasswordVerify != null)
                {
                    mEntryPasswordVerify.TextColor = Color.Red;
                    mEntryPasswordVerify.Text = Strings.ZorgPasswordVerify + " *";
                }
                ret = false;
            }
            else if (PasswordVerify.CompareTo(Password) != 0)
            {
                // The password field is skipped when it is already red, e.g. when it was flagged
                // as empty above, where clearing would change nothing.
                if (mEntryPassword != null && mEntryPassword.TextColor != Color.Red)
                {
                    mEntryPassword.ValueText = string.Empty;
                    mEntryPassword.TextColor = Color.Red;
                    mEntryPassword.Text = Strings.ZorgPassword + " *";
                }
                if (mEntryPasswordVerify != null)
                {
                    mEntryPasswordVerify.ValueText = string.Empty;
                    mEntryPasswordVerify.TextColor = Color.Red;
                    mEntryPasswordVerify.Text = Strings.ZorgPasswordVerify + " *";
                }

                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// List selection handler: entries that are not CouplingContactViewModel are ignored, the
        /// previous row is unselected when another is chosen, and only a row whose _Item is
        /// non-null becomes the new selection.
        /// </summary>
        private void OnSelection(object sender, SelectedItemChangedEventArgs e)
        {
            CouplingContactViewModel item = e.SelectedItem as CouplingContactViewModel;

            if (item == null)
                return;

            ScreensaverPage.Touch();

            // Tapping the row that is already selected neither unselects nor reselects it.
            if (_SelectedItem != null && _SelectedItem != item)
            {
                _SelectedItem.Unselect();
            }

            // If the new row's _Item is null, the previous row has already been unselected above,
            // but _SelectedItem still refers to it.
            if (item._Item != null && _SelectedItem != item)
            {
                _SelectedItem = item;
                _SelectedItem.Select();
            }

            ((ListView)sender).SelectedItem = null;
        }

        /// <summary>
        /// Passes the account to AccountService.LoginTmp and returns its bool result unchanged.
        /// </summary>
        private async Task<bool> SignIn(Account pAccount)
        {
            var response = await AccountService.Instance.LoginTmp(pAccount);

            return response;
        }

        /// <summary>
        /// Registers the account, then on success creates the friendship, makes the new user the
        /// current patient, refreshes the lists and signals listeners. Failures show an alert here,
        /// but the final loading dialog is hidden by the caller.
        /// </summary>
        async Task ExecuteSignUpUserCommand()
        {
            try
            {
                if (_IsBusy)
                {
                    return;
                }

                {
                    // This sets ApplicationType on the shared AccountService instance, and the
                    // change remains in effect after this method; the role string is that enum
                    // value's name.
                    AccountService.Instance.ApplicationType = TApplicationType.PATIENT;

                    string role = AccountService.Instance.ApplicationType.ToString();

                    // The profile image URL is derived from the email by GravatarService, and
                    // Birthday is set to the current time.
                    User user = new User
                    {
                        Firstname = FirstName,
                        Name = LastName,
                        ProfileImage = GravatarService.CalculateUrl(Email),
                        Role = role,
                        Birthday = DateTime.Now,
                    };

                    // The email serves as both Username and Email, and UserId is read from user.Id
                    // right after the User is built, so it links correctly only if User has its Id
                    // by then.
                    Account account = new Account
                    {
                        Username = Email,
                        Password = Password,
                        Email = Email,
                        UserId = user.Id,
                    };

                    try
                    {
                        // This loading dialog comes from DialogService, while the other dialogs on
                        // this page use UserDialogs directly.
                        DialogService.ShowLoading(Strings.CreatingAccount);

                        {
                            // Without internet nothing is sent and only an error is shown.
                            if (ModelSettings.HasInternet)
                            {
                                // The third argument is the email of the account currently signed
                                // in to AccountService, passed to Register as pFrom.
                                bool accountGemaakt = await CreateAccount(account, user, AccountService.Instance.Account.Email);

                                if (accountGemaakt)
                                {
                                    // create friendship
                                    bool friendShipIsMade = await FriendService.Instance.CreateFriendshipByUserId(user.Id);
                                    // Both conditions must hold; if either fails after the account
                                    // was created, nothing else happens here and no alert is
                                    // shown.
                                    if (FriendService.Instance.ErrorCode == string.Empty && friendShipIsMade) // all is made.
                                    {
                                        // Switches the loading text and waits 100 ms before the
                                        // user updates start.
                                        UserDialogs.Instance.ShowLoading(Strings.EditCouplings);
                                        await Task.Delay(100);

                                        // The new user becomes the current patient, the signed-in
                                        // user's Patient reference and MomentUser;
                                        // UpdateCurrentUser then saves the signed-in user.
                                        AccountService.Instance.Patient = user;
                                        AccountService.Instance.User.Patient = user.Id;
                                        AccountService.Instance.MomentUser = user;
                                        await AccountService.Instance.UpdateCurrentUser();
                                        // A patient without a Mantelzorger gets the signed-in
                                        // user's Id and is saved with Update; a user that already
                                        // has one is left as is.
                                        if (user.IsPatient && string.IsNullOrEmpty(user.Mantelzorger))
                                        {
                                            user.Mantelzorger = AccountService.Instance.User.Id;
                                            // update patient
                                            await AccountService.Instance.Update(user);
                                        }

                                        AccountService.Instance.RegisterTags(false);

                                        //
                                        // Refresh all data
                                        //
                                        await FriendService.Instance.RefreshFriendsList();
                                        // The refreshes are awaited one after another, so the
                                        // total wait is the sum of all six calls.
                                        await FriendService.Instance.RefreshPendingFriendsList();
                                        await FriendService.Instance.RefreshPendingMyRequestList();
                                        await AgendaService.Instance.RefreshList();
                                        await UserlogService.Instance.RefreshList();
                                        await AppointmentlogService.Instance.RefreshList();

                                        // Listeners are told about the coupling after the lists
                                        // are refreshed but before the wait on the notification
                                        // hub below.
                                        if (OnKoppelingEvent != null)
                                        {
                                            OnKoppelingEvent(true);
                                        }

                                        //
                                        // Update user
                                        //
                                        UserDialogs.Instance.ShowLoading(Strings.EditCouplings);
                                        // On a device, RxNotificationHub.isReady is polled up to
                                        // 10 times, one second apart, so the wait is at most about
                                        // 10 seconds; the update below is sent whether or not the
                                        // hub became ready.
                                        if (!Preferences._Simulator)
                                        {
                                            for (int i = 0; i < 10; i++)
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

                                        // Sends the user update message for the current patient's
                                        // unique id.
                                        InstellingenViewKoppelen.SendUserUpdateMsg(AccountService.Instance.GetPatientUniqueId(), false);

                                        UserDialogs.Instance.HideLoading();
                                    }
                                }
                                else
                                {
                                    // Register returned false, so the entered data is reported as
                                    // invalid account data.
                                    UserDialogs.Instance.Alert(Strings.InvalidAccountData, Strings.ErrorTitle, Strings.OK);
                                }
                            }
                            else
                            {
                                DialogService.ShowError(Strings.NoInternetConnection);
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // Any failure during creation or coupling is reported to Insights and shown
                        // to the user as a general error. The caller hides the loading dialog.
                        Insights.Report(e);
                        UserDialogs.Instance.Alert(Strings.ErrorAndTryAgain, Strings.ErrorTitle, Strings.OK);
                    }

                    // Reached after success, after a failed check and after a caught exception,
                    // since the catch above does not rethrow.
                    _IsBusy = false;
                }
            }
            finally
            {
            }
        }

        /// <summary>
        /// Forwards to AccountService.Register with the given sender email and returns its bool
        /// unchanged.
        /// </summary>
        private async Task<bool> CreateAccount(Account account, User user, string pFrom)
        {
            var response = await AccountService.Instance.Register(account, user, pFrom);
            return response;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Requests a full garbage collection every time the page disappears, which also
            // happens when another page is pushed on top of it.
            GC.Collect();
        }

        /// <summary>
        /// async void, so callers cannot await it; the guard is set synchronously, and the pop runs
        /// later on the main thread through the app-wide navigation, removing whichever page is on
        /// top of that stack.
        /// </summary>
        public async void InternalReturn()
        {
            try
            {
                if (_IsReturning)
                {
                    return;
                }
                // Set before the pop is queued so a second tap arriving before the main-thread
                // work starts is already rejected.
                _IsReturning = true;
                // Back to menu (or EditProfile)
                Device.BeginInvokeOnMainThread(
                    async () =>
                {
                    await App.Instance.Navigation.Navigation.PopAsync();
                    // Cleared only after the pop completes, which re-enables returning if this
                    // instance is shown again.
                    _IsReturning = false;
                });
            }
            finally
            {
            }
        }

        /// <summary>
        /// Reports the activity to ScreensaverPage and passes pSuccess on to OnKoppelingEvent when
        /// a listener is attached.
        /// </summary>
        public void OnConnectPatient(bool pSuccess)
        {
            ScreensaverPage.Touch();

            if (OnKoppelingEvent != null)
            {
                OnKoppelingEvent(pSuccess);
            }
        }
    }
}
