/*
 * Fetches an XML document of named word lists from a URL and picks one at random for a puzzle.
 * Load reads the text through RxWebFileReader and deserializes it into WordListContainer. Because
 * Load is async void, callers cannot await it, and HasLists stays false until it has finished
 * loading at least one list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using Xamarin;
using Xamarin.Forms;
using XLabs.Ioc;
using XLabs.Forms.Controls;

namespace Dementia
{
	[XmlRoot("WordlistCollection")]
	public class WordListContainer {
		[XmlArray("Wordlists")]
        [XmlArrayItem("Wordlist")]
		public List<WordList> Wordlists = new List<WordList> ();
    }

    public class WordList {
		[XmlAttribute("Name")]
		public string Name;
		[XmlArray ("Words")]
        public List<string> Words;
    }
    


	public class WordListController {
		WordListContainer _Container;
		RxWebFileReader _Reader;
		string _URLStr = string.Empty;

		public WordListController( string pURLStr ) {
			_Reader = new RxWebFileReader (string.Empty, false);
			_URLStr = pURLStr;
		}

		/// <summary>
		/// DTD processing is ignored and no resolver is set, so no external entities are fetched. A
		/// failure is logged and reported to Insights and leaves the container unassigned.
		/// </summary>
		public async void Load() {
			if (await _Reader.Load (_URLStr, string.Empty)) {
				try {
					var serializer = new XmlSerializer (typeof(WordListContainer));
					var stream = new MemoryStream (System.Text.Encoding.Default.GetBytes (_Reader._MsgStr));
					var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null };
					_Container = serializer.Deserialize (XmlReader.Create (stream, settings)) as WordListContainer;
					stream.Close ();
					if (_Container != null) 
						Console.WriteLine ("WordListController:" + _Container.Wordlists.Count + " lists loaded");
				} catch(Exception e) {
					Console.WriteLine ("WordListController: exception : " + e.ToString ());
					Insights.Report (e, "WordListController", _URLStr, Xamarin.Insights.Severity.Warning);
				}
			}
		}

		public bool HasLists( ) {
			if (_Container == null) {
				return false;
			}
			return _Container.Wordlists.Count > 0;
		}

		/// <summary>
		/// Returns the chosen list's own Words list rather than a copy; without loaded data it
		/// returns a new empty list.
		/// </summary>
		public List<string> GetList() {
			if (_Container != null) {
				Random rnd = new Random ();
				int wIndex = rnd.Next (0, _Container.Wordlists.Count);
				return _Container.Wordlists [wIndex].Words;
			}
			return new List<string> ();
		}
	}
}
