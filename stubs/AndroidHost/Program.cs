// The host's part of Android: creates the MainLauncher activity of the app, calls OnCreate, OnStart and OnResume, and runs the main loop until stopped.
using System;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Content.Res;
using Android.OS;

namespace AndroidHost
{
	public static class Program
	{
		// --device tablet (default) or phone: the screen of the device profile.
		public static void Main(string[] args)
		{
			int lAt = Array.IndexOf(args, "--device");
			string lDevice = lAt >= 0 && lAt + 1 < args.Length ? args[lAt + 1] : "tablet";
			var lMetrics = Resources.System.DisplayMetrics;
			if (lDevice == "phone")
			{
				lMetrics.WidthPixels = 1080;
				lMetrics.HeightPixels = 1920;
				lMetrics.Density = 3.0f;
			}
			else
			{
				lMetrics.WidthPixels = 1920;
				lMetrics.HeightPixels = 1200;
				lMetrics.Density = 1.5f;
			}
			Resources.System.Configuration.SmallestScreenWidthDp = (int)(Math.Min(lMetrics.WidthPixels, lMetrics.HeightPixels) / lMetrics.Density);
			Java.Util.Locale.Default = new Java.Util.Locale("nl", "NL");

			Looper.PrepareMainLooper();
			new Handler(Looper.MainLooper).Post(() =>
			{
				var lActivity = (Activity)Activator.CreateInstance(MainLauncher());
				foreach (string lStep in new[] { "OnCreate", "OnStart", "OnResume" })
				{
					var lMethod = typeof(Activity).GetMethod(lStep, BindingFlags.Instance | BindingFlags.NonPublic);
					lMethod.Invoke(lActivity, lMethod.GetParameters().Length == 0 ? null : new object[] { null });
				}
			});
			Looper.Loop();
		}

		// The activity that the app (the assembly the host holds, as an APK holds one) marks [Activity(MainLauncher = true)].
		static Type MainLauncher()
		{
			return Assembly.Load("Dementia").GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
		}
	}
}
