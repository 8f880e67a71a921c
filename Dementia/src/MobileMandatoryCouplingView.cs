/*
 * Shows a coupling screen: a web page with instructions above a bar of three equal columns holding
 * the help, refresh and connect buttons. The help button pushes a web page with an explanation.
 * The connect button branches on `User.IsMantelzorger`. When it is true, it asks for a coupling
 * code, creates the friendship, links the patient to the user, saves both and reloads the service
 * lists. Otherwise it asks for an email address and sends a coupling request that carries the
 * user's own `CouplingCode`. Each async command sets a pressed flag and blocks the screensaver
 * until it finishes, and the refresh button stays hidden until `SetRefreshCommand` gets a command.
 */
using Xamarin.Forms;
using System;
using XLabs.Ioc;
using XLabs.Serialization;
using Acr.UserDialogs;

namespace Dementia
{
	class MobileMandatoryCouplingView : ContentView
	{
		RxImageButton mAddContactBtn = null;
		RxImageButton mHelpBtn = null;
		RxImageButton _RefreshBtn = null;
		public RxBoolChangedHandler OnKoppelingEvent;
		/// <summary>
		/// Set while the help command is running, so that further taps return at once until
		/// `PushAsync` has completed.
		/// </summary>
		public bool mHelpBtnPressed = false;
		public bool mAddContactBtnPressed = false;
		/// <summary>
		/// Holds the command given to `SetRefreshCommand`; the refresh button's own command
		/// forwards to it.
		/// </summary>
		Command mRefreshCommand = null;

		public MobileMandatoryCouplingView()
		{
			// Query suffix built from the seconds since midnight and added to both help URLs, so
			// each view built gets a different URL. For example, 10:00:00.5 gives
			// "?cclear=36000.5".
			string lDecacheStr = "?cclear=" + DateTime.Now.TimeOfDay.TotalSeconds;
			Command OnWhatIsHU = new Command(async (o) =>
            {
                if (mHelpBtnPressed)
                    return;

                mHelpBtnPressed = true;
                // Stops the screensaver from starting while the help page is being pushed;
                // `Unblock` below releases it.
                ScreensaverPage.Block();

                string vHelpStr = Strings.UitlegKoppelen;
                string vURL = string.Empty;
                vURL = Preferences.StandardHelpURL + "koppelingvideo.html";

                MobileWebViewPage pageMobileView = new MobileWebViewPage(vHelpStr, vURL + lDecacheStr);
                pageMobileView._Header.HideShowHelp(false);
                // `PushAsync` finishes once the page is shown, not when it is closed, so the flag
                // and the screensaver block are released while the help page is still open.
                await Navigation.PushAsync(pageMobileView);

                mHelpBtnPressed = false;
                ScreensaverPage.Unblock();
            });

            Command OnAddContact = new Command(async (o) =>
                {
                    // Ignores a new tap while an earlier run of this command is still awaiting
                    // dialogs or service calls.
                    if (mAddContactBtnPressed)
                        return;

                    mAddContactBtnPressed = true;
                    ScreensaverPage.Block();

                    // With no signed-in user no dialog is shown, and control falls through to the
                    // cleanup at the end.
                    if (AccountService.Instance.User != null)
                    {

                        if (AccountService.Instance.User.IsMantelzorger)
                        {
                            {
                                // `IsMantelzorger` branch: asks for the coupling code of the
                                // person to link to.
                                var vResult = await UserDialogs.Instance.PromptAsync(Strings.AddCouplingCodeDlgDescription, Strings.AddCouplingCodeDlgTitle, Strings.OK, Strings.CANCEL, Strings.CouplingCode, InputType.Default);
                                // A null result or Cancel skips everything else and goes straight
                                // to the cleanup.
                                if (vResult != null && vResult.Ok)
                                {
                                    UserDialogs.Instance.ShowLoading(Strings.EditCouplings);

                                    // Normalizes the code: a hyphen-less 8-character entry gets a
                                    // hyphen after the fourth character. For example, " abcd1234 "
                                    // becomes "ABCD-1234". Any other length, or an entry that
                                    // already has a hyphen, is only trimmed and upper-cased.
                                    string couplingCode = vResult.Text.Trim().ToUpper();
                                    if (!couplingCode.Contains("-") && couplingCode.Length == 8)
                                    {
                                        couplingCode = couplingCode.Insert(4, "-");
                                    }

                                    // Looks up the user behind the code before the friendship is
                                    // created; the result is only used if creation succeeds.
                                    var vPateint = await AccountService.Instance.GetUserByCode(couplingCode);

                                    var vCreateFriendship = await FriendService.Instance.CreateFriendshipByCode(couplingCode);
                                    // Counts as success only when the service reports no error
                                    // code and the call returned true.
                                    if (string.IsNullOrEmpty(FriendService.Instance.ErrorCode) && vCreateFriendship)
                                    {
                                        AccountService.Instance.Patient = vPateint;

                                        AccountService.Instance.User.Patient = vPateint.Id;

                                        // Sets the patient's `Mantelzorger` to this user only when
                                        // it is empty, so an existing value is kept; the patient
                                        // record is saved only in that case.
                                        if (string.IsNullOrEmpty(AccountService.Instance.Patient.Mantelzorger))
                                        {
                                            AccountService.Instance.Patient.Mantelzorger = AccountService.Instance.User.Id;

                                            await AccountService.Instance.UpdateCurrentPatient();
                                        }


                                        // Saves the current user, whose `Patient` field now holds
                                        // the new id.
                                        await AccountService.Instance.UpdateCurrentUser();

                                        // Reloads the friend, pending, agenda and log lists one
                                        // after another, so the main page sees the new link once
                                        // they finish.
                                        await FriendService.Instance.RefreshFriendsList();
                                        await FriendService.Instance.RefreshPendingFriendsList();
                                        await FriendService.Instance.RefreshPendingMyRequestList();
                                        await AgendaService.Instance.RefreshList();
                                        await UserlogService.Instance.RefreshList();
                                        await AppointmentlogService.Instance.RefreshList();
                                        // Tells the main page about the new link, if a main page
                                        // exists.
                                        if (MobileMainPage.Instance != null)
                                            MobileMainPage.Instance.OnKoppelUser(vPateint.Id, true);

                                        UserDialogs.Instance.HideLoading();
                                    }
                                    else
                                    {
                                        // Hides the loading indicator before any error alert is
                                        // shown.
                                        UserDialogs.Instance.HideLoading();
                                        // Maps the three known error codes to messages that
                                        // include the code entered. Any other error, or a false
                                        // result with no error code, shows no alert.
                                        if (FriendService.Instance.ErrorCode == Strings.ERRORCODE_NOT_FOUND)
                                        {
                                            await UserDialogs.Instance.AlertAsync(string.Format(Strings.ErrorFriendshipInvalidUserByCode, couplingCode), Strings.ErrorTitle, Strings.OK);
                                        }
                                        else
                                            if (FriendService.Instance.ErrorCode == Strings.ERRORCODE_DUPLICATE)
                                            {
                                                await UserDialogs.Instance.AlertAsync(string.Format(Strings.ErrorFriendshipDuplicateUserByCode, couplingCode), Strings.ErrorTitle, Strings.OK);
                                            }
                                            else
                                                if (FriendService.Instance.ErrorCode == Strings.ERRORCODE_IS_USER)
                                                {
                                                    await UserDialogs.Instance.AlertAsync(string.Format(Strings.ErrorFriendshipIsUserByCode, couplingCode), Strings.ErrorTitle, Strings.OK);
                                                }
                                    }
                                }
                            }
                        }
                        else
                        {
                            {
                                // Other branch: asks for the email address of the person to send
                                // the coupling request to.
                                var vResult = await UserDialogs.Instance.PromptAsync(Strings.AddEmailCouplingDlgDescription, Strings.AddEmailCouplingDlgTitle, Strings.OK, Strings.CANCEL, Strings.EmailAddres, InputType.Email);
                                if (vResult != null && vResult.Ok)
                                {
                                    UserDialogs.Instance.ShowLoading(Strings.SendCouplingRequest);

                                    // Trims the address and lower-cases it before it is sent.
                                    string email = vResult.Text.Trim().ToLower();

                                    // Sends the request together with this user's own coupling
                                    // code. On success no lists are reloaded; only the loading
                                    // indicator is hidden.
                                    bool vCreated = await FriendService.Instance.RequestFromPatient(email, AccountService.Instance.User.CouplingCode);
                                    if (string.IsNullOrEmpty(FriendService.Instance.ErrorCode) && vCreated)
                                    {
                                        UserDialogs.Instance.HideLoading();
                                    }
                                    else
                                    {
                                        UserDialogs.Instance.HideLoading();
                                        // Same error mapping as the code branch, but the messages
                                        // include the email address.
                                        if (FriendService.Instance.ErrorCode == Strings.ERRORCODE_NOT_FOUND)
                                        {
                                            await UserDialogs.Instance.AlertAsync(string.Format(Strings.ErrorFriendshipInvalidUser, email), Strings.ErrorTitle, Strings.OK);
                                        }
                                        else
                                            if (FriendService.Instance.ErrorCode == Strings.ERRORCODE_DUPLICATE)
                                            {
                                                await UserDialogs.Instance.AlertAsync(string.Format(Strings.ErrorFriendshipDuplicateUser, email), Strings.ErrorTitle, Strings.OK);
                                            }
                                            else
                                                if (FriendService.Instance.ErrorCode == Strings.ERRORCODE_IS_USER)
                                                {
                                                    await UserDialogs.Instance.AlertAsync(string.Format(Strings.ErrorFriendshipIsUser, email), Strings.ErrorTitle, Strings.OK);
                                                }
                                    }
                                }

                            }
                        }
                    }


                    // Reached on every path that does not throw, including Cancel and a missing
                    // user, so the button becomes usable again.
                    ScreensaverPage.Unblock();
                    mAddContactBtnPressed = false;
                });

			// Help button in the left column, with its icon above the text.
			mHelpBtn = new RxImageButton
			{
				Padding = Preferences._PaddingSmall,
				BackgroundColor = RxColors.MOBILE_TAB_COLOR,
				BorderWidth = 0,
				BorderRadius = 0,
				Text = Strings.HELP,
				TextColor = RxColors.HEADER_TEXT_COLOR,
				FontFamily = "DIN-Regular",
				FontSize = RxFonts.FontsizeM,
				HorizontalTextAlignment = TextAlignment.Center,
				VerticalTextAlignment = TextAlignment.End,
				IconSource = RxImageSource.FromFile("HdrBtnHelp.png"),
				IconHeightRequest = ModelSettings.ScaleUniform(50),
				IconWidthRequest = ModelSettings.ScaleUniform(50),
				IconOrientation = XLabs.Enums.ImageOrientation.ImageToTop,
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Fill,
				Command = OnWhatIsHU
			};
			// Places the label under the icon, centered.
			mHelpBtn.Label.VerticalOptions = LayoutOptions.End;
			mHelpBtn.Label.HorizontalOptions = LayoutOptions.Center;

			// Connect button in the right column; it runs the coupling command above.
			mAddContactBtn = new RxImageButton
			{
				Padding = Preferences._PaddingSmall,
				BackgroundColor = RxColors.MOBILE_TAB_COLOR,
				BorderWidth = 0,
				BorderRadius = 0,
				Text = Strings.CONNECT,
				TextColor = RxColors.HEADER_TEXT_COLOR,
				FontFamily = "DIN-Regular",
				FontSize = RxFonts.FontsizeM,
				HorizontalTextAlignment = TextAlignment.Center,
				VerticalTextAlignment = TextAlignment.End,
				IconSource = RxImageSource.FromFile("icrkoppeling.png"),
				IconHeightRequest = ModelSettings.ScaleUniform(50),
				IconWidthRequest = ModelSettings.ScaleUniform(50),
				IconOrientation = XLabs.Enums.ImageOrientation.ImageToTop,
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Fill,
				Command = OnAddContact
			};
			mAddContactBtn.Label.VerticalOptions = LayoutOptions.End;
			mAddContactBtn.Label.HorizontalOptions = LayoutOptions.Center;

			// Refresh button, hidden and transparent at first. Its command looks up
			// `mRefreshCommand` at tap time, so a command set later through `SetRefreshCommand`
			// takes effect without rebuilding the button.
			_RefreshBtn = new RxImageButton
			{
				Padding = Preferences._PaddingSmall,
				BackgroundColor = Color.Transparent,
				BorderWidth = 0,
				BorderRadius = 0,
				Text = Strings.Refresh,
				TextColor = RxColors.HEADER_TEXT_COLOR,
				FontFamily = "DIN-Regular",
				FontSize = RxFonts.FontsizeM,
				HorizontalTextAlignment = TextAlignment.Center,
				VerticalTextAlignment = TextAlignment.End,
				IconSource = RxImageSource.FromFile("icrefresh.png"),
				IconHeightRequest = ModelSettings.ScaleUniform(50),
				IconWidthRequest = ModelSettings.ScaleUniform(50),
				IconOrientation = XLabs.Enums.ImageOrientation.ImageToTop,
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Fill,
				Command = new Command((o) =>
				{
					if (mRefreshCommand != null)
						mRefreshCommand.Execute(null);
				}),
				IsVisible = false
			};
			_RefreshBtn.Label.VerticalOptions = LayoutOptions.End;
			_RefreshBtn.Label.HorizontalOptions = LayoutOptions.Center;


			// The height leaves room for the header and for two tab-height rows, one of which is
			// the button bar below. For example, 640 − 60 − 2 × 50 = 480.
			WebView vWebView = new WebView
			{
				BackgroundColor = Color.Transparent,
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Fill,
				Source = Preferences.StandardHelpURL + "dokoppeling.html" + lDecacheStr,

				WidthRequest = Preferences._ScreenWidth,
				HeightRequest = Preferences._ScreenHeight - Preferences._MobileHeaderHeight - Preferences._MobileTabHeight * 2
			};

			// Three equal star columns. The 1-unit padding and column spacing let the slightly
			// darkened background show as thin lines around and between the buttons.
			Grid vGrid = new Grid
			{
				Padding = 1,
				BackgroundColor = RxColors.HEADER_BKG_COLOR.AddLuminosity(-0.05),
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Fill,
				RowSpacing = 0,
				ColumnSpacing = 1,
				RowDefinitions =
				{
					new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
				},
				ColumnDefinitions =
				{
					new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
					new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
					new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
				}
			};

			// Left to right: help, refresh, connect.
			vGrid.Children.Add(mHelpBtn, 0, 0);
			vGrid.Children.Add(_RefreshBtn, 1, 0);
			vGrid.Children.Add(mAddContactBtn, 2, 0);



			// Stacks the instruction page above the button bar.
			StackLayout vStack = new StackLayout
			{
				VerticalOptions = LayoutOptions.Fill,
				BackgroundColor = RxColors.DESKTOP_WINDOW1_COLOR,
				Padding = 0,
				Children =
				{
					vWebView,
					vGrid
				}
			};
			Content = vStack;
		}

		/// <summary>
		/// A non-null command is stored and makes the refresh button visible; null clears the
		/// stored command and hides the button again.
		/// </summary>
		public void SetRefreshCommand(Command pCommand)
		{
			if (pCommand != null)
			{
				mRefreshCommand = pCommand;
				if (_RefreshBtn != null)
				{
					_RefreshBtn.IsVisible = true;
				}
			}
			else
			{
				mRefreshCommand = null;
				if (_RefreshBtn != null)
				{
					_RefreshBtn.IsVisible = false;
				}
			}
		}
	}
}
