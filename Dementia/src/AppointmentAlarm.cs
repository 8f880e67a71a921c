/*
 * Provides the alarm panel of an appointment: an alarm on/off toggle, a confirmation toggle
 * labelled with sound texts, and a list of alarm-time items, of which the constructor creates only
 * one. The toggles write straight into the current appointment. The Appointment setter works the
 * other way, setting toggle states, texts and the first item from the appointment. Item edits come
 * back through OnAlarmChanged, which copies an item's time into AlarmTime, AlarmTime2 or
 * AlarmTime3 by its position in the list. Appointment must be set before either toggle is tapped,
 * since both commands dereference it.
 */
using System;
using Xamarin.Forms;
using Dementia;
using Dementia.Resources;
using System.Collections.Generic;
using Akavache;
using XLabs.Enums;

namespace Dementia
{
    class AppointmentAlarm : RxOptionContentView
    {
        /// <summary>
        /// The appointment that toggle and item changes are written to; the command lambdas read
        /// this field when tapped, not at construction.
        /// </summary>
        public ModelAppointment mAppointment;


        /// <summary>
        /// Alarm-time items in order; positions 0, 1 and 2 map to AlarmTime, AlarmTime2 and
        /// AlarmTime3.
        /// </summary>
        List<AppointmentAlarmItem> mItemList;
        RxToggleImage mToggleAlarm;
        RxToggleImage mToggleConfirmationDlg;

        public AppointmentAlarm()
        {
            BackgroundColor = RxColors.TABLE_COLOM1_COLOR;

            TitleText = Strings.AlarmTitle;
            TitleColor = RxColors.TABLE_COLOM2_COLOR;
            TitleTextColor = RxColors.DESKTOP_TEXT_COLOR;

            VerticalOptions = LayoutOptions.Fill;

            double lToggleHeight = ModelSettings.ScaleUniform(32);
            double lToggleImageHeight = ModelSettings.ScaleY(40);

            mItemList = new List<AppointmentAlarmItem>();

            // The only item; it starts hidden and becomes visible when the alarm is switched on or
            // an appointment with an alarm is assigned.
            mItemList.Add( new AppointmentAlarmItem()
            {
                AlarmTitle = Strings.AlarmTijd,
                WidthRequest = ModelSettings.ScaleX(120),
                HorizontalOptions = LayoutOptions.Fill,
                OnAlarmChanged = OnAlarmChanged,
                OnDelete = OnDeleteAlarm,
                BackgroundColor = RxColors.TABLE_COLOM0_COLOR,
                IsVisible = false
            });

            mToggleAlarm = new RxToggleImage
            {
                NormalImage = RxImageSource.FromFile("ToggleNormal.png"),
                SelectedImage = RxImageSource.FromFile("ToggleSelect.png"),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = ModelSettings.ScaleX(404),
                HeightRequest = lToggleHeight,
                ImageHeightRequest = lToggleImageHeight,
                ImageOrientation = ImageOrientation.ImageToLeft,
                Text = Strings.AlarmOn,
                NormalTextColor = RxColors.DESKTOP_TEXT_COLOR,
                BackgroundColor = Color.Transparent,
                SelectedBackgroundColor = Color.Transparent,
                SelectedTextColor = RxColors.DESKTOP_TEXT_COLOR,
                FontFamily = "DIN-Regular",
                FontSize = RxFonts.FontsizeM,
                TextHeightRequest = lToggleImageHeight,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center,
                Command = new Command(() =>
                {
                    ScreensaverPage.Touch();
                    
                    // The selection flips immediately; the queued main-thread action then reads
                    // the new state to choose between switching off and on.
                    mToggleAlarm.IsSelected = !mToggleAlarm.IsSelected;
                    
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        if (!mToggleAlarm.IsSelected)
                        {
                            // Switching off clears all three stored times and hides every item
                            // after clearing its value.
                            mAppointment.AlarmEnabled = false;

                            mAppointment.AlarmTime = 0;
                            mAppointment.AlarmTime2 = 0;
                            mAppointment.AlarmTime3 = 0;

                            mToggleAlarm.Text = Strings.AlarmOff;

                            foreach (AppointmentAlarmItem lItem in mItemList)
                            {
                                lItem.ClearValue();
                                lItem.IsVisible = false;
                            }
                        }
                        else
                        {
                            // Switch alarm on
                            mToggleAlarm.Text = Strings.AlarmOn;

                            mAppointment.AlarmEnabled = true;

                            // Switching on also resets the times to 0, so a fresh alarm has no
                            // time until an item reports one through OnAlarmChanged.
                            mAppointment.AlarmTime = 0;
                            mAppointment.AlarmTime2 = 0;
                            mAppointment.AlarmTime3 = 0;

                            foreach (AppointmentAlarmItem lItem in mItemList)
                            {
                                // Reveals only the first hidden item; return ends the queued
                                // action, leaving any later hidden items untouched.
                                if (!lItem.IsVisible)
                                {
                                    lItem.ClearValue();
                                    lItem.IsVisible = true;
                                    return;
                                }
                            }
                        }


                    });
                })
            };

            mToggleConfirmationDlg = new RxToggleImage
            {
                NormalImage = RxImageSource.FromFile("ToggleNormal.png"),
                SelectedImage = RxImageSource.FromFile("ToggleSelect.png"),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = ModelSettings.ScaleX(404),
                HeightRequest = lToggleHeight,
                ImageHeightRequest = lToggleImageHeight,
                ImageOrientation = ImageOrientation.ImageToLeft,
                Text = Strings.AlertSoundOn,
                NormalTextColor = RxColors.DESKTOP_TEXT_COLOR,
                BackgroundColor = Color.Transparent,
                SelectedTextColor = RxColors.DESKTOP_TEXT_COLOR,
                FontFamily = "DIN-Regular",
                FontSize = RxFonts.FontsizeM,
                TextHeightRequest = lToggleImageHeight,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center,
                Command = new Command(o => 
                {
                    ScreensaverPage.Touch();
                    mToggleConfirmationDlg.IsSelected = !mToggleConfirmationDlg.IsSelected;
                    // AskConfirmation follows the toggle's new selection, and the label switches
                    // between the sound-on and sound-off texts to match.
                    mAppointment.AskConfirmation = mToggleConfirmationDlg.IsSelected;

                    if (mToggleConfirmationDlg.IsSelected)
                    {
                        // Switch sound on
                        mToggleConfirmationDlg.Text = Strings.AlertSoundOn;
                    }
                    else
                    {
                        // Switch sound off
                        mToggleConfirmationDlg.Text = Strings.AlertSoundOff;
                    }
                })
            };

            // TranslationY moves the panel down by twice the large padding without changing the
            // space the layout reserves for it.
            StackLayout lAlarmLayout = new StackLayout()
            {
                TranslationY  = Preferences._PaddingLarge*2
            };

            lAlarmLayout.Children.Add(new StackLayout()
            {
                HeightRequest   = RxFonts.LabelSizeL,
                Orientation     = StackOrientation.Horizontal,
                Children =
                {
                    mToggleAlarm,
                    mToggleConfirmationDlg
                }
            });

            lAlarmLayout.Children.Add( new StackLayout()
            {
                Padding = Preferences._Padding,
                HorizontalOptions = LayoutOptions.Fill,
                Orientation = StackOrientation.Vertical,
                Children =
                {
                    mItemList[0]
                }
            });

            ContentView = lAlarmLayout;
        }

        public ModelAppointment Appointment
        {
            get
            {
                return mAppointment;
            }
            set
            {
                // value is dereferenced without a null check, so it must not be null; the toggles
                // and item list always exist once the constructor has run.
                mAppointment = value;
                if (mToggleAlarm != null)
                {
                    mToggleAlarm.IsSelected = value.AlarmEnabled;
                    mToggleAlarm.Text = value.AlarmEnabled ? Strings.AlarmOn : Strings.AlarmOff;
                }

                if (mToggleConfirmationDlg != null)
                {
                    mToggleConfirmationDlg.IsSelected = value.AskConfirmation;
                    mToggleConfirmationDlg.Text = value.AskConfirmation ? Strings.AlertSoundOn : Strings.AlertSoundOff;
                }

                if (mItemList != null)
                {
                    // Only item 0 is refreshed: it shows AlarmTime when the alarm is enabled and
                    // is zeroed and hidden otherwise; AlarmTime2 and AlarmTime3 are not shown
                    // here.
                    if (value.AlarmEnabled)
                    {
                        mItemList[0].Time = mAppointment.AlarmTime;
                        mItemList[0].IsVisible = true;
                    }
                    else
                    {
                        mItemList[0].Time = 0;
                        mItemList[0].IsVisible = false;
                    }
                }
            }
        }

        public int AlarmTime1
        {
            get
            {
                // Returns -1 when no item exists at that position; AlarmTime2 and AlarmTime3
                // follow the same pattern for positions 1 and 2.
                if (mItemList != null && mItemList.Count > 0 && mItemList[0] != null)
                {
                    return mItemList[0].Time;
                }

                return -1;
            }
        }

        public int AlarmTime2
        {
            get
            {
                // With the single item the constructor adds, Count is 1, so this getter and
                // AlarmTime3 return -1.
                if (mItemList != null && mItemList.Count > 1 && mItemList[1] != null)
                {
                    return mItemList[1].Time;
                }

                return -1;
            }
        }

        public int AlarmTime3
        {
            get
            {
                if (mItemList != null && mItemList.Count > 2 && mItemList[2] != null)
                {
                    return mItemList[2].Time;
                }

                return -1;
            }
        }

        private void OnAlarmChanged(string pText)
        {
            // On text changed.
            Device.BeginInvokeOnMainThread(async () =>
            {
                for (int i = 0; i < mItemList.Count; i++)
                {
                    AppointmentAlarmItem lItem = mItemList[i];
                    // Items are matched by AlarmTitle, ignoring case, so the sender is identified
                    // by the title text it passes; every item with that title is updated.
                    if ( String.Compare(lItem.AlarmTitle, pText, true) == 0)
                    {
                        // Found the item
                        lItem.IsDeleteOn = true;

                        // The index decides which appointment field takes the item's time;
                        // IsDeleteOn ends false for positions 0 to 2 and stays true for any later
                        // position.
                        if (i == 0)
                        {
                            mAppointment.AlarmTime = lItem.Time;
                            lItem.IsDeleteOn = false;
                        }
                        else if (i == 1)
                        {
                            mAppointment.AlarmTime2 = lItem.Time;
                            lItem.IsDeleteOn = false;
                        }
                        else if (i == 2)
                        {
                            mAppointment.AlarmTime3 = lItem.Time;
                            lItem.IsDeleteOn = false;
                        }
                    }
                }
            });
        }

        private void OnDeleteAlarm(string pText)
        {
        }
    }
}
