/*
 * Builds and runs a scrollable settings view for one User: profile fields and photo, subscription
 * code entry, panels to sign out, log in as the patient or unlink, and options for screensaver,
 * night mode and sound. The constructor creates every control and panel once. Update then fills
 * DesktopMainLayout with the panels that fit the shown user and copies the User's values into the
 * controls. Save works the other way, copying control values into the same User object and
 * reporting whether anything changed. Assigning the User property and calling Appear both run
 * Update. Most button handlers wrap their dialogs and their AccountService, MomentService or
 * RxSoundSystem calls in ScreensaverPage Block and Unblock.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using System.IO;
using System.Net;

using Xamarin.Forms;

using Media.Plugin.Abstractions;

using Acr.UserDialogs;

using ExifLib;

namespace Dementia
{
	////////////////////////////////////////////////////////////////////
	// INTERNAL MOBILE SETTINGS GEGEVENS VIEW //////////////////////////
	////////////////////////////////////////////////////////////////////

	internal class MobileInstellingenViewGegevens : InstellingenView
    {
        ////////////////////////////////////////////////////////////////
        // CONSTANTS ///////////////////////////////////////////////////
        ////////////////////////////////////////////////////////////////

		private const string TXT_SELECT_YES                       = "Ja";
		private const string TXT_SELECT_CAMERA                    = "Maak een met je camera";
		private const string TXT_SELECT_LIBRARY                   = "Selecteer een uit je bibliotheek";

		////////////////////////////////////////////////////////////////
		// MEMBERS /////////////////////////////////////////////////////
		////////////////////////////////////////////////////////////////

		private MobileLabelProfiel                                       mProfielView                     = null;
        /// <summary>
        /// Editable name fields behind the FirstName and LastName properties. Their text-changed
        /// callbacks turn a field blue once its text differs from the stored User value, and
        /// CheckInputValid turns an empty one red.
        /// </summary>
        private RxLabelEntry                                             mEntryFirstName                  = null;
		private RxLabelEntry                                             mEntryLastName                   = null;
		/// <summary>
		/// The date and gender pickers are built with IsEnabled false, so this view shows them but
		/// the user cannot change them here. Their values still come from the User and go back to
		/// it through the Birthday and Gender properties.
		/// </summary>
		private RxLabelDatePicker                                        mEntryDayOfBirth                 = null;
		private RxLabelPicker                                            mGenderSwitch                    = null;
        /// <summary>
        /// Section panels for profile, subscription, login-as and unlink. They are created once in
        /// the constructor and placed on screen only by Update, which picks a subset according to
        /// the kind of user shown.
        /// </summary>
        private RxOptionContentView                                      _MijnProfiel                     = null;
        private RxOptionContentView                                      _MijnProfielSubscription         = null;
        private RxOptionContentView                                      _UserLogin                       = null;
        private RxOptionContentView                                      _UserDelete                      = null;
        /// <summary>
        /// Opens the password flow through Async_EditPassword. Update hides it in the branch for a
        /// patient viewed by another user.
        /// </summary>
        private RxImageButton2                                           mChangePasswordBtn                = null;
        private Button                                                   mBuySubscriptionBtn               = null;

        /// <summary>
        /// Update rewrites this text and shows or hides the send button from User.ValidUntil, so
        /// both match the subscription state after every refresh.
        /// </summary>
        private Label                                                    mSubscriptioncodeDesc             = null;
        private Button                                                   mSubscriptioncodeSendBtn          = null;

		/// <summary>
		/// The only container whose children change after construction. Update clears it and adds
		/// the panels again on each call.
		/// </summary>
		private StackLayout                                              DesktopMainLayout                = null;
		/// <summary>
		/// Keeps the scroll view so that Appear can put it back after Disappear sets Content to
		/// null.
		/// </summary>
		private View                                                     _Layout                          = null;

		/// <summary>
		/// Outer option panels and their inner content. CreateOptionScreensaver, CreateOptionNight
		/// and CreateOptionSound build the inner views, which must exist before the constructor
		/// builds the outer panels.
		/// </summary>
		private RxOptionContentView                                      _OptionSound                     = null;
		private RxOptionContentView                                      _OptionScreenSaver               = null;
		private RxOptionContentView                                      _OptionNight                     = null;
		private View                                                     _ScreensaverOptions              = null;
		private View                                                     _NightOptions                    = null;
		private Grid                                                     _SoundOptions                    = null;

		/// <summary>
		/// Picker selections are stored as plain indexes in the User settings, so the order in
		/// which items are added to each picker defines what a stored number means.
		/// </summary>
		private RxLabelPicker                                            mAlarmSounds                     = null;
		private RxLabelPicker                                            mContactSounds                   = null;
		private RxLabelPicker                                            mChatSounds                      = null;
		private RxLabelPicker                                            mToScreensaverTime               = null;
        /// <summary>
        /// The night-mode window and the mNooitNightmode toggle. UpdateSettings fills them from the
        /// User and Save reads them back.
        /// </summary>
        private RxLabelTimePicker                                        mStartNightTime                  = null;
        private RxLabelTimePicker                                        mEndNightTime                    = null;
        private RxToggleImage                                            mNooitNightmode                  = null;

        /// <summary>
        /// The volume sliders run from 0 to 100. Each play toggle switches one sample sound between
        /// playing and stopped through RxSoundSystem.
        /// </summary>
        private RxLabelSlider                                            mAlarmVolume                     = null;
		private RxLabelSlider                                            mContactVolume                   = null;
		private RxLabelSlider                                            mChatVolume                      = null;
		private RxLabelSlider                                            mGameVolume                      = null;
        private RxToggleImage2                                           mPlayAlarm                       = null;
		private RxToggleImage2                                           mPlayContact                     = null;
		private RxToggleImage2                                           mPlayChat                        = null;
		private RxToggleImage2                                           mPlayGame                        = null;

		/// <summary>
		/// Screensaver content switches and the speech switch. UpdateSettings copies User settings
		/// into them and Save copies them back.
		/// </summary>
		private RxLabelSwitch                                            _SwitchMoments                   = null;
		private RxLabelSwitch                                            _SwitchAppointments              = null;
	    private RxLabelSwitch                                            _SwitchSpeech                    = null;

		/// <summary>
		/// Description labels and buttons inside the login-as and unlink panels.
		/// </summary>
		private Label                                                    _UserLoginDesc                   = null;
		private Label                                                    _UserDeleteDesc                  = null;
		private Button                                                   _UserLoginBtn                    = null;
		private Button                                                   _UserDeleteBtn                   = null;
        /// <summary>
        /// Re-entry flags. Each is set when its handler starts work and cleared at the end. A
        /// second tap while the first is still awaiting skips the work but still runs Block and
        /// Unblock.
        /// </summary>
        private bool                                                     _UserLoginBtnPressed             = false;
        private bool                                                     _UserDeleteBtnPressed            = false;

		/// <summary>
		/// Sign-out panel, description and button, with the same re-entry flag pattern as login-as
		/// and unlink.
		/// </summary>
		private RxOptionContentView                                      _UserSignOff                     = null;
		private Label                                                    _UserSignOffDesc                 = null;
		private Button                                                   _UserSignOffBtn                  = null;
		private bool                                                     _UserSignOffBtnPressed           = false;

		/// <summary>
		/// The page that hosts this view. Only the unlink handler uses it, and only when it is a
		/// MobileInstellingenPatientPage.
		/// </summary>
		private ContentPage                                              _Parent                          = null;
		/// <summary>
		/// The User whose data this view shows. Save writes edits into this same object, the
		/// subscription handler sends its Id, and Update reads its ValidUntil and FullName.
		/// </summary>
		private User                                                     _User                            = null;

        public string _Status                                             = string.Empty;

        private readonly TaskScheduler                                   scheduler                        = TaskScheduler.FromCurrentSynchronizationContext();


        ////////////////////////////////////////////////////////////////
        // PROPERTIES //////////////////////////////////////////////////
        ////////////////////////////////////////////////////////////////

        public string FirstName
        {
            // Returns an empty string when the entry does not exist, which CheckInputValid treats
            // as a missing name. The setter writes the entry and raises PropertyChanged only when
            // the entry exists; otherwise the assignment is dropped.
            get { return mEntryFirstName != null ? mEntryFirstName.ValueText : string.Empty; }
            set { if (mEntryFirstName != null) { mEntryFirstName.ValueText = value; OnPropertyChanged("FirstName"); } }
        }

        public string LastName
        {
            get { return mEntryLastName != null ? mEntryLastName.ValueText : string.Empty; }
            set { if (mEntryLastName != null) { mEntryLastName.ValueText = value; OnPropertyChanged("LastName"); } }
        }

        public DateTime Birthday
        {
            // DateTime.MinValue stands for "no picker", and OnDayOfBirthChangedEvent checks for it
            // to skip highlighting.
            get { return mEntryDayOfBirth != null ? mEntryDayOfBirth.DatePicker.Date : DateTime.MinValue; }
            // The setter writes the picker date directly. With no picker the value is dropped and
            // no PropertyChanged is raised.
            set { if (mEntryDayOfBirth != null) { mEntryDayOfBirth.DatePicker.Date = value; OnPropertyChanged("Birthday"); } }
        }

        public string Gender
        {
            // The picker holds Vrouw at index 0 and Man at index 1, matching the setter below. Any
            // value other than "V" maps to "M".
            get { return mGenderSwitch != null ? (mGenderSwitch.Value == Strings.Vrouw ? "V" : "M") : "M"; }
            set { if (mGenderSwitch != null) { mGenderSwitch.Picker.SelectedIndex = (value == "V") ? 0 : 1; OnPropertyChanged("Gender"); } }
        }

        public User User
        {
            get { return _User; }
            set
            {
                // Storing the user and then calling Update means that assigning a User at once
                // rebuilds the layout and refills every control. Assigning null stores null, and
                // Update then leaves the controls and layout as they were.
                _User = value;
                Update();
            }
        }

        ////////////////////////////////////////////////////////////////
        // EVENTS //////////////////////////////////////////////////////
        ////////////////////////////////////////////////////////////////

        private void OnFirstNameChangedEvent(string pText)
        {
            // Any edit counts as user activity, so the screensaver timer restarts.
            ScreensaverPage.Touch();

            if (mEntryFirstName != null && _User != null)
            {
                // The field turns blue and its label resets only when the text differs from the
                // stored name. Clearing the field does not change the colour back.
                if (!string.IsNullOrEmpty(pText) && pText.CompareTo(_User.Firstname) != 0)
                {
                    // Text is the field's label. Setting it back to Strings.Firstname removes any
                    // " *" markers that CheckInputValid appended.
                    mEntryFirstName.TextColor = Color.Blue;
                    mEntryFirstName.Text = Strings.Firstname;
                }
            }
        }

        /// <summary>
        /// Same rule as the first-name handler, but compared with User.Name. Setting the label back
        /// to Strings.Lastname removes the " *" marker left by CheckInputValid.
        /// </summary>
        private void OnLastNameChangedEvent(string pText)
        {
            ScreensaverPage.Touch();

            if (mEntryLastName != null && _User != null)
            {
                if (!string.IsNullOrEmpty(pText) && pText.CompareTo(_User.Name) != 0)
                {
                    mEntryLastName.TextColor = Color.Blue;
                    mEntryLastName.Text = Strings.Lastname;
                }
            }
        }

        private void OnDementiaCodeChangedEvent(string pText)
        {
            ScreensaverPage.Touch();
        }

        /// <summary>
        /// Reads the current picker value from mEntryDayOfBirth.Value rather than from pDate.
        /// DateTime.CompareTo compares ticks, so a difference of any size, even in the time part,
        /// counts as a change.
        /// </summary>
        private void OnDayOfBirthChangedEvent(DateTime pDate)
        {
            ScreensaverPage.Touch();

            if (mEntryDayOfBirth != null && _User != null)
            {
                if (mEntryDayOfBirth.Value != DateTime.MinValue)
                {
                    if (mEntryDayOfBirth.Value.CompareTo(_User.Birthday) != 0)
                    {
                        mEntryDayOfBirth.TextColor = Color.Blue;
                        mEntryDayOfBirth.Text = Strings.DayOfBirth;
                    }
                }
            }
        }

        /// <summary>
        /// Only restarts the screensaver timer. The picker is disabled, so index changes here come
        /// from code such as the Gender setter.
        /// </summary>
        private void OnGenderIndexChangedEvent(int pIndex)
        {
            ScreensaverPage.Touch();
        }

        /// <summary>
        /// Marks each empty name field in red and returns false if at least one is empty. Both
        /// checks always run: with FirstName "" and LastName "" both fields turn red, and with
        /// FirstName "x" and LastName "" only the last-name field does and the result is false. A
        /// valid field keeps whatever colour it already had.
        /// </summary>
        private bool CheckInputValid()
        {
            bool valid = true;

            if (string.IsNullOrEmpty(FirstName))
            {
                if (mEntryFirstName != null)
				{
					mEntryFirstName.TextColor = Color.Red;
					// This appends to the current label text, so every invalid check adds another
					// " *". The last-name branch rebuilds its label from Strings.Lastname instead.
					mEntryFirstName.Text = mEntryFirstName.Text + " *";
				}

                valid = false;
            }

			if (string.IsNullOrEmpty(LastName))
			{
				if (mEntryLastName != null)
				{
					mEntryLastName.TextColor = Color.Red;
					mEntryLastName.Text = Strings.Lastname + " *";
				}

				valid = false;
			}

            return valid;
        }


        ////////////////////////////////////////////////////////////////
        // INITIALIZATION //////////////////////////////////////////////
        ////////////////////////////////////////////////////////////////

        public MobileInstellingenViewGegevens(ContentPage pParent)
        {
            // The parent page is kept for the unlink handler. The constructor then builds every
            // control, wires the handlers, assembles the option panels and finally calls Update.
            _Parent = pParent;

            // Async_EditPassword is async void, so the command returns as soon as the first await
            // inside it starts.
            mChangePasswordBtn = new RxImageButton2
            {
                ButtonColor = RxColors.MENUBUTTON1_BKG_COLOR, 
                Text = Strings.WachtwoordWijzigen, 
                TextColor = RxColors.MENUBUTTON1_TEXT_COLOR, 
                FontFamily = "DIN-Medium", 
                FontSize = RxFonts.FontsizeMPlus,
                BorderWidth = 0,
                BorderRadius = (int)RxFonts.LabelSizeL / 2,
                WidthRequest = ModelSettings.ScaleUniform(300),
                HeightRequest = RxFonts.LabelSizeL,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.Start,
                TranslationY = ModelSettings.ScaleY(4),
                Command = new Command((o) => Async_EditPassword()),
            };

			// Starts empty. Update fills it with one of three subscription texts followed by a
			// newline.
			mSubscriptioncodeDesc = new Label
			{
				Text = string.Empty,
				TextColor = RxColors.DESKTOP_TEXT_COLOR,
				FontFamily = "DIN-Regular",
				FontSize = RxFonts.FontsizeMPlus,
				HorizontalTextAlignment = TextAlignment.Start,
				VerticalTextAlignment = TextAlignment.Start,
				HorizontalOptions = LayoutOptions.StartAndExpand,
			};
			// Applied once while Text is still empty. Later Update calls assign Text directly
			// without calling it again.
			Strings.ConvertToFormatText(mSubscriptioncodeDesc);

            mSubscriptioncodeSendBtn = new Button
			{
                BackgroundColor = RxColors.MENUBUTTON1_BKG_COLOR,
                Text = Strings.SubscriptionCodeSend,
				TextColor = RxColors.MENUBUTTON1_TEXT_COLOR,
				FontFamily = "DIN-Medium",
				FontSize = RxFonts.FontsizeMPlus,
				BorderWidth = 0,
				BorderRadius = (int)RxFonts.LabelSizeL / 2,
				WidthRequest = ModelSettings.ScaleUniform(300),
				HeightRequest = RxFonts.LabelSizeL,
				HorizontalOptions = LayoutOptions.End,
				VerticalOptions = LayoutOptions.Start,
				TranslationY = ModelSettings.ScaleY(4),
				Command = new Command(async (o) => 
				{
					// Block keeps the screensaver from starting during dialogs and network calls.
					// Every path through this handler reaches the Unblock at the end, but an
					// exception thrown by an await would skip it.
					ScreensaverPage.Block();

					// When CheckInternet returns false, the handler goes straight to Unblock
					// without showing the prompt.
					if (App.Instance.CheckInternet())
					{
						// The prompt's placeholder is Strings.SubscriptionCode. A cancelled prompt
						// returns Ok as false, and the handler then falls through to Unblock with
						// no message.
						PromptResult res = await UserDialogs.Instance.PromptAsync(Strings.AskSubscriptionCodeDlgDescription, Strings.AskSubscriptionCodeDlgTitle, Strings.OK, Strings.CANCEL, Strings.SubscriptionCode);

						if (res != null && res.Ok)
						{
                            // Codes are compared in upper case. The dashes the user types are
                            // removed only when the code is sent, so "ab-12" goes out as "AB12",
                            // while error texts still show the dashed form.
                            string entered = res.Text.Trim().ToUpper();
							// A code made only of spaces trims to empty and gets the invalid-code
							// alert without any server call.
							if (string.IsNullOrEmpty(entered))
							{
								await UserDialogs.Instance.AlertAsync(string.Format(Strings.ErrorInvalidSubscriptionCode, entered), Strings.ErrorTitle, Strings.OK);
							}
							else
							{
								// The loading dialog covers both service calls and is hidden
								// before the switch, so the result alert appears only after it is
								// gone.
								UserDialogs.Instance.ShowLoading(Strings.Edit);

								// The user is refreshed before ErrorCode is read, so ValidUntil
								// already holds the server's new date when success is reported.
								// ErrorCode is read from static AccountService state after both
								// calls, so it holds the result of the last call.
								await AccountService.Instance.RequestUseSubscriptionCode(_User.Id, entered.Replace("-", string.Empty));
								await AccountService.Instance.RefreshUser(_User);

								UserDialogs.Instance.HideLoading();

								// Maps the status left in AccountService.ErrorCode to a message.
								// 404 reports the account e-mail as unknown, with an empty format
								// argument. 405 shows the entered code as unknown, 406 shows it as
								// already in use, and 407 shows a not-found text. Any other
								// nonzero value, such as 500, is shown as a numbered server error.
								switch (AccountService.ErrorCode)
								{
									case (int)HttpStatusCode.NotFound:
										await UserDialogs.Instance.AlertAsync(string.Format(Strings.ErrorEmailOnBekendOpServer, string.Empty), Strings.ErrorTitle, Strings.OK);
										break;
									case (int)HttpStatusCode.MethodNotAllowed:
										await UserDialogs.Instance.AlertAsync(string.Format(Strings.ErrorCodeOnBekendOpServer, entered), Strings.ErrorTitle, Strings.OK);
										break;
									case (int)HttpStatusCode.NotAcceptable:
										await UserDialogs.Instance.AlertAsync(string.Format(Strings.ErrorCodeIngebruikOpServer, entered), Strings.ErrorTitle, Strings.OK);
										break;
									case (int)HttpStatusCode.ProxyAuthenticationRequired:
										await UserDialogs.Instance.AlertAsync(Strings.ErrorNotFound404, Strings.ErrorTitle, Strings.OK);
										break;
									// An ErrorCode of 0 means success. The end date is shown only
									// if the refreshed subscription lies in the future; Update
									// then redraws the subscription block.
									case 0:
                                        
                                        // Logs the code as typed, in upper case and with its
                                        // dashes, against the signed-in account's username.
                                        RxStats.LogAction("CodeUseded", AccountService.Instance.Account.Username, entered);

										if (_User.ValidUntil > DateTime.Now)
                                            await UserDialogs.Instance.AlertAsync(string.Format(Strings.SUBSCRIPTION_SUCCESS, _User.ValidUntil.ToString("D", ModelData.Culture)), Strings.SUCCESS_TITLE, Strings.OK);
										else
											await UserDialogs.Instance.AlertAsync(string.Empty, Strings.SUCCESS_TITLE, Strings.OK);

										Update();
                                        break;
									default:
										await UserDialogs.Instance.AlertAsync(string.Format(Strings.ServerError, AccountService.ErrorCode), Strings.ErrorTitle, Strings.OK);
										break;
								}
							}
						}
					}

					ScreensaverPage.Unblock();
				})
            };

			mBuySubscriptionBtn = new Button
			{
                BackgroundColor = RxColors.MENUBUTTON1_BKG_COLOR,
                Text = Strings.IAPPurchase,
				TextColor = RxColors.MENUBUTTON1_TEXT_COLOR,
				FontFamily = "DIN-Medium",
				FontSize = RxFonts.FontsizeMPlus,
				BorderWidth = 0,
				BorderRadius = (int)RxFonts.LabelSizeL / 2,
				WidthRequest = ModelSettings.ScaleUniform(300),
				HeightRequest = RxFonts.LabelSizeL,
				HorizontalOptions = LayoutOptions.Start,
				VerticalOptions = LayoutOptions.Start,
				TranslationY = ModelSettings.ScaleY(4),
				Command = new Command(async (o) => 
				{
					ScreensaverPage.Block();

					// Confirming does nothing yet beyond closing the dialog; no purchase flow
					// starts here.
					bool bUpgrade = await UserDialogs.Instance.ConfirmAsync(Strings.InstellingenAskSubscription, Strings.InstellingenSubscription, Strings.ALERT_YES, Strings.ALERT_NO);
					if (bUpgrade == true)
					{
					}

					ScreensaverPage.Unblock();
				})
			};

            // First-name entry. Text is its label, which CheckInputValid and
            // OnFirstNameChangedEvent rewrite, while ValueText holds the name itself.
            mEntryFirstName = new RxLabelEntry
			{
				Text = Strings.Firstname,
				ValueText = string.Empty,
				Placeholder = Strings.EntryFirstname,
				TextColor = RxColors.DESKTOP_TEXT_COLOR,
				FontFamily = "DIN-Medium",
				FontSize = RxFonts.FontsizeMPlus,
				FontFamilyEntry = "DIN-Regular",
				FontSizeEntry = RxFonts.FontsizeMPlus,
				Orientation = XLabs.Enums.ImageOrientation.ImageOnBottom,
				ValueHeightRequest = RxFonts.LabelSizeMPlus,
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Start,
				OnTextChanged = OnFirstNameChangedEvent
            };

            mEntryLastName = new RxLabelEntry
			{
                Text = Strings.Lastname, 
                ValueText = string.Empty,
                Placeholder = Strings.EntryLastname,
				TextColor = RxColors.DESKTOP_TEXT_COLOR,
				FontFamily = "DIN-Medium",
				FontSize = RxFonts.FontsizeMPlus,
				FontFamilyEntry = "DIN-Regular",
				FontSizeEntry = RxFonts.FontsizeMPlus,
				Orientation = XLabs.Enums.ImageOrientation.ImageOnBottom,
				ValueHeightRequest = RxFonts.LabelSizeMPlus,
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Start,
                OnTextChanged = OnLastNameChangedEvent
			};

			// Next links the first-name entry to the last-name entry. The last entry's Completed
			// handler only unfocuses it.
			mEntryFirstName.Next = mEntryLastName;
			mEntryLastName.Entry.Completed += (sender, e) =>
			{
				mEntryLastName.Entry.Unfocus();
			};

            // Starts at the current date until Update writes User.Birthday through the Birthday
            // property.
            mEntryDayOfBirth = new RxLabelDatePicker
			{
				IsEnabled = false,
				Value = DateTime.Now,
				Text = Strings.DayOfBirth,
				TextColor = RxColors.DESKTOP_TEXT_COLOR,
				FontFamily = "DIN-Medium",
				FontSize = RxFonts.FontsizeMPlus,
				PickerFontFamily = "DIN-Regular",
				PickerFontSize = RxFonts.FontsizeMPlus,
				Orientation = XLabs.Enums.ImageOrientation.ImageOnBottom,
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Start,
                OnDateChanged = OnDayOfBirthChangedEvent
			};

            // Gender picker, disabled like the date picker. Its only handler restarts the
            // screensaver timer.
            mGenderSwitch = new RxLabelPicker
			{
                IsEnabled = false,
				Text = Strings.Gender,
				TextColor = RxColors.DESKTOP_TEXT_COLOR,
				FontFamily = "DIN-Medium",
				FontSize = RxFonts.FontsizeMPlus,
				Orientation = XLabs.Enums.ImageOrientation.ImageOnBottom,
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Start,
                OnIndexChanged = OnGenderIndexChangedEvent
			};

            // Vrouw is item 0 and Man is item 1, the mapping that the Gender getter and setter
            // rely on. Index 0 stays selected until Update runs.
            mGenderSwitch.Picker.Items.Add(Strings.Vrouw);
            mGenderSwitch.Picker.Items.Add(Strings.Man);
            mGenderSwitch.Picker.SelectedIndex = 0;

			// The image square is the scaled 200 height minus one medium label size. For example,
			// a scaled 200 and a label size of 30 give a 170 by 170 image.
			mProfielView = new MobileLabelProfiel
			{
                SubLabelText = AccountService.Instance.Account.Email,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.StartAndExpand,
                HeightRequest = ModelSettings.ScaleUniform(200),
                ImageWidthRequest = ModelSettings.ScaleUniform(200) - RxFonts.LabelSizeM,
                ImageHeightRequest = ModelSettings.ScaleUniform(200) - RxFonts.LabelSizeM,
				Command = new Command(async (o) =>
				{
                    // Tapping the profile opens an action sheet to take or pick a photo. It then
                    // reuses a matching profile moment or uploads the file, and sets the resulting
                    // URL as the profile image of either the patient or the account user.
                    ScreensaverPage.Block();

					// The CommandParameter is set to the view itself after construction, so this
					// cast yields mProfielView.
					MobileLabelProfiel profile = o as MobileLabelProfiel;

                    // A fresh local that is always null at the later check, so the profile moments
                    // are fetched again on every photo change.
                    List<Moment> myMoments = null;

                    RxMediaPicker picker = new RxMediaPicker();
					MediaFile file = null;

                    string choice = string.Empty;
					// The camera option is offered only on devices that report a camera; otherwise
					// only the library option is listed.
					if (picker.HasCamera())
						choice = await UserDialogs.Instance.ActionSheetAsync(Strings.AskSelectPhotoCamera, "cancel", null, Strings.SelectPhotoFromCamera, Strings.SelectPhotoFromLibrary, Strings.CANCEL);
					else
						choice = await UserDialogs.Instance.ActionSheetAsync(Strings.AskSelectPhotoLibrary, "cancel", null, Strings.SelectPhotoFromLibrary, Strings.CANCEL);

					// A choice is matched by comparing the returned text with the same Strings
					// values that were passed to the action sheet.
					if (choice == Strings.SelectPhotoFromCamera)
					{
						file = await picker.TakePicture();

                        // A null file ends the handler quietly: the screensaver is unblocked and
                        // no alert is shown.
                        if (file == null)
                        {
                            ScreensaverPage.Unblock();
                            return;
                        }

					    RxStats.LogAction("ProfielFoto.VanCamera");
					}
					else if (choice == Strings.SelectPhotoFromLibrary)
					{
						file = await picker.SelectPicture();

                        if (file == null)
                        {
                            ScreensaverPage.Unblock();
                            return;
                        }

					    RxStats.LogAction("ProfielFoto.VanBibliotheek");
					}
                    else if (choice == Strings.CANCEL)
                    {
                        ScreensaverPage.Unblock();
                        return;
                    }


					// Reached when the action sheet returns a value that is neither of the photo
					// choices nor CANCEL, for example when it is dismissed with "cancel".
					if (file == null)
						await UserDialogs.Instance.AlertAsync(Strings.ErrorAndTryAgain, Strings.MomentSelectAPhoto, Strings.OK);
					else
					{
                        // From here the loading dialog stays up until the moment lookup, the
                        // optional upload and the profile image update have finished.
                        UserDialogs.Instance.ShowLoading(Strings.ProfielPhotoChange);

						// Awaiting the delay yields to the UI loop before the service calls begin.
						await Task.Delay(100);

						if (myMoments == null)
						    myMoments = await MomentService.Instance.GetMyProfileMoments();

                        // Kijken of file wel in myMoments bestaat

                        Moment myProfileMoment = null;
                        // A photo whose file name matches an existing profile moment, ignoring
                        // case, reuses that moment's URL instead of being uploaded again. The
                        // variable choice is reused to hold the resulting image URL.
                        string filename = Path.GetFileName(file.Path);

                        // Example: a picked file whose path ends in IMG_7.JPG gives the filename
                        // IMG_7.JPG, which matches a moment whose Filename is img_7.jpg. The first
                        // match ends the search.
                        foreach (Moment moment in myMoments)
						{
							if (string.Compare(filename, moment.Filename, true) == 0)
							{
								myProfileMoment = moment;
								break;
							}
						}

                        if (myProfileMoment == null)
                        {
                            choice = await MomentService.Instance.SendProfileMoment(file.GetStream(), filename);
                        }
                        else
                            choice = myProfileMoment.MomentUrl;

						// With no User set, the URL is still obtained or uploaded but no profile
						// image is changed.
						if (_User != null)
						{
                            // This is a reference comparison: only the exact Patient instance
                            // updates the patient image, and every other user, including a
                            // different copy of the patient, updates the account's own image.
                            if (_User == AccountService.Instance.Patient)
                                AccountService.Instance.SetPatientProfileImage(choice);
                            else
                                AccountService.Instance.SetUserProfileImage(choice);

                            // profile is this view itself through CommandParameter, so this
                            // redraws the image shown in the panel.
                            if (profile != null)
                                profile.Update();
						}

                        // An exception from the lookup or upload would leave both the loading
                        // dialog and the screensaver block active.
                        UserDialogs.Instance.HideLoading();
					}

					ScreensaverPage.Unblock();
				}),
			};
			// Set after the object initializer because the initializer cannot refer to the
			// variable it is still assigning.
			mProfielView.CommandParameter = mProfielView;

            // Profile panel, from top to bottom: photo, spacer, the four fields, a smaller spacer
            // and the password button.
            _MijnProfiel = new RxOptionContentView
            {
                BackgroundColor = RxColors.TABLE_COLOM1_COLOR,
                TitleText = Strings.Profiel,
                TitleColor = RxColors.TABLE_COLOM2_COLOR,
                TitleTextColor = RxColors.DESKTOP_TEXT_COLOR,
                HorizontalTitleAlignment = TextAlignment.Center,
                ContentView = new StackLayout
                {
                    VerticalOptions = LayoutOptions.Fill,
                    Children =
                    {
                        mProfielView,
                        new ContentView{ HeightRequest = Preferences._PaddingXLarge },
                        mEntryFirstName,
                        mEntryLastName,
                        mEntryDayOfBirth,
                        mGenderSwitch,
                        new ContentView{ HeightRequest = Preferences._Padding },
                        mChangePasswordBtn,
                    }
                }
            };

             // Subscription panel holding the status text and the send-code button that Update
             // shows or hides.
             _MijnProfielSubscription = new RxOptionContentView
            {
                BackgroundColor = RxColors.TABLE_COLOM1_COLOR,
                TitleText = Strings.SUBSCRIPTION,
                TitleColor = RxColors.TABLE_COLOM2_COLOR,
                TitleTextColor = RxColors.DESKTOP_TEXT_COLOR,
                HorizontalTitleAlignment = TextAlignment.Center,
                ContentView = new StackLayout
                {
                    VerticalOptions = LayoutOptions.Fill,
                    HorizontalOptions = LayoutOptions.Fill,
                    Children =
                    {
						mSubscriptioncodeDesc,
                        mSubscriptioncodeSendBtn,
					}
                }
            };

 
			_UserSignOffDesc = new Label
			{
				Text = Strings.AfmeldenDesc,
				TextColor = RxColors.DESKTOP_TEXT_COLOR,
				FontFamily = "DIN-Regular",
				FontSize = RxFonts.FontsizeMPlus,
				HorizontalTextAlignment = TextAlignment.Start,
				VerticalTextAlignment = TextAlignment.Start,
				HorizontalOptions = LayoutOptions.StartAndExpand
			};

 			// Sign-out button. Its handler does nothing beyond the flag and the Block and Unblock
 			// calls unless there is internet and RxInitPage.mThis is set.
 			_UserSignOffBtn = new Button
			{
                BackgroundColor = RxColors.MENUBUTTON1_BKG_COLOR,
                Text = Strings.SignOut,
				TextColor = RxColors.MENUBUTTON1_TEXT_COLOR,
				FontFamily = "DIN-Medium",
				FontSize = RxFonts.FontsizeMPlus,
				BorderWidth = 0,
				BorderRadius = (int)RxFonts.LabelSizeL / 2,
				WidthRequest = ModelSettings.ScaleUniform(300),
				HeightRequest = RxFonts.LabelSizeL,
				HorizontalOptions = LayoutOptions.EndAndExpand,
				VerticalOptions = LayoutOptions.Start,
				TranslationY = ModelSettings.ScaleY(4),
				Command = new Command(async (o) => 
				{
                    ScreensaverPage.Block();

					// The pressed flag drops repeat taps while an earlier sign-out is still
					// awaiting.
					if (!_UserSignOffBtnPressed)
					{
						_UserSignOffBtnPressed = true;

						// Without internet or without RxInitPage.mThis, the flag is reset and
						// nothing else happens; no message is shown.
						if (ModelSettings.HasInternet && RxInitPage.mThis != null)
						{
							// The order differs by platform: iOS signs out before popping to root,
							// while other platforms prepare a reset, pop, and sign out only after
							// navigation has finished.
							if (Preferences._IOS)
							{
                                RxInitPage.mThis.Signout();
								await App.Instance.Navigation.Navigation.PopToRootAsync();
							}
							else
							{
								RxInitPage.mThis.PrepareReset();
								await App.Instance.Navigation.Navigation.PopToRootAsync();
								RxInitPage.mThis.Signout();
							}
						}

                        // Cleared only after navigation has been awaited, so taps during the pop
                        // to root are ignored.
                        _UserSignOffBtnPressed = false;
					}

                    ScreensaverPage.Unblock();
				})
			};

			// Sign-out panel, which Update puts first in the layout for an IsMantelzorger user or
			// for a patient on their own account.
			_UserSignOff = new RxOptionContentView
			{
				BackgroundColor = RxColors.TABLE_COLOM1_COLOR,
				TitleText = Strings.SignOut,
				TitleColor = RxColors.TABLE_COLOM2_COLOR,
				TitleTextColor = RxColors.DESKTOP_TEXT_COLOR,
				HorizontalTitleAlignment = TextAlignment.Center,
				ContentView = new StackLayout
				{
					VerticalOptions = LayoutOptions.Fill,
					HorizontalOptions = LayoutOptions.Fill,
					Children =
					{
						_UserSignOffDesc, 
						new ContentView{ HeightRequest = Preferences._Padding },
						_UserSignOffBtn,
						new ContentView{ HeightRequest = Preferences._PaddingSmall },

					}
				}
			};

			// Fixed description. Unlike the unlink description, it is never formatted with the
			// user's name.
			_UserLoginDesc = new Label
			{
				Text = Strings.LoginAsUserDesc,
				TextColor = RxColors.DESKTOP_TEXT_COLOR,
				FontFamily = "DIN-Regular",
				FontSize = RxFonts.FontsizeMPlus,
				HorizontalTextAlignment = TextAlignment.Start,
				VerticalTextAlignment = TextAlignment.Start,
				HorizontalOptions = LayoutOptions.StartAndExpand
			};

			// Holds the raw format text at first. In the patient branch, Update replaces it with
			// that text formatted with the patient's FullName.
			_UserDeleteDesc = new Label
			{
				Text = Strings.DeleteUserDesc,
				TextColor = RxColors.DESKTOP_TEXT_COLOR,
				FontFamily = "DIN-Regular",
				FontSize = RxFonts.FontsizeMPlus,
				HorizontalTextAlignment = TextAlignment.Start,
				VerticalTextAlignment = TextAlignment.Start,
				HorizontalOptions = LayoutOptions.StartAndExpand
			};

			// Login-as button. It signs the account out quickly, signs in again as the current
			// patient by id, then resets app state and returns to the root page.
			_UserLoginBtn = new Button
			{
                BackgroundColor = RxColors.MENUBUTTON1_BKG_COLOR,
                Text = Strings.LoginAsUserBtn,
                TextColor = RxColors.MENUBUTTON1_TEXT_COLOR,
				FontFamily = "DIN-Medium",
				FontSize = RxFonts.FontsizeMPlus,
				BorderWidth = 0,
				BorderRadius = (int)RxFonts.LabelSizeL / 2,
				WidthRequest = ModelSettings.ScaleUniform(300),
				HeightRequest = RxFonts.LabelSizeL,
				HorizontalOptions = LayoutOptions.EndAndExpand,
				VerticalOptions = LayoutOptions.Start,
				TranslationY = ModelSettings.ScaleY(4),
                Command = new Command(async (o) => 
				{
					ScreensaverPage.Block();

					// The same pressed-flag guard as sign-out keeps a second tap from starting
					// another account switch.
					if (!_UserLoginBtnPressed)
					{
						_UserLoginBtnPressed = true;

					    // The patient id is read before SignOutQuick, because the account state
					    // that holds Patient is changed by that call.
					    string userId = AccountService.Instance.Patient.Id;

                        // The 100 ms delays after showing and after hiding the loading dialog
                        // yield to the UI loop between the dialog and the account calls.
                        DialogService.ShowLoading(Strings.SignOut + "...");
                        await Task.Delay(100);

                        AccountService.Instance.SignOutQuick();
                        // The result of SignIn is not checked, so the reset and navigation below
                        // also run when the login fails.
                        await SignIn(userId);

                        DialogService.HideLoading();
						await Task.Delay(100);

						// Android resets state before popping to root, while WPF and iOS prepare
						// the reset, pop, and then reset. On any other platform the session
						// changes but no reset or navigation follows.
						if (RxInitPage.mThis != null)
						{
							if (Preferences._Android)
							{
								RxInitPage.mThis.ResetStates();
								await App.Instance.Navigation.Navigation.PopToRootAsync();
							}
							else if (Preferences._WPF)
							{
								RxInitPage.mThis.PrepareReset();
								await App.Instance.Navigation.Navigation.PopToRootAsync();
								RxInitPage.mThis.ResetStates();
							}
							else if (Preferences._IOS)
							{
								RxInitPage.mThis.PrepareReset();
								await App.Instance.Navigation.Navigation.PopToRootAsync();
								RxInitPage.mThis.ResetStates();
							}
						}

                        _UserLoginBtnPressed = false;
                    }

                    ScreensaverPage.Unblock();
				})
			};

			// Unlink button. It removes the connection with the current patient through
			// InstellingenViewKoppelen.HandleDisconnect.
			_UserDeleteBtn = new Button
			{
                BackgroundColor = RxColors.MENUBUTTON1_BKG_COLOR,
                Text = Strings.ZorgDelete,
                TextColor = RxColors.MENUBUTTON1_TEXT_COLOR,
				FontFamily = "DIN-Medium",
				FontSize = RxFonts.FontsizeMPlus,
				BorderWidth = 0,
				BorderRadius = (int)RxFonts.LabelSizeL / 2,
				WidthRequest = ModelSettings.ScaleUniform(300),
				HeightRequest = RxFonts.LabelSizeL,
				HorizontalOptions = LayoutOptions.EndAndExpand,
				VerticalOptions = LayoutOptions.Start,
				TranslationY = ModelSettings.ScaleY(4),
				Command = new Command(async (o) => 
				{
					ScreensaverPage.Block();

					if (!_UserDeleteBtnPressed)
					{
						_UserDeleteBtnPressed = true;

						// Without internet or without a current Patient, only the re-entry flag is
						// set and cleared.
						if (ModelSettings.HasInternet && AccountService.Instance.Patient != null)
						{
                            string pName = AccountService.Instance.Patient.FullName;

							// The unlink runs only when the hosting page is a
							// MobileInstellingenPatientPage. Its OnKoppelingEvent is passed to
							// HandleDisconnect, and its InternalReturn is called afterwards.
							MobileInstellingenPatientPage patientSetting = _Parent as MobileInstellingenPatientPage;
							if (patientSetting != null)
							{
								// InternalReturn and the unfriended alert run only when
								// HandleDisconnect reports success. The name is captured before,
								// because the unlink may clear Patient.
								if (await InstellingenViewKoppelen.HandleDisconnect(AccountService.Instance.Patient, patientSetting.OnKoppelingEvent))
								{
									patientSetting.InternalReturn();

									DialogService.Alert(Strings.AppName, string.Format(Strings.HasUnfriended, pName));
								}
							}
						}

                        _UserDeleteBtnPressed = false;
                    }

                    ScreensaverPage.Unblock();
				})
			};

			// Login-as panel, which Update adds only for a patient viewed by another user.
			_UserLogin = new RxOptionContentView
			{
				BackgroundColor = RxColors.TABLE_COLOM1_COLOR,
				TitleText = Strings.LoginAsUserTitle,
				TitleColor = RxColors.TABLE_COLOM2_COLOR,
				TitleTextColor = RxColors.DESKTOP_TEXT_COLOR,
				HorizontalTitleAlignment = TextAlignment.Center,
				ContentView = new StackLayout
				{
					VerticalOptions = LayoutOptions.Fill,
					HorizontalOptions = LayoutOptions.Fill,
					Children =
					{
						_UserLoginDesc, 
						new ContentView{ HeightRequest = Preferences._Padding },
						_UserLoginBtn,
						new ContentView{ HeightRequest = Preferences._PaddingSmall },
					}
				}
			};

			// Unlink panel, which Update places directly after the login-as panel in the same
			// case.
			_UserDelete = new RxOptionContentView
			{
				BackgroundColor = RxColors.TABLE_COLOM1_COLOR,
				TitleText = Strings.DeleteUserTitle,
				TitleColor = RxColors.TABLE_COLOM2_COLOR,
				TitleTextColor = RxColors.DESKTOP_TEXT_COLOR,
				HorizontalTitleAlignment = TextAlignment.Center,
				ContentView = new StackLayout
				{
					VerticalOptions = LayoutOptions.Fill,
					HorizontalOptions = LayoutOptions.Fill,
					Children =
					{
						_UserDeleteDesc, 
						new ContentView{ HeightRequest = Preferences._Padding },
						_UserDeleteBtn,
						new ContentView{ HeightRequest = Preferences._PaddingSmall },
						
					}
				}
			};

            // These must run before the option panels below, which take _ScreensaverOptions,
            // _NightOptions and _SoundOptions as content.
            CreateOptionScreensaver();
            CreateOptionNight();
            CreateOptionSound();

            // The screensaver and night panels appear only in the layout for a patient viewed by
            // another user. The sound panel is part of both layouts that Update builds.
            _OptionScreenSaver = new RxOptionContentView
            {
                BackgroundColor = RxColors.TABLE_COLOM1_COLOR,
                TitleText = Strings.Screensaver,
                TitleColor = RxColors.TABLE_COLOM2_COLOR,
                TitleTextColor = RxColors.DESKTOP_TEXT_COLOR,
                HorizontalTitleAlignment = TextAlignment.Center,
                ContentView = _ScreensaverOptions
            };

            _OptionNight = new RxOptionContentView
            {
                BackgroundColor = RxColors.TABLE_COLOM1_COLOR,
                TitleText = Strings.NightSetting,
                TitleColor = RxColors.TABLE_COLOM2_COLOR,
                TitleTextColor = RxColors.DESKTOP_TEXT_COLOR,
                HorizontalTitleAlignment = TextAlignment.Center,
                ContentView = _NightOptions
            };

            _OptionSound = new RxOptionContentView
            {
                BackgroundColor = RxColors.TABLE_COLOM1_COLOR,
                TitleText = Strings.Geluiden,
                TitleColor = RxColors.TABLE_COLOM2_COLOR,
                TitleTextColor = RxColors.DESKTOP_TEXT_COLOR,
                HorizontalTitleAlignment = TextAlignment.Center,
                ContentView = _SoundOptions
            };

			// Starts empty, so the scroll view shows nothing until Update runs with a User.
			DesktopMainLayout = new StackLayout
			{
				Orientation = StackOrientation.Vertical,
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Start,
			};



			// The scroll view wraps DesktopMainLayout, whose children are filled in only by
			// Update, according to the kind of user.
			Content = new XLabs.Forms.Controls.ExtendedScrollView
			{
				VerticalOptions = LayoutOptions.Start,
				Content = DesktopMainLayout
			};
			_Layout = Content;

			// _User is still null here, so Update leaves the layout empty. The layout is filled
			// once the User property is assigned.
			Update();
		}

		/// <summary>
		/// Rebuilds the visible panels and refills all controls from _User inside one layout batch.
		/// Any exception is caught and written to the console, so the caller never sees it.
		/// </summary>
		public override void Update()
		{
			try
			{
                if (_User != null)
				{
                    // BatchBegin and BatchCommit bracket the panel and control changes so that
                    // they are applied as one batch.
                    BatchBegin();

                    // When a caregiver views a patient, the account e-mail is hidden, because it
                    // belongs to the caregiver and not to the patient shown.
                    if (AccountService.Instance.User.IsMantelzorger && _User.IsPatient)
                    {
                        mProfielView.SubLabelText = string.Empty;
                    }
                    else if (mProfielView != null && AccountService.Instance.Account != null)
                    {
                        mProfielView.SubLabelText = AccountService.Instance.Account.Email;
                    }

                    // Layout choice: a caregiver, or a patient viewing their own account, gets
                    // sign-out, profile, subscription and sound. A patient viewed by someone else
                    // gets login-as, unlink, profile, subscription, screensaver, night and sound.
                    // Any other user keeps whatever children the layout already had.
                    if (_User.IsMantelzorger || (_User == AccountService.Instance.User && _User.IsPatient))
					{
						if (DesktopMainLayout != null)
						{
							// Clearing before adding means repeated Update calls never duplicate
							// panels. The spacer views are new objects on each call.
							DesktopMainLayout.Children.Clear();

							DesktopMainLayout.Children.Add(_UserSignOff);
							DesktopMainLayout.Children.Add(_MijnProfiel);
							DesktopMainLayout.Children.Add(new ContentView{ HeightRequest = Preferences._Padding });
							DesktopMainLayout.Children.Add(_MijnProfielSubscription);
							DesktopMainLayout.Children.Add(new ContentView{ HeightRequest = Preferences._Padding });
							DesktopMainLayout.Children.Add(_OptionSound);
						}
					}
					else if (_User.IsPatient)
					{
						// Only this branch changes the password button's visibility.
						mChangePasswordBtn.IsVisible = false;

                        if (DesktopMainLayout != null)
                        {
                            DesktopMainLayout.Children.Clear();

                            DesktopMainLayout.Children.Add(_UserLogin);
                            DesktopMainLayout.Children.Add(_UserDelete);
                            DesktopMainLayout.Children.Add(_MijnProfiel);
                            DesktopMainLayout.Children.Add(new ContentView{ HeightRequest = Preferences._Padding });
                            DesktopMainLayout.Children.Add(_MijnProfielSubscription);
                            DesktopMainLayout.Children.Add(new ContentView{ HeightRequest = Preferences._Padding });
                            DesktopMainLayout.Children.Add(_OptionScreenSaver);
                            DesktopMainLayout.Children.Add(new ContentView{ HeightRequest = Preferences._Padding });
                            DesktopMainLayout.Children.Add(_OptionNight);
                            DesktopMainLayout.Children.Add(new ContentView{ HeightRequest = Preferences._Padding });
                            DesktopMainLayout.Children.Add(_OptionSound);
                        }


						if (_UserDeleteDesc != null)
						{
							// Formats Strings.DeleteUserDesc with FullName on every Update. It
							// always starts from the raw string rather than the label's current
							// text, so repeated calls do not stack names.
							_UserDeleteDesc.Text = string.Format(Strings.DeleteUserDesc, _User.FullName);
						}
					}

                    // Each branch always sets both the description and the send button, so a user
                    // switch cannot leave the button state from the previous user.
                    if (_User.ValidUntil > DateTime.Now)
                    {
 						// Example: a ValidUntil a month ahead takes this branch and hides the send
 						// button. One a month ago takes the expired branch and shows it. A value
 						// at or before the year-2000 cutoff once the time is cleared, such as
 						// DateTime.MinValue, falls to the last branch.
 						if (mSubscriptioncodeDesc != null)
						{
							mSubscriptioncodeDesc.Text = string.Format(Strings.SubscriptionValid, _User.ValidUntil.ToString("D", ModelData.Culture)) + "\n";
						}
						if (mSubscriptioncodeSendBtn != null)
						{
							mSubscriptioncodeSendBtn.IsVisible = false;
						}
  					}
                    else if (ModelData.ClearTimeDate(_User.ValidUntil) > new DateTime(2000, 1, 1))
                    {
						// An expired subscription keeps the send button visible so that a new code
						// can be entered, and the text shows the old end date.
						if (mSubscriptioncodeDesc != null)
						{
							mSubscriptioncodeDesc.Text = string.Format(Strings.DoSubscriptionInValid, _User.ValidUntil.ToString("D", ModelData.Culture)) + "\n";
						}
						if (mSubscriptioncodeSendBtn != null)
						{
							mSubscriptioncodeSendBtn.IsVisible = true;
						}
                    }
                    else
                    {
						// ValidUntil is still passed to the format here, even though it holds no
						// real end date in this branch.
						if (mSubscriptioncodeDesc != null)
						{
							mSubscriptioncodeDesc.Text = string.Format(Strings.DoSubscribeForFeatures, _User.ValidUntil.ToString("D", ModelData.Culture)) + "\n";
						}
						if (mSubscriptioncodeSendBtn != null)
						{
							mSubscriptioncodeSendBtn.IsVisible = true;
						}
                    }

                    // Gender is assigned twice; the second assignment repeats the first and only
                    // raises PropertyChanged again.
                    FirstName = _User.Firstname;
                    LastName = _User.Name;
                    Gender = _User.Gender;
                    Birthday = _User.Birthday;
                    Gender = _User.Gender;

                    // Runs after the fields are filled so that empty names are flagged red with a
                    // trailing " *" as soon as the view opens.
                    CheckInputValid();

                    // Sound, screensaver and night controls are refreshed from the User on every
                    // Update, so unsaved edits in those controls are lost whenever Update runs.
                    UpdateSettings();

                    BatchCommit();
                    
                    if (mProfielView != null)
                    {
                        // Set after BatchCommit, so the profile image refreshes outside the
                        // batched layout pass.
                        mProfielView.User = _User;
                    }
                }
			}
			catch (Exception e)
			{
				// Exceptions are only logged and never rethrown, so the User setter and Appear
				// carry on after a failed refresh.
				System.Console.WriteLine(e);
			}
		}

        /// <summary>
        /// Copies the User's sound, screensaver, night and speech settings into their controls,
        /// each behind a null check. Save reads the same controls back, so these fields round-trip
        /// between the pair.
        /// </summary>
        public void UpdateSettings()
        {
            if (_User != null)
            {
                if (mAlarmSounds != null)
                    mAlarmSounds.Picker.SelectedIndex = _User.SettingAlarmSound;
                if (mContactSounds != null)
                    mContactSounds.Picker.SelectedIndex = _User.SettingContactSound;
                if (mChatSounds != null)
                    mChatSounds.Picker.SelectedIndex = _User.SettingChatSound;

                // The stored index selects the picker item by position: 0 is the first item added
                // in CreateOptionScreensaver.
                if (mToScreensaverTime != null)
                    mToScreensaverTime.Picker.SelectedIndex = _User.SettingToScreensaverTime;

			    if (mStartNightTime != null)
				    mStartNightTime.Picker.Time = _User.SettingStartNightTime;
			    if (mEndNightTime != null)
				    mEndNightTime.Picker.Time = _User.SettingEndNightTime;
                if (mNooitNightmode != null)
                    mNooitNightmode.IsSelected = _User.SettingNooitNightTime;

                // Integer volumes from the User become slider values. Save later truncates the
                // slider value back to int.
                if (mAlarmVolume != null)
                    mAlarmVolume.Value = _User.SettingAlarmVolume;
                if (mContactVolume != null)
                    mContactVolume.Value = _User.SettingContactVolume;
                if (mChatVolume != null)
                    mChatVolume.Value = _User.SettingChatVolume;
                if (mGameVolume != null)
                    mGameVolume.Value = _User.SettingGameVolume;

                if (_SwitchMoments != null)
                    _SwitchMoments.Value = _User.SettingScreensaverMomentsOn;
                if (_SwitchAppointments != null)
                    _SwitchAppointments.Value = _User.SettingScreensaverAppointmentsOn;
                if (_SwitchSpeech != null)
                    _SwitchSpeech.Value = _User.SettingSpeechOn;
            }
        }

		/// <summary>
		/// Reattaches the scroll view that Disappear removed and refreshes it from the User, so
		/// values changed while the view was hidden show on return.
		/// </summary>
		public override void Appear()
		{
            Content = _Layout;
            Update();
		}

        public override void Disappear()
        {
            // Dropping Content detaches the view tree when the view is hidden; Appear puts it
            // back.
            Content = null;

            base.Disappear();
        }

		/// <summary>
		/// Copies each control value that differs from the User into the User and returns true if
		/// at least one field changed. Returns false without touching anything when no User is set.
		/// </summary>
		public override bool Save()
		{
			bool hasChanged = false;

            // Without a User, nothing is compared and nothing is stamped.
            if (_User == null)
                return false;

            // Example: the alarm picker at index 2 with a stored SettingAlarmSound of 0 stores 2
            // and sets hasChanged, while equal values leave the User untouched. The same
            // compare-and-copy pattern repeats for each control below.
            if (mAlarmSounds != null && mAlarmSounds.Picker != null)
			{
				if (mAlarmSounds.Picker.SelectedIndex != _User.SettingAlarmSound)
				{
					_User.SettingAlarmSound = mAlarmSounds.Picker.SelectedIndex;
					hasChanged = true;
				}
			}
            if (mContactSounds != null && mContactSounds.Picker != null)
			{
				if (mContactSounds.Picker.SelectedIndex != _User.SettingContactSound)
				{
					_User.SettingContactSound = mContactSounds.Picker.SelectedIndex;
					hasChanged = true;
				}
			}
            if (mChatSounds != null && mChatSounds.Picker != null)
			{
				if (mChatSounds.Picker.SelectedIndex != _User.SettingChatSound)
				{
					_User.SettingChatSound = mChatSounds.Picker.SelectedIndex;
					hasChanged = true;
				}
			}

			// The screensaver picker stores its index, so the third item added in
			// CreateOptionScreensaver is saved as 2.
			if (mToScreensaverTime != null && mToScreensaverTime.Picker != null)
			{
				if (mToScreensaverTime.Picker.SelectedIndex != _User.SettingToScreensaverTime)
				{
					_User.SettingToScreensaverTime = mToScreensaverTime.Picker.SelectedIndex;
					hasChanged = true;
				}
			}

			// TimeSpan values compare exactly, so a picker at 22:00 against a stored 22:00:30
			// counts as a change.
			if (mStartNightTime != null && mStartNightTime.Picker != null)
			{
				if (mStartNightTime.Picker.Time != _User.SettingStartNightTime)
				{
					_User.SettingStartNightTime = mStartNightTime.Picker.Time;
					hasChanged = true;
				}
			}
			if (mEndNightTime != null && mEndNightTime.Picker != null)
			{
				if (mEndNightTime.Picker.Time != _User.SettingEndNightTime)
				{
					_User.SettingEndNightTime = mEndNightTime.Picker.Time;
					hasChanged = true;
				}
			}
			if (mNooitNightmode != null)
			{
				if (mNooitNightmode.IsSelected != _User.SettingNooitNightTime)
				{
					_User.SettingNooitNightTime = mNooitNightmode.IsSelected;
					hasChanged = true;
				}
			}

            // The slider value is a double and is truncated to int when stored, so 57.9 is saved
            // as 57. Because the comparison uses the double, a fractional slider value compares as
            // changed on every Save even when the truncated value is the same.
            if (mAlarmVolume != null)
            {
                if (mAlarmVolume.Value != _User.SettingAlarmVolume)
                {
                    _User.SettingAlarmVolume = (int)mAlarmVolume.Value;
                    hasChanged = true;
                }
            }
            if (mContactVolume != null)
            {
                if (mContactVolume.Value != _User.SettingContactVolume)
                {
                    _User.SettingContactVolume = (int)mContactVolume.Value;
                    hasChanged = true;
                }
            }
            if (mChatVolume != null)
            {
                if (mChatVolume.Value != _User.SettingChatVolume)
                {
                    _User.SettingChatVolume = (int)mChatVolume.Value;
                    hasChanged = true;
                }
            }
            if (mGameVolume != null)
            {
                if (mGameVolume.Value != _User.SettingGameVolume)
                {
                    _User.SettingGameVolume = (int)mGameVolume.Value;
                    hasChanged = true;
                }
            }

            // Switch values are bools and are copied when they differ. A switch that
            // OnMomentsSwitch or OnAppointmentSwitch turned back on is saved in that state.
            if (_SwitchMoments != null)
            {
                if (_SwitchMoments.Value != _User.SettingScreensaverMomentsOn)
                {
                    _User.SettingScreensaverMomentsOn = _SwitchMoments.Value;
                    hasChanged = true;
                }
            }

            if (_SwitchAppointments != null)
            {
                if (_SwitchAppointments.Value != _User.SettingScreensaverAppointmentsOn)
                {
                    _User.SettingScreensaverAppointmentsOn = _SwitchAppointments.Value;
                    hasChanged = true;
                }
            }

            if (_SwitchSpeech != null)
            {
                if (_SwitchSpeech.Value != _User.SettingSpeechOn)
                {
                    _User.SettingSpeechOn = _SwitchSpeech.Value;
                    hasChanged = true;
                }
            }

            // Throws if _User.Firstname or _User.Name is null, because CompareTo is called on the
            // User's value.
            if (_User.Firstname.CompareTo(FirstName) != 0)
            {
                _User.Firstname = FirstName;
                hasChanged = true;
            }

            if (_User.Name.CompareTo(LastName) != 0)
            {
                _User.Name = LastName;
                hasChanged = true;
            }

            // While the date picker is shown this compares the picker date. When the picker is
            // absent, Birthday returns DateTime.MinValue and overwrites the User's birthday.
            if (Birthday.CompareTo(_User.Birthday) != 0)
            {
                _User.Birthday = Birthday;
                hasChanged = true;
            }

            // With no gender picker the getter returns "M", so Save would then set a stored "V" to
            // "M".
            if (Gender.CompareTo(_User.Gender) != 0)
            {
                _User.Gender = Gender;
                hasChanged = true;
            }

			// Platform and culture are only stamped on the signed-in user's own record and never
			// on a patient edited by a caregiver. This does not set hasChanged.
			if (_User == AccountService.Instance.User)
			{
				_User.Platform = Device.OS.ToString();
				_User.Culture = ModelData.Culture.EnglishName;
			}

            // Only the in-memory User is changed; nothing in Save sends it anywhere.
            return hasChanged;
		}


        ////////////////////////////////////////////////////////////////
        // METHODS /////////////////////////////////////////////////////
        ////////////////////////////////////////////////////////////////

        private async Task<bool> SignIn(string pUserId)
        {
            // Returns whatever LoginByUserId reports for the given id.
            bool result = await AccountService.Instance.LoginByUserId(pUserId);
            return result;
        }

        /// <summary>
        /// Requests a confirmation code for the account e-mail and opens the password page only
        /// when the server returns a non-empty result. This is async void, so exceptions are not
        /// observed by the caller.
        /// </summary>
        private async void Async_EditPassword()
        {
            // Touch restarts the screensaver timer once here, whereas most other button handlers
            // Block it for their whole run.
            ScreensaverPage.Touch();
            if (!App.Instance.CheckInternet())
                return;

            // The loading dialog has no text here and is hidden before either alert.
            UserDialogs.Instance.ShowLoading();

            // The account e-mail is kept in the static ModelData._LastEnteredEmail and used both
            // for the request and for the two alert texts.
            ModelData._LastEnteredEmail = AccountService.Instance.Account.Email;

            string result = await AccountService.Instance.RequestConfirmcode(ModelData._LastEnteredEmail);

            UserDialogs.Instance.HideLoading();

            // An empty or null result from RequestConfirmcode is treated as an unknown user; any
            // non-empty string counts as success.
            if (string.IsNullOrEmpty(result))
            {
                await UserDialogs.Instance.AlertAsync(string.Format(Strings.ErrorInvalidUser, ModelData._LastEnteredEmail), Strings.ErrorTitle, Strings.OK);
            }
            else
            {
                await UserDialogs.Instance.AlertAsync(string.Format(Strings.ConfirmCodeReceivedDlgDescription, ModelData._LastEnteredEmail), Strings.ConfirmCodeReceivedDlgTitle, Strings.OK);

				// Pushes the password page onto this view's own Navigation, only after the
				// confirmation alert has been dismissed.
				await Navigation.PushAsync(new MobileWachtwoordPage());
            }
        }

        /// <summary>
        /// Builds the sound grid: the speech switch, three sound pickers each with a volume slider
        /// and a play toggle, and a game volume slider with its own toggle. The pickers are created
        /// disabled, like the profile pickers.
        /// </summary>
        private void CreateOptionSound()
        {
            mAlarmSounds = new RxLabelPicker
			{
                IsEnabled = false,
				Text = Strings.AlarmSounds,
				TextColor = RxColors.DESKTOP_TEXT_COLOR,
				FontFamily = "DIN-Medium",
				FontSize = RxFonts.FontsizeMPlus,
				Orientation = XLabs.Enums.ImageOrientation.ImageOnBottom,
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Start,
                OnIndexChanged = OnAlarmSoundsChangedEvent,
                OnUnfocussed = OnAlarmUnfocussedEvent,
            };
            // Four alarm items give stored indexes 0 to 3, matching the cases in
            // OnAlarmSoundsChangedEvent.
            mAlarmSounds.Picker.Items.Add(Strings.AlarmGeluid1);
            mAlarmSounds.Picker.Items.Add(Strings.AlarmGeluid2);
            mAlarmSounds.Picker.Items.Add(Strings.AlarmGeluid3);
            mAlarmSounds.Picker.Items.Add(Strings.AlarmGeluid4);
            mAlarmSounds.Picker.SelectedIndex = 0;


            mContactSounds = new RxLabelPicker
            {
                IsEnabled = false,
                Text = Strings.ContactSounds,
                TextColor = RxColors.DESKTOP_TEXT_COLOR,
                FontFamily = "DIN-Medium",
                FontSize = RxFonts.FontsizeMPlus,
                Orientation = XLabs.Enums.ImageOrientation.ImageOnBottom,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Start,
                OnIndexChanged = OnContactSoundsChangedEvent,
                OnUnfocussed = OnContactUnfocussedEvent,
            };
			// The contact and chat pickers each have three items, so their stored indexes range
			// from 0 to 2.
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
					FontSize = RxFonts.FontsizeMPlus,
					Orientation = XLabs.Enums.ImageOrientation.ImageOnBottom,
					HorizontalOptions = LayoutOptions.Fill,
					VerticalOptions = LayoutOptions.Start,
					OnIndexChanged = OnChatSoundsChangedEvent,
					OnUnfocussed = OnChatUnfocussedEvent,
			};
            mChatSounds.Picker.Items.Add(Strings.ChatGeluid1);
            mChatSounds.Picker.Items.Add(Strings.ChatGeluid2);
            mChatSounds.Picker.Items.Add(Strings.ChatGeluid3);
            mChatSounds.Picker.SelectedIndex = 0;


            // The label starts as "100" to match the start value. Each slider command shows the
            // truncated value, for example 42.7 as "42", and applies it at once to the User's
            // alarm volume through RxSoundSystem, before any Save.
            mAlarmVolume = new RxLabelSlider
			{
                Text = "100",
                TextColor = RxColors.DESKTOP_TEXT_COLOR,
				FontFamily = "DIN-Regular",
				FontSize = RxFonts.FontsizeMPlus,
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Start,
				Minimum = 0.0f,
				Maximum = 100.0f,
				Value = 100.0f,
				Source = "icvolume.png",
                Orientation = XLabs.Enums.ImageOrientation.ImageToLeft,
                Command = new Command((o) => 
				{
					ScreensaverPage.Touch();
					mAlarmVolume.Text = ((int)mAlarmVolume.Value).ToString();
					RxSoundSystem.SetVolumeAlarmSound(_User, (int)mAlarmVolume.Value);
				})
			};


			mContactVolume = new RxLabelSlider
			{
                Text = "100",
                TextColor = RxColors.DESKTOP_TEXT_COLOR,
				FontFamily = "DIN-Regular",
				FontSize = RxFonts.FontsizeMPlus,
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Start,
				Minimum = 0.0f,
				Maximum = 100.0f,
				Value = 100.0f,
				Source = "icvolume.png",
                Orientation = XLabs.Enums.ImageOrientation.ImageToLeft,
                Command = new Command((o) =>
                {
					ScreensaverPage.Touch();
					mContactVolume.Text = ((int)mContactVolume.Value).ToString();
					RxSoundSystem.SetVolumeCallSound(_User, (int)mContactVolume.Value);
                })
			};


			mChatVolume = new RxLabelSlider
			{
                Text = "100",
                TextColor = RxColors.DESKTOP_TEXT_COLOR,
				FontFamily = "DIN-Regular",
				FontSize = RxFonts.FontsizeMPlus,
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Start,
				Minimum = 0.0f,
				Maximum = 100.0f,
				Value = 100.0f,
				Source = "icvolume.png",
                Orientation = XLabs.Enums.ImageOrientation.ImageToLeft,
                Command = new Command((o) => 
                {
					ScreensaverPage.Touch();
					mChatVolume.Text = ((int)mChatVolume.Value).ToString();
					RxSoundSystem.SetVolumeChatSound(_User, (int)mChatVolume.Value);
                })
			};

			// Plain label for the game row, which has a slider but no sound picker.
			var lbl = new Label
			{
                Text = Strings.GameSounds, 
                TextColor = RxColors.DESKTOP_TEXT_COLOR,
				FontFamily = "DIN-Medium",
				FontSize = RxFonts.FontsizeMPlus,
				HorizontalTextAlignment = TextAlignment.Start,
				VerticalTextAlignment = TextAlignment.Center,
				HorizontalOptions = LayoutOptions.StartAndExpand
			};

			mGameVolume = new RxLabelSlider
			{
                Text = "100",
                TextColor = RxColors.DESKTOP_TEXT_COLOR,
				FontFamily = "DIN-Regular",
				FontSize = RxFonts.FontsizeMPlus,
				VerticalOptions = LayoutOptions.Start,
				Source = "icvolume.png",
				Minimum = 0.0f,
				Maximum = 100.0f,
				Value = 100.0f,
                Orientation = XLabs.Enums.ImageOrientation.ImageToLeft,
                Command = new Command((o) => 
				{
					ScreensaverPage.Touch();
					mGameVolume.Text = ((int)mGameVolume.Value).ToString();
					RxSoundSystem.SetVolumeGameWinSound(_User, (int)mGameVolume.Value);
				})
			};

            // Shared scaled size for the four play toggle images.
            double ts = ModelSettings.ScaleUniform(80);
            // Each tap first flips IsSelected, then plays if the toggle became selected or stops
            // if it became unselected, so the icon and the sound change together.
            mPlayAlarm = new RxToggleImage2 
			{
				BackgroundColor = Color.Transparent,
				NormalImage = RxImageSource.FromFile("icPlay"),
				SelectedImage = RxImageSource.FromFile("icStop"),
				IsSelected = false,
				ImageWidthRequest = ts,
				ImageHeightRequest = ts,
				HorizontalTextAlignment = TextAlignment.Center,
				VerticalTextAlignment = TextAlignment.End,
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Center,
				NoLabelMode = true,
				Command = new Command((o) => 
				{
					ScreensaverPage.Touch();
					mPlayAlarm.IsSelected = !mPlayAlarm.IsSelected;
					if (mPlayAlarm.IsSelected)
						RxSoundSystem.PlayAlarmSound(_User);
					else
						RxSoundSystem.StopAlarmSound(_User);
				})
			};

         	mPlayContact = new RxToggleImage2 
			{
				BackgroundColor = Color.Transparent,
				NormalImage = RxImageSource.FromFile("icPlay"),
				SelectedImage = RxImageSource.FromFile("icStop"),
				IsSelected = false,
				ImageWidthRequest = ts,
				ImageHeightRequest = ts,
				HorizontalTextAlignment = TextAlignment.Center,
				VerticalTextAlignment = TextAlignment.End,
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Center,
				NoLabelMode = true,
				Command = new Command((o) => 
				{
					// Here the screensaver is touched after the flip instead of before; the result
					// is the same.
					mPlayContact.IsSelected = !mPlayContact.IsSelected;
					ScreensaverPage.Touch();
					if (mPlayContact.IsSelected)
						RxSoundSystem.PlayCallSound(_User);
					else
						RxSoundSystem.StopCallSound(_User);
				})
			};

    		mPlayChat = new RxToggleImage2 
			{
				BackgroundColor = Color.Transparent,
				NormalImage = RxImageSource.FromFile("icPlay"),
				SelectedImage = RxImageSource.FromFile("icStop"),
				IsSelected = false,
				ImageWidthRequest = ts,
				ImageHeightRequest = ts,
				HorizontalTextAlignment = TextAlignment.Center,
				VerticalTextAlignment = TextAlignment.End,
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Center,
				NoLabelMode = true,
				Command = new Command((o) => 
				{
					ScreensaverPage.Touch();
					mPlayChat.IsSelected = !mPlayChat.IsSelected;
					if (mPlayChat.IsSelected)
						RxSoundSystem.PlayChatSound(_User);
					else
						RxSoundSystem.StopChatSound(_User);
				})
			};

   			mPlayGame = new RxToggleImage2 
			{
				BackgroundColor = Color.Transparent,
				NormalImage = RxImageSource.FromFile("icPlay"),
				SelectedImage = RxImageSource.FromFile("icStop"),
				IsSelected = false,
				ImageWidthRequest = ts,
				ImageHeightRequest = ts,
				HorizontalTextAlignment = TextAlignment.Center,
				VerticalTextAlignment = TextAlignment.End,
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Center,
				NoLabelMode = true,
				Command = new Command((o) => 
				{
					ScreensaverPage.Touch();
					mPlayGame.IsSelected = !mPlayGame.IsSelected;
					if (mPlayGame.IsSelected)
						RxSoundSystem.PlayGameWinSound(_User);
					else
						RxSoundSystem.StopGameWinSound(_User);
				})
			};


			// Five auto-height rows and two star columns in a 4 to 1 ratio. On 500 units of width,
			// column 0 gets 400 and column 1 gets 100.
			_SoundOptions = new Grid
			{
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Start,
				ColumnSpacing = 0,
				RowSpacing = 1,
				Padding = new Thickness(0, 1),
				RowDefinitions = 
				{
					new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
					new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
					new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
					new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
					new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
				},
				ColumnDefinitions =
				{
					new ColumnDefinition { Width = new GridLength(4, GridUnitType.Star) },
					new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
				}
			};


			// Both colours are the same value, so every option row shares one background.
			Color optionOneBackgroundColor = RxColors.DESKTOP_WINDOW3_COLOR;
			Color optionTwoBackgroundColor = RxColors.DESKTOP_WINDOW3_COLOR;
			// Padding used by each row's stack, the same size on the horizontal and the vertical
			// sides.
			Thickness pad = new Thickness(Preferences._Padding, Preferences._Padding);

            // The speech switch starts true like the screensaver switches, and it is the only
            // sound option without a play toggle.
            _SwitchSpeech = new RxLabelSwitch
            {
                BackgroundColor = optionTwoBackgroundColor,
                Text = Strings.SwitchSpeech,
                TextColor = RxColors.DESKTOP_TEXT_COLOR, 
                FontFamily = "DIN-Medium", 
                FontSize = RxFonts.FontsizeMPlus,
                HeightRequest = Preferences._MobileOptionButtonsHeight,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Start,
                Value = true,
                Orientation = XLabs.Enums.ImageOrientation.ImageToRight,
                OnChanged = OnSpeechSwitch
            };

            // Speech spans both columns in row 0. Rows 1 to 4 each hold a full-width background,
            // the options in column 0 and a play button in column 1, with column 0 four times
            // wider than column 1.
            _SoundOptions.Children.Add(_SwitchSpeech, 0, 2, 0, 1);

			ContentView contentOptionOne = new ContentView 
			{ 
				BackgroundColor = optionOneBackgroundColor, 
				HorizontalOptions = LayoutOptions.Fill, 
				VerticalOptions = LayoutOptions.Fill 
			};
            StackLayout option1 = new StackLayout 
			{ 
				Padding = pad, 
				Orientation = StackOrientation.Vertical, 
				HorizontalOptions = LayoutOptions.Fill,
				Children = 
				{  
                    mAlarmSounds, 
                    mAlarmVolume, 
				}
			};
             // Add(view, left, right, top, bottom) spans from column 0 up to but not including
             // column 2, in row 1, so the background covers the whole row. It is added before the
             // row content because later grid children are drawn above earlier ones.
             _SoundOptions.Children.Add(contentOptionOne, 0, 2, 1, 2);
			// Add(view, column, row) puts the options in column 0 and the play toggle in column 1
			// of the same row.
			_SoundOptions.Children.Add(option1, 0, 1);     
			_SoundOptions.Children.Add(mPlayAlarm, 1, 1);      

			ContentView contentOptionTwo = new ContentView 
			{ 
				BackgroundColor = optionTwoBackgroundColor, 
				HorizontalOptions = LayoutOptions.Fill, 
				VerticalOptions = LayoutOptions.Fill 
			};
            StackLayout option2 = new StackLayout 
			{ 
				Padding = pad, 
				Orientation = StackOrientation.Vertical, 
				HorizontalOptions = LayoutOptions.Fill, 
				Children = 
				{  
					mContactSounds, 
					mContactVolume, 
                } 
			};
			// Row 2 repeats the row 1 layout for contact sounds.
			_SoundOptions.Children.Add(contentOptionTwo, 0, 2, 2, 3);
            _SoundOptions.Children.Add(option2, 0, 2);      
            _SoundOptions.Children.Add(mPlayContact, 1, 2);

			ContentView contentOptionSix = new ContentView 
			{ 
                BackgroundColor = optionOneBackgroundColor,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill 
			};
            StackLayout optionSeven = new StackLayout 
			{ 
				Padding = pad, 
				Orientation = StackOrientation.Vertical, 
				HorizontalOptions = LayoutOptions.Fill, 
				Children = 
				{ 
					mChatSounds, 
                    mChatVolume
				} 
			};
			// Row 3 repeats the layout for chat sounds.
			_SoundOptions.Children.Add(contentOptionSix, 0, 2, 3, 4);
            _SoundOptions.Children.Add(optionSeven, 0, 3);     
            _SoundOptions.Children.Add(mPlayChat, 1, 3);     

			ContentView contentOptionSeven = new ContentView 
			{ 
				BackgroundColor = optionTwoBackgroundColor, 
				HorizontalOptions = LayoutOptions.Fill, 
				VerticalOptions = LayoutOptions.Fill 
			};
            StackLayout optionEight = new StackLayout 
			{ 
				Padding = pad, 
				Orientation = StackOrientation.Vertical, 
                HorizontalOptions = LayoutOptions.Fill,
				Children = 
				{ 
					lbl, 
					mGameVolume,
				} 
			};
			// Row 4 holds the game volume, with the label in place of a picker.
			_SoundOptions.Children.Add(contentOptionSeven, 0, 2, 4, 5);
            _SoundOptions.Children.Add(optionEight, 0, 4);     
            _SoundOptions.Children.Add(mPlayGame, 1, 4);
        }

        /// <summary>
        /// Builds the screensaver panel: an idle-time picker, a heading and the two content
        /// switches, stacked vertically.
        /// </summary>
        private void CreateOptionScreensaver()
        {
			// Created disabled. UpdateSettings sets its index and Save reads it back.
			mToScreensaverTime = new RxLabelPicker
			{
                IsEnabled = false,
				Text = Strings.ToScreensaver,
				TextColor = RxColors.DESKTOP_TEXT_COLOR,
				FontFamily = "DIN-Medium",
				FontSize = RxFonts.FontsizeMPlus,
				Orientation = XLabs.Enums.ImageOrientation.ImageOnBottom,
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Start,
                OnIndexChanged = OnToScreensaveTimeChangedEvent,
			};
            ScreensaverPage.Touch();
			// The item order defines the stored SettingToScreensaverTime index: 0 is Nooit, then 5
			// minutes, 30 minutes and 1 hour.
			mToScreensaverTime.Picker.Items.Add(ModelData.ConvertToTypeName(TTimeToScreensaverType.Nooit));
            mToScreensaverTime.Picker.Items.Add(ModelData.ConvertToTypeName(TTimeToScreensaverType.Na_5_min));
            mToScreensaverTime.Picker.Items.Add(ModelData.ConvertToTypeName(TTimeToScreensaverType.Na_30_min));
			mToScreensaverTime.Picker.Items.Add(ModelData.ConvertToTypeName(TTimeToScreensaverType.Na_1_uur));
            mToScreensaverTime.Picker.SelectedIndex = 0;


			// The leading newline adds a blank line above the heading.
			Label lbl = new Label
			{
                Text = "\n" + Strings.ScreensaverItemsTitle, 
                TextColor = RxColors.DESKTOP_TEXT_COLOR,
				FontFamily = "DIN-Medium",
				FontSize = RxFonts.FontsizeMPlus,
				VerticalTextAlignment = TextAlignment.Center,
				HorizontalTextAlignment = TextAlignment.Start,
				HorizontalOptions = LayoutOptions.StartAndExpand
			};


			// Both switches start true until UpdateSettings applies the User values.
			_SwitchMoments = new RxLabelSwitch
			{
                Text = Strings.SwitchMoments,
                TextColor = RxColors.DESKTOP_TEXT_COLOR,
				FontFamily = "DIN-Regular",
				FontSize = RxFonts.FontsizeMPlus,
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Start,
				Value = true,
                Orientation = XLabs.Enums.ImageOrientation.ImageToRight,
                OnChanged = OnMomentsSwitch,
            }; 


            _SwitchAppointments = new RxLabelSwitch
            {
                Text = Strings.SwitchAppointments,
                TextColor = RxColors.DESKTOP_TEXT_COLOR,
                FontFamily = "DIN-Regular",
                FontSize = RxFonts.FontsizeMPlus,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Start,
                Value = true,
                Orientation = XLabs.Enums.ImageOrientation.ImageToRight,
                OnChanged = OnAppointmentSwitch,
            }; 


			// Assigned to _ScreensaverOptions only after all its children are added, for use by
			// the outer panel built in the constructor.
			StackLayout layout = new StackLayout ();
            layout.Children.Add(mToScreensaverTime);
            layout.Children.Add(lbl);
            layout.Children.Add(_SwitchMoments);
            layout.Children.Add(_SwitchAppointments);
            _ScreensaverOptions = layout;
        }

        private void CreateOptionNight()
        {
            // The defaults are the next whole hour and the hour after it. At 14:35 the window is
            // 15:00 to 16:00; at 23:10 AddHours wraps the hour to 0, giving 00:00 to 01:00.
            // UpdateSettings then replaces both with the User values.
            mStartNightTime = new RxLabelTimePicker
            {
                Text = Strings.SettingFrom,
                Time = new TimeSpan(DateTime.Now.AddHours(1).Hour, 0, 0),
                TextColor = RxColors.DESKTOP_TEXT_COLOR,
                FontFamily = "DIN-Regular",
                FontSize = RxFonts.FontsizeMPlus,
                Orientation = XLabs.Enums.ImageOrientation.ImageToRight,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Start,
            };
            mEndNightTime = new RxLabelTimePicker
            {
                Text = Strings.SettingTo,
                Time = new TimeSpan(DateTime.Now.AddHours(2).Hour, 0, 0),
                TextColor = RxColors.DESKTOP_TEXT_COLOR,
                FontFamily = "DIN-Regular",
                FontSize = RxFonts.FontsizeMPlus,
                Orientation = XLabs.Enums.ImageOrientation.ImageToRight,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Start,
            };

            double rs = ModelSettings.ScaleUniform(32);
            double ys = ModelSettings.ScaleY(40);
            // The toggle's height is a scaled 32, its image and text heights use a scaled Y of 40,
            // and its width is a scaled X of 140.
            mNooitNightmode = new RxToggleImage
			{
				NormalImage = RxImageSource.FromFile("ToggleNormal"),
				SelectedImage = RxImageSource.FromFile("ToggleSelect"),
				HorizontalOptions = LayoutOptions.Start,
				VerticalOptions = LayoutOptions.Center,
                WidthRequest = ModelSettings.ScaleX(140),
                HeightRequest = rs,
				ImageHeightRequest = ys,
				ImageOrientation = XLabs.Enums.ImageOrientation.ImageToLeft,
                Text = Strings.ScreensaverNooit,
				NormalTextColor = RxColors.DESKTOP_TEXT_COLOR,
				BackgroundColor = Color.Transparent,
				SelectedTextColor = RxColors.DESKTOP_TEXT_COLOR,
				FontFamily = "DIN-Regular",
				FontSize = RxFonts.FontsizeMPlus,
				TextHeightRequest = ys,
				HorizontalTextAlignment = TextAlignment.Start,
				VerticalTextAlignment = TextAlignment.Center,
				Command = new Command((o) =>
                {
					// A tap only flips the visual state; the value reaches the User through Save.
					ScreensaverPage.Touch();
					mNooitNightmode.IsSelected = !mNooitNightmode.IsSelected;
				}),
				IsSelected = false
			};


			// A heading, then a row with the start time, end time and toggle, then a wrapping
			// description.
			StackLayout layout = new StackLayout 
            {
                Orientation = StackOrientation.Vertical,
                Children = 
				{ 
					new Label
				    {
                        Text = Strings.AutoNightMode, 
				        TextColor = RxColors.DESKTOP_TEXT_COLOR,
				        FontFamily = "DIN-Medium",
				        FontSize = RxFonts.FontsizeMPlus,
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
				        FontSize = RxFonts.FontsizeMPlus,
				        VerticalTextAlignment = TextAlignment.Center,
						LineBreakMode = LineBreakMode.WordWrap
                    },
                } 
			};

			_NightOptions = layout;
        }

        /// <summary>
        /// Plays a preview of the chosen alarm sample at the current alarm slider volume; for
        /// example, a slider at 60 plays at 60f. Stop is called before each Play.
        /// </summary>
        private void OnAlarmSoundsChangedEvent(int pIndex)
        {
            ScreensaverPage.Touch();

			// The sample plays only while the picker has focus, so programmatic index changes from
			// UpdateSettings make no sound. Indexes 0 to 3 match the four items added in
			// CreateOptionSound.
			if (mAlarmSounds != null && mAlarmSounds.Picker != null && mAlarmSounds.Picker.IsFocused)
			{
				switch (pIndex)
				{
					case 0:
					RxSoundSystem.Stop();
					RxSoundSystem.Play("sndalarm1", (float)mAlarmVolume.Value);
					break;
					case 1:
					RxSoundSystem.Stop();
					RxSoundSystem.Play("sndalarm2", (float)mAlarmVolume.Value);
					break;
					case 2:
					RxSoundSystem.Stop();
					RxSoundSystem.Play("sndalarm3", (float)mAlarmVolume.Value);
					break;
					case 3:
					RxSoundSystem.Stop();
					RxSoundSystem.Play("sndalarm4", (float)mAlarmVolume.Value);
					break;
				}
			}
        }

        private void OnAlarmUnfocussedEvent(int pIndex)
        {
            ScreensaverPage.Touch();

            // Only on iOS does leaving the picker stop the preview sound.
            if (Preferences._IOS)
            {
                RxSoundSystem.Stop();
            }
        }

		/// <summary>
		/// Same preview pattern for the three call samples, using the contact volume slider.
		/// </summary>
		private void OnContactSoundsChangedEvent(int pIndex)
		{
			ScreensaverPage.Touch();

			if (mContactSounds != null && mContactSounds.Picker != null && mContactSounds.Picker.IsFocused)
			{
				switch (pIndex)
				{
				case 0:
					RxSoundSystem.Stop();
					RxSoundSystem.Play("sndcall1", (float)mContactVolume.Value);
					break;
				case 1:
					RxSoundSystem.Stop();
					RxSoundSystem.Play("sndcall2", (float)mContactVolume.Value);
					break;
				case 2:
					RxSoundSystem.Stop();
					RxSoundSystem.Play("sndcall3", (float)mContactVolume.Value);
					break;
				}
			}
		}

		/// <summary>
		/// Same iOS-only stop as for the alarm picker.
		/// </summary>
		private void OnContactUnfocussedEvent(int pIndex)
		{
			ScreensaverPage.Touch();

			if (Preferences._IOS)
			{
				RxSoundSystem.Stop();
			}
		}

		/// <summary>
		/// Same preview pattern for the three chat samples, using the chat volume slider.
		/// </summary>
		private void OnChatSoundsChangedEvent(int pIndex)
		{
			ScreensaverPage.Touch();

			if (mChatSounds != null && mChatSounds.Picker != null && mChatSounds.Picker.IsFocused)
			{
				switch (pIndex)
				{
				case 0:
					RxSoundSystem.Stop();
					RxSoundSystem.Play("sndchat1", (float)mChatVolume.Value);
					break;
				case 1:
					RxSoundSystem.Stop();
					RxSoundSystem.Play("sndchat2", (float)mChatVolume.Value);
					break;
				case 2:
					RxSoundSystem.Stop();
					RxSoundSystem.Play("sndchat3", (float)mChatVolume.Value);
					break;
				}
			}
		}

		private void OnChatUnfocussedEvent(int pIndex)
		{
			ScreensaverPage.Touch();

			if (Preferences._IOS)
			{
				RxSoundSystem.Stop();
			}
		}

        /// <summary>
        /// Only restarts the screensaver timer; Save stores the new index.
        /// </summary>
        private void OnToScreensaveTimeChangedEvent(int pIndex)
        {
            ScreensaverPage.Touch();
        }

		private void OnMomentsSwitch(bool pBool)
		{
			ScreensaverPage.Touch();

            // At least one screensaver source stays on: switching one off while the other is off
            // turns the other back on.
            if (!pBool && !_SwitchAppointments.Value)
			    _SwitchAppointments.Value = true;
		}

		/// <summary>
		/// Mirrors OnMomentsSwitch: turning appointments off while moments is off turns moments
		/// back on.
		/// </summary>
		private void OnAppointmentSwitch(bool pBool)
		{
			ScreensaverPage.Touch();

            if (!pBool && !_SwitchMoments.Value)
			    _SwitchMoments.Value = true;
		}

		/// <summary>
		/// Only restarts the screensaver timer; Save stores the switch value.
		/// </summary>
		private void OnSpeechSwitch(bool pBool)
		{
			ScreensaverPage.Touch();
		}
    }
}
