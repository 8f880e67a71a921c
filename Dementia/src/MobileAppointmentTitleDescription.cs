/*
 * Edits an appointment's title and description through two labelled entries. Each keystroke writes
 * the entry text straight into the appointment. Assigning Appointment loads its values into the
 * entries; when a value is empty, the entry is cleared and a default for the appointment's type is
 * shown as its placeholder. A PropertyChanged subscription on the appointment then updates the
 * placeholders from DisplayTitle and DisplayDescription whenever Title or Description changes.
 */
using System;
using System.ComponentModel;

using Acr.UserDialogs;

using Xamarin.Forms;

namespace Dementia
{
    class MobileAppointmentTitleDescription : RxOptionContentView
    {
        private TAgendaType mAgendaType;

        /// <summary>
        /// Assigning this field directly skips the subscription and the entry refresh done by the
        /// Appointment setter.
        /// </summary>
        public ModelAppointment mAppointment = null;

        private RxLabelEntry mTitle;
        private RxLabelEntry mDescription;

        public TAgendaType AgendaType
        {
            set
            {
                mAgendaType = value;
            }

            get
            {
                return mAgendaType;
            }
        }

        public ModelAppointment Appointment
        {
            set
            {
                // A null value clears the field but leaves the entries' text; after that, edits
                // are no longer written anywhere.
                mAppointment = value;
                if (mAppointment != null)
                {
                    // Removing the handler before adding it keeps one subscription even when the
                    // same appointment is assigned repeatedly.
                    mAppointment.PropertyChanged -= OnAgendaPropertyChanged;
                    mAppointment.PropertyChanged += OnAgendaPropertyChanged;

                    if (mTitle != null)
                    {
                        // For example, an empty Title on a Dokter appointment gives an empty entry
                        // with ConvertToDefaultTitle(Dokter) as the placeholder; a non-empty title
                        // fills the entry and leaves the placeholder as it was.
                        if (string.IsNullOrEmpty(mAppointment.Title))
                        {
                            mTitle.ValueText = string.Empty;
                            mTitle.Placeholder = ModelData.ConvertToDefaultTitle(mAppointment.Type);
                        }
                        else
                        {
                            mTitle.ValueText = mAppointment.Title;
                        }
                    }

                    if (mDescription != null)
                    {
                        // Follows the same rule as the title, using the default description for
                        // the appointment's type.
                        if (string.IsNullOrEmpty(mAppointment.Description))
                        {
                            mDescription.ValueText = string.Empty;
                            mDescription.Placeholder = ModelData.ConvertToDefaultDescription(mAppointment.Type);
                        }
                        else
                        {
                            mDescription.ValueText = mAppointment.Description;
                        }
                    }
                }
            }

            get
            {
                return mAppointment;
            }
        }

        public MobileAppointmentTitleDescription()
        {
            BackgroundColor = RxColors.TABLE_COLOM1_COLOR;
            TitleText = Strings.AppointmentDescription;
            TitleColor = RxColors.TABLE_COLOM2_COLOR;
            TitleTextColor = RxColors.DESKTOP_TEXT_COLOR;
            _Title.HorizontalTextAlignment = TextAlignment.Center;

            VerticalOptions = LayoutOptions.FillAndExpand;
            HorizontalOptions = LayoutOptions.FillAndExpand;

            if (mAppointment != null)
            {
                mAppointment.PropertyChanged += OnAgendaPropertyChanged;
            }

            // Each entry sends its text to a handler that copies it into the appointment, so the
            // appointment is updated as the user types.
            mTitle = new RxLabelEntry()
            {
                Text = Strings.AppointmentDescriptionTitle,
                ValueText = string.Empty,
                Placeholder = string.Empty,
                TextColor = RxColors.DESKTOP_TEXT_COLOR,
                FontFamily = "DIN-Medium",
                FontSize = RxFonts.FontsizeMPlus,
                FontFamilyEntry = "DIN-Regular",
                FontSizeEntry = RxFonts.FontsizeMPlus,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Start,
                OnTextChanged = OnTitleChangedEvent
            };

            mDescription = new RxLabelEntry()
            {
                Text = Strings.AppointmentDescription,
                ValueText = string.Empty,
                Placeholder = string.Empty,
                TextColor = RxColors.DESKTOP_TEXT_COLOR,
                FontFamily = "DIN-Medium",
                FontSize = RxFonts.FontsizeMPlus,
                FontFamilyEntry = "DIN-Regular",
                FontSizeEntry = RxFonts.FontsizeMPlus,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Start,
                OnTextChanged = OnDescriptionChangedEvent
            };

            // The empty ContentView adds a gap of Preferences._Padding between the title and
            // description entries.
            StackLayout list = new StackLayout()
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children =
                {
                    mTitle,
                    new ContentView() { HeightRequest = Preferences._Padding },
                    mDescription
                }
            };
            ContentView = list;
        }

        /// <summary>
        /// Every change to the text overwrites Title; without an appointment, the text stays only
        /// in the entry.
        /// </summary>
        private void OnTitleChangedEvent(String pText)
        {
            ScreensaverPage.Touch();

            if (mAppointment != null)
            {
                mAppointment.Title = pText;
            }
        }

        /// <summary>
        /// Mirrors OnTitleChangedEvent for the Description property.
        /// </summary>
        private void OnDescriptionChangedEvent(String pText)
        {
            ScreensaverPage.Touch();

            if (mAppointment != null)
            {
                mAppointment.Description = pText;
            }
        }

        /// <summary>
        /// Title and Description are checked separately, with names compared ignoring case, and
        /// each only updates its own entry's placeholder; a sender that is not a ModelAppointment
        /// fails the cast.
        /// </summary>
        private void OnAgendaPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ScreensaverPage.Touch();

            ModelAppointment agenda = (ModelAppointment)sender;
            if (agenda != null && e != null)
            {
                if (string.Compare(e.PropertyName, "Title", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    mTitle.Placeholder = agenda.DisplayTitle;
                }

                if (string.Compare(e.PropertyName, "Description", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    mDescription.Placeholder = agenda.DisplayDescription;
                }
            }
        }
    }
}
