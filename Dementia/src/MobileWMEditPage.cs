/*
 * Shows the user's active cached subscriptions in a list, with a switch for accepting new invites
 * and a button that signs the account off from all tasks. The constructor builds a three-row
 * layout: a header, a row of column captions, and the list with the switch under it. The list is
 * filled in OnAppearing, and again whenever the service raises OnSubscriptionNew, by building a
 * new collection and assigning it as the ListView's ItemsSource. Each row's view model gets
 * callbacks that send delete requests to a confirmation dialog plus a service call, and add
 * requests to a pushed task page. While the page is visible it listens to the service event and
 * turns off the service's task popup window; leaving goes through InternalReturn.
 */
namespace Dementia
{
    using System;
    using System.Collections.ObjectModel;
    using System.Reactive.Linq;
    using System.Net.Http;
    using Newtonsoft.Json;
    using Acr.UserDialogs;
    using Xamarin.Forms;

    /// <summary>
    /// Also holds the handlers wired to the list, the switch and the buttons, so every action on
    /// this page returns here.
    /// </summary>
    internal class MobileWMEditPage : MobilePage
    {
        /// <summary>
        /// Holds the stack of the subscription list and the invite switch; it goes in the third row
        /// of the main grid.
        /// </summary>
        private ContentView _Momenten;
        /// <summary>
        /// Set while InternalReturn is waiting on its pop, so a second back tap in that time does
        /// not pop another page.
        /// </summary>
        private bool _IsReturning;
        RxImageButton lCancel;
        RxImageButton lDelete;
        RxLabelSwitch _AcceptInvites;
        Grid HeaderGrid;
        ListView  _AgendaView;

        /// <summary>
        /// FillAgenda replaces this with a new instance rather than changing it in place, so it
        /// stays null until the page first appears.
        /// </summary>
        public ObservableCollection<SubscriptionViewModel> _Agenda { get; set; }

        private bool _SettingsChanged;
        private bool _IsAdding;

        public MobileWMEditPage() : base()
        {
            Title = Strings.Moment;
            NavigationPage.SetHasNavigationBar(this, false);
            // Cleared here so that only deletions made on this page cause InternalReturn to
            // refresh the task view.
            TaskView.IsDirty = false;

            _IsReturning = false;

            try
            {
                NavigationPage.SetHasNavigationBar(this, false);
                ScreensaverPage.Touch();

                if (_AgendaView == null)
                {
                    // RecycleElement reuses WMEditCell instances while scrolling, and uneven rows
                    // let each cell size itself. The real ItemsSource is set by FillAgenda.
                    _AgendaView = new ListView(ListViewCachingStrategy.RecycleElement)
                    {
                        ItemTemplate = new DataTemplate(typeof(WMEditCell)),
                        ItemsSource = _Agenda,
                        HasUnevenRows = true,
                        BackgroundColor = Color.Transparent,
                        SeparatorVisibility = SeparatorVisibility.Default,
                        HorizontalOptions = LayoutOptions.Fill,
                        VerticalOptions = LayoutOptions.Fill
                    };
                    // Selection only clears itself; row actions come through the delete and add
                    // callbacks on each view model.
                    _AgendaView.ItemSelected += OnSelection;
                }


                // The header's back arrow and the lCancel button share this command, so both leave
                // through the same guarded InternalReturn.
                var backCommand = new Command((o) => {
                    InternalReturn();
                });

                // Signs the account off from all tasks, after the user confirms in a dialog.
                var deleteCommand = new Command((o) =>
                {
                    // Block is paired with the Unblock at the top of the dialog callback, which
                    // runs whichever answer is given.
                    ScreensaverPage.Block();
                    // The resource text holds literal backslash-n pairs; Replace turns them into
                    // real line breaks for the dialog.
                    DialogService.Confirm(Strings.Confirm, Strings.SignOffDementiaTasks.Replace("\\n", "\n"), async (pConfirm) =>
                    {
                        ScreensaverPage.Unblock();
                        if (pConfirm)
                        {
                            DialogService.ShowLoading(Strings.SignOut);
                            try
                            {
                            // If this call throws, the navigation steps below are skipped, the
                            // exception is logged, and the finally block still hides the loading
                            // indicator.
                            await WMService.Instance.WMAccountRegisterDoNotAsk(AccountService.Instance.Account, AccountService.Instance.User);

                            // InternalReturn pops this page first. After that, the day page, if it
                            // exists, has the feature turned off and is shown, and on the
                            // main-page layout one more page is popped.
                            InternalReturn();

                            if (RxInitPage.mThis._MijnDagPage != null)
                            {
                                RxInitPage.mThis._MijnDagPage.DisableWM();
                                RxInitPage.mThis._MijnDagPage.GotoMijnDag();
                            }

                            if (RxInitPage.mThis._MobileMainPage != null)
                            {
                                await Navigation.PopAsync();
                            }

                            }
                            catch (Exception ex)
                            {
                                Console.WriteLine(ex.ToString());
                            }
                            finally
                            {
                                DialogService.HideLoading();
                            }
                        }

                    });
                });

                // The header's title is blank and its refresh is off; its back arrow uses the same
                // command as the cancel button.
                HeaderGrid = new MobileChatHeader()
                {
                    Title = string.Empty,
                    Subtitle = Strings.SetTaskFiler,
                    Padding = new Thickness(0d, 0d),
                    RowSpacing = 0d,
                    ColumnSpacing = 0d,
                    RefreshEnabled = false,
                    BackCommand = backCommand
                };

                _AcceptInvites = new RxLabelSwitch()
                {
                    Text = Strings.WMRequestInvites,
                    TextColor =RxColors.DESKTOP_TEXT_COLOR,
                    FontFamily = "DIN-Regular", FontSize = RxFonts.FontsizeMPlus,
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.End,
                    Value =true,
                    Orientation = XLabs.Enums.ImageOrientation.ImageToRight,
                    OnChanged = OnAcceptInviteSwitch,
                    HeightRequest = Preferences._MobileTabHeight
                };
                // The switch starts from the stored participation flag, and shows off when there
                // is no WMUser.
                _AcceptInvites.Value = AccountService.Instance.WMUser != null ? AccountService.Instance.WMUser.Participating: false;

                #region Momenten
                _Momenten = new ContentView()
                {
                    BackgroundColor = RxColors.TABLE_COLOM1_COLOR,
                    Padding = new Thickness(0d, 0d),
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                    Content = new StackLayout()
                    {
                            Padding = new Thickness(0, 0),
                            Children ={
                                _AgendaView,
                                _AcceptInvites
                            }
                    }

                };
                // Runs deleteCommand. It starts hidden, and FillAgenda shows it only while at
                // least one active subscription is listed.
                lDelete = new RxImageButton()
                {
                    HeightRequest = Preferences._MobileHeaderHeight,
                    Padding = Preferences._PaddingSmall,
                    BackgroundColor = RxColors.MOBILE_TAB_SELECT_COLOR,
                    BorderWidth = 0,
                    BorderRadius = 0,
                    Text = Strings.WMExit,
                    TextColor = RxColors.HEADER_TEXT_COLOR,
                    FontFamily = "DIN-Regular",
                    FontSize = RxFonts.FontsizeM,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.End,
                    IconSource = RxImageSource.FromFile("icremove2.png"),
                    IconHeightRequest = ModelSettings.ScaleUniform(50),
                    IconWidthRequest = ModelSettings.ScaleUniform(50),
                    IconOrientation = XLabs.Enums.ImageOrientation.ImageOnTop,
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                    Command = deleteCommand
                };
                lDelete.Label.VerticalOptions = LayoutOptions.End;
                lDelete.Label.HorizontalOptions = LayoutOptions.Center;
                lDelete.IsVisible = false;


                // Runs the same backCommand as the header arrow.
                lCancel = new RxImageButton()
                {
                    HeightRequest = Preferences._MobileHeaderHeight,
                    Padding = Preferences._PaddingSmall,
                    BackgroundColor = RxColors.MOBILE_TAB_COLOR,
                    BorderWidth = 0,
                    BorderRadius = 0,
                    Text = Strings.WMBack,
                    TextColor = RxColors.HEADER_TEXT_COLOR,
                    FontFamily = "DIN-Regular",
                    FontSize = RxFonts.FontsizeM,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.End,
                    IconSource = RxImageSource.FromFile("iccancel2.png"),
                    IconHeightRequest = ModelSettings.ScaleUniform(50),
                    IconWidthRequest = ModelSettings.ScaleUniform(50),
                    IconOrientation = XLabs.Enums.ImageOrientation.ImageOnTop,
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                    Command = backCommand
                };
                lCancel.Label.VerticalOptions = LayoutOptions.EndAndExpand;
                lCancel.Label.HorizontalOptions = LayoutOptions.CenterAndExpand;

                #endregion

                var _HeaderGrid = new Grid()
                {
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                    Padding = new Thickness(0d, 0d),
                    RowSpacing = 0d,
                    ColumnSpacing = 0d,
                    BackgroundColor = RxColors.HEADER_BKG_COLOR
                };
                // The caption row has the fixed height LabelSizeL. The three columns share the
                // width 3:8:2; on a width of 390 that gives 390/13 = 30 per star, so 90, 240 and
                // 60.
                _HeaderGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(RxFonts.LabelSizeL, GridUnitType.Absolute) });
                _HeaderGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(3, GridUnitType.Star) });
                _HeaderGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(8, GridUnitType.Star) });
                _HeaderGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(2, GridUnitType.Star) });

                _HeaderGrid.Children.Add(new Label()
                {
                    FontFamily = "DIN-Regular",
                    FontSize = Preferences.IsPhone ? RxFonts.FontsizeM : RxFonts.FontsizeMPlus,
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    LineBreakMode = LineBreakMode.WordWrap,
                    TextColor = RxColors.HEADER_TEXT_COLOR,
                    Text = "Status"
                }, 0, 0);

                _HeaderGrid.Children.Add(new Label()
                {
                    FontFamily = "DIN-Regular",
                    FontSize = Preferences.IsPhone ? RxFonts.FontsizeM : RxFonts.FontsizeMPlus,
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    LineBreakMode = LineBreakMode.WordWrap,
                    TextColor = RxColors.HEADER_TEXT_COLOR,
                    Text = "Onderzoek"
                }, 1, 0);

                // An empty caption keeps the third column in line with the cells below it.
                _HeaderGrid.Children.Add(new Label()
                {
                    FontFamily = "DIN-Regular",
                    FontSize = Preferences.IsPhone ? RxFonts.FontsizeM : RxFonts.FontsizeMPlus,
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    LineBreakMode = LineBreakMode.WordWrap,
                    TextColor = RxColors.HEADER_TEXT_COLOR,
                    Text = string.Empty
                }, 2, 0);

                var mainGrid = new Grid { 
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    Padding = new Thickness(0.0,0.0),
                    RowSpacing = 0.0,
                    ColumnSpacing = 0.0,
                    BackgroundColor = RxColors.DESKTOP_BKG_COLOR
                };
                mainGrid.ColumnDefinitions.Add(new ColumnDefinition(){Width = new GridLength(1, GridUnitType.Star)});
                // The header and caption rows have fixed heights. The third row is the only star
                // row, so it takes all remaining height whatever its star value.
                mainGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(Preferences._MobileHeaderHeight, GridUnitType.Absolute) });
                mainGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(RxFonts.LabelSizeL, GridUnitType.Absolute) });
                mainGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(Preferences._ScreenHeight - Preferences._MobileHeaderHeight - RxFonts.LabelSizeL, GridUnitType.Star) });

                mainGrid.Children.Add(HeaderGrid, 0, 0);
                mainGrid.Children.Add(_HeaderGrid, 0, 1);
                mainGrid.Children.Add(_Momenten, 0, 2);
                
                // The page content is set only if every step above succeeded; otherwise the catch
                // shows the exception text in an alert.
                Content = mainGrid;


            }
            catch (Exception e)
            {
                var s = e.ToString();
                DisplayAlert(Title, s, Strings.EULA_OKBTN, Strings.CANCEL);
            }

            Console.WriteLine(DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss]") + " Construct mijn Dag End");
        }

        /// <summary>
        /// The order matters: the service popup is turned off and the list is filled before the
        /// handler is attached. OnDisappearing removes the handler, so it is never attached twice.
        /// </summary>
        protected override void OnAppearing()
        {
            RxStats.LogPage("MobileMomenten.Bewerken");
            WMService.Instance.DisablePopupTaskWindow();

            base.OnAppearing();

            FillAgenda();

            WMService.Instance.OnSubscriptionNew += OnSubscriptionNew;
        }
        /// <summary>
        /// Undoes the work of OnAppearing: turns the service's task popup back on and removes the
        /// subscription handler.
        /// </summary>
        protected override void OnDisappearing()
        {
            Console.WriteLine(DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss]") + " OnDisappearing: ");

            base.OnDisappearing();
            WMService.Instance.EnablePopupTaskWindow();

            WMService.Instance.OnSubscriptionNew -= OnSubscriptionNew;
        }
        /// <summary>
        /// An async void method, so callers cannot await it. The flag is checked and set before the
        /// await, which turns away repeated taps while the pop is still running.
        /// </summary>
        public async void InternalReturn()
        {
            RxStats.LogAction("WMEditPage.InternalReturn", string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
            if (_IsReturning)
            {
                return;
            }
            _IsReturning = true;

            await Navigation.PopAsync();

            // TaskView.IsDirty is set by a successful delete in _DoDelete. The refresh is skipped
            // when no TaskView instance exists.
            if (TaskView.IsDirty && TaskView.Instance != null)
            {
                TaskView.Instance.Refresh(false);
            }

            // The flag is cleared after the pop, so the page can leave again if it is shown once
            // more.
            _IsReturning = false;

        }
        /// <summary>
        /// Ignores events whose item is not a SubscriptionViewModel, such as the null selection
        /// raised when the selection is cleared below.
        /// </summary>
        void OnSelection(object sender, SelectedItemChangedEventArgs e)
        {
            var item = e.SelectedItem as SubscriptionViewModel;
            if (item == null)
            {
                return;
            }

            // Clearing SelectedItem fires this handler again with null, which the check above
            // ignores. The row then does not stay highlighted.
            ScreensaverPage.Touch();
            ((ListView)sender).SelectedItem = null; //de-select
        }
        void OnSubscriptionNew(object sender, System.EventArgs e)
        {
            FillAgenda();
        }
        /// <summary>
        /// Turning the switch off while the user is participating needs confirmation; other changes
        /// are applied at once. For example, stored false and switched to true sets Participating
        /// to true and _SettingsChanged to true, while stored true and switched to true changes
        /// nothing.
        /// </summary>
        void OnAcceptInviteSwitch(bool pBool)
        {
            ScreensaverPage.Touch();

            if (AccountService.Instance.WMUser != null && AccountService.Instance.WMUser.Participating && !pBool)
            {
                // The dialog answers asynchronously, so participation changes only inside the
                // callback, not when the switch moves.
                DialogService.Confirm(Strings.WMTitle, Strings.WMNoNewInvites, (pConfirm) =>
                {
                    if (pConfirm && AccountService.Instance.WMUser !=null)
                    {
                        AccountService.Instance.WMUser.Participating =pBool;
                        _SettingsChanged =true;
                    }
                    else
                    {
                        // On cancel, the switch is reset to the stored flag, which is still true,
                        // so the display matches the account again.
                        _AcceptInvites.Value = AccountService.Instance.WMUser.Participating;
                    }
                });
            }
            else if (AccountService.Instance.WMUser != null)
            {
                // Once true, the flag stays true; a change counts only when the new value differs
                // from the stored one.
                _SettingsChanged = _SettingsChanged || (AccountService.Instance.WMUser.Participating != pBool);
                AccountService.Instance.WMUser.Participating =pBool;
            }
        }
        /// <summary>
        /// Asks for confirmation using the subscription's title, then deletes it through the
        /// service for the current WMUser. Nothing happens when the item or its subscription is
        /// null.
        /// </summary>
        void _DoDelete(SubscriptionViewModel pItem)
        {
            if (pItem != null && pItem.Subscription != null)
            {
                string _Message = string.Format(Strings.SignOffOneTasks, pItem.Subscription.Title); 

                DialogService.Confirm(Strings.Confirm, _Message, async (pConfirm) =>
                {
                    if (pConfirm && AccountService.Instance.WMUser != null)
                    {
                        UserDialogs.Instance.ShowLoading(String.Empty);
                        try
                        {

                        await WMService.Instance.DeleteSubscription(AccountService.Instance.WMUser.Id, pItem.Subscription);

                        // Marks the task view for a refresh, which InternalReturn carries out when
                        // the page is left.
                        TaskView.IsDirty = true;
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine(ex.ToString());
                        }
                        finally
                        {
                            // The list is rebuilt from the cache whether the delete worked or
                            // failed, so the rows match the service's cached state.
                            FillAgenda();
                            UserDialogs.Instance.HideLoading();
                        }
                    }
                });

            }
        }
        /// <summary>
        /// Opens a task page for the chosen subscription. The push is sent to the main thread,
        /// because the callback may come from a cell command.
        /// </summary>
        void _DoAdd(SubscriptionViewModel pItem)
        {
            if (pItem != null && pItem.Subscription != null)
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await Navigation.PushAsync(new MobileTaskPage(pItem));
                });
            }
        }
        /// <summary>
        /// Rebuilds the list from the service's cached subscriptions. A view model is built for
        /// each subscription, but cancelled ones are not added; for example, 3 cached with 1
        /// cancelled gives 2 rows and shows the sign-off button.
        /// </summary>
        void FillAgenda()
        {
            try
            {
                _Agenda = new ObservableCollection<SubscriptionViewModel>();
                // Any exception raised here, or in the loop, goes to the catch below and is only
                // logged; the list and button then keep their earlier state.
                var _Subscriptions = WMService.Instance.GetUserCachedSubscriptions();
                foreach (var s in _Subscriptions)
                {
                    // The lambdas bind each row's delete and add actions to this page's _DoDelete
                    // and _DoAdd, passing the row's own model back in.
                    var _Cell = new SubscriptionViewModel(s, (pModel) =>
                     {
                         _DoDelete(pModel);
                     }, (pModel) =>
                     {
                         _DoAdd(pModel);
                     });
                    if (!s.Cancelled)
                    {
                        _Agenda.Add(_Cell);
                    }
                }

                // The collection is a new instance on each call, so it has to be assigned again
                // for the list to show it.
                _AgendaView.ItemsSource = _Agenda;

                // The sign-off button is visible only when at least one active subscription is
                // listed.
                lDelete.IsVisible = _Agenda.Count > 0;
            }
            catch(Exception e )
            {
                Console.WriteLine(e.ToString());
            }
        }
    }
}
