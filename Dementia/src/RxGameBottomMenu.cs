/*
 * Builds a bar holding two rounded image buttons, stop and retry, placed at the left and right
 * ends of the given width and centred in the given height. Create makes both buttons, positions
 * them in an AbsoluteLayout and wires their Clicked events. Each click first calls
 * ScreensaverPage.Touch and then invokes the matching Action if one is assigned. The Actions are
 * read when the click happens, so callers may set _AbortGame and _RestartGame after construction.
 */
using System;
using Xamarin.Forms;

namespace Dementia
{
	public class RxGameBottomMenu : ContentView
	{
        public Action       _AbortGame;
        public Action       _RestartGame;

        private RxImageButton   _RestartButton;
        private RxImageButton   _AbortButton;

        /// <summary>
        /// These scaled sizes are field initializers, so they are set before the constructor body
        /// calls Create; changing them later does not move or resize buttons that already exist.
        /// </summary>
        public double  _ButtonWidth = ModelSettings.ScaleUniform(223);
        public double  _ButtonHeight = ModelSettings.ScaleUniform(55);
        public int     _ImageSize = ModelSettings.ScaleUniform(50);

        public RxGameBottomMenu (double pWidth, double pHeight)
		{
            Create(pWidth, pHeight);
        }

        public void Create(double pWidth, double pheight)
        {
            // BorderRadius is half the button height rounded to the nearest int, giving
            // pill-shaped ends; for example, a height of 55 gives 0.5 + 27.5 = 28.
            _AbortButton = new RxImageButton
            {
                TranslationY    = ModelSettings.ScaleY(0),
                BackgroundColor = RxColors.MENUBUTTON2_BKG_COLOR,
                Text            = Strings.GamesStopPlay,
                TextColor       = RxColors.MENUBUTTON2_TEXT_COLOR,
                IconOrientation = XLabs.Enums.ImageOrientation.ImageToLeft,
                FontFamily      = "DIN-Medium",
                FontSize        = RxFonts.FontsizeBtnM,
                BorderColor     = RxColors.MENUBUTTON2_BORDER_COLOR,
                BorderWidth     = 2,
                BorderRadius    = (int)(0.5 + (_ButtonHeight / 2)),
                WidthRequest    = _ButtonWidth,
                HeightRequest   = _ButtonHeight,
                IconWidthRequest  = this._ImageSize,
                IconHeightRequest = this._ImageSize,
                IconSource      = RxImageSource.FromFile("icStop2.png"),
                HorizontalOptions  = LayoutOptions.CenterAndExpand,
                VerticalOptions    = LayoutOptions.CenterAndExpand 
            };
            _RestartButton = new RxImageButton
            {
                TranslationY = ModelSettings.ScaleY(0),
                BackgroundColor = RxColors.MENUBUTTON2_BKG_COLOR,
                Text            = Strings.GamesRetryPlay,
                TextColor       = RxColors.MENUBUTTON2_TEXT_COLOR,
                IconOrientation = XLabs.Enums.ImageOrientation.ImageToLeft,
                FontFamily      = "DIN-Medium",
                FontSize        = RxFonts.FontsizeBtnM,
                BorderColor     = RxColors.MENUBUTTON2_BORDER_COLOR,
                BorderWidth     = 2,
                BorderRadius    = (int)(0.5 + (_ButtonHeight / 2)),
                WidthRequest    = _ButtonWidth,
                HeightRequest   = _ButtonHeight,
                IconWidthRequest = this._ImageSize,
                IconHeightRequest = this._ImageSize,
                IconSource = RxImageSource.FromFile("icRetry.png"),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions   = LayoutOptions.CenterAndExpand 
            };
            // Both buttons share the same margin from their edge and the same top. For example,
            // pWidth 1000, pHeight 75, width 223 and height 55 give abort at x 0, restart at x
            // 777, and both at y 10.
            double lLeftX   =ModelSettings.ScaleX(0);
            double lRightX = lLeftX;
            double lTopY    = (pheight - _ButtonHeight) / 2;
            
            AbsoluteLayout.SetLayoutFlags(_AbortButton, AbsoluteLayoutFlags.None);
            AbsoluteLayout.SetLayoutBounds(_AbortButton, new Rectangle(lRightX, lTopY, _ButtonWidth, _ButtonHeight));
            // lRightX first holds the abort button's x and is reassigned only after the abort
            // bounds are stored. Reordering these lines would place both buttons at the same spot.
            lRightX = pWidth - _ButtonWidth - lLeftX ;
            AbsoluteLayout.SetLayoutFlags(_RestartButton, AbsoluteLayoutFlags.None);
            AbsoluteLayout.SetLayoutBounds(_RestartButton, new Rectangle(lRightX, lTopY, _ButtonWidth, _ButtonHeight));

            // Touch runs even when no restart callback is assigned, so any press still counts as
            // activity.
            _RestartButton.Clicked += (sender, e) =>
                {
                    ScreensaverPage.Touch();
                    
                    if (_RestartGame != null)
                        _RestartGame();
                };

            _AbortButton.Clicked += (sender, e) =>
            {
                ScreensaverPage.Touch();
                
                if (_AbortGame != null)
                    _AbortGame();
            };
            
            // If pWidth is less than twice _ButtonWidth the two buttons overlap, and restart draws
            // over abort because it is added later.
            var lAbsLayout = new AbsoluteLayout
            {
                Children    =
                {
                    _AbortButton,
                    _RestartButton
                }
            };

            Content = lAbsLayout;
        }
	}
}
