/*
 * Shows the user's agenda as a grouped list with one group per day, with a header above, a tab bar
 * below and a coupling warning laid over the bottom of the list. The constructor builds this
 * layout once. OnMainMenuAppear runs on appearing, on resume and on several notifications; it
 * refreshes the warning through UpdateView, rebuilds the day groups in FillAgenda, and subscribes
 * to the app's minute timer, which OnMainMenuDisappear removes again. FillAgenda pairs each
 * appointment with its log, adds an "add" entry to days from today onward when the user may edit,
 * and then GotoHome scrolls to today's group. Tapping an entry opens MobileAddAgendaPage to edit
 * or add an appointment.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Xamarin.Forms;

namespace Dementia
{
	/// <summary>
	/// Overrides MobilePage's appearance, resume and notification hooks so that each of them ends
	/// in a refresh of the agenda through OnMainMenuAppear or FillAgenda.
	/// </summary>
	class MobileAgendaPage : MobilePage
	{
		#region Constructor

		/// <summary>
		/// Chosen in the constructor by application type and placed in the fixed-height top row.
		/// </summary>
		private MobileBaseHeader HeaderGrid;
		public List<AppointmentViewModel> _Agenda { get; set; }

		/// <summary>
		/// Grouped list whose ItemsSource is replaced with a new group list on every FillAgenda
		/// call.
		/// </summary>
		Xamarin.Forms.ListView _AgendaView;

		/// <summary>
		/// Set while OnMinuteTick is attached to App.Instance.AppMinuteTimer, so repeated
		/// OnMainMenuAppear calls subscribe only once and OnMainMenuDisappear detaches only when
		/// attached.
		/// </summary>
		bool MinuteTimerEnabled;
		/// <summary>
		/// One AgendaGroup per calendar day, in date order; FindAgendaGroupIndex and GotoHome index
		/// into this list, which matches the rows shown only because FillAgenda assigns the same
		/// list to ItemsSource.
		/// </summary>
		public List<AgendaGroup> _Groups = new List<AgendaGroup>();
		/// <summary>
		/// Time of the last fill or minute tick; OnMinuteTick compares its date part with the
		/// current date to notice that midnight has passed.
		/// </summary>
		DateTime _LastTodayDate = DateTime.Now;

		public MobileAgendaPage() 
		{
			Title = Strings.MijnDag;

			if (_Agenda == null)
				_Agenda = new List<AppointmentViewModel>();
			// Any exception while building the page is shown in an alert with the full exception
			// text instead of being thrown, so the page may be left partly built.
			try
			{
				Console.WriteLine(DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss]") + " Construct mijn Dag Start");

				NavigationPage.SetHasNavigationBar(this, false);

				ScreensaverPage.Touch();
				// _Pressed drops further taps until the push completes, so a double tap does not
				// push two settings pages; the page is kept in _OptionPage so user, agenda and
				// coupling notifications can be forwarded to it.
				_OptionsCmd = new Command(async (o) => { if (_Pressed) return; _Pressed = true;
					_OptionPage = new MobileInstellingenPage();
					await Navigation.PushAsync(_OptionPage);
					_Pressed = false;
				});

				// When no patient is loaded the command does nothing; a patient flagged IsProef is
				// sent to the coupling welcome page instead of the patient settings, and both
				// pages report back through OnKoppelEvent.
				_ZorgOptionsCmd = new Command(async (o) =>
				{
					if (AccountService.Instance.Patient != null)
					{
						if (AccountService.Instance.Patient.IsProef)
						{
							WelcomeAskNewPage Page = new WelcomeAskNewPage(true);
							Page.OnKoppelingEvent += OnKoppelEvent;

							await Navigation.PushAsync(Page);
						}
						else
						{
							MobileInstellingenPatientPage OptionPage = new MobileInstellingenPatientPage();
							OptionPage.OnKoppelingEvent += OnKoppelEvent;

							await Navigation.PushAsync(OptionPage);
						}
					}
				});

				if (_AgendaView == null)
				{
					// RecycleElement reuses cell instances while scrolling, and group headers are
					// rendered by HeaderCell using each group's Today property.
					_AgendaView = new ListView(ListViewCachingStrategy.RecycleElement)
					{
						IsGroupingEnabled = true,
						GroupDisplayBinding = new Binding("Today"),
						ItemTemplate = new DataTemplate(typeof(AppointmentCell)),
						ItemsSource = _Groups,
						GroupHeaderTemplate = new DataTemplate(typeof(HeaderCell)),
						HasUnevenRows = true,
						VerticalOptions = LayoutOptions.Fill,
						HorizontalOptions = LayoutOptions.Fill,

						SeparatorVisibility = SeparatorVisibility.None
					};

					_AgendaView.ItemSelected += OnSelection;
				}

				// Not placed in the layout below; only its IsVisible flag is switched by
				// UpdateView and OnCouplingEvent.
				mAddCouplingView = new MobileMandatoryCouplingView();

				switch (ModelSettings.ApplicationType)
				{
					// The default label shares this branch, so every application type other than
					// MANTELZORGER gets the patient header.
					case TApplicationType.PATIENT:
					default:
						HeaderGrid = new MobilePatientHeader();
						break;
					case TApplicationType.MANTELZORGER:
						HeaderGrid = new MobileMantelZorgerHeader(MobileMantelZorgerHeader.TMode.AGENDA);
						break;
				}

				// Its command scrolls back to today's group with animation through GotoHome(true).
				lHome = new RxImageButton()
				{
					Padding = Preferences._PaddingSmall,
					HeightRequest = Preferences._MobileTabHeight,
					BackgroundColor = RxColors.MOBILE_TAB_COLOR,

					BorderWidth = 0,
					BorderRadius = 0,
					Text = Strings.ChatToday,
					TextColor = RxColors.HEADER_TEXT_COLOR,
					FontFamily = "DIN-Regular",
					FontSize = RxFonts.FontsizeM,
					HorizontalTextAlignment = TextAlignment.Center,
					VerticalTextAlignment = TextAlignment.End,

					IconSource = RxImageSource.FromFile("ichome.png"),
					IconHeightRequest = ModelSettings.ScaleUniform(50),
					IconWidthRequest = ModelSettings.ScaleUniform(50),
					IconOrientation = XLabs.Enums.ImageOrientation.ImageOnTop,

					HorizontalOptions = LayoutOptions.Fill,
					VerticalOptions = LayoutOptions.Fill,
					Command = new Command(o => GotoHome(true))
				};
				lHome.Label.VerticalOptions = LayoutOptions.End;
				lHome.Label.HorizontalOptions = LayoutOptions.Center;

				lOptions = new RxImageButton()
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
					IconOrientation = XLabs.Enums.ImageOrientation.ImageOnTop,

					HorizontalOptions = LayoutOptions.Fill,
					VerticalOptions = LayoutOptions.Fill,
					Command = _OptionsCmd
				};
				lOptions.Label.VerticalOptions = LayoutOptions.End;
				lOptions.Label.HorizontalOptions = LayoutOptions.Center;

				// Caregivers get a four-column tab bar with home in column 0, patient settings in
				// column 2 and settings in column 3, leaving column 1 empty; all other users get
				// two columns with home and settings.
				if (AccountService.Instance.User != null && AccountService.Instance.User.IsMantelzorger)
				{
					lZorgOptions = new RxImageButton()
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
						IconOrientation = XLabs.Enums.ImageOrientation.ImageOnTop,

						HorizontalOptions = LayoutOptions.Fill,
						VerticalOptions = LayoutOptions.Fill,
						Command = _ZorgOptionsCmd
					};
					lZorgOptions.Label.VerticalOptions = LayoutOptions.End;
					lZorgOptions.Label.HorizontalOptions = LayoutOptions.Center;

					_NavigationView = new Grid()
					{
						Padding = 1,
						BackgroundColor = RxColors.HEADER_BKG_COLOR.AddLuminosity(-0.05),
						HeightRequest = Preferences._MobileTabHeight,
						HorizontalOptions = LayoutOptions.Fill,
						VerticalOptions = LayoutOptions.End,
						RowSpacing = 0,
						ColumnSpacing = 1,
						RowDefinitions = { 
							new RowDefinition { Height = new GridLength(1, GridUnitType.Star) }
						},
						ColumnDefinitions =
						{
							new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }, //HOME
							new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
							new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
							new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
						}
					};
					_NavigationView.Children.Add(lHome, 0, 0);
					_NavigationView.Children.Add(lZorgOptions, 2, 0);
					_NavigationView.Children.Add(lOptions, 3, 0);
				}
				else
				{
					_NavigationView = new Grid()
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
							new RowDefinition {Height = new GridLength(1, GridUnitType.Star)}
						},
						ColumnDefinitions =
						{
							new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)}, //HOME
							new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)} //Instelligen
						}
					};
					_NavigationView.Children.Add(lHome, 0, 0);
					_NavigationView.Children.Add(lOptions, 1, 0);
				}

				// One-pixel line added to the tab row after the bar, so it is drawn over the bar's
				// top edge; it is input-transparent so taps still reach the buttons beneath it.
				var bligne = new ContentView()
				{
					Padding = 0,
					BackgroundColor = RxColors.HEADER_TEXT_COLOR,
					HorizontalOptions = LayoutOptions.Fill,
					VerticalOptions = LayoutOptions.Start,
					HeightRequest = 1,
					InputTransparent = true
				};

				// Red bar aligned to the bottom of the list row; its text and visibility are set
				// by UpdateView depending on whether the user is a caregiver or a patient.
				_CouplingWarning = new RxImageButton()
				{
					Text = Strings.WarningCouplingCaretakerNeeded,
					TextColor = Xamarin.Forms.Color.White,
					FontSize = RxFonts.FontsizeL,
					VerticalTextAlignment = TextAlignment.Center,
					HorizontalTextAlignment = TextAlignment.Start,

					Padding = new Thickness(Preferences._PaddingSmall),
					BackgroundColor = Xamarin.Forms.Color.Red,
					Opacity = 0.6,

					HorizontalOptions = LayoutOptions.Fill,
					VerticalOptions = LayoutOptions.End,
					Command = new Command(async o =>
					{
						WelcomeAskNewPage Page = new WelcomeAskNewPage(true);
						Page.OnKoppelingEvent += OnKoppelEvent;

						await Navigation.PushAsync(Page);
						// Runs after PushAsync completes, putting the bar's opacity back to its
						// initial 0.6.
						_CouplingWarning.Opacity = 0.6;
					})
				};

				// Three rows: the header at a fixed height, the list taking the remaining space,
				// and the tab bar at a fixed height.
				var vGrid = new Grid
				{
					BackgroundColor = RxColors.DESKTOP_BKG_COLOR,
					Padding = 0,
					ColumnSpacing = 0,
					RowSpacing = 0,
					HorizontalOptions = LayoutOptions.Fill,
					VerticalOptions = LayoutOptions.Fill,
					RowDefinitions = {
						new RowDefinition {Height = new GridLength(Preferences._MobileHeaderHeight, GridUnitType.Absolute)},
						new RowDefinition {Height = new GridLength(1, GridUnitType.Star)},
						new RowDefinition {Height = new GridLength(Preferences._MobileTabHeight, GridUnitType.Absolute)},
				},
					ColumnDefinitions =
					{
						new ColumnDefinition {Width = new GridLength(1f, GridUnitType.Star)},
					}
				};

				vGrid.Children.Add(HeaderGrid, 0, 0);

				vGrid.Children.Add(_AgendaView, 0, 1);
				// Shares the list's cell and is added after it, so it is drawn on top of the list.
				vGrid.Children.Add(_CouplingWarning, 0, 1);
				vGrid.Children.Add(_NavigationView, 0, 2);
				vGrid.Children.Add(bligne, 0, 2);

				Content = vGrid;

				// Sets the initial coupling state from the other party's id: a patient looks at
				// Mantelzorger and a caregiver looks at Patient; with no user logged in, nothing
				// is set.
				if (AccountService.Instance.User != null)
				{
					if (AccountService.Instance.User.IsPatient)
					{
						OnCouplingEvent(null, new MobileEventArgs(AccountService.Instance.User.Mantelzorger, string.IsNullOrEmpty(AccountService.Instance.User.Mantelzorger), string.Empty, string.Empty));
					}
					else
					{
						OnCouplingEvent(null, new MobileEventArgs(AccountService.Instance.User.Patient, string.IsNullOrEmpty(AccountService.Instance.User.Patient), string.Empty, string.Empty));
					}
				}
				else
				{
					//no need to refresh, not loggedin yet
				}
			}
			catch (Exception e)
			{
				string exception = e.ToString();
				DisplayAlert(Title, exception, Strings.EULA_OKBTN,Strings.CANCEL);
			}
			Console.WriteLine(DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss]") + " Construct mijn Dag End");
		}

		/// <summary>
		/// Opens the help page for this screen in a web view; the query string holds the seconds
		/// elapsed today, for example "?cclear=36000" at 10:00:00, so each request URL differs and
		/// a cached page is not reused.
		/// </summary>
		public async void ShowHelp()
		{
			var helpText = "Help";
			var cachekiller = "?cclear=" + DateTime.Now.TimeOfDay.TotalSeconds;
			var help = Preferences.StandardHelpURL + "help.html";
			helpText = Strings.UitlegMijnDag;
			help = Preferences.StandardHelpURL + "mijndag.html";

			var HelpPage = new MobileWebViewPage(helpText, help + cachekiller);
			HelpPage._Header.HideShowHelp(false);
			await Navigation.PushAsync(HelpPage);
		}

		#endregion


		#region EventHandlers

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

		/// <summary>
		/// _OptionPage is cleared because reaching this page again means the settings page is no
		/// longer shown, so later notifications stop being forwarded to it.
		/// </summary>
		public override void OnMainMenuAppear()
		{
			RxStats.LogPage("MobileAgenda");

			_OptionPage = null; 

			if (AccountService.Instance.User != null)
				UpdateView();

			// Runs even when no user is logged in; exceptions inside FillAgenda are caught and
			// written to the console there.
			FillAgenda();
			if (!MinuteTimerEnabled)
			{
				App.Instance.AppMinuteTimer += OnMinuteTick;
				MinuteTimerEnabled = true;
			}
		}

		/// <summary>
		/// Detaches the minute timer so a page that is not shown does not refill itself at
		/// midnight, then forces a garbage collection.
		/// </summary>
		public override void OnMainMenuDisappear()
		{
			Console.WriteLine(DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss]") + " OnDisappearing: ");
			if (MinuteTimerEnabled)
			{
				App.Instance.AppMinuteTimer -= OnMinuteTick;
				MinuteTimerEnabled = false;
			}
			GC.Collect();
		}

		/// <summary>
		/// Requires AccountService.Instance.User to be non-null. A caregiver sees the
		/// patient-needed warning while no patient is loaded or the patient is a temporary account;
		/// a patient sees the caretaker-needed warning while no caregiver is loaded.
		/// </summary>
		void UpdateView()
		{
			if (AccountService.Instance.User.IsMantelzorger)
			{
				if (_AgendaView != null)
					_AgendaView.IsVisible = true;
				if (mAddCouplingView != null)
					mAddCouplingView.IsVisible = false;
				if (_CouplingWarning != null)
				{
					_CouplingWarning.Text = Strings.WarningCouplingPatientNeeded;
					_CouplingWarning.IsVisible = (AccountService.Instance.Patient == null || (AccountService.Instance.Patient != null && AccountService.Instance.Patient.IsTempAccount));
				}
			}
			else
			{
				if (_AgendaView != null)
					_AgendaView.IsVisible = true;
				if (mAddCouplingView != null)
					mAddCouplingView.IsVisible = false;
				if (_CouplingWarning != null)
				{
					_CouplingWarning.Text = Strings.WarningCouplingCaretakerNeeded;
					_CouplingWarning.IsVisible = AccountService.Instance.Mantelzorger == null;
				}
			}
		}

		/// <summary>
		/// Anything other than an AppointmentViewModel returns early, including the null selection
		/// caused by clearing SelectedItem at the end of this method.
		/// </summary>
		void OnSelection(object sender, SelectedItemChangedEventArgs e)
		{
			AppointmentViewModel item = e.SelectedItem as AppointmentViewModel;
			if (item == null)
				return;
			ScreensaverPage.Touch();

			// The navigation is queued on the main thread, so clearing the selection below runs
			// first and the same row can be tapped again.
			Device.BeginInvokeOnMainThread(async () => {
				ScreensaverPage.Touch();
				// A null Appointment marks the "add" entry made in FillAgenda, which opens an
				// empty add page for that day. An existing appointment opens for editing only when
				// it has not expired and the user is a caregiver or has RechtenAgenda.
				if (item.Appointment != null)
				{
					if (!item.IsExpired && (AccountService.Instance.User.IsMantelzorger || AccountService.Instance.User.RechtenAgenda))
					{
						UserDialogs.Instance.ShowLoading();
						// The short delay lets the loading indicator appear before the new page is
						// built.
						await Task.Delay(100);
						await Navigation.PushAsync(new MobileAddAgendaPage(item.Appointment.StartDate, item.Appointment));
					}
				}
				else
				{
					UserDialogs.Instance.ShowLoading();
					await Task.Delay(100);
					await Navigation.PushAsync(new MobileAddAgendaPage(item._StartDate));
				}
			});			

			((ListView)sender).SelectedItem = null;
		}

		public override void OnSystemNotification(object sender, MobileEventArgs pArgs)
		{
			// Reacts only when the main page is at the top of the navigation stack and this page
			// is its current, visible tab.
			if (MobileMainPage.Instance == App.Instance.Navigation.CurrentPage)
			{
				if (MobileMainPage.Instance.CurrentPage == this && this.IsVisible)
				{
					// Only the first 10 characters of the notification text are compared with the
					// missed-appointment and missed-alarm strings. Shorter notification text is
					// skipped, and both alarm strings must be at least 10 characters long.
					if (pArgs._Value.Length >= 10 &&
						(String.Compare(pArgs._Value.Substring(0, 10), Strings.AlarmMissedAppointment.Substring(0, 10)) == 0 ||
						String.Compare(pArgs._Value.Substring(0, 10), Strings.AlarmMissedAlarm.Substring(0, 10)) == 0))
					{
						OnMainMenuAppear();
					}
				}
			}
		}

		public override void OnResume()
		{
			OnMainMenuAppear();
		}

		public override void OnUserCMDNotification(object sender, MobileEventArgs pArgs)
		{
			// Notifications go to the open settings page as well, and the agenda refresh with its
			// success toast happens only when this page is the main page's current tab.
			if (_OptionPage != null && _OptionPage.IsVisible)
				_OptionPage.OnUserCMDNotification(sender, pArgs);

			if (MobileMainPage.Instance == App.Instance.Navigation.CurrentPage)
			{
				if (MobileMainPage.Instance.CurrentPage == this)
				{
					OnMainMenuAppear();
					DialogService.ShowSuccess(Strings.UserUpdated);
				}
			}
		}

		public override void OnAgendaCMDNotification(object sender, MobileEventArgs pArgs)
		{
			if (_OptionPage != null && _OptionPage.IsVisible)
				_OptionPage.OnAgendaCMDNotification(sender, pArgs);

			if (MobileMainPage.Instance == App.Instance.Navigation.CurrentPage)
			{
				if (MobileMainPage.Instance.CurrentPage == this)
				{
					OnMainMenuAppear();
					DialogService.ShowSuccess(Strings.AgendaUpdated);
				}
			}
		}

		/// <summary>
		/// Coupled means a patient has a caregiver id, or a caregiver has a patient id; User must
		/// be non-null. UpdateView, called afterwards, sets the list visible again in both of its
		/// branches.
		/// </summary>
		public override void OnCouplingEvent(object sender, MobileEventArgs pArgs)
		{
			var Koppeld = AccountService.Instance.User.IsPatient ? !String.IsNullOrEmpty(AccountService.Instance.User.Mantelzorger) : !String.IsNullOrEmpty(AccountService.Instance.User.Patient);
			if (_OptionPage!=null && _OptionPage.IsVisible)
				_OptionPage.OnCouplingEvent(sender, pArgs);

			if (_AgendaView != null)
				_AgendaView.IsVisible = Koppeld;
			if (mAddCouplingView != null)
				mAddCouplingView.IsVisible = !Koppeld;

			UpdateView();
			FillAgenda();
		}


		public async void OnKoppelEvent(bool pSuccess)
		{
			// A coupling lost here (the care receiver deleted in her settings) is handled by the main page.
			if (!pSuccess)
				MobileMainPage.Instance.OnKoppelUser(AccountService.Instance.User.Patient, false);
			await Task.Delay(1);
		}


		/// <summary>
		/// Example: last stored time 23:59 on the 4th and a tick at 00:00 on the 5th give different
		/// dates, so the agenda is rebuilt and today's group and add entries move one day forward.
		/// </summary>
		void OnMinuteTick(object sender, EventArgs pArgs)
		{
			DateTime lastday = ModelData.ClearTimeDate(_LastTodayDate);
			DateTime today = ModelData.ClearTimeDate(DateTime.Now);
			if (lastday != today)
			{
				FillAgenda();
			}
			_LastTodayDate = DateTime.Now;			
		}

		#endregion

		#region Helpers

		public void RefreshAgenda(bool pForce = false)
		{
			if (ModelSettings.HasInternet)
			{
			}
		}

		/// <summary>
		/// Rebuilds all groups from ModelData's first to last appointment date. On any exception,
		/// the error is written to the console and the view keeps its previous groups.
		/// </summary>
		void FillAgenda()
		{
			try
			{
				_Groups = new List<AgendaGroup>();

				// lastap is never reassigned in the loop, so every day in the range gets its own
				// group, including days without appointments.
				DateTime lastap = ModelData.ClearTimeDate(DateTime.MinValue); //we need the very first day, a last group may not be created
				DateTime firstdate = ModelData.ClearTimeDate(ModelData.FirstAppDate);
				DateTime today = ModelData.ClearTimeDate(DateTime.Now);
                AgendaGroup cgroup = null;
                // The range is inclusive on both ends and compares dates only: first 3 March and
                // last 5 March give three groups, and a first date after the last date gives none.
                for (DateTime current = firstdate; current <= ModelData.ClearTimeDate(ModelData.LastAppDate); current = current.AddDays(1))
                {
                    if (lastap != current || cgroup == null)
                    {
                        // nieuwe dag
                        cgroup = new AgendaGroup(current);
                        _Groups.Add(cgroup);
                    }

                    var apps = ModelData.GetAppointments(current);
                    var logs = AppointmentlogService.Instance.GetAppointmentLog(current);

                    foreach (var item in apps)
                    {
                        //find log for this appointment
                        Appointmentlog alog = null;
                        // The first log whose AppointmentId equals the appointment's TemplateId is
                        // used; without a match the view model gets a null log.
                        foreach (var l in logs)
                        {
                            if (l.AppointmentId == item.TemplateId)
                            {
                                alog = l; break;
                            }
                        }
                        cgroup.Add(new AppointmentViewModel(item, alog));
                    }
                    // From today onward, users with RechtenAgendaEdit or caregivers get an empty
                    // entry at the end of each day; OnSelection opens the add page for it.
                    if (current >= today)
                    {
                        if (AccountService.Instance.User.RechtenAgendaEdit || AccountService.Instance.User.IsMantelzorger)
                        {
                            //allow new
                            AppointmentViewModel newitem = new AppointmentViewModel(null, null);
                            newitem._StartDate = current;
                            cgroup.Add(newitem);
                        }
                    }
				}
				// Assigning the new list makes the view pick up the rebuilt groups, since _Groups
				// is a plain List that raises no change notifications.
				_AgendaView.ItemsSource = _Groups;
				_LastTodayDate = DateTime.Now;
				GotoHome(false);
			}
			catch (Exception e)
			{
				Console.WriteLine(e.ToString());
			}
		}

		/// <summary>
		/// Scrolls to the top of today's group, to its first entry when it has one and otherwise
		/// with a null item; when today falls outside the loaded range, nothing happens.
		/// </summary>
		public void GotoHome(bool pAnimate = false)
		{
			var sectionIndex = FindAgendaGroupIndex(DateTime.Now);
			if (sectionIndex >= 0)
			{
				if (_Groups[sectionIndex].Count > 0)
				{
					_AgendaView.ScrollTo(_Groups[sectionIndex][0], _Groups[sectionIndex], ScrollToPosition.Start, pAnimate);
				}
				else
				{
					_AgendaView.ScrollTo(null, _Groups[sectionIndex], ScrollToPosition.Start, pAnimate);
				}
			}
		}

		/// <summary>
		/// Returns the index of the first group whose date-only _Today equals the date part of
		/// pToday, or -1 when there is none or _Groups is null.
		/// </summary>
		int FindAgendaGroupIndex(DateTime pToday)
		{
			DateTime date = ModelData.ClearTimeDate(pToday);
			if (_Groups != null)
			{
				for (int i = 0; i < _Groups.Count; i++)
				{
					AgendaGroup g = _Groups[i];
					if (g != null && g._Today == date)
					{
						return i;
					}
				}
			}

			return -1;
		}

		#endregion

		#region Optionpage
		private RxImageButton lHome;
		private RxImageButton lOptions;
		/// <summary>
		/// Created only for caregivers and null for all other users.
		/// </summary>
		private RxImageButton lZorgOptions;
		private Grid _NavigationView;
		private bool _Pressed;
		private RxImageButton _CouplingWarning;
		/// <summary>
		/// Settings page pushed by _OptionsCmd; while set and visible it receives forwarded
		/// notifications, and OnMainMenuAppear clears it.
		/// </summary>
		private MobileInstellingenPage _OptionPage;
		private Xamarin.Forms.Command _OptionsCmd;
		private Xamarin.Forms.Command _ZorgOptionsCmd;
		private MobileMandatoryCouplingView mAddCouplingView;
		#endregion

	}
}
