/*
 * Full-screen page with no navigation bar that shows a fixed-height header above a TaskView. The
 * second constructor also starts a join flow for a subscription, and either outcome of that flow
 * pops the page. _IsReturning makes sure only one pop starts while the page is visible. The flag
 * is cleared again whenever the page appears or disappears.
 */
using System;
using Xamarin.Forms;
using XLabs.Forms.Controls;
using Acr.UserDialogs;

namespace Dementia
{
    class MobileTaskPage : MobilePage
    {
        TaskView mTaskView;
        MobileChatHeader HeaderGrid;
        bool _IsReturning;

        public MobileTaskPage()
        {
            NavigationPage.SetHasNavigationBar(this, false);
            Create();
        }

        /// <summary>
        /// Both callbacks leave the page. Only the first also reloads the user's tasks through
        /// WMService and refreshes the shared TaskView.Instance, which need not be this page's
        /// mTaskView.
        /// </summary>
        public MobileTaskPage(SubscriptionViewModel pItem)
        {
            NavigationPage.SetHasNavigationBar(this, false);
            Create();
            if (mTaskView != null)
            {
                mTaskView.ShowJoin(pItem,
                   async (bool pSuccess) =>
                   {
                       // The pop starts before the task reload is awaited, so the refresh runs
                       // after the page has begun to close.
                       InternalReturn();
                       await WMService.Instance.HandleUserTasks();
                       TaskView.Instance.Refresh();
                   },
                   (bool pSuccess) =>
                   {
                       InternalReturn();
                   });
            }
        }

        private void Create()
        {
            // Both branches build the same header; only the TaskView below differs by device type.
            if (Preferences.IsPhone)
            {
                HeaderGrid = new MobileChatHeader() { Title = Strings.WMTitle, Padding = new Thickness(0, 0), RowSpacing = 0, ColumnSpacing = 0 };
            }
            else
            {
                HeaderGrid = new MobileChatHeader() { Title = Strings.WMTitle, Padding = new Thickness(0, 0), RowSpacing = 0, ColumnSpacing = 0 };
            }

            if (Preferences.IsPhone)
            {
                mTaskView = new TaskView() { BackgroundColor = Color.Gray };
            }
            else
            {
                // On non-phone devices the view is narrowed by one side width on each side and
                // centred. For example, a 1024 screen with 200 side widths gives a width request
                // of 624.
                mTaskView = new TaskView() { BackgroundColor = Color.Gray, WidthRequest = Preferences._ScreenWidth - Preferences._DesktopSideWidth * 2, HorizontalOptions = LayoutOptions.Center };
            }


            Grid aLayout;

            aLayout = new Grid()
            {
                Padding = 0,
                RowSpacing = 0,
                ColumnSpacing = 0,
                BackgroundColor = RxColors.DESKTOP_BKG_COLOR,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
            };

            // The first row has the fixed header height, and the star row takes all remaining
            // height for the task view.
            aLayout.RowDefinitions.Add(new RowDefinition() { Height = new GridLength( Preferences._MobileHeaderHeight, GridUnitType.Absolute) });
            aLayout.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Star), });

            // As the only column, it takes the full width whatever star value it gets.
            aLayout.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(ModelSettings.ScaleX(1024), GridUnitType.Star), });

            aLayout.Children.Add(HeaderGrid, 0,0);
            aLayout.Children.Add(mTaskView, 0, 1);

            this.Content = aLayout;
        }

        /// <summary>
        /// The flag is set before the await, so a second call that arrives while the pop is still
        /// running returns at once.
        /// </summary>
        public async void InternalReturn()
        {
            if (_IsReturning)
            {
                return;
            }
            _IsReturning = true;

            await this.Navigation.PopAsync();
        }

        protected override void OnAppearing()
        {
            RxStats.LogPage("MobileAgenda.Bewerken");
            base.OnAppearing();
            this.mTaskView.Appear();
            UserDialogs.Instance.HideLoading();
            // Reset here so that the page can be closed again after it comes back into view.
            _IsReturning = false;
        }


        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            _IsReturning = false;
        }
    }
}
