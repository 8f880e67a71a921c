/*
 * Shows an image inset within a panel whose background is a coloured label filling the whole area.
 * The image is scaled with AspectFit and kept a scaled padding away from each edge. The label is
 * added first, so the image draws over it.
 */
using Xamarin.Forms;

namespace Dementia
{
	public class RxPanelImage : ContentView
	{
        public Image 		_Image;
        public RxFancyLabel _Label;

		public RxPanelImage (string pImageSource, string pText, double pWidth, double pHeight)
		{
            Create(pImageSource, pText, pWidth, pHeight);
		}

        public void Create(string pImageSource, string pText, double pWidth, double pHeight)
        {
            double lPadding = ModelSettings.ScaleX(8);
            double lVertPadding = ModelSettings.ScaleY(8);
            // The image area is the panel minus padding on both sides; for example, a width of 488
            // with padding 8 gives 472.
            double lWidth = pWidth - lPadding * 2;
            double lHeight = pHeight - lVertPadding * 2;

            // Image
            _Image = new Image
                {
                    Source = ImageSource.FromFile(pImageSource),
                    WidthRequest = lWidth,
                    HeightRequest = lHeight,
                    Aspect =  Aspect.AspectFit
                };

            // Overlay label
            _Label = new RxFancyLabel
            {
                BackgroundColor     = RxColors.DESKTOP_WINDOW1_COLOR,
                Text                = pText,
                TextColor           = RxColors.MENUBUTTON1_TEXT_COLOR,
                FontFamily          = "DIN-Medium",
                FontSize            = RxFonts.FontsizeBtnM,
                LineBreakMode       = LineBreakMode.WordWrap
            };

            AbsoluteLayout.SetLayoutFlags(_Label,   AbsoluteLayoutFlags.None);
            // The label covers the full panel, so its background colour becomes the frame around
            // the inset image.
            AbsoluteLayout.SetLayoutBounds(_Label,  new Rectangle(0, 0, pWidth, pHeight));

            AbsoluteLayout.SetLayoutFlags(_Image,   AbsoluteLayoutFlags.None);
            AbsoluteLayout.SetLayoutBounds(_Image,  new Rectangle(lPadding, lVertPadding, lWidth, lHeight));

            // Child order sets stacking: _Image is added after _Label and draws on top of it.
            var lAbsLayout = new AbsoluteLayout
            {
                Children    =
                {
                    _Label,
                    _Image
                }
            };

            Content = lAbsLayout;
        }
	}
}
