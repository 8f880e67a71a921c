/*
 * Builds a view that shows a help web page above two buttons: one opens an explanatory video page,
 * the other starts a coupling flow. The coupling commands and their busy flag are static, so every
 * instance shares them, along with the OnKoppelingEvent handler. Each command blocks the
 * screensaver while it runs, asks for input through Acr.UserDialogs, calls the account and friend
 * services, and turns known error codes into alerts. When coupling by code succeeds, the service
 * lists are reloaded and OnKoppelingEvent is raised with true.
 */
using System;
using System.Linq;
using System.Net.Http;
using Xamarin.Forms;
using Acr.UserDialogs;
using Splat;
using System.Timers;
using System.Runtime.CompilerServices;

namespace Dementia
{
	class MandatoryCouplingView : ContentView
	{
		RxImageButton mAddContactBtn;
		RxImageButton mHelpBtn;

		WebView lWebview;
		/// <summary>
		/// Static, so subscribers see coupling from any instance; mAddContactCommand raises it only
		/// after coupling by code succeeds, and checks it for null first.
		/// </summary>
		public static RxBoolChangedHandler OnKoppelingEvent;
		/// <summary>
		/// Re-entry guard for the help button, set before the help page is pushed and cleared once
		/// the push has been awaited.
		/// </summary>
		public bool mHelpBtnPressed;

		public MandatoryCouplingView ()
		{
			double lImageSize = ModelSettings.ScaleUniform (38);
			Command lHelpcommand = new Command(async o => {				

				// A second tap while the page push is still pending returns here without opening
				// another page.
				if (mHelpBtnPressed) 
				{
					return;
				}
				mHelpBtnPressed = true;

				// Stops the screensaver for the duration of the navigation; Unblock below must run
				// to release it.
				ScreensaverPage.Block();

				// Cache-busting suffix based on seconds since midnight, so at exactly 10:00:30 it
				// reads ?cclear=36030 and each visit requests a distinct URL.
				string querystringcacheclear = "?cclear=" + DateTime.Now.TimeOfDay.TotalSeconds;
				string loTitle = Strings.UitlegKoppelen;
				string loUrl = string.Empty;
				loUrl = Preferences.StandardHelpURL + "koppelingvideo.html";
				RxKioskWebViewPage page = new RxKioskWebViewPage(loTitle, loUrl + querystringcacheclear);
				// Hides the header's own help button on the help page itself.
				page._Header.HideShowHelp (false);
				await Navigation.PushAsync (page);

				ScreensaverPage.Unblock();
				mHelpBtnPressed = false;
			});
			mHelpBtn = new RxImageButton { Padding = Preferences._PaddingSmall, BackgroundColor = Color.Transparent, BorderWidth = 2, BorderRadius = (int)RxFonts.LabelSizeL/2, BorderColor = RxColors.MOBILE_TAB_COLOR, WidthRequest = ModelSettings.ScaleUniform(255), HeightRequest = RxFonts.LabelSizeL, Text = Strings.HELP, TextColor = RxColors.DESKTOP_TEXT_COLOR, FontFamily = "DIN-Medium", FontSize = RxFonts.FontsizeBtnM, HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.Center, 
				IconSource = RxImageSource.FromFile("HdrBtnHelp.png"), IconHeightRequest = lImageSize, IconWidthRequest = lImageSize, IconOrientation = XLabs.Enums.ImageOrientation.ImageToLeft,
				CircleSource = RxImageSource.FromFile("tabbkg.png"), ButtonColor = RxColors.HEADER_TEXT_COLOR, HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center, Command = lHelpcommand
			};
			mHelpBtn.Label.HorizontalOptions = LayoutOptions.Center;
			mHelpBtn.Label.VerticalOptions = LayoutOptions.Center;
			mHelpBtn.Icon.TranslationX = Preferences._Padding;
			// Only the help button has a CircleSource, so only it gets its icon settings copied
			// onto the circle image.
			mHelpBtn.CopyIconSettingsToCircleImage();

			// mAddContactCommand is a static field, so it is already initialised when this
			// constructor assigns it.
			mAddContactBtn = new RxImageButton { Padding = Preferences._PaddingSmall, BackgroundColor = Color.Transparent, BorderWidth = 2, BorderRadius = (int)RxFonts.LabelSizeL/2, BorderColor = RxColors.MOBILE_TAB_COLOR, WidthRequest = ModelSettings.ScaleUniform(255), HeightRequest = RxFonts.LabelSizeL, Text = Strings.CONNECT, TextColor = RxColors.HEADER_TEXT_COLOR, FontFamily = "DIN-Medium", FontSize = RxFonts.FontsizeBtnM, HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.Center, 
				IconSource = RxImageSource.FromFile("icrkoppeling"), IconHeightRequest = lImageSize, IconWidthRequest = lImageSize, IconOrientation = XLabs.Enums.ImageOrientation.ImageToLeft,
				ButtonColor = RxColors.HEADER_BKG_COLOR, HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center, Command = mAddContactCommand
			};
			mAddContactBtn.Label.HorizontalOptions = LayoutOptions.Center;
			mAddContactBtn.Label.VerticalOptions = LayoutOptions.Center;
			mAddContactBtn.Icon.TranslationX = Preferences._Padding;

			lWebview = new WebView{
				BackgroundColor = Color.Transparent,
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Fill,
				WidthRequest = Preferences._DesktopPageWidth,
				HeightRequest = Preferences._DesktopHeight
			};
			// Runs after lWebview has been created, because Refresh does nothing while the web
			// view is null.
			Refresh();

			Grid lConnectButtons = new Grid
			{
				Padding = 1.0,	
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Fill,
				RowSpacing = 0.0,
				ColumnSpacing = 1.0,
				RowDefinitions =
				{
					new RowDefinition { Height = new GridLength (1, GridUnitType.Star) },
				},
				ColumnDefinitions =
				{
					new ColumnDefinition { Width = new GridLength (1, GridUnitType.Star) },
					new ColumnDefinition { Width = new GridLength (1, GridUnitType.Star) },
				}
			};
			// Help goes in the left star column and connect in the right, so both get equal
			// widths.
			lConnectButtons.Children.Add(mHelpBtn, 0, 0);
			lConnectButtons.Children.Add (mAddContactBtn, 1, 0);

			Label lTitleLabel = new Label {
				Text = Strings.ScreenRequiresPatientTitle,
				TextColor = RxColors.DESKTOP_TEXT_COLOR,
				FontFamily = "DIN-Medium",
                FontSize = RxFonts.FontsizeXL,
				HorizontalTextAlignment = TextAlignment.Center,
				VerticalTextAlignment = TextAlignment.Start,
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.StartAndExpand
			};

			Label lMessageLabel = new Label {
				Text = Strings.ScreenRequiresPatientMsg,
				TextColor = RxColors.DESKTOP_TEXT_COLOR,
				FontFamily = "DIN-Medium",
                FontSize = RxFonts.FontsizeBtnM,
				FontAttributes = FontAttributes.None,
				HorizontalTextAlignment = TextAlignment.Start,
				VerticalTextAlignment = TextAlignment.Start,
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.StartAndExpand
			};			

			// Only the web view and the button grid are placed in the layout.
			StackLayout myLayout = new StackLayout{
				VerticalOptions = LayoutOptions.Fill,
				BackgroundColor = RxColors.DESKTOP_WINDOW1_COLOR,
				HeightRequest = ModelSettings.ScaleY(490),
				Padding = new Thickness (ModelSettings.ScaleUniform(20)),
				Children = { lWebview, lConnectButtons }
			};
			this.Content = myLayout;
		}

		public void Refresh()
		{
			if (lWebview != null) {
				// Sets a blank page first, then loads the coupling help page with a fresh cclear
				// value so a cached copy is not reused.
				lWebview.Source = "about:blank";
				string querystringcacheclear = "?cclear=" + DateTime.Now.TimeOfDay.TotalSeconds;
				lWebview.Source = Preferences.StandardHelpURL + "dokoppeling.html" + querystringcacheclear;
			}
		}
		/// <summary>
		/// Shared by both static commands, so at most one coupling prompt runs at a time across all
		/// instances.
		/// </summary>
		public static bool mAddContactBtnPressed = false;
		/// <summary>
		/// Users flagged IsMantelzorger enter a patient's coupling code; all others enter an email
		/// address and a request is sent with their own coupling code. With no user logged in, only
		/// the block and unblock steps run.
		/// </summary>
		public static Command mAddContactCommand = new Command(async o => {				
			if (mAddContactBtnPressed)
			{
				return;
			}
			mAddContactBtnPressed = true;
			
			ScreensaverPage.Block();

			if (AccountService.Instance.User != null) {
				if (AccountService.Instance.User.IsMantelzorger) {
					PromptResult answer = await UserDialogs.Instance.PromptAsync (Strings.AddCouplingCodeDlgDescription, Strings.AddCouplingCodeDlgTitle, Strings.OK, Strings.CANCEL, Strings.CouplingCode);
					if ((answer != null) && answer.Ok) {
						UserDialogs.Instance.ShowLoading (Strings.EditCouplings);
						// Normalises the code: trimmed, upper-cased, and an 8-character code
						// without a dash gets one at index 4, so "ab12cd34" becomes "AB12-CD34";
						// other codes are left as typed.
						string lCode = answer.Text.Trim ().ToUpper ();
						if (!lCode.Contains ("-") && lCode.Length == 8) {
							lCode = lCode.Insert (4, "-");
						}

						// The patient is looked up before the friendship is created and is used
						// only if creation succeeds.
						User lConnectedPatient = await AccountService.Instance.GetUserByCode (lCode);
						bool lAdded = await FriendService.Instance.CreateFriendshipByCode (lCode);
						// Success needs both an empty ErrorCode and a true result from the
						// friendship call.
						if ((string.IsNullOrEmpty (FriendService.Instance.ErrorCode)) && lAdded) {
							// Links the patient in memory on both sides before the records are
							// saved.
							AccountService.Instance.Patient = lConnectedPatient;
							AccountService.Instance.User.Patient = lConnectedPatient.Id;
							// The current user becomes the patient's caregiver only when none is
							// set, and only then is the patient record saved.
							if (string.IsNullOrEmpty (AccountService.Instance.Patient.Mantelzorger)) {
								AccountService.Instance.Patient.Mantelzorger = AccountService.Instance.User.Id;
								await AccountService.Instance.UpdateCurrentPatient ();
							}

							// Saves the user record, which now holds the patient's Id.
							await AccountService.Instance.UpdateCurrentUser ();


							//Refresh friendlist
							await FriendService.Instance.RefreshFriendsList ();
							// The lists are reloaded one after another, each awaited before the
							// next begins.
							await FriendService.Instance.RefreshPendingFriendsList ();
							await FriendService.Instance.RefreshPendingMyRequestList ();
							await AgendaService.Instance.RefreshList ();
							await UserlogService.Instance.RefreshList ();
							await AppointmentlogService.Instance.RefreshList ();

							// Subscribers are told only after all lists are reloaded.
							if (OnKoppelingEvent != null)
								OnKoppelingEvent (true);
							// The loading indicator is hidden only after the event handlers have
							// run.
							UserDialogs.Instance.HideLoading ();

						} else {
							UserDialogs.Instance.HideLoading ();
							// Only these three error codes produce an alert; any other failure
							// just hides the loading indicator.
							if (FriendService.Instance.ErrorCode == Strings.ERRORCODE_NOT_FOUND) {
								await UserDialogs.Instance.AlertAsync (string.Format (Strings.ErrorFriendshipInvalidUserByCode, lCode), Strings.ErrorTitle, Strings.OK);
							} else if (FriendService.Instance.ErrorCode == Strings.ERRORCODE_DUPLICATE) {
								await UserDialogs.Instance.AlertAsync (string.Format (Strings.ErrorFriendshipDuplicateUserByCode, lCode), Strings.ErrorTitle, Strings.OK);
							} else if (FriendService.Instance.ErrorCode == Strings.ERRORCODE_IS_USER) {
								await UserDialogs.Instance.AlertAsync (string.Format (Strings.ErrorFriendshipIsUserByCode, lCode), Strings.ErrorTitle, Strings.OK);
							}
						}
					}
				} else {
					// The email keyboard is requested, but the text is not validated here.
					PromptResult answer = await UserDialogs.Instance.PromptAsync (Strings.AddEmailCouplingDlgDescription, Strings.AddEmailCouplingDlgTitle, Strings.OK, Strings.CANCEL, Strings.EmailAddres, inputType: InputType.Email);
					if ((answer != null) && answer.Ok) {
						UserDialogs.Instance.ShowLoading (Strings.SendCouplingRequest);
						// Trimmed and lower-cased before it is sent and shown in any error
						// message.
						string lEmail = answer.Text.Trim ().ToLower ();
						// The request carries this user's own coupling code so the recipient can
						// couple with it.
						bool lCreateRequest = await FriendService.Instance.RequestFromPatient (lEmail, AccountService.Instance.User.CouplingCode);
						if ((string.IsNullOrEmpty (FriendService.Instance.ErrorCode)) && lCreateRequest) {
							UserDialogs.Instance.HideLoading ();

						} else {
							UserDialogs.Instance.HideLoading ();
							if (FriendService.Instance.ErrorCode == Strings.ERRORCODE_NOT_FOUND) {
								await UserDialogs.Instance.AlertAsync (string.Format (Strings.ErrorFriendshipInvalidUser, lEmail), Strings.ErrorTitle, Strings.OK);
							} else if (FriendService.Instance.ErrorCode == Strings.ERRORCODE_DUPLICATE) {
								await UserDialogs.Instance.AlertAsync (string.Format (Strings.ErrorFriendshipDuplicateUser, lEmail), Strings.ErrorTitle, Strings.OK);
							} else if (FriendService.Instance.ErrorCode == Strings.ERRORCODE_IS_USER) {
								await UserDialogs.Instance.AlertAsync (string.Format (Strings.ErrorFriendshipIsUser, lEmail), Strings.ErrorTitle, Strings.OK);
							}
						}
					}
				}
			}
			// Reached on every path that does not throw, including a cancelled prompt or no
			// logged-in user, so the screensaver and busy flag are released.
			ScreensaverPage.Unblock();
			mAddContactBtnPressed = false;
		});

		/// <summary>
		/// Runs the email request flow whatever the user's role, and shares mAddContactBtnPressed
		/// with mAddContactCommand so the two cannot overlap.
		/// </summary>
		public static Command mAddNewMantelzorgerCommand = new Command(async o => {				
			if (mAddContactBtnPressed)
			{
				return;
			}
			mAddContactBtnPressed = true;

			ScreensaverPage.Block();

			if (AccountService.Instance.User != null) {
				PromptResult answer = await UserDialogs.Instance.PromptAsync (Strings.AddEmailCouplingDlgDescription, Strings.AddEmailCouplingDlgTitle, Strings.OK, Strings.CANCEL, Strings.EmailAddres, inputType: InputType.Email);
				if ((answer != null) && answer.Ok) {

					UserDialogs.Instance.ShowLoading (Strings.SendCouplingRequest);
					// Same normalisation as in the non-caregiver branch of mAddContactCommand.
					string lEmail = answer.Text.Trim ().ToLower ();
					bool lCreateRequest = await FriendService.Instance.RequestFromPatient (lEmail, AccountService.Instance.User.CouplingCode);
					if ((string.IsNullOrEmpty (FriendService.Instance.ErrorCode)) && lCreateRequest) {
						UserDialogs.Instance.HideLoading ();

					} else {
						UserDialogs.Instance.HideLoading ();
						// As above, error codes other than these three produce no alert.
						if (FriendService.Instance.ErrorCode == Strings.ERRORCODE_NOT_FOUND) {
							await UserDialogs.Instance.AlertAsync (string.Format (Strings.ErrorFriendshipInvalidUser, lEmail), Strings.ErrorTitle, Strings.OK);
						} else if (FriendService.Instance.ErrorCode == Strings.ERRORCODE_DUPLICATE) {
							await UserDialogs.Instance.AlertAsync (string.Format (Strings.ErrorFriendshipDuplicateUser, lEmail), Strings.ErrorTitle, Strings.OK);
						} else if (FriendService.Instance.ErrorCode == Strings.ERRORCODE_IS_USER) {
							await UserDialogs.Instance.AlertAsync (string.Format (Strings.ErrorFriendshipIsUser, lEmail), Strings.ErrorTitle, Strings.OK);
						}
					}
				}
			}
			// Releases the screensaver and the shared flag after the prompt is cancelled, succeeds
			// or fails with a reported error.
			ScreensaverPage.Unblock();
			mAddContactBtnPressed = false;
		});
	}
}
