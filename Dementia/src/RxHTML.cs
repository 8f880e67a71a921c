/*
 * Builds HTML and CSS fragments as strings: rgba() text from a Xamarin.Forms Color, and table,
 * font and img tags. Arguments are inserted verbatim, so text must already be valid in attribute
 * and element positions. FontTag and the one-argument FontColor leave the font element open; the
 * caller appends "</font>".
 */
using System;
using System.Security.Cryptography;
using System.Globalization;
using Xamarin.Forms;
using Xamarin;

namespace Dementia
{
	public class RxHTML
	{
		public RxHTML ()
		{
		}

		/// <summary>
		/// Channels from 0 to 1 are scaled by 255 and truncated, so 0.5 gives 127. Alpha stays
		/// between 0 and 1 and is formatted with the invariant culture so its decimal mark is
		/// always '.'.
		/// </summary>
		public static string ToString( Color pColor)
		{
			int lRedValue = (int)(pColor.R * 255.0);
			int lGreenValue = (int)(pColor.G * 255.0);
			int lBlueValue = (int)(pColor.B * 255.0);
			double lAlphaValue = pColor.A;
			return "rgba(" + lRedValue + "," + lGreenValue + "," + lBlueValue + "," + lAlphaValue.ToString(CultureInfo.InvariantCulture) + ")";
		}

		public static string TableStart(int pBorderSize)
		{
			return "<table border=\"" + pBorderSize + "\">";
		}
		public static string TableEnd()
		{
			return "</table>";
		}
		public static string TableRow(string pRowText)
		{
			return "<tr>" + pRowText + "</tr>";
		}
		/// <summary>
		/// Emits a left-aligned header cell and a right-aligned data cell, meant as the content of
		/// TableRow.
		/// </summary>
		public static string TableField(string pLabelText, int pLabelWidth, string pValueText, int pValueWidth)
		{
			return "<th align=\"left\" width=\"" + pLabelWidth + "\">" + pLabelText + "</th>" + 
			"<td align=\"right\" width=\"" + pValueWidth + "\">" + pValueText + "</td>";
		}
		public static string FontTag(string pFontNameStr, int pSize, string pColor)
		{
			String ret = "<font face=\"" + pFontNameStr + "\" size=\"" + pSize.ToString() + "\" color=\"#" + pColor + "\">";
			return ret;
		}
		public static string FontTag(string pColor)
		{
			return FontTag("arial",12, pColor);
		}
		public static string FontColor(string pColor)
		{
			return "<font color=\"#" + pColor + "\">";
		}
		public static string FontColor(string pColor, string pTextStr)
		{
			return "<font color=\"#" + pColor + "\">" + pTextStr + "</font>";
		}
		public static string FontStr(string pFontName, int pFontSize, string pColor, string pText)
		{
			return "<font face=\"" + pFontName + "\" size=\"" + pFontSize + "\"  color=\"#" + pColor + "\">" + pText + "</font>";
		}
		public static string HtmlImage(string pImageUrlStr, int pWidth, int pHeight, string pAlignStr)
		{
			// Fixed horizontal spacing, in pixels, on both sides of the image.
			int lSpaceInt = 5;

			return "<img src=\"" +pImageUrlStr + "\" align =\"" + pAlignStr + "\" width=\"" + pWidth + 
				"\" height=\"" + pHeight + "\" hspace=\"" + lSpaceInt + "\">";
		}
	}
}
