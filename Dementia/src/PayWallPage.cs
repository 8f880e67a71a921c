/*
 * Builds a subscription screen that offers three ways to get access: entering a subscription code,
 * buying an in-app product, or restoring earlier purchases. The constructor builds a header, three
 * option panels and, on desktop only, a cancel button, and picks a phone or desktop layout from
 * Preferences.IsPhone. Each route sends its data to AccountService and then reads the static
 * AccountService.ErrorCode to choose a message. A zero code leads to AutoSignIn, which logs in
 * again with the credentials copied at construction and, when RxInitPage.mThis exists, calls its
 * GotoWaitLogin and pops this page. The _IsReturning flag, which OnAppearing clears, keeps that
 * pop from running twice.
 */
using System;
using System.ComponentModel;
using Xamarin.Forms;
using System.Threading.Tasks;
using XLabs.Forms.Controls;
using XLabs.Enums;
using Acr.UserDialogs;

namespace Dementia
{
    /// <summary>
    /// Holds the UI pieces as fields so the constructor's closures and the purchase methods can
    /// share them; the page has no state beyond these fields, the two credentials and _IsReturning.
    /// </summary>
    class PayWallPage : ContentPage
    {
        #region Properties

        private Label mExplanationDesc;
        private Label mSubscriptioncodeDesc;
        private Label mSubscriptionIAPDesc;
        private Button mSubscriptioncodeSendBtn;
        /// <summary>
        /// Each product tapped in this list is passed to BuyProduct through the _OnClick delegate
        /// set in the constructor.
        /// </summary>
        private RxProductListView _ProductList = null;
        /// <summary>
        /// Runs the restore flow, and is visible only when Preferences._IOS is true.
        /// </summary>
        private RxImageButton _RestoreBtn = null;
        private RxImageButton _BackBtn = null;

        /// <summary>
        /// These three panels are stacked in this order inside one StackLayout that both layouts
        /// reuse.
        /// </summary>
        RxOptionContentView _Description = null;
        RxOptionContentView _CodeSubscription = null;
        RxOptionContentView _IAPSubscription = null;

        /// <summary>
        /// Copied once from ModelData in the constructor; every server request and AutoSignIn use
        /// this copy, so later changes to ModelData are not seen by this page.
        /// </summary>
        public string Username { get; private set; }
        public string Password { get; private set; }

        /// <summary>
        /// Set by ReturnToPreviousPage and cleared in OnAppearing, so the page can be popped once
        /// each time it is shown.
        /// </summary>
        public bool _IsReturning = false;
        #endregion


        #region Constructor

        public PayWallPage()
        {
            //
            // Pagina properties
            //
            Title = Strings.InstellingenSubscription;
            // The page draws its own header in row 0 of its grid, so the navigation bar is hidden.
            NavigationPage.SetHasNavigationBar(this, false);

            // Password is kept only so AutoSignIn can log in again after a subscription succeeds,
            // without asking the user.
            Username = ModelData._LastLoginName;
            Password = ModelData._LastLoginWW;

            //
            // Header
            //
            Grid header;

            // Only the phone header gets a back command; the desktop header has only help, and the
            // desktop layout adds _BackBtn instead.
            if (Preferences.IsPhone)
            {
                header = new MobileSubscribeHeader
                {
                    Padding = new Thickness(0, 0),
                    Title = string.Empty,
                    Subtitle = Title,
                    RowSpacing = 0,
                    ColumnSpacing = 0,

                    OnBackCommand = new Command(() =>
                    {
                        // Phone back clears the expired flag and hands control to the init page,
                        // but unlike _BackBtn it does not call ReturnToPreviousPage.
                        ScreensaverPage.Touch();

                        if (RxInitPage.mThis != null)
                        {
                            // The flag is cleared before GotoWaitLogin so the init page does not
                            // see the subscription as expired when it continues.
                            AccountService.Instance._SubscriptionExpired = false;
                            RxInitPage.mThis.GotoWaitLogin();
                        }

                        ScreensaverPage.Unblock();
                    }),

                    HelpCommand = new Command(async () =>
                    {
                        // Blocked before the push and unblocked once PushAsync completes, which is
                        // when the page has been pushed, not when the user leaves it.
                        ScreensaverPage.Block();

                        string urlTitle = Strings.InstellingenSubscription;
                        // Adds the seconds since midnight so each request has a different query
                        // string; at 10:00:00 this gives "?cclear=36000", and TotalSeconds is a
                        // double, so fractions can also appear.
                        string urlCacheClear = "?cclear=" + DateTime.Now.TimeOfDay.TotalSeconds;

                        string registerMoreInformationUrl = Preferences.RegisterMoreInformationUrl;
                        // On platforms other than iOS the fixed "&Q=0&F=0" text is appended to the
                        // configured URL before the cache-clear part.
                        if (!Preferences._IOS)
                            registerMoreInformationUrl += "&Q=0&F=0";


                        RxKioskWebViewPage webPage = new RxKioskWebViewPage(urlTitle, registerMoreInformationUrl + urlCacheClear);
                        // Hides the help button in the web page's own header.
                        webPage._Header.HideShowHelp(false);
                        await Navigation.PushAsync(webPage);

                        ScreensaverPage.Unblock();
                    }),
                };
            }
            else
            {
                // The desktop help command repeats the phone header's help steps, so a change to
                // one should be made to both.
                header = new DefaultHeader { Title = Title, HelpCommand = new Command(async () =>
                    {
                        ScreensaverPage.Block();

                        string urlTitle = Strings.InstellingenSubscription;
                        string urlCacheClear = "?cclear=" + DateTime.Now.TimeOfDay.TotalSeconds;

                        string registerMoreInformationUrl = Preferences.RegisterMoreInformationUrl;
                        if (!Preferences._IOS)
                            registerMoreInformationUrl += "&Q=0&F=0";


                        RxKioskWebViewPage webPage = new RxKioskWebViewPage(urlTitle, registerMoreInformationUrl + urlCacheClear);
                        webPage._Header.HideShowHelp(false);
                        await Navigation.PushAsync(webPage);

                        ScreensaverPage.Unblock();
                    })
                };
            }

            //
            // Option - Code
            //
            Command optionCodeCommand = new Command(async (o) =>
            {
                // The screensaver stays blocked through the whole code flow, including the dialogs
                // and the server call, and is released only at the end of the command.
                ScreensaverPage.Block();

                // A cancelled prompt, or a null result, skips straight to Unblock with nothing
                // sent.
                PromptResult promptResult = await UserDialogs.Instance.PromptAsync(Strings.AskSubscriptionCodeDlgDescription, Strings.AskSubscriptionCodeDlgTitle, Strings.OK, Strings.CANCEL, Strings.SubscriptionCode, InputType.Default);

                if (promptResult != null && promptResult.Ok)
                {
                    // Input is trimmed and upper-cased here and its dashes are removed at the call
                    // below; for example " ab-12-cd " becomes "AB-12-CD" and is sent as "AB12CD".
                    string Code = promptResult.Text.Trim().ToUpper();

                    // An input of only spaces is empty after Trim, so the invalid-code alert is
                    // formatted with an empty code.
                    if (string.IsNullOrEmpty(Code))
                        await UserDialogs.Instance.AlertAsync(string.Format(Strings.ErrorInvalidSubscriptionCode, Code), Strings.ErrorTitle, Strings.OK);
                    else
                    {
                        // The loading overlay covers only the server request; it is hidden before
                        // any result message is shown.
                        UserDialogs.Instance.ShowLoading(string.Empty);

                        // The returned text is used only to fill the result messages; on success
                        // it goes into SUBSCRIPTION_SUCCESS as is, while the purchase routes first
                        // format it as a date.
                        string customer = await AccountService.Instance.RequestUseSubscriptionCodeByUserName(Username, Code.Replace("-", ""));

                        UserDialogs.Instance.HideLoading();

                        // AccountService.ErrorCode is static and is read right after the awaited
                        // request, so it must be set by that request; the code, purchase and
                        // restore routes all read it the same way.
                        switch (AccountService.ErrorCode)
                        {
                            // Values 407, 406, 405 and 404 each pick a fixed error message; only
                            // 406 and 405 include the returned customer text.
                            case 407:
                                DialogService.ShowErrorWithTimeOut(Strings.ErrorTitle + "\n\n" + Strings.ErrorNotFound404 + "\n\n", 4000);
                                break;
                            case 406:
                                DialogService.ShowErrorWithTimeOut(Strings.ErrorTitle + "\n\n" + string.Format(Strings.ErrorCodeIngebruikOpServer, customer) + "\n\n", 4000);
                                break;
                            case 405:
                                DialogService.ShowErrorWithTimeOut(Strings.ErrorTitle + "\n\n" + string.Format(Strings.ErrorCodeOnBekendOpServer, customer) + "\n\n", 4000);
                                break;
                            case 404:
                                DialogService.ShowErrorWithTimeOut(Strings.ErrorTitle + "\n\n" + string.Format(Strings.ErrorEmailOnBekendOpServer, string.Empty) + "\n\n", 4000);
                                break;

                            case 0:
                                // The success message is shown as a loading dialog, and AutoSignIn
                                // hides it only when login fails.
                                DialogService.ShowLoading(string.Format(Strings.SUBSCRIPTION_SUCCESS, customer));
                                await AutoSignIn();
                                break;

                            // Any code not listed, negative ones included, is shown as a server
                            // error with the raw number filled into the message.
                            default:
                                DialogService.ShowErrorWithTimeOut(Strings.ErrorTitle + "\n\n" + string.Format(Strings.ServerError, AccountService.ErrorCode) + "\n\n", 4000);
                                break;
                        }
                    }
                }

                ScreensaverPage.Unblock();
            });

            //
            // Option - Restore
            //
            Command optionRestoreCommand = new Command((o) =>
            {
                // RestorePurchases is started only when ModelSettings.HasInternet is true;
                // otherwise only the no-internet error is shown.
                ScreensaverPage.Block();

                if (ModelSettings.HasInternet)
                    RestorePurchases();
                else
                    DialogService.ShowError(Strings.NoInternetConnection);

                ScreensaverPage.Unblock();
            });

            //
            // Option - Header - Description
            // 
            mExplanationDesc = new Label
            {
                Text = Strings.SubscriptionExplanation,
                TextColor = RxColors.DESKTOP_TEXT_COLOR,
                FontFamily = "DIN-Regular",
                FontSize = RxFonts.FontsizeMPlus,
                HorizontalTextAlignment = Xamarin.Forms.TextAlignment.Start,
                VerticalTextAlignment = Xamarin.Forms.TextAlignment.Start,
                HorizontalOptions = LayoutOptions.StartAndExpand
            };

            // The explanation panel is built like the other two option panels, but its title is
            // hidden below.
            _Description = new RxOptionContentView
            {
                BackgroundColor = RxColors.TABLE_COLOM1_COLOR,
                TitleText = string.Empty,
                TitleColor = RxColors.TABLE_COLOM1_COLOR,
                TitleTextColor = RxColors.DESKTOP_TEXT_COLOR,

                ContentView = new StackLayout
                {
                    VerticalOptions = LayoutOptions.Fill,
                    HorizontalOptions = LayoutOptions.Fill,
                    Children = { mExplanationDesc }
                    
                },
            };

            // TitleView must be hidden after construction because setting TitleText to empty still
            // leaves the title area in place.
            _Description.TitleView.IsVisible = false;
            //
            // Option - Code - Button
            //
            mSubscriptioncodeDesc = new Label
            {
                Text = Strings.DoSubscribeForFeatures,
                TextColor = RxColors.DESKTOP_TEXT_COLOR,
                FontFamily = "DIN-Regular",
                FontSize = RxFonts.FontsizeMPlus,
                HorizontalTextAlignment = Xamarin.Forms.TextAlignment.Start,
                VerticalTextAlignment = Xamarin.Forms.TextAlignment.Start,
                HorizontalOptions = LayoutOptions.StartAndExpand
            };

            // Width is 300 scaled units on phones and 255 elsewhere. The (int) cast applies to
            // LabelSizeL before the division, so a size of 45.6 gives 45 / 2 = 22, about half the
            // height, for rounded ends.
            mSubscriptioncodeSendBtn = new Button
            {
                TranslationY = ModelSettings.ScaleY(4),
                BackgroundColor = RxColors.MENUBUTTON1_BKG_COLOR,
                Text = Strings.SubscriptionCodeSend,
                TextColor = RxColors.MENUBUTTON1_TEXT_COLOR,
                FontFamily = "DIN-Medium",
                FontSize = RxFonts.FontsizeBtnM,
                BorderWidth = 0,
                BorderRadius = (int)RxFonts.LabelSizeL / 2,
                WidthRequest = Preferences.IsPhone ? ModelSettings.ScaleUniform(300) : ModelSettings.ScaleUniform(255),
                HeightRequest = RxFonts.LabelSizeL,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Start,
                Command = optionCodeCommand
            };
            
            _CodeSubscription = new RxOptionContentView
            {
                BackgroundColor = RxColors.TABLE_COLOM1_COLOR,
                TitleText = Strings.SUBSCRIPTION,
                TitleColor = RxColors.TABLE_COLOM2_COLOR,
                TitleTextColor = RxColors.DESKTOP_TEXT_COLOR,

                ContentView = new StackLayout
                {
                    VerticalOptions = LayoutOptions.Fill,
                    HorizontalOptions = LayoutOptions.Fill,
                    Children = { mSubscriptioncodeDesc, mSubscriptioncodeSendBtn }
                }
            };

            //
            // Option - IAP
            //

            mSubscriptionIAPDesc = new Label
            {
                Text = Strings.InstellingenAskSubscription,
                TextColor = RxColors.DESKTOP_TEXT_COLOR,
                FontFamily = "DIN-Regular",
                FontSize = RxFonts.FontsizeMPlus,
                HorizontalTextAlignment = Xamarin.Forms.TextAlignment.Start,
                VerticalTextAlignment = Xamarin.Forms.TextAlignment.Start,
                HorizontalOptions = LayoutOptions.StartAndExpand
            };

            // BuyProduct is passed as a method group, so every product row starts the same
            // purchase flow with its own RxIAProduct.
            _ProductList = new RxProductListView
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Start,
                _OnClick = BuyProduct
            };

            // Uses the same size and colours as the code button so the two panels line up;
            // IsVisible ties it to iOS.
            _RestoreBtn = new RxImageButton
            {
                ButtonColor = RxColors.MENUBUTTON1_BKG_COLOR,
                Text = Strings.IAPRestorePurchases,
                TextColor = RxColors.MENUBUTTON1_TEXT_COLOR,
                FontFamily = "DIN-Medium",
                FontSize = RxFonts.FontsizeBtnM,
                BorderWidth = 0,
                BorderRadius = (int)RxFonts.LabelSizeL / 2,
                WidthRequest = Preferences.IsPhone ? ModelSettings.ScaleUniform(300) : ModelSettings.ScaleUniform(255),
                HeightRequest = RxFonts.LabelSizeL,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Start,
                IsVisible = Preferences._IOS,
                Command = optionRestoreCommand
            };


            // The IAP panel stacks its description, the product list and the restore button in
            // that order.
            _IAPSubscription = new RxOptionContentView
            {
                BackgroundColor = RxColors.TABLE_COLOM1_COLOR,
                TitleText = Strings.IAPPurchase,
                TitleColor = RxColors.TABLE_COLOM2_COLOR,
                TitleTextColor = RxColors.DESKTOP_TEXT_COLOR,

                ContentView = new StackLayout
                {
                    VerticalOptions = LayoutOptions.Fill,
                    HorizontalOptions = LayoutOptions.Fill,
                    Children = { mSubscriptionIAPDesc, _ProductList, _RestoreBtn }
                }
            };

            //
            // Button
            //
            _BackBtn = new RxImageButton
            {
                TranslationY = ModelSettings.ScaleY(-10),
                ButtonColor = RxColors.MENUBUTTON2_BKG_COLOR,
                Text = Strings.CANCEL,
                TextColor = RxColors.MENUBUTTON2_TEXT_COLOR,
                IconOrientation = ImageOrientation.ImageToLeft,
                FontFamily = "DIN-Medium",
                FontSize = RxFonts.FontsizeBtnM,
                BorderColor = RxColors.MENUBUTTON2_BORDER_COLOR,
                BorderWidth = 2,
                BorderRadius = ModelSettings.ScaleUniform(55) / 2,
                WidthRequest = ModelSettings.ScaleUniform(223),
                HeightRequest = ModelSettings.ScaleUniform(55),
                IconWidthRequest = ModelSettings.ScaleUniform(50),
                IconHeightRequest = ModelSettings.ScaleUniform(50),
                IconSource = RxImageSource.FromFile("icCancel.png"),
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                Command = new Command(async (o) =>
                {
                    // Nothing happens when RxInitPage.mThis is null; otherwise the expired flag is
                    // cleared, the init page is told to wait for login, and then this page is
                    // popped.
                    ScreensaverPage.Touch();

                    if (RxInitPage.mThis != null)
                    {
                        AccountService.Instance._SubscriptionExpired = false;
                        RxInitPage.mThis.GotoWaitLogin();
                        // Awaiting the pop lets the _IsReturning guard stop a second tap from
                        // popping another page.
                        await ReturnToPreviousPage();
                    }
                })
            };


            // The same stackO instance is placed in exactly one of the two layouts below,
            // depending on the branch taken.
            var stackO = new StackLayout
            {
                VerticalOptions = LayoutOptions.Fill,
                HorizontalOptions = LayoutOptions.Fill,
                Children = { _Description, _CodeSubscription, _IAPSubscription }
            };


            //
            // Pagina layout
            // 
            Grid pageLayout;

            if (Preferences.IsPhone)
            {
                // The phone layout gives the header a fixed height from
                // Preferences._MobileHeaderHeight and puts the options in a ScrollView that fills
                // the rest, so long text can scroll.
                pageLayout = new Grid
                {
                    BackgroundColor = RxColors.DESKTOP_BKG_COLOR,
                    ColumnSpacing = 0,
                    RowSpacing = 0,
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                    RowDefinitions =
                    {
                        new RowDefinition { Height = new GridLength(Preferences._MobileHeaderHeight, GridUnitType.Absolute) },
                        new RowDefinition { Height = new GridLength(1, GridUnitType.Star) }
                    },
                    ColumnDefinitions = { new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                    }
                };

                pageLayout.Children.Add(header, 0, 0);
                pageLayout.Children.Add(new ScrollView { Content = stackO, HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.Fill }, 0, 1);

                this.Content = pageLayout;
            }
            else
            {
                // Both desktop rows use star units, so only their ratio matters: the header gets
                // 126 parts and the content 642 of every 768.
                pageLayout = new Grid
                {
                    BackgroundColor = RxColors.DESKTOP_BKG_COLOR,
                    ColumnSpacing = 0,
                    RowSpacing = 0,
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                    RowDefinitions =
                    {
                        new RowDefinition { Height = new GridLength(ModelSettings.ScaleY(126), GridUnitType.Star) },
                        new RowDefinition { Height = new GridLength(ModelSettings.ScaleY(642) , GridUnitType.Star) }
                    },
                    ColumnDefinitions = { new ColumnDefinition { Width = new GridLength(ModelSettings.ScaleX(1024), GridUnitType.Star) } }
                };

                // Side columns get half of _DesktopSideWidth each and the middle gets page plus
                // side width; with side 100 and page 800 the star ratio is 50:900:50.
                Grid contentGrid = new Grid
                {
                    RowSpacing = 0,
                    ColumnSpacing = 0,
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Start,
                    RowDefinitions =
                    {
                        new RowDefinition { Height = new GridLength(ModelSettings.ScaleY(20), GridUnitType.Star) },
                        new RowDefinition { Height = new GridLength(ModelSettings.ScaleY(542), GridUnitType.Star) },
                        new RowDefinition { Height = new GridLength(ModelSettings.ScaleY(80), GridUnitType.Star) }
                    },
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength(Preferences._DesktopSideWidth / 2.0, GridUnitType.Star) },
                        new ColumnDefinition { Width = new GridLength(Preferences._DesktopPageWidth + Preferences._DesktopSideWidth, GridUnitType.Star) },
                        new ColumnDefinition { Width = new GridLength(Preferences._DesktopSideWidth / 2.0, GridUnitType.Star) }
                    }
                };

                // The options go in the middle column of the 542-part row, with the cancel button
                // in the 80-part row below; the 20-part top row stays empty as a gap.
                contentGrid.Children.Add(stackO, 1, 1);
                contentGrid.Children.Add(_BackBtn, 1, 2);

                pageLayout.Children.Add(header, 0, 0);
                pageLayout.Children.Add(contentGrid, 0, 1);

                this.Content = pageLayout;
            }

        }

        #endregion

        #region Event handlers

        /// <summary>
        /// Runs each time the page is shown, so the state it resets is fresh after returning from
        /// the help page or the connectivity page.
        /// </summary>
        protected override void OnAppearing()
        {
            RxStats.LogPage("Aanmelden");

            base.OnAppearing();

            // Clearing the guard here lets ReturnToPreviousPage work again after the page comes
            // back into view.
            _IsReturning = false;

            // Clears the static RxAlarmPage._AlarmActive flag whenever this page appears.
            RxAlarmPage._AlarmActive = false;

            // Without internet the connectivity page is launched at once; the options are still
            // built and shown.
            if (!ModelSettings.HasInternet)
                RxConnectivityChangePage.Launch();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }
        #endregion

        #region Functions

        
        /// <summary>
        /// Pops this page at most once per showing. It returns false when a pop is already under
        /// way or an exception occurs, and true otherwise, even when nothing was popped.
        /// </summary>
        public async Task<bool> ReturnToPreviousPage()
        {
            bool result = false;

            try
            {
                // A second call made while the first is still running returns false without
                // popping.
                if (_IsReturning)
                    return false;

                // The flag is set before the await, so a call arriving during PopAsync already
                // sees it.
                _IsReturning = true;

                // With only this page on the stack there is nothing to pop, and the method still
                // returns true.
                if (Navigation.NavigationStack.Count > 1)
                    await Navigation.PopAsync(); // Te oude pagina's laten verwijderen na BACK (veel geheugen...)

                result = true;
                
            }
            catch (Exception ex)
            {
                // Any exception from navigation is shown as an alert with its full text, and false
                // is returned.
                DialogService.Alert("DEBUG", ex.ToString());
            }

            return result;
        }

        /// <summary>
        /// Logs in again with the credentials copied at construction, after a code, purchase or
        /// restore has succeeded. It returns true whether or not the login worked, so callers
        /// cannot use the result to detect failure.
        /// </summary>
        public async Task<bool> AutoSignIn()
        {
            bool result = false;

            Account account = new Account { Username = Username, Password = Password };

            // On success navigation happens only when RxInitPage.mThis is set; otherwise the page
            // stays and nothing more is shown.
            if (await AccountService.Instance.Login(account))
            {
                if (RxInitPage.mThis != null)
                {
                    RxInitPage.mThis.GotoWaitLogin();
                    await ReturnToPreviousPage();
                }
            }
            else
            {
                // Hides the success loading dialog shown by the caller before the login error
                // alert, so the alert is not covered.
                DialogService.HideLoading();
                await UserDialogs.Instance.AlertAsync(string.Format(Strings.InvalidLoginUser, Username), Strings.ErrorTitle, Strings.OK);
            }

            result = true;


            return result;
        }

        /// <summary>
        /// Starts a store purchase through the IAPService found by DependencyService and handles
        /// the outcome in the callback, registering a successful purchase with the server for
        /// Username.
        /// </summary>
        void BuyProduct(RxIAProduct pProduct)
        {
            UserDialogs.Instance.ShowLoading(string.Empty);

            DependencyService.Get<IAPService>().PurchaseProduct(pProduct, async (pSuccess, pPurchase) =>
            {
                UserDialogs.Instance.HideLoading();

                // Success needs both the flag and a purchase object; a true flag with a null
                // purchase falls to the failure branch and shows the generic failure message.
                if (pSuccess && pPurchase != null)
                {
                    UserDialogs.Instance.ShowLoading(string.Empty);

                    // The purchase object is sent to the server, and on success the returned text
                    // is read as a date.
                    string customer = await AccountService.Instance.RequestSubscriptionPurchaseCode(Username, pPurchase);

                    UserDialogs.Instance.HideLoading();

                    switch (AccountService.ErrorCode)
                    {
                        case 407:
                            DialogService.ShowErrorWithTimeOut(Strings.ErrorTitle + "\n\n" + Strings.ErrorNotFound404 + "\n\n", 4000);
                            break;
                        case 406:
                            DialogService.ShowErrorWithTimeOut(Strings.ErrorTitle + "\n\n" + string.Format(Strings.ErrorCodeIngebruikOpServer, customer) + "\n\n", 4000);
                            break;
                        case 405:
                            DialogService.ShowErrorWithTimeOut(Strings.ErrorTitle + "\n\n" + string.Format(Strings.ErrorCodeOnBekendOpServer, customer) + "\n\n", 4000);
                            break;
                        case 404:
                            DialogService.ShowErrorWithTimeOut(Strings.ErrorTitle + "\n\n" + string.Format(Strings.ErrorEmailOnBekendOpServer, string.Empty) + "\n\n", 4000);
                            break;

                        case 0:

                            // An empty result skips the date message but still runs AutoSignIn.
                            if (!string.IsNullOrEmpty(customer))
                            {
                                // DateTime.Parse uses the current culture and throws if the text
                                // is not a date it can read; the result is then formatted with the
                                // long date pattern ("D") of ModelData.Culture.
                                customer = DateTime.Parse(customer).ToString("D", ModelData.Culture);
                                DialogService.ShowLoading(string.Format(Strings.SUBSCRIPTION_SUCCESS, customer));
                            }

                            await AutoSignIn();
                            break;

                        default:
                            DialogService.ShowErrorWithTimeOut(Strings.ErrorTitle + "\n\n" + string.Format(Strings.ServerError, AccountService.ErrorCode) + "\n\n", 4000);
                            break;
                    }

                }
                else
                {
                    // A cancelled purchase gets its own message without the error title; otherwise
                    // the store's description is shown when present, else a generic failure text.
                    if (pPurchase != null && pPurchase._Cancelled)
                        DialogService.ShowErrorWithTimeOut("\n\n" + Strings.IAPPurchaseCancelled + "\n\n", 5000);
                    else
                    {
                        if (pPurchase != null && !string.IsNullOrEmpty(pPurchase._Description))
                            DialogService.ShowErrorWithTimeOut(Strings.ErrorTitle + "\n\n" + pPurchase._Description + "\n\n", 5000);
                        else
                            DialogService.ShowErrorWithTimeOut(Strings.ErrorTitle + "\n\n" + Strings.IAPPurchaseFailed + "\n\n", 5000);
                    }
                }
            });

            UserDialogs.Instance.HideLoading();
        }

        /// <summary>
        /// Asks the IAPService to restore earlier purchases and sends each successful result to the
        /// server in the same way as a new purchase, with the same code-to-message mapping.
        /// </summary>
        void RestorePurchases()
        {
            DependencyService.Get<IAPService>().RestoreProducts((pSuccess, pPurchase) =>
            {
                if (pSuccess && pPurchase != null)
                {
                    // The server call and dialogs for a successful restore are run through
                    // Device.BeginInvokeOnMainThread, so they start on the UI thread whatever
                    // thread the callback comes from.
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        UserDialogs.Instance.ShowLoading(string.Empty);

                        string customer = await AccountService.Instance.RequestRestorePurchase(Username, pPurchase);

                        UserDialogs.Instance.HideLoading();

                        switch (AccountService.ErrorCode)
                        {
                            case 407:
                                DialogService.ShowErrorWithTimeOut(Strings.ErrorTitle + "\n\n" + Strings.ErrorNotFound404 + "\n\n", 4000);
                                break;
                            case 406:
                                DialogService.ShowErrorWithTimeOut(Strings.ErrorTitle + "\n\n" + string.Format(Strings.ErrorCodeIngebruikOpServer, customer) + "\n\n", 4000);
                                break;
                            case 405:
                                DialogService.ShowErrorWithTimeOut(Strings.ErrorTitle + "\n\n" + string.Format(Strings.ErrorCodeOnBekendOpServer, customer) + "\n\n", 4000);
                                break;
                            case 404:
                                DialogService.ShowErrorWithTimeOut(Strings.ErrorTitle + "\n\n" + string.Format(Strings.ErrorEmailOnBekendOpServer, string.Empty) + "\n\n", 4000);
                                break;

                            case 0:

                                // As in BuyProduct, the date message is skipped when the returned
                                // text is empty, and AutoSignIn runs either way.
                                if (!string.IsNullOrEmpty(customer))
                                {
                                    customer = DateTime.Parse(customer).ToString("D", ModelData.Culture);
                                    DialogService.ShowLoading(string.Format(Strings.SUBSCRIPTION_SUCCESS, customer));
                                }
                                await AutoSignIn();
                                break;

                            default:
                                DialogService.ShowErrorWithTimeOut(Strings.ErrorTitle + "\n\n" + string.Format(Strings.ServerError, AccountService.ErrorCode) + "\n\n", 4000);
                                break;
                        }
                    });
                }
                else
                {
                    // Failure messages for a restore use the same texts as a failed purchase,
                    // including the cancelled-purchase text.
                    if (pPurchase != null && pPurchase._Cancelled)
                        DialogService.ShowErrorWithTimeOut("\n\n" + Strings.IAPPurchaseCancelled + "\n\n", 5000);
                    else
                    {
                        if (pPurchase != null && !string.IsNullOrEmpty(pPurchase._Description))
                            DialogService.ShowErrorWithTimeOut(Strings.ErrorTitle + "\n\n" + pPurchase._Description + "\n\n", 5000);
                        else
                            DialogService.ShowErrorWithTimeOut(Strings.ErrorTitle + "\n\n" + Strings.IAPPurchaseFailed + "\n\n", 5000);
                    }
                }
            });
        }


        #endregion
    }
}
