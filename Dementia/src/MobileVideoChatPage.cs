/*
 * Builds and runs a one-to-one video call page: two video panes sit above a bar holding both
 * profile photos, both names and a hang-up button. Unless Preferences._Simulator is set, the
 * constructor also subscribes the page to conference and video events, and it registers a list of
 * named states. When the page appears, the state list restarts at StateInit, which calls Open to
 * authorize, log in, init audio, open the camera and join mConferenceId. SDK events then drive the
 * views and the states: a joined participant gets its remote video registered and the contact pane
 * shown, and remote video states switch between the conference, paused and stopped states. The
 * exit paths (hang-up, a remote deny, a conference error or disconnect, a participant leaving, the
 * error timeout) each check _IsLeaving, then run UnbindNorlaviaViews, LogOut and InternalReturn,
 * which pops the page at most once per appearance.
 */
using System;
using Xamarin.Forms;
using System.Threading.Tasks;
using Dementia.Messenger;
using static Norlavia.NorlaViaCamera;
using System.Diagnostics;
using System.Collections.Generic;
using System.Timers;


namespace Dementia
{
    public class MobileVideoChatPage : MobilePage
    {
        Grid HeaderGrid;
        AbsoluteLayout _Layout;
        /// <summary>
        /// Wraps mViewContact, which starts at Opacity 0; OnParticipantJoined calls Show on it so
        /// the remote pane appears only once someone joins.
        /// </summary>
        RxSafeHideShow mHideShowContact;

        /// <summary>
        /// Replaced by the constructor argument; Open passes it to Conference.Join.
        /// </summary>
        public string mConferenceId = "test";

        //Video list buttons
        RxImageButton _HangupButton;

        //Fields
        NorlaviaVideoView mViewContact;
        /// <summary>
        /// Left pane for the local camera, bound without an id whenever the preview state changes;
        /// mViewContact is the right pane, bound to the remote participant id when remote video
        /// starts.
        /// </summary>
        NorlaviaVideoView mViewUser;
        /// <summary>
        /// This is static, so every instance shares it. The constructor sets it, and
        /// UnbindNorlaviaViews, LogOut and the hang-up command read it.
        /// </summary>
        public static string mContactId = string.Empty;

        MobileContactInfoRow mUserLabel;
        MobileContactInfoRow mContactLabel;
        /// <summary>
        /// Set by the constructor, which reads UniqueId from it straight away, so a null contact
        /// throws there; FullName and Firstname feed the header and the end and error messages.
        /// </summary>
        public User mContact;

        /// <summary>
        /// Built by CreateVideoPage and stacked under the header by Create.
        /// </summary>
        ContentView _VideoPage;
        Command _HangUpCommand;
        /// <summary>
        /// Hidden web views that share grid cells with the two photos; OnImageFail shows one of
        /// them in place of a photo that failed to load.
        /// </summary>
        WebView mUserView;
        WebView mFriendView;
        RxCircleImage lUserImage;
        RxCircleImage lContactImage;
        /// <summary>
        /// Captured in CreateVideoPage; OnImageFail uses them to build the fallback content.
        /// </summary>
        User lUser;
        User lContact;

        public int _BusyDenyCount;
        /// <summary>
        /// OnAppearing and OnDisappearing each clear the other's flag and set their own, so each
        /// body runs once per appear/disappear pair even if the platform calls one twice in a row.
        /// </summary>
        private bool _OnAppearingReEntrancyFlag;
        private bool _OnDisappearingReEntrancyFlag;

        //Create Page
        public MobileVideoChatPage(string pConferenceId, User pContact)
        {
            // mContact must be set before Create, because Create and CreateVideoPage read its
            // FullName and ProfileImage.
            mConferenceId = pConferenceId;
            mContact = pContact;
            mContactId = mContact.UniqueId;
            NavigationPage.SetHasNavigationBar(this, false);

            // Create runs before any handler is attached, so the views and mHideShowContact that
            // the handlers touch already exist.
            Create();

            //Check if preferences simulator
            if (Preferences._Simulator == false)
            {
                // Every handler attached here must also be removed in UnbindNorlaviaViews. The SDK
                // singleton outlives the page and would otherwise keep calling into it.
                NorlaviaService.Instance.Conference.ParticipantJoined += OnParticipantJoined;
                NorlaviaService.Instance.Conference.ParticipantLeft += OnParticipantLeft;
                NorlaviaService.Instance.Conference.ConferenceStateChanged += OnConferenceStateChanged;

                NorlaviaService.Instance.Conference.VideoController.RemoteVideoStateChanged += OnRemoteVideoStateChanged;
                NorlaviaService.Instance.Conference.VideoController.CameraStateChanged += OnCameraStateChanged;
                NorlaviaService.Instance.Conference.VideoController.VideoPreviewStateChanged += OnVideoPreviewStateChanged;
                NorlaviaService.Instance.Conference.VideoController.VideoTransmitStateChanged += OnVideoTransmitStateChanged;
            }

            //Activate statemachine
            InitStates();
        }

        public void Create()
        {
            // Height left under the page banner, e.g. a screen height of 800 with a banner of 100
            // gives 700 for the header and video page together.
            double lScreenHeight = Preferences.ScreenHeight - Preferences._PageBannerHeight;
            double lScreenWidth = Preferences.ScreenWidth;

            HeaderGrid = new MobileChatHeader{ Title = Strings.VideochatWith, Subtitle = mContact.FullName, BackButtonVisible = false };

            // CreateVideoPage must run first: it sets _VideoPage, which the StackLayout below
            // takes as its second child.
            CreateVideoPage(lScreenWidth, lScreenHeight);

            StackLayout lLayout = new StackLayout
            {
                Spacing = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions   = LayoutOptions.FillAndExpand,
                BackgroundColor   = RxColors.DESKTOP_BKG_COLOR,
                Children = { HeaderGrid, _VideoPage },
            };

            Content = lLayout;
        }

        public void CreateVideoPage(double pWidth, double pHeight)
        {
            // If either user is missing, nothing is built and _Layout, _HangupButton and the views
            // stay null; OnBackButtonPressed and the hang-up command check _HangupButton for null
            // before using it.
            lUser    = AccountService.Instance.User;
            lContact = mContact;

            if (lUser == null || lContact == null)
            {
                Console.WriteLine("Error: No user or contact found!");
                return;
            }

            //Layout
            _Layout = new AbsoluteLayout
            {
                WidthRequest       = pWidth,
                HeightRequest      = pHeight,
                BackgroundColor    = RxColors.DESKTOP_BKG_COLOR,
            };


            double lMargin = Preferences._PaddingXXSmall;
            // Two panes plus a gap of two margins fill the width, and each pane is 1.775 times as
            // tall as wide; with pWidth 400 and margin 2, lWidth is 198 and lHeight 351.45, the
            // user pane covers x 0 to 198 and the contact pane x 202 to 400.
            double lWidth  = pWidth / 2 - lMargin;
            double lHeight = lWidth * 1.775;

            if (Preferences._Simulator == false)
            {
                //Create two layout placeholders for the videoview images.
                mViewContact = new NorlaviaVideoView
                {
                    WidthRequest   = lWidth,
                    HeightRequest  = lHeight,
                    Opacity        = 0
                };

                mViewUser = new NorlaviaVideoView
                {
                    WidthRequest  = lWidth,
                    HeightRequest = lHeight,
                };

                // With AbsoluteLayoutFlags.None the bounds are absolute device units rather than
                // proportions of the layout.
                AbsoluteLayout.SetLayoutFlags(mViewUser, AbsoluteLayoutFlags.None);
                AbsoluteLayout.SetLayoutBounds(mViewUser, new Rectangle(0, 0, lWidth, lHeight));
                AbsoluteLayout.SetLayoutFlags(mViewContact, AbsoluteLayoutFlags.None);
                AbsoluteLayout.SetLayoutBounds(mViewContact, new Rectangle(lWidth + lMargin * 2, 0, lWidth, lHeight));
                _Layout.Children.Add(mViewUser);
                _Layout.Children.Add(mViewContact);
            }
            else
            {
                //Create colored placeholders
                ContentView c1 = new ContentView { WidthRequest = lWidth, HeightRequest = lHeight, BackgroundColor = RxColors.DESKTOP_WINDOW1_COLOR, Padding = new Thickness(0, 0) };
                ContentView c2 = new ContentView { WidthRequest = lWidth, HeightRequest = lHeight, BackgroundColor = RxColors.DESKTOP_WINDOW3_COLOR, Padding = new Thickness(0, 0) };

                AbsoluteLayout.SetLayoutFlags(c1, AbsoluteLayoutFlags.None);
                AbsoluteLayout.SetLayoutBounds(c1, new Rectangle(0, 0, lWidth, lHeight));

                AbsoluteLayout.SetLayoutFlags(c2, AbsoluteLayoutFlags.None);
                AbsoluteLayout.SetLayoutBounds(c2, new Rectangle(lWidth + lMargin * 2, 0, lWidth, lHeight));

                _Layout.Children.Add(c1);
                _Layout.Children.Add(c2);

            }

            mHideShowContact = new RxSafeHideShow("NorlaviaViewContact", mViewContact, 500, 500);

            // The bar below the panes gets whatever height remains: with pHeight 700 and lHeight
            // 351.45 it is 348.55.
            double lTopbarHeight = lHeight;
            double lPadding = ModelSettings.ScaleUniform(16);
            double lHeightFriends = pHeight - lTopbarHeight;

            // Photos and the hang-up button are sized through ModelSettings.ScaleUniform, so they
            // scale with the screen.
            double lStateImageHeight = ModelSettings.ScaleUniform(116);
            double lUserImageHeight = ModelSettings.ScaleUniform(182);

            //Userphoto1
            lUserImage = new RxCircleImage
            {
                TranslationY = lPadding,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,

                HeightRequest = lUserImageHeight,
                WidthRequest = lUserImageHeight,

                Source = lUser.ProfileImage,
                Aspect = Aspect.AspectFill,
                OnImageFail = new RxObjectChangedHandler(OnImageFail)
            };

            //Userphoto2
            lContactImage = new RxCircleImage
            {
                TranslationY = lPadding,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,

                HeightRequest = lUserImageHeight,
                WidthRequest = lUserImageHeight,

                Source = lContact.ProfileImage,
                Aspect = Aspect.AspectFill,
                OnImageFail = new RxObjectChangedHandler(OnImageFail)
            };

            //Fail
            mUserView = new WebView
            {
                TranslationY = lPadding,
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,

                HeightRequest = lUserImageHeight,
                WidthRequest = lUserImageHeight,
                IsVisible = false
            };

            //Fail
            mFriendView = new WebView
            {
                TranslationY = lPadding,
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,

                HeightRequest = lUserImageHeight,
                WidthRequest = lUserImageHeight,
                IsVisible = false
            };

            //mStateImage1
            RxLabel lStateText1 = new RxLabel
            {
                TranslationY = lPadding + lUserImageHeight + Preferences._PaddingLarge,
                Text = lUser.FullName,
                TextColor = RxColors.DESKTOP_TEXT_COLOR,
                FontFamily = "DIN-Medium",
                FontSize = RxFonts.FontsizeL,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Start,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Start,
                LineBreakMode = LineBreakMode.WordWrap,
            };

            //mStateImage2
            RxLabel lStateText2 = new RxLabel
            {
                TranslationY = lPadding + lUserImageHeight + Preferences._PaddingLarge,
                Text = lContact.FullName,
                TextColor = RxColors.DESKTOP_TEXT_COLOR,
                FontFamily = "DIN-Medium",
                FontSize = RxFonts.FontsizeL,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Start,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Start,
                LineBreakMode = LineBreakMode.WordWrap,
            };

            //Hangup
            _HangupButton = new RxImageButton
            {
                TranslationY = lPadding + (lUserImageHeight - lStateImageHeight) * 0.5,
                Source = RxImageSource.FromFile("ContactHang"),
                HeightRequest = lStateImageHeight,
                WidthRequest = lStateImageHeight,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.Start,
                Command = new Command(async (o) =>
                {
                    // The press animation runs before the deny is sent, so the button shrinks to
                    // 0.95 and springs back within 100 ms.
                    ScreensaverPage.Touch();
                    if (_HangupButton != null)
                    {
                        await _HangupButton.ScaleTo(0.95, 50, Easing.CubicOut);
                        await _HangupButton.ScaleTo(1, 50, Easing.CubicIn);
                    }

                    // Tells the contact the call is refused, carrying RxVideoCallPage._GUIDStr as
                    // "guid"; Return then runs the local leave sequence.
                    RxNotificationCMD lHangupCmd = new RxNotificationCMD("deny", RxNotificationHub.GetUniqueUserID(), mContactId);
                    lHangupCmd.Set("guid", RxVideoCallPage._GUIDStr);
                    RxNotificationHub.SendCmd(lHangupCmd);

                    Return("_HangupButton pressed");
                })
            };

            //Create the top part of the video-page
            Grid MessageBarLayout = new Grid
            {
                WidthRequest = pWidth,
                HeightRequest = lHeightFriends,
                BackgroundColor = RxColors.DESKTOP_WINDOW2_COLOR,
                ColumnSpacing = Preferences._Padding,
                RowSpacing = Preferences._Padding,

                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
            };
            MessageBarLayout.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) });
            // Star widths split the width after spacing in the ratio 284:72:284, so each photo
            // column gets 284/640 (about 44%) and the middle column 72/640 (about 11%).
            MessageBarLayout.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(284, GridUnitType.Star) });
            MessageBarLayout.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(72, GridUnitType.Star) });
            MessageBarLayout.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(284, GridUnitType.Star) });

            // Photo, fallback web view and name stack in one cell; only one of photo or web view
            // is visible at a time.
            MessageBarLayout.Children.Add(lUserImage,0, 0);
            MessageBarLayout.Children.Add(mUserView, 0, 0);
            MessageBarLayout.Children.Add(lStateText1, 0, 0);
            MessageBarLayout.Children.Add(lContactImage, 2, 0);
            MessageBarLayout.Children.Add(mFriendView, 2, 0);
            MessageBarLayout.Children.Add(lStateText2, 2, 0);

            // The button spans columns 0 to 3 of row 0 and is centered horizontally, which puts it
            // over the middle column between the photos.
            MessageBarLayout.Children.Add(_HangupButton, 0, 3, 0, 1);

            AbsoluteLayout.SetLayoutFlags(MessageBarLayout, AbsoluteLayoutFlags.None);
            // Placed directly under the video panes, at y equal to the pane height.
            AbsoluteLayout.SetLayoutBounds(MessageBarLayout, new Rectangle(0, lTopbarHeight, pWidth, lHeightFriends));

            _Layout.Children.Add(MessageBarLayout);

            //Create the main video layout
            ContentView lVideoPage = new ContentView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,

                WidthRequest = pWidth,
                HeightRequest = pHeight,

                Content = _Layout
            };

            _VideoPage = lVideoPage;
        }

        //Unbind videoviews
        public void UnbindNorlaviaViews()
        {
            // Removes exactly the handlers the constructor attached, under the same simulator
            // check.
            if (!Preferences._Simulator)
            {
                NorlaviaService.Instance.Conference.ParticipantJoined -= OnParticipantJoined;
                NorlaviaService.Instance.Conference.ParticipantLeft -= OnParticipantLeft;
                NorlaviaService.Instance.Conference.ConferenceStateChanged -= OnConferenceStateChanged;

                NorlaviaService.Instance.Conference.VideoController.RemoteVideoStateChanged -= OnRemoteVideoStateChanged;
                NorlaviaService.Instance.Conference.VideoController.CameraStateChanged -= OnCameraStateChanged;
                NorlaviaService.Instance.Conference.VideoController.VideoPreviewStateChanged -= OnVideoPreviewStateChanged;
                NorlaviaService.Instance.Conference.VideoController.VideoTransmitStateChanged -= OnVideoTransmitStateChanged;

                //Check if true
                if (mViewContact != null)
                {
                    System.Console.WriteLine("UnbindNorlaviaViews:Contact unbind");
                    // Unbinds the remote pane using the static mContactId, the id of the contact
                    // this page was opened for.
                    mViewContact.Unbind(mContactId);
                    mViewContact.ParticipantUnbinded += obj =>
                    {
                        return;
                    };

                    System.Console.WriteLine("UnbindNorlaviaViews:Contact visible");
                    mViewContact.IsVisible = false;

                    System.Console.WriteLine("UnbindNorlaviaViews:Contact remove");
                    _Layout.Children.Remove(this.mViewContact);
                }

                //Check if true
                if (mViewUser != null)
                {
                    System.Console.WriteLine("UnbindNorlaviaViews:USER unbind");
                    // The local pane is unbound without an id, mirroring its Bind call in
                    // OnVideoPreviewStateChanged.
                    mViewUser.Unbind();

                    System.Console.WriteLine("UnbindNorlaviaViews:USER visible");
                    mViewUser.IsVisible = false;

                    System.Console.WriteLine("UnbindNorlaviaViews:USER remove");
                    _Layout.Children.Remove(this.mViewUser);
                }
            }
        }

        //Check view of user
        void OnImageFail(object sender)
        { 
            //Check if true
            if (sender != null && sender == this.lUserImage)         //lUser
            {
                if (lUser != null)
                {
                    // The failed photo is hidden and the web view in the same cell shows the
                    // profile HTML with ##CONTENT## replaced by the image address.
                    lUserImage.IsVisible = false;
                    mUserView.IsVisible = true;
                    HtmlWebViewSource lSource = new HtmlWebViewSource();
                    // A ProfileImage that is not an absolute URI leaves the content empty.
                    Uri lUri;
                    lSource.Html = ModelData._ProfileHTMLStr.Replace("##CONTENT##", Uri.TryCreate(lUser.ProfileImage, UriKind.Absolute, out lUri) ? lUri.AbsoluteUri : string.Empty);
                    mUserView.Source = lSource;

                }
            }

            //Check if true
            if (sender != null && sender == this.lContactImage)     //lContact
            {
                if (lContact != null)
                {
                    // Same swap for the contact photo, using mFriendView and the contact's
                    // ProfileImage.
                    lContactImage.IsVisible = false;
                    mFriendView.IsVisible = true;
                    HtmlWebViewSource lSource = new HtmlWebViewSource();
                    Uri lUri;
                    lSource.Html = ModelData._ProfileHTMLStr.Replace("##CONTENT##", Uri.TryCreate(lContact.ProfileImage, UriKind.Absolute, out lUri) ? lUri.AbsoluteUri : string.Empty);
                    mFriendView.Source = lSource;

                }
            }
        }

        //Check camera state changed
        private void OnCameraStateChanged(string deviceId, NorlaViaCameraState state, NorlaviaError error)
        {
            // Whatever the new state or error, each camera state change asks for the preview,
            // which in turn raises the preview events that bind mViewUser.
            System.Console.WriteLine("OnCameraStateChanged");

            //Open camera
            NorlaviaService.Instance.Conference.VideoController.OpenPreview();
        }

        //Check preview state
        private void OnVideoPreviewStateChanged(NorlaviaVideoState state, NorlaviaError error)
        {
            // Binds the local pane on every preview state change, regardless of the state or error
            // passed in.
            System.Console.WriteLine("OnVideoPreviewStateChanged");

            //Bind camera to Norlavia
            mViewUser.Bind();
            DebugLog("OnVideoPreviewStateChanged:" + state.ToString());
        }
        
        //Check transmit
        private void OnVideoTransmitStateChanged(NorlaviaVideoState state, NorlaviaError error)
        {
            DebugLog("OnVideoPreviewStateChanged:" + state.ToString());
        }

        //Check state conference changed
        private void OnConferenceStateChanged(NorlaviaConferenceState pState, NorlaviaError pError)
        {
            // An error takes priority over the state; with no error, only Disconnected leads to
            // leaving, and other states are just logged.
            DebugLog("OnConferenceStateChanged: state= " + pState + ", error: " + pError);

            if (pError != NorlaviaError.Ok)
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    // The delay runs before the _IsLeaving check, so if another exit path starts
                    // leaving during that second, this one does nothing and shows no dialog.
                    await Task.Delay(1000);

                    if (!_IsLeaving)
                   {
                        _IsLeaving = true;
                        System.Console.WriteLine("********OnConferenceStateChanged********:");
                        UnbindNorlaviaViews();
                        LogOut();
                        InternalReturn();

                        DialogService.ShowError(string.Format(Strings.VideochatCallFailedRetry, mContact.Firstname));
                    }
                });
            }
            else if (pState == NorlaviaConferenceState.Disconnected)
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await Task.Delay(1000);

                    if (!_IsLeaving)
                    {
                        _IsLeaving = true;
                        System.Console.WriteLine("********OnState Disconnected********:");
                        UnbindNorlaviaViews();

                        LogOut();
                        InternalReturn();

                        DialogService.ShowError(Strings.InternetDisconnected);
                    }
                });
            }
        }

        //Check when participant joined
        private void OnParticipantJoined(string participantId)
        {
            System.Console.WriteLine("OnParticipantJoined");

            //Check
            if (!string.IsNullOrEmpty(participantId))
            {
                NorlaviaService.Instance.Conference.VideoController.RegisterRemoteVideo(participantId);
            }
            else
            {
                DialogService.ShowError("Invalid participant id!");
            }

            DebugLog("OnParticipantJoined:" + participantId);

            if (mHideShowContact != null)
            {
                mHideShowContact.Show("OnParticipantJoined");
            }
        }

        //Check when participant left
        private void OnParticipantLeft(string participantId)
        {
            DebugLog("OnParticipantLeft:" + participantId);

            // Any participant leaving ends the call after 500 ms, with no dialog, unless another
            // exit has already set _IsLeaving.
            Device.BeginInvokeOnMainThread(async () =>
            {
                await Task.Delay(500);

                if (!_IsLeaving)
                {
                    System.Console.WriteLine("********OnParticipantLeft********:");
                    _IsLeaving = true;
                    UnbindNorlaviaViews();
                    LogOut();
                    InternalReturn();
                }
            });
        }

        //Check remote video state changed
        private void OnRemoteVideoStateChanged(string participantId, NorlaviaVideoState state, NorlaviaError error)
        {
            System.Console.WriteLine("OnRemoteVideoStateChanged");

            // States other than these four fall through and are only logged.
            switch (state)
            {
                case NorlaviaVideoState.Started:
                    // Binds the remote stream into the right pane and makes sure the hang-up
                    // button is visible.
                    mViewContact.Bind(participantId);
                    _HangupButton.IsVisible = true;
                    mStates.Request("StateConference");
                    break;

                case NorlaviaVideoState.Paused:
                    DialogService.ShowErrorWithTimeOut(Strings.VideochatSessionPaused, 3);
                    mStates.Request("StateConferencePaused");
                    break;

                case NorlaviaVideoState.Resumed:
                    mStates.Request("StateConference");
                    break;

                case NorlaviaVideoState.Stopped:
                    // The remote pane is unbound and a message shown, but the page stays open;
                    // leaving only follows from another event or the hang-up button.
                    mViewContact.Unbind(participantId);
                    DialogService.ShowSuccess(string.Format(Strings.VideochatSessionEnd,mContact.FullName));
                    mStates.Request("StateConferenceStopped");
                    break;
            }

            DebugLog("OnRemoteVideoStateChanged:" + state.ToString());
        }

        protected override void OnAppearing()
        {
            RxStats.LogPage("MobileBeeldbellen.Gesprek");

            WMService.Instance.DisablePopupTaskWindow();     // Task popup intruded on the Group Chat Dialog when initiating a Group	Chat 

            // Touch and SetAlwaysOn run on every call, before the re-entrancy guard returns; the
            // rest of the method runs once per appearance.
            ScreensaverPage.Touch();

			// Never timout videochat page unless user or remote closes page/app
			ILocalize lDevice = DependencyService.Get<ILocalize> ();
			// If no ILocalize implementation is registered, the always-on setting is left
			// unchanged.
			if (lDevice != null)
				lDevice.SetAlwaysOn (true);

			_OnDisappearingReEntrancyFlag = false;
            if (_OnAppearingReEntrancyFlag == true) return;
            _OnAppearingReEntrancyFlag = true;

            base.OnAppearing();

            _IsOpened = true;

            RxNotificationHub.SendLocation("Videobellen pagina");

            // Each appearance restarts the state list at StateInit, so Open runs again for every
            // appearance.
            mStates.Goto("StateInit");

            mStates.Start(250);

            // A deny whose busy value equals RxVideoCallPage._GUIDStr is ignored; any other deny
            // ends the call through Return.
            RxNotificationHub.Subscribe("deny", "MobileVideoChatPage", this, (cmd,id,page) =>
            {
                string lBusy = cmd.Get("busy");
                if( lBusy != RxVideoCallPage._GUIDStr)
                    Return("Subscribe:deny received [" + lBusy + "]");
            });

            // Clears the pop guard so InternalReturn can pop this page again after it reappears;
            // _IsLeaving is not cleared here.
            _IsReturning = false;
        }
        //Disapearing
        protected override void OnDisappearing()
        {
            ScreensaverPage.Touch();

			ILocalize lDevice = DependencyService.Get<ILocalize> ();
			if (lDevice != null)
				lDevice.SetAlwaysOn (false);
			
            _OnAppearingReEntrancyFlag = false;
            // Same guard as in OnAppearing: the screen settings above run on every call, the
            // teardown below only once.
            if (_OnDisappearingReEntrancyFlag == true) return;
            _OnDisappearingReEntrancyFlag = true;

            base.OnDisappearing();

            // StateFinish stops the state list when it runs; leaving the conference is left to the
            // exit paths that call LogOut.
            mStates.Goto("StateFinish");

            RxNotificationHub.UnSubscribe("deny", "MobileVideoChatPage");

            WMService.Instance.EnablePopupTaskWindow();     // Task popup intruded on the Group Chat Dialog when initiating a Group	Chat 

            _IsOpened = false;
        }

        /// <summary>
        /// On Android the back button hangs up the call instead of leaving the page.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            // On iOS the default back behavior is kept.
            if (Preferences._IOS == true)
                return base.OnBackButtonPressed();
            else //Block
            {
                //Check if true
                if (_HangupButton != null && _HangupButton.Command != null)
                    _HangupButton.Command.Execute(null);

                // Returning true consumes the back press, so the page stays until the hang-up
                // command's Return pops it.
                return true;
            }
        }

        //Debug
        public void DebugLog(string pStr)
        {
            System.Console.WriteLine(pStr);
        }

        //Return to previous page
        public bool _IsLeaving;
        private bool _IsReturning;
        /// <summary>
        /// Work is posted to the main thread, where the other exit paths also read and set
        /// _IsLeaving, so the first caller runs the leave sequence and later calls do nothing;
        /// pLocationStr is only logged.
        /// </summary>
        public void Return(string pLocationStr)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                System.Console.WriteLine("********Returning********:" + pLocationStr);

                if (!_IsLeaving)
                {
                    _IsLeaving = true;
                    UnbindNorlaviaViews();
                    LogOut();
                    InternalReturn();
                }
            });
        }

        //Internal
        public async void InternalReturn()
        {
            // Guards against a second PopAsync when more than one path reaches this method.
            if (_IsReturning)
                return;

            _IsReturning = true;

            await Navigation.PopAsync();
        }

        /// <summary>
        /// Static, so it is shared by every instance: true from OnAppearing until OnDisappearing.
        /// </summary>
        public static bool _IsOpened;

        //Open conference
        public async void Open()
        {
            // The steps run in order: authorize, log in (only if not already logged in), init
            // audio (only if not already initialized), then open the camera and join. Any failure
            // stores its code in _NorlaviaError and switches to StateError, which reports it.
            if (Preferences._Simulator == false)
            {
                // _NorlaviaError keeps the last step's result so that StateError can report it.
                _NorlaviaError = await NorlaviaService.Instance.AuthorizeAsync(Preferences.NorlaViaKeyStr);

                if (_NorlaviaError != NorlaviaError.Ok)
                {
                    DebugLog("Authorize: error :" + _NorlaviaError);
                    mStates.Request("StateError");
                    return;
                }

                DebugLog("Authorize: succeeded :" + _NorlaviaError);

                if (!NorlaviaService.Instance.IsLogedin)
                {
                    _NorlaviaError = await NorlaviaService.Instance.LoginAsync(AccountService.Instance.User.UniqueId);
                    if (_NorlaviaError != NorlaviaError.Ok)
                    {
                        DebugLog("Login failed: " + _NorlaviaError);
                        mStates.Request("StateError");
                        return;
                    }

                    DebugLog("Login succeeded.");
                }
                else DebugLog("Already logged in");

                if (!NorlaviaService.Instance.Conference.AudioController.IsAudioInitialized)
                {
                    _NorlaviaError = await NorlaviaService.Instance.Conference.AudioController.InitAudioAsync();
                    if (_NorlaviaError != NorlaviaError.Ok)
                    {
                        DebugLog("Audio initialization failed: " + _NorlaviaError);
                        mStates.Request("StateError");
                        return;
                    }

                    DebugLog("Audio succeeded.");
                }

                // The camera is opened before joining; its state change leads to OpenPreview and
                // then to binding the local pane.
                NorlaviaService.Instance.Conference.VideoController.OpenCamera();
                // Joins with the signed-in user's full name as the display name.
                NorlaviaService.Instance.Conference.Join(mConferenceId, AccountService.Instance.User.FullName);

                DebugLog("Join ConferenceId " + mConferenceId + ", with " + ModelData.GetUserContact().FullName);
            }
        }
        //Log out of service
        public void LogOut()
        {
            // Leaves the conference, closes camera and preview and unregisters the contact's
            // remote video; nothing is done when Conference is null or in simulator mode.
            if (Preferences._Simulator == false)
            {
                if (NorlaviaService.Instance.Conference != null)
                {
                    DebugLog("LOGOUT FROM CONFERENCE");
                    NorlaviaService.Instance.Conference.Leave();

                    DebugLog("LOGOUT FROM CONFERENCE CLOSE CAMERA");
                    NorlaviaService.Instance.Conference.VideoController.CloseCamera();

                    DebugLog("LOGOUT FROM CONFERENCE CLOSE PREVIEW");
                    NorlaviaService.Instance.Conference.VideoController.ClosePreview();

                    DebugLog("LOGOUT FROM CONFERENCE UnRegisterRemoteVideo");
                    NorlaviaService.Instance.Conference.VideoController.UnRegisterRemoteVideo(mContactId);

                    DebugLog("LOGOUT FROM CONFERENCE DONE");
                }
            }
        }

        //Check init state
        public int StateInit(RxState pState, float pTime)
        {
            // Waits until the state's active time passes 1, then starts Open and advances. Open is
            // async void, so Next runs as soon as Open reaches its first await, not after the
            // join.
            if (pState.GetTimeActive() > 1)
            {
                Open();
                pState.Next();
            }
            return 0;
        }

        //Wait
        public int StateWait(RxState pState, float pTime)
        {
            // Touches the screensaver on every tick while waiting; the conference and paused
            // states do the same, the stopped state does not.
            ScreensaverPage.Touch();
            return 0;
        }

        public int StateConference(RxState pState, float pTime)
        {
            ScreensaverPage.Touch();
            return 0;
        }

        public int StateConferenceStopped(RxState pState, float pTime)
        {
            return 0;
        }

        public int StateConferencePaused(RxState pState, float pTime)
        {
            ScreensaverPage.Touch(); return 0;
        }

        public int StateFinish(RxState pState, float pTime)
        {
            // Halts the state list; OnAppearing restarts it with Start.
            mStates.Stop();
            return 0;
        }

        public int StateError(RxState pState, float pTime)
        {
			// Both the report and the dialog read _NorlaviaError, which was set by the step that
			// failed in Open.
			Xamarin.Insights.Report(new Exception (_NorlaviaError.ToString ()));

            // Next advances the list; StateErrorWait is registered right after StateError in
            // InitStates.
            DialogService.Alert("error", Strings.ErrorVideoChat + _NorlaviaError.ToString());
            pState.Next();
            return 0;
        }

        public int StateErrorWait(RxState pState, float pTime)
        {
            ScreensaverPage.Touch();
           
			// After the active time passes 12, Return ends the call; if ticks continue before
			// StateFinish takes over, further Return calls hit the _IsLeaving check and do
			// nothing.
			if (pState.GetTimeActive() > 12)  
			{
				Return ("StateErrorWait");
                mStates.Request("StateFinish");
            }
			
			return 0;
        }

        /// <summary>
        /// Written by each step of Open and read by StateError.
        /// </summary>
        private NorlaviaError _NorlaviaError;


        //Callback
        public int StateEmptyGUI(RxState pState, float pTime)
        {
            // Shared no-op second callback for every state in InitStates.
            return 0;
        }


        //Init states
        public void InitStates()
        {
            // These names are the strings that Goto and Request use throughout the page, so each
            // must match its registration exactly.
            mStates.Add(0, "StateInit", StateInit, StateEmptyGUI);
            mStates.Add(0, "StateWait", StateWait, StateEmptyGUI);
            mStates.Add(0, "StateConference", StateConference, StateEmptyGUI);
            mStates.Add(0, "StateFinish", StateFinish, StateEmptyGUI);
            mStates.Add(0, "StateError", StateError, StateEmptyGUI);
            mStates.Add(0, "StateErrorWait", StateErrorWait, StateEmptyGUI);
            mStates.Add(0, "StateConferenceStopped", StateConferenceStopped, StateEmptyGUI);
            mStates.Add(0, "StateConferencePaused", StateConferencePaused, StateEmptyGUI);

            // OnAppearing sets StateInit again before calling Start.
            mStates.Goto("StateInit");
        }

        /// <summary>
        /// A field initializer, so the list exists before the constructor body calls InitStates.
        /// </summary>
        public RxStateList mStates = new RxStateList("MobileVideoChatPage");
    }
}
