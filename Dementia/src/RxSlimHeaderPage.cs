/*
 * Lays out an RxPageHeader row above a flip overlay that swaps between a base view and a help web
 * view. The base view is set through SetBaseView. The constructors set Title before Create because
 * the header receives it. The one without a side width falls back to the desktop side width
 * preference. The help action flips the overlay and opens or closes the web view to match. Leaving
 * the page closes the web view.
 */
using System;

using Xamarin.Forms;
using Acr.UserDialogs;


namespace Dementia
{
	public class RxSlimHeaderPage : ContentPage
	{
		/// <summary>
		/// Defaults only; Create replaces both heights from the header height it is given.
		/// </summary>
		public double _HeaderHeight = ModelSettings.ScaleY( 64 );
		public double _DesktopHeight = Preferences.ScreenHeight - ModelSettings.ScaleY( 64 );
		public double _Width = Preferences.ScreenWidth;

		public RxPageHeader _Header;
		public Grid _ScreenGrid;

		public RxWebView _HelpView;
		private RxFlipOverlay _Overlay;
		private ContentView _BaseView;



		public RxSlimHeaderPage(string pTitleStr, string pHelpURLStr, double pHeaderHeight, Color pBackgroundColor)
		{
			Title = pTitleStr;
			NavigationPage.SetHasNavigationBar(this, false);

			Create(pHelpURLStr, pHeaderHeight, Preferences._DesktopSideWidth, pBackgroundColor);
		}


		public RxSlimHeaderPage(string pTitleStr, string pHelpURLStr, double pHeaderHeight, double pSideWidth, Color pBackgroundColor)
		{
			Title = pTitleStr;
			NavigationPage.SetHasNavigationBar(this, false);

			Create(pHelpURLStr, pHeaderHeight, pSideWidth, pBackgroundColor);
		}



		public void Create(string pURLStr, double pHeaderHeight, double pSideWidth, Color pBackgroundColor)
		{
			// Adds the seconds since midnight as a query, so pages built at different times
			// request different help URL text.
			string lCCStr = "?cclear=" + DateTime.Now.TimeOfDay.TotalSeconds;
			BackgroundColor = Color.Transparent;

			_HeaderHeight = pHeaderHeight;
			// The content row takes the rest of the screen, so the two grid rows add up to the
			// screen height.
			_DesktopHeight = Preferences.ScreenHeight - pHeaderHeight;

			_Header = new RxPageHeader(Title, pHeaderHeight, _Width, pSideWidth);


			_HelpView = new RxWebView(pURLStr + lCCStr);

			// A placeholder label "x" shows until SetBaseView is called.
			_BaseView = new ContentView()
				{
					WidthRequest = _Width,
					HeightRequest = _DesktopHeight,
					BackgroundColor = Color.Transparent,
					Content = new Label(){ Text="x"},
				};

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



			_Header._HelpAction = () => 
				{
					// Flip comes before the check, so _IsFlipped already holds the new state.
					_Overlay.Flip();
					if (_Overlay._IsFlipped)
					{
						_HelpView.Open();
					}
					else
					{
						_HelpView.Close();
					}
				};


			_ScreenGrid.Children.Add(_Header, 0, 0);
			_ScreenGrid.Children.Add(_Overlay, 0, 1);


			Content = _ScreenGrid;
		}



		public void SetBaseView(View pView)
		{
			// Each call replaces the whole content, so only the latest view is shown, sized to the
			// content area.
			_BaseView.Content = new AbsoluteLayout { BackgroundColor = Color.Transparent, WidthRequest = _Width, HeightRequest = _DesktopHeight, Children = { pView } };
		}



		protected override void OnDisappearing()
		{
			base.OnDisappearing();

			Console.WriteLine("RxSlimHeaderPage:OnDisappearing");
			// Closing here shuts a help page left open when the user leaves.
			if (_HelpView != null)
			{
				_HelpView.Close();
			}
		}
	}
}
