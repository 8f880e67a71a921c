/*
 * Shows a web article under an HTML header bar, with a loading-animation view laid over the
 * article until it is ready. The constructor rewrites the URL, derives a base URL, builds the
 * views through Create and wires their callbacks. On appearing, the header loads and Set puts the
 * loading-screen HTML into _LoadingView. When that finishes, the article loads into _WebView,
 * whose progress and completion callbacks animate and fade the overlay. A failed article load
 * shows an error and pops the page.
 */
using System;
using Xamarin.Forms;
using System.Linq;
using Xamarin.Forms.Xaml;

namespace Dementia
{
    public class RxArticlePage : ContentPage
    {
        protected RxRUWebView _WebView;
        protected YoutubeWebView _WebHeader;
        protected AbsoluteLayout _Layout;
        protected YoutubeWebView _LoadingView;

        /// <summary>
        /// Stops a second PopAsync while one is pending, e.g. a Back press during a failed-load
        /// exit.
        /// </summary>
        private bool _IsGoingBack = false;
        /// <summary>
        /// Set after the loading view first finishes; from then on Set also fades the overlay back
        /// in.
        /// </summary>
        private bool _IsSet = false;
        public double _TopBalkHeight = ModelSettings.ScaleY(60);

        public string _URLStr = string.Empty, _HeaderHTMLStr = string.Empty;
        private string _HTMLStr = @"<div style='width:10%;height:10%;bottom:45%;left:45%;position:absolute;'><img src='images/rucircleol.svg'/></div>";

        public RxArticlePage(string pURLStr)
        {
            NavigationPage.SetHasNavigationBar(this, false);

            _URLStr = pURLStr;

            // The Uri constructor throws for a relative or malformed string, so pURLStr must be
            // absolute.
            Uri lBaseURI = new Uri(_URLStr);
            string lHostURI = "http://" + lBaseURI.Host + "/";

            if (_URLStr.Contains("https://t.co/") || _URLStr.Contains("http://t.co/") || lBaseURI.Host.Contains("twitter.com"))
            {

                lHostURI = _URLStr;
                // Writes 1 for this host into RxRUWebView's static _HTMLMethod table, which
                // outlives this page.
                RxRUWebView._HTMLMethod[lBaseURI.Host] = 1;
                Console.WriteLine("URL is twitter!:" + lBaseURI.Host);
            }

            if (_URLStr.Contains("news.google.com"))
            {
                int lStart = _URLStr.LastIndexOf("http://");

                if (lStart > 0)
                {
                    _URLStr = _URLStr.Substring(lStart);
                    Console.WriteLine("NEW URL:" + _URLStr);
                }
            }

            int lLastSlash = _URLStr.LastIndexOf('/');
            if (lLastSlash != -1)
            {
                lHostURI = _URLStr.Substring(0, lLastSlash);
            }

            Create(Preferences.ScreenWidth, Preferences.ScreenHeight);

            Console.WriteLine("URI:" + lHostURI + " is base of " + _URLStr);

            _WebView._BaseURLStr = lHostURI;
            _WebView._HostURLStr = lBaseURI.Host;

            // The article loads only after the loading screen has rendered, so the animation shows
            // first.
            _LoadingView.LoadFinished += (sender, e) =>
            {
                _IsSet = true;
                _WebView.Load(_URLStr, _URLStr); //Invoke the WebView here


                Console.WriteLine("RxArticlePage. _LoadingView.LoadFinished : Setting content webview :" + _URLStr);
            };

            _WebView._LoadFinished = async (pFlag) =>
            {
                if (pFlag)
                {
                    Console.WriteLine("RxArticlePage._WebView._LoadFinished: webview");

                    _WebView.IsVisible = true;

                    _LoadingView.InjectJavaScript("AnimateOut(1500);");
                    await _LoadingView.FadeTo(0, 2000);

                    _LoadingView.IsVisible = false;
                }
                else
                {
                    DialogService.ShowError("fout tijdens laden van pagina, probeer het later nog eens.");
                    GoBack();
                }

            };

            // Progress above 0.99 reveals the article and fades the overlay over 2000 ms, so the
            // overlay may already be gone when _LoadFinished runs.
            _WebView._LoadProgess = async (pProgress) =>
            {

                if (_LoadingView != null)
                {
                    _LoadingView.InjectJavaScript("Loading(" + pProgress + ");");

                    if (pProgress > 0.99)
                    {
                        _WebView.IsVisible = true;

                        _LoadingView.InjectJavaScript("AnimateOut(1500);");
                        await _LoadingView.FadeTo(0, 2000);

                        _LoadingView.IsVisible = false; //Will touch the control so can't be run as background
                    }
                }

            };

            // Marshalled to the main thread because GoBack navigates; only "Back" has an effect.
            _WebHeader.RegisterCallback("ButtonPressed", (pStr) =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    Console.WriteLine("_WebHeader:" + pStr);

                    if (pStr == "Settings")
                    {
                    }

                    if (pStr == "Back")
                    {
                        GoBack();
                    }
                });

            });
        }

        /// <summary>
        /// If the overlay already holds this exact HTML, this loads the article directly in place
        /// of the LoadFinished handler. Otherwise it loads the HTML against the IBaseUrl base so
        /// relative paths such as images/ resolve.
        /// </summary>
        public void LoadHTML(string pHTMLStr)
        {
            var lHtmlWebViewSource = _LoadingView.Source as HtmlWebViewSource;
            if (lHtmlWebViewSource != null && lHtmlWebViewSource.Html == pHTMLStr)
            {
                Console.WriteLine("HTML is loaded already");
                _WebView.Load(_URLStr, _URLStr);
                return;
            }

            string lBaseURL = DependencyService.Get<IBaseUrl>().Get();

            Console.WriteLine("RxKrantPageView:_LoadingView.LoadContent:" + pHTMLStr.Length + " bytes, [" + pHTMLStr.Substring(0, Math.Min(pHTMLStr.Length, 10)) + "]");

            _LoadingView.LoadContent(pHTMLStr, lBaseURL);
        }

        /// <summary>
        /// Later children draw on top, so _LoadingView covers _WebView. With _TopBalkHeight 60 and
        /// pHeight 800, the header gets (0, 0, pWidth, 60) and both lower views get (0, 60, pWidth,
        /// 740).
        /// </summary>
        public void Create(double pWidth, double pHeight)
        {
            double lHeight = pHeight - _TopBalkHeight;

            _WebHeader = new YoutubeWebView();
            AbsoluteLayout.SetLayoutFlags(_WebHeader, AbsoluteLayoutFlags.None);
            AbsoluteLayout.SetLayoutBounds(_WebHeader, new Rectangle(0, 0, pWidth, _TopBalkHeight));

            _WebView = new RxRUWebView(string.Empty, string.Empty, pWidth, lHeight);

            AbsoluteLayout.SetLayoutFlags(_WebView, AbsoluteLayoutFlags.None);
            AbsoluteLayout.SetLayoutBounds(_WebView, new Rectangle(0, _TopBalkHeight, pWidth, lHeight));

            _LoadingView = new YoutubeWebView();
            AbsoluteLayout.SetLayoutFlags(_LoadingView, AbsoluteLayoutFlags.None);
            AbsoluteLayout.SetLayoutBounds(_LoadingView, new Rectangle(0, _TopBalkHeight, pWidth, lHeight));

            _Layout = new AbsoluteLayout();

            _Layout.Children.Add(_WebHeader);
            _Layout.Children.Add(_WebView);
            _Layout.Children.Add(_LoadingView);

            _Layout.BackgroundColor = Dementia.CMSSettings._PageBkgColor;
            _WebHeader.BackgroundColor = Dementia.CMSSettings._PageBkgColor;

            _WebView.BackgroundColor = Dementia.CMSSettings._PageBkgColor;
            _LoadingView.BackgroundColor = Dementia.CMSSettings._PageBkgColor;

            Content = _Layout;
        }

        /// <summary>
        /// async void, so callers don't wait; the flag resets once PopAsync completes.
        /// </summary>
        public async void GoBack()
        {
            if (!_IsGoingBack)
            {
                _IsGoingBack = true;
                await Navigation.PopAsync();
                _IsGoingBack = false;
            }
        }

        /// <summary>
        /// IsVisible is restored first because the earlier fade-out ended with IsVisible false.
        /// </summary>
        public async void ShowLoading()
        {
            Console.WriteLine("RxKrantPageView.ShowLoading");

            _LoadingView.IsVisible = true;
            await _LoadingView.FadeTo(1, 1000);

        }


        public void Set(string pURLStr, string pHTMLStr)
        {
            Console.WriteLine("RxArticlePage:Set:" + pURLStr + ":" + _IsSet);

            _URLStr = pURLStr;
            _HTMLStr = pHTMLStr;

            LoadHTML(_HTMLStr);

            if (_IsSet)
            {
                ShowLoading();
            }

        }

        public void LoadHeader()
        {
            string lURLStr = DependencyService.Get<IBaseUrl>().Get();
            _WebHeader.LoadContent(!string.IsNullOrEmpty(_HeaderHTMLStr) ? _HeaderHTMLStr : Preferences.DefaultHeaderHTML, lURLStr);
        }

        /// <summary>
        /// Runs on each appearance, so returning here reloads the header and restarts the article
        /// load.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            LoadHeader();
            Set(_URLStr, Preferences.LoadingScreenHTML);

        }

    }
}
