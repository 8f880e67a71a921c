using System.Xml;
using System.Xml.Serialization;

namespace Dementia
{
	/// <summary>
	/// Photo entry of the TOC, linked to an article through ArticleID.
	/// </summary>
	public class XMLPhoto
	{
        [XmlAttribute]
        public string ID;

        public string Caption;

        public string Copyright;

        public string ArticleID;

		public XMLPhoto()
		{
		}
	}
}
