/*
 * Shows a full-screen video call prompt, for an outgoing call this device places or an incoming
 * one it must answer, chosen by pIsCallingFlag. The page lays out a caller card, a status line and
 * a hang-up button, plus an accept button for incoming calls. Ringing is driven by an RxStateList
 * of named update methods, started through Open in OnAppearing and stopped through Close in
 * OnDisappearing. Replies arrive as notification-hub commands subscribed only while the page is
 * visible: accept launches RxVideoChatPage, while deny or a cancel from another device pops the
 * page. The static _GUIDStr holds the chat GUID of the most recently constructed page and is sent
 * with every connect, accept and deny.
 */
using System;
using Xamarin.Forms;
using System.Threading.Tasks;
using Acr.UserDialogs;

namespace Dementia
{
	public class RxVideoCallPage : ContentPage
	{
		private User 				_User = null;
		private RxCallerInfo		_Caller = null;
		private RxFancyLabel		_InfoText = null;
		private RxImageButton		_AcceptButton = null;
		private RxImageButton		_HangupButton = null;
		private bool				_IsClosing = false;
		/// <summary>
		/// Time a wait state stays active before it rings again and moves on; it is compared with
		/// GetTimeActive in StateWait1 and StateWait2.
		/// </summary>
		private int         		_TimeOutSecs = 4;
		/// <summary>
		/// Try budget for StateCountDown and StateSendRequest; with the post-decrement test, a
		/// start value of 10 allows ten passes and the eleventh call ends the call.
		/// </summary>
		private int         		_TimeOutTries = 10;
		/// <summary>
		/// Static, so every page instance uses the GUID given to the last constructor; the button
		/// handlers read it through the class name.
		/// </summary>
		public static string        _GUIDStr = string.Empty;

		// State Machine
		public static int			_InternalIndex = 0;
		/// <summary>
		/// Taken from the static counter in Create, so each page instance has its own number in the
		/// appear and disappear log lines.
		/// </summary>
		public int                 	_PageIndex = 0;
		public RxStateList     		mStates = new RxStateList("RxVideoCallPage");
		private bool            	_IsCallingFlag = false;
		private bool 				_IsReplyingFlag = false;
		/// <summary>
		/// Set by the first InternalReturn so that only one PopAsync happens when several paths
		/// (deny, cancel, timeout, hang-up) ask to leave; cleared at the end of OnAppearing.
		/// </summary>
		private bool 				_IsReturning = false;
        public static bool			_IsOpened = false;
		/// <summary>
		/// The two re-entrancy flags clear each other: OnAppearing resets the disappearing flag and
		/// OnDisappearing resets the appearing flag, so each body runs once per appear and
		/// disappear pair.
		/// </summary>
		public bool					_OnAppearingReEntrancyFlag = false;
		public bool					_OnDisappearingReEntrancyFlag = false;
		
		public RxVideoCallPage (User pUser, string pChatGUID, bool pIsCallingFlag)
		{
			_GUIDStr = pChatGUID;
			_IsCallingFlag = pIsCallingFlag;
			NavigationPage.SetHasNavigationBar(this, false);
			// InitStates registers the state methods, and those methods use the _User, _Caller and
			// _InfoText that Create sets up.
			Create (pUser, _IsCallingFlag);
			InitStates();
		}
		
		public void Open()
		{
			// Starting only when the machine is not running stops a repeated call from restarting
			// it; clearing _IsClosing lets a later Close request the stop again.
			if(mStates.IsRunning() == false)
			{
				mStates.Start(1000);
				_IsClosing = false;
			}
		}
		
		public void Close()
		{
			// Repeated calls request StateStopTimer only once, until Open clears the flag.
			if(_IsClosing == true)
			{
				return;
			}
			
			_IsClosing = true;
			
			mStates.Request ("StateStopTimer");
		}
		
		public void Create (User pUser, bool pIsCallingFlag)
		{
			// Update Internal index
			_PageIndex = _InternalIndex++;

			// Initialize Data
			_User = pUser;
			
			double wItemWidth = ModelSettings.ScaleX(300);
			double wItemHeight = ModelSettings.ScaleY(400);
			
			double wAcceptHangupWidth = ModelSettings.ScaleX(90);
			double wAcceptHangupHeight = ModelSettings.ScaleY(90);
			
			// The status line is given twice the XL font size as its height.
			double wInfoFontSize = (RxFonts.FontsizeXL * 2);
			
			double wOffsetX = ((float) Preferences.ScreenWidth - wItemWidth) / 2f;
			// Centres the card, the status line and the button row as one block: the height left
			// after all three is split evenly above and below.
			double wOffsetY = ((float) Preferences.ScreenHeight - wItemHeight - wInfoFontSize - wAcceptHangupHeight) / 2f;

			// Create Controls
			_Caller = new RxCallerInfo (_User, wItemWidth, wItemHeight);
			
			_InfoText = new RxFancyLabel () {
				Text = string.Empty,
				TextColor = RxColors.HEADER_TEXT_COLOR,
				FontFamily = "DIN-Medium",
				FontSize = (float) RxFonts.FontsizeXL,
				
				HorizontalTextAlignment = TextAlignment.Center,
				VerticalTextAlignment = TextAlignment.Center,
				LineBreakMode = LineBreakMode.WordWrap,
				
				HeightRequest = wInfoFontSize,
				WidthRequest = Preferences.ScreenWidth
			};
			
			_AcceptButton = new RxImageButton () { 
				Source = RxImageSource.FromFile("ContactCall"),
				Command = new Command( async (o) => {
					// Shared with the hang-up command, so a double tap, or a tap on the other
					// button during the animation and the 500 ms delay, is ignored.
					if(_IsReplyingFlag == true)
					{
						return;
					}
					
					_IsReplyingFlag = true;
					
					ScreensaverPage.Touch ();
					
					if(_AcceptButton != null)
					{
						await _AcceptButton.ScaleTo(0.95, 50, Easing.CubicOut);
						
						await _AcceptButton.ScaleTo(1.0, 50, Easing.CubicIn);
					}

					// For an incoming call, accept goes to the caller with the chat GUID. The
					// cancel that follows is sent to this user's own ID and tagged with this
					// device, so on this user's other devices the cancel handler in OnAppearing
					// closes their copy of the page with the already-answered text.
					if(_IsCallingFlag == false)
					{
						RxNotificationCMD wCmd = new RxNotificationCMD("accept", RxNotificationHub.GetUniqueUserID(), _User.UniqueId);
						wCmd.Set("guid", RxVideoCallPage._GUIDStr);
						RxNotificationHub.SendCmd(wCmd);

						await Task.Delay(500);

						wCmd = new RxNotificationCMD("cancel", RxNotificationHub.GetUniqueUserID(), RxNotificationHub.GetUniqueUserID());
						wCmd.Set("device", ModelData.UniqueInstanceId);
						RxNotificationHub.SendCmd(wCmd);
					}
					
					// Launch opens the chat page in both directions, and InternalLaunch derives
					// the channel from the caller's ID.
					Launch();
					
					_IsReplyingFlag = false;
				})
			};


			_HangupButton = new RxImageButton () { 
				Source = RxImageSource.FromFile("ContactHang"),
				Command = new Command( async (o) => {
					if(_IsReplyingFlag == true)
					{
						return;
					}
					
					_IsReplyingFlag = true;
					
					ScreensaverPage.Touch ();
					
					if(_HangupButton != null)
					{
						await _HangupButton.ScaleTo(0.95, 50, Easing.CubicOut);
						
						await _HangupButton.ScaleTo(1.0, 50, Easing.CubicIn);
					}

					// Deny is sent for outgoing and incoming calls alike; the other side's deny
					// subscriber returns with the no-user-found message.
					RxNotificationCMD wCmd = new RxNotificationCMD("deny", RxNotificationHub.GetUniqueUserID(), _User.UniqueId);
					wCmd.Set ("guid", RxVideoCallPage._GUIDStr);
					RxNotificationHub.SendCmd(wCmd);

					await Task.Delay(500);

					wCmd = new RxNotificationCMD("cancel", RxNotificationHub.GetUniqueUserID(), RxNotificationHub.GetUniqueUserID());
					// The hang mark makes this user's other devices show the already-rejected text
					// instead of already-answered.
					wCmd.Set ("hang", "1");
					wCmd.Set("device", ModelData.UniqueInstanceId);
					RxNotificationHub.SendCmd(wCmd);

					Return ();

					_IsReplyingFlag = false;
				})
			};

			double sx = ModelSettings.ScaleX (40);
            double sy = ModelSettings.ScaleY(40);

            // Centres two buttons and the sx gap between them; for example, with a 1000-wide
            // screen, 90-wide buttons and a 40 gap, accept starts at (1000 - 180 - 40) / 2 = 390
            // and hang-up at 390 + 90 + 40 = 520.
            double wOffset1X = ((float)Preferences.ScreenWidth - wAcceptHangupWidth * 2 - sx) / 2f;
            // The button row ends sy above the bottom edge.
            double wOffset1Y = (float)Preferences.ScreenHeight - wAcceptHangupHeight - sy;

            // Layout all controls


            AbsoluteLayout.SetLayoutFlags(_Caller, AbsoluteLayoutFlags.None);
			AbsoluteLayout.SetLayoutBounds(_Caller, new Rectangle(wOffsetX, wOffsetY, wItemWidth, wItemHeight));
			
			AbsoluteLayout.SetLayoutFlags(_InfoText, AbsoluteLayoutFlags.None);
			// The status line spans the full width, sy below the caller card.
			AbsoluteLayout.SetLayoutBounds(_InfoText, new Rectangle(0.0, wOffsetY + wItemHeight + sy,
			                                                         Preferences.ScreenWidth, wInfoFontSize));
			
			if(pIsCallingFlag == false)
			{
				AbsoluteLayout.SetLayoutFlags(_AcceptButton, AbsoluteLayoutFlags.None);
				AbsoluteLayout.SetLayoutBounds(_AcceptButton, new Rectangle(wOffset1X, wOffset1Y, wAcceptHangupWidth, wAcceptHangupHeight));
			
				wOffset1X += (wAcceptHangupWidth + sx);
			}
			else
			{
				// Outgoing calls have no accept button, so hang-up is centred alone: (1000 - 90) /
				// 2 = 455 with the numbers above.
				wOffset1X = ((float)Preferences.ScreenWidth - wAcceptHangupWidth) / 2f;
			}
			
			AbsoluteLayout.SetLayoutFlags(_HangupButton, AbsoluteLayoutFlags.None);
			AbsoluteLayout.SetLayoutBounds(_HangupButton, new Rectangle(wOffset1X, wOffset1Y, wAcceptHangupWidth, wAcceptHangupHeight));

			// Create Content
			AbsoluteLayout wLayout = new AbsoluteLayout () {
				BackgroundColor = RxColors.PHOTO_DESKTOP_BKG_COLOR,
				WidthRequest = Preferences.ScreenWidth,
				HeightRequest = Preferences.ScreenHeight
			};
			
			wLayout.Children.Add(_Caller);
			wLayout.Children.Add(_InfoText);
			wLayout.Children.Add(_HangupButton);
			
			// The accept button is given bounds and added only for incoming calls.
			if(pIsCallingFlag == false)
			{
				wLayout.Children.Add(_AcceptButton);
			}
			
			Content = wLayout;
		}
		
		public void Return (string pStr)
		{
			// Posts the error dialog and then the pop to the main thread, in that order.
			Device.BeginInvokeOnMainThread(() => {
				DialogService.ShowError(pStr);

                InternalReturn();
            });
		}
		
        public void Return ()
		{
			Device.BeginInvokeOnMainThread(() => {
                InternalReturn();
            });
		}


        public async void InternalReturn()
        {
            if (_IsReturning)
            {
                return;
            }

            _IsReturning = true;


            await Navigation.PopAsync();
        }
		
		public void Launch()
		{
            Device.BeginInvokeOnMainThread(() => {
                InternalLaunch();
            });
		}

        public async void InternalLaunch()
        {
            // Both sides derive the same channel from the caller's unique ID: the caller uses its
            // own account and the callee uses the other user's.
            string wChannelID = ((_IsCallingFlag == true) ? ("cf" + AccountService.Instance.User.UniqueId) : ("cf" + _User.UniqueId));
            await Navigation.PushAsync(new RxVideoChatPage(wChannelID, _User));

            // Removing this prompt after the push leaves the chat page in its place, so going back
            // from the chat does not land here.
            Navigation.RemovePage(this);
        }
		
		protected override void OnAppearing ()
		{
            RxStats.LogPage("Beeldbellen bellen");
            WMService.Instance.DisablePopupTaskWindow();
            ScreensaverPage.Touch();

            // Clearing this flag lets the next OnDisappearing run fully; the appearing flag below
            // keeps a repeated OnAppearing from subscribing and opening twice.
            _OnDisappearingReEntrancyFlag = false;

			if(_OnAppearingReEntrancyFlag == true)
			{
				return;
			}
			
			_OnAppearingReEntrancyFlag = true;

            _IsOpened = true;

            base.OnAppearing ();

            DialogService.HideLoading();

			Console.WriteLine ("***********OnAppearing*********:" + _PageIndex);

			// Subscriptions are keyed by the page name, and OnDisappearing removes them with the
			// same key.
			RxNotificationHub.Subscribe("accept", "RxVideoCallPage", this, (pCMD, pID, pPage) =>
			{
				Launch();
			});	
			
			RxNotificationHub.Subscribe("deny", "RxVideoCallPage", this, (pCMD, pID, pPage) =>
			{
				Return(string.Format (Strings.VideochatNoUserFound, _User.Firstname));

            });

            RxNotificationHub.Subscribe("cancel", "RxVideoCallPage", this, (pCMD, pID, pPage) =>
            {
                var wString = pCMD.Get("device");
                // A cancel carrying this device's own instance ID echoes a reply made here and is
                // ignored. A cancel from any other device closes this page, and the hang mark
                // picks the rejected or the answered message.
                bool wSameDevice = ((string.Compare(ModelData.UniqueInstanceId, wString) == 0) ? true : false);
                if (wSameDevice == false)
                {
                    string wHang = pCMD.Get("hang");
                    if (string.IsNullOrEmpty(wHang) == false)
                    {
                        Return(Strings.VideoCallAlreadyRejected);
                    }
                    else
                    {
                        Return(Strings.VideoCallAlreadyAnswered);
                    }
                }
                // The shared instance ID is cleared after every cancel, whether or not it came
                // from this device.
                ModelData.UniqueInstanceId = string.Empty;
            });

            Open();

			// Lets InternalReturn pop again during this appearance.
			_IsReturning = false;
		}
		
		protected override void OnDisappearing ()
		{
			ScreensaverPage.Touch ();

            _OnAppearingReEntrancyFlag = false;

            if (_OnDisappearingReEntrancyFlag == true)
            {
                return;
            }

            _OnDisappearingReEntrancyFlag = true;
            
            // Stops the ringing started by StateInit and the wait states.
            RxSoundSystem.Stop(-1);

            base.OnDisappearing ();

			// Close asks the state machine to stop before the hub subscriptions are removed.
			Close();

			Console.WriteLine ("***********OnDisappearing*********:" + _PageIndex);

			RxNotificationHub.UnSubscribe("accept", "RxVideoCallPage");
			RxNotificationHub.UnSubscribe("deny", "RxVideoCallPage");
            RxNotificationHub.UnSubscribe("cancel", "RxVideoCallPage");

            _IsOpened = false;

            WMService.Instance.EnablePopupTaskWindow();
		}
		
		protected override bool OnBackButtonPressed()
		{
			// On other platforms the back button acts as the hang-up button and sends deny and
			// cancel; returning true keeps the system from popping the page, because Return in
			// that command does the pop.
			if (Preferences._IOS == true) {

				return base.OnBackButtonPressed();
			}

			if (_HangupButton != null &&
                _HangupButton.Command != null) {

				_HangupButton.Command.Execute (null);
			}

            return true;
        }
		
		public int StateInit (RxState pState, float pTime)
		{
			mStates.mDegbugOnOff = false;
			
			RxSoundSystem.PlayCallSound (AccountService.Instance.User);
			
			// The caller posts a system chat to the other user and jumps to StateSendRequest; the
			// callee calls Next and starts waiting.
			if (_IsCallingFlag == true)
			{
				_InfoText.Text = string.Format(Strings.VideochatCalling, _User.Firstname);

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
		
		public int StateCountDown (RxState pState, float pTime)
		{
			ScreensaverPage.Touch ();
			
			// Post-decrement: the test sees 10, 9 … 1 as true, and the eleventh call sees 0 and
			// asks the machine to stop.
			if (_TimeOutTries-- > 0)
			{
				pState.Next();
				return 0;
			}
			
			mStates.Request ("StateStopTimer");

			return 0;
		}	
		
		/// <summary>
		/// Toggled on every update of either wait state, so the caller card pulses and the status
		/// text alternates with and without two trailing dots.
		/// </summary>
		bool lInOutFlag = false;
		public int StateWait1 (RxState pState, float pTime)
		{
			ScreensaverPage.Touch ();
			
			lInOutFlag = !lInOutFlag;
			_Caller.AnimateCalling(lInOutFlag);
			_InfoText.Text = string.Format(Strings.VideochatTryReachingYou, _User.Firstname) + ((lInOutFlag == true) ? ".." : string.Empty);
			
			// After more than _TimeOutSecs in this state, the ring sound is replayed and
			// StateCountDown uses up one try.
			if (pState.GetTimeActive () > _TimeOutSecs) 
			{
				RxSoundSystem.PlayCallSound (AccountService.Instance.User);
				
				mStates.Request ("StateCountDown");
			}

			return 0;
		}

		public int StateSendRequest (RxState pState, float pTime)
		{
			ScreensaverPage.Touch ();
			
			// Each pass sends one connect command with the chat GUID; once the tries run out, a
			// missed-call chat and an error are posted and the page returns.
			if (_TimeOutTries-- > 0)
			{
				RxNotificationCMD wNotificationCmd = new RxNotificationCMD("connect", RxNotificationHub.GetUniqueUserID(), _User.UniqueId);
				wNotificationCmd.Set ("guid", _GUIDStr);
				
				RxNotificationHub.SendCmd(wNotificationCmd);
				
				pState.Next();
				return 0;
			}
			
			RxNotificationHub.SendChat(_User.UniqueId, "SYSTEM", string.Format(Strings.VideochatMissedCall, AccountService.Instance.User.Firstname));
			DialogService.ShowError(string.Format(Strings.VideochatCallFailedRetry, _User.Firstname));
			Return ();
			
			return 0;
		}

		public int StateWait2 (RxState pState, float pTime)
		{
			ScreensaverPage.Touch ();
			
			lInOutFlag = !lInOutFlag;
			_Caller.AnimateCalling(lInOutFlag);
			_InfoText.Text = string.Format(Strings.VideochatCalling, _User.Firstname) + ((lInOutFlag == true) ? ".." : string.Empty);
			
			// Connect is sent again every _TimeOutSecs until a reply handler or the try limit ends
			// the call.
			if (pState.GetTimeActive () > _TimeOutSecs) 
			{
				RxSoundSystem.PlayCallSound (AccountService.Instance.User);
				mStates.Request ("StateSendRequest");
			}

			return 0;
		}

		public int StateStopTimer (RxState pState, float pTime)
		{	
			mStates.Stop ();
			pState.Next ();
			
			return 0;
		}

		public int StateEnd (RxState pState, float pTime)
		{
			return 0;
		}

		public int StateEmptyGUI (RxState pState, float pTime)
		{
			return 0;
		}
		
		public void InitStates ()
		{
			// These names are the ones that Request and Goto use in the state methods; Next is
			// called from StateInit, StateCountDown, StateSendRequest and StateStopTimer.
			mStates.Add(0, "StateInit",		    new RxState.UpdateFunc (StateInit), new RxState.OnGUIFunc (StateEmptyGUI));
			mStates.Add(0, "StateCountDown",	new RxState.UpdateFunc (StateCountDown), new RxState.OnGUIFunc (StateEmptyGUI));
			
			mStates.Add(0, "StateWait1",		new RxState.UpdateFunc (StateWait1), new RxState.OnGUIFunc (StateEmptyGUI));
			
			mStates.Add(0, "StateSendRequest",	new RxState.UpdateFunc (StateSendRequest), new RxState.OnGUIFunc (StateEmptyGUI));
			mStates.Add(0, "StateWait2",		new RxState.UpdateFunc (StateWait2), new RxState.OnGUIFunc (StateEmptyGUI));
			
			mStates.Add(0, "StateInit",		    new RxState.UpdateFunc (StateInit), new RxState.OnGUIFunc (StateEmptyGUI));
			mStates.Add(0, "StateStopTimer",	new RxState.UpdateFunc (StateStopTimer), new RxState.OnGUIFunc (StateEmptyGUI));
			
			mStates.Add(0, "StateEnd",		    new RxState.UpdateFunc (StateEnd), new RxState.OnGUIFunc (StateEmptyGUI));
			
			// Selects StateInit as the first state; Open starts the machine from OnAppearing.
			mStates.Goto("StateInit");
		}
	}
}
