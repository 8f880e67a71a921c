/*
 * Hosts one RxWebView below a slim header, sized to the screen minus the header height, and
 * registers two script callbacks on it. "ShowPage" pushes the given URL as a popup page, and
 * "OpenEmail" hands the URL to the device. Open and Close follow the page's appear and disappear
 * events, except around a popup. The _IsPopup flag keeps the web view open while a popup covers it
 * and stops it from being reopened when the popup is popped.
 */
namespace Dementia
{
	using System;
	using Xamarin.Forms;

	/// ---------------------------------------------------------------------------------------------
	///
	/// ---------------------------------------------------------------------------------------------
	public class MobileWebViewPage : MobileSlimHeaderPage
	{
		public  RxWebView _WebView;
		/// <summary>
		/// Set only by the ShowPage callback just before the popup is pushed; OnAppearing clears it
		/// after skipping one Open.
		/// </summary>
		private bool _IsPopup    = false;
		/// <summary>
		/// Guards Return against a second PopAsync while the first is still running; Open clears it
		/// so a page shown again can be left again.
		/// </summary>
		private bool _IsReturning = false;




		// -----------------------------------------------------------------------------------------
		//
		// -----------------------------------------------------------------------------------------
		public MobileWebViewPage( string pNameStr, string pURLStr )
			: base( pNameStr, pURLStr, Preferences._MobileHeaderHeight, RxColors.DESKTOP_BKG_COLOR )
		{
			// The web view gets the space below the header: an 800 high screen with a 60 high
			// header leaves 740.
			this.Create( pURLStr, Preferences.ScreenWidth, Preferences.ScreenHeight - _HeaderHeight );
			HeightRequest = Preferences.ScreenHeight - _HeaderHeight;
			WidthRequest  = Preferences.ScreenWidth;
		}

		// -----------------------------------------------------------------------------------------
		//
		// -----------------------------------------------------------------------------------------
		protected override void OnAppearing()
		{
			RxStats.LogPage( "Kiosk-Webview" );
			base.OnAppearing();
			if(!_IsPopup)
				Open();
			_IsPopup = false;
		}

		// -----------------------------------------------------------------------------------------
		//
		// -----------------------------------------------------------------------------------------
		protected override void OnDisappearing()
		{
			base.OnDisappearing();
			if(!_IsPopup)
			{
				Close();

				// A collection is forced only when the web view is really closed, not when it is
				// merely covered by a popup.
				GC.Collect();
			}
		}

		// -----------------------------------------------------------------------------------------
		//
		// -----------------------------------------------------------------------------------------
		public async void Return()
		{
			//This fixes the back button crash on Windows, iPad, Android
			if( _IsReturning )
				return;

			_IsReturning = true;

			await Navigation.PopAsync();
		}

		// -----------------------------------------------------------------------------------------
		//
		// -----------------------------------------------------------------------------------------
		public void Open()
		{
			_WebView.Open();
			_IsReturning = false;
		}

		// -----------------------------------------------------------------------------------------
		//
		// -----------------------------------------------------------------------------------------
		public void Close()
		{
			_WebView.Close();
		}

		// -----------------------------------------------------------------------------------------
		//
		// -----------------------------------------------------------------------------------------
		public void Create( string pURLStr, double pWidth, double pHeight )
		{
			_WebView = new RxWebView( pURLStr );

			// The offsets shrink the view on both sides: an offset of 5 on a 400 wide canvas gives
			// a 390 wide view, and an offset of 0 lets it fill the canvas.
			double widthoffset  = ModelSettings.ScaleUniform( 0 );
			double heightoffset = ModelSettings.ScaleUniform( 0 );

			double width  = pWidth  - (widthoffset  * 2f);
			double height = pHeight - (heightoffset * 2f);

			AbsoluteLayout.SetLayoutFlags( _WebView, AbsoluteLayoutFlags.None );
			AbsoluteLayout.SetLayoutBounds( _WebView, new Rectangle(0f, 0f, width, height) );

			AbsoluteLayout wMainCanvasAbsoluteLayout;

			wMainCanvasAbsoluteLayout = new AbsoluteLayout()
			{
				WidthRequest  = pWidth,
				HeightRequest = pHeight,

				Children =
				{
					_WebView,
				}
			};

			SetBaseView( wMainCanvasAbsoluteLayout );

			_WebView._WebView.RegisterCallback( "ShowPage", delegate( string pURL )
			{
				// The push is queued to the main thread so navigation runs on the UI thread
				// whatever thread delivers the callback.
				Device.BeginInvokeOnMainThread(async () =>
				{
					var wPopup = new RxWebViewPopupPage( pURL, pURL );
					// Set before the push so the OnDisappearing raised by that push leaves the web
					// view open.
					_IsPopup         = true;

					await Navigation.PushAsync( wPopup );
				});
			});

			_WebView._WebView.RegisterCallback( "OpenEmail", delegate( string pURL )
			{
				// A string that is not an absolute URI makes the Uri constructor throw here.
				Device.OpenUri ( new Uri ( pURL ) ); 
			});
		}
	}
}
