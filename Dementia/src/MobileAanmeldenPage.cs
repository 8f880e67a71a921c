/*
 * Builds a mobile sign-in screen that stacks four titled sections (sign-in, registration, password
 * reset and terms) in a scroll view under a header row, with each button wired to an async
 * command. The Username and Password properties read and write the two RxLabelEntry fields. Those
 * fields are filled from ModelData when the page is built and again on every OnAppearing. Sign-in
 * starts from the Aanmelden button or the password entry's Completed event, passes through
 * ExecuteSignInUserCommand and SignIn to AccountService, and on success pops the page through
 * ReturnToPreviousPage. Every button command and the header help handler wrap their work in
 * ScreensaverPage.Block and Unblock.
 */
using System;
using System.Threading.Tasks;
using Xamarin;
using Xamarin.Forms;
using XLabs.Enums;
using XLabs.Forms.Controls;
using Acr.UserDialogs;


namespace Dementia
{
    class MobileAanmeldenPage : ContentPage
    {
        /// <summary>
        /// Both entries are null until the constructor creates them, so the Username and Password
        /// accessors check for null, returning an empty string or skipping the write.
        /// </summary>
        RxLabelEntry mEntryName = null;
		RxLabelEntry mEntryPassword = null;

        /// <summary>
        /// Kept as fields so that the password entry's Completed handler and SelectRegistreren can
        /// run their commands after construction.
        /// </summary>
        Button AanmeldenBtn, WachtwoordBtn, RegistrerenBtn, RegistrerenHelpBtn;

        /// <summary>
        /// Once ReturnToPreviousPage sets this, any further call returns early without popping,
        /// until something resets this public field.
        /// </summary>
        public bool _IsReturning = false;

        public MobileAanmeldenPage()
        {
            Title = Strings.Aanmelden;
            NavigationPage.SetHasNavigationBar(this, false);
            ModelSettings.OnBackPressedEnabled = false;

            double vSize = RxFonts.FontsizeMPlus;
            // All five buttons share this scaled width and the LabelSizeL height; the corner
            // radius of half that height rounds the ends.
            double buttonwidth = ModelSettings.ScaleUniform(300);

            // Mobile only
            MobileRegisterHeader header = new MobileRegisterHeader() { Title = Strings.AppName, Subtitle = Title, HelpCommand = new Command(OnRegistrerenHelp) };

            // Sign-in runs only when CheckInternet passes and both fields are non-empty. The
            // password entry's Completed handler runs this same command, so both paths go through
            // the same checks.
            AanmeldenBtn = new Button()
            {
                Text = Strings.Aanmelden,
                BackgroundColor = RxColors.MENUBUTTON1_BKG_COLOR, TextColor = RxColors.MENUBUTTON1_TEXT_COLOR, FontFamily = "DIN-Medium", FontSize = vSize,
                BorderWidth = 0, BorderRadius = (int)RxFonts.LabelSizeL / 2, WidthRequest = buttonwidth, HeightRequest = RxFonts.LabelSizeL,
                HorizontalOptions = LayoutOptions.EndAndExpand, VerticalOptions = LayoutOptions.EndAndExpand,
                Command = new Command(async () =>
                {
					// Block comes before any await and Unblock at the end. When CheckInternet
					// returns false, the command falls straight through to Unblock without showing
					// anything here.
					ScreensaverPage.Block(); 
					
					if (App.Instance.CheckInternet()) {
						// Mobile only
						if ( ! string.IsNullOrEmpty(Username) && ! string.IsNullOrEmpty(Password))
						{
							await ExecuteSignInUserCommand();
						} else {
							// The alert is not awaited, so Unblock runs as soon as it opens rather
							// than after it is dismissed.
							DisplayAlert(Strings.ErrorTitle, Strings.ErrorAanmeldGegevensIncompleet, Strings.OK);
						}
					}

					ScreensaverPage.Unblock(); 
                })
            };
            // Password reset prompts for an email address, asks the account service for a
            // confirmation code and, on success, pushes MobileWachtwoordPage.
            WachtwoordBtn = new Button()
            {
                Text = Strings.Update,
                BackgroundColor = RxColors.MENUBUTTON1_BKG_COLOR, TextColor = RxColors.MENUBUTTON1_TEXT_COLOR, FontFamily = "DIN-Medium", FontSize = vSize,
                BorderWidth = 0, BorderRadius = (int)RxFonts.LabelSizeL / 2, WidthRequest = buttonwidth, HeightRequest = RxFonts.LabelSizeL,
                HorizontalOptions = LayoutOptions.EndAndExpand, VerticalOptions = LayoutOptions.EndAndExpand,
                Command = new Command(async (o) =>
				{
					ScreensaverPage.Block(); 
					
					PromptResult pRes = await UserDialogs.Instance.PromptAsync(Strings.RequestConfirmCodeDlgDescription, Strings.RequestConfirmCodeDlgTitle, Strings.OK, Strings.CANCEL, Strings.REGISTER_EMAIL, InputType.Default);
					// Continues only when the prompt returned a result, the user pressed OK and
					// CheckInternet passes; otherwise it goes directly to Unblock.
					if (pRes != null && pRes.Ok && App.Instance.CheckInternet())
					{
                        UserDialogs.Instance.ShowLoading(Strings.Busy);

						// The text has its surrounding spaces removed and its letters lowered. It
						// is stored in the shared ModelData field before the request, so that
						// field holds the address whether or not the request succeeds.
						ModelData._LastEnteredEmail = pRes.Text.Trim().ToLower();
						string sMailResult = await AccountService.Instance.RequestConfirmcode(ModelData._LastEnteredEmail);
                        UserDialogs.Instance.HideLoading();

						// A non-empty result string is treated as failure and shows the
						// invalid-user alert. A null or empty result counts as success.
						if (!string.IsNullOrEmpty(sMailResult)) {
							int statusError = AccountService.ErrorCode;

							await UserDialogs.Instance.AlertAsync(string.Format(Strings.ErrorInvalidUser, ModelData._LastEnteredEmail), Strings.ErrorTitle, Strings.OK);
						} else {
							await UserDialogs.Instance.AlertAsync(string.Format(Strings.ConfirmCodeReceivedDlgDescription, ModelData._LastEnteredEmail), Strings.ConfirmCodeReceivedDlgTitle, Strings.OK);
						
							// The code-received alert is awaited first, so this page is pushed
							// only after the user dismisses it.
							await Navigation.PushAsync(new MobileWachtwoordPage());
						}
					}

					ScreensaverPage.Unblock(); 
				})
            };
            RegistrerenBtn = new Button()
            {
                Text = Strings.Registreren,
                BackgroundColor = RxColors.MENUBUTTON1_BKG_COLOR, TextColor = RxColors.MENUBUTTON1_TEXT_COLOR, FontFamily = "DIN-Medium", FontSize = vSize,
                BorderWidth = 0, BorderRadius = (int)RxFonts.LabelSizeL / 2,WidthRequest = buttonwidth, HeightRequest = RxFonts.LabelSizeL,
                HorizontalOptions = LayoutOptions.EndAndExpand, VerticalOptions = LayoutOptions.EndAndExpand,
                Command = new Command(async () => 
				{
					ScreensaverPage.Block(); 
					
					// The loading overlay is shown, then the 100 ms delay yields before
					// MobileRegistrerenPage is built and pushed. HideLoading runs only after the
					// push has completed.
					UserDialogs.Instance.ShowLoading(string.Empty);
					await Task.Delay(100);
					await Navigation.PushAsync(new MobileRegistrerenPage());
					UserDialogs.Instance.HideLoading();

					ScreensaverPage.Unblock();
				})
            };
			// Kept local rather than as a field, because nothing outside its own command refers to
			// it.
			Button DetailsBtn = new Button()
			{
                BackgroundColor = RxColors.MENUBUTTON1_BKG_COLOR, Text=Strings.LeesAlgemeneVoorwaarden, TextColor = RxColors.MENUBUTTON1_TEXT_COLOR, FontFamily = "DIN-Medium", FontSize = vSize,
                BorderWidth = 0, BorderRadius = (int)RxFonts.LabelSizeL / 2,WidthRequest = buttonwidth, HeightRequest = RxFonts.LabelSizeL,
                HorizontalOptions = LayoutOptions.EndAndExpand, VerticalOptions = LayoutOptions.EndAndExpand,
				Command = new Command(async () => 
				{
					ScreensaverPage.Block(); 

					if (App.Instance.CheckInternet()) {
					    string sTitle = Strings.EULATitle;
					    // The terms page address is the backend base URL with a fixed page name
					    // appended. It is opened only when CheckInternet passes.
					    string sUrl = Preferences.StandardBackendURL + "algemenevoorwaardenmobiel.html";
					    MobileWebViewPage page = new  MobileWebViewPage(sTitle, sUrl);
						// The pushed web page hides its header help control, here and for every
						// other MobileWebViewPage this class creates.
						page._Header.HideShowHelp(false);
					    await Navigation.PushAsync(page);
					}

					ScreensaverPage.Unblock(); 
                })
			};

            // Onboarding
            string magazineurl = Preferences.RegisterMoreInformationUrl;
            // On non-iOS platforms a fixed query suffix is appended. The lambda below captures
            // this local, so the URL is fixed when the page is built.
            if (!Preferences._IOS)
                magazineurl += "&Q=0&F=0";
            // Uses the header text colour as its background and carries a one-pixel border, unlike
            // the other buttons, which have no border.
            RegistrerenHelpBtn = new Button()
            {
                Text = Strings.RegistrerenHelp, FontFamily = "DIN-Medium", FontSize = vSize,
                BackgroundColor = RxColors.HEADER_TEXT_COLOR, TextColor = RxColors.MENUBUTTON2_TEXT_COLOR,
                BorderWidth = 1, BorderRadius = (int)RxFonts.LabelSizeL / 2, BorderColor = RxColors.HEADER_BKG_COLOR, WidthRequest = buttonwidth, HeightRequest = RxFonts.LabelSizeL,
                HorizontalOptions = LayoutOptions.EndAndExpand, VerticalOptions = LayoutOptions.EndAndExpand,
                Command = new Command(async (o) =>
				{
					ScreensaverPage.Block(); 
					
					UserDialogs.Instance.ShowLoading(string.Empty);
					await Task.Delay(100);
                    MobileWebViewPage page = new MobileWebViewPage(Strings.InfoTitle, magazineurl);
					page._Header.HideShowHelp(false);
                    await Navigation.PushAsync(page);
					UserDialogs.Instance.HideLoading();

					ScreensaverPage.Unblock();
				}),
			};

            // Prefilled with the last login name and using the email keyboard. Each text change
            // goes through OnNameChangedEvent, which writes a lowercased copy back.
            mEntryName = new RxLabelEntry()
            {
				Text = Strings.EmailAddres,
                ValueText = ModelData._LastLoginName,
                Placeholder = Strings.EntryEmail,
    			TextColor = RxColors.DESKTOP_TEXT_COLOR, FontFamily = "DIN-Medium", FontSize = vSize, 
                FontFamilyEntry = "DIN-Regular", FontSizeEntry = vSize,
                Orientation = ImageOrientation.ImageOnBottom,
    			ValueHeightRequest = RxFonts.LabelSizeMPlus,
    			HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.Start,
    			OnTextChanged = OnNameChangedEvent,
				Keyboard = Keyboard.Email
            };
            // Starts empty here and is filled a few lines below from the stored
            // ModelData._LastLoginWW value.
            mEntryPassword = new RxLabelEntry()
            {
				Text = Strings.Password,
                ValueText = string.Empty,
				Placeholder = Strings.EntryPassword,
				IsPassword = true,
				TextColor = RxColors.DESKTOP_TEXT_COLOR, FontFamily = "DIN-Medium", FontSize = vSize, 
                FontFamilyEntry = "DIN-Regular", FontSizeEntry = vSize,
                Orientation = ImageOrientation.ImageOnBottom,
				ValueHeightRequest = RxFonts.LabelSizeMPlus,
				HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.Start,
				OnTextChanged = OnPasswordChangedEvent,
            };
            mEntryName.Next = mEntryPassword;
            // Completing the password entry runs the sign-in button's command as if it had been
            // tapped, including the internet check and the empty-field check.
            mEntryPassword.Entry.Completed += (sender, e) => {
				if (AanmeldenBtn != null && AanmeldenBtn.Command != null) {
					AanmeldenBtn.Command.Execute(null);
				}
			};

            // Assigning through the properties writes each entry's ValueText and raises
            // PropertyChanged. This only takes effect because both entries already exist at this
            // point.
            Username = ModelData._LastLoginName;
            Password = ModelData._LastLoginWW;

            RxOptionContentView contentViewLogin = new RxOptionContentView()
            {
                BackgroundColor = RxColors.MOBILE_LOG_BKG_COLOR,
                TitleText = Strings.Aanmelden, TitleColor = RxColors.MOBILE_TAB_COLOR_LIGHT, TitleTextColor = RxColors.MOBILE_HEADER_TEXT_COLOR, HorizontalTitleAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.StartAndExpand,
                ContentView = new StackLayout()
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
					Padding = new Thickness(Preferences._Padding, Preferences._Padding),
                    Children = {
						mEntryName,mEntryPassword,
						new ContentView() { HeightRequest = Preferences._PaddingSmall },  
						AanmeldenBtn,
					}
                }
            };

            RxOptionContentView contentViewWachtwoord = new RxOptionContentView()
            {
                BackgroundColor = RxColors.MOBILE_LOG_BKG_COLOR,
                TitleText = Strings.PasswordForgot, TitleColor = RxColors.MOBILE_TAB_COLOR_LIGHT, TitleTextColor = RxColors.MOBILE_HEADER_TEXT_COLOR, HorizontalTitleAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.StartAndExpand,
                ContentView = new StackLayout()
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
					Padding = new Thickness(Preferences._Padding, Preferences._Padding),
                    Children = {
						new RxLabel() {
                            Text = Strings.ChangePassword, TextColor = RxColors.DESKTOP_TEXT_COLOR, FontFamily = "DIN-Regular", FontSize = vSize, HorizontalTextAlignment = TextAlignment.Start,
							HorizontalOptions = LayoutOptions.StartAndExpand, VerticalOptions = LayoutOptions.StartAndExpand
						},
						new ContentView() { HeightRequest = Preferences._PaddingSmall },  
						WachtwoordBtn
                    }
                }
            };

            // Two equal columns and two rows. The top row takes the remaining height, and the
            // bottom row is exactly LabelSizeL high, matching the button height.
            Grid controlRegistreren = new Grid()
            {
                BackgroundColor = RxColors.MOBILE_LOG_BKG_COLOR, Padding = 0, RowSpacing = 0, ColumnSpacing = 0,
                HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.Fill,
                RowDefinitions = {
                        new RowDefinition { Height = new GridLength (1, GridUnitType.Star) },
                        new RowDefinition { Height = new GridLength (RxFonts.LabelSizeL, GridUnitType.Absolute) }
                   },
                ColumnDefinitions = {
                        new ColumnDefinition { Width = new GridLength (1, GridUnitType.Star)},
                        new ColumnDefinition { Width = new GridLength (1, GridUnitType.Star)}
                    }
            };
            // This overload is Add(view, left, right, top, bottom), so the label covers columns 0
            // up to 2 (both columns) in row 0 only.
            controlRegistreren.Children.Add(new Label()
            {
                Text = Strings.NotYetUser + "\n" + Strings.RegisterHere,
                TextColor = RxColors.DESKTOP_TEXT_COLOR, FontFamily = "DIN-Medium", FontSize = RxFonts.FontsizeMPlus, HorizontalTextAlignment = TextAlignment.Start,
                HorizontalOptions = LayoutOptions.StartAndExpand, VerticalOptions = LayoutOptions.StartAndExpand,
            }, 0, 2, 0, 1);
            // The help button goes in column 0 and the register button in column 1, both in row 1.
            controlRegistreren.Children.Add((RegistrerenHelpBtn), 0, 1);
            controlRegistreren.Children.Add((RegistrerenBtn), 1, 1);

            RxOptionContentView contentViewRegistreren = new RxOptionContentView()
            {
                BackgroundColor = RxColors.MOBILE_LOG_BKG_COLOR,
                TitleText = Strings.RegisterAsCaretaker.Replace("\n", " "), TitleColor = RxColors.MOBILE_TAB_COLOR_LIGHT, TitleTextColor = RxColors.MOBILE_HEADER_TEXT_COLOR, HorizontalTitleAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.StartAndExpand,
                ContentView = controlRegistreren
            };

            RxOptionContentView contentViewVoorwaarde = new RxOptionContentView()
            {
                BackgroundColor = RxColors.MOBILE_LOG_BKG_COLOR,
                TitleText = Strings.Voorwaarden, TitleColor = RxColors.MOBILE_TAB_COLOR_LIGHT, TitleTextColor = RxColors.MOBILE_HEADER_TEXT_COLOR, HorizontalTitleAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.StartAndExpand,
                ContentView = new StackLayout()
                {
                    VerticalOptions = LayoutOptions.FillAndExpand, BackgroundColor = Color.Transparent,
					Padding = new Thickness(Preferences._Padding, Preferences._Padding),
                    Children = {
						new Label() {
                            Text = Strings.VoorwaardenDesc, TextColor = RxColors.DESKTOP_TEXT_COLOR, FontFamily = "DIN-Regular", FontSize = vSize, HorizontalTextAlignment = TextAlignment.Start,
							HorizontalOptions = LayoutOptions.StartAndExpand, VerticalOptions = LayoutOptions.StartAndExpand
						},
						new ContentView() { HeightRequest = Preferences._PaddingSmall },
						DetailsBtn
                    }
                }
            };

            // Sections appear in this order: sign-in, registration, password reset and terms, each
            // followed by a spacer of Preferences._Padding height.
            ExtendedScrollView stack = new ExtendedScrollView { VerticalOptions = LayoutOptions.Start, Content = new StackLayout()
                {
                    Padding = 0, Orientation=StackOrientation.Vertical,
					HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.Start,
                    Children = {
						contentViewLogin,
						new ContentView() { HeightRequest = Preferences._Padding },  
					 	contentViewRegistreren,new ContentView() { HeightRequest = Preferences._Padding },  
					 	contentViewWachtwoord,new ContentView() { HeightRequest = Preferences._Padding },
						contentViewVoorwaarde,new ContentView() { HeightRequest = Preferences._Padding }
					}
                }
            };

			// Row 0 holds the header at the fixed mobile header height. Row 1 gives the scroll
			// view all of the remaining space.
			Grid grid = new Grid()
			{
				BackgroundColor = RxColors.DESKTOP_BKG_COLOR, Padding = 0, RowSpacing = 0, ColumnSpacing = 0,
				HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.Fill,
				RowDefinitions = {
						new RowDefinition { Height = new GridLength (Preferences._MobileHeaderHeight, GridUnitType.Absolute) },
						new RowDefinition { Height = new GridLength (1, GridUnitType.Star) },
				   },
				ColumnDefinitions = {
						new ColumnDefinition { Width = new GridLength (1, GridUnitType.Star)}
					}
			};
			grid.Children.Add((header),				0, 0);
			grid.Children.Add((stack), 				0, 1);

            // The version label is added to the header grid at column 1, row 0. Any exception is
            // written to the console, so the page is still assigned its content.
            try {
				RxLabel lblTitel = new RxLabel() {
					TranslationY = Preferences._Padding,
					Text = "Titel",
					TextColor = RxColors.HEADER_TEXT_COLOR, FontFamily = "DIN-Medium", FontSize = RxFonts.FontsizeS, 
					HorizontalOptions = LayoutOptions.EndAndExpand, VerticalOptions = LayoutOptions.StartAndExpand
				};
				// Replaces the placeholder text set above. For example, VersionNumber "2.1" and
				// BuildNumber "45" give "versie 2.1-45".
				lblTitel.Text = string.Format("versie {0}-{1}", Preferences.VersionNumber, Preferences.BuildNumber);
				header.Children.Add(lblTitel, 1, 0);
			} catch(Exception e) { Console.WriteLine(e.ToString()); }

            Content = grid;
        }

        /// <summary>
        /// A static alias for ModelData._LastLoginName. It reads and writes that shared value and
        /// does not touch this page's entries.
        /// </summary>
        public static string _LastUserName
        {
            get {
                return ModelData._LastLoginName;
            }
            set {
                ModelData._LastLoginName = value;
            }
        }

        /// <summary>
        /// Reads the live entry text. The setter writes the entry and then raises PropertyChanged
        /// under the name "Username".
        /// </summary>
        public string Username {
            get { return mEntryName != null ? mEntryName.ValueText : string.Empty; }
            set {
                if (mEntryName != null) {
                    mEntryName.ValueText = value;
                    OnPropertyChanged("Username");
                }
            }
        }

        public string Password {
            get { return mEntryPassword != null ? mEntryPassword.ValueText : string.Empty; }
            set {
                if (mEntryPassword != null) {
                    mEntryPassword.ValueText = value;
                    OnPropertyChanged("Password");
                }
            }
        }

		// Mobile only
		protected override void OnAppearing()
		{
			// Logs the page view, clears the alarm-page flag and reloads both credentials on every
			// appearance.
			RxStats.LogPage("MobileAanmelden");
			base.OnAppearing();

		    RxAlarmPage._AlarmActive = false;

            // Typed text is never written back to ModelData on this page, so each time the page
            // reappears the entries return to the stored values.
            Username = ModelData._LastLoginName;
            Password = ModelData._LastLoginWW;

            // Uses ModelSettings.HasInternet rather than App.Instance.CheckInternet; when it is
            // false, RxConnectivityChangePage.Launch is called.
            if ( ! ModelSettings.HasInternet)
            {
                RxConnectivityChangePage.Launch();
            }
		}

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        private void OnNameChangedEvent(string pText)
        {
            // Lowercases whatever was typed and writes it back into the entry, so "Anna" becomes
            // "anna".
            Username = pText.ToLower();
        }

        void OnPasswordChangedEvent(string pText)
        {
            Password = pText;
        }

        async Task ExecuteSignInUserCommand()
        {
			// The page's IsBusy property works as a re-entry guard: a second tap while a sign-in
			// is being awaited returns at once.
			if (IsBusy) {
				return;
			}
			IsBusy = true;

            try {
			    DialogService.ShowLoading(Strings.SigningIn);

			    // Connectivity is checked again here through ModelSettings.HasInternet, even
			    // though the button already passed CheckInternet.
			    if (ModelSettings.HasInternet) {
				    Account account = new Account() { Username = Username, Password = Password };
				    // A new Account is built from the current entry values, so a login uses
				    // whatever text is in the fields at the moment of the tap.
				    bool bLogin = await SignIn(account);
				    DialogService.HideLoading();
					// On success the page pops itself. On failure the entered name is shown in the
					// error alert and the page stays open.
					if (bLogin) {
						ReturnToPreviousPage();
				    } else {
						await UserDialogs.Instance.AlertAsync(string.Format(Strings.InvalidLoginUser, Username), Strings.ErrorTitle, Strings.OK);
					}
	        	} else {
				    DialogService.HideLoading();
				    await UserDialogs.Instance.AlertAsync(Strings.NoInternetConnection, Strings.ErrorTitle, Strings.OK);
	        	}
            }
            catch(Exception exc) {
                DialogService.HideLoading();
                Insights.Report(exc);
            }

			// Placed after the try/catch, so the flag is cleared on success, failure and any
			// caught exception alike.
			IsBusy = false;
        }

        // Mobile only
		async Task<bool> SignIn(Account pAccount)
		{
            // Only awaits AccountService.Instance.Login and passes its boolean result through
            // unchanged.
            bool result = await AccountService.Instance.Login(pAccount);
		    return result;
		}
        /// <summary>
        /// Used as the header's help command. It builds the registration information URL the same
        /// way as RegistrerenHelpBtn and adds a time value.
        /// </summary>
        private async void OnRegistrerenHelp()
        {
			ScreensaverPage.Block(); 
		
			string sTitle = Strings.UitlegAanmelden;
			
			// Appends the seconds since midnight as a query value, so the URL changes between
			// calls. At 10:30:00 the value is 37800, possibly with a fractional part.
			string timestamp = "?cclear=" + DateTime.Now.TimeOfDay.TotalSeconds;
			string magazineurl = Preferences.RegisterMoreInformationUrl;
			if (!Preferences._IOS)
				magazineurl += "&Q=0&F=0";
			// On non-iOS platforms the fixed suffix is added first, so the time value comes after
			// it.
			MobileWebViewPage page = new MobileWebViewPage(sTitle, magazineurl + timestamp);
			page._Header.HideShowHelp(false);
			await Navigation.PushAsync(page);

			ScreensaverPage.Unblock();
        }

        public void ReturnToPreviousPage()
        {
            if (_IsReturning) {
                return;
            }

            _IsReturning = true;

            // PopAsync is started without awaiting, so this method returns before the navigation
            // finishes.
            Navigation.PopAsync();
        }
        /// <summary>
        /// Runs the registration command as if its button were tapped. The button passed as
        /// parameter is ignored, because that command takes no argument.
        /// </summary>
        public void SelectRegistreren()
        {
            if (RegistrerenBtn != null && RegistrerenBtn.Command != null)
            {
                RegistrerenBtn.Command.Execute(RegistrerenBtn);
            }
        }
    }
}
