/*
 * Data types for the kiosk XML. XmlSerializer fills XMLKiosk and its list of XMLKioskMagazine
 * entries. Each magazine then builds its resource URLs and cache names from its kiosk's BaseURL
 * and Name, its own ID and its zip versions. The _Kiosk back-reference must be set before those
 * URL methods are called; XMLKioskController does that after parsing.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Xamarin;
using Xamarin.Forms;

namespace Dementia
{
    public class LocalMagazineState
    {
        public bool WantPreview;
        public bool PreviewCompleted;
        public bool BoughtCompleted;
        public bool Archived;
        public bool UserPaused;
        public bool IsHD;
        public string LastPrice;
    }

    public class XMLKioskMagazine
	{
		public string	    ID;
		public int		    MinAppVersion;
        public int          KioskZipVersion;
        public long         KioskZipFilesize;
        public long         KioskZipFilesizeHD;
        public long         TocZipFilesize;
        public int          TocZipVersion;
        public long         TocZipFilesizeHD;
		public string	    Title;
		public string	    Name;
		public List<string>	Highlights;
        public bool         HasPreview;
        public bool         IsFree;
        public XMLKiosk     _Kiosk;

        public string   GetCacheName(string pFileName)
        {
            // Example: kiosk Name "k", ID "m1", KioskZipVersion 3 and file "a.png" give
            // "k-m1-3-a.png", so a new kiosk zip version gives a new name.
            return _Kiosk.Name + "-" + ID + "-" + KioskZipVersion + "-" + pFileName;
        }

        public string   GetWebMagazineURL()
        {
            return Preferences.StandardWebMagazineBackendURL + ID + ".html";
        }

        public string   GetCoverURL()
        {
            // Example: ID "m1" and KioskZipVersion 3 give BaseURL + "m1/SD/Kiosk/3/Cover.png".
            return _Kiosk.BaseURL + ID + "/SD/Kiosk/" + KioskZipVersion + "/Cover.png";
        }

        public string   GetHightLightURL(int pHighLightIndex)
        {
            // The index goes into the path as given; when there is no Highlights list the kiosk's
            // missing.png is returned.
            if (Highlights != null)
            {
                return _Kiosk.BaseURL + ID + "/SD/Kiosk/" + KioskZipVersion + "/Spotlight/" + pHighLightIndex + ".png";
            }
            return _Kiosk.BaseURL + "missing.png";
        }

        public string   GetTOCURL()
        {
            // Uses TocZipVersion, not KioskZipVersion, so the table of contents is versioned
            // separately from the kiosk files.
            return _Kiosk.BaseURL + ID + "/SD/Toc/" + TocZipVersion + "/toc.xml";
        }
        public string GetPageURL(string pID, int pVersion)
        {

            // Article pages live under the magazine's Data/Articles folder, by article ID and then
            // version.
            return _Kiosk.BaseURL + ID + "/SD/Data/Articles/" + pID + "/" + pVersion + "/page.xml";
        }
        public string GetPageBaseURL(string pID, int pVersion)
        {
            return _Kiosk.BaseURL + ID + "/SD/Data/Articles/" + pID + "/" + pVersion + "/";
        }
    }

    public class XMLVersionContent
    {
        public int Version;
    }

    /// <summary>
    /// Root element "Kiosk"; magazines are read from a "Magazines" element holding "Magazine"
    /// items.
    /// </summary>
    [XmlRoot("Kiosk")]
    public class XMLKiosk
	{
		/// <summary>
		/// Defaults to the standard magazine backend URL unless the parsed XML supplies its own.
		/// </summary>
		public string					BaseURL	                    = Preferences.StandardMagazineBackendURL;
		public int					    Version;
		public string					Name	                    = String.Empty;
		[XmlArrayAttribute	 ("Magazines")]
		[XmlArrayItemAttribute("Magazine")]
		public List<XMLKioskMagazine>	Magazines;
        public XMLPDFFiles PDFs;
    }
}
