/*
 * Builds one tappable agenda row for an appointment. The left panel holds the type icon on a
 * colored background, the middle holds the title and description, and the right holds a colored
 * time panel with a repeat marker laid over it. The constructor places these in a one-row,
 * three-column grid. For expired items it greys the colors and lowers the opacity, then sets the
 * confirm check and repeat marker from the appointment. Assigning a non-null Appointment later
 * reruns UpdateContents, which refreshes texts, icon, colors and markers on the same controls. A
 * transparent button covering the row plays a short press animation and then runs the Command
 * property, unless the item is expired.
 */
using System;

using Xamarin.Forms;

namespace Dementia
{
	public class MijnDagAgendaView : ContentView 
	{
		ModelAppointment mAppointment;
		Image mConfirmImage;
		Image mIcon;
		Label mTitle;
		Label mDescription;
		Label mDate;
		ContentView mIconBkg;
		ContentView mTimeBkg;
		/// <summary>
		/// Set once in the constructor and read only by UpdateContents, which uses it to decide
		/// whether the date label gets a weekday prefix.
		/// </summary>
		bool _Small = false;
		Label mRepeatLabel;
		ContentView mRepeat;

		public MijnDagAgendaView(ModelAppointment pAgendapunt, bool pExpired=false, bool pSmall=false)
		{
			// Expired rows are drawn at 60% opacity, and the value is applied to the whole grid
			// below.
			var lOpacity = pExpired ? 0.6 : 1;
			// Unscaled width of the left icon column: 150 in small mode, 172 otherwise.
			var lPanelWidth = pSmall ? 150.0 : 172.0;

			var cs = ModelSettings.ScaleUniform(pSmall ? 32 : 32);

			_Small = pSmall;
			mAppointment = pAgendapunt;
			// Check mark in the top-left corner of the icon column, hidden until an expired
			// appointment turns out to be confirmed.
			mConfirmImage = new Image
			{
				TranslationX = Preferences._PaddingSmall,
				TranslationY = Preferences._PaddingSmall,
				HorizontalOptions=LayoutOptions.Start,
				VerticalOptions=LayoutOptions.Start,
				WidthRequest=cs,
				HeightRequest=cs,
				IsVisible = false
			};

			mIcon = new Image
			{
				HorizontalOptions=LayoutOptions.Center,
				VerticalOptions=LayoutOptions.Start,
				WidthRequest=ModelSettings.ScaleUniform(78),
				Source = pAgendapunt!=null ? ModelData.ConvertToDefaultLogo(pAgendapunt.Type) : null
			};

			// Create Icon
			mIconBkg = new ContentView{
				BackgroundColor = pAgendapunt!=null ? RxColors.GrayScale(ModelData.ConvertToDefaultColor(pAgendapunt.Type), pExpired) : Color.Transparent,
				HorizontalOptions=LayoutOptions.Fill,
				VerticalOptions=LayoutOptions.Fill,
				Content = mIcon
			};

			// Create ContentStack
			mTitle = new Label
			{
				Text = pAgendapunt!=null ? pAgendapunt.DisplayTitle : string.Empty,
				TextColor = RxColors.GrayScale(RxColors.DESKTOP_TEXT_COLOR, pExpired),
				FontFamily = "DIN-Regular",
				FontSize = RxFonts.FontsizeL,
				HorizontalTextAlignment = TextAlignment.Start,
				LineBreakMode = LineBreakMode.TailTruncation,
				VerticalOptions=LayoutOptions.StartAndExpand
			};
			mDescription = new Label
			{
				Text = pAgendapunt!=null ? pAgendapunt.DisplayDescription : string.Empty,
				TextColor = RxColors.GrayScale(RxColors.DESKTOP_TEXT_COLOR, pExpired),
				FontFamily = "DIN-Regular",
				FontSize = RxFonts.FontsizeM,
				HorizontalTextAlignment = TextAlignment.Start,
				HeightRequest = RxFonts.FontsizeM * 2,
				LineBreakMode = LineBreakMode.WordWrap,
				VerticalOptions=LayoutOptions.StartAndExpand
			};

			var lContentStack = new ContentView 
			{
				HorizontalOptions=LayoutOptions.Fill,
				VerticalOptions=LayoutOptions.Fill,
				Content = new StackLayout 
					{
						Padding = new Thickness(Preferences._PaddingLarge),
						Children = { mTitle, mDescription }
					}
			};

			// Create repeat
			mRepeatLabel = new Label 
			{
				Text = Strings.RepeatChar,
				TextColor = RxColors.GrayScale(RxColors.HEADER_TEXT_COLOR, pExpired),
				FontFamily = "DIN-Regular",
				FontSize = RxFonts.FontsizeTime,
				HorizontalOptions = LayoutOptions.End,
				VerticalOptions = LayoutOptions.Start
			};
			mRepeat = new ContentView 
			{
				HorizontalOptions=LayoutOptions.FillAndExpand,
				VerticalOptions=LayoutOptions.FillAndExpand,
				Padding = new Thickness(Preferences._Padding),
				Content = mRepeatLabel
			};

			// At construction the label always shows only the duration string; any weekday prefix
			// for small mode is added later, in UpdateContents.
			mDate = new Label 
			{
				Text = pAgendapunt!=null ? pAgendapunt.GetDurationString() : string.Empty,
				TextColor = RxColors.HEADER_TEXT_COLOR,
				FontFamily = "DIN-Medium",
				FontSize = RxFonts.FontsizeTime,
				HorizontalTextAlignment = TextAlignment.Start,
				LineBreakMode = LineBreakMode.WordWrap,
				VerticalOptions=LayoutOptions.StartAndExpand
			};

			// Create time.
			mTimeBkg = new ContentView{
				BackgroundColor = pAgendapunt!=null ? RxColors.GrayScale(ModelData.ConvertToDefaultColor(pAgendapunt.Type), pExpired) : Color.Transparent,
				WidthRequest=ModelSettings.ScaleUniform(90),
				VerticalOptions=LayoutOptions.Fill,
				HorizontalOptions=LayoutOptions.EndAndExpand,
				Padding = new Thickness(Preferences._Padding),
				Content = new StackLayout
					{
						Children = { mDate }
					}
			};
			// Create Grid
			var lGrid = new Grid{
				Opacity = lOpacity,
				ColumnSpacing = 0,
				RowSpacing = 0,
				HorizontalOptions=LayoutOptions.Fill,
				VerticalOptions=LayoutOptions.Start,
				BackgroundColor=RxColors.GrayScale(RxColors.TABLE_ROW0_COLOR, pExpired),
				RowDefinitions = 
				{
							new RowDefinition { Height = new GridLength(ModelSettings.ScaleY(75), GridUnitType.Star)  },
				},
				ColumnDefinitions = 
				{
							new ColumnDefinition { Width = new GridLength(ModelSettings.ScaleUniform(lPanelWidth), GridUnitType.Absolute)  },
							new ColumnDefinition { Width = new GridLength(100, GridUnitType.Star) },
							new ColumnDefinition { Width = new GridLength(ModelSettings.ScaleUniform(100), GridUnitType.Absolute) },
				}
			};

			// Set items
			lGrid.Children.Add(mIconBkg, 0, 0);
			// Added after the icon background in the same cell, so the check mark draws on top of
			// it; mRepeat sits over mTimeBkg the same way.
			lGrid.Children.Add(mConfirmImage, 0, 0);
			lGrid.Children.Add(lContentStack, 1, 0);
			lGrid.Children.Add(mTimeBkg, 2, 0);
			lGrid.Children.Add(mRepeat, 2, 0);

			var lButton = new Button{
				BackgroundColor = Color.Transparent,
				Command = new Command(async (o)=>{
					// Called on every tap, including taps on expired rows and when no Command is
					// set.
					ScreensaverPage.Touch();
					if (!pExpired && this.Command!=null)
					{
						// Shrinks the row to 95% and back over two 50 ms steps, and the Command
						// runs only after the pulse finishes.
						await this.ScaleTo(0.95, 50, Easing.CubicOut);
						await this.ScaleTo(1, 50, Easing.CubicIn);
						this.Command.Execute(null);
					}
				})
			};

			// Spans row 0 from column 0 up to column 3 (left 0, right 3, top 0, bottom 1), i.e.
			// all three columns, and is added last, so it lies over every other child and catches
			// taps anywhere in the row.
			lGrid.Children.Add(lButton, 0, 3, 0, 1);

			Content = lGrid;

			// Update contents
			if (mConfirmImage!=null && mAppointment!=null)
			{
				// The check is still hidden at this point, so it becomes visible only for an
				// expired, confirmed appointment; an unexpired appointment keeps it hidden.
				if (!mConfirmImage.IsVisible && mAppointment.IsExpired)
				{
					if (mAppointment.IsConfirmed)
					{
						mConfirmImage.Source = RxImageSource.FromFile("iccheck");
						mConfirmImage.IsVisible = true;
					}
					else
					{
						mConfirmImage.IsVisible = false;
					}
				}
				else if (!mAppointment.IsExpired)
				{
					mConfirmImage.IsVisible = false;
				}
				// The repeat marker follows IsRepeatInstance; with a null appointment this block
				// is skipped and the marker keeps its default visibility.
				mRepeat.IsVisible = mAppointment.IsRepeatInstance;
			}
		}

		#region Public properties

		public Command Command
		{
			get;
			set;
		}

		public ModelAppointment Appointment
		{
			get
			{
				return mAppointment;
			}
			set
			{
				// A null value is ignored, so the row keeps its previous appointment and contents.
				if (value != null)
				{
					mAppointment = value;
					UpdateContents();
				}
			}
		}

		#endregion
		
		#region Private methods
		
		/// <summary>
		/// Refreshes the existing controls from mAppointment instead of rebuilding the layout; each
		/// control is null-checked before use.
		/// </summary>
		void UpdateContents()
		{
			if (mIcon!=null)
			{
				mIcon.Source = mAppointment!=null ? ModelData.ConvertToDefaultLogo(mAppointment.Type) : ModelData.ConvertToDefaultLogo(TAgendaType.Anders);
			}

			if (mConfirmImage!=null && mAppointment!=null)
			{
				// If the check is already visible, this branch is skipped, so a row already marked
				// confirmed keeps the mark while it stays expired; an unexpired appointment hides
				// it.
				if (!mConfirmImage.IsVisible && mAppointment.IsExpired)
				{
					if (mAppointment.IsConfirmed)
					{
						mConfirmImage.Source = RxImageSource.FromFile("iccheck");
						mConfirmImage.IsVisible = true;
					}
					else
					{
						mConfirmImage.IsVisible = false;
					}
				}
				else if (!mAppointment.IsExpired)
				{
					mConfirmImage.IsVisible = false;
				}
			}

			if (mTitle!=null)
			{
				mTitle.Text = mAppointment!=null ? mAppointment.DisplayTitle : string.Empty;
			}
			if (mDescription!=null)
			{
				mDescription.Text = mAppointment!=null ? mAppointment.DisplayDescription : string.Empty;
			}
			if (mDate!=null)
			{
				var lIsToday = mAppointment!=null ? ModelData.ClearTimeDate(mAppointment.StartDate)==ModelData.ClearTimeDate(DateTime.Now) : true;
				var lIsTomorrow = mAppointment!=null ? ModelData.ClearTimeDate(mAppointment.StartDate)==ModelData.ClearTimeDate(DateTime.Now.AddDays(1)) : true;
				var lIsAfterTomorrow = mAppointment!=null ? ModelData.ClearTimeDate(mAppointment.StartDate)>ModelData.ClearTimeDate(DateTime.Now.AddDays(1)) : true;

				lIsToday = false;
				lIsTomorrow = false;
				lIsAfterTomorrow = true;

				// In small mode the label becomes the culture-dependent abbreviated weekday name
				// of StartDate, a line break, then the duration string; outside small mode the
				// text from the constructor is left as it is.
				if (_Small)
				{
					if (lIsToday)
					{
						mDate.Text = mAppointment!=null ? mAppointment.GetDurationString() : string.Empty;
					}
					else if (lIsTomorrow)
					{
						mDate.Text = mAppointment!=null ? Strings.Morgen+"\n"+mAppointment.GetDurationString() : string.Empty;
					}
					else if (lIsAfterTomorrow)
					{
						mDate.Text = mAppointment!=null ? mAppointment.StartDate.ToString("ddd")+"\n"+mAppointment.GetDurationString() : string.Empty;
					}
				}
			}
			if (mIconBkg!=null)
			{
				// Background colors are refreshed from the appointment type without passing
				// through RxColors.GrayScale as the constructor does.
				mIconBkg.BackgroundColor = mAppointment!=null ? ModelData.ConvertToDefaultColor(mAppointment.Type) : Color.Transparent;
			}
			if (mTimeBkg!=null)
			{
				mTimeBkg.BackgroundColor = mAppointment!=null ? ModelData.ConvertToDefaultColor(mAppointment.Type) : Color.Transparent;
			}

			if (mRepeat!=null)
			{
				mRepeat.IsVisible = mAppointment!=null ? (bool)mAppointment.IsRepeatInstance : false;
			}
		}
		
		#endregion
	}
}
