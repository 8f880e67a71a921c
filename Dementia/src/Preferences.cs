/*
 * Holds everything as static members, so any code reads them without an instance. The URL
 * properties are recomputed on every read from AzureMobileServicesUrl, while the layout metrics
 * are plain fields written once by InitValues from ModelSettings' scaling. Reading a metric
 * earlier gives 0, except _PhotoMaxWidth and _PhotoMaxHeight.
 */
using System;
using Xamarin.Forms;

namespace Dementia
{
	/// <summary>
	/// App-wide settings: platform flags, service and content URLs, keys, versions and the layout
	/// metrics that InitValues derives from the screen (every metric is 0 until it runs).
	/// </summary>
	public class Preferences
	{
		// Platform flags; MainActivity sets _IOS, _Simulator and BUILDStr at start.
		public static bool _IOS = false;
		public static bool _Android = true;
		public static bool _WPF = false;
		public static bool _Simulator = false;
		public static string BUILDStr = string.Empty;
		public static bool _AndroidAlwaysOnFlag = true;
		public static bool _AndroidFullScreen = true;
		public static bool _AndroidDisplaySystemKeyboard = false;
		public static bool _AndroidForceLandscape = false;
		public static bool _AndroidForcePortrait = false;

		/// <summary>
		/// Read from Device.Idiom on each call; tablets and desktops give false.
		/// </summary>
		public static bool IsPhone { get { return Device.Idiom == TargetIdiom.Phone; } }
		/// <summary>
		/// Needs ScreenWidth and ScreenHeight from InitValues: a 320 × 480 screen gives 1.5 and
		/// true, a 320 × 568 screen 1.775 and false. Before InitValues both are 0, 0/0 is NaN and
		/// the result is false.
		/// </summary>
		public static bool IsIphone4 { get { return _IOS && IsPhone && ScreenHeight / ScreenWidth < 1.6; } }

		// Feature flags
		public static bool WMTASK_ENABLED = true;
		public static bool AllResearchesEnabled = false;
		public const string _WMUserIdAskLater = "asklater";
		public const string _WMUserIdDoNotAsk = "donotask";

		// Names, keys and versions. Keys stay placeholders, as in RxConstants.
		public const string ApplicationName = "Dementia";
		public const string VersionNumber = "1.0";
		public const string BuildNumber = "1";
		public const string _MinFirmwareVersion = "8.0";
		public const string StdT2SLanguage = "nl-NL";
		public const string ZorgMsAppName = "YOUR_APP_NAME";
		public const string ZorgMsAppKey = RxConstants.applicationKey;
		public const string ZorgMsUid = "YOUR_SERVICE_USER_ID";
		public const string ZorgPwd = "YOUR_SERVICE_PASSWORD";
		public const string NorlaViaKeyStr = "YOUR_NORLAVIA_KEY";
		public const string GCMSenderID = RxConstants.SenderID;
		public const string AzureNotificationHubConnection = RxConstants.ListenConnectionString;
		public const string AzureNotificationHubName = RxConstants.NotificationHubName;
		public const string AzureNotificationHubPath = RxConstants.NotificationHubName;
		public const string AnalyticsTrackingId = "YOUR_ANALYTICS_TRACKING_ID";
		public const string XamarinInsightsApiKey = "YOUR_INSIGHTS_API_KEY";

		/// <summary>
		/// Base URL of the mobile service: the setting DEMENTIA_SERVICE_URL, else
		/// RxConstants.applicationURL. Read on every call, so every URL below follows the setting.
		/// </summary>
		public static string AzureMobileServicesUrl
		{
			get
			{
				// An empty variable counts as unset and falls back to RxConstants.applicationURL.
				string lUrl = Environment.GetEnvironmentVariable("DEMENTIA_SERVICE_URL");
				if (string.IsNullOrEmpty(lUrl))
					lUrl = RxConstants.applicationURL;
				// Adds a trailing slash only when it is missing: a base ending in '/api' becomes
				// '/api/', one already ending in '/' is kept, so 'content/' and 'help/' can be
				// appended without a leading slash.
				return lUrl.EndsWith("/") ? lUrl : lUrl + "/";
			}
		}
		public static string StandardBackendURL { get { return AzureMobileServicesUrl + "content/"; } }
		public static string StandardHelpURL { get { return AzureMobileServicesUrl + "help/"; } }
		/// <summary>
		/// These four names all point at the same content URL.
		/// </summary>
		public static string StandardWMURL { get { return StandardBackendURL; } }
		public static string DebugBackendURL { get { return StandardBackendURL; } }
		public static string StandardMagazineBackendURL { get { return StandardBackendURL; } }
		public static string StandardWebMagazineBackendURL { get { return StandardBackendURL; } }
		public static string RegisterMoreInformationUrl { get { return StandardHelpURL + "meerinformatie.html?WV=1"; } }
		public static string ResearchUrlNotFoundUrl { get { return StandardHelpURL + "onderzoeknietgevonden.html"; } }
		public static string WelcomeHelpMovie { get { return StandardHelpURL + "welkom.mp4"; } }
		/// <summary>
		/// Parses the base URL on every read; a base that is not an absolute URI makes new Uri
		/// throw UriFormatException.
		/// </summary>
		public static string RemoteHost { get { return new Uri(AzureMobileServicesUrl).Host; } }

		/// <summary>
		/// Page with a 'Laden...' line; its script function Loading(p) shows p as a percentage
		/// (0.42 gives 'Laden... 42%') and AnimateOut(ms) fades the body to transparent over ms
		/// milliseconds. Neither runs by itself; they take effect only when script on the page
		/// calls them.
		/// </summary>
		public const string LoadingScreenHTML = "<html><body style=\"background-color:#ffffff\"><p id=\"l\">Laden...</p><script>function Loading(p) { document.getElementById('l').textContent = 'Laden... ' + Math.round(p * 100) + '%'; } function AnimateOut(ms) { document.body.style.transition = 'opacity ' + ms + 'ms'; document.body.style.opacity = 0; }</script></body></html>";
		public const string DefaultHeaderHTML = "<html><body style=\"background-color:#ffffff\"></body></html>";

		// Layout metrics, set by InitValues
		public static double ScreenWidth;
		public static double ScreenHeight;
		public static double _ScreenWidth;
		public static double _ScreenHeight;
		/// <summary>
		/// 0, 1 or 2 from the ratio of the long side to the short side; see InitValues.
		/// </summary>
		public static int _ScreenRatioType;
		public static double PageWidth;
		public static double PageHeight;
		public static double AgendaPageWidth;
		public static double AgendaPageHeight;
		public static double MagazinePageWidth;
		public static double MagazinePageHeight;
		public static double _PaddingXXSmall;
		public static double _PaddingSmall;
		public static double _Padding;
		public static double _PaddingLarge;
		public static double _PaddingXLarge;
		public static double _HeaderHeight;
		public static double _HeaderContentHeight;
		public static double _PageBannerHeight;
		public static double _DesktopSideWidth;
		public static double _DesktopPageWidth;
		public static double _DesktopHeight;
		public static double _DesktopPageMainHeight;
		public static double _NextPageWidth;
		public static double _MijnDagTabHeight;
		public static double _MobileHeaderHeight;
		public static double _MobileTabHeight;
		public static double _MobileAgendaHeight;
		public static double _MobileAgendaTodayHeight;
		public static double _MobileAgendaHeaderHeight;
		public static double _MobileMomentPhotoHeight;
		public static double _MobileOptionButtonsHeight;
		public static double _MobileSoundOptionHeight;
		public static double _PopupMainMinHeight;
		public static double _PopupMainTitleHeight;
		public static double _PopupNavigationHeight;
		public static double _PopupTopBorder;
		public static double _ScreenSaverSideWidth;
		public static double _ScreenSaverPageWidth;
		public static double _StdButtonWidth;
		public static double _StdButtonHeight;
		public static double _StdIconSize;
		public static double _KioskTileWidth;
		public static double _KioskTileHeight;
		public static double _LetterTileWidth;
		public static double _LetterTileHeight;
		public static double _MemoryTileWidth;
		public static double _MemoryTileHeight;
		/// <summary>
		/// Not touched by InitValues, so these two keep 1024 from the start.
		/// </summary>
		public static double _PhotoMaxWidth = 1024;
		public static double _PhotoMaxHeight = 1024;

		/// <summary>
		/// Derives every metric from the screen size in ModelSettings; call after InitScreen.
		/// </summary>
		public static void InitValues()
		{
			// ScreenWidth and ScreenHeight are the design size run through ModelSettings' X and Y
			// scaling; every later metric is either scaled the same way or derived from these two.
			ScreenWidth = ModelSettings.ScaleX((double)ModelSettings.DesignScreenWidth);
			ScreenHeight = ModelSettings.ScaleY((double)ModelSettings.DesignScreenHeight);
			_ScreenWidth = ScreenWidth;
			_ScreenHeight = ScreenHeight;
			// 0: 4:3, 1: 16:10, 2: 16:9 or longer
			double lRatio = Math.Max(ScreenWidth, ScreenHeight) / Math.Max(1, Math.Min(ScreenWidth, ScreenHeight));
			// Examples: 1024 × 768 gives 1.33 and type 0, 1280 × 800 gives 1.6 and type 1, 1920 ×
			// 1080 gives 1.78 and type 2.
			_ScreenRatioType = lRatio < 1.5 ? 0 : (lRatio < 1.7 ? 1 : 2);

			// Paddings use uniform scaling so spacing stays the same in both directions; the steps
			// are 2, 5, 10, 20 and 40 design units.
			_PaddingXXSmall = ModelSettings.ScaleUniform(2.0);
			_PaddingSmall = ModelSettings.ScaleUniform(5.0);
			_Padding = ModelSettings.ScaleUniform(10.0);
			_PaddingLarge = ModelSettings.ScaleUniform(20.0);
			_PaddingXLarge = ModelSettings.ScaleUniform(40.0);

			_HeaderHeight = ModelSettings.ScaleY(126.0);
			_HeaderContentHeight = ModelSettings.ScaleY(84.0);
			_PageBannerHeight = ModelSettings.ScaleY(60.0);
			_DesktopSideWidth = ModelSettings.ScaleX(108.0);
			// The desktop page is the screen minus a side strip on each edge: at scale 1 on a
			// 1280-wide screen, 1280 − 2 × 108 = 1064.
			_DesktopPageWidth = ScreenWidth - _DesktopSideWidth * 2;
			_DesktopHeight = ScreenHeight - _HeaderHeight;
			// Main page height leaves _Padding above and below the area under the header.
			_DesktopPageMainHeight = _DesktopHeight - _Padding * 2;
			_NextPageWidth = _DesktopSideWidth;
			_MijnDagTabHeight = ModelSettings.ScaleUniform(100.0);
			PageWidth = ScreenWidth;
			PageHeight = _DesktopHeight;
			AgendaPageWidth = _DesktopPageWidth;
			AgendaPageHeight = _DesktopPageMainHeight;
			MagazinePageWidth = ScreenWidth;
			MagazinePageHeight = ScreenHeight;

			_MobileHeaderHeight = ModelSettings.ScaleY(110.0);
			_MobileTabHeight = ModelSettings.ScaleY(80.0);
			_MobileAgendaHeight = ModelSettings.ScaleY(90.0);
			_MobileAgendaTodayHeight = ModelSettings.ScaleY(130.0);
			_MobileAgendaHeaderHeight = ModelSettings.ScaleY(50.0);
			_MobileMomentPhotoHeight = ModelSettings.ScaleY(150.0);
			_MobileOptionButtonsHeight = ModelSettings.ScaleY(100.0);
			_MobileSoundOptionHeight = ModelSettings.ScaleY(200.0);

			// The only metric taken as a fraction of the screen rather than a scaled design size:
			// 60% of ScreenHeight.
			_PopupMainMinHeight = ScreenHeight * 0.6;
			_PopupMainTitleHeight = ModelSettings.ScaleY(60.0);
			_PopupNavigationHeight = ModelSettings.ScaleY(80.0);
			_PopupTopBorder = ModelSettings.ScaleY(20.0);

			_ScreenSaverSideWidth = ModelSettings.ScaleX(100.0);
			// Same scheme as the desktop page with 100-unit side strips: 1280 − 200 = 1080 at
			// scale 1.
			_ScreenSaverPageWidth = ScreenWidth - _ScreenSaverSideWidth * 2;

			_StdButtonWidth = ModelSettings.ScaleX(200.0);
			_StdButtonHeight = ModelSettings.ScaleY(60.0);
			_StdIconSize = ModelSettings.ScaleUniform(40.0);
			_KioskTileWidth = ModelSettings.ScaleX(180.0);
			_KioskTileHeight = ModelSettings.ScaleY(240.0);
			_LetterTileWidth = ModelSettings.ScaleUniform(40.0);
			_LetterTileHeight = ModelSettings.ScaleUniform(40.0);
			_MemoryTileWidth = ModelSettings.ScaleUniform(120.0);
			_MemoryTileHeight = ModelSettings.ScaleUniform(120.0);
		}
	}
}
