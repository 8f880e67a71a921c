/*
 * Builds the description step of the add-appointment flow: a title row over three equal columns
 * holding the activity choice, the title and description editor, and a custom picture. As in the
 * other steps, the editors are created once in Appear from the stored appointment. The Appointment
 * setter forwards later changes to whichever editors already exist. CheckInputValid accepts this
 * step unconditionally.
 */
using Xamarin.Forms;
using Dementia.Resources;

namespace Dementia
{
    class AddAgendaViewDescription : AddAgendaPageView
    {
        static int AGENDA_DESCHEIGHT = 70;
        static int AGENDA_WORKHEIGHT = 350;

        AppointmentCustomPicture    mAppointmentCustomPicture;
        AppointmentTitleDescription mAppointmentTitleDescription;
        AppointmentActivity         mAppointmentActivity;
        /// <summary>
        /// Kept so Appear can hand the appointment to the editors it creates; set Appointment
        /// before Appear, or the editors start without one.
        /// </summary>
        ModelAppointment            mAppointment;

        public AddAgendaViewDescription()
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
                // These null checks cover the time before Appear, when no editor exists yet.
                if (mAppointmentCustomPicture != null)
                {
                    mAppointmentCustomPicture.Appointment = value;
                }

                if (mAppointmentTitleDescription != null)
                {
                    mAppointmentTitleDescription.Appointment = value;
                }

                if (mAppointmentActivity != null)
                {
                    mAppointmentActivity.AppointmentInstance = value;
                }
            }
        }

        public void Appear()
        {
            // Built once; later calls keep the existing editors and their state.
            if (Content == null)
            {
                Grid content = new Grid()
                {
                    Padding = new Thickness(Preferences._Padding, 0),
                    RowSpacing = 0,
                    ColumnSpacing = ModelSettings.ScaleUniform(8),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.Start,
                    RowDefinitions =
                    {
                        new RowDefinition { Height = new GridLength(ModelSettings.ScaleY(AGENDA_DESCHEIGHT), GridUnitType.Absolute) },
                        new RowDefinition { Height = new GridLength(ModelSettings.ScaleY(AGENDA_WORKHEIGHT) - ModelSettings.ScaleY(AGENDA_DESCHEIGHT) , GridUnitType.Absolute) }
                    },
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength(50, GridUnitType.Star)},
                        new ColumnDefinition { Width = new GridLength(50, GridUnitType.Star)},
                        new ColumnDefinition { Width = new GridLength(50, GridUnitType.Star)}
                    }
                };

		        // Equal to the second row's height, so each editor fills its cell.
		        int lHeight = ModelSettings.ScaleY(AGENDA_WORKHEIGHT) - ModelSettings.ScaleY(AGENDA_DESCHEIGHT);

                mAppointmentTitleDescription        = new AppointmentTitleDescription() { Appointment           = mAppointment,  HeightRequest = lHeight };
                mAppointmentCustomPicture           = new AppointmentCustomPicture() { Appointment              = mAppointment,  HeightRequest = lHeight };
                mAppointmentActivity                = new AppointmentActivity() { AppointmentInstance           = mAppointment,  HeightRequest = lHeight};

                // Title
                content.Children.Add(new Label
                {
                    Text                    = Strings.AppointmentStep2,
                    TextColor               = RxColors.DESKTOP_TEXT_COLOR,
                    FontFamily              = "DIN-Regular",
                    FontSize                = RxFonts.FontsizeL,
                    VerticalTextAlignment   = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Start,
                    HorizontalOptions       = LayoutOptions.Fill,
                    VerticalOptions         = LayoutOptions.Fill,
                    LineBreakMode           = LineBreakMode.TailTruncation
                }, 0, 3, 0, 1);

                // Add order differs from column order: activity sits in column 0, title and
                // description in column 1, the picture in column 2.
                content.Children.Add(mAppointmentActivity, 0, 1);
                content.Children.Add(mAppointmentCustomPicture, 2, 1);
                content.Children.Add(mAppointmentTitleDescription, 1, 1);

                this.Content = content;
            }
        }
        /// <summary>
        /// No rule is checked here, so InputErrorString is left as it is.
        /// </summary>
        public override bool CheckInputValid()
        {
            return true;
        }
    }
}
