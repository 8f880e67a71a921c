/*
 * Builds the same profile header as MobileLabelProfiel in a smaller layout. The grid's second row
 * and first column are 120 scaled units, while the image and web view are requested at 160. The
 * title and edit button use the M font and SwitchSizeM metrics. Assigning a non-null User runs
 * Update, which loads the ProfileImage URI or the bundled "profiel" file, reloading only when the
 * URI changes. A load failure reported by the circle image switches to a web view that renders an
 * HTML template with that URL. The image overlay and edit button each own a command that flashes
 * the image and then runs Command with CommandParameter, with no internet check.
 */
using System;
using Xamarin.Forms;

namespace Dementia
{
	public class RxLabelProfiel : ContentView
	{
		const int PROFIEL_OFFSETY = 8;
		protected Label mRoleLabel;
		protected Label mSubLabel;
		protected Label mLabel;
		protected RxCircleImage mImage;
		protected WebView mWebImage;
		protected Button mEditButton;
		protected Button mImageButton;
		protected Command mEditCommand;
		protected User _User;
		String mCurrentImageName = String.Empty;
		public Object CommandParameter;
		public String ProfilePath { get; set; }

		public RxLabelProfiel()
		{
			HorizontalOptions = LayoutOptions.FillAndExpand;

			// myheight (scaled 160) sizes only the image and web view; the grid's own cell uses
			// scaled 120.
			var myheight = ModelSettings.ScaleUniform(160);
			var grid = new Grid
			{
				RowSpacing = 0,
				ColumnSpacing = 0,
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.FillAndExpand,
				RowDefinitions =
				{
					new RowDefinition { Height = new GridLength(RxFonts.LabelSizeM, GridUnitType.Absolute) },
					new RowDefinition { Height = new GridLength(ModelSettings.ScaleUniform(120), GridUnitType.Absolute) }
				},
				ColumnDefinitions =
				{
					new ColumnDefinition { Width = new GridLength(ModelSettings.ScaleUniform(120), GridUnitType.Absolute) },
					new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
				}
			};

			mImage = new RxCircleImage
			{
				Source = ModelData.ProfileImg,
				Aspect = Aspect.AspectFill,
				HorizontalOptions = LayoutOptions.Start,
				VerticalOptions = LayoutOptions.Start,
				WidthRequest = myheight,
				HeightRequest = myheight,
				OnImageFail = OnImageFail
			};

			// Hidden at first and placed in mImage's cell at the same size; Update and OnImageFail
			// flip IsVisible on the pair so only one shows.
			mWebImage = new WebView
			{
				BackgroundColor = Color.Transparent,
				WidthRequest = myheight,
				HeightRequest = myheight,
				HorizontalOptions = LayoutOptions.Start,
				VerticalOptions = LayoutOptions.Start,
				IsVisible = false
			};

			// Added last to the image cell, so it lies over both image views and catches taps on
			// the photo.
			mImageButton = new Button
			{
				BackgroundColor = Color.Transparent,
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Fill,
				Command = new Command(async (o) =>
				{
					// The two awaited 50 ms fades (to 0.5, then back to 1.0) run first, so Command
					// fires about 100 ms after the tap.
					ScreensaverPage.Touch();
					await mImage.FadeTo(0.5, 50, Easing.CubicInOut);
					await mImage.FadeTo(1.0, 50, Easing.CubicIn);
					if (Command != null)
						Command.Execute(CommandParameter);
				})
			};

			mLabel = new Label
			{
				Text = Strings.ProfilePhoto,
				TextColor = RxColors.DESKTOP_TEXT_COLOR,
				FontFamily = "DIN-Medium",
				FontSize = RxFonts.FontsizeM,
				HorizontalTextAlignment = TextAlignment.Center,
				HorizontalOptions = LayoutOptions.Start,
				VerticalOptions = LayoutOptions.Fill,
				InputTransparent = true
			};

			mSubLabel = new Label
			{
				TextColor = RxColors.DESKTOP_TEXT_COLOR,
				FontFamily = "DIN-Regular",
				FontSize = RxFonts.FontsizeL,
				HorizontalTextAlignment = TextAlignment.End,
				VerticalTextAlignment = TextAlignment.Center,
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.CenterAndExpand,
				InputTransparent = true
			};

			mEditButton = new Button
			{
				BackgroundColor = RxColors.MENUBUTTON1_BKG_COLOR,
				Text = Strings.PhotoEdit,
				TextColor = RxColors.MENUBUTTON1_TEXT_COLOR,
				FontFamily = "DIN-Medium",
				FontSize = RxFonts.FontsizeM,
				BorderWidth = 0,
				BorderRadius = (int)RxFonts.SwitchSizeM / 2,
				WidthRequest = ModelSettings.ScaleUniform(160),
				HeightRequest = RxFonts.SwitchSizeM,
				HorizontalOptions = LayoutOptions.End,
				VerticalOptions = LayoutOptions.CenterAndExpand,
				Command = new Command(async (o) =>
				{
					ScreensaverPage.Touch();
					await mImage.FadeTo(0.5, 50, Easing.CubicInOut);
					await mImage.FadeTo(1.0, 50, Easing.CubicIn);
					if (Command != null)
						Command.Execute(CommandParameter);
				})
			};
			// The title spans columns 0 to 1 in row 0; the later three-argument calls place views
			// by (column, row) in row 1.
			grid.Children.Add(mLabel, 0, 2, 0, 1);
			grid.Children.Add(mImage, 0, 1);
			grid.Children.Add(mWebImage, 0, 1);
			grid.Children.Add(mImageButton, 0, 1);
			grid.Children.Add(new StackLayout
			{
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Fill,
				Orientation = StackOrientation.Vertical,
				Children = { mSubLabel, mEditButton }
			}, 1, 1);
			Content = grid;
		}

		public User User
		{
			get{
				return _User;
			}
			set{
				// Null is stored without calling Update, so the last picture stays on screen.
				_User = value;
				if( _User != null )
				{
					Update();
				}
			}
		}

		public ImageSource Source
		{
			get { return mImage != null ? mImage.Source : null; }
			// Null values are ignored and the current image is kept.
			set { if (mImage != null && value != null) mImage.Source = value; }
		}

		public double ImageWidthRequest
		{
			// Returns -1 when there is no image view.
			get { return mImage != null ? mImage.WidthRequest : -1; }
			set { if (mImage != null) mImage.WidthRequest = value; }
		}

		public double ImageHeightRequest
		{
			get { return mImage != null ? mImage.HeightRequest : -1; }
			set { if (mImage != null) mImage.HeightRequest = value; }
		}

		public String LabelText
		{
			get { return mLabel != null ? mLabel.Text : String.Empty; }
			set { if (mLabel != null) mLabel.Text = value; }
		}

		public String SubLabelText
		{
			get { return mSubLabel != null ? mSubLabel.Text : String.Empty; }
			set { if (mSubLabel != null) mSubLabel.Text = value; }
		}

		public String RoleLabelText
		{
			get { return mRoleLabel != null ? mRoleLabel.Text : String.Empty; }
			set { if (mRoleLabel != null) mRoleLabel.Text = value; }
		}

		public Command Command { get; set; }


		/// <summary>
		/// Skips reloading when ProfileImage equals CurImageName, so reassigning a user whose URL
		/// is already shown leaves the image alone. A null or empty ProfileImage shows the
		/// "profiel" file and resets CurImageName, so the next URL reloads. new Uri throws for a
		/// non-absolute string.
		/// </summary>
		public void Update()
		{
			if( _User != null )
			{
				if (!String.IsNullOrEmpty(_User.ProfileImage))
				{
					if (_User.ProfileImage != mImage.CurImageName)
					{
						mWebImage.IsVisible = false;
						mImage.IsVisible = true;
						mImage.Source = RxImageSource.FromUri(new Uri(_User.ProfileImage));
						mImage.CurImageName = _User.ProfileImage;
					}
				}
				else
				{
					mWebImage.IsVisible = false;
					mImage.IsVisible = true;
					mImage.Source = RxImageSource.FromFile("profiel");
					mImage.CurImageName = string.Empty;
				}
				if (mRoleLabel != null)
				{
					mRoleLabel.Text = _User.IsMantelzorger ? Strings.Mantelzorger : Strings.Patient;
				}
			}
		}

		void OnImageFail(object sender)
		{
			// Only failures raised by this control's own mImage switch the display to the web
			// view.
			if (sender != null && sender == mImage && _User != null && !String.IsNullOrEmpty(_User.ProfileImage))
			{
				mImage.IsVisible = false;
				mWebImage.IsVisible = true;
				HtmlWebViewSource source = new HtmlWebViewSource();
				// Uses _User.ProfileImage, which must be an absolute image URL; the check above
				// skips a missing user or image. The "##CONTENT##" placeholder becomes the image
				// URL and one background colour in the template is swapped for another.
				source.Html = ModelData._ProfileHTMLStr.Replace("##CONTENT##", new Uri(_User.ProfileImage).AbsoluteUri).Replace("#c1e4d7", "#e4f3ed");
				// The base URL comes from the platform IBaseUrl service on every platform except
				// iOS.
				if (Device.OS != TargetPlatform.iOS)
				{
					source.BaseUrl = DependencyService.Get<IBaseUrl>().Get();
				}
				mWebImage.Source = source;
			}
		}
	}
}
