/*
 * Shows a web page in a dimmed overlay, with a close button in a strip above it. Create builds the
 * web view for the initial URL, places it below a strip one button high, and wires up the button.
 * Open and Close then act on that same web view. Pressing the button does not close the web view
 * itself. It only reports the touch and calls the owner's callback on the main thread, leaving the
 * owner to call Close or remove the overlay.
 */
using System;
using Xamarin.Forms;

namespace Dementia
{
    public class RxMagazineWebView : ContentView
    {
        private RxWebView _WebView;
        private RxFancyImageButton _Close;
        private Action<RxMagazineWebView> _OnClose;

   
        public RxMagazineWebView(string pURLStr, double pWidth, double pHeight, Action<RxMagazineWebView> pOnClose)
        {
            _OnClose = pOnClose;
            Create(pURLStr, pWidth, pHeight);

        }

        public void Open(string pURLStr)
        {
            _WebView.Open(pURLStr);
            _WebView.IsVisible = true;
        }

        public void Close()
        {
            _WebView.Close();

        }

        public void Create(string pURLStr, double pWidth, double pHeight)
        {
            double btnWidth = ModelSettings.ScaleX(64);
            // Both sides of the button are scaled with ScaleX, so the button stays square.
            double btnHeight = ModelSettings.ScaleX(64);

            _WebView = new RxWebView(pURLStr);

            _Close = new RxFancyImageButton()
            {
                BackgroundColor = Color.Transparent,
                BorderWidth = 0.0,
                BorderRadius = 0,
                Opacity = 0.0,
                WidthRequest = btnWidth,
                HeightRequest = btnHeight,
                Source = RxImageSource.FromFile("icCancel.png"),
           
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill
            };

            double left = ModelSettings.ScaleUniform(4);
            double top = ModelSettings.ScaleUniform(4);
            double closeY = btnHeight;
            double webWidth = pWidth - left * 2;
            // The web view height loses both insets and the button strip. With pHeight 600, an
            // inset of 4 and a 64 button, it is 600 - 8 - 64 = 528, starting at y = 68.
            double webHeight = pHeight - top * 2 - closeY;

            AbsoluteLayout.SetLayoutFlags(_WebView, AbsoluteLayoutFlags.None);
            AbsoluteLayout.SetLayoutBounds(_WebView, new Rectangle(left, closeY + top, webWidth, webHeight));


            AbsoluteLayout.SetLayoutFlags(_Close, AbsoluteLayoutFlags.None);
            // The button's x is measured from the web view's width, not the container's. With
            // pWidth 800, an inset of 4 and a 64 button, x = 792 - 64 = 728.
            AbsoluteLayout.SetLayoutBounds(_Close, new Rectangle(webWidth - btnWidth, top, btnWidth, btnHeight));

            base.Content = new AbsoluteLayout
            {
                BackgroundColor = Color.FromRgba(0, 0, 0, 64),
                WidthRequest = pWidth,
                HeightRequest = pHeight,
                Children =
                {
                    _WebView,
                    _Close
                }
            };

            _Close.Clicked += (object sender, EventArgs e) =>
            {
                ScreensaverPage.Touch();

                // The callback is posted to the main thread so that the owner can change the view
                // tree from inside it.
                Device.BeginInvokeOnMainThread(() =>
                {
                    if (_OnClose != null)
                    {
                        _OnClose(this);
                    }

                });

            };

            // The button was created at zero opacity. Show is called only after its handler is
            // wired up.
            _Close.Show();
    
        }
    }
}
