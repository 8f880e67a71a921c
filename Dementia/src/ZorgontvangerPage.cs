/*
 * Builds a full-screen page on which the signed-in user creates a new account with role PATIENT
 * and links it to their own account, next to a panel for coupling to existing accounts. The
 * constructor builds a header, a cancel button and two half-width panels, then places them in
 * fixed-size grids. The register button runs CheckInputValid, asks AccountService whether the
 * email is already known, and otherwise runs ExecuteSignUpUserCommand. That method registers the
 * account, creates the friendship, points the current user at the new patient, refreshes the
 * shared services and raises OnKoppelingEvent. The coupling button hands off to
 * InstellingenViewKoppelen, and leaving the page always goes through InternalReturn, which pops at
 * most once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin;
using Xamarin.Forms;
using XLabs.Forms.Controls;
using XLabs.Ioc;
using XLabs.Platform.Device;
using XLabs.Platform.Services.Media;
using XLabs.Serialization;
using Newtonsoft.Json;
using Acr.UserDialogs;

using XLabs;
using XLabs.Platform.Services;

namespace Dementia
{
	class ZorgontvangerPage : ContentPage
	{
		/// <summary>
		/// Reads and writes go straight through to the entry control, so the form is the only store
		/// of this value. Before CreateRegistreren has run the getter returns an empty string, and
		/// the setter does nothing and raises no PropertyChanged.
		/// </summary>
		public string FirstName
		{
			get { return mEntryFirstName != null ? mEntryFirstName.ValueText : string.Empty; }
			set
			{
				if (mEntryFirstName != null)
				{
					mEntryFirstName.ValueText = value;
					OnPropertyChanged("FirstName");
				}
			}
		}

		/// <summary>
		/// Same pass-through pattern as FirstName, backed by mEntryLastName.
		/// </summary>
		public string LastName
		{
			get { return mEntryLastName != null ? mEntryLastName.ValueText : string.Empty; }
			set
			{
				if (mEntryLastName != null)
				{
					mEntryLastName.ValueText = value;
					OnPropertyChanged("LastName");
				}
			}
		}

		/// <summary>
		/// Returns the text as OnEmailChangedEvent left it, already lower-cased, so the existence
		/// check, the username and the gravatar URL all see the lower-case form.
		/// </summary>
		public string Email
		{
			get { return mEntryEmail != null ? mEntryEmail.ValueText : string.Empty; }
			set
			{
				if (mEntryEmail != null)
				{
					mEntryEmail.ValueText = value;
					OnPropertyChanged("Email");
				}
			}
		}

		/// <summary>
		/// Backed by mEntryPassword; CheckInputValid requires at least 6 characters here.
		/// </summary>
		public string Password
		{
			get { return mEntryPassword != null ? mEntryPassword.ValueText : string.Empty; }
			set
			{
				if (mEntryPassword != null)
				{
					mEntryPassword.ValueText = value;
					OnPropertyChanged("Password");
				}
			}
		}

		/// <summary>
		/// Backed by mEntryPasswordVerify; CheckInputValid compares it against Password.
		/// </summary>
		public string PasswordVerify
		{
			get { return mEntryPasswordVerify != null ? mEntryPasswordVerify.ValueText : string.Empty; }
			set
			{
				if (mEntryPasswordVerify != null)
				{
					mEntryPasswordVerify.ValueText = value;
					OnPropertyChanged("PasswordVerify");
				}
			}
		}

		/// <summary>
		/// Set on the first InternalReturn and never cleared, so one page instance pops itself at
		/// most once even if several buttons fire.
		/// </summary>
		private bool _IsReturning = false;
		private RxImageButton OkBtn;

		RxOptionContentView _RegistrerenOptions;

		RxLabel _RegisterDesc;

		RxLabelEntry mEntryFirstName;
		RxLabelEntry mEntryLastName;
		RxLabelEntry mEntryEmail;
		RxLabelEntry mEntryPassword;
		RxLabelEntry mEntryPasswordVerify;

		RxOptionContentView _CouplingOptions;

		RxLabel _CouplingDesc;
		RxLabel _CouplingHeader;
		RxLabel mEntryCouplingcode;

		Button mChangeCouplingCodeBtn;
		Button mAddContactBtn;
		Button mCouplingBtn;

		RxOptionContentView _Koppelcode;

		/// <summary>
		/// Raised with true after a successful sign-up, forwarded by OnConnectPatient, and passed
		/// to the InstellingenViewKoppelen coupling handlers as their completion callback.
		/// </summary>
		public RxBoolChangedHandler OnKoppelingEvent;

		Command _CouplingCommand;

		ListView _ContactsView;

		Grid DesktopGrid;

		/// <summary>
		/// Checked at the start of ExecuteSignUpUserCommand; when true the sign-up returns at once
		/// without doing anything.
		/// </summary>
		private bool _IsBusy;

		public RxBoolChangedHandler OnRegisterUser;

		public ZorgontvangerPage()
		{
			this.Title = Strings.Patient + " " + Strings.Registreren;

			NavigationPage.SetHasNavigationBar(this, false);

			DefaultHeader header = new DefaultHeader
			{
				Padding = new Thickness(0, 0),
				RowSpacing = 0,
				ColumnSpacing = 0,
				Title = this.Title, HelpCommand = new Command(async () =>
				{
					// Blocked for the whole help flow and unblocked only after PushAsync has
					// completed.
					ScreensaverPage.Block();

					string title = Strings.InstellingenHelp;
					// The query value is the seconds elapsed since midnight, so help URLs built at
					// different moments differ, e.g. 12:00:00 gives "?cclear=43200".
					var rand = "?cclear=" + (DateTime.Now.TimeOfDay.TotalSeconds);
					string sURL = Preferences.StandardHelpURL + "instellingen_koppeling.html";
					sURL = sURL + rand;
					RxKioskWebViewPage helpPage = new RxKioskWebViewPage(title, sURL);
					// The pushed help page gets its own help button hidden.
					helpPage._Header.HideShowHelp(false);
					await Navigation.PushAsync(helpPage);
					ScreensaverPage.Unblock();
				})
			};

			OkBtn = new RxImageButton()
			{
				TranslationY = ModelSettings.ScaleY(-10),
				BackgroundColor = RxColors.MENUBUTTON2_BKG_COLOR,
				Text = Strings.CANCEL,
				TextColor = RxColors.MENUBUTTON2_TEXT_COLOR,
				IconOrientation = XLabs.Enums.ImageOrientation.ImageToLeft,
				FontFamily = RxFonts.Din_Medium,
				FontSize = RxFonts.FontsizeBtnM,
				BorderColor = RxColors.MENUBUTTON2_BORDER_COLOR,
				BorderWidth = 2,
				BorderRadius = ModelSettings.ScaleUniform(55) / 2,
				WidthRequest = ModelSettings.ScaleUniform(223),
				HeightRequest = ModelSettings.ScaleUniform(55),
				IconWidthRequest = ModelSettings.ScaleUniform(50),
				IconHeightRequest = ModelSettings.ScaleUniform(50),
				IconSource = RxImageSource.FromFile(RxIcon.i_cancel),
				HorizontalOptions = LayoutOptions.Start,
				VerticalOptions = LayoutOptions.Center,
				Command = new Command(o =>
				{
					ScreensaverPage.Touch();
					// The cancel button does nothing else: no field is cleared, and the page
					// simply pops through the one-shot guard.
					InternalReturn();
				}),
			};


			// CreateRegistreren must run first because CreateKoppelen puts _RegisterDesc into the
			// coupling panel; in the reverse order that child would still be null.
			CreateRegistreren();
			CreateKoppelen();

			// The three rows (20 + 542 + 80 scaled) add up to the 642 body row of MasterGrid. The
			// columns split the screen width into side / middle / side; with a 1024 screen and a
			// side width of 200 this gives 100, 824 and 100.
			DesktopGrid = new Grid
			{
				RowSpacing = 0,
				ColumnSpacing = 0,
				BackgroundColor = RxColors.DESKTOP_BKG_COLOR,
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Start,
				RowDefinitions =
				{
					new RowDefinition { Height = new GridLength(ModelSettings.ScaleY(20), GridUnitType.Absolute) },
					new RowDefinition { Height = new GridLength(ModelSettings.ScaleY(542), GridUnitType.Absolute) },
					new RowDefinition { Height = new GridLength(ModelSettings.ScaleY(80), GridUnitType.Absolute) },
				},
				ColumnDefinitions =
				{
					new ColumnDefinition { Width = new GridLength(Preferences._DesktopSideWidth/2, GridUnitType.Absolute) },
					new ColumnDefinition { Width = new GridLength(Preferences._ScreenWidth - Preferences._DesktopSideWidth, GridUnitType.Absolute) },
					new ColumnDefinition { Width = new GridLength(Preferences._DesktopSideWidth/2, GridUnitType.Absolute) },
				}
			};

			if (_RegistrerenOptions != null)
			{
				// Both panels share cell (1,1). Each is half of the middle width minus the
				// padding, one aligned Start and one End, so they sit side by side with a gap
				// equal to _Padding. For example, 824 minus 20 padding gives two 402-wide panels
				// and a 20-wide gap.
				DesktopGrid.Children.Add(_RegistrerenOptions, 1, 1);
			}

			if (_CouplingOptions != null)
			{
				DesktopGrid.Children.Add(_CouplingOptions, 1, 1);
			}
			// The cancel button sits alone in the 80-high bottom row of the middle column.
			DesktopGrid.Children.Add(OkBtn, 1, 2);

			Grid MasterGrid = new Grid
			{
				BackgroundColor = RxColors.DESKTOP_BKG_COLOR,
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Start,
				RowDefinitions =
				{
					new RowDefinition { Height = new GridLength(ModelSettings.ScaleY(126), GridUnitType.Absolute) },
					new RowDefinition { Height = new GridLength(ModelSettings.ScaleY(642), GridUnitType.Absolute) },
				},
				ColumnDefinitions =
				{

					new ColumnDefinition { Width = new GridLength(ModelSettings.ScaleX(1024), GridUnitType.Absolute) },
				}
			};

			// Header row is 126 scaled units and the body row 642; the single column is 1024
			// scaled units wide.
			MasterGrid.Children.Add(header, 0, 0);
			MasterGrid.Children.Add(DesktopGrid, 0, 1);


			Content = MasterGrid;
		}

		private void CreateRegistreren()
		{
			_RegisterDesc = new RxLabel()
			{
				IsEnabled = false,
				Text = Strings.RegisterPatientDesc,
				TextColor = RxColors.DESKTOP_TEXT_COLOR,
				FontFamily = RxFonts.Din_Regular,
				FontSize = RxFonts.FontsizeM,
				HorizontalTextAlignment = TextAlignment.Start,
				VerticalTextAlignment = TextAlignment.Center,
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Start,
			};

			mEntryFirstName = new RxLabelEntry
			{
				Text = Strings.Firstname,
				ValueText = string.Empty,
				Placeholder = Strings.EntryFirstname,
				TextColor = RxColors.DESKTOP_TEXT_COLOR,
				FontFamily = RxFonts.Din_Medium,
				FontSize = RxFonts.FontsizeM,
				FontFamilyEntry = RxFonts.Din_Regular,
				FontSizeEntry = RxFonts.FontsizeM,
				Orientation = XLabs.Enums.ImageOrientation.ImageOnBottom,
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
				FontFamily = RxFonts.Din_Medium,
				FontSize = RxFonts.FontsizeM,
				FontFamilyEntry = RxFonts.Din_Regular,
				FontSizeEntry = RxFonts.FontsizeM,
				Orientation = XLabs.Enums.ImageOrientation.ImageOnBottom,
				WidthRequest = ModelSettings.ScaleX(380),
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Start,
				OnTextChanged = OnLastNameChangedEvent,
			};

			// Uses the email keyboard layout; the typed text is lower-cased by
			// OnEmailChangedEvent.
			mEntryEmail = new RxLabelEntry
			{
				Text = Strings.EmailAddres,
				ValueText = string.Empty,
				Placeholder = Strings.EntryEmail,
				Keyboard = Keyboard.Email,
				TextColor = RxColors.DESKTOP_TEXT_COLOR,
				FontFamily = RxFonts.Din_Medium,
				FontSize = RxFonts.FontsizeM,
				FontFamilyEntry = RxFonts.Din_Regular,
				FontSizeEntry = RxFonts.FontsizeM,
				Orientation = XLabs.Enums.ImageOrientation.ImageOnBottom,
				WidthRequest = ModelSettings.ScaleX(380),
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Start,
				OnTextChanged = OnEmailChangedEvent,

			};
			// Both password entries mask their input; the label text is restored by the change
			// handler after validation marks it.
			mEntryPassword = new RxLabelEntry
			{
				Text = Strings.PasswordMin,
				ValueText = string.Empty,
				Placeholder = Strings.EntryPassword,
				IsPassword = true,
				TextColor = RxColors.DESKTOP_TEXT_COLOR,
				FontFamily = RxFonts.Din_Medium,
				FontSize = RxFonts.FontsizeM,
				FontFamilyEntry = RxFonts.Din_Regular,
				FontSizeEntry = RxFonts.FontsizeM,
				Orientation = XLabs.Enums.ImageOrientation.ImageOnBottom,
				WidthRequest = ModelSettings.ScaleX(380),
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Start,
				OnTextChanged = OnPasswordChangedEvent,
			};

			mEntryPasswordVerify = new RxLabelEntry
			{
				Text = Strings.PasswordVerify,
				ValueText = string.Empty,
				Placeholder = Strings.EntryPasswordVerify,
				IsPassword = true,
				TextColor = RxColors.DESKTOP_TEXT_COLOR,
				FontFamily = RxFonts.Din_Medium,
				FontSize = RxFonts.FontsizeM,
				FontFamilyEntry = RxFonts.Din_Regular,
				FontSizeEntry = RxFonts.FontsizeM,
				Orientation = XLabs.Enums.ImageOrientation.ImageOnBottom,
				WidthRequest = ModelSettings.ScaleX(380),
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Start,
				OnTextChanged = OnPasswordVerifyChangedEvent,
			};

			// Each entry's Next points to the following field, giving a focus order of first name,
			// last name, email, password, then verification.
			mEntryFirstName.Next = mEntryLastName;
			mEntryLastName.Next = mEntryEmail;
			mEntryEmail.Next = mEntryPassword;
			mEntryPassword.Next = mEntryPasswordVerify;

			// The last entry has no Next, so completing it just drops focus instead of moving on.
			mEntryPasswordVerify.Entry.Completed += (sender, e) =>
			{
				mEntryPasswordVerify.Entry.Unfocus();
			};

			RxImageButton2 RegisterBtn = new RxImageButton2
			{
				ButtonColor = RxColors.MENUBUTTON1_BKG_COLOR,
				WidthRequest = ModelSettings.ScaleUniform(250),
				HeightRequest = ModelSettings.ScaleUniform(60),
				Text = Strings.RegisterCarereceiver,
				TextColor = RxColors.MENUBUTTON1_TEXT_COLOR,
				FontFamily = RxFonts.Din_Medium,
				FontSize = RxFonts.FontsizeBtnM,
				LineBreakMode = LineBreakMode.WordWrap,
				BorderWidth = 0,
				BorderRadius = ModelSettings.ScaleUniform(55) / 2,
				HorizontalTextAlignment = TextAlignment.Center,
				VerticalTextAlignment = TextAlignment.Center,
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				VerticalOptions = LayoutOptions.EndAndExpand,
				Command = new Command(async o =>
				{
					// The screensaver is blocked here and unblocked again when the command ends.
					ScreensaverPage.Block();

					// CheckInputValid marks every invalid field rather than stopping at the first,
					// so the user sees all problems at once.
					if (CheckInputValid())
					{
						UserDialogs.Instance.ShowLoading(Strings.Registreren);

						// Runs only after local validation passes, so the server is asked about
						// well-formed addresses only.
						bool accountExists = await AccountService.Instance.AccountExists(Email);
						if (accountExists)
						{
							// The loading dialog is hidden before the alert; the page stays open
							// so the user can change the email.
							UserDialogs.Instance.HideLoading();
							await UserDialogs.Instance.AlertAsync(String.Format(Strings.ErrorEmailBekendOpDeServer, Email), Strings.Aanmelden, Strings.OK);
						}
						else
						{
							// ExecuteSignUpUserCommand reports its own errors, so success and
							// failure alike end with hiding the loading dialog and leaving the
							// page.
							await ExecuteSignUpUserCommand();
							UserDialogs.Instance.HideLoading();
							InternalReturn();
						}
					}
					else
					{
						// Field labels are already red with " *" at this point; this alert is the
						// only general message.
						await UserDialogs.Instance.AlertAsync(Strings.ErrorGegevensNietCompleet, Strings.Aanmelden, Strings.OK);
					}

					ScreensaverPage.Unblock();
				}),
			};

			// Built once when the form is created; on anything other than iOS the fixed suffix
			// "&Q=0&F=0" is appended to the configured URL.
			string magazineurl = Preferences.RegisterMoreInformationUrl;
			if (!Preferences._IOS)
			{
				magazineurl = magazineurl + "&Q=0&F=0";
			}

			Button MeerInformatieBtn = new Button()
			{
				Text = Strings.RegistrerenHelp,
				FontFamily = RxFonts.Din_Medium,
				FontSize = RxFonts.FontsizeBtnM,
				BackgroundColor = RxColors.MENUBUTTON2_BKG_COLOR,
				TextColor = RxColors.MENUBUTTON2_TEXT_COLOR,
				BorderWidth = 2,
				BorderRadius = ModelSettings.ScaleUniform(55) / 2,
				BorderColor = RxColors.MENUBUTTON2_BORDER_COLOR,
				WidthRequest = ModelSettings.ScaleUniform(223),
				HeightRequest = ModelSettings.ScaleUniform(55),
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				VerticalOptions = LayoutOptions.EndAndExpand,
				Command = new Command(async o =>
				{
					ScreensaverPage.Block();

					UserDialogs.Instance.ShowLoading();
					// Pauses 100 ms after showing the loading dialog before constructing the web
					// view page.
					await Task.Delay(100);
					RxKioskWebViewPage page = new RxKioskWebViewPage(Strings.InfoTitle, magazineurl);
					page._Header.HideShowHelp(false);
					await Navigation.PushAsync(page);
					UserDialogs.Instance.HideLoading();

					ScreensaverPage.Unblock();
				}),
			};

			// Width is half of the middle column minus the padding, matching the coupling panel so
			// the two fit side by side.
			_RegistrerenOptions = new RxOptionContentView
			{
				BackgroundColor = RxColors.TABLE_COLOM1_COLOR,
				TitleText = Strings.Registreren,
				TitleColor = RxColors.TABLE_COLOM2_COLOR,
				TitleTextColor = RxColors.DESKTOP_TEXT_COLOR,
				WidthRequest=(Preferences._ScreenWidth - Preferences._DesktopSideWidth - Preferences._Padding) * 0.5,
				HorizontalOptions = LayoutOptions.Start,
				VerticalOptions = LayoutOptions.Fill,
				ContentView = new ExtendedScrollView
				{
					HorizontalOptions = LayoutOptions.Fill,
					VerticalOptions = LayoutOptions.Fill,
					Content = new StackLayout
					{
						VerticalOptions = LayoutOptions.Fill,
						Children =
						{
							mEntryFirstName,
							mEntryLastName,
							mEntryEmail,
							mEntryPassword,
							mEntryPasswordVerify,
							new ContentView
							{
								HeightRequest = Preferences._Padding
							},
							RegisterBtn,
							new ContentView
							{
								HeightRequest = Preferences._PaddingLarge
							}
						}
					}
				}
			};


		}

		private void CreateKoppelen()
		{
			// The literal "Of" heads the coupling text and is not taken from Strings.
			_CouplingHeader = new RxLabel()
			{
				IsEnabled = false,
				Text = "Of",
				TextColor = RxColors.DESKTOP_TEXT_COLOR,
				FontFamily = RxFonts.Din_Medium,
				FontSize = RxFonts.FontsizeL,
				HorizontalTextAlignment = TextAlignment.Start,
				VerticalTextAlignment = TextAlignment.Center,
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Center,
			};
			_CouplingDesc = new RxLabel()
			{
				IsEnabled = false,
				Text = Strings.CouplingRequiresPatient,
				TextColor = RxColors.DESKTOP_TEXT_COLOR,
				FontFamily = RxFonts.Din_Regular,
				FontSize = RxFonts.FontsizeM,
				HorizontalTextAlignment = TextAlignment.Start,
				VerticalTextAlignment = TextAlignment.Center,
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Start,
			};

			mEntryCouplingcode = new RxLabel
			{
				IsEnabled = false,
				Text = string.Empty,
				TextColor = RxColors.DESKTOP_TEXT_COLOR,
				FontFamily = RxFonts.Din_Medium,
				FontSize = RxFonts.FontsizeL - 4,
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Center,
			};

			// Shared by both coupling buttons. With no signed-in user it only blocks and unblocks
			// the screensaver; otherwise it picks the handler by the user's role and leaves the
			// page once that handler's await finishes.
			_CouplingCommand = new Command(async o =>
				{
					ScreensaverPage.Block();

					if (AccountService.Instance.User != null)
					{
						// A user with IsMantelzorger goes through the mantelzorger flow; every
						// other role goes through the patient flow.
						if (AccountService.Instance.User.IsMantelzorger)
						{
							await InstellingenViewKoppelen.HandleConnectMantelzorger(OnKoppelingEvent);
						}
						else
						{
							await InstellingenViewKoppelen.HandleConnectPatient(OnKoppelingEvent);
						}

						// Leaves the page after the handler returns, whatever the handler's
						// result; the outcome reaches listeners only through OnKoppelingEvent.
						InternalReturn();
					}

					ScreensaverPage.Unblock();
				});

			// Uses the same _CouplingCommand as mCouplingBtn, so both buttons start exactly the
			// same flow.
			mAddContactBtn = new Button()
			{
				BackgroundColor = RxColors.MENUBUTTON1_BKG_COLOR,
				Text = Strings.EmailCouplingCode,
				TextColor = RxColors.MENUBUTTON1_TEXT_COLOR,
				FontFamily = RxFonts.Din_Medium,
				FontSize = RxFonts.FontsizeM,
				BorderWidth = 0,
				BorderRadius = (int)RxFonts.LabelSizeL / 2,
				WidthRequest = ModelSettings.ScaleUniform(190),
				HeightRequest = RxFonts.LabelSizeL,
				HorizontalOptions = LayoutOptions.End,
				VerticalOptions = LayoutOptions.End,
				Command = _CouplingCommand,
			};
			mCouplingBtn = new Button()
			{
				BackgroundColor = RxColors.MENUBUTTON1_BKG_COLOR,
				Text = Strings.CONNECT,
				TextColor = RxColors.MENUBUTTON1_TEXT_COLOR,
				FontFamily = RxFonts.Din_Medium,
				FontSize = RxFonts.FontsizeM,
				BorderWidth = 0,
				BorderRadius = (int)RxFonts.LabelSizeL / 2,
				WidthRequest = ModelSettings.ScaleUniform(190),
				HeightRequest = RxFonts.LabelSizeL,
				HorizontalOptions = LayoutOptions.End,
				VerticalOptions = LayoutOptions.End,
				Command = _CouplingCommand,
			};

			_Koppelcode = new RxOptionContentView
			{
				BackgroundColor = RxColors.TABLE_COLOM1_COLOR,
				TitleText = Strings.CouplingCode,
				TitleColor = RxColors.TABLE_COLOM2_COLOR,
				TitleTextColor = RxColors.DESKTOP_TEXT_COLOR,
				VerticalOptions = LayoutOptions.StartAndExpand,
				ContentView = new StackLayout
				{
					Padding = new Thickness(ModelSettings.ScaleUniform(10)),
					VerticalOptions = LayoutOptions.Fill,
					Children =
					{
						new StackLayout
						{
							Orientation = StackOrientation.Horizontal,
							VerticalOptions = LayoutOptions.Fill,
							Children =
							{
								new ContentView
								{
									HorizontalOptions = LayoutOptions.FillAndExpand,
									BackgroundColor = Color.White,
									Content = mEntryCouplingcode,
								}
							}
						},
						new ContentView
						{
							HeightRequest = ModelSettings.ScaleUniform(1)
						},
						mAddContactBtn,
					}
				}
			};

			// Replaces the list made by the field initializer; the ListView below takes this new
			// instance as its ItemsSource.
			_Contacts = new List<CouplingContactViewModel>();
			if (_ContactsView == null)
			{
				// Built only when no view exists yet, so OnSelection is attached once. Rows are
				// recycled through CouplingContactCell at the mobile tab height.
				_ContactsView = new ListView(ListViewCachingStrategy.RecycleElement)
				{
					ItemTemplate = new DataTemplate(typeof(CouplingContactCell)),
					ItemsSource = _Contacts,
					RowHeight = (int)Preferences._MobileTabHeight,
					SeparatorVisibility = SeparatorVisibility.None,
				};
				_ContactsView.ItemSelected += OnSelection;
			}

			RxOptionContentView contactsOptions = new RxOptionContentView
			{
				BackgroundColor = RxColors.MOBILE_LOG_BKG_COLOR,
				TitleText = Strings.Koppelingen,
				TitleColor = RxColors.MOBILE_TAB_COLOR_LIGHT,
				TitleTextColor = RxColors.MOBILE_HEADER_TEXT_COLOR,
				HorizontalTitleAlignment = TextAlignment.Center,
				VerticalOptions = LayoutOptions.StartAndExpand,
				ContentPadding = new Thickness(0, 2),
				ContentView = _ContactsView,
			};

			// Panel is slightly darker than the registration panel (luminosity -0.05) and holds
			// the description, the "Of" header, the coupling text and the connect button.
			_CouplingOptions = new RxOptionContentView
			{
				BackgroundColor = RxColors.TABLE_COLOM1_COLOR.AddLuminosity(-0.05),
				TitleText = Strings.CONNECT,
				TitleColor = RxColors.TABLE_COLOM2_COLOR,
				TitleTextColor = RxColors.DESKTOP_TEXT_COLOR,
				WidthRequest = (Preferences._ScreenWidth - Preferences._DesktopSideWidth - Preferences._Padding) * 0.5,
				HorizontalOptions = LayoutOptions.End,
				VerticalOptions = LayoutOptions.Fill,
				ContentView = new StackLayout
				{
					VerticalOptions = LayoutOptions.Fill,
					Children =
					{
						_RegisterDesc,
						_CouplingHeader,
						_CouplingDesc,
						mCouplingBtn,

					}
				}
			};

		}

		/// <summary>
		/// Each change handler undoes the red colour and " *" suffix that CheckInputValid adds, by
		/// restoring the plain label text as soon as the user edits the field.
		/// </summary>
		private void OnFirstNameChangedEvent(string pText)
		{
			if (mEntryFirstName != null)
			{
				mEntryFirstName.TextColor = RxColors.DESKTOP_TEXT_COLOR;
				mEntryFirstName.Text = Strings.Firstname;
			}
		}

		private void OnLastNameChangedEvent(string pText)
		{
			if (mEntryLastName != null)
			{
				mEntryLastName.TextColor = RxColors.DESKTOP_TEXT_COLOR;
				mEntryLastName.Text = Strings.Lastname;
			}
		}

		private void OnEmailChangedEvent(string pText)
		{
			if (mEntryEmail != null)
			{
				mEntryEmail.TextColor = RxColors.DESKTOP_TEXT_COLOR;
				mEntryEmail.Text = Strings.EmailAddres;
				mEntryEmail.ValueText = pText.ToLower();
			}
		}

		private void OnPasswordChangedEvent(string pText)
		{
			if (mEntryPassword != null)
			{
				mEntryPassword.TextColor = RxColors.DESKTOP_TEXT_COLOR;
				mEntryPassword.Text = Strings.PasswordMin;
			}
		}

		private void OnPasswordVerifyChangedEvent(string pText)
		{
			if (mEntryPasswordVerify != null)
			{
				mEntryPasswordVerify.TextColor = RxColors.DESKTOP_TEXT_COLOR;
				mEntryPasswordVerify.Text = Strings.PasswordVerify;
			}
		}

		/// <summary>
		/// Returns whether the whole string matches the pattern; the fallback check in the catch
		/// applies only if Regex itself throws.
		/// </summary>
		private bool IsValidEmail(String pStr)
		{
			try
			{
				Regex rg = new Regex(@"^([\w\.\-]+)@([\w\-]+)((\.(\w){2,})+)$");
				Match m = rg.Match(pStr);
				if (m.Success)
				{
					Console.WriteLine("match results: " + m.Groups[1].Value);
				}
				else
				{
					Console.WriteLine("match failed ");
				}

				return m.Success;
			}
			catch (Exception e)
			{
				Console.WriteLine("Exception: " + e);
				// Fallback requires an '@' that is neither the first nor the last character: "a@b"
				// passes, while "@b" and "a@" fail.
				return pStr.Contains("@") && pStr.IndexOf('@') > 0 && pStr.IndexOf('@') < (pStr.Length - 1);
			}
		}

		/// <summary>
		/// Checks every field in turn without short-circuiting. It marks each failing label red
		/// with " *" and returns true only if no check failed.
		/// </summary>
		private bool CheckInputValid()
		{
			bool pIsValid = true;
			if (string.IsNullOrEmpty(FirstName))
			{
				if (mEntryFirstName != null)
				{
					mEntryFirstName.TextColor = Color.Red;
					// Appends to the label's current text, whereas the other fields rebuild theirs
					// from Strings.
					mEntryFirstName.Text = mEntryFirstName.Text + " *";
				}

				pIsValid = false;
			}
			if (string.IsNullOrEmpty(LastName))
			{
				if (mEntryLastName != null)
				{
					mEntryLastName.TextColor = Color.Red;
					mEntryLastName.Text = Strings.Lastname + " *";
				}

				pIsValid = false;
			}
			if (string.IsNullOrEmpty(Email))
			{
				if (mEntryEmail != null)
				{
					mEntryEmail.TextColor = Color.Red;
					mEntryEmail.Text = Strings.EmailAddres + " *";
				}

				pIsValid = false;
			}
			else if (!IsValidEmail(Email))
			{
				if (mEntryEmail != null)
				{
					mEntryEmail.TextColor = Color.Red;
					mEntryEmail.Text = Strings.EmailAddres + " *";
				}

				pIsValid = false;
				Console.WriteLine("is valid: " + pIsValid);
			}
			// Empty or fewer than 6 characters fails, e.g. "abc12" (5) fails and "abc123" (6)
			// passes.
			if (string.IsNullOrEmpty(Password) || Password.Length < 6)
			{
				if (mEntryPassword != null)
				{
					mEntryPassword.TextColor = Color.Red;
					mEntryPassword.Text = Strings.PasswordMin + " *";
				}

				pIsValid = false;
			}
			if (string.IsNullOrEmpty(PasswordVerify))
			{
				if (mEntryPasswordVerify != null)
				{
					mEntryPasswordVerify.TextColor = Color.Red;
					mEntryPasswordVerify.Text = Strings.PasswordVerify + " *";
				}

				pIsValid = false;
			}
			else if (PasswordVerify.CompareTo(Password) != 0)
			{
				// A mismatch clears both entries. The password entry is cleared only if it is not
				// already red, so a password that failed the length check keeps its text and only
				// the verification is cleared. With "abcdef" against "abcdeg" both are emptied;
				// with "abc" against "abd" only the verification is emptied.
				if (mEntryPassword != null && mEntryPassword.TextColor != Color.Red)
				{
					mEntryPassword.ValueText = string.Empty;
					mEntryPassword.TextColor = Color.Red;
					mEntryPassword.Text = Strings.PasswordMin + " *";
				}

				if (mEntryPasswordVerify != null)
				{
					mEntryPasswordVerify.ValueText = string.Empty;
					mEntryPasswordVerify.TextColor = Color.Red;
					mEntryPasswordVerify.Text = Strings.PasswordVerify + " *";
				}

				pIsValid = false;
			}

			return pIsValid;
		}

		CouplingContactViewModel _SelectedItem;
		/// <summary>
		/// Backing list for _ContactsView; CreateKoppelen replaces it with a new empty list.
		/// </summary>
		List<CouplingContactViewModel> _Contacts = new List<CouplingContactViewModel>();

		/// <summary>
		/// Keeps a single selected contact: the previous one is unselected and the new one selected
		/// only when its _Item is set. The ListView's own selection is then reset to null, which
		/// fires this handler again with null; the early return ignores that call.
		/// </summary>
		private void OnSelection(object sender, SelectedItemChangedEventArgs e)
		{
			CouplingContactViewModel pModel = e.SelectedItem as CouplingContactViewModel;
			if (pModel == null)
			{
				return;
			}

			ScreensaverPage.Touch();

			if (_SelectedItem != null && _SelectedItem != pModel)
			{
				_SelectedItem.Unselect();
			}

			if (pModel._Item != null)
			{
				if (_SelectedItem != pModel)
				{
					_SelectedItem = pModel;
					_SelectedItem.Select();
				}
			}

			((ListView)sender).SelectedItem = null;
		}

		/// <summary>
		/// Returns AccountService.LoginTmp's result unchanged.
		/// </summary>
		private async Task<bool> SignIn(Account pAccount)
		{
			var loginResult = await AccountService.Instance.LoginTmp(pAccount);
			return loginResult;
		}

		/// <summary>
		/// Order matters: the account is registered first, then the friendship is created. Only
		/// when both succeed and FriendService reports no error code is the current user pointed at
		/// the new patient and the service lists refreshed. If the friendship step fails the method
		/// ends quietly and the caller still leaves the page.
		/// </summary>
		private async Task ExecuteSignUpUserCommand()
		{
			if (_IsBusy)
			{
				return;
			}

			// Bugfix: wanneer het zorgontvanger aan andere gekoppeld is, gaat de applicatie normaal mee over op die ApplicationType!
			// Dat is hier niet bedoeld! Het gaat uitsluitend om patienten die zich hier aanmelden!
			ModelSettings.ApplicationType = TApplicationType.PATIENT;
			// ApplicationType is set just above, so role is always the enum name "PATIENT".
			string role = ModelSettings.ApplicationType.ToString();

			// Birthday is filled with the current moment, and ProfileImage is derived from the
			// lower-cased email through GravatarService.
			User user = new User
			{
				Firstname = FirstName,
				Name = LastName,
				ProfileImage = GravatarService.CalculateUrl(Email),
				Role = role,
				Birthday = DateTime.Now
			};

			// The email doubles as username, and the account is tied to the new user through
			// user.Id.
			Account account = new Account
			{
				Username = Email,
				Password = Password,
				Email = Email,
				UserId = user.Id
			};

			try
			{
				DialogService.ShowLoading(Strings.CreatingAccount);

				// Without internet only an error is shown and nothing is sent to the server.
				if (ModelSettings.HasInternet)
				{
					// The signed-in account's email is passed as the third Register argument.
					bool result = await CreateAccount(account, user, AccountService.Instance.Account.Email);
					if (result)
					{
						result = await FriendService.Instance.CreateFriendshipByUserId(user.Id);

						// Both the boolean result and an empty ErrorCode are required; either
						// failing skips the whole linking block.
						if (string.IsNullOrEmpty(FriendService.Instance.ErrorCode) && result)
						{
							UserDialogs.Instance.ShowLoading(Strings.EditCouplings);
							await Task.Delay(100);

							// Patient, User.Patient and MomentUser are all set before
							// UpdateCurrentUser, so that call sends the current user with the new
							// patient id.
							AccountService.Instance.Patient = user;
							AccountService.Instance.User.Patient = user.Id;
							AccountService.Instance.MomentUser = user;
							await AccountService.Instance.UpdateCurrentUser();
							// Fills Mantelzorger with the signed-in user's id only when it is
							// still empty, so an existing value is kept.
							if (user.IsPatient && string.IsNullOrEmpty(user.Mantelzorger))
							{
								user.Mantelzorger = AccountService.Instance.User.Id;
								await AccountService.Instance.Update(user);
							}

							// The refreshes run one after another, each awaited, so friends,
							// pending requests, agenda and logs are reloaded before listeners are
							// told.
							AccountService.Instance.RegisterTags(false);
							await FriendService.Instance.RefreshFriendsList();
							await FriendService.Instance.RefreshPendingFriendsList();
							await FriendService.Instance.RefreshPendingMyRequestList();
							await AgendaService.Instance.RefreshList();
							await UserlogService.Instance.RefreshList();
							await AppointmentlogService.Instance.RefreshList();

							// Listeners are told of success only after all refreshes have
							// finished.
							if (OnKoppelingEvent != null)
							{
								OnKoppelingEvent(true);
							}

							UserDialogs.Instance.ShowLoading(Strings.EditCouplings);

							if (!Preferences._Simulator)
							{
								// Polls RxNotificationHub.isReady up to 10 times, waiting 1000 ms
								// after each miss. That is at most about 10 seconds, and no wait
								// at all if the hub is ready on the first check; the message below
								// is sent whether or not it became ready.
								for (int i = 0; i < 10; i++)
								{
									if (RxNotificationHub.isReady)
									{
										break;
									}

									await Task.Delay(1000);
								}

							}
							// alle zorgverleners verwittigen (tenminste als die online zijn, anders te traag!)
							InstellingenViewKoppelen.SendUserUpdateMsg(AccountService.Instance.GetPatientUniqueId(), false);
							UserDialogs.Instance.HideLoading();
						}
					}
					else
					{
						// Shown when Register returns false; control then returns to the caller,
						// which pops the page.
						UserDialogs.Instance.AlertAsync(Strings.InvalidAccountData, Strings.ErrorTitle, Strings.OK);
					}
				}
				else
				{
					// Reported through DialogService rather than UserDialogs.
					DialogService.ShowError(Strings.NoInternetConnection);
				}
			}
			catch (Exception e)
			{
				// Any failure in the sequence is reported as a warning and shown to the user; the
				// caller still hides the loading dialog and leaves the page, whether the account
				// was fully linked or not.
				Insights.Report(e, Xamarin.Insights.Severity.Warning);
				DialogService.ShowError(Strings.InvalidAccountData);
			}

			_IsBusy = false;
		}

		/// <summary>
		/// Returns AccountService.Register's result unchanged.
		/// </summary>
		private async Task<bool> CreateAccount(Account account, User user, string pFrom)
		{
			var ret = await AccountService.Instance.Register(account, user, pFrom);
			return ret;
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
		}

		protected override void OnDisappearing()
		{
			base.OnDisappearing();

			// Forces a full garbage collection each time the page leaves the screen.
			GC.Collect();
		}

		/// <summary>
		/// async void, so callers cannot await the pop; the flag is set before the await so a
		/// second call arriving during the navigation returns immediately.
		/// </summary>
		public async void InternalReturn()
		{
			if (_IsReturning)
			{
				return;
			}
			_IsReturning = true;

			await Navigation.PopAsync();
		}

		/// <summary>
		/// Forwards a coupling result to OnKoppelingEvent, if anyone subscribed, after touching the
		/// screensaver.
		/// </summary>
		public void OnConnectPatient(bool pSuccess)
		{
			ScreensaverPage.Touch();
			if (OnKoppelingEvent != null)
			{
				OnKoppelingEvent(pSuccess);
			}
		}
	};
}
