/*
 * Builds a fixed-size header bar with a back button centred in a left side column and a title to
 * its right, both placed by absolute bounds in an AbsoluteLayout. The constructor runs Create,
 * which derives the button size and the title font size from the requested height. A tap on the
 * back button calls ScreensaverPage.Touch and then the optional _ReturnAction. While
 * _AutoReturnFlag is set, it then pops the page through Return and InternalReturn on the main
 * thread.
 */
using System;
using System.Linq;

using Xamarin.Forms;


namespace Dementia
{
	public class MobilePageHeader : ContentView
	{
		private RxImageButton _HelpButton;
		private RxImageButton _ReturnButton;
		private AbsoluteLayout _Layout;

		private RxFancyLabel _Title;

		public Action _HelpAction;
		public Action _ReturnAction;
		/// <summary>
		/// Set before the pop is awaited, so a second tap during the pop is ignored. Nothing shown
		/// clears it, so each header pops its page at most once.
		/// </summary>
		private bool _IsReturning = false;

		/// <summary>
		/// When false, the back button only runs _ReturnAction and leaves any navigation to the
		/// caller.
		/// </summary>
		public bool _AutoReturnFlag = true;

		private string _TitleStr = string.Empty;



		public MobilePageHeader(string pTitleStr, double pHeight, double pWidth, double pSideWidth)
		{
			Create(pTitleStr, pHeight, pWidth, pSideWidth);
		}



		public async void InternalReturn()
		{
			if (_IsReturning)
			{
				return;
			}

			_IsReturning = true;
			await Navigation.PopAsync();
		}



		/// <summary>
		/// Marshals the pop onto the main thread, so callers on other threads can use it too.
		/// </summary>
		public void Return()
		{
			Device.BeginInvokeOnMainThread(() =>
			{
				InternalReturn();
			});
		}



		/// <summary>
		/// Has no effect while the button is null.
		/// </summary>
		public void HideShowReturn(bool pShowFlag)
		{
			if (_ReturnButton != null)
			{
				_ReturnButton.IsVisible = pShowFlag;
			}
		}



		/// <summary>
		/// Has no effect while _HelpButton is null.
		/// </summary>
		public void HideShowHelp(bool pShowFlag)
		{
			if (_HelpButton != null)
			{
				_HelpButton.IsVisible = pShowFlag;
			}
		}



		public void Create(string pTitleStr, double pHeight, double pWidth, double pSideWidth)
		{
			// Ratio of the requested height to the standard scaled height. For example, a header a
			// quarter of the standard height gives 0.25.
			double lStandardHeight = ModelSettings.ScaleY( 126 );
			double lPercentage = pHeight / lStandardHeight;


			double lMaxButtonHeight = pHeight - Preferences._Padding;
			double lMaxButtonWidth = Preferences._MobileHeaderHeight - (Preferences._PaddingLarge * 2);


			// Both sides take the same minimum, so the button is square. It fits both the header
			// height less padding and the limit based on the mobile header height.
			double lButtonHeight = Math.Min(lMaxButtonHeight, lMaxButtonWidth);
			double lButtonWidth = Math.Min(lMaxButtonHeight, lMaxButtonWidth);
			double lTitleWidth = pWidth - pSideWidth - Preferences._Padding;

			_Title = new RxFancyLabel()
			{
				Text = pTitleStr,
				TextColor = RxColors.HEADER_TEXT_COLOR,
				FontFamily =  "DIN-Medium",
				FontSize = RxFonts.FontsizeXL,
				HorizontalTextAlignment = TextAlignment.Start,
				VerticalTextAlignment = TextAlignment.Center,
				WidthRequest = lTitleWidth,
				HeightRequest = pHeight,
			};

			// The square root softens the shrink: a ratio of 0.25 halves the font rather than
			// quartering it.
			double lDownscaleFactor = Math.Sqrt(lPercentage);
			_Title.FontSize = _Title.FontSize * lDownscaleFactor;


			_ReturnButton = new RxImageButton
			{
				BackgroundColor = Color.Transparent,
				BorderWidth = 0,
				BorderRadius = 0,
				WidthRequest = lButtonWidth,
				HeightRequest = lButtonHeight,
				Source = RxImageSource.FromFile("HdrBtnBack.png"),
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Center,
				Command = new Command(() => 
				{
					// ScreensaverPage.Touch runs on every tap, before the return action and the
					// pop.
					ScreensaverPage.Touch();

					if (_ReturnAction != null)
					{
						_ReturnAction();
					}

					if (this._AutoReturnFlag)
					{
						this.Return();
					}
				}),						
			};


			// Centres the button in the side column: a side of 100 and a button of 60 give a left
			// of 20. The same rule centres it vertically.
			double lReturnButtonLeftPosition = (pSideWidth - lButtonWidth) / 2;
			double lReturnButtonTopPosition = (pHeight - lButtonHeight) / 2;

			AbsoluteLayout.SetLayoutFlags(_ReturnButton, AbsoluteLayoutFlags.None);
			AbsoluteLayout.SetLayoutBounds(_ReturnButton, new Rectangle(lReturnButtonLeftPosition, lReturnButtonTopPosition, lButtonWidth, lButtonHeight));

			AbsoluteLayout.SetLayoutFlags(_Title, AbsoluteLayoutFlags.None);
			// The title starts right after the side column and spans the full height. Its width
			// already subtracts the side column and padding.
			AbsoluteLayout.SetLayoutBounds(_Title, new Rectangle(pSideWidth, 0, lTitleWidth, pHeight));


			_Layout = new AbsoluteLayout()
			{
				BackgroundColor = RxColors.HEADER_BKG_COLOR,
				WidthRequest = pWidth,
				HeightRequest = pHeight,
				Children = { _ReturnButton, _Title },
			};


			Content = _Layout;
		}
	}
}
