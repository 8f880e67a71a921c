using Acr.UserDialogs;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using XLabs.Forms.Controls;
using Xamarin.Forms;
using XLabs;

#if __IOS__
using UIKit;
using Microsoft.WindowsAzure.MobileServices;
using System.Runtime.CompilerServices;
#endif

namespace Dementia
{
    class TaskView : ContentView
    {
        public DateTime mRefreshTime = DateTime.Now.AddDays(-1);
        private static TaskView mThis;
        public DateTime mAskJoinTime = DateTime.Now;
        private Action<bool> _OnJoin;
        private Action<bool> _OnCancel;

        ContentView mAskToJoin;
        ContentView mAskToParticipate;
        WebView ParticipationWebview;

        public ObservableCollection<TaskViewModel> mTaskList = new ObservableCollection<TaskViewModel>();
        public ListView mTaskView;
        Grid mUserTaskView;
        Label mTaskViewTitle;

        ContentView mWarningView;
        
        RxImageButton RefreshList;
        RxImageButton mNewResearches;

        private ObservableCollection<SubscriptionViewModel> mSubscriptionList = new ObservableCollection<SubscriptionViewModel>();
        SubscriptionViewModel mActiveSubscription;

        public ListView mSubscriptionListView;
        List<SubscriptionViewModel> mAskLaterSubscriptionList = new List<SubscriptionViewModel>();
        public int mAskLaterIndex = -1;

        ContentView mDoNotAskJoin;
        public static bool IsDirty = true;
        public bool IsRefreshing;
        public TaskView()
        {
            if (mThis == null) mThis = this;

            mTaskList.Clear();

            IsDirty = true;

            WMService.Instance.OnNewUserTask += OnNewUserTask;
            WMService.Instance.OnSubscriptionNew += OnSubscriptionNew;
        }
        public static TaskView Instance { get { return mThis; } }
        
        ~TaskView()
        {
            WMService.Instance.OnNewUserTask -= OnNewUserTask;
            WMService.Instance.OnSubscriptionNew -= OnSubscriptionNew;

        }

        public void Appear()
        {
            if (Preferences._IOS)
            {
                if (IsDirty)
                {
                    Refresh(true);
                    mAskJoinTime = DateTime.Now;
                    IsDirty = false;
                }
            }
            else
            {
                Refresh(true);
                mAskJoinTime = DateTime.Now;
                IsDirty = false;
            }
        }
        public void CreateView(SubscriptionViewModel pModel = null)
        {
            HorizontalOptions = LayoutOptions.Fill;
            VerticalOptions = LayoutOptions.Fill;
            if (pModel != null)
            {
                CreateAskParticipateView();
                Content = mAskToParticipate;
            }
            else
            {
                CreateAskJoinView();
                CreateAskParticipateView();
                CreateTaskListView();
                Content = mAskToJoin;
            }
        }
        private void CreateAskJoinView()
        {
            Command lJoinCommand = new Command(async (o) =>
            {
                if (AccountService.Instance.User != null)
                {
                    WMAccount lWMUser = await WMService.Instance.WMAccountRegister(AccountService.Instance.Account, AccountService.Instance.User);
                    if (lWMUser != null)
                    {
                        WMService.Instance.StartWMTimer();
                        AccountService.Instance.WMUser = lWMUser;
                        AccountService.Instance.User.WMUserid = lWMUser.Id;
                        await AccountService.Instance.UpdateCurrentUser();
                    }
                    Refresh(true);
                }
            });
            Command lAskLaterCommand = new Command(async (o) =>
            {
                if (AccountService.Instance.User != null)
                {
                    if (RxInitPage.mThis._MijnDagPage != null) RxInitPage.mThis._MijnDagPage.GotoMijnDag();
                    if (RxInitPage.mThis._MobileMainPage != null) await Navigation.PopAsync();
                }
            });
            Command lNeverAskCommand = new Command(async (o) =>
            {
                if (AccountService.Instance.User != null)
                {
                    await WMService.Instance.WMAccountRegisterDoNotAsk(AccountService.Instance.Account, AccountService.Instance.User);
                    if (RxInitPage.mThis._MijnDagPage != null)
                    {
                        RxInitPage.mThis._MijnDagPage.DisableWM();
                        RxInitPage.mThis._MijnDagPage.GotoMijnDag();
                    }
                    if (RxInitPage.mThis._MobileMainPage != null) await Navigation.PopAsync();
                }
            });

            RxImageButton lNeverAsk, lAskLater, lJoin;
            YoutubeWebView lWebview;
            Grid lMenu;
            if (Preferences.IsPhone)
            {
                lNeverAsk = new RxImageButton
                {
                    Padding = (Thickness)Preferences._PaddingSmall,
                    BackgroundColor = RxColors.MOBILE_TAB_SELECT_COLOR,
                    BorderWidth = 0,
                    BorderRadius = 0,
                    Text = Strings.DontAsk,
                    TextColor = RxColors.HEADER_TEXT_COLOR,
                    FontFamily = "DIN-Regular",
                    FontSize = RxFonts.FontsizeM,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.End,
                    IconSource = RxImageSource.FromFile("icremove2"),
                    IconHeightRequest = ModelSettings.ScaleUniform(50),
                    IconWidthRequest = ModelSettings.ScaleUniform(50),
                    IconOrientation = XLabs.Enums.ImageOrientation.ImageOnTop,
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                    Command = lNeverAskCommand
                };
                lNeverAsk.Label.VerticalOptions = LayoutOptions.End;
                lNeverAsk.Label.HorizontalOptions = LayoutOptions.Center;

                lAskLater = new RxImageButton
                {
                    Padding = (Thickness)Preferences._PaddingSmall,
                    BackgroundColor = RxColors.MOBILE_TAB_COLOR,
                    BorderWidth = 0,
                    BorderRadius = 0,
                    Text = Strings.AskLater,
                    TextColor = RxColors.HEADER_TEXT_COLOR,
                    FontFamily = "DIN-Regular",
                    FontSize = RxFonts.FontsizeM,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.End,
                    IconSource = RxImageSource.FromFile("iccancel2"),
                    IconHeightRequest = ModelSettings.ScaleUniform(50),
                    IconWidthRequest = ModelSettings.ScaleUniform(50),
                    IconOrientation = XLabs.Enums.ImageOrientation.ImageOnTop,
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                    Command = lAskLaterCommand
                };
                lAskLater.Label.VerticalOptions = LayoutOptions.End;
                lAskLater.Label.HorizontalOptions = LayoutOptions.Center;


                lJoin = new RxImageButton
                {
                    Padding = (Thickness)Preferences._PaddingSmall,
                    BackgroundColor = RxColors.MOBILE_TAB_COLOR,
                    BorderWidth = 0,
                    BorderRadius = 0,
                    Text = Strings.Aanmelden,
                    TextColor = RxColors.HEADER_TEXT_COLOR,
                    FontFamily = "DIN-Regular",
                    FontSize = RxFonts.FontsizeM,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.End,
                    IconSource = RxImageSource.FromFile("icAdd2.png"),
                    IconHeightRequest = ModelSettings.ScaleUniform(50),
                    IconWidthRequest = ModelSettings.ScaleUniform(50),
                    IconOrientation = XLabs.Enums.ImageOrientation.ImageOnTop,
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                    Command = lJoinCommand
                };
                lJoin.Label.VerticalOptions = LayoutOptions.End;
                lJoin.Label.HorizontalOptions = LayoutOptions.Center;

                lWebview = new YoutubeWebView
                {
                    BackgroundColor = Color.Transparent,
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                    Source = Preferences.StandardWMURL + "dementiawm.html",
                    WidthRequest = Preferences._ScreenWidth,
                    HeightRequest = Preferences._ScreenHeight - Preferences._MobileHeaderHeight
                };
                lMenu = new Grid
                {
                    Padding = new Thickness(0, 0),
                    HeightRequest = Preferences._MobileHeaderHeight,
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.End,
                    RowSpacing = 0,
                    ColumnSpacing = 1,
                    RowDefinitions =
                    {
                        new RowDefinition {Height = new GridLength (1, GridUnitType.Auto)},
                    },
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength (1, GridUnitType.Star)},
                        new ColumnDefinition { Width = new GridLength (1, GridUnitType.Star)},
                        new ColumnDefinition { Width = new GridLength (1, GridUnitType.Star)}
                    }
                };
            }
            else
            {
                double lSubBtnIconSize = ModelSettings.ScaleUniform(38);
                lNeverAsk = new RxImageButton
                {
                    Padding = (Thickness)Preferences._PaddingSmall,
                    BackgroundColor = Color.Transparent,
                    BorderWidth = 2,
                    BorderRadius = (int)RxFonts.LabelSizeL / 2,
                    BorderColor = RxColors.MOBILE_TAB_COLOR,
                    WidthRequest = ModelSettings.ScaleUniform(255),
                    HeightRequest = RxFonts.LabelSizeL,
                    Text = Strings.DontAsk,
                    TextColor = RxColors.DESKTOP_TEXT_COLOR,
                    FontFamily = "DIN-Medium",
                    FontSize = RxFonts.FontsizeBtnM,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    ButtonColor = RxColors.HEADER_TEXT_COLOR,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    Command = lNeverAskCommand
                };
                lNeverAsk.Label.HorizontalOptions = LayoutOptions.Center;
                lNeverAsk.Label.VerticalOptions = LayoutOptions.Center;
                lNeverAsk.Icon.TranslationX = Preferences._Padding;
                lNeverAsk.CopyIconSettingsToCircleImage();


                lAskLater = new RxImageButton
                {
                    Padding = (Thickness)Preferences._PaddingSmall,
                    BackgroundColor = Color.Transparent,
                    BorderWidth = 2,
                    BorderRadius = (int)RxFonts.LabelSizeL / 2,
                    BorderColor = RxColors.MOBILE_TAB_COLOR,
                    WidthRequest = ModelSettings.ScaleUniform(255),
                    HeightRequest = RxFonts.LabelSizeL,
                    Text = Strings.AskLater,
                    TextColor = RxColors.DESKTOP_TEXT_COLOR,
                    FontFamily = "DIN-Medium",
                    FontSize = RxFonts.FontsizeBtnM,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    ButtonColor = RxColors.HEADER_TEXT_COLOR,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    Command = lAskLaterCommand
                };
                lAskLater.Label.HorizontalOptions = LayoutOptions.Center;
                lAskLater.Label.VerticalOptions = LayoutOptions.Center;
                lAskLater.Icon.TranslationX = Preferences._Padding;
                lAskLater.CopyIconSettingsToCircleImage();
                

                lJoin = new RxImageButton
                {
                    Padding = (Thickness)Preferences._PaddingSmall,
                    BackgroundColor = Color.Transparent,
                    BorderWidth = 2,
                    BorderRadius = (int)RxFonts.LabelSizeL/2,
                    BorderColor = RxColors.MOBILE_TAB_COLOR,
                    WidthRequest = ModelSettings.ScaleUniform(255),
                    HeightRequest = RxFonts.LabelSizeL,
                    Text = Strings.Aanmelden,
                    TextColor = RxColors.HEADER_TEXT_COLOR,
                    FontFamily = "DIN-Medium",
                    FontSize = RxFonts.FontsizeBtnM,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    ButtonColor = RxColors.HEADER_BKG_COLOR,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    Command = lJoinCommand
                };
                lJoin.Label.HorizontalOptions = LayoutOptions.Center;
                lJoin.Label.VerticalOptions = LayoutOptions.Center;
                lJoin.Icon.TranslationX = Preferences._Padding;
                lJoin.CopyIconSettingsToCircleImage();

                lWebview = new YoutubeWebView
                {
                    BackgroundColor = Color.Transparent,
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                    Source = Preferences.StandardWMURL + "dementiawm.html",
                    WidthRequest = Preferences._ScreenWidth,
                    HeightRequest = Preferences.AgendaPageHeight - Preferences._PaddingSmall
                };
                lMenu = new Grid
                {
                    HeightRequest = Preferences._MobileAgendaHeight,
                    BackgroundColor = RxColors.DESKTOP_WINDOW3_COLOR,
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.End,
                    RowSpacing = 0,
                    ColumnSpacing = 1,
                    RowDefinitions =
                    {
                        new RowDefinition {Height = new GridLength (1, GridUnitType.Auto)},
                    },
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength (1, GridUnitType.Star)},
                        new ColumnDefinition { Width = new GridLength (1, GridUnitType.Star)},
                        new ColumnDefinition { Width = new GridLength (1, GridUnitType.Star)}
                    }
                };
            }
            BackgroundColor = Color.Transparent;
            lMenu.Children.Add(lNeverAsk, 0, 0);
            lMenu.Children.Add(lAskLater, 2, 0);

            if (lWebview != null)
            {
                lWebview.RegisterCallback("ShowPage", (pURL) =>
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        lWebview.Source = pURL;
                    });
                });
                lWebview.RegisterCallback("AcceptConditions", (pURL) =>
                {
                    if (lJoinCommand != null) lJoinCommand.Execute(null);
                });
                lWebview.RegisterCallback("AskLater", (pURL) =>
                {
                    if (lAskLaterCommand != null) lAskLaterCommand.Execute(null);
                });
                lWebview.RegisterCallback("DoNotAsk", (pURL) =>
                {
                    if (lNeverAskCommand != null) lNeverAskCommand.Execute(null);
                });

            }
            mAskToJoin = new ContentView
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                Content = new StackLayout
                {
                    VerticalOptions = LayoutOptions.Fill,
                    Padding = (Thickness)0,
                    Spacing = 0,
                    Children =
                    {
                        lWebview
                    }
                }
            };
        }
        private void CreateAskParticipateView()
        {
            RxImageButton lYesButton, lNoButton, lJoin;
            ParticipationWebview = new WebView
            {
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                Source = Preferences.StandardWMURL + "dementiawm.html",
                WidthRequest = Preferences._ScreenWidth,
                HeightRequest = Preferences._ScreenHeight - Preferences._MobileHeaderHeight - (Preferences.IsPhone ? 0 : Preferences._MobileTabHeight * 2)
            } ;

            Command lOnJoin = new Command(async (o) =>
            {
                if (_OnJoin != null)
                {
                    await WMService.Instance.AcceptSubscription(AccountService.Instance.WMUser.Id, mActiveSubscription.Subscription);
                    _OnJoin(true);
                }
                else
                {
                    if (mActiveSubscription != null && mActiveSubscription.Subscription != null && !mActiveSubscription.Subscription.Completed)
                    {
                        WMAccount lWMUser = AccountService.Instance.WMUser;
                        if (lWMUser != null)
                        {
                            await WMService.Instance.AcceptSubscription(lWMUser.Id, mActiveSubscription.Subscription);
                            if (mAskLaterIndex < mAskLaterSubscriptionList.Count - 1)
                            {
                                mAskLaterIndex++;
                                Refresh(false);
                            }
                            else
                            {
                                mAskLaterIndex = -1;
                                CheckNewSubscriptionsList();
                                await WMService.Instance.HandleUserTasks();
                                Refresh(true);
                            }
                        }
                    }
                }
            });
            Command lOnCancel = new Command(async (o) =>
            {
                if (_OnCancel != null)
                {
                    _OnCancel(true);
                    await WMService.Instance.AskLaterSubscription(AccountService.Instance.WMUser.Id, mActiveSubscription.Subscription);
                }
                else
                {
                    if (mActiveSubscription != null && mActiveSubscription.Subscription != null && !mActiveSubscription.Subscription.Completed)
                    {
                        WMAccount lWMUser = AccountService.Instance.WMUser;
                        if (lWMUser != null)
                        {
                            await WMService.Instance.AskLaterSubscription(lWMUser.Id, mActiveSubscription.Subscription);
                            if (mAskLaterIndex >= 0)
                            {
                                if (mAskLaterIndex < mAskLaterSubscriptionList.Count - 1)
                                {
                                    mAskLaterIndex++;
                                }
                                else
                                {
                                    mAskLaterIndex = -1;
                                    CheckNewSubscriptionsList();
                                    await WMService.Instance.HandleUserTasks();
                                }
                            }
                        }
                    }
                    Refresh(false);
                }
            });

            Command lSkippedCommand = new Command(async (o) =>
            {
                if (mActiveSubscription != null && mActiveSubscription.Subscription != null && !mActiveSubscription.Subscription.Completed && AccountService.Instance.WMUser != null)
                {
                    bool lConfirm = await UserDialogs.Instance.ConfirmAsync(Strings.WMTitle, Strings.WMAskToSkipResearch, Strings.ALERT_YES, Strings.ALERT_NO);
                    if (lConfirm)
                    {
                        UserDialogs.Instance.ShowLoading(string.Empty);
                        await WMService.Instance.InvalidateSubscription(AccountService.Instance.WMUser.Id, mActiveSubscription.Subscription);
                        if (mAskLaterIndex >= 0)
                        {
                            if (mAskLaterIndex < mAskLaterSubscriptionList.Count - 1)
                            {
                                mAskLaterIndex++;
                            }
                            else
                            {
                                mAskLaterIndex = -1;
                            }
                            await GetNewResearches();
                        }
                        UserDialogs.Instance.HideLoading();
                    }
                }
                Refresh(false);
            });

            Grid lMenu;
            if (Preferences.IsPhone)
            {
                lYesButton = new RxImageButton
                {
                    Padding = (Thickness)Preferences._PaddingSmall,
                    BackgroundColor = RxColors.MOBILE_TAB_SELECT_COLOR,
                    BorderWidth = 0,
                    BorderRadius = 0,
                    Text = Strings.NotParticipating,
                    TextColor = RxColors.HEADER_TEXT_COLOR,
                    FontFamily = "DIN-Regular",
                    FontSize = RxFonts.FontsizeM,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.End,
                    IconSource = RxImageSource.FromFile("icremove2"),
                    IconHeightRequest = ModelSettings.ScaleUniform(50),
                    IconWidthRequest = ModelSettings.ScaleUniform(50),
                    IconOrientation = XLabs.Enums.ImageOrientation.ImageOnTop,
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                    Command = lSkippedCommand
                };
                lYesButton.Label.VerticalOptions = LayoutOptions.End;
                lYesButton.Label.HorizontalOptions = LayoutOptions.Center;

                lNoButton = new RxImageButton
                {
                    Padding = (Thickness)Preferences._PaddingSmall,
                    BackgroundColor = RxColors.MOBILE_TAB_SELECT_COLOR,
                    BorderWidth = 0,
                    BorderRadius = 0,
                    Text = Strings.AskLater,
                    TextColor = RxColors.HEADER_TEXT_COLOR,
                    FontFamily = "DIN-Regular",
                    FontSize = RxFonts.FontsizeM,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.End,
                    IconSource = RxImageSource.FromFile("iccancel2"),
                    IconHeightRequest = ModelSettings.ScaleUniform(50),
                    IconWidthRequest = ModelSettings.ScaleUniform(50),
                    IconOrientation = XLabs.Enums.ImageOrientation.ImageOnTop,
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                    Command = lOnCancel
                };
                lNoButton.Label.VerticalOptions = LayoutOptions.End;
                lNoButton.Label.HorizontalOptions = LayoutOptions.Center;

                lJoin = new RxImageButton
                {
                    Padding = (Thickness)Preferences._PaddingSmall,
                    BackgroundColor = RxColors.MOBILE_TAB_COLOR,
                    BorderWidth = 0,
                    BorderRadius = 0,
                    Text = Strings.Participating,
                    TextColor = RxColors.HEADER_TEXT_COLOR,
                    FontFamily = "DIN-Regular",
                    FontSize = RxFonts.FontsizeM,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.End,
                    IconSource = RxImageSource.FromFile("icAdd2.png"),
                    IconHeightRequest = ModelSettings.ScaleUniform(50),
                    IconWidthRequest = ModelSettings.ScaleUniform(50),
                    IconOrientation = XLabs.Enums.ImageOrientation.ImageOnTop,
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                    Command = lOnJoin
                };
                lJoin.Label.VerticalOptions = LayoutOptions.End;
                lJoin.Label.HorizontalOptions = LayoutOptions.Center;

                lMenu = new Grid
                {
                    BackgroundColor = RxColors.HEADER_BKG_COLOR.AddLuminosity(-0.05),
                    Padding = new Thickness(0, 0),
                    HeightRequest = Preferences._MobileTabHeight,
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.End,
                    RowSpacing = 0,
                    ColumnSpacing = 1,
                    RowDefinitions =
                    {
                        new RowDefinition {Height = new GridLength (1, GridUnitType.Auto)},
                    },
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength (1, GridUnitType.Star)},
                        new ColumnDefinition { Width = new GridLength (1, GridUnitType.Star)}
                    }
                    
                };
                lMenu.Children.Add(lNoButton, 0, 0);
                lMenu.Children.Add(lJoin, 1, 0);
            }
            else
            {
                double lMenuBtnSize = ModelSettings.ScaleUniform(38);
                lYesButton = new RxImageButton
                {
                    Padding = (Thickness)Preferences._PaddingSmall,
                    BackgroundColor = Color.Transparent,
                    BorderWidth = 2,
                    BorderRadius = (int)RxFonts.LabelSizeL/2,
                    BorderColor = RxColors.MOBILE_TAB_COLOR,
                    WidthRequest = ModelSettings.ScaleUniform(255),
                    HeightRequest = RxFonts.LabelSizeL,
                    Text = Strings.NotParticipating,
                    TextColor = RxColors.DESKTOP_TEXT_COLOR,
                    FontFamily = "DIN-Medium",
                    FontSize = RxFonts.FontsizeBtnM,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    ButtonColor = RxColors.HEADER_TEXT_COLOR,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    Command = lSkippedCommand
                };
                lYesButton.Label.HorizontalOptions = LayoutOptions.Center;
                lYesButton.Label.VerticalOptions = LayoutOptions.Center;
                lYesButton.Icon.TranslationX = Preferences._Padding;
                lYesButton.CopyIconSettingsToCircleImage();

                lNoButton = new RxImageButton
                {
                    Padding = (Thickness)Preferences._PaddingSmall,
                    BackgroundColor = Color.Transparent,
                    BorderWidth = 2,
                    BorderRadius = (int)RxFonts.LabelSizeL / 2,
                    BorderColor = RxColors.MOBILE_TAB_COLOR,
                    WidthRequest = ModelSettings.ScaleUniform(255),
                    HeightRequest = RxFonts.LabelSizeL,
                    Text = Strings.AskLater,
                    TextColor = RxColors.DESKTOP_TEXT_COLOR,
                    FontFamily = "DIN-Medium",
                    FontSize = RxFonts.FontsizeBtnM,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    ButtonColor = RxColors.HEADER_TEXT_COLOR,
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.Center,
                    Command = lOnCancel
                };
                lNoButton.Label.HorizontalOptions = LayoutOptions.Center;
                lNoButton.Label.
                VerticalOptions = LayoutOptions.Center;
                lNoButton.Icon.TranslationX = Preferences._Padding;
                lNoButton.CopyIconSettingsToCircleImage();

                lJoin = new RxImageButton
                {
                    Padding = (Thickness)Preferences._PaddingSmall,
                    BackgroundColor = Color.Transparent,
                    BorderWidth = 2,
                    BorderRadius = (int)RxFonts.LabelSizeL / 2,
                    BorderColor = RxColors.MOBILE_TAB_COLOR,
                    WidthRequest = ModelSettings.ScaleUniform(255),
                    HeightRequest = RxFonts.LabelSizeL,
                    Text = Strings.Participating,
                    TextColor = RxColors.HEADER_TEXT_COLOR,
                    FontFamily = "DIN-Medium",
                    FontSize = RxFonts.FontsizeBtnM,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    ButtonColor = RxColors.HEADER_BKG_COLOR,
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.Center,
                    Command = lOnJoin
                };
                lJoin.Label.HorizontalOptions = LayoutOptions.Center;
                lJoin.Label.VerticalOptions = LayoutOptions.Center;
                lJoin.Icon.TranslationX = Preferences._Padding;
                lJoin.CopyIconSettingsToCircleImage();

                lMenu = new Grid
                {
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                    RowSpacing = 0,
                    ColumnSpacing = 1,
                    RowDefinitions =
                    {
                        new RowDefinition {Height = new GridLength (1, GridUnitType.Auto)},
                    },
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength (1, GridUnitType.Star)},
                        new ColumnDefinition { Width = new GridLength (1, GridUnitType.Star)},
                        new ColumnDefinition { Width = new GridLength (1, GridUnitType.Star)}
                    }
                };
                lMenu.Children.Add(lNoButton, 0, 0);
                lMenu.Children.Add(lJoin, 2, 0);
            }
            mAskToParticipate = new ContentView
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                Content = new StackLayout
                {
                    VerticalOptions = LayoutOptions.Fill,
                    BackgroundColor = RxColors.DESKTOP_WINDOW1_COLOR,
                    Padding = (Thickness)0,
                    Spacing = 0,
                    Children =
                    {
                        ParticipationWebview,
                        lMenu
                    }
                }
            };

        }
        private void CreateTaskListView()
        {
            RxImageButton lSignOffButton, lCreateResearchButton;
            Command lOnPull = new Command((o) =>
            {
                ScreensaverPage.Touch();
                Refresh(true);
                if (mTaskView != null) mTaskView.IsRefreshing = false;
            });

            Command lCreateResearchCommand = new Command(async (o) => 
            {
                ScreensaverPage.Block();
                if (Preferences.IsPhone) await Navigation.PushAsync(new MobileWMEditPage());
                else await Navigation.PushAsync(new RxWMEditPage());
                ScreensaverPage.Unblock();
            });

            Command lOnSignOut = new Command((o) =>
            {
                ScreensaverPage.Block();
                DialogService.Confirm(Strings.SignOut, Strings.SignOffDementiaTasks.Replace("\\n", "\n"), async (pConfirm) => {
                    ScreensaverPage.Unblock();
                    if (pConfirm)
                    {
                        DialogService.ShowLoading(Strings.SignOut);
                        try
                        {
                        await WMService.Instance.WMAccountRegisterDoNotAsk(AccountService.Instance.Account, AccountService.Instance.User);
                        if (RxInitPage.mThis._MijnDagPage != null)
                        {
                            RxInitPage.mThis._MijnDagPage.DisableWM();
                            RxInitPage.mThis._MijnDagPage.GotoMijnDag();
                        }
                        if (RxInitPage.mThis._MobileMainPage != null) await Navigation.PopAsync();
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

            Command lNewResearches = new Command((o) =>
            {
                ScreensaverPage.Touch();
                if (mAskLaterSubscriptionList.Count > 0)
                {
                    mAskLaterIndex = 0;
                    Refresh(false);
                }
            });

            RefreshList = new RxImageButton
            {
                TranslationX = -Preferences._PaddingLarge,
                BackgroundColor = Color.Transparent,
                Source = RxImageSource.FromFile("DskBtnRefresh"),
                WidthRequest = RxFonts.LabelSizeMPlus,
                HeightRequest = RxFonts.LabelSizeMPlus,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
                Command = lOnPull
            };

            mTaskViewTitle = new Label
            {
                TranslationX = Preferences._PaddingLarge,
                Text = Strings.DementiaTasks,
                TextColor = RxColors.HEADER_TEXT_COLOR,
                FontFamily = "DIN-Medium",
                FontSize = (double)RxFonts.FontsizeL,
                HeightRequest = RxFonts.LabelSizeXL,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Start,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            

            Label lWarning = new Label { BackgroundColor = Color.Red, Text = Strings.WMNoInvitesMsg, TextColor = RxColors.HEADER_TEXT_COLOR, FontFamily = "DIN-Medium", FontSize = (double)RxFonts.FontsizeMPlus, VerticalTextAlignment = TextAlignment.Center, HorizontalTextAlignment = TextAlignment.Start, HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.Center };
            mWarningView = new ContentView
            {
                Opacity = 0.7,
                BackgroundColor = Color.Red,
                Padding = (Thickness)Preferences._Padding,
                Content = lWarning,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.End,
                IsVisible = false
            };

            mTaskView = new ListView(ListViewCachingStrategy.RecycleElement)
            {
                BackgroundColor = Color.Transparent,
                SeparatorColor = RxColors.PHOTO_DESKTOP2_BKG_COLOR,
                ItemsSource = mTaskList,
                ItemTemplate = new DataTemplate(typeof(TaskCell)),
                SeparatorVisibility = SeparatorVisibility.Default,
                HasUnevenRows = true,
                RefreshCommand = lOnPull,
                IsPullToRefreshEnabled = true,
            };
            mTaskView.ItemSelected += OnSelection;
            mTaskView.ItemAppearing += OnItemAppearing;
            Grid lConfirmation;
            if (Preferences.IsPhone)
            {
                mUserTaskView = new Grid
                {
                    Padding = (Thickness)0,
                    RowSpacing = 0,
                    ColumnSpacing = 0,
                    BackgroundColor = RxColors.DESKTOP_WINDOW2_COLOR,
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    RowDefinitions =
                    {
                        new RowDefinition {Height = new GridLength (RxFonts.LabelSizeMPlus, GridUnitType.Absolute)},
                        new RowDefinition {Height = new GridLength (RxFonts.LabelSizeMPlus, GridUnitType.Absolute)},
                        new RowDefinition {Height = new GridLength (RxFonts.LabelSizeMPlus, GridUnitType.Star)},
                        new RowDefinition {Height = new GridLength (Preferences._MobileTabHeight, GridUnitType.Absolute)}
                    },
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength (3, GridUnitType.Star)},
                        new ColumnDefinition { Width = new GridLength (12, GridUnitType.Star)},
                        new ColumnDefinition { Width = new GridLength (5, GridUnitType.Star)}
                    }
                };
                lConfirmation = new Grid
                {
                    BackgroundColor = Preferences.IsPhone ? RxColors.HEADER_BKG_COLOR.AddLuminosity(-0.05) : RxColors.DESKTOP_WINDOW1_COLOR,
                    HeightRequest = Preferences._MobileHeaderHeight,
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                    RowSpacing = 0,
                    ColumnSpacing = 1,
                    RowDefinitions =
                    {
                        new RowDefinition {Height = new GridLength (1, GridUnitType.Auto)},
                    },
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength (1, GridUnitType.Star)},
                        new ColumnDefinition { Width = new GridLength (1, GridUnitType.Star)}
                    }
                };
                lSignOffButton = new RxImageButton
                {
                    Padding = (Thickness)Preferences._PaddingSmall,
                    BackgroundColor = RxColors.MOBILE_TAB_COLOR,
                    BorderWidth = 0,
                    BorderRadius = 0,
                    Text = Strings.SignOut,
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
                    Command = lOnSignOut
                };
                lSignOffButton.Label.VerticalOptions = LayoutOptions.End;
                lSignOffButton.Label.HorizontalOptions = LayoutOptions.Center;

                mNewResearches = new RxImageButton
                {
                    Padding = (Thickness)Preferences._PaddingSmall,
                    BackgroundColor = RxColors.MOBILE_TAB_COLOR,
                    BorderWidth = 0,
                    BorderRadius = 0,
                    Text = Strings.SignOut,
                    TextColor = RxColors.HEADER_TEXT_COLOR,
                    FontFamily = "DIN-Regular",
                    FontSize = RxFonts.FontsizeM,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.End,
                    IconSource = RxImageSource.FromFile("icAdd2.png"),
                    IconHeightRequest = ModelSettings.ScaleUniform(50),
                    IconWidthRequest = ModelSettings.ScaleUniform(50),
                    IconOrientation = XLabs.Enums.ImageOrientation.ImageOnTop,
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                    Command = lNewResearches
                };
                mNewResearches.Label.VerticalOptions = LayoutOptions.End;
                mNewResearches.Label.HorizontalOptions = LayoutOptions.Center;

                lCreateResearchButton = new RxImageButton
                {
                    Padding = (Thickness)Preferences._PaddingSmall,
                    BackgroundColor = RxColors.MOBILE_TAB_COLOR,
                    BorderWidth = 0,
                    BorderRadius = 0,
                    Text = Strings.SetTaskFiler,
                    TextColor = RxColors.HEADER_TEXT_COLOR,
                    FontFamily = "DIN-Regular",
                    FontSize = RxFonts.FontsizeM,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.End,
                    IconSource = RxImageSource.FromFile("icEdit.png"),
                    IconHeightRequest = ModelSettings.ScaleUniform(50),
                    IconWidthRequest = ModelSettings.ScaleUniform(50),
                    IconOrientation = XLabs.Enums.ImageOrientation.ImageOnTop,
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                    Command = lCreateResearchCommand
                };
                lCreateResearchButton.Label.VerticalOptions = LayoutOptions.End;
                lCreateResearchButton.Label.HorizontalOptions = LayoutOptions.Center;

                lConfirmation.Children.Add(mNewResearches, 0, 0);
                lConfirmation.Children.Add(lCreateResearchButton, 1, 0);
                RefreshList.TranslationY = -Preferences._PaddingLarge;
            }
            else
            {
                mUserTaskView = new Grid
                {
                    Padding = (Thickness)0,
                    RowSpacing = 0,
                    ColumnSpacing = 0,
                    BackgroundColor = RxColors.DESKTOP_WINDOW2_COLOR,
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                    RowDefinitions =
                    {
                        new RowDefinition {Height = new GridLength (RxFonts.LabelSizeMPlus, GridUnitType.Absolute)},
                        new RowDefinition {Height = new GridLength (RxFonts.LabelSizeM, GridUnitType.Absolute)},
                        new RowDefinition {Height = new GridLength (1, GridUnitType.Star)},
                        new RowDefinition {Height = new GridLength (RxFonts.LabelSizeL+Preferences._Padding, GridUnitType.Absolute)}
                    },
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength (2, GridUnitType.Star)},
                        new ColumnDefinition { Width = new GridLength (10, GridUnitType.Star)},
                        new ColumnDefinition { Width = new GridLength (4, GridUnitType.Star)}
                    }
                };
                lConfirmation = new Grid
                {
                    BackgroundColor = Preferences.IsPhone ? RxColors.HEADER_BKG_COLOR.AddLuminosity(-0.05) : RxColors.DESKTOP_WINDOW1_COLOR,
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                    RowSpacing = 0,
                    ColumnSpacing = 1,
                    RowDefinitions =
                    {
                        new RowDefinition {Height = new GridLength (1, GridUnitType.Auto)},
                    },
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength (1, GridUnitType.Star)},
                        new ColumnDefinition { Width = new GridLength (1, GridUnitType.Star)},
                        new ColumnDefinition { Width = new GridLength (1, GridUnitType.Star)}
                    }
                };

                double lBtnIconSize = ModelSettings.ScaleUniform(38);
                lSignOffButton = new RxImageButton
                {
                    Padding = (Thickness)Preferences._PaddingSmall,
                    BackgroundColor = Color.Transparent,
                    BorderWidth = 2,
                    BorderRadius = (int)RxFonts.LabelSizeL / 2,
                    BorderColor = RxColors.MOBILE_TAB_COLOR,
                    WidthRequest = ModelSettings.ScaleUniform(255),
                    HeightRequest = RxFonts.LabelSizeL,
                    Text = Strings.SignOut,
                    TextColor = RxColors.DESKTOP_TEXT_COLOR,
                    FontFamily = "DIN-Medium",
                    FontSize = RxFonts.FontsizeBtnM,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    IconSource = RxImageSource.FromFile("icremove2"),
                    IconHeightRequest = lBtnIconSize,
                    IconWidthRequest = lBtnIconSize,
                    IconOrientation = XLabs.Enums.ImageOrientation.ImageToLeft,
                    CircleSource = RxImageSource.FromFile("tabbkg.png"),
                    ButtonColor = RxColors.HEADER_TEXT_COLOR,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    Command = lOnSignOut
                };

                mNewResearches = new RxImageButton
                {
                    Padding = (Thickness)Preferences._PaddingSmall,
                    BackgroundColor = Color.Transparent,
                    BorderWidth = 2,
                    BorderRadius = (int)RxFonts.LabelSizeL / 2,
                    BorderColor = RxColors.MOBILE_TAB_COLOR,
                    WidthRequest = ModelSettings.ScaleUniform(330),
                    HeightRequest = RxFonts.LabelSizeL,
                    Text = Strings.SignOut,
                    TextColor = RxColors.DESKTOP_TEXT_COLOR,
                    FontFamily = "DIN-Medium",
                    FontSize = RxFonts.FontsizeBtnM,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    IconSource = RxImageSource.FromFile("icAdd2"),
                    IconHeightRequest = lBtnIconSize,
                    IconWidthRequest = lBtnIconSize,
                    IconOrientation = XLabs.Enums.ImageOrientation.ImageToLeft,
                    CircleSource = RxImageSource.FromFile("tabbkg.png"),
                    ButtonColor = RxColors.HEADER_TEXT_COLOR,
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.Center,
                    Command = lNewResearches
                };
                mNewResearches.Label.TranslationX = Preferences._Padding;
                mNewResearches.Label.HorizontalOptions = LayoutOptions.Center;
                mNewResearches.Label.VerticalOptions = LayoutOptions.Center;
                mNewResearches.Icon.TranslationX = Preferences._Padding;
                mNewResearches.CopyIconSettingsToCircleImage();

                lCreateResearchButton = new RxImageButton
                {
                    Padding = (Thickness)Preferences._PaddingSmall,
                    BackgroundColor = Color.Transparent,
                    BorderWidth = 2,
                    BorderRadius = (int)RxFonts.LabelSizeL / 2,
                    BorderColor = RxColors.MOBILE_TAB_COLOR,
                    WidthRequest = ModelSettings.ScaleUniform(255),
                    HeightRequest = RxFonts.LabelSizeL,
                    Text = Strings.SetTaskFiler,
                    TextColor = RxColors.DESKTOP_TEXT_COLOR,
                    FontFamily = "DIN-Medium",
                    FontSize = RxFonts.FontsizeBtnM,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    IconSource = RxImageSource.FromFile("icEdit.png"),
                    IconHeightRequest = lBtnIconSize,
                    IconWidthRequest = lBtnIconSize,
                    IconOrientation = XLabs.Enums.ImageOrientation.ImageToLeft,
                    CircleSource = RxImageSource.FromFile("tabbkg.png"),
                    ButtonColor = RxColors.HEADER_TEXT_COLOR,
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.End,
                    Command = lCreateResearchCommand
                };
                lCreateResearchButton.Label.HorizontalOptions = LayoutOptions.Center;
                lCreateResearchButton.Label.VerticalOptions = LayoutOptions.Center;
                lCreateResearchButton.Icon.TranslationX = Preferences._Padding;
                lCreateResearchButton.CopyIconSettingsToCircleImage();

                lConfirmation.Children.Add(mNewResearches, 0, 2, 0, 1);
                lConfirmation.Children.Add(lCreateResearchButton, 2, 0);
            }

            mUserTaskView.Children.Add(new ContentView { BackgroundColor = RxColors.TABLE_ROW0_COLOR}, 0, 1, 2, 3);
            mUserTaskView.Children.Add(new ContentView { BackgroundColor = RxColors.HEADER_TEXT_COLOR }, 1, 2, 2, 3);
            mUserTaskView.Children.Add(new ContentView { BackgroundColor = RxColors.TABLE_ROW0_COLOR}, 2, 3, 2, 3);
            mUserTaskView.Children.Add(new ContentView { BackgroundColor = RxColors.HEADER_BKG_COLOR }, 0, 3, 0, 2);
            mUserTaskView.Children.Add(mTaskViewTitle, 0, 3, 0, 1);
            mUserTaskView.Children.Add(new Label { FontFamily = "DIN-Regular", FontSize = (double)(Preferences.IsPhone ? RxFonts.FontsizeM : RxFonts.FontsizeMPlus), VerticalTextAlignment = TextAlignment.Center, HorizontalTextAlignment = TextAlignment.Center, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.Center, LineBreakMode = LineBreakMode.WordWrap, TextColor = RxColors.HEADER_TEXT_COLOR, Text = Strings.WMTimeRemainShort }, 0, 1);
            mUserTaskView.Children.Add(new Label { FontFamily = "DIN-Regular", FontSize = (double)(Preferences.IsPhone ? RxFonts.FontsizeM : RxFonts.FontsizeMPlus), VerticalTextAlignment = TextAlignment.Center, HorizontalTextAlignment = TextAlignment.Center, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.Center, LineBreakMode = LineBreakMode.WordWrap, TextColor = RxColors.HEADER_TEXT_COLOR, Text = "Taak" }, 1, 1);
            mUserTaskView.Children.Add(new Label { FontFamily = "DIN-Regular", FontSize = (double)(Preferences.IsPhone ? RxFonts.FontsizeM : RxFonts.FontsizeMPlus), VerticalTextAlignment = TextAlignment.Center, HorizontalTextAlignment = TextAlignment.Center, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.Center, LineBreakMode = LineBreakMode.WordWrap, TextColor = RxColors.HEADER_TEXT_COLOR, Text = "Onderzoek" }, 2, 1);
            mUserTaskView.Children.Add(RefreshList, 2, 3, 0, 2);
            mUserTaskView.Children.Add(mTaskView, 0, 3, 2, 3);
            mUserTaskView.Children.Add(mWarningView, 0, 3, 2, 3);
            mUserTaskView.Children.Add(lConfirmation, 0, 3, 3, 4);
        }


        private void OnSelection(object sender, SelectedItemChangedEventArgs e)
        {
            var item = e.SelectedItem as TaskViewModel;
            var listView = (ListView)sender;
            if (listView != null)
                listView.SelectedItem = null;
            if (item == null || item.UserTask == null) return;
            ScreensaverPage.Touch();
            if (App.Instance.CheckInternet())
            {
                if (item.UserTask.Cancelled)
                {
                    DialogService.Alert(Strings.WMTitle, string.Format(Strings.WMExpiredMsg, item.UserTask.CreateDate.ToString("D", ModelData.Culture)));
                }
                else if (item.UserTask.IsCompleted)
                {
                    if (item.UserTask.GetRealEndTime() > DateTime.Now)
                    {
                        DialogService.Alert(Strings.WMTitle, string.Format(Strings.WMExpiredMsg, item.UserTask.GetRealEndTime().ToString("D", ModelData.Culture)));
                    }
                    else
                    {
                        DialogService.Alert(Strings.WMTitle, Strings.WMCompletedMsg);
                    }
                }
                else if (item.UserTask.IsDummyTask)
                {
                    DialogService.Alert(Strings.WMTitle, Strings.WMDummy);
                }
                else
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        DateTime lEndTime = item.UserTask.GetRealEndTime();
                        if (lEndTime < DateTime.Now)
                        {
                            DialogService.Alert(Strings.WMTitle, Strings.WMVerlopen);
                        }
                        else if (WMService.Instance._EnablePopupTaskWindow)
                        {
                            await RxInitPage.mThis.OpenTaskWindow(item.UserTask);
                        }
                    });
                }
            }
        }

        private void OnItemAppearing(object sender, ItemVisibilityEventArgs a)
        {
            Console.WriteLine("What item appears.. OnscrollRequested, force a scrollto..");
        }

        private void CreateDontAskJoin()
        {
            Command lAllesCommand = new Command((o) => { });
            RxImageButton lAlles;
            if (Preferences.IsPhone)
            {
                lAlles = new RxImageButton
                {
                    Padding = (Thickness)Preferences._PaddingSmall,
                    BackgroundColor = RxColors.MOBILE_TAB_COLOR,
                    BorderWidth = 0,
                    BorderRadius = 0,
                    Text = Strings.Aanmelden,
                    TextColor = RxColors.HEADER_TEXT_COLOR,
                    FontFamily = "DIN-Regular",
                    FontSize = RxFonts.FontsizeM,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.End,
                    IconSource = RxImageSource.FromFile("icAlles"),
                    IconHeightRequest = ModelSettings.ScaleUniform(50),
                    IconWidthRequest = ModelSettings.ScaleUniform(50),
                    IconOrientation = XLabs.Enums.ImageOrientation.ImageOnTop,
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                    Command = lAllesCommand
                };
                lAlles.Label.VerticalOptions = LayoutOptions.End;
                lAlles.Label.HorizontalOptions = LayoutOptions.Center;
            }
            else
            {
                double lActBtnIconSize = ModelSettings.ScaleUniform(38);
                lAlles = new RxImageButton
                {
                    Padding = (Thickness)Preferences._PaddingSmall,
                    BackgroundColor = Color.Transparent,
                    BorderWidth = 2,
                    BorderRadius = (int)RxFonts.LabelSizeL / 2,
                    BorderColor = RxColors.MOBILE_TAB_COLOR,
                    WidthRequest = ModelSettings.ScaleUniform(255),
                    HeightRequest = RxFonts.LabelSizeL,
                    Text = Strings.Aanmelden,
                    TextColor = RxColors.DESKTOP_TEXT_COLOR,
                    FontFamily = "DIN-Medium",
                    FontSize = RxFonts.FontsizeBtnM,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    IconSource = RxImageSource.FromFile("icAlles"),
                    IconHeightRequest = lActBtnIconSize,
                    IconWidthRequest = lActBtnIconSize,
                    IconOrientation = XLabs.Enums.ImageOrientation.ImageToLeft,
                    ButtonColor = RxColors.HEADER_TEXT_COLOR,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    Command = lAllesCommand
                };
                lAlles.Label.HorizontalOptions = LayoutOptions.Center;
                lAlles.Label.VerticalOptions = LayoutOptions.Center;
                lAlles.Icon.TranslationX = Preferences._Padding;
            }

            WebView lWebview = new WebView
            {
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                Source = Preferences.StandardWMURL + "dementiawmrejoin.html",
                WidthRequest = Preferences._ScreenWidth,
                HeightRequest = Preferences._ScreenHeight - Preferences._MobileHeaderHeight - Preferences._MobileTabHeight * 2
            };
            Grid lMenu = new Grid
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                RowSpacing = 0,
                ColumnSpacing = 1,
                RowDefinitions =
                    {
                        new RowDefinition {Height = new GridLength (1, GridUnitType.Auto)},
                    },
                ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength (1, GridUnitType.Star)},
                        new ColumnDefinition { Width = new GridLength (1, GridUnitType.Star)},
                        new ColumnDefinition { Width = new GridLength (1, GridUnitType.Star)}
                    }
            };
            lMenu.Children.Add(lAlles, 2, 0);
            mDoNotAskJoin = new ContentView
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                Content = new StackLayout
                {
                    VerticalOptions = LayoutOptions.Fill,
                    BackgroundColor = RxColors.DESKTOP_WINDOW1_COLOR,
                    Padding = (Thickness)0,
                    Children =
                    {
                        lWebview,
                        lMenu
                    }
                }
            };
        }
        
        
        private void OnSubscriptionNew(object sender, EventArgs e)
        {
            Refresh(true);
        }
        public void Refresh(bool pForce = false)
        {
            if (IsRefreshing || AccountService.Instance.User == null) return;
            IsRefreshing = true;
            if ((DateTime.Now - mRefreshTime).TotalSeconds > 3600) pForce = true;

            if (mTaskView == null)
            {
                CreateView();
            }
            Device.BeginInvokeOnMainThread(async () => 
            {
                if (pForce)
                {
                    DialogService.ShowLoading(string.Empty);
                    await GetNewResearches();
                    await WMService.Instance.HandleUserTasks();
                }
                if (string.IsNullOrEmpty(AccountService.Instance.User.WMUserid) || AccountService.Instance.User.WMUserid == Preferences._WMUserIdAskLater)
                {
                    App.Instance.AppTimer -= OnUserTaskTimerTick;
                    if (Content != mAskToJoin)
                    {
                        Content = mAskToJoin;
                    }
                }
                else if (AccountService.Instance.User.WMUserid == Preferences._WMUserIdDoNotAsk)
                {
                    App.Instance.AppTimer -= OnUserTaskTimerTick;
                    if (Content != null)
                    {
                        Content = null;
                    }
                }
                else if (mAskLaterSubscriptionList.Count > 0 && mAskLaterIndex >= 0)
                {
                    App.Instance.AppTimer -= OnUserTaskTimerTick;
                    WMResearch lResearch = null;
                    if (mAskLaterSubscriptionList.Count > mAskLaterIndex && mAskLaterIndex >= 0)
                    {
                        mActiveSubscription = mAskLaterSubscriptionList[mAskLaterIndex];
                    }
                    lResearch = mActiveSubscription.Subscription.Research;
                    if (ParticipationWebview != null) ParticipationWebview.Source = (lResearch != null ? lResearch.Url : Preferences.ResearchUrlNotFoundUrl) + "?cclear=" + DateTime.Now.TimeOfDay.TotalSeconds;
                    if (Content != mAskToParticipate)
                    {
                        Content = mAskToParticipate;
                    }
                }
                else
                {
                    if (Content != mUserTaskView)
                    {
                        Content = mUserTaskView;
                        App.Instance.AppTimer += OnUserTaskTimerTick;
                    }
                }
                if (pForce) mRefreshTime = DateTime.Now;
                if (Content == mUserTaskView)
                {
                    ObservableCollection<TaskViewModel> lCollection = new ObservableCollection<TaskViewModel>();
                    var lArray = await WMService.Instance.GetUserTasks(pForce);
                    foreach (WMUserTask lUserTask in lArray)
                    {
                        if (lUserTask.Subscription != null && lUserTask.Subscription.Research != WMResearch.Default)
                        {
                            lCollection.Add(new TaskViewModel(lUserTask));
                        }
                    }
                    if (mNewResearches != null)
                    {
                        mNewResearches.IsVisible = mAskLaterSubscriptionList.Count > 0;
                        mNewResearches.Text = string.Format(Strings.WMNewMsg, mAskLaterSubscriptionList.Count);
                    }
                    mWarningView.IsVisible = AccountService.Instance.WMUser != null && !AccountService.Instance.WMUser.Participating;
                    mTaskView.ItemsSource = lCollection;
                    mTaskList = lCollection;
                }
                IsRefreshing = false;
                DialogService.HideLoading();
            });
        }
        public void ShowJoin(SubscriptionViewModel pModel, Action<bool> pOnJoin, Action<bool> pOnCancel)
        {
            if (IsRefreshing || AccountService.Instance.User == null || pModel == null || pModel.Subscription == null) return;
            IsRefreshing = true;
            TimeSpan lRefreshSpan = DateTime.Now - mRefreshTime;
            _OnJoin = pOnJoin;
            _OnCancel = pOnCancel;
            mActiveSubscription = pModel;
            if (mTaskView == null)
            {
                CreateView(pModel);
            }

            WMResearch lResearch = null;
            lResearch = pModel.Subscription.Research;
            if (ParticipationWebview != null) ParticipationWebview.Source = (lResearch != null ? lResearch.Url : Preferences.ResearchUrlNotFoundUrl) + "?cclear=" + DateTime.Now.TimeOfDay.TotalSeconds;
            if (Content != mAskToParticipate)
            {
                Content = mAskToParticipate;
            }
        }

        public async Task<bool> GetNewResearches()
        {
            bool lRefresh = false;
            List<WMSubscription> lArray = await WMService.Instance.GetUserSubscriptions(false);
            bool lContainsParticipation = false;
            foreach (WMSubscription lItem in lArray)
            {
                if (lItem.Research.Published || Preferences.AllResearchesEnabled)
                {
                    lContainsParticipation = true;
                    break;
                }
            }
            if (lArray.Count == 0 || !lContainsParticipation)
            {
                await WMService.Instance.JoinOpenSubscription(null);
                lArray = await WMService.Instance.GetUserSubscriptions(false);
            }
            mSubscriptionList.Clear();
            foreach (WMSubscription lItem in lArray)
            {
                if (lItem.Cancelled == false)
                {
                    mSubscriptionList.Add(new SubscriptionViewModel(lItem));
                }
            }
            lRefresh = CheckNewSubscriptionsList();

            return lRefresh;
        }

        private bool CheckNewSubscriptionsList()
        {
            mAskLaterSubscriptionList.Clear();
            mActiveSubscription = null;
            List<string> lIDs = new List<string>();
            foreach (SubscriptionViewModel lItem in mSubscriptionList)
            {
                if (!lItem.Subscription.Participating && !lItem.Subscription.Completed)
                {
                    mAskLaterSubscriptionList.Add(lItem);
                    if (!lItem.Subscription.Completed && !lIDs.Contains(lItem.Subscription.Research.Id) && lItem.Subscription.Research != WMResearch.Default && !lItem.Subscription.AskLater && mAskLaterIndex < 0)
                    {
                        mAskLaterIndex = 0;
                    }
                }
                else
                {
                    if (!lItem.Subscription.Completed)
                    {
                        mActiveSubscription = lItem;
                    }
                }
            }
            mAskLaterSubscriptionList.Sort((t1, t2) =>
            {
                if (t1.Subscription.AskLater)
                {
                    if (t2.Subscription.AskLater) return (t1.Subscription.CreateDate.CompareTo(t2.Subscription.CreateDate));
                    else return 1;
                }
                else
                {
                    if (t2.Subscription.AskLater) return -1;
                    else return t1.Subscription.CreateDate.CompareTo(t2.Subscription.CreateDate);
                }
            });
            return (mAskLaterSubscriptionList.Count > 0);
        }


        private void OnNewUserTask(object sender, RxBoolEventArgs e)
        {
            if (IsVisible) Refresh();
            if (RxInitPage.mThis._MijnDagPage != null) RxInitPage.mThis._MijnDagPage.RefreshDementiaBadge();
        }
        private void OnUserTaskTimerTick(object sender, EventArgs pArgs)
        {
            if (AccountService.Instance.Account == null) return;
            bool lTimerElapsed = false;
            foreach (TaskViewModel lItem in mTaskList)
            {
                if (lItem.TimeLeft != null)
                {
                    lTimerElapsed = lItem.UpdateTimeLeft() || lTimerElapsed;
                }
            }
        }
        public bool IsWindowDoNotAsk { get { return Content == mAskToJoin; } }
        public bool IsWindowAskParticipate { get { return Content == mAskToParticipate; } }
        public bool IsWindowTaskList { get { return Content == mUserTaskView; } }
        public bool IsWindowAskJoin { get { return Content == mAskToJoin; } }

        public void ShowOpenResearchRequests()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
            });
        }
    }
}
