/*
 * Shows a two-tab settings screen for the current patient in a three-row grid: a header row with a
 * back button, a row of two toggle buttons, and a content row where the tab views sit stacked. The
 * constructor only sets up the empty grid. OnAppearing later calls Create once to build the header
 * and toggles, and Create then opens the profile tab. Each tab view is created the first time its
 * tab is selected, kept in _Views, and shown or hidden by visibility. Pressing back or save asks
 * each created view to Save, and the results decide whether the user and the patient are uploaded
 * through AccountService.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;


namespace Dementia
{
	/// <summary>
	/// The page is left by popping it off the navigation stack, either through InternalReturn or by
	/// sign-out popping to the root page.
	/// </summary>
	internal class MobileInstellingenPatientPage : ContentPage
	{
		/// <summary>
		/// Backing field of User. Writing it directly skips the alert and view refresh that the
		/// property setter runs.
		/// </summary>
		public User _User = null;

		/// <summary>
		/// Stops a second pop or sign-out when taps repeat. InternalReturn and sign-out set it, and
		/// it is cleared only once OnAppearing has finished building.
		/// </summary>
		private bool _IsReturning = false;

		/// <summary>
		/// Holds only the tab views opened so far, each added once to the content row. A missing
		/// key means that tab was never shown, and saving then counts it as false.
		/// </summary>
		private Dictionary<TTab, InstellingenView> _Views = new Dictionary<TTab, InstellingenView>();

		/// <summary>
		/// Toggle for the profile tab. It and _MyCouplings stay null until Create runs, and the tab
		/// commands check for that.
		/// </summary>
		private RxToggleImage2 _MySettings = null;

		private RxToggleImage2 _MyCouplings = null;

		/// <summary>
		/// The tab commands are kept in fields so that Create can run the profile one directly to
		/// pick the starting tab.
		/// </summary>
		private Command _MySettingsCmd = null;

		private Command _MyCouplingsCmd = null;

		// PRIVATE

		private Grid ScreenGrid = null;

		/// <summary>
		/// Grid holding the two tab toggles. Once it is non-null it marks that Create already ran,
		/// so later appearances do not rebuild the page.
		/// </summary>
		private Grid _MainView = null;

		private bool _Pressed = false;

		public RxBoolChangedHandler OnKoppelingEvent;

		//--------------------------------------------------------------------------------------

		public MobileInstellingenPatientPage()
		{
			Title = Strings.Instellingen;

			// The built-in bar is hidden; row 0 holds this page's own header, whose back command
			// saves and pops.
			NavigationPage.SetHasNavigationBar(this, false);

			//------------------------------------------------------------------------------
			ScreenGrid = new Grid
			{
				Padding = 0,
				RowSpacing = 0,
				ColumnSpacing = 0,
				BackgroundColor = RxColors.DESKTOP_BKG_COLOR,
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Fill,
				RowDefinitions =
				{
					new RowDefinition { Height = new GridLength(Preferences._MobileHeaderHeight, GridUnitType.Absolute) },
					new RowDefinition { Height = new GridLength(Preferences._MobileTabHeight, GridUnitType.Absolute) },
					new RowDefinition { Height = new GridLength(1, GridUnitType.Star) }
				},
				ColumnDefinitions =
				{
					new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
				}
			};

			//------------------------------------------------------------------------------

			Content = ScreenGrid;
		}

		//--------------------------------------------------------------------------------------

		public User User
		{
			get { return _User; }
			set
			{
				// Only a changed value calls OnConnectPatient, so assigning the same user again
				// shows no alert and refreshes nothing.
				if (_User != value)
				{
					_User = value;

					OnConnectPatient(true);
				}
			}
		}

		//--------------------------------------------------------------------------------------

		private void Create()
		{
			// Returns when the grid is missing or when _MainView shows an earlier run. All
			// children are added between BatchBegin and BatchCommit, so layout updates are held
			// until the end.
			if (ScreenGrid == null || _MainView != null)
				return;

			ScreenGrid.BatchBegin();

			//------------------------------------------------------------------------------
			MobileMantelZorgerHeader aHeader = new MobileMantelZorgerHeader(MobileMantelZorgerHeader.TMode.INSTELLINGEN)
			{
				Title = Strings.Instellingen + " " + Strings.Patient,
				BackCommand = new Command(async () =>
				{
					ScreensaverPage.Touch();

					// Without a connection nothing is saved and the page stays open.
					if (App.Instance.CheckInternet())
					{

						// Each created view's Save returns a bool, and these bools decide the
						// uploads. Trace: profile true and rights false gives aUserSave true, then
						// rights sets both flags to false || true, so user and patient are
						// uploaded. Profile false and rights true also uploads both. Both false
						// uploads nothing, but the loading dialog is still shown and hidden.
						bool aUserSave = false;
						bool aAccountSave = false;
						// Enum.GetValues also yields COUNT, which matches no case and adds
						// nothing. The profile case runs before rights because it has the lower
						// value.
						foreach (TTab tab in Enum.GetValues(typeof(TTab)))
						{
							switch (tab)
							{
								case TTab.MIJN_PROFIEL: aUserSave = aUserSave || _Views.ContainsKey(tab) && _Views[tab].Save(); break;
								// The assignment chains: the rights tab's Save result (or an
								// earlier profile save) sets both flags, so a profile-only change
								// also triggers the patient update. Save runs first, so a rights
								// change is kept also when the profile changed too.
								case TTab.RECHTEN: aAccountSave = aUserSave = (_Views.ContainsKey(tab) && _Views[tab].Save()) || aUserSave; break;
							}
						}

						Acr.UserDialogs.UserDialogs.Instance.ShowLoading(Strings.Saving);

						if (aUserSave)
						{
							// The user is uploaded before the patient, and the update message is
							// sent only after the patient upload completes.
							await AccountService.Instance.UpdateCurrentUser();
						}

						if (aAccountSave)
						{
							await AccountService.Instance.UpdateCurrentPatient();
							InstellingenViewKoppelen.SendUserUpdateMsg(AccountService.Instance.GetPatientUniqueId());
						}

						Acr.UserDialogs.UserDialogs.Instance.HideLoading();

						// The flag is cleared whether or not anything was uploaded.
						AccountService.Instance._IsAccountCreated = false;

						// Pops only if no earlier return or sign-out has already set _IsReturning.
						InternalReturn();
					}
				})
			};

			aHeader.RemoveUserImage();

			//------------------------------------------------------------------------------
			RxLabel VersionLabel = new RxLabel
			{
				TranslationY = Preferences._Padding,
				Text = "Titel",
				TextColor = RxColors.HEADER_TEXT_COLOR,
				FontFamily = "DIN-Medium",
				FontSize = RxFonts.FontsizeM,
				HorizontalOptions = LayoutOptions.EndAndExpand,
				VerticalOptions = LayoutOptions.StartAndExpand
			};
			// Joins version and build with a hyphen, replacing the placeholder text. For example,
			// VersionNumber 2.1 and BuildNumber 40 give "versie 2.1-40".
			VersionLabel.Text = String.Format("versie {0}-{1}", Preferences.VersionNumber, Preferences.BuildNumber);
			//------------------------------------------------------------------------------
			RxImageButton SignOutButton = new RxImageButton
			{
				Padding = (Thickness)Preferences._PaddingSmall,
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
				Command = new Command(async o =>
				{
					ScreensaverPage.Touch();

					if (App.Instance.CheckInternet())
					{

						// The flag is set before any await, so taps that arrive during the delays
						// or the pop are ignored. It stays set until the page appears again.
						if (_IsReturning)
							return;
						_IsReturning = true;

						DialogService.ShowLoading(Strings.SignOut + "...");

						// Waits 100 ms after showing the dialog, then signs out and hides the
						// dialog. It waits another 100 ms before resetting the start state and
						// navigating.
						await Task.Delay(100);

						AccountService.Instance.SignOut();

						DialogService.HideLoading();

						await Task.Delay(100);

						// The start page's states are reset only when that page exists, and then
						// the stack returns to its root page.
						if (RxInitPage.mThis != null)
							RxInitPage.mThis.ResetStates();

						await App.Instance.Navigation.Navigation.PopToRootAsync();
					}
				})
			};
			SignOutButton.Label.VerticalOptions = LayoutOptions.End;
			SignOutButton.Label.HorizontalOptions = LayoutOptions.Center;
			//------------------------------------------------------------------------------
			RxImageButton SaveButton = new RxImageButton
			{
				Padding = (Thickness)Preferences._PaddingSmall,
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
				Command = new Command(async o =>
				{
					ScreensaverPage.Touch();

					// Follows the same save path as the back command, but the page stays open and
					// a success alert replaces the pop. There is no _IsReturning guard here, so
					// each tap runs the whole sequence.
					if (App.Instance.CheckInternet())
					{

						//--------------------------------------------------------------
						bool aUserSave = false;
						bool aAccountSave = false;
						foreach (TTab tab in Enum.GetValues(typeof(TTab)))
						{
							switch (tab)
							{
								case TTab.MIJN_PROFIEL: aUserSave = aUserSave || _Views.ContainsKey(tab) && _Views[tab].Save(); break;
								case TTab.RECHTEN: 
									// Same chained flags as the back command: any save result here
									// marks both the user and the patient for upload, and this
									// tab's Save runs first, so it is kept also when the profile
									// changed too.
									aAccountSave = aUserSave = (_Views.ContainsKey(tab) && _Views[tab].Save()) || aUserSave; 
									break;
							}
						}
						//--------------------------------------------------------------
						Acr.UserDialogs.UserDialogs.Instance.ShowLoading(Strings.Saving);

						if (aUserSave)
						{
							await AccountService.Instance.UpdateCurrentUser();
						}

						if (aAccountSave)
						{
							await AccountService.Instance.UpdateCurrentPatient();
							InstellingenViewKoppelen.SendUserUpdateMsg(AccountService.Instance.GetPatientUniqueId());
						}

						Acr.UserDialogs.UserDialogs.Instance.HideLoading();

						AccountService.Instance._IsAccountCreated = false;
						// The success alert shows even when neither upload ran.
						DialogService.Alert(Strings.SUCCESS_TITLE, Strings.SettingsSavedMsg);
						//--------------------------------------------------------------
					}
				})
			};
			SaveButton.Label.VerticalOptions = LayoutOptions.EndAndExpand;
			SaveButton.Label.HorizontalOptions = LayoutOptions.CenterAndExpand;
			//------------------------------------------------------------------------------
			//------------------------------------------------------------------------------
			//------------------------------------------------------------------------------
			double aButtonSize = Preferences._MobileTabHeight;

			// Switches to the profile tab. It unselects the rights toggle and hides its view, then
			// creates and adds the profile view on first use, or refreshes it through Update after
			// that. Both views go into row 2, column 0 of ScreenGrid, so visibility alone decides
			// which one is seen.
			_MySettingsCmd = new Command(o =>
			{

				if (_MyCouplings != null)
				{
					_MyCouplings.UnSelect();
					if (_Views.ContainsKey(TTab.RECHTEN))
					{
						_Views[TTab.RECHTEN].IsVisible = false;
					}
				}

				if (_MySettings != null)
				{
					_MySettings.Select();

					if (!_Views.ContainsKey(TTab.MIJN_PROFIEL))
					{
						_Views[TTab.MIJN_PROFIEL] = CreateView(TTab.MIJN_PROFIEL);
						if (ScreenGrid != null)
						{
							ScreenGrid.Children.Add(_Views[TTab.MIJN_PROFIEL], 0, 2);
						}
					}
					else
					{
						_Views[TTab.MIJN_PROFIEL].Update();
					}

					_Views[TTab.MIJN_PROFIEL].IsVisible = true;
				}
			});

			// Does the same as _MySettingsCmd for the rights tab, hiding the profile view instead.
			_MyCouplingsCmd = new Command(o =>
			{

				if (_MySettings != null)
				{
					_MySettings.UnSelect();
					if (_Views.ContainsKey(TTab.MIJN_PROFIEL))
					{
						_Views[TTab.MIJN_PROFIEL].IsVisible = false;
					}
				}

				if (_MyCouplings != null)
				{
					_MyCouplings.Select();

					if (!_Views.ContainsKey(TTab.RECHTEN))
					{
						_Views[TTab.RECHTEN] = CreateView(TTab.RECHTEN);
						if (ScreenGrid != null)
						{
							ScreenGrid.Children.Add(_Views[TTab.RECHTEN], 0, 2);
						}
					}
					else
					{
						_Views[TTab.RECHTEN].Update();
					}

					_Views[TTab.RECHTEN].IsVisible = true;
				}
			});

			_MySettings = new RxToggleImage2
			{
				Padding = new Thickness(Preferences._PaddingSmall),
				BackgroundColor = Color.Transparent,
				Text = Strings.Instellingen,
				TextColor = RxColors.HEADER_TEXT_COLOR,
				FontFamily = "DIN-Regular",
				FontSize = RxFonts.FontsizeMPlus,
				HorizontalTextAlignment = TextAlignment.Center,
				VerticalTextAlignment = TextAlignment.End,
				NormalImage = RxImageSource.FromFile("icropties.png"),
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

			_MyCouplings = new RxToggleImage2
			{
				Padding = new Thickness(Preferences._PaddingSmall),
				BackgroundColor = Color.Transparent,
				Text = Strings.Rechten,
				TextColor = RxColors.HEADER_TEXT_COLOR,
				FontFamily = "DIN-Regular",
				FontSize = RxFonts.FontsizeMPlus,
				HorizontalTextAlignment = TextAlignment.Center,
				VerticalTextAlignment = TextAlignment.End,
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
				Command = _MyCouplingsCmd
			};
			//------------------------------------------------------------------------------
			_MainView = new Grid
			{
				BackgroundColor = RxColors.HEADER_BKG_COLOR.AddLuminosity(-0.05),
				Padding = 1,
				ColumnSpacing = 1,
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Start,
				RowDefinitions =
				{
					new RowDefinition { Height = new GridLength(1, GridUnitType.Star) }
				},
				ColumnDefinitions =
				{
					new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
					new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
				}
			};

			// The profile toggle takes the left column and the rights toggle the right, at equal
			// widths.
			_MainView.Children.Add(_MySettings, 0, 0);
			_MainView.Children.Add(_MyCouplings, 1, 0);
			//------------------------------------------------------------------------------
			ScreenGrid.Children.Add(aHeader, 0, 0);
			// Both rows are added before the profile command runs below. That command opens the
			// profile tab as the starting view inside the same batch.
			ScreenGrid.Children.Add(_MainView, 0, 1);
			//------------------------------------------------------------------------------
			_MySettingsCmd.Execute(null);
			//------------------------------------------------------------------------------
			ScreenGrid.BatchCommit();
		}

		//--------------------------------------------------------------------------------------

		private void SelectView(TTab pTab)
		{
			// Shows pTab's view and hides the rest. Every created view gets Update: the selected
			// one after it becomes visible, the others before they are hidden. Tabs never created
			// are left alone.
			foreach (var aItem in _Views)
			{
				if (aItem.Key == pTab)
				{
					aItem.Value.IsVisible = true;
					aItem.Value.Update();
				}
				else
				{
					aItem.Value.Update();
					aItem.Value.IsVisible = false;
				}
			}
		}

		//--------------------------------------------------------------------------------------

		InstellingenView CreateView(TTab pTab)
		{
			// Both tab views start from AccountService's current patient. Any other value, COUNT
			// included, falls back to a profile view.
			switch (pTab)
			{
				case TTab.MIJN_PROFIEL: return new MobileInstellingenViewGegevens(this) { User = AccountService.Instance.Patient };
				case TTab.RECHTEN: return new MobileInstellingenViewRechten { User = AccountService.Instance.Patient };
			}

			return new MobileInstellingenViewGegevens(this) { User = AccountService.Instance.Patient };
		}

		//--------------------------------------------------------------------------------------

		protected override void OnAppearing()
		{
			RxStats.LogPage("MobileInstellingen");

			base.OnAppearing();

			// Building runs as a queued main-thread action after a 100 ms wait under a loading
			// dialog, so OnAppearing itself returns before the page is built. _IsReturning is
			// cleared only after Create, which lets back and sign-out work again.
			Device.BeginInvokeOnMainThread(async () =>
			{

				DialogService.ShowLoading(Strings.Loading);

				await Task.Delay(100);

				Create();

				DialogService.HideLoading();

				_IsReturning = false;
			});
		}

		//--------------------------------------------------------------------------------------

		protected override void OnDisappearing()
		{
			base.OnDisappearing();

			// Forces a full garbage collection each time the page leaves the screen.
			GC.Collect();
		}

		//--------------------------------------------------------------------------------------

		async public void InternalReturn()
		{
			// Calls after the first are ignored until OnAppearing clears the flag, so one press
			// cannot pop two pages.
			if (_IsReturning)
				return;
			_IsReturning = true;

			await this.Navigation.PopAsync();
		}

		//--------------------------------------------------------------------------------------

		public void OnConnectPatient(bool pSuccess)
		{
			ScreensaverPage.Touch();

			// Runs on the main thread. The alert needs pSuccess true and a current patient, while
			// the contacts page is marked dirty and the views are refreshed in every case.
			Device.BeginInvokeOnMainThread(() =>
			{
				if (pSuccess && AccountService.Instance.Patient != null)
				{
					Acr.UserDialogs.UserDialogs.Instance.Alert(string.Format(Strings.InstellingenGekoppeld, AccountService.Instance.Patient.FullName), String.Empty, Strings.OK);
				}

				MobileContactsPage._IsDirty = true;

				Update();
			});
		}

		//--------------------------------------------------------------------------------------

		private void OnRegisterUser(bool pBool)
		{
			// Has an effect only when pBool is true. The application type becomes PATIENT, or
			// MANTELZORGER when the signed-in user is one. Then a user lacking a coupling code
			// gets one built from its Id, platform and culture are filled in, and the user is
			// uploaded.
			if (pBool)
			{
				ModelSettings.ApplicationType = TApplicationType.PATIENT;
				if (AccountService.Instance.User != null && AccountService.Instance.User.IsMantelzorger)
				{
					ModelSettings.ApplicationType = TApplicationType.MANTELZORGER;
				}

				if (AccountService.Instance != null && AccountService.Instance.User != null)
				{
					// An existing coupling code is kept; only a null or empty one is replaced.
					if (string.IsNullOrEmpty(AccountService.Instance.User.CouplingCode))
					{
						AccountService.Instance.User.CouplingCode = RxUtils.NewCouplingCode(AccountService.Instance.User.Id);
					}

					AccountService.Instance.User.Platform = Device.OS.ToString();
					AccountService.Instance.User.Culture = ModelData.Culture.NativeName;

					AccountService.Instance.UpdateCurrentUser();
				}
			}
		}

		//--------------------------------------------------------------------------------------

		public void Update()
		{
			// Refreshes every created tab view; with none created yet it does nothing.
			if (_Views != null)
			{
				foreach (KeyValuePair<TTab, InstellingenView> aItem in _Views)
				{
					aItem.Value.Update();
				}
			}
		}

		/// <summary>
		/// Keys for _Views. COUNT is the last member and matches no case in the save loops.
		/// </summary>
		public enum TTab
		{
			MIJN_PROFIEL,
			RECHTEN,
			COUNT
		}
	}
}
