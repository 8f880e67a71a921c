/*
 * Shows a mobile page for creating or editing one agenda appointment on a given day, with Cancel,
 * Delete and Save buttons beneath a scrolling stack of detail editors. The Appointment setter
 * keeps the passed object as the source and hands a clone to the editors, so edits touch only the
 * clone until Save writes it to the database, while Delete acts on the source. Save and Delete
 * both pass an internet check first, send an agenda update message on success and leave through
 * InternalReturn, which pops the page at most once per appearance. Each command wraps its work in
 * ScreensaverPage.Block and Unblock, and OnAppearing and OnDisappearing switch the popup task
 * window off and back on while the page is shown.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Reactive.Linq;
using Xamarin.Forms;
using XLabs.Enums;
using XLabs.Forms.Controls;
using Acr.UserDialogs;

namespace Dementia
	{
	/// <summary>
	/// Mobile add agenda page.
	/// </summary>
	class MobileAddAgendaPage : ContentPage
		{
		#region Private members

		/// <summary>
		/// Day the page was opened for; it supplies the date part of a new appointment's default
		/// start and the initial date of the date control.
		/// </summary>
		private DateTime mToday;
        private Command TabCommand;
		
		// Title text
		private Label mTitle;

		// Date control
		private AddAgendaViewDate mAddAgendaViewDate;
		
		// Description control
		private AddAgendaViewDescription mAddAgendaViewDescription;

		// Appointment object
		private ModelAppointment mAppointment;
		
		// Source agenda appointment for edit
		private ModelAppointment mSourceAppointment;
        /// <summary>
        /// Set by InternalReturn so that a second Save, Cancel or Delete tap cannot pop the page
        /// twice; cleared again in OnAppearing.
        /// </summary>
        private bool _IsReturning;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="Dementia.MobileAddAgendaPage"/> class.
		/// </summary>
		/// <param name="pToday">Day of the appointment.</param>
		/// <param name="pAppointment">Appointment to edit, or null for a new one.</param>
		public MobileAddAgendaPage (DateTime pToday, ModelAppointment pAppointment = null)
			{
			// Must be stored before the default start time is built from it below.
			mToday = pToday;

			Title				= Strings.AddAppointmentItem;
			// The page draws its own header row (lTopGrid) instead of the navigation bar.
			NavigationPage.SetHasNavigationBar (this, false);
			
			// Default time to the next hour on the given day.
			DateTime	lTomorrow = new DateTime (mToday.Year, mToday.Month, mToday.Day, DateTime.Now.AddHours (1).Hour, DateTime.Now.Minute, 0);
			
			// A new appointment starts at the next hour's hour with the current minute, on the
			// given day, and lasts one hour: opened at 14:37, it runs from 15:37 to 16:37. Opened
			// at 23:37, AddHours(1).Hour is 0, so the start becomes 00:37 on the same given day.
			// Going through the setter means even a new appointment is cloned and also kept as the
			// source.
			Appointment = pAppointment != null ? pAppointment : new ModelAppointment(TAgendaType.Dokter, String.Empty, lTomorrow, lTomorrow.AddHours(1));

			// Help button
			var lTopGrid = new MobileAppointmentHeader()
				{
				Padding						= new Thickness (0d, 0d),
				RowSpacing					= 0,
				ColumnSpacing				= 0,
				HelpCommand					= new Command(async () => 
				    {
				    // The screensaver stays blocked only until PushAsync completes, which is while
				    // the help page is already showing, not until it is closed.
				    ScreensaverPage.Block ();
				    // The seconds of the current time of day are appended as a query string so
				    // each help request uses a different URL and a cached copy is not reused.
				    string lCacheClear = "?cclear=" + DateTime.Now.TimeOfDay.TotalSeconds;
				    string lHTML = Strings.AddAppointmentHelp;
				    string lHTMLPath = Preferences.StandardHelpURL + "agenda_tijd.html";
				    var lWebPage = new MobileWebViewPage(lHTML, lHTMLPath + lCacheClear);
				    // The help page's own help button is hidden so help cannot be opened from
				    // within help.
				    lWebPage._Header.HideShowHelp(false);
				    await Navigation.PushAsync (lWebPage);
				    ScreensaverPage.Unblock ();
				    })
				};
			
			// Clock picture.
			var lClockView = new ClockView
				{
				SecondHandWidth			= 0.04,
				MinuteHandWidth			= 0.10,
				HourHandWidth			= 0.10,
				SecondHandHeight		= 1.10,
				MinuteHandHeight		= 1.05,
				HourHandHeight			= 0.55,
				Border					= 6,
				FiveMinuteTickSize		= 14,
				FiveMinuteTickScale		= 3,
				MinuteTickColor			= Color.Transparent,
				SecondHandColor			= Color.Red,
				HeightRequest			= ModelSettings.ScaleUniform(100),
				WidthRequest			= ModelSettings.ScaleUniform(100),
				BackdropHeightRequest	= ModelSettings.ScaleUniform(100),
				BackdropWidthRequest	= ModelSettings.ScaleUniform(100),
				HorizontalOptions		= LayoutOptions.EndAndExpand,
				VerticalOptions			= LayoutOptions.CenterAndExpand
				};
						
			// The Save command.
			var SaveCommand = new Command(async o =>
				{
				// Block is paired with the Unblock at the end; every branch, including the alert,
				// falls through to it.
				ScreensaverPage.Block ();
				
				// CheckInputValid decides between saving and the alert that lists the description
				// control's InputErrorString.
				if (CheckInputValid ())
					{
					// Without internet nothing is saved and the page stays open with no message.
					if (App.Instance.CheckInternet ())
						{
						// The clone is what gets saved, since every editor on the page was bound
						// to it.
						if (mAppointment != null)
							{
							// True if save to database succeeds.
						    var lOk = await mAppointment.SaveToDatabase(true);
						    
						    // Only a successful save notifies the alarm page, broadcasts the
						    // update and closes the page; on failure the page stays open for
						    // another try.
						    if(lOk)									// true if ok
						    {
						    RxAlarmPage.OnAppointmentAdded();
						    ModelAppointment.SendAgendaUpdateMessage();
						    // The disclaimer is shown only when a patient is set and that patient
						    // has IsProef true, and is awaited before the page closes.
						    if(AccountService.Instance.Patient != null && AccountService.Instance.Patient.IsProef)
						        await UserDialogs.Instance.AlertAsync(Strings.AppointmentDisclaimer, Strings.GeenPatientGekoppeld, Strings.OK);
						    // Not awaited; Unblock below runs as soon as the pop has started.
						    this.InternalReturn();
						    }
						    }
						}
					}
				else
				    {
				    // Show the reason why the save would fail.
				    await UserDialogs.Instance.AlertAsync (Strings.AppointmentInComplete + mAddAgendaViewDescription.InputErrorString, Strings.SwitchAppointments, Strings.OK);
				    }
				
				ScreensaverPage.Unblock ();
				});
				

			// The Exit command.
			var ExitCommand = new Command(o =>
				{
				// Cancel discards the clone's edits simply by popping; the source appointment was
				// never changed.
				ScreensaverPage.Block ();

				this.InternalReturn ();
				
				ScreensaverPage.Unblock ();
				});
				
				
				
							
			// The Delete command.
var DeleteCommand = new Command(async o =>
    {
    // Block is released at the end whether or not deletion was confirmed or internet was
    // available.
    ScreensaverPage.Block ();

    // Deletion needs internet; without it the command does nothing but block and unblock the
    // screensaver.
    if(App.Instance.CheckInternet())
		{
		bool lOk = false;

		// Delete works on the source, not the edited clone, so StartDate here is the start as it
		// was before any edits on this page.
		if (mSourceAppointment != null)
			{
			// Ask for confirmation before deleting.
			switch (mSourceAppointment.RepeatType)
				{
				// A single appointment is removed entirely after confirmation.
				case TRepeatType.Single:
				    lOk = await DisplayAlert(Strings.DeleteAppointmentTitle, Strings.DeleteAppointmentMsg, Strings.ALERT_YES, Strings.ALERT_NO);
				    if (lOk)
				    {
				    // The loading overlay is shown with short pauses around the deletion and
				    // hidden before the page pops.
				    UserDialogs.Instance.ShowLoading(Strings.DELETE, null);
				    await Task.Delay(100);
				    await mSourceAppointment.Delete();
				    ModelAppointment.SendAgendaUpdateMessage();
				    UserDialogs.Instance.HideLoading();
				    await Task.Delay(100);
				    this.InternalReturn();
				    }
				    break;
				// For these four repeat types only the occurrence at the source's StartDate is
				// removed, leaving the rest of the series.
				case TRepeatType.Weekdays:
				case TRepeatType.SevenDays:
				case TRepeatType.MonthDays:
				case TRepeatType.YearDays:
				    lOk = await DisplayAlert(Strings.DeleteAppointmentTitle, Strings.DeleteOnlyOneRepeatAppointmentMsg, Strings.ALERT_YES, Strings.ALERT_NO);
				    if (lOk)
				    {
				    UserDialogs.Instance.ShowLoading(Strings.DELETE, null);
				    // Here the pause comes after the deletion rather than before it as in the
				    // other two branches.
				    await mSourceAppointment.DeleteTemplateInstance(mSourceAppointment.StartDate);
				    await Task.Delay(100);
				    ModelAppointment.SendAgendaUpdateMessage();
				    UserDialogs.Instance.HideLoading();
				    await Task.Delay(100);
				    this.InternalReturn();
				    }
				    break;
				// Any other repeat type removes the series from the source's StartDate onward,
				// after its own confirmation text.
				default:
				    lOk = await DisplayAlert(Strings.DeleteAppointmentTitle, Strings.DeleteAllAfterRepeatAppointmentMsg, Strings.ALERT_YES, Strings.ALERT_NO);
				    if (lOk)
				    {
				    UserDialogs.Instance.ShowLoading(Strings.DELETE, null);
				    await Task.Delay(100);
				    // Occurrences before StartDate are left in place.
				    await mSourceAppointment.DeleteTemplateAfter(mSourceAppointment.StartDate);
				    ModelAppointment.SendAgendaUpdateMessage();
				    UserDialogs.Instance.HideLoading();
				    await Task.Delay(100);
				    this.InternalReturn();
				    }
				    break;
				}
			}
		}
	
		// Reached on every path, including a declined confirmation, where the page simply stays
		// open.
		ScreensaverPage.Unblock ();
		});
				
						
			// TypeViewDate control.
			mAddAgendaViewDate = new AddAgendaViewDate
				{
				Date			= mToday,
				IsVisible		= true
				};
				
			// Description control.
			mAddAgendaViewDescription = new AddAgendaViewDescription
				{
				IsVisible		= false
				};

			// Title Grid
			var lTitleGrid = new Grid
			    {
				RowSpacing		= 0,
				ColumnSpacing	= 0,
			    HorizontalOptions	= LayoutOptions.Fill,
			    VerticalOptions		= LayoutOptions.Fill,
			    RowDefinitions =
			        {
			        new RowDefinition() { Height = new GridLength(ModelSettings.ScaleY(20),        GridUnitType.Star) },
			        new RowDefinition() { Height = new GridLength(ModelSettings.ScaleY(542),        GridUnitType.Star) },
			        new RowDefinition() { Height = new GridLength(ModelSettings.ScaleY(80),      GridUnitType.Star) },
			        },
			    ColumnDefinitions =
			        {
			        new ColumnDefinition() { Width = new GridLength(Preferences._DesktopSideWidth, GridUnitType.Star) },
			        new ColumnDefinition() { Width = new GridLength(Preferences._DesktopPageWidth, GridUnitType.Star) },
			        new ColumnDefinition() { Width = new GridLength(Preferences._DesktopSideWidth, GridUnitType.Star) },
			        }
			    };
			
			
			// Title band of an absolute-height header row followed by two scaled rows.
			var lPageButton = new Grid
			    {
			    BackgroundColor				= RxColors.DESKTOP_WINDOW2_COLOR,
				RowSpacing					= 0,
				ColumnSpacing				= 0,
			    HorizontalOptions			= LayoutOptions.Fill,
			    VerticalOptions				= LayoutOptions.Start,
			    RowDefinitions =
			        {
			        new RowDefinition() { Height = new GridLength(RxFonts.LabelSizeL, GridUnitType.Absolute) },
			        new RowDefinition() { Height = new GridLength(ModelSettings.ScaleY(137), GridUnitType.Absolute) },
			        new RowDefinition() { Height = new GridLength(ModelSettings.ScaleY(357), GridUnitType.Absolute) },
			        },
			    ColumnDefinitions =
			        {
			        new ColumnDefinition() { Width = new GridLength(100, GridUnitType.Star) },
			        }
			    };
			
			// Title.
			mTitle = new Label
				{
				BackgroundColor			= RxColors.HEADER_BKG_COLOR,
				Text					= string.Format (Strings.AppointmentOnDay, pToday.ToString ("D", ModelData.Culture)),
				TextColor				= RxColors.HEADER_TEXT_COLOR,
				FontFamily				= "DIN-Regular",
				FontSize				= RxFonts.FontsizeL,
				WidthRequest			= Preferences._DesktopPageWidth,
				VerticalTextAlignment	= TextAlignment.Center,
				HorizontalTextAlignment	= TextAlignment.Center,
				HorizontalOptions		= LayoutOptions.FillAndExpand,
				VerticalOptions			= LayoutOptions.FillAndExpand,
				};
			
			// Titled white panel whose content is a two-column grid with one star row.
			var lOptionView = new RxOptionContentView
			    {
			    BackgroundColor				= Color.White,
			    TitleText					= string.Format (Strings.AppointmentOnDay, pToday.ToString ("D", ModelData.Culture)),
			    TitleColor					= RxColors.MOBILE_TAB_COLOR_LIGHT,
			    TitleTextColor				= RxColors.MOBILE_HEADER_TEXT_COLOR,
			    VerticalOptions				= LayoutOptions.StartAndExpand,

			    ContentView					= new Grid
			        {
			        Padding						= Preferences._Padding,
			        ColumnSpacing				= Preferences._Padding,
			        RowSpacing					= 0,
			        HorizontalOptions			= LayoutOptions.Fill,
			        VerticalOptions				= LayoutOptions.Fill,
			        
			        RowDefinitions =
			            {
			        new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) },
			            },
			        ColumnDefinitions =
			            {
			        new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) },
			        new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) },
			            }
			        },
			    };
			
			// Every editor is bound to this.Appointment, which returns the clone, so all their
			// changes land in the object Save writes. Empty ContentViews between them act as
			// vertical spacers of _PaddingSmall.
			var lContentView = new StackLayout ()
				{
				HorizontalOptions	= LayoutOptions.Fill,
				VerticalOptions		= LayoutOptions.Fill,
				Orientation			= StackOrientation.Vertical,
				BackgroundColor		= Color.Transparent,
				Children =
					{
					new MobileAppointmentDate { AppointmentInstance = this.Appointment, Date = this.Appointment.StartDate, RepeatType = this.Appointment.RepeatType },
					new ContentView { Padding = new Thickness(0, Preferences._PaddingSmall), HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.Start, BackgroundColor = Color.Transparent},
					new MobileAppointmentTime { AppointmentInstance = this.Appointment },
					new ContentView { Padding = new Thickness(0, Preferences._PaddingSmall), HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.Start, BackgroundColor = Color.Transparent},
					new MobileAppointmentActivity { AppointmentInstance = this.Appointment },
					new ContentView { Padding = new Thickness(0, Preferences._PaddingSmall), HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.Start, BackgroundColor = Color.Transparent},
					new MobileAppointmentCustomPicture { Appointment = this.Appointment },
					new ContentView { Padding = new Thickness(0, Preferences._PaddingSmall), HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.Start, BackgroundColor = Color.Transparent},
					new MobileAppointmentTitleDescription { Appointment = this.Appointment },
					new ContentView { Padding = new Thickness(0, Preferences._PaddingSmall), HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.Start, BackgroundColor = Color.Transparent},
					new MobileAppointmentAlarm { Appointment = this.Appointment },
					new ContentView { Padding = new Thickness(0, Preferences._PaddingSmall), HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.Start, BackgroundColor = Color.Transparent},
					}
				};


			// Delete agenda item button.
			var lDeleteImage = new RxImageButton
				{
				Padding					= Preferences._PaddingSmall,
				BackgroundColor			= RxColors.MOBILE_TAB_SELECT_COLOR,
				BorderWidth				= 0,
				BorderRadius			= 0,
				Text					= Strings.DELETE,
				TextColor				= RxColors.HEADER_TEXT_COLOR,
				FontFamily				= "DIN-Regular",
				FontSize				= RxFonts.FontsizeM,
				HorizontalTextAlignment	= TextAlignment.Center,	
				VerticalTextAlignment	= TextAlignment.End,	
				IconSource				= RxImageSource.FromFile("icremove2.png"),
				IconHeightRequest		= ModelSettings.ScaleUniform(50),
				IconWidthRequest		= ModelSettings.ScaleUniform(50),
				IconOrientation			= ImageOrientation.ImageOnTop,
				HorizontalOptions		= LayoutOptions.Fill,
				VerticalOptions			= LayoutOptions.Fill,
				Command					= DeleteCommand
				};
			// The label is pushed to the bottom so the text sits under the icon, matching
			// ImageOnTop.
			lDeleteImage.Label.VerticalOptions		= LayoutOptions.End;
			lDeleteImage.Label.HorizontalOptions	= LayoutOptions.Center;
			// Delete is hidden when the appointment has no ID.
			lDeleteImage.IsVisible					= !string.IsNullOrEmpty(this.Appointment.ID);

			// Cancel agenda item button.
			var lCancelImage = new RxImageButton
				{
				Padding					= Preferences._PaddingSmall,
				BackgroundColor			= RxColors.MOBILE_TAB_COLOR,
				BorderWidth				= 0,
				BorderRadius			= 0,
				Text					= Strings.CANCEL,
				TextColor				= RxColors.HEADER_TEXT_COLOR,
				FontFamily				= "DIN-Regular",
				FontSize				= RxFonts.FontsizeM,
				HorizontalTextAlignment	= TextAlignment.Center,	
				VerticalTextAlignment	= TextAlignment.End,	
				IconSource				= RxImageSource.FromFile("iccancel2.png"),
				IconHeightRequest		= ModelSettings.ScaleUniform(50),
				IconWidthRequest		= ModelSettings.ScaleUniform(50),
				IconOrientation			= ImageOrientation.ImageOnTop,
				HorizontalOptions		= LayoutOptions.Fill,
				VerticalOptions			= LayoutOptions.Fill,
				Command					= ExitCommand
				};
			// Same label placement as the delete button so the three buttons line up.
			lCancelImage.Label.VerticalOptions		= LayoutOptions.End;
			lCancelImage.Label.HorizontalOptions	= LayoutOptions.Center;
			
			// Save agenda item button.
			var lSaveImage = new RxImageButton
				{
				Padding					= Preferences._PaddingSmall,
				BackgroundColor			= RxColors.MOBILE_TAB_COLOR,
				BorderWidth				= 0,
				BorderRadius			= 0,
				Text					= Strings.Save,
				TextColor				= RxColors.HEADER_TEXT_COLOR,
				FontFamily				= "DIN-Regular",
				FontSize				= RxFonts.FontsizeM,
				HorizontalTextAlignment	= TextAlignment.Center,	
				VerticalTextAlignment	= TextAlignment.End,	
				IconSource				= RxImageSource.FromFile("icsave2.png"),
				IconHeightRequest		= ModelSettings.ScaleUniform(50),
				IconWidthRequest		= ModelSettings.ScaleUniform(50),
				IconOrientation			= ImageOrientation.ImageOnTop,
				HorizontalOptions		= LayoutOptions.Fill,
				VerticalOptions			= LayoutOptions.Fill,
				Command					= SaveCommand
				};
			// The save label uses the Expand variants of the same placement.
			lSaveImage.Label.VerticalOptions		= LayoutOptions.EndAndExpand;
			lSaveImage.Label.HorizontalOptions		= LayoutOptions.CenterAndExpand;
			
			// Views at bottom
			var lSaveGrid = new Grid
				{
				Padding					= 1,
				BackgroundColor			= RxColors.HEADER_BKG_COLOR.AddLuminosity(-0.05),
				HorizontalOptions		= LayoutOptions.Fill,
				VerticalOptions			= LayoutOptions.Fill,
				RowSpacing				= 0,
				ColumnSpacing			= 1,

				RowDefinitions =
					{
					new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) },
					},
				ColumnDefinitions =
					{
					new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) },
					new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) },
					new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) },
					}
				};
			// Cancel, Delete and Save fill three equal star columns from left to right; when
			// Delete is hidden its middle column stays as an empty gap.
			lSaveGrid.Children.Add(lCancelImage,		0,0);
			lSaveGrid.Children.Add(lDeleteImage,		1,0);
			lSaveGrid.Children.Add(lSaveImage,			2,0);
			
			
			// The detail stack sits inside a scroll view so a long editor list scrolls within the
			// star row of the main grid.
			var lScrollGrid = new XLabs.Forms.Controls.ExtendedScrollView
				{
				VerticalOptions		= LayoutOptions.StartAndExpand,
				Content				= lContentView,
				BackgroundColor		= RxColors.TABLE_COLOM1_COLOR,
				};
			
			// Overall grid.
			var lMainGrid = new Grid
				{
				Padding					= 0,
				RowSpacing				= 0,
				ColumnSpacing			= 0,
				HorizontalOptions		= LayoutOptions.Fill,
				VerticalOptions			= LayoutOptions.Fill,
				RowDefinitions =
					{
					new RowDefinition() { Height = new GridLength(Preferences._MobileHeaderHeight, GridUnitType.Absolute) },
					new RowDefinition() { Height = new GridLength(ModelSettings.ScaleUniform(150), GridUnitType.Absolute) },
					new RowDefinition() { Height = new GridLength(1,	GridUnitType.Star) },
					new RowDefinition() { Height = new GridLength(Preferences._MobileTabHeight, GridUnitType.Absolute) },
					},
				ColumnDefinitions =
					{
					new ColumnDefinition() { Width = new GridLength(ModelSettings.ScaleX(1024), GridUnitType.Star) },
					}
				};

				// Header grid.
				lMainGrid.Children.Add(lTopGrid,			0, 0);
				
				// Agenda list.
				lMainGrid.Children.Add(new MijnDagAgendaMainView(this.Appointment, false, false, true),				0, 1);
				
				// Appointment details.
				lMainGrid.Children.Add(lScrollGrid,	0,2);
				
				// Bottom views.
				lMainGrid.Children.Add(lSaveGrid,		0, 3);


			// Make everything.
			Content			= lMainGrid;
			
			// Runs the tab command with argument 0 once the content is set, when one is assigned.
			if (TabCommand != null)
				TabCommand.Execute(0);
			}

		#endregion

		#region Public properties

		/// <summary>
		/// Gets or sets the appointment.
		/// </summary>
		/// <value>The appointment.</value>
		public ModelAppointment Appointment
			{
			// Returns the working clone, not the object that was passed in.
			get
				{
				return mAppointment;
				}
			
			// Null is ignored, leaving the previous source and clone in place.
			set
				{
				if (value != null)
					{
					// The original is kept for Delete, which must act on the stored appointment
					// rather than the edited copy.
					mSourceAppointment			= value;
					// Edits go to the clone, so Cancel leaves the original unchanged.
					mAppointment				= value.Clone();

					// During the constructor the setter runs before these controls and the title
					// exist, so these null guards skip them instead of throwing.
					if (mAddAgendaViewDate != null)
						mAddAgendaViewDate.Appointment			= mAppointment;
					if (mAddAgendaViewDescription != null)
						mAddAgendaViewDescription.Appointment	= mAppointment;
					if (mTitle != null)
						mTitle.Text = string.Format(Strings.AppointmentOnDay, mAppointment.StartDate.ToString("D", ModelData.Culture));
					
					// Each assignment subscribes the handler on its new clone so the title follows
					// date changes.
					mAppointment.PropertyChanged += new PropertyChangedEventHandler(OnAgendaPropertyChanged);
					}
				}
			}

		
		/// <summary>
		/// Raises the agenda property changed event.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="e">E.</param>
		private void OnAgendaPropertyChanged(object sender, PropertyChangedEventArgs e)
			{
			// The title is rebuilt from mAppointment rather than from this sender.
			ModelAppointment	lSender = (ModelAppointment)sender;
			
			// Only StartDate and EndDate changes, compared ignoring case, update the title; every
			// other property is ignored.
			if ((lSender != null) && (e != null))
				{
				// React to the agenda item date changing.
				if ((string.Compare(e.PropertyName, "StartDate", StringComparison.OrdinalIgnoreCase) == 0) ||
				    (string.Compare(e.PropertyName, "EndDate", StringComparison.OrdinalIgnoreCase) == 0))
					{
					if (mTitle != null)
						mTitle.Text = string.Format(Strings.AppointmentOnDay, mAppointment.StartDate.ToString("D", ModelData.Culture));
					}
				}
			}

		#endregion

		#region Public methods

		/// <summary>
		/// Callers do not await this; the flag is set before awaiting so a second call arriving
		/// during the pop returns at once.
		/// </summary>
		public async void InternalReturn()
			{
			if(_IsReturning)
				return;
			_IsReturning = true;
			// After the pop the flag stays true until OnAppearing resets it.
			await Navigation.PopAsync();
			}

		/// <summary>
		/// Also runs again when returning from the help page, so the popup window is disabled again
		/// and the return guard is cleared.
		/// </summary>
		protected override void OnAppearing()
		    {
            RxStats.LogPage("MobileAgenda.Bewerken");
		    // Popup task windows are kept off while this page is visible and turned back on in
		    // OnDisappearing.
		    WMService.Instance.DisablePopupTaskWindow();
		    base.OnAppearing();
		    
		    // Clears any loading overlay left open, such as one from a delete.
		    UserDialogs.Instance.HideLoading();
		    // Allows InternalReturn to pop again after the page reappears.
		    _IsReturning = false;
		    }
		/// <summary>
		/// Also fires when the help page is pushed over this page, so popups are re-enabled while
		/// help is shown.
		/// </summary>
		protected override void OnDisappearing()
		    {
		    base.OnDisappearing();
		    WMService.Instance.EnablePopupTaskWindow();
		    }

		/// <summary>
		/// Checks the input appointment object is valid to save.
		/// </summary>
		/// <returns><c>true</c>, if input valid was checked, <c>false</c> otherwise.</returns>
		public bool CheckInputValid ()
			{
			// Returns true for any appointment, so Save always goes on to the internet check.
			return true;
			}
		
		#endregion
		}
	}
