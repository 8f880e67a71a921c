using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using XLabs.Ioc;
using XLabs.Platform.Device;
using XLabs.Platform.Services;

namespace Dementia
{
	/// <summary>
	/// Chat screen for one contact. Messages are cached per conversation key in a static
	/// dictionary, so they outlive this page instance for as long as the process runs. A state list
	/// drives the loading, focusing and the periodic polling for new messages.
	/// </summary>
	internal class MobileChatPage : MobilePage
	{
		// ---------------------------------------------------------------------------
		// ---------------------------------------------------------------------------
		private MobileBaseHeader HeaderGrid;

        // ---------------------------------------------------------------------------
        // ---------------------------------------------------------------------------
        private Grid ConnectGrid;
        private MobileMessageListView mMessageList;
		private RxImageButton mSendBtn;
		private WebView mUserView;
		private WebView mFriendView;
        private RxCircleImage mUserImage;
        private RxCircleImage mFriendImage;
        private RxFancyLabel lUserLabel;
        private RxFancyLabel _ContactLabel;

        // ---------------------------------------------------------------------------
        // ---------------------------------------------------------------------------
        RxEditor mEditor;

        // ---------------------------------------------------------------------------
        // ---------------------------------------------------------------------------
        User mContact;
        User mUser;

		public int _ChatCount = 20;
        List<Chat> _ChatList = new List<Chat>();
		/// <summary>
		/// Static and keyed by the conversation id built from the contact id. OnAppearing reads the
		/// entry and OnDisappearing writes it back, so reopening the chat with the same contact
		/// starts from the cached list instead of the server.
		/// </summary>
		public static Dictionary<string, List<Chat>> _ChatDataBase = new Dictionary<string, List<Chat>>();

        RxScrollView _ScrollView = null;

        RxImageButton mCallBtn = null;
        RxImageButton mCallSmallBtn = null;
		bool _RestoreIOSOverscroll = false;

        bool _IsClosing = false;
        bool _ChatsShown = false;

		double _LoadWaitTime = 0.15;
		double _FocusWaitTime = 1.0;
        public RxStateList mStates = new RxStateList("ContactPage");

        // ---------------------------------------------------------------------------
        // Constructor	
        // ---------------------------------------------------------------------------
        public MobileChatPage(User pContact)
		{
			NavigationPage.SetHasNavigationBar(this, false);

			this.Title = Strings.ChatContact;

			mContact = pContact;
			mUser = ModelData.GetUserContact();

			Create();

			InitStates();
        }
		// ---------------------------------------------------------------------------
		// ---------------------------------------------------------------------------
		public List<Chat> GetChatList(string pToIdStr)
		{
			// An unknown key returns a new empty list that is not stored. The page's list only
			// lands in the dictionary when OnDisappearing calls SetChatList.
			if (_ChatDataBase.ContainsKey(pToIdStr))
			{
				return _ChatDataBase[pToIdStr];
			}

			return new List<Chat>();
		}
		// ---------------------------------------------------------------------------
		// ---------------------------------------------------------------------------
		public void SetChatList(string pToIdStr, List<Chat> pList)
		{
			// Overwrites any earlier entry. The stored list is the same instance the page keeps
			// adding to, not a snapshot.
			_ChatDataBase[pToIdStr] = pList;
		}
		// ---------------------------------------------------------------------------
		// ---------------------------------------------------------------------------
		public void Open()
		{
			// Guard against a second start when OnAppearing runs again while the state list is
			// still running. The 500 passed to Start is only handed on to RxStateList.
			if (!mStates.IsRunning())
			{
				mStates.Goto("StateInit");
				mStates.Start(500);

                _IsClosing = false;
			}
		}
		// ---------------------------------------------------------------------------
		// ---------------------------------------------------------------------------
		public void Close()
		{
            // OnDisappearing can be raised more than once; the flag makes sure StateStopTimer is
            // requested only once per open.
            if (_IsClosing)
            {
                return;
            }

            _IsClosing = true;
            mStates.Request("StateStopTimer");
		}
		// ---------------------------------------------------------------------------
		// ---------------------------------------------------------------------------
		public async void PushChat(string pTagStr, string pStr)
		{
            System.Console.WriteLine("********PushChat:" + pTagStr + ":" + pStr);

			// Maak een chat aan; SendChat throws when the server does not store it.
			Chat lChat = null;
			try
			{
				lChat = await ChatService.Instance.SendChat(RxNotificationHub.GetUniqueUserID(), AccountService.Instance.User.FullName, mContact.UniqueId, mContact.FullName, pStr);
			}
			catch (Exception pException)
			{
				System.Console.WriteLine("PushChat: " + pException.Message);
			}

			// The notification to the other side is sent only after the server created the chat,
			// so it can carry the server's chat id.
			if (lChat != null)
			{
				RxNotificationHub.SendChat(pTagStr, lChat.Id, pStr);
			}

			// A null result means the message was not stored. The text is put back in the editor
			// when it is still empty, so it can be sent again.
			if (lChat == null)
			{
				Device.BeginInvokeOnMainThread(() =>
				{
					if (string.IsNullOrEmpty(mEditor.Text))
					{
						mEditor.Text = pStr;
					}
				});
				return;
			}

			// Conversie naar ModelChat voor het tonen van de messages
			ModelChat lModelChat = new ModelChat(lChat, false);

            System.Console.WriteLine("********PushChat:Add chat id:" + lChat.Id);
            // AddToChatList rejects an id already in _ChatList. This stops polling from showing a
            // sent message twice, provided the poll has not already added it.
            if (AddToChatList(lChat))
			{
				// Toon de chat
				AddChat(lModelChat, false);
			}
		}
		// ---------------------------------------------------------------------------
		// Add a chat to the listview
		// ---------------------------------------------------------------------------
		public void AddChat(ModelChat pChat, bool pExternal = false)
		{
            // Marshalled to the UI thread because callers include async continuations and
            // notification callbacks.
            Device.BeginInvokeOnMainThread(async () =>
            {
                BatchAddChat(pChat, pExternal);

                // Pulses the sender's avatar: 0.9, 1.2, 0.9, then back to 1.0, in four 200 ms
                // steps (800 ms in all). The WebView is checked first because OnImageFail swaps it
                // in when the picture cannot be loaded.
                if (mUser != null && mUser.Id == pChat.From)
                {
                    if (mUserView != null && mUserView.IsVisible)
                    {
                        await mUserView.ScaleTo(0.9, 200, Easing.CubicOut);
                        await mUserView.ScaleTo(1.2, 200, Easing.CubicIn);
                        await mUserView.ScaleTo(0.9, 200, Easing.CubicOut);
                        await mUserView.ScaleTo(1.0, 200, Easing.CubicIn);
                    }
                    else if (mUserImage != null && mUserImage.IsVisible)
                    {
                        await mUserImage.ScaleTo(0.9, 200, Easing.CubicOut);
                        await mUserImage.ScaleTo(1.2, 200, Easing.CubicIn);
                        await mUserImage.ScaleTo(0.9, 200, Easing.CubicOut);
                        await mUserImage.ScaleTo(1.0, 200, Easing.CubicIn);
                    }
                }
                else if (mContact != null && mContact.Id == pChat.From)
                {
                    if (mFriendView != null && mFriendView.IsVisible)
                    {
                        await mFriendView.ScaleTo(0.9, 200, Easing.CubicOut);
                        await mFriendView.ScaleTo(1.2, 200, Easing.CubicIn);
                        await mFriendView.ScaleTo(0.9, 200, Easing.CubicOut);
                        await mFriendView.ScaleTo(1.0, 200, Easing.CubicIn);
                    }
                    else if (mFriendImage != null && mFriendImage.IsVisible)
                    {
                        await mFriendImage.ScaleTo(0.9, 200, Easing.CubicOut);
                        await mFriendImage.ScaleTo(1.2, 200, Easing.CubicIn);
                        await mFriendImage.ScaleTo(0.9, 200, Easing.CubicOut);
                        await mFriendImage.ScaleTo(1.0, 200, Easing.CubicIn);
                    }
                }
            });
        }
        // ---------------------------------------------------------------------------
        // Add a chat to the listview
        // ---------------------------------------------------------------------------
        public void BatchAddChat(ModelChat pChat, bool pExternal = false)
        {
            // Adds to ModelData and to the visible list only. Callers that must also track the id
            // for deduplication call AddToChatList themselves.
            ModelData.AddChat(pChat);

            mMessageList.Add(pChat);
        }
        // ---------------------------------------------------------------------------
        // ---------------------------------------------------------------------------
        public void AddChat()
        {
            ModelChat lChat = new ModelChat(AccountService.Instance.User, mContact, mEditor.Text, DateTime.Now, true);
            AddChat(lChat);
        }
		/// <summary>
		/// Linear search by Id. Fine for the small lists here, since each fetch asks for 20 chats.
		/// </summary>
		public Chat FindChat(Chat pChat)
		{
            foreach(Chat lChat in _ChatList)
            {
                if (pChat.Id == lChat.Id)
                {
                    return lChat;
                }
            }

            return null;
		}
        public bool AddToChatList(Chat pChat)
        {
            if (FindChat(pChat) == null)
            {
                System.Console.WriteLine("AddToChatList:Add chat id:" + pChat.Id);

                _ChatList.Add(pChat);

                return true;
            }

            return false;
        }
		// ---------------------------------------------------------------------------
		// ---------------------------------------------------------------------------
		public async void GetChats(string pFromIdStr, string pToIdStr)
		{
			// Load latest<Count> chats between user and contact

            Device.BeginInvokeOnMainThread(async () =>
           	{
                // Fetches the latest 20 chats. Each one is shown before being added to _ChatList,
                // and the show step does not check for duplicates, so a chat that is already
                // cached is displayed again.
                List<Chat> lChats = await ChatService.Instance.GetLatestConversation(pFromIdStr, pToIdStr, 20);

				foreach (Chat lChat in lChats)
				{
					ModelChat lChatModel = new ModelChat(lChat);

					AddChat(lChatModel, false);

                    AddToChatList(lChat);
				}

				mMessageList.GotoLastChats();
			});
		}
		// ---------------------------------------------------------------------------
		// ---------------------------------------------------------------------------
		public async void GetChatsUnread(string pFromIdStr, string pToIdStr)
		{
			// Load latest<Count> chats between user and contact
			Device.BeginInvokeOnMainThread(async () =>
			{
				// Same as GetChats, but asks for unread chats only. Here the ids are sender =
				// contact and receiver = user, which is the reverse of GetChats.
				List<Chat> lChats = await ChatService.Instance.GetLatestConversationUnread(pFromIdStr, pToIdStr, 20);

				foreach (Chat lChat in lChats)
				{
					ModelChat lChatModel = new ModelChat(lChat);

					if (AddToChatList(lChat))
					{
						AddChat(lChatModel, false);
					}
				}

				mMessageList.GotoLastChats();
			});
		}
        // ---------------------------------------------------------------------------
        // ---------------------------------------------------------------------------
        public void UpdateChats(string pOriginStr)
        {
            System.Console.WriteLine("****UpdateChats [" + pOriginStr + "] ****");

            // Polls for messages from the contact to the current user. The order of arguments
            // decides the direction.
            string uniqueIDSenderReceiverStr = RxNotificationHub.GetUniqueUserID(mContact.Id);
            GetChatsUnread(uniqueIDSenderReceiverStr, RxNotificationHub.GetUniqueUserID());
        }
        // ---------------------------------------------------------------------------
        // ---------------------------------------------------------------------------
        public void LoadChats()
		{
			// The cached chats are put in the message list only on the first load of this page.
			bool lReplay = !_ChatsShown;
			_ChatsShown = true;

			// Unique ID contactpage
			string uniqueIDSenderReceiverStr = RxNotificationHub.GetUniqueUserID(mContact.Id);

			// With a cached conversation, the cached chats are replayed and only unread ones are
			// fetched. This is quick, so the editor gets focus after 0.1 s. Otherwise the full
			// fetch runs and focus waits 1.0 s.
			if (_ChatList.Count > 0)
			{
				Device.BeginInvokeOnMainThread(() =>
				{
					if (lReplay)
					foreach (Chat lChat in _ChatList)
					{
						ModelChat lChatModel = new ModelChat(lChat, false);

						// BatchAddChat skips the avatar pulse and the main-thread hop; this block
						// is already on the main thread.
						BatchAddChat(lChatModel, false);
					}

                    UpdateChats("LoadChats");
					mMessageList.GotoLastChats();
				});

				_FocusWaitTime = 0.1;

            }
            else
			{
                GetChats(RxNotificationHub.GetUniqueUserID(), uniqueIDSenderReceiverStr);
                _FocusWaitTime = 1.0;
			}
        }
	 	// ---------------------------------------------------------------------------
		// Create UI	
	 	// ---------------------------------------------------------------------------
	 	public void Create()
	 	{
			// Derived sizes. If the photo row is 100 and the padding is 10, the photo width is
			// (100 - 20) * 0.65 = 52 and the name label height is 100 - 20 - 52 = 28.
			double lPhotoHeight = Preferences.IsIphone4 ? Preferences._MobileMomentPhotoHeight : Preferences._MobileSoundOptionHeight;
			double lPhotoWidth = (lPhotoHeight - (Preferences._Padding * 2)) * 0.65;
			double lNameHeight = lPhotoHeight - (Preferences._Padding * 2) - lPhotoWidth;

			double lPhotoIconWidth = lPhotoWidth;

			double lEditorHeight = RxFonts.EntrySizeM * 2.0;
			double lPaddingSmall = Preferences._PaddingSmall;
			double lEditorToolHeight = lEditorHeight + (2.0 * lPaddingSmall);

			double lMobileHeaderHeight = Preferences._MobileHeaderHeight;
			double lScreenHeight = Preferences._ScreenHeight;

			// The message list takes whatever height is left under the header, the photo row and
			// the editor bar.
			double lHeightList = lScreenHeight - lMobileHeaderHeight - lPhotoHeight - lEditorToolHeight;

			mMessageList = new MobileMessageListView(mContact.Firstname);
			mMessageList.BackgroundColor = RxColors.PHOTO_DESKTOP2_BKG_COLOR;
			mMessageList.VerticalOptions = LayoutOptions.End;
			mMessageList.HorizontalOptions = LayoutOptions.FillAndExpand;
			mMessageList.HeightRequest = lHeightList;

			mEditor = new RxEditor
			{
				BackgroundColor = Color.White,
				Keyboard = Keyboard.Default,
				HeightRequest = lEditorHeight,
				FontFamily = "DIN-Regular",
                FontSize = RxFonts.FontsizeL * 1.1,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.Center,
			};

			double _ToolSize = lEditorHeight * 0.8;

            mSendBtn = new RxImageButton
            {
                Source = RxImageSource.FromFile("SendBtn"),
                WidthRequest = _ToolSize,
                HeightRequest = _ToolSize,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Command = new Command(async (o) =>
                {
                    ScreensaverPage.Block();

                    // Empty text does nothing, but the screensaver is still unblocked below.
                    if (!string.IsNullOrEmpty(mEditor.Text))
                    {
                        // Als het bericht een privileged bericht betreft met niet toereikende rechten....
                        if (AccountService.Instance.User.IsPatient && (AccountService.Instance.User.RechtenContactChat == false || AccountService.Instance.User.RechtenContact == false))
                        {
                            // Toon een voorwaardenscherm
                            await Acr.UserDialogs.UserDialogs.Instance.AlertAsync(Strings.GeenRechtenVoorDezeFunctie, Strings.ErrorTitle, Strings.OK);
                        }
                        else
                        {
                            // Send editor text knop verzenden demo
                            await this.FadeTo(0.5, 50, Easing.CubicInOut);
                            await this.FadeTo(1.0, 50, Easing.CubicIn);

                            // Without internet the text stays in the editor so it can be sent
                            // again.
                            if (App.Instance.CheckInternet())
                            {
                                PushChat(mContact.UniqueId, mEditor.Text);
                                // Cleared right after the async send starts, while PushChat still
                                // holds the text it was given.
                                mEditor.Text = string.Empty;
                            }
                        }
					}

					ScreensaverPage.Unblock();
				}),
			};

			HeaderGrid = new MobileChatHeader
			{
				Title = Strings.ChatTitle,
				Subtitle = mContact.FullName,
				HeightRequest = Preferences._MobileHeaderHeight,
				OnBackCommand = new Command(() => {
					MobileContactsPage._IsDirty = true;
				}),
			};

			ConnectGrid = new Grid
			{
				BackgroundColor = RxColors.DESKTOP_WINDOW3_COLOR,
				ColumnSpacing = 0.0,
				RowSpacing = 0.0,
				Padding = new Thickness(Preferences._Padding),
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Fill,
				HeightRequest = lPhotoHeight,
			};

			ConnectGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
			ConnectGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
			ConnectGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
			ConnectGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

			mUserImage = new RxCircleImage
			{
				HeightRequest = lPhotoWidth,
				WidthRequest = lPhotoWidth,
				Source = mUser.ProfileImage,
				Aspect = Aspect.AspectFill,
				VerticalOptions = LayoutOptions.Start,
				HorizontalOptions = LayoutOptions.Center,
                OnImageFail = new RxObjectChangedHandler(OnImageFail),
            };

			mFriendImage = new RxCircleImage
			{
				HeightRequest = lPhotoWidth,
				WidthRequest = lPhotoWidth,
				Source = mContact.ProfileImage,
				Aspect = Aspect.AspectFill,
				VerticalOptions = LayoutOptions.Start,
				HorizontalOptions = LayoutOptions.Center,
                OnImageFail = new RxObjectChangedHandler(OnImageFail),
            }; 
			
			mUserView = new WebView
			{
				BackgroundColor = Color.Transparent,
				HeightRequest = lPhotoWidth,
				WidthRequest = lPhotoWidth,
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Start,
				IsVisible = false,
			};

            mFriendView = new WebView
            {
                BackgroundColor = Color.Transparent,
                HeightRequest = lPhotoWidth,
                WidthRequest = lPhotoWidth,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Start,
                IsVisible = false,
            };

            lUserLabel = new RxFancyLabel	
			{
				Text = mUser.FullName,
				TextColor = RxColors.DESKTOP_TEXT_COLOR,
				FontFamily = "DIN-Medium",
				FontSize = RxFonts.FontsizeM,
				VerticalOptions = LayoutOptions.End,
				HorizontalOptions = LayoutOptions.Fill,
				HorizontalTextAlignment = TextAlignment.Center,
				VerticalTextAlignment = TextAlignment.End,
				LineBreakMode = LineBreakMode.WordWrap,
				HeightRequest = lNameHeight,
			};

			_ContactLabel = new RxFancyLabel
			{
				Text = mContact.FullName,
				TextColor = RxColors.DESKTOP_TEXT_COLOR,
				FontFamily = "DIN-Medium",
				FontSize = RxFonts.FontsizeM,
				VerticalOptions = LayoutOptions.End,
				HorizontalOptions = LayoutOptions.Fill,
				HorizontalTextAlignment = TextAlignment.Center,
				VerticalTextAlignment = TextAlignment.End,
				LineBreakMode = LineBreakMode.WordWrap,
				HeightRequest = lNameHeight,
			};	

			// Shared by the large and the small call button. The screensaver is blocked around the
			// dialogs and the navigation and unblocked on every path.
			var lStartCallCommand = new Command(async (o) => {

				ScreensaverPage.Block();

				if (AccountService.Instance.Patient != null && AccountService.Instance.Patient.IsProef)
				{
					await Acr.UserDialogs.UserDialogs.Instance.AlertAsync(Strings.ProefZorgDisclaimer, Strings.GeenPatientGekoppeld, Strings.OK);
				}
				else if (AccountService.Instance.User.IsPatient && (AccountService.Instance.User.RechtenContactBellen == false || AccountService.Instance.User.RechtenContact == false))
				{
					// Toon een voorwaardenscherm
					await Acr.UserDialogs.UserDialogs.Instance.AlertAsync(Strings.GeenRechtenVoorDezeFunctie, Strings.ErrorTitle, Strings.OK);
				}
				else
				{ 
					if (mCallBtn != null)
					{
						// Start bellen demo
						await mCallBtn.FadeTo(1.2, 250, Easing.CubicInOut);
						await mCallBtn.FadeTo(1.0, 250, Easing.CubicIn);
					}

					if (App.Instance.CheckInternet())
					{
						// In the simulator the video chat page is used with a "cf"-prefixed
						// patient id. Otherwise a call page is opened with a fresh 32-hex-digit
						// Guid as its id.
						if (Preferences._Simulator)
						{
							// Unique id: cf + patientid
							string lPatientUniqueIdStr = "cf" + AccountService.Instance.GetPatientUniqueId();

							// NAVIGEER NAAR MOBILE VIDEOCHAT
							await Navigation.PushAsync(new MobileVideoChatPage(lPatientUniqueIdStr, mContact));
						}
						else
						{ 
							await Navigation.PushAsync(new MobileVideoCallPage(mContact, Guid.NewGuid().ToString("N"), true));
						}
					}
				} 

				ScreensaverPage.Unblock();

			});

			mCallBtn = new RxImageButton
			{
				Source = RxImageSource.FromFile("ContactCall"),
				WidthRequest = lPhotoIconWidth,
				HeightRequest = lPhotoIconWidth,
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Start,
				Command = lStartCallCommand,			
            };

			mCallSmallBtn = new RxImageButton
			{
                Source = RxImageSource.FromFile("ContactCall"),
                HorizontalOptions = LayoutOptions.Start,
				VerticalOptions = LayoutOptions.Center,
				HeightRequest = lEditorHeight,
				WidthRequest = lEditorHeight,
				IsVisible = false,
				Command = lStartCallCommand,			
            };

			// Each outer column stacks the picture, the WebView fallback and the name in the same
			// cell. The photo is aligned to the top and the name to the bottom, so they do not
			// overlap.
			ConnectGrid.Children.Add(mUserImage, 0, 0);
			ConnectGrid.Children.Add(mUserView, 0, 0);
			ConnectGrid.Children.Add(lUserLabel, 0, 0);

			ConnectGrid.Children.Add(mCallBtn, 1, 0);

			ConnectGrid.Children.Add(mFriendImage, 2, 0);
			ConnectGrid.Children.Add(mFriendView, 2, 0);
			ConnectGrid.Children.Add(_ContactLabel, 2, 0);

            _ScrollView = new RxScrollView()
            {
                BackgroundColor = RxColors.PHOTO_DESKTOP2_BKG_COLOR,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.End,
                IsClippedToBounds = true,
                Content = new StackLayout()
                {
                    VerticalOptions = LayoutOptions.EndAndExpand,
                    Spacing = 0.0,
                    Padding = 0.0,
                    Orientation = StackOrientation.Vertical,
                    Children =
                    {
                        mMessageList,

                        // Editor field
                        new StackLayout()
                        {
							BackgroundColor = RxColors.DESKTOP_WINDOW3_COLOR,
                            Spacing = Preferences._Padding,
                            Padding = new Thickness(lPaddingSmall, 0.0),
                            VerticalOptions = LayoutOptions.EndAndExpand,
                            HorizontalOptions = LayoutOptions.Fill,
                            Orientation = StackOrientation.Horizontal,
                            HeightRequest = lEditorToolHeight,
                            Children =
                            {
								mCallSmallBtn,
                                mEditor,
                                mSendBtn
                            }
                        },
                    },

                },
            };

            _ScrollView.Scrolled += (object sender, ScrolledEventArgs e) => 
            {
            };

            if (Preferences._IOS)
            {
                // On iOS, while the editor has focus, every other scroll end pulls the view back
                // up by a scaled 312. The flag toggles so that the corrective scroll's own end
                // event does not pull again.
                _ScrollView.OnScrollEndEvent += async (object sender, ScrolledEventArgs e) => 
                {
                    if (mEditor.IsFocused)
                    {
                        if (_RestoreIOSOverscroll == false && Preferences.IsIphone4 == false)
                        {
                            await _ScrollView.ScrollToAsync(_ScrollView.ScrollX, _ScrollView.ScrollY - ModelSettings.ScaleUniform(312), true);
                            _RestoreIOSOverscroll = true;
						}
						else
						{ 
							_RestoreIOSOverscroll = false;
						}

						System.Console.WriteLine("_ScrollView.bounds :" + _ScrollView.Bounds + ", cnth: " + _ScrollView.ContentSize.Height + ", h: " + _ScrollView.Height + ", sy: " + e.ScrollY + ", sy2: " + _ScrollView.ScrollY);
                    }
                };
            }

			// On the small iPhone 4 screen the contact row is hidden while typing, and the call
			// button moves into the editor bar.
			if (Preferences.IsIphone4)
			{
				mEditor.Focused += (object sender, FocusEventArgs e) => {

					Device.BeginInvokeOnMainThread(async () => 
					{
						await ConnectGrid.FadeTo(0.0, 600, Easing.CubicIn);
						ConnectGrid.IsVisible = false;

						if (mCallSmallBtn != null)
						{
							mCallSmallBtn.IsVisible = true;
						}
					});
				};
				mEditor.Unfocused += (object sender, FocusEventArgs e) => {

					Device.BeginInvokeOnMainThread(async () =>
					{
						// Fades out again before showing, so the row always fades in from 0
						// opacity even if the focus animation is still running.
						await ConnectGrid.FadeTo(0.0, 600, Easing.CubicIn);
						ConnectGrid.IsVisible = true;
						ConnectGrid.Opacity = 0.0;
						await ConnectGrid.FadeTo(1.0, 600, Easing.CubicIn);
					});
				};
			}

			Content = new StackLayout
			{
				Padding = 0.0,
                Spacing = 0.0,
				BackgroundColor = RxColors.PHOTO_DESKTOP2_BKG_COLOR,
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.FillAndExpand,
				Children = 
				{
					HeaderGrid,
                    ConnectGrid,
                    new ContentView
                    {
                        HorizontalOptions = LayoutOptions.Fill,
						VerticalOptions = LayoutOptions.End,
                        BackgroundColor = RxColors.PHOTO_DESKTOP2_BKG_COLOR,
                        HeightRequest = 2.0
                    },
                    _ScrollView
				}
			};
		}
        // ---------------------------------------------------------------------------
        // ---------------------------------------------------------------------------
        protected override void OnAppearing()
        {
			RxStats.LogPage("MobileContacten.Chat");

            WMService.Instance.DisablePopupTaskWindow();

            ScreensaverPage.Touch();

            System.Console.WriteLine("************ CONTACT PAGE OnAppearing **********");
            base.OnAppearing();

			string uniqueIDSenderReceiverStr = RxNotificationHub.GetUniqueUserID(mContact.Id);

			// Takes the cached list for this contact, or a new empty one. It must be set before
			// Open, because StateInit and LoadChats branch on its count.
			_ChatList = GetChatList(uniqueIDSenderReceiverStr);

			Open();

            RxNotificationHub.SendLocation("Chat pagina");

			// Every new chat...
			RxNotificationHub.ResetBadgeCount(mContact.UniqueId);

			// A chat push triggers an unread poll instead of using the payload. Duplicates are
			// caught only by the id check in AddToChatList.
			RxNotificationHub.Subscribe("chat", "ContactPage", this, (pCMD, pID, pPage) => {

				Device.BeginInvokeOnMainThread(() => 
				{
					UpdateChats("Subscribe:chat");
				});
			});

            System.Console.WriteLine("************ CONTACT PAGE OnAppearing FINISHED **********");
        }
        // ---------------------------------------------------------------------------
        // ---------------------------------------------------------------------------
        protected override void OnDisappearing()
        {
            ScreensaverPage.Touch();

            System.Console.WriteLine("************ CONTACT PAGE OnDisAppearing **********");
            base.OnDisappearing();

			// Unsubscribed before stopping, so no push-triggered poll starts after the page has
			// gone.
			RxNotificationHub.UnSubscribe("chat", "ContactPage");

			RxNotificationHub.ResetBadgeCount(mContact.UniqueId);

			System.Console.WriteLine("************ CONTACT PAGE OnDisAppearing MIDDLE **********");
			Close();

			string uniqueIDSenderReceiverStr = RxNotificationHub.GetUniqueUserID(mContact.Id);

			// Saves the list so the next visit can replay it without a full fetch.
			SetChatList(uniqueIDSenderReceiverStr, _ChatList);

			System.Console.WriteLine("************ CONTACT PAGE OnDisAppearing FINISHED **********");

            WMService.Instance.EnablePopupTaskWindow();
        }
		// ---------------------------------------------------------------------------
		// ---------------------------------------------------------------------------
		public async void ShowHelp()
		{
			Device.BeginInvokeOnMainThread(async () => {
				// HELP OPENEN
				string lHelpTitleStr = "Help";

				// The time-of-day seconds make each help URL different, which keeps a cached page
				// from being shown.
				string lHelpArgumentsStr = "?cclear=" + DateTime.Now.TimeOfDay.TotalSeconds;
				string lNewHelpURLStr = Preferences.StandardHelpURL + "help.html";

				lHelpTitleStr = Strings.UitlegChat;

				lNewHelpURLStr = Preferences.StandardHelpURL + "contact.html";

				var lHelpTopicSubPage = new MobileWebViewPage(lHelpTitleStr, lNewHelpURLStr + lHelpArgumentsStr);

				// The help page's own help button is hidden, so help cannot be opened from within
				// help.
				lHelpTopicSubPage._Header.HideShowHelp(false);

				await Navigation.PushAsync(lHelpTopicSubPage);
			});
		}
		// ---------------------------------------------------------------------------
		// ---------------------------------------------------------------------------
		private void OnImageFail(object sender)
		{
            // Fallback when the native image fails: the profile picture is shown through a WebView
            // by putting its absolute URI into the shared HTML template. A ProfileImage that is
            // not an absolute URI is put in as it is.
            if (sender != null && sender == mUserImage && mUser != null)
            {
                mUserImage.IsVisible = false;
                mUserView.IsVisible = true;
                mUserView.Source =
                    new HtmlWebViewSource()
                    {
                        Html = ModelData._ProfileHTMLStr.Replace("##CONTENT##", ModelData.GetProfileUrl(mUser.ProfileImage))
                    };
            }

            if (sender != null && sender == mFriendImage && mContact != null)
            {
                mFriendImage.IsVisible = false;
                mFriendView.IsVisible = true;
                mFriendView.Source =
                    new HtmlWebViewSource()
                    {
                        Html = ModelData._ProfileHTMLStr.Replace("##CONTENT##", ModelData.GetProfileUrl(mContact.ProfileImage))
                    };
            }
        }
		/// <summary>
		/// The first state. It shows the loading dialog, which StateFocus or StateStopTimer hide.
		/// Cached chats skip the 0.15 s load delay.
		/// </summary>
		public int StateInit(RxState pState, float pTime)
		{
            ScreensaverPage.Touch();

			mStates.mDegbugOnOff = false;

            DialogService.ShowLoading(Strings.ChatLoading);

            if (_ChatList.Count != 0)
            {
                _LoadWaitTime = 0.0;
			}

			pState.Next();

			return 0;
		}
		public int StateLoad(RxState pState, float pTime)
		{
            ScreensaverPage.Touch();

			// Waits until the state has been active longer than _LoadWaitTime before it loads.
			// LoadChats sets _FocusWaitTime for the next state.
			if (pState.GetTimeActive() > _LoadWaitTime)
			{
                LoadChats();

				pState.Next();
			}

			return 0;
		}
		public int StateFocus(RxState pState, float pTime)
		{
            ScreensaverPage.Touch();

            // Keeps the loading dialog until the wait has passed, then focuses the editor and
            // hides the dialog.
            if (pState.GetTimeActive() < _FocusWaitTime)
			{
				return 0;
			}

			if (mEditor != null)
			{
				mEditor.Focus();
			}

            DialogService.HideLoading();

            pState.Next();

            return 0;
		}	
		public int StateWait(RxState pState, float pTime)
		{
			// Polling loop: after more than 15 s in StateWait it goes to StateCheck, which polls
			// and goes back here. The screensaver is not touched while waiting.
			if (pState.GetTimeActive() > 15.0f)
			{
				mStates.Request("StateCheck");
			}

            return 0;
		}
		public int StateCheck(RxState pState, float pTime)
		{
            ScreensaverPage.Touch();

            UpdateChats("StateCheck");

			mStates.Request("StateWait");

            return 0;
		}
        public int StateStopTimer(RxState pState, float pTime)
        {
            DialogService.HideLoading();

            // Stops the state list, so polling ends until Open starts it again from StateInit.
            mStates.Stop();

            pState.Next();

            return 0;
        }
        public int StateEnd(RxState pState, float pTime)
		{
            return 0;
		}		
		public int StateEmptyGUI(RxState pState, float pTime)
		{
            return 0;
		}
		// ---------------------------------------------------------------------------
		// ---------------------------------------------------------------------------
		public void InitStates()
		{
			// The order added is the order Next() follows: Init, Load, Focus, Wait. Check and
			// StopTimer are reached only by Request.
			mStates.Add(0, "StateInit", StateInit, StateEmptyGUI);
			mStates.Add(0, "StateLoad", StateLoad, StateEmptyGUI);
			mStates.Add(0, "StateFocus", StateFocus, StateEmptyGUI);
			mStates.Add(0, "StateWait", StateWait, StateEmptyGUI);
			mStates.Add(0, "StateCheck", StateCheck, StateEmptyGUI);
			mStates.Add(0, "StateStopTimer", StateStopTimer, StateEmptyGUI);
			mStates.Add(0, "StateEnd", StateEnd, StateEmptyGUI);

			mStates.Goto("StateInit");
		}
    }
}
