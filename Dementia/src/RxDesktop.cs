/*
 * Lays out a page body as a three-by-three grid: equal side columns around a main column, and top,
 * main and bottom rows of the given heights. Callers fill the cells through AddToTop, AddToMain,
 * AddToBottom and AddToSide. The main and bottom cells each hold one view, and a new one replaces
 * the last. The top and side cells only add views. The title label is built in Create but only
 * enters the grid on the first SetTitle.
 */
using System.Collections.Generic;

using Xamarin.Forms;
using Acr.UserDialogs;


namespace Dementia
{
	public class RxDesktop : ContentView
	{
		/// <summary>
		/// Initial values only; the constructor replaces all five from its arguments and the screen
		/// width.
		/// </summary>
		public double _SideWidth = Preferences._DesktopSideWidth;
		public double _MainWidth = Preferences._DesktopPageWidth;
		public double _TopHeight = ModelSettings.ScaleY( 60 );
		public double _MainHeight = ModelSettings.ScaleY( 562 );
		public double _BottomHeight = ModelSettings.ScaleY( 60 );

		private RxFancyLabel _TitleLabel;
		private Grid _DesktopGrid;
		public bool _TitleLabelAdded = false;

		private View _CurrentBottomView;
		private View _CurrentContentView;



		public RxDesktop(double pSideWith, double pMainHeight, double pTopHeight, double pBottomHeight, Color pBackgroundColor)
		{
			_SideWidth = pSideWith;
			// The main column takes what the two side columns leave: a screen 1024 wide with sides
			// of 100 gives 824.
			_MainWidth = Preferences.ScreenWidth - (_SideWidth * 2);
			_TopHeight = pTopHeight;
			_MainHeight = pMainHeight;
			_BottomHeight = pBottomHeight;

			Create(pBackgroundColor);
		}



		public void Create(Color pBackgroundColor)
		{
			// Zero spacing and padding let the cell sizes add up exactly to the desktop size.
			_DesktopGrid = new Grid
			{
				RowSpacing = 0,
				ColumnSpacing = 0,
				Padding = 0,
				BackgroundColor = pBackgroundColor,
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Start,
				RowDefinitions =
				{
					new RowDefinition { Height = new GridLength(_TopHeight, GridUnitType.Absolute) },
					new RowDefinition { Height = new GridLength(_MainHeight, GridUnitType.Absolute) },
					new RowDefinition { Height = new GridLength(_BottomHeight, GridUnitType.Absolute) },
				},
				ColumnDefinitions =
				{
					new ColumnDefinition { Width = new GridLength(_SideWidth, GridUnitType.Absolute) },
					new ColumnDefinition { Width = new GridLength(_MainWidth, GridUnitType.Absolute) },
					new ColumnDefinition { Width = new GridLength(_SideWidth, GridUnitType.Absolute) },
				},
			};

			_TitleLabel = new RxFancyLabel()
			{
				FontSize = RxFonts.FontsizeL,
				FontFamily = "DIN-Medium",
				TextColor = RxColors.GAME_TEXT_COLOR,
				HorizontalTextAlignment = TextAlignment.Center,
				VerticalTextAlignment = TextAlignment.Center,
				HeightRequest = _TopHeight,
				WidthRequest = _MainWidth,
			};

			Content = _DesktopGrid;
		}



		public void SetTitle(string pTitleStr)
		{
			if (!_TitleLabelAdded)
			{
				// Set before adding, so the label enters the top cell once; later calls only
				// change its text.
				_TitleLabelAdded = true;

				AddToTop(_TitleLabel);
				_TitleLabel.Show();
			}

			_TitleLabel.Text = pTitleStr;
		}



		/// <summary>
		/// Adds without removing anything, so views added here stack in the top centre cell.
		/// </summary>
		public void AddToTop(Label pView)
		{
			_DesktopGrid.Children.Add(pView, 1, 0);
		}



		public void AddToBottom(View pView)
		{
			// Removes the previous bottom view, so only the newest one stays in the cell.
			if (_CurrentBottomView != null)
			{
				_DesktopGrid.Children.Remove(_CurrentBottomView);
			}



			_CurrentBottomView = pView;

			_DesktopGrid.Children.Add(_CurrentBottomView, 1, 2);
		}



		public void AddToMain(View pView)
		{
			// Removes the previous main view, so only the newest one stays in the centre cell.
			if (_CurrentContentView != null)
			{
				_DesktopGrid.Children.Remove(_CurrentContentView);
			}



			_CurrentContentView = pView;

			_DesktopGrid.Children.Add(_CurrentContentView, 1, 1);
		}


		/// <summary>
		/// Bounds of the main cell in the desktop's own coordinates. With no spacing, its origin is
		/// (side width, top height).
		/// </summary>
		public Rectangle GetMainRect()
		{
			return (new Rectangle(_SideWidth, _TopHeight, _MainWidth, _MainHeight));
		}



		/// <summary>
		/// Column 2 is the right side and column 0 the left; the row defaults to the main row. Side
		/// views added earlier stay in place.
		/// </summary>
		public void AddToSide(bool pRightFlag, View pView, int pRow = 1)
		{
			if (pRightFlag)
			{
				_DesktopGrid.Children.Add(pView, 2, pRow);
			}
			else
			{
				_DesktopGrid.Children.Add(pView, 0, pRow);
			}
		}
	}
}
