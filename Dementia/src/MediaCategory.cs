using System.Collections.Generic;

namespace Dementia
{
	/// <summary>
	/// A named group of media tiles, the media twin of Category.
	/// </summary>
	public class MediaCategory
	{
		public string Name;

		public List<MediaTile> TileList = new List<MediaTile>();
	}
}
