/*
 * The cover and colofon sections of a table of contents, each carrying only a header string read
 * from XML.
 */
using System.Xml.Serialization;

namespace Dementia
{
	public class XMLCover
	{
        public string Header;
   
            
		public XMLCover()
		{
		}
	}

	public class XMLColofon
	{
		public string Header;


		public XMLColofon()
		{
		}
	}

}
