/*
 * Wraps a YoutubeWebView and drives its loading through a named state list ticked by a timer. Open
 * starts the list at StateInit with a loading dialog, or only jumps back to StateInit when it is
 * already running. StateInit sets the source, turning recognised YouTube links into an embedded
 * iframe page. StateWaitFeed then waits for loading to stop, allowing one retry after four seconds
 * before it shows an error and closes. StateStopTimer hides the dialog and stops the timer;
 * LoadFinished and Close both request it.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using XLabs.Platform.Services.Media;
using System.Text.RegularExpressions;

using Ex = System.Exception;

using XLabs.Forms.Controls;
using YTWebView = Dementia.YoutubeWebView;
using Acr.UserDialogs;



namespace Dementia
{
	public class RxWebView : ContentView
	{
		public YTWebView	_WebView;

		string			_URLStr 	= string.Empty;
		bool			_IsClosing	= false;
		public bool		_Refill		= true;
		/// <summary>
		/// Post-decremented in StateWaitFeed: 1 &gt; 0 allows one retry, and the next check, 0 &gt;
		/// 0, takes the error path.
		/// </summary>
		int				_RetryCount = 1;

		public RxStateList mStates	 = new RxStateList("RxWebView" );

		public RxWebView(string pURLStr)
		{
			_URLStr = pURLStr;
			Create();
			InitStates ();
		}

		public bool IsYoutube()
		{
			if (_URLStr.Contains ("t.co/") || _URLStr.Contains ("youtube.com") ) {
				return true;
			}
			return false;
		}

		public YoutubeWebView WebView 
		{ 
			get { return _WebView; }
		}

		public void Create()
		{
			_WebView			 = new YoutubeWebView {
				HorizontalOptions 			= LayoutOptions.FillAndExpand,
				VerticalOptions	  			= LayoutOptions.FillAndExpand,
				BackgroundColor 			= RxColors.DESKTOP_BKG_COLOR
			};

			_WebView.Navigating += new EventHandler<XLabs.EventArgs<Uri>>((sender,e) => {
				Console.WriteLine("Navigation:"+e.Value.AbsoluteUri);
			});

			Content = new StackLayout {
				Spacing = 0,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
				BackgroundColor = RxColors.DESKTOP_BKG_COLOR,
				Children = {
					_WebView
				}
			};

			// Both branches request StateStopTimer, so any finished load ends the state run.
			_WebView.LoadFinished += ((sender, e) => {
				if(IsYoutube())
				{
					Console.WriteLine("Loading webview reload.."+_URLStr);
					mStates.Request("StateStopTimer");
				}
				else
					mStates.Request("StateStopTimer");

				Console.WriteLine("Loading webview finished.."+_URLStr);	
			});
		}
			
		public void Open()
		{
			Open(_URLStr);
		}

		private String GetVideoID(String strVideoURL)
		{
			// Example: "youtube.com/watch?v=abc123" and "youtu.be/abc123" both give "abc123" in
			// group 1; URLs without a match return null.
			var match = new Regex(@"youtu(?:\.be|be\.com)/(?:.*v(?:/|=)|(?:.*/)?)([a-zA-Z0-9-_]+)").Match(strVideoURL);
			return match.Success ? match.Groups[1].Value : null;
		}


		public void Open(string pURLStr)
		{
			_URLStr		= pURLStr;

			// A fresh run clears any pending request and restarts the timer. A running list only
			// jumps back to StateInit and keeps its current loading dialog.
			if (!mStates.IsRunning()) 
			{
				mStates.mRequestState = null;
				mStates.Goto ("StateInit");
				mStates.Start(250);
				UserDialogs.Instance.ShowLoading("Even wachten...");
				_IsClosing  = false;
				Console.WriteLine("STATES RESET:"+_URLStr);
			} else {
				Console.WriteLine("STATES ARE RUNNING:"+_URLStr);
				mStates.Goto ("StateInit");
			}
		}

		public void Close()
		{
			// Provide blank page to stop scripts from playing further more
			_WebView.Source = new HtmlWebViewSource {  
				Html = " "   
			 };    
			 // Blanking and cleanup happen on every call. The _IsClosing guard only prevents
			 // repeated stop requests.
			 _WebView.Cleanup();

			if(_IsClosing)
				return;

			// _IsClosing is set only while the states run, and only a fresh Open clears it.
			if (mStates.IsRunning()) {
				_IsClosing  = true;
				mStates.Request ("StateStopTimer");
			}
		}


		public bool SetSource()
		{
			if(GetVideoID(_URLStr) != null)
			{
				string videoId = GetVideoID (_URLStr);
				// _URLStr becomes the embed URL, so a later SetSource pulls the same ID from
				// "youtube.com/embed/abc123".
				_URLStr = String.Format( "https://www.youtube.com/embed/{0}", videoId );

				string htmlString  = "<html>"+
						"<body style='background-color:#000;margin:0px;padding:0px;'>"+
						"<iframe class='youtube-player' type='text/html' width='100%' height='100%' src='https://www.youtube.com/embed/" + videoId + "?rel=0&playsinline=1&autoplay=1' frameborder='0'></iframe></body></html>";

				Console.WriteLine("setting html source"+htmlString);
				_WebView.Source = new HtmlWebViewSource {  
					Html = htmlString   
				};   
				// Returns true only for the iframe path; plain URLs are loaded directly and return
				// false.
				return true;
			}
			else
			{
				_WebView.Source = new Uri (_URLStr);
			}	

			return false;
		}

		public void LoadJavaScript( string pJSStr )
		{
			// Injection is skipped while a page is still loading.
			if(_WebView != null && _WebView._IsLoading == false)
			{
		 		_WebView.InjectJavaScript ( pJSStr );
			}
		}


		/** State functions for loading youtube */
		public int StateInit( RxState pState, float pTime )
		{
			mStates.mDegbugOnOff = true;

			if (Preferences._IOS ) {
				// On iOS, firmware below the minimum version shows an alert and closes the view
				// without setting any source.
				if( RxVersion.Compare( ModelSettings.FirmwareVersion, Preferences._MinFirmwareVersion ) < 0 )
				{
					UserDialogs.Instance.AlertAsync (Strings.iOSVersionNotValidText, Strings.VersionErrorTitle, Strings.OK);
					Close ();
					return 0;
				}
			}



			SetSource();
			_Refill = true;
			pState.Next();
			return 0;
		}

		public int StateRetry( RxState pState, float pTime )
		{
			// _Refill limits the YouTube reload to one per entry, until StateWaitFeed sets it
			// again.
			if(_Refill)
			{
				if(IsYoutube())
				{
					SetSource();
					Console.WriteLine("Loading webview reload.." + _URLStr);
				}

				_Refill = false;
			}

			pState.Next();
			return 0;
		}



		public int StateWaitFeed( RxState pState, float pTime )
		{
			if (_WebView != null && !_WebView._IsLoading)
			{
				_Refill = true;
				UserDialogs.Instance.HideLoading ();

				pState.Next ();
			}
			else if(pState.GetTimeActive() > 4f)
			{
				if (_RetryCount-- > 0) 
				{
					_Refill = true;
					UserDialogs.Instance.HideLoading ();
					UserDialogs.Instance.ShowLoading ("Het duurt wat langer dan verwacht...");
					mStates.Request ("StateRetry");
				}
				else {
					UserDialogs.Instance.HideLoading ();
					UserDialogs.Instance.ShowError("Kon pagina niet laden..", 3000);
					Close();
					pState.Next();
				}
			}

			return 0;
		}

		public int StatePause( RxState pState, float pTime )
		{
			// After four seconds it reloads the source and ends the run.
			if(pState.GetTimeActive() > 4f)
			{
				SetSource();
				mStates.Request("StateStopTimer");
			}
			return 0;
		}

		public int StateStopTimer( RxState pState, float pTime )
		{
			UserDialogs.Instance.HideLoading ();
			mStates.Stop ();
			pState.Next();
			return 0;
		}
		public int StateEnd( RxState pState, float pTime )
		{
			return 0;
		}

		public int StateEmptyGUI( RxState pState, float pTime ) 
		{ 
			return 0; 
		}

		public void InitStates()
		{
			// The names registered here must match the strings passed to Goto and Request.
			mStates.Add( 0, "StateInit"  , new RxState.UpdateFunc( StateInit ), 		  new RxState.OnGUIFunc( StateEmptyGUI ) );
			mStates.Add( 0, "StateRetry"  , new RxState.UpdateFunc( StateRetry ), 		  new RxState.OnGUIFunc( StateEmptyGUI ) );
			mStates.Add( 0, "StateWaitFeed", new RxState.UpdateFunc(StateWaitFeed), 	  new RxState.OnGUIFunc(StateEmptyGUI) );
			mStates.Add( 0, "StateStopTimer", new RxState.UpdateFunc(StateStopTimer), new RxState.OnGUIFunc(StateEmptyGUI) );
			mStates.Add( 0, "StateEnd"   , new RxState.UpdateFunc( StateEnd ), 		  	  new RxState.OnGUIFunc( StateEmptyGUI ) );
			mStates.Add( 0, "StatePause"   , new RxState.UpdateFunc( StatePause ), 		  	  new RxState.OnGUIFunc( StateEmptyGUI ) );

			mStates.Goto( "StateInit" );
		}
	}

}
