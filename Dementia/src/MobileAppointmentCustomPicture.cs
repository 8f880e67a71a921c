/*
 * Lets the user set or replace an appointment's photo through a large image button and a text
 * button that both run the same async command. The command shows an action sheet offering camera,
 * library, default photo or cancel, and offers the camera option only when the picker reports a
 * camera. A picked file is matched by file name against the user's appointment moments: a match
 * reuses that moment's URL, otherwise the file is uploaded, and the resulting value becomes the
 * appointment's ImagePath. The image button is refreshed from the appointment when a photo is set,
 * when Appointment is assigned and when the appointment's Type changes. The screensaver is blocked
 * while the command runs, and the command unblocks it before each of its returns.
 */
using System;

using Plugin.Connectivity;

using Acr.UserDialogs;

using Media.Plugin.Abstractions;

using XLabs.Forms.Controls;
using XLabs.Ioc;
using XLabs.Platform.Device;

using Xamarin.Forms;

using System.Collections.Generic;
using System.ComponentModel;
using System.IO;

namespace Dementia
{
    class MobileAppointmentCustomPicture : RxOptionContentView
    {
        /// <summary>
        /// Shows the appointment's current image; it is refreshed by the command, the Appointment
        /// setter and OnAgendaPropertyChanged.
        /// </summary>
        RxToggleImage mVoegFotoBtn;
        Xamarin.Forms.Button mVoegFotoTextBtn;

        /// <summary>
        /// Assigning this field directly skips the PropertyChanged subscription and the button
        /// refresh that the Appointment setter performs.
        /// </summary>
        public ModelAppointment mAppointment = null;

        public MobileAppointmentCustomPicture()
        {
            BackgroundColor = RxColors.TABLE_COLOM1_COLOR;
            TitleText = Strings.FOTO;
            TitleColor = RxColors.TABLE_COLOM2_COLOR;
            TitleTextColor = RxColors.DESKTOP_TEXT_COLOR;
            _Title.HorizontalTextAlignment = TextAlignment.Center;
            VerticalOptions = LayoutOptions.Fill;

            Xamarin.Forms.Command cmd = new Xamarin.Forms.Command(async (o) =>
            {
                // Paired with an Unblock on each path out of this command, including the early
                // returns below.
                ScreensaverPage.Block();

                RxLabelProfiel profiel = o as RxLabelProfiel;

                List<Moment> lMoments = null;

                RxMediaPicker mediaPicker = new RxMediaPicker();

                MediaFile file = null;

                String action = string.Empty;

                // The chosen button's text is compared with the option strings below; a result
                // matching none of them, such as the "cancel" text, falls through to the final
                // else and then to the error alert.
                if (mediaPicker.HasCamera() == true)
                {
                    action = await UserDialogs.Instance.ActionSheetAsync(Strings.AskSelectPhotoCamera, "cancel", null, Strings.SelectPhotoFromCamera, Strings.SelectPhotoFromLibrary, Strings.SelectDefaultPhoto, Strings.CANCEL);
                }
                else
                {
                    action = await UserDialogs.Instance.ActionSheetAsync(Strings.AskSelectPhotoLibrary, "cancel", null, Strings.SelectPhotoFromLibrary, Strings.SelectDefaultPhoto, Strings.CANCEL);
                }

                // The explicit cancel option ends the command with nothing changed.
                if (action == Strings.CANCEL)
                {
                    ScreensaverPage.Unblock();
                    return;
                }
                else if (action == Strings.SelectPhotoFromCamera)
                {
                    // A null file, from either the camera or the library, ends the command with
                    // the appointment untouched.
                    file = await mediaPicker.TakePicture(true);
                    if (file == null)
                    {
                        ScreensaverPage.Unblock();
                        return;
                    }

                    RxStats.LogAction("AfspraakFoto.VanCamera", string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                }
                else if (action == Strings.SelectPhotoFromLibrary)
                {
                    file = await mediaPicker.SelectPicture();
                    if (file == null)
                    {
                        ScreensaverPage.Unblock();
                        return;
                    }

                    RxStats.LogAction("AfspraakFoto.VanBibliotheek", string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                }
                else
                {
                    // Set to "Default"
                    if (string.Compare(action, Strings.SelectDefaultPhoto) == 0)
                    {
                        // Clearing ImagePath reverts to the default, and the button image is then
                        // re-read through GetTypeImage; without an appointment only the
                        // screensaver is unblocked.
                        if (mAppointment != null)
                        {
                            mAppointment.ImagePath = string.Empty;
                            if (mVoegFotoBtn != null)
                            {
                                mVoegFotoBtn.SelectedImage = mVoegFotoBtn.NormalImage = mAppointment.GetTypeImage();
                                mVoegFotoBtn.IsSelected = false;
                            }
                        }

                        // The default choice returns here, so it never reaches the upload step.
                        ScreensaverPage.Unblock();
                        return;
                    }
                }

                // The file can only be null here when the action matched no option, so the user
                // sees an error and nothing is changed.
                if (file == null)
                {
                    await UserDialogs.Instance.AlertAsync(Strings.ErrorAndTryAgain, Strings.MomentSelectAPhoto, Strings.OK);
                }
                else
                {
                    // The loading dialog is hidden both at the end of the try block and in the
                    // catch, so it closes whether or not the upload succeeds.
                    UserDialogs.Instance.ShowLoading(Strings.ProfielPhotoChange);
                    try
                    {

                    // lMoments is a local that starts as null, so the moments are fetched again on
                    // every run of the command.
                    if (lMoments == null)
                    {
                        lMoments = await MomentService.Instance.GetMyAppointmentMoments();
                    }

                    Moment dupMoment = null;

                    // Only the file name is compared, ignoring case, and the first match wins; for
                    // example, "IMG_0001.JPG" matches a moment named "img_0001.jpg", so its
                    // MomentUrl is reused and nothing is uploaded.
                    String filename = Path.GetFileName(file.Path);
                    foreach (Moment moment in lMoments)
                    {
                        if (string.Compare(filename, moment.Filename, true) == 0)
                        {
                            dupMoment = moment;
                            break;
                        }
                    }

                    if (dupMoment == null)
                    {
                        // The action variable is reused to hold the value returned by the upload,
                        // which becomes the image path below.
                        action = await MomentService.Instance.SendAppointmentMoment(file.GetStream(), filename);
                    }
                    else
                    {
                        action = dupMoment.MomentUrl;
                    }

                    // Without an appointment, the uploaded or reused URL is discarded and the
                    // button stays as it was.
                    if (mAppointment != null)
                    {
                        mAppointment.ImagePath = action;
                        if (mVoegFotoBtn != null)
                        {
                            mVoegFotoBtn.SelectedImage = mVoegFotoBtn.NormalImage = mAppointment.GetTypeImage();
                            mVoegFotoBtn.IsSelected = false;
                        }
                    }

                    // If fetching or uploading throws, the catch hides the loading dialog and the
                    // screensaver is unblocked below.
                    UserDialogs.Instance.HideLoading();
                    }
                    catch (Exception)
                    {
                        // Any failure while fetching, uploading or updating is swallowed without a
                        // message; the appointment keeps its old ImagePath if the failure came
                        // before it was assigned.
                        UserDialogs.Instance.HideLoading();
                    }
                }

                // Reached after the error alert, after a successful update, and after a caught
                // exception.
                ScreensaverPage.Unblock();
            });

            // Scaled to 400 by 270 with the image above the text; it shares cmd with the text
            // button below, so tapping either opens the same action sheet.
            mVoegFotoBtn = new RxToggleImage()
            {
                BackgroundColor = RxColors.MENUBUTTON3_BKG_COLOR,
                IsSelected = false,
                ImageWidthRequest = ModelSettings.ScaleUniform(400),
                ImageHeightRequest = ModelSettings.ScaleUniform(270),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,
                ImageOrientation = XLabs.Enums.ImageOrientation.ImageOnTop,
                NormalTextColor = RxColors.DESKTOP_TEXT_COLOR,

                LineBreakMode = LineBreakMode.WordWrap,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,

                Command = cmd
            };

            mVoegFotoTextBtn = new Xamarin.Forms.Button()
            {
                BackgroundColor = Color.Transparent,
                Text = Strings.ClickToChangeFoto,
                TextColor = RxColors.MENUBUTTON3_TEXT_COLOR,
                FontFamily = "DIN-Regular",
                FontSize = RxFonts.FontsizeMPlus,

                HeightRequest = RxFonts.LabelSizeMPlus,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.End,
                Command = cmd
            };

            StackLayout list = new StackLayout()
            {
                Padding = Preferences._Padding,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Start,
                Orientation = StackOrientation.Vertical,
                Children =
                {
                    mVoegFotoBtn,
                    mVoegFotoTextBtn
                }
            };
            ContentView = list;

            // Preferences._Padding * 0 is zero, so the inner content has no padding, while the
            // list inside it keeps Preferences._Padding.
            HeightRequest = ModelSettings.ScaleUniform(400);
            _ContentView.Padding = new Thickness(Preferences._Padding * 0);
        }

        public string _Status = string.Empty;

        /// <summary>
        /// A null value is ignored and the previous appointment is kept. Removing the handler
        /// before adding it means assigning the same appointment twice still leaves only one
        /// subscription.
        /// </summary>
        public ModelAppointment Appointment
        {
            set
            {
                if (value != null)
                {
                    mAppointment = value;
                    mAppointment.PropertyChanged -= OnAgendaPropertyChanged;
                    mAppointment.PropertyChanged += OnAgendaPropertyChanged;

                    if (mVoegFotoBtn != null)
                    {
                        mVoegFotoBtn.SelectedImage = mVoegFotoBtn.NormalImage = mAppointment.GetTypeImage();
                        mVoegFotoBtn.IsSelected = false;
                    }
                }
            }

            get
            {
                return mAppointment;
            }
        }

        /// <summary>
        /// When the appointment's Type changes, the button image is reloaded through GetTypeImage.
        /// Property names are compared ignoring case, and a sender that is not a ModelAppointment
        /// fails the cast.
        /// </summary>
        private void OnAgendaPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ScreensaverPage.Touch();

            ModelAppointment agenda = (ModelAppointment)sender;
            if (agenda != null && e != null)
            {
                if (string.Compare(e.PropertyName, "Type", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    mVoegFotoBtn.SelectedImage = mVoegFotoBtn.NormalImage = agenda.GetTypeImage();
                    mVoegFotoBtn.IsSelected = false;
                }
            }
        }
    }
}
