// Stand-in for Xamarin.Forms' Android platform start: Forms.Init installs headless platform services on the main thread's Looper; nothing is drawn.
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

[assembly: Xamarin.Forms.Dependency(typeof(ResourcesProvider))]

namespace Xamarin.Forms
{
	public static class Forms
	{
		public static Context Context { get; private set; }
		public static bool IsInitialized { get; private set; }

		public static void Init(Context activity, Bundle bundle)
		{
			Context = activity;
			// A screen at least 600dp wide on its short side is a tablet, as on Android.
			Device.SetIdiom(activity.Resources.Configuration.SmallestScreenWidthDp >= 600 ? TargetIdiom.Tablet : TargetIdiom.Phone);
			if (IsInitialized)
				return;
			Device.PlatformServices = new AndroidPlatformServices();
			Device.Info = new AndroidDeviceInfo();
			Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
			IsInitialized = true;
		}
	}
}

namespace Xamarin.Forms.Platform.Android
{
	class AndroidPlatformServices : IPlatformServices
	{
		static readonly HttpClient _Http = new HttpClient();

		Handler MainHandler { get { return new Handler(Looper.MainLooper); } }

		public bool IsInvokeRequired { get { return Thread.CurrentThread != Looper.MainLooper.Thread; } }
		public string RuntimePlatform { get { return Device.Android; } }
		/// <summary>
		/// Always Light in this stub, whereas Xamarin.Forms on Android reads the theme from the
		/// device's night-mode setting.
		/// </summary>
		public OSAppTheme RequestedTheme { get { return OSAppTheme.Light; } }

		public void BeginInvokeOnMainThread(Action action) { MainHandler.Post(action); }
		public Ticker CreateTicker() { return new LooperTicker(); }
		public Assembly[] GetAssemblies() { return AppDomain.CurrentDomain.GetAssemblies(); }

		public string GetHash(string input) { return GetMD5Hash(input); }

		public string GetMD5Hash(string input)
		{
			return string.Concat(MD5.HashData(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));
		}

		/// <summary>
		/// targetElementType and useOldSizes are ignored in this stub; Xamarin.Forms uses both to
		/// pick the size.
		/// </summary>
		public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
		{
			switch (size)
			{
				case NamedSize.Micro: return 10;
				case NamedSize.Small: return 14;
				case NamedSize.Medium: return 17;
				case NamedSize.Large: return 22;
				default: return 14;
			}
		}

		public Color GetNamedColor(string name) { return Color.Default; }

		public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) { return _Http.GetStreamAsync(uri, cancellationToken); }

		public IIsolatedStorageFile GetUserStoreForApplication() { return new AppStorage(); }

		/// <summary>
		/// The URI is only printed in this stub; Xamarin.Forms on Android starts an activity to
		/// open it.
		/// </summary>
		public void OpenUriAction(Uri uri) { Console.WriteLine("OpenUri: " + uri); }

		public void StartTimer(TimeSpan interval, Func<bool> callback)
		{
			MainHandler.PostDelayed(() => { if (callback()) StartTimer(interval, callback); }, (long)interval.TotalMilliseconds);
		}

		public void QuitApplication() { Looper.MainLooper.Quit(); }

		// No native view measures itself here.
		public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) { return new SizeRequest(Size.Zero); }
	}

	// The screen of the device profile.
	class AndroidDeviceInfo : DeviceInfo
	{
		static global::Android.Util.DisplayMetrics Metrics { get { return global::Android.Content.Res.Resources.System.DisplayMetrics; } }

		public override Size PixelScreenSize { get { return new Size(Metrics.WidthPixels, Metrics.HeightPixels); } }
		public override Size ScaledScreenSize { get { return new Size(Metrics.WidthPixels / Metrics.Density, Metrics.HeightPixels / Metrics.Density); } }
		public override double ScalingFactor { get { return Metrics.Density; } }
	}

	// Animation frames, every 16 ms on the main loop while something animates.
	class LooperTicker : Ticker
	{
		Timer _Timer;

		protected override void EnableTimer()
		{
			_Timer = new Timer(s => new Handler(Looper.MainLooper).Post(() => SendSignals()), null, 16, 16);
		}

		protected override void DisableTimer()
		{
			_Timer?.Dispose();
			_Timer = null;
		}
	}

	// The app's own files (its home folder).
	class AppStorage : IIsolatedStorageFile
	{
		static string Full(string path) { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), path); }

		public Task CreateDirectoryAsync(string path) { Directory.CreateDirectory(Full(path)); return Task.CompletedTask; }
		public Task<bool> GetDirectoryExistsAsync(string path) { return Task.FromResult(Directory.Exists(Full(path))); }
		public Task<bool> GetFileExistsAsync(string path) { return Task.FromResult(File.Exists(Full(path))); }
		public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) { return Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path)))); }
		public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) { return Task.FromResult<Stream>(new FileStream(Full(path), mode, access)); }
		public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) { return Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share)); }
	}

	// The platform's system styles, which Application asks for.
	public class ResourcesProvider : ISystemResourcesProvider
	{
		public IResourceDictionary GetSystemResources() { return new ResourceDictionary(); }
	}
}
