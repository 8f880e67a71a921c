/*
 * Shows a settings page for the linked patient with three tabs, each a header button that switches
 * which of three settings views fills the single content cell. The tab buttons and views live in
 * two dictionaries keyed by TTab. TabCommand drives both SelectTab and SelectView, so the
 * highlighted tab and the visible view stay in step. Leaving through Back or Save asks each
 * visible tab's view to Save, sends patient changes to AccountService once if any view reported a
 * change, raises OnKoppelingEvent and pops the page. OnConnectPatient rebuilds the labels and
 * views after a patient is linked, and the static _IsDirty flag makes the next OnAppearing refresh
 * every view.
 */
using System;
using System.Collections.Generic;
using Acr.UserDialogs;
using Xamarin.Forms;

namespace Dementia
{
	// Instellingen Patint page:
	// Header tab navigate zorgontvanger, manage functies, rechten
	//	- Manage view zorgontvanger
	//	- Manage app functies
	//	- Manage Mantelzorger rechten

	internal class InstellingenPatientPage : ContentPage
	{
		/// <summary>
		/// Values 0 to 2 serve as header column indexes and dictionary keys; COUNT is not a tab but
		/// the bound for every loop that walks all tabs.
		/// </summary>
		public enum TTab
		{
			MIJN_PATIENT,
			PATIENT_FUNCTIES,
			PATIENT_RECHTEN,
			COUNT
		}

		/// <summary>
		/// Set by InternalReturn and cleared in OnAppearing, so a second tap while the page is
		/// being popped does not pop twice.
		/// </summary>
		bool _IsReturning = false;
		RxImageButton NextBtn;
		bool _OntkoppelBtnPressed = false;
		Command TabCommand;
		/// <summary>
		/// Last tab chosen through TabCommand; the help button reads it to pick which help page to
		/// open.
		/// </summary>
		TTab mTabSelected = TTab.MIJN_PATIENT;
		/// <summary>
		/// Filled with one entry per tab in the constructor; later code indexes both dictionaries
		/// directly by TTab, so each must hold all three keys.
		/// </summary>
		Dictionary<TTab, RxImageButton> _Tabs = new Dictionary<TTab, RxImageButton>();
		Dictionary<TTab, InstellingenView> _Views = new Dictionary<TTab, InstellingenView>();
		Grid DesktopGrid;

		public InstellingenPatientPage()
		{
			Title = Strings.PatientInstellingen;

			NavigationPage.SetHasNavigationBar(this, false);

			var header = new Grid
			{
				BackgroundColor = RxColors.HEADER_BKG_COLOR,
				HorizontalOptions = LayoutOptions.Start,
				VerticalOptions = LayoutOptions.End,
				Padding = new Thickness(ModelSettings.ScaleUniform(0)),
				RowDefinitions =
				{
					new RowDefinition { Height = new GridLength(ModelSettings.ScaleY(50), GridUnitType.Star) }
				},
				ColumnDefinitions =
				{
					new ColumnDefinition { Width = new GridLength(ModelSettings.ScaleX(160), GridUnitType.Star) },
					new ColumnDefinition { Width = new GridLength(ModelSettings.ScaleX(160), GridUnitType.Star) },
					new ColumnDefinition { Width = new GridLength(ModelSettings.ScaleX(160), GridUnitType.Star) },
					new ColumnDefinition { Width = new GridLength(ModelSettings.ScaleX(160), GridUnitType.Star) },
					new ColumnDefinition { Width = new GridLength(ModelSettings.ScaleX(160), GridUnitType.Star) }
				},
				ColumnSpacing = Preferences._Padding
			};

			// The parameter arrives as a boxed int, from CommandParameter or from Execute(0);
			// unboxing it as TTab works because the enum's underlying type is int.
			TabCommand = new Command((o) =>
			{
				ScreensaverPage.Touch();
				mTabSelected = (TTab)o;
				SelectTab(mTabSelected);
				SelectView(mTabSelected);
			});

			// Every button shares TabCommand and differs only in its CommandParameter, so a press
			// on the second button passes 1, which selects PATIENT_FUNCTIES.
			for (int i = 0; i < (int)(TTab.COUNT); ++i)
			{
				TTab TempTab = (TTab)i;
				_Tabs[TempTab] = new RxImageButton
				{
					BackgroundColor = RxColors.MENUTAB_SELECT_COLOR,
					Text = GetTabString(TempTab),
					TextColor = RxColors.MENUTAB_SELECT_TEXT_COLOR,
					FontFamily = "DIN-Medium",
					FontSize = RxFonts.FontsizeBtnM,
					LineBreakMode = LineBreakMode.WordWrap,
					BorderRadius = 0,
					BorderWidth = 0,
					Command = TabCommand,
					CommandParameter = (int)TempTab,
					HorizontalOptions = LayoutOptions.Fill,
					VerticalOptions = LayoutOptions.Fill
				};

				// Each view is built once here and placed in the grid further down;
				// OnConnectPatient later replaces these instances.
				_Views[TempTab] = CreateView(TempTab);
			}

			var navigation = new DefaultHeader()
			{
				Padding = new Thickness(0, 0),
				RowSpacing = 0,
				ColumnSpacing = 0,
				BackCommand = new Command(async (o) =>
				{
					ScreensaverPage.Touch();

					if (ModelSettings.HasInternet)
					{
						bool SaveCurrentPatient = false;
						bool SaveCurrentUser = false;

						// Only tabs whose buttons are visible get saved, so nothing is saved while
						// no patient is linked or the user is not a mantelzorger.
						for (int i = 0; i < (int)(TTab.COUNT); ++i)
						{
							TTab TempTab = (TTab)i;
							switch (TempTab)
							{
								case TTab.MIJN_PATIENT:
								case TTab.PATIENT_FUNCTIES:
								case TTab.PATIENT_RECHTEN:
									// Save() is evaluated before the || so every visible view
									// still saves after an earlier one returned true; with the
									// operands swapped, short-circuiting would skip the rest.
									// Example: results true, false, true give true with all three
									// views saved.
									if (_Tabs[TempTab].IsVisible)
										SaveCurrentPatient = _Views[TempTab].Save() || SaveCurrentPatient;
									break;
							}
						}

						UserDialogs.Instance.ShowLoading(Strings.Saving);

						if (SaveCurrentUser)
						{
							await AccountService.Instance.UpdateCurrentUser();
						}

						if (SaveCurrentPatient)
						{
							// Runs once however many views reported changes, and only after all of
							// them have written their edits.
							await AccountService.Instance.UpdateCurrentPatient();

							if (OnKoppelingEvent != null)
								OnKoppelingEvent(true);
						}

						UserDialogs.Instance.HideLoading();
						AccountService.Instance._IsAccountCreated = false;
						// Leaves through the guarded pop so a double tap cannot pop two pages.
						InternalReturn();
					}
					else
						DialogService.ShowError(Strings.NoInternetConnection);
				}),
				Title = Title,
				HelpCommand = new Command(async () =>
				{
					// Blocked while the help page is pushed and unblocked once the push completes.
					ScreensaverPage.Block();
					string title = Strings.InstellingenHelp;
					// Time of day in seconds makes the query differ on each open, for example
					// "?cclear=3600.5" half a second after one in the morning.
					string parms = "?cclear=" + DateTime.Now.TimeOfDay.TotalSeconds;
					string url = Preferences.StandardHelpURL + "instellingen.html";

					// The general settings help URL set above stays in place if no case matches.
					switch (mTabSelected)
					{
						case TTab.MIJN_PATIENT:
							url = Preferences.StandardHelpURL + "instellingen_zijngegevens.html";
							break;
						case TTab.PATIENT_FUNCTIES:
							url = Preferences.StandardHelpURL + "instellingen_zijnapp.html";
							break;
						case TTab.PATIENT_RECHTEN:
							url = Preferences.StandardHelpURL + "instellingen_zijngegevens.html";
							break;
					}

					var pp = new RxKioskWebViewPage(title, url + parms);
					pp._Header.HideShowHelp(false);
					await Navigation.PushAsync(pp);
					ScreensaverPage.Unblock();
				})
			};
			// Matches the header strip to the navigation bar so the unused column space blends in.
			header.BackgroundColor = navigation.BackgroundColor;

			foreach (var t in _Tabs)
			{
				// The column is the enum value, so the three tabs take columns 0 to 2 of the five
				// defined.
				header.Children.Add(t.Value, (int)t.Key, 0);

				switch (t.Key)
				{
					case TTab.MIJN_PATIENT:
					case TTab.PATIENT_FUNCTIES:
					case TTab.PATIENT_RECHTEN:
						// Tabs show only for a mantelzorger with a linked patient;
						// OnConnectPatient re-evaluates this after linking.
						t.Value.IsVisible = (AccountService.Instance.User.IsMantelzorger && AccountService.Instance.Patient != null);
						break;
				}
			}

			// The tab strip goes into row 0, column 1 of the navigation header.
			navigation.Children.Add(header, 1, 0);
			navigation.mTitleLabel.VerticalOptions = LayoutOptions.StartAndExpand;
			navigation.mTitleLabel.TranslationY = Preferences._Padding;

			double w = ModelSettings.ScaleUniform(223);
			double h = ModelSettings.ScaleUniform(40);

			NextBtn = new RxImageButton
			{
				TranslationY = ModelSettings.ScaleY(-10),
				BackgroundColor = RxColors.MENUBUTTON2_BKG_COLOR,
				Text = Strings.Save,
				TextColor = RxColors.MENUBUTTON2_TEXT_COLOR,
				IconOrientation = XLabs.Enums.ImageOrientation.ImageToRight,
				FontFamily = "DIN-Medium",
				FontSize = RxFonts.FontsizeBtnM,
				BorderColor = RxColors.MENUBUTTON2_BORDER_COLOR,
				BorderWidth = 2,
				BorderRadius = (ModelSettings.ScaleUniform(55) / 2),
				WidthRequest = ModelSettings.ScaleUniform(223),
				HeightRequest = ModelSettings.ScaleUniform(55),
				IconWidthRequest = ModelSettings.ScaleUniform(50),
				IconHeightRequest = ModelSettings.ScaleUniform(50),
				IconSource = RxImageSource.FromFile("icSave.png"),
				HorizontalOptions = LayoutOptions.EndAndExpand,
				VerticalOptions = LayoutOptions.Center,
				Command = new Command(async (o) =>
				{
					ScreensaverPage.Touch();

					// Repeats BackCommand's save-and-leave steps, so a change to one has to be
					// copied to the other.
					if (ModelSettings.HasInternet)
					{
						bool SaveCurrentPatient = false;
						bool SaveCurrentUser = false;

						for (int i = 0; i < (int)(TTab.COUNT); ++i)
						{
							TTab TempTab = (TTab)i;
							switch (TempTab)
							{
								case TTab.MIJN_PATIENT:
								case TTab.PATIENT_FUNCTIES:
								case TTab.PATIENT_RECHTEN:
									if (_Tabs[TempTab].IsVisible)
										SaveCurrentPatient = _Views[TempTab].Save() || SaveCurrentPatient;
									break;
							}
						}

						UserDialogs.Instance.ShowLoading(Strings.Saving);

						if (SaveCurrentUser)
						{
							await AccountService.Instance.UpdateCurrentUser();
						}

						if (SaveCurrentPatient)
						{
							await AccountService.Instance.UpdateCurrentPatient();

							if (OnKoppelingEvent != null)
								OnKoppelingEvent(true);
						}

						UserDialogs.Instance.HideLoading();
						AccountService.Instance._IsAccountCreated = false;
						InternalReturn();
					}
					else
						DialogService.ShowError(Strings.NoInternetConnection);
				})
			};

			// Content gedeelte
			DesktopGrid = new Grid
			{
				RowSpacing = 0,
				ColumnSpacing = 0,
				BackgroundColor = RxColors.DESKTOP_BKG_COLOR,
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Start,
				RowDefinitions =
				{
					new RowDefinition { Height = new GridLength(ModelSettings.ScaleY(20), GridUnitType.Star) },
					new RowDefinition { Height = new GridLength(ModelSettings.ScaleY(602), GridUnitType.Star) }	// Content
				},
				ColumnDefinitions =
				{
					new ColumnDefinition { Width = new GridLength(Preferences._DesktopSideWidth, GridUnitType.Star) },	// Buffer ruimte
					new ColumnDefinition { Width = new GridLength(Preferences._DesktopPageWidth, GridUnitType.Star) },	// Content
					new ColumnDefinition { Width = new GridLength(Preferences._DesktopSideWidth, GridUnitType.Star) }	// Buffer ruimte
				}
			};

			foreach (var v in _Views)
			{
				switch (v.Key)
				{
					case TTab.MIJN_PATIENT:
					case TTab.PATIENT_FUNCTIES:
					case TTab.PATIENT_RECHTEN:
						// Every view goes into the same cell (1,1), stacked on top of each other,
						// so visibility alone decides which one is seen.
						DesktopGrid.Children.Add(v.Value, 1, 1);
						// Tests ApplicationType, while the tabs test IsMantelzorger; the
						// SelectView call at the end of the constructor sets every view's
						// visibility again.
						v.Value.IsVisible = ((ModelSettings.ApplicationType == TApplicationType.MANTELZORGER) && (AccountService.Instance.Patient != null));
						break;
					default:
						DesktopGrid.Children.Add(v.Value, 1, 1);
						break;
				}
			}

			var foreground = new Grid()
			{
				BackgroundColor = RxColors.DESKTOP_BKG_COLOR,
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Start,
				RowDefinitions =
				{
					new RowDefinition { Height = new GridLength(ModelSettings.ScaleY(126), GridUnitType.Star) },		// Header + Header Buttons + Header Bar
					new RowDefinition { Height = new GridLength(ModelSettings.ScaleY(642), GridUnitType.Star) }			// Content
				},
				ColumnDefinitions =
				{
					new ColumnDefinition { Width = new GridLength(ModelSettings.ScaleX(1024), GridUnitType.Star) }
				}
			};

			foreground.Children.Add(navigation, 0, 0);
			foreground.Children.Add(DesktopGrid, 0, 1);

			Content = foreground;

			// Selects the first tab at start, which highlights it, shows its view, hides the
			// others and calls Update on the shown view.
			TabCommand.Execute(0);
		}

		void SelectTab(TTab pTab)
		{
			foreach (var t in _Tabs)
			{

				if (t.Key == pTab)
				{
					t.Value.BackgroundColor = RxColors.MENUTAB_SELECT_COLOR;
					t.Value.TextColor = RxColors.MENUTAB_SELECT_TEXT_COLOR;
				}
				else
				{
					t.Value.BackgroundColor = RxColors.MENUTAB_COLOR;
					t.Value.TextColor = RxColors.MENUTAB_TEXT_COLOR;
				}
			}
		}

		void SelectView(TTab pTab)
		{
			foreach (var v in _Views)
			{
				if (v.Key == pTab)
				{
					v.Value.IsVisible = true;
					// Refreshes the view each time it becomes the shown one.
					v.Value.Update();
				}
				else
				{
					// A hidden view keeps its edits until they are saved with the others.
					v.Value.IsVisible = false;
				}
			}
		}

		string GetTabString(TTab pTab)
		{
			switch (pTab)
			{
				default:
				case TTab.MIJN_PATIENT:
					// LimitString caps the label at 64 characters. With a linked patient named
					// Anna the label is "Anna's" and, on a second line, the lowercased profile
					// word; with no patient it falls back to the plain string.
					return RxUtils.LimitString(AccountService.Instance.Patient != null ? AccountService.Instance.Patient.Firstname + "'s\n" + Strings.Profiel.ToLower() : Strings.MijnPatient, 64, string.Empty);
				case TTab.PATIENT_FUNCTIES:
					return RxUtils.LimitString(AccountService.Instance.Patient != null ? AccountService.Instance.Patient.Firstname + "'s\n" + Strings.PatientFuncties.ToLower() : Strings.PatientFuncties, 64, string.Empty);
				case TTab.PATIENT_RECHTEN:
					return RxUtils.LimitString(AccountService.Instance.Patient != null ? AccountService.Instance.Patient.Firstname + "'s\n" + Strings.Rechten.ToLower() : Strings.Rechten, 64, string.Empty);
			}
		}

		InstellingenView CreateView(TTab pTab)
		{
			switch (pTab)
			{
				default:
				case TTab.MIJN_PATIENT:
					// Only this view receives the page itself in its constructor.
					return new InstellingenViewGegevensZorgontvanger(this)
					{
						IsVisible = (AccountService.Instance.User.IsMantelzorger && AccountService.Instance.Patient != null),
						User = AccountService.Instance.Patient
					};
				case TTab.PATIENT_FUNCTIES:
					return new InstellingenViewMijnAppZorgontvanger()
					{
						IsVisible = (AccountService.Instance.User.IsMantelzorger && AccountService.Instance.Patient != null),
						User = AccountService.Instance.Patient
					};
				case TTab.PATIENT_RECHTEN:
					return new InstellingenViewRechtenZorgontvanger()
					{
						IsVisible = (AccountService.Instance.User.IsMantelzorger && AccountService.Instance.Patient != null),
						User = AccountService.Instance.Patient
					};
			}
		}

		protected override void OnAppearing()
		{
			RxStats.LogPage("Instellingen");

			// Paired with EnablePopupTaskWindow in OnDisappearing, so popups stay off only while
			// this page is shown.
			WMService.Instance.DisablePopupTaskWindow();

			base.OnAppearing();

			DialogService.HideLoading();

			// Re-arms InternalReturn for when the page is shown again.
			_IsReturning = false;

			// Another part of the program can set the static flag so that all views reload when
			// this page comes back.
			if (_IsDirty)
				Update();
		}

		protected override void OnDisappearing()
		{
			base.OnDisappearing();

			WMService.Instance.EnablePopupTaskWindow();
			// Forces a garbage collection each time the page leaves the screen.
			GC.Collect();
		}

		public async void InternalReturn()
		{
			if (_IsReturning) return;
			_IsReturning = true;
			await Navigation.PopAsync();
		}

		public void OnConnectPatient(bool pSuccess)
		{
			ScreensaverPage.Touch();

			// Listeners are told the result on the calling thread before any UI work is queued.
			if (OnKoppelingEvent != null)
				OnKoppelingEvent(pSuccess);

			// All control changes are marshalled to the main thread because this callback may
			// arrive from elsewhere.
			Device.BeginInvokeOnMainThread(() =>
			{
				if (pSuccess && AccountService.Instance.Patient != null)
				{
					UserDialogs.Instance.Alert(string.Format(Strings.InstellingenGekoppeld, AccountService.Instance.Patient.FullName), string.Empty, Strings.OK);

					for (int i = 0; i < (int)(TTab.COUNT); ++i)
					{
						TTab TempTab = (TTab)i;
						_Tabs[TempTab].Text = GetTabString(TempTab);
					}

					foreach (var d in _Tabs)
					{
						switch (d.Key)
						{
							case TTab.MIJN_PATIENT:
							case TTab.PATIENT_FUNCTIES:
							case TTab.PATIENT_RECHTEN:
								d.Value.IsVisible = (AccountService.Instance.User.IsMantelzorger && AccountService.Instance.Patient != null);

								if (_Views[d.Key] != null)
								{
									_Views[d.Key].IsVisible = false;
									// Clearing Parent detaches the old view from DesktopGrid
									// before its replacement is added to the same cell.
									_Views[d.Key].Parent = null;
								}

								_Views[d.Key] = CreateView(d.Key);
								// All replacements start hidden, so none shows until SelectView
								// runs again, for example on a tab press.
								_Views[d.Key].IsVisible = false;
								DesktopGrid.Children.Add(_Views[d.Key], 1, 1);
								break;

							default:
								break;
						}
					}
				}
				else
				{
					// On failure or without a patient, only tab visibility is refreshed; labels
					// and views stay as they were.
					foreach (var d in _Tabs)
					{
						switch (d.Key)
						{
							case TTab.MIJN_PATIENT:
							case TTab.PATIENT_FUNCTIES:
							case TTab.PATIENT_RECHTEN:
								d.Value.IsVisible = (AccountService.Instance.User.IsMantelzorger && AccountService.Instance.Patient != null);
								break;

							default:
								break;
						}
					}
				}
			});
		}

		void OnRegisterUser(bool pBool)
		{
			if (pBool)
			{
				// Starts as PATIENT and switches to MANTELZORGER only when a user exists with that
				// flag set.
				ModelSettings.ApplicationType = TApplicationType.PATIENT;
				if ((AccountService.Instance.User != null) && AccountService.Instance.User.IsMantelzorger)
					ModelSettings.ApplicationType = TApplicationType.MANTELZORGER;

				if ((AccountService.Instance != null) && (AccountService.Instance.User != null))
				{
					// A coupling code is generated from the user's Id only when none is stored, so
					// an existing code is kept.
					if (string.IsNullOrEmpty(AccountService.Instance.User.CouplingCode))
						AccountService.Instance.User.CouplingCode = RxUtils.NewCouplingCode(AccountService.Instance.User.Id);

					AccountService.Instance.User.Platform = Device.OS.ToString();
					AccountService.Instance.User.Culture = ModelData.Culture.NativeName;
					// Not awaited, so the tab reset below runs without waiting for the update to
					// finish.
					AccountService.Instance.UpdateCurrentUser();
				}

				// Reselects the first tab so the page reflects the updated account.
				TabCommand.Execute(0);
			}
			else
			{
			}
		}

		/// <summary>
		/// Static, so the flag is shared by every instance of this page and survives between them.
		/// </summary>
		public static bool _IsDirty = false;
		/// <summary>
		/// Invoked with true after a save that changed the patient, and with the connect result in
		/// OnConnectPatient.
		/// </summary>
		public RxBoolChangedHandler OnKoppelingEvent;

		public void Update()
		{
			if (_Views != null)
			{
				foreach (var v in _Views)
				{
					v.Value.Update();
				}
				// Cleared only after every view has reloaded, and left set when _Views is null.
				_IsDirty = false;
			}
		}
	}
}
