/*
 * Lays out the tiles of one category inside a centered, colored frame with a title above it, and
 * emits the result as HTML. Create works out how many tiles fit on a line and places the title and
 * tile frames, then calls CalcHTML. CalcHTML places each tile through AddTile and recomputes the
 * group's total height, which the parent list uses to stack groups. The static color index is
 * shared by all groups, so each new group takes the next background color.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Acr.UserDialogs;
using XLabs.Forms.Controls;
using System.Net.Http;

namespace Dementia
{
	/// <summary>
	/// Rx kiosk HTML tile group. Lays out the tiles of one category.
	/// </summary>
	public class RxKioskHTMLTileGroup : ContentView
	{
		/// <summary>
		/// Advanced by every constructor and wrapped at the palette length, so the first group uses
		/// the second color.
		/// </summary>
		public static int _InternalColorIndex = 0;

		private double _TileX = 0;
		private double _TileY = 0;
		private double _PageX = 0;
		private double _PageY = 0;

		public double _Width = 0;
		public double _Height = 0;

		private double _PaddingX = ModelSettings.ScaleX(10);
		private double _PaddingY = ModelSettings.ScaleY(10);

		/// <summary>
		/// Set from the requested height in Create, then reset by CalcHTML and grown by AddTile to
		/// the bottom of the last occupied row.
		/// </summary>
		private double _InternalHeight = 0;
		private double _InternalWidth = 0;

		private double _TileWidth = Preferences._KioskTileWidth;
		private double _TileHeight = Preferences._KioskTileHeight;
		private Category _Category;

		private Color[] _Colors = {
			Xamarin.Forms.Color.FromHex("#00ABA9"),
			Xamarin.Forms.Color.FromHex("#8CBF26"),
			Xamarin.Forms.Color.FromHex("#A05000"),
			Xamarin.Forms.Color.FromHex("#1BA1E2"),
			Xamarin.Forms.Color.FromHex("#F09609"),
			Xamarin.Forms.Color.FromHex("#E51400"),
			Xamarin.Forms.Color.FromHex("#A200FF"),
			Xamarin.Forms.Color.FromHex("#E671B8"),
			Xamarin.Forms.Color.FromHex("#339933"),
			Xamarin.Forms.Color.FromHex("#FF0097")

		};

		private Action<Tile> _OnClicked;

		private RxHTMLFrame _TitleFrame;
		private RxHTMLFrame _TileFrame;
		/// <summary>
		/// The color normal.
		/// </summary>
		public Color ColorNormal = Color.White;
		public Color ColorBorder = Color.Gray;

		public string _HTMLStr = string.Empty;

		private List<Tile> _TileList = new List<Tile>();
		private int _TileCountPerLine;

		public RxKioskHTMLTileGroup(Category pCategory, double pPageX, double pPageY, double pWidth, double pHeight, Action<Tile> pAction)
		{
			// Groups are colored in the order they are constructed.
			_InternalColorIndex = (_InternalColorIndex + 1) % _Colors.Length;

			_OnClicked = pAction; 
			_Category = pCategory;
			_PageX = pPageX;
			_PageY = pPageY;
			Create(pWidth, pHeight);
		}

		public string CalcHTML()
		{
			// The placement cursor starts one padding in from the frame's corner.
			_TileX = _PaddingX;
			_TileY = _PaddingY;

			var list = _Category.TileList;
			// The tile list is rebuilt on every call, so FindTileByURL only sees tiles from the
			// latest layout.
			_TileList.Clear();

			_InternalHeight = 0;

			foreach (var tile in list)
			{
				AddTile(tile);
			}

			// With no tiles, _InternalHeight stays 0 and the frame is only one padding tall.
			_TileFrame._Height = _InternalHeight + _PaddingY;

			var titlestr = _TitleFrame.GetStr();

			var theight = _TileFrame._Height;

			_HTMLStr = titlestr + _TileFrame.GetStr();

			_TileFrame._Height = theight;

			// Total height is the two frames plus four paddings, which covers the top, the gap
			// between the frames and the bottom margin.
			_Height = _TileFrame._Height + _TitleFrame._Height + _PaddingY * 4;

			return _HTMLStr;
		}

		public Tile FindTileByURL(string pURL)
		{
			foreach (var tile in _TileList)
			{
				// Matches on exact string equality. If several tiles share a link, the first one
				// added wins.
				if (tile.LinkURL == pURL)
					return tile;
			}
			return null;
		}

		public void AddTile(Tile pTile)
		{
			_TileList.Add(pTile);

			pTile.Init(_TileFrame, _TileX, _TileY, _TileWidth, _TileHeight);

			_TileX += (_TileWidth + _PaddingX);
			// Wraps when the next tile would not fit. For example, with width 850, tile 200 and
			// padding 10, X goes 10, 220, 430, 640, then 850+200 wraps, giving 4 per line.
			if ((_TileX + _TileWidth) >= _InternalWidth)
			{
				_TileX = _PaddingX;
				_TileY += (_TileHeight + _PaddingY);

				// A row is added to the height only if tiles remain, so a wrap after the last tile
				// adds no empty row.
				if ((_TileList.Count < _Category.TileList.Count) && (_InternalHeight < _TileY + _TileHeight))
				{
					_InternalHeight = _TileY + _TileHeight;
				}
			}
			// Fires after CalcHTML resets the height to 0, so the first tile sets the height to
			// its row.
			if (_InternalHeight < _TileHeight)
			{
				_InternalHeight = _TileY + _TileHeight;
			}
		}

		/// <summary>
		/// Counts the tiles that fit with one padding before each tile. For example, width 1000,
		/// tile 200 and padding 10 give 4, because a fifth would end at 1060.
		/// </summary>
		private int GetTileCount(double pWidth, double pTileWidth, double pPaddingX)
		{
			double x = pPaddingX;
			int count = 0;
			while (x < pWidth)
			{
				x += (pTileWidth + pPaddingX);
				if (x <= pWidth)
				{
					count++;
				}
			}

			return count;
		}

		public void Create(double pWidth, double pHeight)
		{
			_Width = pWidth;
			_Height = pHeight;

			_InternalHeight = pHeight - _PaddingY * 2;
			_InternalWidth = pWidth - _PaddingX * 2;

			//------------------------
			_TileCountPerLine = GetTileCount(pWidth, _TileWidth, _PaddingX);
			// The span of one full line of tiles with its gaps. The example above gives 830.
			var allwidth = _TileCountPerLine * _TileWidth;
			allwidth += (_TileCountPerLine - 1) * _PaddingX;

			_InternalWidth = allwidth + _PaddingX * 2;

			// Half the unused width, which centers the frames. The example gives 85.
			var dif = (pWidth - allwidth) / 2;

			var x = _PageX + dif;

			//////////////////////////
			//##    TOP TITLE   ##//
			//////////////////////////
			var fsize = (int)(RxFonts.FontsizeXXL * 1.5);
			// The title sits one padding below the group's top and is 1.5 times the XXL font size
			// tall.
			_TitleFrame = new RxHTMLFrame(null, x, _PageY + _PaddingY, _InternalWidth, fsize);
			_TitleFrame._ContentStr = _Category.Name;
			_TitleFrame._ClassStr = "tile-title";

			//////////////////////////
			//##    TILE LIST   ##//
			//////////////////////////
			Console.WriteLine("CREATE _TileFrame:" + x + ":" + pWidth + ":" + allwidth + ":" + _TileCountPerLine);
			// The tile frame starts below the title plus another padding. Its height here is only
			// a starting value, because CalcHTML replaces it.
			_TileFrame = new RxHTMLFrame(null, x, _PageY + _PaddingY * 2 + fsize, _InternalWidth, _InternalHeight);
			_TileFrame._BackgroundColor = _Colors[_InternalColorIndex];
			_TileFrame._ClassStr = "tile-bkg";

			//////////////////////////
			// Calc HTML
			//////////////////////////
			CalcHTML();
		}
	}
}
