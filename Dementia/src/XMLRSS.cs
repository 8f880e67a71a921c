/*
 * Maps an RSS document, an rss root with one channel of item elements, onto classes using the
 * lower-case RSS tag names. All item fields, pubDate included, stay raw strings. Also declares a
 * PDFs document derived from XMLVersionContent, whose PDF entries hold URLs, file names, texts and
 * a date string.
 */
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace Dementia
{
	public class XMLRSSItem
	{
		[XmlElement("title")]
		public string Title;

		[XmlElement("description")]
		public string Description;

		[XmlElement("link")]
		public string Link;

		[XmlElement("pubDate")]
		public string pubDate;

		[XmlElement("guid")]
		public string GUID;

        [XmlElement("category")]
        public string Category;
       
		public XMLRSSItem()
		{
		}
	}

	public class XMLRSSChannel
	{
		/// <summary>
		/// XmlElement on a list makes each item appear directly under channel, with no wrapping
		/// element.
		/// </summary>
		[XmlElement("item")]
		public List<XMLRSSItem> Items;

		public XMLRSSChannel()
		{
		}
	}

	[XmlRootAttribute(ElementName="rss")]
	public class XMLRSS
	{
		[XmlElement("channel")]
		public XMLRSSChannel Channel;

		public XMLRSS()
		{
		}
	}

    public class XMLPDFFile
    {
        public string URL;
        public string Filename;
        public string ImageURL;
        public string ImageFilename;
        public string Title;
        public string Description;
        public string Category;
        public string pubDate;
        public string Keywords;

        public XMLPDFFile()
        {
        }
    }

    [XmlRootAttribute("PDFs")]
    public class XMLPDFFiles:XMLVersionContent
    {
        /// <summary>
        /// As with the RSS items, each PDF element sits directly under the PDFs root.
        /// </summary>
        [XmlElement("PDF")]
        public List<XMLPDFFile> PDFs;

        public XMLPDFFiles()
        {
        }
    }
}
