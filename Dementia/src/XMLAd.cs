/*
 * Holds the single header text of a table-of-contents page and of a photo page, each read from
 * XML.
 */
using System.Xml.Serialization;

namespace Dementia
{
	public class XMLTocPage
	{
		public string Header;

		public XMLTocPage()
		{
		}
	}

	public class XMLPhotoPage
	{
		public string Header;

		public XMLPhotoPage()
		{
		}
	}
}
