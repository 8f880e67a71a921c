/*
 * Builds the profile part of the registration page as a two-column grid. The left column holds the
 * profile photo tile and the first and last name entries, and the right column holds birthday and
 * gender pickers that cannot be edited. Update copies the current user from
 * AccountService.Instance into the controls. SaveUser writes back only the fields that differ and,
 * if any changed, sends them to the server and reloads the view. Two command lambdas handle
 * redeeming a subscription code and choosing a new profile photo, and both block the screensaver
 * while they wait on dialogs or the server.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.IO;
using Xamarin.Forms;
using XLabs.Platform.Device;
using XLabs.Ioc;
using XLabs.Forms.Controls;
using XLabs.Enums;
using Acr.UserDialogs;
using Media.Plugin.Abstractions;
using Newtonsoft.Json;

namespace Dementia
{
	/// <summary>
	/// Plugs into RegistrerenPageView through its Update, Appear and Disappear overrides. Appear
	/// reloads from the account service every time the page is shown.
	/// </summary>
	internal class RegistrerenViewGegevens : RegistrerenPageView
	{
		/// <summary>
		/// Tile showing the user's picture and email. Its Command receives the tile itself as
		/// CommandParameter, so the photo handler can redraw it afterwards.
		/// </summary>
		private RxLabelProfiel mProfielView;
		private RxLabelEntry mEntryFirstName = null;
		private RxLabelEntry mEntryLastName = null;
		private RxLabelDatePicker mEntryDayOfBirth = null;
		private RxLabelPicker mGenderSwitch = null;
		private RxLabelEntry mEntrySubscriptioncode;

		private RxOptionContentView _MijnProfiel;
		private RxOptionContentView _MijnProfielOverig;
		private RxOptionContentView _MijnProfielSubscription;
        
        /// <summary>
        /// Update sets this label's text and the send button's visibility from the user's
        /// ValidUntil date.
        /// </summary>
        private Label mSubscriptioncodeDesc;
        private Button mSubscriptioncodeSendBtn;


		public RegistrerenViewGegevens()
		{
            mSubscriptioncodeDesc = new Label
            {
				Text = String.Empty,
                TextColor = RxColors.DESKTOP_TEXT_COLOR,
				FontFamily = "DIN-Regular",
				FontSize = RxFonts.FontsizeM,
				HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Start,
				HorizontalOptions = LayoutOptions.StartAndExpand
			};
			mSubscriptioncodeSendBtn = new Button
            {
                TranslationY = ModelSettings.ScaleY(4),
                BackgroundColor = RxColors.MENUBUTTON1_BKG_COLOR,
                Text = Strings.SubscriptionCodeSend,
                TextColor = RxColors.MENUBUTTON1_TEXT_COLOR,
                FontFamily = "DIN-Medium",
                FontSize = RxFonts.FontsizeM,
                BorderWidth = 0,
                BorderRadius = (int)RxFonts.LabelSizeL / 2, WidthRequest = ModelSettings.ScaleUniform(170), HeightRequest = RxFonts.LabelSizeL,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Start,
                
                Command = new Command(async (object o) => {
                    // Holds the screensaver off while the prompt and server calls run. The
                    // handler calls Unblock when it reaches the end.
                    ScreensaverPage.Block();
                    
                    // If the user cancels, dlg.Ok is false, and the handler only unblocks the
                    // screensaver.
                    PromptResult dlg = await UserDialogs.Instance.PromptAsync(
                        Strings.AskSubscriptionCodeDlgDescription,
                        Strings.AskSubscriptionCodeDlgTitle,
                        Strings.OK,
                        Strings.CANCEL,
                        Strings.SubscriptionCode,
                        InputType.Default);
                    if (dlg != null)
                    {
                        if (dlg.Ok)
                        {
                            // Trimming and upper-casing make " abcd-1234 " and "ABCD-1234" the
                            // same code. Dashes are stripped only in the server request, so
                            // "ABCD1234" is sent while alerts show the dashed form.
                            String code = dlg.Text.Trim().ToUpper();
                            // Input made only of spaces trims to empty and gets the invalid-code
                            // alert, formatted with the empty code.
                            if (String.IsNullOrEmpty(code))
                            {
                                await UserDialogs.Instance.AlertAsync(
                                    String.Format(Strings.ErrorInvalidSubscriptionCode, code),
                                    Strings.ErrorTitle,
                                    Strings.OK);
                            }
                            else
                            {
                                UserDialogs.Instance.ShowLoading(Strings.Edit);
                                // The outcome is not returned. After the refresh below, the
                                // handler reads it from the static AccountService.ErrorCode.
                                await AccountService.Instance.RequestUseSubscriptionCode(
                                    AccountService.Instance.User.Id,
                                    code.Replace("-", ""));
                                
                                // Reloads the user so the success branch reads a ValidUntil that
                                // includes the redeemed code. ErrorCode is read only after this
                                // call, so its value at that point decides the branch.
                                await AccountService.Instance.RefreshCurrentUser();
                                UserDialogs.Instance.HideLoading();
                                
                                // 0 is success, and each listed status gets its own alert. Every
                                // other value goes to the default case.
                                int errorCode = AccountService.ErrorCode;
                                switch (errorCode)
                                {
                                    case 0:
                                        RxStats.LogAction(
                                            "CodeUseded",
                                            AccountService.Instance.Account.Username,
                                            code,
                                            String.Empty,
                                            String.Empty,
                                            String.Empty);
                                        // A future expiry date is shown in long date format ("D")
                                        // under ModelData.Culture. Otherwise the success alert has
                                        // an empty message.
                                        if (AccountService.Instance.User.ValidUntil > DateTime.Now)
                                        {
                                            await UserDialogs.Instance.AlertAsync(
                                                String.Format(
                                                    Strings.SUBSCRIPTION_SUCCESS,
                                                    AccountService.Instance.User.ValidUntil.ToString("D", ModelData.Culture)),
                                                Strings.SUCCESS_TITLE,
                                                Strings.OK);
                                        }
                                        else
                                        {
                                            await UserDialogs.Instance.AlertAsync(
                                                 String.Empty,
                                                Strings.SUCCESS_TITLE,
                                                Strings.OK);
                                        }
                                        // Refreshes the description text and hides the send button
                                        // now that the subscription is valid.
                                        Update();
                                        break;

                                    case 404:
                                        await UserDialogs.Instance.AlertAsync(
                                            String.Format(Strings.ErrorEmailOnBekendOpServer, String.Empty),
                                            Strings.ErrorTitle,
                                            Strings.OK);
                                            break;

                                        case 407:
                                            await UserDialogs.Instance.AlertAsync(
                                                Strings.ErrorNotFound404,
                                                Strings.ErrorTitle,
                                                Strings.OK);
                                            break;

                                        case 406:
                                            await UserDialogs.Instance.AlertAsync(
                                                String.Format(Strings.ErrorCodeIngebruikOpServer, code),
                                                Strings.ErrorTitle,
                                                Strings.OK);
                                            break;

                                        case 405:
                                            await UserDialogs.Instance.AlertAsync(
                                                String.Format(Strings.ErrorCodeOnBekendOpServer, code),
                                                Strings.ErrorTitle,
                                                Strings.OK);
                                            break;

                                        // Any unlisted status, for example 500, is formatted into
                                        // the ServerError text.
                                        default:
                                            await UserDialogs.Instance.AlertAsync(
                                                String.Format(Strings.ServerError, AccountService.ErrorCode),
                                                Strings.ErrorTitle,
                                                Strings.OK);
                                            break;
                                    }

                                }
                            }
                        }
                        ScreensaverPage.Unblock();
                    })
			};

			// Entries report each text change to their handler, which resets the screensaver idle
			// time and may recolour the caption.
			mEntryFirstName = new RxLabelEntry
			{
				Text = Strings.Firstname,
				ValueText = String.Empty,
				Placeholder = Strings.EntryFirstname,
				TextColor = RxColors.DESKTOP_TEXT_COLOR,
				FontFamily = "DIN-Medium",
				FontSize = RxFonts.FontsizeM,
				Orientation = ImageOrientation.ImageOnBottom,
				WidthRequest = ModelSettings.ScaleX(380),
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Start,
				OnTextChanged = OnFirstNameChangedEvent
			};

			mEntryLastName = new RxLabelEntry
			{
				Text = Strings.Lastname,
				ValueText = String.Empty,
				Placeholder = Strings.EntryLastname,
				TextColor = RxColors.DESKTOP_TEXT_COLOR,
				FontFamily = "DIN-Medium",
				FontSize = RxFonts.FontsizeM,
				Orientation = ImageOrientation.ImageOnBottom,
				WidthRequest = ModelSettings.ScaleX(380),
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Start,
				OnTextChanged = OnLastNameChangedEvent
			};
			// Completing the first name moves focus to the last name entry.
			mEntryFirstName.Next = mEntryLastName;
			// The last name is the final field, so completing it just drops focus.
			mEntryLastName.Entry.Completed += (object sender, EventArgs e) =>
            {
				mEntryLastName.Entry.Unfocus();
			};


			mEntrySubscriptioncode = new RxLabelEntry
			{
				Text = Strings.DementiaCode,
				ValueText = String.Empty,
				Placeholder = Strings.DementiaCode,
				TextColor = RxColors.DESKTOP_TEXT_COLOR,
				FontFamily = "DIN-Medium",
				FontSize = RxFonts.FontsizeM,
				Orientation = ImageOrientation.ImageOnBottom,
				WidthRequest = ModelSettings.ScaleX(380),
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Start,
				OnTextChanged = OnDementiaCodeChangedEvent
			};
			// Starts at DateTime.Now. The constructor's closing Update replaces this with the
			// stored birthday when a user is present.
			mEntryDayOfBirth = new RxLabelDatePicker
			{
                IsEnabled = false,
                Text = Strings.DayOfBirth,
				Value = DateTime.Now,
				TextColor = RxColors.DESKTOP_TEXT_COLOR,
				FontFamily = "DIN-Medium",
				FontSize = RxFonts.FontsizeM,
				Orientation = ImageOrientation.ImageOnBottom,
				WidthRequest = ModelSettings.ScaleX(380),
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Start,
				OnDateChanged = OnDayOfBirthChangedEvent
			};
			mGenderSwitch = new RxLabelPicker
			{
                IsEnabled = false,
				Text = Strings.Gender,
				TextColor = RxColors.DESKTOP_TEXT_COLOR,
				FontFamily = "DIN-Medium",
				FontSize = RxFonts.FontsizeM,
				Orientation = ImageOrientation.ImageOnBottom,
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Start,
				OnIndexChanged = OnGenderIndexChangedEvent
			};
			// Item order matters: index 0 is Vrouw and index 1 is Man, which is the mapping the
			// Gender property relies on.
			mGenderSwitch.Picker.Items.Add(Strings.Vrouw);
			mGenderSwitch.Picker.Items.Add(Strings.Man);
			mGenderSwitch.Picker.SelectedIndex = 0;

			mProfielView = new RxLabelProfiel
			{
				User = AccountService.Instance.User,
				SubLabelText = String.Empty,
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.StartAndExpand,
				HeightRequest = ModelSettings.ScaleUniform(140),
				ImageWidthRequest = ModelSettings.ScaleUniform(140) - RxFonts.LabelSizeM,
				ImageHeightRequest = ModelSettings.ScaleUniform(140) - RxFonts.LabelSizeM,
				Command = new Command(async (object o) => {
					// Photo flow: pick a source, get a file, then reuse a matching server moment
					// or upload the file. Finally it sets the profile image URL on the patient or
					// the user.
					ScreensaverPage.Block();
					
					RxLabelProfiel profiel = o as RxLabelProfiel;
					List<Moment> allMoments = null;

					RxMediaPicker mediaPicker = new RxMediaPicker();
					MediaFile mfile = null;
					string sOption = String.Empty;
					// Without a camera, the sheet offers only the library and cancel choices.
					if (mediaPicker.HasCamera())
					{
						// ActionSheetAsync returns the text of the tapped button. The branches
						// below compare that text with the Strings values.
						sOption = await UserDialogs.Instance.ActionSheetAsync(
							Strings.AskSelectPhotoCamera,
							"cancel",
							null,
							Strings.SelectPhotoFromCamera,
							Strings.SelectPhotoFromLibrary,
							Strings.CANCEL);
					}
					else sOption = await UserDialogs.Instance.ActionSheetAsync(
						Strings.AskSelectPhotoLibrary,
						"cancel",
						null,
						Strings.SelectPhotoFromLibrary,
						Strings.CANCEL);

					if (sOption == Strings.SelectPhotoFromCamera)
					{
						// A null file means the picker was left without a photo. The handler
						// unblocks and returns here because the final Unblock would not be
						// reached.
						mfile = await mediaPicker.TakePicture(true);
						if (mfile == null)
                        {
							ScreensaverPage.Unblock();
							return;
						}
						RxStats.LogAction("ProfielFoto.VanCamera", String.Empty, String.Empty, String.Empty, String.Empty, String.Empty);
					}
					else if (sOption == Strings.SelectPhotoFromLibrary)
					{
						mfile = await mediaPicker.SelectPicture();
						if (mfile == null)
                        {
							ScreensaverPage.Unblock();
							return;
						}
						RxStats.LogAction("ProfielFoto.VanBibliotheek", String.Empty, String.Empty, String.Empty, String.Empty, String.Empty);
					}
					else if (sOption == Strings.CANCEL)
                    {
						// Cancel returns early, so neither the alert nor the upload runs.
						ScreensaverPage.Unblock();
						return;
					}
					else if (sOption == Strings.SelectPhotoFromMoments)
                    {
					}
					// Any sheet result not matched above leaves mfile null and lands here. That
					// includes the sheet's own "cancel" text when it differs from Strings.CANCEL.
					if (mfile == null)
					{
						await UserDialogs.Instance.AlertAsync(
							Strings.ErrorAndTryAgain, Strings.MomentSelectAPhoto, Strings.OK);
					}
					else
					{
						string srvUrl = String.Empty;
                        UserDialogs.Instance.ShowLoading(Strings.ProfielPhotoChange);
						await Task.Delay(100);
						// allMoments is always null at this point, so the profile moments are
						// fetched on every run.
						if (allMoments == null) allMoments = await MomentService.Instance.GetMyProfileMoments();
						Moment fnd = null;
						// Matching is by file name only, ignoring case. Picking "IMG_01.jpg" when
						// the server already holds "img_01.JPG" reuses that moment's URL and
						// uploads nothing.
						string sDestFileName = Path.GetFileName(mfile.Path);
						foreach (Moment mvar in allMoments)
						{
							if (String.Compare(sDestFileName, mvar.Filename, true) == 0)
							{
								fnd = mvar;
								break;
							}
						}
						if (fnd == null)
						{
							// No match, so the file stream is uploaded and the returned URL is
							// used.
							srvUrl = await MomentService.Instance.SendProfileMoment(mfile.GetStream(), sDestFileName);
						}
						else srvUrl = fnd.MomentUrl;

						if (AccountService.Instance.User != null)
						{
							// Reference equality decides whether the patient's or the user's
							// profile image is set.
							if (AccountService.Instance.User == AccountService.Instance.Patient)
								AccountService.Instance.SetPatientProfileImage(srvUrl);
							else
								AccountService.Instance.SetUserProfileImage(srvUrl);
							// profiel is the tile passed through CommandParameter, and Update
							// redraws it with the new image.
							if (profiel != null) profiel.Update();
						}
						UserDialogs.Instance.HideLoading();
					}
					ScreensaverPage.Unblock();
				})
			};
			// Passing the tile as its own parameter makes the cast at the top of the handler
			// non-null.
			mProfielView.CommandParameter = mProfielView;

			_MijnProfiel = new RxOptionContentView
			{
				BackgroundColor = RxColors.TABLE_COLOM1_COLOR,
				TitleText = Strings.Profiel,
				TitleColor = RxColors.TABLE_COLOM2_COLOR,
				TitleTextColor = RxColors.DESKTOP_TEXT_COLOR,
				ContentView = new StackLayout
				{
					VerticalOptions = LayoutOptions.Fill,
					Children = {
						mProfielView,
                        new ContentView { HeightRequest = Preferences._PaddingLarge },
                        mEntryFirstName,
						mEntryLastName
					}
				}
			};

            
            _MijnProfielOverig = new RxOptionContentView
            {
                BackgroundColor = RxColors.TABLE_COLOM1_COLOR,
                TitleText = Strings.OverigProfiel,
                TitleColor = RxColors.TABLE_COLOM2_COLOR,
                TitleTextColor = RxColors.DESKTOP_TEXT_COLOR,
                ContentView = new StackLayout
                {
                    VerticalOptions = LayoutOptions.Fill,
                    Children = {
                        mEntryDayOfBirth,
                        mGenderSwitch
                    }
                }
            };

			// One auto-height row and two 50/50 star columns. Column 0 holds the profile section
			// and column 1 the other details.
			var m_displayGrid = new Grid
			{
				RowSpacing = 0,
				ColumnSpacing = 0,
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Start,
				// Row definitions
				RowDefinitions =
					{
						new RowDefinition { Height = GridLength.Auto } // content
					},
				// Column definitions
				ColumnDefinitions =
					{
						new ColumnDefinition { Width = new GridLength (50, GridUnitType.Star) },
						new ColumnDefinition { Width = new GridLength (50, GridUnitType.Star) }
					}
			};
			m_displayGrid.Children.Clear();

            // Each column is a scroll view with a fixed scaled height of 520, so long content
            // scrolls instead of growing the grid.
            m_displayGrid.Children.Add(
                new ExtendedScrollView
                 {
                    BackgroundColor = RxColors.DESKTOP_WINDOW2_COLOR,
                    HeightRequest = ModelSettings.ScaleY(520),
                    Content = new StackLayout
                             {
                                 Padding = new Thickness(Preferences._Padding),
                                 VerticalOptions = LayoutOptions.FillAndExpand,
                                 Children = {
                                        _MijnProfiel
                                    }
                             }
                 }, 0, 0);
			m_displayGrid.Children.Add(
				new ExtendedScrollView
				{
					BackgroundColor = RxColors.DESKTOP_WINDOW1_COLOR,
					HeightRequest = ModelSettings.ScaleY(520),
					Content = new StackLayout
					{
						VerticalOptions = LayoutOptions.Fill,
						Padding = new Thickness(Preferences._Padding),
						Children = {
							_MijnProfielOverig
						}
					}
				}, 1, 0);

			// Update runs last because it writes into the label, button, entries and tile, which
			// must all exist by then.
			Content = m_displayGrid;
			Update();
		}


		public string _Status = String.Empty;
		/// <summary>
		/// The name getters return String.Empty when the entry is missing. The setters raise the
		/// change notice only when the entry exists.
		/// </summary>
		public String FirstName
		{
			get
			{
				return mEntryFirstName != null ? mEntryFirstName.ValueText : String.Empty;
			}
			set
			{
				if (mEntryFirstName != null)
				{
					mEntryFirstName.ValueText = value;
					OnPropertyChanged("FirstName");
				}
			}
		}
		public String LastName
		{
			get
			{
				return mEntryLastName != null ? mEntryLastName.ValueText : String.Empty;
			}
			set
			{
				if (mEntryLastName != null)
				{
					mEntryLastName.ValueText = value;
					OnPropertyChanged("LastName");
				}
			}
		}
		public DateTime Birthday
		{
			get
			{
				// Reads DatePicker.Date directly, returning DateTime.MinValue without a picker.
				return mEntryDayOfBirth != null ? mEntryDayOfBirth.DatePicker.Date : DateTime.MinValue;
			}
			set
			{
				if (mEntryDayOfBirth != null)
				{
					mEntryDayOfBirth.DatePicker.Date = value;
					OnPropertyChanged("Birthday");
				}
			}
		}
		public String Gender
		{
			get
			{
				// Returns "V" when Vrouw is shown and "M" otherwise. The setter maps "V" to index
				// 0, and any other value, including null, to index 1.
				return mGenderSwitch != null ? (mGenderSwitch.Value == Strings.Vrouw ? "V" : "M") : "M";
			}
			set
			{
				if (mGenderSwitch != null)
				{
					mGenderSwitch.Picker.SelectedIndex = value == "V" ? 0 : 1;
					OnPropertyChanged("Gender");
				}
			}
		}


		/// <summary>
		/// Every keystroke resets the screensaver idle time. A non-empty value that differs from
		/// the stored first name turns the caption blue and restores its plain text, dropping any "
		/// *" from CheckInputValid.
		/// </summary>
		private void OnFirstNameChangedEvent(String pText)
		{
			ScreensaverPage.Touch();
			if (mEntryFirstName != null && AccountService.Instance != null && AccountService.Instance.User != null && !String.IsNullOrEmpty(pText))
			{
				if (pText.CompareTo(AccountService.Instance.User.Firstname) != 0)
				{
					mEntryFirstName.TextColor = Color.Blue;
					mEntryFirstName.Text = Strings.Firstname;
				}
			}
		}

		/// <summary>
		/// Same rule as the first name, compared against the stored Name.
		/// </summary>
		private void OnLastNameChangedEvent(String pText)
		{
			ScreensaverPage.Touch();
			if (mEntryLastName != null && AccountService.Instance != null && AccountService.Instance.User != null && !String.IsNullOrEmpty(pText))
			{
				if (pText.CompareTo(AccountService.Instance.User.Name) != 0)
				{
					mEntryLastName.TextColor = Color.Blue;
					mEntryLastName.Text = Strings.Lastname;
				}
			}
		}

		private void OnDementiaCodeChangedEvent(String pText)
		{
			ScreensaverPage.Touch();
		}

		private void OnDayOfBirthChangedEvent(DateTime pDate)
		{
			ScreensaverPage.Touch();
			// A DateTime.MinValue is ignored. The comparison includes the time of day, so the same
			// date with a different time counts as changed.
			if (mEntryDayOfBirth != null && AccountService.Instance != null && AccountService.Instance.User != null && mEntryDayOfBirth.Value != DateTime.MinValue)
			{
				if (mEntryDayOfBirth.Value.CompareTo(AccountService.Instance.User.Birthday) != 0)
				{
					mEntryDayOfBirth.TextColor = Color.Blue;
					mEntryDayOfBirth.Text = Strings.DayOfBirth;
				}
			}
		}

		private void OnGenderIndexChangedEvent(Int32 pIndex)
		{
			ScreensaverPage.Touch();
		}

		/// <summary>
		/// Both names are checked before returning, so an empty first name and an empty last name
		/// are both marked red with " *". The result is false if either is empty.
		/// </summary>
		public Boolean CheckInputValid()
		{
			Boolean vResult = true;
			if (String.IsNullOrEmpty(FirstName))
			{
				if (mEntryFirstName != null)
				{
					mEntryFirstName.TextColor = Color.Red;
					mEntryFirstName.Text = mEntryFirstName.Text + " *";
				}
				vResult = false;
			}
			if (String.IsNullOrEmpty(LastName))
			{
				if (mEntryLastName != null)
				{
					mEntryLastName.TextColor = Color.Red;
					mEntryLastName.Text = Strings.Lastname + " *";
				}
				vResult = false;
			}
			return vResult;
		}


		/// <summary>
		/// Chooses one of three subscription states from ValidUntil. A future date shows the valid
		/// text and hides the button. A past date whose date part is after 1 Jan 2000 shows the
		/// expired text. Anything earlier, such as an unset DateTime.MinValue, shows the subscribe
		/// prompt.
		/// </summary>
		public override void Update()
		{
            // Without a current user, none of the controls are touched.
            if (AccountService.Instance.User!=null)
            {
                if (AccountService.Instance.User.ValidUntil > DateTime.Now)
                {
                    mSubscriptioncodeDesc.Text = String.Format(Strings.SubscriptionValid, AccountService.Instance.User.ValidUntil.ToString("D", ModelData.Culture)) + "\n";
                    mSubscriptioncodeSendBtn.IsVisible = false;
                }
                else if (ModelData.ClearTimeDate(AccountService.Instance.User.ValidUntil) > new DateTime(2000, 1, 1))
                {
                    mSubscriptioncodeDesc.Text = String.Format(Strings.DoSubscriptionInValid, AccountService.Instance.User.ValidUntil.ToString("D", ModelData.Culture)) + "\n";
                    mSubscriptioncodeSendBtn.IsVisible = true;
                }
                else
                {
                    mSubscriptioncodeDesc.Text = String.Format(Strings.DoSubscribeForFeatures, AccountService.Instance.User.ValidUntil.ToString("D", ModelData.Culture)) + "\n";
                    mSubscriptioncodeSendBtn.IsVisible = true;
                }

                // Assigning through the properties keeps the pickers and entries in step and
                // raises the change notices.
                FirstName = AccountService.Instance.User.Firstname;
                LastName = AccountService.Instance.User.Name;
                Gender = AccountService.Instance.User.Gender;
                Birthday = AccountService.Instance.User.Birthday;
                Gender = AccountService.Instance.User.Gender;
                mProfielView.User = AccountService.Instance.User;
                // The tile's sub-label shows the account email rather than a user field.
                mProfielView.SubLabelText = AccountService.Instance.Account.Email;
                mProfielView.Update();
                // Marks empty names right after loading, so missing data is flagged as soon as the
                // page appears.
                CheckInputValid();
            }
		}

		/// <summary>
		/// Reloads the controls from the account service each time the page is shown.
		/// </summary>
		public override void Appear()
		{
			Update();
		}

		public override void Disappear()
		{
		}

		/// <summary>
		/// Returns true only when at least one field differed and was sent. It returns false with
		/// no user or with no change.
		/// </summary>
		public async Task<Boolean> SaveUser()
		{
			Boolean vResult = false;
			if (AccountService.Instance.User != null)
			{
				Boolean change = false;

				// Each differing field is copied into the in-memory user before anything is sent,
				// so the local user holds the edits even before the server call.
				if (AccountService.Instance.User.Firstname.CompareTo(FirstName) != 0)
				{
					AccountService.Instance.User.Firstname = FirstName;
					change = true;
				}

				if (AccountService.Instance.User.Name.CompareTo(LastName) != 0)
				{
					AccountService.Instance.User.Name = LastName;
					change = true;
				}

				if (Birthday.CompareTo(AccountService.Instance.User.Birthday) != 0)
				{
					AccountService.Instance.User.Birthday = Birthday;
					change = true;
				}

				if (Gender.CompareTo(AccountService.Instance.User.Gender) != 0)
				{
					AccountService.Instance.User.Gender = Gender;
					change = true;
				}

				if (AccountService.Instance.User == AccountService.Instance.User)
				{
					// Platform and Culture are set on the in-memory user on every call, but they
					// reach the server only when another field also changed.
					AccountService.Instance.User.Platform = Device.OS.ToString();
					AccountService.Instance.User.Culture = ModelData.Culture.EnglishName;
				}

				if (change == true)
				{
					UserDialogs.Instance.ShowLoading("");
					// After the server update, Update reloads the controls from the saved user and
					// re-runs the input check.
					await AccountService.Instance.UpdateCurrentUser();
					Update();
					UserDialogs.Instance.HideLoading();
				}
				vResult = change;
			}
			return vResult;
		}
	}
}
