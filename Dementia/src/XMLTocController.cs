/*
 * Loads one magazine's table of contents. The file is named from the magazine ID and
 * TocZipVersion, and the URL comes from GetTOCURL. Load downloads and deserializes into an XMLToc,
 * using the same busy and result flags as the kiosk loader. The getters give the article list or
 * look up one article by ID, with empty results while nothing has parsed.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml.Serialization;


namespace Dementia
{
    public class XMLTocController
    {
        private XMLKioskMagazine	_Magazine;
        private XMLToc 	            _Container;
        private RxWebFileReader     _Reader		= null;
        public bool                 _ResultIsGood = false;
        public bool                 _IsBusy = false;
        private string              _URLStr = string.Empty;


        public XMLTocController(XMLKioskMagazine pMagazine) 
        {
            _Magazine       = pMagazine;
			// Example: ID "m1" with TocZipVersion 4 gives the file name "m1_toc4.xml", so each TOC
			// version gets its own name.
			_Reader         = new RxWebFileReader(_Magazine.ID + "_toc" + pMagazine.TocZipVersion + ".xml");
            _URLStr         = _Magazine.GetTOCURL();
        }


        public async void Load()
        {
            _IsBusy = true;
            // Busy is set and the result cleared before the await, so callers checking right after
            // Load see the load in progress.
            _ResultIsGood = false;
            bool has_error = false;


            bool success = await _Reader.Load(_URLStr);
            if (success == true)
            {
                System.IO.MemoryStream lStream;
                try
                {
                    XmlSerializer serializer = new XmlSerializer(typeof (XMLToc));

                    // The downloaded text is converted back to bytes with Encoding.Default for the
                    // serializer.
                    lStream = new MemoryStream(Encoding.Default.GetBytes(_Reader._MsgStr));
                    _Container = (XMLToc) serializer.Deserialize(lStream);
					lStream.Close();
					if (_Container != null)
					{
						System.Console.WriteLine("XMLTOCController:" + _Container.Articles.Count + " pages loaded");
					}
				}
                catch(System.Exception lExc)
                {
                    System.Console.WriteLine("XMLTOCController: exception : " + lExc.ToString());
                    Xamarin.Insights.Report(lExc, "XMLTOCController", _URLStr, Xamarin.Insights.Severity.Warning);
                    // On a parse error _Container keeps its previous value, so the getters may
                    // still return an earlier TOC.
                    has_error = true;
                }

            }
            _IsBusy = false;

            // A failed download counts as a bad result, just like a parse error.
            _ResultIsGood = (has_error || !success) ? false : true;
        }

        public XMLToc	GetToC()
        {
            // Returns null until a load has produced a container.
            return(_Container);
        }
        
        public List<XMLArticle>   GetPages()
        {
            if (_Container == null)
            {
                // A new empty list is returned when nothing is loaded, so callers can iterate
                // without a null check.
                return(new List<XMLArticle>());
            }

            return(_Container.Articles);
        }

        public bool HasPages()
        {
            if (_Container == null)
            {
                return(false);
            }

			return(_Container.Articles.Count > 0);
        }

        public XMLArticle GetPage(string pID)
        {
            if (_Container != null)
            {
                // Linear scan by exact ID match; the first match is returned and null means none.
                foreach (XMLArticle page in _Container.Articles)
                {
                    if (page.ID == pID)
                    {
                        return(page);
                    }
                }
            }

            return(null);
        }
    }


}
