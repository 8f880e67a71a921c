/*
 * Shows a titled, vertically scrolling contact list and refreshes the shared friends list behind
 * it from FriendService. CreateContactsView builds the header label and list into a two-row grid
 * once, and RefreshContacts calls it before loading. RefreshContacts clears and refills
 * FriendService's _PatientFriendsList on the main thread, taking the patient list or the friend
 * list depending on the logged-in user's role. A static field keeps the last-created instance, and
 * _IsRefreshingContacts stops refreshes from overlapping.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using Acr.UserDialogs;
using Plugin.Connectivity;
using Xamarin.Forms;
namespace Dementia
{
	internal class ContactView : ContentView
    {
        public ContactListView mContacts;
        /// <summary>
        /// Set by every constructor call, so Instance returns the most recently created view.
        /// </summary>
        private static ContactView mThis;
		private Label _Title;
        private Grid _View;
        public bool _IsRefreshingContacts;
        /// <summary>
        /// Starts a day in the past, so the first refresh counts as stale and forces a full reload.
        /// </summary>
        public DateTime _ContactRefreshTime = DateTime.Now.AddDays(-1);

		public static Boolean _IsDirty = true;

		public ContactView()
		{
            mThis = this;
		}

		public ContentPage ParentPage { get; set; }

		public static ContactView Instance
		{
            get { return mThis; }
		}

        public void CreateContactsView()
        {
            // Building happens once; later calls keep the existing list and grid.
            if (mContacts != null)
                return;

            mContacts = new ContactListView
            {
                IsClippedToBounds = true,
                Orientation = ScrollOrientation.Vertical,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.StartAndExpand
            };


			_Title = new Label
			{
				BackgroundColor = RxColors.HEADER_BKG_COLOR,
				Text = ModelSettings.ApplicationType == TApplicationType.MANTELZORGER ? Strings.UserContacts : Strings.Mantelzorgers,
				TextColor = RxColors.HEADER_TEXT_COLOR,
				FontFamily = "DIN-Regular",
				FontSize = RxFonts.FontsizeL,
				VerticalTextAlignment = TextAlignment.Center,
				HorizontalTextAlignment = TextAlignment.Center,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
        	};

            _View = new Grid
            {
                ColumnSpacing = 0,
                RowSpacing = 0,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Start,
                RowDefinitions =
                {
                    new RowDefinition() { Height=new GridLength(RxFonts.LabelSizeL, GridUnitType.Absolute) },
                    new RowDefinition() { Height=GridLength.Auto },
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition() { Width = new GridLength(100, GridUnitType.Star) },
                }
            };

            _View.Children.Add(_Title, 0, 0);
            _View.Children.Add(mContacts, 0, 1);
            Content = _View;
        }

        public bool UserExists(User pUser)
        {
			// Returns false while the list has not been built yet.
			return mContacts!=null ? mContacts.UserExists(pUser) : false;
        }

        public void UnloadCache()
        {
			// Backdating the time makes the next RefreshContacts see more than 1200 seconds
			// elapsed and force a reload.
			_ContactRefreshTime = DateTime.Now.AddDays(-1);
        }

        public void RefreshContacts(Boolean pForce = false)
        {
            // Skips while a refresh is running or no user is logged in; the flag is cleared only
            // at the end of the main-thread callback.
            if (_IsRefreshingContacts || AccountService.Instance.User==null)
                return;

			_IsRefreshingContacts = true;
            // Forces a reload when the last forced refresh is over 20 minutes old, or the list is
            // missing or empty; after UnloadCache, 86400 s > 1200 s forces it.
            if ((DateTime.Now - _ContactRefreshTime).TotalSeconds > 1200 || mContacts == null || mContacts.Count<=0)
				pForce = true;

			bool lShowProgress = pForce && App.Instance.Navigation.CurrentPage == RxInitPage.mThis._MijnDagPage;
			var lFriendsList = FriendService.Instance._PatientFriendsList;
			// A forced refresh empties the shared list at once and restarts the 20-minute window.
			if (pForce)
			{
                _IsDirty = true;
				lFriendsList.Clear();
				_ContactRefreshTime = DateTime.Now;
			}
			else
			{
				_IsDirty = true;
			}

            CreateContactsView();
            if (AccountService.Instance.User.IsMantelzorger)
            {
                // Caregiver accounts load the patient list; the list is cleared again before
                // refilling so that entries are not duplicated.
                Device.BeginInvokeOnMainThread(async () =>
				{
					var lFriends = await FriendService.Instance.FetchPatientListAsync(pForce);
					lFriendsList.Clear();
					if (lFriends.Count > 0)
					{
						// Ordinal comparison sorts by character code, so uppercase names come
						// before lowercase ones.
						lFriends.Sort((send1, send2) => { return String.Compare(send1.DisplayName, send2.DisplayName, StringComparison.Ordinal); });
						foreach (var l in lFriends)
							lFriendsList.Add(l);
					}
                    mContacts.UpdateViewLayout();
					_IsRefreshingContacts = false;
				});
			}
            else
            {
                // All other users load their friend list the same way.
                Device.BeginInvokeOnMainThread(async () =>
				{
					var lFriends = await FriendService.Instance.FetchFriendListAsync(pForce);
					lFriendsList.Clear();
					if (lFriends.Count > 0)
					{
						lFriends.Sort((send1, send2) => { return String.Compare(send1.DisplayName, send2.DisplayName, StringComparison.Ordinal); });
						foreach (var l in lFriends)
							lFriendsList.Add(l);
					}
					mContacts.UpdateViewLayout();
                    _IsRefreshingContacts = false;
				});
            }
        }

        public void OnAppear()
        {
            
        }

		public void Appear()
		{
			BackgroundColor = RxColors.DESKTOP_WINDOW2_COLOR;
			Padding = new Thickness(Preferences._Padding);
			RefreshContacts(false);
			// The title is set again on each appearance so that it follows the current application
			// type.
			_Title.Text = ModelSettings.ApplicationType == TApplicationType.MANTELZORGER ? Strings.UserContacts : Strings.Mantelzorgers;
			IsVisible = true;
		}
  	}
}
