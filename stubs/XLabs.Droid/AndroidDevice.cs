// Stand-in for XLabs.Platform's Android device (XLabs): display and language of the device profile, a battery full and on the charger unless a test sets Level and Charging, an id kept in the app's files.
using System;
using System.IO;
using Android.Content.Res;

namespace XLabs.Platform.Device
{
	public class AndroidDevice : IDevice
	{
		static AndroidDevice _Current;

		public static IDevice CurrentDevice { get { return _Current ?? (_Current = new AndroidDevice()); } }

		public IDisplay Display { get; } = new AndroidDisplay();
		public IBattery Battery { get; } = new AndroidBattery();
		public string LanguageCode { get { return Java.Util.Locale.Default.Language; } }

		// A new id on the first start of this install, as Android gives each install its own.
		public string Id
		{
			get
			{
				string lPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".android_id");
				if (!File.Exists(lPath))
					File.WriteAllText(lPath, Guid.NewGuid().ToString("N").Substring(0, 16));
				return File.ReadAllText(lPath);
			}
		}

		class AndroidDisplay : IDisplay
		{
			public int Width { get { return Resources.System.DisplayMetrics.WidthPixels; } }
			public int Height { get { return Resources.System.DisplayMetrics.HeightPixels; } }
		}

		public class AndroidBattery : IBattery
		{
			public int Level { get; set; } = 100;
			public bool Charging { get; set; } = true;
		}
	}
}
