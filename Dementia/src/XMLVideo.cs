using System;
using System.Xml;
using System.Xml.Serialization;


namespace Dementia
{
	/// <summary>
	/// Video entry of the TOC; GetVideo finds it by ID.
	/// </summary>
	public class XMLVideo
	{
        [XmlAttribute]
        public string ID;

        [XmlAttribute]
        public int Version;

        [XmlAttribute]
        public long Filesize;

		public string Caption;

        public string Copyright;

		public XMLVideo()
		{
			
		}
	}
}
