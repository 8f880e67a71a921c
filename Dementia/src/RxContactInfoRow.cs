/*
 * Builds one horizontal row with a user's profile picture and full name, and falls back to a web
 * view when the picture fails to load. The constructor stacks a square circular image, a hidden
 * WebView of the same size and a name label. When the image reports a failure through OnImageFail,
 * the image is hidden and the WebView shows an HTML template with the picture's address inserted.
 */
using System;
using Xamarin.Forms;

namespace Dementia
{
	public class RxContactInfoRow : ContentView
	{
		private User				_User = null;
		private RxCircleImage 		_Image = null;
		private WebView	            mWebImage = null;
		private RxLabel				_Label = null;
		
		public RxContactInfoRow(User pUser, double pWidth, double pHeight)
		{
			// Create Controls							
			_User = pUser;
					
			// The image is square, pHeight on each side, and its OnImageFail callback swaps in the
			// WebView below.
			_Image = new RxCircleImage () {
				HeightRequest = pHeight,
				WidthRequest = pHeight,
				Source = _User.ProfileImage,
                OnImageFail = OnImageFail
            };

            mWebImage = new WebView () {
				BackgroundColor = RxColors.DESKTOP_WINDOW1_COLOR,
				WidthRequest = pHeight,
				HeightRequest = pHeight,
				HorizontalOptions = LayoutOptions.Start,
				VerticalOptions = LayoutOptions.Start,
				IsVisible = false
			};
			
			// The label gets the width left beside the square image: pWidth - pHeight.
			_Label = new RxLabel () {
				Text = _User.FullName,
				TextColor = RxColors.HEADER_TEXT_COLOR,
				FontFamily = "DIN-Medium",
				FontSize = (float) RxFonts.FontsizeXL,
				
				HorizontalTextAlignment = TextAlignment.Start,
				VerticalTextAlignment = TextAlignment.Center,
				LineBreakMode = LineBreakMode.WordWrap,
				
				HeightRequest = pHeight,
				WidthRequest = pWidth - pHeight
			};
			
			// Create Content
			StackLayout wLayout = new StackLayout () {
				Padding = 5,
				Spacing = 0,
                BackgroundColor = this.BackgroundColor = Color.FromRgba(20, 20, 20, 64),
				Orientation = StackOrientation.Horizontal,
				HeightRequest = pHeight,
				WidthRequest = pWidth,
				IsClippedToBounds = false,
				HorizontalOptions = LayoutOptions.FillAndExpand
			};
			
			wLayout.Children.Add (_Image);
			wLayout.Children.Add (mWebImage);
            wLayout.Children.Add (_Label);
			
			Content = wLayout;
		}

        private void OnImageFail(object sender)
        {
            try
            {
                // Only a failure reported by this row's own image is handled.
                if (sender != null && sender == _Image && mWebImage != null)
                {
                    _Image.IsVisible = false;
                    mWebImage.IsVisible = true;

                    HtmlWebViewSource wSource = new HtmlWebViewSource();

                    // The image URL is made absolute and put in place of ##CONTENT## in the
                    // template, and one template colour is swapped for another; a ProfileImage
                    // that is not an absolute URI makes new Uri throw, which the catch below logs.
                    wSource.Html = ModelData._ProfileHTMLStr.Replace("##CONTENT##", new Uri(_User.ProfileImage).AbsoluteUri).Replace("#c1e4d7", "#5e6f6f");

                    // On iOS no BaseUrl is set; on other platforms it comes from the IBaseUrl
                    // service.
                    if (Device.OS != TargetPlatform.iOS) {
                        wSource.BaseUrl = DependencyService.Get<IBaseUrl>().Get();
                    }
                    mWebImage.Source = wSource;

                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
        }
    }
}
