/*
 * Shows groups of moments as a swipeable carousel, with a header, a message or coupling panel, and
 * tab buttons that differ by user role. The constructor only builds the outer grid. Create fills
 * it once, and each appearance runs OnMainMenuAppear, which queues Create, FillMoments and
 * OnPageSelected on the main thread. FillMoments loads a dictionary from MomentService into
 * _SourceData, one view model per key, and then chooses between the carousel, a message or the
 * coupling view. The static _IsDirty and _Returnpage carry state across visits: a refresh or a
 * notification sets the dirty flag to force a reload, and Edit stores a title so the carousel
 * comes back to that group.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Newtonsoft.Json;
using XLabs.Ioc;
using XLabs.Platform.Device;
using XLabs.Platform.Services.Media;
using System.Linq.Expressions;
using System.Xml.Serialization;
using System.Xml.XPath;

namespace Dementia
{
	/// <summary>
	/// Each user role gets its own layout. IsMantelzorger users get an extra row with Edit and
	/// EditNew buttons and a four-column tab bar. All other users get a two-column tab bar.
	/// </summary>
	public class MobileMomentsPage : MobilePage
	{
		MobileBaseHeader HeaderGrid;

		Dementia.Controls.CarouselView _Carousel;

		Label _MessageLabel;

		RxImageButton _Edit;
		RxImageButton _EditNew;

		RxImageButton _Refresh;
		RxImageButton lRefreshBtn;
		RxImageButton lOptions;
		RxImageButton lZorgOptions;
		/// <summary>
		/// Set while the settings page is being pushed, so a second tap on the options button
		/// cannot push another copy.
		/// </summary>
		bool _Pressed;

		Command _OptionsCmd;
		Command _ZorgOptionsCmd;
		/// <summary>
		/// Kept only so coupling and user notifications can be forwarded while it is visible.
		/// OnMainMenuAppear clears it.
		/// </summary>
		MobileInstellingenPage _OptionPage;
		/// <summary>
		/// Static, so it outlives this page instance. When true, the next FillMoments refetches
		/// even if _SourceData is filled.
		/// </summary>
		public static bool _IsDirty = true;
		/// <summary>
		/// Title of the group being edited. After the edit page pops, FillMoments uses it to select
		/// that group again, then clears it.
		/// </summary>
		public static string _Returnpage = string.Empty;

		public double _Y = 0;
		public double _MaxX = 0;
		public double _MaxY = 0;

		StackLayout _MessagePageLayout;

		/// <summary>
		/// -1 means nothing is selected yet. GetCurrentMomentViewModel turns it into 0 once data
		/// exists.
		/// </summary>
		int _SelectedIndex = -1;
		Grid _NavigationView;
		Grid _EditView;
		/// <summary>
		/// One entry per key of the dictionary from MomentService, in enumeration order. A null
		/// value means no data has been loaded since the last reset.
		/// </summary>
		List<MomentViewModel> _SourceData
		{
			get;
			set;
		}

		/// <summary>
		/// A one-unit line drawn at the top of the tab bar's cell. It is input transparent, so taps
		/// reach the buttons beneath it.
		/// </summary>
		ContentView _StartNavigationLine;
		public double _X = Preferences._NextPageWidth; 
		MobileMandatoryCouplingView mAddCouplingView;
		Grid ScreenGrid;

		/// <summary>
		/// Guards EditNew and Edit against a second push. It is cleared when the push completes, or
		/// by OnMainMenuAppear or OnMainMenuDisappear.
		/// </summary>
		bool _IsEditPage = false;

		/// <summary>
		/// Guards Return against a double pop. Reset on every appear and disappear.
		/// </summary>
		public bool _IsReturning = false;

		bool _IsPageSelected;


		/// <summary>
		/// Builds only the empty outer grid, so it reads AccountService.Instance.User at
		/// construction time. The controls that go into these grids are made later by Create.
		/// </summary>
		public MobileMomentsPage()
		{
			if (AccountService.Instance.User.IsMantelzorger)
			{
				_EditView = new Grid
				{
					Padding = new Thickness(1),
					BackgroundColor = Color.FromRgb(0, 0, 0),
					HorizontalOptions = LayoutOptions.Fill,
					VerticalOptions = LayoutOptions.End,
					RowSpacing = 0,
					ColumnSpacing = 1,
					RowDefinitions =
					{
						new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) }
					},
					ColumnDefinitions =
					{
						new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
						new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
					}
				};

				_NavigationView = new Grid
				{
					Padding = new Thickness(1),
					BackgroundColor = RxColors.HEADER_BKG_COLOR.AddLuminosity(-0.05),
					HeightRequest = Preferences._MobileTabHeight,
					HorizontalOptions = LayoutOptions.Fill,
					VerticalOptions = LayoutOptions.End,
					RowSpacing = 0,
					ColumnSpacing = 1,
					RowDefinitions =
					{
						new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) }
					},
					ColumnDefinitions =
					{
						new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
						new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
						new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
						new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
					}
				};

				_StartNavigationLine = new ContentView
				{
					Padding = new Thickness(0),
					BackgroundColor = RxColors.PHOTO_DESKTOP2_BKG_COLOR,
					HorizontalOptions = LayoutOptions.Fill,
					VerticalOptions = LayoutOptions.Start,
					HeightRequest = 1,
					InputTransparent = true
				};

				// Rows, top to bottom: header, carousel area (star), edit buttons, tab bar.
				ScreenGrid = new Grid
				{
					Padding = new Thickness(0),
					RowSpacing = 0,
					ColumnSpacing = 0,
					HorizontalOptions = LayoutOptions.Fill,
					VerticalOptions = LayoutOptions.Fill,
					RowDefinitions =
					{
						new RowDefinition { Height = new GridLength(Preferences._MobileHeaderHeight, GridUnitType.Absolute) },
						new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
						new RowDefinition { Height = new GridLength(Preferences._MobileTabHeight, GridUnitType.Absolute) },
						new RowDefinition { Height = new GridLength(Preferences._MobileTabHeight, GridUnitType.Absolute) }
					},
					ColumnDefinitions =
					{
						new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
					}
				};
			}
			else
			{
				_NavigationView = new Grid
				{
					Padding = new Thickness(1),
					BackgroundColor = RxColors.HEADER_BKG_COLOR.AddLuminosity(-0.05),
					HeightRequest = Preferences._MobileTabHeight,
					HorizontalOptions = LayoutOptions.Fill,
					VerticalOptions = LayoutOptions.End,
					RowSpacing = 0,
					ColumnSpacing = 1,
					RowDefinitions =
					{
						new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) }
					},
					ColumnDefinitions =
					{
						new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
						new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
					}
				};

				_StartNavigationLine = new ContentView
				{
					Padding = new Thickness(0),
					BackgroundColor = RxColors.PHOTO_DESKTOP2_BKG_COLOR,
					HorizontalOptions = LayoutOptions.Fill,
					VerticalOptions = LayoutOptions.Start,
					HeightRequest = 1,
					InputTransparent = true
				};

				// Rows: header, carousel area, tab bar. The middle row is the only star row, so
				// its factor has no effect and it fills whatever space the two fixed rows leave.
				ScreenGrid = new Grid
				{
					Padding = new Thickness(0),
					ColumnSpacing = 0,
					RowSpacing = 0,
					HorizontalOptions = LayoutOptions.Fill,
					VerticalOptions = LayoutOptions.Fill,
					RowDefinitions =
					{
						new RowDefinition { Height = new GridLength(Preferences._MobileHeaderHeight, GridUnitType.Absolute) },
						new RowDefinition { Height = new GridLength(Preferences._ScreenHeight - Preferences._MobileHeaderHeight, GridUnitType.Star) },
						new RowDefinition { Height = new GridLength(Preferences._MobileTabHeight, GridUnitType.Absolute) }
					},
					ColumnDefinitions =
					{
						new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
					}
				};
			}

			Content = ScreenGrid;
		}


		/// <summary>
		/// Pops this page behind a loading indicator. The flag makes repeated taps during the pop
		/// return at once.
		/// </summary>
		public async void Return()
		{


			ScreensaverPage.Touch();

			if (_IsReturning)
			{
				return;
			}

			_IsReturning = true;

			DialogService.ShowLoading(string.Empty);
			await Navigation.PopAsync();
			DialogService.HideLoading();
			GC.Collect();

		}



		/// <summary>
		/// Opens the edit page with a new unique title and no item. The push is queued on the main
		/// thread, so the flag is set before queuing to block repeated taps in the meantime.
		/// </summary>
		public void EditNew()
		{

			ScreensaverPage.Touch();


			if (_IsEditPage)
			{
				return;
			}

			_IsEditPage = true;

			Device.BeginInvokeOnMainThread(async () =>
			{
				// An empty return page means FillMoments keeps the clamped current index instead
				// of searching for a title.
				MobileMomentsPage._Returnpage = string.Empty;
				await this.Navigation.PushAsync(new MobileMomentEditPage(MobileMomentEditPage.GetUniqueTitle(), null));
				// Hides this page after the edit page is pushed. IsVisible is not set back to true
				// here.
				IsVisible = false;
				_IsEditPage = false;
			});

			Console.WriteLine("MobileMomentPage:return?");


		}


		/// <summary>
		/// Pushes the help web page with the screensaver blocked. Unblock runs as soon as PushAsync
		/// completes, that is, once the page is shown and not when it closes.
		/// </summary>
		public async void ShowHelp()
		{


			ScreensaverPage.Block();

			string title = Strings.MomentAlbumHelp;
			// The time of day in seconds gives each request URL a different query value, for
			// example "?cclear=45296.5" at 12:34:56.5.
			string helptag = "?cclear=" + DateTime.Now.TimeOfDay.TotalSeconds;
			string helpurl = Preferences.StandardHelpURL + "fotos.html";


			MobileWebViewPage lPage = new MobileWebViewPage(title, helpurl + helptag);

			lPage._Header.HideShowHelp(false);
			await Navigation.PushAsync(lPage);

			ScreensaverPage.Unblock();

			Console.WriteLine("MobileMomentPage:Help?");
		}

		/// <summary>
		/// Returns the view model at _SelectedIndex, or null before Create, when there is no data,
		/// or while the index is still negative. As a side effect it moves an unset index to 0 when
		/// data exists.
		/// </summary>
		public MomentViewModel GetCurrentMomentViewModel()
		{

			if (_SelectedIndex < 0 && _SourceData != null && _SourceData.Count > 0)
			{
				_SelectedIndex = 0;
			}
			var curVM = (_SourceData != null
				&& _SourceData.Count > 0
				&& _Carousel != null
				&& _SelectedIndex >= 0)
			   
				? _SourceData [_SelectedIndex]
				: null;
			return curVM;
		}

		/// <summary>
		/// Null when there is no current view model; otherwise the view attached to it.
		/// </summary>
		public MomentView GetCurrentMomentView()
		{
			var curVM = GetCurrentMomentViewModel();
			if (curVM == null)
			{
				return null;
			}

			return curVM._View;
		}



		void AddNewMoment()
		{
			EditNew ();
		}


		/// <summary>
		/// Opens the edit page for the current group and remembers its title in _Returnpage. If
		/// there is no current group, an alert is shown and _IsEditPage stays set, so later Edit
		/// and EditNew calls return at once until OnMainMenuAppear or OnMainMenuDisappear clears
		/// it.
		/// </summary>
		public void Edit()
		{

			ScreensaverPage.Touch();

			if (_IsEditPage)
			{
				return;
			}

			_IsEditPage = true;
			var lCurModel = GetCurrentMomentViewModel();
			if (lCurModel != null)
			{

				Device.BeginInvokeOnMainThread(async () =>
				{

					_Returnpage = lCurModel._Title;

					await this.Navigation.PushAsync(new MobileMomentEditPage(lCurModel._Title, lCurModel._Item));
					IsVisible = false;
					_IsEditPage = false;
				});
			}
			else
			{
				DialogService.Alert(Strings.ErrorTitle, "invalid moment");
			}
		}

		/// <summary>
		/// Builds all child controls once. A non-null _Carousel marks the page as built, so later
		/// calls, including those from OnMainMenuAppear and the refresh button, return at once.
		/// </summary>
		public void Create()
		{

			if (_Carousel != null)
			{
				return;
			}

			_X = Preferences._NextPageWidth;
			_Y = 0;
			_MaxX = 0;
			_MaxY = 0;

			Console.WriteLine("MobileMomentPage :Creating");

			int panelHeight = ModelSettings.ScaleUniform(64);


			NavigationPage.SetHasNavigationBar(this, false);

			double lDescrLabHeight = ModelSettings.ScaleY(100);



			_MessageLabel = new Label
			{

				FontSize = RxFonts.FontsizeL,
				FontFamily = "DIN-Medium",
				TextColor = RxColors.MOMENT_TEXT_COLOR,
				Text = string.Empty,
				HorizontalTextAlignment = TextAlignment.Center,
				VerticalTextAlignment = TextAlignment.Center,
				BackgroundColor = Color.Transparent,
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.FillAndExpand,
				LineBreakMode = LineBreakMode.WordWrap
			};




			_MessagePageLayout = new StackLayout
			{
				Padding = Preferences.IsPhone? new Thickness(Preferences._PaddingLarge, Preferences._PaddingLarge): new Thickness(Preferences._PaddingXLarge, Preferences._PaddingXLarge*2),
				BackgroundColor = RxColors.PHOTO_DESKTOP_BKG_COLOR,
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Fill,
				Children = {_MessageLabel}
			};

			// Taps on the message panel only act for IsMantelzorger users. The page pulses to 0.95
			// scale and back, 50 ms each way, and then starts a new moment.
			_MessagePageLayout.GestureRecognizers.Add(new TapGestureRecognizer
			{
				Command = new Command(async (o)=>
						{
							if (AccountService.Instance.User != null &&
							    AccountService.Instance.User.IsMantelzorger)
							{
								ScreensaverPage.Touch();
								await this.ScaleTo(0.95, 50, Easing.CubicOut);

								await this.ScaleTo(1, 50, Easing.CubicIn);
								Device.BeginInvokeOnMainThread(() =>
								{
									AddNewMoment();

								});
							}
						}),
			});
			Console.WriteLine("MobileMomentPage :Creating done");
			_OptionsCmd = new Command(async (o) =>
			{
				if (_Pressed)
				{
					return;
				}

				_Pressed = true;

				_OptionPage = new MobileInstellingenPage();
				await Navigation.PushAsync(_OptionPage);
				_Pressed = false;

			});



			// Does nothing when there is no Patient. An IsProef patient gets the ask page, anyone
			// else the patient settings page. Both report coupling results to OnKoppelEvent.
			_ZorgOptionsCmd = new Command(async (o) =>
			{
				if (AccountService.Instance.Patient != null)
				{
					if (AccountService.Instance.Patient.IsProef)
					{

						WelcomeAskNewPage ask = new WelcomeAskNewPage(true);

						ask.OnKoppelingEvent += OnKoppelEvent;
						await Navigation.PushAsync(ask);

					}
					else
					{
						var page = new MobileInstellingenPatientPage();

						page.OnKoppelingEvent += OnKoppelEvent;
						await Navigation.PushAsync(page);
					}



				}
			});


			// Clearing _SourceData and setting _IsDirty makes the next FillMoments reload and show
			// the loading indicator. The Create step inside OnMainMenuAppear returns at once
			// because the carousel already exists.
			Command lRefreshCmd = new Command(o =>
			{

				OnMainMenuDisappear();
				_SourceData = null;
				_IsDirty = true;
				OnMainMenuAppear();

			});

			// Any type other than MANTELZORGER, including unknown values, falls to the patient
			// header.
			switch (ModelSettings.ApplicationType)
			{
				case TApplicationType.PATIENT:
				default:
					HeaderGrid = new MobilePatientHeader
					{
						RefreshEnabled = false,
						Title = Strings.Uw,
						Subtitle = Strings.Momenten
					};
					break;
				case TApplicationType.MANTELZORGER:
					HeaderGrid = new MobileMantelZorgerHeader(MobileMantelZorgerHeader.TMode.MOMENTS)
					{
						RefreshEnabled = false,

					};
					break;
			}



			mAddCouplingView = new MobileMandatoryCouplingView();

			_Edit = new RxImageButton
			{
				IsVisible = false,

				Padding = new Thickness(Preferences._PaddingSmall),
				BackgroundColor = Color.Transparent,
				BorderWidth = 0,
				BorderRadius = 0,
				Text = Strings.MomentEdit,
				TextColor = RxColors.HEADER_TEXT_COLOR,
				FontFamily = "DIN-Regular",
				FontSize = RxFonts.FontsizeM,
				HorizontalTextAlignment = TextAlignment.Center,
				VerticalTextAlignment = TextAlignment.End,

				IconSource = RxImageSource.FromFile("icedit2.png"),
				IconHeightRequest = ModelSettings.ScaleUniform(50),
				IconWidthRequest = ModelSettings.ScaleUniform(50),

				IconOrientation = XLabs.Enums.ImageOrientation.ImageOnTop,

				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Fill,
				Command = new Command(o => { 
					ScreensaverPage.Touch();
					Edit(); 
				})

			};
			_Edit.Label.VerticalOptions = LayoutOptions.EndAndExpand;
			_Edit.Label.HorizontalOptions = LayoutOptions.CenterAndExpand;

			_EditNew = new RxImageButton
			{

				Padding = new Thickness(Preferences._PaddingSmall),
				BackgroundColor = Color.Transparent,
				BorderWidth = 0,
				BorderRadius = 0,
				Text = Strings.MomentCreate,
				TextColor = RxColors.HEADER_TEXT_COLOR,
				FontFamily = "DIN-Regular",
				FontSize = RxFonts.FontsizeM,
				HorizontalTextAlignment = TextAlignment.Center,
				VerticalTextAlignment = TextAlignment.End,

				IconSource = RxImageSource.FromFile("icAdd2.png"),
				IconHeightRequest = ModelSettings.ScaleUniform(50),
				IconWidthRequest = ModelSettings.ScaleUniform(50),

				IconOrientation = XLabs.Enums.ImageOrientation.ImageOnTop,

				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Fill,
				Command = new Command(o =>
				{
					
					ScreensaverPage.Touch();
							EditNew(); 
				})
				
			};
			_EditNew.Label.VerticalOptions = LayoutOptions.EndAndExpand;
			_EditNew.Label.HorizontalOptions = LayoutOptions.CenterAndExpand;

			lRefreshBtn = new RxImageButton
			{

				Padding = new Thickness(Preferences._PaddingSmall),
				HeightRequest = Preferences._MobileTabHeight,
				BackgroundColor = RxColors.MOBILE_TAB_COLOR,
				BorderWidth = 0,
				BorderRadius = 0,
				Text = Strings.Refresh,
				TextColor = RxColors.HEADER_TEXT_COLOR,
				FontFamily = "DIN-Regular",
				FontSize = RxFonts.FontsizeM,
				HorizontalTextAlignment = TextAlignment.Center,
				VerticalTextAlignment = TextAlignment.End,

				IconSource = RxImageSource.FromFile("icrefresh.png"),
				IconHeightRequest = ModelSettings.ScaleUniform(50),
				IconWidthRequest = ModelSettings.ScaleUniform(50),

				IconOrientation = XLabs.Enums.ImageOrientation.ImageOnTop,

				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Fill,
				Command = lRefreshCmd
			};
			lRefreshBtn.Label.VerticalOptions = LayoutOptions.End;
			lRefreshBtn.Label.HorizontalOptions = LayoutOptions.Center;


			lZorgOptions = new RxImageButton
			{

				Padding = new Thickness(Preferences._PaddingSmall),
				HeightRequest = Preferences._MobileTabHeight,
				BackgroundColor = RxColors.MOBILE_TAB_COLOR,
				BorderWidth = 0,
				BorderRadius = 0,
				Text = Strings.PatientInstellingen,
				TextColor = RxColors.HEADER_TEXT_COLOR,
				FontFamily = "DIN-Regular",
				FontSize = RxFonts.FontsizeM * 0.9,
				HorizontalTextAlignment = TextAlignment.Center,
				VerticalTextAlignment = TextAlignment.End,

				IconSource = RxImageSource.FromFile("icrzorgontvangerinstellingen"),
				IconHeightRequest = ModelSettings.ScaleUniform(50),
				IconWidthRequest = ModelSettings.ScaleUniform(50),

				IconOrientation = XLabs.Enums.ImageOrientation.ImageOnTop,

				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Fill,
				Command = _ZorgOptionsCmd
			};
			lZorgOptions.Label.VerticalOptions = LayoutOptions.End;
			lZorgOptions.Label.HorizontalOptions = LayoutOptions.Center;
			lOptions = new RxImageButton
			{

				Padding = new Thickness(Preferences._PaddingSmall),
				HeightRequest = Preferences._MobileTabHeight,
				BackgroundColor = RxColors.MOBILE_TAB_COLOR,
				BorderWidth = 0,
				BorderRadius = 0,
				Text = Strings.Instellingen,
				TextColor = RxColors.HEADER_TEXT_COLOR,
				FontFamily = "DIN-Regular",
				FontSize = RxFonts.FontsizeM,
				HorizontalTextAlignment = TextAlignment.Center,
				VerticalTextAlignment = TextAlignment.End,

				IconSource = RxImageSource.FromFile("icropties"),
				IconHeightRequest = ModelSettings.ScaleUniform(50),
				IconWidthRequest = ModelSettings.ScaleUniform(50),

				IconOrientation = XLabs.Enums.ImageOrientation.ImageOnTop,

				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Fill,
				Command = _OptionsCmd
			};
			lOptions.Label.VerticalOptions = LayoutOptions.End;
			lOptions.Label.HorizontalOptions = LayoutOptions.Center;





			// ItemsSource is _SourceData as it stands now, which is null on a first build.
			// FillMoments assigns the loaded list later.
			_Carousel = new Dementia.Controls.CarouselView
			{
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Fill,
				ItemsSource = _SourceData,
				ItemTemplate = new DataTemplate(typeof(MomentView)),
				BackgroundColor = Color.Black
			};

			// The event argument is the new position. It is passed straight through as the
			// selected index.
			_Carousel.PageSelected += (sender, e) =>
			{
				OnPageSelected(e);
			};


			if (_NavigationView != null)
			{
				_NavigationView.Children.Clear();
				// IsMantelzorger users fill columns 0, 2 and 3 of the four-column bar and leave
				// column 1 empty. Other users fill both columns of the two-column bar.
				if (AccountService.Instance.User.IsMantelzorger)
				{
					_NavigationView.Children.Add(lRefreshBtn, 0, 0);

					_NavigationView.Children.Add(lZorgOptions, 2, 0);
					_NavigationView.Children.Add(lOptions, 3, 0);
				}
				else
				{
					_NavigationView.Children.Add(lRefreshBtn, 0, 0);
					_NavigationView.Children.Add(lOptions, 1, 0);
				}
			}
			// Clearing first keeps a rebuild from adding duplicate children, since the grid itself
			// is made once in the constructor.
			if (ScreenGrid != null)
			{

				ScreenGrid.Children.Clear();
			}
			if (AccountService.Instance.User.IsMantelzorger)
			{
				_EditView.Children.Add(_Edit, 0, 0);
				_EditView.Children.Add(_EditNew, 1, 0);

				ScreenGrid.Children.Add(HeaderGrid, 0, 0);
				// The carousel, the message panel and the coupling view share the carousel row.
				// Their IsVisible flags decide which of them shows, and later-added children sit
				// on top.
				ScreenGrid.Children.Add(_Carousel, 0, 1);

				ScreenGrid.Children.Add(_MessagePageLayout, 0, 1);
				ScreenGrid.Children.Add(_EditView, 0, 2);
					ScreenGrid.Children.Add(_NavigationView, 0, 3);
				ScreenGrid.Children.Add(_StartNavigationLine, 0, 3);
				// Spans column 0 and rows 1 to 3, so the coupling view also covers the edit row
				// and the tab bar.
				ScreenGrid.Children.Add(mAddCouplingView, 0, 1, 1, 4);
				mAddCouplingView.IsVisible = false;
				_MessagePageLayout.IsVisible = false;
			}
			else
			{
				ScreenGrid.Children.Add(HeaderGrid, 0, 0);
				ScreenGrid.Children.Add(_Carousel, 0, 1);
				ScreenGrid.Children.Add(mAddCouplingView, 0, 1);
				ScreenGrid.Children.Add(_MessagePageLayout, 0, 1);
				ScreenGrid.Children.Add(_NavigationView, 0, 2);
				ScreenGrid.Children.Add(_StartNavigationLine, 0, 2);
				_MessagePageLayout.IsVisible = false;
				mAddCouplingView.IsVisible = false;
			}
			BackgroundColor = Color.Black;

			// Forces the first FillMoments after a build to load data.
			_IsDirty = true;
		}

		/// <summary>
		/// Stores the carousel position, lets the view at that position run its appearing logic,
		/// and rewrites the header. The header is updated only when the index is inside
		/// _SourceData. For example, index 2 of 5 groups formats MomentXVanY with 3 and 5.
		/// </summary>
		void OnPageSelected(int position)
		{
			_SelectedIndex = position;

			var curView = GetCurrentMomentView();

			if (curView != null)
			{

				curView.HandleOnAppearing();
			}

			if (HeaderGrid != null && _SourceData != null && _SelectedIndex < _SourceData.Count && _SelectedIndex >= 0)
			{
				switch (ModelSettings.ApplicationType)
				{
					case TApplicationType.PATIENT:
					default:
						HeaderGrid.Title = Strings.SelectPhotoFromMoments;
						HeaderGrid.Subtitle = string.Format(Strings.MomentXVanY, _SelectedIndex + 1, _SourceData.Count);
						break;
					case TApplicationType.MANTELZORGER:

						// Assumes AccountService.Instance.Patient is set whenever the app type is
						// MANTELZORGER.
						HeaderGrid.Title = Strings.MomentsOf + AccountService.Instance.Patient.Firstname;
						HeaderGrid.Subtitle = string.Format(Strings.MomentXVanY, _SelectedIndex + 1, _SourceData.Count);
						break;
				}

			}

		}

		/// <summary>
		/// Hides the carousel and shows either the given text or, for an empty or null text, the
		/// coupling view. Edit is shown only when data exists and the user is an IsMantelzorger
		/// user. The edit row turns black under it and takes the desktop colour otherwise.
		/// </summary>
		public void ShowMessage(string pMessageStr)
		{
			_Carousel.IsVisible = false;

			if (string.IsNullOrEmpty(pMessageStr))
			{
				_MessagePageLayout.IsVisible = false;
				mAddCouplingView.IsVisible = true;
			}
			else
			{
				_MessageLabel.Text = pMessageStr;
				_MessagePageLayout.IsVisible = true;
				mAddCouplingView.IsVisible = false;
				if (_NavigationView != null)
				{
					_NavigationView.IsVisible = true;
				}

			}


			if (_Edit != null)
			{
				_Edit.IsVisible = _SourceData != null && _SourceData.Count > 0 && AccountService.Instance.User.IsMantelzorger;

				if (_EditView != null)
				{
					if (_Edit.IsVisible)
					{
						_EditView.BackgroundColor = Color.Black;
					}
					else
					{
						_EditView.BackgroundColor = RxColors.PHOTO_DESKTOP_BKG_COLOR;
					}
				}
			}

			if (_EditNew != null)
			{
				_EditNew.IsVisible = AccountService.Instance.User.IsMantelzorger;
			}

		}

		/// <summary>
		/// Shows the carousel again and hides both overlays. Unlike ShowMessage, Edit visibility
		/// here depends only on the user role and not on the data count.
		/// </summary>
		public void HideMessage()
		{
			_MessagePageLayout.IsVisible = false;
			mAddCouplingView.IsVisible = false;
			_Carousel.IsVisible = true;
			if (_Edit != null)
			{
				_Edit.IsVisible = AccountService.Instance.User.IsMantelzorger;

				if (_EditView !=  null)
				{
					if (_Edit.IsVisible )
					{
						_EditView.BackgroundColor = Color.Black;
					}
					else
					{
						_EditView.BackgroundColor = RxColors.PHOTO_DESKTOP_BKG_COLOR;
					}
				}
			}
			if (_EditNew != null)
			{
				_EditNew.IsVisible = AccountService.Instance.User.IsMantelzorger;
			}

		}

		/// <summary>
		/// Logs the page, drops the forwarded settings page, and queues build, load and header
		/// update on the main thread. OnPageSelected runs before the work that FillMoments queues,
		/// so it sees the previous _SourceData and may leave the header untouched.
		/// </summary>
		public override void OnMainMenuAppear()
		{
			RxStats.LogPage("MobileMomenten");
			_OptionPage = null;
			Device.BeginInvokeOnMainThread(() =>
			{

				Create();
				if (_Carousel != null)
				{

					_Carousel.IsVisible = true;
				}

				FillMoments();
				OnPageSelected(_SelectedIndex);

				_IsReturning = false;
				_IsEditPage = false;
			});
		}


		/// <summary>
		/// Clears both navigation guards so the next visit accepts Return, Edit and EditNew again.
		/// </summary>
		public override void OnMainMenuDisappear()
		{


			_IsReturning = false;
			_IsEditPage = false;
			GC.Collect();


		}
		/// <summary>
		/// Both the platform's appearing event and the main menu path run the same OnMainMenuAppear
		/// logic.
		/// </summary>
		protected override void OnAppearing()
		{
			base.OnAppearing();

			OnMainMenuAppear();
		}


		protected override void OnDisappearing()
		{
			base.OnDisappearing();
			OnMainMenuDisappear();
		}

		public void DoUpdateAppearing()
		{
			

		}

		/// <summary>
		/// Loads moments and picks the carousel, a message or the coupling view. It returns early
		/// when the data is clean and loaded, or before Create has made the carousel and coupling
		/// view. The rest is queued on the main thread, so callers return before the data arrives.
		/// </summary>
		void FillMoments()
		{

			if ((!_IsDirty && _SourceData != null) || _Carousel == null || mAddCouplingView == null)
			{
				return;
			}

			Device.BeginInvokeOnMainThread(async () =>
			{
				// Without internet the message is shown and _IsDirty stays true, so the next
				// appearance tries again.
				if (!App.Instance.CheckInternet())
				{
					string msg = Strings.InternetRequired;
					ShowMessage(msg);
					return;
				}




				// A null dictionary leaves the page and _IsDirty as they were.
				var dict = await MomentService.Instance.GetMomentsDb(false);


				if (dict != null)
				{
					// The loading indicator appears only for a first or reset load that has data,
					// not for a reload over an existing list.
					if (dict.Count > 0 &&
						_SourceData == null)
					{
						DialogService.ShowLoading(Strings.Refresh);
					}
					_SourceData = new List<MomentViewModel>();


					int i = 1;

					int nr = dict.Count;

					// Positions count from 1. Three keys give models numbered 1, 2 and 3, each
					// with total 3.
					foreach (KeyValuePair<string, List<Moment>> kvp in dict)
					{

						_SourceData.Add(new MomentViewModel(kvp.Key, kvp.Value, i, nr));
						i++;

					}
					if (_SourceData.Count <= 0)
					{

						mAddCouplingView.IsVisible = false;

						_Carousel.IsVisible = false;
						// With neither a MomentUser nor a Patient, IsMantelzorger users get the
						// coupling view and other users see only the hidden carousel. Otherwise a
						// welcome text is chosen by role, and the disclaimer is added for an
						// IsProef patient.
						if (AccountService.Instance.MomentUser == null &&
							AccountService.Instance.Patient == null)
						{
							if (AccountService.Instance.User.IsMantelzorger)
							{
								ShowMessage(string.Empty);
							}
						}
						else
						{
							string msg = AccountService.Instance.User.IsPatient? Strings.MomentWelcomeCareReceiver:Strings.MomentWelcomeCareTaker;
							if (AccountService.Instance.Patient != null &&
								AccountService.Instance.Patient.IsProef)
							{
								msg += "\n\n" +Strings.MomentDisclaimer;
							}
							ShowMessage(msg);
						}
					}

					else
					{

						_Carousel.IsVisible = true;
						HideMessage();
						_Carousel.ItemsSource = _SourceData;
                        // Clamps the old index into range. With index -1 and 4 groups this gives
                        // 0. With index 7 and 3 groups it gives 2.
                        _Carousel.CurrentItem=Math.Max(0, Math.Min(_SelectedIndex, _SourceData.Count - 1));

                        if (_Edit != null)
                        {
                            _Edit.IsVisible = _SourceData.Count > 0 && AccountService.Instance.User.IsMantelzorger;

                            if (_EditView != null)
                            {
                                if (_Edit.IsVisible)
                                {
                                    _EditView.BackgroundColor = Color.Black;
                                }
                                else
                                {
                                    _EditView.BackgroundColor = RxColors.PHOTO_DESKTOP_BKG_COLOR;
                                }
                            }
                        }

                        // Cleared only on this non-empty path, so empty results are fetched again
                        // on the next visit.
                        _IsDirty = false;

                        // Selects the group whose title matches the one left by Edit and clears
                        // it. If no title matches, the first group is selected and _Returnpage is
                        // kept.
                        if (!string.IsNullOrEmpty(_Returnpage))
						{
							for (int k = 0; k < _SourceData.Count; k++)
							{

								MomentViewModel lMom = _SourceData [k];
								if (lMom._Title == _Returnpage)
								{
									_Carousel.CurrentItem = k;

									_Returnpage = string.Empty;
									return;
								}
							}


							_Carousel.CurrentItem = 0;
						}
					}
				}
			});



		}



		/// <summary>
		/// Forwards the event to the settings page when it is visible, and shows the coupling view
		/// only while the user is not coupled. For a patient user, coupled means a non-empty
		/// Mantelzorger value. For anyone else it means a non-empty Patient value.
		/// </summary>
		public override void OnCouplingEvent(object sender, MobileEventArgs pArgs)
		{
			var patControlled = AccountService.Instance.User.IsPatient ? !string.IsNullOrEmpty(AccountService.Instance.User.Mantelzorger)
		   : !string.IsNullOrEmpty(AccountService.Instance.User.Patient);

			if (_OptionPage != null && _OptionPage.IsVisible)
			{
				_OptionPage.OnCouplingEvent(sender, pArgs);
			}

			if (mAddCouplingView != null)
			{
				mAddCouplingView.IsVisible = !patControlled;
			}



		}


		/// <summary>
		/// Drops the loaded list and marks it dirty so FillMoments refetches, showing the loading
		/// indicator if data comes back.
		/// </summary>
		public override void OnMomentCMDNotification(object sender, MobileEventArgs pArgs)
		{
			_SourceData = null;
			_IsDirty = true;
			FillMoments();
		}


		/// <summary>
		/// Forwards the event to a visible settings page first, then reloads the moments the same
		/// way a moment notification does.
		/// </summary>
		public override void OnUserCMDNotification(object sender, MobileEventArgs pArgs)
		{
			if (_OptionPage != null && _OptionPage.IsVisible)
			{
				_OptionPage.OnUserCMDNotification(sender, pArgs);
			}

			_SourceData = null;
			_IsDirty = true;
			FillMoments();
		}




		/// <summary>
		/// Receives the result from the coupling pages opened by the patient options button. A
		/// successful result changes nothing on this page.
		/// </summary>
		async public void OnKoppelEvent(bool pSuccess)
		{

			// A coupling lost here (the care receiver deleted in her settings) is handled by the main page.
			if (!pSuccess)
				MobileMainPage.Instance.OnKoppelUser(AccountService.Instance.User.Patient, false);
			// Only yields once, so the method has an await.
			await Task.Delay(1);

		}
	}
}
