/*
 * Registration header: shows the bundled app image in the photo cell, drops the clock, centres an
 * empty title and subtitle and shows the help button. The empty Refresh leaves the date unset.
 */
using Xamarin.Forms;

namespace Dementia
{
    public class MobileRegisterHeader : MobileBaseHeader
    {
        public MobileRegisterHeader()
        {
            mUserImage.Source = RxImageSource.FromFile("app.png");
            mUserImage.IsVisible = true;

            Children.Remove(mClock);

            if (mVandaagTitle != null)
            {
                mVandaagTitle.Text = string.Empty;
                mVandaagTitle.HorizontalOptions = LayoutOptions.Center;
                mVandaagTitle.HorizontalTextAlignment = TextAlignment.Center;
            }

            if (mVandaagLabel != null)
            {
                mVandaagLabel.Text = string.Empty;
                mVandaagLabel.HorizontalOptions = LayoutOptions.Center;
                mVandaagLabel.HorizontalTextAlignment = TextAlignment.Center;
            }

            if (mHelpButton != null)
            {
                // Shown even without a help command; a tap then does nothing.
                mHelpButton.IsVisible = true;
            }
        }

        protected override void Refresh()
        {
        }
    }
}
