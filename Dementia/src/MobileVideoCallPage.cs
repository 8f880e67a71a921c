/*
 * Shows a full-screen ringing screen for a video call with one contact, either as the caller
 * (pIsCallingFlag true) or as the one being called. A timer-driven state list animates the screen
 * and replays the ring. As caller it resends "connect" commands; as callee it counts down tries.
 * Notification hub commands coordinate the outcome: "accept" launches the video chat page, while
 * "deny", "cancel" or running out of tries pops this page. "cancel" also tells this user's other
 * devices, named by a "device" value, that the call was answered or rejected here. OnAppearing
 * subscribes to those commands and starts the states through Open, and OnDisappearing stops them
 * through Close and unsubscribes.
 */
using System;
using System.Timers;
using System.Threading.Tasks;
using Xamarin.Forms;
using Splat;

namespace Dementia
{
	public class MobileVideoCallPage : ContentPage
	{
		private User 				_User 				= null;
    
		private MobileCallerInfo 	_Caller				= null;
		private RxFancyLabel    	_InfoText			= null;
		private RxImageButton 		_AcceptButton		= null;
		private RxImageButton 		_HangupButton		= null;

		/// <summary>
		/// The wait states request their next step once their active time is over _TimeOutSecs.
		/// _TimeOutTries is post-decremented by StateSendRequest or StateCountDown, so starting at
		/// 10 it allows 10 passes, and the 11th call sees 0 and ends the attempt.
		/// </summary>
		private int					_TimeOutSecs		= 4;
		private int					_TimeOutTries		= 10;
    
		/// <summary>
		/// Set while an accept or hang-up tap is being handled, so a second tap during the scale
		/// animation and the sends is ignored.
		/// </summary>
		private bool				_IsReplyingFlag		= false;
		private bool				_IsClosing			= false;
		/// <summary>
		/// Static counter shared by all instances; each Create takes the next value as _PageIndex,
		/// which only appears in the console log lines.
		/// </summary>
		public  static int			_InternalIndex		= 0;
		public	int					_PageIndex			= 0;

		private	bool				_IsCallingFlag;
        /// <summary>
        /// Guards InternalReturn so several triggers (deny, cancel, timeout, hang-up) pop the page
        /// only once; OnAppearing clears it.
        /// </summary>
        private bool				_IsReturning		= false;
        public	static bool			_IsOpened			= false;

        /// <summary>
        /// Each lifecycle override clears the other's flag and returns early if its own is already
        /// set, so repeated OnAppearing or OnDisappearing calls without the opposite one in between
        /// do their work once.
        /// </summary>
        public	bool				_OnAppearingReEntrancyFlag;
        public	bool				_OnDisappearingReEntrancyFlag;

		public	RxStateList			mStates 			= new RxStateList("RxVideoCallPage");
		/// <summary>
		/// Static, so each new page overwrites the call id that every instance then sends as
		/// "guid".
		/// </summary>
		public	static string		_GUIDStr			= string.Empty;
		/// <summary>
		/// Toggled on every wait-state tick to alternate the caller animation and the trailing
		/// "..".
		/// </summary>
		private bool				lInOutFlag			= false;

		public MobileVideoCallPage (User pUser, string pChatGUID, bool pIsCallingFlag)
        {
			_GUIDStr 				= pChatGUID;
            _IsCallingFlag 			= pIsCallingFlag;
            NavigationPage.SetHasNavigationBar(this, false);
            // Create builds _Caller and _InfoText before InitStates registers the states that
            // update them.
            Create(pUser, _IsCallingFlag);
            InitStates();
		}

		public void Open()
		{
			// Only starts the state list when it is not running, and re-arms Close by clearing
			// _IsClosing.
			if(!mStates.IsRunning())
			{
				mStates.Start(1000);
                _IsClosing = false;
            }
		}

		public void Close()
		{
			// Close stops the states once; later calls do nothing until Open runs again.
			if(_IsClosing)
			{
				return;
			}
            _IsClosing = true;
            // StateStopTimer stops the list itself, so stopping goes through the state list rather
            // than directly.
            mStates.Request("StateStopTimer");
		}

        public void Create(User pUser, bool pIsCallingFlag)
        {
            _PageIndex 		= _InternalIndex++;
            _User 			= pUser;

            double pCallerWidth 	= ModelSettings.ScaleUniform(400);
            double pCallerHeight 	= ModelSettings.ScaleUniform(400);
            double pLabelHeight 	= RxFonts.FontsizeXL * 2;
            
            _Caller					= new MobileCallerInfo(_User, pCallerWidth, pCallerHeight)
		    {
				HorizontalOptions 	= LayoutOptions.CenterAndExpand,
				VerticalOptions 	= LayoutOptions.CenterAndExpand
		    };
            
            _InfoText 				= new RxFancyLabel()
			{
				Text 				= string.Empty,
				TextColor 			= RxColors.HEADER_TEXT_COLOR,
				FontFamily 			= "DIN-Medium",
				FontSize 			= RxFonts.FontsizeXL,
                
				HorizontalOptions 	= LayoutOptions.Fill,
				VerticalOptions 	= LayoutOptions.FillAndExpand,
				HorizontalTextAlignment = TextAlignment.Center,
				VerticalTextAlignment   = TextAlignment.Center,
                LineBreakMode           = LineBreakMode.WordWrap,

                HeightRequest 		= pLabelHeight,
		        WidthRequest 		= Preferences.ScreenWidth
	    	};
            _AcceptButton			= new RxImageButton()
			{
				Source 				= RxImageSource.FromFile("ContactCall"),
				
				HorizontalOptions 	= LayoutOptions.CenterAndExpand,
				VerticalOptions 	= LayoutOptions.CenterAndExpand,
				
				Command 			= new Command(async (o) =>
				{
					ScreensaverPage.Touch();

					if(App.Instance.CheckInternet() == false)
					{
						return;
					}
					// Only the callee sends "accept"; a caller reaching this branch just launches.
					// The follow-up "cancel" goes to this user's own id and carries this install's
					// id as "device", so the user's other devices close their ringing pages while
					// this one ignores it.
					if(_IsReplyingFlag == false)
					{
						_IsReplyingFlag  = true;

						await this.ScaleTo(0.95, 50, Easing.CubicOut);
						await this.ScaleTo(1.0, 50, Easing.CubicIn);

						if(!_IsCallingFlag)
						{
							RxNotificationCMD lCMD		= new RxNotificationCMD("accept", RxNotificationHub.GetUniqueUserID(), _User.UniqueId);
							lCMD.Set("guid", _GUIDStr);
							RxNotificationHub.SendCmd(lCMD);

							// Short pause between the two sends, keeping "accept" ahead of
							// "cancel".
							await Task.Delay(100);

							RxNotificationCMD lCMD2  	= new RxNotificationCMD("cancel", RxNotificationHub.GetUniqueUserID(), RxNotificationHub.GetUniqueUserID());
							lCMD2.Set("device", ModelData.UniqueInstanceId);
							RxNotificationHub.SendCmd(lCMD2);
						}

						Launch();

						_IsReplyingFlag  = false;
					}
				})
			};

           _HangupButton 			= new RxImageButton()
			{
				Source 				= RxImageSource.FromFile("ContactHang"),
				
				HorizontalOptions 	= LayoutOptions.CenterAndExpand,
				VerticalOptions 	= LayoutOptions.CenterAndExpand,
				
				Command 			= new Command(async (o) =>
				{
					ScreensaverPage.Touch();

					if(_IsReplyingFlag == false)
					{
						_IsReplyingFlag  = true;

						await this.ScaleTo(0.95, 50, Easing.CubicOut);
						await this.ScaleTo(1.0, 50, Easing.CubicIn);

						// Send notification
						RxNotificationCMD lCMD1		= new RxNotificationCMD("deny", RxNotificationHub.GetUniqueUserID(), _User.UniqueId);
						lCMD1.Set("guid", _GUIDStr);
						RxNotificationHub.SendCmd(lCMD1);

						await Task.Delay(100);

						RxNotificationCMD lCMD2  	= new RxNotificationCMD("cancel", RxNotificationHub.GetUniqueUserID(), RxNotificationHub.GetUniqueUserID());
						lCMD2.Set("hang", "1");
						lCMD2.Set("device", ModelData.UniqueInstanceId);
						RxNotificationHub.SendCmd(lCMD2);

						Return();

						_IsReplyingFlag = false;
					}
				})
			};

            double lIconWidth    	= ModelSettings.ScaleX(40);
            double lIconHeight    	= ModelSettings.ScaleY(40);

            // The callee gets a two-column grid: the picture and text span both columns, and the
            // bottom row holds hang-up on the left and accept on the right, with rows sized 3:1:1.
            // The caller gets one column with rows sized 4:1:1 and no accept button.
            if(!pIsCallingFlag)
            {
                Grid lGrid          		= new Grid()
                {
                    BackgroundColor       	= RxColors.PHOTO_DESKTOP_BKG_COLOR,
                    ColumnSpacing       	= 0,
                    RowSpacing          	= 0,
                    HorizontalOptions   	= LayoutOptions.Fill,
                    VerticalOptions     	= LayoutOptions.Fill,
                    RowDefinitions      	=   {
                                            	new RowDefinition { Height = new GridLength(3, GridUnitType.Star) },
												new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
                                                new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
                                            	}, 
                    ColumnDefinitions   	=  	{
                                            	new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                                            	new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                                            	}
                };
                lGrid.Children.Add(_Caller, 0, 2, 0, 1);
               	lGrid.Children.Add(_InfoText, 0, 2, 1, 2);
               	lGrid.Children.Add(_HangupButton, 0, 2);
               	lGrid.Children.Add(_AcceptButton, 1, 2);
                Content             		= lGrid;
            }
            else
            {
                Grid lGrid						= new Grid()
                {
                    BackgroundColor   			= RxColors.PHOTO_DESKTOP_BKG_COLOR,
                    ColumnSpacing   			= 0,
                    RowSpacing      			= 0,
                    HorizontalOptions   		= LayoutOptions.Fill,
                    VerticalOptions     		= LayoutOptions.Fill,
                    RowDefinitions      		=   {
													new RowDefinition { Height = new GridLength(4, GridUnitType.Star) },
													new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
													new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
													}, 
                    ColumnDefinitions   		=   {
													new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
													}
                };
                lGrid.Children.Add(_Caller, 0, 0);
               	lGrid.Children.Add(_InfoText, 0, 1);
               	lGrid.Children.Add(_HangupButton, 0, 2);
                Content             		= lGrid;
            }
        }


		public void Return(string pStr)
		{
			// UI work is marshalled to the main thread because notification callbacks and state
			// ticks may arrive on other threads.
			Device.BeginInvokeOnMainThread(() => 
			{
				// The error message is shown with a timeout of 1000 before the page pops.
				DialogService.ShowErrorWithTimeOut(pStr, 1000);
				InternalReturn();
			});
		}

		public void Return()
		{
			Device.BeginInvokeOnMainThread(() => 
			{
				InternalReturn();
			});
		}

		public async void InternalReturn()
		{
			if(_IsReturning)
			{
				return;
			}
			_IsReturning = true;

		    await Navigation.PopAsync();
		}

		public void Launch()
		{
			Device.BeginInvokeOnMainThread(() =>
			{
				InternalLaunch();
			});
		}

		public async void InternalLaunch()
		{
		    // Both sides derive the same room: the caller uses its own id, and the callee uses
		    // _User's id, which is the caller. So both get "cf" plus the caller's unique id.
		    string lRoomName = "cf" + (_IsCallingFlag ? (AccountService.Instance.User.UniqueId) : _User.UniqueId);
					
		    await Navigation.PushAsync(new MobileVideoChatPage(lRoomName, _User));
		    // This page is removed after the chat page is pushed, so going back from the chat does
		    // not return to the ringing screen.
		    Navigation.RemovePage(this);
		}

		// --------------------------------------------------------------

		protected override void OnAppearing()
		{
			RxStats.LogPage("MobileBeeldbellen.Bellen");
			WMService.Instance.DisablePopupTaskWindow();
            ScreensaverPage.Touch();

            _OnDisappearingReEntrancyFlag    = false;
            
            if(_OnAppearingReEntrancyFlag)
            {
                return;
            }
            _OnAppearingReEntrancyFlag       = true;

            _IsOpened = true;

			base.OnAppearing ();

			DialogService.HideLoading();

            Console.WriteLine("***********OnAppearing*********:" + _PageIndex);

			RxNotificationHub.Subscribe("accept" , "MobileVideoCallPage", this, (pCMD, pID, pPage) => {
			 	Launch();
			});
			RxNotificationHub.Subscribe("deny" , "MobileVideoCallPage", this, (pCMD, pID, pPage) => {
			 	Return(string.Format(Strings.VideochatNoUserFound, _User.Firstname));				 	
			});
			RxNotificationHub.Subscribe("cancel" , "MobileVideoCallPage", this, (pCMD, pID, pPage) => 
            {
            	// A "cancel" sent by this same install is ignored; one from another device of this
            	// user ends the ringing here, with the message chosen by whether "hang" is set.
            	if(string.Compare(ModelData.UniqueInstanceId, pCMD.Get("device")) != 0)
            	{
			    	if(!String.IsNullOrEmpty(pCMD.Get("hang")))
			    	{
			 			Return(Strings.VideoCallAlreadyRejected);
			    	}
			    	else
			    	{
			 			Return(Strings.VideoCallAlreadyAnswered);
			    	}
				}
				ModelData.UniqueInstanceId = string.Empty;
			});

			Open();

			_IsReturning = false;
		}

	    protected override void OnDisappearing()
		{
            ScreensaverPage.Touch();
            _OnAppearingReEntrancyFlag       = false;
            
            if(_OnDisappearingReEntrancyFlag)
            {
                return;
            }
            _OnDisappearingReEntrancyFlag    = true;
            
            // The ring sound is stopped whenever the page leaves the screen, whatever ended the
            // call.
            RxSoundSystem.Stop(-1);
			base.OnDisappearing ();

			Close();

            Console.WriteLine("***********OnDisappearing*********:" + _PageIndex);

			// The same command names and subscriber key used in OnAppearing, so the next
			// appearance can subscribe again.
			RxNotificationHub.UnSubscribe("accept" , "MobileVideoCallPage");
			RxNotificationHub.UnSubscribe("deny" , "MobileVideoCallPage");
			RxNotificationHub.UnSubscribe("cancel" , "MobileVideoCallPage");
			WMService.Instance.EnablePopupTaskWindow();

			_IsOpened 		= false;
	    }
        
        protected override bool OnBackButtonPressed() 
        {
			// Only non-iOS back presses are handled: they act like tapping hang-up, and returning
			// true consumes the event.
			if(Preferences._IOS)
			{
				return base.OnBackButtonPressed();
			}

            if (_HangupButton != null && _HangupButton.Command != null) 
	    	{
				_HangupButton.Command.Execute(null);
			}

			return true;
        }


        // --------------------------------------------------------------
		// State machine
		// --------------------------------------------------------------


		// State ------------------------------------------
		public int StateInit( RxState pState, float pTime )
		{
			mStates.mDegbugOnOff = false;
			// The ring starts here for both roles, and the wait states replay it each time their
			// timeout elapses.
			RxSoundSystem.PlayCallSound(AccountService.Instance.User);

			if(_IsCallingFlag)
			{
				_InfoText.Text = string.Format(Strings.VideochatCalling, _User.Firstname);

			 	// The caller also posts a system chat message to the contact before the first
			 	// "connect" is sent.
			 	RxNotificationHub.SendChat(_User.UniqueId, "SYSTEM", string.Format(Strings.VideochatReceiving, AccountService.Instance.User.Firstname));
				mStates.Request("StateSendRequest");
			}
			else
			{
				_InfoText.Text = string.Format(Strings.VideochatTryReachingYou, _User.Firstname);
				pState.Next();
			}
			return 0;
		}

		// State ------------------------------------------
		public int StateCountDown( RxState pState, float pTime )
		{
            ScreensaverPage.Touch();

			// Callee path: each pass goes on to the next state while tries remain; when they run
			// out, the timer stops and the page stays open.
			if(_TimeOutTries-- > 0)
			{
				pState.Next();
				return 0;
			}            
			mStates.Request("StateStopTimer");
			return 0;
		}

		// State ------------------------------------------
		public int StateWait1( RxState pState, float pTime )
		{
            ScreensaverPage.Touch();

			lInOutFlag = !lInOutFlag;
			_Caller.AnimateCalling(lInOutFlag);
			// Every other tick appends "..", giving a blinking-dots effect at the state list's
			// tick rate.
			_InfoText.Text = string.Format(Strings.VideochatTryReachingYou, _User.Firstname) + (lInOutFlag ? ".." : string.Empty);

			// When the wait has lasted over 4, the ring is replayed and control goes back to
			// StateCountDown to use up one try.
			if(pState.GetTimeActive() > _TimeOutSecs)
			{
				RxSoundSystem.PlayCallSound(AccountService.Instance.User);
				mStates.Request("StateCountDown");
			}
            return 0;
		}


		// State ------------------------------------------
		public int StateSendRequest( RxState pState, float pTime )
		{
            ScreensaverPage.Touch();

			if(_TimeOutTries-- > 0)
			{
				// Each try sends a fresh "connect" with the call id. After 10 tries, the caller
				// posts a missed-call chat message, shows a retry error and pops the page.
				RxNotificationCMD lCMD		= new RxNotificationCMD("connect", RxNotificationHub.GetUniqueUserID(), _User.UniqueId);
				lCMD.Set("guid", _GUIDStr);
				RxNotificationHub.SendCmd(lCMD);
				pState.Next();
				return 0;
			}

            RxNotificationHub.SendChat(_User.UniqueId, "SYSTEM", string.Format(Strings.VideochatMissedCall, AccountService.Instance.User.Firstname));
		 	DialogService.ShowError(string.Format(Strings.VideochatCallFailedRetry, _User.Firstname));

			Return();
		 	return 0;
		}


		// State ------------------------------------------
		public int StateWait2( RxState pState, float pTime )
		{
            ScreensaverPage.Touch();

			lInOutFlag = !lInOutFlag;
			_Caller.AnimateCalling(lInOutFlag);
			_InfoText.Text = string.Format(Strings.VideochatCalling, _User.Firstname) + (lInOutFlag ? ".." : string.Empty);

			// Same loop as StateWait1 for the caller, returning to StateSendRequest to resend
			// "connect" after each timeout.
			if(pState.GetTimeActive() > _TimeOutSecs)
			{
				RxSoundSystem.PlayCallSound(AccountService.Instance.User);
				mStates.Request("StateSendRequest");
			}
            return 0;
		}


		// State ------------------------------------------
		public int StateStopTimer( RxState pState, float pTime )
		{
			// Stops the list and moves on, which ends in StateEnd; both are reached only through
			// Request from Close or StateCountDown.
			mStates.Stop();
			pState.Next();
			return 0;
		}

		// State ------------------------------------------
		public int StateEnd( RxState pState, float pTime )
		{
		    return 0;
		}

		// State ------------------------------------------
		public int StateEmptyGUI( RxState pState, float pTime )
		{
			return 0;
		}


		/// <summary>
		/// Every state uses StateEmptyGUI as its second callback, and the list begins at StateInit
		/// when Open starts it.
		/// </summary>
		public void InitStates()
		{
			mStates.Add(0, "StateInit" 			 	, StateInit, 			StateEmptyGUI);
			mStates.Add(0, "StateCountDown"		 	, StateCountDown, 		StateEmptyGUI);
			mStates.Add(0, "StateWait1"		 		, StateWait1, 			StateEmptyGUI);
			mStates.Add(0, "StateSendRequest"		, StateSendRequest, 	StateEmptyGUI);
			mStates.Add(0, "StateWait2"		 		, StateWait2, 			StateEmptyGUI);
			mStates.Add(0, "StateInit" 			 	, StateInit, 			StateEmptyGUI);
			mStates.Add(0, "StateStopTimer"			, StateStopTimer,		StateEmptyGUI);
			mStates.Add(0, "StateEnd" 				, StateEnd,				StateEmptyGUI);

			mStates.Goto("StateInit");
		}
	}
}
