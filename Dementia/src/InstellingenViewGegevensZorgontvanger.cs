/*
 * Shows and edits the profile of the user held in _User inside a settings screen, and offers
 * subscription-code entry, signing in as the linked patient, and removing the link to that
 * patient. The constructor builds every control and wires the button commands once. Update then
 * fills the two-column grid and the fields from _User; it runs from the constructor, the User
 * setter, Appear, and after a redeemed code. Save copies the edited values back into _User, and
 * Disappear and Appear detach and restore the grid. The button handlers and the field-change
 * handlers touch ScreensaverPage, either briefly or around the whole command.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using XLabs.Forms.Controls;
using Acr.UserDialogs;
using Media.Plugin.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;

namespace Dementia
{
	class InstellingenViewGegevensZorgontvanger : InstellingenView
	{
		// Content Controls
		private RxLabelProfiel mProfielView = null;
		/// <summary>
		/// Name fields are editable and feed FirstName/LastName; birthday and gender below are
		/// created disabled, so they only display the values Update puts there.
		/// </summary>
		private RxLabelEntry mEntryFirstName = null;
		private RxLabelEntry mEntryLastName = null;
		private RxLabelDatePicker mEntryDayOfBirth = null;
		private RxLabelPicker mGenderSwitch = null;
		private RxOptionContentView _MijnProfiel = null;
		private RxOptionContentView _MijnProfielSubscription = null;
		private RxOptionContentView _UserLogin = null;
		private RxOptionContentView _UserDelete = null;
		private Label mSubscriptioncodeDesc = null;
		private Label _UserLoginDesc = null;
		private Label _UserDeleteDesc = null;
		private RxImageButton2 mChangePasswordBtn = null;
		private Button _UserLoginBtn = null;
		private Button _UserDeleteBtn = null;
		private Button mSubscriptioncodeSendBtn = null;

		// Main Grid
		private Grid DesktopMainGrid = null;
		/// <summary>
		/// Page that owns this view; the delete command needs it for the koppeling callback and for
		/// returning after a successful disconnect.
		/// </summary>
		InstellingenPatientPage _Parent = null;

		/// <summary>
		/// Re-entry guards for the async button commands: each is set before the first await and
		/// cleared at the end, so a second tap while a dialog or request is pending is ignored.
		/// </summary>
		private bool mChangePasswordBtnPressed = false;
		private bool mSubscriptioncodeSendBtnPressed = false;
		private bool mBuySubscriptionBtnPressed = false;
		private bool _UserLoginBtnPressed = false;
		private bool _UserDeleteBtnPressed = false;

		/// <summary>
		/// Profile being shown; null until the User setter runs, and while null Update changes
		/// nothing.
		/// </summary>
		private User _User = null;

		public string _Status = String.Empty;

		public InstellingenViewGegevensZorgontvanger(InstellingenPatientPage pParent)
		{
			_Parent = pParent;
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
			_UserLoginDesc = new Label
			{
				Text = Strings.LoginAsUserDesc,
				TextColor = RxColors.DESKTOP_TEXT_COLOR,
				FontFamily = "DIN-Regular",
				FontSize = RxFonts.FontsizeM,
				HorizontalTextAlignment = TextAlignment.Start,
				VerticalTextAlignment = TextAlignment.Start,
				HorizontalOptions = LayoutOptions.StartAndExpand
			};
			_UserDeleteDesc = new Label
			{
				Text = Strings.DeleteUserDesc,
				TextColor = RxColors.DESKTOP_TEXT_COLOR,
				FontFamily = "DIN-Regular",
				FontSize = RxFonts.FontsizeM,
				HorizontalTextAlignment = TextAlignment.Start,
				VerticalTextAlignment = TextAlignment.Start,
				HorizontalOptions = LayoutOptions.StartAndExpand
			};
			mChangePasswordBtn = new RxImageButton2
			{
				TranslationY = ModelSettings.ScaleY(4),
				ButtonColor = RxColors.MENUBUTTON1_BKG_COLOR,
				Text = Strings.WachtwoordWijzigen,
				TextColor = RxColors.MENUBUTTON1_TEXT_COLOR,
				FontFamily = "DIN-Medium",
				FontSize = RxFonts.FontsizeM,
				BorderWidth = 0.0,
				BorderRadius = (int)RxFonts.LabelSizeL / 2,
				WidthRequest = ModelSettings.ScaleUniform(170),
				HeightRequest = RxFonts.LabelSizeL,
				HorizontalOptions = LayoutOptions.EndAndExpand,
				VerticalOptions = LayoutOptions.Start,
				Command = new Command(async (o) =>
				{
					// Touch rather than Block, so the screensaver is not held off for the length
					// of the request.
					ScreensaverPage.Touch();
					if (!mChangePasswordBtnPressed)
					{
						mChangePasswordBtnPressed = true;

						UserDialogs.Instance.ShowLoading(String.Empty);
						// The address is stored in ModelData as well as used here; the alerts
						// below and the password page that follows rely on it being set first.
						ModelData._LastEnteredEmail = AccountService.Instance.Account.Email;
						String lConfirmcode = await AccountService.Instance.RequestConfirmcode(ModelData._LastEnteredEmail);
						UserDialogs.Instance.HideLoading();
						if (!String.IsNullOrEmpty(lConfirmcode))
						{
							await UserDialogs.Instance.AlertAsync(String.Format(Strings.ErrorInvalidUser, ModelData._LastEnteredEmail), Strings.ErrorTitle, Strings.OK);
						}
						else
						{
							await UserDialogs.Instance.AlertAsync(string.Format(Strings.ConfirmCodeReceivedDlgDescription, ModelData._LastEnteredEmail), Strings.ConfirmCodeReceivedDlgTitle, Strings.OK);
							await Navigation.PushAsync(new WachtwoordPage());
						}
						mChangePasswordBtnPressed = false;
					}
				})
			};
			mSubscriptioncodeSendBtn = new Button
			{
				TranslationY = ModelSettings.ScaleY(4),
				BackgroundColor = RxColors.MENUBUTTON1_BKG_COLOR,
				Text = Strings.SubscriptionCodeSend,
				TextColor = RxColors.MENUBUTTON1_TEXT_COLOR,
				FontFamily = "DIN-Medium",
				FontSize = RxFonts.FontsizeM,
				BorderWidth = 0.0,
				BorderRadius = (int)RxFonts.LabelSizeL / 2,
				WidthRequest = ModelSettings.ScaleUniform(170),
				HeightRequest = RxFonts.LabelSizeL,
				HorizontalOptions = LayoutOptions.End,
				VerticalOptions = LayoutOptions.Start,
				Command = new Command(async (o) =>
				{
					// Block/Unblock bracket the whole command, including the prompt, so the
					// screensaver cannot start while the user types a code.
					ScreensaverPage.Block();
					if (!mSubscriptioncodeSendBtnPressed)
					{
						mSubscriptioncodeSendBtnPressed = true;
						PromptResult lResult = await UserDialogs.Instance.PromptAsync(Strings.AskSubscriptionCodeDlgDescription, Strings.AskSubscriptionCodeDlgTitle, Strings.OK, Strings.CANCEL, Strings.SubscriptionCode);
						if (lResult != null && lResult.Ok)
						{
							// Whitespace is trimmed and letters are upper-cased; dashes are
							// removed only for the request. For example, input " ab-12 " becomes
							// "AB-12" in messages and "AB12" is sent.
							String pCode = lResult.Text.Trim().ToUpper();
							// Whitespace-only input trims to empty and ends up in this error
							// branch without contacting the server.
							if (String.IsNullOrEmpty(pCode))
							{
								await UserDialogs.Instance.AlertAsync(String.Format(Strings.ErrorInvalidSubscriptionCode, pCode), Strings.ErrorTitle, Strings.OK);
							}
							else
							{
								UserDialogs.Instance.ShowLoading(Strings.Edit);
								await AccountService.Instance.RequestUseSubscriptionCode(_User.Id, pCode.Replace("-", String.Empty));
								// The user is reloaded before ErrorCode is read, so the success
								// branch can show the ValidUntil date returned by the server.
								await AccountService.Instance.RefreshUser(_User);
								UserDialogs.Instance.HideLoading();
								// AccountService.ErrorCode is a static value read after both
								// awaited calls; 0 is the success case, the listed codes map to
								// specific messages, and any other value shows the generic server
								// error with the number.
								switch (AccountService.ErrorCode)
								{
									case 404:
										await UserDialogs.Instance.AlertAsync(String.Format(Strings.ErrorEmailOnBekendOpServer, String.Empty), Strings.ErrorTitle, Strings.OK);
										break;
									case 405:
										await UserDialogs.Instance.AlertAsync(String.Format(Strings.ErrorCodeOnBekendOpServer, pCode), Strings.ErrorTitle, Strings.OK);
										break;
									case 406:
										await UserDialogs.Instance.AlertAsync(String.Format(Strings.ErrorCodeIngebruikOpServer, pCode), Strings.ErrorTitle, Strings.OK);
										break;
									case 407:
										await UserDialogs.Instance.AlertAsync(Strings.ErrorNotFound404, Strings.ErrorTitle, Strings.OK);
										break;
									case 0:
										RxStats.LogAction("CodeUseded", AccountService.Instance.Account.Username, pCode, String.Empty, String.Empty, String.Empty);
										// A redeemed code that still leaves ValidUntil in the past
										// gets a success title with an empty message.
										if (_User.ValidUntil > DateTime.Now)
										{
											await UserDialogs.Instance.AlertAsync(String.Format(Strings.SUBSCRIPTION_SUCCESS, _User.ValidUntil.ToString("D", ModelData.Culture)), Strings.SUCCESS_TITLE, Strings.OK);
										}
										else
										{
											await UserDialogs.Instance.AlertAsync(String.Empty, Strings.SUCCESS_TITLE, Strings.OK);
										}
										// Update user
										Update();
										break;
									default:
										await UserDialogs.Instance.AlertAsync(String.Format(Strings.ServerError, AccountService.ErrorCode), Strings.ErrorTitle, Strings.OK);
										break;
								}
							}
						}
						mSubscriptioncodeSendBtnPressed = false;
					}
					ScreensaverPage.Unblock();
				})
			};
			_UserLoginBtn = new Button
			{
				TranslationY = ModelSettings.ScaleY(4),
				BackgroundColor = RxColors.MENUBUTTON1_BKG_COLOR,
				Text = Strings.LoginAsUserBtn,
				TextColor = RxColors.MENUBUTTON1_TEXT_COLOR,
				FontFamily = "DIN-Medium",
				FontSize = RxFonts.FontsizeM,
				BorderWidth = 0.0,
				BorderRadius = (int)RxFonts.LabelSizeL / 2,
				WidthRequest = ModelSettings.ScaleUniform(170),
				HeightRequest = RxFonts.LabelSizeL,
				HorizontalOptions = LayoutOptions.EndAndExpand,
				VerticalOptions = LayoutOptions.Start,
				Command = new Command(async (o) =>
				{
					ScreensaverPage.Block();
					if (!_UserLoginBtnPressed)
					{
						_UserLoginBtnPressed = true;
						// Does nothing when there is no current patient; the pressed flag is still
						// reset.
						if (AccountService.Instance.Patient != null)
						{
							// The patient id is read before signing out, so the sign-in that
							// follows uses the patient that was selected when the button was
							// pressed.
							String lId = AccountService.Instance.Patient.Id;
							DialogService.ShowLoading($"{Strings.SignOut}...");
							// Delay en hide loading daarna, omdat de HideLoading ervoor zorgt dat de loading hide wel goed start maar niet echt goed afgesloten wordt.
							await Task.Delay(100);
							AccountService.Instance.SignOutQuick();
							// The boolean result of the sign-in is not checked; the navigation
							// reset below runs either way.
							await SignIn(lId);
							DialogService.HideLoading();
							await Task.Delay(100);
							// Hak? omdat na PopToRootAsync Popup van oefenen niet wordt weggehaald
							if (RxInitPage.mThis != null)
							{
								// On iOS the states are reset before popping to the root; on other
								// platforms PrepareReset runs first and ResetStates only after the
								// pop has completed.
								if (Preferences._IOS)
								{
									RxInitPage.mThis.ResetStates();
									await App.Instance.Navigation.Navigation.PopToRootAsync();
								}
								else
								{
									RxInitPage.mThis.PrepareReset();
									await App.Instance.Navigation.Navigation.PopToRootAsync();
									RxInitPage.mThis.ResetStates();
								}
							}
						}
						_UserLoginBtnPressed = false;
					}
					ScreensaverPage.Unblock();
				})
			};
			_UserDeleteBtn = new Button
			{
				TranslationY = ModelSettings.ScaleY(4),
				BackgroundColor = RxColors.MENUBUTTON1_BKG_COLOR,
				Text = Strings.ZorgDelete,
				TextColor = RxColors.MENUBUTTON1_TEXT_COLOR,
				FontFamily = "DIN-Medium",
				FontSize = RxFonts.FontsizeM,
				BorderWidth = 0.0,
				BorderRadius = (int)RxFonts.LabelSizeL / 2,
				WidthRequest = ModelSettings.ScaleUniform(170),
				HeightRequest = RxFonts.LabelSizeL,
				HorizontalOptions = LayoutOptions.EndAndExpand,
				VerticalOptions = LayoutOptions.Start,
				Command = new Command(async (o) =>
				{
					ScreensaverPage.Block();
					if (!_UserDeleteBtnPressed)
					{
						_UserDeleteBtnPressed = true;
						// Requires a connection, a current patient and a parent page; otherwise
						// the tap only toggles the guard.
						if (ModelSettings.HasInternet && AccountService.Instance.Patient != null && _Parent != null)
						{
							// The name is captured before the disconnect so the confirmation can
							// still mention the user once the link is gone.
							String lGebruikersnaam = AccountService.Instance.Patient.FullName;
							// HandleDisconnect returns false when nothing was disconnected; only a
							// true result returns to the parent and shows the alert.
							if (await InstellingenViewKoppelen.HandleDisconnect(AccountService.Instance.Patient, _Parent.OnKoppelingEvent))
							{
								_Parent.InternalReturn();
								DialogService.Alert(Strings.AppName, String.Format(Strings.HasUnfriended, lGebruikersnaam));
							}
						}
						_UserDeleteBtnPressed = false;
					}
					ScreensaverPage.Unblock();
				})
			};
			mEntryFirstName = new RxLabelEntry()
			{
				Text = Strings.Firstname,
				ValueText = String.Empty,
				Placeholder = Strings.EntryFirstname,
				TextColor = RxColors.DESKTOP_TEXT_COLOR,
				FontFamily = "DIN-Medium",
				FontSize = RxFonts.FontsizeM,
				Orientation = XLabs.Enums.ImageOrientation.RightOfText,
				WidthRequest = ModelSettings.ScaleX(380),
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Start,
				OnTextChanged = OnFirstNameChangedEvent
			};
			mEntryLastName = new RxLabelEntry()
			{
				Text = Strings.Lastname,
				ValueText = String.Empty,
				Placeholder = Strings.EntryLastname,
				TextColor = RxColors.DESKTOP_TEXT_COLOR,
				FontFamily = "DIN-Medium",
				FontSize = RxFonts.FontsizeM,
				Orientation = XLabs.Enums.ImageOrientation.RightOfText,
				WidthRequest = ModelSettings.ScaleX(380),
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Start,
				OnTextChanged = OnLastNameChangedEvent
			};
			// Completing the first-name entry moves focus to the last-name entry, and completing
			// that one just closes the keyboard.
			mEntryFirstName.Next = mEntryLastName;
			mEntryLastName.Entry.Completed += (object sender, EventArgs e) =>
			{
				mEntryLastName.Entry.Unfocus();
			};
			mEntryDayOfBirth = new RxLabelDatePicker()
			{
				IsEnabled = false,
				Text = Strings.DayOfBirth,
				Value = DateTime.Now,
				TextColor = RxColors.DESKTOP_TEXT_COLOR,
				FontFamily = "DIN-Medium",
				FontSize = RxFonts.FontsizeM,
				Orientation = XLabs.Enums.ImageOrientation.RightOfText,
				WidthRequest = ModelSettings.ScaleX(380),
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Start,
				OnDateChanged = OnDayOfBirthChangedEvent
			};
			mGenderSwitch = new RxLabelPicker()
			{
				IsEnabled = false,
				Text = Strings.Gender,
				TextColor = RxColors.DESKTOP_TEXT_COLOR,
				FontFamily = "DIN-Medium",
				FontSize = RxFonts.FontsizeM,
				Orientation = XLabs.Enums.ImageOrientation.RightOfText,
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Start,
				OnIndexChanged = OnGenderIndexChangedEvent,
			};

			// Item order matters: index 0 is Vrouw and index 1 is Man, which the Gender property
			// maps to "V" and "M".
			mGenderSwitch.Picker.Items.Add(Strings.Vrouw);
			mGenderSwitch.Picker.Items.Add(Strings.Man);
			mGenderSwitch.Picker.SelectedIndex = 0;
			// Profiel
			mProfielView = new RxLabelProfiel
			{
				User = _User,
				SubLabelText = AccountService.Instance.Account.Email,
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.StartAndExpand,
				HeightRequest = ModelSettings.ScaleUniform(140),
				ImageWidthRequest = ModelSettings.ScaleUniform(140) - RxFonts.LabelSizeM,
				ImageHeightRequest = ModelSettings.ScaleUniform(140) - RxFonts.LabelSizeM,
				Command = new Command(async (o) =>
				{
					// The outcome of the action sheet decides the path: camera or library picks a
					// file, CANCEL or an empty pick exits early, and any other answer leaves lFile
					// null and reaches the alert below.
					ScreensaverPage.Block();
					RxLabelProfiel lProfielView = (o as RxLabelProfiel);
					List<Moment> lMyProfileFotos = null;
					RxMediaPicker lMediaPicker = new RxMediaPicker();
					MediaFile lFile = null;
					String optionSelected = String.Empty;

					if (lMediaPicker.HasCamera())
					{
						optionSelected = await UserDialogs.Instance.ActionSheetAsync(Strings.AskSelectPhotoCamera, "cancel", null, Strings.SelectPhotoFromCamera, Strings.SelectPhotoFromLibrary, Strings.CANCEL);
					}
					else
					{
						optionSelected = await UserDialogs.Instance.ActionSheetAsync(Strings.AskSelectPhotoLibrary, "cancel", null, Strings.SelectPhotoFromLibrary, Strings.CANCEL);
					}
					if (optionSelected == Strings.SelectPhotoFromCamera)
					{
						lFile = await lMediaPicker.TakePicture(true);
						if (lFile == null)
						{
							ScreensaverPage.Unblock();
							return;
						}
						RxStats.LogAction("ProfielFoto.VanCamera");
					}
					else if (optionSelected == Strings.SelectPhotoFromLibrary)
					{
						lFile = await lMediaPicker.SelectPicture();
						if (lFile == null)
						{
							ScreensaverPage.Unblock();
							return;
						}
						RxStats.LogAction("ProfielFoto.VanBibliotheek");
					}
					else if (optionSelected == Strings.CANCEL)
					{
						ScreensaverPage.Unblock();
						return;
					}
					String lImageUrl = String.Empty;
					if (lFile == null)
					{
						await UserDialogs.Instance.AlertAsync(Strings.ErrorAndTryAgain, Strings.MomentSelectAPhoto, Strings.OK);
					}
					else
					{
						UserDialogs.Instance.ShowLoading(Strings.ProfielPhotoChange);
						await Task.Delay(100);
						// The list starts as null, so it is fetched from MomentService on every
						// tap.
						if (lMyProfileFotos == null)
						{
							lMyProfileFotos = await MomentService.Instance.GetMyProfileMoments();
						}
						Moment lSelectedProfileMoment = null;
						// An earlier profile photo whose file name matches, ignoring case, is
						// reused by URL instead of being uploaded again; for example "IMG_01.jpg"
						// matches a stored "img_01.JPG".
						String lFilename = System.IO.Path.GetFileName(lFile.Path);
						foreach (Moment lProfileMoment in lMyProfileFotos)
						{
							if (String.Compare(lFilename, lProfileMoment.Filename, true) == 0)
							{
								lSelectedProfileMoment = lProfileMoment;
								break;
							}
						}
						if (lSelectedProfileMoment == null)
						{
							lImageUrl = await MomentService.Instance.SendProfileMoment(lFile.GetStream(), lFilename);
						}
						else
						{
							lImageUrl = lSelectedProfileMoment.MomentUrl;
						}
						if (_User != null)
						{
							// Reference comparison: the patient setter is used only when this view
							// shows the very object held as Patient, and the user setter
							// otherwise.
							if (_User == AccountService.Instance.Patient)
							{
								AccountService.Instance.SetPatientProfileImage(lImageUrl);
							}
							else
							{
								AccountService.Instance.SetUserProfileImage(lImageUrl);
							}
							if (lProfielView != null)
							{
								lProfielView.Update();
							}
						}
						UserDialogs.Instance.HideLoading();
					}
					ScreensaverPage.Unblock();
				})
			};
			// The command receives the profile view as its parameter, which its handler casts back
			// to call Update after the image changes.
			mProfielView.CommandParameter = mProfielView;

			// The four option panels are built once here and placed into the grid by Update, so
			// they survive each rebuild of the grid's children.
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
						new ContentView { HeightRequest = Preferences._PaddingLarge },
						mEntryFirstName,
						mEntryLastName,
						mEntryDayOfBirth,
						mGenderSwitch,
						mChangePasswordBtn
					}
				}
			};
			_MijnProfielSubscription = new RxOptionContentView
			{
				BackgroundColor = RxColors.TABLE_COLOM1_COLOR,
				TitleText = Strings.SUBSCRIPTION,
				TitleColor = RxColors.TABLE_COLOM2_COLOR,
				TitleTextColor = RxColors.DESKTOP_TEXT_COLOR,
				ContentView = new StackLayout
				{
					VerticalOptions = LayoutOptions.Fill,
					HorizontalOptions = LayoutOptions.Fill,
					Children =
					{
						mSubscriptioncodeDesc,
						new ContentView { HeightRequest = Preferences._Padding },
						mSubscriptioncodeSendBtn,
						new ContentView { HeightRequest = Preferences._PaddingSmall }
					}
				}
			};
			_UserLogin = new RxOptionContentView
			{
				BackgroundColor = RxColors.TABLE_COLOM1_COLOR,
				TitleText = Strings.LoginAsUserTitle,
				TitleColor = RxColors.TABLE_COLOM2_COLOR,
				TitleTextColor = RxColors.DESKTOP_TEXT_COLOR,
				ContentView = new StackLayout
				{
					VerticalOptions = LayoutOptions.Fill,
					HorizontalOptions = LayoutOptions.Fill,
					Children =
					{
						_UserLoginDesc,
						new ContentView { HeightRequest = Preferences._Padding },
						_UserLoginBtn,
						new ContentView { HeightRequest = Preferences._PaddingSmall }
					}
				}
			};
			_UserDelete = new RxOptionContentView
			{
				BackgroundColor = RxColors.TABLE_COLOM1_COLOR,
				TitleText = Strings.DeleteUserTitle,
				TitleColor = RxColors.TABLE_COLOM2_COLOR,
				TitleTextColor = RxColors.DESKTOP_TEXT_COLOR,
				ContentView = new StackLayout
				{
					VerticalOptions = LayoutOptions.Fill,
					HorizontalOptions = LayoutOptions.Fill,
					Children =
					{
						_UserDeleteDesc,
						new ContentView { HeightRequest = Preferences._Padding },
						_UserDeleteBtn,
						new ContentView { HeightRequest = Preferences._PaddingSmall }
					}
				}
			};

			// MAIN CONTENTVIEW
			DesktopMainGrid = new Grid
			{
				RowSpacing = 0,
				ColumnSpacing = 0,
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Fill,
				RowDefinitions =
					{
						new RowDefinition
						{
							// One star row and two star columns, so the profile panel and the
							// action panels each get half of the width.
							Height = new GridLength(1, GridUnitType.Star)
						},
					},
				ColumnDefinitions =
					{
						new ColumnDefinition
						{
							Width = new GridLength(1, GridUnitType.Star)
						},
						new ColumnDefinition
						{
							Width = new GridLength(1, GridUnitType.Star)
						}
					}
			};

			// The grid stays empty until Update finds a patient in _User.
			Content = DesktopMainGrid;

			Update();
		}

		public String FirstName
		{
			// While the entry does not exist, the getter returns an empty string and the setter
			// does nothing, including OnPropertyChanged.
			get { return mEntryFirstName == null ? String.Empty : mEntryFirstName.ValueText; }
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
			get { return mEntryLastName == null ? String.Empty : mEntryLastName.ValueText; }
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
			// Returns DateTime.MinValue when the picker is absent, the same value that
			// OnDayOfBirthChangedEvent skips.
			get { return mEntryDayOfBirth == null ? DateTime.MinValue : mEntryDayOfBirth.DatePicker.Date; }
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
			// Any picker value other than Vrouw, and a missing picker, read as "M".
			get { return mGenderSwitch == null ? "M" : mGenderSwitch.Value == Strings.Vrouw ? "V" : "M"; }
			set
			{
				if (mGenderSwitch != null)
				{
					// Only "V" selects index 0; "M", an empty string or null all select index 1
					// (Man).
					mGenderSwitch.Picker.SelectedIndex = (value == "V") ? 0 : 1;
					OnPropertyChanged("Gender");
				}
			}
		}
		public User User
		{
			get
			{
				return _User;
			}
			set
			{
				// Assigning a user immediately refreshes the whole view through Update.
				_User = value;
				Update();
			}
		}

		private void OnFirstNameChangedEvent(String pText)
		{
			ScreensaverPage.Touch();
			// A non-empty name that differs from the stored one turns the label blue and resets
			// its text, which removes the " *" marker added by CheckInputValid; matching or empty
			// text leaves the label as it is.
			if (mEntryFirstName != null && _User != null && !String.IsNullOrEmpty(pText))
			{
				if (pText.CompareTo(_User.Firstname) != 0)
				{
					mEntryFirstName.TextColor = Color.Blue;
					mEntryFirstName.Text = Strings.Firstname;
				}
			}
		}
		private void OnLastNameChangedEvent(String pText)
		{
			ScreensaverPage.Touch();
			if (mEntryLastName != null && _User != null && !String.IsNullOrEmpty(pText))
			{
				if (pText.CompareTo(_User.Name) != 0)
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
			// MinValue is treated as no date, so it never marks the label as changed.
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
		/// <summary>
		/// Both fields are checked so that both get the red " *" marker when empty; the result is
		/// false if either is empty.
		/// </summary>
		private bool CheckInputValid()
		{
			bool lValid = true;
			if (String.IsNullOrEmpty(FirstName))
			{
				if (mEntryFirstName != null)
				{
					mEntryFirstName.TextColor = Color.Red;
					mEntryFirstName.Text = Strings.Firstname + " *";
				}
				lValid = false;
			}
			if (String.IsNullOrEmpty(LastName))
			{
				if (mEntryLastName != null)
				{
					mEntryLastName.TextColor = Color.Red;
					mEntryLastName.Text = Strings.Lastname + " *";
				}
				lValid = false;
			}
			return lValid;
		}

		/// <summary>
		/// Returns whether LoginByUserId succeeded for the given id.
		/// </summary>
		private async Task<bool> SignIn(String pUserId)
		{
			return await AccountService.Instance.LoginByUserId(pUserId);
		}
		public override void Update()
		{
			// All exceptions are caught and only written to the console, so a failure part way
			// through leaves the fields filled up to that point.
			try
			{
				if (_User != null)
				{
					// The e-mail under the photo is hidden when the signed-in user is a
					// Mantelzorger viewing a patient, because that address belongs to the
					// signed-in account.
					if (AccountService.Instance.User.IsMantelzorger && _User.IsPatient)
					{
						mProfielView.SubLabelText = String.Empty;
					}
					else
					{
						mProfielView.SubLabelText = AccountService.Instance.Account.Email;
					}
					// The grid is rebuilt only for patients; for other users it keeps whatever
					// children it had, empty after construction.
					if (_User.IsPatient)
					{
						if (DesktopMainGrid != null)
						{
							// Children are cleared before the two scroll views are added, so
							// repeated Updates do not stack copies in the cells.
							DesktopMainGrid.Children.Clear();
							DesktopMainGrid.Children.Add(new ExtendedScrollView
							{
								BackgroundColor = RxColors.DESKTOP_WINDOW2_COLOR,
								HeightRequest = ModelSettings.ScaleY(520),
								Content = new StackLayout
								{
									Padding = new Thickness(Preferences._Padding),
									VerticalOptions = LayoutOptions.FillAndExpand,
									Children =
									{
										_MijnProfiel
									}
								}
							}, 0, 0);
							DesktopMainGrid.Children.Add(new ExtendedScrollView
							{
								BackgroundColor = RxColors.DESKTOP_WINDOW1_COLOR,
								HeightRequest = ModelSettings.ScaleY(520),
								Content = new StackLayout
								{
									VerticalOptions = LayoutOptions.Fill,
									Padding = new Thickness(Preferences._Padding),
									Children =
									{
										_UserLogin,
										_UserDelete,
										_MijnProfielSubscription
									}
								}
							}, 1, 0);
							if (_UserDeleteDesc != null)
							{
								_UserDeleteDesc.Text = String.Format(Strings.DeleteUserDesc, _User.FullName);
							}
						}
					}

					// Three subscription states: a future ValidUntil shows the date and hides the
					// send button; a past date later than 2000-01-01 after ClearTimeDate shows the
					// expired text; anything else, such as DateTime.MinValue, asks the user to
					// subscribe.
					if (_User.ValidUntil > DateTime.Now)
					{
						if (mSubscriptioncodeDesc != null)
						{
							mSubscriptioncodeDesc.Text = String.Format(Strings.SubscriptionValid, _User.ValidUntil.ToString("D", ModelData.Culture));
						}
						if (mSubscriptioncodeSendBtn != null)
						{
							mSubscriptioncodeSendBtn.IsVisible = false;
						}
					}
					else if (ModelData.ClearTimeDate(_User.ValidUntil) > new DateTime(2000, 1, 1))
					{
						if (mSubscriptioncodeDesc != null)
						{
							mSubscriptioncodeDesc.Text = String.Format(Strings.DoSubscriptionInValid, _User.ValidUntil.ToString("D", ModelData.Culture));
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
							mSubscriptioncodeDesc.Text = String.Format(Strings.DoSubscribeForFeatures, _User.ValidUntil.ToString("D", ModelData.Culture));
						}
						if (mSubscriptioncodeSendBtn != null)
						{
							mSubscriptioncodeSendBtn.IsVisible = true;
						}
					}
					// Values go through the properties, so each assignment raises
					// OnPropertyChanged and also updates the controls.
					FirstName = _User.Firstname;
					LastName = _User.Name;
					Gender = _User.Gender;
					Birthday = _User.Birthday;
					Gender = _User.Gender;
					mProfielView.User = _User;
					mProfielView.Update();
					// Marks empty names in red right away; the result is not used here.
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
			// Restores the grid detached by Disappear before refreshing it.
			Content = DesktopMainGrid;
			Update();
		}
		public override void Disappear()
		{
			// Content is dropped on leaving; Appear restores it and calls Update, which re-adds
			// the grid's children.
			Content = null;
			base.Disappear();
		}

		public override bool Save()
		{
			// Becomes true only when at least one of the four profile fields differs from _User.
			Boolean save = false;

			if (_User == null)
				return false;

			// The view's values overwrite _User in memory; sending them to the server is not done
			// in this method.
			if (_User.Firstname.CompareTo(FirstName) != 0)
			{
				_User.Firstname = FirstName;
				save = true;
			}
			if (_User.Name.CompareTo(LastName) != 0)
			{
				_User.Name = LastName;
				save = true;
			}
			if (Birthday.CompareTo(_User.Birthday) != 0)
			{
				_User.Birthday = Birthday;
				save = true;
			}
			if (Gender.CompareTo(_User.Gender) != 0)
			{
				_User.Gender = Gender;
				save = true;
			}

			// For the signed-in user, Platform and Culture are refreshed whether or not anything
			// else changed, and this does not affect the returned flag.
			if (_User == AccountService.Instance.User)
			{
				_User.Platform = Device.OS.ToString();
				_User.Culture = ModelData.Culture.EnglishName;
			}

			return save;
		}
	}
}
