namespace Dementia
{
    /// <summary>
    /// The phone's chat list: MessageListView that can scroll to the newest message.
    /// </summary>
    class MobileMessageListView : MessageListView
    {
        public MobileMessageListView(string pUserFirstName) : base(pUserFirstName)
        {
        }

        public void GotoLastChats()
        {
            if (Content != null)
                ScrollToAsync(Content, Xamarin.Forms.ScrollToPosition.End, false);
        }
    }
}
