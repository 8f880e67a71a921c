/*
 * Builds a profile header. A title label spans the top row; below it, a circular profile image
 * sits beside a sub-label and an edit button. Assigning a non-null User calls Update, which loads
 * the user's ProfileImage URI into the circle image, or the bundled "profiel" file when there is
 * none. When the circle image reports a load failure, OnImageFail hides it and shows a web view
 * that renders an HTML template pointing at the same URL. The image overlay and the edit button
 * share one command. When CheckInternet passes, that command flashes the image and then runs the
 * assigned Command with CommandParameter.
 */
using System;
using Xamarin.Forms;

namespace Dementia
{
	public class MobileLabelProfiel : ContentView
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
		public Object CommandParameter;
		public String ProfilePath { get; set; }

		public MobileLabelProfiel()
		{
			HorizontalOptions = LayoutOptions.FillAndExpand;

			// This scaled 160-unit size sets the second row height and the image and web view
			// requests. Plus Preferences._PaddingLarge, it also sets the first column width, so
			// the square image fits its cell with room beside it.
			var myheight = ModelSettings.ScaleUniform(160);
			var grid = new Grid
			{
				RowSpacing = 0,
				ColumnSpacing = 0,
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.FillAndExpand,
				RowDefinitions =
				{
					new RowDefinition { Height = new GridLength(RxFonts.LabelSizeMPlus, GridUnitType.Absolute) },
					new RowDefinition { Height = new GridLength(myheight, GridUnitType.Absolute) }
				},
				ColumnDefinitions =
				{
					new ColumnDefinition { Width = new GridLength(myheight + Preferences._PaddingLarge, GridUnitType.Absolute) },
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

			// Starts hidden in mImage's cell at the same size; Update and OnImageFail flip
			// IsVisible on the pair so only one of them shows.
			mWebImage = new WebView
			{
				BackgroundColor = Color.Transparent,
				WidthRequest = myheight,
				HeightRequest = myheight,
				HorizontalOptions = LayoutOptions.Start,
				VerticalOptions = LayoutOptions.Start,
				IsVisible = false
			};

			// Without internet, a tap does nothing beyond ScreensaverPage.Touch. Otherwise the two
			// awaited 50 ms fades (to 0.5, then back to 1.0) finish first, so Command runs about
			// 100 ms after the tap.
			mEditCommand = new Command(async (o) =>
			{
				ScreensaverPage.Touch();
				if (App.Instance.CheckInternet())
				{
					if (mImage != null)
					{
						await mImage.FadeTo(0.5, 50, Easing.CubicInOut);
						await mImage.FadeTo(1.0, 50, Easing.CubicIn);
					}
					if (Command != null)
						Command.Execute(CommandParameter);
				}
			});
			// Added to the image cell after mImage and mWebImage, so it lies on top and turns a
			// tap on the photo into the edit command.
			mImageButton = new Button
			{
				BackgroundColor = Color.Transparent,
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Fill,
				Command = mEditCommand
			};

			mLabel = new Label
			{
				Text = Strings.ProfilePhoto,
				TextColor = RxColors.DESKTOP_TEXT_COLOR,
				FontFamily = "DIN-Medium",
				FontSize = RxFonts.FontsizeMPlus,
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
				FontSize = RxFonts.FontsizeMPlus,
				BorderWidth = 0,
				BorderRadius = (int)RxFonts.LabelSizeL / 2,
				WidthRequest = ModelSettings.ScaleUniform(300),
				HeightRequest = RxFonts.LabelSizeL,
				HorizontalOptions = LayoutOptions.End,
				VerticalOptions = LayoutOptions.CenterAndExpand,
				Command = mEditCommand
			};
			// Add(view, left, right, top, bottom) spans the title across both columns of row 0;
			// the three-argument calls below place views by (column, row).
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
				// A null value is stored but Update is not called, so the previous picture stays
				// on screen.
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
			// A null value is ignored and the current image is kept.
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
		/// Reloads only when ProfileImage differs from CurImageName, so assigning the same URL
		/// twice loads it once. A null or empty ProfileImage shows the "profiel" file and clears
		/// CurImageName, so any later URL counts as new. new Uri throws for a non-absolute string.
		/// </summary>
		public void Update()
		{
			if( _User != null )
			{
				if (!String.IsNullOrEmpty(_User.ProfileImage))
				{
					if (_User.ProfileImage != mImage.CurImageName)
					{
						mImage.IsVisible = true;
						mWebImage.IsVisible = false;
						mImage.Source = RxImageSource.FromUri(new Uri(_User.ProfileImage));
						mImage.CurImageName = _User.ProfileImage;
					}
				}
				else
				{
					mImage.IsVisible = true;
					mWebImage.IsVisible = false;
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
			// Failures from any sender other than mImage are ignored. Without a URL, the method
			// returns and the failed image stays visible.
			if (sender != null && sender == mImage)
			{
				if (_User == null || String.IsNullOrEmpty(_User.ProfileImage))
					return;
				mImage.IsVisible = false;
				mWebImage.IsVisible = true;
				HtmlWebViewSource source = new HtmlWebViewSource();
				// new Uri requires an absolute ProfileImage; a missing user or image skips the swap
				// above.
				source.Html = ModelData._ProfileHTMLStr.Replace("##CONTENT##", new Uri(_User.ProfileImage).AbsoluteUri).Replace("#c1e4d7", "#e4f3ed");
				// Off iOS, the HTML gets a base URL from the platform's IBaseUrl service; on iOS
				// it is left unset.
				if (Device.OS != TargetPlatform.iOS)
				{
					source.BaseUrl = DependencyService.Get<IBaseUrl>().Get();
				}
				mWebImage.Source = source;
			}
		}
	}
}
