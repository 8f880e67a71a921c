/*
 * Builds the alarm step of the add-appointment flow: a grid whose top row holds a step title and
 * whose lower row holds a scrolling AppointmentAlarm editor. The view is built lazily in Appear.
 * The Appointment property keeps the editor pointed at the same appointment whether it is set
 * before or after Appear runs.
 */
using Xamarin.Forms;
using Dementia.Resources;

namespace Dementia
{
    class AddAgendaViewAlarm : AddAgendaPageView
    {
        /// <summary>
        /// Total unscaled height shared by the title row and the editor row; the editor row gets
        /// whatever remains of the scaled value after the title's LabelSizeL.
        /// </summary>
        static int AGENDA_WORKHEIGHT = 336;

        AppointmentAlarm mAppointmentAlarm;

        public ModelAppointment mAppointment;

        public AddAgendaViewAlarm()
        {
            
        }

        public ModelAppointment Appointment
        {
            get
            {
                return mAppointment;
            }
            set
            {
                mAppointment = value;
                // Before Appear the editor does not exist yet, so the value is only stored and
                // handed over when Appear creates the editor.
                if (mAppointmentAlarm != null)
                {
                    mAppointmentAlarm.Appointment = value;
                }
            }
        }

        public void Appear()
        {
            // Builds the layout once; later calls find Content already set and do nothing, so the
            // editor and its state survive repeated appearances.
            if (Content == null)
            {
                Grid content = new Grid()
                {
                    Padding = new Thickness(Preferences._Padding, 0),
                    ColumnSpacing = 0,
                    HorizontalOptions = LayoutOptions.Fill,
                    RowDefinitions =
                    {
                        new RowDefinition { Height = new GridLength(RxFonts.LabelSizeL, GridUnitType.Absolute) },
                        new RowDefinition { Height = new GridLength(ModelSettings.ScaleY(AGENDA_WORKHEIGHT) - RxFonts.LabelSizeL , GridUnitType.Absolute) }
                    },
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength(50, GridUnitType.Star)}
                    }
                };

                mAppointmentAlarm    = new AppointmentAlarm() { Appointment = mAppointment };

                // Title
                content.Children.Add(new Label
                {
                    TranslationX                = ModelSettings.ScaleUniform(10),
                    Text                        = Strings.AppointmentStep3,
                    TextColor                   = RxColors.DESKTOP_TEXT_COLOR,
                    FontFamily                  = "DIN-Regular",
                    FontSize                    = RxFonts.FontsizeL,
                    VerticalTextAlignment       = TextAlignment.Center,
                    HorizontalTextAlignment     = TextAlignment.Start,
                    HorizontalOptions           = LayoutOptions.FillAndExpand,
                    VerticalOptions             = LayoutOptions.FillAndExpand,
                    LineBreakMode = LineBreakMode.TailTruncation
                }, 0, 1, 0, 1);

                // Placed in column 0, row 1; the scroll view lets the editor grow taller than the
                // fixed row height.
                content.Children.Add(new ScrollView()
                {
                    Content = mAppointmentAlarm
                  
                },
                0, 1);

                this.Content = content;
            }
        }
    }
}
