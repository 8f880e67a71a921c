/*
 * A Xamarin.Forms registration page that stacks three views in one grid cell and swaps which one
 * is visible, together with the footer buttons that go with it. The registration view is shown
 * first. After a successful registration its OnRegisterUser callback saves the user and runs the
 * settings button's command, which reveals the details view. The coupling button validates and
 * saves those details, then reveals the coupling view. The save button uploads the user and leaves
 * the page. While the page is visible it listens for "userrefresh" notifications from other
 * devices and copies fresh server fields onto the signed-in user.
 */
using System;
using System.Collections.Generic;

using Xamarin.Forms;

using XLabs.Enums;
using XLabs.Forms.Controls;

using Acr.UserDialogs;
using Xamarin;
using Newtonsoft.Json;

namespace Dementia
{
    class MobileRegistrerenPage : ContentPage
    {
        /// <summary>
        /// Registration view, visible at start; it reaches back into this page through
        /// OnRegisterUser, and the register button runs its RegisterMantelZorgerCmd.
        /// </summary>
        private MobileRegistrerenViewRegistreer mViewRegistreer;
        /// <summary>
        /// Details view, revealed by the settings button; the coupling button validates it with
        /// CheckInputValid and saves it with SaveUser.
        /// </summary>
        private MobileRegistrerenViewGegevens mViewGegevens;
        /// <summary>
        /// Coupling view, revealed only after the coupling button has saved valid details.
        /// </summary>
        private MobileRegistrerenViewKoppelen mViewKoppelen;

        /// <summary>
        /// Footer buttons; each command sets the visibility of all of them, so the footer always
        /// matches the view on show.
        /// </summary>
        RxImageButton lCoupling;
        RxImageButton lSave;
        RxImageButton lCancel;
        RxImageButton lInstellingen;
        RxImageButton lRegister;

        /// <summary>
        /// Read only by the help command to choose a help page; as an int field it starts at 0.
        /// </summary>
        int mTabSelected;

        /// <summary>
        /// Set while a save is in progress so a second tap on save returns at once instead of
        /// starting another update and pop; cleared when the save completes and again in
        /// OnAppearing.
        /// </summary>
        bool _IsReturning = false;

        public MobileRegistrerenPage()
        {
            // Title is set before the header is built because the header copies it into its
            // Subtitle.
            Title = Strings.Registreren;

            // The page draws its own header in the top grid row, so the platform navigation bar is
            // hidden.
            NavigationPage.SetHasNavigationBar(this, false);

            MobileRegisterHeader lHeader = new MobileRegisterHeader()
            {
                Title = Strings.AppName,
                Subtitle = Title,
                HelpCommand = new Command(async () =>
                    {
                        // The screensaver stays blocked while the help page is pushed; Unblock
                        // runs only after PushAsync completes.
                        ScreensaverPage.Block();
                        String lMessage = Strings.RegisterExplanation;
                        // Seconds since midnight make the query differ from one call to the next,
                        // e.g. at 10:00:00 this gives "?cclear=36000".
                        String lUrl = "?cclear=" + (DateTime.Now.TimeOfDay.TotalSeconds);
                        String lTitle = Strings.Instellingen;

                        // Default page, kept for any mTabSelected value other than 0 and 1.
                        String lHelp = Preferences.StandardHelpURL + "registreren.html";
                        switch (mTabSelected)
                        {
                            case 0:
                                // On tab 0 the help depends on sign-in: a signed-in user gets the
                                // details help and anyone else the registration help.
                                if (AccountService.Instance._IsSignedIn)
                                { lHelp = Preferences.StandardHelpURL + "registreren_gegevens.html"; }
                                else
                                {
                                    lHelp = Preferences.StandardHelpURL + "registreren.html";
                                }
                                break;

                            case 1:
                                lHelp = Preferences.StandardHelpURL + "registreren_koppeling.html";
                                break;
                        }

                        // The final URL is the help page followed by the query, e.g.
                        // StandardHelpURL + "registreren_koppeling.html?cclear=36000" on tab 1.
                        MobileWebViewPage lPage = new MobileWebViewPage(lMessage, lHelp + lUrl);
                        // The help button is hidden on the help page itself, so help cannot be
                        // opened again from there.
                        lPage._Header.HideShowHelp(false);

                        await Navigation.PushAsync(lPage);
                        ScreensaverPage.Unblock();
                    }),

                BackCommand = new Command((pX) =>
                {
                    // Back in the header and the cancel button do the same thing: touch the
                    // screensaver, then leave through InternalReturn.
                    ScreensaverPage.Touch();
                    InternalReturn();
                })
            };

            // This page shows no user image in its header.
            lHeader.RemoveUserImage();

            // Only this view starts visible. The other two share its grid cell and are revealed by
            // the footer commands.
            mViewRegistreer = new MobileRegistrerenViewRegistreer()
            { IsVisible = true, OnRegisterUser = OnRegisterUser };

            mViewGegevens = new MobileRegistrerenViewGegevens()
            { IsVisible = false };

            mViewKoppelen = new MobileRegistrerenViewKoppelen()
            { IsVisible = false };

            // --- buttons ------------------------------------
            lCancel = new RxImageButton()
            {
                Padding = Preferences._PaddingSmall,
                BackgroundColor = RxColors.MOBILE_TAB_COLOR,
                BorderWidth = 0,
                BorderRadius = 0,
                Text = Strings.CANCEL,
                TextColor = RxColors.HEADER_TEXT_COLOR,
                FontFamily = "DIN-Regular",
                FontSize = RxFonts.FontsizeM,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.End,
                IconSource = RxImageSource.FromFile("iccancel2.png"),
                IconHeightRequest = ModelSettings.ScaleUniform(50),
                IconWidthRequest = ModelSettings.ScaleUniform(50),
                IconOrientation = ImageOrientation.ImageOnTop,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,

                Command = new Command((o) =>
                {
                    ScreensaverPage.Touch();
                    InternalReturn();
                }),
            };
            // The label alignment is set after construction because it belongs to the button's
            // Label child, not the button.
            lCancel.Label.VerticalOptions = LayoutOptions.End;
            lCancel.Label.HorizontalOptions = LayoutOptions.Center;
            lCancel.IsVisible = true;

            lSave = new RxImageButton()
            {
                Padding = Preferences._PaddingSmall,
                BackgroundColor = RxColors.MOBILE_TAB_COLOR,
                BorderWidth = 0,
                BorderRadius = 0,
                Text = Strings.Save,
                TextColor = RxColors.HEADER_TEXT_COLOR,
                FontFamily = "DIN-Regular",
                FontSize = RxFonts.FontsizeM,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.End,
                IconSource = RxImageSource.FromFile("icsave2.png"),
                IconHeightRequest = ModelSettings.ScaleUniform(50),
                IconWidthRequest = ModelSettings.ScaleUniform(50),
                IconOrientation = ImageOrientation.ImageOnTop,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                IsVisible = false, // only shown on settings

                Command = new Command(async (o) =>
                {
                    // Saving needs a connection; without one only an error is shown and nothing
                    // else changes.
                    if (App.Instance.CheckInternet())
                    {
                        if (_IsReturning)
                        { return; }

                        // The flag is set before the first await, so a tap that arrives while the
                        // update is running hits the early return.
                        _IsReturning = true;
                        ScreensaverPage.Unblock();

                        UserDialogs.Instance.ShowLoading(Strings.Saving);
                        // The loading dialog covers the upload of the current user and is hidden
                        // once the await returns.
                        await AccountService.Instance.UpdateCurrentUser();
                        UserDialogs.Instance.HideLoading();

                        // A page is popped only when there is one below it; otherwise a message is
                        // written and the page stays.
                        if (Navigation.NavigationStack.Count > 1)
                        {
                            await Navigation.PopAsync();
                        }
                        else
                        {
                            Console.WriteLine("Naviation stack corrupted!");
                        }

                        // If the init page instance exists, the expired-subscription flag is
                        // cleared and control passes to its post-registration login flow.
                        if (RxInitPage.mThis != null)
                        {
                            AccountService.Instance._SubscriptionExpired = false;
                            RxInitPage.mThis.GotoLoginAfterRegistration();
                        }

                        // The account-created flag and the guard are reset only after navigation
                        // has been handled.
                        AccountService.Instance._IsAccountCreated = false;
                        _IsReturning = false;
                    }
                    else
                    {
                        DialogService.ShowError(Strings.NoInternetConnection);
                    }
                })
            };

            lSave.Label.VerticalOptions = LayoutOptions.EndAndExpand;
            lSave.Label.HorizontalOptions = LayoutOptions.CenterAndExpand;

            lRegister = new RxImageButton()
            {
                Padding = Preferences._PaddingSmall,
                BackgroundColor = RxColors.MOBILE_TAB_COLOR,
                BorderWidth = 0,
                BorderRadius = 0,
                Text = Strings.RegisterAsCaretaker.Replace("\n", " "),
                TextColor = RxColors.HEADER_TEXT_COLOR,
                FontFamily = "DIN-Regular",
                FontSize = RxFonts.FontsizeM,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.End,
                IconSource = RxImageSource.FromFile("icedit2.png"),
                IconHeightRequest = ModelSettings.ScaleUniform(50),
                IconWidthRequest = ModelSettings.ScaleUniform(50),
                IconOrientation = ImageOrientation.ImageOnTop,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,

                Command = new Command((o) =>
                {
                    // The register button only forwards to the registration view's command, and
                    // does nothing if the view or the command is null.
                    if (mViewRegistreer != null && mViewRegistreer.RegisterMantelZorgerCmd != null)
                    {
                        mViewRegistreer.RegisterMantelZorgerCmd.Execute(null);
                    }
                })
            };

            lRegister.Label.VerticalOptions = LayoutOptions.EndAndExpand;
            lRegister.Label.HorizontalOptions = LayoutOptions.CenterAndExpand;

            lCoupling = new RxImageButton()
            {
                Padding = Preferences._PaddingSmall,
                BackgroundColor = RxColors.MOBILE_TAB_COLOR,
                BorderWidth = 0,
                BorderRadius = 0,
                Text = Strings.MijnKoppeling,
                TextColor = RxColors.HEADER_TEXT_COLOR,
                FontFamily = "DIN-Regular",
                FontSize = RxFonts.FontsizeM,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.End,
                IconSource = RxImageSource.FromFile("icrkoppeling.png"),
                IconHeightRequest = ModelSettings.ScaleUniform(50),
                IconWidthRequest = ModelSettings.ScaleUniform(50),
                IconOrientation = ImageOrientation.ImageOnTop,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,

                Command = new Command(async (o) =>
                {
                    // The details must pass validation and be saved before the views switch, so
                    // the coupling view's Update runs after the save.
                    if (mViewGegevens.CheckInputValid())
                    {
                        await mViewGegevens.SaveUser();

                        if (mViewGegevens != null)
                        {
                            mViewGegevens.IsVisible = false;
                            mViewGegevens.Update();
                        }

                        if (mViewKoppelen != null)
                        {
                            mViewKoppelen.IsVisible = true;
                            mViewKoppelen.Update();
                        }

                        // After coupling, the footer shows save and settings and hides register,
                        // coupling and cancel.
                        if (lSave != null)
                        { lSave.IsVisible = true; }
                        if (lRegister != null)
                        { lRegister.IsVisible = false; }
                        if (lCoupling != null)
                        { lCoupling.IsVisible = false; }
                        if (lInstellingen != null)
                        { lInstellingen.IsVisible = true; }
                        if (lCancel != null)
                        { lCancel.IsVisible = false; }
                    }
                    else
                    {
                        // On invalid input only an alert is shown; the views and buttons stay as
                        // they are.
                        await UserDialogs.Instance.AlertAsync(Strings.ErrorGegevensNietCompleet,
                            Strings.ErrorTitle, Strings.OK);
                    }
                })
            };

            lCoupling.Label.VerticalOptions = LayoutOptions.EndAndExpand;
            lCoupling.Label.HorizontalOptions = LayoutOptions.CenterAndExpand;
            lCoupling.IsVisible = false;

            lInstellingen = new RxImageButton()
            {
                Padding = Preferences._PaddingSmall,
                BackgroundColor = RxColors.MOBILE_TAB_COLOR,
                BorderWidth = 0,
                BorderRadius = 0,
                Text = Strings.Instellingen,
                TextColor = RxColors.HEADER_TEXT_COLOR,
                FontFamily = "DIN-Regular",
                FontSize = RxFonts.FontsizeM,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.End,
                IconSource = RxImageSource.FromFile("icrmijninstellingen.png"),
                IconHeightRequest = ModelSettings.ScaleUniform(50),
                IconWidthRequest = ModelSettings.ScaleUniform(50),
                IconOrientation = ImageOrientation.ImageOnTop,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,

                Command = new Command((o) =>
                {
                    // The settings command shows the details view, hides the coupling view and
                    // leaves save as the only visible footer button. OnRegisterUser also runs this
                    // command to reach the same state.
                    if (mViewGegevens != null)
                    {
                        mViewGegevens.IsVisible = true;
                        mViewGegevens.Update();
                    }
                    if (mViewKoppelen != null)
                    {
                        mViewKoppelen.IsVisible = false;
                        mViewKoppelen.Update();
                    }

                    if (lSave != null)
                    {
                        lSave.IsVisible = true;
                    }
                    if (lRegister != null)
                    { lRegister.IsVisible = false; }
                    if (lCoupling != null)
                    { lCoupling.IsVisible = false; }
                    if (lInstellingen != null)
                    { lInstellingen.IsVisible = false; }
                    if (lCancel != null)
                    { lCancel.IsVisible = false; }
                })
            };

            lInstellingen.Label.VerticalOptions = LayoutOptions.EndAndExpand;
            lInstellingen.Label.HorizontalOptions = LayoutOptions.CenterAndExpand;
            lInstellingen.IsVisible = false;

            // ------ layout -----------------------------------
            var lButtonGrid = new Grid()
            {
                Padding = new Thickness(1.0),
                BackgroundColor = RxColors.HEADER_BKG_COLOR.AddLuminosity(-0.05),
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                RowSpacing = 0.0,
                ColumnSpacing = 1.0,
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },

                }
            };

            // The button grid has two equal star columns. Settings sits in column 0.
            lButtonGrid.Children.Add(lInstellingen, 0, 0);
            lButtonGrid.Children.Add(lSave, 1, 0);
            // Register and save share column 1 of the button grid; their opposite visibility
            // decides which one appears.
            lButtonGrid.Children.Add(lRegister, 1, 0);

            var lRootGrid = new Grid
            {
                Padding = new Thickness(0.0),
                RowSpacing = 0.0,
                ColumnSpacing = 0.0,
                BackgroundColor = RxColors.DESKTOP_BKG_COLOR,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Start,

                RowDefinitions =
                {
                    // header
                    new RowDefinition { Height = new GridLength(Preferences._MobileHeaderHeight, GridUnitType.Absolute) },

                    // middle area
                    new RowDefinition { Height = new GridLength(Preferences._ScreenHeight - Preferences._MobileHeaderHeight - Preferences._MobileTabHeight, GridUnitType.Absolute) },

                    //footer
                    new RowDefinition { Height = new GridLength(Preferences._MobileTabHeight, GridUnitType.Absolute) },
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }, // whole page
                },
            };

            // The root grid rows are a fixed header, a middle area and a fixed footer. The middle
            // row is screen height minus header and tab height, e.g. 800 - 100 - 120 = 580.
            lRootGrid.Children.Add(lHeader, 0, 0);

            // All three views sit in the middle cell, so the one with IsVisible set is the one
            // seen.
            lRootGrid.Children.Add(mViewRegistreer, 0, 1);
            lRootGrid.Children.Add(mViewGegevens, 0, 1);
            lRootGrid.Children.Add(mViewKoppelen, 0, 1);

            lRootGrid.Children.Add(lButtonGrid, 0, 2);

            this.Content = lRootGrid;
        }

        protected override void OnAppearing()
        {
            // Each appearance is logged under the page name.
            RxStats.LogPage("MobileRegistreren");

            base.OnAppearing();

            // Showing this page clears the alarm-active flag and turns off back-button handling.
            RxAlarmPage._AlarmActive = false;
            ModelSettings.OnBackPressedEnabled = false;

            // The subscription key matches the one in OnDisappearing, so only one handler exists
            // while the page is shown. A notification whose sender id equals this device's unique
            // id is ignored. Any other passes its "type" and "userid" values to UpdateUserData.
            RxNotificationHub.Subscribe("userrefresh", "RegistrerenPage-userrefresh", this, (pCMD, pID, pPage) =>
            {
                if (AccountService.Instance.GetUniqueId() != pCMD._FromID)
                {
                    String lType = pCMD.Get("type");
                    String lUserId = pCMD.Get("userid");
                    UpdateUserData(pCMD._FromID, lUserId, lType);
                    MantelZorgerHeader.Debug("RegistrerenPage-userrefresh:" + pCMD._FromID + ":" + lType);
                }
            });

            // The save guard is cleared each time the page appears.
            _IsReturning = false;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // Back-button handling stays off when leaving, the same as in OnAppearing.
            ModelSettings.OnBackPressedEnabled = false;

            // The refresh handler is removed so notifications no longer reach this page once it is
            // hidden.
            RxNotificationHub.UnSubscribe("userrefresh", "RegistrerenPage-userrefresh");
        }

        /// <summary>
        /// Callback from the registration view. It acts only when a user exists and pBool is true;
        /// with false or no user nothing happens.
        /// </summary>
        void OnRegisterUser(bool pBool)
        {
            if (AccountService.Instance.User != null)
            {
                if (pBool)
                {
                    // user is same or other  mantelzorger or patient registers with mantelZorger
                    ModelSettings.ApplicationType = TApplicationType.PATIENT;
                    // The application type defaults to patient and becomes mantelzorger only when
                    // the user has that flag.
                    if (AccountService.Instance.User.IsMantelzorger)
                    {
                        ModelSettings.ApplicationType = TApplicationType.MANTELZORGER;
                    }
                    // update user one time with reports and coupling information
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        // This work runs on the main thread behind a loading dialog with an empty
                        // message.
                        UserDialogs.Instance.ShowLoading(string.Empty);

                        // A coupling code is generated from the user id only when none exists, so
                        // an existing code is kept.
                        if (string.IsNullOrEmpty(AccountService.Instance.User.CouplingCode))
                        {
                            AccountService.Instance.User.CouplingCode = RxUtils.NewCouplingCode(AccountService.Instance.User.Id);
                        }
                        // Platform and culture name are filled in so that a single
                        // UpdateCurrentUser call saves them with the rest of the user.
                        AccountService.Instance.User.Platform = Device.OS.ToString();
                        AccountService.Instance.User.Culture = ModelData.Culture.NativeName;

                        await AccountService.Instance.UpdateCurrentUser();
                        UserDialogs.Instance.HideLoading();

                        if (lInstellingen != null)
                        {
                            // Running the settings command after the save switches to the details
                            // view with the matching footer.
                            lInstellingen.Command.Execute(0);
                        }
                    });
                }
            }
        }


        // back from user register page
        public async void InternalReturn()
        {
            // The screensaver is unblocked first. The pop happens only with more than one page on
            // the stack; otherwise an exception is reported to Insights and the page stays.
            ScreensaverPage.Unblock();
            if (Navigation.NavigationStack.Count > 1)
            {
                await Navigation.PopAsync();
            }
            else
            {
                Insights.Report(new Exception("Navigation Stack near empty"));

            }
        }

        /// <summary>
        /// Refreshes the signed-in user when a notification targets that user. The dataset must be
        /// "user" or "all", compared case-insensitively; other values, another user id or no
        /// signed-in user do nothing.
        /// </summary>
        public void UpdateUserData(string pUniqueFromId, String pUniqueUserId, String pDataSet)
        {
            User lUser = AccountService.Instance.User;
            if (lUser != null)
            {
                // The user's id is turned into its notification id and compared with
                // pUniqueUserId, case-sensitively.
                bool lMe = (string.Compare(RxNotificationHub.GetUniqueUserID(lUser.Id), pUniqueUserId) == 0);
                if (lMe)
                {
                    if (string.Compare(pDataSet, "user", true) == 0 ||
                        string.Compare(pDataSet, "all", true) == 0)
                    {
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            // The whole user list is fetched, and the entry with the same Id
                            // supplies the new values.
                            List<User> lUsers = await AccountService.Instance.GetUsersFromAzureAsync(true);
                            foreach (User lU in lUsers)
                            {
                                // Only the fields listed below are copied onto the existing user
                                // object, and the loop stops at the first match. Fields not listed
                                // keep their values. If no entry matches, nothing changes.
                                if (lU.Id.Equals(lUser.Id))
                                {
                                    AccountService.Instance.User.DezeMantelzorger = lU.DezeMantelzorger;
                                    AccountService.Instance.User.Name = lU.Name;
                                    AccountService.Instance.User.Firstname = lU.Firstname;
                                    AccountService.Instance.User.Sex = lU.Sex;
                                    AccountService.Instance.User.Birthday = lU.Birthday;
                                    AccountService.Instance.User.CaretakerTelephone = lU.CaretakerTelephone;
                                    AccountService.Instance.User.CaretakerTelephoneExtra = lU.CaretakerTelephoneExtra;
                                    AccountService.Instance.User.CaretakerEmail = lU.CaretakerEmail;
                                    AccountService.Instance.User.CaretakerEmailExtra = lU.CaretakerEmailExtra;
                                    AccountService.Instance.User.Telephone = lU.Telephone;
                                    AccountService.Instance.User.TelephoneExtra = lU.TelephoneExtra;
                                    AccountService.Instance.User.Email = lU.Email;
                                    AccountService.Instance.User.EmailExtra = lU.EmailExtra;
                                    AccountService.Instance.User.HuisArtsTelephone = lU.HuisArtsTelephone;
                                    AccountService.Instance.User.HuisArtsTelephoneExtra = lU.HuisArtsTelephoneExtra;
                                    AccountService.Instance.User.HuisArtsEmail = lU.HuisArtsEmail;
                                    AccountService.Instance.User.HuisArtsEmailExtra = lU.HuisArtsEmailExtra;
                                    AccountService.Instance.User.Norlavia = lU.Norlavia;
                                    AccountService.Instance.User.Skype = lU.Skype;
                                    break;
                                }
                            }
                        });

                    }
                }
            }
        }
    }
}
