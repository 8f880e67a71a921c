// Stand-in for Android.Content: Context (the app's package, resources and services), Intent with extras, receiver attributes.
using System;
using System.IO;
using System.Xml.Linq;

namespace Android.Content
{
	public class Context : Java.Lang.Object
	{
		public const string NotificationService = "notification";

		static XElement _Manifest;

		// The app's AndroidManifest.xml, shipped beside the app.
		internal static XElement Manifest
		{
			get
			{
				if (_Manifest == null)
				{
					string lPath = System.IO.Path.Combine(AppContext.BaseDirectory, "AndroidManifest.xml");
					_Manifest = File.Exists(lPath) ? XElement.Load(lPath) : new XElement("manifest");
				}
				return _Manifest;
			}
		}

		public virtual Context ApplicationContext { get { return Android.App.Application.Context; } }
		public virtual Android.Content.Res.Resources Resources { get { return Android.Content.Res.Resources.System; } }
		public string PackageName { get { return (string)Manifest.Attribute("package"); } }
		public Android.Content.PM.PackageManager PackageManager { get { return new Android.Content.PM.PackageManager(); } }
		public Android.Content.Res.AssetManager Assets { get { return new Android.Content.Res.AssetManager(); } }

		public virtual Java.Lang.Object GetSystemService(string pName)
		{
			// Only the notification service is given, and any other name gives null, where Android
			// returns its other system services too.
			if (pName == NotificationService)
				return new Android.App.NotificationManager();
			return null;
		}

		// No other app is on this device: the intent is shown and nothing answers it.
		public virtual void StartActivity(Intent pIntent)
		{
			Console.WriteLine("StartActivity: " + pIntent);
		}
	}

	public class Intent : Java.Lang.Object
	{
		public const string ActionBootCompleted = "android.intent.action.BOOT_COMPLETED";

		Type _Component;

		public Intent() { }
		public Intent(string pAction) { Action = pAction; }
		public Intent(Context pContext, Type pType) { _Component = pType; }

		public string Action { get; private set; }
		public Android.OS.Bundle Extras { get; private set; }

		public Intent SetAction(string pAction) { Action = pAction; return this; }

		public Intent PutExtra(string pName, string pValue)
		{
			if (Extras == null)
				Extras = new Android.OS.Bundle();
			Extras.PutString(pName, pValue);
			return this;
		}

		public override string ToString() { return "Intent { act=" + Action + (_Component != null ? " cmp=" + _Component.Name : "") + " }"; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class BroadcastReceiverAttribute : Attribute
	{
		public string Permission { get; set; }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class IntentFilterAttribute : Attribute
	{
		public IntentFilterAttribute(string[] pActions) { Actions = pActions; }
		public string[] Actions { get; private set; }
		public string[] Categories { get; set; }
	}
}

namespace Android.Content.PM
{
	[Flags]
	public enum ConfigChanges { Orientation = 0x80, ScreenSize = 0x400 }

	public enum ScreenOrientation { Unspecified = -1, Landscape = 0, Portrait = 1 }

	public class PackageInfo : Java.Lang.Object
	{
		public string VersionName;
		public int VersionCode;
		public long LastUpdateTime;
	}

	public class PackageManager : Java.Lang.Object
	{
		// Read from the app's manifest; the update time is when the app's files were written.
		public PackageInfo GetPackageInfo(string pPackageName, int pFlags)
		{
			var lManifest = Context.Manifest;
			XNamespace lAndroid = "http://schemas.android.com/apk/res/android";
			var lWritten = File.GetLastWriteTimeUtc(typeof(PackageManager).Assembly.Location);
			return new PackageInfo
			{
				VersionName = (string)lManifest.Attribute(lAndroid + "versionName"),
				VersionCode = (int?)lManifest.Attribute(lAndroid + "versionCode") ?? 0,
				LastUpdateTime = new DateTimeOffset(lWritten).ToUnixTimeMilliseconds()
			};
		}
	}
}

namespace Android.Content.Res
{
	public enum Orientation { Undefined = 0, Portrait = 1, Landscape = 2 }

	public class Configuration : Java.Lang.Object
	{
		public int SmallestScreenWidthDp;
	}

	public class AssetManager : Java.Lang.Object
	{
	}

	public class Resources : Java.Lang.Object
	{
		// The one device of this machine; the host fills it from its device profile.
		public static Resources System { get; } = new Resources();

		public Android.Util.DisplayMetrics DisplayMetrics { get; } = new Android.Util.DisplayMetrics();
		public Configuration Configuration { get; } = new Configuration();

		// Looks the name up in the app's generated Resource class (named by its ResourceDesigner attribute); 0 when absent.
		public int GetIdentifier(string pName, string pDefType, string pDefPackage)
		{
			var lField = Android.Runtime.ResourceDesignerAttribute.Find(pDefType, pName);
			return lField != null ? (int)lField.GetValue(null) : 0;
		}
	}
}
