/*
 * Shows a scrolling list of chat messages as speech-bubble cells under a help label that fills one
 * screen height. Clear builds a new stack, makes it the scroll content, empties mChats and puts
 * the help label first. The constructor calls Clear, so the stack exists before any Add. Add skips
 * a message whose Id is already in mChats. Otherwise it builds an RxChatCell whose color and side
 * depend on the sender, fills it with the message and a date line, and appends both the cell and
 * the message, so the two stay in step.
 */
using System;
using XLabs.Forms.Controls;
using System.Collections.Generic;
using Xamarin.Forms;

namespace Dementia
{
    class MessageListView : ExtendedScrollView
    {
        /// <summary>
        /// Vertical stack holding the help label, then one cell per added message in call order;
        /// Clear replaces it rather than emptying it.
        /// </summary>
        private StackLayout mList;
        /// <summary>
        /// Messages already shown, kept only for the duplicate check in IsAdded; Clear empties it
        /// together with the stack.
        /// </summary>
        private List<ModelChat> mChats = new List<ModelChat>();

        public MessageListView(string pUserFirstName)
        {
            Clear(pUserFirstName);
        }

        /// <summary>
        /// Linear scan comparing Ids only, so a second message object with an Id already in the
        /// list counts as added and is dropped by Add.
        /// </summary>
        private bool IsAdded(ModelChat pChat)
        {
            foreach (ModelChat chat in mChats)
            {
                if (chat.Id == pChat.Id) return true;
            }
            return false;
        }

        public void Add(ModelChat pChat)
        {
            User user = ModelData.GetUserContact();
            // Without a contact user or a message nothing is added, and no error is raised.
            if (user == null || pChat == null) return;
            if (IsAdded(pChat) == true) return;

            // True when the message was sent by the contact user; such cells get
            // DESKTOP_WINDOW1_COLOR and Start alignment, all others DESKTOP_WINDOW2_COLOR and End.
            bool isRight = user.Id == pChat.From;

            RxChatCell item = new RxChatCell
            {
                TextPadding = new Thickness(ModelSettings.ScaleUniform(8), ModelSettings.ScaleUniform(8)),
                ButtonColor = (isRight == true) ? RxColors.DESKTOP_WINDOW1_COLOR : RxColors.DESKTOP_WINDOW2_COLOR,
                TextColor = RxColors.MENUBUTTON1_TEXT_COLOR,
                BorderColor = (AccountService.Instance.User.Id == user.Id) ? Color.White : Color.White,
                BorderWidth = 2,
                BorderRadius = ModelSettings.ScaleUniform(10),
                HorizontalOptions = (isRight == true) ? LayoutOptions.Start : LayoutOptions.End,
                VerticalOptions = LayoutOptions.EndAndExpand,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Start,
                WidthRequest = ModelSettings.ScaleUniform(400)
            };

            FormattedString textFormat = new FormattedString();
            // Newlines before and after the message give it a blank line above and below inside
            // the bubble.
            textFormat.Spans.Add(new Span
            {
                Text = "\n" + pChat.Message + "\n",
                ForegroundColor = RxColors.DESKTOP_TEXT_COLOR,
                FontSize = RxFonts.FontsizeL,
                FontAttributes = FontAttributes.None,
            });
            // Messages from today show the today label plus the time; older ones show day, month
            // name and time, on the 24-hour clock.
            textFormat.Spans.Add(new Span
            {
                Text = "\n" + ((ModelData.ClearTimeDate(DateTime.Now).CompareTo(ModelData.ClearTimeDate(pChat.Date)) == 0) ? Strings.ChatToday + pChat.Date.ToString("HH:mm", ModelData.Culture) : pChat.Date.ToString("dd MMMM HH:mm", ModelData.Culture)),
                ForegroundColor = RxColors.DESKTOP_TEXT_COLOR,
                FontSize = RxFonts.FontsizeS,
                FontAttributes = FontAttributes.None,
            });

            item.Label.WidthRequest = item.Width / 2;
            item.Label.FormattedText = textFormat;

            // Cell and message are appended together, so the n-th cell after the help label
            // belongs to the n-th entry of mChats.
            mList.Children.Add(item);
            mChats.Add(pChat);
        }


        public void Remove(User pContact)
        {

        }

        public void Clear(string pFirstName)
        {

            mList = new StackLayout()
            {
                Padding = new Thickness(ModelSettings.ScaleUniform(8), ModelSettings.ScaleUniform(16)),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start
            };

            // Setting Content to the new stack drops every cell of the old one from view in one
            // step.
            Content = mList;

            if (mChats != null) mChats.Clear();
            // The label is one screen high with its text at the bottom, so the help text sits
            // right above the first message; it names ProefZorgontvangerName when the patient has
            // IsProef, otherwise pFirstName.
            mList.Children.Add(
                new Label
                {
                    HeightRequest = Preferences.ScreenHeight,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    TextColor = Color.White,
                    Text = string.Format(Strings.ChatMessageDisplayHelp, ((AccountService.Instance.Patient != null && AccountService.Instance.Patient.IsProef == true) ? Strings.ProefZorgontvangerName : pFirstName)),
                    VerticalTextAlignment = TextAlignment.End,
                    HorizontalTextAlignment = TextAlignment.Center
                });
        }
    }
}
