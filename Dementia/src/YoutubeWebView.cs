using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace Dementia
{
    /// <summary>
    /// WebView with a JavaScript bridge: the page's script calls named callbacks registered here
    /// (the platform side hands each call to TryCallback), and InjectJavaScript runs script in
    /// the page. LoadFinished is raised when a load has finished; _IsLoading is true meanwhile.
    /// </summary>
    public class YoutubeWebView : WebView
    {
        private Dictionary<string, Action<string>> mCallbacks = new Dictionary<string, Action<string>>();

        public bool _IsLoading;
        public bool _IsPaging;

        public EventHandler LoadFinished;
        public new event EventHandler<XLabs.EventArgs<Uri>> Navigating;

        public YoutubeWebView()
        {
            base.Navigating += (sender, e) =>
            {
                _IsLoading = true;
                Uri lUri;
                if (Navigating != null && Uri.TryCreate(e.Url, UriKind.Absolute, out lUri))
                    Navigating(this, new XLabs.EventArgs<Uri>(lUri));
            };
            base.Navigated += (sender, e) =>
            {
                _IsLoading = false;
                if (LoadFinished != null)
                    LoadFinished(this, EventArgs.Empty);
            };
        }

        /// <summary>
        /// Shows pContent with relative links resolved against pBaseUrl. The flag is accepted for
        /// the callers' sake and changes nothing.
        /// </summary>
        public void LoadContent(string pContent, string pBaseUrl, bool pFlag = false)
        {
            _IsLoading = true;
            Source = new HtmlWebViewSource { Html = pContent, BaseUrl = pBaseUrl };
        }

        public void InjectJavaScript(string pScript)
        {
            Eval(pScript);
        }

        public void RegisterCallback(string pName, Action<string> pAction)
        {
            mCallbacks[pName] = pAction;
        }

        public bool RemoveCallback(string pName)
        {
            return mCallbacks.Remove(pName);
        }

        /// <summary>
        /// Runs the callback the page called by name; false when none is registered under it.
        /// </summary>
        public bool TryCallback(string pName, string pData)
        {
            Action<string> lAction;
            if (!mCallbacks.TryGetValue(pName, out lAction))
                return false;
            lAction(pData);
            return true;
        }

        public void Cleanup()
        {
            mCallbacks.Clear();
        }
    }
}
