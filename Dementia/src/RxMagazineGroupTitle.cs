/*
 * Builds a fixed-size title header: a transparent label with start-aligned, vertically centred
 * text, set inside an absolute layout of the requested size and inset by a scaled padding on every
 * side.
 */
using Xamarin.Forms;

namespace Dementia
{
    public class RxMagazineGroupTitle : ContentView
    {
		private RxFancyLabel _Title;

        private double _PaddingX = ModelSettings.ScaleX(10);
        private double _PaddingY = ModelSettings.ScaleY(10);
       
        public RxMagazineGroupTitle( string pTitleStr, double pWidth, double pHeight)
        {

            _Title = new RxFancyLabel()
            {
                WidthRequest = Preferences.ScreenWidth,
                HeightRequest = Preferences.ScreenHeight,
                FontSize = RxFonts.FontsizeXL,
                FontFamily = "DIN-Medium",
                TextColor = RxColors.MOMENT_TEXT_COLOR,
                Text = pTitleStr,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center,
                BackgroundColor = Color.Transparent
            };

            AbsoluteLayout.SetLayoutFlags(_Title, AbsoluteLayoutFlags.None);
            // The padding is taken off both sides. With pWidth 300, pHeight 60 and both paddings
            // 10, the label sits at (10, 10) and is 280 by 40. The given size must be larger than
            // twice the padding for the label to have any room.
            AbsoluteLayout.SetLayoutBounds(_Title, new Rectangle(_PaddingX, _PaddingY, pWidth - (_PaddingX * 2), pHeight - (_PaddingY * 2)));

            Content = new AbsoluteLayout
            {
                WidthRequest = pWidth,
                HeightRequest = pHeight,
                Children =
                {
                    
                    _Title

                }
            };
        }
    }
}
