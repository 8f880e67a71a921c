/*
 * Xamarin.Forms frame, drawn without a shadow, that forwards touch start, move and end coordinates
 * to callbacks the page assigns; the touch methods are called from outside this class, and a
 * callback left null makes its event a no-op.
 */
using System;

namespace Dementia
{
    public class RxBoardFrame : Xamarin.Forms.Frame
    {
        public Action<double, double> OnTouchedStartAction;
        public Action<double, double> OnTouchedMoveAction;
        /// <summary>
        /// The bool receives OnTouchEnd's pCancelFlag unchanged.
        /// </summary>
        public Action<bool, double, double> OnTouchedEndAction;

        public RxBoardFrame()
        {
            HasShadow = false;
        }

        public void OnTouchStart(double pX, double pY)
        {
            if (OnTouchedStartAction != null)
                OnTouchedStartAction(pX, pY);
        }

        public void OnTouchEnd(bool pCancelFlag, double pX, double pY)
        {
            if (OnTouchedEndAction != null)
                OnTouchedEndAction(pCancelFlag, pX, pY);
        }


        public void OnTouchMove(double pX, double pY)
        {
            if (OnTouchedMoveAction != null)
                OnTouchedMoveAction(pX, pY);
        }
    }
}
