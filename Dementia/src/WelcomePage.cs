/*
 * Builds a full-screen page with no navigation bar: a heading, a description and two buttons,
 * centred vertically. NEXT pushes WelcomeAskNewPage onto this page's navigation stack. AskLater
 * goes to the home page through the static RxInitPage.mThis. Each button calls
 * ScreensaverPage.Touch before it does anything else.
 */
using Xamarin.Forms;

namespace Dementia
{
    /// <summary>
    /// Shown once after sign-in to a caregiver whose care receiver is still the default (or a
    /// trial) account: it leads to registering or coupling the care receiver (WelcomeAskNewPage),
    /// or on to the home page. LOG_IN follows a fresh registration, REGISTRYPATIENT a sign-in.
    /// </summary>
    public class WelcomePage : ContentPage
    {
        public enum TMode { LOG_IN, REGISTRYPATIENT }

        public TMode _Mode;

        public WelcomePage(TMode pMode)
        {
            _Mode = pMode;
            // The bar is hidden for this page only, so the Title set below is not shown in a bar
            // here.
            NavigationPage.SetHasNavigationBar(this, false);
            BackgroundColor = RxColors.DESKTOP_BKG_COLOR;
            Title = Strings.WelcomeSubtitle;

            // Children appear top to bottom in this order: heading, description, NEXT, AskLater;
            // Spacing and Padding come from Preferences.
            Content = new StackLayout
            {
                Padding = new Thickness(Preferences._PaddingLarge),
                Spacing = Preferences._Padding,
                VerticalOptions = LayoutOptions.Center,
                Children =
                {
                    new RxLabel
                    {
                        Text = Strings.WelcomeSubtitle,
                        TextColor = RxColors.DESKTOP_TEXT_COLOR,
                        FontFamily = "DIN-Medium",
                        FontSize = RxFonts.FontsizeL,
                        HorizontalTextAlignment = TextAlignment.Center
                    },
                    new RxLabel
                    {
                        Text = Strings.WelcomeDesc,
                        TextColor = RxColors.DESKTOP_TEXT_COLOR,
                        FontFamily = "DIN-Regular",
                        FontSize = RxFonts.FontsizeM,
                        HorizontalTextAlignment = TextAlignment.Center
                    },
                    CreateButton(Strings.NEXT, new Command(async (o) =>
                    {
                        // Touch runs before the push, so it is called even if navigation then
                        // fails.
                        ScreensaverPage.Touch();
                        await Navigation.PushAsync(new WelcomeAskNewPage());
                    })),
                    CreateButton(Strings.AskLater, new Command((o) =>
                    {
                        ScreensaverPage.Touch();
                        // When mThis is null the tap only calls Touch, and the page stays shown.
                        if (RxInitPage.mThis != null)
                            RxInitPage.mThis.GotoHomePage();
                    }))
                }
            };
        }

        /// <summary>
        /// Both buttons share one look; the 500 by 80 size request is passed through
        /// ModelSettings.ScaleX and ScaleY rather than set directly.
        /// </summary>
        private RxImageButton CreateButton(string pText, Command pCommand)
        {
            return new RxImageButton
            {
                Text = pText,
                TextColor = RxColors.MENUBUTTON2_TEXT_COLOR,
                FontFamily = "DIN-Medium",
                FontSize = RxFonts.FontsizeBtnM,
                ButtonColor = RxColors.HEADER_TEXT_COLOR,
                BorderColor = RxColors.MENUBUTTON2_BORDER_COLOR,
                BorderWidth = 2,
                HeightRequest = ModelSettings.ScaleY(80),
                WidthRequest = ModelSettings.ScaleX(500),
                HorizontalOptions = LayoutOptions.Center,
                Command = pCommand
            };
        }
    }
}
