/*
 * One article entry read from XML: ID, version and file size come from attributes, while caption,
 * header and category number come from child elements.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

namespace Dementia
{
		
		public class XMLArticle
		{
            [XmlAttribute]
			public string ID;
        
            [XmlAttribute]
			public int Version;

            [XmlAttribute]
            public long Filesize;

			public string Caption;

			public string Header;

			public int Category;

			public XMLArticle()
			{
			}
		}
}
