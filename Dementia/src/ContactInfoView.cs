using Xamarin.Forms;

namespace Dementia
{
    /// <summary>
    /// A contact's card in the tablet contact list: round photo, name and a badge with the number
    /// of unread chats from that contact; a tap runs Command with CommandParameter.
    /// </summary>
    public class ContactInfoView : RxImageButton
    {
        private RxBadge mBadge;

        public User User { get; private set; }

        public ContactInfoView(User pUser)
        {
            User = pUser;
            BackgroundColor = RxColors.DESKTOP_WINDOW1_COLOR;
            CircleSource = string.IsNullOrEmpty(pUser.ProfileImage) ? RxImageSource.FromFile("profiel") : pUser.ProfileImage;
            CircleImage.HorizontalOptions = LayoutOptions.Start;
            CircleImage.WidthRequest = ModelSettings.ScaleY(100);
            Text = pUser.FullName;
            TextColor = RxColors.DESKTOP_TEXT_COLOR;

            mBadge = new RxBadge
            {
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Start,
                WidthRequest = ModelSettings.ScaleUniform(40),
                HeightRequest = ModelSettings.ScaleUniform(40),
                InputTransparent = true
            };
            Children.Add(mBadge, 0, 0);
            UpdateBadge();
        }

        /// <summary>
        /// Shows the count of unread chats from this contact; the badge hides at zero.
        /// </summary>
        public void UpdateBadge()
        {
            int lCount = RxNotificationHub.GetBadgeCount(User.UniqueId);
            mBadge.Count = lCount;
            mBadge.IsVisible = lCount > 0;
        }
    }
}
