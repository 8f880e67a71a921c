/*
 * Shows a web page inside the app in one web view, covered by a second web view used as a loading
 * overlay, with cancel, next and submit buttons beneath it. The constructor derives the page URL
 * and its base URL, builds the phone or desktop layout through Create, and hooks the load events.
 * OnAppearing then calls Set, which puts the loading HTML into the overlay. When the overlay
 * finishes loading, its LoadFinished handler starts loading the real page. Progress and completion
 * events from the content view drive script calls on the overlay and fade it out. The static mThis
 * marks the open page: InternalReturn pops the page and clears that field, and IsOpen and Close
 * read it.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using XLabs.Forms.Controls;
using XLabs.Enums;

namespace Dementia
{
    public class CouplingPage : ContentPage
    {
        /// <summary>
        /// Set by the constructor, so constructing another page replaces it, and cleared only by
        /// InternalReturn. IsOpen and Close depend on it.
        /// </summary>
        public static CouplingPage mThis = null;

        private Grid HeaderGrid;
        protected RxRUWebView _WebView;
        protected YoutubeWebView _WebHeader;
        protected YoutubeWebView _LoadingView;
        protected AbsoluteLayout _Layout;
        private RxImageButton SubmitBtn;
        private RxImageButton NextBtn;
        private RxImageButton CancelBtn;
        /// <summary>
        /// Create, which the constructor runs, sets this to 0, so this initial scaled value does
        /// not survive construction.
        /// </summary>
        public double _TopBalkHeight = ModelSettings.ScaleY(60);
        private bool _IsBusy = false;
        /// <summary>
        /// Re-entry guard for InternalReturn. It is true only while a pop started there is being
        /// awaited.
        /// </summary>
        private bool _IsReturning = false;
        /// <summary>
        /// Re-entry guard for GoBack, so repeated load failures or taps do not stack several
        /// PopAsync calls.
        /// </summary>
        private bool _IsGoingBack = false;
        /// <summary>
        /// Becomes true once the overlay has finished its first content load. From then on, Set
        /// also fades the overlay back in.
        /// </summary>
        private bool _IsSet = false;
        /// <summary>
        /// URL shown in _WebView. The constructor sets it from the help URL, and Set replaces it.
        /// </summary>
        public string _URLStr = string.Empty;
        public string _HeaderHTMLStr = string.Empty;
        /// <summary>
        /// Overlay markup. Set overwrites it, and OnAppearing passes Preferences.LoadingScreenHTML,
        /// so this initial value is replaced before it is used.
        /// </summary>
        private string _HTMLStr = "<div style='width:10%;height:10%;bottom:45%;left:45%;position:absolute;'><img src='images/rucircleol.svg'/></div>";

        public static bool IsOpen { get { return (mThis != null); } }

        /// <summary>
        /// Awaits InternalReturn on the open page, if there is one. It returns true even when
        /// InternalReturn returns false because a return is already in progress.
        /// </summary>
        public static async Task<bool> Close()
        {
            if (mThis != null)
                await mThis.InternalReturn();

            return true;
        }

        /// <summary>
        /// Create must run before the _WebView fields are set, before RegisterCallbacks and before
        /// the handlers are attached, because all of these dereference the views that Create
        /// builds.
        /// </summary>
        public CouplingPage()
        {
            NavigationPage.SetHasNavigationBar(this, false);

            mThis = this;

            // new Uri throws on a string that is not an absolute URI, so StandardHelpURL must be
            // absolute.
            _URLStr = Preferences.StandardHelpURL + "dokoppeling.html";
            Uri aStartPageURL = new Uri(_URLStr);
            string aBaseURLStr = "http://" + aStartPageURL.Host + "/";
            int aOffset = _URLStr.LastIndexOf('/');
            if (aOffset != -1)
                aBaseURLStr = _URLStr.Substring(0, aOffset + 1);

            Create(Preferences.ScreenWidth, Preferences.ScreenHeight);
            System.Console.WriteLine("URI:" + aBaseURLStr + " is base of " + _URLStr);
            _WebView._BaseURLStr = aBaseURLStr;
            _WebView._HostURLStr = aStartPageURL.Host;

            RegisterCallbacks();

            // Fires when the overlay HTML has loaded, and only then is the real page requested.
            // Loading the overlay first keeps the page hidden behind it.
            _LoadingView.LoadFinished += (object sender, EventArgs e) =>
            {
                _IsSet = true;
                // TimeOfDay.TotalSeconds makes the query vary between loads. At 14:30:05.5 it is
                // 52205.5, which gives "?cclear=52205.5".
                string aNoCacheOption = "?cclear=" + DateTime.Now.TimeOfDay.TotalSeconds;
                // The plain URL is passed together with the variant that has the cache-clearing
                // query.
                _WebView.Load(_URLStr, _URLStr + aNoCacheOption);    //Load page in browser
                System.Console.WriteLine("CouplingPage. _LoadingView.LoadFinished : Setting content webview :" + _URLStr);
            };
            // On success, it awaits InjectTaskIntoWebview before showing the page, then fades the
            // overlay over 1000 ms and hides it. On failure, it shows an error and pops the page
            // through GoBack. Unlike InternalReturn, GoBack leaves mThis set.
            _WebView._LoadFinished = async (pFlag) =>
            {
                if (pFlag)
                {
                    System.Console.WriteLine("CouplingPage._WebView._LoadFinished: webview");
                    await InjectTaskIntoWebview();

                    _WebView.IsVisible = true;
                    await _LoadingView.FadeTo(0, 1000);
                    _LoadingView.IsVisible = false;
                }
                else
                {
                    DialogService.ShowError("fout tijdens laden van pagina, probeer het later nog eens.");

                    GoBack();
                }
            };
            // Forwards each progress value to the overlay's Loading script function. A value above
            // 0.99 counts as complete: 0.995 triggers the fade-out, but 0.99 does not. Either this
            // path or _LoadFinished can hide the overlay, whichever comes first.
            _WebView._LoadProgess = async (double pProgress) =>
            {
                if (_LoadingView != null)
                    _LoadingView.InjectJavaScript("Loading(" + pProgress + ");");
                if (pProgress > 0.99)
                {
                    _WebView.IsVisible = true;
                    _LoadingView.InjectJavaScript("AnimateOut(1500);");
                    await _LoadingView.FadeTo(0, 2000);
                    _LoadingView.IsVisible = false;
                }
            };
        }

        /// <summary>
        /// If the overlay already holds exactly this HTML, it skips reloading the overlay and
        /// reloads _WebView directly, passing the plain URL for both arguments, with no
        /// cache-clearing query. Otherwise it loads the HTML into the overlay, and the LoadFinished
        /// handler loads the page afterwards.
        /// </summary>
        public void LoadHTML(string pHTMLStr)
        {
            HtmlWebViewSource aSource = _LoadingView.Source as HtmlWebViewSource;

            if (aSource != null && aSource.Html == pHTMLStr)
            {
                Console.WriteLine("HTML is loaded already");

                _WebView.Load(_URLStr, _URLStr);
                return;
            }

            //Load HTMLStr in browser with base Url to App
            var aBaseURLStr = DependencyService.Get<IBaseUrl>().Get();
            // Math.Min keeps Substring within range for HTML shorter than 10 characters. A null
            // pHTMLStr would already throw at Length.
            Console.WriteLine("CouplingPage:_LoadingView.LoadContent:" + pHTMLStr.Length + " bytes, [" +
                                pHTMLStr.Substring(0, Math.Min(pHTMLStr.Length, 10)) + "]");
            _LoadingView.LoadContent(pHTMLStr, aBaseURLStr, true);
        }

        /// <summary>
        /// Builds both web views, the header and three commands, then one of two layouts. The phone
        /// layout stacks header, content and a bottom bar. The desktop layout centres the content
        /// with buttons beneath it.
        /// </summary>
        public void Create(double pWidth, double pHeight)
        {
            _TopBalkHeight = 0;

            double aWidth = Preferences._DesktopPageWidth;
            double aHeight = ModelSettings.ScaleY(542);
            double aViewHeight = pHeight - _TopBalkHeight;
            // Sized to the desktop page width and the same scaled 542 height that the desktop
            // layout gives its middle row.
            _WebView = new RxRUWebView(string.Empty, string.Empty, aWidth, aHeight) {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill
            };

            _LoadingView = new YoutubeWebView(){ 
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill
            };

            //Mobile uses different header than tablet/desktop variations
            if (Preferences.IsPhone)
            {
                HeaderGrid = new MobileWMHeader{
                    Padding = new Thickness(0, 0),
                    RowSpacing = 0, ColumnSpacing = 0,
                    Subtitle = Strings.WMHeaderTitle,
                    Title = string.Empty,
                };
            }
            else
            {
                HeaderGrid = new WMHeader{ 
                    Padding = new Thickness(0, 0),
                    RowSpacing = 0, ColumnSpacing = 0,
                    Subtitle = Strings.WMHeaderTitle,
                    Title = string.Empty,
                };
            }

            // Blocks the screensaver while asking for confirmation. The message includes the
            // current time: at 14:05:33, the "hh\\:mm" TimeSpan format yields "14:05". Unblock
            // runs as soon as Confirm returns, not from inside the answer callback. Only a yes
            // answer leaves the page.
            Command aCancelCommand = new Command((o) =>
            {
                ScreensaverPage.Block();
                string aCancelConfirmStr = string.Format(Strings.WMCancelConfirm,
                    DateTime.Now.TimeOfDay.ToString("hh\\:mm"));

                DialogService.Confirm(Strings.WMTitle, aCancelConfirmStr, async (pConfirm) =>
                {
                    if (pConfirm)
                        await InternalReturn();
                });
                ScreensaverPage.Unblock();
            });
            // Without internet it only shows an error. With internet it awaits InternalReturn
            // first, so the completion alert is raised after the pop has finished.
            Command aSendCommand = new Command(async (o) =>
            {
                ScreensaverPage.Block();
                if (ModelSettings.HasInternet)
                {
                    await InternalReturn();
                    DialogService.Alert(Strings.WMTitle, Strings.WMSentCompleted);
                }
                else
                    DialogService.ShowError(Strings.NoInternetConnection);
                ScreensaverPage.Unblock();
            });
            // Needs internet; without it, an error is shown and the buttons stay as they are.
            Command aNextCommand = new Command(async (o) =>
            {
                ScreensaverPage.Block();

                if (ModelSettings.HasInternet)
                {
                    // Submit and Next sit in the same cell. After this step only Submit is shown.
                    await Task.Delay(10);

                    if (NextBtn != null)
                        NextBtn.IsVisible = false;
                    if (SubmitBtn != null)
                        SubmitBtn.IsVisible = true;
                }
                else
                    DialogService.ShowError(Strings.NoInternetConnection);

                ScreensaverPage.Unblock();
            });

            // On phone, none of the three buttons starts hidden. NextBtn is added to the same cell
            // after SubmitBtn, so it is drawn on top and receives taps until aNextCommand hides
            // it.
            if (Preferences.IsPhone)
            {
                CancelBtn = new RxImageButton{
                    Padding = Preferences._PaddingSmall,
                    BackgroundColor = RxColors.MOBILE_TAB_COLOR,
                    BorderWidth = 0, BorderRadius = 0,
                    Text = Strings.WMCancel, TextColor = RxColors.HEADER_TEXT_COLOR,
                    FontFamily = "DIN-Regular", FontSize = RxFonts.FontsizeM,
                    HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.End,
                    IconSource = RxImageSource.FromFile("iccancel2"), IconHeightRequest = ModelSettings.ScaleUniform(50), IconWidthRequest = ModelSettings.ScaleUniform(50),
                    IconOrientation = ImageOrientation.ImageOnTop, HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.Fill,
                    Command = aCancelCommand
                };
                CancelBtn.Label.VerticalOptions = LayoutOptions.End;
                CancelBtn.Label.HorizontalOptions = LayoutOptions.Center;
                SubmitBtn = new RxImageButton
                {
                    Padding = Preferences._PaddingSmall,
                    BackgroundColor = RxColors.MOBILE_TAB_COLOR,
                    BorderWidth = 0, BorderRadius = 0,
                    Text = Strings.WMSubmit, TextColor = RxColors.HEADER_TEXT_COLOR,
                    FontFamily = "DIN-Regular", FontSize = RxFonts.FontsizeM,
                    HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.End,
                    HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.Fill,
                    Command = aSendCommand
                };
                SubmitBtn.Label.VerticalOptions = LayoutOptions.End;
                SubmitBtn.Label.HorizontalOptions = LayoutOptions.Center;
                NextBtn = new RxImageButton
                {
                    Padding = Preferences._PaddingSmall,
                    BackgroundColor = RxColors.MOBILE_TAB_COLOR,
                    BorderWidth = 0, BorderRadius = 0,
                    Text = Strings.NEXT, TextColor = RxColors.HEADER_TEXT_COLOR,
                    FontFamily = "DIN-Regular", FontSize = RxFonts.FontsizeM,
                    HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.End,
                    HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.Fill,
                    Command = aNextCommand
                };
                NextBtn.Label.VerticalOptions = LayoutOptions.End;
                NextBtn.Label.HorizontalOptions = LayoutOptions.Center;

                // Two equal star columns hold Cancel and the Submit/Next pair. The 1-unit column
                // gap lets the slightly darker bar background show as a line between the buttons.
                Grid _LowerBalk = new Grid
                {
                    BackgroundColor = RxColors.HEADER_BKG_COLOR.AddLuminosity(-0.05),
                    Padding = new Thickness(0, 0),
                    HeightRequest = Preferences._MobileHeaderHeight,
                    HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.End,
                    RowSpacing = 0, ColumnSpacing = 1,
                };
                _LowerBalk.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) });
                _LowerBalk.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
                _LowerBalk.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
                _LowerBalk.Children.Add(CancelBtn, 0, 0);
                _LowerBalk.Children.Add(SubmitBtn, 1, 0);
                _LowerBalk.Children.Add(NextBtn, 1, 0);

                // The header and tab rows have fixed heights, and the content row takes the rest.
                // The overlay is added after _WebView in the same cell, so it covers the page
                // until it is hidden.
                Grid aPageGrid = new Grid
                {
                    BackgroundColor = RxColors.DESKTOP_BKG_COLOR,
                    HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.Fill,
                    RowSpacing = 0, ColumnSpacing = 0,
                    RowDefinitions =
                    {
                        new RowDefinition(){ Height = new GridLength(Preferences._MobileHeaderHeight, GridUnitType.Absolute) },
                        new RowDefinition(){ Height = new GridLength(1f, GridUnitType.Star) },
                        new RowDefinition(){ Height = new GridLength(Preferences._MobileTabHeight, GridUnitType.Absolute) },
                    },
                    ColumnDefinitions =
                    {
                        new ColumnDefinition(){ Width = new GridLength(1f, GridUnitType.Star) }
                    }
                };
                aPageGrid.Children.Add(HeaderGrid, 0, 0);
                aPageGrid.Children.Add(_WebView, 0, 1);
                aPageGrid.Children.Add(_LoadingView, 0, 1);
                aPageGrid.Children.Add(_LowerBalk, 0, 2);

                this.Content = aPageGrid;
            }
            else
            {
                // The desktop buttons are pill shaped: a border radius of half the 55 height.
                // Cancel is 1.35 times wider than the other two.
                CancelBtn = new RxImageButton
                {
                    TranslationY = ModelSettings.ScaleY(0),
                    BackgroundColor = RxColors.MENUBUTTON2_BKG_COLOR,
                    Text = Strings.WMCancel, TextColor = RxColors.MENUBUTTON2_TEXT_COLOR,
                    IconOrientation = ImageOrientation.ImageToLeft,
                    FontFamily = "DIN-Medium",
                    FontSize = RxFonts.FontsizeBtnM,
                    BorderColor = RxColors.MENUBUTTON2_BORDER_COLOR,
                    BorderWidth = 2,
                    BorderRadius = ModelSettings.ScaleUniform(55) / 2,
                    WidthRequest = ModelSettings.ScaleUniform(223) * 1.35,
                    HeightRequest = ModelSettings.ScaleUniform(55),
                    IconWidthRequest = ModelSettings.ScaleUniform(50),
                    IconHeightRequest = ModelSettings.ScaleUniform(50),
                    IconSource = RxImageSource.FromFile("icPrevious.png"),
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.Center,
                    Command = aCancelCommand
                };
                // Starts hidden, as does NextBtn. On desktop, only Cancel is visible at first.
                SubmitBtn = new RxImageButton
                {
                    TranslationY = ModelSettings.ScaleY(0),
                    BackgroundColor = RxColors.MENUBUTTON2_BKG_COLOR,
                    Text = Strings.WMSubmit, TextColor = RxColors.MENUBUTTON2_TEXT_COLOR,
                    FontFamily = "DIN-Medium",
                    FontSize = RxFonts.FontsizeBtnM,
                    BorderColor = RxColors.MENUBUTTON2_BORDER_COLOR,
                    BorderWidth = 2,
                    BorderRadius = ModelSettings.ScaleUniform(55) / 2,
                    WidthRequest = ModelSettings.ScaleUniform(223),
                    HeightRequest = ModelSettings.ScaleUniform(55),
                    IconWidthRequest = ModelSettings.ScaleUniform(50),
                    IconHeightRequest = ModelSettings.ScaleUniform(50),
                    IconSource = RxImageSource.FromFile("icNext.png"),
                    IconOrientation = ImageOrientation.ImageToRight,
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.Center,
                    IsVisible = false,
                    Command = aSendCommand
                };
                NextBtn = new RxImageButton
                {
                    TranslationY = ModelSettings.ScaleY(0),
                    BackgroundColor = RxColors.MENUBUTTON2_BKG_COLOR,
                    Text = Strings.NEXT, TextColor = RxColors.MENUBUTTON2_TEXT_COLOR,
                    FontFamily = "DIN-Medium",
                    FontSize = RxFonts.FontsizeBtnM,
                    BorderColor = RxColors.MENUBUTTON2_BORDER_COLOR,
                    BorderWidth = 2,
                    BorderRadius = ModelSettings.ScaleUniform(55) / 2,
                    WidthRequest = ModelSettings.ScaleUniform(223),
                    HeightRequest = ModelSettings.ScaleUniform(55),
                    IconWidthRequest = ModelSettings.ScaleUniform(50),
                    IconHeightRequest = ModelSettings.ScaleUniform(50),
                    IconSource = RxImageSource.FromFile("icNext.png"),
                    IconOrientation = ImageOrientation.ImageToRight,
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.Center,
                    IsVisible = false,
                    Command = aNextCommand
                };

                // Star rows weighted 20:542:80 and star columns weighted side/2 : page+side :
                // side/2. Example: with side 100 and page 800, the columns are 50:900:50, so the
                // middle column gets 90% of the width.
                Grid aFooterGrid = new Grid
                {
                    RowSpacing = 0, ColumnSpacing = 0,
                    HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.Fill,
                    RowDefinitions =
                    {
                        new RowDefinition(){ Height = new GridLength(ModelSettings.ScaleY(20), GridUnitType.Star) },
                        new RowDefinition(){ Height = new GridLength(ModelSettings.ScaleY(542), GridUnitType.Star) },
                        new RowDefinition(){ Height = new GridLength(ModelSettings.ScaleY(80), GridUnitType.Star) },
                    },
                    ColumnDefinitions =
                    {
                        new ColumnDefinition(){ Width = new GridLength(Preferences._DesktopSideWidth / 2, GridUnitType.Star) },
                        new ColumnDefinition(){ Width = new GridLength(Preferences._DesktopPageWidth + Preferences._DesktopSideWidth, GridUnitType.Star) },
                        new ColumnDefinition(){ Width = new GridLength(Preferences._DesktopSideWidth / 2, GridUnitType.Star) }
                    }
                };
                // The web view and the overlay share the middle cell, with the overlay on top. In
                // the row below, Cancel aligns Start while Submit and Next align End, so Cancel
                // sits apart from the pair. Submit and Next overlap each other.
                aFooterGrid.Children.Add(_WebView, 1, 1);
                aFooterGrid.Children.Add(_LoadingView, 1, 1);
                aFooterGrid.Children.Add(CancelBtn, 1, 2);
                aFooterGrid.Children.Add(SubmitBtn, 1, 2);
                aFooterGrid.Children.Add(NextBtn, 1, 2);
                // The header and content rows are weighted 126:642 of the scaled height.
                Grid aPageGrid = new Grid
                {
                    BackgroundColor = RxColors.DESKTOP_BKG_COLOR,
                    HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.Fill,
                    RowSpacing = 0, ColumnSpacing = 0,
                    RowDefinitions =
                    {
                        new RowDefinition(){ Height = new GridLength(ModelSettings.ScaleY(126), GridUnitType.Star) },
                        new RowDefinition(){ Height = new GridLength(ModelSettings.ScaleY(642), GridUnitType.Star) }
                    },
                    ColumnDefinitions =
                    {
                        new ColumnDefinition(){ Width = new GridLength(ModelSettings.ScaleX(1024), GridUnitType.Star) }
                    }
                };
                aPageGrid.Children.Add(HeaderGrid, 0, 0);
                aPageGrid.Children.Add(aFooterGrid, 0, 1);

                this.Content = aPageGrid;
            }
        }

        /// <summary>
        /// It checks the static mThis, not this instance, and returns true when no page is open. A
        /// second call while a pop is being awaited returns false without popping. PopAsync is
        /// called only when the navigation stack is non-empty. mThis and the guard are then
        /// cleared.
        /// </summary>
        public async Task<bool> InternalReturn()
        {
            if (CouplingPage.mThis == null)
                return true;

            //Back can be clicked twice, which can cause crash/log off
            if (_IsReturning)
                return false;

            _IsReturning = true;

            //Check because error can occur

            if (Navigation.NavigationStack.Count > 0)
                await Navigation.PopAsync();

            CouplingPage.mThis = null;

            _IsReturning = false;

            return true;
        }

        /// <summary>
        /// Async void, so callers cannot await it. The flag drops any call made while a pop is in
        /// progress.
        /// </summary>
        public async void GoBack()
        {
            if (_IsGoingBack)
                return;

            _IsGoingBack = true;

            await Navigation.PopAsync();
            _IsGoingBack = false;
        }

        public static DateTime _LastClearWebCache = DateTime.Now;

        /// <summary>
        /// Async void; callers continue before the fade ends. After an earlier fade-out the
        /// overlay's opacity is 0, so setting IsVisible alone would leave it transparent. The
        /// FadeTo to 1 is what makes it appear again.
        /// </summary>
        public async void ShowLoading()
        {
            Console.WriteLine("RxKrantPageView.ShowLoading");
            _LoadingView.IsVisible = true;
            await _LoadingView.FadeTo(1, 1000);     //Slowly show loading overlay
        }

        /// <summary>
        /// Stores the URL and HTML, then loads them through LoadHTML. On first appearance _IsSet is
        /// false and the overlay is not faded in. Later, for example on a second OnAppearing with
        /// the same HTML, LoadHTML reloads the page directly and ShowLoading fades the overlay in
        /// until the progress or finish handlers hide it again.
        /// </summary>
        public void Set(string pURLStr, string pHTMLStr)
        {
            Console.WriteLine("RxArticlePage:Set:" + pURLStr + ":" + _IsSet);
            _URLStr = pURLStr;
            _HTMLStr = pHTMLStr;
            LoadHTML(_HTMLStr);

            if (_IsSet)
                ShowLoading();
        }

        public void LoadHeader()
        {
        }

        /// <summary>
        /// Runs on every appearance, including a return from a page pushed on top. It reloads with
        /// the current _URLStr and the loading HTML from Preferences.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            Set(_URLStr, Preferences.LoadingScreenHTML);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            if (Preferences.IsPhone)
            {
                MobileWMHeader aHeader = HeaderGrid as MobileWMHeader;
            }
            else
            {
                WMHeader aHeader = HeaderGrid as WMHeader;
            }
        }

        /// <summary>
        /// Always returns true. _LoadFinished awaits it before making the web view visible.
        /// </summary>
        public async Task<bool> InjectTaskIntoWebview()
        {
            //Little delay to allow document to be interpreted javascript
            await Task.Delay(10);

            return true;
        }

        /// <summary>
        /// Returns early if _WebView has not been created, which is why the constructor calls this
        /// after Create. It registers a handler named "rxlog" on the web view that writes each
        /// received string to the console.
        /// </summary>
        private void RegisterCallbacks()
        {
            if (_WebView == null)
                return;

            _WebView.RegisterCallback("rxlog", (string pLog) =>
            {
                Console.WriteLine(pLog);
            });
        }
    }
}
