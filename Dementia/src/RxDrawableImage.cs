using System;
using Xamarin.Forms;

namespace Dementia
{
    /// <summary>
    /// A surface the finger draws lines on (RxDrawView on Android). CurrentLineColor colours the
    /// line being drawn; each change of Wipe clears the drawing. Touches come back through the
    /// same API as RxBoardFrame.
    /// </summary>
    public class RxDrawableImage : View
    {
        public static readonly BindableProperty CurrentLineColorProperty = BindableProperty.Create("CurrentLineColor", typeof(Color), typeof(RxDrawableImage), Color.Black);
        public static readonly BindableProperty WipeBoolProperty = BindableProperty.Create("Wipe", typeof(bool), typeof(RxDrawableImage), false);

        public Action<double, double> OnTouchedStartAction;
        public Action<double, double> OnTouchedMoveAction;
        public Action<bool, double, double> OnTouchedEndAction;

        public RxDrawableImage()
        {
        }

        public Color CurrentLineColor
        {
            get { return (Color)GetValue(CurrentLineColorProperty); }
            set { SetValue(CurrentLineColorProperty, value); }
        }

        public bool Wipe
        {
            get { return (bool)GetValue(WipeBoolProperty); }
            set { SetValue(WipeBoolProperty, value); }
        }

        public void OnTouchStart(double pX, double pY)
        {
            if (OnTouchedStartAction != null)
                OnTouchedStartAction(pX, pY);
        }

        public void OnTouchMove(double pX, double pY)
        {
            if (OnTouchedMoveAction != null)
                OnTouchedMoveAction(pX, pY);
        }

        public void OnTouchEnd(bool pCancelFlag, double pX, double pY)
        {
            if (OnTouchedEndAction != null)
                OnTouchedEndAction(pCancelFlag, pX, pY);
        }
    }
}
