/*
 * Builds a coupling page where the signed-in user enters a code. A desktop or phone layout is
 * chosen once in the constructor. Both layouts reuse the panels from CreateKoppelen and have a
 * confirm button that depends on the user's role: a caregiver's text is used to connect to a
 * coupling code, and any other user's text is used to send a coupling invitation. A connect result
 * comes back through OnKoppelEvent, which passes it on to OnKoppelingEvent and leaves the page on
 * success. Leaving always goes through InternalReturn, which queues one navigation pop on the main
 * thread and uses a shared flag to ignore repeated requests until that pop has finished.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

using Xamarin.Forms;
using XLabs.Forms.Controls;
using XLabs.Enums;

namespace Dementia
{
    /// <summary>
    /// The whole visual tree of this page is built in code, so the page has no content until the
    /// constructor has called Create or CreatePhone.
    /// </summary>
    class CouplingZorgontvangerPage : ContentPage
    {
        /// <summary>
        /// Set by InternalReturn and cleared by PopPage only after PopAsync completes, so back,
        /// cancel and a successful coupling arriving close together still produce only one pop at a
        /// time.
        /// </summary>
        bool _IsReturning = false;
        RxImageButton OkBtn;
        bool _BackBtnPressed = false;

        RxOptionContentView _RegistrerenOptions;
        RxLabel _RegisterDesc;
        RxLabelEntry mEntryFirstName;
        RxLabelEntry mEntryLastName;
        RxLabelEntry mEntryEmail;
        RxLabelEntry mEntryPasswordVerify;
        RxOptionContentView _RegistrerenText;
        bool _RegistrerenBtnPressed = false;

        RxOptionContentView _CouplingOptions;
        RxOptionContentView _CouplingTips;

        RxLabel _CouplingTitle;
        RxLabel _CouplingDesc;
        RxLabel _CouplingTipsDesc;
        RxLabel _CouplingHeader;
        RxLabelEntry mEntryCouplingCode;
        List<CouplingContactViewModel> _Contacts = new List<CouplingContactViewModel>();
        Button mChangeCouplingCodeBtn;
        Button mAddContactBtn;
        RxImageButton mCouplingBtn;
        RxOptionContentView _Koppelcode;

        /// <summary>
        /// Receives the boolean outcome of a coupling attempt; OnKoppelEvent and OnConnectPatient
        /// both check it for null before raising it, so the page works without a subscriber.
        /// </summary>
        public RxBoolChangedHandler OnKoppelingEvent;
        /// <summary>
        /// Guards the confirm command against re-entry: a tap that arrives while an earlier tap is
        /// still awaiting the account service returns at once.
        /// </summary>
        bool _CouplingBtnPressed = false;

        Grid DesktopGrid;
        /// <summary>
        /// The list entry currently shown as selected; OnSelection unselects it before a different
        /// entry replaces it.
        /// </summary>
        CouplingContactViewModel _SelectedItem = null;

        bool _FromMijnDag = false;

        /// <summary>
        /// Title is assigned before building because both header types copy Title into their own
        /// Title property during construction.
        /// </summary>
        public CouplingZorgontvangerPage(bool pFromMijnDag = false)
        {
            _FromMijnDag = pFromMijnDag;
            Title = Strings.ZorgInviteHeader;
            NavigationPage.SetHasNavigationBar(this, false);
            // Create and CreatePhone each assign Content, so exactly one of them runs for a page
            // instance, and the choice cannot change afterwards.
            if (Preferences.IsPhone)
                CreatePhone();
            else
                Create();
        }

        /// <summary>
        /// Builds the desktop layout: a header row above a three-by-three grid whose centre column
        /// holds the coupling panels, with the confirm button below them.
        /// </summary>
        void Create()
        {
            DefaultHeader mHeader = new DefaultHeader()
            {
                Padding = new Thickness(0, 0),
                RowSpacing = 0,
                ColumnSpacing = 0,
                Title = Title,
                BackCommand = new Command((o) =>
                {
                    ScreensaverPage.Touch();
                    InternalReturn();
                })
            };

            // Buttons are scaled from a 255 by 55 design size; BorderRadius is half the height to
            // round the ends, and the int cast happens before the division, so a scaled height of
            // 55.8 becomes 55 and then radius 27.
            var buttonWidth = ModelSettings.ScaleX(255);
            var buttonHeight = ModelSettings.ScaleY(55);
            double cIconSizeM = ModelSettings.ScaleUniform(50);

            OkBtn = new RxImageButton() { TranslationY = ModelSettings.ScaleY(-10), BackgroundColor = RxColors.MENUBUTTON2_BKG_COLOR, Text = Strings.CANCEL, TextColor = RxColors.MENUBUTTON2_TEXT_COLOR, IconOrientation = ImageOrientation.ImageToLeft, FontFamily = "DIN-Medium", FontSize = RxFonts.FontsizeBtnM, BorderColor = RxColors.MENUBUTTON2_BORDER_COLOR, BorderWidth = 2, BorderRadius = (int)buttonHeight / 2, WidthRequest = buttonWidth, HeightRequest = buttonHeight, IconWidthRequest = cIconSizeM, IconHeightRequest = cIconSizeM, IconSource = RxImageSource.FromFile("icCancel.png"), HorizontalOptions = LayoutOptions.Start, VerticalOptions = LayoutOptions.Center, Command = new Command((o) =>
            {
                ScreensaverPage.Touch();
                InternalReturn();
            }) };
            mCouplingBtn = new RxImageButton() { TranslationY = ModelSettings.ScaleY(-10), BackgroundColor = RxColors.MENUBUTTON2_BKG_COLOR, Text = Strings.ZorgInviteConfirm, TextColor = RxColors.MENUBUTTON2_TEXT_COLOR, IconOrientation = ImageOrientation.ImageToLeft, FontFamily = "DIN-Medium", FontSize = RxFonts.FontsizeBtnM, BorderColor = RxColors.MENUBUTTON2_BORDER_COLOR, BorderWidth = 2, BorderRadius = (int)buttonHeight / 2, WidthRequest = buttonWidth, HeightRequest = buttonHeight, IconWidthRequest = cIconSizeM, IconHeightRequest = cIconSizeM, IconSource = RxImageSource.FromFile("icSave.png"), HorizontalOptions = LayoutOptions.End, VerticalOptions = LayoutOptions.Center, Command = new Command(async (o) =>
            {
                // A second tap while the first is still awaiting returns here, so the service is
                // never called twice in parallel from this button.
                if (_CouplingBtnPressed)
                    return;

                _CouplingBtnPressed = true;
                // Block and Unblock bracket the awaited call; Unblock and the flag reset also run
                // when no user is signed in, in which case nothing else happens.
                ScreensaverPage.Block();

                if (AccountService.Instance.User != null)
                {
                    // The same text field means different things by role: a caregiver's entry is
                    // treated as a coupling code, with OnKoppelEvent passed as the result
                    // callback, and any other user's entry goes to InviteUserForCoupling. Neither
                    // returned bool is acted on here.
                    if (AccountService.Instance.User.IsMantelzorger)
                    {
                        // dit is een mantelzorger die koppelcode ingeeft om aan een zorgontvanger te koppelen
                        if (await AccountService.Instance.ConnectCurrentUserToCouplingCode(mEntryCouplingCode.ValueText, OnKoppelEvent))
                        {
                        }
                    }
                    else
                    {
                        // dit is een zorgontvanger die een uitnodiging wilt sturen voor koppelcode
                        if (await AccountService.Instance.InviteUserForCoupling(mEntryCouplingCode.ValueText))
                        {
                        }
                    }
                }

                ScreensaverPage.Unblock();
                _CouplingBtnPressed = false;
            }) };
            // Must run before the grids below, because they place _CouplingOptions and
            // _CouplingTips, which only exist after this call.
            CreateKoppelen();

            // All rows and columns are star-sized, so their values act as relative weights. The
            // side columns each get half the side width and the middle gets the rest; for example,
            // a screen width of 1000 and a side width of 200 give weights 100, 800 and 100.
            DesktopGrid = new Grid()
            {
                RowSpacing = 0,
                ColumnSpacing = 0,
                BackgroundColor = RxColors.DESKTOP_BKG_COLOR,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Start,
                RowDefinitions =
                {
                    new RowDefinition() { Height = new GridLength(ModelSettings.ScaleY(20), GridUnitType.Star) },
                    new RowDefinition() { Height = new GridLength(ModelSettings.ScaleY(542), GridUnitType.Star) },
                    new RowDefinition() { Height = new GridLength(ModelSettings.ScaleY(80), GridUnitType.Star) },
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition() { Width = new GridLength(Preferences._DesktopSideWidth / 2, GridUnitType.Star) },
                    new ColumnDefinition() { Width = new GridLength(Preferences._ScreenWidth - Preferences._DesktopSideWidth, GridUnitType.Star) },
                    new ColumnDefinition() { Width = new GridLength(Preferences._DesktopSideWidth / 2, GridUnitType.Star) },
                }
            };
            // CreateKoppelen above has already assigned this panel, so in this flow the stack with
            // both panels is added to the centre cell.
            if (_CouplingOptions != null)
            {
                DesktopGrid.Children.Add(new StackLayout { VerticalOptions = LayoutOptions.Fill, Children =
                        {
                            _CouplingOptions,
                            new ContentView { HeightRequest = Preferences._Padding, },
                            _CouplingTips,
                        }}, 1, 1);
            }
            // The confirm button sits in the centre column of the bottom row, under the panels.
            DesktopGrid.Children.Add(mCouplingBtn, 1, 2);

            // Two star rows weighted 126 to 642 put the header above the content grid.
            Grid mDesktopHeaderGrid = new Grid()
            {
                BackgroundColor = RxColors.DESKTOP_BKG_COLOR,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Start,
                RowDefinitions =
                {
                    new RowDefinition() { Height = new GridLength(ModelSettings.ScaleY(126), GridUnitType.Star) },
                    new RowDefinition() { Height = new GridLength(ModelSettings.ScaleY(642), GridUnitType.Star) },
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition() { Width = new GridLength(ModelSettings.ScaleX(1024), GridUnitType.Star) },
                },
                Children =
                {
                    { mHeader, 0, 0 },
                    { DesktopGrid, 0, 1 },
                }
            };

            this.Content = mDesktopHeaderGrid;
        }

        /// <summary>
        /// Builds the phone layout: fixed-height header and tab bar rows with a scrolling area
        /// between them for the coupling panels.
        /// </summary>
        void CreatePhone()
        {
            MobileDefaultHeader mHeader = new MobileDefaultHeader()
            {
                Padding = new Thickness(0, 0),
                RowSpacing = 0,
                ColumnSpacing = 0,
                Title = Title,
                BackCommand = new Command((o) =>
                {
                    ScreensaverPage.Touch();
                    InternalReturn();
                })
            };

            // Must run before the scroll view initializer below, which adds _CouplingOptions and
            // _CouplingTips as children.
            CreateKoppelen();
            // On phones OkBtn is the confirm button rather than a cancel button; cancelling is
            // left to the header's back command.
            OkBtn = new RxImageButton()
            {
                Padding = Preferences._PaddingSmall,
                BackgroundColor = RxColors.MOBILE_TAB_COLOR,
                BorderWidth = 0,
                BorderRadius = 0,
                Text = Strings.ZorgInviteConfirm,
                TextColor = RxColors.HEADER_TEXT_COLOR,
                FontFamily = "DIN-Regular", FontSize = RxFonts.FontsizeBtnM,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.End,
                IconSource = RxImageSource.FromFile("icsave2.png"),
                IconHeightRequest = ModelSettings.ScaleUniform(50),
                IconWidthRequest = ModelSettings.ScaleUniform(50),
                IconOrientation = ImageOrientation.ImageOnTop,

                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,

                Command = new Command(async (o) =>
                {
                    // The same double-tap guard, screensaver bracketing and role branch as the
                    // desktop confirm button; a change to one command should be made in the other
                    // as well.
                    if (_CouplingBtnPressed)
                        return;

                    _CouplingBtnPressed = true;
                    ScreensaverPage.Block();

                    if (AccountService.Instance.User != null)
                    {
                        if (AccountService.Instance.User.IsMantelzorger)
                        {
                            // dit is een mantelzorger die koppelcode ingeeft om aan een zorgontvanger te koppelen
                            if (await AccountService.Instance.ConnectCurrentUserToCouplingCode(mEntryCouplingCode.ValueText, OnKoppelEvent))
                            {
                            }
                        }
                        else
                        {
                            // dit is een zorgontvanger die een uitnodiging wilt sturen voor koppelcode
                            if (await AccountService.Instance.InviteUserForCoupling(mEntryCouplingCode.ValueText))
                            {
                            }
                        }
                    }

                    ScreensaverPage.Unblock();
                    _CouplingBtnPressed = false;
                }) };

            // Two equal columns. The one-unit padding and column spacing leave the slightly darker
            // background visible as thin borders around the cells.
            Grid mBottomBackgroundGrid = new Grid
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
                }
            };
            // Placed in the right column; the left cell is left empty.
            mBottomBackgroundGrid.Children.Add(OkBtn, 1, 0);

            // Both panels scroll together, so long localized text or a small screen still fits
            // between the fixed header and the tab bar.
            ScrollView mAccountScrollView = new ExtendedScrollView()
            {
                BackgroundColor = RxColors.DESKTOP_WINDOW2_COLOR,
                VerticalOptions = LayoutOptions.Fill,
                Content = new StackLayout
                {
                    VerticalOptions = LayoutOptions.Fill,
                    Children =
                    {
                        _CouplingOptions,
                        _CouplingTips,
                    }
                }
            };

            // Header and tab rows use absolute heights from Preferences, and the star row in the
            // middle takes whatever height remains.
            Grid mDesktopHeaderGrid = new Grid()
            {
                RowSpacing = 0,
                ColumnSpacing = 0,
                BackgroundColor = RxColors.DESKTOP_BKG_COLOR,

                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                RowDefinitions =
                {
                    new RowDefinition() { Height = new GridLength(Preferences._MobileHeaderHeight, GridUnitType.Absolute) },
                    new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) },
                    new RowDefinition() { Height = new GridLength(Preferences._MobileTabHeight, GridUnitType.Absolute) },
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) },
                },
                Children =
                {
                    { mHeader, 0, 0 },
                    { mAccountScrollView, 0, 1 },
                    { mBottomBackgroundGrid, 0, 2 },
                }
            };

            this.Content = mDesktopHeaderGrid;
        }

        /// <summary>
        /// Creates the labels, the code entry and the two option panels shared by both layouts; it
        /// overwrites the fields each time it is called.
        /// </summary>
        void CreateKoppelen()
        {
            _CouplingTitle = new RxLabel { IsEnabled = false, Text = Strings.ZorgInviteTitle, TextColor = RxColors.DESKTOP_TEXT_COLOR, FontFamily = "DIN-Regular", FontSize = RxFonts.FontsizeL, HorizontalTextAlignment = TextAlignment.Start, VerticalTextAlignment = TextAlignment.Center, HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.Start };
            // ConvertToFormatText is called on each label only after its Text has been set.
            Strings.ConvertToFormatText(_CouplingTitle);
            _CouplingDesc = new RxLabel { IsEnabled = false, Text = Strings.ZorgInviteDesc, TextColor = RxColors.DESKTOP_TEXT_COLOR, FontFamily = "DIN-Regular", FontSize = RxFonts.FontsizeL, HorizontalTextAlignment = TextAlignment.Start, VerticalTextAlignment = TextAlignment.Center, HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.Start };
            Strings.ConvertToFormatText(_CouplingDesc);
            _CouplingTipsDesc = new RxLabel { IsEnabled = false, Text = Strings.ZorgInviteTipDesc, TextColor = RxColors.DESKTOP_TEXT_COLOR, FontFamily = "DIN-Regular", FontSize = RxFonts.FontsizeL, HorizontalTextAlignment = TextAlignment.Start, VerticalTextAlignment = TextAlignment.Center, HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.Start };
            Strings.ConvertToFormatText(_CouplingTipsDesc);

            // Only the entry's caption font differs between platforms: FontsizeMPlus on phones and
            // FontsizeL otherwise. The entry text itself uses FontsizeL on both.
            if (Preferences.IsPhone)
            {
                mEntryCouplingCode = new RxLabelEntry { Text = Strings.ZorgInviteField, ValueText = string.Empty, Placeholder = Strings.EntryCoupling, TextColor = RxColors.DESKTOP_TEXT_COLOR, FontFamily = "DIN-Medium", FontSize = RxFonts.FontsizeMPlus, FontFamilyEntry = "DIN-Regular", FontSizeEntry = RxFonts.FontsizeL, Orientation = ImageOrientation.ImageOnBottom, HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.Start };
            }
            else
                mEntryCouplingCode = new RxLabelEntry { Text = Strings.ZorgInviteField, ValueText = string.Empty, Placeholder = Strings.EntryCoupling, TextColor = RxColors.DESKTOP_TEXT_COLOR, FontFamily = "DIN-Medium", FontSize = RxFonts.FontsizeL, FontFamilyEntry = "DIN-Regular", FontSizeEntry = RxFonts.FontsizeL, Orientation = ImageOrientation.ImageOnBottom, HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.Start };
            // The spacers above and below the entry are smaller on phones: PaddingLarge instead of
            // twice that above it, and no space below it.
            _CouplingOptions = new RxOptionContentView
            {
                BackgroundColor = RxColors.TABLE_COLOM1_COLOR,
                TitleText = Strings.ZorgInviteTitle,
                TitleColor = RxColors.TABLE_COLOM2_COLOR,
                TitleTextColor = RxColors.DESKTOP_TEXT_COLOR,

                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                ContentPadding = new Thickness(Preferences._Padding, Preferences._PaddingLarge * 2),
                ContentView = new StackLayout
                {
                    VerticalOptions = LayoutOptions.Fill,
                    Children =
                    {
                        _CouplingDesc,
                        new ContentView { HeightRequest = Preferences.IsPhone ? Preferences._PaddingLarge : Preferences._PaddingLarge * 2 },
                        mEntryCouplingCode,
                        new ContentView { HeightRequest = Preferences.IsPhone ? 0 : Preferences._PaddingLarge },
                    }
                }
            };
            // The tips panel holds a single label, so its height follows the length of the tips
            // text.
            _CouplingTips = new RxOptionContentView
            {
                BackgroundColor = RxColors.TABLE_COLOM1_COLOR,
                TitleText = Strings.ZorgInviteTipTitle,
                TitleColor = RxColors.TABLE_COLOM2_COLOR,
                TitleTextColor = RxColors.DESKTOP_TEXT_COLOR,

                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                ContentPadding = new Thickness(Preferences._Padding, Preferences._PaddingLarge * 2),
                ContentView = _CouplingTipsDesc
            };
        }

        /// <summary>
        /// Each of these handlers restores its entry's caption text and default colour when the
        /// value changes. Each does nothing while its entry field is null.
        /// </summary>
        void OnFirstNameChangedEvent(string pText)
        {
            if (mEntryFirstName != null)
            {
                mEntryFirstName.TextColor = RxColors.DESKTOP_TEXT_COLOR;
                mEntryFirstName.Text = Strings.ZorgFirstname;
            }
        }
        void OnLastNameChangedEvent(string pText)
        {
            if (mEntryLastName != null)
            {
                mEntryLastName.TextColor = RxColors.DESKTOP_TEXT_COLOR;
                mEntryLastName.Text = Strings.ZorgLastname;
            }
        }
        void OnEmailChangedEvent(string pText)
        {
            if (mEntryEmail != null)
            {
                mEntryEmail.TextColor = RxColors.DESKTOP_TEXT_COLOR;
                mEntryEmail.Text = Strings.ZorgEmailAddres;
                mEntryEmail.ValueText = pText.ToLower();
            }
        }
        void OnPasswordVerifyChangedEvent(string pText)
        {
            if (mEntryPasswordVerify != null)
            {
                mEntryPasswordVerify.TextColor = RxColors.DESKTOP_TEXT_COLOR;
                mEntryPasswordVerify.Text = Strings.ZorgPasswordVerify;
            }
        }

        bool IsValidEmail(string pStr)
        {
            try
            {
                // Creates a new instance of Regex.
                Regex objRegex = new Regex("^([\\w\\.\\-]+)@([\\w\\-]+)((\\.(\\w){2,3})+)$");
                // Performs a regular expression match of the Regex object.
                Match objMatch = objRegex.Match(pStr);

                if (objMatch.Success)
                {
                    Console.WriteLine("match results: " + objMatch.Groups[1].Value);
                }
                else
                {
                    Console.WriteLine("match failed ");
                }

                return objMatch.Success;
            }
            catch (Exception e)
            {
                Console.WriteLine("Exception: " + e.ToString());
                // Used only if the regex step throws. This looser test accepts any string with an
                // @ that is neither the first nor the last character, such as "a@b".
                return pStr.Contains("@") && pStr.IndexOf('@') > 0 && pStr.IndexOf('@') < pStr.Length - 1;
            }
        }

        /// <summary>
        /// Keeps at most one contact marked as selected and then clears the ListView's own
        /// selection so the same row can be tapped again.
        /// </summary>
        void OnSelection(object sender, SelectedItemChangedEventArgs e)
        {
            var mItem = e.SelectedItem as CouplingContactViewModel;
            // Clearing SelectedItem at the end raises this handler again with a null item, and
            // this early return absorbs that call.
            if (mItem == null)
            {
                return;
            }

            ScreensaverPage.Touch();
            // A previous selection is unselected only when a different item is tapped, so tapping
            // the selected item again leaves it selected.
            if (_SelectedItem != null && _SelectedItem != mItem)
                _SelectedItem.Unselect();

            // An item whose _Item is null is never selected. If such an item is tapped, the
            // previous item is still unselected above but stays in _SelectedItem.
            if (mItem._Item != null && _SelectedItem != mItem)
            {
                _SelectedItem = mItem;
                _SelectedItem.Select();
            }

            ((ListView)sender).SelectedItem = null; // de-select
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // Forces a full garbage collection every time the page leaves the screen, including
            // when another page is pushed over it.
            GC.Collect();
        }

        /// <summary>
        /// Entry point for every way of leaving the page. The first call sets the flag, and later
        /// calls return until PopPage has finished.
        /// </summary>
        public async void InternalReturn()
        {
            if (_IsReturning)
                return;
            _IsReturning = true;

            // The pop is queued on the main thread so callers on other threads, such as the
            // coupling result callback, can use this method too.
            Device.BeginInvokeOnMainThread(PopPage);
        }

        /// <summary>
        /// Passes a result on to subscribers and touches the screensaver, but unlike OnKoppelEvent
        /// it never leaves the page.
        /// </summary>
        public void OnConnectPatient(bool pSuccess)
        {
            ScreensaverPage.Touch();

            if (OnKoppelingEvent != null)
                OnKoppelingEvent(pSuccess);
        }

        /// <summary>
        /// Passed as the callback to ConnectCurrentUserToCouplingCode. Subscribers are notified
        /// first, and only a successful result closes the page.
        /// </summary>
        public void OnKoppelEvent(bool pSuccess)
        {
            if (OnKoppelingEvent != null)
                OnKoppelingEvent(pSuccess);

            if (pSuccess)
                InternalReturn();
        }

        /// <summary>
        /// Pops through the app-wide navigation rather than this page's own Navigation property.
        /// </summary>
        async void PopPage()
        {
            await App.Instance.Navigation.Navigation.PopAsync();
            // The flag is cleared only after the pop has been awaited, so any return request made
            // while the animation runs is ignored.
            _IsReturning = false;
        }
    }
}
