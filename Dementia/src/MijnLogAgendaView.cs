/*
 * Shows one appointment as a compact log row, built directly as a one-row, four-column grid. The
 * columns hold the type icon on its colored background, the title, a completed marker, and a
 * colored date panel. The constructor sizes the columns from scaled values and fills every control
 * from the appointment; with a null appointment the texts stay empty and the backgrounds
 * transparent. Setting a non-null Appointment reruns UpdateContents, which refreshes the same
 * controls in place. After such an update the date panel shows the duration string instead of the
 * start-date string used at construction.
 */
using System;

using Xamarin.Forms;

namespace Dementia
{
	public class MijnLogAgendaView : Grid 
	{
		/// <summary>
		/// Stays null when the constructor receives null, until a non-null value is assigned
		/// through Appointment.
		/// </summary>
		ModelAppointment mAppointment;
		Image mIcon;
		Image mCompleted;
		Label mTitle;
		Label mDate;
		Label mCompletedText;
		ContentView mIconBkg;
		ContentView mTimeBkg;
		ContentView mTitleBkg;

		public MijnLogAgendaView(ModelAppointment pAgendapunt)
		{
			mAppointment = pAgendapunt;

			// All sizes are scaled through ModelSettings; width2 becomes the row height and height
			// becomes the width of the completed-marker column.
			var sizeImage = ModelSettings.ScaleUniform(32);
			var sizeIcon = ModelSettings.ScaleUniform(64);
			var width1 = ModelSettings.ScaleUniform(100);
			var width2 = ModelSettings.ScaleY(75);
			var width3 = ModelSettings.ScaleY(90);
			var height = ModelSettings.ScaleY(36);
			var ts = ModelSettings.ScaleY(Preferences._Padding);

			// Collection view cell layout options
			this.BackgroundColor = RxColors.DESKTOP_WINDOW1_COLOR;

			// Create Grid
			this.ColumnSpacing = 0;
			this.RowSpacing = 0;
			this.HorizontalOptions=LayoutOptions.Fill;
			this.VerticalOptions=LayoutOptions.Start;
			// The star row uses the scaled 75, and HeightRequest below fixes the row at that same
			// value.
			this.RowDefinitions.Add(new RowDefinition { Height=new GridLength(ModelSettings.ScaleY(75), GridUnitType.Star)  });
			// Columns, left to right: icon (scaled 100), title (takes the remaining width),
			// completed marker (ScaleY(36)), date panel (ScaleY(90)).
			this.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(width1, GridUnitType.Absolute) });
			this.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(100, GridUnitType.Star) });
			this.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(height, GridUnitType.Absolute) });
			this.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(width3, GridUnitType.Absolute) });
			this.HeightRequest = width2;

			mIcon = new Image
			{
				HorizontalOptions=LayoutOptions.Center,
				VerticalOptions=LayoutOptions.Start,
				WidthRequest=sizeIcon,
				HeightRequest=sizeIcon,
				Source = pAgendapunt!=null ? ModelData.ConvertToDefaultLogo(pAgendapunt.Type) : null
			};

			// Create Icon
			mIconBkg = new ContentView{
				BackgroundColor = pAgendapunt!=null ? ModelData.ConvertToDefaultColor(pAgendapunt.Type) : Color.Transparent,
				HorizontalOptions=LayoutOptions.Fill,
				VerticalOptions=LayoutOptions.Fill
			};

			// Create time.
			mDate = new Label 
			{
				Text = pAgendapunt!=null ? pAgendapunt.GetStartDateString() : string.Empty,
				TextColor = RxColors.HEADER_TEXT_COLOR,
				FontFamily = "DIN-Medium",
				FontSize = RxFonts.FontsizeTime,
				HorizontalTextAlignment = TextAlignment.Center,
				VerticalTextAlignment=TextAlignment.Start,
				LineBreakMode = LineBreakMode.WordWrap,
				VerticalOptions=LayoutOptions.StartAndExpand
			};				

			// Create Bkg2.
			mTimeBkg = new ContentView{
				BackgroundColor = pAgendapunt!=null ? ModelData.ConvertToDefaultColor(pAgendapunt.Type) : Color.Transparent,
				HorizontalOptions=LayoutOptions.Fill,
				VerticalOptions=LayoutOptions.Fill,
				Padding = new Thickness(Preferences._Padding),
				Content = mDate
			};

			// Create title.
			mTitle = new Label 
			{
				Text = pAgendapunt!=null ? pAgendapunt.DisplayTitle : string.Empty,
				TextColor = RxColors.DESKTOP_TEXT_COLOR,
				FontFamily = "DIN-Regular",
				FontSize = RxFonts.FontsizeM,
				HorizontalTextAlignment = TextAlignment.Start,
				VerticalTextAlignment=TextAlignment.Start,
				LineBreakMode = LineBreakMode.TailTruncation,
				HorizontalOptions=LayoutOptions.Fill,
				VerticalOptions=LayoutOptions.Fill
			};				

			// Create Bkg2.
			mTitleBkg = new ContentView{
				BackgroundColor = Color.Transparent,
				HorizontalOptions=LayoutOptions.Fill,
				VerticalOptions=LayoutOptions.Fill,
				Padding = new Thickness(Preferences._PaddingLarge),
				Content = mTitle
			};

			// Check image shown only for a confirmed appointment; TranslationY moves it down by
			// the scaled padding so it sits below the row's top edge.
			mCompleted = new Image
			{
				TranslationY=ts,
				IsVisible=pAgendapunt!=null && pAgendapunt.IsConfirmed,
				HorizontalOptions=LayoutOptions.Center,
				VerticalOptions=LayoutOptions.Start,
				WidthRequest=sizeImage,
				HeightRequest=sizeImage,
				Source=RxImageSource.FromFile("Available")
			};

			// The icon background has no content of its own, so mIcon is added to the same cell
			// afterwards to draw above it.
			this.Children.Add(mIconBkg, 0, 0);
			this.Children.Add(mTimeBkg, 3, 0);
			this.Children.Add(mIcon, 0, 0);
			this.Children.Add(mTitleBkg, 1, 0);
			this.Children.Add(mCompleted, 2, 0);
		}

		#region Public properties
		
		public ModelAppointment Appointment
		{
			get
			{
				return mAppointment;
			}
			set
			{
				// A null value is ignored, leaving the current appointment and the displayed
				// contents unchanged.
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
		/// Does nothing when no appointment is set; otherwise it rewrites title, date, colors, icon
		/// and the completed flag on the existing controls.
		/// </summary>
		void UpdateContents()
		{
			if (mAppointment!=null)
			{
				if (mTitle!=null)
				{
					mTitle.Text = mAppointment.DisplayTitle;
				}
				if (mDate!=null)
				{
					// Replaces the start-date string set in the constructor with the duration
					// string.
					mDate.Text =  mAppointment.GetDurationString();
				}
				if (mIconBkg!=null)
				{
					mIconBkg.BackgroundColor = ModelData.ConvertToDefaultColor(mAppointment.Type);
				}
				if (mTimeBkg!=null)
				{
					mTimeBkg.BackgroundColor = ModelData.ConvertToDefaultColor(mAppointment.Type);
				}
				if (mIcon!=null)
				{
					mIcon.Source = ModelData.ConvertToDefaultLogo(mAppointment.Type);
				}
				if (mCompleted!=null)
				{
					mCompleted.IsVisible = mAppointment!=null && mAppointment.IsConfirmed;
				}
			}
		}
		
		#endregion
	}
}
