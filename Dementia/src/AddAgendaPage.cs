/*
 * Shows a two-step form for creating or editing one agenda appointment: step 0 is the date/time
 * view and step 1 is the description view. Both views share one row of the layout, and TabCommand
 * toggles their visibility and relabels the Previous/Next buttons. The Appointment setter keeps
 * the given object as the source and hands a Clone of it to every view; Next validates each step,
 * and on the last step saves that clone. Delete acts on the source object. Every exit goes through
 * InternalReturn, which pops the page at most once until OnAppearing resets its guard.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Xamarin.Forms;
using XLabs.Forms.Controls;
using XLabs.Enums;
using XLabs.Ioc;
using XLabs.Platform.Services;
using XLabs.Platform.Device;
using Xamarin.InAppBilling;
using XLabs.Platform.Services.Media;


namespace Dementia
{
	class AddAgendaPage : ContentPage
	{
		RxImageButton PreviousBtn;
		RxImageButton NextBtn;
		RxImageButton DeleteBtn;

		/// <summary>
		/// Date the page was opened for; it seeds the date view, the first title and the date part
		/// of the default appointment start.
		/// </summary>
		private DateTime mToday;

		/// <summary>
		/// Expects an int step number as its parameter, because it casts with (int)o; a non-int
		/// parameter throws InvalidCastException.
		/// </summary>
		private Command TabCommand;

		private MijnDagAgendaMainView mAppointmentView;
		private Label mTitle;
		private AddAgendaViewDate mAddAgendaViewDate;
		private AddAgendaViewDescription mAddAgendaViewDescription;

		/// <summary>
		/// Current step, 0 for date/time and 1 for description, starting at 0; the help, Previous
		/// and Next handlers branch on it, and the Appointment setter re-runs it.
		/// </summary>
		private int mTabSelected;

		public AddAgendaPage( DateTime pToday ) : base()
		{
			mToday = pToday;
			Title = Strings.AddAppointmentItem;

			NavigationPage.SetHasNavigationBar( this, false );

			// Back leaves the page after resetting the screensaver timer; Help pushes a web page
			// that depends on the current step.
			Grid Header = new AppointmentHeader()
			{
				Padding = new Thickness( 0, 0 ),
			    RowSpacing = 0,
			    ColumnSpacing = 0,
				BackCommand = new Command( o =>
				{
					ScreensaverPage.Touch();
					InternalReturn();
				} ),
				HelpCommand = new Command( async () =>
				{
					// The screensaver stays blocked until PushAsync has completed, then is
					// unblocked.
					ScreensaverPage.Block();

					// Appends the seconds since midnight so each opening requests a different URL;
					// for example, 01:01:01.5 gives "?cclear=3661.5".
					var time = "?cclear=" + DateTime.Now.TimeOfDay.TotalSeconds;
					var title = Strings.AddAppointmentHelp;
					var uri = string.Empty;
					// Step 0 opens the time help page; step 1 or any other value falls to the type
					// help page.
					switch ( mTabSelected )
					{
						case 0:
							uri = Preferences.StandardHelpURL + "agenda_tijd.html";
							break;

						case 1:
						default:
							uri = Preferences.StandardHelpURL + "agenda_type.html";
							break;
					}

					RxKioskWebViewPage lPage = new RxKioskWebViewPage( title, uri + time );
					// Hides the help button in the pushed page's own header.
					lPage._Header.HideShowHelp(false);

					await Navigation.PushAsync( lPage );
					ScreensaverPage.Unblock();
				} )
			};

			ClockView clock = new ClockView()
			{
				SecondHandWidth = 0.04, // % van de schermresolutie
				MinuteHandWidth = 0.10,
				HourHandWidth = 0.10,

				SecondHandHeight = 1.1, // Percentage van de breedte
				MinuteHandHeight = 1.05,
				HourHandHeight = 0.55,

				Border = 6,
				FiveMinuteTickSize = 14,
				FiveMinuteTickScale = 3,
				MinuteTickColor = Color.Transparent,
				SecondHandColor = Color.Red,

				HeightRequest = ModelSettings.ScaleUniform( 100 ),
				WidthRequest = ModelSettings.ScaleUniform( 100 ),

				BackdropHeightRequest = ModelSettings.ScaleUniform( 100 ),
				BackdropWidthRequest = ModelSettings.ScaleUniform( 100 ),

				HorizontalOptions = LayoutOptions.EndAndExpand,
				VerticalOptions = LayoutOptions.CenterAndExpand,
			};

			// For the chosen step, calls Appear on that step's view, gives it the current working
			// copy and makes it visible, then hides the other view. It refreshes the summary view
			// and relabels the buttons: step 0 shows Cancel/Next and step 1 shows Previous/Save.
			// Only after the switch is mTabSelected updated, so inside the switch it still holds
			// the previous step, and a value with no case is stored without changing anything.
			TabCommand = new Command( o =>
			{
				ScreensaverPage.Touch();
				switch ( (int) o )
				{
					case 0:
						if ( mAddAgendaViewDate != null )
						{
							mAddAgendaViewDate.Appear();
							mAddAgendaViewDate.Appointment = Appointment;
							mAddAgendaViewDate.IsVisible = true;
						}

						if ( mAddAgendaViewDescription != null )
						{
							mAddAgendaViewDescription.IsVisible = false;
						}

						if ( mAppointmentView != null )
						{
							mAppointmentView.Appointment = mAppointment;
						}

						if ( PreviousBtn != null )
						{
							PreviousBtn.IsVisible = true;
							PreviousBtn.Text = Strings.CANCEL;
							PreviousBtn.IconSource = RxImageSource.FromFile("icCancel.png");
						}

						if (NextBtn != null)
						{
							NextBtn.IsVisible = true;
							NextBtn.Text = Strings.NEXT;
							NextBtn.IconSource = RxImageSource.FromFile("icNext.png");
						}


					break;

					case 1:
						if ( mAddAgendaViewDate != null )
						{
							mAddAgendaViewDate.IsVisible = false;
						}

						if ( mAddAgendaViewDescription != null )
						{
							mAddAgendaViewDescription.Appear();
							mAddAgendaViewDescription.Appointment = Appointment;
							mAddAgendaViewDescription.IsVisible = true;
						}

						if ( mAppointmentView != null )
						{
							mAppointmentView.Appointment = mAppointment;
						}

						if ( PreviousBtn != null )
						{
							PreviousBtn.IsVisible = true;
							PreviousBtn.Text = Strings.PREVIOUS;
							PreviousBtn.IconSource = RxImageSource.FromFile("icPrevious.png");


						}

						if (NextBtn != null)
						{
							NextBtn.IsVisible = true;
							NextBtn.Text = Strings.Save;
							NextBtn.IconSource = RxImageSource.FromFile("icSave.png");
						}

						break;
				}

				mTabSelected = (int) o;
			} );

			// On step 0 this button cancels by leaving the page; on steps 1 to 3 it runs
			// TabCommand with one less, so 1 goes back to 0.
			PreviousBtn = new RxImageButton()
			{
				TranslationY = ModelSettings.ScaleY( 0 ),
				BackgroundColor = RxColors.MENUBUTTON2_BKG_COLOR,
				Text = Strings.CANCEL,
				TextColor = RxColors.MENUBUTTON2_TEXT_COLOR,
				IconOrientation = ImageOrientation.ImageToLeft,
				FontFamily = "DIN-Medium",
				FontSize = RxFonts.FontsizeBtnM,
				BorderColor = RxColors.MENUBUTTON2_BORDER_COLOR,
				BorderWidth = 2,
				BorderRadius = (int)Preferences._StdButtonHeight / 2,
				WidthRequest = Preferences._StdButtonWidth,
				HeightRequest = Preferences._StdButtonHeight,
				IconWidthRequest = Preferences._StdIconSize,
				IconHeightRequest = Preferences._StdIconSize,
				IconSource = RxImageSource.FromFile( "icPrevious.png" ),
				HorizontalOptions = LayoutOptions.Start,
				VerticalOptions = LayoutOptions.Center,
				Command = new Command( async o =>
				 {
					 ScreensaverPage.Block();
					 switch ( mTabSelected )
					 {
						 case 0:
							 InternalReturn();
							 break;

						 case 1:
						 case 2:
						 case 3:
							 TabCommand.Execute( ( mTabSelected - 1 ) );
							 break;

						default:
							break;
					 }
					 ScreensaverPage.Unblock();
				 } ),
			};

			// On step 0 it advances only if the date view reports valid input, and otherwise shows
			// that view's error. On step 1 it validates the description, requires internet, and
			// saves the working copy. If the save returns false, the page stays open and shows
			// nothing.
			NextBtn = new RxImageButton()
			{
				TranslationY = ModelSettings.ScaleY( 0 ),
				BackgroundColor = RxColors.MENUBUTTON2_BKG_COLOR,
				Text = Strings.NEXT,
				TextColor = RxColors.MENUBUTTON2_TEXT_COLOR,
				FontFamily = "DIN-Medium",
				FontSize = RxFonts.FontsizeBtnM,
				BorderColor = RxColors.MENUBUTTON2_BORDER_COLOR,
				BorderWidth = 2,
				BorderRadius = ModelSettings.ScaleUniform( 55 ) / 2,
				WidthRequest = ModelSettings.ScaleUniform( 223 ),
				HeightRequest = ModelSettings.ScaleUniform( 55 ),
				IconWidthRequest = ModelSettings.ScaleUniform( 50 ),
				IconHeightRequest = ModelSettings.ScaleUniform( 50 ),
				IconSource = RxImageSource.FromFile( "icNext.png" ),
				IconOrientation = ImageOrientation.ImageToRight,
				HorizontalOptions = LayoutOptions.End,
				VerticalOptions = LayoutOptions.Center,
				Command = new Command( async o =>
				 {
					 ScreensaverPage.Block();
					 switch ( mTabSelected )
					 {
						 case 0:
							 if ( mAddAgendaViewDate != null && mAddAgendaViewDate.CheckInputValid() )
							 {
								 TabCommand.Execute( ( mTabSelected + 1 ) );
							 }
							 else
							 {
								 // The alert text is AppointmentInComplete with the view's
								 // InputErrorString appended directly after it.
								 await UserDialogs.Instance.AlertAsync( Strings.AppointmentInComplete + mAddAgendaViewDate.InputErrorString, Strings.SwitchAppointments, Strings.OK );
							 }
							 break;

						 case 1:
							 if ( mAddAgendaViewDescription != null && mAddAgendaViewDescription.CheckInputValid() )
							 {
								 if ( !ModelSettings.HasInternet )
								 {
									 DialogService.ShowError( Strings.NoInternetConnection );
								 }
								 else
								 {
									 if ( mAppointment != null )
									 {
										 // Saves mAppointment, the clone that the views edited,
										 // not mSourceAppointment.
										 bool lSave = await mAppointment.SaveToDatabase( true );

										 if ( lSave )
										 {
											 // The disclaimer shows only when a patient is set and
											 // IsProef is true; it is awaited, so the page leaves
											 // after the user dismisses it.
											 if ( AccountService.Instance.Patient != null && AccountService.Instance.Patient.IsProef )
											 {
												 await UserDialogs.Instance.AlertAsync(
											 	 Strings.AppointmentDisclaimer,
											 	 Strings.GeenPatientGekoppeld,
												 Strings.OK
												 );
											 }
											 InternalReturn();
										 }
									 }
								 }
							 }
							 else
							 {
								 await UserDialogs.Instance.AlertAsync( Strings.AppointmentInComplete + mAddAgendaViewDescription.InputErrorString, Strings.SwitchAppointments, Strings.OK );
							 }
							 break;

						 default:
							 break;
					 }
					 ScreensaverPage.Unblock();
				 } )
			};

			// Deletes mSourceAppointment, the object handed to the Appointment setter, not its
			// clone. A non-repeating appointment needs one confirmation. For a repeating one, the
			// first question deletes only the occurrence at StartDate; answering no there asks
			// whether to delete it and every later one, and a second no leaves everything
			// unchanged. Each delete path sends the agenda update message, hides the loading
			// dialog and leaves the page.
			DeleteBtn = new RxImageButton()
			{
				TranslationY = ModelSettings.ScaleY( 0 ),
				ButtonColor = RxColors.MENUBUTTON1_BKG_COLOR,
				Text = Strings.DELETE,
				TextColor = RxColors.MENUBUTTON1_TEXT_COLOR,
				IconOrientation = ImageOrientation.ImageToRight,
				FontFamily = "DIN-Medium",
				FontSize = RxFonts.FontsizeBtnM,
				BorderColor = RxColors.MENUBUTTON2_BORDER_COLOR,
				BorderWidth = 2,
				BorderRadius = ModelSettings.ScaleUniform( 55 ) / 2,
				WidthRequest = ModelSettings.ScaleUniform( 223 ),
				HeightRequest = ModelSettings.ScaleUniform( 55 ),
				IconWidthRequest = ModelSettings.ScaleUniform( 50 ),
				IconHeightRequest = ModelSettings.ScaleUniform( 50 ),
				IconSource = RxImageSource.FromFile( "icCancel.png" ),
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Center,
				Command = new Command( async o =>
				 {
					 ScreensaverPage.Block();
					 if ( mSourceAppointment != null )
					 {
						 TRepeatType lReapeatType = mSourceAppointment.RepeatType;
						 if ( lReapeatType == TRepeatType.None )
						 {
							 var result = await this.DisplayAlert( Strings.DeleteAppointmentTitle, Strings.DeleteAppointmentMsg, Strings.ALERT_YES, Strings.ALERT_NO );

							 if ( result )
							 {
								 UserDialogs.Instance.ShowLoading( Strings.DELETE );
								 // Waits 100 ms between showing the loading dialog and starting
								 // the delete.
								 await Task.Delay( 100 );

								 await mSourceAppointment.Delete();

								 ModelAppointment.SendAgendaUpdateMessage();
								 UserDialogs.Instance.HideLoading();
								 await Task.Delay( 100 );
								 InternalReturn();
							 }
						 }
						 else
						 {
							 var result = await this.DisplayAlert( Strings.DeleteAppointmentTitle, Strings.DeleteOnlyOneRepeatAppointmentMsg, Strings.ALERT_YES, Strings.ALERT_NO );

							 if ( result )
							 {
								 UserDialogs.Instance.ShowLoading( Strings.DELETE );

								 // Removes just the single occurrence of the repeating template
								 // that starts at this StartDate.
								 await mSourceAppointment.DeleteTemplateInstance( mSourceAppointment.StartDate );
								 await Task.Delay( 100 );
								 ModelAppointment.SendAgendaUpdateMessage();
								 UserDialogs.Instance.HideLoading();
								 await Task.Delay( 100 );
								 InternalReturn();
							 }
							 else
							 {
								 var result2 = await this.DisplayAlert( Strings.DeleteAppointmentTitle, Strings.DeleteAllAfterRepeatAppointmentMsg, Strings.ALERT_YES, Strings.ALERT_NO );

								 if ( result2 )
								 {
									 UserDialogs.Instance.ShowLoading( Strings.DELETE );
									 await Task.Delay( 100 );

									 // Removes the occurrence at StartDate together with all
									 // occurrences after it.
									 await mSourceAppointment.DeleteTemplateAfter( mSourceAppointment.StartDate );

									 ModelAppointment.SendAgendaUpdateMessage();
									 UserDialogs.Instance.HideLoading();
									 await Task.Delay( 100 );
									 InternalReturn();
								 }
							 }
						 }
					 }
					 ScreensaverPage.Unblock();
				 } )
			};

			// The date view starts visible and the description view hidden, which matches step 0;
			// TabCommand applies the same choice again later.
			mAddAgendaViewDate = new AddAgendaViewDate()
			{
				Date = mToday,
				IsVisible = true,
			};

			mAddAgendaViewDescription = new AddAgendaViewDescription()
			{
				IsVisible = false,
			};

			// Rows are star-weighted 20:542:80 after scaling, and the columns are side/page/side.
			// The scrolled window goes in the centre cell. All three buttons share the bottom
			// centre cell, separated only by Start, Center and End alignment.
			Grid Dialog = new Grid()
			{
				RowSpacing = 0,
				ColumnSpacing = 0,
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Fill,
				RowDefinitions =
				{
					new RowDefinition { Height = new GridLength( ModelSettings.ScaleY( 20 ), GridUnitType.Star ) },
					new RowDefinition { Height = new GridLength( ModelSettings.ScaleY( 542 ), GridUnitType.Star ) },
					new RowDefinition { Height = new GridLength( ModelSettings.ScaleY( 80 ), GridUnitType.Star ) },
				},
				ColumnDefinitions =
				{
					new ColumnDefinition { Width = new GridLength( Preferences._DesktopSideWidth, GridUnitType.Star ) },
					new ColumnDefinition { Width = new GridLength( Preferences._DesktopPageWidth, GridUnitType.Star ) },
					new ColumnDefinition { Width = new GridLength( Preferences._DesktopSideWidth, GridUnitType.Star ) },
				}
			};

			// Rows are sized to the title font height, 137 for the summary view and 357 for the
			// step views, all scaled and absolute. Both step views are added to row 2, so exactly
			// one of them must be visible at a time.
			Grid Window = new Grid()
			{
				BackgroundColor = RxColors.DESKTOP_WINDOW2_COLOR,
				RowSpacing = 0,
				ColumnSpacing = 0,
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Start,
				RowDefinitions =
				{
					new RowDefinition { Height = new GridLength( RxFonts.LabelSizeL, GridUnitType.Absolute ) },
					new RowDefinition { Height = new GridLength( ModelSettings.ScaleY( 137 ), GridUnitType.Absolute ) },
					new RowDefinition { Height = new GridLength( ModelSettings.ScaleY( 357 ), GridUnitType.Absolute ) },
				},
				ColumnDefinitions =
				{
					new ColumnDefinition { Width = new GridLength( 100, GridUnitType.Star ) },
				}
			};

			// Shows the working copy above the step views; it receives the copy through its
			// Appointment property from the setter and from TabCommand.
			mAppointmentView = new MijnDagAgendaMainView( null, false, false, false );

			mTitle = new Label()
			{
				BackgroundColor = RxColors.HEADER_BKG_COLOR,
				Text = String.Format( Strings.AppointmentOnDay, pToday.ToString( "D", ModelData.Culture ) ),
				TextColor = RxColors.HEADER_TEXT_COLOR,
				FontFamily = "DIN-Regular",
				FontSize = RxFonts.FontsizeL,
				WidthRequest = Preferences._DesktopPageWidth,
				VerticalTextAlignment = TextAlignment.Center,
				HorizontalTextAlignment = TextAlignment.Center,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand
			};

			Window.Children.Add( mTitle, 0, 0 );
			Window.Children.Add( mAppointmentView, 0, 1 );
			Window.Children.Add( mAddAgendaViewDate, 0, 2 );
			Window.Children.Add( mAddAgendaViewDescription, 0, 2 );

			Dialog.Children.Add( new ScrollView()
			{
				Content = Window
			}, 1, 1 );

			Dialog.Children.Add( PreviousBtn, 1, 2 );
			Dialog.Children.Add( NextBtn, 1, 2 );
			Dialog.Children.Add( DeleteBtn, 1, 2 );

			// The header row and the dialog row are star-weighted 126:642 after scaling.
			Grid Page = new Grid()
			{
				BackgroundColor = RxColors.DESKTOP_BKG_COLOR,
				RowSpacing = 0,
				ColumnSpacing = 0,
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Fill,
				RowDefinitions =
				{
					new RowDefinition { Height = new GridLength( ModelSettings.ScaleY( 126 ), GridUnitType.Star ) },
					new RowDefinition { Height = new GridLength( ModelSettings.ScaleY( 642 ), GridUnitType.Star ) },
				},
				ColumnDefinitions =
				{
					new ColumnDefinition { Width = new GridLength( ModelSettings.ScaleX( 1024 ), GridUnitType.Star ) },
				}
			};

			Page.Children.Add( Header, 0, 0 );
			Page.Children.Add( Dialog, 0, 1 );

			Content = Page;

			// Tel een uurtje op bij de tijd want anders is het bijna altijd verkeerd omdat de setting ergens handmatig is veranderd
			var lStart = new DateTime( mToday.Year, mToday.Month, mToday.Day, DateTime.Now.AddHours( 1 ).Hour, DateTime.Now.Minute, 0 );
			// The default start is on mToday at the current hour plus one and the current minute,
			// with seconds 0, and it ends an hour later; opened at 14:37 it gives 15:37–16:37.
			// Because only the Hour of AddHours(1) is used, 23:20 wraps to 00:20 on the same
			// mToday. Assigning through the setter clones it and wires up the views.
			Appointment = new ModelAppointment( TAgendaType.Dokter, string.Empty, lStart, lStart.AddHours( 1 ) );

			if ( TabCommand != null )
			{
				TabCommand.Execute( 0 );
			}
		}

		private ModelAppointment mAppointment;
		private ModelAppointment mSourceAppointment;
		/// <summary>
		/// A null value is ignored. Otherwise the value becomes the source used by Delete, and its
		/// Clone becomes the working copy that the views edit and Next saves. The setter pushes the
		/// clone to every view and shows Delete only when the clone's ID is non-empty. It then
		/// re-runs the current step so that step's view is refreshed, and resets the title from the
		/// clone's StartDate.
		/// </summary>
		public ModelAppointment Appointment
		{
			get
			{
				return ( mAppointment );
			}
			set
			{
				if ( value != null )
				{
					mSourceAppointment = value;
					mAppointment = value.Clone();

					if ( mAddAgendaViewDate != null )
					{
						mAddAgendaViewDate.Appointment = mAppointment;
					}

					if ( mAddAgendaViewDescription != null )
					{
						mAddAgendaViewDescription.Appointment = mAppointment;
					}

					if ( mAppointmentView != null )
					{
						mAppointmentView.Appointment = mAppointment;
					}

					if ( DeleteBtn != null )
					{
						DeleteBtn.IsVisible = !string.IsNullOrEmpty( mAppointment.ID );
					}

					if ( TabCommand != null )
					{
						TabCommand.Execute( mTabSelected );
					}

					if ( mTitle != null )
					{
						mTitle.Text = String.Format( Strings.AppointmentOnDay, mAppointment.StartDate.ToString( "D", ModelData.Culture ) );
					}

					// Keeps the title in step with date edits made on the working copy.
					mAppointment.PropertyChanged += OnAgendaPropertyChanged;
				}
			}
		}

		/// <summary>
		/// Matches StartDate or EndDate case-insensitively and rebuilds the title from
		/// mAppointment's StartDate, not from the sender; so an EndDate change also rewrites the
		/// title, using the start date.
		/// </summary>
		private void OnAgendaPropertyChanged( object sender, PropertyChangedEventArgs e )
		{
			var source = (ModelAppointment)sender;

			if ( source != null && e != null )
			{
				if ( string.Compare( e.PropertyName, "StartDate", StringComparison.OrdinalIgnoreCase ) == 0 || 
				     string.Compare( e.PropertyName, "EndDate", StringComparison.OrdinalIgnoreCase ) == 0 )
				{
					//* Update titel **************************************************
					if ( mTitle != null )
					{
						mTitle.Text = String.Format( Strings.AppointmentOnDay, mAppointment.StartDate.ToString( "D", ModelData.Culture ) );
					}
				}
			}
		}

		/// <summary>
		/// Set by the first InternalReturn, so repeated taps on Back, Cancel, Save or Delete pop
		/// the page only once.
		/// </summary>
		private bool _IsReturning;
		/// <summary>
		/// Declared async void, so callers continue before the pop finishes and cannot await it.
		/// </summary>
		public async void InternalReturn()
		{
			if ( _IsReturning )
			{
				return;
			}

			_IsReturning = true;
			await Navigation.PopAsync();
		}

		/// <summary>
		/// While this page is showing, the popup task window is off, and OnDisappearing turns it
		/// back on. Pushing the help page also triggers OnDisappearing, so the window is re-enabled
		/// there and disabled again on return. Clearing _IsReturning here lets the page leave
		/// normally after coming back from help.
		/// </summary>
		protected override void OnAppearing()
		{
			WMService.Instance.DisablePopupTaskWindow();
			RxStats.LogPage( "Afspraak maken" );
			base.OnAppearing();
			UserDialogs.Instance.HideLoading();
			_IsReturning = false;
		}

		protected override void OnDisappearing()
		{
			base.OnDisappearing();
            WMService.Instance.EnablePopupTaskWindow();
		}
	}
}
