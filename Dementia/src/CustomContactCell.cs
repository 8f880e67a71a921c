/*
 * Builds one fixed row layout in the constructor and fills it in OnBindingContextChanged, so a
 * list can reuse the same cell for different ContactViewModel items. The row's sizes come from
 * Preferences, so Preferences.InitValues must have run before the first cell is created, or every
 * size is 0. The call button keeps no contact of its own; it uses mContact from the last binding
 * and hands the tap to that contact's Sharing.
 */
using Xamarin.Forms;

namespace Dementia
{
    /// <summary>
    /// A row of the phone's contact list (ContactViewModel): photo, name and role, and a call
    /// button that starts a video call (Sharing); tapping the row itself opens the chat.
    /// </summary>
    public class CustomContactCell : ViewCell
    {
        private RxCircleImage mUserImage;
        private Label mName;
        private Label mRole;
        private RxImageButton mCallBtn;
        /// <summary>
        /// The contact last bound; null when the binding context is not a ContactViewModel, which
        /// makes the call button do nothing.
        /// </summary>
        private ContactViewModel mContact;

        public CustomContactCell()
        {
            double lHeight = Preferences._MobileMomentPhotoHeight;
            double lButtonHeight = ModelSettings.ScaleUniform(60);

            // The photo is square and smaller than the row by _PaddingXLarge; at scale 1 that is
            // 150 − 40 = 110 units inside a 150-unit row.
            mUserImage = new RxCircleImage
            {
                Aspect = Aspect.AspectFill,
                HeightRequest = lHeight - Preferences._PaddingXLarge,
                WidthRequest = lHeight - Preferences._PaddingXLarge,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            mName = new Label { TextColor = RxColors.DESKTOP_TEXT_COLOR, FontFamily = "DIN-Medium", FontSize = RxFonts.FontsizeL };
            mRole = new Label { TextColor = RxColors.DESKTOP_TEXT_COLOR, FontFamily = "DIN-Medium", FontSize = RxFonts.FontsizeMPlus };
            mCallBtn = new RxImageButton
            {
                Source = RxImageSource.FromFile("ContactCall"),
                WidthRequest = lButtonHeight,
                HeightRequest = lButtonHeight,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
                Command = new Command((o) =>
                {
                    // Runs before the null check, so even a tap on an unbound row counts as a
                    // touch for ScreensaverPage.
                    ScreensaverPage.Touch();
                    if (mContact != null)
                        mContact.Sharing();
                })
            };

            // Photo and text share the width left after the button in a 1:3 ratio, and the Auto
            // column takes the button's own scaled 60-unit size.
            Grid lLayout = new Grid
            {
                Padding = Preferences._Padding,
                ColumnSpacing = Preferences._Padding,
                HeightRequest = lHeight,
                BackgroundColor = RxColors.FRIENDS_ACCEPTED,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) },
                    new ColumnDefinition { Width = GridLength.Auto }
                }
            };
            lLayout.Children.Add(mUserImage, 0, 0);
            lLayout.Children.Add(new StackLayout { VerticalOptions = LayoutOptions.Center, Children = { mName, mRole } }, 1, 0);
            lLayout.Children.Add(mCallBtn, 2, 0);
            View = lLayout;
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            mContact = BindingContext as ContactViewModel;
            // Returns before touching the image or labels when there is no contact or no user.
            if (mContact == null || mContact.User == null)
                return;

            User lUser = mContact.User;
            mUserImage.Source = string.IsNullOrEmpty(lUser.ProfileImage) ? RxImageSource.FromFile("profiel") : lUser.ProfileImage;
            mName.Text = lUser.FullName;
            mRole.Text = lUser.IsMantelzorger ? Strings.Mantelzorger : Strings.Patient;
        }
    }
}
