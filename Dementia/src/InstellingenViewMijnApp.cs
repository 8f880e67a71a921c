/*
 * Builds a two-column settings panel for one user: screensaver and night-mode options on the left,
 * and sound pickers, volume sliders and play buttons on the right. The constructor builds the
 * three option groups first, wraps each one in a titled box, and keeps the finished grid in
 * _Layout so that Appear can attach it again after Disappear has cleared Content. Setting User, or
 * calling Update, copies the user's stored settings into the controls. Save copies changed values
 * back into the same User object and returns true only when something changed. The event handlers
 * reset the screensaver idle timer through ScreensaverPage.Touch, play sample sounds through
 * RxSoundSystem, clean up the change-duration text and keep at least one screensaver source
 * switched on.
 */
using System;
using System.Linq;
using XLabs.Enums;
using XLabs.Forms.Controls;
using Xamarin.Forms;

namespace Dementia
{
    /// <summary>
    /// A settings tab that derives from InstellingenView and overrides Update, Appear, Disappear
    /// and Save. The hosting page is passed into the constructor and kept in _Parent.
    /// </summary>
    internal class InstellingenViewMijnApp : InstellingenView
    {
        /// <summary>
        /// The titled boxes that frame the three option groups. Each one is created in the
        /// constructor after the content view it wraps has been built.
        /// </summary>
        private RxOptionContentView _OptionSound;
        private RxOptionContentView _OptionScreenSaver;
        private RxOptionContentView _OptionNight;
        /// <summary>
        /// Content views assembled by the CreateOption methods and handed to the titled boxes as
        /// their ContentView.
        /// </summary>
        private View _ScreensaverOptions;
        private View _NightOptions;
        private View _SoundOptions;
        /// <summary>
        /// Four pickers whose SelectedIndex is stored on the user as an int. The position of each
        /// item is therefore the saved value, not its text.
        /// </summary>
        private RxLabelPicker mAlarmSounds;
        private RxLabelPicker mContactSounds;
        private RxLabelPicker mChatSounds;
        private RxLabelPicker mToScreensaverTime;
        /// <summary>
        /// Start and end of the night hours, held as TimeSpan values on the picker and on the user.
        /// </summary>
        private RxLabelTimePicker mStartNightTime;
        private RxLabelTimePicker mEndNightTime;
        /// <summary>
        /// The toggle's IsSelected state is stored as SettingNooitNightTime.
        /// </summary>
        private RxToggleImage mNooitNightmode;
        /// <summary>
        /// Volume sliders with a range of 0 to 100. Their double values are compared with the
        /// user's int volumes and stored truncated.
        /// </summary>
        private RxLabelSlider mAlarmVolume;
        private RxLabelSlider mContactVolume;
        private RxLabelSlider mChatVolume;
        private RxLabelSlider mGameVolume;
        /// <summary>
        /// Play and stop toggles, one for each sound. Each one flips its own IsSelected and then
        /// starts or stops the matching sound for _User.
        /// </summary>
        private RxToggleImage mPlayAlarm;
        private RxToggleImage mPlayContact;
        private RxToggleImage mPlayChat;
        private RxToggleImage mPlayGame;
        /// <summary>
        /// Boolean settings. The moments and appointments handlers read and write each other's
        /// Value, so both switches must exist before either handler can run.
        /// </summary>
        private RxLabelSwitch _SwitchMoments;
        private RxLabelSwitch _SwitchAppointments;
        private RxLabelSwitch _SwitchSpeech;
        /// <summary>
        /// Holds the screensaver change duration as text. Save parses it back into an int.
        /// </summary>
        private RxLabelEntry mChangeDurationEntry;

        /// <summary>
        /// Kept only so it can be handed to the hosting page's code later. Nothing in this class
        /// reads it.
        /// </summary>
        private InstellingenPage _Parent;
        /// <summary>
        /// The user being edited. It stays null until the User setter runs, and while it is null
        /// Update does nothing and Save returns false.
        /// </summary>
        private User _User;
        /// <summary>
        /// The same grid instance that the constructor assigns to Content. Appear restores it after
        /// Disappear has set Content to null.
        /// </summary>
        private Grid _Layout;

        /// <summary>
        /// Builds the whole view tree once. The controls start with their built-in defaults and
        /// only receive user values when User is set or Appear runs.
        /// </summary>
        public InstellingenViewMijnApp(InstellingenPage pParent)
        {
            _Parent = pParent;

            // The three option views are built before the RxOptionContentView wrappers below,
            // because each wrapper takes one of them as ContentView. If the order were changed,
            // the wrappers would get null.
            CreateOptionScreensaver();
            CreateOptionNight();
            CreateOptionSound();

            // All three boxes share the same colors and differ only in their title and content.
            // The screensaver box and the night box go into the left column, and the sound box
            // goes into the right column.
            _OptionScreenSaver = new RxOptionContentView
            {
                BackgroundColor = RxColors.TABLE_COLOM1_COLOR,
                TitleText = Strings.Screensaver,
                TitleColor = RxColors.TABLE_COLOM2_COLOR,
                TitleTextColor = RxColors.DESKTOP_TEXT_COLOR,
                ContentView = _ScreensaverOptions
            };

            _OptionNight = new RxOptionContentView
            {
                BackgroundColor = RxColors.TABLE_COLOM1_COLOR,
                TitleText = Strings.NightSetting,
                TitleColor = RxColors.TABLE_COLOM2_COLOR,
                TitleTextColor = RxColors.DESKTOP_TEXT_COLOR,
                ContentView = _NightOptions
            };

            _OptionSound = new RxOptionContentView
            {
                BackgroundColor = RxColors.TABLE_COLOM1_COLOR,
                TitleText = Strings.Geluiden,
                TitleColor = RxColors.TABLE_COLOM2_COLOR,
                TitleTextColor = RxColors.DESKTOP_TEXT_COLOR,
                ContentView = _SoundOptions
            };

            // SplitScreen.
            Grid screenContent = new Grid
            {
                RowSpacing = 0,
                ColumnSpacing = 0,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(50, GridUnitType.Star) }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(50, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(50, GridUnitType.Star) }
                }
            };

            // 1e collumn.
            screenContent.Children.Add(new ExtendedScrollView
            {
                VerticalOptions = LayoutOptions.Fill,
                BackgroundColor = RxColors.DESKTOP_WINDOW2_COLOR,
                HeightRequest = ModelSettings.ScaleY(520),
                Content = new StackLayout
                {
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    Padding = new Thickness(Preferences._Padding),
                    Children =
                    {
                        _OptionScreenSaver,
                        new ContentView { HeightRequest = ModelSettings.ScaleUniform(10) },
                        _OptionNight
                    }
                }
            }, 0, 0);

            // 2e collumn.
            screenContent.Children.Add(new ExtendedScrollView
            {
                VerticalOptions = LayoutOptions.Fill,
                BackgroundColor = RxColors.DESKTOP_WINDOW1_COLOR,
                HeightRequest = ModelSettings.ScaleY(520),
                Content = new StackLayout
                {
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    Padding = new Thickness(Preferences._Padding),
                    Children =
                    {
                        _OptionSound
                    }
                }
            }, 1, 0);

            // The grid has two equal star columns, each holding its own scroll view with a scaled
            // height of 520. It is stored here as well as set as Content, because Disappear clears
            // Content and Appear has to put this same instance back.
            _Layout = screenContent;
            Content = screenContent;
        }

        /// <summary>
        /// The user whose settings these controls show and edit. Save writes its changes directly
        /// into this object.
        /// </summary>
        public User User
        {
            get { return (_User); }
            // Setting the user fills the controls right away, so the screen never shows the
            // previous user's values.
            set
            {
                _User = value;
                Update();
            }
        }

        /// <summary>
        /// This copies the stored settings into every control that exists. With no user set, the
        /// controls keep the defaults they were built with.
        /// </summary>
        public override void Update()
        {
            if (_User != null)
            {
                // The stored sound choices are picker indices. They map onto the items in the
                // order CreateOptionSound added them, so stored 0 selects the first item added.
                if (mAlarmSounds != null) { mAlarmSounds.Picker.SelectedIndex = _User.SettingAlarmSound; }
                if (mContactSounds != null) { mContactSounds.Picker.SelectedIndex = _User.SettingContactSound; }
                if (mChatSounds != null) { mChatSounds.Picker.SelectedIndex = _User.SettingChatSound; }
                // The screensaver delay is also an index, pointing into the four delay items added
                // in CreateOptionScreensaver.
                if (mToScreensaverTime != null) { mToScreensaverTime.Picker.SelectedIndex = _User.SettingToScreensaverTime; }
                // These times replace the hour-based defaults that CreateOptionNight derived from
                // the current clock.
                if (mStartNightTime != null) { mStartNightTime.Picker.Time = _User.SettingStartNightTime; }
                if (mEndNightTime != null) { mEndNightTime.Picker.Time = _User.SettingEndNightTime; }
                // The toggle's selected state shows the stored flag. Only Save reads it back.
                if (mNooitNightmode != null) { mNooitNightmode.IsSelected = _User.SettingNooitNightTime; }
                // Each int volume widens to the slider's double Value. For example, a stored 60
                // puts the slider at 60.0.
                if (mAlarmVolume != null) { mAlarmVolume.Value = _User.SettingAlarmVolume; }
                if (mContactVolume != null) { mContactVolume.Value = _User.SettingContactVolume; }
                if (mChatVolume != null) { mChatVolume.Value = _User.SettingChatVolume; }
                if (mGameVolume != null) { mGameVolume.Value = _User.SettingGameVolume; }
                // Both screensaver switches take their stored values exactly as they are.
                if (_SwitchMoments != null) { _SwitchMoments.Value = _User.SettingScreensaverMomentsOn; }
                if (_SwitchAppointments != null) { _SwitchAppointments.Value = _User.SettingScreensaverAppointmentsOn; }
                // The duration is shown as decimal text, so a stored 45 appears as "45". Save
                // parses that text back.
                if (mChangeDurationEntry != null) { mChangeDurationEntry.ValueText = _User.SettingScreensaverChangeDuration.ToString(); }
                if (_SwitchSpeech != null) { _SwitchSpeech.Value = _User.SettingSpeechOn; }
            }
        }

        /// <summary>
        /// Every time the page shows, the controls are filled again from the current user, so
        /// changes made elsewhere show up here.
        /// </summary>
        public override void Appear()
        {
            // Reattaches the grid that Disappear removed, so the page shows the same controls with
            // the values they had.
            Content = _Layout;
            Update();
        }

        /// <summary>
        /// Detaches the view tree whenever the tab is hidden. Appear reverses this.
        /// </summary>
        public override void Disappear()
        {
            // Clearing Content detaches the view tree before the base cleanup runs; Appear puts it
            // back.
            Content = null;
            base.Disappear();

            // Asks the runtime for a full garbage collection right after the view tree has been
            // detached and the base cleanup has run.
            GC.Collect();
        }

        /// <summary>
        /// Compares each control with the matching stored setting and assigns only the values that
        /// differ. Any control, or picker inside a control, that is null is skipped. For example,
        /// if only the chat picker moved from 0 to 2, SettingChatSound becomes 2 and the result is
        /// true. Calling Save again straight away finds no differences and returns false.
        /// </summary>
        public override bool Save()
        {
            // Without a user there is nothing to compare or store, so the method reports that
            // nothing changed.
            if (_User == null) { return (false); }

            // This becomes true only when at least one setting differs from the user's stored
            // value. The caller gets that result as the return value.
            bool lIsDirty = false;

            // The picker's index is the stored value. Index 2 here is therefore the third alarm
            // item added in CreateOptionSound.
            if ((mAlarmSounds != null) && (mAlarmSounds.Picker != null) && (mAlarmSounds.Picker.SelectedIndex != _User.SettingAlarmSound))
            {
                _User.SettingAlarmSound = mAlarmSounds.Picker.SelectedIndex;
                lIsDirty = true;
            }

            if ((mContactSounds != null) && (mContactSounds.Picker != null) && (mContactSounds.Picker.SelectedIndex != _User.SettingContactSound))
            {
                _User.SettingContactSound = mContactSounds.Picker.SelectedIndex;
                lIsDirty = true;
            }

            if ((mChatSounds != null) && (mChatSounds.Picker != null) && (mChatSounds.Picker.SelectedIndex != _User.SettingChatSound))
            {
                _User.SettingChatSound = mChatSounds.Picker.SelectedIndex;
                lIsDirty = true;
            }

            // The screensaver delay is stored as its index among the four delay items, with no
            // conversion to minutes.
            if ((mToScreensaverTime != null) && (mToScreensaverTime.Picker != null) && (mToScreensaverTime.Picker.SelectedIndex != _User.SettingToScreensaverTime))
            {
                _User.SettingToScreensaverTime = mToScreensaverTime.Picker.SelectedIndex;
                lIsDirty = true;
            }

            // TimeSpan comparison is by value, so picking the same time again leaves the user
            // untouched and does not mark it dirty.
            if ((mStartNightTime != null) && (mStartNightTime.Picker != null) && (mStartNightTime.Picker.Time != _User.SettingStartNightTime))
            {
                _User.SettingStartNightTime = mStartNightTime.Picker.Time;
                lIsDirty = true;
            }

            if ((mEndNightTime != null) && (mEndNightTime.Picker != null) && (mEndNightTime.Picker.Time != _User.SettingEndNightTime))
            {
                _User.SettingEndNightTime = mEndNightTime.Picker.Time;
                lIsDirty = true;
            }

            // The toggle has no inner Picker, so only the control itself is checked for null.
            if ((mNooitNightmode != null) && (mNooitNightmode.IsSelected != _User.SettingNooitNightTime))
            {
                _User.SettingNooitNightTime = mNooitNightmode.IsSelected;
                lIsDirty = true;
            }

            // The slider value is a double and the stored volume is an int. Any fractional value
            // counts as a change, and the cast drops the fraction, so 73.6 is saved as 73.
            if ((mAlarmVolume != null) && (mAlarmVolume.Value != _User.SettingAlarmVolume))
            {
                _User.SettingAlarmVolume = (int)mAlarmVolume.Value;
                lIsDirty = true;
            }

            // The contact volume follows the same double-to-int comparison as the alarm volume.
            if ((mContactVolume != null) && (mContactVolume.Value != _User.SettingContactVolume))
            {
                _User.SettingContactVolume = (int)mContactVolume.Value;
                lIsDirty = true;
            }

            if ((mChatVolume != null) && (mChatVolume.Value != _User.SettingChatVolume))
            {
                _User.SettingChatVolume = (int)mChatVolume.Value;
                lIsDirty = true;
            }

            // The game volume uses the same compare-and-truncate steps as the other three sliders.
            if ((mGameVolume != null) && (mGameVolume.Value != _User.SettingGameVolume))
            {
                _User.SettingGameVolume = (int)mGameVolume.Value;
                lIsDirty = true;
            }

            // The two screensaver switches are saved independently. The rule that keeps one of
            // them on is enforced in their change handlers.
            if ((_SwitchMoments != null) && (_SwitchMoments.Value != _User.SettingScreensaverMomentsOn))
            {
                _User.SettingScreensaverMomentsOn = _SwitchMoments.Value;
                lIsDirty = true;
            }

            if ((_SwitchAppointments != null) && (_SwitchAppointments.Value != _User.SettingScreensaverAppointmentsOn))
            {
                _User.SettingScreensaverAppointmentsOn = _SwitchAppointments.Value;
                lIsDirty = true;
            }

            // The entry is checked for null only, because its text is always parsed before it is
            // compared.
            if ((mChangeDurationEntry != null))
            {
                // The fallback of 20 matches the entry's starting text and placeholder. Only a
                // value that differs from the stored one marks the user as dirty.
                int lChangeDuration = RxConversion.ExtractIntParam(mChangeDurationEntry.ValueText, 20);

                // With text "45" and a stored 20, the stored value becomes 45 and the result is
                // true. With text "20" and a stored 20, nothing changes.
                if (lChangeDuration != _User.SettingScreensaverChangeDuration)
                {
                    _User.SettingScreensaverChangeDuration = lChangeDuration;
                    lIsDirty = true;
                }
            }

            // The speech switch uses the same compare-then-copy step.
            if ((_SwitchSpeech != null) && (_SwitchSpeech.Value != _User.SettingSpeechOn))
            {
                _User.SettingSpeechOn = _SwitchSpeech.Value;
                lIsDirty = true;
            }

            // True means at least one property on _User was assigned during this call.
            return (lIsDirty);
        }

        /// <summary>
        /// Builds every sound control and collects them in _SoundOptions. The sliders and play
        /// buttons call into RxSoundSystem with _User, and the pickers play samples through their
        /// index-changed handlers.
        /// </summary>
        private void CreateOptionSound()
        {
            // The picker starts disabled. Its change and focus-loss events play and stop the
            // sample sounds.
            mAlarmSounds = new RxLabelPicker
            {
                IsEnabled = false,
                Text = Strings.AlarmSounds,
                TextColor = RxColors.DESKTOP_TEXT_COLOR,
                FontFamily = "DIN-Medium",
                FontSize = RxFonts.FontsizeM,
                Orientation = ImageOrientation.ImageOnBottom,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Start,
                OnIndexChanged = OnAlarmSoundsChangedEvent,
                OnUnfocussed = OnAlarmUnfocussedEvent
            };

            // The picker's SelectedIndex is saved directly as SettingAlarmSound, so the order of
            // these items must stay fixed.
            mAlarmSounds.Picker.Items.Add(Strings.AlarmGeluid1);
            mAlarmSounds.Picker.Items.Add(Strings.AlarmGeluid2);
            mAlarmSounds.Picker.Items.Add(Strings.AlarmGeluid3);
            mAlarmSounds.Picker.Items.Add(Strings.AlarmGeluid4);
            // Index 0 is the default until Update loads the user's stored choice.
            mAlarmSounds.Picker.SelectedIndex = 0;

            mContactSounds = new RxLabelPicker
            {
                IsEnabled = false,
                Text = Strings.ContactSounds,
                TextColor = RxColors.DESKTOP_TEXT_COLOR,
                FontFamily = "DIN-Medium",
                FontSize = RxFonts.FontsizeM,
                Orientation = ImageOrientation.ImageOnBottom,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Start,
                OnIndexChanged = OnContactSoundsChangedEvent,
                OnUnfocussed = OnContactUnfocussedEvent
            };

            // Three contact items. An index from 0 to 2 is saved as SettingContactSound and
            // chooses one of the three sndcall samples in the change handler.
            mContactSounds.Picker.Items.Add(Strings.ContactGeluid1);
            mContactSounds.Picker.Items.Add(Strings.ContactGeluid2);
            mContactSounds.Picker.Items.Add(Strings.ContactGeluid3);
            mContactSounds.Picker.SelectedIndex = 0;

            mChatSounds = new RxLabelPicker
            {
                IsEnabled = false,
                Text = Strings.ChatSounds,
                TextColor = RxColors.DESKTOP_TEXT_COLOR,
                FontFamily = "DIN-Medium",
                FontSize = RxFonts.FontsizeM,
                Orientation = ImageOrientation.ImageOnBottom,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Start,
                OnIndexChanged = OnChatSoundsChangedEvent,
                OnUnfocussed = OnChatUnfocussedEvent
            };

            // Three chat items. An index from 0 to 2 is saved as SettingChatSound and matched to
            // the sndchat samples.
            mChatSounds.Picker.Items.Add(Strings.ChatGeluid1);
            mChatSounds.Picker.Items.Add(Strings.ChatGeluid2);
            mChatSounds.Picker.Items.Add(Strings.ChatGeluid3);
            mChatSounds.Picker.SelectedIndex = 0;

            // The slider and its label both start at 100, so they agree until Update loads the
            // user's volume.
            mAlarmVolume = new RxLabelSlider
            {
                Text = "100",
                TextColor = RxColors.DESKTOP_TEXT_COLOR,
                FontFamily = "DIN-Regular",
                FontSize = RxFonts.FontsizeM,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Start,
                Minimum = 0,
                Maximum = 100,
                Value = 100,
                WidthRequest = ModelSettings.ScaleX(360),
                Orientation = ImageOrientation.ImageToLeft,

                Command = new Command((o) =>
                {
                    // Each interaction resets the screensaver's idle timer, so the screensaver
                    // does not start while settings are being changed.
                    ScreensaverPage.Touch();

                    // The label shows the volume as a whole number from 0 to 100, which is the
                    // same truncation Save uses.
                    mAlarmVolume.Text = ((int)mAlarmVolume.Value).ToString();

                    // The new volume is applied at once while dragging, so a sample that is
                    // playing follows the slider.
                    RxSoundSystem.SetVolumeAlarmSound(_User, (int)mAlarmVolume.Value);
                })
            };

            // Contact volume slider. Its command applies the value through SetVolumeCallSound, the
            // same call family that the contact play button uses.
            mContactVolume = new RxLabelSlider
            {
                Text = "100",
                TextColor = RxColors.DESKTOP_TEXT_COLOR,
                FontFamily = "DIN-Regular",
                FontSize = RxFonts.FontsizeM,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Start,
                Minimum = 0,
                Maximum = 100,
                Value = 100,
                WidthRequest = ModelSettings.ScaleX(360),
                Orientation = ImageOrientation.ImageToLeft,

                Command = new Command((o) =>
                {
                    ScreensaverPage.Touch();

                    mContactVolume.Text = ((int)mContactVolume.Value).ToString();

                    RxSoundSystem.SetVolumeCallSound(_User, (int)mContactVolume.Value);
                })
            };

            // Chat volume slider. It follows the alarm slider's steps and applies the value
            // through SetVolumeChatSound.
            mChatVolume = new RxLabelSlider
            {
                Text = "100",
                TextColor = RxColors.DESKTOP_TEXT_COLOR,
                FontFamily = "DIN-Regular",
                FontSize = RxFonts.FontsizeM,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Start,
                Minimum = 0,
                Maximum = 100,
                Value = 100,
                WidthRequest = ModelSettings.ScaleX(360),
                Orientation = ImageOrientation.ImageToLeft,

                Command = new Command((o) =>
                {
                    ScreensaverPage.Touch();

                    mChatVolume.Text = ((int)mChatVolume.Value).ToString();

                    RxSoundSystem.SetVolumeChatSound(_User, (int)mChatVolume.Value);
                })
            };

            // The game sound has no picker, so a plain label titles its volume row instead.
            Label lGameLabel = new Label
            {
                Text = Strings.GameSounds,
                TextColor = RxColors.DESKTOP_TEXT_COLOR,
                FontFamily = "DIN-Medium",
                FontSize = RxFonts.FontsizeM,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.StartAndExpand
            };

            // Game volume slider. Unlike the other three it sets no HorizontalOptions, and its
            // command applies the volume through SetVolumeGameWinSound.
            mGameVolume = new RxLabelSlider
            {
                Text = "100",
                TextColor = RxColors.DESKTOP_TEXT_COLOR,
                FontFamily = "DIN-Regular",
                FontSize = RxFonts.FontsizeM,
                VerticalOptions = LayoutOptions.Start,
                WidthRequest = ModelSettings.ScaleX(360),
                Minimum = 0,
                Maximum = 100,
                Value = 100,
                Orientation = ImageOrientation.ImageToLeft,

                Command = new Command((o) =>
                {
                    ScreensaverPage.Touch();

                    mGameVolume.Text = ((int)mGameVolume.Value).ToString();

                    RxSoundSystem.SetVolumeGameWinSound(_User, (int)mGameVolume.Value);
                })
            };

            // All play buttons are square with this side. The icon inside is 2 units smaller,
            // which leaves a thin edge around it.
            double lVolumeHeight = ModelSettings.ScaleUniform(40);

            // Starts deselected, so the play icon shows. The stop icon replaces it while the
            // button is selected.
            mPlayAlarm = new RxToggleImage
            {
                BackgroundColor = Color.Transparent,
                NormalImage = RxImageSource.FromFile("icPlay"),
                SelectedImage = RxImageSource.FromFile("icStop"),
                IsSelected = false,
                WidthRequest = lVolumeHeight,
                HeightRequest = lVolumeHeight,
                ImageWidthRequest = lVolumeHeight - 2,
                ImageHeightRequest = lVolumeHeight - 2,
                ImageOrientation = ImageOrientation.ImageOnTop,
                TextHeightRequest = RxFonts.LabelSizeS,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.End,
                HorizontalOptions = LayoutOptions.EndAndExpand,

                Command = new Command((o) =>
                {
                    ScreensaverPage.Touch();

                    // The button's state is flipped first, and the new state decides what happens.
                    // Selected shows the stop icon and plays the sound, and tapping again stops
                    // it.
                    mPlayAlarm.IsSelected = !mPlayAlarm.IsSelected;

                    if (mPlayAlarm.IsSelected)
                    {
                        RxSoundSystem.PlayAlarmSound(_User);
                    }
                    else
                    {
                        RxSoundSystem.StopAlarmSound(_User);
                    }
                })
            };

            // Contact play button. It uses the same toggle steps as the alarm button, with the
            // call sound methods.
            mPlayContact = new RxToggleImage
            {
                BackgroundColor = Color.Transparent,
                NormalImage = RxImageSource.FromFile("icPlay"),
                SelectedImage = RxImageSource.FromFile("icStop"),
                IsSelected = false,
                WidthRequest = lVolumeHeight,
                HeightRequest = lVolumeHeight,
                ImageWidthRequest = lVolumeHeight - 2,
                ImageHeightRequest = lVolumeHeight - 2,
                ImageOrientation = ImageOrientation.ImageOnTop,
                TextHeightRequest = RxFonts.LabelSizeS,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.End,
                HorizontalOptions = LayoutOptions.EndAndExpand,

                Command = new Command((o) =>
                {
                    mPlayContact.IsSelected = !mPlayContact.IsSelected;

                    ScreensaverPage.Touch();

                    // Play when the button is now selected, stop when it was just deselected.
                    if (mPlayContact.IsSelected)
                    {
                        RxSoundSystem.PlayCallSound(_User);
                    }
                    else
                    {
                        RxSoundSystem.StopCallSound(_User);
                    }
                })
            };

            // Chat play button. It plays or stops the chat sound depending on its state after the
            // flip.
            mPlayChat = new RxToggleImage
            {
                BackgroundColor = Color.Transparent,
                NormalImage = RxImageSource.FromFile("icPlay"),
                SelectedImage = RxImageSource.FromFile("icStop"),
                IsSelected = false,
                WidthRequest = lVolumeHeight,
                HeightRequest = lVolumeHeight,
                ImageWidthRequest = lVolumeHeight - 2,
                ImageHeightRequest = lVolumeHeight - 2,
                ImageOrientation = ImageOrientation.ImageOnTop,
                TextHeightRequest = RxFonts.LabelSizeS,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.End,
                HorizontalOptions = LayoutOptions.EndAndExpand,

                Command = new Command((o) =>
                {
                    ScreensaverPage.Touch();

                    mPlayChat.IsSelected = !mPlayChat.IsSelected;

                    if (mPlayChat.IsSelected)
                    {
                        RxSoundSystem.PlayChatSound(_User);
                    }
                    else
                    {
                        RxSoundSystem.StopChatSound(_User);
                    }
                })
            };

            // Game play button. It plays or stops the game win sound depending on its state after
            // the flip.
            mPlayGame = new RxToggleImage
            {
                BackgroundColor = Color.Transparent,
                NormalImage = RxImageSource.FromFile("icPlay"),
                SelectedImage = RxImageSource.FromFile("icStop"),
                IsSelected = false,
                WidthRequest = lVolumeHeight,
                HeightRequest = lVolumeHeight,
                ImageWidthRequest = lVolumeHeight - 2,
                ImageHeightRequest = lVolumeHeight - 2,
                ImageOrientation = ImageOrientation.ImageOnTop,
                TextHeightRequest = RxFonts.LabelSizeS,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.End,
                HorizontalOptions = LayoutOptions.EndAndExpand,

                Command = new Command((o) =>
                {
                    ScreensaverPage.Touch();

                    mPlayGame.IsSelected = !mPlayGame.IsSelected;

                    if (mPlayGame.IsSelected)
                    {
                        RxSoundSystem.PlayGameWinSound(_User);
                    }
                    else
                    {
                        RxSoundSystem.StopGameWinSound(_User);
                    }
                })
            };

            // The speech switch starts on. Update replaces that with SettingSpeechOn once a user
            // is set.
            _SwitchSpeech = new RxLabelSwitch
            {
                Text = Strings.SwitchSpeech,
                TextColor = RxColors.DESKTOP_TEXT_COLOR,
                FontFamily = "DIN-Regular",
                FontSize = RxFonts.FontsizeM,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Start,
                Value = true,
                Orientation = ImageOrientation.ImageToRight,
                OnChanged = OnSpeechSwitch
            };

            // The speech switch comes first. Each sound picker is followed by a row with its
            // volume slider and play button.
            _SoundOptions = new StackLayout()
            {
                Children =
                {
                    _SwitchSpeech,

                    new ContentView { HeightRequest = ModelSettings.ScaleUniform(8) },

                    mAlarmSounds,
                    new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        HorizontalOptions = LayoutOptions.Fill,
                        Children =
                        {
                            mAlarmVolume,
                            mPlayAlarm
                        }
                    },

                    new ContentView { HeightRequest = ModelSettings.ScaleUniform(8) },

                    mContactSounds,
                    new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        HorizontalOptions = LayoutOptions.Fill,
                        Children =
                        {
                            mContactVolume,
                            mPlayContact,
                        }
                    },

                    mChatSounds,

                    new ContentView { HeightRequest = ModelSettings.ScaleUniform(8) },

                    new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        HorizontalOptions = LayoutOptions.Fill,
                        Children =
                        {
                            mChatVolume,
                            mPlayChat,
                        }
                    },

                    new ContentView { HeightRequest = ModelSettings.ScaleUniform(8) },

                    lGameLabel,
                    new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Children =
                        {
                            mGameVolume,
                            mPlayGame
                        }
                    }
                }
            };
        }

        /// <summary>
        /// Builds the delay picker, a title label, the two content switches and the change-duration
        /// entry, then groups the first four into _ScreensaverOptions.
        /// </summary>
        private void CreateOptionScreensaver()
        {
            // Unlike the sound pickers, this picker has no unfocus handler, and its change handler
            // only calls Touch.
            mToScreensaverTime = new RxLabelPicker
            {
                IsEnabled = false,
                Text = Strings.ToScreensaver,
                TextColor = RxColors.DESKTOP_TEXT_COLOR,
                FontFamily = "DIN-Medium",
                FontSize = RxFonts.FontsizeM,
                Orientation = ImageOrientation.ImageOnBottom,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Start,
                OnIndexChanged = OnToScreensaveTimeChangedEvent
            };

            // This resets the screensaver's idle timer while the screen is being built, so opening
            // the settings counts as activity.
            ScreensaverPage.Touch();

            // The stored SettingToScreensaverTime is the picker index, so the order of these four
            // items is part of the saved data. Index 0 means the screensaver never starts.
            mToScreensaverTime.Picker.Items.Add(ModelData.ConvertToTypeName(TTimeToScreensaverType.Nooit));
            mToScreensaverTime.Picker.Items.Add(ModelData.ConvertToTypeName(TTimeToScreensaverType.Na_5_min));
            mToScreensaverTime.Picker.Items.Add(ModelData.ConvertToTypeName(TTimeToScreensaverType.Na_30_min));
            mToScreensaverTime.Picker.Items.Add(ModelData.ConvertToTypeName(TTimeToScreensaverType.Na_1_uur));
            // The picker starts at index 0 until Update applies the stored delay.
            mToScreensaverTime.Picker.SelectedIndex = 0;

            // The leading newline adds one empty line of space above the title.
            Label lScreensaverItemsLabel = new Label
            {
                Text = "\n" + Strings.ScreensaverItemsTitle,
                TextColor = RxColors.DESKTOP_TEXT_COLOR,
                FontFamily = "DIN-Medium",
                FontSize = RxFonts.FontsizeM,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Start,
                HorizontalOptions = LayoutOptions.StartAndExpand
            };

            // Both switches start on, which already satisfies the at-least-one rule before a user
            // is loaded.
            _SwitchMoments = new RxLabelSwitch
            {
                Text = Strings.SwitchMoments,
                TextColor = RxColors.DESKTOP_TEXT_COLOR,
                FontFamily = "DIN-Regular",
                FontSize = RxFonts.FontsizeM,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Start,
                Value = true,
                Orientation = ImageOrientation.ImageToRight,
                OnChanged = OnMomentsSwitch
            };

            _SwitchAppointments = new RxLabelSwitch
            {
                Text = Strings.SwitchAppointments,
                TextColor = RxColors.DESKTOP_TEXT_COLOR,
                FontFamily = "DIN-Regular",
                FontSize = RxFonts.FontsizeM,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Start,
                Value = true,
                Orientation = ImageOrientation.ImageToRight,
                OnChanged = OnAppointmentSwitch
            };

            // Starts with the text "20" and a numeric keyboard. Each text change is passed to
            // OnChangeDurationEvent.
            mChangeDurationEntry = new RxLabelEntry
            {
                Text = Strings.ChangeDuration,
                ValueText = "20",
                Placeholder = "20",
                TextColor = RxColors.DESKTOP_TEXT_COLOR,
                FontFamily = "DIN-Medium",
                FontSize = RxFonts.FontsizeS,
                FontFamilyEntry = "DIN-Regular",
                FontSizeEntry = RxFonts.FontsizeM,
                Keyboard = Keyboard.Numeric,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Start,
                OnTextChanged = OnChangeDurationEvent
            };

            // Only these four controls are placed in the screensaver box.
            _ScreensaverOptions = new StackLayout
            {

                Children =
                {
                    mToScreensaverTime,
                    lScreensaverItemsLabel,
                    _SwitchMoments,
                    _SwitchAppointments
                }
            };
        }

        /// <summary>
        /// Receives the entry's new text on every change and rewrites it as a whole number of at
        /// least 1.
        /// </summary>
        private void OnChangeDurationEvent(string pText)
        {
            ScreensaverPage.Touch();

            // Empty or non-numeric text is read as 0, then raised to at least 1 minute. For
            // example "abc" becomes 1, "0" becomes 1 and "45" stays 45. The cleaned value is
            // written back into the entry.
            int lDuration = RxConversion.ExtractIntParam(pText, 0);
            lDuration = Math.Max(lDuration, 1);
            mChangeDurationEntry.ValueText = lDuration.ToString();
        }

        /// <summary>
        /// Builds the start and end time pickers, the toggle for turning night mode off and two
        /// labels, and collects them in _NightOptions.
        /// </summary>
        private void CreateOptionNight()
        {
            // The default start is the next whole hour from now, so at 14:35 it becomes 15:00.
            // Hour wraps at midnight, so at 23:10 the default becomes 00:00.
            mStartNightTime = new RxLabelTimePicker
            {
                Text = Strings.SettingFrom,
                Time = new TimeSpan(DateTime.Now.AddHours(1).Hour, 0, 0),
                TextColor = RxColors.DESKTOP_TEXT_COLOR,
                FontFamily = "DIN-Regular",
                FontSize = RxFonts.FontsizeM,
                Orientation = ImageOrientation.ImageToRight,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Start
            };

            // The default end is two hours ahead on the hour, so at 14:35 it becomes 16:00. At
            // 22:50 it wraps to 00:00.
            mEndNightTime = new RxLabelTimePicker
            {
                Text = Strings.SettingTo,
                Time = new TimeSpan(DateTime.Now.AddHours(2).Hour, 0, 0),
                TextColor = RxColors.DESKTOP_TEXT_COLOR,
                FontFamily = "DIN-Regular",
                FontSize = RxFonts.FontsizeM,
                Orientation = ImageOrientation.ImageToRight,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Start
            };

            // The toggle text gets whatever width remains after the toggle height and the image
            // height are subtracted. If all scale factors were 1, that would be 140 - 32 - 40 =
            // 68.
            double lToggleHeight = ModelSettings.ScaleUniform(32);
            double lImageHeight = ModelSettings.ScaleUniform(40);
            double lToggleWidth = ModelSettings.ScaleX(140);

            // The toggle starts deselected, and IsSelected is set to false again after the Command
            // in this initializer.
            mNooitNightmode = new RxToggleImage
            {
                NormalImage = RxImageSource.FromFile("ToggleNormal"),
                SelectedImage = RxImageSource.FromFile("ToggleSelect"),
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = lToggleWidth,
                HeightRequest = lToggleHeight,
                ImageHeightRequest = lImageHeight,
                ImageOrientation = ImageOrientation.ImageToLeft,
                Text = Strings.ScreensaverNooit,
                NormalTextColor = RxColors.DESKTOP_TEXT_COLOR,
                BackgroundColor = Color.Transparent,
                SelectedTextColor = RxColors.DESKTOP_TEXT_COLOR,
                FontFamily = "DIN-Regular",
                FontSize = RxFonts.FontsizeM,
                TextHeightRequest = lImageHeight,
                TextWidthRequest = lToggleWidth - lToggleHeight - lImageHeight,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,

                Command = new Command((o) =>
                {
                    ScreensaverPage.Touch();

                    // This only flips the toggle on screen. The value reaches the user in Save, as
                    // SettingNooitNightTime.
                    mNooitNightmode.IsSelected = !mNooitNightmode.IsSelected;
                }),
                IsSelected = false
            };

            _NightOptions = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Children =
                {
                    new Label
                    {
                        // The night hours row holds the start time, the end time, and a toggle to
                        // turn night mode off.
                        Text = Strings.AutoNightMode,
                        TextColor = RxColors.DESKTOP_TEXT_COLOR,
                        FontFamily = "DIN-Medium",
                        FontSize = (double)RxFonts.FontsizeM,
                        VerticalTextAlignment = TextAlignment.Center
                    },
                    new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Children =
                        {
                            mStartNightTime,
                            mEndNightTime,
                            mNooitNightmode
                        }
                    },

                    new Label
                    {
                        Text = Strings.AutoNightModeDesc,
                        TextColor = RxColors.DESKTOP_TEXT_COLOR,
                        FontFamily = "DIN-Regular",
                        FontSize = (double)RxFonts.FontsizeS,
                        VerticalTextAlignment = TextAlignment.Center,
                        LineBreakMode = LineBreakMode.WordWrap
                    }
                }
            };
        }

        /// <summary>
        /// Plays a preview of the chosen alarm sound at the current alarm slider volume. The slider
        /// value from 0 to 100 is passed as a float.
        /// </summary>
        private void OnAlarmSoundsChangedEvent(int pIndex)
        {
            ScreensaverPage.Touch();

            // Update() sets SelectedIndex in code while the picker has no focus. This check makes
            // a sample sound play only when the user picks an item, not when the screen is filled
            // from stored settings.
            if ((mAlarmSounds != null) && (mAlarmSounds.Picker != null) && (mAlarmSounds.Picker.IsFocused))
            {
                // The case numbers follow the order the items were added in CreateOptionSound.
                // Reordering those items means changing these cases and the meaning of the stored
                // SettingAlarmSound index together.
                switch (pIndex)
                {
                    case 0:
                        // The running sample is stopped before the new one plays, so quickly going
                        // through the list never plays two sounds over each other.
                        RxSoundSystem.Stop(-1);
                        RxSoundSystem.Play("sndalarm1", (float)mAlarmVolume.Value);
                        break;

                    case 1:
                        RxSoundSystem.Stop(-1);
                        RxSoundSystem.Play("sndalarm2", (float)mAlarmVolume.Value);
                        break;

                    case 2:
                        RxSoundSystem.Stop(-1);
                        RxSoundSystem.Play("sndalarm3", (float)mAlarmVolume.Value);
                        break;

                    case 3:
                        RxSoundSystem.Stop(-1);
                        RxSoundSystem.Play("sndalarm4", (float)mAlarmVolume.Value);
                        break;
                }
            }
        }

        /// <summary>
        /// Runs when the alarm picker loses focus. It stops any running sound only when
        /// Preferences._IOS is set, and on other platforms it stops nothing.
        /// </summary>
        private void OnAlarmUnfocussedEvent(int pIndex)
        {
            ScreensaverPage.Touch();

            // Bij het switchen naar een ander geluid, het oude geluid eerst stoppen.
            if (Preferences._IOS)
            {
                RxSoundSystem.Stop(-1);
            }
        }

        /// <summary>
        /// Works like the alarm handler, but uses the contact picker, the sndcall samples and the
        /// contact slider volume.
        /// </summary>
        private void OnContactSoundsChangedEvent(int pIndex)
        {
            ScreensaverPage.Touch();

            if ((mContactSounds != null) && (mContactSounds.Picker != null) && (mContactSounds.Picker.IsFocused))
            {
                // Indices 0 to 2 match the three contact items in the order they were added. An
                // index outside that range plays nothing.
                switch (pIndex)
                {
                    case 0:
                        RxSoundSystem.Stop(-1);
                        RxSoundSystem.Play("sndcall1", (float)mContactVolume.Value);
                        break;

                    case 1:
                        RxSoundSystem.Stop(-1);
                        RxSoundSystem.Play("sndcall2", (float)mContactVolume.Value);
                        break;

                    case 2:
                        RxSoundSystem.Stop(-1);
                        RxSoundSystem.Play("sndcall3", (float)mContactVolume.Value);
                        break;
                }
            }
        }

        /// <summary>
        /// When the contact picker loses focus, this stops any running sound on iOS only.
        /// </summary>
        private void OnContactUnfocussedEvent(int pIndex)
        {
            ScreensaverPage.Touch();

            // Bij het switchen naar een ander geluid, het oude geluid eerst stoppen.
            if (Preferences._IOS)
            {
                RxSoundSystem.Stop(-1);
            }
        }

        /// <summary>
        /// Chat version of the preview. It plays the sndchat samples at the chat slider volume, and
        /// only while the chat picker has focus.
        /// </summary>
        private void OnChatSoundsChangedEvent(int pIndex)
        {
            ScreensaverPage.Touch();

            if ((mChatSounds != null) && (mChatSounds.Picker != null) && (mChatSounds.Picker.IsFocused))
            {
                // Indices 0 to 2 match the three chat items in the order they were added. An index
                // outside that range plays nothing.
                switch (pIndex)
                {
                    case 0:
                        RxSoundSystem.Stop(-1);
                        RxSoundSystem.Play("sndchat1", (float)mChatVolume.Value);
                        break;

                    case 1:
                        RxSoundSystem.Stop(-1);
                        RxSoundSystem.Play("sndchat2", (float)mChatVolume.Value);
                        break;

                    case 2:
                        RxSoundSystem.Stop(-1);
                        RxSoundSystem.Play("sndchat3", (float)mChatVolume.Value);
                        break;
                }
            }
        }

        /// <summary>
        /// When the chat picker loses focus, this stops any running sound on iOS only.
        /// </summary>
        private void OnChatUnfocussedEvent(int pIndex)
        {
            ScreensaverPage.Touch();

            // Bij het switchen naar een ander geluid, het oude geluid eerst stoppen.
            if (Preferences._IOS)
            {
                RxSoundSystem.Stop(-1);
            }
        }

        /// <summary>
        /// Changing the screensaver delay only counts as activity here. The new index is stored in
        /// Save.
        /// </summary>
        private void OnToScreensaveTimeChangedEvent(int pIndex)
        {
            ScreensaverPage.Touch();
        }

        /// <summary>
        /// For example, with moments on and appointments off, turning moments off sets appointments
        /// to true. The result is moments off and appointments on.
        /// </summary>
        private void OnMomentsSwitch(bool pBool)
        {
            ScreensaverPage.Touch();

            // Moments and appointments are the two things the screensaver can show. Turning off
            // the last one that is on switches the other back on, so at least one always stays on.
            if ((pBool == false) && (_SwitchAppointments.Value == false))
            {
                _SwitchAppointments.Value = true;
            }
        }

        /// <summary>
        /// For example, with moments off and appointments on, turning appointments off sets moments
        /// to true. The result is appointments off and moments on.
        /// </summary>
        private void OnAppointmentSwitch(bool pBool)
        {
            ScreensaverPage.Touch();

            // This mirrors OnMomentsSwitch. If both would end up off, moments is switched back on,
            // so the screensaver always has something to show.
            if ((pBool == false) && (_SwitchMoments.Value == false))
            {
                _SwitchMoments.Value = true;
            }
        }

        /// <summary>
        /// The speech switch only counts as activity here. Its value is stored in Save as
        /// SettingSpeechOn.
        /// </summary>
        private void OnSpeechSwitch(bool pBool)
        {
            ScreensaverPage.Touch();
        }
    }
}
