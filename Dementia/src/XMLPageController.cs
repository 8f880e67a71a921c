/*
 * Downloads and parses the XML of one article page of a magazine. The constructor builds a
 * per-article file name for the reader from the magazine ID, article ID and version, and gets the
 * page URL from the magazine. Load fetches through the reader, deserializes the text into an
 * XMLPage and stamps it with the article's identity and base URL. Load is async void, so its
 * progress is visible only through _IsBusy and _ResultIsGood. GetPage, GetParts and HasParts read
 * the result afterwards.
 */
using System;
using System.Collections.Generic;
using Xamarin;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using Xamarin.Forms;

namespace Dementia
{
    public class XMLPageController
    {
        public XMLArticle _Article;
        public XMLKioskMagazine _Magazine;
        public XMLToc _MagazineToC;

        private XMLPage _Container;

        private RxWebFileReader _Reader;

        private string _URLStr = string.Empty;

        public bool _ResultIsGood = false;
        public bool _IsBusy = false;

        public XMLPageController(XMLKioskMagazine pMagazine, XMLToc pTableOfContents, XMLArticle pArticle)
        {
            _MagazineToC = pTableOfContents;
            _Magazine = pMagazine;
            _Article = pArticle;

            // For example, magazine "M1", article "A7" and version 3 give "M1_A7_3.xml".
            _Reader = new RxWebFileReader(_Magazine.ID + "_" + _Article.ID + "_" + _Article.Version + ".xml", false);

            _URLStr = _Magazine.GetPageURL(_Article.ID, _Article.Version);
        }

		public async void Load()
		{
			_IsBusy = true;
			_ResultIsGood = false;

            bool failed = false;

            // If the read fails, no parsing happens and _Container keeps whatever an earlier Load
            // left. The final flag then reflects that earlier page.
            bool readOk = await _Reader.Load(_URLStr, string.Empty);
 
            if (readOk)
            {
                try
                {
                    // Declare the XML serializer
                    XmlSerializer ser = new XmlSerializer(typeof(XMLPage));

                    var memStream = new MemoryStream(Encoding.Default.GetBytes(_Reader._MsgStr));
                    // DTDs are ignored and no resolver is set, so parsing never fetches external
                    // entities.
                    var xmlReader = XmlReader.Create(memStream, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null });
                    _Container = (XMLPage)ser.Deserialize(xmlReader);
                    memStream.Close();
                    if (_Container != null)
                        Console.WriteLine("XMLPageController:" + _Container.Parts.Count + " parts loaded");
                }
                catch (Exception e)
                {
                    Console.WriteLine("XMLPageController: exception : " + e.ToString());
                    Insights.Report(e, "XMLPageController", _URLStr, Insights.Severity.Warning);
                    failed = true;
                }
            }

            // The page's identity comes from the article, not from the XML, and URL becomes the
            // magazine's base URL for this page.
            if (_Container != null)
            {
                _Container.Title = _Article.ID;
                _Container.ID = _Article.ID;
                _Container.Version = _Article.Version;
                _Container.URL = _Magazine.GetPageBaseURL(_Article.ID, _Article.Version);
            }

            _IsBusy = false;
            // Good only when no exception was caught and a page exists.
            _ResultIsGood = (failed || _Container == null) ? false : true;
        }
        
        public XMLPage GetPage()
        {
            return _Container;
        }

        /// <summary>
        /// Returns an empty list instead of null when nothing is loaded; otherwise returns the
        /// page's own Parts list.
        /// </summary>
        public List<XMLPagePart> GetParts()
        {
            if (_Container == null)
            {
                return new List<XMLPagePart>();
            }
            return _Container.Parts;
        }

        public bool HasParts()
        {
            if (_Container == null)
                return false;

            return _Container.Parts.Count > 0;
        }
    }
}
