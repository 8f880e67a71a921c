/*
 * Runs a word game for one or two players as a state machine in mStates. Open starts it at
 * StateInit, which shows a loading popup, builds a WordListController, waits for its lists and
 * then shows the menu through the flip overlay. Menu callbacks request a start state. Each mode
 * then chains creation, word placement retried with a rising _TreshHold, and turn and check states
 * that score words until none are left, shows an end message, and returns to StateInit. The
 * handlers share the scores, _Beurt, _IsP1Beurt and _IsP2Game, and Close stops the machine through
 * StateStopTimer.
 */
using System;

using Xamarin.Forms;

using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

using Microsoft.WindowsAzure.MobileServices;

namespace Dementia
{
	class WoordzoekerPage : RxHeaderPage
	{
		/// <summary>
		/// Built with the game table and the main menu; the states switch between them with
		/// ShowBase and ShowOverlay.
		/// </summary>
		RxFlipOverlay _Main;

		RxWoordzoekerTable _GameTable;

        RxGameSideMenu _SideLeft;
        RxGameSideMenu _SideRight;

        RxGameMainMenu _MainMenu;
        RxGameBottomMenu _InGameMenu;

        Label _TitleLabel;

		/// <summary>
		/// Set by Close so that repeated disappear events request StateStopTimer only once; Open
		/// clears it again.
		/// </summary>
		bool _IsClosing = false;

		/// <summary>
		/// Round number shown in the titles. It starts at 1 and grows with each checked turn.
		/// </summary>
		int _Beurt = 1;
		/// <summary>
		/// True while player 1 has the turn in a two-player game. Reset sets it false, and
		/// State2PGameCreate flips it so player 1 starts.
		/// </summary>
		bool _IsP1Beurt = true;

		WordListController _WordListController;
		bool _IsP2Game = false;

		int _ScoreP1 = 0;
		int _ScoreP2 = 0;
		/// <summary>
		/// Second argument to HandlePlaceWords. Each create state resets it to 2, and each failed
		/// placement tick raises it by one.
		/// </summary>
		int _TreshHold = 2;

		/// <summary>
		/// How long, compared with GetTimeActive, the end message stays before the end-score states
		/// return to StateInit.
		/// </summary>
		int _GameEndMessageTimeoutSecs = 4;

		public RxStateList mStates = new RxStateList ("WoordzoekerPage");

		public WoordzoekerPage() : base( "Woordzoeker", Preferences.StandardHelpURL + "woordzoeker.html", ModelSettings.ScaleY (106), ModelSettings.ScaleX (150), ModelSettings.ScaleY (542), ModelSettings.ScaleY (50), RxColors.DESKTOP_BKG_COLOR )
		{
			_TitleLabel = new Label () { FontSize = RxFonts.FontsizeXL, FontFamily = "DIN-Medium", TextColor = RxColors.GAME_TEXT_COLOR, HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.Center };

			// Initial names only; every game start replaces them with the names entered in the
			// main menu.
			_SideLeft = new RxGameSideMenu (AccountService.Instance.User.FullName, 0, _Desktop._SideWidth, _Desktop._MainHeight);
			_SideRight = new RxGameSideMenu (Strings.GamesPlayer2, 0, _Desktop._SideWidth, _Desktop._MainHeight );

			_MainMenu = new RxGameMainMenu ("splWoordZoeker", "Woordzoeker", _Desktop._MainWidth, _Desktop._MainHeight);
			_InGameMenu = new RxGameBottomMenu (_Desktop._MainWidth, _Desktop._BottomHeight );

			_Desktop.AddToSide (false, _SideLeft, 1 );
			_Desktop.AddToSide (true, _SideRight, 1 );
			_Desktop.AddToBottom (_InGameMenu);
			_Desktop.AddToTop (_TitleLabel);

			_GameTable = new RxWoordzoekerTable (0, 0);

			// create the flip overlay thing for the cards...
			var lRect = _Desktop.GetMainRect ();
			// Keeps the size of the main area but zeroes its position for the overlay.
			lRect.X = lRect.Y = 0;
			_Main = new RxFlipOverlay( _GameTable, _MainMenu, lRect  );
			_Desktop.AddToMain( _Main );

			// game
			_InGameMenu._AbortGame = () => this.AbortGame();
			_InGameMenu._RestartGame = () => this.RestartGame();

			// Menu and bottom-menu buttons only request states; the game itself advances inside
			// the state handlers.
			_MainMenu._Start1PGame = () => this.Game1PStart();
			_MainMenu._Start2PGame = () => this.Game2PStart();

            // Everything except the menu stays hidden until Reset(true) at a game start.
            _SideRight.IsVisible = false;
            _SideLeft.IsVisible = false;
			_GameTable.IsVisible = false;
			_InGameMenu.IsVisible = false;

			// create all the states ..
			InitStates ();
		}

		/// <summary>
		/// Builds a new table and adds it straight to the main area, outside _Main; the table that
		/// _Main was built with is not replaced there.
		/// </summary>
		public void SetupGameTable()
		{
			ScreensaverPage.Touch ();
			_GameTable = new RxWoordzoekerTable (0, 0);
			_Desktop.AddToMain( _GameTable );
		}

		public void AbortGame()
		{
			RxStats.LogAction ( "Woordzoeker.GameAbort", string.Empty, string.Empty, string.Empty, string.Empty, string.Empty );

			ScreensaverPage.Touch ();
			mStates.Request("StateInit");
		}

		public void RestartGame()
		{
			RxStats.LogAction ( "Woordzoeker.GameRestart", string.Empty, string.Empty, string.Empty, string.Empty, string.Empty );
			ScreensaverPage.Touch ();
			// Restart keeps the mode stored in _IsP2Game and refreshes the names from the menu
			// before starting over.
			_SideLeft.SetName (_MainMenu.GetPlayer1Name ());

			if ( _IsP2Game )
			{
				_SideRight.SetName ( _MainMenu.GetPlayer2Name () );
				mStates.Request("State2PGameStart");
			}
			else
			{
				mStates.Request("State1PGameStart");
			}
		}

		public void Game1PStart()
		{
			RxStats.LogAction ( "Woordzoeker.1PGameStart", string.Empty, string.Empty, string.Empty, string.Empty, string.Empty );

			ScreensaverPage.Touch ();
			_SideLeft.SetName (_MainMenu.GetPlayer1Name ());
			// Cleared so that RestartGame and Reset treat the game as single-player, which keeps
			// the right panel hidden.
			_IsP2Game = false;
			mStates.Request("State1PGameStart");
		}

		public void Game2PStart()
		{
			RxStats.LogAction ( "Woordzoeker.2PGameStart", string.Empty, string.Empty, string.Empty, string.Empty, string.Empty );

			ScreensaverPage.Touch ();
			_IsP2Game = true;
			_SideLeft.SetName (_MainMenu.GetPlayer1Name ());
			_SideRight.SetName (_MainMenu.GetPlayer2Name ());
			mStates.Request("State2PGameStart" );
		}

		protected override void OnAppearing ()
		{
			RxStats.LogPage("Woordzoeker spel");

			base.OnAppearing ();
			Open ();
		}

		protected override void OnDisappearing ()
		{
			base.OnDisappearing ();
			Close ();
		}

		/// <summary>
		/// Starting only when the machine is not running makes repeated appearances harmless; Goto
		/// selects the first state before Start.
		/// </summary>
		public void Open()
		{
			if (!mStates.IsRunning ()) {
				mStates.Goto ("StateInit");
				mStates.Start (100);
				_IsClosing = false;
			}
		}

		public void Close()
		{
			if (_IsClosing)
				return;

			_IsClosing = true;

			mStates.Request ("StateStopTimer");
		}

		/// <summary>
		/// Updates only visible panels, so Reset sets visibility before it calls this.
		/// </summary>
		public void SetScores()
		{
			if ( _SideLeft.IsVisible )
				_SideLeft.SetScore ( _ScoreP1 );

			if ( _SideRight.IsVisible )
				_SideRight.SetScore ( _ScoreP2 );
		}

		/// <summary>
		/// True shows the left panel, the table and the bottom menu, plus the right panel in
		/// two-player mode; false hides them all. Both clear the scores, round, turn flag and
		/// title. Exceptions are only written to the console.
		/// </summary>
		public void Reset(bool pGameOnOff)
		{
			try {
				_ScoreP1 = 0;
				_ScoreP2 = 0;

				_Beurt = 1;
				_IsP1Beurt = false;
				_TitleLabel.Text = string.Empty;

				// toggle the offender..
				if (pGameOnOff) {

					// toggle game side panels...
					_SideLeft.IsVisible = true;
					_SideRight.IsVisible = _IsP2Game;
					_GameTable.IsVisible = true;
					_InGameMenu.IsVisible = true;

					SetScores ();

				} else {
					_SideLeft.IsVisible = false;
					_SideRight.IsVisible = false;
					_GameTable.IsVisible = false;
					_InGameMenu.IsVisible = false;
				}
			
			}
			catch( Exception e) {
				Console.WriteLine ("Exception in reset:" + e.ToString ());
			}
		}

		/// <summary>
		/// With pChangeFlag false, this only repaints the current player's colours and title. Every
		/// call increments _Beurt, so State2PGameCreate resets it afterwards.
		/// </summary>
		public void ChangeP2Turn(bool pChangeFlag)
		{
			if ( pChangeFlag )
				_IsP1Beurt = !_IsP1Beurt;

			if (_IsP1Beurt) {
				_SideLeft.SetColor (RxColors.GAME_TEXT_ACTIVE_COLOR);
				_SideRight.SetColor (RxColors.GAME_TEXT_COLOR);
				_TitleLabel.Text = String.Format(Strings.GamesPlayerTurn, _MainMenu.GetPlayer1Name ());
			} else {
				_SideLeft.SetColor (RxColors.GAME_TEXT_COLOR);
				_SideRight.SetColor (RxColors.GAME_TEXT_ACTIVE_COLOR);
				_TitleLabel.Text = String.Format(Strings.GamesPlayerTurn, _MainMenu.GetPlayer2Name ());
			}

			_Beurt++;
			Console.WriteLine ("ChangeP2Turn");
		}

		/// <summary>
		/// Sets the title to the correct or fault message and plays the matching sound only when
		/// pPlaySound is true.
		/// </summary>
		public bool CheckGoodOrBad(bool pPlaySound=false)
		{
			if (_GameTable.CheckWord ()) {

				_TitleLabel.Text = Strings.GamesPlayCorrect;
				if ( pPlaySound)
					RxSoundSystem.PlayGameCorrectSound ( AccountService.Instance.User );

				return true;
			} else {

				_TitleLabel.Text = Strings.GamesPlayFault;
				if ( pPlaySound)
					RxSoundSystem.PlayGameErrorSound ( AccountService.Instance.User );

				return false;
			}
		}

		/// <summary>
		/// Shows a success popup and keeps the same text in the title.
		/// </summary>
		public void ShowEndMessage(string pStr)
		{
			// show the popup here ...
			DialogService.ShowSuccess (pStr);
			_TitleLabel.Text = pStr;
		}

		// *************************************

		public int StateInit(RxState pState, float pTime)
		{
			// show general loading popup ..
			DialogService.ShowLoading (Strings.GamesLoadingWords);

			// Moves on at once, so the loading popup is already up before StateStartLoading starts
			// loading.
			pState.Next ();
			return 0;
		}

		public int StateStartLoading(RxState pState, float pTime)
		{
			// Waits until GetTimeActive reaches 1, leaving the loading popup on screen before the
			// load call.
			if (pState.GetTimeActive () < 1)
				return 0;
			
			// A new controller is built on every pass through StateInit, so returning to the menu
			// after a game reloads the word lists.
			_WordListController = new WordListController (Preferences.StandardBackendURL + "wordlists.xml");
			_WordListController.Load ();

			// Hides the game panels so that only the menu appears once loading ends.
			Reset (false);
			pState.Next ();
			return 0;
		}

		public int StateWaitLoading(RxState pState, float pTime)
		{
			// wait until the wordlists are loaded...
			if (_WordListController.HasLists ()) {

				// HasLists is polled each tick; the popup stays until it reports lists, and this
				// state sets no timeout.
				DialogService.HideLoading ();
				_Main.ShowOverlay ();
				// Leads to StateWait, which does nothing, so the machine idles until a menu
				// callback requests a start state.
				pState.Next ();
			}
			return 0;
		}

		public int StateWait(RxState pState, float pTime)
		{
			return 0;
		}

		// ***************************************** 2p game

		public int State2PGameStart(RxState pState, float pTime)
		{
			// show general loading popup ..
			DialogService.ShowLoading ( Strings.GamesLoadingGame );

			// Set false so that the flip in State2PGameCreate hands the first turn to player 1.
			_IsP1Beurt = false;
			Reset (true);
			SetScores ();

			// Switches the flip overlay from the menu to its base view before the table is built.
			_Main.ShowBase ();

			pState.Next ();
			return 0;
		}

		public int State2PGameCreate(RxState pState, float pTime)
		{
			Console.WriteLine ("State2PGameCreate");

			var lBestList = _WordListController.GetList ();

			// create gametable
			_GameTable.Create (0, 0, lBestList);
			_GameTable.StartPlaceWords ();

			_TreshHold = 2;

			// Trace: _IsP1Beurt goes from false to true, player 1's panel gets the active colour
			// and title, and _Beurt goes from 1 to 2; the next line sets it back to 1.
			ChangeP2Turn (true);
			_Beurt = 1;

			pState.Next ();
			return 0;
		}

		// once the words are placed the game table ..
		public int State2PGameIsCreated(RxState pState, float pTime)
		{
			// Placement is tried once per tick with 5 as the first argument. Two failed tries run
			// it with thresholds 2, 3 and then 4; success calls EndPlaceWords and moves on.
			Console.WriteLine("State2PGameIsCreated:" + _TreshHold);

			// check if we are done, else try again...
			if (_GameTable.HandlePlaceWords (5, _TreshHold)) {
				_GameTable.EndPlaceWords ();
				pState.Next ();
			} else {
				// then disable words where they cannot be placed then lowering horizontal and vertical
				_TreshHold++;
			}
			return 0;
		}

		public int State2PGameFinishCreate(RxState pState, float pTime)
		{
			// Keeps the loading popup on screen for more than one time unit after placement before
			// hiding it.
			if (pState.GetTimeActive () > 1)
			{
				// hide general loading popup ..
				DialogService.HideLoading ();
				pState.Next ();	
			}

			return 0;
		}

		public int State2PGameBeurt(RxState pState, float pTime)
		{
			// The round title waits until GetTimeActive passes 3, so the correct or fault text and
			// the player-turn title set by the check state stay readable first.
			if (pState.GetTimeActive () > 3) {
				_TitleLabel.Text = String.Format (Strings.GamesCurrentWordRound, _Beurt, _GameTable.GetWordsLeft ());
			}

			// wait if the turn is ending
			if (_GameTable.IsTurnEnd ()) {
				// Updates only the title without sound; the check state that follows plays the
				// sound and scores the word.
				CheckGoodOrBad (false);
                pState.Next();
            }

			// player wins pull the plug
			if (_GameTable.NoWordsLeft ())
				mStates.Request ("State2PGameEnd");
			
			return 0;
		}

		public int State2PGameCheckFlipped(RxState pState, float pTime)
		{
			ScreensaverPage.Touch ();

			// Waits one time unit so the finished selection stays visible before it is judged and
			// reset.
			if (pState.GetTimeActive () < 1)
				return 0;

			CheckGoodOrBad (true);

			// Always true, so every checked word passes the turn to the other player.
			bool lHasFlip = true;

			// check if we have a match ( player got the word right )
			if (_GameTable.CheckWord ()) {

				// CheckWord is asked again after CheckGoodOrBad and before ResetWord, and
				// ResetWord's return value is added as the score. Example: player 2 with 7 points
				// and a return of 5 ends at 12.
				var lLenght = _GameTable.ResetWord ();

				Console.WriteLine ( "Adding score to player 1 is " + _IsP1Beurt+":"+lLenght );

				// add score to active player else added to scorelist
				if (_IsP1Beurt) {
					_ScoreP1 += lLenght;
					_SideLeft.SetScore (_ScoreP1);
				}
				else
				{
					_ScoreP2 += lLenght;
					_SideRight.SetScore (_ScoreP2);
				}

			} else {

				_GameTable.ResetWord ();

                Console.WriteLine ( "Not good word no score added .." );
			}

			ChangeP2Turn ( lHasFlip );
            // Requested by name so the machine goes back to the turn state instead of moving
            // forward in the list.
            mStates.Request("State2PGameBeurt");

            return 0;
		}

		public int State2PGameEnd(RxState pState, float pTime)
		{
			RxSoundSystem.PlayGameWinSound ( AccountService.Instance.User );

			// Equal scores give the draw message; otherwise the higher score wins, so 12 against 9
			// names player 1.
			if ( _ScoreP1 == _ScoreP2 )
				ShowEndMessage ( Strings.GamesDraw );
			else if ( _ScoreP1 > _ScoreP2 )
				ShowEndMessage ( String.Format(Strings.GamesPlayerWon, _MainMenu.GetPlayer1Name () ));
			else
				ShowEndMessage (  String.Format(Strings.GamesPlayerWon, _MainMenu.GetPlayer2Name () ));

			pState.Next ();
			return 0;
		}

		public int State2PGameEndScore(RxState pState, float pTime)
		{
			// After _GameEndMessageTimeoutSecs, StateInit reloads the word lists and brings back
			// the menu.
			if (pState.GetTimeActive () > _GameEndMessageTimeoutSecs) {

				RxStats.LogAction ( "Woordzoeker.2PGameEnd", string.Empty, string.Empty, string.Empty, string.Empty, string.Empty );

				// goto start screen...
				mStates.Request ("StateInit");
		}
			return 0;
		}

		// ***************************************  1P game

		public int State1PGameStart(RxState pState, float pTime)
		{
			// show general loading popup ..
			DialogService.ShowLoading ( Strings.GamesLoadingGame );

			_Beurt = 1;
			_ScoreP1 = 0;

			// Shows only the left panel, because _IsP2Game is false after Game1PStart.
			Reset (true);
			_Main.ShowBase ();

			pState.Next ();
			return 0;
		}

		public int State1PGameCreate(RxState pState, float pTime)
		{
			// create gametable
			_GameTable.Create (0, 0, _WordListController.GetList () );

			_TreshHold = 2;
			_GameTable.StartPlaceWords ();
			pState.Next ();
			return 0;
		}

		// once the words are placed the game table ..
		public int State1PGameIsCreated(RxState pState, float pTime)
		{
			// Same placement retry as the two-player mode, with _TreshHold starting at 2 and
			// rising by one per failed tick.
			Console.WriteLine("State1PGameIsCreated:" + _TreshHold);

			// check if we are done, else try again...
			if (_GameTable.HandlePlaceWords (5, _TreshHold)) {
				_GameTable.EndPlaceWords ();
				pState.Next ();
			} else {
				// then disable words where they cannot be placed then lowering horizontal and vertical
				_TreshHold++;
			}
			return 0;
		}

		public int State1PGameFinishCreate(RxState pState, float pTime)
		{
			if (pState.GetTimeActive () > 1)
			{
				// hide general loading popup ..
				DialogService.HideLoading ();
				pState.Next ();	
			}
			return 0;
		}

		public int State1PGameBeurt(RxState pState, float pTime)
		{
			// Waits one time unit before the round title replaces the correct or fault text from
			// the last check.
			if (pState.GetTimeActive () > 1) {
				_TitleLabel.Text = "Ronde " + _Beurt + ", " + _GameTable.GetWordsLeft () + " woorden over";
			}

			// wait if the turn is ending
			if (_GameTable.IsTurnEnd ()) {
				CheckGoodOrBad (false);
                pState.Next();
            }
			

			// player wins pull the plug
			if (_GameTable.NoWordsLeft ())
				mStates.Request ("State1PGameEnd");

			return 0;
		}

		public int State1PGameCheckFlipped(RxState pState, float pTime)
		{
			ScreensaverPage.Touch ();

			if (pState.GetTimeActive () < 1)
				return 0;

			CheckGoodOrBad ( true );

			// check if we have a match ( player got the word right )
			if (_GameTable.CheckWord ()) {
				var lLenght = _GameTable.ResetWord ();
				_ScoreP1 += lLenght;
				_SideLeft.SetScore (_ScoreP1);
			} else
			{
				_GameTable.ResetWord ();
				Console.WriteLine ( "Not good word no score added .." );
			}

			// Each checked word counts as a round, right or wrong, and player 1's panel keeps the
			// active colour.
			_Beurt++;
			_SideLeft.SetColor ( RxColors.GAME_TEXT_ACTIVE_COLOR );

            mStates.Request ("State1PGameBeurt");

			return 0;
		}
			
		public int State1PGameEnd(RxState pState, float pTime)
		{
			RxSoundSystem.PlayGameWinSound ( AccountService.Instance.User );

			// _Beurt has already been raised past the last checked word, so it is one more than
			// the number of checks: clearing the table in three checks reports 4.
			ShowEndMessage ( String.Format(Strings.GamesSuccesWithinRounds, _Beurt.ToString() ));

			pState.Next ();
			return 0;
		}

		public int State1PGameEndScore(RxState pState, float pTime)
		{
			if (pState.GetTimeActive () > _GameEndMessageTimeoutSecs) {
				
				RxStats.LogAction ( "Woordzoeker.1PGameEnd", string.Empty, string.Empty, string.Empty, string.Empty, string.Empty );

				// goto start screen...
				mStates.Request ("StateInit");
			}
			return 0;
		}

		// ********************* ending
		public int StateStopTimer(RxState pState, float pTime)
		{
			// Stops the machine from inside a handler; Next then selects StateEnd, which does
			// nothing.
			mStates.Stop ();
			pState.Next ();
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

		public void InitStates()
		{
			// The Add order follows the flow: each handler that calls pState.Next() is followed
			// here by the state it leads into, for example State1PGameBeurt into
			// State1PGameCheckFlipped. Each state has StateEmptyGUI as its second handler.
			mStates.Add(0, "StateInit", StateInit, StateEmptyGUI);
			mStates.Add(0, "StateStartLoading", StateStartLoading, StateEmptyGUI);
			mStates.Add(0, "StateWaitLoading", StateWaitLoading, StateEmptyGUI);
			mStates.Add(0, "StateWait", StateWait, StateEmptyGUI);

			mStates.Add(0, "State1PGameStart", State1PGameStart, StateEmptyGUI);
			mStates.Add(0, "State1PGameCreate", State1PGameCreate, StateEmptyGUI);
			mStates.Add(0, "State1PGameIsCreated", State1PGameIsCreated, StateEmptyGUI);
			mStates.Add(0, "State1PGameFinishCreate", State1PGameFinishCreate, StateEmptyGUI);
			mStates.Add(0, "State1PGameBeurt", State1PGameBeurt, StateEmptyGUI);
			mStates.Add(0, "State1PGameCheckFlipped", State1PGameCheckFlipped, StateEmptyGUI);
			mStates.Add(0, "State1PGameEnd", State1PGameEnd, StateEmptyGUI);
			mStates.Add(0, "State1PGameEndScore", State1PGameEndScore, StateEmptyGUI);

			mStates.Add(0, "State2PGameStart", State2PGameStart, StateEmptyGUI);
			mStates.Add(0, "State2PGameCreate", State2PGameCreate, StateEmptyGUI);
			mStates.Add(0, "State2PGameIsCreated", State2PGameIsCreated, StateEmptyGUI);
			mStates.Add(0, "State2PGameFinishCreate", State2PGameFinishCreate, StateEmptyGUI);
			mStates.Add(0, "State2PGameBeurt", State2PGameBeurt, StateEmptyGUI);
			mStates.Add(0, "State2PGameCheckFlipped", State2PGameCheckFlipped, StateEmptyGUI);
			mStates.Add(0, "State2PGameEnd", State2PGameEnd, StateEmptyGUI);
			mStates.Add(0, "State2PGameEndScore", State2PGameEndScore, StateEmptyGUI);

			mStates.Add(0, "StateStopTimer", StateStopTimer, StateEmptyGUI);
			mStates.Add(0, "StateEnd", StateEnd, StateEmptyGUI);

			// Selects the first state here; Open selects it again before starting the machine.
			mStates.Goto ("StateInit");
			mStates._DebugOnOff = true;
		}
	};
}
