/*
 * Builds a full page from an RxPageHeader row over an RxDesktop, with a flip overlay that can swap
 * the desktop for a help web view. Create sizes the desktop so its three rows fill the screen
 * below the header. It also wires the header's help action to flip the overlay and open or close
 * the web view to match. The web view is closed when the page disappears.
 */
using System;

using Xamarin.Forms;
using Acr.UserDialogs;


namespace Dementia
{
	public class RxHeaderPage : ContentPage
	{
		/// <summary>
		/// Defaults only; Create sets both heights from the header height passed in.
		/// </summary>
		public double _HeaderHeight = ModelSettings.ScaleY( 126 );
		public double _DesktopHeight = Preferences.ScreenHeight - ModelSettings.ScaleY( 126 );
		public double _Width = Preferences.ScreenWidth;

		public RxPageHeader _Header;
		public RxDesktop _Desktop;
		public Grid _ScreenGrid;

		public RxWebView _HelpView;
		private RxFlipOverlay _Overlay;



		public RxHeaderPage(string pTitleStr, string pHelpURLStr, double pHeaderHeight, double pSideWidth, double pMainHeight, double pTopHeight, Color pBackgroundColor)
		{
			// Title is set before Create because Create hands it to the header.
			Title = pTitleStr;
			NavigationPage.SetHasNavigationBar(this, false);

			Create(pHelpURLStr, pHeaderHeight, pSideWidth, pMainHeight, pTopHeight, pBackgroundColor);
		}



		public void Create(string pURLStr, double pHeaderHeight, double pSideWidth, double pMainHeight, double pTopHeight, Color pBackgroundColor)
		{
			// The seconds-since-midnight query gives help URLs built at different times different
			// text.
			string lCCStr = "?cclear=" + DateTime.Now.TimeOfDay.TotalSeconds;

			_HeaderHeight = pHeaderHeight;
			_DesktopHeight = Preferences.ScreenHeight - pHeaderHeight;

			_Header = new RxPageHeader(Title, pHeaderHeight, Preferences.ScreenWidth, pSideWidth);

			// The bottom row takes the remaining height: a screen of 768 with a header of 126, a
			// main area of 562 and a top of 60 leaves 20.
			double lBottomHeight = Preferences.ScreenHeight - _HeaderHeight - pMainHeight - pTopHeight;
			_Desktop = new RxDesktop(pSideWidth, pMainHeight, pTopHeight, lBottomHeight, pBackgroundColor);


			_HelpView = new RxWebView(pURLStr + lCCStr);

			// The overlay covers the whole area below the header.
			_Overlay = new RxFlipOverlay(_Desktop, _HelpView, new Rectangle(0, 0, _Width, _DesktopHeight));


			_ScreenGrid = new Grid
			{
				ColumnSpacing = 0,
				RowSpacing = 0,
				Padding = 0,
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Fill,
				RowDefinitions =
				{
					new RowDefinition { Height = new GridLength(_HeaderHeight, GridUnitType.Absolute) },
					new RowDefinition { Height = new GridLength(_DesktopHeight, GridUnitType.Absolute) },
				},
				ColumnDefinitions =
				{
					new ColumnDefinition { Width = new GridLength( _Width , GridUnitType.Absolute) },
				},
			};



			_Header._HelpAction = ( ) => 
				{
					_Overlay.Flip( );
					// Read after Flip, so it reflects the side just shown.
					if ( _Overlay._IsFlipped )
					{
						_HelpView.Open( );
					}
					else
					{
						_HelpView.Close( );
					}
				};


			_ScreenGrid.Children.Add(_Header, 0, 0);
			_ScreenGrid.Children.Add(_Overlay, 0, 1);


			Content = _ScreenGrid;
		}



		protected override void OnDisappearing()
		{
			base.OnDisappearing();

			// Closing here shuts an open help page when the user leaves.
			if (_HelpView != null)
			{
				_HelpView.Close();
			}
		}
	}
}
