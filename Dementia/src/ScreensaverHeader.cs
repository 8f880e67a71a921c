/*
 * Builds a standalone screensaver header grid that shows a profile image, a date title, the
 * current long date and an analog clock at the right. Every child is placed in the middle of three
 * fixed-width columns. The clock's OnClockTick handler drives updates by rewriting the date and
 * calling Refresh. Refresh rereads AccountService.Instance each time and swaps the image only when
 * the relevant ProfileImage name differs from the cached mUserImageNameStr.
 */
using System;

using Xamarin.Forms;

using XLabs.Forms.Controls;


namespace Dementia
{
    public class ScreensaverHeader : Grid
    {
        CircleImage mUserImage;
        /// <summary>
        /// Name of the image currently shown, whether it came from the patient or the user. Both
        /// branches of Refresh compare against this one field.
        /// </summary>
        string mUserImageNameStr;

        RxLabel mVandaagTitle;
        RxLabel mVandaagLabel;

        const int HEADER_HEIGHT = 126;
        const int HEADER_CONTENT_HEIGHT = 100;

        public ScreensaverHeader()
            : base()
        {
            // Starts with the default profile image, which stays until Refresh finds a logged-in
            // user.
            mUserImage = new CircleImage
            {
                Source = ModelData.ProfileImg,
                HeightRequest = ModelSettings.ScaleY(HEADER_CONTENT_HEIGHT),
                WidthRequest = ModelSettings.ScaleY(HEADER_CONTENT_HEIGHT),
                Aspect = Aspect.AspectFit,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };

            mVandaagTitle = new RxLabel
            {
                TranslationX = ModelSettings.ScaleY(108), 
                TranslationY = ModelSettings.ScaleY( 20 ),
                Text = Strings.HeaderVandaagIs,
                TextColor = RxColors.HEADER_TEXT_COLOR,
                FontFamily = RxFonts.DIN_Medium,
                
                FontSize = RxFonts.FontsizeXL - 12,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Start
            };
            mVandaagLabel = new RxLabel
            {
                TranslationX = ModelSettings.ScaleY(108),
                TranslationY = ModelSettings.ScaleY(44),
                Text = Strings.HeaderVandaagIsExt,
                TextColor = RxColors.HEADER_TEXT_COLOR,
                FontFamily = RxFonts.DIN_Medium,
                FontSize = RxFonts.FontsizeXL,
                LineBreakMode = LineBreakMode.TailTruncation,
                WidthRequest = Preferences._ScreenSaverPageWidth - Preferences._HeaderContentHeight * 2,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Start
            };

            // Width and height both use ScaleUniform of HEADER_CONTENT_HEIGHT, so the clock gets
            // the same size in both directions. EndAndExpand puts it at the right end of the
            // middle column.
            ClockView clockView = new ClockView
            {
                SecondHandWidth = 0.04,
                MinuteHandWidth = 0.1,
                HourHandWidth = 0.1,
                SecondHandHeight = 1.1,
                MinuteHandHeight = 1.05,
                HourHandHeight = .55,
                Border = 6,
                FiveMinuteTickSize = 14,
                FiveMinuteTickScale = 3,
                MinuteTickColor = Color.Transparent,
                SecondHandColor = Color.Red,
                HeightRequest = ModelSettings.ScaleUniform(HEADER_CONTENT_HEIGHT),
                WidthRequest = ModelSettings.ScaleUniform(HEADER_CONTENT_HEIGHT),
                BackdropHeightRequest = ModelSettings.ScaleUniform(HEADER_CONTENT_HEIGHT),
                BackdropWidthRequest = ModelSettings.ScaleUniform(HEADER_CONTENT_HEIGHT),
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };

            // Each tick rewrites the date label and calls Refresh, which sets the same text again
            // and checks whether the profile image has changed.
            clockView.OnClockTick += (sender, args) =>
                {
                    if (mVandaagLabel != null)
                    {
                        mVandaagLabel.Text = string.Format("{0}", DateTime.Now.ToString("D", ModelData.Culture));
                    }

                    Refresh();
                };

            // The colour is chosen once, here. A later change of user does not recolour the
            // header. The null checks allow the header to be built before any user is logged in.
            BackgroundColor = (AccountService.Instance != null && AccountService.Instance.User != null && AccountService.Instance.User.IsMantelzorger) ? RxColors.HEADER_BKG_COLOR2 :  RxColors.HEADER_BKG_COLOR;
            HorizontalOptions = LayoutOptions.Fill;
            VerticalOptions = LayoutOptions.Start;

            RowDefinitions = new RowDefinitionCollection
            {
                new RowDefinition{Height = new GridLength(Preferences._HeaderHeight, GridUnitType.Absolute)},
            };

            // Two side columns of equal width frame the page-width middle column, which holds
            // every child.
            ColumnDefinitions = new ColumnDefinitionCollection
            {
                new ColumnDefinition{Width = new GridLength(Preferences._ScreenSaverSideWidth, GridUnitType.Absolute)},
                new ColumnDefinition{Width = new GridLength(Preferences._ScreenSaverPageWidth, GridUnitType.Absolute)},
                new ColumnDefinition{Width = new GridLength(Preferences._ScreenSaverSideWidth, GridUnitType.Absolute)}
            };
            Children.Add(mUserImage, 1, 0);
            Children.Add(mVandaagTitle, 1, 0);
            Children.Add(mVandaagLabel, 1, 0);
            Children.Add(clockView, 1, 0);

            // Called once so that the date and image are correct before the first clock tick.
            Refresh();

        }

        public void Refresh()
        {
            if (mVandaagLabel != null)
            {
                // "D" is the long date pattern of ModelData.Culture, so the wording and order
                // follow that culture.
                mVandaagLabel.Text = string.Format("{0}", DateTime.Now.ToString("D", ModelData.Culture));
            }

            // With no user logged in, the image is left unchanged.
            if (mUserImage != null && AccountService.Instance != null && AccountService.Instance.User != null)
            {
                // A mantelzorger with a linked patient sees the patient's image. A mantelzorger
                // without a patient falls through to their own image.
                if (AccountService.Instance.User.IsMantelzorger && AccountService.Instance.Patient != null)
                {

                    // Because the cache is shared between both branches, switching between the
                    // patient and user images reloads only when the two names differ.
                    if (String.Compare(mUserImageNameStr, AccountService.Instance.Patient.ProfileImage) != 0)
                    {
                        mUserImageNameStr = AccountService.Instance.Patient.ProfileImage;

                        mUserImage.Source =  ModelData.ProfileImageSource(mUserImageNameStr);
                        mUserImage.IsVisible = true;
                    }
                }
                else
                {
                    if (String.Compare(mUserImageNameStr, AccountService.Instance.User.ProfileImage) != 0)
                    {
                        mUserImageNameStr = AccountService.Instance.User.ProfileImage;

                        mUserImage.Source = ModelData.ProfileImageSource(mUserImageNameStr);
                        mUserImage.IsVisible = true;
                    }
                }
            }
        }
    }
}
