/*
 * Shows a caller's profile picture in a circle above their name, sized from the width and height
 * given. The label takes a fixed scaled height at the bottom and the image gets the rest, and both
 * are placed at fixed coordinates in an AbsoluteLayout. If the circular image fails to load,
 * OnImageFail hides it and shows the same picture through a WebView built from an HTML template.
 * AnimateCalling scales the image down or up, and the caller chooses the direction on each call.
 */
using Xamarin.Forms;
using XLabs.Forms.Controls;

namespace Dementia
{
    public class RxCallerInfo : ContentView
    {
        User _User;
        RxCircleImage _Image;
        private WebView mWebImage;
        RxLabel _Label;

        double _LabelHeight = ModelSettings.ScaleY(50);
        /// <summary>
        /// The constructor replaces this value with pHeight minus the label height.
        /// </summary>
        double _ImageHeight = ModelSettings.ScaleY(200);

        public RxCallerInfo(User pUser, double pWidth, double pHeight)
        {
            _User = pUser;
            // For example, with a label height of 50 and pHeight 300, the image gets 250.
            _ImageHeight = pHeight - _LabelHeight;

            // Limits the circle's width to the view width when the view is narrower than the image
            // height.
            double width = System.Math.Min(_ImageHeight, pWidth);

            _Image = new RxCircleImage
            {
                TranslationY = ModelSettings.ScaleUniform(20),

                HeightRequest = _ImageHeight,
                WidthRequest = width,
                Source = _User.ProfileImage,
                Aspect = Aspect.AspectFill,
                OnImageFail = OnImageFail
            };

            mWebImage = new WebView
            {
                TranslationY = ModelSettings.ScaleUniform(20),
                WidthRequest = _ImageHeight,
                HeightRequest = width,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Start,
                IsVisible = false
            };          

            _Label = new RxLabel
            {
                Text = _User.FullName,
                TextColor = RxColors.HEADER_TEXT_COLOR,
                FontFamily = "DIN-Medium",
                FontSize = RxFonts.FontsizeXL,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                LineBreakMode = LineBreakMode.WordWrap,
                HeightRequest = _LabelHeight,
                WidthRequest = pWidth
            };

            AbsoluteLayout.SetLayoutFlags(_Image, AbsoluteLayoutFlags.None);
            // The x offset centres a square of side _ImageHeight. With pWidth 400 and an image of
            // 250, x is 75; a narrower view gives a negative offset.
            AbsoluteLayout.SetLayoutBounds(_Image, new Rectangle((pWidth-_ImageHeight)/2, 0, _ImageHeight, _ImageHeight));

            AbsoluteLayout.SetLayoutBounds(mWebImage, new Rectangle((pWidth - _ImageHeight) / 2, 0, _ImageHeight, _ImageHeight));

            AbsoluteLayout.SetLayoutFlags(_Label, AbsoluteLayoutFlags.None);
			AbsoluteLayout.SetLayoutBounds(_Label, new Rectangle(0, _ImageHeight, pWidth, _LabelHeight));

			AbsoluteLayout lAbsoluteLayout = new AbsoluteLayout();
            lAbsoluteLayout.WidthRequest = pWidth;
            lAbsoluteLayout.HeightRequest = pHeight;
			lAbsoluteLayout.HorizontalOptions = LayoutOptions.FillAndExpand;

			lAbsoluteLayout.Children.Add(_Image);
            lAbsoluteLayout.Children.Add(mWebImage);
			lAbsoluteLayout.Children.Add(_Label);

			Content = lAbsoluteLayout;
        }





        /// <summary>
        /// True scales to 0.9 and false to 1.1, each over 500 ms. The method is async void, so
        /// callers cannot await the animation.
        /// </summary>
        public async void AnimateCalling(bool pInOut)
        {

            if (pInOut){
                await _Image.ScaleTo(0.9, 500, Easing.CubicOut);
            }
            else{
                await _Image.ScaleTo(1.1, 500, Easing.CubicOut);
            }

        }

        private void OnImageFail(object sender)
        {
            try{               

                // Reacts only to failures of this view's own circular image.
                if (sender != null && sender == _Image && mWebImage != null)
                {
                    _Image.IsVisible = false;
                    mWebImage.IsVisible = true;

                    HtmlWebViewSource lWebSource = new HtmlWebViewSource();



                    // Fills the ##CONTENT## placeholder in the shared template with the profile
                    // image's absolute URI and swaps one colour literal for another. A relative or
                    // malformed URI string throws, which the catch below logs.
                    lWebSource.Html = ModelData._ProfileHTMLStr.Replace("##CONTENT##", new System.Uri(_User.ProfileImage).AbsoluteUri).Replace("#c1e4d7", "#5e6f6f");

                    // Only non-iOS platforms get a BaseUrl from the IBaseUrl dependency service,
                    // which references inside the HTML resolve against.
                    if (Device.OS != TargetPlatform.iOS)
                        lWebSource.BaseUrl = DependencyService.Get<IBaseUrl>().Get();

                    mWebImage.Source = lWebSource;
                }              

            }
            catch(System.Exception e){
                System.Console.WriteLine(e.ToString());
            }
            
        }

    }
    
}
