/*
 * Downloads a magazine's version XML and deserializes it into an XMLVersion. The parsed version
 * number is then used to build the kiosk URL from the version URL. Load is async void, so callers
 * wait for _IsBusy to clear before reading _ResultIsGood or GetVersion.
 */
using System.IO;
using System.Text;
using System.Xml.Serialization;
using Xamarin.Forms;

namespace Dementia
{
    public class XMLVersionController
    {
        private string _MagazineId;
        private XMLVersion _Container;
        private RxWebFileReader _Reader = null;
        public bool _ResultIsGood = false;
        public bool _IsBusy = false;
        private string _URLStr = string.Empty;

        public XMLVersionController(string pMagazineId, string pURLStr)
        {
            _MagazineId = pMagazineId;
            // The reader name comes from the magazine ID, for example "m1" gives "m1_version.xml".
            _Reader = new RxWebFileReader(pMagazineId + "_version.xml");
            _URLStr = pURLStr;
        }
        
        public async void Load()
        {
            _IsBusy = true;
            _ResultIsGood = false;
            bool has_error = false;


            bool success = await _Reader.Load(_URLStr);
            if (success == true)
            {
                System.Console.WriteLine("Version:" + _Reader._MsgStr);
                // The string is re-encoded with Encoding.Default below. Rewriting "utf-16" to
                // "utf-8" keeps the XML declaration from naming an encoding the bytes do not use;
                // every occurrence in the text is replaced.
                _Reader._MsgStr = _Reader._MsgStr.Replace("utf-16", "utf-8");

                try
                {
                    XmlSerializer serializer = new XmlSerializer(typeof (XMLVersion));

                    MemoryStream stream = new MemoryStream(Encoding.Default.GetBytes(_Reader._MsgStr));
                    _Container = (XMLVersion) serializer.Deserialize(stream);
                    stream.Close();
                    
					if (_Container != null)
					{
						System.Console.WriteLine("XMLVersionController: version = " + _Container.Version + ":" + _Container.MinAppVersion + " loaded");
					}
				}
                catch(System.Exception lExc)
                {
                    System.Console.WriteLine("XMLVersionController: exception : " + lExc.ToString());
                    Xamarin.Insights.Report(lExc, "XMLVersionController", _URLStr, Xamarin.Insights.Severity.Warning);
                    // On failure _Container keeps its previous value, so GetVersion can still
                    // report an earlier result.
                    has_error = true;
                }
			}

			_IsBusy = false;

            // A failed download leaves _ResultIsGood false, since nothing was parsed.
            _ResultIsGood = (success && !has_error) ? true : false;
        }

        public string GetKioskURL()
        {
            // Example: a URL ending "version.xml" with version 5 becomes "kiosk_5.xml". Every
            // "version" in the URL is replaced, and before a good load the -1 from GetVersion
            // gives "kiosk_-1".
            return _URLStr.Replace("version","kiosk_" + GetVersion());
        }

        public int GetVersion()
        {
            if (_Container == null)
            {
                // -1 means no version has been parsed yet.
                return(-1);
            }

            return(_Container.Version);
        }

    }
}
