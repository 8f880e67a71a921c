namespace Dementia
{
	/// <summary>
	/// A tile of the media list (media.xml); the same as a kiosk tile.
	/// </summary>
	public class MediaTile : Tile
	{
	}
}
