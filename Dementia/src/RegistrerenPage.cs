/*
 * Builds a two-tab registration screen: a profile tab and a coupling tab, with three content views
 * stacked in one grid cell and a previous/next button pair whose meaning depends on the active
 * tab. TabCommand is the central switch. It recolours the tabs, picks which view is visible,
 * relabels the buttons and stores mTabSelected. The help, previous and next handlers read
 * mTabSelected to decide what to do. The signed-in state from AccountService decides whether tab 0
 * shows the registration view or the details view. While the page is visible it listens for
 * "userrefresh" notifications and reloads the avatar of a matching patient.
 */
using System;
using System.Collections.Generic;
using Acr.UserDialogs;
using Xamarin.Forms;
using XLabs.Enums;
using XLabs.Ioc;
using XLabs.Platform.Device;
using XLabs.Platform.Services;
using XLabs.Serialization;
using XLabs.Forms.Controls;
using System.Net.Http;
using Microsoft.WindowsAzure.MobileServices;
using System.Security.Cryptography.X509Certificates;

namespace Dementia
{
	/// <summary>
	/// Kiosk-style page with no navigation bar; its own header and buttons replace it.
	/// </summary>
	class RegistrerenPage : ContentPage
	{
		RxImageButton PreviousBtn;
		RxImageButton NextBtn;
		Button Tab0Btn;
		Button Tab1Btn;
		/// <summary>
		/// Expects an int parameter of 0 or 1. Any other value matches no case but is still stored
		/// in mTabSelected.
		/// </summary>
		Command TabCommand;

		/// <summary>
		/// All three views sit in body cell (1,1), and TabCommand keeps at most one of them
		/// visible.
		/// </summary>
		RegistrerenViewRegistreer mViewRegistreer;
		RegistrerenViewGegevens mViewGegevens;
		RegistrerenViewKoppelen mViewKoppelen;

		public RegistrerenPage ()
		{
			Title = Strings.Registreren;

			NavigationPage.SetHasNavigationBar (this, false);

			Grid lHeader = new Grid ();
			lHeader.BackgroundColor = RxColors.HEADER_BKG_COLOR;
			lHeader.HorizontalOptions = LayoutOptions.Start;
			lHeader.VerticalOptions = LayoutOptions.End;
			lHeader.Padding = new Thickness( ModelSettings.ScaleUniform(0));
			lHeader.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(ModelSettings.ScaleY (50), GridUnitType.Absolute) });
			lHeader.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(ModelSettings.ScaleX (160), GridUnitType.Absolute) });
			lHeader.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(ModelSettings.ScaleX (160), GridUnitType.Absolute) });

			lHeader.ColumnSpacing = ModelSettings.ScaleUniform (8);

			// Tab0Btn and Tab1Btn are used without null checks, so this command must not run
			// before both are created. The constructor first executes it on its last line.
			TabCommand = new Command ((o) => {
				ScreensaverPage.Touch();
				switch((int)o)
				{
				case 0:
					Tab0Btn.BackgroundColor = RxColors.MENUTAB_SELECT_COLOR;
					Tab1Btn.BackgroundColor = RxColors.MENUTAB_COLOR;

					Tab0Btn.TextColor = RxColors.MENUTAB_SELECT_TEXT_COLOR;
					Tab1Btn.TextColor = RxColors.MENUTAB_TEXT_COLOR;

					// When signed in, tab 0 shows the details view. Otherwise it shows the
					// registration view, and the other view is hidden.
					if (AccountService.Instance._IsSignedIn) {
						if (mViewGegevens != null) {
							mViewGegevens.IsVisible = true;
							mViewGegevens.Update ();
						}

						if (mViewRegistreer != null) {
							mViewRegistreer.IsVisible = false;
							mViewRegistreer.Update ();
						}
						
					} else {
						if (mViewGegevens != null) {
							mViewGegevens.IsVisible = false;
							mViewGegevens.Update ();
						}

						if (mViewRegistreer != null) {
							mViewRegistreer.IsVisible = true;
							mViewRegistreer.Update ();
						}
					}		

					if (mViewKoppelen != null) {
						mViewKoppelen.IsVisible = false;
					}

					// While the registration view is showing, Tab1Btn is hidden. This leaves the
					// coupling tab unreachable until the user has registered and signed in.
					bool lShowSubTab = false;

					if (mViewRegistreer != null) {
						lShowSubTab = mViewRegistreer.IsVisible;
					}

					// On tab 0 exactly one button shows. Cancel appears when not signed in, and
					// Complete appears when signed in.
					if (PreviousBtn != null) {
						PreviousBtn.IsVisible = !AccountService.Instance._IsSignedIn;
						PreviousBtn.Text = Strings.CANCEL;
						PreviousBtn.IconSource = RxImageSource.FromFile ("icCancel.png");
					}
					if (NextBtn != null) {
						NextBtn.IsVisible = AccountService.Instance._IsSignedIn;
						NextBtn.Text = Strings.Complete;
						NextBtn.IconSource = RxImageSource.FromFile ("icNext.png");
					}

					Tab1Btn.IsVisible = !lShowSubTab;
					break;

				case 1:
					Tab0Btn.BackgroundColor = RxColors.MENUTAB_COLOR;
					Tab1Btn.BackgroundColor = RxColors.MENUTAB_SELECT_COLOR;

					Tab0Btn.TextColor = RxColors.MENUTAB_TEXT_COLOR;
					Tab1Btn.TextColor = RxColors.MENUTAB_SELECT_TEXT_COLOR;

					if (mViewGegevens != null) {
						mViewGegevens.IsVisible = false;
						mViewGegevens.Update ();
					}

					if (mViewRegistreer != null) {
						mViewRegistreer.IsVisible = false;
						mViewRegistreer.Update ();
					}

					if (mViewKoppelen != null) {
						mViewKoppelen.IsVisible = true;
						mViewKoppelen.Update ();
					}

					if (PreviousBtn != null) {
						PreviousBtn.IsVisible = true;
						PreviousBtn.Text = Strings.PREVIOUS;
						PreviousBtn.IconSource = RxImageSource.FromFile ("icPrevious.png");
					}

					if (NextBtn != null) {
						NextBtn.IsVisible = true;
						NextBtn.Text = Strings.Complete;
						NextBtn.IconSource = RxImageSource.FromFile ("icNext.png");
					}

					// Tab 1 always shows both tabs, so the user can switch back to the profile
					// tab.
					Tab0Btn.IsVisible = true;
					Tab1Btn.IsVisible = true;
					break;

				}

				// Stored after the switch so that the help, previous and next handlers act on the
				// tab just shown.
				mTabSelected = (int)o;               
			});

			Tab0Btn = new Button {
				BackgroundColor = RxColors.MENUTAB_SELECT_COLOR,
				Text = Strings.MijnProfiel,
				TextColor = RxColors.MENUTAB_SELECT_TEXT_COLOR,
				FontFamily = "DIN-Medium",
				FontSize = RxFonts.FontsizeBtnM,
				BorderRadius = 0,
				BorderWidth = 0,				
				Command = TabCommand,
				CommandParameter = 0,
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Fill
			};

			Tab1Btn = new Button {
				BackgroundColor = RxColors.MENUTAB_COLOR,
				Text = Strings.MijnKoppeling,
				TextColor = RxColors.MENUTAB_TEXT_COLOR,
				FontFamily = "DIN-Medium",
				FontSize = RxFonts.FontsizeBtnM,
				BorderRadius = 0,
				BorderWidth = 0,
				Command = TabCommand,
				CommandParameter = 1,
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Fill
			};

			lHeader.Children.Add (Tab0Btn, 0, 0);
			lHeader.Children.Add (Tab1Btn, 1, 0);

			Grid lHeader2 = new DefaultHeader { 
				Title = this.Title,
				HelpCommand = new Command (async() => {
					ScreensaverPage.Block();
					// The seconds-of-day value makes each open request a different URL. For
					// example, at 11:32:03.5 the suffix is "?cclear=41523.5".
					const string lURLPngClearValue = "?cclear=";
					string jCacheSatanPreventionDate = lURLPngClearValue + DateTime.Now.TimeOfDay.TotalSeconds;

					string lHelpURL = Preferences.StandardHelpURL + "registreren.html";
					// The help page depends on the tab and, for tab 0, on whether the user is
					// signed in.
					switch(mTabSelected)
					{
					case 0:
						if( AccountService.Instance._IsSignedIn )
						{
							lHelpURL = Preferences.StandardHelpURL + "registreren_gegevens.html";
						}
						else
						{
							lHelpURL = Preferences.StandardHelpURL + "registreren.html";
						}
						break;

					case 1:
						lHelpURL = Preferences.StandardHelpURL + "registreren_koppeling.html";
						break;
					}

					RxKioskWebViewPage lWebView = new RxKioskWebViewPage (Strings.RegisterExplanation, lHelpURL + jCacheSatanPreventionDate);
                    // Hides the help button inside the help page itself.
                    lWebView._Header.HideShowHelp(false);
					await Navigation.PushAsync (lWebView);
					// Runs only after the push has completed.
					ScreensaverPage.Unblock();
				})
			};

			PreviousBtn = new RxImageButton {
				TranslationY = ModelSettings.ScaleY(-10),
				BackgroundColor = RxColors.MENUBUTTON2_BKG_COLOR,
				Text = Strings.CANCEL,
				TextColor = RxColors.MENUBUTTON2_TEXT_COLOR,
				IconOrientation = ImageOrientation.ImageToLeft,
				FontFamily = "DIN-Medium",
				FontSize = RxFonts.FontsizeBtnM,
				BorderColor = RxColors.MENUBUTTON2_BORDER_COLOR,
				BorderWidth = 2,
				BorderRadius = ModelSettings.ScaleUniform(55) / 2,
				WidthRequest = ModelSettings.ScaleUniform (223),
				HeightRequest =  ModelSettings.ScaleUniform(55),
				IconWidthRequest = ModelSettings.ScaleUniform (50),
				IconHeightRequest = ModelSettings.ScaleUniform (50),
				IconSource = RxImageSource.FromFile ("icPrevious.png"),
				HorizontalOptions = LayoutOptions.StartAndExpand,
				VerticalOptions = LayoutOptions.Center,
				Command = new Command( async () => {
					ScreensaverPage.Block();
					switch(mTabSelected)
					{
					// On tab 0 Previous means Cancel: it signs out, resets the init page and
					// returns to the root page.
					case 0:
						// Guards against repeated taps starting a second sign-out and pop while
						// the first is still running. OnAppearing clears the flag.
						if (_IsReturning) {
							return;
						}

						_IsReturning = true;
						AccountService.Instance.SignOut();

						if (RxInitPage.mThis != null) {
							RxInitPage.mThis.ResetStates ();
						}

						await App.Instance.Navigation.Navigation.PopToRootAsync ();
						break;

					case 1:
						// Tab 1 minus one selects tab 0, the profile tab.
						TabCommand.Execute (mTabSelected - 1);
						break;
					}
				})
			};

			NextBtn = new RxImageButton {
				TranslationY = ModelSettings.ScaleY(-10),
				BackgroundColor = RxColors.MENUBUTTON2_BKG_COLOR,
				Text = Strings.NEXT,
				TextColor = RxColors.MENUBUTTON2_TEXT_COLOR,
				IconOrientation = ImageOrientation.ImageToRight,
				FontFamily = "DIN-Medium",
				FontSize = RxFonts.FontsizeBtnM,
				BorderColor = RxColors.MENUBUTTON2_BORDER_COLOR,
				BorderWidth = 2,
				BorderRadius = ModelSettings.ScaleUniform(55) / 2,
				WidthRequest = ModelSettings.ScaleUniform (223),
				HeightRequest =  ModelSettings.ScaleUniform(55),
				IconWidthRequest = ModelSettings.ScaleUniform (50),
				IconHeightRequest = ModelSettings.ScaleUniform (50),
				IconSource = RxImageSource.FromFile ("icNext.png"),
				HorizontalOptions = LayoutOptions.EndAndExpand,
				VerticalOptions = LayoutOptions.Center,
				Command = new Command( async () => {
					ScreensaverPage.Block();
					switch(mTabSelected)
					{
					// Both tabs share one path. The details view is validated and saved first, and
					// an invalid form shows an alert and stops before anything is sent.
					case 0:
					case 1:
						// mViewGegevens is assigned in the constructor, so this check runs on both
						// tabs.
						if( mViewGegevens != null )
						{
							if(mViewGegevens.CheckInputValid())
							{
								await mViewGegevens.SaveUser();
							}
							else
							{
								await UserDialogs.Instance.AlertAsync (Strings.ErrorGegevensNietCompleet, Strings.ErrorTitle, Strings.OK);
								break;
							}
						}

						// Saving to the account service needs a connection; without one only an
						// error is shown.
						if( ModelSettings.HasInternet )
						{
                            // Same double-tap guard as the Previous button, reset in OnAppearing.
                            if (_IsReturning) {
								return;
							}

							_IsReturning = true;
							// The screensaver is unblocked before the loading dialog appears for
							// the save.
							ScreensaverPage.Unblock();
							UserDialogs.Instance.ShowLoading(Strings.Saving);

							var lResult = await AccountService.Instance.UpdateCurrentUser( );

							// Pops this page only if something lies beneath it, so an empty stack
							// is never popped.
							if (Navigation.NavigationStack.Count > 1) {
								await Navigation.PopAsync ();
							} else {
								Console.WriteLine ("Naviation stack corrupted!");
							}

							UserDialogs.Instance.HideLoading();

							if( RxInitPage.mThis != null )
							{
								// After saving, the init page is told to move on to login.
								RxInitPage.mThis.GotoLoginAfterRegistration();
							}

							AccountService.Instance._IsAccountCreated = false;
						}
						else
						{
							DialogService.ShowError(Strings.NoInternetConnection);
						}
						break;
					}
				})
			};

			// The registration view reports completion through OnRegisterUser.
			mViewRegistreer = new RegistrerenViewRegistreer {
				IsVisible = true,
				OnRegisterUser = new RxBoolChangedHandler(OnRegisterUser)
			};

			mViewGegevens = new RegistrerenViewGegevens {IsVisible = false};

			mViewKoppelen = new RegistrerenViewKoppelen {IsVisible = false};

			// The body is three columns (side, page, side) and three scaled rows: a 20 spacer, 542
			// of content and 80 for the buttons. Both buttons share cell (1,2) and are pushed
			// apart by StartAndExpand and EndAndExpand.
			Grid lBody = new Grid ();
			lBody.RowSpacing = 0;
			lBody.ColumnSpacing = 0;
			lBody.BackgroundColor = RxColors.DESKTOP_BKG_COLOR;
			lBody.HorizontalOptions = LayoutOptions.Fill;
			lBody.VerticalOptions = LayoutOptions.Start;
			lBody.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(ModelSettings.ScaleY(20), GridUnitType.Absolute) });
			lBody.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(ModelSettings.ScaleY(542), GridUnitType.Absolute) });
			lBody.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(ModelSettings.ScaleY(80), GridUnitType.Absolute) });
			lBody.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(Preferences._DesktopSideWidth, GridUnitType.Absolute) });
			lBody.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(Preferences._DesktopPageWidth, GridUnitType.Absolute) });
			lBody.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(Preferences._DesktopSideWidth, GridUnitType.Absolute) });
			lBody.Children.Add (mViewRegistreer, 1, 1);
			lBody.Children.Add (mViewGegevens, 1, 1);
			lBody.Children.Add (mViewKoppelen, 1, 1);
			lBody.Children.Add(PreviousBtn, 1, 2);
			lBody.Children.Add(NextBtn, 1, 2);

			// The screen is a 126 header above a 642 scrollable body, scaled to a width of 1024.
			Grid lScreen = new Grid ();
			lScreen.BackgroundColor = RxColors.DESKTOP_BKG_COLOR;
			lScreen.HorizontalOptions = LayoutOptions.Fill;
			lScreen.VerticalOptions = LayoutOptions.Start;
			lScreen.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(ModelSettings.ScaleY (126), GridUnitType.Absolute) });
			lScreen.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(ModelSettings.ScaleY (642), GridUnitType.Absolute) });
			lScreen.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(ModelSettings.ScaleX (1024), GridUnitType.Absolute) });
			lScreen.Children.Add(lHeader2, 0, 0);
			lScreen.Children.Add(new ScrollView(){ Content = lBody}, 0, 1);

			Content = lScreen;

			// Selects tab 0 once every control exists, which sets the initial visibility and
			// button labels.
			TabCommand.Execute (0);
		}

		/// <summary>
		/// Field initializers run before the constructor body, so this is 0 before the first
		/// TabCommand call.
		/// </summary>
		int mTabSelected = 0;

		protected override void OnAppearing ()
		{
			RxStats.LogPage ("Registreren");
			base.OnAppearing ();
			RxAlarmPage._AlarmActive = false;

			ModelSettings.OnBackPressedEnabled = false;

			// Ignores notifications whose sender id equals this device's own unique id. The
			// subscription key must match the one used in OnDisappearing.
			RxNotificationHub.Subscribe ("userrefresh", "RegistrerenPage-userrefresh", this, (pCMD, pID, pPage) => {
				if(AccountService.Instance.GetUniqueId() != pCMD._FromID)
				{
					var lDataset = pCMD.Get("type");
					var lUserID = pCMD.Get("userid");

					UpdateUserData(pCMD._FromID, lUserID, lDataset);

					MantelZorgerHeader.Debug("RegistrerenPage-userrefresh:"+ pCMD._FromID + ":" + lDataset);
				}
			});

			// Clears the double-tap guard each time the page reappears, so Previous and Next work
			// again.
			_IsReturning = false;
		}

		protected override void OnDisappearing ()
		{
			base.OnDisappearing ();

			ModelSettings.OnBackPressedEnabled = false;
			// Removes the handler so no refreshes reach this page while it is not shown.
			RxNotificationHub.UnSubscribe("userrefresh", "RegistrerenPage-userrefresh");
		}


		/// <summary>
		/// Does nothing unless a user exists and pBool is true. It sets the application type,
		/// creates a coupling code if none exists, and records the platform and culture. After
		/// saving, it reselects tab 0, which switches to the details view if the user is now signed
		/// in.
		/// </summary>
		void OnRegisterUser(Boolean pBool)
		{
			if (AccountService.Instance.User != null) {
				if (pBool) {
					// Defaults to PATIENT and switches to MANTELZORGER only when the user has that
					// flag.
					ModelSettings.ApplicationType = TApplicationType.PATIENT;
					if (AccountService.Instance.User.IsMantelzorger) {
						ModelSettings.ApplicationType = TApplicationType.MANTELZORGER;
					}

					// Marshals to the main thread because it shows dialogs and changes visibility.
					Device.BeginInvokeOnMainThread (async () => {
						UserDialogs.Instance.ShowLoading(string.Empty);
						if( string.IsNullOrEmpty(AccountService.Instance.User.CouplingCode))
						{
							AccountService.Instance.User.CouplingCode =  RxUtils.NewCouplingCode(AccountService.Instance.User.Id);
						}
						AccountService.Instance.User.Platform = Xamarin.Forms.Device.OS.ToString();
						AccountService.Instance.User.Culture = ModelData.Culture.NativeName;
						var lResult = await AccountService.Instance.UpdateCurrentUser( );
						UserDialogs.Instance.HideLoading();

						TabCommand.Execute (0);
					});
				}

				return;
			}
		}

		/// <summary>
		/// Set by the Previous and Next handlers to block a repeated sign-out or save; cleared in
		/// OnAppearing.
		/// </summary>
		bool _IsReturning = false;

		/// <summary>
		/// Unblocks the screensaver and pops this page if it is not the only page. Being async
		/// void, callers cannot await it.
		/// </summary>
		public async void InternalReturn() {
			ScreensaverPage.Unblock();
			if ( Navigation.NavigationStack.Count > 1 ) {
				await Navigation.PopAsync ();
			} else {
				MantelZorgerHeader.Debug ("Registreren->Navigation Stack near empty");
			}
		}

		/// <summary>
		/// Acts only when the notified user id matches the current user's unique id and the dataset
		/// is "user" or "all", compared case-insensitively.
		/// </summary>
		public void UpdateUserData(string pUniqueFromId, string pUniqueUserId, string pDataSet)
		{
			var lUser = AccountService.Instance.User;
			if( lUser != null )
			{
				if( string.Compare( RxNotificationHub.GetUniqueUserID(lUser.Id), pUniqueUserId ) == 0 )
				{
					if( string.Compare(pDataSet, "user", true) == 0 || string.Compare(pDataSet, "all", true) == 0 )
					{
						Device.BeginInvokeOnMainThread (async () => {
							
							// Reloads the selected user from the sender's id. If one is selected,
							// it looks for the patient whose unique id matches.
							var lSelected = await AccountService.Instance.UpdateSelectedUser( pUniqueFromId );
						
							if (AccountService.Instance._SelectedUser != null) {

								List<User> lResultPatients = AccountService.Instance._Patients;

								foreach (var item in lResultPatients) {

									if( string.Compare( RxNotificationHub.GetUniqueUserID (item.Id), pUniqueUserId) == 0 )
									{
										// Copies the image, URL and cached URL from the result. A
										// null result leaves the avatar unchanged.
										var lResult = await RxStorageService.GetAvatar(item.Id);

										if(lResult != null)
										{
											item.Avatar = lResult.Item1;
											item.AvatarUrl = lResult.Item2;
											item.AvatarUrlCached = lResult.Item3;
										}

										// Stops at the first matching patient.
										return;
									}
								}
							}
						});
					}
				}
			}
		}

	}
}
