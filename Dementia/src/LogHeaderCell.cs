/*
 * Draws the day header for a logbook list group. The constructor makes one centred label the
 * cell's whole view, and each new LogbookGroup binding context restyles it. The group's _Today is
 * compared with the current date, so today's header gets a caption prefix, a taller height, a
 * larger font and medium weight, while other days use regular weight.
 */
using System;
using Xamarin.Forms;

namespace Dementia
{
    public class LogHeaderCell : ViewCell
    {
        private Label _Title;

        public LogHeaderCell()
        {            
            _Title = new Label 
            { 
                FontFamily = "DIN-Medium",
                FontSize = RxFonts.FontsizeL,
                TextColor = Color.White,
                HeightRequest = Preferences._MobileAgendaHeaderHeight,
                VerticalOptions = LayoutOptions.Fill,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center
            };

            View = _Title;
        }

        /// <summary>
        /// Header needs converter
        /// </summary>
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            LogbookGroup iItem = BindingContext as LogbookGroup;
            if (iItem != null)
            {
                DateTime iNow = ModelData.ClearTimeDate(DateTime.Now);

                // Both sides went through ModelData.ClearTimeDate (LogbookGroup's constructor does
                // this for _Today), so these compare calendar days; a future day is neither
                // same-day nor expired.
                bool iSameDay = iItem._Today == iNow;
                bool iIsExpired = iItem._Today < iNow;


                string iCaption = iSameDay ? Strings.ChatToday : string.Empty;
                string iDate = iItem._Today.ToString("D", ModelData.Culture);

                _Title.Text = iCaption + iDate;

                double iScale = iSameDay ? 1.3 : 1;
                // Today's header is 1.3 times taller, e.g. a base height of 40 becomes 52; other
                // days keep the base height.
                this.Height = Preferences._MobileAgendaHeaderHeight * iScale;
                _Title.FontFamily = iSameDay ? "DIN-Medium" : "DIN-Regular";
                _Title.FontSize = RxFonts.FontsizeL * iScale;
                _Title.BackgroundColor = iSameDay ? RxColors.MOBILE_GROUP_COLOR : iIsExpired ? RxColors.GrayScale(RxColors.MOBILE_GROUP_COLOR, true) : RxColors.MOBILE_GROUP_COLOR;
                _Title.TextColor = iSameDay ? RxColors.HEADER_TEXT_COLOR : iIsExpired ?  RxColors.GrayScale(RxColors.HEADER_TEXT_COLOR, true) : RxColors.GrayScale(RxColors.HEADER_TEXT_COLOR, true);
            }
        }
    }
}
