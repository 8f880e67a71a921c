/*
 * Shows a MobilePageHeader row above a content area, where a flip overlay swaps between a
 * caller-supplied base view and a help web view. The constructors set Title first because Create
 * passes it to the header. Create then builds a two-row grid whose row heights add up to the
 * screen height. The header's help action flips the overlay and opens or closes the web view to
 * match. Leaving the page closes the web view.
 */
using System;

using Xamarin.Forms;
using Acr.UserDialogs;


namespace Dementia
{
	public class MobileSlimHeaderPage : ContentPage
	{
		/// <summary>
		/// Defaults only; Create overwrites both heights from the header height it is given.
		/// </summary>
		public double _HeaderHeight = Preferences._MobileHeaderHeight;
		public double _DesktopHeight = Preferences.ScreenHeight - Preferences._MobileHeaderHeight;
		public double _Width = Preferences.ScreenWidth;

		public MobilePageHeader _Header;
		public Grid _ScreenGrid;

		public RxWebView _HelpView;
		private RxFlipOverlay _Overlay;
		private ContentView _BaseView;



		public MobileSlimHeaderPage(string pTitleStr, string pHelpURLStr, double pHeaderHeight, Color pBackgroundColor)
		{
			Title = pTitleStr;
			NavigationPage.SetHasNavigationBar(this, false);

			// Without a side width, this constructor falls back to the desktop side width
			// preference.
			Create(pHelpURLStr, pHeaderHeight, Preferences._DesktopSideWidth, pBackgroundColor);
		}


		public MobileSlimHeaderPage(string pTitleStr, string pHelpURLStr, double pHeaderHeight, double pSideWidth, Color pBackgroundColor)
		{
			Title = pTitleStr;
			NavigationPage.SetHasNavigationBar(this, false);

			Create(pHelpURLStr, pHeaderHeight, pSideWidth, pBackgroundColor);
		}



		public void Create(string pURLStr, double pHeaderHeight, double pSideWidth, Color pBackgroundColor)
		{
			// Appends the seconds since midnight as a query, so pages created at different times
			// request different help URL text.
			string lCCStr = "?cclear=" + DateTime.Now.TimeOfDay.TotalSeconds;
			BackgroundColor = Color.Transparent;

			_HeaderHeight = pHeaderHeight;
			_DesktopHeight = Preferences.ScreenHeight - pHeaderHeight;

			_Header = new MobilePageHeader(Title, pHeaderHeight, _Width, pSideWidth);



			_HelpView = new RxWebView(pURLStr + lCCStr);

			// Holds a placeholder label until SetBaseView replaces its content.
			_BaseView = new ContentView()
				{
					WidthRequest = _Width,
					HeightRequest = _DesktopHeight,
					BackgroundColor = Color.Transparent,
					Content = new Label(){ Text="x"},
				};

			// The overlay is sized to the content row, from its top-left corner.
			_Overlay = new RxFlipOverlay(_BaseView, _HelpView, new Rectangle(0, 0, _Width, _DesktopHeight));


			_ScreenGrid = new Grid
			{
				BackgroundColor = Color.Transparent,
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



			// Flip runs first, so _IsFlipped already reports the new side when choosing Open or
			// Close.
			_Header._HelpAction = ( ) => 
				{
					_Overlay.Flip( );
					if ( _Overlay._IsFlipped )
					{
						_HelpView.Open( );
					}
					else
					{
						_HelpView.Close( );
					}
				};

			// Asks the header to hide its help button; MobilePageHeader.HideShowHelp has no effect
			// while that button is null.
			_Header.HideShowHelp( false );

			_ScreenGrid.Children.Add(_Header, 0, 0);
			_ScreenGrid.Children.Add(_Overlay, 0, 1);


			Content = _ScreenGrid;
		}



		public void SetBaseView(View pView)
		{
			// Wraps the view in an AbsoluteLayout sized to the content area. This replaces the
			// placeholder or any earlier view, so only the latest one is shown.
			_BaseView.Content = new AbsoluteLayout { BackgroundColor = Color.Transparent, WidthRequest = _Width, HeightRequest = _DesktopHeight, Children = { pView } };
		}



		protected override void OnDisappearing()
		{
			base.OnDisappearing();

			Console.WriteLine("RxSlimHeaderPage:OnDisappearing");
			// Closing here shuts a help page left open when the user navigates away.
			if (_HelpView != null)
			{
				_HelpView.Close();
			}
		}
	}
}
