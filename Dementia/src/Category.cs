using System;
using System.Collections.Generic;

namespace Dementia
{
	/// <summary>
	/// A named group of kiosk tiles, shown as one block of rows of tiles.
	/// </summary>
	public class Category
	{
		public string Name;

		public List<Tile> TileList = new List<Tile>();

		/// <summary>
		/// Tiles per row: as many as fit on the screen, at most all of them, at least one.
		/// </summary>
		private int GetColumns()
		{
			double lPadding = ModelSettings.ScaleX(10);
			int lFit = (int)((Preferences.ScreenWidth - lPadding) / (Preferences._KioskTileWidth + lPadding));
			return Math.Max(1, Math.Min(lFit, TileList.Count));
		}

		/// <summary>
		/// Width of the block: the tiles of one row with the padding around and between them.
		/// </summary>
		public double GetWidth()
		{
			double lPadding = ModelSettings.ScaleX(10);
			return GetColumns() * (Preferences._KioskTileWidth + lPadding) + lPadding;
		}

		public double GetHeight()
		{
			double lPadding = ModelSettings.ScaleY(10);
			int lRows = Math.Max(1, (TileList.Count + GetColumns() - 1) / GetColumns());
			return lRows * (Preferences._KioskTileHeight + lPadding) + lPadding;
		}
	}
}
