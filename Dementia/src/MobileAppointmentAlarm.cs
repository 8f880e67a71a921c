/*
 * Lets the user edit one appointment's alarm settings through a toggle for the alarm, a toggle for
 * confirmation and one alarm time item. The Appointment setter copies the model's AlarmEnabled,
 * AskConfirmation and AlarmTime into these controls. The toggle commands and the item's
 * OnAlarmChanged callback then write changes back into the same ModelAppointment. Appointment must
 * be assigned before any toggle is tapped, since the commands dereference mAppointment. AlarmTime1
 * to AlarmTime3 read times from the item list, which the constructor fills with a single item.
 */
using System.Collections.Generic;
using Android.Content;
using Xamarin.Forms;
using XLabs.Forms.Controls;

namespace Dementia
{
    /// <summary>
    /// Appointment alarm options view
    /// </summary>
    internal class MobileAppointmentAlarm : RxOptionContentView
    {
        /// <summary>
        /// Alarm datacontext
        /// </summary>
        public ModelAppointment mAppointment;
        /// <summary>
        /// Button itemlist
        /// </summary>
        private List<MobileAppointmentAlarmItem> mItemList;
        /// <summary>
        /// Toggle buttons
        /// </summary>
        private RxToggleImage mToggleAlarm, mToggleConfirmationDlg;
        /// <summary>
        /// Constructor
        /// </summary>
        public MobileAppointmentAlarm()
        {
            // Title and colours are properties inherited from RxOptionContentView, and _Title is
            // its title label.
            BackgroundColor = RxColors.TABLE_COLOM1_COLOR;
            TitleText = Strings.AlarmTitle;
            TitleColor = RxColors.TABLE_COLOM2_COLOR;
            TitleTextColor = RxColors.DESKTOP_TEXT_COLOR;
            _Title.HorizontalTextAlignment = TextAlignment.Center;
            VerticalOptions = LayoutOptions.FillAndExpand;
                        
            // The toggle row height scales uniformly, while the toggle icon and text height scale
            // on the Y axis only; both toggles share these two values.
            double iToggleHeight = ModelSettings.ScaleUniform(32);
            double iToggleIconHeight = ModelSettings.ScaleY(40);

            //Create buttons
            mItemList = new List<MobileAppointmentAlarmItem>();
            // The only alarm item. It starts visible, reports time changes to OnAlarmChanged and
            // delete requests to OnDeleteAlarm, and its AlarmTitle is the key OnAlarmChanged
            // matches on.
            mItemList.Add(new MobileAppointmentAlarmItem() { AlarmTitle = Strings.AlarmTijd, HorizontalOptions = LayoutOptions.Fill, OnAlarmChanged = OnAlarmChanged, OnDelete = OnDeleteAlarm, BackgroundColor = RxColors.TABLE_COLOM0_COLOR, IsVisible = true });

            //One to toggle the alarm, one to toggle the confirmation sound
            mToggleAlarm = new RxToggleImage
            {
                NormalImage = RxImageSource.FromFile("ToggleNormal.png"),
                SelectedImage = RxImageSource.FromFile("ToggleSelect.png"),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = ModelSettings.ScaleX(404),
                HeightRequest = iToggleHeight,                
                ImageHeightRequest = iToggleIconHeight,
                ImageOrientation = XLabs.Enums.ImageOrientation.ImageToLeft,
                Text = Strings.AlarmOn,
                NormalTextColor = RxColors.DESKTOP_TEXT_COLOR,
                BackgroundColor = Color.Transparent,
                SelectedBackgroundColor = Color.Transparent,
                SelectedTextColor = RxColors.DESKTOP_TEXT_COLOR,
                FontFamily = "DIN-Regular",
                FontSize = RxFonts.FontsizeMPlus,
                TextHeightRequest = iToggleIconHeight,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center,
                Command = new Command(() =>
                {
                    ScreensaverPage.Touch();
                    // Selection flips here synchronously, while the model update below is queued
                    // to the main thread, so by the time it runs IsSelected already holds the new
                    // state.
                    mToggleAlarm.IsSelected = !mToggleAlarm.IsSelected;
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        if (!mToggleAlarm.IsSelected)
                        {
                            // Switching off disables the alarm, zeroes all three alarm times in
                            // the model, and clears and hides every alarm item.
                            mAppointment.AlarmEnabled = false;
                            mAppointment.AlarmTime = 0; mAppointment.AlarmTime2 = 0; mAppointment.AlarmTime3 = 0;                                                        
                            mToggleAlarm.Text = Strings.AlarmOff;                            
                            foreach (MobileAppointmentAlarmItem iButton in mItemList)
                            {
                                iButton.ClearValue();
                                iButton.IsVisible = false;
                            }
                        }
                        else
                        {
                            // Switching on also zeroes all three times rather than restoring
                            // earlier ones, then clears and reveals the first hidden item. The
                            // break limits this to one item per tap; with one item in the list,
                            // that item is item 0 whenever it was hidden.
                            mAppointment.AlarmEnabled = true;
                            mToggleAlarm.Text = Strings.AlarmOn;
                            mAppointment.AlarmTime = 0; mAppointment.AlarmTime2 = 0; mAppointment.AlarmTime3 = 0;
                            foreach (MobileAppointmentAlarmItem iButton in mItemList)
                            {
                                if (!iButton.IsVisible)
                                {
                                    iButton.ClearValue();
                                    iButton.IsVisible = true;
                                    break;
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
                HeightRequest = iToggleHeight,
                ImageHeightRequest = iToggleIconHeight,
                ImageOrientation = XLabs.Enums.ImageOrientation.ImageToLeft,
                Text = Strings.AlertSoundOn,
                NormalTextColor = RxColors.DESKTOP_TEXT_COLOR,
                BackgroundColor = Color.Transparent,
                SelectedTextColor = RxColors.DESKTOP_TEXT_COLOR,
                FontFamily = "DIN-Regular",
                FontSize = RxFonts.FontsizeMPlus,
                TextHeightRequest = iToggleIconHeight,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center,
                Command = new Command((o) =>
                {
                    ScreensaverPage.Touch();
                    mToggleConfirmationDlg.IsSelected = !mToggleConfirmationDlg.IsSelected;
                    // Unlike the alarm toggle, this one writes AskConfirmation straight away on
                    // the calling thread and never touches the alarm times.
                    this.mAppointment.AskConfirmation = mToggleConfirmationDlg.IsSelected;
                    if (mToggleConfirmationDlg.IsSelected)
                        mToggleConfirmationDlg.Text = Strings.AlertSoundOn;
                    else
                        mToggleConfirmationDlg.Text = Strings.AlertSoundOff;
                })
            };

            //Child template
            StackLayout iAlarmCell = new StackLayout
            {
                VerticalOptions = LayoutOptions.StartAndExpand,
                Children =
                {
                    new StackLayout
                    {
                        // The toggle row is fixed to the large label height, with the two toggles
                        // side by side.
                        HeightRequest = RxFonts.LabelSizeL,
                        Orientation = StackOrientation.Horizontal, 
                        Children = { mToggleAlarm, mToggleConfirmationDlg }
                    },
                    
                    new StackLayout
                    {
                        Padding = Preferences._Padding,
                        HorizontalOptions = LayoutOptions.Fill,
                        VerticalOptions = LayoutOptions.Start,
                        Orientation = StackOrientation.Vertical,
                        Children =
                        {
                            mItemList[0],
                            new ContentView { HeightRequest = Preferences._Padding } //Extra padding
                        }
                    }
                }
            };

            ContentView = iAlarmCell;
        }
        
        /// <summary>
        /// Get/set datacontext
        /// </summary>
        public ModelAppointment Appointment
        {
            get { return this.mAppointment; }
            set
            {
                // value must not be null, since its flags are read right away. The null checks
                // below pass for any instance, because the constructor creates all three fields
                // before this setter can run.
                mAppointment = value;
                if (mToggleAlarm != null)
                {
                    mToggleAlarm.IsSelected = value.AlarmEnabled;
                    mToggleAlarm.Text = value.AlarmEnabled ? Strings.AlarmOn : Strings.AlarmOff;
                }
                if (this.mToggleConfirmationDlg != null)
                {
                    this.mToggleConfirmationDlg.IsSelected = value.AskConfirmation;
                    this.mToggleConfirmationDlg.Text = value.AskConfirmation ? Strings.AlertSoundOn : Strings.AlertSoundOff;
                }
                if (this.mItemList != null)
                {
                    if (value.AlarmEnabled)
                    {
                        // Only AlarmTime is loaded into the item, so AlarmTime2 and AlarmTime3 are
                        // not shown by any control. With the alarm off, the item is set to 0 and
                        // hidden.
                        mItemList[0].Time = this.mAppointment.AlarmTime;
                        this.mItemList[0].IsVisible = true;
                    }
                    else
                    {
                        mItemList[0].Time = 0;                      
                        this.mItemList[0].IsVisible = false;
                    }                    
                }
            }
        }

        /// <summary>
        /// Get alarm
        /// </summary>
        public int AlarmTime1
        {
            get
            {
                // Returns the first item's time, or -1 when there is no such item. So -1 means no
                // item, while 0 is what the setter gives the item when the alarm is off.
                if (this.mItemList != null && mItemList.Count > 0 && this.mItemList[0] != null)
                    return this.mItemList[0].Time;
                return -1;
            }
        }

        public int AlarmTime2
        {
            get
            {
                // The list only ever holds the one item added in the constructor, so this property
                // and AlarmTime3 return -1.
                if (this.mItemList != null && mItemList.Count > 1 && this.mItemList[1] != null)
                    return this.mItemList[1].Time;
                return -1;
            }
        }

        public int AlarmTime3
        {
            get
            {
                if (this.mItemList != null && mItemList.Count > 2 && this.mItemList[2] != null)
                    return this.mItemList[2].Time;
                return -1;
            }
        }
        

        /// <summary>
        /// Child1 changed
        /// </summary>
        /// <param name="pText"></param>
        private void OnAlarmChanged(string pText)
        {
            // The loop only visits index 0 and matches pText against the item's AlarmTitle,
            // ignoring case. For item 0, the new Time is copied into mAppointment.AlarmTime and
            // IsDeleteOn ends false. For example, a pText equal to Strings.AlarmTijd in any letter
            // case updates the model, while any other text changes nothing.
            Device.BeginInvokeOnMainThread(() =>
            {
                for (int i = 0; i < 1; ++i)
                {
                    MobileAppointmentAlarmItem iItem = mItemList[i];
                    if (string.Compare(iItem.AlarmTitle, pText, true) == 0)
                    {
                        iItem.IsDeleteOn = true;
                        if (i == 0)
                        {
                            this.mAppointment.AlarmTime = iItem.Time;
                            iItem.IsDeleteOn = false;
                        }                        
                        break;
                    }
                }
            });
        }

        /// <summary>
        /// Delete alarm
        /// </summary>
        /// <param name="pText"></param>
        private void OnDeleteAlarm(string pText)
        {            
        }
    }
}
