/*
 * Builds a fixed-size caller card, with a circular profile image above the caller's name in a
 * two-row grid. A hidden web view sits in the same cell as the image. If the image reports a load
 * failure, the image is hidden and the web view shows the picture through an HTML template
 * instead. AnimateCalling pulses the image's scale.
 */
using System;
using Xamarin.Forms;

namespace Dementia {
	public class MobileCallerInfo : ContentView {
		// PROPERTIES/OBJECTS/VARIABLES

		// OBJECT
		private User _User = null;
		private RxCircleImage _UserImage;
		private WebView _UserView;
		private RxLabel _Label;

		// VARIABLE
		private double _LabelHeight = ModelSettings.ScaleY(50);
		/// <summary>
		/// This starting value is replaced in the constructor by whatever height the label leaves
		/// free.
		/// </summary>
		private double _ImageHeight = ModelSettings.ScaleY(200);

		// COMPONETNS
		public MobileCallerInfo(User pUser, double pWidth, double pHeight) {
			// Init vars
			_User = pUser;

			WidthRequest = pWidth;
			HeightRequest = pHeight;
			// The image row gets the remaining height: if the label height comes out at 50, a
			// pHeight of 300 leaves 250.
			_ImageHeight = pHeight - _LabelHeight;
			BackgroundColor = Color.Transparent;

			// The square side is the smaller of the image row height and the width, so the circle
			// fits both: width 180 with an image height of 250 gives 180.
			var imgsize = Math.Min(_ImageHeight, pWidth);

			// Create components
			_UserImage = new RxCircleImage {
				HeightRequest = imgsize,
				WidthRequest = imgsize,
				Source = _User.ProfileImage,
				Aspect = Aspect.AspectFill,
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Start,

				// EventHandeler
				OnImageFail = OnImageFail
			};
			_UserView = new WebView {
				BackgroundColor = Color.Transparent,
				HeightRequest = imgsize,
				WidthRequest = imgsize,
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Start,
				IsVisible = false,
			};
			_Label = new RxLabel {
				Text = _User.FullName,
				TextColor = RxColors.HEADER_TEXT_COLOR,
				FontFamily = "DIN-Regular",
				FontSize = RxFonts.FontsizeXL,
				HorizontalTextAlignment = TextAlignment.Center,
				VerticalTextAlignment = TextAlignment.Center,
				LineBreakMode = LineBreakMode.WordWrap,

				HeightRequest = _LabelHeight,
				WidthRequest = pWidth,
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.End
			};

			{
				// The pixel heights are used as star weights, so the two rows split the grid's
				// actual height in the same ratio.
				var fullContent = new Grid {

					BackgroundColor = Color.Transparent,
					Padding = 0,
					ColumnSpacing = 0,
					RowSpacing = 0,
					HorizontalOptions = LayoutOptions.Fill,
					VerticalOptions = LayoutOptions.Fill,

					RowDefinitions = {
						new RowDefinition { Height= new GridLength(_ImageHeight,GridUnitType.Star) },
						new RowDefinition { Height= new GridLength(_LabelHeight,GridUnitType.Star) },
					},
					ColumnDefinitions = {
						new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
					}
				};

				fullContent.Children.Add(_UserImage, 0, 0);
				// The web view shares the image's cell, so whichever one is visible takes that
				// spot.
				fullContent.Children.Add(_UserView, 0, 0);
				fullContent.Children.Add(_Label, 0, 1);

				Content = fullContent;
			}
		}

		/// <summary>
		/// true scales to 0.9 and false to 1.1 over 500 ms. Scale is absolute, so repeating the
		/// same argument does not compound. Because the method is async void, callers cannot await
		/// the animation.
		/// </summary>
		public async void AnimateCalling(bool pInOut) {
			if (pInOut)
				await _UserImage.ScaleTo(0.9, 500, Easing.CubicOut);
			else
				await _UserImage.ScaleTo(1.1, 500, Easing.CubicOut);
		}

		// EVENTHANDELERS
		private void OnImageFail(object sender) {
			// Only a failure from this card's own image, with a user set, switches to the web
			// view.
			if (sender != null && sender == _UserImage && _User != null) {
				_UserImage.IsVisible = false;
				_UserView.IsVisible = true;

				// The profile image URI is made absolute and substituted for the ##CONTENT##
				// marker in the shared HTML template. A relative or malformed ProfileImage is put
				// in as it is.
				_UserView.Source = new HtmlWebViewSource { Html = ModelData._ProfileHTMLStr.Replace("##CONTENT##", ModelData.GetProfileUrl(_User.ProfileImage)) };
			}
		}
	}
}
