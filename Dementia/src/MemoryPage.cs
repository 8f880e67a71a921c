/*
 * Runs a memory card game page for one or two players as a polling state machine: mStates, started
 * with an argument of 100 when the page appears, calls the current state method on each tick.
 * Loading fetches memory.xml through a KioskController and then falls back to the main menu. The
 * menu's start buttons and the bottom menu's abort and restart buttons only request game states.
 * Each game loops between a turn state that waits for two flipped tiles and a check state that
 * scores or resets them, then ends with a timed message that returns to the menu. Scores, turn
 * owner and round count live in fields that all states share.
 */
using System;
using Xamarin.Forms;
using System.Linq;

namespace Dementia
{
    class MemoryPage : RxHeaderPage
    {
        /// <summary>
        /// Named state machine for the page; InitStates registers every state method, and the
        /// methods move it on with pState.Next or mStates.Request.
        /// </summary>
        public RxStateList mStates = new RxStateList("MemoryPage");

        /// <summary>
        /// Holds both the game table and the main menu; the states switch between them with
        /// ShowBase and ShowOverlay.
        /// </summary>
        RxFlipOverlay _Main;
        RxMemoryTable _GameTable;

        RxGameSideMenu _SideLeft;
        RxGameSideMenu _SideRight;
        RxGameMainMenu _MainMenu;
        RxGameBottomMenu _InGameMenu;
        Label _TitleLabel;

        /// <summary>
        /// Guards Close against running twice; Open clears it again.
        /// </summary>
        bool _IsClosing = false;
        KioskController _KioskController;
        bool _IsP2Game = false;
        int _ScoreP1 = 0;
        int _ScoreP2 = 0;
        /// <summary>
        /// Count shown after GamesRound in the title. In one-player games it grows only on a miss,
        /// so it ends as one plus the number of misses. In two-player games ChangeP2Turn raises it
        /// after every checked pair.
        /// </summary>
        int _Beurt = 1;
        /// <summary>
        /// True while player 1 owns the turn in a two-player game; Reset sets it false so that
        /// ChangeP2Turn(true) in State2PGameCreate hands the first turn to player 1.
        /// </summary>
        bool _IsP1Beurt = true;
        /// <summary>
        /// Seconds the two flipped tiles stay face up before the check states judge the pair,
        /// compared against GetTimeActive.
        /// </summary>
        public double _WaitFlipped = 1.5;
        /// <summary>
        /// Seconds the end message stays before the page returns to StateInit.
        /// </summary>
        int _GameEndMessageTimeoutSecs = 5;

        /// <summary>
        /// Builds and places all widgets, wires the menu callbacks and registers the states;
        /// nothing is loaded until the page appears.
        /// </summary>
        public MemoryPage()
            : base("Memory", string.Concat(Preferences.StandardHelpURL, "memory.html"),
                ModelSettings.ScaleY(106), 
                ModelSettings.ScaleX(150), 
                ModelSettings.ScaleY(542),
                ModelSettings.ScaleY(50),
                RxColors.DESKTOP_BKG_COLOR)
        {
            _TitleLabel = new Label()
            {
                FontSize= RxFonts.FontsizeXL,
                FontFamily = "DIN-Medium",
                TextColor = RxColors.GAME_TEXT_COLOR,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            // The left side belongs to player 1 and the right side to player 2; both stay hidden
            // until Reset(true) shows them.
            _SideLeft = new RxGameSideMenu(AccountService.Instance.User.FullName, 0, _Desktop._SideWidth, _Desktop._MainHeight);
            _SideRight = new RxGameSideMenu(Strings.GamesPlayer2, 0, _Desktop._SideWidth, _Desktop._MainHeight);
            _MainMenu = new RxGameMainMenu("splMemory", "Memory", _Desktop._MainWidth, _Desktop._MainHeight);
            _InGameMenu = new RxGameBottomMenu(_Desktop._MainWidth, _Desktop._BottomHeight);

            _Desktop.AddToSide(false, _SideLeft, 1);
            _Desktop.AddToSide(true, _SideRight, 1);
            _Desktop.AddToBottom(_InGameMenu);


            _Desktop.AddToTop(_TitleLabel);


            _GameTable = new RxMemoryTable(0, 0, _Desktop._MainWidth, _Desktop._MainHeight);
            // The overlay sits inside the main area, so the main rectangle keeps its size but its
            // origin is moved to 0,0.
            Rectangle r = _Desktop.GetMainRect();
            r.X = 0;
            r.Y = 0;
            _Main = new RxFlipOverlay(_GameTable, _MainMenu, r);

            _Desktop.AddToMain(_Main);

            // These callbacks only log and request states; all game work happens inside the state
            // methods on later ticks.
            _InGameMenu._AbortGame = () => { AbortGame(); };
            _InGameMenu._RestartGame = () => { RestartGame(); };
            _MainMenu._Start1PGame = () => { Game1PStart(); };
            _MainMenu._Start2PGame = () => { Game2PStart(); };

            // Everything but the main menu starts hidden, which matches what Reset(false) does in
            // StateInit.
            _SideRight.IsVisible = false;
            _SideLeft.IsVisible = false;
            _GameTable.IsVisible = false;
            _InGameMenu.IsVisible = false;



            InitStates();
        }

        /// <summary>
        /// Creates a fresh table sized to the main area and adds it directly to the desktop's main
        /// area, outside the _Main overlay.
        /// </summary>
        public void SetupGameTable()
        {
            _GameTable = new RxMemoryTable(0,0, _Desktop._MainWidth, _Desktop._MainHeight);
            _Desktop.AddToMain(_GameTable);
        }

        /// <summary>
        /// StateInit runs Reset(false), which zeroes the scores and hides the game widgets before
        /// the menu is shown again.
        /// </summary>
        public void AbortGame()
        {
            RxStats.LogAction("Memory.GameAbort", string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
			ScreensaverPage.Touch ();
            mStates.Request("StateInit");
        }

        /// <summary>
        /// Starts the same mode again, judged by _IsP2Game from the last start, after re-reading
        /// the player names; a one-player restart leaves the right-side name as it was.
        /// </summary>
        public void RestartGame()
        {
            RxStats.LogAction("Memory.GameRestart", string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
			ScreensaverPage.Touch ();

            _SideLeft.SetName(_MainMenu.GetPlayer1Name());
            if (_IsP2Game == false)
            {
                mStates.Request("State1PGameStart");
                return;
            }
            _SideRight.SetName(_MainMenu.GetPlayer2Name());
            mStates.Request("State2PGameStart");
        }

        public void Game1PStart()
        {
            RxStats.LogAction("Memory.1PGameStart", string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
			ScreensaverPage.Touch ();

            _IsP2Game = false;
            _SideLeft.SetName(_MainMenu.GetPlayer1Name());
            mStates.Request("State1PGameStart");
        }

        public void Game2PStart()
        {
            RxStats.LogAction("Memory.2PGameStart", string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
			ScreensaverPage.Touch ();

            _IsP2Game = true;
            _SideLeft.SetName(_MainMenu.GetPlayer1Name());
            _SideRight.SetName(_MainMenu.GetPlayer2Name());
            mStates.Request("State2PGameStart");
        }


        /// <summary>
        /// Each appearance restarts loading through Open, so memory.xml is fetched again every time
        /// the page is shown.
        /// </summary>
        protected override void OnAppearing()
        {
            RxStats.LogPage("Memory");
            Console.WriteLine("******** OnAppearing *********");
            base.OnAppearing();

            Open();
        }

        protected override void OnDisappearing()
        {
            Console.WriteLine("******** OnDisappearing *********");
            base.OnDisappearing();
            Close();
        }


        public void Open()
        {
            // The state is set before the timer starts, so the first tick already loads memory.xml.
            // If the timer is still running after a reopen, only the state changes.
            mStates.Goto("StateLoadInit");
            if (mStates.IsRunning() == false)
                mStates.Start(100);
            _IsClosing = false;
        }


        public void Close()
        {

            if (_IsClosing == true)
                return;
            _IsClosing = true;
            // Stopping goes through StateStopTimer, which calls mStates.Stop once the machine
            // reaches that state.
            mStates.Request("StateStopTimer");
        }


        /// <summary>
        /// Only visible side menus are updated, so callers must set visibility first, as
        /// Reset(true) does; in a one-player game the right side stays hidden and its score is
        /// skipped.
        /// </summary>
        public void SetScores()
        {
            if (_SideLeft.IsVisible)
                _SideLeft.SetScore(_ScoreP1);
            if (_SideRight.IsVisible)
                _SideRight.SetScore(_ScoreP2);
        }

        /// <summary>
        /// True shows the left side, the table and the bottom menu, and the right side only in
        /// two-player games; false hides all four. Scores, turn and round are cleared and the title
        /// is emptied either way. Exceptions are only logged.
        /// </summary>
        public void Reset(bool pGameOnOff)
        {
            try
            {
                _ScoreP1 = 0;
                _ScoreP2 = 0;
                _Beurt = 1;
                _IsP1Beurt = false;

                _TitleLabel.Text = string.Empty;

                if (pGameOnOff)
                {
                    _SideLeft.IsVisible = true;
                    _SideRight.IsVisible = _IsP2Game;
                    _GameTable.IsVisible = true;
                    _InGameMenu.IsVisible = true;
                    SetScores();
                }
                else
                {
                    _SideLeft.IsVisible = false;
                    _SideRight.IsVisible = false;
                    _GameTable.IsVisible = false;
                    _InGameMenu.IsVisible = false;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("Exception in reset:" + e.ToString());
            }
        }

        /// <summary>
        /// A false flag keeps the current player but still refreshes the colours and title and
        /// counts a round. Example: after player 2 finds a pair, _IsP1Beurt stays false, the right
        /// side stays highlighted and _Beurt goes from 3 to 4.
        /// </summary>
        public void ChangeP2Turn(bool pChangeFlag)
        {
            if (pChangeFlag)
                _IsP1Beurt = !_IsP1Beurt;
            if (_IsP1Beurt)
            {
                _SideLeft.SetColor(RxColors.GAME_TEXT_ACTIVE_COLOR);
                _SideRight.SetColor(RxColors.GAME_TEXT_COLOR);

                _TitleLabel.Text = string.Format(Strings.GamesPlayerTurn, _MainMenu.GetPlayer1Name());
            }
            else
            {
                _SideLeft.SetColor(RxColors.GAME_TEXT_COLOR);
                _SideRight.SetColor(RxColors.GAME_TEXT_ACTIVE_COLOR);

                _TitleLabel.Text = string.Format(Strings.GamesPlayerTurn, _MainMenu.GetPlayer2Name());
            }

            _Beurt++;
            Console.WriteLine("ChangeP2Turn");
        }

        /// <summary>
        /// The turn states call this silently right after the second flip so the verdict shows at
        /// once; the check states call it again with sound once the wait is over.
        /// </summary>
        public bool CheckGoodOrBad(bool pPlaySound=false)
        {
            if (_GameTable.IsFlippedSame())
            {
               _TitleLabel.Text = Strings.GamesPlayCorrect;

                if (pPlaySound)
                {
                    RxSoundSystem.PlayGameCorrectSound(AccountService.Instance.User);
                }
                return true;
            }

            _TitleLabel.Text = Strings.GamesPlayFault;

            if (pPlaySound)
            {
                RxSoundSystem.PlayGameErrorSound(AccountService.Instance.User);
            }
            return false;
        }


        public void ShowEndMessage(string pStr)
        {
            DialogService.ShowSuccess(pStr);
            _TitleLabel.Text = pStr;
        }

        #region States

        // --------- GENERIC -------

        public int StateLoadInit(RxState pState, float pTime)
        {
            // Starts loading memory.xml from the backend and shows a loading dialog;
            // StateWaitLoading, registered next, polls for the result.
            _KioskController = new KioskController(Preferences.StandardBackendURL + "memory.xml");
            _KioskController.Load();
            DialogService.ShowLoading(Strings.GamesLoadingMemory);
            pState.Next();
            return 0;
        }

        /// <summary>
        /// Polls on every tick until the controller is no longer busy. Success needs a good result
        /// and HasCategories, and then the flow moves on to StateInit and the menu. Any failure
        /// shows an error and stops the timer, so the page stays idle until Open runs again.
        /// </summary>
        public int StateWaitLoading(RxState pState, float pTime)
        {
            if (_KioskController._IsBusy)
                return 0;
            if (_KioskController._ResultIsGood && _KioskController.HasCategories())
            {
                DialogService.HideLoading();
                pState.Next();
                return 0;
            }
            DialogService.HideLoading();
            DialogService.Alert(Strings.ErrorTitle, Strings.ErrorLoadingGameMemory);
            mStates.Request("StateStopTimer");
            return 0;
        }

		/// <summary>
		/// Hides the game and shows the menu overlay, then moves on to StateWait, which idles until
		/// a menu button requests a game state.
		/// </summary>
		public int StateInit(RxState pState, float pTime)
		{
			Reset(false);
			_Main.ShowOverlay();
			pState.Next();
			return 0;
		}

		public int StateWait(RxState pState, float pTime)
		{
			return 0;
		}

        // -------- 2P GAME -------
		public int State2PGameStart(RxState pState, float pTime)
		{
			// The table is built in the next state, State2PGameCreate, while this loading dialog
			// is shown; Reset(true) sets turn and round again.
			DialogService.ShowLoading(Strings.GamesLoadingGame);
			_IsP1Beurt = false;
			_Beurt = 1;
			
			Reset(true);
			SetScores();
			_Main.ShowBase();
			pState.Next();
			return 0;
		}

		public int State2PGameCreate(RxState pState, float pTime)
		{
			// ChangeP2Turn(true) flips _IsP1Beurt from false to true so player 1 starts; it also
			// bumps _Beurt to 2, which the following line sets back to 1.
			_GameTable.Create(0, 0, _Desktop._MainWidth, _Desktop._MainHeight);
			_Main.ShowBase();

			ChangeP2Turn(true);
			_Beurt = 1;
			DialogService.HideLoading();
			pState.Next();
			return 0;
		}

		public int State2PGameBeurt(RxState pState, float pTime)
		{
			// The round number replaces the turn or verdict text only after this state has been
			// active more than 3 seconds, so that text can be read first.
			if (pState.GetTimeActive() > 3)
				_TitleLabel.Text = Strings.GamesRound + " " + _Beurt;

			// Two face-up tiles end the turn: the tiles are locked, the verdict text is shown and
			// the machine moves on to the timed check.
			if (_GameTable.CountFlipped() == 2)
			{
				_GameTable.LockTiles();
				CheckGoodOrBad(false);

				pState.Next();
			}

			// When no tiles are left visible, every pair has been removed by HideFlipped and the
			// game ends.
			if (_GameTable.CountVisible() == 0)
			{
				mStates.Request("State2PGameEnd");
			}
			return 0;
		}

		public int State2PGameCheckFlipped(RxState pState, float pTime)
		{
			ScreensaverPage.Touch();
			// Waits _WaitFlipped seconds with both tiles shown; Touch runs on every tick of the
			// wait.
			if (pState.GetTimeActive() < _WaitFlipped)
				return 0;
			CheckGoodOrBad(true);
			// A match removes the pair, scores for the current player and keeps the turn; a miss
			// turns the tiles back and passes the turn. Example: player 1 at 2 points finds a
			// pair, reaches 3 and plays again.
			bool wSwitchTurn = true;
			if (_GameTable.IsFlippedSame())
			{
				_GameTable.HideFlipped();

				wSwitchTurn = false;
				if (_IsP1Beurt) { _ScoreP1++; _SideLeft.SetScore(_ScoreP1); } else { _ScoreP2++; _SideRight.SetScore(_ScoreP2); }
			}
			else
			{
				_GameTable.ResetFlipped();
			}
			_GameTable.UnLockTiles();

			ChangeP2Turn(wSwitchTurn);

			// Request is used here instead of Next, because the turn state is registered before
			// this one.
			mStates.Request("State2PGameBeurt");
			return 0;
		}

		public int State2PGameEnd(RxState pState, float pTime)
		{
			RxSoundSystem.PlayGameWinSound(AccountService.Instance.User);

			// Equal scores give a draw; otherwise the higher score names the winner from the
			// menu's player names. The next state keeps the message up.
			if (_ScoreP1 == _ScoreP2)
			{
				ShowEndMessage(Strings.GamesDraw);
			}
			else
			{
				if (_ScoreP1 > _ScoreP2)
				{
					ShowEndMessage(string.Format(Strings.GamesPlayerWon, _MainMenu.GetPlayer1Name()));
				}
				else
				{
					ShowEndMessage(string.Format(Strings.GamesPlayerWon, _MainMenu.GetPlayer2Name()));
				}
			}

			pState.Next();
			return 0;
		}

		public int State2PGameEndScore(RxState pState, float pTime)
		{
			// After _GameEndMessageTimeoutSecs seconds the result is logged and the page returns
			// to the menu.
			if (pState.GetTimeActive() > _GameEndMessageTimeoutSecs)
			{
				RxStats.LogAction("Memory.2PGameEnd", string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
				mStates.Request("StateInit");
			}

			return 0;
		}

        // -------- 1P GAME -------
		public int State1PGameStart(RxState pState, float pTime)
		{
			DialogService.ShowLoading(Strings.GamesLoadingGame);

            // Only player 1's score is cleared and only the left side is highlighted, since
            // one-player games never switch turns.
            _Beurt = 1;
            _ScoreP1 = 0;
            Reset(true);
            SetScores();
            _SideLeft.SetColor(RxColors.GAME_TEXT_ACTIVE_COLOR);
            _Main.ShowBase();

            pState.Next();
           
            return 0;
        }

        public int State1PGameCreate(RxState pState, float pTime)
        {
            _GameTable.Create(0, 0, _Desktop._MainWidth, _Desktop._MainHeight);
            _Main.ShowBase();

            _Beurt = 1;
            DialogService.HideLoading();
            pState.Next();
            return 0;
        }

        public int State1PGameBeurt(RxState pState, float pTime)
        {
            // The round number appears after one second here, against three seconds in the
            // two-player turn state.
            if (pState.GetTimeActive() > 1)
                _TitleLabel.Text = Strings.GamesRound + " " + _Beurt;


            if (_GameTable.CountFlipped() == 2)
            {
                _GameTable.LockTiles();
                CheckGoodOrBad(false);
                
                pState.Next();
            }

            if (_GameTable.CountVisible() == 0)
            {
                mStates.Request("State1PGameEnd");
            }
            return 0;
        }

        public int State1PGameCheckFlipped(RxState pState, float pTime)
        {
			ScreensaverPage.Touch();
            if (pState.GetTimeActive() < _WaitFlipped)
                return 0;
            CheckGoodOrBad(true);
            // A match removes the pair and scores; a miss turns the tiles back and counts one more
            // round. Example: finishing with 3 misses leaves _Beurt at 4.
            if (_GameTable.IsFlippedSame())
            {
                _GameTable.HideFlipped();

                _ScoreP1++;
                _SideLeft.SetScore(_ScoreP1);
            }
            else
            {
                _GameTable.ResetFlipped();
                _Beurt++;
            }
			
            _GameTable.UnLockTiles();
            _SideLeft.SetColor(RxColors.GAME_TEXT_ACTIVE_COLOR);
            mStates.Request("State1PGameBeurt");
            return 0;
        }

        public int State1PGameEnd(RxState pState, float pTime)
        {
            RxSoundSystem.PlayGameWinSound(AccountService.Instance.User);
            // _Beurt is one plus the misses, so a game without a single miss reports 1.
            ShowEndMessage(string.Format(Strings.GamesSuccesWithinRounds, _Beurt ));
            pState.Next();
            return 0;
        }

        public int State1PGameEndScore(RxState pState, float pTime)
        {
            if (pState.GetTimeActive() > _GameEndMessageTimeoutSecs)
            {
                RxStats.LogAction("Memory.1PGameEnd", string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                mStates.Request("StateInit");
            }
            return 0;
        }

        // --------- GENERIC --------
        public int StateStopTimer(RxState pState, float pTime)
        {
            // Stops the timer that drives the states, then steps on to StateEnd, which does
            // nothing; Open later restarts from StateLoadInit.
            mStates.Stop();
            pState.Next();
            return 0;
        }

        public int StateEnd(RxState pState, float pTime)
        {
            return 0;
        }

        /// <summary>
        /// The second callback given to every state; it does nothing.
        /// </summary>
        public int StateEmptyGUI(RxState pState, float pTime)
        {
            return 0;
        }

        /// <summary>
        /// The Add order follows the flow: each state that calls pState.Next is followed by the
        /// state it hands over to, for example StateLoadInit, StateWaitLoading, StateInit,
        /// StateWait. States reached only by Request can sit anywhere, but reordering the others
        /// changes where Next leads.
        /// </summary>
        public void InitStates()
        {
            mStates.Add((int)RxStateList.StateType.Function, "StateLoadInit", StateLoadInit, StateEmptyGUI);
            mStates.Add((int)RxStateList.StateType.Function, "StateWaitLoading", StateWaitLoading, StateEmptyGUI);
            mStates.Add((int)RxStateList.StateType.Function, "StateInit", StateInit, StateEmptyGUI);
            mStates.Add((int)RxStateList.StateType.Function, "StateWait", StateWait, StateEmptyGUI);
            mStates.Add((int)RxStateList.StateType.Function, "State1PGameStart", State1PGameStart, StateEmptyGUI);
            mStates.Add((int)RxStateList.StateType.Function, "State1PGameCreate", State1PGameCreate, StateEmptyGUI);
            mStates.Add((int)RxStateList.StateType.Function, "State1PGameBeurt", State1PGameBeurt, StateEmptyGUI);
            mStates.Add((int)RxStateList.StateType.Function, "State1PGameCheckFlipped", State1PGameCheckFlipped, StateEmptyGUI);
            mStates.Add((int)RxStateList.StateType.Function, "State1PGameEnd", State1PGameEnd, StateEmptyGUI);
            mStates.Add((int)RxStateList.StateType.Function, "State1PGameEndScore", State1PGameEndScore, StateEmptyGUI);
            mStates.Add((int)RxStateList.StateType.Function, "State2PGameStart", State2PGameStart, StateEmptyGUI);
            mStates.Add((int)RxStateList.StateType.Function, "State2PGameCreate", State2PGameCreate, StateEmptyGUI);
            mStates.Add((int)RxStateList.StateType.Function, "State2PGameBeurt", State2PGameBeurt, StateEmptyGUI);
            mStates.Add((int)RxStateList.StateType.Function, "State2PGameCheckFlipped", State2PGameCheckFlipped, StateEmptyGUI);
            mStates.Add((int)RxStateList.StateType.Function, "State2PGameEnd", State2PGameEnd, StateEmptyGUI);
            mStates.Add((int)RxStateList.StateType.Function, "State2PGameEndScore", State2PGameEndScore, StateEmptyGUI);
            mStates.Add((int)RxStateList.StateType.Function, "StateStopTimer", StateStopTimer, StateEmptyGUI);
            mStates.Add((int)RxStateList.StateType.Function, "StateEnd", StateEnd, StateEmptyGUI);
            // StateInit is selected at construction; Open later jumps to StateLoadInit before it
            // starts the timer.
            mStates.Goto("StateInit");
            mStates._DebugOnOff = true;
        }
        #endregion
       
    }
}
