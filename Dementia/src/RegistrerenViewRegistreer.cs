/*
 * Builds a two-column sign-up view: five chained text entries on the left, and on the right a
 * title, an explanation and three buttons. Each of the two register buttons runs the same steps.
 * It validates every field with CheckInputValid, asks AccountService whether the e-mail is already
 * known, sets the global application type and Role, then awaits ExecuteSignUpUserCommand. That
 * method registers the account, signs in with it and, only if both succeed, invokes
 * OnRegisterUser(true). The field properties read and write the entries' ValueText, while the
 * text-changed handlers undo the red " *" marking that validation puts on the labels.
 */
using System;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Newtonsoft.Json;

using Xamarin.Forms;
using XLabs.Forms.Controls;


using Xamarin;

//------------------------------------------------------------------------------
namespace Dementia
{
    internal class RegistrerenViewRegistreer : RegistrerenPageView
    {
        /// <summary>
        /// The five entries are assigned once in the constructor and never replaced, so the null
        /// checks in the properties and handlers only guard calls made before the constructor has
        /// assigned them.
        /// </summary>
        private RxLabelEntry mEntryFirstName;
        private RxLabelEntry mEntryLastName;
        private RxLabelEntry mEntryEmail;
        private RxLabelEntry mEntryPassword;
        private RxLabelEntry mEntryPasswordVerify;
        /// <summary>
        /// Backing field for Role; it stays null until a register button passes validation and the
        /// e-mail check, and it then holds the name of the chosen application type.
        /// </summary>
        private string mRole;
        /// <summary>
        /// Per-button busy flags: each is set at the start of its button's command and cleared at
        /// the end, so a second tap on the same button while the first is still awaiting returns at
        /// once. The two flags are independent, so both buttons can be in flight together; _IsBusy
        /// then stops the second sign-up.
        /// </summary>
        private bool _RegistrerenZorgontvanger;
        private bool _RegistrerenMantelzorger;
        /// <summary>
        /// Guards ExecuteSignUpUserCommand so only one sign-up runs at a time, whichever button
        /// started it.
        /// </summary>
        private bool _IsBusy;
        /// <summary>
        /// Raised with true only after the account is created and the sign-in with it succeeds;
        /// this class never raises it with false.
        /// </summary>
        public RxBoolChangedHandler OnRegisterUser;

        public RegistrerenViewRegistreer()
        {
            // One auto-height row and two star columns of equal weight (50 and 50), so each column
            // gets half of the available width: left for the entries, right for the text and
            // buttons.
            Grid lGrid = new Grid
            {
                RowSpacing = 0,
                ColumnSpacing = 0,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Start,
                RowDefinitions =
                {
                    new RowDefinition {Height = GridLength.Auto}
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition {Width = new GridLength (50, GridUnitType.Star)},
                    new ColumnDefinition {Width = new GridLength (50, GridUnitType.Star)}
                }
            }; // Grid

            // Care-receiver register button; in the right column it is placed below okButton2.
            // Sizes go through ScaleUniform so they follow the device scale.
            RxImageButton2 okButton = new RxImageButton2()
            {
                ButtonColor      = RxColors.MENUBUTTON1_BKG_COLOR,
                WidthRequest     = ModelSettings.ScaleUniform(250),
                HeightRequest    = ModelSettings.ScaleUniform(60),
                Text             = Strings.RegisterAsCarereceiver,
                TextColor        = RxColors.MENUBUTTON1_TEXT_COLOR,
                FontFamily       = "DIN-Medium",
                FontSize         = RxFonts.FontsizeBtnM,
                LineBreakMode    = LineBreakMode.WordWrap,
                BorderWidth      = 0,
                BorderRadius     = ModelSettings.ScaleUniform(55) / 2,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment   = TextAlignment.Center,
                HorizontalOptions =LayoutOptions.CenterAndExpand,
                VerticalOptions   = LayoutOptions.EndAndExpand
            };
            // Command for the care-receiver registration: validate, check the e-mail on the
            // server, set PATIENT as the type, then sign up.
            okButton.Command = new Command(async () =>
            {
                if (_RegistrerenZorgontvanger)
                {
                    return;
                }

                // Set before the first await, so a tap that arrives while the server call or
                // sign-up is pending sees the flag and returns.
                _RegistrerenZorgontvanger = true;

                // Called on every tap that gets past the guard, before validation and whether or
                // not the input turns out valid.
                ScreensaverPage.Block();

                // CheckInputValid checks all fields rather than stopping at the first failure, so
                // every incomplete field is marked red at once.
                if (CheckInputValid())
                {
                    UserDialogs.Instance.ShowLoading(Strings.Registreren);

                    // Do a web request and check the e-mail adres.
                    // If the user already exists on the server, the we cannot continue
                    var lExists = await AccountService.Instance.AccountExists(Email);
                    // An existing account stops the flow here: the loading indicator is hidden
                    // first and the alert is awaited, and ApplicationType and Role are left
                    // unchanged.
                    if (lExists)
                    {
                        UserDialogs.Instance.HideLoading();
                        await UserDialogs.Instance.AlertAsync(string.Format(Strings.ErrorEmailBekendOpDeServer, Email), Strings.Aanmelden, Strings.OK);
                    }
                    else
                    {
                        // ApplicationType is set globally before the sign-up runs, so it keeps
                        // this value even if the sign-up later fails. Role becomes the enum member
                        // name, here "PATIENT".
                        ModelSettings.ApplicationType = TApplicationType.PATIENT;
                        Role = ModelSettings.ApplicationType.ToString();

                        // ExecuteSignUpUserCommand shows its own DialogService indicator; the
                        // UserDialogs indicator from the start of this command is hidden only
                        // after the sign-up has finished.
                        await ExecuteSignUpUserCommand();
                        UserDialogs.Instance.HideLoading();
                    }
                }
                else
                {
                    // The invalid fields are already marked red by CheckInputValid; this alert
                    // only reports that the data is incomplete.
                    await UserDialogs.Instance.AlertAsync(Strings.ErrorGegevensNietCompleet, Strings.Aanmelden, Strings.OK);
                }

                // Cleared only after all awaited steps are done, which re-enables this button.
                _RegistrerenZorgontvanger = false;
            }); // RegistrerenZorgontvanger

            // Caregiver register button, listed first in the right column. Apart from its text
            // colour it is styled like okButton.
            RxImageButton2 okButton2 = new RxImageButton2()
            {
                ButtonColor      = RxColors.MENUBUTTON1_BKG_COLOR,
                WidthRequest     = ModelSettings.ScaleUniform(250),
                HeightRequest    = ModelSettings.ScaleUniform(60),
                Text             = Strings.RegisterAsCaretaker,
                TextColor        = RxColors.HEADER_TEXT_COLOR,
                FontFamily       = "DIN-Medium",
                FontSize         = RxFonts.FontsizeBtnM,
                LineBreakMode    = LineBreakMode.WordWrap,
                BorderWidth      = 0,
                BorderRadius     = ModelSettings.ScaleUniform(55) / 2,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment   = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions   = LayoutOptions.EndAndExpand
            };
            // Same flow as okButton's command, but with its own busy flag and MANTELZORGER as the
            // application type.
            okButton2.Command = new Command(async (pObject) =>
            {
                if (_RegistrerenMantelzorger)
                {
                    return;
                }

                _RegistrerenMantelzorger = true;

                ScreensaverPage.Block();

                if (CheckInputValid())
                {
                    UserDialogs.Instance.ShowLoading(Strings.Registreren);

                    // Do a web request and check the e-mail adres.
                    // If the user already exists on the server, the we cannot continue
                    var lExists = await AccountService.Instance.AccountExists(Email);
                    if (lExists)
                    {
                        UserDialogs.Instance.HideLoading();
                        await UserDialogs.Instance.AlertAsync(string.Format(Strings.ErrorEmailBekendOpDeServer, Email), Strings.Aanmelden, Strings.OK);
                    }
                    else
                    {
                        // Role becomes "MANTELZORGER", the enum member name.
                        ModelSettings.ApplicationType = TApplicationType.MANTELZORGER;
                        Role = ModelSettings.ApplicationType.ToString();

                        await ExecuteSignUpUserCommand();
                        UserDialogs.Instance.HideLoading();
                    }
                }
                else
                {
                    await UserDialogs.Instance.AlertAsync(Strings.ErrorGegevensNietCompleet, Strings.Aanmelden, Strings.OK);
                }
              
                _RegistrerenMantelzorger = false;
            }); // okButton2

            // The URL is computed once here and captured by the help button's command. On non-iOS
            // platforms "&Q=0&F=0" is appended with '&', which assumes the stored URL already
            // contains a query string.
            string lUrl = Preferences.RegisterMoreInformationUrl;
            if (!Preferences._IOS)
            {
                lUrl += "&Q=0&F=0";
            }

            // Add help button here
            var helpButton = new Button {
                Text = Strings.RegistrerenHelp,
                FontFamily = "DIN-Medium",
                FontSize = RxFonts.FontsizeBtnM,
                BackgroundColor = RxColors.MENUBUTTON2_BKG_COLOR,
                TextColor = RxColors.MENUBUTTON2_TEXT_COLOR,
                BorderWidth = 2,
                BorderRadius = ModelSettings.ScaleUniform(55) / 2,
                BorderColor = RxColors.MENUBUTTON2_BORDER_COLOR,
                WidthRequest = ModelSettings.ScaleUniform(223),
                HeightRequest = ModelSettings.ScaleUniform(55),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.EndAndExpand,
                Command = new Command(async (pObject) => 
                {
                    // Push the Kiosk page
                    ScreensaverPage.Block();
                    // The indicator has empty text; the 100 ms delay runs before the kiosk page is
                    // built, so the indicator shows while the page is created and pushed.
                    UserDialogs.Instance.ShowLoading(string.Empty);
                    await Task.Delay(100);
                    var page = new RxKioskWebViewPage(Strings.InfoTitle, lUrl);
                    // Passes false to the new page header's HideShowHelp before the page is
                    // pushed.
                    page._Header.HideShowHelp(false);
                    await this.Navigation.PushAsync(page);
                    UserDialogs.Instance.HideLoading();
                    // Pairs with the Block call at the start of this command, after the page has
                    // been pushed and the indicator hidden.
                    ScreensaverPage.Unblock();

                })
            };

            // ENTER FIRST NAME
            mEntryFirstName = new RxLabelEntry()
            {
                Text                = Strings.Firstname,
				ValueText           = string.Empty,
                Placeholder         = Strings.EntryFirstname,
                TextColor           = RxColors.DESKTOP_TEXT_COLOR,
				FontFamily          = "DIN-Medium",
                FontSize            = RxFonts.FontsizeM,
				FontFamilyEntry     = "DIN-Regular",
				FontSizeEntry       = RxFonts.FontsizeM,
                Orientation         = XLabs.Enums.ImageOrientation.ImageOnBottom,
                WidthRequest        = ModelSettings.ScaleX(380),
				HorizontalOptions   = LayoutOptions.Fill,
				VerticalOptions     = LayoutOptions.Start,
                OnTextChanged       = OnFirstNameChangedEvent
            }; // FirstName

            // ENTER LAST NAME
            mEntryLastName = new RxLabelEntry()
            {
				Text                = Strings.Lastname,
				ValueText           = string.Empty,
                Placeholder         = Strings.EntryLastname,
				TextColor           = RxColors.DESKTOP_TEXT_COLOR,
				FontFamily          = "DIN-Medium",
                FontSize            = RxFonts.FontsizeM,
				FontFamilyEntry     = "DIN-Regular",
				FontSizeEntry       = RxFonts.FontsizeM,
				Orientation         = XLabs.Enums.ImageOrientation.ImageOnBottom,
                WidthRequest        = ModelSettings.ScaleX(380),
				HorizontalOptions   = LayoutOptions.Fill,
				VerticalOptions     = LayoutOptions.Start,
                OnTextChanged       = OnLastNameChangedEvent
            }; // LastName

            // ENTER EMAIL
            mEntryEmail = new RxLabelEntry()
            {
				Text                = Strings.EmailAddres,
				ValueText           = string.Empty,
                Placeholder         = Strings.EntryEmail,
                Keyboard            = Keyboard.Email,
				TextColor           = RxColors.DESKTOP_TEXT_COLOR,
				FontFamily          = "DIN-Medium",
                FontSize            = RxFonts.FontsizeM,
				FontFamilyEntry     = "DIN-Regular",
				FontSizeEntry       = RxFonts.FontsizeM,
				Orientation         = XLabs.Enums.ImageOrientation.ImageOnBottom,
                WidthRequest        = ModelSettings.ScaleX(380),
				HorizontalOptions   = LayoutOptions.Fill,
				VerticalOptions     = LayoutOptions.Start,
                OnTextChanged       = OnEmailChangedEvent
            }; // Email

            // ENTER PASSWORD
            mEntryPassword = new RxLabelEntry()
            {
				Text                = Strings.PasswordMin,
				ValueText           = string.Empty,
                Placeholder         = Strings.EntryPassword,
                IsPassword          = true,
				TextColor           = RxColors.DESKTOP_TEXT_COLOR,
				FontFamily          = "DIN-Medium",
                FontSize            = RxFonts.FontsizeM,
				FontFamilyEntry     = "DIN-Regular",
				FontSizeEntry       = RxFonts.FontsizeM,
				Orientation         = XLabs.Enums.ImageOrientation.ImageOnBottom,
                WidthRequest        = ModelSettings.ScaleX(380),
				HorizontalOptions   = LayoutOptions.Fill,
				VerticalOptions     = LayoutOptions.Start,
                OnTextChanged       = OnPasswordChangedEvent
            }; // Password

            // ENTER PASSWORD VERIFY
            mEntryPasswordVerify = new RxLabelEntry()
            {
                Text                = Strings.PasswordVerify,
				ValueText           = string.Empty,
                Placeholder         = Strings.EntryPasswordVerify,
                IsPassword          = true,
				TextColor           = RxColors.DESKTOP_TEXT_COLOR,
				FontFamily          = "DIN-Medium",
                FontSize            = RxFonts.FontsizeM,
				FontFamilyEntry     = "DIN-Regular",
				FontSizeEntry       = RxFonts.FontsizeM,
				Orientation         = XLabs.Enums.ImageOrientation.ImageOnBottom,
                WidthRequest        = ModelSettings.ScaleX(380),
				HorizontalOptions   = LayoutOptions.Fill,
				VerticalOptions     = LayoutOptions.Start,
                OnTextChanged       = OnPasswordVerifyChangedEvent
            }; // PasswordVerify

            // Sets the field order for moving between entries: first name, last name, e-mail,
            // password, password check. The last entry has no Next; its Completed handler below
            // ends the chain instead.
            mEntryFirstName.Next = mEntryLastName;
            mEntryLastName.Next = mEntryEmail;
            mEntryEmail.Next = mEntryPassword;
            mEntryPassword.Next = mEntryPasswordVerify;

            // When the last entry is completed, its Entry loses focus, which hides the keyboard.
            mEntryPasswordVerify.Entry.Completed += (object sender, EventArgs e) =>
            {
                // Hide keyboard
                mEntryPasswordVerify.Entry.Unfocus();
            };

            // Left cell (column 0, row 0): the five entries stacked in tab order on the first
            // window colour.
            lGrid.Children.Add (new StackLayout
            {
                Padding = new Thickness(ModelSettings.ScaleUniform(20), ModelSettings.ScaleUniform(20)),
                VerticalOptions = LayoutOptions.Fill,
                BackgroundColor = RxColors.DESKTOP_WINDOW1_COLOR,
                Children =
                {
                    mEntryFirstName,
                    mEntryLastName,
                    mEntryEmail,
                    mEntryPassword,
                    mEntryPasswordVerify
                }
            }, 0, 0);

            // Custom labels for Caregiver and Carereceiver
            lGrid.Children.Add(new StackLayout
            {
                VerticalOptions = LayoutOptions.Fill,
                BackgroundColor = RxColors.DESKTOP_WINDOW2_COLOR, 
                HeightRequest = ModelSettings.ScaleY(490),
                Padding = new Thickness(ModelSettings.ScaleUniform(20)),
                Children =
                {
                    new Label
                    {
                        Text = Strings.PleaseRegisterTitle,
                        TextColor = RxColors.DESKTOP_TEXT_COLOR,
                        FontFamily = "DIN-Medium",
                        FontSize = RxFonts.FontsizeL,
                        HorizontalTextAlignment = TextAlignment.Center,
                        WidthRequest = ModelSettings.ScaleX(380),
                        HorizontalOptions = LayoutOptions.CenterAndExpand,
                        VerticalOptions = LayoutOptions.Start
                    }, 
                    new Label
                    {
                        Text = Strings.PleaseRegister,
                        TextColor = RxColors.DESKTOP_TEXT_COLOR,
                        FontFamily = "DIN-Regular",
                        FontSize = RxFonts.FontsizeM,
                        HorizontalTextAlignment = TextAlignment.Start,
                        WidthRequest = ModelSettings.ScaleX(380),
                        HorizontalOptions = LayoutOptions.CenterAndExpand,
                        VerticalOptions = LayoutOptions.Start
                    },
                    okButton2, 
                    okButton,
                    helpButton
                }
			}, 1, 0);

			// Content is assigned only after both grid cells are filled.
			Content = lGrid;
        } // RegistrerenViewRegistreer

        /// <summary>
        /// FirstName, LastName, Email, Password and PasswordVerify all follow one pattern. The
        /// getter returns the entry's ValueText, or an empty string if the entry is not there yet.
        /// The setter writes ValueText and raises PropertyChanged, and does neither when the entry
        /// is null. CheckInputValid and ExecuteSignUpUserCommand read the fields only through these
        /// properties.
        /// </summary>
        public string FirstName
        {
            get
            { 
                return mEntryFirstName != null ? mEntryFirstName.ValueText : string.Empty;             
            }
            set
            {
                if (mEntryFirstName != null)
                {
                    mEntryFirstName.ValueText = value;
                    OnPropertyChanged("FirstName");
                }
            }
        } // FirstName

        public string LastName
        {
            get
            { 
                return mEntryLastName != null ? mEntryLastName.ValueText : string.Empty;
            }
            set
            {
                if (mEntryLastName != null)
                {
                    mEntryLastName.ValueText = value;
                    OnPropertyChanged("LastName");
                }
            }
        } // LastName

        /// <summary>
        /// Whenever the entry reports a change, OnEmailChangedEvent lower-cases the entered text,
        /// so the value read here is normally lower case.
        /// </summary>
        public string Email
        {
            get
            { 
                return mEntryEmail != null ? mEntryEmail.ValueText : string.Empty;
            }
            set
            {
                if (mEntryEmail != null)
                {
                    mEntryEmail.ValueText = value;
                    OnPropertyChanged("Email");
                }
            }
        } // Email

        public string Password
        {
            get
            { 
                return mEntryPassword != null ? mEntryPassword.ValueText : string.Empty;
            }
            set
            {
                if (mEntryPassword != null)
                {
                    mEntryPassword.ValueText = value;
                    OnPropertyChanged("Password");
                }
            }
        } // Password

        public string PasswordVerify
        {
            get
            { 
                return mEntryPasswordVerify != null ? mEntryPasswordVerify.ValueText : string.Empty;
            }
            set
            {
                if (mEntryPasswordVerify != null)
                {
                    mEntryPasswordVerify.ValueText = value;
                    OnPropertyChanged("PasswordVerify");
                }
            }
        } // PasswordVerify

        /// <summary>
        /// Set by the register buttons just before ExecuteSignUpUserCommand, which copies it into
        /// the new User. The setter raises PropertyChanged on every assignment, even when the value
        /// does not change.
        /// </summary>
        public string Role
        {
            get
            { 
                return mRole;
            }
            set
            {
                mRole = value;
                OnPropertyChanged("Role");
            }
        } // Role

        /// <summary>
        /// Has an empty body; calling it has no effect.
        /// </summary>
        public void Update()
        {
        }

        // Logic to reset text to normal. TextColor and Text.
        private void OnFirstNameChangedEvent(string pText)
        {
            // Restores the normal colour and the label without " *", which undoes
            // CheckInputValid's marking as soon as the user edits the field. The new text in pText
            // is not used here.
            if (mEntryFirstName != null)
            {
                mEntryFirstName.TextColor = RxColors.DESKTOP_TEXT_COLOR;
                mEntryFirstName.Text = Strings.Firstname;
            }
        }

        // Logic to reset text to normal. TextColor and Text.
        private void OnLastNameChangedEvent(string pText)
        {
            if (mEntryLastName != null)
            {
                mEntryLastName.TextColor = RxColors.DESKTOP_TEXT_COLOR;
                mEntryLastName.Text = Strings.Lastname;
            }
        }

        // Logic to reset text to normal. TextColor and Text.
        private void OnEmailChangedEvent(string pText)
        {
            if (mEntryEmail != null)
            {
                mEntryEmail.TextColor = RxColors.DESKTOP_TEXT_COLOR;
                mEntryEmail.Text = Strings.EmailAddres;
                mEntryEmail.ValueText = pText.ToLower();

            }
        }

        // Logic to reset text to normal. TextColor and Text.
        private void OnPasswordChangedEvent(string pText)
        {
            if (mEntryPassword != null)
            {
                // Undoes the red marking, including the one set when the password and its check
                // did not match and both were emptied.
                mEntryPassword.TextColor = RxColors.DESKTOP_TEXT_COLOR; 
                mEntryPassword.Text = Strings.PasswordMin;
            }
        }

        // Logic to reset text to normal. TextColor and Text.
        private void OnPasswordVerifyChangedEvent(string pText)
        {
            if (mEntryPasswordVerify != null)
            {
                // Same reset for the check field, so it clears its mismatch marking when the user
                // retypes.
                mEntryPasswordVerify.TextColor = RxColors.DESKTOP_TEXT_COLOR; 
                mEntryPasswordVerify.Text = Strings.PasswordVerify;
            }
        }

        /// <summary>
        /// Runs every check in turn and never returns early, so every failing field gets a red
        /// label with " *" appended. It returns true only if no check set lRc to false. Labels
        /// already red from an earlier run stay red until the user edits that field.
        /// </summary>
        private bool CheckInputValid()
        {
            bool lRc = true;

            if (string.IsNullOrEmpty(FirstName))
            {
                if (mEntryFirstName != null)
                {
                    mEntryFirstName.TextColor = Color.Red;
                    mEntryFirstName.Text = Strings.Firstname + " *";
                }
                lRc = false;
            }

            if (string.IsNullOrEmpty(LastName))
            {
                if (mEntryLastName != null)
                {
                    mEntryLastName.TextColor = Color.Red;
                    mEntryLastName.Text = Strings.Lastname + " *";
                }
                lRc = false;
            }

            if (string.IsNullOrEmpty(Email))
            {
                if (mEntryEmail != null)
                {
                    mEntryEmail.TextColor = Color.Red;
                    mEntryEmail.Text = Strings.EmailAddres + " *";
                }
                lRc = false;
            }
            else
            {
               // The format check runs only on a non-empty address, so an empty field gets one
               // marking, not two.
               if (!IsValidEmail(Email))
                {
                    if (mEntryEmail != null)
                    {
                        mEntryEmail.TextColor = Color.Red;
                        mEntryEmail.Text = Strings.EmailAddres + " *";
                    }
                    lRc = false;
                    System.Console.WriteLine("is valid: " + lRc);
                }
            }

            // The password must have at least 6 characters. For example, "abc12" (5 characters)
            // fails and "abc123" passes.
            if (string.IsNullOrEmpty(Password) || Password.Length < 6)
            {
                if (mEntryPassword != null)
                {
                    mEntryPassword.TextColor = Color.Red;
                    mEntryPassword.Text = Strings.PasswordMin + " *";
                }
                lRc = false;
            }

            if (string.IsNullOrEmpty(PasswordVerify))
            {
                if (mEntryPasswordVerify != null)
                {
                    mEntryPasswordVerify.TextColor = Color.Red;
                    mEntryPasswordVerify.Text = Strings.PasswordVerify + " *";
                }
                lRc = false;
            }
            else
            {
                // String.CompareTo is a culture-aware comparison; any non-zero result counts as a
                // mismatch. On a mismatch both password fields are emptied, so the user must
                // retype both.
                if (PasswordVerify.CompareTo(Password) != 0)
                {
                    // The password is emptied and marked only if it is not red yet. If it was
                    // already marked, because it was too short in this run or still red from an
                    // earlier run without edits, it is left unchanged. Example: "geheim1" against
                    // "geheim2" empties both fields.
                    if ((mEntryPassword != null) && (mEntryPassword.TextColor != Color.Red))
                    {
                        mEntryPassword.ValueText = string.Empty;
                        mEntryPassword.TextColor = Color.Red; 
                        mEntryPassword.Text = Strings.PasswordMin + " *";
                    }

                    if (mEntryPasswordVerify != null)
                    {
                        mEntryPasswordVerify.ValueText = string.Empty;
                        mEntryPasswordVerify.TextColor = Color.Red;
                        mEntryPasswordVerify.Text = Strings.PasswordVerify + " *";
                    }
                    lRc = false;
                }
            }

            return lRc;
        } // CheckInputValid


        private async Task<bool> SignIn(Account pAccount)
        {
            // Forwards the new account to AccountService.LoginTmp and returns its result
            // unchanged; it is used only right after a successful registration.
            return await AccountService.Instance.LoginTmp(pAccount);
        }

        //--------------------------------------------------------------------------
        /// <summary>
        /// Executes the SignUpUserCommand command.
        /// </summary>
        private async Task ExecuteSignUpUserCommand()
        {
            // Returns at once if a sign-up is already running, for example one started by the
            // other register button.
            if (_IsBusy)
            {
                return;
            }

            _IsBusy = true;

            // The profile image URL is computed from the e-mail by GravatarService. Birthday is
            // set to the current moment, and Role comes from the property set by the calling
            // button.
            var lUser = new User
            {
                Firstname = FirstName,
                Name = LastName,
                ProfileImage = GravatarService.CalculateUrl(Email),
                Role = Role,
                Birthday = DateTime.Now
            };
            // The e-mail is used both as username and as e-mail, and the account is linked to the
            // user through whatever Id the new User object holds.
            var lAccount = new Account()
            {
                Username = Email,
                Password = Password,
                Email = Email,
                UserId = lUser.Id
            };

            try
            {
                // This indicator is shown on top of the one the calling button already showed.
                DialogService.ShowLoading(Strings.CreatingAccount);

                // The internet check happens only here, after the calling button has already
                // queried AccountExists.
                if (ModelSettings.HasInternet)
                {
                    var lXIsAccountCreated = await CreateAccount(lAccount, lUser);
                    if (lXIsAccountCreated)
                    {   
                        // The flag is set as soon as registration succeeds, before the sign-in is
                        // tried, so it stays true even when the sign-in then fails.
                        AccountService.Instance._IsAccountCreated = true; 

                        //
                        // Signin with new account
                        //
                        var lIsLoggedIn = await SignIn(lAccount);
                        if (lIsLoggedIn)
                        {
                            // Only the success path hides this indicator, and it does so before
                            // the callback runs.
                            DialogService.HideLoading();

                            // Register Callback: 
                            // do the next flow
                            if (OnRegisterUser != null)
                                OnRegisterUser(true);
                        }
                        else
                        {
                            // The account exists at this point but the sign-in failed. The alert
                            // is not awaited, so the method carries on and clears _IsBusy at once.
                            UserDialogs.Instance.AlertAsync(Strings.InvalidCredentials, Strings.ErrorTitle, Strings.OK);
                        }
                    }
                    else
                    {
                        // Register returned false; no sign-in is tried.
                        UserDialogs.Instance.AlertAsync(Strings.InvalidAccountData, Strings.ErrorTitle, Strings.OK);
                    }
                }
                else
                {
                    // Nothing is sent to the server for the account when no connection is
                    // reported.
                    DialogService.ShowError(Strings.NoInternetConnection);
                }
            }
            catch (Exception e)
            {
                // Any exception from registration or sign-in is reported to Xamarin Insights, and
                // a generic retry alert is shown instead.
                Insights.Report(e);
                UserDialogs.Instance.AlertAsync(Strings.ErrorAndTryAgain, Strings.ErrorTitle, Strings.OK);
            }

            // Reached after success, a handled failure or a caught exception, which releases the
            // guard for the next attempt.
            _IsBusy = false;
        } // ExecuteSignUpUserCommand

        //**********************************************************************
        /// <summary>
        /// Creates the account.
        /// </summary>
        /// <param name="account">Account.</param>
        /// <param name="user">User.</param>
        //----------------------------------------------------------------------
        private async Task<bool> CreateAccount(Account account, User user)
        {
            // Forwards to AccountService.Register with an empty string as the third argument and
            // returns whether the registration succeeded.
            return await AccountService.Instance.Register(account, user, string.Empty);
        }

        private bool IsValidEmail(string pStr)
        {
            try
            {
                Regex regex = new Regex(@"^([\w\.\-]+)@([\w\-]+)((\.(\w){2,})+)$");
                Match match = regex.Match(pStr);
                // The console lines are logging only; they do not affect the result.
                if (match.Success)
                    Console.WriteLine("match results: " + match.Groups[1].Value);
                else
                    Console.WriteLine("match failed ");

                return match.Success;
            }
            catch (Exception e)
            {
                Console.WriteLine("Exception: " + e);
                // Looser fallback used if the regex step throws: the first '@' must be neither the
                // first nor the last character. For example, "a@b" passes here, while "@b" and
                // "a@" fail.
                return pStr.Contains("@") && pStr.IndexOf('@') > 0 && pStr.IndexOf('@') < (pStr.Length - 1);
            }
        }
    }
}
