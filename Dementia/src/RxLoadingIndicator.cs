/*
 * Shows a busy spinner inside a frame sized to one eighth of the screen in each dimension. The
 * spinner's visibility and running state are bound to an IsBusy value on the binding context,
 * while the frame starts fully transparent and RxSafeHideShow handles showing and hiding it.
 * SetOnOff and ForceHide also set the spinner's running state directly before passing the request
 * on to that handler. Set places the view in an absolute layout, either at a given point or
 * centred on the screen.
 */
using Xamarin.Forms;

namespace Dementia
{
    /***************************************************************************************
     * Indicator that the app is working
     ***************************************************************************************/
    public class RxLoadingIndicator : ContentView
    {
        private Frame _Frame;
        private ActivityIndicator _Loading;

        /// <summary>
        /// Read from the screen size once, when the instance is created.
        /// </summary>
        private double _Width = Preferences.ScreenWidth / 8;
        private double _Height = Preferences.ScreenHeight / 8;

        private RxSafeHideShow _ShowHideHandler;

        public RxLoadingIndicator()
        {
            _Loading = new ActivityIndicator
            {
                WidthRequest = _Width,
                HeightRequest = _Height,
                Color = Color.White
            };
            // One-way bindings, so the spinner follows IsBusy but never writes back to it.
            _Loading.SetBinding(ActivityIndicator.IsVisibleProperty, "IsBusy", BindingMode.OneWay);
            _Loading.SetBinding(ActivityIndicator.IsRunningProperty, "IsBusy", BindingMode.OneWay);

            _Frame = new Frame
            {
                WidthRequest = _Width,
                HeightRequest = _Height,
                HasShadow = false,
                BackgroundColor = RxColors.ACTIVITY_BKG_COLOR,
                Opacity = 0,
                Content = _Loading
            };

            Content = _Frame;

            // Initialise the safe handler for this particular instance
            _ShowHideHandler = new RxSafeHideShow("LoadingIndicator", _Frame, 50, 250);
        }

        public void ForceHide()
        {
            // Only if this is currently active
            if (_ShowHideHandler.IsOnOff())
            {
                _Loading.IsRunning = false;

                _ShowHideHandler.ForceHide();
            }
        }

        public void SetOnOff(bool pOnOff)
        {
            _Loading.IsRunning = pOnOff;

            _ShowHideHandler.SetOnOff(pOnOff);
        }

        public void SetOnOff(string pLocationStr, bool pOnOff)
        {
            _Loading.IsRunning = pOnOff;
            _ShowHideHandler.SetOnOff(pLocationStr, pOnOff);
        }

        public void Set(double pX, double pY)
        {
            // With no flags, all four bounds are taken as device units rather than proportions.
            AbsoluteLayout.SetLayoutFlags(this, AbsoluteLayoutFlags.None);
            AbsoluteLayout.SetLayoutBounds(this, new Rectangle(pX, pY, _Width, _Height));
        }

        public void Set()
        {
            // Centres the view: on an 800 by 1200 screen the size is 100 by 150, placed at (350,
            // 525).
            Set((Preferences.ScreenWidth - _Width) / 2, (Preferences.ScreenHeight - _Height) / 2);
        }
    }
}
