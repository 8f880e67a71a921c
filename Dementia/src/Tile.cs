using System.Net;

namespace Dementia
{
	/// <summary>
	/// A kiosk tile: a web page (LinkURL) shown by its logo and name.
	/// </summary>
	public class Tile
	{
		public string Name = string.Empty;
		public string LinkURL = string.Empty;
		public string LogoURL = string.Empty;

		/// <summary>
		/// Places the tile at pX, pY in the HTML of pFrame; a tap calls the page's ShowMovie
		/// callback with LinkURL. Placing it again at the same spot adds nothing.
		/// </summary>
		public void Init(RxHTMLFrame pFrame, double pX, double pY, double pWidth, double pHeight)
		{
			RxHTMLFrame lFrame = new RxHTMLFrame(pFrame, pX, pY, pWidth, pHeight)
			{
				_ClassStr = "tile",
				_ContentStr = string.Format("<div onclick=\"Native('ShowMovie','{0}')\" style=\"width:100%;height:100%\">{1}<div class=\"tile-name\">{2}</div></div>",
					WebUtility.HtmlEncode(LinkURL),
					string.IsNullOrEmpty(LogoURL) ? string.Empty : "<img src=\"" + WebUtility.HtmlEncode(LogoURL) + "\" style=\"max-width:100%;max-height:75%\"/>",
					WebUtility.HtmlEncode(Name))
			};
			string lHtml = lFrame.GetStr();
			if (!pFrame._ContentStr.Contains(lHtml))
			{
				pFrame._ContentStr += lHtml;
			}
		}
	}
}
