/*
 * Shows a user's full name above a circular profile image, fitted to a given width and height. The
 * constructor takes a scaled 8-unit margin on each side and sizes a square image from the space
 * left under the label. It places the label, the image and a hidden web view at fixed absolute
 * positions, with the web view on the same square as the image. If the image reports a load
 * failure, OnImageFail hides it, shows the web view and loads HTML built from a shared template
 * around the profile image URL.
 */
using System;
using Xamarin.Forms;

namespace Dementia
{
    public class RxContactInfo : ContentView
    {
        private User      _User;
        private RxCircleImage _Image;
        private RxFancyLabel       _Label;
        private WebView mWebImage = null;
        /// <summary>
        /// The label height is fixed, while the image height set here is replaced in the
        /// constructor.
        /// </summary>
        private double _LabelHeight    = ModelSettings.ScaleY(70);
        private double _ImageHeight    = ModelSettings.ScaleY(200);
        public RxContactInfo(User pUser, double pWidth, double pHeight)
        {
            _User = pUser;
            double LX = ModelSettings.ScaleX(8);
            double TY = ModelSettings.ScaleY(8);
            double W  = pWidth - LX * 2;
            double H  = pHeight - TY * 2;
            
            // The square image takes the smaller of the height left under the label and the inner
            // width. For example, with a scale of 1, a 300 by 400 view gives W 284 and H 384, so
            // the side is min(314, 284) = 284.
            _ImageHeight    = Math.Min(H - _LabelHeight, W);
            
            _Image = new RxCircleImage()
            {
                HeightRequest = _ImageHeight, 
                WidthRequest  = _ImageHeight,
                Source        = _User.ProfileImage,
                Aspect        = Aspect.Fill,
                OnImageFail = OnImageFail
            };
            
            mWebImage = new WebView(){
                BackgroundColor  = RxColors.DESKTOP_WINDOW1_COLOR,
                WidthRequest = _ImageHeight,
                HeightRequest = _ImageHeight,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Start,
                IsVisible = false
            };


            _Label          = new RxFancyLabel()
            {
                Text              = _User.FullName,
                TextColor         = RxColors.HEADER_TEXT_COLOR,
                FontFamily        = "DIN-Medium",
                FontSize          = RxFonts.FontsizeL,
                VerticalOptions   = LayoutOptions.Start,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                LineBreakMode     = LineBreakMode.WordWrap,
                HeightRequest     = _LabelHeight,
                WidthRequest      = pWidth
            };


            AbsoluteLayout.SetLayoutFlags(_Label, AbsoluteLayoutFlags.None);
            AbsoluteLayout.SetLayoutBounds(_Label, new Rectangle(LX, TY, W, _LabelHeight));
            
            AbsoluteLayout.SetLayoutFlags(_Image, AbsoluteLayoutFlags.None);
            // The x value centres the square across the full width, and the y value puts it just
            // below the label.
            AbsoluteLayout.SetLayoutBounds(_Image, new Rectangle((pWidth - _ImageHeight) * 0.5, TY + _LabelHeight, _ImageHeight, _ImageHeight));
            
            AbsoluteLayout.SetLayoutFlags(mWebImage, AbsoluteLayoutFlags.None);
            // The web view gets the same bounds as the image, so it takes the image's place when
            // swapped in.
            AbsoluteLayout.SetLayoutBounds(mWebImage, new Rectangle((pWidth - _ImageHeight) * 0.5, TY + _LabelHeight, _ImageHeight, _ImageHeight));

            
            AbsoluteLayout DismissalContent       = new AbsoluteLayout
            {
                WidthRequest = pWidth,
                HeightRequest = pHeight
            };
            
            DismissalContent.Children.Add(_Label);
            DismissalContent.Children.Add(_Image);
            DismissalContent.Children.Add(mWebImage);
            Content = DismissalContent;
        }


        private void OnImageFail(object sender){

            try {
                // Failures from any other source are ignored.
                if (sender == null || sender != _Image)
                    return;
                
                if(mWebImage != null) {
                    _Image.IsVisible = false;
                    mWebImage.IsVisible = true;

                    var source = new HtmlWebViewSource ();
                    // new Uri throws on a relative or malformed string, and the catch below
                    // handles it.
                    source.Html = ModelData._ProfileHTMLStr.Replace("##CONTENT##", new Uri(_User.ProfileImage).AbsoluteUri).Replace("#c1e4d7","#5e6f6f");
                    if (Xamarin.Forms.Device.OS != TargetPlatform.iOS) {
                        // HtmlWebViewSource resolves relative references in the HTML against
                        // BaseUrl, and here it is set on every platform except iOS.
                        source.BaseUrl = DependencyService.Get<IBaseUrl> ().Get ();
                    }
                    mWebImage.Source = source;
                }
            }
            catch (Exception e) {
                // The exception is logged and swallowed, so if it occurs after the visibility
                // switch, the image stays hidden and the web view may show nothing.
                Console.WriteLine (e.ToString());
            }
        }
    }
}
