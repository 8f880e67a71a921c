/*
 * Edits an appointment's start and end times with two time pickers and a whole-day toggle, writing
 * each change straight into the bound ModelAppointment. The picker change handlers rebuild
 * StartDate and EndDate on the appointment's start day from the picked hours and minutes. Editing
 * the start moves the end to one hour later, or to 23:59:59 in whole-day mode. The toggle flips
 * whole-day mode, either hiding the end picker and pinning the end to 23:59, or showing it again
 * with start plus one hour. Assigning AppointmentInstance loads both times and infers whole-day
 * mode from the stored end, while InvalidateTime colours the end picker blue.
 */
using System;
using Xamarin.Forms;

namespace Dementia
{
	internal class AppointmentTime : RxOptionContentView
	{
		RxToggleImage mToggleDay;
        RxLabelTimePicker mStartTime = new RxLabelTimePicker { Time = new TimeSpan(DateTime.Now.AddHours(1).Hour, 0, 0), WidthRequest = ModelSettings.ScaleX(80) };
        RxLabelTimePicker mEndTime = new RxLabelTimePicker { Time = new TimeSpan(DateTime.Now.AddHours(2).Hour, 0, 0), WidthRequest = ModelSettings.ScaleX(80) };
        public ModelAppointment mAppointment;

		public AppointmentTime()
		{
			BackgroundColor = RxColors.TABLE_COLOM1_COLOR;
			TitleText = Strings.AppointmentTimeSectionTitle;
			TitleColor = RxColors.TABLE_COLOM2_COLOR;
			TitleTextColor = RxColors.DESKTOP_TEXT_COLOR;
			mStartTime = new RxLabelTimePicker
						   {
							   Text = Strings.AGENDA_TIMEFROM, Time = new TimeSpan(DateTime.Now.AddHours(1).Hour, 0, 0),
							   TextColor = RxColors.DESKTOP_TEXT_COLOR, FontFamily = "DIN-Regular", FontSize = RxFonts.FontsizeM,
							   Orientation = XLabs.Enums.ImageOrientation.ImageOnBottom,
							   HorizontalOptions = LayoutOptions.StartAndExpand,
							   VerticalOptions = LayoutOptions.Start
						   };
			mEndTime = new RxLabelTimePicker
						   {
							   Text = Strings.AGENDA_TIMETO, Time = new TimeSpan(DateTime.Now.AddHours(2).Hour, 0, 0),
							   TextColor = RxColors.DESKTOP_TEXT_COLOR, FontFamily = "DIN-Regular", FontSize = RxFonts.FontsizeM,
							   HorizontalOptions = LayoutOptions.StartAndExpand,
							   Orientation = XLabs.Enums.ImageOrientation.ImageOnBottom,
							   VerticalOptions = LayoutOptions.Start
						   };

				   double iImageSize = ModelSettings.ScaleUniform(34);
				double iImageSizeH = ModelSettings.ScaleUniform(44);
				double iImageSizeW = ModelSettings.ScaleX(404); 
		   
		
			// The label width is the toggle width minus the image width and height allowances,
			// leaving the rest of the row for text.
			mToggleDay = new RxToggleImage {
				NormalImage = RxImageSource.FromFile("ToggleNormal.png"),
				SelectedImage = RxImageSource.FromFile("ToggleSelect.png"),
				IsSelected = false,
				HorizontalOptions = LayoutOptions.StartAndExpand,
				VerticalOptions = LayoutOptions.Center,
				WidthRequest = iImageSizeW,
				HeightRequest = iImageSize,
				ImageHeightRequest = iImageSizeH,
                ImageOrientation = XLabs.Enums.ImageOrientation.ImageToLeft,
				Text = Strings.AppointmentWholeday,
				NormalTextColor = RxColors.DESKTOP_TEXT_COLOR,
				BackgroundColor = Color.Transparent,
				SelectedBackgroundColor = Color.Transparent,
				SelectedTextColor = RxColors.DESKTOP_TEXT_COLOR,
				FontFamily = "DIN-Regular", FontSize = RxFonts.FontsizeM,
				TextHeightRequest = iImageSizeH,
				TextWidthRequest = iImageSizeW - iImageSize - iImageSizeH,
				HorizontalTextAlignment = TextAlignment.Center,
				VerticalTextAlignment = TextAlignment.Center,
				Command = new Command(o =>
				{
                    ScreensaverPage.Touch();
					// The flip happens at once; the dependent picker changes are queued on the
					// main thread and read the new state.
					mToggleDay.IsSelected = !mToggleDay.IsSelected;
					Device.BeginInvokeOnMainThread(() =>
					{
						if( !mToggleDay.IsSelected )
						{
							if( mEndTime != null )
							{
								// Leaving whole-day mode restores a one-hour slot, and past
								// midnight the hour wraps: a start of 23:30 gives 24:30, which
								// becomes 00:30.
								TimeSpan etime = mStartTime.Time.Add(new TimeSpan(1, 0, 0));
								if( etime.TotalHours >= 24 )
								{
									etime = new TimeSpan((int) etime.TotalHours - 24, mStartTime.Time.Minutes, 0);
								}
								mEndTime.Time = etime;
								mEndTime.IsVisible = true;
							}
						} else
						{
							mEndTime.IsVisible = false;
							// Whole-day mode pins the end to 23:59 on the start's day; the seconds
							// are dropped when the date is built.
							mEndTime.Time = new TimeSpan(23, 59, 59);
							mAppointment.EndDate = new DateTime(mAppointment.StartDate.Year, mAppointment.StartDate.Month, mAppointment.StartDate.Day, mEndTime.Time.Hours, mEndTime.Time.Minutes, 0);
						}
					});
				})
			};

            var pGrid = new Grid {
                    RowSpacing = 0,
                    ColumnSpacing = 0,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.Start,
                    RowDefinitions = {
                        new RowDefinition { Height = new GridLength(50, GridUnitType.Star) },
                        new RowDefinition { Height = new GridLength(70, GridUnitType.Star) }
                    },
                    ColumnDefinitions = {
                        new ColumnDefinition { Width = new GridLength(50, GridUnitType.Star) },
                        new ColumnDefinition { Width = new GridLength(50, GridUnitType.Star) },
                    }
                };
                pGrid.Children.Add(mStartTime, 0, 0);
                pGrid.Children.Add(mEndTime, 1, 0);
                // The toggle takes the second row and spans both columns (left 0 to right 2, top 1
                // to bottom 2).
                pGrid.Children.Add(mToggleDay, 0, 2, 1, 2);
                ContentView = pGrid;

            this.mStartTime.Picker.PropertyChanged += (sender, e) =>
			{
                ScreensaverPage.Touch();
				if( this.mAppointment != null )
				{
					// The end is recomputed only while the start picker has focus, so property
					// changes raised otherwise do not overwrite the stored end; the start date
					// below is rebuilt on every change.
					if( this.mStartTime.Picker.IsFocused )
					{
						if( this.mToggleDay.IsSelected )
						{
							if( this.mEndTime != null )
							{
								this.mEndTime.Time = new TimeSpan(23, 59, 59);
							}
						} else
						{
							if( this.mEndTime != null )
							{
								// Same wrap as in the toggle: a start of 23:15 yields an end of
								// 00:15.
								TimeSpan etime = this.mStartTime.Time.Add(new TimeSpan(1, 0, 0));
								if( etime.TotalHours >= 24 )
								{
									etime = new TimeSpan((int) etime.TotalHours - 24, this.mStartTime.Time.Minutes, 0);
								}
								this.mEndTime.Time = etime;
							}
						}
					}
					// Keeps the appointment's date and replaces only hour and minute, with seconds
					// zero.
					this.mAppointment.StartDate = new DateTime(this.mAppointment.StartDate.Year, this.mAppointment.StartDate.Month, this.mAppointment.StartDate.Day, this.mStartTime.Time.Hours, this.mStartTime.Time.Minutes, 0);
				}
			};

			this.mEndTime.Picker.PropertyChanged += (sender, e) =>
			{
                ScreensaverPage.Touch();
				if( this.mAppointment != null )
				{
					if( this.mEndTime.Picker.IsFocused )
					{
                        this.mEndTime.TextColor = RxColors.DESKTOP_TEXT_COLOR;
					}
					// An end at or before the start is taken as the next day: a start of 22:00 and
					// an end of 01:00 put EndDate one day after StartDate, and equal times count
					// too.
					bool overnight = (this.mEndTime.Time <= this.mStartTime.Time);
					this.mAppointment.EndDate = (new DateTime(this.mAppointment.StartDate.Year, this.mAppointment.StartDate.Month, this.mAppointment.StartDate.Day, this.mEndTime.Time.Hours, this.mEndTime.Time.Minutes, 0)).AddDays(overnight ? 1 : 0);
				}
			};
		}

		public TimeSpan StartTime
		{
			get{ return mStartTime.Time; }
			set
			{
				if( mStartTime != null )
				{
					mStartTime.Time = value;
				}
			}
		}

		public TimeSpan EndTime
		{
			get{ return mEndTime.Time; }
			set
			{
				if( mEndTime != null )
				{
					mEndTime.Time = value;
				}
			}
		}

		public bool WholeDay
		{
			get
			{
				return mToggleDay != null ? mToggleDay.IsSelected : false;
			}
			set
			{
				if( mToggleDay != null )
				{
					mToggleDay.IsSelected = value;
				}
			}
		}

		public ModelAppointment AppointmentInstance
		{
			get{ return mAppointment; }
			set
			{
				mAppointment = value;
				// Times are loaded with seconds cut to zero, matching how the change handlers
				// build dates.
				StartTime = new TimeSpan(mAppointment.StartDate.Hour, mAppointment.StartDate.Minute, 0);
				EndTime = new TimeSpan(mAppointment.EndDate.Hour, mAppointment.EndDate.Minute, 0);
				// Whole day needs an end of 23:59 and a span of more than three hours: 09:00 to
				// 23:59 is 899 minutes and counts, while 21:00 to 23:59 is 179 minutes and does
				// not.
				WholeDay = ((mAppointment.EndDate.Hour == 23) && (mAppointment.EndDate.Minute == 59)) && ((EndTime - StartTime).TotalMinutes > (3 * 60));
				mEndTime.IsVisible = !WholeDay;
			}
		}

		public void InvalidateTime()
		{
			if( mEndTime != null )
			{
				// Blue marks the end time; the end picker's change handler restores the normal
				// colour when a change arrives while it has focus.
				mEndTime.TextColor = Color.Blue;
			}
		}
	}
}
