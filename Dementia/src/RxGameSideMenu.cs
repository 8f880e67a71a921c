/*
 * Builds a side panel that shows a player's name above their score, both centred inside a
 * fixed-size coloured box. Create stacks the two labels in the vertical middle of pHeight. SetName
 * and SetColor update the labels directly. SetScore animates a visible score: it shrinks the
 * label, swaps the text, grows it past full size, then settles it back. _IsSettingScore keeps
 * these animations from overlapping; when the label is hidden, the text is simply replaced.
 */
using System;
using Xamarin.Forms;

namespace Dementia
{
	public class RxGameSideMenu : ContentView
	{
        private Label       _Name;
        private Label       _Score;
        private bool        _IsSettingScore = false;    // No concurrent sets of the score

        public double  _Width = ModelSettings.ScaleX(108);
        public double  _Height = ModelSettings.ScaleY(60);

		public RxGameSideMenu (string pNameStr, int pScore, double pWidth, double pHeight)
		{
            Create(pNameStr, pScore, pWidth, pHeight);
        }

        public void SetName(string pNameStr)
        {
            _Name.Text = pNameStr;
        }
        
        public void Create(string pNameStr, int pScore, double pWidth, double pHeight)
        {
            _Name = new Label
            {
                HorizontalTextAlignment  = Xamarin.Forms.TextAlignment.Center,
                VerticalTextAlignment    = Xamarin.Forms.TextAlignment.Center,
                VerticalOptions     = LayoutOptions.Center,
                HorizontalOptions   = LayoutOptions.Center,
                Text                = pNameStr,
                FontSize            = RxFonts.FontsizeXL,
                FontFamily          = "DIN-Medium",
                TextColor           = RxColors.GAME_TEXT_COLOR
            };
            
            _Score = new Label
            {
                VerticalOptions     = LayoutOptions.Center,
                HorizontalOptions   = LayoutOptions.Center,
                HorizontalTextAlignment  = Xamarin.Forms.TextAlignment.Center,
                VerticalTextAlignment    = Xamarin.Forms.TextAlignment.Center,
                Text            = pScore.ToString(),
                FontSize        = RxFonts.FontsizeXL,
                FontFamily      = "DIN-Medium",
                TextColor      = RxColors.GAME_TEXT_COLOR
            };
            
            double lX = 0;
            // The label band is three times the XL font size, split evenly between name and score.
            // For example, a font size of 30 and pHeight 200 give a band of 90, the name from 55
            // to 100, and the score from 100 to 145.
            double lFontHeight = RxFonts.FontsizeXL * 3;
            double lY = (pHeight - lFontHeight) / 2;

            AbsoluteLayout.SetLayoutFlags(_Name,       AbsoluteLayoutFlags.None);
            AbsoluteLayout.SetLayoutBounds(_Name,      new Rectangle(lX, lY, pWidth, lFontHeight/2));
            lY +=  lFontHeight/2;
            AbsoluteLayout.SetLayoutFlags(_Score,      AbsoluteLayoutFlags.None);
            AbsoluteLayout.SetLayoutBounds(_Score,     new Rectangle(lX, lY, pWidth, lFontHeight/2));
            
            var lAbsLayout = new AbsoluteLayout
                {
                    WidthRequest    = pWidth,
                    HeightRequest   = pHeight,
                    BackgroundColor = RxColors.DESKTOP_WINDOW1_COLOR,
                    Children    =
                    {
                        _Name,
                        _Score
                    }
                };
            
            Content = lAbsLayout;
        }

        public void SetColor(Color pColor)
        {
            // Null checks allow this to be called before Create has set the labels, in which case
            // nothing happens.
            if (_Name != null)
                _Name.TextColor = pColor;
            if (_Score != null)
                _Score.TextColor = pColor;
        }

        /// <summary>
        /// Because this is async void, callers cannot await it and it returns at the first await.
        /// The whole animation takes about 750 ms: three 250 ms steps.
        /// </summary>
        public async void SetScore(int pScore)
        {
            if (_Score != null)
            {
                // A hidden label has no visible animation, so its text is replaced at once, even
                // while another animation holds the flag.
                if (_Score.IsVisible)
                {
                    // A score that arrives while an animation is running is dropped rather than
                    // queued, so the label keeps whatever value that animation set.
                    if (_IsSettingScore == false)
                    {
                        _IsSettingScore = true;

                        await _Score.ScaleTo(0.5, 250);
                        // The text changes at the smallest scale, so the old value never appears
                        // at full size after the update.
                        _Score.Text = pScore.ToString();
                        await _Score.ScaleTo(1.5, 250);
                        await _Score.ScaleTo(1, 250);

                        // The flag is cleared only after all three scale steps have completed.
                        _IsSettingScore = false;
                    }
                }
                else
                    _Score.Text = pScore.ToString();
            }
        }
	}
}
