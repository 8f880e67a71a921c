/*
 * Builds the game start screen: a heading formatted with pGameType across the top, a game image in
 * the left column, and two stacked player-choice panels in the right column. Create derives every
 * position from the given size using scaled padding, then places the four views in an
 * AbsoluteLayout. The first panel is prefilled with AccountService.Instance.User.Firstname. Each
 * panel's button calls _Start1PGame or _Start2PGame if set, and the caller reads the typed names
 * through GetPlayer1Name and GetPlayer2Name.
 */
using System;
using Xamarin.Forms;

namespace Dementia
{
	public class RxGameMainMenu : ContentView
	{
        public Action           _Start1PGame;
        public Action           _Start2PGame;

        private RxPanelImage     _GameImage;
        private RxFancyLabel     _Label;
        private RxPlayerChoice   _OnePlayerChoice;
        private RxPlayerChoice   _TwoPlayerChoice;

        public double  _ButtonWidth = ModelSettings.ScaleUniform(250);
        public double  _ButtonHeight = ModelSettings.ScaleUniform(60);
        private double _LabelHeight = ModelSettings.ScaleY(80);

        public RxGameMainMenu (string pImage, string pGameType, double pWidth, double pHeight)
		{
            Create(pImage, pGameType, pWidth, pHeight);
        }

        public void Create(string pImage, string pGameType, double pWidth,   double pHeight )
        {
            double lPaddingX = ModelSettings.ScaleX(8);
            double lPaddingY = ModelSettings.ScaleY(8);
            // Worked example with padding 8, label 80, pWidth 1000 and pHeight 600: lWidth 984,
            // lHeight 584, lTopY 96, lPlayerWidth 488, lImageHeight 496 and lRightX 504. The right
            // column then ends at 992, which is pWidth minus the padding.
            double lWidth = pWidth - lPaddingX * 2;
            double lHeight = pHeight - lPaddingY * 2;
            double lTopY = lPaddingY  + _LabelHeight + lPaddingY;
            double lPlayerWidth = (lWidth - lPaddingX ) / 2;
            double lImageHeight = lHeight - lTopY + lPaddingY;
            double lRightX = lPaddingX * 2 + lPlayerWidth;

            // The image panel is given empty text, so its background label shows no caption.
            _GameImage = new RxPanelImage(pImage, string.Empty, lPlayerWidth, lImageHeight);
            _Label = new RxFancyLabel
            {
                HorizontalTextAlignment  = Xamarin.Forms.TextAlignment.Center,
                VerticalTextAlignment    = Xamarin.Forms.TextAlignment.Start,
                Text                    = string.Format(Strings.GamesAskMultiplay, pGameType),
                HeightRequest           = _LabelHeight,
                HorizontalOptions       = LayoutOptions.CenterAndExpand,

                FontSize                = RxFonts.FontsizeXL,
                FontFamily              = "DIN-Regular",
                TextColor               = RxColors.GAME_TEXT_COLOR
            };

            // Two panels plus the padding between and below them fill the height under the label.
            // With the numbers above, each panel is 244 high: the first spans 96 to 340 and the
            // second 348 to 592, which matches the image bottom at 96 + 496.
            double lNameHeight = (lHeight - _LabelHeight - lPaddingY * 2) / 2;

            // AccountService.Instance.User is dereferenced here, so it must be non-null when the
            // menu is constructed or a NullReferenceException is thrown.
            _OnePlayerChoice = new RxPlayerChoice(Strings.GamesYourName, AccountService.Instance.User.Firstname, Strings.GamesEnterYourName, Strings.GamesSoloGame,
                                                 lPlayerWidth, lNameHeight);
            _TwoPlayerChoice = new RxPlayerChoice(Strings.GamesEnterOtherName, Strings.GamesPlayer2, Strings.GamesEnterYourName, Strings.GamesMulitplay,
                                                  lPlayerWidth, lNameHeight);

            // The Actions are read when the button fires, not when this handler is attached, so
            // callers can assign _Start1PGame and _Start2PGame after construction.
            _OnePlayerChoice._Clicked = () =>
            {
                if (_Start1PGame != null)
                    _Start1PGame();
            };
            _TwoPlayerChoice._Clicked = () =>
            {
                if (_Start2PGame != null)
                    _Start2PGame();
            };

            AbsoluteLayout.SetLayoutFlags(_Label,               AbsoluteLayoutFlags.None);
            AbsoluteLayout.SetLayoutBounds(_Label,              new Rectangle(lPaddingX, lPaddingY, lWidth, _LabelHeight));

            AbsoluteLayout.SetLayoutFlags(_GameImage,           AbsoluteLayoutFlags.None);
            AbsoluteLayout.SetLayoutBounds(_GameImage,          new Rectangle(lPaddingX, lTopY, lPlayerWidth, lImageHeight));

            AbsoluteLayout.SetLayoutFlags(_OnePlayerChoice,     AbsoluteLayoutFlags.None);
            AbsoluteLayout.SetLayoutBounds(_OnePlayerChoice,    new Rectangle(lRightX, lTopY, lPlayerWidth, lNameHeight));
            // The second panel starts one padding below the first, so the two never overlap.
            lTopY = lTopY + lPaddingY + lNameHeight;
            AbsoluteLayout.SetLayoutFlags(_TwoPlayerChoice,     AbsoluteLayoutFlags.None);
            AbsoluteLayout.SetLayoutBounds(_TwoPlayerChoice,    new Rectangle(lRightX, lTopY, lPlayerWidth, lNameHeight));

            var lAbsLayout = new AbsoluteLayout
                {
                    Children    =
                    {
                        _GameImage,
                        _Label,
                        _OnePlayerChoice,
                        _TwoPlayerChoice
                    }
                };
 
            Content = lAbsLayout;
        }

        /// <summary>
        /// Returns the first panel's entry text as it is at call time, or an empty string if the
        /// panel has not been created.
        /// </summary>
        public string GetPlayer1Name()
        {
            if (_OnePlayerChoice == null)
                return string.Empty;
            return _OnePlayerChoice.GetEntryText ();
        }

        public string GetPlayer2Name()
        {
            if (_TwoPlayerChoice == null)
                return string.Empty;
            return _TwoPlayerChoice.GetEntryText();
        }
    }
}
