/*
 * Builds a login screen as a two-by-two grid of panels: the sign-in fields, a password-reset
 * request, the terms of use and the registration links, all below a header that holds a help
 * command and a version label. Each command on the page calls ScreensaverPage.Block first and
 * ScreensaverPage.Unblock last. The email and password entries are read and written through the
 * Username and Password properties. The last login values in ModelData refill both fields in the
 * constructor and again each time the page appears. Signing in runs from the button, or from the
 * password field's Completed event, through an internet check and an empty-field check to
 * ExecuteSignInUserCommand, which calls AccountService.Instance.Login and on success pops this
 * page.
 */
using System;
using System.Threading.Tasks;

using Xamarin;
using Xamarin.Forms;

using XLabs;

using Acr.UserDialogs;



namespace Dementia
{
	/// <summary>
	/// Login Pagina
	/// </summary>
	internal class AanmeldenPage : ContentPage
	{
		public AanmeldenPage ()
		{
			Title = Strings.Aanmelden;
			// The built-in navigation bar is hidden; the DefaultHeader placed in row 0 of the main
			// grid takes its place.
			NavigationPage.SetHasNavigationBar(this, false);

			ModelSettings.OnBackPressedEnabled = false;

			DefaultHeader mHeader = new DefaultHeader()
			{
				Title = Title,
				HelpCommand = new Command (async() => 
				{
					ScreensaverPage.Block();

					var mHelpText = Strings.UitlegAanmelden;
					// The cclear query value is the number of seconds since midnight, so the help
					// URL changes from call to call; at 10:00:00 it ends in cclear=36000 plus a
					// fraction.
					var mSignoutPage = new RxKioskWebViewPage(mHelpText, Preferences.StandardHelpURL + "aanmelden.html?cclear=" + DateTime.Now.TimeOfDay.TotalSeconds);
					// Passing false to HideShowHelp is done on every web view page pushed from
					// this screen.
					mSignoutPage._Header.HideShowHelp (false);
					await Navigation.PushAsync(mSignoutPage);

					ScreensaverPage.Unblock();
				})
			};

			// Two equal star rows and two equal star columns. The Children.Add calls below take
			// column then row: login at (0,0), forgot password at (0,1), terms at (1,1) and
			// registration at (1,0).
			Grid mLayoutPage = new Grid () {				
				RowSpacing = ModelSettings.ScaleY(10),
				ColumnSpacing = ModelSettings.ScaleY(0),
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.StartAndExpand,
				RowDefinitions = { 
					new RowDefinition() { Height = new GridLength (50, GridUnitType.Star) },
					new RowDefinition() { Height = new GridLength (50, GridUnitType.Star) }
				},
				ColumnDefinitions = { 
					new ColumnDefinition() { Width = new GridLength (50, GridUnitType.Star) },
					new ColumnDefinition() { Width = new GridLength (50, GridUnitType.Star) }
				}
			};

			// The corner radius is half of the scaled 55 height, so both ends of each button are
			// rounded to half its height.
			AanmeldenBtn = new Button {				
				BackgroundColor = RxColors.MENUBUTTON1_BKG_COLOR,
				Text = Strings.Aanmelden,
				TextColor = RxColors.MENUBUTTON1_TEXT_COLOR,
				FontFamily = "DIN-Medium",
				FontSize = RxFonts.FontsizeBtnM,
				BorderWidth = 0,
				BorderRadius = ModelSettings.ScaleUniform(55) / 2,
				WidthRequest = ModelSettings.ScaleUniform(223),
				HeightRequest = ModelSettings.ScaleUniform (55),
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				VerticalOptions = LayoutOptions.EndAndExpand,
				Command = new Command (async () => 
				{
					ScreensaverPage.Block();

					// Only the internet check and the empty-field check happen here.
					// ExecuteSignInUserCommand checks the connection again, because it can also be
					// reached from the password field's Completed event through this same command.
					if (ModelSettings.HasInternet)
					{
						// Username and Password read the entries' current ValueText, not a cached
						// copy, so whatever is shown in the fields is what gets checked.
						if (!string.IsNullOrEmpty (Username) && !string.IsNullOrEmpty (Password))
						{
							await ExecuteSignInUserCommand ();
						}
						else
						{
							await DisplayAlert (Strings.ErrorTitle, Strings.ErrorAanmeldGegevensIncompleet, Strings.OK);
						}
					}
					else
					{
						DialogService.ShowError (Strings.NoInternetConnection);
					}

					ScreensaverPage.Unblock();
				})
			};

			WachtwoordBtn = new Button {				
				BackgroundColor = RxColors.MENUBUTTON1_BKG_COLOR,
				Text = Strings.Update,
				TextColor = RxColors.MENUBUTTON1_TEXT_COLOR,
				FontFamily = "DIN-Medium",
				FontSize = RxFonts.FontsizeBtnM,
				BorderWidth = 0,
				BorderRadius = ModelSettings.ScaleUniform(55) / 2,
				WidthRequest = ModelSettings.ScaleUniform(223),
				HeightRequest = ModelSettings.ScaleUniform (55),
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				VerticalOptions = LayoutOptions.EndAndExpand,
				Command = new Command (async (o) => 
				{
					ScreensaverPage.Block();

					// The prompt asks for the email address that should receive a confirmation
					// code. A null result or a cancelled prompt skips everything down to Unblock.
					PromptResult result = await UserDialogs.Instance.PromptAsync (Strings.RequestConfirmCodeDlgDescription, Strings.RequestConfirmCodeDlgTitle, Strings.OK, Strings.CANCEL, Strings.REGISTER_EMAIL);

					if (result != null && result.Ok == true)
					{
						UserDialogs.Instance.ShowLoading (Strings.Busy);

						ModelData._LastEnteredEmail = result.Text.Trim().ToLower();

						// The loading indicator stays up only while this request is awaited.
						var data = await AccountService.Instance.RequestConfirmcode (ModelData._LastEnteredEmail);

						UserDialogs.Instance.HideLoading ();

						// The returned string is treated as an error marker. Any non-empty value
						// shows the invalid-user alert. A null or empty value counts as success
						// and leads on to WachtwoordPage.
						if (!string.IsNullOrEmpty (data))
						{
							await UserDialogs.Instance.AlertAsync (string.Format (Strings.ErrorInvalidUser, ModelData._LastEnteredEmail), 
								Strings.ErrorTitle,	Strings.OK);
						}
						else
						{
							await UserDialogs.Instance.AlertAsync (string.Format (Strings.ConfirmCodeReceivedDlgDescription, ModelData._LastEnteredEmail), 
								Strings.ConfirmCodeReceivedDlgTitle,	Strings.OK);
							// WachtwoordPage is pushed only after the user has dismissed the
							// confirmation alert.
							await Navigation.PushAsync (new WachtwoordPage());
						}
					}

					ScreensaverPage.Unblock ();
				})
			};

			RegistrerenBtn = new Button {				
				BackgroundColor = RxColors.MENUBUTTON1_BKG_COLOR,
				Text = Strings.Registreren,
				TextColor = RxColors.MENUBUTTON1_TEXT_COLOR,
				FontFamily = "DIN-Medium",
				FontSize = RxFonts.FontsizeBtnM,
				BorderWidth = 0,
				BorderRadius = ModelSettings.ScaleUniform(55) / 2,
				WidthRequest = ModelSettings.ScaleUniform(223),
				HeightRequest = ModelSettings.ScaleUniform (55),
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				VerticalOptions = LayoutOptions.EndAndExpand,
				Command = new Command (async () => 
				{
					ScreensaverPage.Block();

					UserDialogs.Instance.ShowLoading (string.Empty);
					// Awaiting 100 ms lets the UI show the loading indicator before
					// RegistrerenPage is built and pushed. The indicator is hidden only after the
					// push completes.
					await Task.Delay (100);
					await Navigation.PushAsync (new RegistrerenPage());
					UserDialogs.Instance.HideLoading ();

					ScreensaverPage.Unblock();
				})
			};

			// The URL is worked out once, here in the constructor, and captured by the help
			// button's command below.
			string magazineurl = Preferences.RegisterMoreInformationUrl;

			if (!Preferences._IOS)
			{
				// Appending with & assumes RegisterMoreInformationUrl already contains a query
				// string. On iOS the URL is left unchanged.
				magazineurl +="&Q=0&F=0";
			}

			RegistrerenHelpBtn = new Button {								
				Text = Strings.RegistrerenHelp,
				FontFamily = "DIN-Medium",
				FontSize = RxFonts.FontsizeBtnM,
				BackgroundColor = RxColors.MENUBUTTON2_BKG_COLOR,
				TextColor = RxColors.MENUBUTTON2_TEXT_COLOR,
				BorderWidth = 2,
				BorderRadius = ModelSettings.ScaleUniform(55) / 2,
				BorderColor = RxColors.MENUBUTTON2_BORDER_COLOR,
				WidthRequest = ModelSettings.ScaleUniform(223),
				HeightRequest = ModelSettings.ScaleUniform (55),
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				VerticalOptions = LayoutOptions.EndAndExpand,
				Command = new Command (async(o) => 
				{
					ScreensaverPage.Block();

					UserDialogs.Instance.ShowLoading (string.Empty);
					// The same 100 ms pause as the registration button, so the indicator appears
					// before the web view page is created.
					await Task.Delay (100);

					var mSignoutPage = new RxKioskWebViewPage (Strings.InfoTitle, magazineurl);
					mSignoutPage._Header.HideShowHelp (false);
					await Navigation.PushAsync (mSignoutPage);

					UserDialogs.Instance.HideLoading ();
					ScreensaverPage.Unblock();
				})
			};

			// The field starts with the last stored login name. Edits go through
			// OnNameChangedEvent, which lowercases them.
			mEntryName = new RxLabelEntry()
			{
				Text = Strings.EmailAddres,
				ValueText = ModelData._LastLoginName,
				Placeholder = Strings.EntryEmail,
				TextColor = RxColors.DESKTOP_TEXT_COLOR,
				FontFamily ="DIN-Medium",
				FontSize = RxFonts.FontsizeM,
				FontFamilyEntry ="DIN-Regular",
				FontSizeEntry = RxFonts.FontsizeM,
				Orientation = XLabs.Enums.ImageOrientation.ImageOnBottom,
				WidthRequest = ModelSettings.ScaleX(380),
				HorizontalOptions = LayoutOptions.Fill, 
				VerticalOptions = LayoutOptions.Start,
				OnTextChanged = OnNameChangedEvent,
				Keyboard = Keyboard.Email,
			};

			// The password field starts with the last stored password. Edits go through
			// OnPasswordChangedEvent, which keeps case as typed.
			mEntryPassword = new RxLabelEntry()
			{
				Text = Strings.Password,
				ValueText = ModelData._LastLoginWW,
				Placeholder = Strings.EntryPassword,
				IsPassword = true,
				TextColor = RxColors.DESKTOP_TEXT_COLOR,
				FontFamily ="DIN-Medium",
				FontSize = RxFonts.FontsizeM,
				FontFamilyEntry ="DIN-Regular",
				FontSizeEntry = RxFonts.FontsizeM,
				Orientation = XLabs.Enums.ImageOrientation.ImageOnBottom,
				WidthRequest = ModelSettings.ScaleX(380),
				HorizontalOptions = LayoutOptions.Fill, 
				VerticalOptions = LayoutOptions.Start,
				OnTextChanged = OnPasswordChangedEvent,
			};

			// Next links the email field to the password field.
			mEntryName.Next = mEntryPassword;
			// Finishing input in the password field runs the same command as the sign-in button,
			// including its internet and empty-field checks.
			mEntryPassword.Entry.Completed +=(object sender, EventArgs e) => 
			{
				if (AanmeldenBtn != null && AanmeldenBtn.Command != null)
				{
					AanmeldenBtn.Command.Execute (null);
				}
			};

			// These assignments must come after both entries are created, because the property
			// setters do nothing while an entry is still null. They also raise PropertyChanged for
			// both properties.
			Username = ModelData._LastLoginName;
			Password = ModelData._LastLoginWW;

			mLayoutPage.Children.Add (new StackLayout {
				VerticalOptions = LayoutOptions.FillAndExpand,
				BackgroundColor = RxColors.DESKTOP_WINDOW1_COLOR,
				Padding = new Thickness(ModelSettings.ScaleUniform(8), ModelSettings.ScaleUniform(16)),
				HeightRequest = ModelSettings.ScaleY(542),
				Children = {
					mEntryName,
					mEntryPassword,
					AanmeldenBtn
				}		
			},0,0);

			mLayoutPage.Children.Add (new StackLayout {
				VerticalOptions = LayoutOptions.FillAndExpand,
				BackgroundColor = RxColors.DESKTOP_WINDOW1_COLOR,
				HeightRequest = ModelSettings.ScaleY(542),
				Padding = new Thickness(ModelSettings.ScaleUniform(8), ModelSettings.ScaleUniform(16)),
				Children = {
					new RxLabel () {
						// The forgot-password panel sits in column 0, row 1, under the sign-in
						// panel.
						Text = Strings.PasswordForgot,
						TextColor = RxColors.DESKTOP_TEXT_COLOR,
						FontFamily = "DIN-Regular",
						FontSize = RxFonts.FontsizeL,
						HorizontalTextAlignment = TextAlignment.Center,
						WidthRequest = ModelSettings.ScaleX(380),
						HorizontalOptions = LayoutOptions.CenterAndExpand,
						VerticalOptions = LayoutOptions.Start,
					},
					new RxLabel () {
						Text = Strings.ChangePassword,
						TextColor = RxColors.DESKTOP_TEXT_COLOR,
						FontFamily = "DIN-Regular",
						FontSize = RxFonts.FontsizeM,
						HorizontalTextAlignment = TextAlignment.Center,
						WidthRequest = ModelSettings.ScaleX(380),
						HorizontalOptions = LayoutOptions.CenterAndExpand,
						VerticalOptions = LayoutOptions.StartAndExpand,
					},
					WachtwoordBtn
				}		
			},0,1);

			mLayoutPage.Children.Add (new StackLayout {
				VerticalOptions = LayoutOptions.FillAndExpand,
				BackgroundColor = RxColors.DESKTOP_WINDOW2_COLOR,
				HeightRequest = ModelSettings.ScaleY(542),
				Padding = new Thickness(ModelSettings.ScaleUniform(8), ModelSettings.ScaleUniform(16)),
				Children = {
					new Label () {
						// The terms panel uses the second window colour and sits in column 1, row
						// 1.
						Text = Strings.Voorwaarden,
						TextColor = RxColors.DESKTOP_TEXT_COLOR,
						FontFamily = "DIN-Regular",
						FontSize = RxFonts.FontsizeL,
						HorizontalTextAlignment = TextAlignment.Center,
						WidthRequest = ModelSettings.ScaleX(380),
						HorizontalOptions = LayoutOptions.CenterAndExpand,
						VerticalOptions = LayoutOptions.StartAndExpand,
					},
					new Label () {
						Text = Strings.VoorwaardenDesc,
						TextColor = RxColors.DESKTOP_TEXT_COLOR,
						FontFamily = "DIN-Regular",
						FontSize = RxFonts.FontsizeM,
						HorizontalTextAlignment = TextAlignment.Center,
						WidthRequest = ModelSettings.ScaleX(380),
						HorizontalOptions = LayoutOptions.CenterAndExpand,
						VerticalOptions = LayoutOptions.StartAndExpand,
					},
					new Button () {						
						BackgroundColor = RxColors.MENUBUTTON1_BKG_COLOR,
						Text = Strings.LeesAlgemeneVoorwaarden,
						TextColor = RxColors.MENUBUTTON1_TEXT_COLOR,
						FontFamily = "DIN-Medium",
						FontSize = RxFonts.FontsizeBtnM,
						BorderWidth = 0,
						BorderRadius = ModelSettings.ScaleUniform(55) / 2,
						WidthRequest = ModelSettings.ScaleUniform(223),
						HeightRequest = ModelSettings.ScaleUniform(55),
						HorizontalOptions = LayoutOptions.CenterAndExpand,
						VerticalOptions = LayoutOptions.EndAndExpand,
						Command = new Command (async () => 
						{
							ScreensaverPage.Block();

							var mCaption = Strings.EULATitle;
							// The terms page is loaded from the backend base URL, not from the
							// help URL, and has no cache-clearing query.
							var mURL=Preferences.StandardBackendURL+"algemenevoorwaarden.html";
							var mSignoutPage = new RxKioskWebViewPage(mCaption,mURL);
							mSignoutPage._Header.HideShowHelp (false);
							await Navigation.PushAsync(mSignoutPage);

							ScreensaverPage.Unblock();
						})
					}, 
				}		
			},1,1);

			mLayoutPage.Children.Add (new StackLayout {
				VerticalOptions = LayoutOptions.FillAndExpand,
				BackgroundColor = RxColors.DESKTOP_WINDOW2_COLOR,
				HeightRequest = ModelSettings.ScaleY(542),
				Padding = new Thickness(ModelSettings.ScaleUniform(8), ModelSettings.ScaleUniform(16)),
				Children = {					
					new Label () {
						// The registration panel sits in column 1, row 0. It is the only panel
						// holding two buttons.
						Text = Strings.NotYetUser,
						TextColor = RxColors.DESKTOP_TEXT_COLOR,
						FontFamily = "DIN-Regular",
						FontSize = RxFonts.FontsizeL,
						HorizontalTextAlignment = TextAlignment.Center,
						WidthRequest = ModelSettings.ScaleX(380),
						HorizontalOptions = LayoutOptions.CenterAndExpand,
						VerticalOptions = LayoutOptions.StartAndExpand,
					},
					new Label () {
						Text = Strings.RegisterHere,
						TextColor = RxColors.DESKTOP_TEXT_COLOR,
						FontFamily = "DIN-Regular",
						FontSize = RxFonts.FontsizeM,
						HorizontalTextAlignment = TextAlignment.Center,
						WidthRequest = ModelSettings.ScaleX(380),
						HorizontalOptions = LayoutOptions.CenterAndExpand,
						VerticalOptions = LayoutOptions.StartAndExpand,
					},
					RegistrerenBtn,
					RegistrerenHelpBtn
				}		
			},1,0);

			// The star weights come from the scaled values 20, 542 and 80. Unscaled they add up to
			// 642, the same figure used for the main grid's second row. The side columns share the
			// weight _DesktopSideWidth, which centres the page column.
			var mLayoutDesktop = new Grid () {				
				RowSpacing = 0,
				ColumnSpacing = 0,
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Start,
				RowDefinitions = { 
					new RowDefinition() { Height = new GridLength (ModelSettings.ScaleY(20), GridUnitType.Star) },
					new RowDefinition() { Height = new GridLength (ModelSettings.ScaleY(542), GridUnitType.Star) },
					new RowDefinition() { Height = new GridLength (ModelSettings.ScaleY(80), GridUnitType.Star) }
				},
				ColumnDefinitions = { 
					new ColumnDefinition() { Width = new GridLength (Preferences._DesktopSideWidth, GridUnitType.Star) },
					new ColumnDefinition() { Width = new GridLength (Preferences._DesktopPageWidth, GridUnitType.Star) },
					new ColumnDefinition() { Width = new GridLength (Preferences._DesktopSideWidth, GridUnitType.Star) }
				}
			};

			// The two-by-two panel grid goes in the centre cell, between the side columns and the
			// top and bottom spacer rows.
			mLayoutDesktop.Children.Add (mLayoutPage, 1, 1);

			// The single column holds the header in row 0 (weight 126) and the desktop grid in row
			// 1 (weight 642).
			var mMainLayout = new Grid () {				
				BackgroundColor = RxColors.DESKTOP_BKG_COLOR,
				ColumnSpacing = 0,
				RowSpacing = 0,				
				HorizontalOptions = LayoutOptions.Fill, 
				VerticalOptions = LayoutOptions.Fill,
				RowDefinitions = { 
					new RowDefinition() { Height = new GridLength (ModelSettings.ScaleY(126), GridUnitType.Star) },
					new RowDefinition() { Height = new GridLength (ModelSettings.ScaleY(642), GridUnitType.Star) }
				},
				ColumnDefinitions = { 
					new ColumnDefinition() { Width = new GridLength (ModelSettings.ScaleX(1024), GridUnitType.Star) }
				}
			};

			mMainLayout.Children.Add (mHeader, 0, 0);
			mMainLayout.Children.Add (mLayoutDesktop, 0, 1);

			RxLabel mLabelVersion = new RxLabel ()
			{
				TranslationY = Preferences._Padding,
				Text = "Titel",
				TextColor = RxColors.HEADER_TEXT_COLOR,
				FontFamily = "DIN-Medium",
				FontSize = RxFonts.FontsizeS,
				HorizontalOptions = LayoutOptions.EndAndExpand,
				VerticalOptions = LayoutOptions.StartAndExpand
			};

			// Version 2.1 with build 45 gives the text "versie 2.1-45". This replaces the initial
			// "Titel" text before the label is added to the header at column 1, row 0.
			mLabelVersion.Text = string.Format("versie {0}-{1}", Preferences.VersionNumber, Preferences.BuildNumber);
			mHeader.Children.Add (mLabelVersion, 1, 0);

			this.Content = mMainLayout;
		}

		/// <summary>
		/// Gets or sets the username.
		/// </summary>
		/// <value>The username.</value>
		public string Username
		{
			get 
			{ 
				// When the entry does not exist yet, the getter returns an empty string rather
				// than null, so the IsNullOrEmpty check treats it as missing input.
				return mEntryName != null ? mEntryName.ValueText : string.Empty; 
			}
			set 
			{
				// Before the entry exists, the value is dropped and no change notification is
				// raised.
				if (mEntryName != null)
				{
					mEntryName.ValueText = value;
					this.OnPropertyChanged ("Username");
				}							
			}
		}

		/// <summary>
		/// Gets or sets the password.
		/// </summary>
		/// <value>The password.</value>
		public string Password
		{
			get 
			{ 
				// Same fallback as Username: an empty string when the entry is absent.
				return mEntryPassword != null ? mEntryPassword.ValueText : string.Empty; 
			}
			set 
			{
				if (mEntryPassword != null)
				{
					mEntryPassword.ValueText = value;
					this.OnPropertyChanged ("Password");
				}
			}
		}

		/// <summary>
		/// The page can be shown again after another page is popped. So each appearance resets the
		/// return guard, refills the fields from ModelData, clears RxAlarmPage._AlarmActive and
		/// launches the connectivity page when offline.
		/// </summary>
		protected override void OnAppearing ()
		{
			RxStats.LogPage ("Aanmelden");
			base.OnAppearing();

			AanmeldenPressed = false;
			// Clearing the guard lets ReturnToPreviousPage pop once more after the page comes back
			// into view.
			_IsReturning = false;
			Username = ModelData._LastLoginName;
			Password = ModelData._LastLoginWW;
			RxAlarmPage._AlarmActive = false;

			if (!ModelSettings.HasInternet)
			{
				RxConnectivityChangePage.Launch ();
			}
		}
			
		protected override void OnDisappearing ()
		{
			base.OnDisappearing();
		}

		/// <summary>
		/// Handle Name change Event
		/// </summary>
		/// <param name="pText">P text.</param>
		private void OnNameChangedEvent(string pText)
		{			
			// The lowercased text is written back through Username into the entry, so both the
			// field and sign-in use the lowercase form.
			Username = pText.ToLower ();
		}

		/// <summary>
		/// Password handle change Event
		/// </summary>
		/// <param name="pText">P text.</param>
		private  void OnPasswordChangedEvent(string pText)
		{			
			// The password is passed through unchanged, so its case is kept.
			Password = pText; 
		} 

		private async Task ExecuteSignInUserCommand()
		{
			// Page.IsBusy acts as a re-entry guard. A second trigger, such as the button and the
			// Completed event firing close together, returns at once while a sign-in is still
			// running.
			if (IsBusy == true)
				return;

			IsBusy = true;

			try
			{
				DialogService.ShowLoading (Strings.SigningIn);

				if (ModelSettings.HasInternet)
				{
					// The account is built from the current field values at the moment of sign-in.
					Account mAccount = new Account
					{
						Username = Username,
						Password = Password
					};
					bool mSignedIn = await SignIn(mAccount);

					DialogService.HideLoading ();

					if (mSignedIn)
					{
						// On success the page pops itself, guarded by _IsReturning. On failure an
						// alert names the username that was tried.
						ReturnToPreviousPage();
					}
					else
					{
						await UserDialogs.Instance.AlertAsync (string.Format (Strings.InvalidLoginUser, Username), 
							Strings.ErrorTitle, 
							Strings.OK);				
					}
				}
				else
				{
					DialogService.HideLoading ();
					await UserDialogs.Instance.AlertAsync (Strings.NoInternetConnection, 
						Strings.ErrorTitle, 
						Strings.OK);
				}
			}
			catch (Exception e)
			{
				// Any exception from the login call or the alerts is reported to Insights as a
				// warning, and the loading indicator is hidden.
				Insights.Report (e, Insights.Severity.Warning);
				DialogService.HideLoading ();
			}

			// This reset sits outside the try, so IsBusy is cleared both after a normal run and
			// after a caught exception.
			IsBusy = false;
		}

		/// <summary>
		/// Authenticates the user.
		/// </summary>
		/// <param name="pAccount">P account.</param>
		private async Task<bool> SignIn(Account pAccount)
		{
			// The result is whatever AccountService.Instance.Login returns; true counts as signed
			// in.
			return await AccountService.Instance.Login (pAccount);
		}

		/// <summary>
		/// Return to Previous Page
		/// </summary>
		public void ReturnToPreviousPage()
		{
			try
			{
				// The guard allows at most one pop per appearance. OnAppearing clears it again.
				if (_IsReturning == true)
					return;

				_IsReturning = true;

				// The page pops only when something lies below it on the stack, so a root instance
				// stays in place. PopAsync is started without being awaited, so this method
				// returns before the navigation finishes.
				if (Navigation.NavigationStack.Count > 1)
				{
					Navigation.PopAsync();
				}
			}
			catch(Exception ex)
			{
				DialogService.Alert ("DEBUG", ex.ToString ());
			}
				
		}

		/// <summary>
		/// Lets other code start registration as if the button had been tapped. The button passed
		/// as the parameter is ignored by its parameterless command.
		/// </summary>
		public void SelectRegistreren()
		{
			if (RegistrerenBtn != null && RegistrerenBtn.Command != null)
			{
				RegistrerenBtn.Command.Execute (RegistrerenBtn);
			}
		}

		//Controls
		private RxLabelEntry 	mEntryName;
		private RxLabelEntry 	mEntryPassword;

		/// <summary>
		/// Kept as a field so the password field's Completed handler can run its command.
		/// </summary>
		private Button AanmeldenBtn;
		private Button WachtwoordBtn;
		/// <summary>
		/// Kept as a field so SelectRegistreren can run its command.
		/// </summary>
		private Button RegistrerenBtn;
		private Button RegistrerenHelpBtn;

		//Variables
		private bool AanmeldenPressed = false;
		/// <summary>
		/// Set true by the first ReturnToPreviousPage call after the page appears, and cleared in
		/// OnAppearing.
		/// </summary>
		public  bool _IsReturning = false;
	}
}
