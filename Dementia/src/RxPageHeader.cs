/*
 * Builds a fixed-size page header in an absolute layout, with a back button in the left side
 * column, a centred title in the middle and a help button in the right side column, all scaled
 * from the requested height. Each button tap calls ScreensaverPage.Touch and then runs its
 * optional public action. The back button also pops the current page through Navigation unless
 * _AutoReturnFlag is cleared.
 */
using System;
using Xamarin.Forms;
using Acr.UserDialogs;

namespace Dementia
{
    public class RxPageHeader: ContentView
    {
        /// <summary>
        /// When true, the back button pops the page after _ReturnAction runs; set it to false to
        /// keep the page and handle the return in the action alone.
        /// </summary>
        public bool _AutoReturnFlag = true;

        RxImageButton _HelpButton = null;
        RxImageButton _ReturnButton = null;
        AbsoluteLayout _Layout = null;
        RxFancyLabel _Title = null;
        public Action _HelpAction = null;
        public Action _ReturnAction = null;
        public RxPageHeader(string pTitleStr, double pHeight, double pWidth, double pSideWidth)
        {
            Create(pTitleStr, pHeight, pWidth, pSideWidth);
        }

        bool _IsReturning = false;
        public async void InternalReturn()
        {
            // The flag is never cleared, so each header pops the navigation stack at most once
            // even if back is tapped repeatedly.
            if (_IsReturning == true)
                return;
            _IsReturning = true;

            await Navigation.PopAsync();
        }

        public void Return()
        {
            // Queues the pop on the main thread, so Return can be called from any thread.
            Device.BeginInvokeOnMainThread(() =>
            {
                InternalReturn();
            });
        }

        public void HideShowReturn(bool pShowFlag)
        {
            if (_ReturnButton != null)
                _ReturnButton.IsVisible = pShowFlag;
        }
        public void HideShowHelp(bool pShowFlag)
        {
            if (_HelpButton != null)
                _HelpButton.IsVisible = pShowFlag;
        }

        private string _TitleStr = string.Empty;

        public void Create(string pTitleStr, double pHeight, double pWidth, double pSideWidth)
        {

            double t_ReferenceHeight = ModelSettings.ScaleY(126);

            // Sizes scale from a reference height of ScaleY(126). A header twice that tall gets
            // buttons twice the scaled 64x64 size and a title font larger by the square root of
            // the factor, about 1.41 times.
            double t_HeightFactor = pHeight / t_ReferenceHeight;

            double t_ButtonWidth = ModelSettings.ScaleX(64);
            double t_ButtonHeight = ModelSettings.ScaleY(64);

            // The title takes the width left between the two side columns.
            double t_Title_Width = pWidth - pSideWidth * 2;

            t_ButtonHeight *= t_HeightFactor;
            t_ButtonWidth *= t_HeightFactor;
            _Title = new RxFancyLabel
            {
                Text = pTitleStr,
                TextColor = RxColors.HEADER_TEXT_COLOR,
                FontFamily = "DIN-Medium",
                FontSize = RxFonts.FontsizeXL,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                WidthRequest = t_Title_Width,
                HeightRequest = pHeight
            };
            double t_ScaleFactor = Math.Sqrt(t_HeightFactor);

            _Title.FontSize = _Title.FontSize * t_ScaleFactor;

            _HelpButton = new RxImageButton
            {
                BackgroundColor = Color.Transparent,
                BorderWidth = 0,
                BorderRadius = 0,
                WidthRequest = t_ButtonWidth,
                HeightRequest = t_ButtonHeight,
                Source = RxImageSource.FromFile("HdrBtnHelp.png"),

                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Command = new Command(async () =>
                {
                    ScreensaverPage.Touch();
                    if (_HelpAction != null)
                        _HelpAction();
                })
            };
            _ReturnButton = new RxImageButton
            {
                BackgroundColor = Color.Transparent,
                BorderWidth = 0,
                BorderRadius = 0,
                WidthRequest = t_ButtonWidth,
                HeightRequest = t_ButtonHeight,
                Source = RxImageSource.FromFile("HdrBtnBack.png"),

                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Command = new Command(async () =>
                {
                    ScreensaverPage.Touch();

                    if (_ReturnAction != null)
                        _ReturnAction();

                    // The custom action runs before the automatic pop, which Return only queues on
                    // the main thread.
                    if (_AutoReturnFlag)
                        Return();
                })
            };

            // Each button is centred in its side column. Example: width 400, side 60 and button 40
            // give a title 280 wide, the back button at x 10 and the help button at x 280 + 60 +
            // 10 = 350.
            double t_LeftButtonX = (pSideWidth - t_ButtonWidth) / 2;
            double t_ButtonY = (pHeight - t_ButtonHeight) / 2;
            AbsoluteLayout.SetLayoutFlags(_ReturnButton, AbsoluteLayoutFlags.None);
            AbsoluteLayout.SetLayoutBounds(_ReturnButton, new Rectangle(t_LeftButtonX, t_ButtonY, t_ButtonWidth, t_ButtonHeight));
            AbsoluteLayout.SetLayoutFlags(_HelpButton, AbsoluteLayoutFlags.None);
            AbsoluteLayout.SetLayoutBounds(_HelpButton, new Rectangle(t_Title_Width + pSideWidth + t_LeftButtonX, t_ButtonY, t_ButtonWidth, t_ButtonHeight));
            AbsoluteLayout.SetLayoutFlags(_Title, AbsoluteLayoutFlags.None);
            AbsoluteLayout.SetLayoutBounds(_Title, new Rectangle(pSideWidth, 0, t_Title_Width, pHeight));

            _Layout = new AbsoluteLayout
            {
                BackgroundColor = RxColors.HEADER_BKG_COLOR,
                WidthRequest = pWidth,
                HeightRequest = pHeight,
                Children =  
                {
                    _ReturnButton,_HelpButton,_Title
                }
            };

            Content = _Layout;
        }
    }
}
