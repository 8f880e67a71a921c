/*
 * A Xamarin.Forms page that lists the signed-in user's cached subscriptions that are not
 * cancelled. It also offers a switch for accepting new invites and buttons to go back, delete all
 * subscriptions or sign off. The constructor builds the list, the three commands and the nested
 * grids once. OnAppearing refills the list and listens for new subscriptions until OnDisappearing.
 * Every exit path runs through InternalReturn, which saves the user record, pops the page and
 * refreshes TaskView when the shared `_SettingsChanged` or `TaskView.IsDirty` flags say that
 * something changed.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Acr.UserDialogs;
using Xamarin.Forms;
using XLabs.Platform.Device;
using XLabs.Forms.Controls;

namespace Dementia
{
	/// <summary>
	/// The page keeps its list state in `_Agenda`, which FillAgenda replaces with a new collection
	/// on each refill rather than clearing it.
	/// </summary>
	internal class RxWMEditPage : ContentPage
	{
		/// <summary>
		/// Holds the list and the invite switch stacked vertically, sized to the screen width minus
		/// a desktop side width on each side.
		/// </summary>
		ContentView _Momenten;

		/// <summary>
		/// Bound as the list's ItemsSource, but FillAgenda assigns a new instance and rebinds it,
		/// so any outside reference to an earlier collection stops tracking the list.
		/// </summary>
		public ObservableCollection<SubscriptionViewModel> _Agenda = new ObservableCollection<SubscriptionViewModel>();

		/// <summary>
		/// Set by the first InternalReturn call and never cleared, so repeated taps on back, delete
		/// or sign-off save and pop only once.
		/// </summary>
		bool _IsReturning;

		public RxImageButton lCancel;

		RxImageButton lDelete;

		RxLabelSwitch _AcceptInvites;

		RxImageButton lSignOffBtn;

		/// <summary>
		/// Becomes true when the invite switch really changes Participating; InternalReturn uses it
		/// to refresh TaskView before popping.
		/// </summary>
		bool _SettingsChanged;

		Grid HeaderGrid;

		ListView _AgendaView;

		bool _IsAdding;

		public RxWMEditPage()
		{
			Title = Strings.Moment;
			NavigationPage.SetHasNavigationBar(this, false);
			// The flag starts clear here, so a TaskView refresh after leaving happens only if a
			// delete on this page sets it.
			TaskView.IsDirty = false;

			_IsReturning = false;
			try
			{
                if (_AgendaView == null)
                {
                    // RecycleElement reuses WMEditCell instances while scrolling, and
                    // HasUnevenRows lets each cell size itself.
                    _AgendaView = new ListView(ListViewCachingStrategy.RecycleElement)
                    {
                        ItemTemplate = new DataTemplate(typeof(WMEditCell)),
                        ItemsSource = _Agenda,
                        HasUnevenRows = true,
                        SeparatorVisibility = SeparatorVisibility.Default,
                        BackgroundColor = RxColors.TABLE_COLOM0_COLOR,
                        HorizontalOptions = LayoutOptions.Fill,
                        VerticalOptions = LayoutOptions.Fill,
                    };
                    _AgendaView.ItemSelected += OnSelection;
                }

                // The back button's action; it goes through InternalReturn so the user record is
                // saved before the pop.
                Command pReturn = new Command(
	                (o) =>
	                {
		                InternalReturn();
	                }
	            );

	            // Delete-all blocks the screensaver and asks for confirmation only when there is
	            // internet. On confirm it deletes every subscription of the current user, marks
	            // TaskView dirty and leaves the page.
	            Command lDeleteCommand = new Command(
	                (o) =>
	                {
		                ScreensaverPage.Block();
		                if (App.Instance.CheckInternet())
		                {
			                DialogService.Confirm(Strings.Confirm, Strings.WMConfirmDeleteAll, async pConfirm =>
			                {
				                if (pConfirm)
				                {
					                RxStats.LogAction("WMEdit.DeleteAll");
					                // With no WMUser nothing is deleted, but the confirmed action
					                // still leaves the page.
					                if (AccountService.Instance.WMUser != null)
					                {
						                UserDialogs.Instance.ShowLoading();
						                await WMService.Instance.DeleteAllSubscriptions(AccountService.Instance.WMUser.Id);
						                TaskView.IsDirty = true;
						                UserDialogs.Instance.HideLoading();
					                }
					                InternalReturn();
				                }
			                }
			                );
		                }
		                // Runs as soon as the Confirm call returns, since the user's answer is
		                // handled in the callback above.
		                ScreensaverPage.Unblock();
	                }
	            );

	            // Sign-off keeps the screensaver blocked until the user answers. On confirm it
	            // registers the do-not-ask choice for the account and user, then returns from this
	            // page. It also disables WM on the day page and switches that page back, and pops
	            // once more when a mobile main page exists.
	            Command lSignOffCommand = new Command(
	                (o) =>
	                {
		                ScreensaverPage.Block();
						// The resource text contains literal backslash-n pairs, which are turned
						// into real line breaks for the dialog.
						DialogService.Confirm(Strings.Confirm, Strings.SignOffDementiaTasks.Replace("\\n", "\n"), async pConfirm =>
						{
							ScreensaverPage.Unblock();
		                    if (pConfirm)
		                    {
		                        DialogService.ShowLoading(Strings.SignOut);
				                await WMService.Instance.WMAccountRegisterDoNotAsk(AccountService.Instance.Account, AccountService.Instance.User);
				                // InternalReturn is async void and not awaited, so the following
				                // steps start while it may still be saving the user.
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
				                DialogService.HideLoading();
		                    }
						});
	                }
	            );

				// header
				HeaderGrid = new BaseHeader
				{
					Title = string.Empty,
					Subtitle = Strings.SetTaskFiler,
					RefreshEnabled = false
				};

				// mobile agenda accept invites switch
				_AcceptInvites = new RxLabelSwitch
				{
					BackgroundColor = RxColors.TABLE_COLOM1_COLOR,
					Text = Strings.WMRequestInvites,
					TextColor = RxColors.DESKTOP_TEXT_COLOR,
					FontFamily = "DIN-Regular",
					FontSize = RxFonts.FontsizeMPlus,
					HorizontalOptions = LayoutOptions.Fill,
					VerticalOptions = LayoutOptions.End,
					Value = true,
					Orientation = XLabs.Enums.ImageOrientation.ImageToRight,
					OnChanged = OnAcceptInviteSwitch,
					HeightRequest = Preferences._MobileAgendaHeight,
				};
				// Replaces the initial true with the user's stored Participating value, or false
				// when there is no WMUser.
				_AcceptInvites.Value = AccountService.Instance.WMUser != null ? AccountService.Instance.WMUser.Participating : false;

				_Momenten = new ContentView
				{
					BackgroundColor = RxColors.TABLE_COLOM1_COLOR,
					Padding = new Thickness(0),
					WidthRequest = Preferences._ScreenWidth - Preferences._DesktopSideWidth * 2,
					HorizontalOptions = LayoutOptions.Center,
					VerticalOptions = LayoutOptions.Fill,
					Content = new StackLayout
					{
						Padding = new Thickness(0),
						Children = { _AgendaView, _AcceptInvites }
					}
				};

				// Icon edge scaled from a base of 38 and shared by all three buttons.
				int IconSize = ModelSettings.ScaleUniform(38);

				lDelete = new RxImageButton
				{
					Padding = Preferences._PaddingSmall,
					BackgroundColor = Color.Transparent,
					BorderWidth = 2,
					BorderRadius = (int)RxFonts.LabelSizeL / 2,
					BorderColor = RxColors.MOBILE_TAB_COLOR,
					WidthRequest = ModelSettings.ScaleUniform(255),
					HeightRequest = RxFonts.LabelSizeL,
					Text = Strings.WMDeleteAll,
					TextColor = RxColors.HEADER_TEXT_COLOR,
					FontFamily = "DIN-Medium",
					FontSize = RxFonts.FontsizeBtnM,
					HorizontalTextAlignment = TextAlignment.Center,
					VerticalTextAlignment = TextAlignment.Center,
					IconSource = RxImageSource.FromFile("icremove2.png"),
					IconHeightRequest = IconSize,
					IconWidthRequest = IconSize,
					IconOrientation = XLabs.Enums.ImageOrientation.ImageToLeft,
					ButtonColor = RxColors.MOBILE_TAB_COLOR,
					HorizontalOptions = LayoutOptions.Center,
					VerticalOptions = LayoutOptions.Center,
					Command = lDeleteCommand
				};
				lDelete.Label.HorizontalOptions = LayoutOptions.Center;
				lDelete.Label.VerticalOptions = LayoutOptions.Center;
				lDelete.Icon.TranslationX = Preferences._Padding;
				// Hidden at start; FillAgenda shows it only when at least one subscription is
				// listed.
				lDelete.IsVisible = false;
				// Called after all icon properties are set, so the circle image receives the final
				// icon settings.
				lDelete.CopyIconSettingsToCircleImage();

				lCancel = new RxImageButton
				{
					Padding = Preferences._PaddingSmall,
					BackgroundColor = Color.Transparent,
					BorderWidth = 2,
					BorderRadius = (int)RxFonts.LabelSizeL / 2,
					BorderColor = RxColors.MOBILE_TAB_COLOR,
					WidthRequest = ModelSettings.ScaleUniform(255),
					HeightRequest = RxFonts.LabelSizeL,
					Text = Strings.WMBack,
					TextColor = RxColors.DESKTOP_TEXT_COLOR,
					FontFamily = "DIN-Medium",
					FontSize = RxFonts.FontsizeBtnM,
					HorizontalTextAlignment = TextAlignment.Center,
					VerticalTextAlignment = TextAlignment.Center,
					IconSource = RxImageSource.FromFile("iccancel2.png"),
					IconHeightRequest = IconSize,
					IconWidthRequest = IconSize,
					IconOrientation = XLabs.Enums.ImageOrientation.ImageToLeft,
					CircleSource = RxImageSource.FromFile("tabbkg.png"),
					ButtonColor = RxColors.HEADER_TEXT_COLOR,
					HorizontalOptions = LayoutOptions.Center,
					VerticalOptions = LayoutOptions.Center,
					Command = pReturn
				};
				lCancel.Label.HorizontalOptions = LayoutOptions.Center;
				lCancel.Label.VerticalOptions = LayoutOptions.Center;
				lCancel.Icon.TranslationX = Preferences._Padding;

				lCancel.CopyIconSettingsToCircleImage();

				lSignOffBtn = new RxImageButton
				{
					Padding = Preferences._PaddingSmall,
					BackgroundColor = Color.Transparent,
					BorderWidth = 2,
					BorderRadius = (int)RxFonts.LabelSizeL / 2,
					BorderColor = RxColors.MOBILE_TAB_COLOR,
					WidthRequest = ModelSettings.ScaleUniform(290),
					HeightRequest = RxFonts.LabelSizeL,
					Text = Strings.WMExit,
					TextColor = RxColors.HEADER_TEXT_COLOR,
					FontFamily = "DIN-Medium",
					FontSize = RxFonts.FontsizeBtnM,
					HorizontalTextAlignment = TextAlignment.Center,
					VerticalTextAlignment = TextAlignment.Center,
					IconSource = RxImageSource.FromFile("icremove2"),
					IconHeightRequest = IconSize,
					IconWidthRequest = IconSize,
					IconOrientation = XLabs.Enums.ImageOrientation.ImageToLeft,
					CircleSource = RxImageSource.FromFile("tabbkg.png"),
					ButtonColor = RxColors.MOBILE_TAB_COLOR,
					HorizontalOptions = LayoutOptions.Center,
					VerticalOptions = LayoutOptions.Center,
					Command = lSignOffCommand,
				};
				lSignOffBtn.Label.HorizontalOptions = LayoutOptions.Center;
				lSignOffBtn.Label.VerticalOptions = LayoutOptions.Center;
				lSignOffBtn.Icon.TranslationX = Preferences._Padding;
				lSignOffBtn.CopyIconSettingsToCircleImage();

				// buttons
				var lButtonGrid = new Grid
				{
					Padding = new Thickness(1),
					HorizontalOptions = LayoutOptions.Fill,
					VerticalOptions = LayoutOptions.End,
					RowSpacing = 0,
					ColumnSpacing = 1,
					RowDefinitions =
					{
						new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) }
					},
					ColumnDefinitions =
					{
						new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
						new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
						new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
					}
				};
				// Only the back button is placed, in the third of three equal columns. Columns 0
				// and 1 stay empty, which pushes it to the right third.
				lButtonGrid.Children.Add(lCancel, 2, 0);

				// Column header strip above the list. Its 3:10:2 star columns split, for example,
				// 1500 units of width into 300, 1000 and 200.
				var TaskTitleGrid = new Grid
				{
					Padding = new Thickness(0),
					RowSpacing = 0,
					ColumnSpacing = 0,
					BackgroundColor = RxColors.HEADER_BKG_COLOR,
					WidthRequest = Preferences._ScreenWidth - Preferences._DesktopSideWidth * 2,
					HorizontalOptions = LayoutOptions.Center,
					VerticalOptions = LayoutOptions.Fill,
					RowDefinitions = { new RowDefinition { Height = new GridLength(RxFonts.LabelSizeL) } }
				};

				TaskTitleGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(3, GridUnitType.Star) });
				TaskTitleGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(10, GridUnitType.Star) });
				TaskTitleGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(2, GridUnitType.Star) });

				TaskTitleGrid.Children.Add(new Label
				{
					FontFamily = "DIN-Regular",
					FontSize = Preferences.IsPhone ? RxFonts.FontsizeM : RxFonts.FontsizeMPlus,
					Text = "Status",
					VerticalTextAlignment = TextAlignment.Center,
					HorizontalTextAlignment = TextAlignment.Center,
					VerticalOptions = LayoutOptions.Center,
					HorizontalOptions = LayoutOptions.Center,
					LineBreakMode = LineBreakMode.WordWrap,
					TextColor = RxColors.HEADER_TEXT_COLOR
				}, 0, 0);
				TaskTitleGrid.Children.Add(new Label
				{
					FontFamily = "DIN-Regular",
					FontSize = Preferences.IsPhone ? RxFonts.FontsizeM : RxFonts.FontsizeMPlus,
					Text = "Onderzoek",
					VerticalTextAlignment = TextAlignment.Center,
					HorizontalTextAlignment = TextAlignment.Center,
					VerticalOptions = LayoutOptions.Center,
					HorizontalOptions = LayoutOptions.Center,
					LineBreakMode = LineBreakMode.WordWrap,
					TextColor = RxColors.HEADER_TEXT_COLOR
				}, 1, 0);
				TaskTitleGrid.Children.Add(new Label
				{
					FontFamily = "DIN-Regular",
					FontSize = Preferences.IsPhone ? RxFonts.FontsizeM : RxFonts.FontsizeMPlus,
					Text = string.Empty,
					VerticalTextAlignment = TextAlignment.Center,
					HorizontalTextAlignment = TextAlignment.Center,
					VerticalOptions = LayoutOptions.Center,
					HorizontalOptions = LayoutOptions.Center,
					LineBreakMode = LineBreakMode.WordWrap,
					TextColor = RxColors.HEADER_TEXT_COLOR
				}, 2, 0);

				// Five rows from top to bottom: header, an empty spacer of PaddingLarge, the
				// column title strip, the list area taking the remaining height, and the button
				// bar.
				var lGrid = new Grid
				{
					Padding = new Thickness(0),
					RowSpacing = 0,
					ColumnSpacing = 0,
					BackgroundColor = RxColors.DESKTOP_BKG_COLOR,
					HorizontalOptions = LayoutOptions.Fill,
					VerticalOptions = LayoutOptions.StartAndExpand,
					RowDefinitions =
					{
						new RowDefinition { Height = new GridLength(Preferences._HeaderHeight) },
						new RowDefinition { Height = new GridLength(Preferences._PaddingLarge, GridUnitType.Absolute) },
						new RowDefinition { Height = new GridLength(RxFonts.LabelSizeL, GridUnitType.Absolute) },
						new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
						new RowDefinition { Height = new GridLength(Preferences._PopupNavigationHeight, GridUnitType.Absolute) },
					},
					ColumnDefinitions =
					{
						new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
					}
				};
				lGrid.Children.Add(HeaderGrid, 0, 0);
				lGrid.Children.Add(TaskTitleGrid, 0, 2);
				lGrid.Children.Add(_Momenten, 0, 3);
				lGrid.Children.Add(lButtonGrid, 0, 4);

				Content = lGrid;
			}
			catch (Exception ex)
			{
				// The full exception text, including the stack trace, is shown in an alert that is
				// not awaited.
				string msg = ex.ToString();
				DisplayAlert(Title, msg, Strings.EULA_OKBTN, Strings.CANCEL);
			}
			Console.WriteLine(DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss]") + " Construct mijn Dag End");
		}

		/// <summary>
		/// The popup task window stays disabled while this page is visible. The list is rebuilt on
		/// each appearance, so returning from MobileTaskPage shows current cached data. The handler
		/// added here is removed in OnDisappearing, which keeps repeated appearances from attaching
		/// it more than once.
		/// </summary>
		protected override void OnAppearing()
		{
			RxStats.LogPage("WMEditPage");
			WMService.Instance.DisablePopupTaskWindow();
			base.OnAppearing();
			FillAgenda();
			DialogService.HideLoading();
			WMService.Instance.OnSubscriptionNew += OnSubscriptionNew;
		}

		protected override void OnDisappearing()
		{
			Console.WriteLine(DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss]") + " OnDisappearing: ");
			base.OnDisappearing();
			WMService.Instance.EnablePopupTaskWindow();
			WMService.Instance.OnSubscriptionNew -= OnSubscriptionNew;
		}

		/// <summary>
		/// The steps run in order: save the WMUser, refresh TaskView if settings changed, pop the
		/// page, then refresh again if a delete marked TaskView dirty. Callers cannot await it.
		/// </summary>
		public async void InternalReturn()
		{
			RxStats.LogAction("WMEditPage.InternalReturn");

			if (_IsReturning)
			{
				return;
			}
			_IsReturning = true;

			if (AccountService.Instance.WMUser != null)
			{
				await WMService.Instance.WMAccountUpdate(AccountService.Instance.WMUser);
			}

			if (_SettingsChanged && (TaskView.Instance != null))
			{
				TaskView.Instance.Refresh();
			}

			await Navigation.PopAsync();
			if (TaskView.IsDirty && (TaskView.Instance != null))
			{
				TaskView.Instance.Refresh();
			}
		}

		/// <summary>
		/// Resetting SelectedItem to null lets the same row be chosen again. The ItemSelected event
		/// that this reset raises has a null item, so the null check returns early.
		/// </summary>
		void OnSelection(object sender, SelectedItemChangedEventArgs e)
		{
			SubscriptionViewModel viewModel = e.SelectedItem as SubscriptionViewModel;
			if (viewModel == null)
			{
				return;
			}
			// A tap counts as user activity for the screensaver timer.
			ScreensaverPage.Touch();
			((ListView)sender).SelectedItem = null;
		}

		/// <summary>
		/// Raised by WMService while the page is visible; the list is rebuilt from the cache.
		/// </summary>
		void OnSubscriptionNew(object sender, EventArgs e)
		{
			FillAgenda();
		}

		/// <summary>
		/// Turning the switch off while the user participates needs confirmation. Confirming stores
		/// false and marks settings changed; cancelling sets the switch back to the stored value.
		/// Any other change is written directly.
		/// </summary>
		void OnAcceptInviteSwitch(bool pBool)
		{
			ScreensaverPage.Touch();
			// Prompt the user for why they're switching the wmq to no notifications of new invites
			if (AccountService.Instance.WMUser != null && AccountService.Instance.WMUser.Participating && pBool == false)
			{
				DialogService.Confirm(Strings.WMTitle, Strings.WMNoNewInvites, pConfirm =>
				{
					if (pConfirm && (AccountService.Instance.WMUser != null))
					{
						AccountService.Instance.WMUser.Participating = pBool;
						_SettingsChanged = true;
					}
					else
					{
						_AcceptInvites.Value = AccountService.Instance.WMUser.Participating;
					}
				}
				);
			}
			else
			{
				if (AccountService.Instance.WMUser != null)
				{
					// The flag only ever turns on. For example, stored false and switch on differ,
					// so the flag becomes true; stored true and switch on leave it as it was.
					_SettingsChanged = _SettingsChanged || (AccountService.Instance.WMUser.Participating != pBool);
					AccountService.Instance.WMUser.Participating = pBool;
				}
			}
		}

		/// <summary>
		/// Reached from a row's delete callback. It confirms using the subscription title, removes
		/// that one subscription for the current user, rebuilds the list and marks TaskView dirty
		/// for a refresh after leaving.
		/// </summary>
		void _DoDelete(SubscriptionViewModel pItem)
		{
			if (pItem != null && pItem.Subscription != null)
			{
				string msg = String.Format(Strings.SignOffOneTasks, pItem.Subscription.Title);
				DialogService.Confirm(Strings.Confirm, msg, async pConfirm =>
				{
					if (pConfirm && (AccountService.Instance.WMUser != null))
					{
						// User wants to un-assigned from task/research
						UserDialogs.Instance.ShowLoading();
						await WMService.Instance.DeleteSubscription(AccountService.Instance.WMUser.Id, pItem.Subscription);
						FillAgenda();
						TaskView.IsDirty = true;
						UserDialogs.Instance.HideLoading();
					}
				});
			}
		}

		/// <summary>
		/// Reached from a row's add callback; the task page is pushed on the main thread because
		/// the callback may come from elsewhere.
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
		/// Builds a fresh collection from WMService's cached subscriptions, skipping cancelled
		/// ones, and binds it to the list. For example, three cached entries with one cancelled
		/// give two rows and a visible delete-all button, while zero rows hide it. Exceptions are
		/// only written to the console.
		/// </summary>
		void FillAgenda()
		{
			try
			{
				// Fill the view
				_Agenda = new ObservableCollection<SubscriptionViewModel>();
				List<WMSubscription> pSubscriptions = WMService.Instance.GetUserCachedSubscriptions();
				foreach (var sub in pSubscriptions)
				{
					// Each row gets callbacks bound to this page, so its delete and add actions
					// run `_DoDelete` and `_DoAdd` here. A view model is created even for a
					// cancelled entry, but only non-cancelled ones are added.
					var viewModel = new SubscriptionViewModel(sub, (pModel) =>
					  {
						  _DoDelete(pModel);
					  }, (pModel) =>
					  {
						  _DoAdd(pModel);
					  });
					if (!sub.Cancelled)
					{
						_Agenda.Add(viewModel);
					}
				}
				_AgendaView.ItemsSource = _Agenda;
				lDelete.IsVisible = _Agenda.Count > 0;
			}
			catch (Exception e)
			{
				Console.WriteLine(e.ToString());
			}
		}
	}
}
