/*
 * Shows a chat page between the signed-in user and one contact: a message list, an editor with a
 * send button, and the contact's card with a call button beside it. Chat lists are kept per
 * contact in a static dictionary that outlives the page. OnAppearing restores the list and starts
 * a state machine, and OnDisappearing stops the machine and stores the list back. The machine
 * draws cached or fetched chats, focuses the editor, then alternates StateWait and StateCheck to
 * poll the server. Notifications, polling and loading all meet in UpdateChats, which compares the
 * server list with the local one and draws what is new.
 */
using System;
using Xamarin.Forms;
using XLabs.Forms.Controls;
using Acr.UserDialogs;
using System.Collections.Generic;
using ExifLib;
using System.Threading.Tasks;
using System.Linq;

namespace Dementia
{
	internal class ContactPage : RxHeaderPage
	{
		/// <summary>
		/// Keyed by RxNotificationHub.GetUniqueUserID(mContact.Id) and shared by every ContactPage,
		/// so a conversation survives the page being rebuilt.
		/// </summary>
		public static Dictionary<string, List<Chat>> _ChatDataBase = new Dictionary<string, List<Chat>> ();
		/// <summary>
		/// Caps one delta pass in GetChatsUnread: with 25 unseen server chats, the first 20 ids not
		/// yet in _ChatList are added and drawn.
		/// </summary>
		public int _ChatCount = 20;

		ContactInfoView _ContactInfo;
		MessageListView mMessageList;

		RxImageButton mHangupBtn;
		RxImageButton mCallBtn;

		RxImageButton mSendBtn;
		RxEditor mEditor;

        /// <summary>
        /// Local copy of the conversation; it is replaced by OnAppearing, GetChats and the force
        /// reset in GetChatsUnread, and grown by AddToChatList.
        /// </summary>
        List<Chat> _ChatList = new List<Chat>();

		User mContact;
		ScrollView _ScrollView;

		/// <summary>
		/// Makes Close act once until Open clears it.
		/// </summary>
		bool _IsClosing;
		bool _Android;
		/// <summary>
		/// Set by the first LoadChats so a later load of this same page does not put the cached
		/// chats into the message list a second time.
		/// </summary>
		bool _ChatsShown;

		/// <summary>
		/// Wait in StateLoad before loading, in the units of RxState.GetTimeActive; StateInit sets
		/// it to 0 when cached chats exist.
		/// </summary>
		double _LoadWaitTime = 0.15;
		/// <summary>
		/// Wait in StateFocus before focusing the editor and hiding the loading dialog; LoadChats
		/// sets 0.1 for cached chats and 1.0 when fetching from the server.
		/// </summary>
		double _FocusWaitTime = 1.0f;

		public RxStateList mStates = new RxStateList( "ContactPage" );
        

		/// <summary>
		/// mContact is set before Create because Create reads it for the message list title and the
		/// contact card; pContactInfo must therefore carry a User. InitStates then registers the
		/// states and parks the machine at StateInit without starting it.
		/// </summary>
		public ContactPage( ContactInfoView pContactInfo ) : base( "Contact", Preferences.StandardHelpURL+"chat.html", ModelSettings.ScaleY( 84 ), ModelSettings.ScaleX( 200 ), ModelSettings.ScaleY( 622 ), ModelSettings.ScaleY( 2 ), RxColors.PHOTO_DESKTOP_BKG_COLOR )
		{
			this.Title = Strings.ChatContact;

			_ContactInfo = pContactInfo;
            mContact = pContactInfo?.User;
            
            Create();

			InitStates();
		}

        /// <summary>
        /// Returns the stored list object itself, so changes to it change the cache; an unknown id
        /// gives a new empty list that is not stored until SetChatList.
        /// </summary>
        public List<Chat> GetChatList( string pToIdStr )
        {
            if (_ChatDataBase.ContainsKey(pToIdStr))
            {
                return _ChatDataBase[pToIdStr];
            } else
            {
                return new List<Chat>();
            }
        }

        /// <summary>
        /// Overwrites any list stored earlier for the same id.
        /// </summary>
        public void SetChatList( string pToIdStr, List<Chat> pList )
        {
            _ChatDataBase[pToIdStr] = pList;
        }

		/// <summary>
		/// Starts from StateInit only when the machine is not running, so a repeated OnAppearing
		/// does not restart loading; clearing _IsClosing lets the next Close act.
		/// </summary>
		public void Open()
		{
			if ( mStates.IsRunning() == false )
			{
				mStates.Goto( "StateInit" );
				mStates.Start( 500 );
				this._IsClosing = false;
			}
		}

        /// <summary>
        /// Updates the contact's badge, then asks the machine for StateStopTimer, which hides the
        /// loading dialog and stops it.
        /// </summary>
        public void Close()
		{
			if (_IsClosing)
			{
				return;
			}
			_IsClosing = true;

			if (_ContactInfo != null) _ContactInfo.UpdateBadge();

			mStates.Request( "StateStopTimer" );
		}

		public async void PushChat( string pTagStr, string pStr )
		{
			System.Console.WriteLine("********PushChat:"+pTagStr+":"+pStr);

            // Sends as the signed-in user to the contact. The push notice goes out only once the
            // server has returned the stored chat and its id.
            // SendChat throws when the server does not store the chat; the text then goes back
            // into the editor when it is still empty, so it can be sent again.
            Chat chat = null;
            try
            {
                chat = await ChatService.Instance.SendChat(RxNotificationHub.GetUniqueUserID(), AccountService.Instance.User.FullName, mContact.UniqueId, mContact.FullName, pStr );
            }
            catch (Exception pException)
            {
                System.Console.WriteLine("PushChat: " + pException.Message);
            }
            if (chat != null)
            {
                RxNotificationHub.SendChat(pTagStr, chat.Id, pStr);
            }
            else
            {
                Device.BeginInvokeOnMainThread(() => { if (string.IsNullOrEmpty(mEditor.Text)) mEditor.Text = pStr; });
                return;
            }

            ModelChat theModelChat = new ModelChat(chat, false);
            System.Console.WriteLine("********PushChat:Add chat id:" + chat.Id);
            // The chat is drawn only if its id is not already in _ChatList, so a chat brought in
            // by a poll or notification in the meantime is not shown twice.
            if (AddToChatList(chat)) AddChat(theModelChat, false);
        }

        /// <summary>
        /// Scroll target is the content height minus the visible height: 2000 of content in a 600
        /// high view gives an offset of 1400, the bottom.
        /// </summary>
        public async void InternalAddChat(ModelChat pChat)
        {
            mMessageList.Add(pChat);
            await mMessageList.ScrollToAsync(0, this.mMessageList.ContentSize.Height - this.mMessageList.Height, true);
        }

        /// <summary>
        /// Scrolls to the bottom twice, 100 ms apart, so that if the content grew after the first
        /// scroll, as it can right after a batch of chats is added, the second still reaches the
        /// bottom.
        /// </summary>
        public async void InternalScrollChat()
        {
            await mMessageList.ScrollToAsync(0, this.mMessageList.ContentSize.Height - this.mMessageList.Height, true);
            await Task.Delay(100);
            await mMessageList.ScrollToAsync(0, this.mMessageList.ContentSize.Height - this.mMessageList.Height, true);
        }

        /// <summary>
        /// Posts to the main thread, records the chat in ModelData and draws it with a scroll to
        /// the bottom.
        /// </summary>
        public void AddChat(ModelChat pChat, bool pExternal = false)
		{
            Device.BeginInvokeOnMainThread(() =>
            {
                ModelData.AddChat(pChat);

                InternalAddChat(pChat);
            });
		}

        /// <summary>
        /// No posting or scrolling here: callers already run on the main thread and scroll once
        /// after the whole batch.
        /// </summary>
        public void BatchAddChat(ModelChat pChat, bool pExternal = false)
        {
            ModelData.AddChat(pChat);

            mMessageList.Add(pChat);
        }

        /// <summary>
        /// Draws the editor's text as a chat from the signed-in user dated now; nothing is sent to
        /// the server.
        /// </summary>
        public void AddChat()
		{
			ModelChat modelChat = new ModelChat( AccountService.Instance.User, mContact, this.mEditor.Text, DateTime.Now, true );
			AddChat( modelChat );
		}

		/// <summary>
		/// Linear search of _ChatList matching on Id only; returns null when no chat has that id.
		/// </summary>
		public Chat FindChat( Chat pChat )
		{
			foreach ( Chat chat in _ChatList )
			{
				if ( pChat.Id == chat.Id ) return chat;
			}
			return null;
		}

		/// <summary>
		/// Returns true only when the chat was new and added, which callers use to decide whether
		/// to draw it.
		/// </summary>
		public bool AddToChatList( Chat pChat )
		{
			if ( FindChat( pChat ) == null )
			{
                System.Console.WriteLine("AddToChatList:Add chat id:" + pChat.Id);
				_ChatList.Add( pChat );
				return true;
			}
			return false;
		}

		/// <summary>
		/// Fetches the whole conversation on the main thread and replaces _ChatList with it,
		/// drawing each chat in order and scrolling once at the end; a null result only logs.
		/// </summary>
		public async void GetChats( string pFromIdStr, string pToIdStr )
		{
            Device.BeginInvokeOnMainThread(async () =>
            {
                _ChatList = await ChatService.Instance.GetChats( pFromIdStr, pToIdStr);

                if (_ChatList != null)
                {
                    foreach (Chat theChat in _ChatList)
                    {
                        System.Console.WriteLine("***GetChats::FROM:" + theChat.from + " ID:" + theChat.Id + " TEXT:" + theChat.text);
                        BatchAddChat(new ModelChat(theChat, false), false);
                    }
                    InternalScrollChat();
                } else
                {
                    System.Console.WriteLine("GetChats+NO DATA");
                }
            });
		}

        /// <summary>
        /// Compares the server list with _ChatList: an empty local list takes the whole server
        /// list, a longer server list adds only unseen ids, and an equal or shorter one changes
        /// nothing. Both changing branches call UpdateChats again, so polling repeats until the
        /// counts match; with 5 local and 7 on the server, the 2 new ids are added, and the next
        /// pass finds 7 and 7 and stops.
        /// </summary>
        public async void GetChatsUnread(string pFromIdStr, string pToIdStr)
        {
            int currentNrChat = 0;


            currentNrChat = await ChatService.Instance.GetUnreadChats(pFromIdStr, pToIdStr);

                List<Chat> newChatList = await ChatService.Instance.GetChats(pFromIdStr, pToIdStr);
                System.Console.WriteLine("###### OLD:" + _ChatList.Count + " NEW:" + newChatList.Count);
                if(newChatList.Count() == 0) await ChatService.Instance.GetChats(AccountService.Instance.User.UniqueId, pToIdStr);
                

                // Force reset: _ChatList now refers to the server list, and every chat is drawn
                // and its badge reset on the main thread.
                if (_ChatList.Count == 0 && newChatList.Count>0)
                {
                System.Console.WriteLine("####### Force reset");
                    _ChatList = newChatList;
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        foreach (Chat chat in _ChatList)
                        {
                            ModelChat modelChat = new ModelChat(chat, false);
                            BatchAddChat(modelChat, false);
                            RxNotificationHub.ResetBadgeCount(chat.to_id); //Reset text pager
                        }

                        InternalScrollChat();
                    
                });
                // Another pass, which ends at once unless more chats reached the server meanwhile.
                UpdateChats("LoadChats");
            }
                else if (newChatList.Count > _ChatList.Count)
                {
                System.Console.WriteLine("####### Find delta");
                // New chat: any chat of the server list not yet in the local one, which may hold
                // the user's own chats in another order; more than _ChatCount wait for the next poll.
                List<Chat> lNewChats = new List<Chat>();
				for ( var i = 0; i < newChatList.Count && lNewChats.Count < _ChatCount; i++)
				{
						if ( AddToChatList( newChatList[i] ) ) lNewChats.Add( newChatList[i] );
				}
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        foreach (Chat theChat in lNewChats)
                        {
                            ModelChat modelChat = new ModelChat(theChat, false);
                            BatchAddChat(modelChat, false);
                        }

                        InternalScrollChat();
				});
                UpdateChats( "LoadChats" );
            }
            }

		/// <summary>
		/// Posts to the main thread and calls GetChatsUnread with the contact's id first and the
		/// signed-in user's second, the reverse of the order LoadChats gives GetChats.
		/// </summary>
		public void UpdateChats( string pOriginStr)
		{
			Device.BeginInvokeOnMainThread(() => 
			{
				System.Console.WriteLine("****UpdateChats ["+pOriginStr+"] ****");

				string theContactUniqueId = RxNotificationHub.GetUniqueUserID(mContact.Id);
				GetChatsUnread(theContactUniqueId, RxNotificationHub.GetUniqueUserID());
			});
		}

		/// <summary>
		/// A cached list is drawn at once and then updated from the server. With no cache, it
		/// fetches the full conversation with the contact and draws it.
		/// </summary>
		public void LoadChats()
		{
			// The cached chats are put in the message list only on the first load of this page.
			bool lReplay = !_ChatsShown;
			_ChatsShown = true;

			string theContactUniqueId = RxNotificationHub.GetUniqueUserID(mContact.Id);
			
			// Cached chats are drawn locally and then brought up to date from the server; with
			// none, the full conversation is fetched instead.
			if ( _ChatList.Count > 0 )
			{
				Device.BeginInvokeOnMainThread(() => 
				{
					if (lReplay)
					foreach ( Chat chat in _ChatList )
					{
						ModelChat modelChat = new ModelChat( chat, false );
                        BatchAddChat(modelChat, false);
					}
                    InternalScrollChat();
                
                    UpdateChats( "LoadChats" ); // Catch up with server chats, between last notification and now
                });
                _FocusWaitTime = 0.1; //When already loading data, add small wait time
            } else
			{
				GetChats( RxNotificationHub.GetUniqueUserID(), theContactUniqueId );
                _FocusWaitTime = 1.0f;
			}
            
		}

		/// <summary>
		/// Builds the call and hang-up buttons, the message list with the editor row beneath it
		/// inside a scroll view for the main area, the user's own card on one side and the
		/// contact's card with the call button on the other.
		/// </summary>
		public void Create()
		{   
            //Contact info		
            double theLeftSideInfoW = ModelSettings.ScaleX( 200 );
			double theLeftSideInfoH = ModelSettings.ScaleY( 250 );

			RxContactInfo theContactInfo = new RxContactInfo( ModelData.GetUserContact(), theLeftSideInfoW, theLeftSideInfoH );
			RxContactInfo theContactPersonInfo = new RxContactInfo( mContact, theLeftSideInfoW, theLeftSideInfoH );

			mCallBtn = new RxImageButton()
			{ 
				TranslationY = ModelSettings.ScaleY( 20 ), 
				Source = RxImageSource.FromFile( "ContactCall" ), 
				WidthRequest = ModelSettings.ScaleUniform( 90 ), 
				HeightRequest = ModelSettings.ScaleUniform( 90 ), 
				HorizontalOptions = LayoutOptions.CenterAndExpand, 
				VerticalOptions = LayoutOptions.StartAndExpand,
				Command = new Command( async o =>
				{
					// Block and Unblock wrap the whole command, so the screensaver is held off
					// during alerts, the fade and the page push.
					ScreensaverPage.Block();
                    // Checks run in order: an IsProef patient gets a disclaimer; a patient user
                    // lacking RechtenContactBellen or RechtenContact is refused; otherwise, with
                    // internet, a video call page opens with a new Guid in "N" form, 32 hex
                    // digits.
                    if (AccountService.Instance.Patient != null && AccountService.Instance.Patient.IsProef)
                    {
                        await UserDialogs.Instance.AlertAsync(Strings.ProefZorgDisclaimer, Strings.GeenPatientGekoppeld, Strings.OK);
                    }
                    else if (AccountService.Instance.User.IsPatient == true && (AccountService.Instance.User.RechtenContactBellen == false || AccountService.Instance.User.RechtenContact == false))
                    {
                        await UserDialogs.Instance.AlertAsync(Strings.GeenRechtenVoorDezeFunctie, Strings.ErrorTitle, Strings.OK);
                    }
                    else
                    {
                        // Dims the page and restores it, 50 ms each, as press feedback.
                        await this.FadeTo(0.5, 50, Easing.CubicInOut);
                        await this.FadeTo(1, 50, Easing.CubicIn);
                        
                        if (ModelSettings.HasInternet)
                        {
                            await Navigation.PushAsync(new RxVideoCallPage(mContact, Guid.NewGuid().ToString("N"), true));
                        } else
                        {
                            DialogService.ShowError(Strings.NoInternetConnection);
                        }
					}

					ScreensaverPage.Unblock();
				})
			};

			mHangupBtn = new RxImageButton()
			{
				Source = RxImageSource.FromFile( "ContactHang" ), 
				WidthRequest = ModelSettings.ScaleUniform( 90 ), 
				HeightRequest = ModelSettings.ScaleUniform( 90 ), 
				HorizontalOptions = LayoutOptions.CenterAndExpand, 
				VerticalOptions = LayoutOptions.StartAndExpand,
				Command = new Command( async o =>
				{
                    ScreensaverPage.Touch();
                    
                    await this.FadeTo(0.5, 50, Easing.CubicInOut);
                    await this.FadeTo(1, 50, Easing.CubicIn);
				})
			};

            //Chat area	
            double theSidesPadding = 2.0f * RxFonts.EntrySizeM;
            // The list takes the main height less the editor row, which is two entry font sizes
            // tall.
            mMessageList = new MessageListView( mContact.Firstname )
			{ 
				BackgroundColor = RxColors.PHOTO_DESKTOP2_BKG_COLOR,
				VerticalOptions = LayoutOptions.FillAndExpand,
				HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = _Desktop._MainHeight-theSidesPadding
            };

			mEditor = new RxEditor()
			{
				BackgroundColor = Color.White,
				Keyboard = Keyboard.Default,
				HeightRequest = theSidesPadding,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.End,
                
			};

			double theSendBtnInside = theSidesPadding * 0.5f;
			// The send button is 70% of the editor row's height.
			double theSendBtnSize = theSidesPadding * 0.7;

			mSendBtn = new RxImageButton()
			{ 
				Source = RxImageSource.FromFile( "SendBtn" ), 
				WidthRequest = theSendBtnSize, 
				HeightRequest = theSendBtnSize, 
				HorizontalOptions = LayoutOptions.Center, 
				VerticalOptions = LayoutOptions.Center,
				Command = new Command( async o =>
				{
                    ScreensaverPage.Block();
					// Empty text only blocks and unblocks the screensaver; a patient user lacking
					// RechtenContactChat or RechtenContact is refused.
					if ( !String.IsNullOrEmpty(mEditor.Text) )
					{
                        if (AccountService.Instance.User.IsPatient == true && (AccountService.Instance.User.RechtenContactChat == false || AccountService.Instance.User.RechtenContact == false))
                        {
                            await UserDialogs.Instance.AlertAsync(Strings.GeenRechtenVoorDezeFunctie, Strings.ErrorTitle, Strings.OK);
                        }
                        else
                        {
                            await this.FadeTo(0.5, 50, Easing.CubicInOut);
                            await this.FadeTo(1, 50, Easing.CubicIn);
                                
                                if (ModelSettings.HasInternet)
                                {
                                    // PushChat is not awaited, so the editor clears at once; if
                                    // the server does not store the chat, PushChat puts the text
                                    // back only while the editor is still empty.
                                    PushChat(mContact.UniqueId, mEditor.Text);
                                    mEditor.Text = string.Empty;
                                } else
                                {
                                    DialogService.ShowError(Strings.NoInternetConnection);
                                }
                            
                        }
					}
					ScreensaverPage.Unblock();
				})
			};

			_ScrollView = new ScrollView()
			{
				Content = new StackLayout() // Just used to hold vertical elements
				{
					Orientation = StackOrientation.Vertical, 
	
					Children = 
					{ 	mMessageList, 
						new StackLayout() 
						{ 
							Orientation = StackOrientation.Horizontal,
							Padding = new Thickness( ModelSettings.ScaleUniform( 0 ) ),
							Children = 
							{ 
								mEditor, 
								mSendBtn 
							} 
						} 
					} 
				} ,
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Fill
			};
			_ScrollView.Scrolled += new EventHandler<ScrolledEventArgs>( (sender, e) =>
			{
			} );

			this._Desktop.AddToMain( _ScrollView );

			this._Desktop.AddToSide( false, theContactInfo );
			
			this._Desktop.AddToSide( true, new StackLayout() { Children = { theContactPersonInfo, mCallBtn } } );
		}

		/// <summary>
		/// The cached list is restored before Open so StateInit can see whether chats exist; each
		/// "chat" notification then triggers a poll through UpdateChats.
		/// </summary>
		protected override void OnAppearing()
		{
			RxStats.LogPage( "Chat" );
			ScreensaverPage.Touch();

			System.Console.WriteLine("************ CONTACT PAGE OnAppearing **********");
			base.OnAppearing();

			string theContactUniqueId = RxNotificationHub.GetUniqueUserID(mContact.Id);
			_ChatList = GetChatList( theContactUniqueId );

            Open();

            RxNotificationHub.SendLocation( "Chat pagina" ); //Send log event

            RxNotificationHub.ResetBadgeCount(mContact.UniqueId); //Reset text pager
            

            RxNotificationHub.Subscribe( "chat", "ContactPage", this, async (RxNotificationCMD pCMD, string pID, Object pPage ) =>
			{
                UpdateChats("Subscribe:chat");
			});

            System.Console.WriteLine("************ CONTACT PAGE OnAppearing FINISHED **********");
		}

        /// <summary>
        /// Unsubscribing first keeps notifications from polling after the page is gone; _ChatList
        /// is then stored under the contact's id so the next visit starts from it.
        /// </summary>
        protected override void OnDisappearing()
        {
        ScreensaverPage.Touch();
                System.Console.WriteLine("************ CONTACT PAGE OnDisAppearing **********");
            base.OnDisappearing();

            RxNotificationHub.UnSubscribe("chat", "ContactPage");
            RxNotificationHub.ResetBadgeCount(mContact.UniqueId); //Reset text pager
            System.Console.WriteLine("************ CONTACT PAGE OnDisAppearing MIDDLE **********");
            Close();

            //Store chat list
            string theContactUniqueId = RxNotificationHub.GetUniqueUserID(mContact.Id);
            SetChatList(theContactUniqueId, _ChatList);

            System.Console.WriteLine("************ CONTACT PAGE OnDisAppearing FINISHED **********");
        }
        

        #region Automaton states

        /// <summary>
        /// Shows the loading dialog, which StateFocus or StateStopTimer hides; with cached chats
        /// the load wait drops to 0, otherwise the 0.15 default stays.
        /// </summary>
        public int StateInit( RxState pState, float pTime )
		{
			ScreensaverPage.Touch();
			mStates.mDegbugOnOff = false;
			DialogService.ShowLoading( Strings.ChatLoading );
			if (_ChatList.Count == 0)
			{
			} else
			{
				_LoadWaitTime = 0.0f;
			}

			pState.Next();

			return 0;
		}

		/// <summary>
		/// Calls LoadChats once, after the state has been active longer than _LoadWaitTime, then
		/// moves on; until then each call only touches the screensaver.
		/// </summary>
		public int StateLoad( RxState pState, float pTime )
		{
			ScreensaverPage.Touch();
			if ( pState.GetTimeActive() > _LoadWaitTime )
			{
				LoadChats();
				pState.Next();
			}
			return 0;
		}

		/// <summary>
		/// Waits until _FocusWaitTime has passed, then focuses the editor, hides the loading dialog
		/// and moves on.
		/// </summary>
		public int StateFocus( RxState pState, float pTime )
		{
			ScreensaverPage.Touch();
			if ( pState.GetTimeActive() < _FocusWaitTime  )
			{
				return 0;
			}
			if(mEditor != null) mEditor.Focus();
			DialogService.HideLoading();
			pState.Next();
			return 0;
		}

		/// <summary>
		/// Unlike the other states it does not touch the screensaver; once active longer than 15 it
		/// hands over to StateCheck.
		/// </summary>
		public int StateWait( RxState pState, float pTime )
		{
			if ( pState.GetTimeActive() > 15 ) mStates.Request( "StateCheck" );
			return 0;
		}

		/// <summary>
		/// Polls the server, then returns to StateWait, so the machine alternates between the two
		/// until Close requests StateStopTimer.
		/// </summary>
		public int StateCheck( RxState pState, float pTime )
		{
			ScreensaverPage.Touch();
			
			UpdateChats( "StateCheck" ); // Needed to find chats when notification is MISSED

			mStates.Request( "StateWait" );
			return 0;
		}

		public int StateStopTimer( RxState pState, float pTime)
		{
			DialogService.HideLoading();
			mStates.Stop(); //Stop the states so it can be opened again later
			pState.Next();
			return 0;
		}

		/// <summary>
		/// StateEnd does nothing, and StateEmptyGUI, the second handler every state is registered
		/// with, does nothing either.
		/// </summary>
		public int StateEnd( RxState pState, float pTime )
		{
			return 0;
		}
		public int StateEmptyGUI( RxState pState, float pTime )
		{
			return 0;
		}
        #endregion
        #region Automaton

        /// <summary>
        /// Registers, all with 0 as first argument, Init, Load, Focus, Wait, Check, StopTimer and
        /// End in that order; the names must match the strings given to Goto and Request.
        /// </summary>
        public void InitStates()
		{			
			mStates.Add( 0, "StateInit", StateInit, StateEmptyGUI );
			mStates.Add( 0, "StateLoad", StateLoad, StateEmptyGUI );
			mStates.Add( 0, "StateFocus", StateFocus, StateEmptyGUI );

			mStates.Add( 0, "StateWait", StateWait, StateEmptyGUI );
			mStates.Add( 0, "StateCheck", StateCheck, StateEmptyGUI );

			mStates.Add( 0, "StateStopTimer", StateStopTimer, StateEmptyGUI );
			mStates.Add( 0, "StateEnd", StateEnd, StateEmptyGUI );

			mStates.Goto( "StateInit" );
		}
        #endregion
    }
}
