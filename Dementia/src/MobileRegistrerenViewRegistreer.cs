/*
 * Builds a mobile registration page with a form card of five labelled entries and an info card
 * whose button opens a help web page. Two commands, one per role, share one flow. Each is guarded
 * by its own flag, validates the fields with CheckInputValid, asks AccountService whether the
 * email is taken, then sets ModelSettings.ApplicationType and Role before calling
 * ExecuteSignUpUserCommand. That method builds a User and an Account from the entries, registers,
 * signs in and raises OnRegisterUser(true). Validation marks bad fields red with an asterisk, and
 * each entry's text-changed handler restores the plain label.
 */
#region Imports

using System;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

using Acr.UserDialogs;

using Plugin.Connectivity;

using Xamarin.Forms;

using XLabs.Ioc;
using XLabs.Forms.Controls;

#endregion

namespace Dementia
{
  /// <summary>
  /// mobile registreren view registreer.
  /// </summary>
  internal class MobileRegistrerenViewRegistreer : RegistrerenPageView
  {
#region Attributes

    /// <summary>
    /// The entries hold the form values; the public properties read and write their ValueText and
    /// check each one for null.
    /// </summary>
    private RxLabelEntry mEntryFirstName;
    private RxLabelEntry mEntryLastName;
    private RxLabelEntry mEntryEmail;
    private RxLabelEntry mEntryPassword;
    private RxLabelEntry mEntryPasswordVerify;
    /// <summary>
    /// Backing field for Role, which is filled from ModelSettings.ApplicationType just before
    /// sign-up and copied into User.Role.
    /// </summary>
    private String mRole;
    /// <summary>
    /// One reentry flag per command, set on entry and cleared at the end, so a second tap while the
    /// first run is awaiting returns at once; separate flags keep the two commands independent.
    /// </summary>
    private Boolean _RegistrerenZorgontvanger = false;
    private Boolean _RegistrerenMantelzorger = false;

    public Command RegisterMantelZorgerCmd;
    public Command RegisterZorgOntvangerCmd;

    /// <summary>
    /// While true, ExecuteSignUpUserCommand returns immediately; the method clears it at its end.
    /// </summary>
    private bool _IsBusy;

    /// <summary>
    /// Invoked with true only after the account was created and the sign-in succeeded; it is
    /// checked for null first.
    /// </summary>
    public RxBoolChangedHandler OnRegisterUser;
#endregion

#region Constructors

    /// <summary>
    /// Constructor
    /// </summary>
    public MobileRegistrerenViewRegistreer()
    {
      // Font size and button width are computed once and shared by every control built below.
      Double tFontSize = RxFonts.FontsizeMPlus;
      Double tButtonWidth = ModelSettings.ScaleUniform(256);

      RegisterZorgOntvangerCmd = new Command(async () =>
        {
          if (_RegistrerenZorgontvanger)
          {
            // Stop Crazy user-clicking
            return;
          }
          _RegistrerenZorgontvanger = true;
          // The screensaver is blocked before validation and the server round trip begin.
          ScreensaverPage.Block();

          // When validation fails, the incomplete-data alert is shown and nothing is sent to the
          // server.
          if (CheckInputValid())
          {
            UserDialogs.Instance.ShowLoading(Strings.Registreren);

            // Check if user already exists:
            var tExists = await AccountService.Instance.AccountExists(Email);
            // An existing account stops registration; the loading overlay is hidden first so the
            // alert is not drawn beneath it.
            if (tExists)
            {
              UserDialogs.Instance.HideLoading();
              await UserDialogs.Instance.AlertAsync(String.Format(Strings.ErrorEmailBekendOpDeServer, Email), Strings.Aanmelden, Strings.OK);
            }
            else
            {
              // Order matters: ApplicationType is set globally, Role takes its enum name, and only
              // then does ExecuteSignUpUserCommand copy Role into the new User.
              ModelSettings.ApplicationType = TApplicationType.PATIENT;
              Role = ModelSettings.ApplicationType.ToString();
              await ExecuteSignUpUserCommand();
              // The overlay is hidden after sign-up returns, whatever its outcome.
              UserDialogs.Instance.HideLoading();
            }
          }
          else
          {
            await UserDialogs.Instance.AlertAsync(Strings.ErrorGegevensNietCompleet, Strings.Aanmelden, Strings.OK);
          }
          _RegistrerenZorgontvanger = false;
        });

      // Same flow as the care-receiver command, but with its own reentry flag and
      // TApplicationType.MANTELZORGER as the role.
      RegisterMantelZorgerCmd = new Command(async (o) =>
        {
          if (_RegistrerenMantelzorger)
          {
            // Stop Crazy user-clicking
            return;
          }
          _RegistrerenMantelzorger = true;
          ScreensaverPage.Block();

          if (CheckInputValid())
          {
            UserDialogs.Instance.ShowLoading(Strings.Registreren);

            // Check if user already exists:
            var tExists = await AccountService.Instance.AccountExists(Email);
            if (tExists)
            {
              UserDialogs.Instance.HideLoading();
              await UserDialogs.Instance.AlertAsync(String.Format(Strings.ErrorEmailBekendOpDeServer, Email), Strings.Aanmelden, Strings.OK);
            }
            else
            {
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
        });

      // Bound to RegisterZorgOntvangerCmd; the corner radius is half of scaled 65, a little under
      // half of the scaled 70 height, giving almost fully rounded ends.
      RxImageButton2 tButtonCareReceiver = new RxImageButton2
      {
        ButtonColor = RxColors.MENUBUTTON1_BKG_COLOR,
        WidthRequest = tButtonWidth,
        HeightRequest = ModelSettings.ScaleUniform(70),
        Text = Strings.RegisterAsCarereceiver,
        TextColor = RxColors.MENUBUTTON1_TEXT_COLOR,
        FontFamily = "DIN-Medium",
        FontSize = tFontSize,
        LineBreakMode = LineBreakMode.WordWrap,
        BorderWidth = 0.0,
        BorderRadius = ModelSettings.ScaleUniform(65) / 2,
        HorizontalTextAlignment = TextAlignment.Center,
        VerticalTextAlignment = TextAlignment.Center,
        HorizontalOptions = LayoutOptions.CenterAndExpand,
        VerticalOptions = LayoutOptions.CenterAndExpand,
        Command = RegisterZorgOntvangerCmd
      };

      // Same shape as the care-receiver button but bound to RegisterMantelZorgerCmd, with a
      // different text colour.
      RxImageButton2 tButtonCarer = new RxImageButton2
      {
        ButtonColor = RxColors.MENUBUTTON1_BKG_COLOR,
        WidthRequest = tButtonWidth,
        HeightRequest = ModelSettings.ScaleUniform(70),
        Text = Strings.RegisterAsCaretaker,
        TextColor = RxColors.HEADER_TEXT_COLOR,
        FontFamily = "DIN-Medium",
        FontSize = tFontSize,
        LineBreakMode = LineBreakMode.WordWrap,
        BorderWidth = 0.0,
        BorderRadius = ModelSettings.ScaleUniform(65) / 2,
        HorizontalTextAlignment = TextAlignment.Center,
        VerticalTextAlignment = TextAlignment.Center,
        HorizontalOptions = LayoutOptions.CenterAndExpand,
        VerticalOptions = LayoutOptions.CenterAndExpand,
        Command = RegisterMantelZorgerCmd
      };

      String tUrl = Preferences.RegisterMoreInformationUrl;
      // On every platform except iOS the extra query parameters are appended as-is; tUrl is
      // captured by the help command's closure, so it is fixed when the page is built.
      if (!Preferences._IOS)
      {
        tUrl += "&Q=0&F=0";
      }
      Button tButtonMagazine = new Button
      {
        Text = Strings.RegistrerenHelp,
        FontFamily = "DIN-Medium",
        FontSize = tFontSize,
        BackgroundColor = RxColors.HEADER_TEXT_COLOR,
        TextColor = RxColors.MENUBUTTON2_TEXT_COLOR,
        BorderWidth = 1.0,
        BorderRadius = ModelSettings.ScaleUniform(55) / 2,
        BorderColor = RxColors.HEADER_BKG_COLOR,
        WidthRequest = tButtonWidth,
        HeightRequest = ModelSettings.ScaleUniform(55),
        HorizontalOptions = LayoutOptions.EndAndExpand,
        VerticalOptions = LayoutOptions.EndAndExpand,
        Command = new Command(async (o) =>
        {
          // Blocks the screensaver and shows an empty-text overlay, then awaits 100 ms so the UI
          // can update before the web page is built and pushed.
          ScreensaverPage.Block();
          UserDialogs.Instance.ShowLoading(String.Empty);

          await Task.Delay(100);
          MobileWebViewPage tWebPage = new MobileWebViewPage(Strings.InfoTitle, tUrl);
          // The pushed page's header hides its help control.
          tWebPage._Header.HideShowHelp(false);
          await this.Navigation.PushAsync(tWebPage);

          // The overlay and the screensaver block are released only after PushAsync completes.
          UserDialogs.Instance.HideLoading();
          ScreensaverPage.Unblock();
        }),
      };

      // Every entry sets OnTextChanged to a handler that clears the red error styling
      // CheckInputValid may have applied.
      mEntryFirstName = new RxLabelEntry
      {
        Text = Strings.Firstname,
        ValueText = String.Empty,
        Placeholder = Strings.EntryFirstname,
        TextColor = RxColors.DESKTOP_TEXT_COLOR,
        FontFamily = "DIN-Medium",
        FontSize = tFontSize,
        FontFamilyEntry = "DIN-Regular",
        FontSizeEntry = tFontSize,
        Orientation = XLabs.Enums.ImageOrientation.ImageOnBottom,
        ValueHeightRequest = RxFonts.LabelSizeMPlus,
        HorizontalOptions = LayoutOptions.Fill,
        VerticalOptions = LayoutOptions.Start,
        OnTextChanged = OnFirstNameChangedEvent
      };

      mEntryLastName = new RxLabelEntry
      {
        Text = Strings.Lastname,
        ValueText = String.Empty,
        Placeholder = Strings.EntryLastname,
        TextColor = RxColors.DESKTOP_TEXT_COLOR,
        FontFamily = "DIN-Medium",
        FontSize = tFontSize,
        FontFamilyEntry = "DIN-Regular",
        FontSizeEntry = tFontSize,
        Orientation = XLabs.Enums.ImageOrientation.ImageOnBottom,
        ValueHeightRequest = RxFonts.LabelSizeMPlus,
        HorizontalOptions = LayoutOptions.Fill,
        VerticalOptions = LayoutOptions.Start,
        OnTextChanged = OnLastNameChangedEvent,
      };

      // Uses the email keyboard; its change handler also lowercases the typed text.
      mEntryEmail = new RxLabelEntry
      {
        Text = Strings.EmailAddres,
        ValueText = String.Empty,
        Placeholder = Strings.EntryEmail,
        Keyboard = Keyboard.Email,
        TextColor = RxColors.DESKTOP_TEXT_COLOR,
        FontFamily = "DIN-Medium",
        FontSize = tFontSize,
        FontFamilyEntry = "DIN-Regular",
        FontSizeEntry = tFontSize,
        Orientation = XLabs.Enums.ImageOrientation.ImageOnBottom,
        ValueHeightRequest = RxFonts.LabelSizeMPlus,
        HorizontalOptions = LayoutOptions.Fill,
        VerticalOptions = LayoutOptions.Start,
        OnTextChanged = OnEmailChangedEvent
      };

      // Both password entries mask input; the label text PasswordMin is restored by its handler
      // and gets an asterisk on error.
      mEntryPassword = new RxLabelEntry
      {
        Text = Strings.PasswordMin,
        ValueText = String.Empty,
        Placeholder = Strings.EntryPassword,
        IsPassword = true,
        TextColor = RxColors.DESKTOP_TEXT_COLOR,
        FontFamily = "DIN-Medium",
        FontSize = tFontSize,
        FontFamilyEntry = "DIN-Regular",
        FontSizeEntry = tFontSize,
        Orientation = XLabs.Enums.ImageOrientation.ImageOnBottom,
        ValueHeightRequest = RxFonts.LabelSizeMPlus,
        HorizontalOptions = LayoutOptions.Fill,
        VerticalOptions = LayoutOptions.Start,
        OnTextChanged = OnPasswordChangedEvent
      };

      mEntryPasswordVerify = new RxLabelEntry
      {
        Text = Strings.PasswordVerify,
        ValueText = String.Empty,
        Placeholder = Strings.EntryPasswordVerify,
        IsPassword = true,
        TextColor = RxColors.DESKTOP_TEXT_COLOR,
        FontFamily = "DIN-Medium",
        FontSize = tFontSize,
        FontFamilyEntry = "DIN-Regular",
        FontSizeEntry = tFontSize,
        Orientation = XLabs.Enums.ImageOrientation.ImageOnBottom,
        ValueHeightRequest = RxFonts.LabelSizeMPlus,
        HorizontalOptions = LayoutOptions.Fill,
        VerticalOptions = LayoutOptions.Start,
        OnTextChanged = OnPasswordVerifyChangedEvent
      };

      // Connect controls for navigation:
      mEntryFirstName.Next = mEntryLastName;
      // Each Next points to the following entry, so completing one field moves on to the next.
      mEntryLastName.Next = mEntryEmail;
      mEntryEmail.Next = mEntryPassword;
      mEntryPassword.Next = mEntryPasswordVerify;
      // The last entry has no Next; completing it unfocuses the entry instead, which ends the
      // chain.
      mEntryPasswordVerify.Entry.Completed += (sender, e) =>
      {
        mEntryPasswordVerify.Entry.Unfocus();
      };

      // Form card. Its title reuses a button caption with newlines replaced by spaces, so the
      // wrapped caption reads as one line.
      var tOptionViewCareReceiver = new RxOptionContentView
      {
        BackgroundColor = RxColors.MOBILE_LOG_BKG_COLOR,
        TitleText = Strings.RegisterAsCaretaker.Replace("\n", " "),
        TitleColor = RxColors.MOBILE_TAB_COLOR_LIGHT,
        TitleTextColor = RxColors.MOBILE_HEADER_TEXT_COLOR,
        HorizontalTitleAlignment = TextAlignment.Center,
        VerticalOptions = LayoutOptions.StartAndExpand,
        ContentView = new StackLayout
        {
          VerticalOptions = LayoutOptions.FillAndExpand,
          BackgroundColor = Color.Transparent,
          Padding = new Thickness(Preferences._Padding, Preferences._Padding),
          Children =
          {
            new Label
            {
              Text = Strings.PleaseRegisterMobile,
              TextColor = RxColors.DESKTOP_TEXT_COLOR,
              FontFamily = "DIN-Regular",
              FontSize = tFontSize,
              HorizontalTextAlignment = TextAlignment.Start,
              HorizontalOptions = LayoutOptions.StartAndExpand,
              VerticalOptions = LayoutOptions.Start
            },
            mEntryFirstName,
            mEntryLastName,
            mEntryEmail,
            mEntryPassword,
            mEntryPasswordVerify,
            new ContentView
            {
              HeightRequest = Preferences._Padding
            }
          }
        }
      };

      // Info card holding the explanatory label and the help button.
      var tOptionViewCaregiver = new RxOptionContentView
      {
        BackgroundColor = RxColors.MOBILE_LOG_BKG_COLOR,
        TitleText = Strings.InfoTitle,
        TitleColor = RxColors.MOBILE_TAB_COLOR_LIGHT,
        TitleTextColor = RxColors.MOBILE_HEADER_TEXT_COLOR,
        HorizontalTitleAlignment = TextAlignment.Center,
        VerticalOptions = LayoutOptions.StartAndExpand,
        ContentView = new StackLayout
        {
          VerticalOptions = LayoutOptions.FillAndExpand,
          BackgroundColor = Color.Transparent,
          Padding = new Thickness(Preferences._Padding, Preferences._Padding),
          Children =
          {
            new Label
            {
              Text = Strings.NotYetUser,
              TextColor = RxColors.DESKTOP_TEXT_COLOR,
              FontFamily = "DIN-Medium",
              FontSize = tFontSize,
              HorizontalTextAlignment = TextAlignment.Start,
              HorizontalOptions = LayoutOptions.StartAndExpand,
              VerticalOptions = LayoutOptions.StartAndExpand
            },
            new ContentView
            {
              HeightRequest = Preferences._PaddingSmall
            },
            tButtonMagazine
          }
        }
      };

      // Set content
      Content = new ExtendedScrollView
      {
        VerticalOptions = LayoutOptions.Start,
        Content = new StackLayout
        {
          Orientation = StackOrientation.Vertical,
          HorizontalOptions = LayoutOptions.Fill,
          VerticalOptions = LayoutOptions.Start,
          Children =
          {
            tOptionViewCareReceiver,
            new ContentView
            {
              HeightRequest = Preferences._Padding
            },
            tOptionViewCaregiver
          }
        }
      };
    }

#endregion

#region Properties

    /// <summary>
    /// Gets or sets the first name.
    /// </summary>
    /// <value>
    /// The first name.
    /// </value>
    public String FirstName
    {
      get
      {
        // Each getter returns an empty string when its entry is null, so validation sees a missing
        // entry as an empty field.
        return this.mEntryFirstName != null ? this.mEntryFirstName.ValueText : String.Empty;
      }

      set
      {
        // When the entry is null the value is dropped and no property change is raised.
        if (this.mEntryFirstName != null)
        {
          this.mEntryFirstName.ValueText = value;
          OnPropertyChanged("FirstName");
        }
      }
    }

    /// <summary>
    /// Gets or sets the last name.
    /// </summary>
    /// <value>
    /// The last name.
    /// </value>
    public String LastName
    {
      get
      {
        return this.mEntryLastName != null ? this.mEntryLastName.ValueText : String.Empty;
      }

      set
      {
        if (this.mEntryLastName != null)
        {
          this.mEntryLastName.ValueText = value;
          OnPropertyChanged("LastName");
        }
      }
    }

    /// <summary>
    /// Gets or sets the email.
    /// </summary>
    /// <value>
    /// The email.
    /// </value>
    public String Email
    {
      get
      {
        return this.mEntryEmail != null ? this.mEntryEmail.ValueText : String.Empty;
      }

      set
      {
        if (this.mEntryEmail != null)
        {
          this.mEntryEmail.ValueText = value;
          OnPropertyChanged("Email");
        }
      }
    }

    /// <summary>
    /// Gets or sets the password.
    /// </summary>
    /// <value>
    /// The password.
    /// </value>
    public String Password
    {
      get
      {
        return this.mEntryPassword != null ? this.mEntryPassword.ValueText : String.Empty;
      }

      set
      {
        if (this.mEntryPassword != null)
        {
          this.mEntryPassword.ValueText = value;
          OnPropertyChanged("Password");
        }
      }
    }

    /// <summary>
    /// Gets or sets the password verify.
    /// </summary>
    /// <value>
    /// The password verify.
    /// </value>
    public String PasswordVerify
    {
      get
      {
        return this.mEntryPasswordVerify != null ? this.mEntryPasswordVerify.ValueText : String.Empty;
      }

      set
      {
        if (this.mEntryPasswordVerify != null)
        {
          this.mEntryPasswordVerify.ValueText = value;
          OnPropertyChanged("PasswordVerify");
        }
      }
    }

    /// <summary>
    /// Gets or sets the role.
    /// </summary>
    /// <value>
    /// The role.
    /// </value>
    public String Role
    {
      get
      {
        return this.mRole;
      }

      set
      {
        this.mRole = value;
        // Unlike the entry-backed properties, Role always stores the value and always raises the
        // change.
        OnPropertyChanged("Role");
      }
    }

#endregion

#region method

    public void Update()
    {

    }

    /// <summary>
    /// Runs on every text change and resets the colour and the undecorated label, undoing the red
    /// asterisk from a failed validation as soon as the user types.
    /// </summary>
    private void OnFirstNameChangedEvent(String pText)
    {
      if (mEntryFirstName != null)
      {
        mEntryFirstName.TextColor = RxColors.DESKTOP_TEXT_COLOR;
        mEntryFirstName.Text = Strings.Firstname;
      }
    }

    private void OnLastNameChangedEvent(String pText)
    {
      if (mEntryLastName != null)
      {
        mEntryLastName.TextColor = RxColors.DESKTOP_TEXT_COLOR;
        mEntryLastName.Text = Strings.Lastname;
      }
    }

    /// <summary>
    /// On_s the email changed event.
    /// </summary>
    /// <param name="pText">The p text.</param>
    private void OnEmailChangedEvent(String pText)
    {
      if (mEntryEmail != null)
      {
        mEntryEmail.TextColor = RxColors.DESKTOP_TEXT_COLOR;
        mEntryEmail.Text = Strings.EmailAddres;
        mEntryEmail.ValueText = pText.ToLower();
      }
    }

    private void OnPasswordChangedEvent(String pText)
    {
      if (mEntryPassword != null)
      {
        mEntryPassword.TextColor = RxColors.DESKTOP_TEXT_COLOR;
        mEntryPassword.Text = Strings.PasswordMin;
      }
    }

    private void OnPasswordVerifyChangedEvent(String pText)
    {
      if (mEntryPasswordVerify != null)
      {
        mEntryPasswordVerify.TextColor = RxColors.DESKTOP_TEXT_COLOR;
        mEntryPasswordVerify.Text = Strings.PasswordVerify;
      }
    }

    /// <summary>
    /// Check user inputs
    /// </summary>
    /// <returns></returns>
    public Boolean CheckInputValid()
    {
      // Every check runs with no early return, so all invalid fields are marked in one pass and
      // the flag only goes from true to false.
      Boolean tIsValidInput = true;

      // A missing entry also counts as invalid, because the property getter returns an empty
      // string.
      if (String.IsNullOrEmpty(FirstName))
      {
        if (mEntryFirstName != null)
        {
          mEntryFirstName.TextColor = Color.Red;
          mEntryFirstName.Text = Strings.Firstname + " *";
        }
        tIsValidInput = false;
      }

      if (String.IsNullOrEmpty(LastName))
      {
        if (mEntryLastName != null)
        {
          mEntryLastName.TextColor = Color.Red;
          mEntryLastName.Text = Strings.Lastname + " *";
        }
        tIsValidInput = false;
      }

      // Check username
      if (String.IsNullOrEmpty(Email))
      {
        if (mEntryEmail != null)
        {
          mEntryEmail.TextColor = Color.Red;
          mEntryEmail.Text = Strings.EmailAddres + " *";
        }
        tIsValidInput = false;
      }
      // Check email
      else if (!IsValidEmail(Email))
      {
        if (mEntryEmail != null)
        {
          mEntryEmail.TextColor = Color.Red;
          mEntryEmail.Text = Strings.EmailAddres + " *";
        }
        tIsValidInput = false;
        System.Console.WriteLine("is valid: " + tIsValidInput);
      }

      // Password
      if (String.IsNullOrEmpty(Password) || Password.Length < 6)
      {
        if (mEntryPassword != null)
        {
          mEntryPassword.TextColor = Color.Red;
          mEntryPassword.Text = Strings.PasswordMin + " *";
        }
        tIsValidInput = false;
      }

      // Confirm
      if (String.IsNullOrEmpty(PasswordVerify))
      {
        if (mEntryPasswordVerify != null)
        {
          mEntryPasswordVerify.TextColor = Color.Red;
          mEntryPasswordVerify.Text = Strings.PasswordVerify + " *";
        }
        tIsValidInput = false;
      }
      else if (PasswordVerify.CompareTo(Password) != 0)
      {
        // The password is cleared only if the length check above did not already mark it: with
        // password "abc" and confirmation "abcdef", the length check marks the password red, so
        // only the confirmation is cleared here and "abc" stays in its field.
        if (mEntryPassword != null && mEntryPassword.TextColor != Color.Red)
        {
          mEntryPassword.ValueText = String.Empty;
          mEntryPassword.TextColor = Color.Red;
          mEntryPassword.Text = Strings.PasswordMin + " *";
        }

        if (mEntryPasswordVerify != null)
        {
          mEntryPasswordVerify.ValueText = String.Empty;
          mEntryPasswordVerify.TextColor = Color.Red;
          mEntryPasswordVerify.Text = Strings.PasswordVerify + " *";
        }
        tIsValidInput = false;
      }

      return tIsValidInput;
    }

    /// <summary>
    /// Sign in a user
    /// </summary>
    async Task<Boolean> SignIn(Account pAccount)
    {
      // Delegates to AccountService.LoginTmp and returns its result; true means the new account is
      // signed in.
      return await AccountService.Instance.LoginTmp(pAccount);
    }

    /// <summary>
    /// Executes the sign up user command.
    /// </summary>
    private async Task ExecuteSignUpUserCommand()
    {
      // Guard checked before any User or Account is built, so a busy call does no work at all.
      if (_IsBusy)
      {
        return;
      }

      // Initialiseer new User
      User tUser = new User();
      // The first name goes to Firstname and the last name to Name; the profile image is the
      // Gravatar URL calculated from the lowercased email.
      tUser.Firstname = FirstName;
      tUser.Name = LastName;
      tUser.ProfileImage = GravatarService.CalculateUrl(Email);
      tUser.Role = Role;
      // Birthday is set to the current moment, because the form has no birthday field.
      tUser.Birthday = DateTime.Now;

      Account tAccount = new Account();
      // The email serves as both username and email address.
      tAccount.Username = Email;
      tAccount.Password = Password;
      tAccount.Email = Email;
      // UserId takes whatever Id the freshly constructed User holds, so the User is built first.
      tAccount.UserId = tUser.Id;

      try
      {
        // Show Loading overlay
        DialogService.ShowLoading(Strings.CreatingAccount);

        // Attempt to regsiter a user if we have internetaccess
        if (ModelSettings.HasInternet)
        {
          // Attempt to regsiter a user
          bool tSucceeded = await CreateAccount(tAccount, tUser);
          if (tSucceeded)
          {
            // Set as soon as registration succeeds, before sign-in, so it stays set even if the
            // login below fails.
            AccountService.Instance._IsAccountCreated = true;
            // Try to log into the account:
            if (await SignIn(tAccount))
            {
              // The DialogService overlay is hidden here on the success path before OnRegisterUser
              // is raised.
              DialogService.HideLoading();

              if (OnRegisterUser != null)
              {
                OnRegisterUser(true);
              }
            }
            else
            {
              // The alert is not awaited, so the method goes on to clear _IsBusy and return while
              // the alert is still showing.
              UserDialogs.Instance.AlertAsync(Strings.InvalidCredentials, Strings.ErrorTitle, Strings.OK);
            }
          }
          else
          {
            // A false result from Register is shown as invalid account data; no sign-in is
            // attempted.
            UserDialogs.Instance.AlertAsync(Strings.InvalidAccountData, Strings.ErrorTitle, Strings.OK);
          }
        }
        else
        {
          DialogService.ShowError(Strings.NoInternetConnection);
        }
      }
      catch (Exception tExc)
      {
        // Any exception from creating the account or signing in is reported to Insights and shown
        // to the user as a general error. The overlay is hidden by the caller.
        Xamarin.Insights.Report(tExc);
        UserDialogs.Instance.AlertAsync(Strings.ErrorAndTryAgain, Strings.ErrorTitle, Strings.OK);
      }

      // Reached on every path except the early busy return, because the catch handles every
      // Exception.
      _IsBusy = false;
    }

    /// <summary>
    /// Creates the account.
    /// </summary>
    /// <returns>The account.</returns>
    private async Task<Boolean> CreateAccount(Account account, User user)
    {
      // Passes an empty string as the third argument to Register and returns its success flag.
      return await AccountService.Instance.Register(account, user, String.Empty);
    }

    /// <summary>
    /// Check if an Email is in the correct format
    /// </summary>
    /// <param name="pStr"></param>
    /// <returns></returns>
    private Boolean IsValidEmail(String pStr)
    {
      try
      {
        Regex tRegex = new Regex(@"^([\w\.\-]+)@([\w\-]+)((\.(\w){2,})+)$");
        Match tMatch = tRegex.Match(pStr);
        if (tMatch.Success)
        {
          // Group 1 is the part before the '@', and it is only written to the console.
          System.Console.WriteLine("match results: " + tMatch.Groups[1].Value);
        }
        else
        {
          System.Console.WriteLine("match failed ");
        }
        return tMatch.Success;
      }
      catch (Exception tExc)
      {
        System.Console.WriteLine("Exception: " + tExc.ToString());
        // If the regex throws, a looser check applies instead: the first '@' must exist and be
        // neither the first nor the last character, so "x@" and "@x" fail while "x@y" passes.
        return (pStr.Contains("@") && pStr.IndexOf('@') > 0 && (pStr.IndexOf('@') < (pStr.Length - 1)));
      }
    }
#endregion
  }
}
