// The host's part of Android: creates the MainLauncher activity of the app, calls OnCreate, OnStart and OnResume, and runs the main loop until stopped;
// the line "pause" or "resume" on standard input pauses or resumes the activity, as leaving the app and coming back does.
using System;
using System.Globalization;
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
			// Android gives each app a files folder: here it is under $HOME, where Personal resolves.
			Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.Create);
			Java.Util.Locale.Default = new Java.Util.Locale("nl", "NL");
			// .NET's culture follows the device's locale, as on Android.
			CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = new CultureInfo(Java.Util.Locale.Default.ToString().Replace('_', '-'));

			Looper.PrepareMainLooper();
			new Handler(Looper.MainLooper).Post(() =>
			{
				CultureInfo.CurrentCulture = CultureInfo.DefaultThreadCurrentCulture;
				CultureInfo.CurrentUICulture = CultureInfo.DefaultThreadCurrentUICulture;
				var lActivity = (Activity)Activator.CreateInstance(MainLauncher());
				foreach (string lStep in new[] { "OnCreate", "OnStart", "OnResume" })
					Step(lActivity, lStep);
				new System.Threading.Thread(() =>
				{
					for (string lLine; (lLine = Console.ReadLine()?.Trim()) != null; )
					{
						string lStep = lLine == "pause" ? "OnPause" : lLine == "resume" ? "OnResume" : null;
						if (lStep != null)
							new Handler(Looper.MainLooper).Post(() => Step(lActivity, lStep));
					}
				}) { IsBackground = true }.Start();
			});
			Looper.Loop();
		}

		// Calls the activity's life-cycle step, as Android does.
		public static void Step(Activity pActivity, string pStep)
		{
			var lMethod = typeof(Activity).GetMethod(pStep, BindingFlags.Instance | BindingFlags.NonPublic);
			lMethod.Invoke(pActivity, lMethod.GetParameters().Length == 0 ? null : new object[] { null });
		}

		// The activity that the app (the assembly the host holds, as an APK holds one) marks [Activity(MainLauncher = true)].
		static Type MainLauncher()
		{
			return Assembly.Load("Dementia").GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
		}
	}
}
