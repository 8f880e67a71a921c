/*
 * Builds a tappable card for one appointment, with a picture, a type icon on a coloured
 * background, the start time, a title and a description. The constructor picks one of two layouts
 * from the device idiom: on phones two stacked rows, otherwise a single row with three columns.
 * The fields keep references to the labels and images so that setting Appointment can refill them
 * through UpdateContents without rebuilding the layout. A transparent button over the whole card
 * plays a short press animation and then runs whatever Command has been assigned.
 */
using System;

using Acr.UserDialogs;

using Xamarin.Forms;
using Splat;


using Plugin.Connectivity;

namespace Dementia
{
	public class AlarmAgendaView : ContentView
	{
		/// <summary>
		/// Assigned from outside through the Command property; taps do nothing while it is null.
		/// </summary>
		Command mCommand = null;
		ModelAppointment mAppointment;

		Label mRepeatLabel = null;
		Label mTitle = null;
		Label mDescription = null;
		Image mImage = null;
		Image mIcon = null;
		Label mDate = null;
		ContentView mRepeat = null;
		ContentView mIconBkg = null;
		/// <summary>
		/// Set once in the constructor; it picks the font sizes and the layout.
		/// </summary>
		bool mIsPhone = false;

		/// <summary>
		/// Creates the shared child views first, then wraps them in the idiom-specific grid, and
		/// only assigns the appointment at the end, so UpdateContents finds every field already
		/// created.
		/// </summary>
		public AlarmAgendaView(ModelAppointment pAgendapunt)
		{
			bool lExpired = false;

			mIsPhone = (Device.Idiom == TargetIdiom.Phone);

			double lMarginWeb = 1;
			double lPicWidth = 172;
			double lPicHeight = 137;
			double lIconSize = 64;

			// Phones get one font step smaller than other devices, for both the header and the
			// body text.
			int lHeaderFontSize = mIsPhone ? RxFonts.FontsizeL : RxFonts.FontsizeXL;
			int lTextFontSize = mIsPhone ? RxFonts.FontsizeMPlus : RxFonts.FontsizeL;

			mImage = new Image() { HorizontalOptions = LayoutOptions.Start, VerticalOptions = LayoutOptions.Center, WidthRequest = ModelSettings.ScaleUniform(lPicWidth), HeightRequest = ModelSettings.ScaleUniform(lPicHeight) };

			mIcon = new Image()
			{
				WidthRequest = ModelSettings.ScaleUniform(lIconSize),
				HeightRequest = ModelSettings.ScaleUniform(lIconSize),
				VerticalOptions = LayoutOptions.Center,
				HorizontalOptions = LayoutOptions.Center
			};
			mTitle = new Label() { TextColor = RxColors.GrayScale(RxColors.DESKTOP_TEXT_COLOR, lExpired), FontFamily = RxFonts.FontName, FontSize = lHeaderFontSize, HorizontalTextAlignment = TextAlignment.Start, LineBreakMode = LineBreakMode.TailTruncation, VerticalOptions = LayoutOptions.StartAndExpand };
			mDescription = new Label() { TextColor = RxColors.GrayScale(RxColors.DESKTOP_TEXT_COLOR, lExpired), FontFamily = RxFonts.FontName, FontSize = lTextFontSize, HorizontalTextAlignment = TextAlignment.Start, LineBreakMode = LineBreakMode.TailTruncation, VerticalOptions = LayoutOptions.StartAndExpand };

			mDate = new Label() { TextColor = RxColors.GrayScale(RxColors.HEADER_TEXT_COLOR, lExpired), FontFamily = RxFonts.FontName, FontSize = RxFonts.FontsizeL, HorizontalTextAlignment = TextAlignment.Start, LineBreakMode = LineBreakMode.TailTruncation, HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center };

			ContentView lFirstContent = new ContentView()
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.Start,
				Content = new StackLayout()
				{
					Padding = new Thickness(ModelSettings.ScaleUniform(10), ModelSettings.ScaleUniform(10)),
					Children =
					{
						mTitle, mDescription
					}
				}
			};

			// Two equal star columns: the picture on the left, and the icon stacked above the date
			// on the right. Only the phone branch puts this grid in the card.
			Grid lInner = new Grid()
			{
				Opacity = lMarginWeb,
				Padding = new Thickness(ModelSettings.ScaleUniform(4), ModelSettings.ScaleUniform(4)),

				ColumnSpacing = 0,
				RowSpacing = 0,

				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Fill,

				RowDefinitions =
				{
					new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) }
				},
				ColumnDefinitions =
				{
					new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) },
					new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) }
				}
			};

			lInner.Children.Add(mImage, 0, 0);
			lInner.Children.Add(new StackLayout()
			{
				Orientation = StackOrientation.Vertical,
				HorizontalOptions = LayoutOptions.End,
				VerticalOptions = LayoutOptions.Center,
				Children =
				{
					mIcon, mDate
				}
			}, 1, 0);


			if (mIsPhone)
			{
				// On phones the coloured background fills its whole row and holds the picture,
				// icon and date together.
				mIconBkg = new ContentView()
				{
					VerticalOptions = LayoutOptions.Fill,
					HorizontalOptions = LayoutOptions.Fill,
					Padding = (Thickness)0,
					Content = lInner
				};
			}
			else
			{
				// On other devices the coloured background is a fixed 172 by 137 box in the
				// right-hand column, holding only the icon and the date.
				mIconBkg = new ContentView()
				{
					WidthRequest = lPicWidth,
					HeightRequest = lPicHeight,
					VerticalOptions = LayoutOptions.Start,
					HorizontalOptions = LayoutOptions.End,
					Padding = new Thickness(0),

					Content = new StackLayout()
					{
						VerticalOptions = LayoutOptions.Fill,
						HorizontalOptions = LayoutOptions.Fill,
						Orientation = StackOrientation.Vertical,
						Children =
						{
							mIcon, mDate
						}
					}
				};
			}

			Grid lOuter = null;

			if (mIsPhone)
			{
				// Width is the screen width minus the large padding on both sides; both rows use
				// the same absolute photo height, so the card is twice that height.
				lOuter = new Grid()
				{
					Opacity = lMarginWeb,
					Padding = new Thickness(ModelSettings.ScaleUniform(4), ModelSettings.ScaleUniform(4)),
					ColumnSpacing = 0,
					RowSpacing = 0,

					WidthRequest = Preferences._ScreenWidth - Preferences._PaddingXLarge * 2,
					HorizontalOptions = LayoutOptions.Center,
					VerticalOptions = LayoutOptions.Start,

					BackgroundColor = RxColors.GrayScale(RxColors.DESKTOP_WINDOW1_COLOR, lExpired),


					RowDefinitions =
						{
							new RowDefinition() { Height = new GridLength(Preferences._MobileMomentPhotoHeight, GridUnitType.Absolute)},
							new RowDefinition() { Height = new GridLength(Preferences._MobileMomentPhotoHeight, GridUnitType.Absolute)},
						},
					ColumnDefinitions =
						{
							new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) }

						}
				};
				lOuter.Children.Add(mIconBkg, 0, 0);
				lOuter.Children.Add(lFirstContent, 0, 1);
				// Added last so it is drawn on top of the other children and receives the tap; the
				// range 0,1,0,2 covers the single column across both rows.
				lOuter.Children.Add(new Button() { BackgroundColor = Color.Transparent, Command = new Command(async (object o) =>
				{
					if (!lExpired && mCommand != null)
					{

						// The card shrinks to 95% over 50 ms and springs back over another 50 ms
						// before the command runs, so the animation finishes before any navigation
						// starts.
						await this.ScaleTo(0.95, 50, Easing.CubicOut);
						await this.ScaleTo(1, 50, Easing.CubicIn);

						mCommand.Execute(null);
					}
				})
				}, 0, 1, 0, 2);
			}
			else
			{
				// Three columns: the picture at its scaled fixed width, the text taking the
				// remaining star space, and the icon box at a scaled fixed 100.
				lOuter = new Grid()
				{
					Opacity = lMarginWeb,
					Padding = new Thickness(ModelSettings.ScaleUniform(4), ModelSettings.ScaleUniform(4)),
					ColumnSpacing = 0,
					RowSpacing = 0,

					HorizontalOptions = LayoutOptions.Fill,
					VerticalOptions = LayoutOptions.Start,

					BackgroundColor = RxColors.GrayScale(RxColors.DESKTOP_WINDOW1_COLOR, lExpired),


					RowDefinitions =
						{
							new RowDefinition() { Height = new GridLength(ModelSettings.ScaleY(lPicHeight), GridUnitType.Absolute)}
						},
					ColumnDefinitions =
						{
							new ColumnDefinition() { Width = new GridLength(ModelSettings.ScaleUniform(lPicWidth), GridUnitType.Absolute) },
							new ColumnDefinition() { Width = new GridLength(100, GridUnitType.Star) },
							new ColumnDefinition() { Width = new GridLength(ModelSettings.ScaleUniform(100), GridUnitType.Absolute) }
						}
				};
				lOuter.Children.Add(mImage, 0, 0);
				lOuter.Children.Add(lFirstContent, 1, 0);
				lOuter.Children.Add(mIconBkg, 2, 0);
				// The range 0,3,0,1 spans all three columns of the single row, so a tap anywhere
				// on the card is captured.
				lOuter.Children.Add(new Button()
				{
					BackgroundColor = Color.Transparent, Command = new Command(async (object o) =>
					{
						if (!lExpired && mCommand != null)
						{
							await this.ScaleTo(0.95, 50, Easing.CubicOut);
							await this.ScaleTo(1, 50, Easing.CubicIn);

							mCommand.Execute(null);
						}
					})
				}, 0, 3, 0, 1);
			}
			base.Content = lOuter;

			Appointment = pAgendapunt;
		}

		public Command Command
		{
			get
			{
				return mCommand;
			}
			set
			{
				mCommand = value;
			}
		}

		/// <summary>
		/// A null value is ignored and keeps the previous appointment; a non-null value refreshes
		/// every label and image at once.
		/// </summary>
		public ModelAppointment Appointment
		{
			get
			{
				return mAppointment;
			}
			set
			{
				if (value != null)
				{
					mAppointment = value;
					UpdateContents();
				}
			}
		}


		/// <summary>
		/// Fire-and-forget: the caller does not wait for the 500 ms animation. true shrinks the
		/// card to 90%, false grows it to 110%; neither call returns the scale to 1.
		/// </summary>
		public async void AnimateCalling(bool pInOut)
		{
			if (pInOut)
			{
				await this.ScaleTo(0.9, 500, Easing.CubicOut);
			}
			else
			{
				await this.ScaleTo(1.1, 500, Easing.CubicOut);
			}
		}

		/// <summary>
		/// Refills each child view from mAppointment, with a placeholder for each one ("---",
		/// "--:--", empty, or the images of the Anders type) when there is no appointment.
		/// </summary>
		private void UpdateContents()
		{
			if (mImage != null)
			{
				mImage.Source = (mAppointment != null) ? mAppointment.GetTypeImage() : ModelData.ConvertToDefaultImage(TAgendaType.Anders);
			}

			if (mIcon != null)
			{
				mIcon.Source = (mAppointment != null) ? ModelData.ConvertToDefaultLogo(mAppointment.Type) : ModelData.ConvertToDefaultLogo(TAgendaType.Anders);
			}


			if (mTitle != null)
			{
				mTitle.Text = (mAppointment != null) ? mAppointment.DisplayTitle : "---";
			}

			if (mDescription != null)
			{
				mDescription.Text = (mAppointment != null) ? mAppointment.DisplayDescription : string.Empty;
			}
			if (mDate != null)
			{
				mDate.Text = (mAppointment != null) ? mAppointment.GetStartDateString() : "--:--";
			}


			// The background takes the colour of the appointment type and is turned to grayscale
			// once EndDate lies before the current time, e.g. an appointment that ended an hour
			// ago shows grey.
			if (mIconBkg != null)
			{
				bool lExpired = mAppointment.EndDate < DateTime.Now;
				 mIconBkg.BackgroundColor = (mAppointment != null) ? RxColors.GrayScale(ModelData.ConvertToDefaultColor(mAppointment.Type), lExpired) : Color.Transparent;
			}
		}

	}
}
