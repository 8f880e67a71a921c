/*
 * Edits the date side of a ModelAppointment: a start date, an expire date shown only for repeating
 * types, and a repeat-type picker that starts out disabled. Assigning AppointmentInstance loads
 * the appointment into the pickers. The three change handlers then write user edits back into that
 * same object. Weekly, two-weekly, monthly and yearly repeats preset the expire date one period
 * after the start. A bad date is only colored blue; its value is still stored.
 */
using System;
using XLabs.Enums;
using Xamarin.Forms;

namespace Dementia
{
    class MobileAppointmentDate : RxOptionContentView
    {		
		RxLabelPicker mRepeatType = null;
		RxLabelDatePicker mStartDate = null;
		RxLabelDatePicker mExpireDate = null;

        /// <summary>
        /// Assigning this public field directly, rather than through AppointmentInstance, skips
        /// loading the pickers.
        /// </summary>
        public ModelAppointment mAppointment = null;

        public MobileAppointmentDate()
        {		
			BackgroundColor = RxColors.TABLE_COLOM1_COLOR;

            TitleText = Strings.AppointmentDateSectionTitle;
            TitleColor = RxColors.TABLE_COLOM2_COLOR;
            TitleTextColor = RxColors.DESKTOP_TEXT_COLOR;
            _Title.HorizontalTextAlignment = TextAlignment.Center;

            mStartDate = new RxLabelDatePicker()
            {
                Text = Strings.AGENDA_STARTDATE,
				Value = ModelData.ClearTimeDate(DateTime.Now),
                TextColor = RxColors.DESKTOP_TEXT_COLOR,
               	FontFamily = "DIN-Regular",
               	FontSize = RxFonts.FontsizeMPlus,
				PickerFontFamily = "DIN-Regular",
				PickerFontSize = RxFonts.FontsizeMPlus,
                Orientation = ImageOrientation.ImageOnBottom,
				ValueHeightRequest = RxFonts.LabelSizeL,
				HorizontalOptions=LayoutOptions.Fill,
				VerticalOptions=LayoutOptions.Start,
				OnDateChanged = OnStartDateChangedEvent,
            };
            
            mExpireDate = new RxLabelDatePicker()
            {
				IsVisible = false,
                Text = Strings.AGENDA_ENDDATE,
				Value = ModelData.ClearTimeDate(DateTime.Now),
                TextColor = RxColors.DESKTOP_TEXT_COLOR,
               	FontFamily = "DIN-Regular",
               	FontSize = RxFonts.FontsizeMPlus,
				PickerFontFamily = "DIN-Regular",
				PickerFontSize = RxFonts.FontsizeMPlus,
                Orientation = ImageOrientation.ImageOnBottom,
				ValueHeightRequest = RxFonts.LabelSizeL,
				HorizontalOptions=LayoutOptions.Fill,
				VerticalOptions=LayoutOptions.Start,
				OnDateChanged = OnEndDateChangedEvent,
            };

			mRepeatType = new RxLabelPicker()
			{
				IsEnabled = false,
				Text = Strings.AGENDA_REPEATTYPE,
				TextColor = RxColors.DESKTOP_TEXT_COLOR,
				FontFamily = "DIN-Regular",
				FontSize = RxFonts.FontsizeMPlus,
				PickerFontFamily = "DIN-Regular",
				PickerFontSize = RxFonts.FontsizeMPlus,
				ValueHeightRequest = RxFonts.LabelSizeL,
				Orientation = ImageOrientation.ImageOnBottom,
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Start,
				OnIndexChanged = OnRepeatIndexChangedEvent,
			};

			// RepeatType and OnRepeatIndexChangedEvent cast the index straight to TRepeatType, so
			// this item order must follow the enum's numeric values.
			mRepeatType.Picker.Items.Add(Strings.TRepeatType_Alleen_deze_datum.ToString());
			mRepeatType.Picker.Items.Add(Strings.TRepeatType_Dagelijks_herhalen.ToString());
			mRepeatType.Picker.Items.Add(Strings.TRepeatType_Wekelijks_herhalen.ToString());
			mRepeatType.Picker.Items.Add(Strings.TRepeatType_Twee_wekelijks_herhalen.ToString());
			mRepeatType.Picker.Items.Add(Strings.TRepeatType_Maandelijks_herhalen.ToString());
			mRepeatType.Picker.Items.Add(Strings.TRepeatType_Jaarlijks_herhalen.ToString());
			mRepeatType.Picker.SelectedIndex = 0;

			var stackLayout = new StackLayout
			{
				VerticalOptions = LayoutOptions.Fill,
				Children =
				{ 
					mStartDate,
					mExpireDate,
					mRepeatType
				}
			};

			ContentView = stackLayout;
        }
        
        public DateTime Date
        {             
            // With no picker, this returns the current date and time, not a cleared date.
            get{ return mStartDate != null ? mStartDate.DatePicker.Date : DateTime.Now; }
            set{ if(mStartDate != null){ mStartDate.DatePicker.Date = value; } }
        }

        public DateTime ExpireDate
        {             
            get{ return mExpireDate != null ? mExpireDate.DatePicker.Date : DateTime.Now; }
            set{ if(mExpireDate != null){ mExpireDate.DatePicker.Date = value; } }
        }

		public TRepeatType RepeatType
		{ 
			get
			{ 
				return mRepeatType != null ? (TRepeatType)mRepeatType.Picker.SelectedIndex : TRepeatType.Alleen_deze_datum; 
			}

			set
			{ 
				if(mRepeatType != null)
				{
					mRepeatType.Picker.SelectedIndex = (int)value;
				}
			}
		}

		public ModelAppointment AppointmentInstance
		{
			get
			{ 
				return mAppointment;
			}
			set
			{
				// Stored before the pickers are set, so any change handler fired by the setters
				// below works on the new appointment.
				mAppointment = value;

				if(mAppointment != null)
				{
					// Setting RepeatType can run OnRepeatIndexChangedEvent, which moves the expire
					// picker to a preset such as start + 7 days. The value saved here is restored
					// into both the picker and the model afterwards.
					var expireDate = mAppointment.ExpireDate;
					Date = mAppointment.StartDate;
					ExpireDate = mAppointment.ExpireDate;
					RepeatType = mAppointment.RepeatType;
					ExpireDate = expireDate;
					mAppointment.ExpireDate = expireDate;
				}
			}
		}

        void OnStartDateChangedEvent(DateTime pDate)
        {
			ScreensaverPage.Touch();

			// Acts only when the picker's day differs from the stored start day. Loading an
			// appointment sets Date to StartDate, so loading leaves the model untouched.
			if(mAppointment != null && ModelData.ClearTimeDate(mAppointment.StartDate) != ModelData.ClearTimeDate(Date))
			{
				var date = ModelData.ClearTimeDate(pDate);

				var today = ModelData.ClearTimeDate(DateTime.Now);

	            if(Date != date)
	            {
					mStartDate.TextColor = RxColors.DESKTOP_TEXT_COLOR;						

	                Date = date;
	            }

	            // Only a new appointment whose start picker has focus and shows today or earlier
	            // is marked.
	            if(mStartDate.DatePicker.IsFocused && !mAppointment.ExistsInDatabase && date <= today)
				{
					InvalidateDate();
				}				
				                
				// Keeps the stored hour and minute and replaces only the day; the end moves along.
				mAppointment.EndDate = mAppointment.EndDate.AddDays((date - ModelData.ClearTimeDate(mAppointment.StartDate)).TotalDays);
				// EndDate must shift first, because the shift is measured from the old StartDate.
				// Example: start day 10 at 09:30, end day 10 at 11:00; picking day 12 adds 2 days,
				// giving day 12 at 11:00 and day 12 at 09:30. Seconds become 0.
				mAppointment.StartDate = new DateTime(date.Year, date.Month, date.Day, mAppointment.StartDate.Hour, mAppointment.StartDate.Minute, 0);
			}
       	}

        void OnEndDateChangedEvent(DateTime pDate)
        {
			ScreensaverPage.Touch();

			if(mAppointment != null)
			{			
				var date = ModelData.ClearTimeDate(pDate);

				var startDate = ModelData.ClearTimeDate(mAppointment.StartDate);

	            if(mAppointment.ExpireDate != date)
	            {
					mExpireDate.TextColor = RxColors.DESKTOP_TEXT_COLOR;	
	            }

				// An expire day before the start day is only colored blue; the line below still
				// stores it.
				if(date < startDate)
				{
					InvalidateEnddate();
				} 

				// The clock time comes from EndDate: picking day 20 with EndDate at 11:00 stores
				// day 20 at 11:00.
				mAppointment.ExpireDate = new DateTime(date.Year, date.Month, date.Day, mAppointment.EndDate.Hour, mAppointment.EndDate.Minute, 0);
			}
        }       

		void OnRepeatIndexChangedEvent(int pIndex)
		{
			ScreensaverPage.Touch();

			// Ignores -1 (no selection) and any index past the six items.
			if(pIndex < 0 || pIndex >= 6)return;

			if(mAppointment != null)
			{
				var prevRepeatType = mAppointment.RepeatType;

				mAppointment.RepeatType = (TRepeatType)pIndex;

				switch(mAppointment.RepeatType)
				{
				case TRepeatType.Alleen_deze_datum:
					mExpireDate.IsVisible = false;
					break;

				case TRepeatType.Dagelijks_herhalen:
					mExpireDate.IsVisible = true;
					// A repeat instance keeps its start date fixed; otherwise the start picker is
					// enabled.
					mStartDate.DatePicker.IsEnabled = !mAppointment.IsRepeatInstance;
					break;

				case TRepeatType.Wekelijks_herhalen:
					mExpireDate.IsVisible = true;
					mStartDate.DatePicker.IsEnabled = !mAppointment.IsRepeatInstance;	
					// Setting the expire picker can run OnEndDateChangedEvent, which then updates
					// ExpireDate in the model.
					mExpireDate.DatePicker.Date = mStartDate.DatePicker.Date.AddDays(7.0);			
					break;

				case TRepeatType.Twee_wekelijks_herhalen:
					mExpireDate.IsVisible = true;
					mStartDate.DatePicker.IsEnabled = !mAppointment.IsRepeatInstance;		
					mExpireDate.DatePicker.Date = mStartDate.DatePicker.Date.AddDays(14.0);
					break;

				case TRepeatType.Maandelijks_herhalen:
					mExpireDate.IsVisible = true;
					mStartDate.DatePicker.IsEnabled = !mAppointment.IsRepeatInstance;
					// AddMonths clamps to the month's last day, so 31 January becomes 28 or 29
					// February.
					mExpireDate.DatePicker.Date = mStartDate.DatePicker.Date.AddMonths(1);
					break;

				case TRepeatType.Jaarlijks_herhalen:
					mExpireDate.IsVisible =  true;
					mStartDate.DatePicker.IsEnabled = !mAppointment.IsRepeatInstance;
					mExpireDate.DatePicker.Date = mStartDate.DatePicker.Date.AddYears(1);
					break;

				default:
					mExpireDate.IsVisible = true;
					break;
				}
			}
		}			

		public void InvalidateDate()
		{
			if(mStartDate != null)
			{
				// Blue marks an invalid date. The change handlers restore DESKTOP_TEXT_COLOR when
				// the value changes.
				mStartDate.TextColor = Color.Blue;	
			}
		}

		public void InvalidateEnddate()
		{
			if(mExpireDate != null)
			{
				mExpireDate.TextColor = Color.Blue;	
			}
		}
    }
}
