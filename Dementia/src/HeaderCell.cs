/*
 * Header cell for each AgendaGroup; its title is the group's day compared with today's cleared
 * date. Today's header gets a prefix, a shorter date, a larger size and a bolder font, and past
 * days are drawn in grey.
 */
using System;
using Xamarin.Forms;
using Dementia.Resources;

namespace Dementia
{
  public class HeaderCell : ViewCell
  {
    Xamarin.Forms.Label _Title;

    public HeaderCell ()
    {
      _Title = new Label ()
      { 
        FontFamily = "DIN-Medium", FontSize = RxFonts.FontsizeL, TextColor = Color.White, HeightRequest = Preferences._MobileAgendaHeaderHeight,
        VerticalOptions = LayoutOptions.Fill, HorizontalOptions = LayoutOptions.CenterAndExpand,
        HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.Center
      };

      View = _Title;
    }

    protected override void OnBindingContextChanged ()
    {
      base.OnBindingContextChanged ();

      AgendaGroup group = BindingContext as AgendaGroup;
      if(group != null)
      {
        DateTime now = ModelData.ClearTimeDate(DateTime.Now);
        bool bToday = group._Today == now;
        bool bPast = group._Today < now;
        String lToday = bToday ? Strings.ChatToday : string.Empty;
        // Today uses the "M" month-day pattern after Strings.ChatToday. Every other day uses the
        // long "D" pattern, and both use ModelData.Culture.
        String day = bToday? group._Today.ToString ("M", ModelData.Culture) : group._Today.ToString ("D", ModelData.Culture);
        _Title.Text = lToday + day;
        // Today's height and font size are 1.3 times larger; a header height of 40 becomes 52.
        double scale = bToday? 1.3 : 1.0;
        Height = Preferences._MobileAgendaHeaderHeight * scale;
        _Title.FontFamily = bToday ? "DIN-Medium" : "DIN-Regular";
        _Title.FontSize = RxFonts.FontsizeL * scale;
        // Only past days are greyed, and today and future days share the same colours.
        _Title.BackgroundColor = bToday ? RxColors.MOBILE_GROUP_COLOR : bPast ? RxColors.GrayScale(RxColors.MOBILE_GROUP_COLOR, true) : RxColors.MOBILE_GROUP_COLOR;
        _Title.TextColor = bToday ? RxColors.HEADER_TEXT_COLOR : bPast ? RxColors.GrayScale(RxColors.HEADER_TEXT_COLOR, true) : RxColors.HEADER_TEXT_COLOR;
      }
    }
  }
}
