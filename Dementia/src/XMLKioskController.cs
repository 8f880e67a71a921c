/*
 * Downloads the kiosk XML from a fixed URL and deserializes it into an XMLKiosk. Load is async
 * void, so callers wait for _IsBusy to turn false and then read _ResultIsGood. The getters below
 * read the parsed container and return empty results while nothing has parsed.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using Xamarin.Forms;

namespace Dementia
{
    public class XMLKioskController
    {
        private XMLKiosk _Container;
        private RxWebFileReader _Reader = null;
        public bool _ResultIsGood = false;
        public bool _IsBusy = false;
        private string _URLStr = string.Empty;

        public XMLKioskController(string pURLStr, int pVersionNr)
        {
            // The reader is named after the kiosk version, for example version 7 gives
            // "kiosk_7.xml".
            _Reader = new RxWebFileReader("kiosk_" + pVersionNr + ".xml");
            _URLStr = pURLStr;
        }

        public async void Load()
        {
            // Busy is set and the result cleared before the first await, so a caller checking
            // right after Load sees the load in progress.
            _IsBusy = true;
            _ResultIsGood = false;
            bool has_error = false;


            bool success = await _Reader.Load(_URLStr);
            if (success == true)
            {
                System.IO.MemoryStream lStream;
                try
                {
                    XmlSerializer serializer = new XmlSerializer(typeof (XMLKiosk));

                    // The downloaded text is turned back into bytes with Encoding.Default for the
                    // serializer.
                    lStream = new MemoryStream(Encoding.Default.GetBytes(_Reader._MsgStr));
                    _Container = (XMLKiosk) serializer.Deserialize(lStream);
					lStream.Close();
					if (_Container != null)
					{
						System.Console.WriteLine("XMLKioskController:" + _Container.Magazines.Count + " magazines loaded");
					}
				}
                catch(System.Exception lExc)
                {
                    System.Console.WriteLine("XMLKioskController: exception : " + lExc.ToString());
                    Xamarin.Insights.Report(lExc, "XMLKioskController", _URLStr, Xamarin.Insights.Severity.Warning);
                    // A parse error leaves _Container at whatever it held before, so an earlier
                    // successful load stays readable.
                    has_error = true;
                }

                if (_Container != null && _Container.Magazines != null)
                {
                    foreach (XMLKioskMagazine magazine in _Container.Magazines)
                    {
                        // Links each magazine back to its kiosk so GetCoverURL and the other URL
                        // builders can reach BaseURL and Name.
                        magazine._Kiosk = _Container;
                    }
                }
            }

            // _IsBusy clears before _ResultIsGood is set, with no await in between.
            _IsBusy = false;


            // A failed download counts as a bad result, just like a parse error.
            _ResultIsGood = (has_error || !success) ? false : true;
        }

        public List<XMLKioskMagazine>   GetMagazines()
        {
            if (_Container == null)
            {
                // A new empty list is returned when nothing is loaded, not null.
                return(new List<XMLKioskMagazine>());
            }

            return(_Container.Magazines);
        }

        public bool HasMagazines()
        {
            if (_Container == null)
            {
                return(false);
            }

			return(_Container.Magazines.Count > 0);
        }

        public XMLKioskMagazine GetMagazine(string pID)
        {
            if (_Container != null)
            {
                // Linear search by exact ID match; the first match wins and null means no match.
                foreach (XMLKioskMagazine magazine in _Container.Magazines)
                {
                    if (magazine.ID == pID)
                    {
                        return(magazine);
                    }
                }
            }

            return(null);
        }

    }
}
