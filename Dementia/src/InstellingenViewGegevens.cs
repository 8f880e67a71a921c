/*
 * Shows and edits one user's profile in a settings view: the name fields, a read-only birth date
 * and gender, the profile photo, a password reset, a subscription code and sign-out. The
 * constructor builds every control and section panel once. Setting User or calling Appear runs
 * Update, which copies the User's values into the controls and, for a Mantelzorger or the
 * signed-in patient, lays the panels into a two-column grid. Save copies edited values back into
 * the User and reports whether any changed, without calling a service itself. The button commands
 * call AccountService or MomentService, then read the static AccountService.ErrorCode to choose a
 * message, and pair ScreensaverPage.Block with Unblock around their dialogs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Media.Plugin.Abstractions;
using Xamarin.Forms;

using XLabs.Enums;
using XLabs.Forms.Controls;

#pragma warning disable 4014

namespace Dementia
{
	internal class InstellingenViewGegevens : InstellingenView
	{
		private RxLabelProfiel mProfielView;
		private RxLabelEntry mEntryFirstName;
		private RxLabelEntry mEntryLastName;
		private RxLabelDatePicker mEntryDayOfBirth;
		private RxLabelPicker mGenderSwitch;
		private RxOptionContentView _MijnProfiel;
		private RxOptionContentView _MijnProfielOverig;
		private RxOptionContentView _MijnProfielSubscription;
		private RxOptionContentView _UserSignOff;
		private RxImageButton2 mChangePasswordBtn;
        private Label mSubscriptioncodeDesc;
        private Button mSubscriptioncodeSendBtn;
        private Label _UserSignOffDesc;
        private Button _UserSignOffBtn;
        /// <summary>
        /// Set while a sign-out is running, so a second tap during the awaited navigation does not
        /// start another one; it is cleared afterwards whether or not sign-out took place.
        /// </summary>
        private bool _UserSignOffBtnPressed;

		/// <summary>
		/// Holds the two side-by-side scroll panels that Update builds; Appear and Disappear attach
		/// it to and detach it from Content.
		/// </summary>
		private Grid DesktopMainGrid;

		private InstellingenPage _Parent;
		private User _User;
		public string _Status = string.Empty;

		/// <summary>
		/// Taken from the synchronization context of the constructing thread, so the view must be
		/// built on a thread that has one; otherwise FromCurrentSynchronizationContext throws
		/// InvalidOperationException.
		/// </summary>
		private readonly System.Threading.Tasks.TaskScheduler scheduler = System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext();

		/// <summary>
		/// Builds all controls while _User is still null, so the Update call at the end changes
		/// nothing until User is assigned.
		/// </summary>
		public InstellingenViewGegevens(InstellingenPage pParent)
		{
			_Parent = pParent;
			mChangePasswordBtn = new RxImageButton2 
			{
				TranslationY = ModelSettings.ScaleY(4),
				ButtonColor = RxColors.MENUBUTTON1_BKG_COLOR,
				Text = Strings.WachtwoordWijzigen,
				TextColor = RxColors.MENUBUTTON1_TEXT_COLOR,
				FontFamily = "DIN-Medium",
				FontSize = RxFonts.FontsizeM,
				BorderWidth = 0,
				BorderRadius = (int)RxFonts.LabelSizeL / 2,
				WidthRequest = ModelSettings.ScaleUniform(170),
				HeightRequest = RxFonts.LabelSizeL,
				HorizontalOptions = LayoutOptions.EndAndExpand,
				VerticalOptions = LayoutOptions.Start,
				Command = new Command(async o => {
					ScreensaverPage.Touch();
					UserDialogs.Instance.ShowLoading();
					
					// Aanvragen email met code
					ModelData._LastEnteredEmail = AccountService.Instance.Account.Email;
					// An empty or null result means the server sent a confirmation code to the
					// stored email, which the alert then shows; any other text means the request
					// failed.
					var resultRequestCode = await AccountService.Instance.RequestConfirmcode(ModelData._LastEnteredEmail);
					UserDialogs.Instance.HideLoading();
					if (string.IsNullOrEmpty(resultRequestCode))
					{
						// Code ontvangen
						await UserDialogs.Instance.AlertAsync(string.Format(Strings.ConfirmCodeReceivedDlgDescription, ModelData._LastEnteredEmail), Strings.ConfirmCodeReceivedDlgTitle, Strings.OK);
						await Navigation.PushAsync(new WachtwoordPage());
					}
					else
					{
						// Overig Probleem gevonden
						var code = AccountService.ErrorCode;
						// Every error code, 404 included, leads to the same invalid-user alert
						// naming the email.
						switch (code)
						{
							case 404: 	// Unknown user
							default:
								// Sorry id kon niet aangemeld worden
								await UserDialogs.Instance.AlertAsync(string.Format(Strings.ErrorInvalidUser, ModelData._LastEnteredEmail), Strings.ErrorTitle, Strings.OK);
								break;
						}
					}
				}),
			};
			
			mSubscriptioncodeDesc = new Label 
			{
				Text = string.Empty,
				TextColor = RxColors.DESKTOP_TEXT_COLOR,
				FontFamily = "DIN-Regular",
				FontSize = (double)RxFonts.FontsizeM,
				HorizontalTextAlignment = TextAlignment.Start,
				VerticalTextAlignment = TextAlignment.Start,
				HorizontalOptions = LayoutOptions.StartAndExpand,
			};
			mSubscriptioncodeSendBtn = new Button
            {
                TranslationY = ModelSettings.ScaleY(4),
                BackgroundColor = RxColors.MENUBUTTON1_BKG_COLOR,
                Text = Strings.SubscriptionCodeSend,
				TextColor = RxColors.MENUBUTTON1_TEXT_COLOR,
				FontFamily = "DIN-Medium",
                FontSize = (double)RxFonts.FontsizeM,
                BorderWidth = 0,
                BorderRadius = (int)RxFonts.LabelSizeL / 2,
                WidthRequest = ModelSettings.ScaleUniform(170),
                HeightRequest = RxFonts.LabelSizeL,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Start,
                Command = new Command(async o => {
					// Block stays in force across the prompt and both server calls and is released
					// once at the end, because this command has no early return.
					ScreensaverPage.Block();
					var codeInput = await UserDialogs.Instance.PromptAsync(Strings.AskSubscriptionCodeDlgDescription, Strings.AskSubscriptionCodeDlgTitle, Strings.OK, Strings.CANCEL, Strings.SubscriptionCode, InputType.Default);
					// A null result or a cancelled prompt skips everything down to Unblock.
					if ((codeInput!=null) && (codeInput.Ok))
					{
						// Input is trimmed and upper-cased; for example " ab-12-cd " becomes
						// "AB-12-CD". Hyphens are removed only for the server call, so "AB12CD" is
						// sent while the messages show "AB-12-CD".
						string cleanCode = codeInput.Text.Trim().ToUpper();
						if (string.IsNullOrEmpty(cleanCode))
						{
							await UserDialogs.Instance.AlertAsync(
								string.Format(Strings.ErrorInvalidSubscriptionCode, cleanCode),
								Strings.ErrorTitle, Strings.OK);
						}
						else
						{
							UserDialogs.Instance.ShowLoading(Strings.Edit);
							await AccountService.Instance.RequestUseSubscriptionCode(_User.Id, cleanCode.Replace("-", ""));
							// The user is reloaded after the code is redeemed, so the success
							// branch below reads the new ValidUntil.
							await AccountService.Instance.RefreshUser(_User);
							UserDialogs.Instance.HideLoading();
							// Code 0 means success; 404 to 407 each have their own message, and
							// any other code is shown as a number through ServerError.
							switch (AccountService.ErrorCode)
							{
								case 0:		// ok berichte gewijzigd,
									RxStats.LogAction("CodeUseded", AccountService.Instance.Account.Username, cleanCode, string.Empty, string.Empty, string.Empty);
									// If ValidUntil is still not in the future, the success alert
									// is shown with an empty message.
									if (_User.ValidUntil > DateTime.Now)
									{
										await UserDialogs.Instance.AlertAsync(string.Format(Strings.SUBSCRIPTION_SUCCESS, _User.ValidUntil.ToString("D", ModelData.Culture)), Strings.SUCCESS_TITLE, Strings.OK);
									}
									else
									{
										await UserDialogs.Instance.AlertAsync(string.Empty, Strings.SUCCESS_TITLE, Strings.OK);
									}
									// Refreshes the subscription text, which hides the send button
									// once the subscription is valid.
									Update();
									break;
								case 407:
									await UserDialogs.Instance.AlertAsync(Strings.ErrorNotFound404, Strings.ErrorTitle, Strings.OK);
									break;
								case 406:
									await UserDialogs.Instance.AlertAsync(string.Format(Strings.ErrorCodeIngebruikOpServer, cleanCode), Strings.ErrorTitle, Strings.OK);
									break;
								case 405:
									await UserDialogs.Instance.AlertAsync(string.Format(Strings.ErrorCodeOnBekendOpServer, cleanCode), Strings.ErrorTitle, Strings.OK);
									break;
								case 404:
									await UserDialogs.Instance.AlertAsync(string.Format(Strings.ErrorEmailOnBekendOpServer, string.Empty), Strings.ErrorTitle, Strings.OK);
									break;
								default:
									await UserDialogs.Instance.AlertAsync(string.Format(Strings.ServerError, AccountService.ErrorCode), Strings.ErrorTitle, Strings.OK);
									break;
							}
						}
					}
					ScreensaverPage.Unblock();
				}),
            };
			mEntryFirstName = new RxLabelEntry
			{
				Text = Strings.Firstname,
				ValueText = string.Empty,
				Placeholder = Strings.EntryFirstname,
				TextColor = RxColors.DESKTOP_TEXT_COLOR,
				FontFamily = "DIN-Medium",
				FontSize = RxFonts.FontsizeM,
				Orientation = ImageOrientation.ImageOnBottom,
				WidthRequest = ModelSettings.ScaleX(380),
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Start,
				OnTextChanged = OnFirstNameChangedEvent,
			};
			
			mEntryLastName = new RxLabelEntry
			{
				Text = Strings.Lastname,
				ValueText = string.Empty,
				Placeholder = Strings.EntryLastname,
				TextColor = RxColors.DESKTOP_TEXT_COLOR,
				FontFamily = "DIN-Medium",
				FontSize = RxFonts.FontsizeM,
				Orientation = ImageOrientation.ImageOnBottom,
				WidthRequest = ModelSettings.ScaleX(380),
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Start,
				OnTextChanged = OnLastNameChangedEvent,
			};
			// Chains the two name entries; the last name entry has no Next and only drops focus
			// when completed.
			mEntryFirstName.Next = mEntryLastName;
			mEntryLastName.Entry.Completed += (sender, e) => 
			{
				mEntryLastName.Entry.Unfocus();
			};
			
			// The date picker is disabled, and its initial Value of now is replaced by Update once
			// a User is set.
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
				OnDateChanged = OnDayOfBirthChangedEvent,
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
				OnIndexChanged = OnGenderIndexChangedEvent,
			};
			// The order matters: index 0 must be Strings.Vrouw and index 1 Strings.Man, because
			// the Gender property maps "V" to index 0 and reads the shown text back.
			mGenderSwitch.Picker.Items.Add(Strings.Vrouw);
			mGenderSwitch.Picker.Items.Add(Strings.Man);
			mGenderSwitch.Picker.SelectedIndex = 0;
			
			// -----------------------------------------
			mProfielView = new RxLabelProfiel
			{
				User = _User,
				SubLabelText = AccountService.Instance.Account.Email,
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.StartAndExpand,
				HeightRequest = ModelSettings.ScaleUniform(140),
				ImageWidthRequest = ModelSettings.ScaleUniform(140) - RxFonts.LabelSizeM,
				ImageHeightRequest = ModelSettings.ScaleUniform(140) - RxFonts.LabelSizeM,
				Command = new Command(async o => 
				{
					ScreensaverPage.Block();
					// The parameter is the profile view itself, passed through the
					// CommandParameter set after construction.
					var rxProfielView = o as RxLabelProfiel;
					List<Moment> myProfileMoments = null;

					RxMediaPicker rxMediaPicker = new RxMediaPicker();
					MediaFile file = null;

					var resultActionSheet = "";
					// The camera option is offered only when a camera is present; the action sheet
					// returns the text of the chosen button, which the branches below compare with
					// the Strings values.
					if (rxMediaPicker.HasCamera()) 
					{
						resultActionSheet = await UserDialogs.Instance.ActionSheetAsync(Strings.AskSelectPhotoCamera, "cancel", null, Strings.SelectPhotoFromCamera, Strings.SelectPhotoFromLibrary, Strings.CANCEL);
					} 
					else 
					{
						resultActionSheet = await UserDialogs.Instance.ActionSheetAsync(Strings.AskSelectPhotoLibrary, "cancel", null, Strings.SelectPhotoFromLibrary, Strings.CANCEL);
					}
					// Selecteer een foto van camera of van album
					if (resultActionSheet == Strings.SelectPhotoFromCamera) 
					{
						file = await rxMediaPicker.TakePicture(true);
						// A null file means no picture was returned, so the command leaves
						// quietly; each return path releases the screensaver Block.
						if (file == null) 
						{
							ScreensaverPage.Unblock();
							return;
						}
						RxStats.LogAction("ProfielFoto.VanCamera", string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
					} 
					else if (resultActionSheet == Strings.SelectPhotoFromLibrary) 
					{
						file = await rxMediaPicker.SelectPicture();
						if (file == null) 
						{
							ScreensaverPage.Unblock();
							return;
						}
						RxStats.LogAction("ProfielFoto.VanBibliotheek", string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
					}
					else if (resultActionSheet == Strings.CANCEL) 
					{
						ScreensaverPage.Unblock();
						return;
					}
					
					// Any answer not matched above, such as the sheet's own "cancel" button text,
					// leaves file null and ends here with an error alert.
					if (file == null) 
					{
						await UserDialogs.Instance.AlertAsync(Strings.ErrorAndTryAgain, Strings.MomentSelectAPhoto, Strings.OK);
						ScreensaverPage.Unblock();
						return;
					}

					UserDialogs.Instance.ShowLoading(Strings.ProfielPhotoChange);
					await Task.Delay(100);
					
					// Upload started
					if (myProfileMoments == null) 
					{
						// The user's existing profile moments are fetched so a photo that was
						// uploaded before can be reused without a new upload.
						myProfileMoments = await MomentService.Instance.GetMyProfileMoments();
					}
					string profileImage = string.Empty;
					Moment profileMoment = null;
					string filename = Path.GetFileName(file.Path);
					foreach (var moment in myProfileMoments) 
					{
						// The match is by file name only and ignores case, so a picked "IMG_1.JPG"
						// matches a stored "img_1.jpg" and reuses its MomentUrl.
						if (string.Compare(filename, moment.Filename, true) == 0) 
						{
							profileMoment = moment;
							break;
						}
					}
					if (profileMoment == null) 
					{
						// Uploads the picked image stream and uses the returned string as the new
						// profile image.
						profileImage = await MomentService.Instance.SendProfileMoment(file.GetStream(), filename);
					} 
					else 
					{
						profileImage = profileMoment.MomentUrl;
					}
					if (_User != null) 
					{
						// The reference comparison with AccountService.Instance.Patient chooses
						// which account's profile image is replaced.
						if (_User == AccountService.Instance.Patient)
							AccountService.Instance.SetPatientProfileImage(profileImage);
						else
							AccountService.Instance.SetUserProfileImage(profileImage);
						if (rxProfielView != null) 
						{
							rxProfielView.Update();
						}
					}
					
					// The loading dialog is hidden even when _User is null and nothing was saved.
					UserDialogs.Instance.HideLoading();
					ScreensaverPage.Unblock();
				})
			};
			// Makes the command receive its own view, which the handler casts back to
			// RxLabelProfiel so it can refresh it.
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
					Children = 
					{
						mProfielView,
						new ContentView
						{
							HeightRequest = Preferences._PaddingLarge,	
						},
						mEntryFirstName,
						mEntryLastName,
						mEntryDayOfBirth,
						mGenderSwitch,
						mChangePasswordBtn,
					},
				}
			};

            // Signout gedeelte
            _UserSignOffDesc = new Label
            {
                Text = Strings.LoginAsUserDesc,
                TextColor = RxColors.DESKTOP_TEXT_COLOR,
                FontFamily = "DIN-Regular",
                FontSize = (double)RxFonts.FontsizeM,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Start,
                HorizontalOptions = LayoutOptions.StartAndExpand,
            };
            _UserSignOffBtn = new Button
            {
                TranslationY = ModelSettings.ScaleY(4),
                BackgroundColor = RxColors.MENUBUTTON1_BKG_COLOR,
                Text = Strings.SignOut,
                TextColor = RxColors.MENUBUTTON1_TEXT_COLOR,
                FontFamily = "DIN-Medium",
                FontSize = (double)RxFonts.FontsizeM,
                BorderWidth = 0,
                BorderRadius = (int)RxFonts.LabelSizeL / 2,
                WidthRequest = ModelSettings.ScaleUniform(170),
                HeightRequest = RxFonts.LabelSizeL,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.Start,
                Command = new Command(async o => {
                    ScreensaverPage.Block();
                    // A tap that arrives while a sign-out is still awaiting is ignored, apart from
                    // the Block and Unblock around it.
                    if (!_UserSignOffBtnPressed)
                    {
                        _UserSignOffBtnPressed = true;
                        // Without internet or without an RxInitPage instance nothing happens, and
                        // the guard flag is reset anyway.
                        if (ModelSettings.HasInternet && (RxInitPage.mThis != null))
                        {
                            // The order depends on the platform: on iOS Signout runs before the
                            // pop to the root page, elsewhere PrepareReset runs first and Signout
                            // only after the pop completes.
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
                        _UserSignOffBtnPressed = false;
                    }
                    ScreensaverPage.Unblock();
                })
            };
            _UserSignOff = new RxOptionContentView
            {
                BackgroundColor = RxColors.TABLE_COLOM1_COLOR,
                TitleText = Strings.SignOut,
                TitleColor = RxColors.TABLE_COLOM2_COLOR,
                TitleTextColor = RxColors.DESKTOP_TEXT_COLOR,
                ContentView = new StackLayout
                {
                    VerticalOptions = LayoutOptions.Fill, HorizontalOptions = LayoutOptions.Fill,
                    Children = {
                        _UserSignOffDesc,
                        new ContentView {
                            HeightRequest = Preferences._Padding,
                        },
                        _UserSignOffBtn,
                        new ContentView {
                            HeightRequest = Preferences._PaddingSmall,
                        },
                    },
                }
            };

			// Abonnement gedeelte
			_MijnProfielSubscription = new RxOptionContentView
			{
				BackgroundColor = RxColors.TABLE_COLOM1_COLOR,
				TitleText = Strings.SUBSCRIPTION,
				TitleColor = RxColors.TABLE_COLOM2_COLOR,
				TitleTextColor = RxColors.DESKTOP_TEXT_COLOR,
				ContentView = new StackLayout
				{
					VerticalOptions = LayoutOptions.Fill, HorizontalOptions = LayoutOptions.Fill,
					Children = {
                        mSubscriptioncodeDesc,
                        mSubscriptioncodeSendBtn,
					},
				}
			};

			// One row and two star columns of equal weight, so each of the two panels that Update
			// adds gets half the width.
			DesktopMainGrid = new Grid
			{
				RowSpacing = 0,
				ColumnSpacing = 0,
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Fill,
				RowDefinitions = 
				{
					new RowDefinition { Height = new GridLength(50, GridUnitType.Star) },
				},
				ColumnDefinitions = 
				{
					new ColumnDefinition { Width = new GridLength(50, GridUnitType.Star) },
					new ColumnDefinition { Width = new GridLength(50, GridUnitType.Star) },
				},
			};

			Content = DesktopMainGrid;
			// Does nothing here because _User is still null; the real fill happens when User is
			// set or Appear runs.
			Update();
		}

		public string FirstName 
		{
			// Each accessor checks its control for null and falls back to a default: an empty
			// string, DateTime.MinValue or "M".
			get { return mEntryFirstName != null ? mEntryFirstName.ValueText : string.Empty; }
			set { if (mEntryFirstName != null) {	mEntryFirstName.ValueText = value; OnPropertyChanged("FirstName"); }}
		}
		public string LastName 
		{
			get { return mEntryLastName != null ? mEntryLastName.ValueText : string.Empty; }
			set { if (mEntryLastName != null) {	mEntryLastName.ValueText = value; OnPropertyChanged("LastName"); }}
		}
		public DateTime Birthday 
		{
			get { return mEntryDayOfBirth != null ? mEntryDayOfBirth.DatePicker.Date : DateTime.MinValue; }
			set { if (mEntryDayOfBirth != null) { mEntryDayOfBirth.DatePicker.Date = value; OnPropertyChanged("Birthday"); }}
		}
		public string Gender 
		{
			// Reads the picker's shown text; Strings.Vrouw gives "V" and anything else, including
			// no control, gives "M".
			get { return mGenderSwitch != null ? (mGenderSwitch.Value == Strings.Vrouw ? "V" : "M") : "M" ;  }
			// "V" selects index 0, and any other value, null included, selects index 1.
			set { if (mGenderSwitch != null) { mGenderSwitch.Picker.SelectedIndex = value == "V" ? 0 : 1; OnPropertyChanged("Gender"); }}
		}
		public User User
		{
			get { return _User; }
			// Assigning a user refreshes every field, the layout and the subscription text at
			// once.
			set { _User = value; Update(); }
		}

		private void OnFirstNameChangedEvent(string pText)
		{
			ScreensaverPage.Touch();
			// When the text is non-empty and differs from the stored first name, the caption turns
			// blue and is reset, which also removes a " *" left by CheckInputValid; typing "Ann"
			// over a stored "Anna" is one such case. Typing the stored name back leaves the colour
			// blue.
			if (mEntryFirstName != null && _User!=null && !string.IsNullOrEmpty(pText) && pText.CompareTo(_User.Firstname) != 0)
			{
				mEntryFirstName.TextColor = Color.Blue;
				mEntryFirstName.Text = Strings.Firstname;
			}
		}

		private void OnLastNameChangedEvent(string pText)
		{
			ScreensaverPage.Touch();
			// Same rule as the first name, compared against the stored Name.
			if (mEntryLastName != null && _User!=null && !string.IsNullOrEmpty(pText) && pText.CompareTo(_User.Name) != 0)
			{
				mEntryLastName.TextColor = Color.Blue;
				mEntryLastName.Text = Strings.Lastname;
			}
		}

		private void OnDementiaCodeChangedEvent(string pText)
		{
			ScreensaverPage.Touch();
		}

		private void OnDayOfBirthChangedEvent(DateTime pDate)
		{
			ScreensaverPage.Touch();
			// DateTime.MinValue counts as no date, and then nothing is marked.
			if (mEntryDayOfBirth != null && _User != null && mEntryDayOfBirth.Value != DateTime.MinValue)
			{
				if (mEntryDayOfBirth.Value.CompareTo(_User.Birthday) != 0)
				{
					mEntryDayOfBirth.TextColor = Color.Blue;
					mEntryDayOfBirth.Text = Strings.DayOfBirth;
				}
			}
		}

		private void OnGenderIndexChangedEvent(int pIndex)
		{
			ScreensaverPage.Touch();
		}

		private bool CheckInputValid()
		{
			// Despite its name, the flag ends true only when both names are filled; each empty
			// name sets it false and marks that entry red with " *".
			bool InvalidData = true;
			if (string.IsNullOrEmpty(FirstName))
			{
				if (mEntryFirstName != null)
				{
					mEntryFirstName.TextColor = Color.Red;
					mEntryFirstName.Text = Strings.Firstname + " *";
				}
				InvalidData = false;
			}
			if (string.IsNullOrEmpty(LastName))
			{
				if (mEntryLastName != null)
				{
					mEntryLastName.TextColor = Color.Red;
					mEntryLastName.Text = Strings.Lastname + " *";
				}
				InvalidData = false;
			}
			return InvalidData;
		}
		
		public override void Update()
		{
			// Any exception is written to the console and swallowed, so a failure part way through
			// leaves the controls only partly updated.
			try
			{
				if (_User != null)
				{
					// The email under the profile is hidden when a signed-in Mantelzorger is
					// viewing a patient.
					if (AccountService.Instance.User.IsMantelzorger && _User.IsPatient)
					{
						mProfielView.SubLabelText = string.Empty;
					}
					else
					{
						mProfielView.SubLabelText = AccountService.Instance.Account.Email;
					}
					
					// The grid is rebuilt only for a Mantelzorger or for the signed-in patient;
					// for other users it keeps whatever it held before.
					if (_User.IsMantelzorger || (_User == AccountService.Instance.User && _User.IsPatient))
					{
						if (DesktopMainGrid!=null)
						{
							// Clearing first stops the panels from piling up, because each Update
							// wraps the same section panels in new scroll views.
							DesktopMainGrid.Children.Clear();

							DesktopMainGrid.Children.Add(new ExtendedScrollView{
								BackgroundColor = RxColors.DESKTOP_WINDOW2_COLOR,
					            HeightRequest = ModelSettings.ScaleY(520),
					            Content = new StackLayout{
                                    Padding = new Thickness(Preferences._Padding),
					                VerticalOptions = LayoutOptions.FillAndExpand, Children = {
					                    _MijnProfiel,
					                },
					            },
					        },0,0);
							DesktopMainGrid.Children.Add(new ExtendedScrollView{
								BackgroundColor = RxColors.DESKTOP_WINDOW1_COLOR,
					            HeightRequest = ModelSettings.ScaleY(520),
					            Content = new StackLayout{
					                VerticalOptions = LayoutOptions.Fill,
                                                Padding = new Thickness(Preferences._Padding),
					                Children = {
					                    _UserSignOff,
					                    new ContentView {
					                        HeightRequest = Preferences._PaddingSmall,
					                    },
					                    _MijnProfielSubscription,
					                },
					            },
					        },1,0);
						}
					}

					// Abonnement
					if (_User.ValidUntil > DateTime.Now)
					{
						if (mSubscriptioncodeDesc != null)
						{
							mSubscriptioncodeDesc.Text = string.Format(Strings.SubscriptionValid, _User.ValidUntil.ToString("D", ModelData.Culture)) + "\n";
						}
						if (mSubscriptioncodeSendBtn != null)
						{
							mSubscriptioncodeSendBtn.IsVisible = false;
						}
					}
					else
					{
						// Three cases are checked, with the time part cleared first. A future
						// ValidUntil shows the valid text and hides the button; a past date after
						// 1 January 2000 shows the expired text; a date on or before it, such as
						// DateTime.MinValue, shows the subscribe text; both of these show the
						// button.
						if (ModelData.ClearTimeDate(_User.ValidUntil) > new DateTime(2000, 1, 1))
						{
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
							if (mSubscriptioncodeDesc != null)
							{
								mSubscriptioncodeDesc.Text = string.Format(Strings.DoSubscribeForFeatures, _User.ValidUntil.ToString("D", ModelData.Culture)) + "\n";
							}
							if (mSubscriptioncodeSendBtn != null)
							{
								mSubscriptioncodeSendBtn.IsVisible = true;
							}
						}
					}

					// These go through the properties, so each value lands in its control and
					// raises its property change.
					FirstName = _User.Firstname;
					LastName = _User.Name;
					Gender = _User.Gender;
					Birthday = _User.Birthday;
					Gender = _User.Gender;
					
					mProfielView.User = _User;
					mProfielView.Update();
					
					// The result is ignored; the call is made only to mark empty name fields red.
					CheckInputValid();
				}
			} 
			catch (Exception e) 
			{
				Console.WriteLine(e);
			}
		}
			
		public override void Appear()
		{
			// Content is reattached because Disappear set it to null.
			Content = DesktopMainGrid;
			Update();
		}

		public override void Disappear()
		{
			// Detaching the grid before the base call leaves the view empty while it is hidden.
			Content = null;
			base.Disappear();
		}

		public override bool Save()
		{
			bool hasChanged = false;
			// Without a user there is nothing to save, and false is returned.
			if (_User == null) 
			{
				return false;
			}
			// Each field is compared and copied only when it differs; for example, changing only
			// the last name from "Jansen" to "Janssen" updates Name and returns true.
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
			if (Birthday.CompareTo(_User.Birthday) != 0)
			{
				_User.Birthday = Birthday;
				hasChanged = true;
			}
			// The getter only ever yields "V" or "M", so a stored gender with any other value
			// always counts as changed.
			if (Gender.CompareTo(_User.Gender) != 0)
			{
				_User.Gender = Gender;
				hasChanged = true;
			}
			// Platform and Culture are stamped only when editing the signed-in user's own record,
			// and they do not count toward hasChanged.
			if (_User == AccountService.Instance.User) 
			{
				_User.Platform = Device.OS.ToString();
				_User.Culture = ModelData.Culture.EnglishName;
			}
			return hasChanged;
		}			

	}
}
