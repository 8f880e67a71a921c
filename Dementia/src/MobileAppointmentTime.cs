/*
 * Edits the time of day of an appointment's start and end, plus a whole-day toggle, and writes
 * each change into mAppointment's StartDate and EndDate while keeping StartDate's calendar day.
 * The constructor builds two time pickers and the toggle in a grid, then hooks PropertyChanged on
 * each picker. The start handler can move the end picker, and the end handler derives EndDate from
 * StartDate's day. AppointmentInstance must be set before the toggle is tapped; it loads both
 * pickers and decides whole-day from the stored times.
 */
using System;
using XLabs.Enums;
using Xamarin.Forms;

namespace Dementia
{	
    /// <summary>
    /// Start and end time and whole-day flag; changes go into mAppointment's StartDate and EndDate.
    /// </summary>
    class MobileAppointmentTime : RxOptionContentView
    {	
		/// <summary>
		/// Backs the WholeDay property; while it is selected the end picker is hidden and the end
		/// is pinned to 23:59.
		/// </summary>
		RxToggleImage mToggleDay = null;

        /// <summary>
        /// These field initialisers are replaced in the constructor, so only the constructor's
        /// pickers are ever shown.
        /// </summary>
        RxLabelTimePicker mStartTime = new RxLabelTimePicker()
        { 
            Time = new TimeSpan(DateTime.Now.AddHours(1.0).Hour, 0, 0),
            WidthRequest = ModelSettings.ScaleX(80),
        };

        RxLabelTimePicker mEndTime = new RxLabelTimePicker()
        {           
            Time = new TimeSpan(DateTime.Now.AddHours(2.0).Hour, 0, 0),
            WidthRequest = ModelSettings.ScaleX(80),
        };

        /// <summary>
        /// Shared by both picker handlers and the toggle command; the picker handlers do nothing
        /// while it is null.
        /// </summary>
        public ModelAppointment mAppointment = null;
        
        public MobileAppointmentTime()
        {
			BackgroundColor = RxColors.TABLE_COLOM1_COLOR;

            TitleText = Strings.AppointmentTimeSectionTitle;
            TitleColor = RxColors.TABLE_COLOM2_COLOR;
            TitleTextColor = RxColors.DESKTOP_TEXT_COLOR;
            _Title.HorizontalTextAlignment = TextAlignment.Center;

            // Default start is the next whole hour and default end one hour later: at 14:25 they
            // are 15:00 and 16:00, and at 23:10 they wrap to 00:00 and 01:00 because only Hour is
            // taken.
            mStartTime = new RxLabelTimePicker()
            {
                Text = Strings.AGENDA_TIMEFROM,
                Time = new TimeSpan(DateTime.Now.AddHours(1.0).Hour, 0, 0),
                TextColor = RxColors.DESKTOP_TEXT_COLOR,
               	FontFamily = "DIN-Regular",
               	FontSize = RxFonts.FontsizeMPlus,
				PickerFontFamily = "DIN-Regular",
				PickerFontSize = RxFonts.FontsizeMPlus,
                Orientation = ImageOrientation.ImageOnBottom,
				ValueHeightRequest = RxFonts.LabelSizeL,
				HorizontalOptions = LayoutOptions.StartAndExpand,
				VerticalOptions = LayoutOptions.Start,
            };
           
            mEndTime = new RxLabelTimePicker()
            {
                Text = Strings.AGENDA_TIMETO,
                Time = new TimeSpan(DateTime.Now.AddHours(2.0).Hour, 0, 0),
                TextColor = RxColors.DESKTOP_TEXT_COLOR,
               	FontFamily = "DIN-Regular",
               	FontSize = RxFonts.FontsizeMPlus,
				PickerFontFamily = "DIN-Regular",
				PickerFontSize = RxFonts.FontsizeMPlus,
				ValueHeightRequest = RxFonts.LabelSizeL,
                Orientation = ImageOrientation.ImageOnBottom,
				HorizontalOptions = LayoutOptions.StartAndExpand,
				VerticalOptions = LayoutOptions.Start,
            };

			// sizeS sets the toggle's height, and sizeM sets its image and text heights.
			var sizeS = ModelSettings.ScaleUniform(34);
			var sizeM = ModelSettings.ScaleY(44);

			mToggleDay = new RxToggleImage()
			{
				NormalImage = RxImageSource.FromFile("ToggleNormal.png"),
				SelectedImage = RxImageSource.FromFile("ToggleSelect.png"),
				IsSelected = false,
				HorizontalOptions = LayoutOptions.StartAndExpand,
				VerticalOptions = LayoutOptions.Center,
				WidthRequest = ModelSettings.ScaleX(404),
				HeightRequest = sizeS,
				ImageHeightRequest = sizeM,
				ImageOrientation = ImageOrientation.ImageToLeft,
				Text = Strings.AppointmentWholeday,
				NormalTextColor = RxColors.DESKTOP_TEXT_COLOR,
				BackgroundColor = Color.Transparent,
				SelectedBackgroundColor = Color.Transparent,
				SelectedTextColor = RxColors.DESKTOP_TEXT_COLOR,
               	FontFamily = "DIN-Regular",
               	FontSize = RxFonts.FontsizeMPlus,
				TextHeightRequest = sizeM,
				HorizontalTextAlignment = TextAlignment.Start,
				VerticalTextAlignment = TextAlignment.Center,
					
				Command = new Command<object>((o) => 
				{
					ScreensaverPage.Touch();

					// The command flips the selection itself, and the posted block below reads the
					// flipped value.
					mToggleDay.IsSelected = !mToggleDay.IsSelected;
					// Posted to the main thread so the toggle's new state is applied before the
					// times are recalculated.
					Device.BeginInvokeOnMainThread(() =>
                    {
						if(!mToggleDay.IsSelected)
						{
							if(mEndTime != null)
							{
								// Turning whole-day off proposes an end one hour after the start:
								// 09:15 gives 10:15.
								var endTime = mStartTime.Time.Add(new TimeSpan(1, 0, 0));

								// Wraps past midnight: 23:30 + 1h = 24:30, which becomes 00:30.
								if(endTime.TotalHours >= 24.0)
								{
									endTime = new TimeSpan((int)(endTime.TotalHours - 24.0), mStartTime.Time.Minutes, 0);
								}

								mEndTime.Time = endTime;

								mEndTime.IsVisible = true;
							}
						}
						else
						{
							mEndTime.IsVisible = false;
							// Whole-day ends at 23:59 on the start day; seconds are dropped when
							// stored.
							mEndTime.Time = new TimeSpan(23, 59, 59);		
							// Assumes mAppointment has been set; a tap before that throws.
							mAppointment.EndDate = new DateTime(mAppointment.StartDate.Year, mAppointment.StartDate.Month, mAppointment.StartDate.Day, mEndTime.Time.Hours, mEndTime.Time.Minutes,0);
						}
					});
				})
			};

			Grid grid = new Grid()
			{
				RowSpacing = 0,
				ColumnSpacing = 0,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.Start,

				RowDefinitions =
				{
					new RowDefinition() { Height = new GridLength(50, GridUnitType.Star) },
					new RowDefinition() { Height = new GridLength(60, GridUnitType.Star) },
				},

				ColumnDefinitions =
				{
					new ColumnDefinition { Width = new GridLength(50, GridUnitType.Star) },
					new ColumnDefinition { Width = new GridLength(50, GridUnitType.Star) },
				}
			};

			grid.Children.Add(mStartTime, 0, 0);
            grid.Children.Add(mEndTime, 1, 0);
			// The toggle spans both columns on the second row, below the start and end pickers.
			grid.Children.Add(mToggleDay, 0, 2, 1, 2);

			ContentView = grid;

			// Runs on any property change of the picker, not only a time change, so StartDate is
			// rewritten often with the same value.
			mStartTime.Picker.PropertyChanged += ( object sender, System.ComponentModel.PropertyChangedEventArgs e ) =>
            { 
                ScreensaverPage.Touch();

				if(mAppointment != null)
				{
	                // Only an edit while the picker has focus moves the end picker; programmatic
	                // sets such as those from AppointmentInstance leave it alone.
	                if(mStartTime.Picker.IsFocused)
	                {
                        // In whole-day mode the end stays at 23:59 on the start day.
                        if(mToggleDay.IsSelected)
                        {
							if(mEndTime != null)
			                    mEndTime.Time = new TimeSpan(23, 59, 59);
                        }
                        else
                        {
							if(mEndTime != null)
							{
								var tmpTime = mStartTime.Time.Add(new TimeSpan(1, 0, 0));

							    if(tmpTime.TotalHours >= 24.0)
									tmpTime = new TimeSpan((int)(tmpTime.TotalHours - 24.0), mStartTime.Time.Minutes, 0);
			
								mEndTime.Time = tmpTime;
							}
                        }
					}

					// Replaces hour and minute on StartDate's day and drops seconds; this handler
					// does not rewrite EndDate.
					mAppointment.StartDate = new DateTime(mAppointment.StartDate.Year, mAppointment.StartDate.Month, mAppointment.StartDate.Day, mStartTime.Time.Hours, mStartTime.Time.Minutes, 0);
				}
            };
	            
			mEndTime.Picker.PropertyChanged += ( object sender, System.ComponentModel.PropertyChangedEventArgs e ) =>
            {
                ScreensaverPage.Touch();

				if(mAppointment != null)
				{
					// An end time at or before the start time is taken to be on the next day:
					// 22:00 to 01:00 ends one day later.
					var endDateOverlapsStart = mEndTime.Time <= mStartTime.Time;
					
					// The end day comes from the start day plus at most one, so equal times such
					// as 10:00 to 10:00 give a 24-hour span and a multi-day span cannot be kept
					// here.
					mAppointment.EndDate = (new DateTime(mAppointment.StartDate.Year, mAppointment.StartDate.Month, mAppointment.StartDate.Day, mEndTime.Time.Hours, mEndTime.Time.Minutes,0)).AddDays(endDateOverlapsStart ? 1 : 0);
				}
            };			
        }

        public TimeSpan StartTime
        {             
            // The getter assumes the picker exists, while the setter checks for null.
            get{ return mStartTime.Time; }
            set{ if(mStartTime != null){ mStartTime.Time = value; } }
        }

        public TimeSpan EndTime
        {             
            get{ return mEndTime.Time; }
            set{ if(mEndTime != null){ mEndTime.Time = value; } }
        }

        public bool WholeDay
        {
            get{ return mToggleDay != null ? mToggleDay.IsSelected : false; }
            // Only changes the toggle's state; it neither hides the end picker nor touches
            // EndDate.
            set{ if(mToggleDay != null){ mToggleDay.IsSelected = value; } }
        }

		public ModelAppointment AppointmentInstance
		{
			get
			{ 
				return mAppointment;
			}
			set
			{
				mAppointment = value;

				// The appointment must not be null here; it is dereferenced without a check.
				StartTime = new TimeSpan(mAppointment.StartDate.Hour, mAppointment.StartDate.Minute, 0);
				// Only the time of day is read, so an EndDate on a later day shows just its hour
				// and minute. For example, 08:00 to 23:59 spans 959 minutes, more than 180, and
				// counts as whole day; 22:00 to 23:59 spans 119 and does not.
				EndTime = new TimeSpan(mAppointment.EndDate.Hour, mAppointment.EndDate.Minute, 0);
				// An end at 23:59 more than 3 hours after the start (as the tablet reads it), or an
				// older zero span, is the stored sign of a whole-day appointment.
				WholeDay = (EndTime - StartTime).TotalMinutes == 0 || ((mAppointment.EndDate.Hour == 23) && (mAppointment.EndDate.Minute == 59) && ((EndTime - StartTime).TotalMinutes > (3 * 60))); 
				// Set here because the WholeDay setter does not change the end picker's
				// visibility.
				mEndTime.IsVisible = !WholeDay;
			}
		}

		/// <summary>
		/// Marks only the end picker blue; nothing in this class sets the colour back.
		/// </summary>
		public void InvalidateTime()
		{
			if(mEndTime != null)
			{
				mEndTime.TextColor = Color.Blue;	
			}
		}
    }
}
