/*
 * Builds a page with a header, a description panel, an embedded help video laid over an image, and
 * two buttons that push RegistrerenZorgontvangerPage or CouplingZorgontvangerPage. The constructor
 * sets the shared texts and then picks CreateWelcomePhone or CreateWelcome from
 * Preferences.IsPhone. Both layouts assign the same fields and end by setting the page content.
 * Each pushed page reports back through its OnKoppelingEvent into OnKoppelEvent, which on success
 * resets state, pops to the root and shows an alert. Back navigation goes through InternalReturn,
 * and boolean flags drop repeated taps while a push or pop is still pending.
 */
using System;

using Xamarin.Forms;

using Acr.UserDialogs;

using XLabs.Ioc;

namespace Dementia
{
    class WelcomeAskNewPage : ContentPage
    {
        public enum TMode { Skip, Welcome, Success, COUNT }

        /// <summary>
        /// Set while InternalReturn's pop is pending. A second back tap in that window returns
        /// without popping again, and the flag clears once PopAsync finishes.
        /// </summary>
        bool _IsReturning;

        Grid ScreenGrid;
        RxLabel _RegisterDesc;


        RxImageButton ZorgCircleBtn;

        RxImageButton SignUpPatientBtn;
        RxImageButton ConfirmCodePatientBtn;

        string _DescText;
        string _Subtitle;

        /// <summary>
        /// Raised by OnConnectPatient with the success flag, and only when at least one handler is
        /// attached.
        /// </summary>
        public RxBoolChangedHandler OnKoppelingEvent;

        /// <summary>
        /// Per-button guards for the async push commands. Each is set before Navigation.PushAsync
        /// and cleared after the push completes, so taps arriving while a push is in flight are
        /// ignored. They clear when the push finishes, not when the pushed page is later popped.
        /// </summary>
        bool _SignUpPatientBtnPressed;
        bool _ConfirmCodePatientBtnPressed;

        /// <summary>
        /// Shared by the back command and both button commands, which null-check it before stopping
        /// or releasing it.
        /// </summary>
        RxHelpPlayerView _HelpPlayerView;

        public bool FromMijnDag;

        public WelcomeAskNewPage(bool pFromMijnDag = false)
        {
            FromMijnDag = pFromMijnDag;

			NavigationPage.SetHasNavigationBar(this, false);

            // Title, _DescText and _Subtitle must be assigned before a layout method runs, because
            // both layouts read them into the header and the content panel. Formatting the title
            // needs AccountService.Instance.User to be non-null at this point.
            Title = string.Format(Strings.HeaderNoCouplingCareReceiver, AccountService.Instance.User.FullName);
            _DescText = Strings.WelcomeDesc;
            _Subtitle = Strings.WelcomeSubtitle;


            // Only an exact true selects the phone layout; anything else builds the CreateWelcome
            // layout.
            if (Preferences.IsPhone == true) { CreateWelcomePhone(); }
            else { CreateWelcome(); }
        }


        /// <summary>
        /// Builds the wider layout: a four-column grid with fixed side margins and the text panel
        /// across the two middle columns. Below it is a row split into the image and video cell on
        /// the left and both buttons on the right.
        /// </summary>
        void CreateWelcome()
        {
            DefaultHeader header = new DefaultHeader()
            {
                Padding = new Thickness(0, 0),
                RowSpacing = 0,
                ColumnSpacing = 0,
                Title = Title,
                BackCommand = new Command((o) =>
                {
                    // The back path releases the help video and then hands off to InternalReturn,
                    // which guards against a double pop.
                    ScreensaverPage.Touch();
                    if (_HelpPlayerView != null) { _HelpPlayerView.Release(); }
                    InternalReturn();
                })
            };

            _RegisterDesc = new RxLabel()
            {
                IsEnabled = false,
                Text = _DescText,
                TextColor = RxColors.DESKTOP_TEXT_COLOR,
                FontFamily = "DIN-Regular",
                FontSize = RxFonts.FontsizeL,
                WidthRequest = Preferences._ScreenSaverPageWidth,
                HorizontalTextAlignment = Xamarin.Forms.TextAlignment.Start,
                VerticalTextAlignment = Xamarin.Forms.TextAlignment.Start,
                HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Start
            };
            // Called after Text is set, because it works on the label that already holds
            // _DescText.
            Strings.ConvertToFormatText(_RegisterDesc);

            // This is the usable width between the two side margins, halved per button column.
            // With, say, a page width of 1000 and a side width of 100, PageWidth is 800 and each
            // button is 400 wide.
            double PageWidth = Preferences._ScreenSaverPageWidth - Preferences._ScreenSaverSideWidth * 2.0;


            double width = (PageWidth) / 2.0;
            
            double button_height = ModelSettings.ScaleY(80);
            double icon_size = ModelSettings.ScaleUniform(50);

            double zorgcirkel_size = ModelSettings.ScaleUniform(60);

            // Shares its grid cell with the help video. InputTransparent lets touches pass through
            // it, and TranslationX shifts it right by five large paddings without changing its
            // cell.
            ZorgCircleBtn = new RxImageButton()
            {
                TranslationX = Preferences._PaddingLarge * 5.0,
                
                Source = RxImageSource.FromFile("zorgcirkel"),
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                Command = new Command(
                    (o) =>
                    {
                    }),
                InputTransparent = true
            };

            // Embedded, with no autoplay, controls or looping. Its box is 2 by 3 times
            // zorgcirkel_size, for example 120 by 180 for a scaled size of 60, and it is anchored
            // to the bottom-left of its cell.
            _HelpPlayerView = new RxHelpPlayerView()
            {
               Autoplay = false,
				ShowControls = false,
				Embedded = true,
				LoopEnabled = false,

				WidthRequest = (zorgcirkel_size) * 2,
				HeightRequest = (zorgcirkel_size) * 3,
				Source = Preferences.WelcomeHelpMovie,
				HorizontalOptions = LayoutOptions.Start,
				VerticalOptions = LayoutOptions.End
            };

            // The text width leaves room for the icon, two paddings and a small padding. With
            // width 400, icon 50, padding 10 and small padding 5 it is 400 - 50 - 20 - 5 = 325,
            // and TextX starts the text just right of the icon. BorderRadius casts button_height
            // to int before halving, so 81.6 becomes 81 and then 40 by integer division.
            SignUpPatientBtn = new RxImageButton()
            {
                Text = Strings.WelcomeNew,
                TextColor = RxColors.MENUBUTTON2_TEXT_COLOR,
                HorizontalTextAlignment = Xamarin.Forms.TextAlignment.Start,
                VerticalTextAlignment = Xamarin.Forms.TextAlignment.Center,
                TextHorizontalOptions = LayoutOptions.Start,
                TextVerticalOptions = LayoutOptions.Center,
                TextWidthRequest = width - icon_size - Preferences._Padding * 2 - Preferences._PaddingSmall,
                TextX = icon_size + Preferences._Padding,
                IconOrientation = XLabs.Enums.ImageOrientation.ImageToLeft,
                IconX = Preferences._PaddingSmall,
                FontFamily = "DIN-Medium",
                FontSize = RxFonts.FontsizeBtnM,
                BorderColor = RxColors.MENUBUTTON2_BORDER_COLOR,
                BorderWidth = 2,
                BorderRadius = (int)button_height / 2,
                WidthRequest = width,
                HeightRequest = button_height,
                IconWidthRequest = icon_size,
                IconHeightRequest = icon_size,
                IconSource = RxImageSource.FromFile("icregister.png"),
                ButtonColor = RxColors.HEADER_TEXT_COLOR,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Command = new Command(async (o) =>
                {
                    // Drops taps while an earlier push from this button is still awaiting; the
                    // flag resets only once PushAsync returns.
                    if (_SignUpPatientBtnPressed == true) { return; }
                    _SignUpPatientBtnPressed = true;


                    ScreensaverPage.Touch();
                    // This layout stops the help video before pushing, while the phone layout
                    // releases it at the same point.
                    if (_HelpPlayerView != null) { _HelpPlayerView.Stop(); }
                    var Page = new RegistrerenZorgontvangerPage(false);
                    // Subscribing before the push routes any result the new page raises to
                    // OnKoppelEvent on this page.
                    Page.OnKoppelingEvent += OnKoppelEvent;
                    await Navigation.PushAsync(Page);
                    _SignUpPatientBtnPressed = false;
                })
            };

            // Built like SignUpPatientBtn, but anchored to the bottom of the same grid cell while
            // the sign-up button is centred, so the two stack vertically within one cell.
            ConfirmCodePatientBtn = new RxImageButton()
            {
                Text = Strings.WelcomeJoin,
                TextColor = RxColors.MENUBUTTON2_TEXT_COLOR,
                HorizontalTextAlignment = Xamarin.Forms.TextAlignment.Start,
                VerticalTextAlignment = Xamarin.Forms.TextAlignment.Center,
                TextHorizontalOptions = LayoutOptions.Start,
                TextVerticalOptions = LayoutOptions.Center,
                TextWidthRequest = width - icon_size - Preferences._Padding * 2 - Preferences._PaddingSmall,
                TextX = icon_size + Preferences._Padding,
                IconOrientation = XLabs.Enums.ImageOrientation.ImageToLeft,
                IconX = Preferences._PaddingSmall,
                FontFamily = "DIN-Medium",
                FontSize = RxFonts.FontsizeBtnM,
                BorderColor = RxColors.MENUBUTTON2_BORDER_COLOR,
                BorderWidth = 2,
                BorderRadius = (int)button_height / 2,
                WidthRequest = width,
                HeightRequest = button_height,
                IconWidthRequest = icon_size,
                IconHeightRequest = icon_size,
                IconSource = RxImageSource.FromFile("ickoppelen.png"),
                ButtonColor = RxColors.HEADER_TEXT_COLOR,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.End,
                Command = new Command(async (o) =>
                {
                    if (_ConfirmCodePatientBtnPressed == true) { return; }
                    _ConfirmCodePatientBtnPressed = true;

                    ScreensaverPage.Touch();
                    if (_HelpPlayerView != null) { _HelpPlayerView.Stop(); }
                    // Same guard, subscribe and push pattern as the sign-up button, leading to the
                    // coupling page instead.
                    var Page = new CouplingZorgontvangerPage(false);
                    Page.OnKoppelingEvent += OnKoppelEvent;
                    await Navigation.PushAsync(Page);
                    _ConfirmCodePatientBtnPressed = false;
                })
            };

            // The title bar shows _Subtitle above the description label, and the panel expands
            // from the top of its row.
            var Content = new RxOptionContentView()
            {
                BackgroundColor = RxColors.TABLE_COLOM1_COLOR,
                TitleText = _Subtitle,
                TitleColor = RxColors.MOBILE_TAB_COLOR_LIGHT,
                TitleTextColor = RxColors.MOBILE_HEADER_TEXT_COLOR,
                HorizontalTitleAlignment = Xamarin.Forms.TextAlignment.Start,
                VerticalOptions = LayoutOptions.StartAndExpand,
                ContentView = _RegisterDesc,                
                ContentPadding = new Thickness(Preferences._PaddingLarge, Preferences._PaddingLarge * 2.0),
                LayoutPadding = new Thickness(0, 0)
            };

            // Row 0 holds the header and row 1 is a padding spacer. Rows 2 and 3 share the
            // remaining height with equal star weights, and row 4 is a bottom margin of four large
            // paddings. Columns 0 and 3 are fixed side margins around two equal star columns.
            ScreenGrid = new Grid
            {
                Padding = 0,
                RowSpacing = 0,
                ColumnSpacing = 0,
                BackgroundColor = RxColors.DESKTOP_BKG_COLOR,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Start,
                RowDefinitions =
                {
                    new RowDefinition { Height = ModelSettings.ScaleY(126) },
                    new RowDefinition { Height = Preferences._Padding },
                    new RowDefinition { Height = new GridLength(ModelSettings.ScaleY(300), GridUnitType.Star) },
                    new RowDefinition { Height = new GridLength(ModelSettings.ScaleY(300), GridUnitType.Star) },
                    new RowDefinition { Height = Preferences._PaddingLarge * 4.0 },
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = Preferences._ScreenSaverSideWidth },
                    new ColumnDefinition { Width = new GridLength(ModelSettings.ScaleX(1), GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(ModelSettings.ScaleX(1), GridUnitType.Star) },
                    new ColumnDefinition { Width = Preferences._ScreenSaverSideWidth }
                }
            };

            // The five-argument Add takes left, right, top and bottom with exclusive ends. The
            // header spans all four columns of row 0, and the content spans columns 1 and 2 of row
            // 2.
            ScreenGrid.Children.Add(header, 0, 4, 0, 1);
            ScreenGrid.Children.Add(Content, 1, 3, 2, 3);

            // Image and video share column 1 of row 3, and the child added later is drawn on top.
            ScreenGrid.Children.Add(ZorgCircleBtn, 1, 3);
            ScreenGrid.Children.Add(_HelpPlayerView, 1, 3);
        
            // Both buttons go into column 2 of row 3 and are kept apart only by their vertical
            // options.
            ScreenGrid.Children.Add(SignUpPatientBtn, 2, 3);
            ScreenGrid.Children.Add(ConfirmCodePatientBtn, 2, 3);

            // base.Content is needed because the local variable named Content hides the page
            // property.
            base.Content = ScreenGrid;
        }

        /// <summary>
        /// Builds the single-column phone layout: header, text panel, image and video, then one
        /// full-width row per button. Sizes come from the screen width and a scaled button height
        /// instead of the side margins.
        /// </summary>
        void CreateWelcomePhone()
        {
            MobileDefaultHeader header = new MobileDefaultHeader()
            {
                Padding = new Thickness(0, 0),
                RowSpacing = 0,
                ColumnSpacing = 0,
                Title = Title,
                BackCommand = new Command((o) =>
                {
                    ScreensaverPage.Touch();
                    if (_HelpPlayerView != null) { _HelpPlayerView.Release(); }
                    InternalReturn();
                })
            };

            // The description is the screen width less a large padding on each side, centred
            // vertically in its panel.
            _RegisterDesc = new RxLabel()
            {
                IsEnabled = false,
                Text = _DescText,
                TextColor = RxColors.DESKTOP_TEXT_COLOR,
                FontFamily = "DIN-Regular",
                FontSize = RxFonts.FontsizeMPlus,
                HorizontalTextAlignment = Xamarin.Forms.TextAlignment.Start,
                VerticalTextAlignment = Xamarin.Forms.TextAlignment.Center,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = Preferences.ScreenWidth - Preferences._PaddingLarge * 2,
            };
            Strings.ConvertToFormatText(_RegisterDesc);

            double width = Preferences.ScreenWidth;
            
            double button_height = ModelSettings.ScaleY(110);
            // The icon is 55 percent of the button height, so a scaled height of 110 gives 60.5.
            double icon_size = (button_height * 0.55);

            // Larger base size than in the other layout, so the help video box becomes, for
            // example, 200 by 300 for a scaled size of 100.
            double zorgcirkel_size = ModelSettings.ScaleUniform(100);

            ZorgCircleBtn = new RxImageButton()
            {
                TranslationX = Preferences._PaddingLarge * 4.0,
                
                Source = RxImageSource.FromFile("zorgcirkel"),
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                Command = new Command(
                    (o) =>
                    {
                    }),
                InputTransparent = true
            };

            _HelpPlayerView = new RxHelpPlayerView()
            {
               Autoplay = false,
				ShowControls = false,
				Embedded = true,
				LoopEnabled = false,

				WidthRequest = (zorgcirkel_size) * 2,
				HeightRequest = (zorgcirkel_size) * 3,
				Source = Preferences.WelcomeHelpMovie,
				HorizontalOptions = LayoutOptions.Start,
				VerticalOptions = LayoutOptions.End
            };


            // The text width is the full width less the icon and three paddings, and the text is
            // placed at the end so the icon keeps the left side. With width 400, icon 60.5 and
            // padding 10 it is 309.5.
            SignUpPatientBtn = new RxImageButton()
            {
                ButtonColor = RxColors.HEADER_TEXT_COLOR,
                Text = Strings.WelcomeNew,
                TextColor = RxColors.MENUBUTTON2_TEXT_COLOR,
                TextWidthRequest = width - icon_size - Preferences._Padding * 3.0,
                TextHorizontalOptions = LayoutOptions.End,
                LineBreakMode = LineBreakMode.WordWrap,
                HorizontalTextAlignment = Xamarin.Forms.TextAlignment.Start,
                VerticalTextAlignment = Xamarin.Forms.TextAlignment.Center,
                IconOrientation = XLabs.Enums.ImageOrientation.ImageToLeft,
                FontFamily = "DIN-Medium",
                FontSize = RxFonts.FontsizeL,
                BorderColor = RxColors.MENUBUTTON2_BORDER_COLOR,
                BorderWidth = 2,
                WidthRequest = width,
                HeightRequest = button_height,
                IconWidthRequest = icon_size,
                IconHeightRequest = icon_size,
                IconSource = RxImageSource.FromFile("icedit2.png"),
                CircleSource = RxImageSource.FromFile("tabbkg.png"),
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.End,
                Command = new Command(async (o) =>
                {
                    if (_SignUpPatientBtnPressed == true) { return; }
                    _SignUpPatientBtnPressed = true;


                    ScreensaverPage.Touch();
                    // In this layout the help video is released, not stopped, before the push.
                    if (_HelpPlayerView != null) { _HelpPlayerView.Release(); }
                    var Page = new RegistrerenZorgontvangerPage(false);
                    Page.OnKoppelingEvent += OnKoppelEvent;
                    await Navigation.PushAsync(Page);
                    _SignUpPatientBtnPressed = false;
                })
            };
            // The icon shift is set before CopyIconSettingsToCircleImage, so the copy is taken
            // after the shift.
            SignUpPatientBtn.Icon.TranslationX = Preferences._Padding;
            SignUpPatientBtn.CopyIconSettingsToCircleImage();

            ConfirmCodePatientBtn = new RxImageButton()
            {
                ButtonColor = RxColors.HEADER_TEXT_COLOR,
                Text = Strings.WelcomeJoin,
                TextColor = RxColors.MENUBUTTON2_TEXT_COLOR,
                TextWidthRequest = width - icon_size - Preferences._Padding * 3.0,
                TextHorizontalOptions = LayoutOptions.End,
                LineBreakMode = LineBreakMode.WordWrap,
                HorizontalTextAlignment = Xamarin.Forms.TextAlignment.Start,
                VerticalTextAlignment = Xamarin.Forms.TextAlignment.Center,
                IconOrientation = XLabs.Enums.ImageOrientation.ImageToLeft,
                FontFamily = "DIN-Medium",
                FontSize = RxFonts.FontsizeL,
                BorderColor = RxColors.MENUBUTTON2_BORDER_COLOR,
                BorderWidth = 2,
                WidthRequest = width,
                HeightRequest = button_height,
                IconWidthRequest = icon_size,
                IconHeightRequest = icon_size,
                IconSource = RxImageSource.FromFile("icrkoppeling.png"),
                CircleSource = RxImageSource.FromFile("tabbkg.png"),
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.End,
                Command = new Command(async (o) =>
                {
                    if (_ConfirmCodePatientBtnPressed == true) { return; }
                    _ConfirmCodePatientBtnPressed = true;

                    ScreensaverPage.Touch();
                    if (_HelpPlayerView != null) { _HelpPlayerView.Release(); }
                    var Page = new CouplingZorgontvangerPage(false);
                    Page.OnKoppelingEvent += OnKoppelEvent;
                    await Navigation.PushAsync(Page);
                    _ConfirmCodePatientBtnPressed = false;
                })
            };
            // Order matters: CopyIconSettingsToCircleImage runs while the icon is still icon_size
            // wide at IconX = _Padding, and only afterwards is the icon shrunk to 70 percent. With
            // icon_size 60.5 the icon becomes 42.35, and IconX becomes _Padding + (60.5 - 42.35) *
            // 0.5, about _Padding + 9.08, which centres it where the full-size icon sat.
            ConfirmCodePatientBtn.IconX = Preferences._Padding;
            ConfirmCodePatientBtn.CopyIconSettingsToCircleImage();
            ConfirmCodePatientBtn.IconWidthRequest = icon_size * 0.7;
            ConfirmCodePatientBtn.IconHeightRequest = icon_size * 0.7;
            ConfirmCodePatientBtn.IconX = Preferences._Padding + (icon_size - ConfirmCodePatientBtn.IconWidthRequest) * 0.5;


            var Content = new RxOptionContentView()
            {
                BackgroundColor = RxColors.MOBILE_LOG_BKG_COLOR,
				TitleText = _Subtitle,
                TitleColor = RxColors.MOBILE_TAB_COLOR_LIGHT,
                TitleTextColor = RxColors.MOBILE_HEADER_TEXT_COLOR,
                HorizontalTitleAlignment = Xamarin.Forms.TextAlignment.Center,
                VerticalOptions = LayoutOptions.Fill,
                ContentView = _RegisterDesc,
           };

            // The header row has the fixed mobile header height. The text panel and the image and
            // video rows split the rest 5:3, for example 500 and 300 of 800 leftover units, and
            // each button gets a row of exactly button_height.
            ScreenGrid = new Grid
            {
                RowSpacing = 0,
                ColumnSpacing = 0,
                BackgroundColor = RxColors.DESKTOP_BKG_COLOR,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                RowDefinitions =
                {
                    new RowDefinition { Height = Preferences._MobileHeaderHeight },
                    new RowDefinition { Height = new GridLength(5, GridUnitType.Star) },
                    new RowDefinition { Height = new GridLength(3, GridUnitType.Star) },
                    new RowDefinition { Height = button_height },
                    new RowDefinition { Height = button_height }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                }
            };

            // The three-argument Add takes the column, then the row.
            ScreenGrid.Children.Add(header, 0, 0);
            ScreenGrid.Children.Add(Content, 0, 1);

            ScreenGrid.Children.Add(ZorgCircleBtn, 0, 2);
            ScreenGrid.Children.Add(_HelpPlayerView, 0, 2);

            ScreenGrid.Children.Add(SignUpPatientBtn, 0, 3);
            ScreenGrid.Children.Add(ConfirmCodePatientBtn, 0, 4);

            base.Content = ScreenGrid;
        }

        /// <summary>
        /// Hides the loading indicator after the base handling every time the page appears,
        /// including when it comes back to the top of the stack.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();

            DialogService.HideLoading();
        }

        /// <summary>
        /// Forces a full garbage collection every time the page leaves view, including when a child
        /// page is pushed over it.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            GC.Collect();
        }

        /// <summary>
        /// Pops the top page on the main thread, and _IsReturning drops repeat calls until that pop
        /// completes.
        /// </summary>
        public void InternalReturn()
        {
            if (_IsReturning == true) { return; }
            _IsReturning = true;
            Device.BeginInvokeOnMainThread(async() =>

            {
                // Pops through App.Instance's navigation, not through this page's own Navigation
                // property.
                await App.Instance.Navigation.Navigation.PopAsync();
                _IsReturning = false;
            });
        }

        /// <summary>
        /// Calls ScreensaverPage.Touch, then forwards the result to OnKoppelingEvent subscribers.
        /// With none attached, nothing else happens.
        /// </summary>
        public void OnConnectPatient(bool pSuccess)
        {
            ScreensaverPage.Touch();
            {
                if (OnKoppelingEvent != null) { OnKoppelingEvent(pSuccess); }
            }
        }

        /// <summary>
        /// Receives the result raised by either pushed page. A false result is ignored. A true one
        /// resets state, returns to the root page and confirms with an alert, all on the main
        /// thread.
        /// </summary>
        public void OnKoppelEvent(bool pSuccess)
        {
            if (pSuccess == true)
            {
				Device.BeginInvokeOnMainThread(async () => {
                    // The reset runs before the pop, so it happens before the root page reappears.
                    RxInitPage.mThis.ResetStates();

                    await App.Instance.Navigation.Navigation.PopToRootAsync();

                    // Falls back to a fixed phrase when no patient is set, and the chosen name
                    // fills the success message's placeholder.
                    string name = AccountService.Instance.Patient != null ? AccountService.Instance.Patient.FullName : "uw zorgontvanger";
                    string text = string.Format(Strings.RegisterPatientSuccess, name);

					// Shown only after PopToRootAsync completes, so the alert comes after the
					// return to the root page.
					await UserDialogs.Instance.AlertAsync(text, Strings.SUCCESS_TITLE, Strings.OK);
				});
			}
        }
    }
}
