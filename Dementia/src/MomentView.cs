/*
 * A web view shows a page of moments. It fetches an HTML template from the backend while the
 * shared static cache is empty, loads the template with a base URL, and on load finish injects
 * JavaScript that sizes the page and passes in the bound view model's moments as one delimited
 * string. PreloadHTMLString can fill the cache before any view binds, so OnBindingContextChanged
 * can reuse it. The appearing and disappearing handlers reach the script only after the load
 * handler sets _IsLoaded, which each rebinding clears.
 */
using System;
using System.Text;

using Xamarin.Forms;
using Android.App;

namespace Dementia
{
	public class MomentView : YoutubeWebView
	{
		/// <summary>
		/// Holds the fetched template HTML, not a URL. It is static so every instance reuses one
		/// download, and empty means not yet fetched or a failed preload.
		/// </summary>
		private static string _UrlCache = string.Empty;
		/// <summary>
		/// Directory of the template URL, computed once and passed with the cached HTML so relative
		/// links in the page resolve.
		/// </summary>
		private static string _BaseURLStr = string.Empty;
		private bool _IsCreated = false;

		private MomentViewModel _CurrentItem = null;
		/// <summary>
		/// Set only after StartMoments has been injected, and gates the lifecycle calls into the
		/// page's script.
		/// </summary>
		public bool _IsLoaded = false;

		public MomentView()
		{
			_IsPaging = true;
			HorizontalOptions = LayoutOptions.Fill;
			VerticalOptions = LayoutOptions.Fill;

			LoadFinished = MomentLoadFinished; 

			RegisterCallback("rxlog", delegate (string pLog)
			{
				Console.WriteLine(pLog);
			});
		}

		protected override void OnBindingContextChanged()
		{
			base.OnBindingContextChanged();
			// Cleared so lifecycle calls are not sent to a page that is still loading for the new
			// item.
			_IsLoaded = false;

			_CurrentItem = BindingContext as MomentViewModel;

			if (_CurrentItem != null)
			{
				_CurrentItem._View = this;

				if (string.IsNullOrEmpty(_UrlCache))
				{
					if (ModelSettings.HasInternet)
					{
						Device.BeginInvokeOnMainThread(async () =>
						{
							string lURLStr = Preferences.StandardBackendURL + "photopage/cmp-index3.html";

							if (string.IsNullOrEmpty(_BaseURLStr))
							{
								Uri lUrl = new Uri(lURLStr);
								_BaseURLStr = "http://" + lUrl.Host + "/";
								int lIndex = lURLStr.LastIndexOf('/');
								if (lIndex != -1)
								{
									// Keeps the template URL up to and including its last slash,
									// so the base ends in "photopage/". The host-only value set
									// just above is the fallback.
									_BaseURLStr = lURLStr.Substring(0, lIndex + 1);
								}
							}

							HTMLPageController lLoader = new HTMLPageController(lURLStr, lURLStr);
							lLoader._LoadFinished = delegate (string pStr)
							{
								if (lLoader._ResultIsGood)
								{
									_UrlCache = pStr;
									// Loads the HTML string rather than the URL so the fetched
									// copy is cached for later views.
									LoadContent(pStr, _BaseURLStr, false);
								}
								else
								{
									// On a failed fetch the view falls back to loading the
									// template URL directly.
									Source = lURLStr;
								};
							};
							await lLoader.Load();
						});
					}
					else
					{
						Source = new HtmlWebViewSource()
						{
							Html = ModelData._NoInternetHTMLStr
						};
					}
				}
				else
				{
					LoadContent(_UrlCache, _BaseURLStr, false);
				}
				_IsCreated = true;
			}
		}

		public void HandleOnAppearing()
		{
			if (_IsLoaded && _CurrentItem != null)
			{

				Console.WriteLine(" Calling HandlePageAppearing:" + _CurrentItem._Index);
				InjectJavaScript("HandlePageAppearing()");

			}
		}

		public void HandleOnDisappearing()
		{
			if (_IsLoaded && _CurrentItem != null)
			{

				Console.WriteLine(" Calling HandlePageDisappearing:" + _CurrentItem._Index);
				InjectJavaScript("HandlePageDisappearing()");
			}
		}

		private void MomentLoadFinished(object sender, EventArgs e)
		{
			if (_CurrentItem != null && _CurrentItem._Item != null)
			{
				Device.BeginInvokeOnMainThread(() =>
				{

					Console.WriteLine("Loading webview finished, inserting data.");
					string lLoadStr = string.Empty, lDelimiterStr = string.Empty, lDateStr = string.Empty;
					int lCount = 0;

					if (Preferences._IOS)
					{
						InjectJavaScript("SetExternalPaging()");
					}
					// Rounded to whole pixels before being passed to the script, e.g. a width of
					// 359.6 becomes 360.
					int lWidth = (int)Math.Round(this.Width), lHeight = (int)Math.Round(this.Height);
					InjectJavaScript("SetDLWidthHeight(" + lWidth + "," + lHeight + ")");
					InjectJavaScript("SetDPWidthHeight(" + lWidth + "," + lHeight + ")");

					foreach (Moment lItem in _CurrentItem._Item)
					{
						// The separators of the page's list (items '&', fields ';') are percent-encoded in the URL.
						string lUrlStr = lItem.MomentUrl?.Replace(";", "%3B").Replace("&", "%26");

						if (string.IsNullOrEmpty(lDateStr))
						{
							lDateStr = ModelData.ClearTimeDate(lItem.TimeSent).ToString("D", ModelData.Culture);
						}


						// Newlines become <br>, and ';' and '&' are replaced because they separate
						// fields and items in the string the page parses.
						string lTitleStr = string.IsNullOrEmpty(lItem.Title) ? " - " : lItem.Title.Replace("\n", "<br>").Replace(";", ".").Replace("&", "+");
						string lDescriptionStr = string.IsNullOrEmpty(lItem.Description) ? string.Empty : lItem.Description.Replace("\n", "<br>").Replace("&", "+").Replace(";", ".");
						string lSenderStr = lItem.SenderName?.Replace(";", ".").Replace("&", "+");


						string lPostCount = _CurrentItem._Index + "/" + _CurrentItem._Count;

						// Each moment becomes one record such as
						// "id=0;t=Title;u=...;q=...;o=...;d=...;i=3/10;r=-1;". Records after the
						// first are prefixed with '&'.
						lLoadStr += lDelimiterStr
							+ "id=" + lCount + ";t="+ lTitleStr + ";u=" + lUrlStr + ";q=" + lDescriptionStr +
							";o=" + lSenderStr + ";d=" + lDateStr + ";i=" + lPostCount + ";r=-1;" ;

						lDelimiterStr = "&";

						// Post-increment compares the old count, so the loop stops after the
						// record with id 20, giving at most 21 moments.
						if (lCount++ >= 20)
						{
							break;
						}
					}

					if (!string.IsNullOrEmpty(lLoadStr))
					{

						// Escaping keeps the data inside the double-quoted JavaScript string
						// literal.
						InjectJavaScript("InitMoments(\"" + EscapeJavaScriptString(lLoadStr) + "\")");
					}

					InjectJavaScript("StartMoments()");
					_IsLoaded = true;

				});
				// Runs right after scheduling, so the spinner may hide before the injected calls
				// execute.
				DialogService.HideLoading();
			}
		}

		private static string EscapeJavaScriptString(string pStr)
		{
			StringBuilder lBuilder = new StringBuilder(pStr.Length);
			foreach (char lChar in pStr)
			{
				if (lChar == '\\' || lChar == '"' || lChar == '\'' || lChar == '<' || lChar == '>' || lChar == '%' ||
					lChar < 0x20 || lChar == '\u2028' || lChar == '\u2029')
				{
					lBuilder.AppendFormat("\\u{0:x4}", (int)lChar);
				}
				else
				{
					lBuilder.Append(lChar);
				}
			}
			return lBuilder.ToString();
		}

		static public void PreloadHTMLString()
		{
			int lWidth = (int)Math.Round(Preferences.ScreenWidth);
			int lHeight = (int)Math.Round(Preferences.ScreenHeight);

			// For a 360x640 screen this gives "DPW=360&DPH=640&DLW=360&DLH=640".
			string lGetParam = "DPW=" + lWidth + "&DPH=" + lHeight + "&DLW=" + lWidth + "&DLH=" + lHeight;

			string lUrlStr = string.Empty;
			if (Preferences._IOS)
			{
				lUrlStr = "?" + lGetParam + "&EP=1&WV=1&cclear=" + DateTime.Now.TimeOfDay.TotalSeconds;
			}
			else
			{
				lUrlStr = "?" + lGetParam + "&WV=1&cclear=" + DateTime.Now.TimeOfDay.TotalSeconds;
			}

			string lPreTemplateStr = Preferences.StandardBackendURL + "photopage/cmp-index3.html";

			if ( string.IsNullOrEmpty(_UrlCache))
			{
				if (string.IsNullOrEmpty(_BaseURLStr))
				{
					Uri lUrl = new Uri(lPreTemplateStr);
					_BaseURLStr = "http://" + lUrl.Host + "/";
					int lIndex = lPreTemplateStr.LastIndexOf('/');
					if (lIndex != -1)
					{
						_BaseURLStr = lPreTemplateStr.Substring(0, lIndex + 1);
					}
				}

				HTMLPageController lLoader = new HTMLPageController(lPreTemplateStr, lPreTemplateStr);
				lLoader._LoadFinished = delegate (string pStr)
				{
					if (lLoader._ResultIsGood)
					{
						_UrlCache = pStr;
					}
					else
					{
						// A failed preload leaves the cache empty, so the next binding fetches the
						// template again.
						_UrlCache = string.Empty;
					}
				};
				lLoader._LoadProgess = delegate (double pProgress)
				{};
				Device.BeginInvokeOnMainThread(async () =>
				{
					await lLoader.Load();
				});

			}
		}
	}
}
