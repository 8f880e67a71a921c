// Stand-in for Android.Webkit: a web view without a page engine. A load tells its client that the page started and finished, on the main thread (an error first when the URL does not answer or answers an error status); script is printed, not run; added JavaScript interfaces are kept, and a run calls one as a page's script would.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;

namespace Java.Interop
{
	// The Java name of a managed method.
	[AttributeUsage(AttributeTargets.Method)]
	public sealed class ExportAttribute : Attribute
	{
		public ExportAttribute(string name) { Name = name; }
		public string Name { get; }
	}
}

namespace Android.Webkit
{
	public enum ClientError { Unknown = -1, Connect = -6 }

	// A method that a page's script may call.
	[AttributeUsage(AttributeTargets.Method)]
	public sealed class JavascriptInterfaceAttribute : Attribute
	{
	}

	public interface IValueCallback
	{
		void OnReceiveValue(Java.Lang.Object value);
	}

	public class WebViewClient : Java.Lang.Object
	{
		public virtual void OnPageStarted(WebView view, string url, Android.Graphics.Bitmap favicon) { }
		public virtual void OnPageFinished(WebView view, string url) { }
		public virtual void OnReceivedError(WebView view, ClientError errorCode, string description, string failingUrl) { }
	}

	public class WebView : Android.Views.View
	{
		static readonly HttpClient _Http = new HttpClient();
		readonly Dictionary<string, Java.Lang.Object> _Interfaces = new Dictionary<string, Java.Lang.Object>();
		WebViewClient _Client = new WebViewClient();

		public WebView(Context context) : base(context) { }

		public string Url { get; private set; }

		public void SetWebViewClient(WebViewClient client) { _Client = client; }
		public void AddJavascriptInterface(Java.Lang.Object obj, string interfaceName) { _Interfaces[interfaceName] = obj; }

		public void LoadUrl(string url)
		{
			Url = url;
			OnMain(() => _Client.OnPageStarted(this, url, null));
			Task.Run(async () =>
			{
				string lError = null;
				ClientError lCode = ClientError.Unknown;
				try
				{
					HttpResponseMessage lAnswer = await _Http.GetAsync(url);
					if (!lAnswer.IsSuccessStatusCode)
						lError = "HTTP " + (int)lAnswer.StatusCode;
				}
				catch (Exception ex)
				{
					(lError, lCode) = (ex.Message, ClientError.Connect);
				}
				OnMain(() =>
				{
					if (lError != null)
						_Client.OnReceivedError(this, lCode, lError, url);
					_Client.OnPageFinished(this, url);
				});
			});
		}

		public void LoadDataWithBaseURL(string baseUrl, string data, string mimeType, string encoding, string historyUrl)
		{
			Url = baseUrl;
			OnMain(() => _Client.OnPageStarted(this, baseUrl, null));
			OnMain(() => _Client.OnPageFinished(this, baseUrl));
		}

		public void EvaluateJavascript(string script, IValueCallback resultCallback)
		{
			Console.WriteLine("WebView script: " + script);
		}

		// A page's script calling pInterface.pMethod(pArgs): as on Android, only a [JavascriptInterface] method, found by its Java name, run on a thread of the bridge.
		public Task CallFromScript(string pInterface, string pMethod, params string[] pArgs)
		{
			Java.Lang.Object lObject = _Interfaces[pInterface];
			MethodInfo lMethod = lObject.GetType().GetMethods().Single(m => m.GetCustomAttribute<JavascriptInterfaceAttribute>() != null && m.GetCustomAttribute<Java.Interop.ExportAttribute>()?.Name == pMethod);
			return Task.Run(() => lMethod.Invoke(lObject, pArgs));
		}

		static void OnMain(Action pAction) { new Handler(Looper.MainLooper).Post(pAction); }
	}
}
