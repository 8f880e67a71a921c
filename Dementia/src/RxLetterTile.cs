/*
 * Represents one letter cell of the word-search grid as a bordered frame holding a centred label,
 * along with its grid coordinates and two state flags. Flipped marks a letter on the current drag
 * selection, and locked marks a letter of a found word. Each state paints the frame's background,
 * and Reset returns both flags and colours to normal. IsPossible tells whether another grid
 * position lies on the same row, column or 45-degree diagonal as this tile.
 */
using System;
using Xamarin.Forms;

namespace Dementia
{	
	public class RxLetterTile : ContentView {
		
		public int					_X		= 0;
		public int					_Y		= 0;
		public string				_CharStr;
		public bool					_IsFlipped = false;
		public bool					_IsLocked = false;
		public int					_TileIndex;
		public Frame				_Box	= null;
		public Label				_Label	= null;
		public Color				ColorNormal = Color.White;
		public Color				ColorBorder = Color.Gray;
		public Color				ColorFlipped = Color.Yellow;
		public Color				ColorLocked = Color.Lime;
		public string				_URLStr = string.Empty;

		public RxLetterTile( int pTileX, int pTileY, string pCharStr, double pWidth, double pHeight ) {
			_X = pTileX;
            _Y = pTileY;
			_CharStr = pCharStr;
			Create (pWidth, pHeight);
		}

		public void Reset() {
			_IsLocked = false;
			_IsFlipped = false;
			_Box.OutlineColor = ColorBorder;
			_Box.BackgroundColor = ColorNormal;
		}		

		/// <summary>
		/// Aligned when the offsets share a row or column or have equal magnitude. From (2,3) to
		/// this tile at (5,6) gives dx=-3, dy=-3 and passes; from (2,3) to (4,4) gives dx=-2, dy=-1
		/// and fails. A zero offset also passes, through the last check.
		/// </summary>
		public bool IsPossible( int pFromX, int pFromY ) {
			int dx = pFromX - _X;
			int dy = pFromY - _Y;
			if (dx == 0 && dy != 0)
				return true;
			else
			if (dy == 0 && dx != 0)
				return true;
			else
			if (Math.Abs(dx) - Math.Abs(dy) == 0)
				return true;
			return false;
		}


		public async void Fade( bool pBaseFlag ) {
		}			

		public void Lock( ) {
			_IsLocked = true;
			_Box.OutlineColor = ColorBorder;
			_Box.BackgroundColor = ColorLocked;
		}

		public void Flip( string pOriginStr ) {
			ScreensaverPage.Touch ();
			_IsFlipped = true;
			_Box.OutlineColor = _IsFlipped ? ColorBorder : ColorBorder;
			_Box.BackgroundColor = _IsFlipped ? ColorFlipped : ColorNormal;
		}

		/// <summary>
		/// The label sits in a fixed-size absolute layout so it fills the whole tile and centres
		/// the letter; the frame around it carries the border and state colours.
		/// </summary>
		public void Create(double pWidth, double pHeight) {

			_Label = new Label {
				HorizontalTextAlignment = TextAlignment.Center,
				VerticalTextAlignment = TextAlignment.Center,
				Text = _CharStr,
				FontSize = RxFonts.FontsizeXL,
				FontFamily = "DIN-Medium",
				TextColor = RxColors.GAME_TEXT_COLOR,
			};
			AbsoluteLayout.SetLayoutFlags (_Label, AbsoluteLayoutFlags.None);
			AbsoluteLayout.SetLayoutBounds (_Label, new Rectangle (0, 0, pWidth, pHeight));

			var box = new AbsoluteLayout {
				WidthRequest = pWidth,
				HeightRequest = pHeight
			};
			box.Children.Add (_Label);

			_Box = new Frame {
				Padding = 0,
				HasShadow = false,
				OutlineColor = ColorBorder,
				BackgroundColor = ColorNormal,
				Content = box
            };
			Content = _Box;
		}
	}
}
