/*
 * Shows a scrollable single-column grid of contact cards, one per User, rebuilt by clearing the
 * grid and adding each friend from FriendService. Tapping a card touches the screensaver and
 * pushes a ContactPage for that card. UpdateUserState refreshes every card's badge and sets a flag
 * that Clear polls before it discards the cards.
 */
using System;
using Xamarin.Forms;
using System.Collections.Generic;
using System.Threading.Tasks;


namespace Dementia
{
	class ContactListView : ScrollView
	{
		public List<ContactInfoView> _ContactList = new List<ContactInfoView>();
        bool UpdatingUserState;
		Grid mList;
		public ContactListView ()
		{
            
		}	
		public int Count
		{
			get
			{
				return _ContactList != null ? _ContactList.Count : 0;
			}
		}
        public void UpdateUserState()
        {
            Console.WriteLine("ContactListView:OnAppear Start");
            UpdatingUserState = true;
            foreach (ContactInfoView c in _ContactList)
            {
                c.UpdateBadge();
            }
            UpdatingUserState = false;
            Console.WriteLine("ContactListView:OnAppear Finished");
        }
        public async void Clear()
        {
            // Polls once a second, up to ten times (about 10 s), until UpdatingUserState is false;
            // when it is already false the loop breaks at once and the rest runs before Clear
            // returns to its caller.
            for (int i = 0; i < 10; ++i)
            {
                if (UpdatingUserState == false)
                    break;
                await Task.Delay(1000);
            }
            // Reset here so that a wait which ran out does not leave the flag set.
            UpdatingUserState = false;

            _ContactList.Clear();
            // A fresh Grid replaces the old one, so earlier rows and cards are dropped with it.
            mList = new Grid
            {
                RowSpacing = ModelSettings.ScaleUniform(4),
                ColumnSpacing = 0,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Start,
                ColumnDefinitions = 
                {
                    new ColumnDefinition { Width = new GridLength(ModelSettings.ScaleX(800), GridUnitType.Star) }
                }

            };
            Content = mList;
        }

        public void Add(User pUser)
		{
			if (mList != null)
			{
				mList.RowDefinitions.Add(new RowDefinition { Height = new GridLength(ModelSettings.ScaleY(120), GridUnitType.Absolute) });
			}
			ContactInfoView v = new ContactInfoView(pUser);
			// CommandParameter is the card itself, so the command receives that card as o.
			v.Command = new Command(async (o) => 
			{ 
				ScreensaverPage.Touch();
				await Navigation.PushAsync(new ContactPage(o as ContactInfoView)); 
			});
			v.CommandParameter = v;
			_ContactList.Add(v);
			// The row just added is the last one, so Count - 1 is its index; for example, the
			// third card goes in row 2.
			mList.Children.Add(v, 0, mList.RowDefinitions.Count - 1);
		}
        /// <summary>
        /// Rebuilds the cards from the friend list that ContactView has just refreshed.
        /// </summary>
        public void UpdateViewLayout()
        {
            // Clear is not awaited; it only finishes before the loop runs when no badge update is
            // in progress.
            Clear();
            foreach (User lUser in FriendService.Instance._PatientFriendsList)
                Add(lUser);
        }
        public void Run()
        {
        }
        public void Remove(User pContact)
		{
		}

		/// <summary>
		/// Linear scan over the cards, matching on each card's User.
		/// </summary>
		public bool UserExists(User pUser)
		{
			if (_ContactList != null)
			{
				foreach (ContactInfoView v in _ContactList)
				{
					if (v.User == pUser)
						return true;
				}	
			}
			return false;
		}
	}
}
