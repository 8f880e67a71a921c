/*
 * Builds a mobile profile screen that shows the current user's name, birthday, gender and profile
 * photo from AccountService, and reads edits back from its input controls. The constructor creates
 * every control, wires their change handlers, and calls Update last, which pushes the stored
 * user's values into the controls and sets the subscription text. The photo command and the
 * subscription-code command each block the screensaver for the whole async flow and unblock it on
 * their exit paths. SaveUser copies changed field values back into AccountService.Instance.User
 * and sends them to the server only when at least one field differs.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.IO.Compression;
using System.Windows.Input;
using System.Xml.Serialization;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using XLabs.Forms.Controls;
using XLabs.Enums;

using Acr.UserDialogs;

namespace Dementia
{
	class MobileRegistrerenViewGegevens : RegistrerenPageView
	{
		MobileLabelProfiel mProfielView;
		RxLabelEntry mEntryFirstName;
		RxLabelEntry mEntryLastName;
		RxLabelDatePicker mEntryDayOfBirth;
		RxLabelPicker mGenderSwitch;
		RxLabelEntry mEntrySubscriptioncode;

		RxOptionContentView _MijnProfiel;
		RxOptionContentView _MijnProfielOverig;
		RxOptionContentView _MijnProfielSubscription;

		public string _Status = string.Empty;

		/// <summary>
		/// Each of these four properties reads straight from its control, so its value is whatever
		/// is on screen. When the control is null, the getter returns a default and the setter does
		/// nothing and raises no property change.
		/// </summary>
		public string FirstName
		{
			get { return mEntryFirstName != null ? mEntryFirstName.ValueText : string.Empty; }
			set
			{
				if (mEntryFirstName != null)
				{
					mEntryFirstName.ValueText = value;
					OnPropertyChanged ("FirstName");
				}
			}
		}

		public string LastName
		{
			get { return mEntryLastName != null ? mEntryLastName.ValueText : string.Empty; }
			set
			{
				if (mEntryLastName != null)
				{
					mEntryLastName.ValueText = value;
					OnPropertyChanged ("LastName");
				}
			}
		}

		public DateTime Birthday
		{
			get{ return  mEntryDayOfBirth != null ? mEntryDayOfBirth.DatePicker.Date : DateTime.MinValue; }
			set
			{
				if (mEntryDayOfBirth != null)
				{
					mEntryDayOfBirth.DatePicker.Date = value;
					OnPropertyChanged ("Birthday");
				}
			}
		}

		public string Gender
		{
			// Maps the picker's displayed text to a one-letter code: "V" when it equals
			// Strings.Vrouw, otherwise "M", and "M" when there is no picker.
			get {return mGenderSwitch != null ? (mGenderSwitch.Value == Strings.Vrouw ? "V" : "M") : "M"; }
			set
			{
				if (mGenderSwitch != null)
				{
					// Index 0 holds Strings.Vrouw and index 1 holds Strings.Man, matching the
					// order the items are added in the constructor. Any value other than exactly
					// "V", such as "v" or "M", selects index 1.
					mGenderSwitch.Picker.SelectedIndex = (value == "V") ? 0 : 1;
					OnPropertyChanged ("Gender");
				}
			}
		}

		Button mBuySubscriptionBtn;
		Label mSubscriptioncodeDesc;
		Button mSubscriptioncodeSendBtn;

		public MobileRegistrerenViewGegevens ()
		{
			// All controls are created before Update runs at the end of the constructor, because
			// Update writes to mSubscriptioncodeDesc, mSubscriptioncodeSendBtn and the entries.
			double lLabelFontsize	= RxFonts.FontsizeMPlus;
			double lButtonWidth 		= ModelSettings.ScaleUniform(256);

			this.mSubscriptioncodeDesc = new Label {
				Text = string.Empty,
				TextColor = RxColors.DESKTOP_TEXT_COLOR,
				FontFamily = "DIN-Regular",
				FontSize = lLabelFontsize,
				HorizontalTextAlignment = TextAlignment.Start,
				VerticalTextAlignment = TextAlignment.Start,
				HorizontalOptions = LayoutOptions.StartAndExpand
			};

			this.mSubscriptioncodeSendBtn = new Button {
				TranslationY = ModelSettings.ScaleY(4),
				BackgroundColor = RxColors.MENUBUTTON1_BKG_COLOR,
				Text = Strings.SubscriptionCodeSend,
				TextColor = RxColors.MENUBUTTON1_TEXT_COLOR,
				FontFamily = "DIN-Medium",
				FontSize = lLabelFontsize,
				BorderWidth = 0,
				BorderRadius = (int) RxFonts.LabelSizeL / 2,
				WidthRequest = lButtonWidth,
				HeightRequest = RxFonts.LabelSizeL,
				HorizontalOptions = LayoutOptions.End,
				VerticalOptions = LayoutOptions.Start,
				Command = new Command( async (o) =>
				{
					// The screensaver stays blocked from the prompt through the server round trip.
					// It is unblocked once at the end, whether the dialog was cancelled or the
					// code was sent.
					ScreensaverPage.Block();
					var lPromcodeptResult = await UserDialogs.Instance.PromptAsync
					(
						message: Strings.AskSubscriptionCodeDlgDescription, 
						title: Strings.AskSubscriptionCodeDlgTitle, 
						okText: Strings.OK, 
						cancelText: Strings.CANCEL,
						placeholder: Strings.SubscriptionCode,
						inputType: InputType.Default
					);
					if (lPromcodeptResult != null && lPromcodeptResult.Ok)
					{
						// The code is trimmed and upper-cased for display in messages. For
						// example, " ab-12 " becomes "AB-12", and "AB12" is what gets sent.
						string lSubscriptionCode  = lPromcodeptResult.Text.Trim().ToUpper ();
						if (string.IsNullOrEmpty(lSubscriptionCode) == true)
						{
							await UserDialogs.Instance.AlertAsync(string.Format (Strings.ErrorInvalidSubscriptionCode, lSubscriptionCode), Strings.ErrorTitle, Strings.OK);

						}
						else
						{
							UserDialogs.Instance.ShowLoading (Strings.Edit);
							// The user is refreshed right after the request so that ValidUntil,
							// read in case 0, reflects a newly granted subscription.
							await AccountService.Instance.RequestUseSubscriptionCode ( AccountService.Instance.User.Id, lSubscriptionCode.Replace("-", string.Empty) );
							await AccountService.Instance.RefreshCurrentUser ();
							UserDialogs.Instance.HideLoading ();
							// The outcome is read from the static AccountService.ErrorCode after
							// both awaited calls, not from a return value. Each known code maps to
							// its own error string, and 0 counts as success.
							int lStatusCode = AccountService.ErrorCode;
							switch (lStatusCode)
							{
								case 404:
									await UserDialogs.Instance.AlertAsync (string.Format(Strings.ErrorEmailOnBekendOpServer, string.Empty), Strings.ErrorTitle, Strings.OK);
									break;
								case 405:
									await UserDialogs.Instance.AlertAsync (string.Format(Strings.ErrorCodeOnBekendOpServer, lSubscriptionCode), Strings.ErrorTitle, Strings.OK);
									break;
								case 406:
									await UserDialogs.Instance.AlertAsync (string.Format(Strings.ErrorCodeIngebruikOpServer, lSubscriptionCode), Strings.ErrorTitle, Strings.OK);
									break;
								case 407:
									await UserDialogs.Instance.AlertAsync (Strings.ErrorNotFound404, Strings.ErrorTitle, Strings.OK);
									break;
								case 0:
									RxStats.LogAction ("CodeUseded", AccountService.Instance.Account.Username, lSubscriptionCode, string.Empty, string.Empty, string.Empty);
									// After a successful code, the expiry date is shown only when
									// it lies in the future; otherwise the success alert has an
									// empty message. Update then reworks the subscription text and
									// button visibility.
									if (AccountService.Instance.User.ValidUntil > DateTime.Now)
										await UserDialogs.Instance.AlertAsync (string.Format (Strings.SUBSCRIPTION_SUCCESS, AccountService.Instance.User.ValidUntil.ToString("D", ModelData.Culture)), Strings.SUCCESS_TITLE, Strings.OK);
									else
										await UserDialogs.Instance.AlertAsync (string.Empty, Strings.SUCCESS_TITLE, Strings.OK);
									Update ();
									break;
								default:
									await UserDialogs.Instance.AlertAsync (string.Format (Strings.ServerError, AccountService.ErrorCode), Strings.ErrorTitle, Strings.OK);
									break;
							}
						}
					}
					ScreensaverPage.Unblock();
				})
			};

			this.mBuySubscriptionBtn = new Button {
				TranslationY = ModelSettings.ScaleY(4),
				BackgroundColor = RxColors.MENUBUTTON1_BKG_COLOR,
				Text = Strings.IAPPurchase,
				TextColor = RxColors.MENUBUTTON1_TEXT_COLOR,
				FontFamily = "DIN-Medium",
				FontSize = lLabelFontsize,
				HeightRequest = RxFonts.LabelSizeL,
				WidthRequest = lButtonWidth,
				BorderWidth = 0,
				BorderRadius = (int) RxFonts.LabelSizeL / 2,
				HorizontalOptions = LayoutOptions.Start,
				VerticalOptions = LayoutOptions.Start,
				Command = new Command(async (o) =>
				{
					// Only shows a confirmation dialog; its answer is not used.
					ScreensaverPage.Block();
					await UserDialogs.Instance.ConfirmAsync(Strings.InstellingenAskSubscription, Strings.InstellingenSubscription, Strings.OK, Strings.ALERT_NO);
				})
			};

			// The first- and last-name entries share the same styling; only their strings and
			// change handlers differ.
			this.mEntryFirstName = new RxLabelEntry
			{
				Text = Strings.Firstname,
				ValueText = string.Empty,
				Placeholder = Strings.EntryFirstname,
				TextColor = RxColors.DESKTOP_TEXT_COLOR,
				FontFamily = "DIN-Medium",
				FontSize = lLabelFontsize,
				FontFamilyEntry = "DIN-Regular",
				FontSizeEntry = RxFonts.FontsizeMPlus,
				Orientation = ImageOrientation.ImageOnBottom,
				ValueHeightRequest = RxFonts.LabelSizeMPlus,
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Start,
				OnTextChanged = OnFirstNameChangedEvent
			};

			this.mEntryLastName = new RxLabelEntry
			{
				Text = Strings.Lastname,
				ValueText = string.Empty,
				Placeholder = Strings.EntryLastname,
				TextColor = RxColors.DESKTOP_TEXT_COLOR,
				FontFamily = "DIN-Medium",
				FontSize = lLabelFontsize,
				FontFamilyEntry = "DIN-Regular",
				FontSizeEntry = RxFonts.FontsizeMPlus,
				Orientation = ImageOrientation.ImageOnBottom,
				ValueHeightRequest = RxFonts.LabelSizeMPlus,
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Start,
				OnTextChanged = OnLastNameChangedEvent
			};

			// Next links the first-name entry to the last-name entry. Completing the last-name
			// entry only removes its focus.
			this.mEntryFirstName.Next = mEntryLastName;
			this.mEntryLastName.Entry.Completed += (object sender, EventArgs e) => {
				this.mEntryLastName.Entry.Unfocus();
			};

			this.mEntrySubscriptioncode = new RxLabelEntry
			{
				Text = Strings.DementiaCode,
				ValueText = string.Empty,
				Placeholder = Strings.DementiaCode,
				TextColor = RxColors.DESKTOP_TEXT_COLOR,
				FontFamily = "DIN-Medium",
				FontSize = lLabelFontsize,
				FontFamilyEntry = "DIN-Regular",
				FontSizeEntry = RxFonts.FontsizeMPlus,
				Orientation = ImageOrientation.ImageOnBottom,
				ValueHeightRequest = RxFonts.LabelSizeMPlus,
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Start,
				OnTextChanged = OnDementiaCodeChangedEvent
			};

			// The birthday and gender controls are created disabled, so on this screen their
			// values come only from Update.
			this.mEntryDayOfBirth	= new RxLabelDatePicker
			{
				IsEnabled = false,
				Text = Strings.DayOfBirth,
				Value = DateTime.Now,
				TextColor = RxColors.DESKTOP_TEXT_COLOR,
				FontFamily = "DIN-Medium",
				FontSize = lLabelFontsize,
				PickerFontFamily = "DIN-Regular",
				PickerFontSize = RxFonts.FontsizeMPlus,
				Orientation = ImageOrientation.ImageOnBottom,
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Start,
				OnDateChanged = OnDayOfBirthChangedEvent
			};

			this.mGenderSwitch	= new RxLabelPicker
			{
				IsEnabled = false,
				Text = Strings.Gender,
				TextColor = RxColors.DESKTOP_TEXT_COLOR,
				FontFamily = "DIN-Medium",
				FontSize = lLabelFontsize,
				Orientation = ImageOrientation.ImageOnBottom,
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Start,
				OnIndexChanged = OnGenderIndexChangedEvent
			};

			this.mGenderSwitch.Picker.Items.Add (Strings.Vrouw);
			this.mGenderSwitch.Picker.Items.Add (Strings.Man);
			// Selecting index 0 before Update runs means Gender reads "V" until the stored user's
			// gender is applied.
			this.mGenderSwitch.Picker.SelectedIndex = 0;

			// The profile view's command receives the view itself through CommandParameter, set
			// just after this initializer, so that it can call Update on it once the new image
			// link is stored.
			this.mProfielView = new MobileLabelProfiel
			{
				User = AccountService.Instance.User,
				SubLabelText = string.Empty,
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.StartAndExpand,
				HeightRequest = ModelSettings.ScaleUniform(200),
				ImageWidthRequest = ModelSettings.ScaleUniform(200) - RxFonts.LabelSizeM,
				ImageHeightRequest = ModelSettings.ScaleUniform(200) - RxFonts.LabelSizeM,
				Command = new Command( async(o) =>
					{
						ScreensaverPage.Block();
						// lProfiel is null if the parameter is not a MobileLabelProfiel; the image
						// is then still stored, only the view refresh is skipped.
						MobileLabelProfiel lProfiel = o as MobileLabelProfiel;

						List<Moment> lOldMoments	= null;
						RxMediaPicker mediaPicer	= new RxMediaPicker();
						Media.Plugin.Abstractions.MediaFile lMediaFile = null;
						string lSelect	= string.Empty;

						try
						{
							// The camera option is offered only when the device reports a camera.
							// Either sheet also has a separate "cancel" button whose text matches
							// none of the branches below.
							if (mediaPicer.HasCamera () == true)
								lSelect = await UserDialogs.Instance.ActionSheetAsync (Strings.AskSelectPhotoCamera, "cancel", null, Strings.SelectPhotoFromCamera, Strings.SelectPhotoFromLibrary, Strings.CANCEL);
							else
								lSelect = await UserDialogs.Instance.ActionSheetAsync (Strings.AskSelectPhotoLibrary, "cancel", null, Strings.SelectPhotoFromLibrary, Strings.CANCEL);

							// A null media file from the camera or the library means the user
							// backed out, so the flow ends quietly. Any selection that matches no
							// option, such as the sheet's own cancel button, falls through with a
							// null file and gets an error alert.
							if (lSelect == Strings.SelectPhotoFromCamera)
							{
								lMediaFile = await mediaPicer.TakePicture(true);
								if (lMediaFile == null)
								{
									ScreensaverPage.Unblock();
									return;
								}
								else
									RxStats.LogAction ("ProfielFoto.VanCamera", string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
							}
							else if (lSelect == Strings.SelectPhotoFromLibrary)
							{
								lMediaFile = await mediaPicer.SelectPicture();
								if (lMediaFile == null)
								{
									ScreensaverPage.Unblock();
									return;
								}
								else
									RxStats.LogAction ("ProfielFoto.VanBibliotheek", string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
							}
							else
							if (lSelect == Strings.CANCEL)
							{
								ScreensaverPage.Unblock();
								return;
							}

							if (lMediaFile == null)
							{
								await UserDialogs.Instance.AlertAsync (Strings.ErrorAndTryAgain, Strings.MomentSelectAPhoto, Strings.OK);
								ScreensaverPage.Unblock();
								return;
							}

							UserDialogs.Instance.ShowLoading (Strings.ProfielPhotoChange);
							// The short delay gives the loading overlay a chance to appear before
							// the remote call starts.
							await Task.Delay(100);

							if (lOldMoments == null)
								lOldMoments = await MomentService.Instance.GetMyProfileMoments();

							// checken of moment al naar server is gestuurd
							Moment lMom	= null;
							string lLink	= string.Empty;
							string lMomentFilename = System.IO.Path.GetFileName(lMediaFile.Path);
							foreach (Moment lMoment in lOldMoments)
								if (string.Compare (lMomentFilename, lMoment.Filename, true) == 0)
								{
									lMom = lMoment;
									break;
								}

							// Uploading happens only when no stored moment has the same file name.
							// Either way, lLink ends up holding the URL that is stored as the
							// profile image.
							if (lMom == null)
								lLink = await MomentService.Instance.SendProfileMoment (lMediaFile.GetStream(), lMomentFilename);
							else 
								lLink = lMom.MomentUrl;

							if (AccountService.Instance.User != null)
							{
								// When the current user is also the patient, the link is stored as
								// the patient's image; otherwise it is stored as the user's own
								// image.
								if (AccountService.Instance.User == AccountService.Instance.Patient)
								{
									AccountService.Instance.SetPatientProfileImage (lLink);
								}
								else
								{
									AccountService.Instance.SetUserProfileImage (lLink);
								}
								if (lProfiel != null)
									lProfiel.Update ();
							}

							UserDialogs.Instance.HideLoading();
							ScreensaverPage.Unblock();
						}
						catch(Exception lEx)
						{
							UserDialogs.Instance.HideLoading();
							Xamarin.Forms.Device.BeginInvokeOnMainThread(async () => await UserDialogs.Instance.AlertAsync (string.Format (Strings.ErrorStopUsingAppAndTryAgain, lEx.Message), Strings.ErrorTitle, Strings.OK));
							ScreensaverPage.Unblock();
						}
					})
			};
			this.mProfielView.CommandParameter = mProfielView;

			// This option view holds the photo, the name entries, the birthday and the gender,
			// with spacer views between the groups.
			this._MijnProfiel = new RxOptionContentView
			{
				BackgroundColor = RxColors.MOBILE_LOG_BKG_COLOR,
				TitleText = Strings.Profiel,
				TitleColor = RxColors.TABLE_COLOM2_COLOR,
				TitleTextColor = RxColors.DESKTOP_TEXT_COLOR,
				HorizontalTitleAlignment = TextAlignment.Center,
				ContentView = new StackLayout
				{
					VerticalOptions = LayoutOptions.Fill,
					Children = 
					{
						this.mProfielView,
						new ContentView
						{
							HeightRequest = Preferences._PaddingLarge
						},
						this.mEntryFirstName,
						this.mEntryLastName,
						new ContentView
						{
							HeightRequest = Preferences._Padding
						},
						this.mEntryDayOfBirth,
						this.mGenderSwitch,
						new ContentView
						{
							HeightRequest = Preferences._Padding
						}
					}
				}
			};

			// This option view holds the subscription description and the send-code button, whose
			// texts and visibility Update sets.
			this._MijnProfielSubscription = new RxOptionContentView {
				BackgroundColor = RxColors.MOBILE_LOG_BKG_COLOR,
				TitleText = Strings.SUBSCRIPTION,
				TitleColor = RxColors.TABLE_COLOM2_COLOR,
				TitleTextColor = RxColors.DESKTOP_TEXT_COLOR,
				HorizontalTitleAlignment = TextAlignment.Center,
				ContentView = new StackLayout {
					Padding = Preferences._Padding,
					VerticalOptions = LayoutOptions.Fill,
					HorizontalOptions = LayoutOptions.Fill,
					Children = 
					{
						this.mSubscriptioncodeDesc,
						this.mSubscriptioncodeSendBtn,
						new ContentView { HeightRequest = Preferences._Padding },
					}
				}
			};

			// Only the profile section is placed in the scroll view that becomes the page content.
			var lScrollView = new ExtendedScrollView
			{
				BackgroundColor = RxColors.MOBILE_LOG_BKG_COLOR,
				Content = new StackLayout {
					Padding = 0,
					VerticalOptions = LayoutOptions.FillAndExpand,
					Children = 
					{
						this._MijnProfiel,
					}
				}
			};

			Content = lScrollView;
			Update ();
		}

		/// <summary>
		/// Every keystroke resets the screensaver timer. A non-empty value that differs from the
		/// stored first name turns the label blue and restores its plain text, which drops the " *"
		/// that CheckInputValid may have added. Clearing the field leaves the label as it was.
		/// </summary>
		void OnFirstNameChangedEvent (string pText)
		{
			ScreensaverPage.Touch ();
			if (this.mEntryFirstName != null && AccountService.Instance != null && AccountService.Instance.User != null && string.IsNullOrEmpty (pText) == false && pText.CompareTo (AccountService.Instance.User.Firstname) != 0)
			{
				this.mEntryFirstName.TextColor	= Xamarin.Forms.Color.Blue;
				this.mEntryFirstName.Text	= Strings.Firstname;
			}
		}

		void OnLastNameChangedEvent (string pText)
		{
			ScreensaverPage.Touch ();
			// Same rule as the first name, compared with User.Name. CompareTo is
			// culture-sensitive, so the comparison follows the current culture.
			if (this.mEntryLastName != null && AccountService.Instance != null && AccountService.Instance.User != null && string.IsNullOrEmpty (pText) == false && pText.CompareTo (AccountService.Instance.User.Name) != 0)
			{
				this.mEntryLastName.TextColor	= Xamarin.Forms.Color.Blue;
				this.mEntryLastName.Text	= Strings.Lastname;
			}
		}

		void OnDementiaCodeChangedEvent (string pText)
		{
			ScreensaverPage.Touch ();
		}

		void OnDayOfBirthChangedEvent (DateTime pDate)
		{
			ScreensaverPage.Touch ();
			// Only a real date that differs from the stored birthday marks the label blue.
			// DateTime.MinValue is ignored.
			if (this.mEntryDayOfBirth != null && AccountService.Instance != null && AccountService.Instance.User != null && mEntryDayOfBirth.Value != DateTime.MinValue)
			{
				if (this.mEntryDayOfBirth.Value.CompareTo (AccountService.Instance.User.Birthday) != 0)
				{
					this.mEntryDayOfBirth.TextColor = Xamarin.Forms.Color.Blue;
					this.mEntryDayOfBirth.Text = Strings.DayOfBirth;
				}
			}
		}

		void OnGenderIndexChangedEvent (int pIndex)
		{
			ScreensaverPage.Touch ();
		}

		/// <summary>
		/// Both checks always run, so both empty fields are flagged red with " *" in one pass, not
		/// just the first. Returns true only when both names are non-empty; valid fields keep their
		/// current label styling.
		/// </summary>
		public bool CheckInputValid ()
		{
			bool lIsFirstnameValid 	= true;
			bool lIsLastnameValid 	= true;

			if (string.IsNullOrEmpty (FirstName) == true)
			{
				if (this.mEntryFirstName != null)
				{
					this.mEntryFirstName.TextColor = Xamarin.Forms.Color.Red;
					this.mEntryFirstName.Text = Strings.Firstname + " *";
				}
				lIsFirstnameValid = false;
			}

			if (string.IsNullOrEmpty (LastName) == true)
			{
				if (this.mEntryLastName != null)
				{
					this.mEntryLastName.TextColor = Xamarin.Forms.Color.Red;
					this.mEntryLastName.Text = Strings.Lastname + " *";
				}
				lIsLastnameValid = false;
			}

			return lIsFirstnameValid && lIsLastnameValid;
		}

		public override void Update ()
		{
			if (AccountService.Instance.User != null)
			{
				// Picks one of three texts: a valid-until message when ValidUntil is in the
				// future, an expired message when its date is after 1 Jan 2000, and a subscribe
				// prompt otherwise. The send button is hidden only in the first case. For example,
				// a default ValidUntil of DateTime.MinValue gives the subscribe prompt.
				if (AccountService.Instance.User.ValidUntil > DateTime.Now)
				{
					mSubscriptioncodeDesc.Text = string.Format (Strings.SubscriptionValid, AccountService.Instance.User.ValidUntil.ToString("D", ModelData.Culture)) + "\n";
					this.mSubscriptioncodeSendBtn.IsVisible = false;
				}
				else
				{
					if (ModelData.ClearTimeDate(AccountService.Instance.User.ValidUntil) > new DateTime(2000, 1, 1))
					{
						mSubscriptioncodeDesc.Text = string.Format (Strings.DoSubscriptionInValid, AccountService.Instance.User.ValidUntil.ToString("D", ModelData.Culture)) + "\n";
						this.mSubscriptioncodeSendBtn.IsVisible = true;
					}
					else
					{
						mSubscriptioncodeDesc.Text = string.Format (Strings.DoSubscribeForFeatures, AccountService.Instance.User.ValidUntil.ToString("D", ModelData.Culture)) + "\n";
						this.mSubscriptioncodeSendBtn.IsVisible = true;
					}
				}

				// Writing through the properties updates the controls and raises property changes.
				// The change handlers may then color labels blue, and CheckInputValid then marks
				// any empty name red.
				FirstName			= AccountService.Instance.User.Firstname;
				LastName			= AccountService.Instance.User.Name;
				Gender 				= AccountService.Instance.User.Gender;
				Birthday 			= AccountService.Instance.User.Birthday;
				Gender 				= AccountService.Instance.User.Gender;

				// The profile view is pointed at the current user and shows the account email as
				// its sub-label before refreshing itself.
				mProfielView.User = AccountService.Instance.User;
				mProfielView.SubLabelText = AccountService.Instance.Account.Email;
				mProfielView.Update ();

				CheckInputValid ();
			}
		}

		/// <summary>
		/// Reloads from AccountService each time the view appears, so unsaved edits in the entries
		/// are replaced with the stored values.
		/// </summary>
		public override void Appear ()
		{
			Update();
		}

		public override void Disappear ()
		{
		}

		/// <summary>
		/// Returns true only when at least one of name, last name, birthday or gender differed and
		/// was sent with UpdateCurrentUser. It returns false when nothing changed or there is no
		/// current user.
		/// </summary>
		public async Task<bool> SaveUser()
		{
			if (AccountService.Instance.User != null)
			{
				bool lMustRefresh = false;

				// The comparisons read the on-screen values through the properties. A missing
				// birthday picker yields DateTime.MinValue, which is then compared like any other
				// date.
				if (AccountService.Instance.User.Firstname.CompareTo (FirstName) != 0)
				{
					AccountService.Instance.User.Firstname = FirstName;
					lMustRefresh = true;
				}

				if (AccountService.Instance.User.Name.CompareTo (LastName) != 0)
				{
					AccountService.Instance.User.Name = LastName;
					lMustRefresh = true;
				}

				if (Birthday.CompareTo (AccountService.Instance.User.Birthday) != 0)
				{
					AccountService.Instance.User.Birthday = Birthday;
					lMustRefresh = true;
				}

				if (Gender.CompareTo (AccountService.Instance.User.Gender) != 0)
				{
					AccountService.Instance.User.Gender = Gender;
					lMustRefresh = true;
				}

				if (AccountService.Instance.User == AccountService.Instance.User)
				{
					// Platform and Culture are written into the user object on every call, but
					// they reach the server only when another field change triggers
					// UpdateCurrentUser.
					AccountService.Instance.User.Platform = Device.OS.ToString();
					AccountService.Instance.User.Culture = ModelData.Culture.EnglishName;
				}

				if (lMustRefresh == true)
				{
					UserDialogs.Instance.ShowLoading (string.Empty);
					// After the server update, Update reloads the controls from the user object,
					// so the screen shows what was stored.
					await AccountService.Instance.UpdateCurrentUser ();
					this.Update ();
					UserDialogs.Instance.HideLoading ();
				}
				return lMustRefresh;
			}
			return false;
		}
	}
}
