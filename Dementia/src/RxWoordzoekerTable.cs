/*
 * Runs a word-search board: a 12 by 11 grid of letter tiles, a word list beside it and a
 * transparent drawing overlay that turns touch drags into selections. Setup needs Create, then
 * StartPlaceWords to fill the score list, then HandlePlaceWords to hide the words among random
 * letters, then EndPlaceWords to show them. During play the overlay callbacks set a start and end
 * tile. FlipWord highlights the straight line between them and returns its letters, and ResetWord
 * checks that string against the score list, locks found words and strikes them in the list view.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Dementia
{	
	public class RxWoordzoekerTable : ContentView {

		AbsoluteLayout				_TableGrid;
		List <RxLetterTile>			_TileList = new List <RxLetterTile> ();
		RxDrawableImage				_DrawingImage;
		/// <summary>
		/// Drag endpoints, set by the overlay callbacks and read by FlipWord.
		/// </summary>
		RxLetterTile				_StartTile;
		RxLetterTile				_EndTile;
        public List<string>			_WordList = new List <string>();
		/// <summary>
		/// Letters of the last completed drag; empty means no word is pending.
		/// </summary>
		public string 				_WordStr = string.Empty;
		/// <summary>
		/// Read by both Create and SolveWords, so changing them resizes the board and the placement
		/// range together.
		/// </summary>
		int 						_LetterGridWidth = 12;
		int 						_LetterGridHeight = 11;
		RxWoorzoekerList			_WordListView;
		/// <summary>
		/// Uppercase words still to find; placement drops words it could not fit, and play removes
		/// found ones.
		/// </summary>
		List<string>				_ScoreList = new List<string>(); 

		public RxWoordzoekerTable( double pX, double pY ) {
		}

		/// <summary>
		/// Steps x and y each by at most one toward the end tile, so rows, columns and diagonals
		/// are traced exactly. For example, (1,1) to (4,4) visits (2,2), (3,3), (4,4) and returns
		/// four letters. Visited tiles are flipped, and locked too with pFlag. A start equal to the
		/// end gives an empty string; no end tile gives only the start letter.
		/// </summary>
		public string FlipWord( bool pFlag=false  ) {
			if (_StartTile == null)
				return string.Empty;
			string res = _StartTile._CharStr;
			if (_EndTile == null)
				return res;

			int sx = _StartTile._X;					
			int sy = _StartTile._Y;					
			int ex = _EndTile._X;					
			int ey = _EndTile._Y;		
			int count = 0;

			if (sx == ex && sy == ey)
				return string.Empty;
			
			_StartTile.Flip ("FlipWord (starttile)");
			if (pFlag)
				_StartTile.Lock ();
			do {
				if (sx != ex) {
					if (sx < ex )
						sx++;
					else
						sx--;
				}

				if (sy != ey) {
					if (sy < ey)
						sy++;
					else
						sy--;
				}

				RxLetterTile tile = GetTile (sx, sy);
				if(tile != null) {
					res += tile._CharStr;
					tile.Flip ("Flipword loop");
					if(pFlag)
						tile.Lock();
				}

				if (count++ > 100)
					break;

			} while (sx != ex || sy != ey);

			return res;
		}



		/// <summary>
		/// The score is the dragged string's length, taken before it is cleared and whether or not
		/// it matched. A match is traced again with locking so its tiles keep the locked colour.
		/// </summary>
		public int ResetWord() {
			Console.WriteLine ("RESET WORD:" + _WordStr);
			int score = _WordStr.Length;
			if (CheckWord ()) {
				FlipWord (true);
			}
			RemoveWord ();
			_WordStr = string.Empty;
			ResetFlipped ();
			return score;
		}

		/// <summary>
		/// True once a drag has ended on an aligned tile.
		/// </summary>
		public bool IsTurnEnd( ) {
			if (_WordStr == string.Empty)
				return false;
			return true;
		}

		public bool NoWordsLeft( ) {
			if (_ScoreList.Count == 0)
				return true;
			return false;
		}

		public int GetWordsLeft( ) {
			return _ScoreList.Count;
		}

		/// <summary>
		/// Tries the reversed form first, so a word dragged backwards removes and strikes the entry
		/// as stored. An absent word changes nothing.
		/// </summary>
		public void RemoveWord() {
			string rw = ReverseString (_WordStr.ToUpper ());
			if (_ScoreList.Contains (rw)) {
				_ScoreList.Remove (rw);
				_WordListView.Strike (rw);
			} else {				
				_ScoreList.Remove (_WordStr.ToUpper ());
				_WordListView.Strike (_WordStr.ToUpper ());
			}
		}

		public  string ReverseString( string pStr ) {
			char[] charArr = pStr.ToCharArray ();
			string result = string.Empty;
			for (int index = charArr.Length - 1; index >= 0; index--) {
				result += charArr [index];
			}				
			return result;
		}

		/// <summary>
		/// Case-insensitive match in either direction, so a word dragged backwards counts.
		/// </summary>
		public bool CheckWord() {
			if (_WordStr == string.Empty)
				return false;
			foreach (string wordStr in _ScoreList) {
				if (wordStr.ToUpper () == _WordStr.ToUpper ()) {
					return true;
				}
			}

			string rw = ReverseString (_WordStr);
			foreach (string wordStr in _ScoreList) {
				if (wordStr.ToUpper () == rw.ToUpper ()) {
					return true;
				}
			}
			return false;
		}
	
	
		/// <summary>
		/// Locked tiles get the locked colour again, because Flip paints every tile it touches,
		/// locked or not, with the flipped colour.
		/// </summary>
		public void ResetFlipped() {
			foreach (RxLetterTile t in _TileList) {
				if (!t._IsLocked) {
					if (t._IsFlipped) {
						t.Reset ();
					}
				} else {
					t.Lock ();
				}
			}
		}

		public void UnLockTiles( ) {
			foreach (RxLetterTile t in _TileList) {
				t._IsLocked = false;
			}
		}

		public void SetTiles( ) {
			foreach (RxLetterTile t in _TileList) {
                t._Label.Text = t._CharStr;
			}
		}

		public int CountUnLocked( ) {
			int lockCount = 0;
			foreach (RxLetterTile t in _TileList) {
				if (t._IsLocked == true)
					lockCount++;
			}
			return _TileList.Count - lockCount;
		}

		public int CountFlipped() {
			int flipCount = 0;
			foreach (RxLetterTile t in _TileList) {
				if (t.IsVisible && t._IsFlipped)
					flipCount++;
			}
			return flipCount;
		}


		/// <summary>
		/// Changes only the letter strings; SetTiles copies them into the labels.
		/// </summary>
		public void RandomizeTiles() {
			string charStr = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
			Random rnd = new Random ();
			foreach (RxLetterTile t in _TileList) {
				t._CharStr = charStr.Substring (rnd.Next (0, charStr.Length), 1);
			}
		}

		/// <summary>
		/// Hit test in layout coordinates for touch points. FlipWord passes ints, so it uses the
		/// grid-coordinate overload below.
		/// </summary>
		public RxLetterTile GetTile( double pX, double pY ) {
			foreach (RxLetterTile t in _TileList) {
				if (t.Bounds.Contains (new Point (pX, pY)))
					return t;
			}
			return null;
		}

		public RxLetterTile GetTile( int pX, int pY ) {
			foreach (RxLetterTile t in _TileList) {
				if (t._X == pX && t._Y == pY)
					return t;
			}
			return null;
		}

		public void WipeLines( ) {
			_DrawingImage.Wipe = !_DrawingImage.Wipe;
		}

		/// <summary>
		/// Every cell on the path must exist. A locked cell is reused only when it already holds
		/// the same letter, which lets words cross.
		/// </summary>
		public bool TestWord(int pDx, int pDy, int pX, int pY, string pWord) {
			int cx = pX;
			int cy = pY;
			if (pDx == 0 && pDy == 0)
				return false;
			char[] tempArray = pWord.ToCharArray ();
			foreach (char cc in tempArray) {					
				string ch = cc.ToString ();
				RxLetterTile tile = GetTile (cx, cy);
				if (tile == null)
					return false;
				if (tile._IsLocked && tile._CharStr.ToUpper () != ch.ToUpper ())
					return false;
				cx += pDx;
				cy += pDy;
			}
			return true;
		}			

		/// <summary>
		/// Same walk as TestWord, but it writes each uppercase letter and locks the cell for the
		/// rest of placement.
		/// </summary>
		public bool SetWord(int pDx, int pDy, int pX, int pY, string pWord) {
			int cx = pX;
			int cy = pY;
			if (pDx == 0 && pDy == 0)
				return false;
			char[] tempArray = pWord.ToCharArray ();
			foreach (char cc in tempArray) {					
				string ch = cc.ToString ();
				RxLetterTile tile = GetTile (cx, cy);
				if (tile == null)
					return false;
				if (tile._IsLocked && tile._CharStr.ToUpper () != ch.ToUpper ())
					return false;
				tile._CharStr = ch.ToUpper();
				tile._IsLocked = true;
				cx += pDx;
				cy += pDy;
			}
			return true;
		}
			
		/// <summary>
		/// Direction codes: 0 left, 1 right, 2 down, 3 up, 4 down-right, 5 up-right, 6 down-left, 7
		/// up-left, with y growing downward as Create lays out rows. Any other code returns false.
		/// </summary>
		public bool PlaceWord( int pDir, int pX, int pY, string pWord ) {
			int cx = pX;
			int cy = pY;
			switch (pDir) {
			case 0:									
				if (TestWord (-1, 0, cx, cy, pWord)) {
					return SetWord (-1, 0, cx, cy, pWord);
				}
				break;
			case 1:									
				if (TestWord (1, 0, cx, cy, pWord)) {
					return SetWord (1, 0, cx, cy, pWord);
				}
				break;
			case 2:									
				if (TestWord (0, 1, cx, cy, pWord)) {
					return SetWord (0, 1, cx, cy, pWord);
				}
				break;
			case 3:									
				if (TestWord (0, -1, cx, cy, pWord)) {
					return SetWord (0, -1, cx, cy, pWord);
				}
				break;
			case 4:									
				if (TestWord (1, 1, cx, cy, pWord)) {
					return SetWord (1, 1, cx, cy, pWord);
				}
				break;
			case 5:									
				if (TestWord (1, -1, cx, cy, pWord)) {
					return SetWord (1, -1, cx, cy, pWord);
				}
				break;
			case 6:									
				if (TestWord (-1, 1, cx, cy, pWord)) {
					return SetWord (-1, 1, cx, cy, pWord);
				}
				break;
			case 7:									
				if (TestWord (-1, -1, cx, cy, pWord)) {
					return SetWord (-1, -1, cx, cy, pWord);
				}
				break;
			} 
			return false;
		}


		/// <summary>
		/// Shuffles a copy of the words with 100 random swaps, then repeatedly picks a random word
		/// and tries up to 150 random cells and directions for it. It stops after about 500 picks
		/// or once at most pThreshold words remain unplaced; those leftovers are then dropped from
		/// the score list and list view. For example, with 9 words and threshold 1, the last
		/// unplaced word is dropped.
		/// </summary>
		public bool SolveWords( List<string> pScoreList, int pThreshold ) {
			List<string> tempList = new List<string> ();
            foreach (string w in _WordList){
				tempList.Add (w);
			}

			Random rnd = new Random ();
			int sc = 100;
			while (sc-- > 0) {
                int i1 = rnd.Next(0, tempList.Count);
                int i2 = rnd.Next(0, tempList.Count);
				if (i1 == i2)
					continue;
				string what = tempList [i1];
				tempList [i1] = tempList [i2];
				tempList [i2] = what;
			}

			int pc;
			int pd;
			int pr;
			int ii;

			int count = 500;
			bool allowDiagonal = false;
			int diagonalOnLastWords = tempList.Count / 3;
			Console.WriteLine ("Solvewords Start:" + tempList.Count + " words left");

			while (tempList.Count > 0) {

				int wordIndex = rnd.Next (0, tempList.Count);
				string word = tempList [wordIndex];
				bool placed = false;
				for (ii = 0; ii < 150; ii++) {
					pc = rnd.Next (0, _LetterGridWidth);
					pr = rnd.Next (0, _LetterGridHeight);
					pd = allowDiagonal ? rnd.Next (4, 7) : rnd.Next (0, 4);
					if (PlaceWord (pd, pc, pr, word)) {
						placed = true;
						break;
					}
				}
				// Diagonals, drawn by rnd.Next(4, 7) as 4, 5 or 6, apply from the next pick once
				// fewer than a third of the words remain.
				if (tempList.Count < diagonalOnLastWords)
					allowDiagonal = true;
				if (placed) {
					tempList.Remove (word);
				}
				count--;
				if (count < 0)
					break;
				if (tempList.Count <= pThreshold)
					break;
			}
			Console.WriteLine ("Solvewords:" + tempList.Count + " words left");
			if (tempList.Count <= pThreshold) {
				foreach (string w in tempList) {
					Console.WriteLine ("Removing:" + w + ":" + _ScoreList.Count);
					_ScoreList.Remove (w.ToUpper ());
					_WordListView.RemoveWord (w);
				}
				Console.WriteLine ("_ScoreList:" + _ScoreList.Count);
				return true;
			}
			return false;
		}


		public async void ShowBusy() {
			DialogService.ShowLoading (string.Empty);
			await Task.Delay (100);
		}

		/// <summary>
		/// Must run before HandlePlaceWords, whose placement removes unplaceable words from this
		/// list.
		/// </summary>
		public void StartPlaceWords() {			
			_ScoreList.Clear ();
			foreach (string w in _WordList) {
				_ScoreList.Add (w.ToUpper());
			}
		}

		/// <summary>
		/// Each attempt unlocks and refills the grid first, so a failed attempt's locks don't
		/// constrain the next one.
		/// </summary>
		public bool HandlePlaceWords( int pAttempts, int pTreshold ) {			
			for (int cc = 0; cc < pAttempts; cc++) {
				UnLockTiles ();
				RandomizeTiles ();
				int treshold = pTreshold;
				if (SolveWords (_ScoreList, treshold)) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Clears placement locks so no tile shows as found, and shows the placed letters.
		/// </summary>
		public void EndPlaceWords() {
			UnLockTiles ();
			SetTiles ();
		}


		/// <summary>
		/// Tiles are added column by column, column i starting at pX plus the list margin plus i
		/// times tile width and margin. The overlay is added last so it lies above the tiles.
		/// </summary>
		public  void Create(double pX, double pY, List<string> pList ) {
			
			_WordList = pList;
            _TileList.Clear();
			if (_TableGrid != null)
				_TableGrid.IsVisible = false;

			double gridY = _LetterGridHeight;
			double gridX = _LetterGridWidth;

			double tileMarginX    = ModelSettings.ScaleX (2);
			double tileMarginY    = ModelSettings.ScaleY (2);
			double wordListMarginX = ModelSettings.ScaleX (10);
			double wordListMarginY = ModelSettings.ScaleY (10);

			double posX = pX + wordListMarginX;
			double posY = wordListMarginY;

			double listWidth  = Preferences._LetterTileWidth * 5;
			double totalWidth = listWidth + wordListMarginX + (gridX * (Preferences._LetterTileWidth + tileMarginX));
			double totalHeight = wordListMarginY + (gridY * (Preferences._LetterTileHeight + tileMarginY));


			_TableGrid = new AbsoluteLayout {				
				BackgroundColor = RxColors.DESKTOP_WINDOW2_COLOR,
				WidthRequest = totalWidth,
				HeightRequest = totalHeight
			};

			_WordListView = new RxWoorzoekerList (_WordList, listWidth);
			AbsoluteLayout.SetLayoutFlags (_WordListView, AbsoluteLayoutFlags.None);
			AbsoluteLayout.SetLayoutBounds (_WordListView, new Rectangle (totalWidth - listWidth + wordListMarginX, wordListMarginY, listWidth, totalHeight));
			_TableGrid.Children.Add (_WordListView);


			string charStr = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
			Random rnd = new Random ();
			for (int i = 0; i < gridX; i++) {
				posY = wordListMarginY;
                for (int j = 0; j < gridY; j++) {
					var t = new RxLetterTile (i, j, charStr.Substring( rnd.Next(0, charStr.Length), 1), Preferences._LetterTileWidth, Preferences._LetterTileHeight );
					_TileList.Add (t);
					AbsoluteLayout.SetLayoutFlags (t, AbsoluteLayoutFlags.None);
					AbsoluteLayout.SetLayoutBounds (t, new Rectangle (posX, posY, Preferences._LetterTileWidth, Preferences._LetterTileHeight));
					_TableGrid.Children.Add (t);
					posY += Preferences._LetterTileHeight + tileMarginY;
				}
				posX += Preferences._LetterTileWidth + tileMarginX;
			}

			_DrawingImage = new RxDrawableImage {
				WidthRequest = totalWidth,
				HeightRequest = totalHeight,
				BackgroundColor = Color.Transparent,
				CurrentLineColor = Color.Black
			};
			_DrawingImage.SetBinding (RxDrawableImage.CurrentLineColorProperty, "CurrentLineColor");
			_DrawingImage.SetBinding (RxDrawableImage.WipeBoolProperty, "Wipe");

			// Starting a drag clears the old line and selection; a start on a tile draws red until
			// the selection is aligned.
			_DrawingImage.OnTouchedStartAction = (double pTX, double pTY) => {
				Console.WriteLine ("START:" + pTX + "," + pTY);
				WipeLines ();
				ResetFlipped ();
				_WordStr = string.Empty;
				_StartTile = null;
				_EndTile = null;
				RxLetterTile rlt = GetTile (pTX, pTY);
				if (rlt != null) {
					_DrawingImage.CurrentLineColor = Color.Red;
					_WordStr = string.Empty;
					_StartTile = rlt;
					_EndTile = null;
					rlt.Flip ("TouchStart");
				}
			};

			// Each move clears highlights and redraws the path only when the end tile is aligned.
			_DrawingImage.OnTouchedMoveAction = (double pTX, double pTY) => {
				Console.WriteLine ("MOVE:" + pTX + "," + pTY);
				ResetFlipped ();
				RxLetterTile rlt = GetTile (pTX, pTY);
				if (rlt != null) {
					_EndTile = rlt;
					if (_StartTile != null && _EndTile.IsPossible (_StartTile._X, _StartTile._Y)) {
						_DrawingImage.CurrentLineColor = Color.Green;
						FlipWord ();
					} else {
						_DrawingImage.CurrentLineColor = Color.Red;
					}
				}
			};

			// A release off the grid or off-line leaves _WordStr empty, so IsTurnEnd stays false.
			_DrawingImage.OnTouchedEndAction = (bool pFlag, double pTX, double pTY) => {				
				Console.WriteLine ("END:" + pFlag + "=" + pTX + "," + pTY);
				ResetFlipped ();
				RxLetterTile rlt = GetTile (pTX, pTY);
				if (rlt != null) {
					_EndTile = rlt;
					if (_StartTile != null && _EndTile.IsPossible (_StartTile._X, _StartTile._Y)) {
						_WordStr = FlipWord ();
					} 
				}
			};	

			AbsoluteLayout.SetLayoutFlags (_DrawingImage, AbsoluteLayoutFlags.None);
			AbsoluteLayout.SetLayoutBounds (_DrawingImage, new Rectangle (0, 0, totalWidth, totalHeight));
			_TableGrid.Children.Add (_DrawingImage);

			Content = _TableGrid;

		}

	}
}
