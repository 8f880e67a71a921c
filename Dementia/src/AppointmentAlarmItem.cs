using System;
using Xamarin.Forms;


namespace Dementia
{
	// content for an appointment alarm
	internal class AppointmentAlarmItem : RxOptionContentView
	{
		private RxLabelPicker mAlarmPicker;
		private RxLabelEntry mAlarmTimeEntry;
		private RxImageButton mDeleteButton;

		//  events
		public RxTextChangedHandler OnAlarmChanged;
		public RxTextChangedHandler OnDelete;

		// constructor
		public AppointmentAlarmItem()
		{
			// this color we use to draw the rounded rectangle with
			this.BackgroundColor = RxColors.TABLE_COLOM1_COLOR;

			// some padding is nice!
			this.Padding = Preferences._Padding;

			// primary title
			this.TitleText = Strings.AppointmentDescriptionTitle;
			this.TitleColor = RxColors.TABLE_COLOM2_COLOR;
			this.TitleTextColor = RxColors.DESKTOP_TEXT_COLOR;

			// take all vertical space there is
			this.VerticalOptions = LayoutOptions.Fill;

			// the label
			_Title.HeightRequest = RxFonts.LabelSizeM;
			_Title.FontSize = RxFonts.FontsizeM;
			double aIconDeltaSize = RxFonts.LabelSizeM;

			// alarm time entry
			mAlarmTimeEntry = new RxLabelEntry
			{
				Text = String.Empty,
				ValueText = String.Empty,
				Placeholder = "1",
				// color of our text
				TextColor = RxColors.DESKTOP_TEXT_COLOR,
				FontFamily = "DIN-Regular",
				FontSize = RxFonts.FontsizeM,
				FontFamilyEntry = "DIN-Regular",
				FontSizeEntry = RxFonts.FontsizeL,
				ValueHeightRequest = RxFonts.LabelSizeL,
				Orientation = XLabs.Enums.ImageOrientation.ImageOnBottom,
				// numeric keyboard
				Keyboard = Xamarin.Forms.Keyboard.Numeric,
				// size is where we end up
				HorizontalOptions = LayoutOptions.Start,
				VerticalOptions = LayoutOptions.Start,
				OnTextChanged = OnAlarmSetEvent
			};

			// unit picker
			mAlarmPicker = new RxLabelPicker
			{
				IsEnabled = false,
				Text = " ",
				TextColor = RxColors.DESKTOP_TEXT_COLOR,
				FontFamily = "DIN-Regular",
				FontSize = RxFonts.FontsizeM,
				Orientation = XLabs.Enums.ImageOrientation.ImageOnBottom,
				// size is where we end up
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.Start,
				OnIndexChanged = OnAlarmIndexEvent
			};
			// The item order defines the index meaning used by Time: 0 minutes, 1 hours, 2 days, 3
			// at start.
			mAlarmPicker.Picker.Items.Add(Strings.AlarmPickerMinutesAdvanced);
			mAlarmPicker.Picker.Items.Add(Strings.AlarmPickerHoursAdvanced);
			mAlarmPicker.Picker.Items.Add(Strings.AlarmPickerDaysAdvanced);
			mAlarmPicker.Picker.Items.Add(Strings.AlarmPickerStartAdvanced);
			mAlarmPicker.Picker.SelectedIndex = 0;

			// label delete of this function
			aIconDeltaSize = RxFonts.LabelSizeL; // assume a square icon
			mDeleteButton = new RxImageButton
			{
				Text = " ",
				BorderWidth = 0,
				BorderRadius = 0,
				// rectangle around our icon
				WidthRequest = aIconDeltaSize,
				HeightRequest = aIconDeltaSize,
				IconWidthRequest = (int)aIconDeltaSize,
				IconHeightRequest = (int)aIconDeltaSize,
				IconSource = RxImageSource.FromFile("icDelete.png"),
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Start,
				Command = new Command(() =>
				{
					ScreensaverPage.Touch();

					// we only handle this as an event, value itself cannot be endited
					if (OnDelete != null)
					{
						OnDelete(AlarmTitle);
					}
				})
			};


			// build layout
			var aStack = new StackLayout
			{
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Fill,
				Orientation = StackOrientation.Horizontal,
				Children = {
					new ContentView { WidthRequest = Preferences._PaddingXLarge },
					mAlarmTimeEntry,
					new ContentView { WidthRequest = (Preferences._PaddingXLarge*1) },
					new Label{
						TranslationY = (RxFonts.FontsizeM+ModelSettings.ScaleUniform(14)),
						Text = mAlarmPicker.Picker.Items[0],
						TextColor = RxColors.DESKTOP_TEXT_COLOR,
						FontFamily = "DIN-Regular",
						FontSize = RxFonts.FontsizeM,
						VerticalTextAlignment = TextAlignment.Center,
						HorizontalTextAlignment = TextAlignment.Start,
						HorizontalOptions =  LayoutOptions.Fill,
						VerticalOptions = LayoutOptions.Start
					}
				}
			};
			this.Content = aStack;
		}

		/// <summary>
		/// Lead time in minutes, read from the entry number and the selected unit.
		/// </summary>
		public int Time
		{
			get
			{
				Double aItem = 0;
				try
				{
					if ((mAlarmTimeEntry != null) && (!String.IsNullOrEmpty(mAlarmTimeEntry.ValueText)))
					{
						// Text that is not a number throws here and is treated as 0.
						aItem = Convert.ToDouble(mAlarmTimeEntry.ValueText);
					}
				}
				catch (Exception E)
				{
					Console.WriteLine("exception " + E.ToString());
					aItem = 0;
				}

				switch (mAlarmPicker.Picker.SelectedIndex)
				{
					case 0: // minutes
					default:
						break;
					case 1: // hours
						aItem *= 60;
						break;
					case 2: // days
						// 1440 minutes per day, so 2 days gives 2880.
						aItem *= 1440;
						break;
					case 3: // at start
						// A positive number with "at start" selected switches the picker back to
						// minutes, yet this read still returns the number unconverted.
						if (aItem > 0)
							mAlarmPicker.Picker.SelectedIndex = 0;
						break;
				}

				return (int)aItem;
			}

			set
			{
				Int32 aItem = 0;

				// Uses the largest unit that divides evenly, but only above one unit: 2880 gives 2
				// days, while exactly 1440 stays 1440 minutes and 60 stays 60 minutes.
				if ((value > 1440) && ((value % 1440) == 0))
				{
					aItem = value / 1440;
					mAlarmPicker.Picker.SelectedIndex = 2;
				}
				else if (value > 60 && ((value % 60) == 0))
				{
					aItem = value / 60;
					mAlarmPicker.Picker.SelectedIndex = 1;
				}
				else if (value > 0)
				{
					aItem = value;
					mAlarmPicker.Picker.SelectedIndex = 0;
				}
				else
				{
					// Zero or negative minutes mean an alarm at the start.
					aItem = 0;
					mAlarmPicker.Picker.SelectedIndex = 3;
				}

				mAlarmTimeEntry.ValueText = aItem.ToString();
			}
		}

		public String AlarmTitle
		{
			get { return (mAlarmTimeEntry != null) ? mAlarmTimeEntry.Text : String.Empty; }
			set
			{
				if (mAlarmTimeEntry != null)
					mAlarmTimeEntry.Text = value;
			}
		}

		public Boolean IsDeleteOn
		{
			get { return (mDeleteButton != null) ? mDeleteButton.IsVisible : false; }
			set
			{
				if (mDeleteButton != null)
					mDeleteButton.IsVisible = value;
			}
		}

		public Int32 PickerSelected
		{
			get { return mAlarmPicker.Picker.SelectedIndex; }
			set
			{
				if ((mAlarmPicker != null) && (mAlarmPicker.Picker != null))
					mAlarmPicker.Picker.SelectedIndex = Math.Min(Math.Max(0, value), 3);
			}
		}

		/// <summary>
		/// alarm value has changed value
		/// </summary>
		private void OnAlarmSetEvent(String pText)
		{
			ScreensaverPage.Touch();

			// extract the number and keep it between 0 and 30
			Int32 aItem = Math.Max(Math.Min(30, RxConversion.ExtractIntParam(pText, 0)), 0);
			mAlarmTimeEntry.ValueText = aItem.ToString();

			// we only handle this as an event, value itself cannot be endited
			if (OnAlarmChanged != null)
				OnAlarmChanged(AlarmTitle);
		}

		/// <summary>
		/// alarm unit has changed value
		/// </summary>
		private void OnAlarmIndexEvent(Int32 pIndex)
		{
			ScreensaverPage.Touch();

			// we only handle this as an event, value itself cannot be endited
			if (OnAlarmChanged != null)
				OnAlarmChanged(AlarmTitle);
		}

		public void ClearValue()
		{
			// Setting 0 also selects "at start".
			this.Time = 0;
			mDeleteButton.IsVisible = false;
		}

		public void Unfocus()
		{
			if (mAlarmPicker != null)
				mAlarmPicker.Unfocus();
		}
	}
}
