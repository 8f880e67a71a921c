/*
 * Renders a category name as a single left-aligned, vertically centred label inside a fixed-size
 * absolute layout, inset by a scaled padding on each side.
 */
namespace Dementia {
  using Akavache;
  using Dementia.Interface;
  using System.Reactive.Linq;
  using Xamarin.Forms;
  using XLabs.Forms.Controls;
  using Refractored.Xam.Settings;
  using Refractored.Xam.Settings.Abstractions;
  using Plugin.Connectivity;
  using Settings = Refractored.Xam.Settings.CrossSettings;

  public class RxKioskGroupTitle : ContentView {
    RxFancyLabel _Title;
    double _PaddingX = ModelSettings.ScaleX(10);
    double _PaddingY = ModelSettings.ScaleY(10);

    public RxKioskGroupTitle(string pTitleStr,double pWidth,double pHeight) {
      _Title = new RxFancyLabel {
        WidthRequest = Preferences.ScreenWidth,
        HeightRequest = Preferences.ScreenHeight,
        FontSize = RxFonts.FontsizeXL,
        FontFamily = "DIN-Medium",
        TextColor = RxColors.MOMENT_TEXT_COLOR,
        Text = pTitleStr,
        HorizontalTextAlignment = Xamarin.Forms.TextAlignment.Start,
        VerticalTextAlignment = Xamarin.Forms.TextAlignment.Center,
        BackgroundColor = Color.Transparent
      };
      AbsoluteLayout.SetLayoutFlags(_Title,AbsoluteLayoutFlags.None);
      // With no layout flags the bounds are absolute, so they, not the screen-sized width and
      // height requests, set the label's area; with padding scaled to 10, a 300 by 60 title gives
      // a label spanning 10 to 290 horizontally and 10 to 50 vertically.
      AbsoluteLayout.SetLayoutBounds(_Title,new Rectangle(_PaddingX,_PaddingY,pWidth-(_PaddingX*2),pHeight-(_PaddingY*2)));

      AbsoluteLayout page;

      page = new AbsoluteLayout {
        WidthRequest = pWidth,
        HeightRequest = pHeight,
        Children = {
          _Title
        }
      };
      Content = page;
    }
  }
}
