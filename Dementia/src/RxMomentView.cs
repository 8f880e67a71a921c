/*
 * A vertically scrolling album page. Each moment gets its own RxMomentImageView, one page high,
 * stacked top to bottom in _Pages inside an RxVerticalCarouselView. The carousel calls
 * SelectedView with the current index, which triggers that page's OnAppearing, remembers it in
 * lLastIndex and updates the "n/count" label. A title band and the page-number label are overlaid
 * on top. When the album's moment has an empty Id, a full-page label is shown instead; tapping it
 * invokes the add-moment callback. The owner is expected to forward OnAppearing and OnDisAppearing
 * from its page.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using XLabs.Forms.Controls;
using System.Threading.Tasks;

namespace Dementia
{
	public class RxMomentView : ContentView
	{
		/// <summary>
		/// Height of the title band and title label.
		/// </summary>
		private readonly double _LabelHeight = ModelSettings.ScaleY(100);
		/// <summary>
		/// Holds _Pages. Create sets its mFunc to SelectedView, so scrolling drives page selection.
		/// </summary>
		public RxVerticalCarouselView _ScrollView;
		public RxFancyLabel _TitleBkg;
		public RxFancyLabel _TitleLabel;
		public RxFancyLabel _PageNrLabel;
		public RxFancyLabel _AddMomentLabel;

		public string _Title = "";
		/// <summary>
		/// The album's own moment. An empty Id marks an empty page (see IsEmptyPage and the last
		/// lines of Create).
		/// </summary>
		public Moment _Moment = null;

		/// <summary>
		/// One view per page, in the same order as their vertical positions. A carousel index
		/// therefore indexes this list directly.
		/// </summary>
		public List<RxMomentImageView> _MomentViewList = new List<RxMomentImageView>();

		AbsoluteLayout _Pages;
		/// <summary>
		/// Top-left corner of the next page to add. Each AddMoment advances _Y by one page height;
		/// _X stays 0.
		/// </summary>
		public double _X = 0;
		public double _Y = 0;
		public double _MaxX = 0;
		public double _MaxY = 0;

		/// <summary>
		/// Called with this view when the empty-page label is tapped; may be null.
		/// </summary>
		public Action<RxMomentView> _AddMoment;

		/// <summary>
		/// Index of the last selected page, or -1 if none has been selected yet. OnDisAppearing
		/// uses it.
		/// </summary>
		int lLastIndex = -1;

		//-------------------------------------------------------------------------
		public RxMomentView(Action<RxMomentView> pAddMomentAction)
		{
			// A blank moment with an empty Id makes this an empty page. Create then shows the
			// add-moment label, IsEmptyPage returns true, and no image page is added.
			_Moment = new Moment();
			_Moment.Id = string.Empty;
			_Moment.Title = string.Empty;
			_Moment.Description = string.Empty;
			_Moment.TimeSent = DateTime.Now;
			_AddMoment = pAddMomentAction;
			_Title = _Moment.Title;
			Create();
		}
		//-------------------------------------------------------------------------
		public RxMomentView(Moment pMoment, Action<RxMomentView> pAddMomentAction)
		{
			// Create must run before AddMoment, because AddMoment adds to _Pages, which Create
			// builds. The album's moment becomes page 0.
			_Moment = pMoment;
			_AddMoment = pAddMomentAction;
			_Title = _Moment.Title;
			Create();

			AddMoment(_Moment);
		}
		//-------------------------------------------------------------------------
		public bool IsLoaded()
		{
			// Returns true only if every page has loaded. An empty list returns true.
			foreach (RxMomentImageView lView in _MomentViewList)
			{
				if (!lView.IsLoaded())
					return false;
			}
			return true;
		}
		//-------------------------------------------------------------------------
		public DateTime GetDate()
		{
			// DisplayTime is read as a Windows file time (100 ns ticks since 1601) and converted
			// to local time.
			return DateTime.FromFileTime(_Moment.DisplayTime);
		}
		//-------------------------------------------------------------------------
		public List<Moment> GetMoments()
		{
			// Collects each page's moment in page order. For an empty page the result is an empty
			// list.
			List<Moment> lMoments = new List<Moment>();
			foreach (RxMomentImageView lView in _MomentViewList)
			{
				lMoments.Add(lView._Moment);
			}
			return lMoments;
		}
		//-------------------------------------------------------------------------
		public bool IsEmptyPage()
		{
			// Compares the Id to String.Empty only; a null Id counts as not empty.
			return _Moment.Id == String.Empty ? true : false;
		}
		//-------------------------------------------------------------------------
		public void Load()
		{
		}
		//-------------------------------------------------------------------------
		public void AddMoment(Moment pMoment)
		{
			// Each page is sized to Preferences.PageWidth × PageHeight and placed at the current
			// (_X, _Y). With a page height of 768, the first page sits at y=0 and the second at
			// y=768, and _Pages grows to 1536 high.
			double liWidth = Preferences.PageWidth;
			double liHeight = Preferences.PageHeight;

			RxMomentImageView lMomentView = new RxMomentImageView(pMoment, liWidth, liHeight, false);

			AbsoluteLayout.SetLayoutFlags(lMomentView, AbsoluteLayoutFlags.None);
			AbsoluteLayout.SetLayoutBounds(lMomentView, new Rectangle(_X, _Y, liWidth, liHeight));

			_Y += liHeight;
			// Growing HeightRequest with every page lets the scroll view reach the last page.
			_Pages.HeightRequest = _Y;

			_MomentViewList.Add(lMomentView);

			// The list and the layout children are appended in the same order, so list indices
			// follow the scroll position.
			_Pages.Children.Add(lMomentView);
		}
		//-------------------------------------------------------------------------
		public async void ScrollToTop()
		{
			// Scrolls to the origin, waits 5 ms and scrolls again. This is async void, so callers
			// such as OnDisAppearing do not wait for it to finish.
			XLabs.Forms.Controls.ExtendedScrollView lScrollView = _ScrollView;
			await lScrollView.ScrollToAsync(0, 0, true);

			await Task.Delay(5);
			await lScrollView.ScrollToAsync(0, 0, true);

		}
		//-------------------------------------------------------------------------
		public void OnAppearing()
		{
			// Re-selects the carousel's current index, so the visible page loads its image and the
			// page number refreshes.
			Console.WriteLine("RxMomentView.OnAppearing:"+lLastIndex);
            SelectedView(_ScrollView, _ScrollView.SelectedIndex);
		}
		//-------------------------------------------------------------------------
		public void OnDisAppearing()
		{
			// Queued on the main thread: scrolls back to the top and notifies the last selected
			// page. lLastIndex is not reset afterwards.
			Device.BeginInvokeOnMainThread(() => 
			{
				ScrollToTop();
				if (lLastIndex != -1)
					_MomentViewList[lLastIndex].OnDisAppearing();
			});			
		}
		//-------------------------------------------------------------------------
		public void SetPageNr(int pIndex)
		{
			// Shows a 1-based position: index 2 of 5 pages gives "3/5". With one page or none, the
			// label is cleared.
			int liLast = pIndex + 1;
			if (_MomentViewList != null && _MomentViewList.Count > 1)
			{
				_PageNrLabel.Text = liLast.ToString() + "/" + _MomentViewList.Count;
			}
			else
			{
				_PageNrLabel.Text = string.Empty;
			}

		}
		//-------------------------------------------------------------------------
		public void SelectedView(RxVerticalCarouselView pScrollView, int pIndex)
		{
			// The screensaver is touched even when the index is out of range. Indices below 0 or
			// past the last page, such as -1, are ignored after that.
			ScreensaverPage.Touch();
			if (pIndex < 0 || pIndex >= _MomentViewList.Count)
				return;

			// Only the newly selected page gets OnAppearing. The previous page is not sent
			// OnDisAppearing here.
			_MomentViewList[pIndex].OnAppearing();
			lLastIndex = pIndex;

            Device.BeginInvokeOnMainThread(() =>
            {
                SetPageNr(pIndex);
            });
        }
		//-------------------------------------------------------------------------
		public void Create()
		{
			// Starts one page high; AddMoment grows the height as pages are added.
			_Pages = new AbsoluteLayout()
			{
				WidthRequest = Preferences.PageWidth,
				HeightRequest = Preferences.PageHeight
			};

			// A full-width coloured band with blank text, drawn behind the transparent
			// _TitleLabel.
			_TitleBkg = new RxFancyLabel()
			{
				WidthRequest = Preferences.PageWidth,
				HeightRequest = _LabelHeight,
				FontSize = RxFonts.FontsizeXXL,
				FontFamily = "DIN-Medium",
				TextColor = RxColors.MOMENT_TEXT_COLOR,
				Text = " ",
				HorizontalTextAlignment = TextAlignment.Center,
				VerticalTextAlignment = TextAlignment.Center,
				BackgroundColor = RxColors.MOMENT_INFO_BKG_COLOR,
			};

			_TitleLabel = new RxFancyLabel()
			{
				WidthRequest = Preferences.PageWidth,
				HeightRequest = _LabelHeight,
				FontSize = RxFonts.FontsizeXXL,
				FontFamily = "DIN-Medium",
				TextColor = RxColors.MOMENT_TEXT_COLOR,
				Text = _Moment.Title,
				HorizontalTextAlignment = TextAlignment.Center,
				VerticalTextAlignment = TextAlignment.Center,
				BackgroundColor = Color.Transparent
			};

			_PageNrLabel = new RxFancyLabel()
			{
				WidthRequest = Preferences.PageWidth,
				HeightRequest = _LabelHeight,
				FontSize = RxFonts.FontsizeXL,
				FontFamily = "DIN-Medium",
				TextColor = RxColors.MOMENT_TEXT_COLOR,
				Text = string.Empty,
				HorizontalTextAlignment = TextAlignment.Center,
				VerticalTextAlignment = TextAlignment.Center,
				BackgroundColor = Color.Transparent
			};


			_AddMomentLabel = new RxFancyLabel()
			{
				WidthRequest = Preferences.PageWidth,
				HeightRequest = Preferences.PageHeight,
				FontSize = RxFonts.FontsizeXXL,
				FontFamily = "DIN-Medium",
				TextColor = RxColors.MOMENT_TEXT_COLOR,
				Text = Strings.ErrorNoMomentsInAlbum,
				HorizontalTextAlignment = TextAlignment.Center,
				VerticalTextAlignment = TextAlignment.Center,
				BackgroundColor = Color.Transparent
			};

            _ScrollView = new RxVerticalCarouselView()
            {
                Content = _Pages,
                Orientation = ScrollOrientation.Vertical,
                WidthRequest = Preferences.PageWidth,
                HeightRequest = Preferences.PageHeight,
                BackgroundColor = RxColors.PHOTO_DESKTOP_BKG_COLOR,
            };
            // The carousel reports selections by calling SelectedView with itself and the index.
            _ScrollView.mFunc = SelectedView;


            double liBorder = ModelSettings.ScaleY(100);


			AbsoluteLayout.SetLayoutFlags(_ScrollView, AbsoluteLayoutFlags.None);
			AbsoluteLayout.SetLayoutBounds(_ScrollView, new Rectangle(0, 0, Preferences.PageWidth, Preferences.PageHeight));


			AbsoluteLayout.SetLayoutFlags(_TitleBkg, AbsoluteLayoutFlags.None);
			AbsoluteLayout.SetLayoutFlags(_TitleLabel, AbsoluteLayoutFlags.None);
			AbsoluteLayout.SetLayoutBounds(_TitleBkg, new Rectangle(0, 0, Preferences.PageWidth, _LabelHeight));
			// The title is inset by liBorder on the left. Its width is shortened by two borders,
			// or three when the user is a Mantelzorger. For example, width 1024 with border 100
			// gives 824, or 724. This reads AccountService.Instance.User during construction.
			AbsoluteLayout.SetLayoutBounds(_TitleLabel, new Rectangle(liBorder, 0, Preferences.PageWidth - (AccountService.Instance.User.IsMantelzorger ? 3 * liBorder : 2 * liBorder), _LabelHeight));



			// The rectangle below uses liLabelHeight (4 × XL font size) as the width and
			// liLabelWidth (2 × XL) as the height. With font size 30, the label is 120 wide and 60
			// tall, in the bottom-right corner at (PageWidth−120, PageHeight−60).
			double liLabelWidth = RxFonts.FontsizeXL * 2;
			double liLabelHeight = RxFonts.FontsizeXL * 4;

			AbsoluteLayout.SetLayoutFlags(_PageNrLabel, AbsoluteLayoutFlags.None);
			AbsoluteLayout.SetLayoutBounds(_PageNrLabel, new Rectangle(Preferences.PageWidth - liLabelHeight, Preferences.PageHeight - liLabelWidth, liLabelHeight, liLabelWidth));

			AbsoluteLayout.SetLayoutFlags(_AddMomentLabel, AbsoluteLayoutFlags.None);
			AbsoluteLayout.SetLayoutBounds(_AddMomentLabel, new Rectangle(0, 0, Preferences.PageWidth, Preferences.PageHeight));

			// A tap touches the screensaver and pulses the whole view to 0.95 scale and back, 50
			// ms each way. Only then is the add-moment callback invoked, if one is set.
			_AddMomentLabel.GestureRecognizers.Add(new TapGestureRecognizer
			{
                Command = new Command(async (o) =>
				{
                    ScreensaverPage.Touch();
                    await this.ScaleTo(0.95, 50, Easing.CubicOut);
                    await this.ScaleTo(1, 50, Easing.CubicIn);

                    _AddMoment?.Invoke(this);
                })
			});

			// The order of the children sets the drawing order. The scroll view is at the bottom
			// and the full-page add-moment label is on top, where it receives taps.
			AbsoluteLayout lLayout = new AbsoluteLayout();

			lLayout.Children.Add(_ScrollView);
			lLayout.Children.Add(_TitleBkg);
			lLayout.Children.Add(_TitleLabel);
			lLayout.Children.Add(_PageNrLabel);
			lLayout.Children.Add(_AddMomentLabel);

			Content = lLayout;

			// Uses the same empty-Id test as IsEmptyPage to decide whether the add-moment label is
			// visible.
			if (_Moment.Id == string.Empty)
				_AddMomentLabel.IsVisible = true;
			else
				_AddMomentLabel.IsVisible = false;
		}
		//-------------------------------------------------------------------------
	}
}
