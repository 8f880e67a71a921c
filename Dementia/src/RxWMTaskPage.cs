/*
 * Shows one user task as a web page and records the user's answer to it. When the page appears, a
 * loading-screen webview is loaded first. Its LoadFinished handler then loads the task URL into
 * the content webview. When that load succeeds, InjectTaskIntoWebview picks the question and
 * pushes it into the page through JavaScript calls chosen by task type. JavaScript callbacks from
 * the page store the answer and timing on mTask and reveal Submit or Next. Those commands send the
 * answer through WMQuestionService and mark the task completed. The static mThis lets IsOpen and
 * Close reach the open page, and the header's end-time event pops the page through OnEndTime.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using XLabs.Platform.Mvvm;
using Media.Plugin.Abstractions;
using Plugin.Connectivity;
using XLabs.Ioc;
using XLabs.Platform.Services.Media;
using XLabs.Serialization;
using Dementia;
using Newtonsoft.Json;

namespace Dementia
{
	public class RxWMTaskPage : ContentPage
	{
		/// <summary>
		/// The last constructed page. It stays set until InternalReturn clears it, and IsOpen and
		/// Close depend on it.
		/// </summary>
		public static RxWMTaskPage mThis;
		/// <summary>
		/// Shared by all instances. The constructor clears the webview caches only once more than a
		/// day has passed since this time, and the first clear comes a day after the type is first
		/// used.
		/// </summary>
		public static DateTime _LastClearWebCache = DateTime.Now;
		/// <summary>
		/// Create resets this to 0, so the scaled value only holds until Create runs.
		/// </summary>
		public double _TopBalkHeight = ModelSettings.ScaleY (60);
		/// <summary>
		/// The content URL loaded into _WebView. Set replaces it, and the loading view's
		/// LoadFinished handler reads it.
		/// </summary>
		public String _URLStr = string.Empty;
		public String _HeaderHTMLStr = string.Empty;
		String _HTMLStr = "<div style='width:10%;height:10%;bottom:45%;left:45%;position:absolute;'><img src='images/rucircleol.svg'/></div>";

		Grid HeaderGrid;
		/// <summary>
		/// Stays null when the page is constructed with a null task.
		/// </summary>
		WMUserTask mTask = null;

		/// <summary>
		/// Holds the task page itself. _LoadingView sits in the same grid cell, added after it, so
		/// it draws on top until it is faded out and hidden.
		/// </summary>
		protected RxRUWebView _WebView;
		protected YoutubeWebView _WebHeader;
		protected YoutubeWebView _LoadingView;
		protected AbsoluteLayout _Layout;

		/// <summary>
		/// Submit and Next share one grid cell and start hidden. The answer callbacks decide which
		/// of the two becomes visible.
		/// </summary>
		RxImageButton SubmitBtn;
		RxImageButton NextBtn;
		RxImageButton CancelBtn;

		/// <summary>
		/// True while an answer callback is being handled. OnEndTime ignores time-up while it is
		/// set.
		/// </summary>
		bool _IsBusy;
		/// <summary>
		/// Each of these guards one command or navigation method against running again while a
		/// previous run is still awaiting.
		/// </summary>
		bool _IsSubmiting;
		bool _IsCanceling;
		bool _IsNexting;
		bool _IsReturning;
		bool _IsGoingBack;
		/// <summary>
		/// Becomes true after the loading view's first load finishes. From then on, Set fades the
		/// loading view back in each time it reloads.
		/// </summary>
		bool _IsSet;

		/// <summary>
		/// Builds the page for one task and wires the two webviews so that the loading screen
		/// drives the content load.
		/// </summary>
		public RxWMTaskPage (WMUserTask pTask)
		{
			NavigationPage.SetHasNavigationBar (this, false);
  			mThis = this;

			// Example: if the last clear was 26 hours ago, TotalDays is about 1.08, so the caches
			// are cleared and the timestamp resets.
			if ((DateTime.Now - _LastClearWebCache).TotalDays > 1) { 
				RxRUWebView.ClearCaches (); 
				_LastClearWebCache = DateTime.Now;
			}

			// With a null task the method returns before Create, so no views or callbacks are set
			// up.
			if (pTask == null)
				return;

			mTask = pTask;
			_URLStr = pTask.Task.Url;

			Uri lURI = new Uri (_URLStr);
			String strMaand = "http://" + lURI.Host + "/";
			int idx = _URLStr.LastIndexOf ('/');
			if (idx != -1)
				strMaand = _URLStr.Substring (0, idx + 1);

			// Create must run before the next lines, because it constructs _WebView.
			this.Create (Preferences.ScreenWidth, Preferences.ScreenHeight);

			Console.WriteLine ("URI:" + strMaand + " is base of " + _URLStr);
			_WebView._BaseURLStr = strMaand;
			_WebView._HostURLStr = lURI.Host;

			// Register callbacks for java script functions in webview
			RegisterCallbacks (); 

			// Ready the webview for use with the converted content
			this._LoadingView.LoadFinished += (sender, e) => {
				_IsSet = true;
				String tmpStr = "?cclear=" + DateTime.Now.TimeOfDay.TotalSeconds;
				this._WebView.Load(_URLStr , _URLStr + tmpStr);
				Console.WriteLine("RxWMTaskPage. _LoadingView.LoadFinished : Setting content webview :" + _URLStr);
			};

			// On success the question is injected before the content is shown, and the loading
			// view then fades out over one second. On failure an error is shown and the page is
			// popped.
			_WebView._LoadFinished = async (pFlag) => {
				if(pFlag == true)
				{
					Console.WriteLine("RxWMTaskPage._WebView._LoadFinished: webview");
					await InjectTaskIntoWebview ();
					this._WebView.IsVisible = true;
					await _LoadingView.FadeTo(0, 1000);
					this._LoadingView.IsVisible = false;
				}
				else
				{
					DialogService.ShowError("fout tijdens laden van pagina, probeer het later nog eens.");
					this.GoBack();
				}
			};

			// Forwards load progress to the loading page's Loading function. Above 0.99 it reveals
			// the content and animates the loading view out, which the LoadFinished handler may
			// also do.
			_WebView._LoadProgess = async (pProgress) => 
			{
				if(_LoadingView != null)
				{
					_LoadingView.InjectJavaScript ("Loading(" + pProgress + ");");

					if(pProgress > 0.99)
					{
						_WebView.IsVisible = true;
						_LoadingView.InjectJavaScript ("AnimateOut(1500);");
						await _LoadingView.FadeTo(0, 2000);
						_LoadingView.IsVisible = false;
					}
				}
			};
		}

		/// <summary>
		/// True from construction until InternalReturn completes.
		/// </summary>
		public static bool IsOpen
		{
			get { return mThis != null; }
		}

		/// <summary>
		/// Pops the open page, if there is one. It returns true in every case, including when
		/// InternalReturn declines because a return is already running.
		/// </summary>
		public static async  Task<bool> Close()
		{
			if (mThis != null) 
				await mThis.InternalReturn ();
			return true;
		}

		/// <summary>
		/// Loads the loading-screen HTML into _LoadingView, whose LoadFinished handler then starts
		/// the content load.
		/// </summary>
		public void LoadHTML(String pHTMLStr)
		{
			HtmlWebViewSource lURL = _LoadingView.Source as HtmlWebViewSource;
			// When the loading view already holds this exact HTML, the content load is started
			// directly, without the cache-busting suffix.
			if (lURL != null && lURL.Html == pHTMLStr) {
				Console.WriteLine ("HTML is loaded already");
				_WebView.Load (_URLStr, _URLStr);
			} else {
				// The base URL comes from the platform's IBaseUrl service, so relative references
				// in the HTML resolve against it.
				String lBaseURL = DependencyService.Get<IBaseUrl> ().Get ();
				// Math.Min keeps the log preview within short strings; a 4-character string logs
				// all 4 characters.
				Console.WriteLine("RxWMTaskPage:_LoadingView.LoadContent:" + pHTMLStr.Length + " bytes, [" + pHTMLStr.Substring(0 , Math.Min(pHTMLStr.Length, 10)) + "]");
				_LoadingView.LoadContent (pHTMLStr, lBaseURL, true);
			}
		}

		/// <summary>
		/// Builds the header, the webviews, the three buttons and their commands, and a phone or
		/// tablet layout, and then sets that layout as Content.
		/// </summary>
		public void Create(double pWidth , double pHeight)
		{
			_TopBalkHeight = 0;
			double lWidth = Preferences._DesktopPageWidth;
			double lHeight = ModelSettings.ScaleY(542);

			double lSideWidth = pHeight - _TopBalkHeight;

			// The content webview receives the desktop page width and a scaled height of 542.
			_WebView = new RxRUWebView (string.Empty , string.Empty , lWidth , lHeight) {HorizontalOptions = LayoutOptions.Fill , VerticalOptions = LayoutOptions.Fill };
			_LoadingView = new YoutubeWebView (){HorizontalOptions = LayoutOptions.Fill , VerticalOptions = LayoutOptions.Fill};

			// Phone and tablet use different header types. Both get an end time from the task, or
			// five minutes from now when there is no task, with OnEndTime as the callback.
			if (Preferences.IsPhone) {
				MobileWMHeader h = new MobileWMHeader () {Padding = new Thickness (0, 0), RowSpacing = 0, ColumnSpacing = 0, Subtitle = Strings.WMHeaderTitle, Title = string.Empty};
				h.SetEndTime (mTask != null ? mTask.GetRealEndTime () : DateTime.Now.AddMinutes (5), OnEndTime);
				HeaderGrid = h;
			} else {
				WMHeader h = new WMHeader () {Padding = new Thickness (0, 0), RowSpacing = 0, ColumnSpacing = 0, Subtitle = Strings.WMHeaderTitle, Title = string.Empty};
				h.SetEndTime (mTask != null ? mTask.GetRealEndTime () : DateTime.Now.AddMinutes (5), OnEndTime);
				HeaderGrid = h;
			}

			// Cancel asks for confirmation and pops the page only if the user agrees. _IsCanceling
			// is cleared inside the confirm callback, so repeat taps are ignored until the user
			// has answered.
			Command cancelCommand = new Command (o => {
				if(_IsCanceling == true)
					return;
				
				_IsCanceling = true;
				ScreensaverPage.Block();

				// The colon is escaped because TimeSpan custom formats require literal characters
				// to be escaped. The task's end time 14:30 is shown as "14:30".
				string lVraag = String.Format (Strings.WMCancelConfirm, mTask.GetRealEndTime ().TimeOfDay.ToString ("hh\\:mm"));
				DialogService.Confirm (Strings.WMTitle, lVraag, async (pConfirm) => 
					{
						if(pConfirm)
							await this.InternalReturn();
						_IsCanceling = false;
					});
				ScreensaverPage.Unblock();
			});

			// Submit stamps the submit time, hides itself, and sends the answer. It shows the
			// button again only on failure. When there is no internet, nothing is sent and the
			// button stays as it was.
			Command submitCommand = new Command (async (o) => {
				if (_IsSubmiting == true) 
					return;

				_IsSubmiting = true;
				ScreensaverPage.Block();

				if (ModelSettings.HasInternet == true) {
					mTask.TmpTimeTaskSubmit = DateTime.Now;

					SubmitBtn.IsVisible = false;

					DialogService.ShowLoading (string.Empty);
					// A non-null result from SendAnswer counts as stored. Only then is the task
					// marked completed and saved.
					if (await WMQuestionService.Instance.SendAnswer (mTask) != null) {
						mTask.SetCompleted (true, DateTime.Now);
						await WMService.Instance.UpdateUserTask (mTask);

						// Refreshes the task list, if one exists, so it shows the completion.
						if(TaskView.Instance != null)
							TaskView.Instance.Refresh(false);

						DialogService.HideLoading ();
						// The page is popped before the confirmation alert is shown.
						await this.InternalReturn ();
						DialogService.Alert (Strings.WMTitle, Strings.WMSentCompleted);
					} else {
						// Not stored: the task stays open, so the answer can be sent again.
						DialogService.HideLoading ();
						SubmitBtn.IsVisible = true;
						DialogService.ShowError (Strings.ErrorAndTryAgain);
					}
				} else {
					DialogService.ShowError (Strings.NoInternetConnection);
				}
				
				_IsSubmiting = false;
				ScreensaverPage.Unblock();
			});

			// Next sends the current sub-task's answer and, on success, reloads the page through
			// Set using mTask.Task.Url as it stands after UpdateUserTask. It hides both buttons so
			// that only the next answer callback shows one again.
			Command nextCommand = new Command (async (o) => {
				if (_IsNexting == true) 
					return;

				_IsNexting = true;
				ScreensaverPage.Block();
				if (ModelSettings.HasInternet == true && mTask != null) {
					if (await WMQuestionService.Instance.SendAnswer (mTask) != null) {
						mTask.SetCompleted (true, DateTime.Now);
						await WMService.Instance.UpdateUserTask (mTask);

						if (mTask.Task != null)
							this.Set (mTask.Task.Url, Preferences.LoadingScreenHTML);
						if(NextBtn != null){
							NextBtn.IsVisible = false;
						}
						if(SubmitBtn != null){
							SubmitBtn.IsVisible = false;
						}
					} else {
						// Not stored: the task stays open, so the answer can be sent again.
						DialogService.ShowError (Strings.ErrorAndTryAgain);
					}
				} else {
					DialogService.ShowError (Strings.NoInternetConnection);
				}
				_IsNexting = false;
				ScreensaverPage.Unblock();
			});

			// Phone layout: a header row, a star content row shared by both webviews, and a bottom
			// button bar.
			Grid tmpGrid;
			Grid lDesktopGrid;
			if (Preferences.IsPhone) {
				CancelBtn = new RxImageButton () { 
					Padding = Preferences._PaddingSmall,
					BackgroundColor = RxColors.MOBILE_TAB_COLOR,
					BorderWidth = 0, 
					BorderRadius = 0, 
					Text = Strings.WMCancel, 
					TextColor = RxColors.HEADER_TEXT_COLOR, 
					FontFamily = "DIN-Regular", 
					FontSize = RxFonts.FontsizeM, 
					HorizontalTextAlignment = TextAlignment.Center, 
					VerticalTextAlignment = TextAlignment.End,
					IconSource = RxImageSource.FromFile ("HdrBtnBack"), IconHeightRequest = ModelSettings.ScaleUniform (50), 
					IconWidthRequest = ModelSettings.ScaleUniform (50),
					IconOrientation = XLabs.Enums.ImageOrientation.ImageOnTop, 
					HorizontalOptions = LayoutOptions.Fill,
					VerticalOptions = LayoutOptions.Fill,
					Command = cancelCommand,
				};
				CancelBtn.Label.VerticalOptions = LayoutOptions.End;
				CancelBtn.Label.HorizontalOptions = LayoutOptions.Center;

				SubmitBtn = new RxImageButton () { 
					Padding = Preferences._PaddingSmall,
					BackgroundColor = RxColors.MOBILE_TAB_COLOR,
					BorderWidth = 0, 
					BorderRadius = 0, 
					Text = Strings.WMSubmit, 
					TextColor = RxColors.HEADER_TEXT_COLOR, 
					FontFamily = "DIN-Regular", 
					FontSize = RxFonts.FontsizeM, 
					HorizontalTextAlignment = TextAlignment.Center, 
					VerticalTextAlignment = TextAlignment.End,
					IconSource = RxImageSource.FromFile ("HdrBtnNext"), IconHeightRequest = ModelSettings.ScaleUniform (50), 
					IconWidthRequest = ModelSettings.ScaleUniform (50),
					IconOrientation = XLabs.Enums.ImageOrientation.ImageOnTop, 
					HorizontalOptions = LayoutOptions.Fill,
					VerticalOptions = LayoutOptions.Fill,
					IsVisible = false,
					Command = submitCommand
				};
				SubmitBtn.Label.VerticalOptions = LayoutOptions.End;
				SubmitBtn.Label.HorizontalOptions = LayoutOptions.Center;

				NextBtn = new RxImageButton () { 
					Padding = Preferences._PaddingSmall,
					BackgroundColor = RxColors.MOBILE_TAB_COLOR,
					BorderWidth = 0, 
					BorderRadius = 0, 
					Text = Strings.NEXT, 
					TextColor = RxColors.HEADER_TEXT_COLOR, 
					FontFamily = "DIN-Regular", 
					FontSize = RxFonts.FontsizeM, 
					HorizontalTextAlignment = TextAlignment.Center, 
					VerticalTextAlignment = TextAlignment.End,
					IconSource = RxImageSource.FromFile ("HdrBtnNext"), IconHeightRequest = ModelSettings.ScaleUniform (50),
					IconWidthRequest = ModelSettings.ScaleUniform (50),
					IconOrientation = XLabs.Enums.ImageOrientation.ImageOnTop, 
					HorizontalOptions = LayoutOptions.Fill,
					VerticalOptions = LayoutOptions.Fill,
					IsVisible = false,
					Command = nextCommand
				};
				NextBtn.Label.VerticalOptions = LayoutOptions.End;
				NextBtn.Label.HorizontalOptions = LayoutOptions.Center;


				// The button bar has two equal star columns: Cancel on the left, and Submit and
				// Next stacked on the right. Its background is the header colour darkened by 0.05
				// luminosity.
				tmpGrid = new Grid ();
				tmpGrid.BackgroundColor = RxColors.HEADER_BKG_COLOR.AddLuminosity (-0.05);
				tmpGrid.Padding = new Thickness (0 , 0);
				tmpGrid.HeightRequest = Preferences._MobileHeaderHeight;
				tmpGrid.HorizontalOptions = LayoutOptions.Fill;
				tmpGrid.VerticalOptions = LayoutOptions.End;
				tmpGrid.RowSpacing = 0;
				tmpGrid.ColumnSpacing = 1;
				tmpGrid.RowDefinitions.Add (new RowDefinition {Height = new GridLength (1.0, GridUnitType.Auto)});
				tmpGrid.ColumnDefinitions.Add (new ColumnDefinition{Width = new GridLength (1.0, GridUnitType.Star)});
				tmpGrid.ColumnDefinitions.Add (new ColumnDefinition{Width = new GridLength (1.0, GridUnitType.Star)});
				Grid lHdrBtnGrid = tmpGrid;

				tmpGrid = new Grid();
				tmpGrid.RowSpacing = 0; tmpGrid.ColumnSpacing = 0;
				tmpGrid.BackgroundColor = RxColors.DESKTOP_BKG_COLOR;
				tmpGrid.HorizontalOptions = LayoutOptions.Fill;
				tmpGrid.VerticalOptions = LayoutOptions.Fill;

				tmpGrid.RowDefinitions.Add (new RowDefinition{Height = new GridLength (Preferences._MobileHeaderHeight, GridUnitType.Absolute)});
				tmpGrid.RowDefinitions.Add (new RowDefinition{Height = new GridLength (1, GridUnitType.Star)});
				tmpGrid.RowDefinitions.Add (new RowDefinition{Height = new GridLength (Preferences._MobileTabHeight, GridUnitType.Absolute)});
				tmpGrid.ColumnDefinitions.Add (new ColumnDefinition{Width =  new GridLength (1, GridUnitType.Star)});

				lDesktopGrid = tmpGrid;

				lHdrBtnGrid.Children.Add (CancelBtn, 0, 0);
				lHdrBtnGrid.Children.Add (SubmitBtn, 1, 0);
				// Next sits in the same cell as Submit. The answer callbacks keep at most one of
				// them visible.
				lHdrBtnGrid.Children.Add (NextBtn, 1, 0);

				lDesktopGrid.Children.Add (HeaderGrid, 0, 0);
				lDesktopGrid.Children.Add (_WebView, 0, 1);
				// Added after _WebView, so the loading view covers the content in the same cell.
				lDesktopGrid.Children.Add (_LoadingView, 0, 1);

				lDesktopGrid.Children.Add (lHdrBtnGrid, 0, 2);


			} else {
				CancelBtn = new RxImageButton () { 
					TranslationY = ModelSettings.ScaleY (0),
					BackgroundColor = RxColors.MENUBUTTON2_BKG_COLOR,
					Text = Strings.WMCancel,
					TextColor = RxColors.MENUBUTTON2_TEXT_COLOR,
					IconOrientation = XLabs.Enums.ImageOrientation.ImageToLeft,
					FontFamily = "DIN-Medium",
					FontSize = RxFonts.FontsizeBtnM, 
					BorderColor = RxColors.MENUBUTTON2_BORDER_COLOR,
					BorderWidth = 2,
					BorderRadius= (int)(ModelSettings.ScaleUniform(55)/2),
					WidthRequest = ModelSettings.ScaleUniform(223) * 1.35,
					HeightRequest = ModelSettings.ScaleUniform(55),
					IconWidthRequest = ModelSettings.ScaleUniform(50),
					IconHeightRequest = ModelSettings.ScaleUniform(50),
					IconSource = RxImageSource.FromFile ("icPrevious.png"),
					HorizontalOptions = LayoutOptions.Start,
					VerticalOptions = LayoutOptions.Center,
					Command = cancelCommand,
				};

				SubmitBtn = new RxImageButton () { 
					TranslationY = ModelSettings.ScaleY (0),
					BackgroundColor = RxColors.MENUBUTTON2_BKG_COLOR,
					Text = Strings.WMSubmit, 
					TextColor = RxColors.MENUBUTTON2_TEXT_COLOR,
					FontFamily = "DIN-Medium",
					FontSize = RxFonts.FontsizeBtnM, 
					BorderColor = RxColors.MENUBUTTON2_BORDER_COLOR,
					BorderWidth = 2,
					BorderRadius= (int)(ModelSettings.ScaleUniform(55)/2),
					WidthRequest = ModelSettings.ScaleUniform(223),
					HeightRequest = ModelSettings.ScaleUniform(55),
					IconWidthRequest = ModelSettings.ScaleUniform(50),
					IconHeightRequest = ModelSettings.ScaleUniform(50),
					IconSource = RxImageSource.FromFile ("icNext.png"),
					IconOrientation = XLabs.Enums.ImageOrientation.ImageToRight,
					HorizontalOptions = LayoutOptions.End,
					VerticalOptions = LayoutOptions.Center,
					IsVisible = false,
					Command = submitCommand
				};

				NextBtn = new RxImageButton () { 
					TranslationY = ModelSettings.ScaleY (0),
					BackgroundColor = RxColors.MENUBUTTON2_BKG_COLOR,
					Text = Strings.NEXT, 
					TextColor = RxColors.MENUBUTTON2_TEXT_COLOR,
					FontFamily = "DIN-Medium",
					FontSize = RxFonts.FontsizeBtnM, 
					BorderColor = RxColors.MENUBUTTON2_BORDER_COLOR,
					BorderWidth = 2,
					BorderRadius= (int)(ModelSettings.ScaleUniform(55)/2),
					WidthRequest = ModelSettings.ScaleUniform(223),
					HeightRequest = ModelSettings.ScaleUniform(55),
					IconWidthRequest = ModelSettings.ScaleUniform(50),
					IconHeightRequest = ModelSettings.ScaleUniform(50),
					IconSource = RxImageSource.FromFile ("icNext.png"),
					IconOrientation = XLabs.Enums.ImageOrientation.ImageToRight,
					HorizontalOptions = LayoutOptions.End,
					VerticalOptions = LayoutOptions.Center,
					IsVisible = false,
					Command = nextCommand
				};

				// Tablet layout: the rows use star weights 20:542:80, so the content row gets
				// 542/642, about 84 percent, of the height. The scale factor applies to all three
				// weights alike. The columns centre the content between two half side margins.
				tmpGrid = new Grid();
				tmpGrid.RowSpacing = 0; tmpGrid.ColumnSpacing = 0;
				tmpGrid.HorizontalOptions = LayoutOptions.Fill;
				tmpGrid.VerticalOptions = LayoutOptions.Fill;
				tmpGrid.RowDefinitions.Add (new RowDefinition{Height = new GridLength (ModelSettings.ScaleY(20), GridUnitType.Star)});
				tmpGrid.RowDefinitions.Add (new RowDefinition{Height = new GridLength (ModelSettings.ScaleY(542), GridUnitType.Star)});
				tmpGrid.RowDefinitions.Add (new RowDefinition{Height = new GridLength (ModelSettings.ScaleY(80), GridUnitType.Star)});
				tmpGrid.ColumnDefinitions.Add (new ColumnDefinition{Width = new GridLength (Preferences._DesktopSideWidth / 2, GridUnitType.Star)});
				tmpGrid.ColumnDefinitions.Add (new ColumnDefinition{Width = new GridLength (Preferences._DesktopPageWidth + Preferences._DesktopSideWidth, GridUnitType.Star)});
				tmpGrid.ColumnDefinitions.Add (new ColumnDefinition{Width = new GridLength (Preferences._DesktopSideWidth / 2, GridUnitType.Star)});

				Grid lDesktopSubGrid = tmpGrid;
				lDesktopSubGrid.Children.Add (_WebView, 1, 1);
				lDesktopSubGrid.Children.Add (_LoadingView, 1, 1);

				// Cancel is aligned to the start and Submit and Next to the end, all in the same
				// bottom cell.
				lDesktopSubGrid.Children.Add (CancelBtn, 1, 2);
				lDesktopSubGrid.Children.Add (SubmitBtn, 1, 2);
				lDesktopSubGrid.Children.Add (NextBtn, 1, 2);
			
				// The outer grid splits the height 126:642 between the header and the content
				// sub-grid.
				tmpGrid = new Grid();
				tmpGrid.RowSpacing = 0; tmpGrid.ColumnSpacing = 0;
				tmpGrid.BackgroundColor = RxColors.DESKTOP_BKG_COLOR;
				tmpGrid.HorizontalOptions = LayoutOptions.Fill;
				tmpGrid.VerticalOptions = LayoutOptions.Fill;
				tmpGrid.RowDefinitions.Add (new RowDefinition{Height = new GridLength (ModelSettings.ScaleY(126), GridUnitType.Star)});
				tmpGrid.RowDefinitions.Add (new RowDefinition{Height = new GridLength (ModelSettings.ScaleY(642 ), GridUnitType.Star)});
				tmpGrid.ColumnDefinitions.Add (new ColumnDefinition{Width = new GridLength (ModelSettings.ScaleX(1024), GridUnitType.Star)});

				lDesktopGrid = tmpGrid;

				lDesktopGrid.Children.Add (HeaderGrid, 0, 0);
				lDesktopGrid.Children.Add (lDesktopSubGrid, 0, 1);
			}

			Content = lDesktopGrid; 
		}

		/// <summary>
		/// Pops the top page of this page's navigation stack, if the stack is not empty, and clears
		/// mThis so that IsOpen becomes false. A call made while another is still running returns
		/// false at once.
		/// </summary>
		public async Task<bool> InternalReturn()
		{
			if (_IsReturning == true)
				return false;

			_IsReturning = true;
			if (this.Navigation.NavigationStack.Count > 0){
				await this.Navigation.PopAsync ();
			}

			mThis = null;
			_IsReturning = false;
			return true;
		}

		/// <summary>
		/// Pops the page on a load error or on the page's Back button. Unlike InternalReturn, it
		/// does not check the stack count and leaves mThis set.
		/// </summary>
		public async void GoBack()
		{
			if (_IsGoingBack == true)
				return;

			_IsGoingBack = true;
			await this.Navigation.PopAsync ();
			_IsGoingBack = false;
		}

		/// <summary>
		/// Makes the loading view visible again and fades it to full opacity over one second.
		/// Because the method is async void, callers do not wait for the fade.
		/// </summary>
		public async void ShowLoading()
		{
			Console.WriteLine ("RxKrantPageView.ShowLoading");
			_LoadingView.IsVisible = true;
			await _LoadingView.FadeTo(1, 1000);
		}

		/// <summary>
		/// Stores the URL and loading HTML and starts the two-stage load. On later calls, after the
		/// first load, the hidden loading view is faded back in over the old content.
		/// </summary>
		public void Set(String pURLStr, String pHTMLStr)
		{
			Console.WriteLine("RxArticlePage:Set:" + pURLStr  + ":" + _IsSet);
			_URLStr = pURLStr;
			_HTMLStr = pHTMLStr;

			LoadHTML(_HTMLStr);
			if (_IsSet == true) {
				ShowLoading ();
			}
		}

		public void LoadHeader()
		{
		}

		/// <summary>
		/// Each appearance restarts the load and resets the timing fields. DateTime.MinValue marks
		/// "not yet", which the answer callbacks test against MinValue plus one year.
		/// </summary>
		protected override void OnAppearing()
		{
			base.OnAppearing ();
			Set (_URLStr, Preferences.LoadingScreenHTML);

			if (mTask != null) {
				mTask.TmpTimeTaskStart = DateTime.Now;
				mTask.TmpTimeTaskFirstAnswered = DateTime.MinValue;
				mTask.TmpTimeTaskLastAnswered = DateTime.MinValue;
				mTask.TmpTimeTaskSubmit = DateTime.MinValue;
			}
		}

		/// <summary>
		/// Detaches OnEndTime from the header when the page leaves the screen.
		/// </summary>
		protected override void OnDisappearing()
		{
			base.OnDisappearing ();

			if (Preferences.IsPhone) {
				MobileWMHeader h = HeaderGrid as MobileWMHeader;
				if(h != null)
					h.DisposeEndTime (OnEndTime);
			} else {
				WMHeader h = HeaderGrid as WMHeader;
				if(h != null)
					h.DisposeEndTime (OnEndTime);
			}
		}


		/// <summary>
		/// Handles the header's time-up event. It does nothing while an answer is being processed;
		/// otherwise it detaches itself on the main thread and pops the page.
		/// </summary>
		public void OnEndTime(object sender, EventArgs e)
		{   
			if (_IsBusy == false) {
				Device.BeginInvokeOnMainThread (async () => {
					// Time is up, return to previous page
					if (Preferences.IsPhone) {
						MobileWMHeader h = HeaderGrid as MobileWMHeader;
						if(h != null)
							h.DisposeEndTime (OnEndTime);
					} else {
						WMHeader h = HeaderGrid as WMHeader;
						if(h != null)
							h.DisposeEndTime (OnEndTime);
					}

					await this.InternalReturn ();
				});
			}
		}
		/// <summary>
		/// Takes a photo and stores it through MomentService. It returns the stored result, or an
		/// empty string when no photo is taken or an exception occurs before the save returns. The
		/// screensaver stays blocked for the whole call.
		/// </summary>
		async Task<String> TaskTakePicture()
		{
			String lResult = string.Empty;
			ScreensaverPage.Block();

			try
			{
				var mediaPicker = new RxMediaPicker();
				var photo = await mediaPicker.TakePicture(false);

				if (photo != null) {
					Console.WriteLine("SelectPicture: selected :"+photo.Path +" , " + photo.Path + ":, stream size:" + photo.GetStream().Length);
					String fileNameStr = System.IO.Path.GetFileName (photo.Path);

					System.IO.Stream lStream = photo.GetStream ();
					DialogService.ShowLoading (Strings.SavingPhotos);
					Console.WriteLine ("Sending stream:" + lStream.Length + ", pos:"+ lStream.Position);
					// Rewinds the stream so the save reads the photo from its first byte.
					lStream.Position = 0;
					lResult = await MomentService.Instance.SaveBlobCache (lStream);

					DialogService.HideLoading ();
				}
			}
			catch (Exception){
				// The loading dialog is hidden here too, because the exception may have come after
				// ShowLoading.
				DialogService.HideLoading ();
				DialogService.Alert (Strings.MomentSelectAPhoto, Strings.ErrorAndTryAgain); 
			}
			ScreensaverPage.Unblock();
			return lResult;
		}

		/// <summary>
		/// Chooses the task's question and passes it to the loaded page through JavaScript calls.
		/// It must run after _WebView has finished loading. Each type test is a separate
		/// case-insensitive if, so "MC" matches "mc". A type not listed gets nothing except the
		/// group progress.
		/// </summary>
		public async Task<bool> InjectTaskIntoWebview()
		{
			WMQuestion lQuestion = null;

			if (this.mTask != null && this.mTask.Task != null) {
				// Group tasks always load the question named on mTask.Task. Other tasks use the
				// question already stored on mTask, then the one on mTask.Task, and otherwise pick
				// one at random.
				if (mTask.IsGroupTask == true) {
					lQuestion = await WMQuestionService.Instance.Load (mTask.Task.WMQuestionId, false);
				} else {
					if (String.IsNullOrEmpty (this.mTask.WMQuestionId) == true) {
						if (String.IsNullOrEmpty (mTask.Task.WMQuestionId) == true) {
							List<WMQuestion> lQuestionList = await  WMQuestionService.Instance.LoadByType (mTask.Task.Type, false);
							if (lQuestionList.Count > 0) {
								// The upper bound of Random.Next is exclusive, so with 3 questions
								// the index is 0, 1 or 2. The chosen id is stored on mTask, and
								// Find then looks it up. When the list is empty, no id is stored
								// and lQuestion may be null.
								int lIndex = RxUtils.Random.Next (0, lQuestionList.Count);
								mTask.WMQuestionId = lQuestionList [lIndex].Id;
							}
							lQuestion = WMQuestionService.Instance.Find (mTask.Task.Type, mTask.WMQuestionId);
						} else {
							mTask.WMQuestionId = mTask.Task.WMQuestionId;
							lQuestion = await WMQuestionService.Instance.Load (mTask.WMQuestionId, false);
						}
					} else {
						lQuestion = await WMQuestionService.Instance.Load (mTask.WMQuestionId, false);
					}
				}

				String lTmpStr = String.Empty;
				String lAntwoordStr = String.Empty;
				String lFilterStr = String.Empty;
				String lJavaScript = string.Empty;

				if (lQuestion != null) {
					lTmpStr = lQuestion.Question;
					lAntwoordStr = lQuestion.Answer;
					// Answer1 acts as an input filter for the open types. If Answer1 is "Number",
					// the lower-cased text contains "number" and the numeric keyboard is used.
					lFilterStr = lQuestion.Answer1 != null ? lQuestion.Answer1 : string.Empty;
				}

				if (string.Compare (mTask.Task.Type, "open", true) == 0) {
					if (lQuestion != null)
						lTmpStr = lQuestion.Question;
					else
						lTmpStr = "Lege open vraag";
					lJavaScript = "SetVraag(" + JsString(lTmpStr) + ")";
					_WebView.InjectJavaScript(lJavaScript);

					// Set the type of keyboard
					if(lFilterStr.ToLower().Contains("number")){
						lJavaScript = "SetNumberInput(" + JsString(lAntwoordStr) + ")";
						_WebView.InjectJavaScript(lJavaScript);
					}else{
						lJavaScript = "SetTextInput(" + JsString(lAntwoordStr) + ")";
						_WebView.InjectJavaScript(lJavaScript);
					}

				}
				if (string.Compare (mTask.Task.Type, "opencompare", true) == 0) {
					if (lQuestion != null)
					{
						lTmpStr = lQuestion.Question;
						// Stores the expected answer so that the OnAnswered callback can compare
						// it with the typed answer.
						mTask.TmpCompareAnswer = lQuestion.Answer;
					}
					else
						lTmpStr = "Lege open vraag";
					lJavaScript = "SetVraag(" + JsString(lTmpStr) + ")";
					_WebView.InjectJavaScript(lJavaScript);

					// Set the type of keyboard
					if(lFilterStr.ToLower().Contains("number")){
						lJavaScript = "SetNumberInput(" + JsString(lAntwoordStr) + ")";
						_WebView.InjectJavaScript(lJavaScript);
					}else{
						lJavaScript = "SetTextInput(" + JsString(lAntwoordStr) + ")";
						_WebView.InjectJavaScript(lJavaScript);
					}
				}
				if (string.Compare (mTask.Task.Type, "mc", true) == 0) {
					lJavaScript = "SetVraag(" + JsString(lTmpStr) + ")";
					_WebView.InjectJavaScript(lJavaScript);
					// The answer text is passed Base64-encoded inside single quotes, so quotes or
					// markup in it cannot break the call.
					lJavaScript = "SetAntwoord('" + RxConversion.Base64Encode(lAntwoordStr) + "')";
					_WebView.InjectJavaScript(lJavaScript);
				}
				if (string.Compare (mTask.Task.Type, "mc2", true) == 0) {
					// Builds up to four option divs, A to D, each carrying whether that option
					// equals Answer, ignoring case. For example, Answer1 "Paris" and Answer
					// "paris" give SetAnswered('A',true). ToLower turns C#'s "True" into the
					// JavaScript literal.
					if (lQuestion != null) {
						lAntwoordStr = string.Empty;
						bool lCorrect = false;

						if (string.IsNullOrEmpty (lQuestion.Answer1) == false) {
							lCorrect = string.Compare (lQuestion.Answer1, lQuestion.Answer, true) == 0;
							lAntwoordStr += "<div id='A' onClick = \"SetAnswered('A'," + lCorrect.ToString().ToLower() + ")\"><span> &#9398; " + lQuestion.Answer1 + "</span></div><br>";
						}

						if (string.IsNullOrEmpty (lQuestion.Answer2) == false) {
							lCorrect = string.Compare (lQuestion.Answer2, lQuestion.Answer, true) == 0;
							lAntwoordStr += "<div id='B' onClick = \"SetAnswered('B'," + lCorrect.ToString().ToLower() + ")\"><span> &#9399; " + lQuestion.Answer2 + "</span></div><br>";
						}

						if (string.IsNullOrEmpty (lQuestion.Answer3) == false) {
							lCorrect = string.Compare (lQuestion.Answer3, lQuestion.Answer, true) == 0;
							lAntwoordStr += "<div id='C' onClick = \"SetAnswered('C'," + lCorrect.ToString().ToLower() + ")\"><span> &#9400; " + lQuestion.Answer3 + "</span></div><br>";
						}

						if (string.IsNullOrEmpty (lQuestion.Answer4) == false) {
							lCorrect = string.Compare (lQuestion.Answer4, lQuestion.Answer, true) == 0;
							lAntwoordStr += "<div id='D' onClick = \"SetAnswered('D'," + lCorrect.ToString().ToLower() + ")\"><span> &#9401; " + lQuestion.Answer4 + "</span></div><br>";
						}
					}

					lJavaScript = "SetVraag(" + JsString(lTmpStr) + ")";
					_WebView.InjectJavaScript(lJavaScript);

					lJavaScript = "SetAntwoord('" + RxConversion.Base64Encode(lAntwoordStr) + "')";
					_WebView.InjectJavaScript(lJavaScript);
				}
				if (string.Compare (mTask.Task.Type, "image", true) == 0) {
					lJavaScript = "SetVraag(" + JsString(lTmpStr) + ")";
					_WebView.InjectJavaScript(lJavaScript);

					if (lQuestion != null) {
					lJavaScript = "SetImage(" + JsString(lQuestion.Image) + ")";
					_WebView.InjectJavaScript(lJavaScript);
					// These answer values are inserted as raw JavaScript rather than through
					// JsString, so they must already be valid literals, such as numbers.
					if(String.IsNullOrEmpty(lQuestion.Answer) == false) { lJavaScript = "SetAntwoordCorrect(" + lQuestion.Answer + ")"; _WebView.InjectJavaScript(lJavaScript);}
					if(String.IsNullOrEmpty(lQuestion.Answer1) == false) {lJavaScript = "SetAntwoord1(" + lQuestion.Answer1 + ")"; _WebView.InjectJavaScript(lJavaScript);}
					if(String.IsNullOrEmpty(lQuestion.Answer2) == false) {lJavaScript = "SetAntwoord2(" + lQuestion.Answer2 + ")"; _WebView.InjectJavaScript(lJavaScript);}
					if(String.IsNullOrEmpty(lQuestion.Answer3) == false) {lJavaScript = "SetAntwoord3(" + lQuestion.Answer3 + ")"; _WebView.InjectJavaScript(lJavaScript);}
					if(String.IsNullOrEmpty(lQuestion.Answer4) == false) {lJavaScript = "SetAntwoord4(" + lQuestion.Answer4 + ")"; _WebView.InjectJavaScript(lJavaScript);}
					}
				}
				if (string.Compare (mTask.Task.Type, "custom", true) == 0) {
					lJavaScript = "SetVraag('Custom vraag: ')";
					_WebView.InjectJavaScript(lJavaScript);
				}
				if (string.Compare (mTask.Task.Type, "scale", true) == 0) {
					lJavaScript = "SetVraag(" + JsString(lTmpStr) + ")";
					_WebView.InjectJavaScript(lJavaScript);

					if (lQuestion != null) {
						// The minimum and maximum come from Answer1 and Answer2 and are passed as
						// quoted strings.
						lJavaScript = "SetMinimum(" + JsString(lQuestion.Answer1) + ")";
						_WebView.InjectJavaScript(lJavaScript);
						lJavaScript = "SetMaximum(" + JsString(lQuestion.Answer2) + ")";
						_WebView.InjectJavaScript(lJavaScript);
					}
				}
				if (string.Compare (mTask.Task.Type, "foto", true) == 0) {

					// Photo tasks show the task description rather than the question text.
					lJavaScript = "SetVraag(" + JsString(mTask.Task.Description) + ")";
					_WebView.InjectJavaScript(lJavaScript);
				}

				if (mTask.IsGroupTask == true) {
					// For sub-task 2 of 5 this sends ShowProgress(2,5).
					lJavaScript = "ShowProgress(" + mTask.Progress + "," + mTask.SubTaskCount + ")";
					_WebView.InjectJavaScript (lJavaScript);
				}
			}
			return true;
		}

		/// <summary>
		/// JSON serialisation produces a quoted, escaped string literal that the JavaScript can use
		/// directly. For example, He said "hi" becomes "He said \"hi\"", and null becomes "".
		/// </summary>
		private static String JsString(String pValue)
		{
			return JsonConvert.SerializeObject(pValue ?? string.Empty);
		}

		/// <summary>
		/// Connects the JavaScript callbacks from the content page. It does nothing when _WebView
		/// was never created. The rxlog and slider callbacks only log.
		/// </summary>
		private void RegisterCallbacks()
		{
			if (this._WebView == null)
				return;

			_WebView.RegisterCallback ("rxlog", (pLog) => {
				Console.WriteLine(pLog);
			});

			_WebView.RegisterCallback ("SliderOnInit", (pStr) => {
				Console.WriteLine(pStr);
			});

			_WebView.RegisterCallback ("SliderOnSlide", (pStr) => {
				Console.WriteLine(pStr);
			});
			_WebView.RegisterCallback ("SliderOnSlideEnd", (pStr) => {
				Console.WriteLine(pStr);
			});
			// Maps the page's button commands to the audio recorder on the main thread. When
			// playback completes, StopPlayback is sent back to the page.
			_WebView.RegisterCallback ("ButtonPressed", (pStr) => {
				Device.BeginInvokeOnMainThread( () => {
					Console.WriteLine("ButtonPressed:" +  pStr);
					if(pStr == "StartRecording") {
						DependencyService.Get<RxAudioRecorder>().Start();
					}
					if(pStr == "StopRecording") {
						DependencyService.Get<RxAudioRecorder>().Stop();
					}
					if(pStr == "StartPlaying") {
						DependencyService.Get<RxAudioRecorder>().StartPlay((pCompleted) =>
							{
								if(_WebView != null){
									String javaScrFuncString = "StopPlayback()";
									_WebView.InjectJavaScript(javaScrFuncString);
								}
							});
					}
					if(pStr == "StopPlaying") {
						DependencyService.Get<RxAudioRecorder>().StopPlay();
					}
					if(pStr == "Back") {
						this.GoBack();
					}
				});
			});


			// Handles an answer that is not known to be correct. _IsBusy is set before
			// dispatching, so a time-up that arrives in the gap is ignored.
			_WebView.RegisterCallback ("OnAnswered", (pStr) => {
				_IsBusy = true;
				Device.BeginInvokeOnMainThread( async () => {
					// Records the first-answer time only while it still holds the MinValue set in
					// OnAppearing. The last-answer time is updated on every answer.
					if(mTask.TmpTimeTaskFirstAnswered < DateTime.MinValue.AddYears(1))
						mTask.TmpTimeTaskFirstAnswered = DateTime.Now;
					mTask.TmpTimeTaskLastAnswered = DateTime.Now;

					// For a group task, Submit appears on the last sub-task and Next on the
					// others; for a single task, Submit always appears.
					if(mTask.IsGroupTask){
						if(mTask.IsLastSubTask){
							if(SubmitBtn != null)
								SubmitBtn.IsVisible = true;
						}else{
							if(NextBtn != null)
								NextBtn.IsVisible = true;
						}
					}else{
						if(SubmitBtn != null)
							SubmitBtn.IsVisible = true;
					}

					// Open and scale answers always count as correct. Mc, image and custom count
					// as wrong here, because the page reports correct answers through
					// OnAnsweredCorrect.
					if(string.Compare(mTask.Task.Type , "open", true) == 0){
						mTask.TmpAnswer = pStr;
						mTask.TmpIsCorrect = true;
					}		

					if(string.Compare(mTask.Task.Type , "opencompare", true) == 0){
						mTask.TmpAnswer = pStr;
						// The check is exact and case-sensitive. With the expected answer "12", a
						// typed "12 " is marked wrong, and an empty answer is always wrong.
						mTask.TmpIsCorrect = String.IsNullOrEmpty(pStr) == false && string.Compare(pStr, mTask.TmpCompareAnswer) == 0;
					}		
					if(string.Compare(mTask.Task.Type , "mc", true) == 0){
						mTask.TmpAnswer = pStr;
						mTask.TmpIsCorrect = false;
					}		

					if(string.Compare(mTask.Task.Type , "image", true) == 0){
						mTask.TmpAnswer = pStr;
						mTask.TmpIsCorrect = false;
					}		

					if(string.Compare(mTask.Task.Type , "custom", true) == 0){
						mTask.TmpAnswer = pStr;
						mTask.TmpIsCorrect = false;
					}		

					if(string.Compare(mTask.Task.Type , "scale", true) == 0){
						mTask.TmpAnswer = pStr;
						mTask.TmpIsCorrect = true;
					}		

					// A photo answer is the stored picture result. If no photo is stored, Submit
					// is hidden again, since there is nothing to send.
					if (string.Compare (mTask.Task.Type, "foto", true) == 0) {
						mTask.TmpAnswer = await TaskTakePicture();
						if (!String.IsNullOrEmpty (mTask.TmpAnswer)) {
							mTask.TmpIsCorrect = true;
							String lJavaScript = "SetImage(" + JsString(mTask.TmpAnswer) + ")";
							_WebView.InjectJavaScript (lJavaScript);
							lJavaScript = "SetVraag(" + JsString(Strings.GamesRetryPlay) + ")";
							_WebView.InjectJavaScript (lJavaScript);
						} else {
							if (SubmitBtn != null) {
								SubmitBtn.IsVisible = false;
							}
						}
					}


					// A sound answer is the recorder's current file name. An empty name hides
					// Submit.
					if(string.Compare(mTask.Task.Type , "soundrec", true) == 0){
						mTask.TmpAnswer = DependencyService.Get<RxAudioRecorder>().GetFilename ();
						if (!String.IsNullOrEmpty (mTask.TmpAnswer)) {
							mTask.TmpIsCorrect = true;
						} else {
							if (SubmitBtn != null) {
								SubmitBtn.IsVisible = false;
							}
						}
					}			

					Console.WriteLine(pStr);
					// Refreshes the header's end time from the task; a null handler is passed
					// here.
					if (Preferences.IsPhone) {
						MobileWMHeader h = HeaderGrid as MobileWMHeader;
						if (h != null)
							h.SetEndTime (mTask.GetRealEndTime (), null);
					} else {
						WMHeader h = HeaderGrid as WMHeader;
						if (h != null)
							h.SetEndTime (mTask.GetRealEndTime (), null);
					}
					_IsBusy = false;
				});
			});

			// Same flow as OnAnswered, except that every type is marked correct and the header's
			// end time is not refreshed.
			_WebView.RegisterCallback ("OnAnsweredCorrect", (pStr) => {
				_IsBusy = true;
				Device.BeginInvokeOnMainThread( async () => {
					if(mTask.TmpTimeTaskFirstAnswered < DateTime.MinValue.AddYears(1))
						mTask.TmpTimeTaskFirstAnswered = DateTime.Now;
					mTask.TmpTimeTaskLastAnswered = DateTime.Now;

					if(mTask.IsGroupTask){
						if(mTask.IsLastSubTask){
							if(SubmitBtn != null)
								SubmitBtn.IsVisible = true;
						}else{
							if(NextBtn != null)
								NextBtn.IsVisible = true;
						}
					}else{
						if(SubmitBtn != null)
							SubmitBtn.IsVisible = true;
					}

					if(string.Compare(mTask.Task.Type , "open", true) == 0){
						mTask.TmpAnswer = pStr;
						mTask.TmpIsCorrect = true;
					}		
					if(string.Compare(mTask.Task.Type , "opencompare", true) == 0){
						mTask.TmpAnswer = pStr;
						mTask.TmpIsCorrect = true;
					}			
					if(string.Compare(mTask.Task.Type , "mc", true) == 0){
						mTask.TmpAnswer = pStr;
						mTask.TmpIsCorrect = true;
					}		

					if(string.Compare(mTask.Task.Type , "image", true) == 0){
						mTask.TmpAnswer = pStr;
						mTask.TmpIsCorrect = true;
					}		

					if(string.Compare(mTask.Task.Type , "custom", true) == 0){
						mTask.TmpAnswer = pStr;
						mTask.TmpIsCorrect = true;
					}		

					if(string.Compare(mTask.Task.Type , "scale", true) == 0){
						mTask.TmpAnswer = pStr;
						mTask.TmpIsCorrect = true;
					}		

					if (string.Compare (mTask.Task.Type, "foto", true) == 0) {
						mTask.TmpAnswer = await TaskTakePicture();

						if (!String.IsNullOrEmpty (mTask.TmpAnswer)) {
							mTask.TmpIsCorrect = true;
							String lJavaScript = "SetImage(" + JsString(mTask.TmpAnswer) + ")";
							_WebView.InjectJavaScript (lJavaScript);
							lJavaScript = "SetVraag(" + JsString(Strings.GamesRetryPlay) + ")";
							_WebView.InjectJavaScript (lJavaScript);
						} else {
							if (SubmitBtn != null) {
								SubmitBtn.IsVisible = false;
							}
						}
					}


					if(string.Compare(mTask.Task.Type , "soundrec", true) == 0){
						mTask.TmpAnswer = DependencyService.Get<RxAudioRecorder>().GetFilename ();
						if (!String.IsNullOrEmpty (mTask.TmpAnswer)) {
							mTask.TmpIsCorrect = true;
						} else {
							if (SubmitBtn != null) {
								SubmitBtn.IsVisible = false;
							}
						}
					}			
					Console.WriteLine(pStr);
					_IsBusy = false;
				});
			});
		}
	}

}
