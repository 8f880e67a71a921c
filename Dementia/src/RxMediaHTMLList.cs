using System;
using System.Linq;

namespace Dementia
{
    /// <summary>
    /// The media (Polygoon) list: the kiosk HTML list fed with media categories; a tapped tile
    /// comes back as the MediaTile it is.
    /// </summary>
    public class RxMediaHTMLList : RxKioskHTMLList
    {
        public RxMediaHTMLList(double pWidth, double pHeight, Action<MediaTile> pAction)
            : base(pWidth, pHeight, (pTile) => pAction(pTile as MediaTile))
        {
        }

        public void AddHTML(MediaCategory pCategory)
        {
            AddHTML(new Category { Name = pCategory.Name, TileList = pCategory.TileList.Cast<Tile>().ToList() });
        }
    }
}
