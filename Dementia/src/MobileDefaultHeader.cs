/*
 * Stripped-down header that shows only a large, centred, word-wrapped title. The constructor takes
 * the photo, user view, text layout, clock and help button out of the base grid, hides the label,
 * and puts the text layout back at column 1 of row 0. Refresh is overridden with an empty body, so
 * refreshing changes nothing here.
 */
using System;

using Xamarin.Forms;

namespace Dementia
{
    public class MobileDefaultHeader : MobileBaseHeader
    {
        public DateTime EndTime = DateTime.MinValue;

        #region Constructors
        public MobileDefaultHeader()
        {
            Children.Remove(mUserImage);
            Children.Remove(mUserView);
            // The text layout is removed here and added again below at column 1, row 0. This moves
            // it to a new cell instead of placing it twice.
            Children.Remove(_TextLayout);
            Children.Remove(mClock);
            Children.Remove(mHelpButton);
            
            if (mVandaagLabel != null)
            { 
                mVandaagLabel.IsVisible = false;
            }
            if (mVandaagTitle != null)
            {
                mVandaagTitle.FontSize = RxFonts.FontsizeXL;
                mVandaagTitle.LineBreakMode = LineBreakMode.WordWrap;
                mVandaagTitle.HorizontalOptions = LayoutOptions.Center;
                mVandaagTitle.HorizontalTextAlignment = TextAlignment.Center;
            }

            if (_TextLayout != null)
            {
                _TextLayout.HorizontalOptions = LayoutOptions.Center;
                Children.Add(_TextLayout, 1, 0);
            }
        }

        public event EventHandler OnEndTime;
 
        #endregion
        #region Init
        protected override void Refresh()
        { 
        }
        #endregion


    }
}
