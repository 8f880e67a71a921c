/*
 * Downloads a page through an RxWebBlobReader and returns it as UTF-8 text. The constructor
 * forwards the reader's progress to the optional _LoadProgess callback. Load awaits the download,
 * records success in _ResultIsGood, and hands the text (or an empty string on failure) to
 * _LoadFinished. GetStr reads the text again later, but only after a successful load.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Dementia
{	
    public class HTMLPageController
    {
        RxWebBlobReader _Reader;

		public bool _ResultIsGood = false;

		public bool _IsBusy = false;
        public Action<string> _LoadFinished = null;
        public Action<double> _LoadProgess = null;

        string _URLStr = string.Empty;

        public HTMLPageController(string pLabelStr, string pURLStr)
        {      
            _Reader = new RxWebBlobReader(pLabelStr, false);

            _URLStr = pURLStr;

            _Reader._ProgressChangedAction = (pProgress) =>
            {
                Console.WriteLine("Progress download:" + pProgress);

                if (_LoadProgess != null)
                {
                    _LoadProgess(pProgress);
                }
            };

            _Reader._DownloadStrCompleteAction = (pStr) =>
            {
            };

        }

        public async Task<bool> Load()
        {
            _IsBusy = true;
            // Cleared before awaiting, so GetStr returns empty during a reload even if an earlier
            // load succeeded.
            _ResultIsGood = false;

            bool lResult = await _Reader.Load(_URLStr);

            _IsBusy = false;

            _ResultIsGood = lResult;

            string lHTMLStr = lResult ? _Reader.GetUTF8Str() : string.Empty;

            if (_LoadFinished != null)
            {
                _LoadFinished(lHTMLStr);
            }

            return _ResultIsGood;
        }

        /// <summary>
        /// The loaded page; empty until a load has succeeded.
        /// </summary>
        public string GetStr()
        {
            return _ResultIsGood ? _Reader.GetUTF8Str() : string.Empty;
        }
    }

}
