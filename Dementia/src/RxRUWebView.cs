/*
 * Shows web pages either by fetching the HTML itself and rendering that string, or by pointing the
 * web view straight at the URL. Three static dictionaries, shared by every instance, hold page
 * HTML and fetch time per label, and a per-host loading method. Create builds the web view and
 * must run before Load or the callback and script methods; the constructor calls it with only the
 * size. Load chooses between cached HTML, a fresh fetch through HTMLPageController, and direct
 * loading, and subclasses can rewrite HTML in OnHTMLPageLoaded before it is shown.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace Dementia
{
    public class RxRUWebView: ContentView
	{
        /// <summary>
        /// Keyed by host; a value of 1 makes Load set the web view source to the URL instead of
        /// fetching HTML, and a missing key reads as 0 through GetMethod.
        /// </summary>
        public static Dictionary<string, int> _HTMLMethod = new Dictionary<string, int>();
        public static Dictionary<string, string> _HTMLBase = new Dictionary<string, string>();
        /// <summary>
        /// Keyed by label; an entry younger than 15 minutes lets Load reuse the HTML in _HTMLBase.
        /// </summary>
        public static Dictionary<string, DateTime> _HTMLRefreshTime = new Dictionary<string, DateTime>();

		public Action<bool> _LoadFinished;
		public Action<double> _LoadProgess;
        public string _HTMLStr = string.Empty;
        public string _CurrentLabelStr = string.Empty;
        public string _BaseURLStr = "http://webcms.example/";
        public string _HostURLStr = "webcms.example";
        public string _URLStr = string.Empty;

        protected AbsoluteLayout _Layout;
        protected YoutubeWebView _WebView;
        protected HTMLPageController _Loader;

        public RxRUWebView(string pLabelStr, string pURLStr, double pWidth, double pHeight)
        {
            this.Create(pWidth, pHeight);
        }

        /// <summary>
        /// Emptying all three caches makes every instance fetch again and returns hosts marked for
        /// direct loading to HTML fetching.
        /// </summary>
        public static void ClearCaches()
        {
            _HTMLMethod.Clear();
            _HTMLBase.Clear();
            _HTMLRefreshTime.Clear();
        }

        public void Create(double pWidth, double pHeight)
        {
            _WebView = new YoutubeWebView();
            _Layout = new AbsoluteLayout();
            _Layout.Children.Add(_WebView);

            _WebView.BackgroundColor = CMSSettings._PageBkgColor;

            this.Content = _WebView;
            // Reports success each time the web view finishes rendering, so on the fetch path
            // _LoadFinished fires only once content is displayed.
            _WebView.LoadFinished += (sender, e) =>
            {
                if (_LoadFinished != null)
                {
                    _LoadFinished(true);
                }
            };

            _WebView.RegisterCallback("ShowPage", (string pURLStr) =>
            {
            });

            _WebView.RegisterCallback("GotoPage", (string pStr) =>
            {
                Console.WriteLine("_WebView:" + pStr);
            });
           

        }

        public int GetMethod(string pKeyStr)
        {
            if (_HTMLMethod.ContainsKey(pKeyStr))
            {
                return _HTMLMethod[pKeyStr];
            }
            return 0;
        }


        public string GetStr(string pKeyStr)
        {
            if (_HTMLBase.ContainsKey(pKeyStr))
            {
                return _HTMLBase[pKeyStr];
            }
            return string.Empty;
        }

        public DateTime GetRefresh(string pKeyStr)
        {
            if (_HTMLRefreshTime.ContainsKey(pKeyStr))
            {
                return _HTMLRefreshTime[pKeyStr];
            }
            // Two days ago, so a label never fetched is always past the 15-minute window in Load
            // and forces a fetch.
            return DateTime.Now.AddDays(-2);
        }



        public void Load(string pLabelStr, string pURLStr)
        {
            _CurrentLabelStr = pLabelStr;
            // Example: fetched at 10:00 and loaded again at 10:20 gives 20 minutes, above 15, so
            // the page is fetched again.
            TimeSpan pSpan = DateTime.Now - GetRefresh(pLabelStr);
            // Looked up by _HostURLStr, not the page URL, so one failed fetch switches every page
            // of this host to direct loading.
            int pMethod = GetMethod(this._HostURLStr);
            if (pMethod == 1) //display in webview
            {
                this._WebView.Source = pURLStr;
                Console.WriteLine(" Load : method override : "+this._HostURLStr+":"+pURLStr);
                return;
            }
           
            _HTMLStr = GetStr(pLabelStr);
            Console.WriteLine("Currently loading:" + pLabelStr + ":" + pSpan.TotalMinutes + "mins, " + _HTMLStr.Length);
            if (_HTMLStr == string.Empty || pSpan.TotalMinutes > 15)
            {
                _Loader = new HTMLPageController(pLabelStr, pURLStr);
                // Captured locally so the callback checks the result of its own loader even if a
                // later Load replaces _Loader.
                HTMLPageController pLoader = _Loader;
                _Loader._LoadFinished = (string pStr) =>
                {
                    if (pLoader._ResultIsGood)
                    {
                        _HTMLRefreshTime[pLabelStr] = DateTime.Now;
                        // The raw HTML is cached before OnHTMLPageLoaded runs, so rewrites are
                        // applied afresh on each display.
                        _HTMLBase[pLabelStr] = pStr;
                        // The cache is filled regardless, but the page is shown only if no other
                        // label was loaded in the meantime.
                        if (_CurrentLabelStr == pLabelStr)
                        {
                            this.OnHTMLPageLoaded(ref pStr);
                            _WebView.LoadContent(pStr, _BaseURLStr, false);
                        }
                    }
                    else
                    {
                        this._WebView.Source = pURLStr;
                        Console.WriteLine("_Loader._LoadFinished:Result is not good : " + this._HostURLStr);
                        _HTMLMethod[this._HostURLStr] = 1; //Load with Webview from now on

                    }
                };

                _Loader._LoadProgess = (double pProgress) =>
                {
                    if (_LoadProgess != null)
                    {
                        _LoadProgess(pProgress);
                    }
                };
                _Loader.Load();
            }
            else
            {
                Console.WriteLine("################Using CACHE:" + pLabelStr);
                // A separate variable keeps a reassignment by OnHTMLPageLoaded from changing
                // _HTMLStr.
                string pCachedStr = _HTMLStr;
                this.OnHTMLPageLoaded(ref pCachedStr);
                _WebView.LoadContent(pCachedStr, _BaseURLStr, false);
                if (_LoadFinished != null)
                {
                    // The cache path signals here as well, and the web view's LoadFinished event
                    // may signal again once rendering ends.
                    _LoadFinished(true);
                }
            }

        }



        public void RegisterCallback(string name, Action<string> action)
        {
            if (_WebView != null)
            {
                _WebView.RegisterCallback(name, action);
            }
        }

        public bool RemoveCallback(string name)
        {
            if (_WebView != null)
            {
                return _WebView.RemoveCallback(name);
            }
            // With no web view there is nothing to remove, and true is returned.
            return true;
        }


        public void LoadJavaScript(string pJSStr)
        {
            if (_WebView != null)
            {
                _WebView.InjectJavaScript(pJSStr);
            }
        }

        public void InjectJavaScript(string pJSStr)
        {
            if (_WebView != null)
            {
                _WebView.InjectJavaScript(pJSStr);
            }
        }

        /// <summary>
        /// Subclasses can replace the HTML through the ref parameter before it is displayed; the
        /// base leaves it unchanged.
        /// </summary>
        protected virtual void OnHTMLPageLoaded(ref string pHTMLStr)
        { 
        }


    }
}
