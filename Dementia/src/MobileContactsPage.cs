/*
 * Shows the signed-in user's contacts in a pull-to-refresh list above a bottom tab bar, with the
 * coupled partner placed first. The constructor builds only the empty three-row screen grid;
 * Create fills it once, on the first appearance, and RefreshContacts then decides whether a reload
 * is due. A reload fetches the friends list from FriendService, rebuilds ModelData's contacts, and
 * FillContacts turns them into the ContactViewModel list bound to the ListView. The static refresh
 * and dirty flags and _ContactRefreshTime are shared by every instance, so notification handlers
 * can mark the list stale while the page is hidden and the next refresh reloads it. Tapping a
 * contact opens a chat or video page.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using XLabs.Enums;
using XLabs.Forms.Controls;

namespace Dementia
{
	internal class MobileContactsPage : MobilePage
	{
		//mobile components
		MobileBaseHeader HeaderGrid;
		ListView mMainView;
		MobileMandatoryCouplingView mAddCouplingView;

		/// <summary>
		/// Set while the options command is pushing its page, so a second tap before the push
		/// completes is ignored instead of pushing a second page.
		/// </summary>
		Boolean _Pressed;
		Grid _NavigationView;
		RxImageButton lRefreshBtn;
		RxImageButton lOptions;
		RxImageButton lZorgOptions;
		RxImageButton _CouplingWarning;

		Command _OptionsCmd;
		Command _ZorgOptionsCmd;

		/// <summary>
		/// True from the start of RefreshContacts until its main-thread work finishes; while it is
		/// set, further RefreshContacts calls return at once and dirty requests are held in
		/// _mWantDirty.
		/// </summary>
		static Boolean _IsRefreshing = false;

		/// <summary>
		/// Holds a dirty request that arrived during a refresh, so that the refresh clearing the
		/// dirty state at its end does not lose it.
		/// </summary>
		public static Boolean _mWantDirty= false;
		public static Boolean _mIsDirty= false;
		/// <summary>
		/// Setting true marks the list stale, or, while a refresh runs, defers the mark to
		/// _mWantDirty. Setting false moves any deferred mark into _mIsDirty and clears
		/// _mWantDirty. Example: a notification during a refresh sets _mWantDirty; the refresh ends
		/// with _IsDirty = false, which leaves _mIsDirty true, so the next RefreshContacts reloads
		/// again. The getter reports stale if either flag is set.
		/// </summary>
		public static Boolean _IsDirty
		{
			set
			{
				if (value)
				{
					if (_IsRefreshing)
					{
						_mWantDirty = _mWantDirty || _IsRefreshing;
					}
					else
					{
						_mIsDirty = value;
					}
				}
				else
				{
					_mIsDirty = _mWantDirty;
					_mWantDirty = false;
				}
			}
			get
			{
				return _mIsDirty || _mWantDirty;
			}
		}

		/// <summary>
		/// Time of the last forced reload; RefreshContacts forces a reload once more than 20
		/// minutes (1200 seconds) have passed. Setting it into the past is how other methods force
		/// the next refresh.
		/// </summary>
		public static DateTime _ContactRefreshTime = DateTime.Now;

		/// <summary>
		/// The list bound to the ListView. FillContacts replaces it with a new list each time
		/// rather than editing it in place.
		/// </summary>
		public List<ContactViewModel> _Contacts { get; set; }

		MobileInstellingenPage _OptionPage;
		/// <summary>
		/// Only the outer grid is built here; the header, list and tab bar are added by Create on
		/// the first appearance.
		/// </summary>
		public MobileContactsPage()
		{
			Title = Strings.ChatContact;
			Console.WriteLine(DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss]") + " Construct mijn Dag Start");
			NavigationPage.SetHasNavigationBar(this, false);

			// Three rows: header of fixed height, the contact list taking the remaining space, and
			// the tab bar of fixed height. Create places its views by these row indexes 0, 1 and
			// 2.
			ScreenGrid = new Grid
			{
				BackgroundColor = RxColors.DESKTOP_BKG_COLOR,
				Padding = 0,
				RowSpacing = 0,
				ColumnSpacing = 0,

				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Fill,
				RowDefinitions =
				{
					new RowDefinition
					{
						Height = new GridLength(Preferences._MobileHeaderHeight)
					},
					new RowDefinition
					{
						Height = new GridLength(1, GridUnitType.Star)
					},
					new RowDefinition
					{
						Height = new GridLength(Preferences._MobileTabHeight)
					}
				},
				ColumnDefinitions =
				{
					new ColumnDefinition
					{
						Width = new GridLength(1, GridUnitType.Star)
					}
				}
			};

			Content = ScreenGrid;
		}

		private Grid ScreenGrid
		{
			get;
			set;
		}

		/// <summary>
		/// Builds the page contents once; mMainView doubles as the has-been-created marker, so
		/// later calls return immediately.
		/// </summary>
		private void Create()
		{

			if (mMainView != null)
			{
				return;
			}

			// Any application type other than MANTELZORGER gets the patient-style chat header.
			switch (ModelSettings.ApplicationType)
			{
				case TApplicationType.PATIENT:
				default:
					HeaderGrid = new MobileChatHeader
					{
						Title = Strings.Uw,
						Subtitle = Strings.UserContacts
					};

					break;
				case TApplicationType.MANTELZORGER:
					HeaderGrid = new MobileContactHeader
					{
						Title = Strings.UserContacts,
						Subtitle = Strings.GeenPatientGekoppeld
					};
					break;
			}

			_Contacts = new List<ContactViewModel>();

			// The flag is reset only after PushAsync completes, so repeated taps during the
			// navigation do nothing.
			_OptionsCmd = new Command(async o =>
			{
				if (!_Pressed)
				{
					_Pressed = true;
					_OptionPage = new MobileInstellingenPage();
					await Navigation.PushAsync(_OptionPage);
					_Pressed = false;
				}
			});
			// Does nothing without a patient. A patient with IsProef gets the WelcomeAskNewPage
			// instead of the patient settings page; both report coupling results back through
			// OnKoppelEvent.
			_ZorgOptionsCmd = new Command(async o =>
			{
				if (AccountService.Instance.Patient != null)
				{
					WelcomeAskNewPage lPage;
					MobileInstellingenPatientPage lMobilePage;
					if (AccountService.Instance.Patient.IsProef)
					{
						lPage = new WelcomeAskNewPage(true);
						lPage.OnKoppelingEvent += OnKoppelEvent;
						await Navigation.PushAsync(lPage);

					}
					else
					{
						lMobilePage = new MobileInstellingenPatientPage();
						lMobilePage.OnKoppelingEvent += OnKoppelEvent;
						await Navigation.PushAsync(lMobilePage);
					}
				}
			});

			// Shared by pull-to-refresh, the refresh tab button and the coupling view. It
			// delegates the reload to the main page and stops the ListView's pull-to-refresh
			// spinner.
			var lRefreshCommand = new Command(o =>
			{
				MobileMainPage.Instance.UpdateContacts();

				if (mMainView != null)
				{
					mMainView.IsRefreshing = false;
				}

			});

			_Contacts.Clear();

			// RecycleElement reuses cells while scrolling. Because a List has no change
			// notifications, FillContacts assigns ItemsSource again after building a new list.
			mMainView = new ListView(ListViewCachingStrategy.RecycleElement)
			{
				BackgroundColor = Color.Transparent,
				SeparatorColor = RxColors.PHOTO_DESKTOP2_BKG_COLOR,
				HasUnevenRows = true,
				ItemsSource = _Contacts,
				ItemTemplate = new DataTemplate(typeof(CustomContactCell)),
				RefreshCommand = lRefreshCommand,
				IsPullToRefreshEnabled = true,
				SeparatorVisibility = SeparatorVisibility.None
			};

			// Selection is used only as a tap signal; OnSelection clears it again at once.
			mMainView.ItemSelected += OnSelection;

			mAddCouplingView = new MobileMandatoryCouplingView();
			mAddCouplingView.SetRefreshCommand(lRefreshCommand);

			lRefreshBtn = new RxImageButton
			{
				Padding = Preferences._PaddingSmall,
				HeightRequest = Preferences._MobileTabHeight,
				BackgroundColor = RxColors.MOBILE_TAB_COLOR,
				BorderWidth = 0,
				BorderRadius = 0,
				Text = Strings.Refresh,
				TextColor = RxColors.HEADER_TEXT_COLOR,
				FontFamily = "DIN-Regular",
				FontSize = RxFonts.FontsizeM,

				HorizontalTextAlignment = TextAlignment.Center,
				VerticalTextAlignment = TextAlignment.End,

				IconSource = RxImageSource.FromFile("icrefresh.png"),
				IconHeightRequest = ModelSettings.ScaleUniform(50),
				IconWidthRequest = ModelSettings.ScaleUniform(50),
				IconOrientation = ImageOrientation.ImageOnTop,

				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Fill,
				Command = lRefreshCommand,
			};
			lRefreshBtn.Label.VerticalOptions = LayoutOptions.End;
			lRefreshBtn.Label.HorizontalOptions = LayoutOptions.Center;

			lOptions = new RxImageButton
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


			// Users with IsMantelzorger get four equal tab columns with column 1 left empty and
			// the patient-settings button added; other users get two columns holding only refresh
			// and options.
			if (AccountService.Instance.User.IsMantelzorger)
			{

				lZorgOptions = new RxImageButton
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


				_NavigationView = new Grid
				{
					Padding = 1,
					BackgroundColor = RxColors.HEADER_BKG_COLOR.AddLuminosity(-0.05),
					HeightRequest = Preferences._MobileTabHeight,
					HorizontalOptions = LayoutOptions.Fill,
					VerticalOptions = LayoutOptions.End,
					RowSpacing = 0,
					ColumnSpacing = 1,
					RowDefinitions =
					{
						new RowDefinition
						{
							Height = new GridLength(1, GridUnitType.Auto)
						},
					},
					ColumnDefinitions =
					{
						new ColumnDefinition
						{
							Width = new GridLength(1, GridUnitType.Star)
						},
						new ColumnDefinition
						{
							Width = new GridLength(1, GridUnitType.Star)
						},
						new ColumnDefinition
						{
							Width = new GridLength(1, GridUnitType.Star)
						},
						new ColumnDefinition
						{
							Width = new GridLength(1, GridUnitType.Star)
						},
					}
				};

				_NavigationView.Children.Add(lRefreshBtn, 0, 0);
				_NavigationView.Children.Add(lZorgOptions, 2, 0);
				_NavigationView.Children.Add(lOptions, 3, 0);
			}
			else
			{
				_NavigationView = new Grid
				{
					Padding = 1,
					BackgroundColor = RxColors.HEADER_BKG_COLOR.AddLuminosity(-0.05),
					HeightRequest = Preferences._MobileTabHeight,
					HorizontalOptions = LayoutOptions.Fill,
					VerticalOptions = LayoutOptions.End,
					RowSpacing = 0,
					ColumnSpacing = 1,
					RowDefinitions =
					{
						new RowDefinition
						{
							Height = new GridLength(1, GridUnitType.Star)
						},
					},
					ColumnDefinitions =
					{
						new ColumnDefinition
						{
							Width = new GridLength(1, GridUnitType.Star)
						},
						new ColumnDefinition
						{
							Width = new GridLength(1, GridUnitType.Star)
						}
					}
				};

				_NavigationView.Children.Add(lRefreshBtn, 0, 0);
				_NavigationView.Children.Add(lOptions, 1, 0);
			}

			// Added to the same grid cell as the list after it, so it sits over the list's bottom
			// edge. It starts hidden and CheckAndDisplayConnectMessage sets its text and
			// visibility. Tapping it opens the coupling page.
			_CouplingWarning = new RxImageButton
			{
				Text = Strings.WarningCouplingCaretakerNeeded,
				TextColor = Color.White,
				FontSize = RxFonts.FontsizeL,
				VerticalTextAlignment = TextAlignment.Center,
				HorizontalTextAlignment = TextAlignment.Start,
				Padding = new Thickness(Preferences._PaddingSmall),
				BackgroundColor = Color.Red,
				Opacity = 0.6,
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.End,
				Command = new Command(async o =>
										{
											var lPage = new WelcomeAskNewPage(true);
											lPage.OnKoppelingEvent += OnKoppelEvent;
											await Navigation.PushAsync(lPage);
											_CouplingWarning.Opacity = 0.6;
										}),
				IsVisible = false
			};


			// A one-unit-high line drawn across the top of the tab row. It is input-transparent,
			// so taps pass through to the buttons beneath it.
			var lLogo = new ContentView
			{
				Padding = 0d,
				BackgroundColor = RxColors.HEADER_TEXT_COLOR,
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Start,
				HeightRequest = 1,
				InputTransparent = true
			};


			// Children added later in the same cell draw on top, which is why the warning follows
			// the list and the line follows the tab bar.
			if (ScreenGrid != null)
			{
				ScreenGrid.Children.Add(HeaderGrid, 0, 0);

				ScreenGrid.Children.Add(mMainView, 0, 1);
				ScreenGrid.Children.Add(_CouplingWarning, 0, 1);

				ScreenGrid.Children.Add(_NavigationView, 0, 2);
				ScreenGrid.Children.Add(lLogo, 0, 2);
			}

			// Runs the coupling handler once so that list visibility, header and contacts match
			// the current coupling. The flag passed along is true when the user has no partner id.
			if (AccountService.Instance.User.IsPatient)
			{
				OnCouplingEvent(null, new MobileEventArgs(AccountService.Instance.User.Mantelzorger, String.IsNullOrEmpty(AccountService.Instance.User.Mantelzorger), string.Empty, string.Empty));
			}
			else
			{
				OnCouplingEvent(null, new MobileEventArgs(AccountService.Instance.User.Patient, String.IsNullOrEmpty(AccountService.Instance.User.Patient), string.Empty, string.Empty));
			}
		}

		/// <summary>
		/// Opens the contact help page. The query value changes with the time of day in seconds, so
		/// each call requests a different URL.
		/// </summary>
		public async void ShowHelp()
		{
			string title = "Help";
			string uniqueAdd = "?cclear=" + DateTime.Now.TimeOfDay.TotalSeconds;
			string sProocURL = Preferences.StandardHelpURL + "help.html";
			title = Strings.UitlegChat;
			sProocURL = Preferences.StandardHelpURL + "contact.html";
			MobileWebViewPage newPage = new MobileWebViewPage(title, sProocURL + uniqueAdd);
			newPage._Header.HideShowHelp(false);
			await Navigation.PushAsync(newPage);

		}

		#region on...Notification
		/// <summary>
		/// If the main page is on top and showing this tab, it reloads immediately. Otherwise it
		/// only marks the list stale, and when the sender is not in the current list it also
		/// expires the refresh time so the next refresh forces a refetch.
		/// </summary>
		public override void OnChatNotification(object sender, MobileEventArgs pArgs)
		{
			Console.WriteLine(DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss]") + " UpdateContactView: ");

			if (MobileMainPage.Instance == App.Instance.Navigation.CurrentPage && MobileMainPage.Instance.CurrentPage == this)
			{
				_IsDirty = true;
				RefreshContacts();
			}
			else
			{
				if (!UserExists(RxNotificationHub._Responders.GetOnlineUser(pArgs._UserId)))
				{
					_ContactRefreshTime = DateTime.Now.AddDays(-1);
				}

				_IsDirty = true;

			}
			Console.WriteLine(DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss]") + " UpdateContactView: ");
		}

		/// <summary>
		/// Same pattern as chat notifications, except that the visible case forces a refetch when
		/// the sender is not yet in the list.
		/// </summary>
		public override void OnPingNotification(object sender, MobileEventArgs pArgs)
		{
			if (MobileMainPage.Instance == App.Instance.Navigation.CurrentPage && MobileMainPage.Instance.CurrentPage == this)
			{
				_IsDirty = true;
				RefreshContacts(!UserExists(RxNotificationHub._Responders.GetOnlineUser(pArgs._UserId)));
			}
			else
			{
				if (!UserExists(RxNotificationHub._Responders.GetOnlineUser(pArgs._UserId)))
				{
					_ContactRefreshTime = DateTime.Now.AddDays(-1);
				}

				_IsDirty = true;
			}
		}

		public override void OnPongNotification(object sender, MobileEventArgs pArgs)
		{
			if (MobileMainPage.Instance == App.Instance.Navigation.CurrentPage && MobileMainPage.Instance.CurrentPage == this)
			{
				_IsDirty = true;
				RefreshContacts();
			}
			else
			{
				_IsDirty = true;
			}
		}

		/// <summary>
		/// An open settings page is passed the notification first, then the contacts are handled as
		/// for chat notifications.
		/// </summary>
		public override void OnSignOffNotification(object sender, MobileEventArgs pArgs)
		{
			if (_OptionPage != null && _OptionPage.IsVisible)
			{
				_OptionPage.OnSignOffNotification(sender, pArgs);
			}


			if (MobileMainPage.Instance == App.Instance.Navigation.CurrentPage && MobileMainPage.Instance.CurrentPage == this)
			{
				_IsDirty = true;
				RefreshContacts();
			}
			else
			{
				if (!UserExists(RxNotificationHub._Responders.GetOnlineUser(pArgs._UserId)))
				{
					_ContactRefreshTime = DateTime.Now.AddDays(-1);
				}

				_IsDirty = true;
			}
		}

		public override void OnUserCMDNotification(object sender, MobileEventArgs pArgs)
		{

			if (_OptionPage != null && _OptionPage.IsVisible)
			{
				_OptionPage.OnUserCMDNotification(sender, pArgs);
			}

			// The visible case does not mark the list stale, so RefreshContacts only reloads here
			// if the list is already dirty or the 20-minute window has passed.
			if (MobileMainPage.Instance == App.Instance.Navigation.CurrentPage && MobileMainPage.Instance.CurrentPage == this)
			{
				RefreshContacts();
			}
			else
			{
				if (!UserExists(RxNotificationHub._Responders.GetOnlineUser(pArgs._UserId)))
				{
					_ContactRefreshTime = DateTime.Now.AddDays(-1);
				}
				_IsDirty = true;
			}
		}

		/// <summary>
		/// Setting SelectedItem to null fires ItemSelected again with a null item, which the null
		/// check returns on. Clearing it also lets the same row be tapped again.
		/// </summary>
		void OnSelection(object sender, SelectedItemChangedEventArgs e)
		{
			var item = e.SelectedItem as ContactViewModel;
			var listView = (ListView)sender;
			if (listView != null) listView.SelectedItem = null;

			if (item == null)
				return;

			// Navigation happens only when CheckInternet succeeds and the row has a user.
			ScreensaverPage.Touch();
			if (App.Instance.CheckInternet())
			{
				if (item.User != null)
				{
					Device.BeginInvokeOnMainThread(async () =>
					{
						await Navigation.PushAsync(new MobileChatPage(item.User));
					});
				}

			}
		}
		#endregion

		/// <summary>
		/// Runs on the main thread after a 100 ms delay. Create builds the page on the first call;
		/// a refresh starts unless one is already running, and the header clock is switched on.
		/// </summary>
		public override void OnMainMenuAppear()
		{
			RxStats.LogPage("MobileContacten");
			_OptionPage = null;
			Device.BeginInvokeOnMainThread(async () =>
			{
				await Task.Delay(100);
				Create();
				if (!_IsRefreshing)
				{
					RefreshContacts();
				}
				if (HeaderGrid != null)
				{
					HeaderGrid.EnableClock(true);
				}

			});
		}

		/// <summary>
		/// Stops the header clock started in OnMainMenuAppear.
		/// </summary>
		public override void OnMainMenuDisappear()
		{
			Console.WriteLine(DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss]") + " OnDisappearing: ");
			if (HeaderGrid != null)
			{
				HeaderGrid.EnableClock(false);
			}
		}


		protected override void OnAppearing()
		{
			base.OnAppearing();

			OnMainMenuAppear();
		}

		protected override void OnDisappearing()
		{
			base.OnDisappearing();
			OnMainMenuDisappear();

		}

		#region Refresher

		/// <summary>
		/// Returns false for a null or empty list. Users are compared with ==, not by Id.
		/// </summary>
		bool UserExists(User pUser)
		{
			if (_Contacts != null)
			{
				foreach (var fContact in _Contacts)
				{
					if (fContact.User == pUser)
					{
						return true;
					}
				}
			}
			return false;
		}


		/// <summary>
		/// Returns false without a signed-in user; otherwise it rebuilds _Contacts from ModelData
		/// and returns true. A user with IsMantelzorger sees the patient first, and a user without
		/// it sees the Mantelzorger first. In both cases the user and that partner are skipped
		/// among the other contacts.
		/// </summary>
		async Task<Boolean> FillContacts()
		{
			if (AccountService.Instance.User == null)
			{
				return false;
			}

			if (_Contacts == null)
			{
				Create();
			}

			bool lResult;

			_Contacts = new List<ContactViewModel>();

			if (AccountService.Instance.User.IsMantelzorger)
			{
				if (AccountService.Instance.Patient != null)
				{
					_Contacts.Add(new ContactViewModel(AccountService.Instance.Patient,
																OnSharing,
																OnChat));

				}

				foreach (var fContact in ModelData.GetContacts())
				{
					// The check requires a Patient, so without a coupled patient no other contacts
					// are listed.
					if (fContact.Id != AccountService.Instance.User.Id && AccountService.Instance.Patient != null && AccountService.Instance.Patient.Id != fContact.Id)
					{
						ContactViewModel lContact = new ContactViewModel(fContact,
																	OnSharing,
																	OnChat);

						//show only users that are no test accounts
						if (fContact.IsProef && ModelData.GetContacts().Count > 1)
						{
							continue;
						}
						_Contacts.Add(lContact);
					}
				}


			}
			else
			{
				if (AccountService.Instance.Mantelzorger != null)
				{
					_Contacts.Add(new ContactViewModel(AccountService.Instance.Mantelzorger,
																OnSharing,
																OnChat));
				}

				foreach (var fContact in ModelData.GetContacts())
				{
					// As above, no other contacts are listed while there is no Mantelzorger.
					if (fContact.Id != AccountService.Instance.User.Id && AccountService.Instance.Mantelzorger != null && AccountService.Instance.Mantelzorger.Id != fContact.Id)
					{

						ContactViewModel lContact = new ContactViewModel(fContact,
																	OnSharing,
																	OnChat);

						_Contacts.Add(lContact);
					}
				}
			}
			if (mMainView != null)
			{
				mMainView.ItemsSource = _Contacts;
				// Gives the ListView a moment to take the new source before the badge and warning
				// are updated.
				await Task.Delay(100);
			}
			if (MobileMainPage.Instance != null)
			{
				MobileMainPage.Instance.SetContactBadgeCount(AccountService.Instance.MessageCount);
			}

			CheckAndDisplayConnectMessage();
			lResult = true;

			return lResult;
		}

		/// <summary>
		/// The list is always made visible here. The warning shows for a user with IsMantelzorger
		/// when there is no patient or the patient is a temp account, and for other users when
		/// there is no Mantelzorger.
		/// </summary>
		private void CheckAndDisplayConnectMessage()
		{
			if (AccountService.Instance.User != null && mMainView != null && mAddCouplingView != null)
			{

				if (AccountService.Instance.User.IsMantelzorger)
				{
					mMainView.IsVisible = true;
					if (_CouplingWarning != null)
					{
						_CouplingWarning.Text = Strings.WarningCouplingPatientNeeded;
						_CouplingWarning.IsVisible = AccountService.Instance.Patient == null || (AccountService.Instance.Patient != null && AccountService.Instance.Patient.IsTempAccount);
					}
				}
				else
				{
					mMainView.IsVisible = true;
					if (_CouplingWarning != null)
					{
						_CouplingWarning.Text = Strings.WarningCouplingCaretakerNeededContacts;
						_CouplingWarning.IsVisible = AccountService.Instance.Mantelzorger == null;
					}
				}
			}
		}

		/// <summary>
		/// Moves the refresh time one day back, so the next RefreshContacts exceeds the 20-minute
		/// window and refetches.
		/// </summary>
		public void UnloadCache()
		{
			_ContactRefreshTime = DateTime.Now.AddDays(-1);
		}

		/// <summary>
		/// Returns at once without a user or while another refresh runs. A reload is forced when
		/// pForce is set, more than 1200 seconds have passed, _Contacts is null, or the list is
		/// dirty. A forced reload empties the cached friends list so that it is fetched again. The
		/// flags are cleared only inside the main-thread callbacks, after FillContacts finishes.
		/// </summary>
		public void RefreshContacts(Boolean pForce = false)
		{
			if (AccountService.Instance.User == null || _IsRefreshing)
			{
				return;
			}

			_IsRefreshing = true;
			MobileMainPage.Instance.IsUpdatingContacts = true;
			// A loading dialog is shown only for a forced call while the main page is on top of
			// the navigation stack, and only on branches that reach the friends-list code.
			bool lShowProgress = pForce && MobileMainPage.Instance == App.Instance.Navigation.CurrentPage;


			if ((DateTime.Now - _ContactRefreshTime).TotalSeconds > (60 * 20) || _Contacts == null || _IsDirty )
			{
				pForce = true;
			}


			var _FriendsList = FriendService.Instance._PatientFriendsList;

			if (pForce)
			{
				// Writes the backing field directly. Going through _IsDirty now that _IsRefreshing
				// is true would set _mWantDirty instead, and that flag survives the clear at the
				// end of the refresh, which would leave the page dirty again.
				_mIsDirty = true;
				_FriendsList.Clear();
				_ContactRefreshTime = DateTime.Now;
			}
			// Not forced and not stale, so the existing list is kept.
			if (!_IsDirty)
			{
				_IsRefreshing = false;
				return;
			}
			if (App.Instance.CheckInternet())
			{
				if (AccountService.Instance.User.IsMantelzorger)
				{
					// Without a coupled patient id there is nothing to fetch, so only the local
					// list is rebuilt.
					if (String.IsNullOrEmpty(AccountService.Instance.User.Patient))
					{
						Device.BeginInvokeOnMainThread(async () =>
										{
											await FillContacts();

											if (mMainView != null)
											{
												mMainView.IsRefreshing = false;
											}
											_IsDirty = false;
											_IsRefreshing = false;
											MobileMainPage.Instance.IsUpdatingContacts = false;

										});
					}
					else
					{
						Device.BeginInvokeOnMainThread(async () =>
										{
											// The list is empty after a forced refresh, so it is
											// fetched and ModelData is rebuilt with the patient
											// first and then the friends, skipping the user and
											// the patient. A non-empty list means cached data is
											// reused, and only the sort and fill run.
											if (_FriendsList.Count == 0)
											{
												if (lShowProgress)
												{
													DialogService.ShowLoading(Strings.RetrievingContacts);
												}

												_FriendsList = await FriendService.Instance.GetPatientFriendsList(AccountService.Instance.User.Patient, true);

												ModelData.ClearContacts();

												User fPatient = null;
												if (AccountService.Instance.Patient != null)
												{
													fPatient = AccountService.Instance.Patient;
													ModelData.AddContact(AccountService.Instance.Patient);
												}
												foreach (var fFriend in _FriendsList)
												{
													if (fFriend.Id != AccountService.Instance.User.Id && fPatient != null && fPatient.Id != fFriend.Id)
													{
														ModelData.AddContact(fFriend);
													}
												}

												MobileMainPage.Instance.SetContactBadgeCount(await AccountService.Instance.UpdateMessageCount());
											}
											else
											{
												if (lShowProgress)
												{
													DialogService.ShowLoading(string.Empty);
												}
											}
											ModelData.SortContactsByOnline();
											await FillContacts();
											if (mMainView != null)
											{
												mMainView.IsRefreshing = false;
											}
											_IsDirty = false;
											_IsRefreshing = false;
											MobileMainPage.Instance.IsUpdatingContacts = false;
											DialogService.HideLoading();
										});

					}
				}
				else
				{
					if (String.IsNullOrEmpty(AccountService.Instance.User.Mantelzorger))
					{
						Device.BeginInvokeOnMainThread(async () =>
										{
											await FillContacts();

											if (mMainView != null)
											{
												mMainView.IsRefreshing = false;
											}
											_IsRefreshing = false;
											_IsDirty = false;
											MobileMainPage.Instance.IsUpdatingContacts = false;

										});
					}
					else
					{
						Device.BeginInvokeOnMainThread(async () =>
										{
											if (_FriendsList.Count == 0)
											{
												if (lShowProgress)
												{
													DialogService.ShowLoading(Strings.RetrievingContacts);
												}
												// For a user without IsMantelzorger, the friends
												// list is fetched with the user's own Id, and the
												// Mantelzorger takes the place the patient holds in
												// the other branch.
												_FriendsList = await FriendService.Instance.GetPatientFriendsList(AccountService.Instance.User.Id, true);

												ModelData.ClearContacts();

												User fPatient = null;
												if (AccountService.Instance.Mantelzorger != null)
												{
													fPatient = AccountService.Instance.Mantelzorger;
													ModelData.AddContact(AccountService.Instance.Mantelzorger);
												}
												foreach (var fFriend in _FriendsList)
												{
													if (fFriend.Id != AccountService.Instance.User.Id && fPatient != null && fPatient.Id != fFriend.Id)
													{
														ModelData.AddContact(fFriend);
													}
												}

												MobileMainPage.Instance.SetContactBadgeCount(await AccountService.Instance.UpdateMessageCount());
											}
											else
											{
												if (lShowProgress)
												{
													DialogService.ShowLoading(string.Empty);
												}
											}
											ModelData.SortContactsByOnline();
											await FillContacts();
											if (mMainView != null)
											{
												mMainView.IsRefreshing = false;
											}

											_IsDirty = false;
											_IsRefreshing = false;
											MobileMainPage.Instance.IsUpdatingContacts = false;
											DialogService.HideLoading();
										});

					}
				}

			}
			else
			{
				// With no connection, the refresh time is set to the minimum date so the next call
				// forces a reload.
				_ContactRefreshTime = DateTime.MinValue;
				_IsRefreshing = false;
				MobileMainPage.Instance.IsUpdatingContacts = false;
			}

		}
		#endregion

		#region contactcalls
		void OnSharing(ContactViewModel pContact)
		{
			DoOnVideoCall(pContact);
		}
		void OnChat(ContactViewModel pContact)
		{
			DoOnChatCall(pContact);
		}



		public async void DoOnChatCall(ContactViewModel pModel)
		{
			ScreensaverPage.Touch();

			if (pModel != null && pModel.User != null && App.Instance.CheckInternet())
			{
				await Navigation.PushAsync(new MobileChatPage(pModel.User));
			}

		}

		/// <summary>
		/// In the simulator it opens a video chat page keyed by "cf" plus the user's UniqueId;
		/// otherwise it opens a call page with a fresh GUID in 32-digit "N" format.
		/// </summary>
		public async void DoOnVideoCall(ContactViewModel pModel)
		{
			ScreensaverPage.Touch();

			if (pModel != null && pModel.User != null && App.Instance.CheckInternet())
			{
				if (Preferences._Simulator)
				{
					string lGUID = "cf" + AccountService.Instance.User.UniqueId;
					await Navigation.PushAsync(new MobileVideoChatPage(lGUID, pModel.User));
				}
				else
				{
					await Navigation.PushAsync(new MobileVideoCallPage(pModel.User, Guid.NewGuid().ToString("N"), true));
				}
			}

		}

		#endregion

		/// <summary>
		/// Coupling is decided from the user's partner id: Mantelzorger for a patient, Patient
		/// otherwise. The list is shown only when coupled and the coupling view only when not. The
		/// list is then marked stale, refreshed if the main page is on top, and refilled.
		/// </summary>
		public override async void OnCouplingEvent(object sender, MobileEventArgs pArgs)
		{
			Boolean lCoupled = false;
			if (AccountService.Instance.User.IsPatient)
			{
				lCoupled = !String.IsNullOrEmpty(AccountService.Instance.User.Mantelzorger);
			}
			else
			{
				lCoupled = !String.IsNullOrEmpty(AccountService.Instance.User.Patient);
			}

			var fHeader = HeaderGrid;
			if (fHeader != null)
			{
				fHeader.Update();
			}
			if (mMainView != null)
			{
				mMainView.IsVisible = lCoupled;
				_IsDirty= true;
				if (MobileMainPage.Instance == App.Instance.Navigation.CurrentPage)
				{
					RefreshContacts();
				}

			}
			if (mAddCouplingView != null)
			{
				mAddCouplingView.IsVisible = !lCoupled;
			}

			await FillContacts();
		}

		public async void OnKoppelEvent(Boolean pSuccess)
		{
			// A coupling lost here (the care receiver deleted in her settings) is handled by the main page.
			if (!pSuccess)
				MobileMainPage.Instance.OnKoppelUser(AccountService.Instance.User.Patient, false);
			await Task.Delay(1);
		}
	}
}
