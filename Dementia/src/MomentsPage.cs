/*
 * A Xamarin.Forms page that shows moments one at a time in a carousel, with a header row of back,
 * edit, add and refresh buttons and a full-screen message overlay used when there is no data or no
 * internet. The constructor builds the whole layout through Create. Each OnAppearing calls
 * DoUpdateAppearing, which calls FillMoments; that method loads and rebuilds the view models only
 * while the static _IsDirty flag is set, then shows either the carousel or the message. Edit and
 * EditNew push MomentEditPage and record in _Returnpage which title to reselect on the next load.
 * The _IsEditPage and _IsReturning flags stop repeated taps from navigating twice, and are cleared
 * again on appearing and disappearing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dementia
{
	public class MomentsPage : ContentPage
	{
		private Grid HeaderGrid;
		private Controls.CarouselView _Carousel;
		private RxFancyLabel _MessageLabel;
		private RxFancyImageButton _Help;
		private RxImageButton
			_Back, _Edit, _EditNew, _Refresh;

		/// <summary>
		/// Static, so it is shared by every instance of this page. FillMoments does nothing while
		/// it is false. It is set by Create, Refresh and DoUpdateAppearing(true), and cleared only
		/// after a load that returns at least one moment.
		/// </summary>
		public static bool _IsDirty = true;

		/// <summary>
		/// Stays -1 until Create sets it to 0. After that, carousel page changes keep it up to
		/// date, and FillMoments clamps it into range.
		/// </summary>
		private int _SelectedIndex = -1;

		/// <summary>
		/// Null means nothing is loaded yet or a reload was forced. FillMoments uses that state to
		/// decide whether to show its loading dialog.
		/// </summary>
		private List<MomentViewModel> _SourceData { get; set; }

		public double _Y = 0;
		public double _X = Preferences._NextPageWidth;

		public double _MaxX;
		public double _MaxY;
		AbsoluteLayout _MessagePageLayout; 

		Grid _NavigationView;
		Grid ScreenGrid;

		/// <summary>
		/// Static title of the moment opened by Edit. FillMoments reselects that moment after the
		/// next load; an empty value means no reselection.
		/// </summary>
		public static string _Returnpage = String.Empty;
		/// <summary>
		/// Set when an edit page is being pushed, so a second tap does nothing. OnDisappearing and
		/// DoUpdateAppearing clear it.
		/// </summary>
		public bool _IsEditPage;
		/// <summary>
		/// Set by Return so that repeated back taps pop the page only once.
		/// </summary>
		public bool _IsReturning;
		public MomentsPage()
		{
			Create();
		}
		
		public async void Return()
		{
			ScreensaverPage.Touch();
			// A second call while the pop is still running would pop a further page off the
			// navigation stack.
			if (_IsReturning)
				return;

			_IsReturning = true;

			string lValues = "";	
			// The values string is empty, so the log entry records only the action name.
			RxStats.LogAction("Momenten.Close", string.Empty, string.Empty, string.Empty, string.Empty, lValues);

			// The loading overlay covers the pop transition and is hidden once PopAsync completes.
			DialogService.ShowLoading(string.Empty);
			await Navigation.PopAsync();
			DialogService.HideLoading();
			GC.Collect();
		}

		/// <summary>
		/// Opens the editor for a new moment under a title from MomentEditPage.GetUniqueTitle. It
		/// clears _Returnpage first, so the carousel keeps its position when this page returns.
		/// </summary>
		public void EditNew()
		{
			ScreensaverPage.Touch();
			if (_IsEditPage)
				return;
			_IsEditPage = true;

			List<Moment> lItem = new List<Moment>();
			Device.BeginInvokeOnMainThread(async () =>
			{
				_Returnpage = String.Empty;

				DialogService.ShowLoading(string.Empty);
				await Navigation.PushAsync(new MomentEditPage(MomentEditPage.GetUniqueTitle(), null));
				// Hidden after the push. OnAppearing makes it visible again when the editor is
				// popped.
				this.IsVisible = false;
			});
			Console.WriteLine("MobileMomentPage:return?");
		}


		public async void ShowHelp()
		{
			// The screensaver is blocked while the help page is being pushed and unblocked once
			// PushAsync completes.
			ScreensaverPage.Block();
			string lTitle = Strings.MomentAlbumHelp;
			// The current time-of-day seconds make the query differ on every open, e.g.
			// "?cclear=45296.5".
			string lHelpPage = "?cclear=" + DateTime.Now.TimeOfDay.TotalSeconds;

			var lURL = Preferences.StandardHelpURL + "fotos.html";
			var lHelpPage2 = new RxKioskWebViewPage(lTitle, lURL + lHelpPage);
			lHelpPage2._Header.HideShowHelp(false);
			await Navigation.PushAsync(lHelpPage2);
			ScreensaverPage.Unblock();
			Console.WriteLine("MobileMomentPage:Help?");
		}
		
		/// <summary>
		/// Returns null unless data exists, the carousel exists and the index is in range. For
		/// example, index 3 with 3 items gives null.
		/// </summary>
		public MomentViewModel GetCurrentMomentViewModel() { return (_SourceData != null && _SourceData.Count > 0 && _Carousel != null && _SelectedIndex >= 0 && _SelectedIndex < _SourceData.Count) ? _SourceData[_SelectedIndex] : null; }
		public MomentView GetCurrentMomentView()
		{
			MomentViewModel lViewModel = GetCurrentMomentViewModel();
			if (lViewModel == null)
				return null;

			return lViewModel._View;
		}

		/// <summary>
		/// Opens the editor for the moment the carousel currently shows. Its title is stored in
		/// _Returnpage so that FillMoments can reselect it after the editor returns. If there is no
		/// current moment, an alert appears instead.
		/// </summary>
		public void Edit()
		{
			ScreensaverPage.Touch();
			if (_IsEditPage)
				return;

			_IsEditPage = true;
			{
				MomentViewModel lCurModel = this.GetCurrentMomentViewModel();
				if (lCurModel != null)
				{
					Device.BeginInvokeOnMainThread(async () =>
					{
						_Returnpage = lCurModel._Title;
						DialogService.ShowLoading(string.Empty);
						await Navigation.PushAsync(new MomentEditPage(lCurModel._Title, lCurModel._Item));
						this.IsVisible = false;
					});
				}
				else
				{
					DialogService.Alert(Strings.ErrorTitle, "invalid moment");
				}
			}
		}

		/// <summary>
		/// Builds every control and the layout once. No data is loaded here; the carousel starts
		/// without items until FillMoments assigns them.
		/// </summary>
		public void Create()
		{
			_X = Preferences._NextPageWidth;
			_Y = 0;
			_MaxX = 0;
			_MaxY = 0;

			Console.WriteLine("MobileMomentPage :Creating");
			int lButtonWidth = ModelSettings.ScaleUniform(64);
			int lButtonHeight = ModelSettings.ScaleUniform(64);


			// main header
			{

				NavigationPage.SetHasNavigationBar(this, false);
				double lButtonHeaderHeight = ModelSettings.ScaleY(100) ;
				// Centers the 64-unit square help button inside the 100-unit header. Example: (100
				// - 64) / 2 = 18 gives the top offset, and ScreenWidth - 100 + 18 gives the left
				// edge near the right side.
				double lbtn1X = (lButtonHeaderHeight - lButtonHeight) / 2;
				double lbtn1Y = (lButtonHeaderHeight - lButtonWidth) / 2;
				
				double lbtn2X = Preferences.ScreenWidth - lButtonHeaderHeight + lbtn1Y;


				_MessageLabel = new RxFancyLabel()
				{
					WidthRequest = Preferences._ScreenSaverPageWidth,
					HeightRequest = Preferences._ScreenHeight - Preferences._HeaderHeight,
					FontSize = RxFonts.FontsizeXL * 0.95,
					FontFamily = "DIN-Medium",
					TextColor = RxColors.MOMENT_TEXT_COLOR,
					Text = string.Empty,
					HorizontalTextAlignment = TextAlignment.Center,
					VerticalTextAlignment = TextAlignment.Center,
					BackgroundColor = Color.Transparent,
					HorizontalOptions = LayoutOptions.StartAndExpand,
					VerticalOptions = LayoutOptions.Center
				};

				_Help = new RxFancyImageButton()
				{

					BackgroundColor = Color.Transparent,
					BorderWidth = 0,
					BorderRadius = 0,
					Opacity = 0,
					WidthRequest = lButtonWidth,
					HeightRequest = lButtonHeight,
					Source = RxImageSource.FromFile("HdrBtnHelp.png"),
					HorizontalOptions = LayoutOptions.Fill,
					VerticalOptions = LayoutOptions.Fill
				};
				_Help.Clicked += async (sender, e) =>
				{
					Device.BeginInvokeOnMainThread(() => { ShowHelp(); });
				};
				AbsoluteLayout.SetLayoutFlags(_Help, AbsoluteLayoutFlags.None);
				AbsoluteLayout.SetLayoutBounds(_Help, new Rectangle(lbtn2X, lbtn1X, lButtonWidth, lButtonHeight));
				
				AbsoluteLayout.SetLayoutFlags(_MessageLabel, AbsoluteLayoutFlags.None);
				AbsoluteLayout.SetLayoutBounds(_MessageLabel, new Rectangle(0, 0, Preferences.ScreenWidth, Preferences.ScreenHeight));
			}

			// A full-screen overlay holding only the message label. It starts hidden and is
			// toggled by ShowMessage and HideMessage.
			_MessagePageLayout = new AbsoluteLayout()
			{
				WidthRequest = Preferences.ScreenWidth,
				HeightRequest = Preferences.ScreenHeight,
				BackgroundColor = RxColors.PHOTO_DESKTOP_BKG_COLOR,
				Children = { _MessageLabel }
			};

			_MessageLabel.GestureRecognizers.Add(new TapGestureRecognizer()
			{
				Command = new Command(async (o) =>
				{
					// Only a Mantelzorger user can start a new moment by tapping the message. When
					// there is no user, or the user has another role, the tap is ignored.
					if (AccountService.Instance.User == null || !AccountService.Instance.User.IsMantelzorger)
						return;

					ScreensaverPage.Touch();
					// A quick shrink-and-restore pulse confirms the tap before the editor opens.
					await this.ScaleTo(0.95, 50, Easing.CubicOut);
					await this.ScaleTo(1, 50, Easing.CubicIn);
					Device.BeginInvokeOnMainThread(EditNewOnMainThread);
				})
			});

			Console.WriteLine("MobileMomentPage :Creating done");
			
			#region headergrid
			{

				_Back = new RxImageButton()
				{
					Padding = Preferences._PaddingSmall,
					BackgroundColor = Color.Transparent,
					BorderWidth = 0,
					BorderRadius = 0,
					Opacity = 1,
					HorizontalTextAlignment = TextAlignment.Center,
					VerticalTextAlignment = TextAlignment.End,
					IconSource = RxImageSource.FromFile("HdrBtnBack.png"),
					IconHeightRequest = ModelSettings.ScaleUniform(50),
					IconWidthRequest = ModelSettings.ScaleUniform(50),
					IconOrientation = XLabs.Enums.ImageOrientation.ImageOnTop,
					Command = new Command(async (o) => { ScreensaverPage.Touch(); Device.BeginInvokeOnMainThread(() => { Return(); }); }),
					HorizontalOptions = LayoutOptions.Fill,
					VerticalOptions = LayoutOptions.Fill
				};

				_Edit = new RxImageButton()
				{
					Padding = Preferences._PaddingSmall,
					BackgroundColor = Color.Transparent,
					BorderWidth = 0,
					BorderRadius = 0,
					TextColor = RxColors.HEADER_TEXT_COLOR,
					FontFamily = "DIN-Regular",
					FontSize = RxFonts.FontsizeM,
					HorizontalTextAlignment = TextAlignment.Center,
					VerticalTextAlignment = TextAlignment.End,
					IconSource = RxImageSource.FromFile("icedit2.png"),
					IconHeightRequest = ModelSettings.ScaleUniform(50),
					IconWidthRequest = ModelSettings.ScaleUniform(50),
					IconOrientation = XLabs.Enums.ImageOrientation.ImageOnTop,
					Command = new Command(async (o) => { ScreensaverPage.Touch(); Edit(); }),
					HorizontalOptions = LayoutOptions.Fill,
					VerticalOptions = LayoutOptions.Fill
				};
				_Edit.Label.VerticalOptions =  LayoutOptions.EndAndExpand;
				_Edit.Label.HorizontalOptions =  LayoutOptions.CenterAndExpand;

				_EditNew = new RxImageButton()
				{
					Padding = Preferences._PaddingSmall,
					BackgroundColor = Color.Transparent,
					BorderWidth = 0,
					BorderRadius = 0,
					TextColor = RxColors.HEADER_TEXT_COLOR,
					FontFamily = "DIN-Regular",
					FontSize = RxFonts.FontsizeM,
					HorizontalTextAlignment = TextAlignment.Center,
					VerticalTextAlignment = TextAlignment.End,
					IconSource = RxImageSource.FromFile("icAdd2.png"),
					IconHeightRequest = ModelSettings.ScaleUniform(50),
					IconWidthRequest = ModelSettings.ScaleUniform(50),
					IconOrientation = XLabs.Enums.ImageOrientation.ImageOnTop,
					Command = new Command(async (o) => { ScreensaverPage.Touch(); EditNew(); }),
					HorizontalOptions = LayoutOptions.Fill,
					VerticalOptions = LayoutOptions.Fill
				};
				_EditNew.Label.VerticalOptions =  LayoutOptions.EndAndExpand;
				_EditNew.Label.HorizontalOptions =  LayoutOptions.CenterAndExpand;

				_Refresh = new RxImageButton()
				{
					Padding = Preferences._PaddingSmall,
					BackgroundColor = Color.Transparent,
					BorderWidth = 0,
					BorderRadius = 0,
					Opacity = 1,
					HorizontalTextAlignment = TextAlignment.Center,
					VerticalTextAlignment = TextAlignment.End,
					IconSource = RxImageSource.FromFile("icrefresh.png"),
					IconHeightRequest = ModelSettings.ScaleUniform(50),
					IconWidthRequest = ModelSettings.ScaleUniform(50),
					IconOrientation = XLabs.Enums.ImageOrientation.ImageOnTop,
					Command = new Command(async (o) =>
					{
						// Clearing the data and setting the dirty flag forces FillMoments to fetch
						// again and to show its loading dialog.
						this._SourceData = null;
						_IsDirty = true;
						DoUpdateAppearing();
					}),
					HorizontalOptions = LayoutOptions.Fill,
					VerticalOptions = LayoutOptions.Fill
				};

				// Five star columns at 1:6:1:1:1, e.g. a 900-unit width gives 100, 600, 100, 100,
				// 100. Column 1 is left empty as a spacer between back and the three action
				// buttons.
				HeaderGrid = new Grid()
				{
					BackgroundColor = Color.Transparent,

					Padding = 0,
					RowSpacing = 0,
					ColumnSpacing = 0,
					HorizontalOptions = LayoutOptions.Fill,
					VerticalOptions = LayoutOptions.Fill,
					HeightRequest = Preferences._HeaderHeight,
					RowDefinitions =
					{
						new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) },
					},
					ColumnDefinitions =
					{
						new ColumnDefinition () { Width = new GridLength(1, GridUnitType.Star) },
						new ColumnDefinition () { Width = new GridLength(6, GridUnitType.Star) },
						new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) },
						new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) },
						new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) }
					}
				};

				HeaderGrid.Children.Add(_Back, 0, 0);
				HeaderGrid.Children.Add(_Edit, 2, 0);
				HeaderGrid.Children.Add(_EditNew, 3, 0);
				HeaderGrid.Children.Add(_Refresh, 4, 0);

			}
			#endregion


			#region carousel
			{
				// _SourceData is still null at this point; FillMoments sets ItemsSource once
				// moments are loaded.
				_Carousel = new Controls.CarouselView()
				{
					HorizontalOptions = LayoutOptions.Fill,
					VerticalOptions = LayoutOptions.Fill,
					ItemsSource = _SourceData,
					ItemTemplate = new DataTemplate(typeof(MomentView)),
					BackgroundColor = Color.Black
				};
				_SelectedIndex = 0;

				// The event's argument is the new page position, which OnPageSelected compares
				// with _SelectedIndex.
				_Carousel.PageSelected += (o, e) => { OnPageSelected(e); };
			}
			#endregion
			
			// Row 0 is the fixed header height, and row 1 takes the rest of the screen height.
			ScreenGrid = new Grid()
			{
				Padding = 0,
				RowSpacing = 0,
				ColumnSpacing = 0,
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Fill,

				RowDefinitions =
					{
						new RowDefinition() { Height = new GridLength(Preferences._MobileOptionButtonsHeight, GridUnitType.Absolute) },
						new RowDefinition() { Height = new GridLength(Preferences._ScreenHeight - Preferences._MobileOptionButtonsHeight, GridUnitType.Absolute) },
					},
				ColumnDefinitions =
					{
						new ColumnDefinition () { Width = new GridLength(1, GridUnitType.Star)},
					}
			};
						
			// The carousel and the overlay span both rows, so they fill the screen behind the
			// header. The header is added last so that it draws on top of both.
			ScreenGrid.Children.Add(_Carousel, 0, 1, 0, 2);

			ScreenGrid.Children.Add(_MessagePageLayout, 0,1, 0, 2);
			ScreenGrid.Children.Add(HeaderGrid, 0, 0);

			_MessagePageLayout.IsVisible = false;

			this.BackgroundColor = Color.Black ; 
			Content = ScreenGrid;
			_IsDirty = true;
		}

		/// <summary>
		/// When the position changes, the old MomentView is told it is disappearing before the
		/// index moves, and the new one is told it is appearing afterwards. Re-selecting the same
		/// page sends neither call.
		/// </summary>
		void OnPageSelected(int position)
		{		
			var	currentPage = this.GetCurrentMomentView();

			if (_SelectedIndex != position)
			{
				if (currentPage != null)
					currentPage.HandleOnDisappearing();

				_SelectedIndex = position;

				currentPage = this.GetCurrentMomentView();
				if (currentPage != null)
					currentPage.HandleOnAppearing();


			}
			if (HeaderGrid != null && _SourceData != null && _SelectedIndex < _SourceData.Count)
			{
				switch (ModelSettings.ApplicationType)
				{
				
				case TApplicationType.PATIENT:
				default:
					break;
				case TApplicationType.MANTELZORGER:
					break;
				}
			}
		}

		/// <summary>
		/// The carousel is always hidden here. An empty message also hides the overlay, leaving
		/// only the header. The edit button appears only when data exists and the user is a
		/// Mantelzorger.
		/// </summary>
		public void ShowMessage(string pMessageStr)
		{
			_Carousel.IsVisible = false;

			if (string.IsNullOrEmpty(pMessageStr))
			{
				_MessagePageLayout.IsVisible = false;
			}
			else
			{		
				_MessageLabel.Text = pMessageStr;
				_MessagePageLayout.IsVisible = true;
			}
			if (this._NavigationView != null)
				this._NavigationView.IsVisible = AccountService.Instance.User.IsMantelzorger;

			if (this._Edit != null)
				this._Edit.IsVisible = _SourceData != null && _SourceData.Count > 0 && AccountService.Instance.User.IsMantelzorger;

			if (this._EditNew != null)
				this._EditNew.IsVisible = AccountService.Instance.User.IsMantelzorger;

			if (this._Refresh != null)
				this._Refresh.IsVisible = true;

		}
		/// <summary>
		/// Expects _SourceData to be non-null, which FillMoments ensures before calling it. It
		/// restores the carousel and recomputes header button visibility.
		/// </summary>
		public void HideMessage()
		{
			_MessagePageLayout.IsVisible = false;
			_Carousel.IsVisible = true ;
			{
				if (this._NavigationView != null)
					this._NavigationView.IsVisible = AccountService.Instance.User.IsMantelzorger;

				if (this._Edit != null)
					this._Edit.IsVisible = _SourceData.Count > 0 && AccountService.Instance.User.IsMantelzorger;

				if (this._EditNew != null)
					this._EditNew.IsVisible = AccountService.Instance.User.IsMantelzorger;

				if (this._Refresh != null)
					this._Refresh.IsVisible = true;
			}
		}

		#region events
		protected override void OnAppearing() 
		{
			base.OnAppearing();
			// Undoes the hiding done by Edit and EditNew when the editor was pushed.
			this.IsVisible = true;
			DoUpdateAppearing();
		}

		protected override void OnDisappearing()
		{
			base.OnDisappearing();
			_IsEditPage = false;
			_IsReturning = false;
		}

		/// <summary>
		/// With pClear true, the current data is discarded and a full reload is forced. Either way,
		/// both navigation guards are reset so the buttons work again.
		/// </summary>
		public void DoUpdateAppearing(bool pClear = false)
		{
			if (pClear)
			{
				_SourceData = null;
				_IsDirty = true;
			}
			FillMoments();
			_IsEditPage = false;
			_IsReturning = false;
		}
		#endregion

		void EditNewOnMainThread()
		{
			EditNew();

		}
		#region fill
		/// <summary>
		/// Returns at once while the data is clean. Otherwise it does its work in a main-thread
		/// callback, because it changes controls and awaits the moment service.
		/// </summary>
		private void FillMoments()
		{
			if (!_IsDirty)
				return;


			Device.BeginInvokeOnMainThread(async () =>
			{
				// Without internet, the message replaces the carousel and the dirty flag stays
				// set, so the next appearance tries again.
				if (!App.Instance.CheckInternet())
				{
					var lMsgInternet = Strings.InternetRequired;
					this.ShowMessage(lMsgInternet);
					return;
				}

				var lMoments = await MomentService.Instance.GetMomentsDb();

				// A null result leaves the page exactly as it was.
				if (lMoments == null)
					return;

				{
					{
						// The loading dialog shows only on a first load or after a forced clear,
						// and only when there are moments to show.
						if (lMoments.Count > 0 && _SourceData == null)
							DialogService.ShowLoading(Strings.Refresh);
						_SourceData = new List<MomentViewModel>();
	
						// Positions are 1-based. For three groups, the view models get (1,3),
						// (2,3) and (3,3).
						int count = 1;
						int total = lMoments.Count;
						foreach (var group in lMoments)
						{
							_SourceData.Add(new MomentViewModel(group.Key, group.Value, count, total));
							count++;
						}

						if (_SourceData.Count <= 0)
						{
							_Carousel.IsVisible = false;

							// With no MomentUser, a Mantelzorger gets a blank page with only the
							// header, and other users get no change. Otherwise a welcome text is
							// chosen by role, with a disclaimer added for a proef patient.
							if (AccountService.Instance.MomentUser == null)
							{
								if (AccountService.Instance.User.IsMantelzorger)
									this.ShowMessage(string.Empty);
							}
							else
							{
								string lMessageStr = AccountService.Instance.User.IsPatient ? Strings.MomentWelcomeCareReceiver : Strings.MomentWelcomeCareTaker;
								if (AccountService.Instance.Patient != null && AccountService.Instance.Patient.IsProef)
									lMessageStr += "\n\n" + Strings.MomentDisclaimer;
								this.ShowMessage(lMessageStr);
							}
						}
						
						else
						{
							_Carousel.IsVisible = true;
							HideMessage();
							_Carousel.ItemsSource = _SourceData;
							// Clamps the old index into the new list. For example, index 5 with 3
							// items gives 2, and -1 gives 0.
							_Carousel.CurrentItem = Math.Max(0, Math.Min(_SelectedIndex, _SourceData.Count - 1));
							if (this._Edit != null)
								this._Edit.IsVisible = _SourceData.Count > 0 && AccountService.Instance.User.IsMantelzorger  ;
							// Cleared only on this non-empty path, so an empty result is fetched
							// again on the next appearance.
							_IsDirty = false;

					
							// Reselects the edited moment by title and then clears the stored
							// title. If no title matches, the carousel jumps to the first item and
							// _Returnpage keeps its value.
							if (!string.IsNullOrEmpty(_Returnpage))
							{
								for (int i = 0; i < _SourceData.Count; i++)
								{
									MomentViewModel lMoment = _SourceData[i];
									if (lMoment._Title == _Returnpage)
									{
										_Carousel.CurrentItem = i;
										_Returnpage = String.Empty;
										return;
									}

								}
								_Carousel.CurrentItem = 0;
							}
						
						}
					}

				}
			});
		}

		
		#endregion
	}
}
