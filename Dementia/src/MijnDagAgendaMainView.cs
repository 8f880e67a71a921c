/*
 * Builds a card that shows one appointment: a picture, a title and description, and a coloured
 * panel with a type icon and a time. The constructor picks one of two grid layouts depending on
 * pMobile. Assigning Appointment subscribes to the appointment's PropertyChanged and fills every
 * widget through UpdateContents. OnAgendaPropertyChanged then refreshes only the widgets tied to
 * the changed property. In the non-mobile layout, tapping plays a short scale animation and runs
 * Command, unless the card was built as expired.
 */
using System;
using Xamarin.Forms;
namespace Dementia
{
	public class MijnDagAgendaMainView : ContentView
	{
		private Command mCommand;
		private ModelAppointment mAppointment;
		private Label mTitle;
		private Label mDescription;
		private Image mImage;
		private Image mConfirmImage;
		private Image mIcon;
		private Label mDate;
		private ContentView mIconBkg;
		/// <summary>
		/// Set only by the constructor here; it selects the smaller size set.
		/// </summary>
		protected Boolean _Small = false;
		/// <summary>
		/// Fixed at construction and exposed by IsExpired; it is separate from the appointment's
		/// own IsExpired, which UpdateContents reads on every refresh.
		/// </summary>
		private Boolean _Expired = false;

		public MijnDagAgendaMainView(ModelAppointment pAgendapunt, Boolean pExpired = false, Boolean pSmall = false, Boolean pMobile = false)
		{
			_Expired = pExpired;
			_Small = pSmall;
			// This opacity is applied to the whole outer grid, so an expired card is dimmed as a
			// unit.
			double lOpacity = pExpired ? 0.6 : 1;
			// Each size is a design value passed through ModelSettings.ScaleUniform; for example
			// the picture width is 150 when small and 172 otherwise, before scaling.
			var lImageSize = ModelSettings.ScaleUniform(pSmall ? 150 : 172);
			var lImageHeight = ModelSettings.ScaleUniform(pSmall ? 120 : 137);
			var lIconSize = ModelSettings.ScaleUniform(pSmall ? 42 : 64);
			var lConfirmSize = ModelSettings.ScaleUniform(pSmall ? 32 : 32);
			var lTitleSize = pSmall ? RxFonts.FontsizeL : RxFonts.FontsizeXL;
			var lDescSize = pSmall ? RxFonts.FontsizeM : RxFonts.FontsizeL;

			mImage = new Image
			{
				HorizontalOptions = LayoutOptions.Start,
				VerticalOptions = LayoutOptions.Start,
				WidthRequest = lImageSize,
				HeightRequest = lImageHeight,
				Aspect = Aspect.AspectFill,
			};
			// Drawn over the top-left corner of the picture, shifted inward by the small padding;
			// it stays hidden until UpdateContents decides whether to show the check mark.
			mConfirmImage = new Image
			{
				TranslationX = Preferences._PaddingSmall,
				TranslationY = Preferences._PaddingSmall,
				HorizontalOptions = LayoutOptions.Start,
				VerticalOptions = LayoutOptions.Start,
				WidthRequest = lConfirmSize,
				HeightRequest = lConfirmSize,
				IsVisible = false
			};
			mIcon = new Image
			{
				WidthRequest = lIconSize,
				HeightRequest = lIconSize,
				VerticalOptions = LayoutOptions.Start,
				HorizontalOptions = LayoutOptions.Center,
			};
			mTitle = new Label
			{
				TextColor = RxColors.GrayScale(RxColors.DESKTOP_TEXT_COLOR,pExpired),
				FontFamily = "DIN-Regular",
				FontSize = lTitleSize,
				HorizontalTextAlignment = TextAlignment.Start,
				LineBreakMode = LineBreakMode.TailTruncation,
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.StartAndExpand,
			};
			mDescription = new Label
			{
				TextColor = RxColors.GrayScale(RxColors.DESKTOP_TEXT_COLOR, pExpired),
				FontFamily = "DIN-Regular",
				FontSize = lDescSize,
				HeightRequest = pSmall ? 3 * lDescSize : 3 * lDescSize,
				HorizontalTextAlignment = TextAlignment.Start,
				LineBreakMode = LineBreakMode.WordWrap,
				VerticalOptions = LayoutOptions.StartAndExpand,
			};
			mDate = new Label
			{
				TextColor =RxColors.GrayScale(RxColors.HEADER_TEXT_COLOR, pExpired),
				FontFamily = "DIN-Regular",
				FontSize = RxFonts.FontsizeL,
				HorizontalTextAlignment = TextAlignment.Start,
				LineBreakMode = LineBreakMode.WordWrap,
				VerticalOptions = LayoutOptions.Start,
			};
			// Title above description; both layouts place this stack in column 1.
			var t = new StackLayout
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.Start,
				Padding = new Thickness(Preferences._Padding),
				Children =
				{
					mTitle,
					mDescription
				}
			};
			// Holds the icon over the time; its background colour comes from the appointment type
			// in UpdateContents.
			mIconBkg = new ContentView
			{
				VerticalOptions = LayoutOptions.FillAndExpand,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Padding = new Thickness(Preferences._Padding),
				Content = new StackLayout
                {
                    Children =
                    {
	                    mIcon,
	                    mDate
                    }
                }
			};

			Grid lView;
			if (pMobile)
			{
				// The mobile row height is a scaled 150 whether or not pSmall is set.
				lImageHeight = ModelSettings.ScaleUniform(150);
				// Two star columns in a 260:430 ratio, so the left column gets 260/690, about 38%
				// of the width.
				lView = new Grid
				{
					Opacity = lOpacity,
					ColumnSpacing = 0,
					RowSpacing = 0,
					HorizontalOptions = LayoutOptions.Fill,
					VerticalOptions = LayoutOptions.Start,
					BackgroundColor = RxColors.GrayScale(RxColors.DESKTOP_WINDOW1_COLOR, pExpired),
					RowDefinitions =
					{
						new RowDefinition() { Height=new GridLength(lImageHeight, GridUnitType.Absolute) },
					},
					ColumnDefinitions =
					{
						new ColumnDefinition() { Width=new GridLength(260, GridUnitType.Star) },
						new ColumnDefinition() { Width=new GridLength(430, GridUnitType.Star) },
					}
				};
				// This grid sits in the left column and splits it 5:3, with the picture on the
				// left and the icon and time on the right.
				var lGrid = new Grid
				{
					Padding = Preferences._Padding,
					ColumnSpacing = Preferences._Padding,
					RowSpacing = 0,
					HorizontalOptions = LayoutOptions.Fill,
					VerticalOptions = LayoutOptions.Fill,
					RowDefinitions =
					{
						new RowDefinition() { Height=new GridLength(1, GridUnitType.Star) },
					},
					ColumnDefinitions =
					{
						new ColumnDefinition() { Width=new GridLength(5, GridUnitType.Star) },
						new ColumnDefinition() { Width=new GridLength(3, GridUnitType.Star) },
					}
				};
				// Mobile overrides the font sizes chosen above, regardless of pSmall.
				mDate.FontSize = RxFonts.FontsizeM;
				mTitle.FontSize = RxFonts.FontsizeL;
				mDescription.FontSize = RxFonts.FontsizeM;
				mDate.HorizontalOptions = LayoutOptions.Center;
				mDate.VerticalOptions = LayoutOptions.End;
				mIcon.HorizontalOptions = LayoutOptions.Center;
				mIcon.VerticalOptions = LayoutOptions.Start;
				// The field now points to this empty view, so UpdateContents and the Type handler
				// colour this instance, which serves as the background behind lGrid.
				mIconBkg = new ContentView
				{
					VerticalOptions = LayoutOptions.FillAndExpand,
					HorizontalOptions = LayoutOptions.FillAndExpand,

				};
                lGrid.Children.Add(mImage,0,0);
                // The time and the icon share cell (1,0); the time is aligned to the bottom and
                // the icon to the top so they do not cover each other.
                lGrid.Children.Add(mDate,1,0);
                lGrid.Children.Add(mIcon,1,0);

				// Grid children added later are drawn on top, so the coloured background goes
				// first and lGrid is laid over it in the same cell.
				lView.Children.Add(mIconBkg,0,0);
				lView.Children.Add(lGrid,0,0);
				lView.Children.Add(t,1,0);
			}
			else
			{
				// Three columns: a fixed picture width, the text filling the remaining space, and
				// a fixed scaled 100 for the icon panel.
				lView = new Grid
				{
					Opacity = lOpacity,
					ColumnSpacing = 0,
					RowSpacing = 0,
					HorizontalOptions = LayoutOptions.Fill,
					VerticalOptions = LayoutOptions.Start,
					BackgroundColor = RxColors.GrayScale(RxColors.DESKTOP_WINDOW1_COLOR, pExpired),
					RowDefinitions =
					{
						new RowDefinition() { Height=new GridLength(lImageHeight, GridUnitType.Absolute) },
					},
					ColumnDefinitions =
					{
						new ColumnDefinition() { Width=new GridLength(lImageSize, GridUnitType.Absolute) },
						new ColumnDefinition() { Width=new GridLength(100, GridUnitType.Star) },
						new ColumnDefinition() { Width=new GridLength((double)ModelSettings.ScaleUniform(100), GridUnitType.Absolute)},
					}
				};

				lView.Children.Add(mImage, 0, 0);
				// Added after mImage in the same cell so the check mark renders over the picture.
				lView.Children.Add(mConfirmImage, 0, 0);
				lView.Children.Add(t, 1, 0);
				lView.Children.Add(mIconBkg, 2, 0);
				// A transparent button from column 0 to 3 and row 0 to 1 covers the whole card and
				// catches the taps.
				lView.Children.Add(
                    new Button
                    {
                        BackgroundColor = Color.Transparent,
						Command = new Command(async (o) =>
						{
							// Runs before the expired check, so every tap reaches it, including
							// taps on expired cards.
							ScreensaverPage.Touch();

							// pExpired is the captured constructor flag; when it is set, or when
							// no Command has been assigned, the tap does nothing more.
							if (!pExpired && mCommand != null)
							{
								// Each await finishes before the next step, so the command runs
								// only after the 50 ms shrink to 95% and the 50 ms return.
								await this.ScaleTo(0.95, 50, Easing.CubicOut);
								await this.ScaleTo(1, 50, Easing.CubicIn);
								// Passes whatever CommandParameter holds at the moment of the tap.
								mCommand.Execute(CommandParameter);
							}
						})
                    }, 0, 3, 0, 1);
			}
			Content = lView;
			// Set last because the setter calls UpdateContents, which writes into the widgets
			// created above.
			this.Appointment = pAgendapunt;
		}

		public Command Command
		{
			get { return mCommand; }
			set { mCommand = value; }
		}

		public object CommandParameter { get; set; }
		public ModelAppointment Appointment
		{
			get { return mAppointment; }
			// A null value is ignored and the previous appointment stays shown.
			set
			{
				if (value != null)
				{
					mAppointment = value;
					// Removing the handler before adding it keeps it attached once when the same
					// appointment is assigned again.
					mAppointment.PropertyChanged -= OnAgendaPropertyChanged;
					mAppointment.PropertyChanged += OnAgendaPropertyChanged;
					UpdateContents();
				}
			}
		}

		public Boolean IsExpired
		{
			get { return _Expired; }
		}

		private void OnAgendaPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			// Every branch below also checks that the sender is the current appointment, so events
			// from any other appointment are ignored.
			var lAgendaPunt = (ModelAppointment)sender;
			if (lAgendaPunt != null && e != null)
			{
				// Names are compared ordinally, so only an exact, case-sensitive match triggers an
				// update.
				if (String.Compare(e.PropertyName, "Title",StringComparison.Ordinal)==0)
				{
					if(mAppointment!=null && mAppointment == lAgendaPunt)
						mTitle.Text = lAgendaPunt.DisplayTitle;
				}
				if (String.Compare(e.PropertyName, "Description",StringComparison.Ordinal)==0)
				{
					if(mAppointment!=null && mAppointment == lAgendaPunt)
						mDescription.Text = lAgendaPunt.DisplayDescription;
				}
				// A change to either end of the time range rebuilds the time text.
				if (String.Compare(e.PropertyName, "StartDate",StringComparison.Ordinal)==0 || String.Compare(e.PropertyName, "EndDate",StringComparison.Ordinal)==0)
				{
					if (mAppointment != null && mAppointment == lAgendaPunt)
						mDate.Text = mAppointment.GetDurationString();
				}
				if (String.Compare(e.PropertyName, "Type",StringComparison.Ordinal)==0)
				{
					if(mAppointment!=null && mAppointment == lAgendaPunt)
					{
						mIcon.Source = ModelData.ConvertToDefaultLogo(mAppointment.Type);
						mImage.Source = mAppointment.GetTypeImage();
						mIconBkg.BackgroundColor = ModelData.ConvertToDefaultColor(mAppointment.Type);
					}
				}
                if (mAppointment!=null && String.Compare(e.PropertyName, "ImagePath",StringComparison.Ordinal)==0)
                {
                    Console.WriteLine("Propertychanged");
	                if (mAppointment != null && mAppointment == lAgendaPunt)
						mImage.Source = lAgendaPunt.GetTypeImage();
	            }
				if (String.Compare(e.PropertyName, "RepeatType",StringComparison.Ordinal)==0)
				{
				}
				if (String.Compare(e.PropertyName, "AlarmType",StringComparison.Ordinal)==0)
				{
				}
			}
		}

		/// <summary>
		/// Pushes the whole current appointment into the widgets; it returns at once when no
		/// appointment is set.
		/// </summary>
		private void UpdateContents()
		{
			if (mAppointment == null)
				return;

			if (mImage != null && mAppointment!=null)
			{
				mImage.Source = mAppointment!=null ? mAppointment.GetTypeImage() : ModelData.ConvertToDefaultImage(TAgendaType.Anders);
			}
			if (mConfirmImage!=null && mAppointment!=null)
			{
				// The check mark is shown only when the appointment is expired and confirmed. For
				// example, an expired, confirmed appointment gets visible iccheck; on the next
				// call IsVisible is already true, so neither branch runs and the mark stays. A
				// non-expired appointment always hides it.
				if (!mConfirmImage.IsVisible && mAppointment.IsExpired)
				{
					mConfirmImage.IsVisible = true;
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
				else if(!mAppointment.IsExpired)
				{
					mConfirmImage.IsVisible = false;
				}
			}
			if (mIcon != null)
			{
				mIcon.Source = mAppointment!=null ? ModelData.ConvertToDefaultLogo(mAppointment.Type) : ModelData.ConvertToDefaultLogo(TAgendaType.Anders);
				// Dims the icon by the appointment's own state, even when the card itself was not
				// built as expired.
				mIcon.Opacity = mAppointment.IsExpired ? 0.6 : 1.0;
			}
			if (mTitle != null)
			{
				mTitle.Text = mAppointment!=null ? mAppointment.DisplayTitle : String.Empty;
			}
			if (mDescription != null)
			{
				mDescription.Text = mAppointment != null ? mAppointment.DisplayDescription : String.Empty;
			}
			if (mDate != null)
			{
				mDate.Text = mAppointment!=null ? mAppointment.GetDurationString() : "--:--";
			}
			if (mIconBkg != null)
			{
				// Uses the type colour, grey-scaled when the appointment is expired.
				mIconBkg.BackgroundColor = mAppointment!=null ? RxColors.GrayScale(ModelData.ConvertToDefaultColor(mAppointment.Type),mAppointment.IsExpired) : Color.Transparent;
			}
		}
	}
}
