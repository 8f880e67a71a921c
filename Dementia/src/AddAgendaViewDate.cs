/*
 * Builds the date-and-time step of the add-appointment flow: a title row over three side-by-side
 * editors for the date and repeat rule, the start and end times, and the alarm. The editors are
 * created only in Appear, so every property here forwards to an editor when it exists and
 * otherwise falls back to a stored or computed value. Appointment must be set before Appear,
 * because Appear reads its StartDate and RepeatType. CheckInputValid reads the date editor and
 * collects every failed rule in InputErrorString.
 */
using System;
using Xamarin.Forms;
using Plugin.Connectivity;
using Dementia.Resources;

namespace Dementia
{
    class AddAgendaViewDate : AddAgendaPageView
    {
        /// <summary>
        /// Unscaled heights: the title row takes DESCHEIGHT and the editor row takes the scaled
        /// difference, so the whole grid spans the scaled WORKHEIGHT.
        /// </summary>
        static int AGENDA_DESCHEIGHT = 70;
        static int AGENDA_WORKHEIGHT = 350;

        /// <summary>
        /// Holds Date only until the date editor exists; once it does, the getter reads the editor
        /// instead.
        /// </summary>
        DateTime mDate;
        public ModelAppointment mAppointment;
        AppointmentDate         mAppointmentDate;
        AppointmentTime         mAppointmentTime;
        AppointmentAlarm        mAppointmentAlarm;

        public AddAgendaViewDate()
        {
        }

        public DateTime Date
        {
            get
            {
                if (mAppointmentDate != null)
                {
                    return mAppointmentDate.Date;
                }

                return mDate;
            }
            set
            {
                if (mAppointmentDate != null)
                {
                    mAppointmentDate.Date = value;
                }
                mDate = value;
            }
        }

        /// <summary>
        /// Before Appear a set value is dropped and the getter reports Alleen_deze_datum; the
        /// editor receives the appointment's own RepeatType in Appear.
        /// </summary>
        public TRepeatType RepeatType
        {
            get
            {
                if (mAppointmentDate != null)
                {
                    return mAppointmentDate.RepeatType;
                }

                return TRepeatType.Alleen_deze_datum;
            }
            set
            {
                if (mAppointmentDate != null)
                {
                    mAppointmentDate.RepeatType = value;
                }
            }
        }

        public TimeSpan StartTime
        {
            get
            {
                if (mAppointmentTime != null)
                {
                    return mAppointmentTime.StartTime;
                }

                // Without a time editor the start defaults to the current time of day, seconds
                // included.
                return new TimeSpan(DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second);
            }
            set
            {
                if (mAppointmentTime != null)
                {
                    mAppointmentTime.StartTime = value;

                    // Keeps the end later than the start by pushing it to one hour after. For
                    // example, a start of 23:30 wraps to an end of 00:30, staying a time of day.
                    if (mAppointmentTime.StartTime >= mAppointmentTime.EndTime)
                    {
                        mAppointmentTime.EndTime = new TimeSpan((value.Hours + 1) % 24, value.Minutes, value.Seconds);
                    }
                }
            }
        }

        public TimeSpan EndTime
        {
            get
            {
                // Without a time editor the end defaults to the next hour with the current minutes
                // and seconds; at 23:15:00 this gives 00:15:00, because the Hour of the shifted
                // DateTime wraps past midnight.
                return mAppointmentTime != null ? mAppointmentTime.EndTime : new TimeSpan(DateTime.Now.AddHours(1).Hour, DateTime.Now.Minute, DateTime.Now.Second);
            }
            set
            {
                if (mAppointmentTime != null)
                {
                    mAppointmentTime.EndTime = value;

                    if (mAppointmentTime.StartTime >= mAppointmentTime.EndTime)
                    {
                        // Pulls the start back to one hour before the end. For an end of 00:30
                        // this wraps to 23:30, staying a time of day.
                        mAppointmentTime.StartTime = new TimeSpan((value.Hours + 23) % 24, value.Minutes, value.Seconds);
                    }
                }
            }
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
                // Each editor gets the new appointment only if Appear has already created it;
                // otherwise Appear passes mAppointment in when it builds them.
                if (mAppointmentDate != null)
                {
                    mAppointmentDate.AppointmentInstance = value;
                }

                if (mAppointmentTime != null)
                {
                    mAppointmentTime.AppointmentInstance = value;
                }

                if (mAppointmentAlarm != null)
                {
                    mAppointmentAlarm.Appointment = value;
                }
            }
        }

        public void Appear()
        {
            // Builds the layout once; later calls leave the existing editors and their state in
            // place.
            if (Content == null)
            {
                Grid content = new Grid()
                {
                    RowSpacing = 0,
                    ColumnSpacing = Preferences._Padding,
                    Padding = new Thickness(Preferences._Padding, 0),
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Start,
                    RowDefinitions =
                    {
                        new RowDefinition { Height = new GridLength(ModelSettings.ScaleY(AGENDA_DESCHEIGHT), GridUnitType.Absolute) },
                        new RowDefinition { Height = new GridLength(ModelSettings.ScaleY(AGENDA_WORKHEIGHT) - ModelSettings.ScaleY(AGENDA_DESCHEIGHT) , GridUnitType.Absolute) }
                    },
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength(50, GridUnitType.Star)},
                        new ColumnDefinition { Width = new GridLength(40, GridUnitType.Star)},
                        new ColumnDefinition { Width = new GridLength(50, GridUnitType.Star)}
                    }
                };

                // The editor row's height, also given to the date and time editors as their
                // HeightRequest so they fill the row.
                int lHeightAlarm = ModelSettings.ScaleY(AGENDA_WORKHEIGHT) - ModelSettings.ScaleY(AGENDA_DESCHEIGHT);

                // The date editor starts from the appointment's StartDate and RepeatType; a value
                // stored earlier in mDate is not used here.
                mAppointmentDate    = new AppointmentDate() { AppointmentInstance   = mAppointment,  HeightRequest = lHeightAlarm, Date = mAppointment.StartDate, RepeatType = mAppointment.RepeatType };
                mAppointmentTime    = new AppointmentTime() { AppointmentInstance   = mAppointment,  HeightRequest = lHeightAlarm};
                mAppointmentAlarm   = new AppointmentAlarm() { Appointment          = mAppointment };

                // Title
                content.Children.Add(new Label
                {
                    Text = Strings.AppointmentStep1,
                    TextColor = RxColors.DESKTOP_TEXT_COLOR,
                    FontFamily = "DIN-Regular",
                    FontSize = RxFonts.FontsizeL,
                    HeightRequest = RxFonts.LabelSizeL,
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Start,
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill
                }, 0, 3, 0, 1);
                // Row 1 holds the date, time and alarm editors in columns 0 to 2, whose star
                // widths are 50:40:50.
                content.Children.Add(mAppointmentDate, 0, 1);
                content.Children.Add(mAppointmentTime, 1, 1);
                content.Children.Add(mAppointmentAlarm, 2, 1);

                this.Content = content;
            }
        }

        public override bool CheckInputValid()
        {
            bool lTest = true;

            // Cleared first so the message holds only this check's errors; both date rules are
            // tested and their messages appended in order.
            InputErrorString = string.Empty;

            if (mAppointmentDate != null)
            {
                // Check before today
                if (mAppointmentDate.Date < ModelData.ClearTimeDate(DateTime.Now))
                {
                    // Only dates strictly earlier than ModelData.ClearTimeDate(DateTime.Now) fail
                    // here; the editor marks the date and the message is appended.
                    lTest = false;
                    mAppointmentDate.InvalidateDate();
                    InputErrorString +=  Strings.AppointmentStartDateIsInthePast;
                }

                // Check end date before start date
                if (mAppointmentDate.Date > mAppointmentDate.ExpireDate)
                {
                    // A start equal to ExpireDate passes; only a start later than ExpireDate
                    // fails.
                    lTest = false;
                    mAppointmentDate.InvalidateEnddate();
                    InputErrorString += Strings.AppointmentEndDateBeforeStartDate;
                }
            }

            // Without a date editor, as before Appear, nothing is checked and the result is true
            // with an empty message.
            return lTest;
        }
    }
}
