/*
 * Shows a vertical list of toggle buttons, one per agenda type, and keeps at most one of them
 * selected. Every button runs the same command, which records the chosen type, unselects each
 * other button, selects the matching one and writes the type into the current appointment if there
 * is one. Assigning AppointmentInstance reruns that command with the appointment's type, so the
 * list follows the appointment. The constructor must create the command before building the
 * buttons, because CreateListItem wires each button to it, and it finishes by selecting Dokter.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.OS;

using Acr.UserDialogs;

using Media.Plugin.Abstractions;

using Plugin.Connectivity;

using XLabs.Forms.Controls;
using XLabs.Ioc;
using XLabs.Platform.Device;

using Xamarin.Forms;

namespace Dementia
{
    class MobileAppointmentActivity : RxOptionContentView
    {
        private class AgendaTypeItem
        {
            public AgendaTypeItem(TAgendaType pType)
            {
                Type = pType;
            }

            public TAgendaType Type
            {
                private set;
                get;
            }
        }

        public delegate void AgendaTypeChangedHandler(TAgendaType pType);

        /// <summary>
        /// Maps each agenda type to its button; CreateListItem fills it and the select command
        /// walks it to set or clear each button's selection.
        /// </summary>
        private Dictionary<TAgendaType, RxToggleImage> lAgendaTypeButtons = new Dictionary<TAgendaType, RxToggleImage>();

        /// <summary>
        /// Shared by all buttons; it stays null until the constructor assigns it, which is why the
        /// AppointmentInstance setter checks it.
        /// </summary>
        Xamarin.Forms.Command mSelectCommand;

        public ModelAppointment mAppointment = null;

        public TAgendaType AgendaType { get; set; }

        public ModelAppointment AppointmentInstance
        {
            set
            {
                mAppointment = value;
                // Assigning null only clears the field and leaves the current selection on screen.
                if (mSelectCommand != null && mAppointment != null)
                {
                    // For example, an appointment of type Vuilnis selects the Vuilnis button,
                    // unselects the other seven, and writes Vuilnis back into the appointment's
                    // Type.
                    mSelectCommand.Execute(mAppointment.Type);
                }
            }
            get
            {
                return mAppointment;
            }
        }

        /// <summary>
        /// Written only by the select command, so after construction it holds Dokter.
        /// </summary>
        public TAgendaType SelectedAgendaType
        {
            private set;
            get;
        }

        public MobileAppointmentActivity()
        {
            BackgroundColor = RxColors.TABLE_COLOM1_COLOR;
            TitleText = Strings.AppointmentActivitySectionTitle;
            TitleColor = RxColors.TABLE_COLOM2_COLOR;
            TitleTextColor = RxColors.DESKTOP_TEXT_COLOR;
            _Title.HorizontalTextAlignment = TextAlignment.Center;

            mSelectCommand = new Command((o) =>
            {
                ScreensaverPage.Touch();

                // The parameter is the CommandParameter of the tapped button or the type passed to
                // Execute; any other object fails this cast.
                SelectedAgendaType = (TAgendaType)o;

                foreach (KeyValuePair<TAgendaType, RxToggleImage> pair in lAgendaTypeButtons)
                {
                    if (pair.Key != SelectedAgendaType)
                    {
                        pair.Value.UnSelect();
                    }
                    else
                    {
                        if (mAppointment != null)
                        {
                            // The type is stored before the button is selected; the next two lines
                            // give Title and Description their own current values, so any effect
                            // they have comes from the ModelAppointment setters.
                            mAppointment.Type = SelectedAgendaType;
                            mAppointment.Title = mAppointment.Title;
                            mAppointment.Description = mAppointment.Description;
                        }
                        pair.Value.Select();
                    }
                }
            });
            lAgendaTypeButtons.Clear();

            // The list order is the display order, and each CreateListItem call also registers its
            // button in lAgendaTypeButtons.
            StackLayout list = new StackLayout()
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Start,
                Children =
                {
                    CreateListItem(TAgendaType.Dokter),
                    CreateListItem(TAgendaType.Ziekenhuis),
                    CreateListItem(TAgendaType.Medicijnen),
                    CreateListItem(TAgendaType.Verjaardag),
                    CreateListItem(TAgendaType.Eten_en_drinken),
                    CreateListItem(TAgendaType.Vuilnis),
                    CreateListItem(TAgendaType.Activiteit),
                    CreateListItem(TAgendaType.Anders),
                }
            };
            ContentView = list;

            // Runs before any appointment is assigned, so it only selects the Dokter button.
            mSelectCommand.Execute(TAgendaType.Dokter);
        }

        /// <summary>
        /// Builds the toggle for one type, stores it under that type (replacing an earlier button
        /// for the same type) and returns that same instance for the layout.
        /// </summary>
        private RxToggleImage CreateListItem(TAgendaType pType)
        {
            // The button is a square of the uniformly scaled 78; the image and text heights use
            // the vertically scaled 80.
            double wh = ModelSettings.ScaleUniform(78);
            double ih = ModelSettings.ScaleY(80);

            // Normal and selected images are the same icon, so selection shows only through the
            // background and text colours; CommandParameter tells the shared command which type
            // was tapped.
            lAgendaTypeButtons[pType] = new RxToggleImage()
            {
                NormalImage = ModelData.ConvertToDefaultIcon(pType),
                SelectedImage = ModelData.ConvertToDefaultIcon(pType),
                IsSelected = false,

                WidthRequest = wh,
                HeightRequest = wh,
                ImageHeightRequest = ih,
                ImageOrientation = XLabs.Enums.ImageOrientation.ImageToLeft,

                Text = ModelData.ConvertToTypeName(pType),

                NormalTextColor = RxColors.DESKTOP_TEXT_COLOR,
                BackgroundColor = Color.Transparent,
                SelectedBackgroundColor = RxColors.HEADER_BKG_COLOR,
                SelectedTextColor = RxColors.HEADER_TEXT_COLOR,
                FontFamily = "DIN-Regular",
                FontSize = RxFonts.FontsizeL,
                TextHeightRequest = ih,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center,

                Command = mSelectCommand,
                CommandParameter = pType
            };

            return lAgendaTypeButtons[pType];
        }
    }
}
