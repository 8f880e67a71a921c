/*
 * Edits the date part of an appointment with three pickers: the start date, an expire date that is
 * shown only for repeating types, and a repeat type whose selected index is cast straight to
 * TRepeatType. Assigning AppointmentInstance loads the appointment's start date, repeat type and
 * expire date into the pickers. After that, the three change handlers write each edit back into
 * the same ModelAppointment: they move EndDate along with the start day and rebuild ExpireDate
 * from the picked day plus EndDate's hour and minute. An invalid pick only turns the picker text
 * blue through InvalidateDate or InvalidateEnddate; the value is still written to the model.
 */
using System;

using Xamarin.Forms;

using XLabs.Forms.Controls;

using Acr.UserDialogs;

namespace Dementia
{
	class AppointmentDate : RxOptionContentView
	{
		/// <summary>
		/// Assigning this field directly does not load the pickers; AppointmentInstance does both.
		/// </summary>
		public ModelAppointment mAppointment;

		RxLabelPicker mRepeatType;
		RxLabelDatePicker mStartDate;
		RxLabelDatePicker mExpireDate;

		public AppointmentDate()
		{
			BackgroundColor = RxColors.TABLE_COLOM1_COLOR;

			TitleText = Strings.AppointmentDateSectionTitle;
			TitleColor = RxColors.TABLE_COLOM2_COLOR;
			TitleTextColor = RxColors.DESKTOP_TEXT_COLOR;

			//  start date .........
			mStartDate = new RxLabelDatePicker () { Text = Strings.AGENDA_STARTDATE, Value = ModelData.ClearTimeDate(DateTime.Now), TextColor = RxColors.DESKTOP_TEXT_COLOR, FontFamily = "DIN-Regular", FontSize = RxFonts.FontsizeM, Orientation = XLabs.Enums.ImageOrientation.ImageOnBottom, HorizontalOptions = Xamarin.Forms.LayoutOptions.Fill, VerticalOptions=Xamarin.Forms.LayoutOptions.Start, OnDateChanged = OnStartDateChangedEvent };
			// Stays hidden until OnRepeatIndexChangedEvent picks a repeating type.
			mExpireDate = new RxLabelDatePicker () { IsVisible =  false, Text = Strings.AGENDA_ENDDATE, Value = ModelData.ClearTimeDate(DateTime.Now), TextColor = RxColors.DESKTOP_TEXT_COLOR, FontFamily = "DIN-Regular", FontSize = RxFonts.FontsizeM, Orientation = XLabs.Enums.ImageOrientation.ImageOnBottom, HorizontalOptions = Xamarin.Forms.LayoutOptions.Fill, VerticalOptions=Xamarin.Forms.LayoutOptions.Start, OnDateChanged = OnEndDateChangedEvent };
			// The items added below must follow TRepeatType's integer values, because RepeatType
			// and OnRepeatIndexChangedEvent cast the selected index to the enum; the six items
			// give the index range 0 to 5 that the handler checks.
			mRepeatType = new RxLabelPicker () { IsEnabled = false, Text = Strings.AGENDA_REPEATTYPE, TextColor = RxColors.DESKTOP_TEXT_COLOR, FontFamily = "DIN-Regular", FontSize = RxFonts.FontsizeM, Orientation = XLabs.Enums.ImageOrientation.ImageOnBottom, HorizontalOptions = Xamarin.Forms.LayoutOptions.Fill, VerticalOptions=Xamarin.Forms.LayoutOptions.Start, OnIndexChanged = OnRepeatIndexChangedEvent };

			// fill lists..
			mRepeatType.Picker.Items.Add ( Strings.TRepeatType_Alleen_deze_datum.ToString() );
			mRepeatType.Picker.Items.Add ( Strings.TRepeatType_Dagelijks_herhalen.ToString() );
			mRepeatType.Picker.Items.Add ( Strings.TRepeatType_Wekelijks_herhalen.ToString() );
			mRepeatType.Picker.Items.Add ( Strings.TRepeatType_Twee_wekelijks_herhalen.ToString() );
			mRepeatType.Picker.Items.Add ( Strings.TRepeatType_Maandelijks_herhalen.ToString() );
			mRepeatType.Picker.Items.Add ( Strings.TRepeatType_Jaarlijks_herhalen.ToString() );
			mRepeatType.Picker.SelectedIndex = 0;	// force no repeat..

			var layout = new StackLayout();
			layout.VerticalOptions = Xamarin.Forms.LayoutOptions.Fill;

			layout.Children.Add ( mStartDate );
			layout.Children.Add ( mExpireDate );
			layout.Children.Add ( mRepeatType );

			ContentView = layout;
		}

		public DateTime Date
		{
			get { return (mStartDate == null) ? DateTime.Now : mStartDate.DatePicker.Date; }
			set { if (mStartDate != null) mStartDate.DatePicker.Date = value; }
		}

		public DateTime ExpireDate
		{
			get { return (mExpireDate == null) ? DateTime.Now : mExpireDate.DatePicker.Date; }
			set { if (mExpireDate != null) mExpireDate.DatePicker.Date = value; }
		}

		public TRepeatType RepeatType
		{
			get { return (mRepeatType == null)? TRepeatType.Alleen_deze_datum : (TRepeatType)mRepeatType.Picker.SelectedIndex; }
			set { if (mRepeatType != null) mRepeatType.Picker.SelectedIndex = (int)value; }
		}

		public ModelAppointment AppointmentInstance
		{
			get {
				return mAppointment;
			}
			set {
				mAppointment = value;

				if (mAppointment != null) 
				{
					// The stored expire date is read first and applied last because setting
					// RepeatType can run OnRepeatIndexChangedEvent, which moves the expire picker
					// to one period after the start date.
					DateTime lExpireDate = mAppointment.ExpireDate;
					Date = mAppointment.StartDate;
					RepeatType = mAppointment.RepeatType;
					ExpireDate = lExpireDate;
				}
			}
		}

		void OnStartDateChangedEvent(DateTime pDate)
		{
			ScreensaverPage.Touch ();

			// Acts only when the picked day differs from the stored start day; both sides are
			// cleared of time, so a different hour alone does not count.
			if ((mAppointment != null) && (ModelData.ClearTimeDate( mAppointment.StartDate ) != ModelData.ClearTimeDate( Date )))
			{
				DateTime lDateClear = ModelData.ClearTimeDate ( pDate );
				DateTime lTimeNow = ModelData.ClearTimeDate ( DateTime.Now );

                // anythin changed most probably .........
                if (Date != lDateClear)
                {
                    // Reached when the picker holds a time of day: the picker is set back to
                    // midnight of that day and the blue invalid mark is cleared.
                    mStartDate.TextColor = RxColors.DESKTOP_TEXT_COLOR;
                    Date = lDateClear;
                }

				// cannot select date in the past
				if (mStartDate.DatePicker.IsFocused && !mAppointment.ExistsInDatabase && (lDateClear <= lTimeNow))
				{
					// This only warns. It needs a focused picker and an appointment not yet in the
					// database, it counts today as well as earlier days, and the dates below are
					// updated anyway.
					InvalidateDate ();
				}

				// Only the day changes; hour and minute of the start stay, seconds become 0. The end
				// moves along, and so does the hidden end date of a one-time appointment.
				mAppointment.EndDate = mAppointment.EndDate.AddDays ( ( lDateClear - ModelData.ClearTimeDate ( mAppointment.StartDate ) ).TotalDays );
				mAppointment.StartDate = new DateTime (lDateClear.Year, lDateClear.Month, lDateClear.Day, mAppointment.StartDate.Hour, mAppointment.StartDate.Minute, 0 );
				if ( mAppointment.RepeatType == TRepeatType.Alleen_deze_datum ) ExpireDate = lDateClear;
			}
		}

		void OnEndDateChangedEvent(DateTime pDate)
		{
			ScreensaverPage.Touch ();

			if (mAppointment != null) {

				DateTime lDateClear = ModelData.ClearTimeDate ( pDate );
				DateTime lDateStartClear = ModelData.ClearTimeDate ( mAppointment.StartDate );

				// The stored ExpireDate keeps hour and minute, so even the same day compares as
				// changed here and the blue mark is cleared.
				if(  mAppointment.ExpireDate != lDateClear ) 
				{
					mExpireDate.TextColor = RxColors.DESKTOP_TEXT_COLOR;
				}

				// An expire day equal to the start day is allowed; only an earlier day is marked.
				if (lDateClear < lDateStartClear)
				{
					InvalidateEnddate ();
				}

				// Stored even when marked invalid. Hour and minute come from EndDate, so expire
				// day 20 with an end at 15:30 becomes day 20 at 15:30:00.
				mAppointment.ExpireDate = new DateTime (lDateClear.Year, lDateClear.Month, lDateClear.Day, mAppointment.EndDate.Hour, mAppointment.EndDate.Minute, 0 );
			}
		}

		void OnRepeatIndexChangedEvent( int pIndex )
		{
			ScreensaverPage.Touch ();

			// Ignores a negative index, such as a picker with no selection, and any index past the
			// six items.
			if (pIndex < 0 || pIndex >= 6)
				return;

			if (mAppointment != null)
			{
				// The model's type is updated before the picker layout. Each repeating case
				// disables the start picker for an appointment with IsRepeatInstance set.
				mAppointment.RepeatType =(TRepeatType)pIndex;

				switch (mAppointment.RepeatType) {

				// Hides the expire picker but leaves the start picker enabled or disabled as an
				// earlier repeating case set it.
				case TRepeatType.Alleen_deze_datum:
						
					mExpireDate.IsVisible = false;
					break;

					case TRepeatType.Dagelijks_herhalen:
						
					// A daily repeat keeps the expire picker's current date; the other repeating
					// cases move it to one period after the start.
					mExpireDate.IsVisible = true;
					mStartDate.DatePicker.IsEnabled = !mAppointment.IsRepeatInstance;
					break;

					case TRepeatType.Wekelijks_herhalen:

					mExpireDate.IsVisible = true;
					mStartDate.DatePicker.IsEnabled = !mAppointment.IsRepeatInstance;
					mExpireDate.DatePicker.Date = mStartDate.DatePicker.Date.AddDays(7);
					break;

					case TRepeatType.Twee_wekelijks_herhalen:

					mExpireDate.IsVisible = true;
					mStartDate.DatePicker.IsEnabled = !mAppointment.IsRepeatInstance;
					mExpireDate.DatePicker.Date = mStartDate.DatePicker.Date.AddDays(14);
					break;

					case TRepeatType.Maandelijks_herhalen:

					mExpireDate.IsVisible = true;
					mStartDate.DatePicker.IsEnabled = !mAppointment.IsRepeatInstance;
					// AddMonths clamps to the last day of the target month, so a start on the 31st
					// of a 31-day month expires on the 30th when the next month has 30 days.
					mExpireDate.DatePicker.Date = mStartDate.DatePicker.Date.AddMonths(1);
					break;

					case TRepeatType.Jaarlijks_herhalen:

					mExpireDate.IsVisible = true;
					mStartDate.DatePicker.IsEnabled = !mAppointment.IsRepeatInstance;
					mExpireDate.DatePicker.Date = mStartDate.DatePicker.Date.AddYears(1);
					break;

				default:

					mExpireDate.IsVisible = true;
					break;
				}
			}
		}

		/// <summary>
		/// Blue marks an invalid date; the change handlers restore DESKTOP_TEXT_COLOR once the
		/// value changes.
		/// </summary>
		public void InvalidateDate()
		{
			if(  mStartDate !=null )
				mStartDate.TextColor = Color.Blue;
		}

		public void InvalidateEnddate()
		{
			if(  mExpireDate!=null ) 
				mExpireDate.TextColor = Color.Blue;
		}
	}

}
