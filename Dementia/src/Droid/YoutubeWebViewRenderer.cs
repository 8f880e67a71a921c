using System;
using Android.Webkit;
using Java.Interop;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Dementia;
using Dementia.Droid;

[assembly: ExportRenderer(typeof(YoutubeWebView), typeof(YoutubeWebViewRenderer))]
namespace Dementia.Droid
{
    /// <summary>
    /// The platform side of YoutubeWebView's bridge: every page it loads gets Native(name, data),
    /// which calls the JavaScript interface below, and each call runs the callback registered
    /// under that name on the main thread. InjectJavaScript reaches the page through the base
    /// renderer's script evaluation.
    /// </summary>
    public class YoutubeWebViewRenderer : WebViewRenderer
    {
        const string NativeFunction = "function Native(name, data) { jsBridge.invokeAction(String(name), data == null ? '' : String(data)); }";

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.WebView> e)
        {
            base.OnElementChanged(e);

            if (e.OldElement == null && Control != null)
            {
                Control.AddJavascriptInterface(new JSBridge(this), "jsBridge");
            }
        }

        protected override WebViewClient GetWebViewClient()
        {
            return new NativeWebViewClient(this);
        }

        /// <summary>
        /// Defines Native in the page before the element hears that the page has loaded, so the
        /// element's own script may already call it.
        /// </summary>
        class NativeWebViewClient : FormsWebViewClient
        {
            public NativeWebViewClient(WebViewRenderer pRenderer) : base(pRenderer)
            {
            }

            public override void OnPageFinished(Android.Webkit.WebView view, string url)
            {
                view.EvaluateJavascript(NativeFunction, null);
                base.OnPageFinished(view, url);
            }
        }

        public class JSBridge : Java.Lang.Object
        {
            readonly WeakReference<YoutubeWebViewRenderer> mRenderer;

            public JSBridge(YoutubeWebViewRenderer pRenderer)
            {
                mRenderer = new WeakReference<YoutubeWebViewRenderer>(pRenderer);
            }

            /// <summary>
            /// The page calls on a thread of the web view's own; the callback runs on the main
            /// thread.
            /// </summary>
            [JavascriptInterface]
            [Export("invokeAction")]
            public void InvokeAction(string pName, string pData)
            {
                YoutubeWebViewRenderer lRenderer;
                if (!mRenderer.TryGetTarget(out lRenderer))
                    return;

                Device.BeginInvokeOnMainThread(() =>
                {
                    YoutubeWebView lView = lRenderer.Element as YoutubeWebView;
                    if (lView != null)
                        lView.TryCallback(pName, pData);
                });
            }
        }
    }
}
