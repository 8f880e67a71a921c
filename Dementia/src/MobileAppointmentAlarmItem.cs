/*
 * Shows one appointment alarm as a title label above a numeric minutes entry, and reports edits
 * and deletions through two public handlers that receive the item's title. Typed text is clamped
 * to 0–30 in OnAlarmSetEvent before OnAlarmChanged fires. Time turns the entry into minutes and
 * scales it by a unit picker index when mAlarmPicker is set; its setter works the index back out
 * from a minute count. The delete button's command calls OnDelete, and ClearValue resets the time
 * and hides that button.
 */
using XLabs.Enums;
using Xamarin.Forms;

namespace Dementia
{
	class MobileAppointmentAlarmItem : RxOptionContentView
	{	
		/// <summary>
		/// Unit selector read by Time: index 0 is minutes, 1 hours, 2 days, 3 alarm off. Every use
		/// checks it for null.
		/// </summary>
		RxLabelPicker mAlarmPicker = null;
		RxLabelEntry mAlarmTimeEntry = null;
		RxImageButton mDeleteButton = null;
		Label mAlarmTitle = null;

		/// <summary>
		/// Both handlers get AlarmTitle, so a listener tells items apart by their title text.
		/// </summary>
		public RxTextChangedHandler OnAlarmChanged;
		public RxTextChangedHandler OnDelete;

		public MobileAppointmentAlarmItem ()
		{
			this.BackgroundColor = Color.Red;
			this.Padding = Preferences._Padding;
			TitleText = Strings.AppointmentDescriptionTitle;
			TitleColor = RxColors.TABLE_COLOM2_COLOR;
			TitleTextColor = RxColors.DESKTOP_TEXT_COLOR;
			this.VerticalOptions = LayoutOptions.Start;

			var sizeS = RxFonts.LabelSizeM;

			mAlarmTimeEntry = new RxLabelEntry()
			{
				Text=Strings.AlarmPickerMinutesAdvanced,
				ValueText = string.Empty,
				Placeholder = "1",
				TextColor = RxColors.DESKTOP_TEXT_COLOR,
				FontFamily = "DIN-Regular",
				FontSize = RxFonts.FontsizeMPlus,
				FontFamilyEntry = "DIN-Regular",
				FontSizeEntry = RxFonts.FontsizeMPlus,
				Orientation = ImageOrientation.ImageToLeft,
				ValueWidthRequest = Preferences._PaddingXLarge * 3,
				Keyboard = Keyboard.Numeric,
				HorizontalOptions = LayoutOptions.Start,
				VerticalOptions = LayoutOptions.Start,
				OnTextChanged = OnAlarmSetEvent,
			};
			var sizeM = RxFonts.LabelSizeL;

			mDeleteButton = new RxImageButton ()
			{
				Text = " ",
				BorderWidth = 0,
				BorderRadius = 0,
				WidthRequest = sizeM, 
				HeightRequest = sizeM,
				IconWidthRequest = (int)sizeM,
				IconHeightRequest = (int)sizeM,
				IconSource = RxImageSource.FromFile("icDelete.png"),				
				HorizontalOptions=LayoutOptions.Center,
				VerticalOptions=LayoutOptions.Start,

				Command=new Command(()=>
				{
					ScreensaverPage.Touch();

					if(OnDelete!=null)
					{
						OnDelete(AlarmTitle);
					}
				})
			};

			mAlarmTitle = new Label()
			{
				Text=Strings.AlarmTijd,
				TextColor = RxColors.DESKTOP_TEXT_COLOR,
				FontFamily =  "DIN-Medium",
				FontSize = RxFonts.FontsizeMPlus,
				VerticalTextAlignment = TextAlignment.Center,
				HorizontalTextAlignment = TextAlignment.Start,
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Start,
			};

			var stackLayout = new StackLayout
			{ 
				Padding = Preferences._Padding,
				HorizontalOptions = LayoutOptions.Fill, 
				VerticalOptions = LayoutOptions.Fill,
				Orientation = StackOrientation.Vertical,
				Children = 
				{					
					mAlarmTitle,
					mAlarmTimeEntry
				}
			};		

			Content = stackLayout;
		}

		public int Time
		{
			get
			{
				// A double keeps the unit multipliers exact until the final cast to int.
				// Unparsable text is caught below and counts as 0.
				var time = 0.0;

				try
				{
					if(mAlarmTimeEntry != null && !string.IsNullOrEmpty(mAlarmTimeEntry.ValueText))
					{			
						time = System.Convert.ToDouble(mAlarmTimeEntry.ValueText);
					}
				}
				catch(System.Exception e)
				{						
					System.Console.WriteLine("exception "+e.ToString()); 

					time = 0;
				}

				if(mAlarmPicker != null)
				{				
					switch(mAlarmPicker.Picker.SelectedIndex)
					{
					case 0:
						//alarm is minuten
						break;

					case 1:								
						// Hours to minutes: an entry of 2 with index 1 returns 120.
						time *= 60.0;
						break;

					case 2:
						// Days to minutes: 3 with index 2 gives 3 × 1440 = 4320.
						time *= (60.0 * 24.0);
						break;

					case 3:
						//alarm is uit 
						if(time > 0) mAlarmPicker.Picker.SelectedIndex = 0;
						break;
					}
					
					return (int)time;
				}

				// With no picker, the text is read as plain minutes through
				// RxConversion.ExtractIntParam.
				return mAlarmTimeEntry != null && !string.IsNullOrEmpty(mAlarmTimeEntry.ValueText) ? RxConversion.ExtractIntParam(mAlarmTimeEntry.ValueText, 0):0;
			}

			set
			{
				if(mAlarmPicker != null)
				{
					int alarmInt = 0;
 
					// The largest whole unit is chosen, using strict greater-than. 2880 selects
					// days. 1440 is not above 1440, so it selects hours. Exactly 60 selects
					// minutes, and zero or less selects off.
					if (value > (60*24) && value % (60*24) == 0)
					{
						alarmInt = value / (60*24);

						mAlarmPicker.Picker.SelectedIndex = 2;
					} 
					else if (value > 60 && value % 60 == 0)
					{
						alarmInt = value / 60;

						mAlarmPicker.Picker.SelectedIndex = 1;
					}
					else if (value > 0)
					{
						alarmInt = value;

						mAlarmPicker.Picker.SelectedIndex = 0;
					}
					else
					{                    
						alarmInt = 0;

						mAlarmPicker.Picker.SelectedIndex = 3;						
					}
				}

				if(mAlarmTimeEntry != null)
				{
					// The entry gets the absolute minute count, so -15 shows as 15.
					mAlarmTimeEntry.ValueText = System.Math.Abs(value).ToString();
				}
			}
		}

		public string AlarmTitle
		{
			get
			{ 
				return mAlarmTitle != null ? mAlarmTitle.Text : string.Empty; 		
			}
			set
			{
				if(mAlarmTitle != null)
				{
					mAlarmTitle.Text = value;
				}
			}
		}	

		public bool IsDeleteOn
		{
			get
			{ 
				return mDeleteButton != null ? mDeleteButton.IsVisible : false;
			}
			set
			{
				if(mDeleteButton != null)
				{
					mDeleteButton.IsVisible = value;
				}
			}
		}

		public int PickerSelected
		{
			get
			{
				// Without a picker the entry holds plain minutes, index 0, as Time reads it.
				return mAlarmPicker != null && mAlarmPicker.Picker != null ? mAlarmPicker.Picker.SelectedIndex : 0;
			}
			set
			{
				if(mAlarmPicker != null && mAlarmPicker.Picker != null)
				{
					// Clamped to the four unit indices: -1 becomes 0 and 7 becomes 3.
					mAlarmPicker.Picker.SelectedIndex = System.Math.Min(System.Math.Max(0, value), 3);
				}
			}
		}

		void OnAlarmSetEvent(string pText)
		{
			ScreensaverPage.Touch();

			// Limits the parsed minutes to 0–30: 45 becomes 30 and -5 becomes 0. The clamped text
			// is written back before listeners are told.
			var time = System.Math.Max(System.Math.Min(30,RxConversion.ExtractIntParam(pText, 0)),0);
			mAlarmTimeEntry.ValueText = time.ToString();

			if(OnAlarmChanged != null)
			{
				OnAlarmChanged(AlarmTitle);
			}
		}	

		/// <summary>
		/// Index-change counterpart of OnAlarmSetEvent. Like that method, it passes only the title.
		/// </summary>
		void OnAlarmIndexEvent(int pIndex)
		{
			ScreensaverPage.Touch();

			if(OnAlarmChanged != null)
			{
				OnAlarmChanged(AlarmTitle);
			}
		}

		public void ClearValue()
		{
			// Goes through the Time setter: with a picker this selects index 3 (off), and the
			// entry shows 0.
			Time = 0;

			mDeleteButton.IsVisible = false;
		}
	}
}
