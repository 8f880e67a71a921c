using System.Collections.Generic;

namespace Dementia.Interface
{
	// The kiosk pages import this namespace; the kiosk model itself is in Dementia.
}

namespace Dementia
{
	/// <summary>
	/// The catalogue of kiosk.xml: the categories of tiles (web sites) the patient can open.
	/// </summary>
	public class KioskContainer
	{
		public List<Category> CategoryList = new List<Category>();

		/// <summary>
		/// The tiles of the category with that name; empty for an unknown name.
		/// </summary>
		public List<Tile> GetTileList(string pCategoryStr)
		{
			foreach (Category lCategory in CategoryList)
			{
				if (lCategory.Name == pCategoryStr)
				{
					return lCategory.TileList;
				}
			}
			return new List<Tile>();
		}
	}
}
