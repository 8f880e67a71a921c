// Stand-in for Android.App: Activity and Application, services, notifications and dialogs (shown on the console).
using System;
using Android.Content;
using Android.OS;

namespace Android.App
{
	public enum Result { Canceled = 0, Ok = -1, FirstUser = 1 }

	public class Application : Context
	{
		static Application _Context;

		public static Context Context { get { return _Context ?? (_Context = new Application()); } }

		public override Context ApplicationContext { get { return this; } }
	}

	public class Activity : Context
	{
		readonly Android.Views.Window _Window = new Android.Views.Window();
		readonly ActionBar _ActionBar = new ActionBar();

		public Android.Views.Window Window { get { return _Window; } }
		public ActionBar ActionBar { get { return _ActionBar; } }
		public Android.Views.LayoutInflater LayoutInflater { get { return new Android.Views.LayoutInflater(this); } }
		public Android.Content.PM.ScreenOrientation RequestedOrientation { get; set; }

		protected virtual void OnCreate(Bundle savedInstanceState) { }
		protected virtual void OnStart() { }
		protected virtual void OnResume() { }
		protected virtual void OnPause() { }
		protected virtual void OnDestroy() { }
		public virtual void OnBackPressed() { }
		public virtual void OnConfigurationChanged(Android.Content.Res.Configuration newConfig) { }
		protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }

		public void RunOnUiThread(Action pAction)
		{
			if (System.Threading.Thread.CurrentThread == Looper.MainLooper.Thread)
				pAction();
			else
				new Handler(Looper.MainLooper).Post(pAction);
		}

		// Nothing on this device answers the request: the result comes back cancelled.
		public void StartActivityForResult(Intent pIntent, int pRequestCode)
		{
			StartActivity(pIntent);
			new Handler(Looper.MainLooper).Post(() => OnActivityResult(pRequestCode, Result.Canceled, null));
		}
	}

	public class Service : Context
	{
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ActivityAttribute : Attribute
	{
		public string Label { get; set; }
		public string Icon { get; set; }
		public bool MainLauncher { get; set; }
		public Android.Content.PM.ConfigChanges ConfigurationChanges { get; set; }
		public Android.Content.PM.ScreenOrientation ScreenOrientation { get; set; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ServiceAttribute : Attribute
	{
	}

	public class ActionBar : Java.Lang.Object
	{
		/// <summary>
		/// TabCount is always 0 and GetTabAt always null in this stub, unlike Android, whose action
		/// bar reports the tabs added to it.
		/// </summary>
		public int TabCount { get { return 0; } }
		public Tab GetTabAt(int pIndex) { return null; }
		public void SetIcon(Android.Graphics.Drawables.Drawable pIcon) { }

		public class Tab : Java.Lang.Object
		{
			public Android.Views.View CustomView { get; private set; }
			public Tab SetCustomView(Android.Views.View pView) { CustomView = pView; return this; }
		}
	}

	public class Notification : Java.Lang.Object
	{
		internal string Title;
		internal string Text;

		public class Builder : Java.Lang.Object
		{
			readonly Notification _Notification = new Notification();

			public Builder(Context pContext) { }
			public Builder SetSmallIcon(int pIcon) { return this; }
			public Builder SetContentTitle(string pTitle) { _Notification.Title = pTitle; return this; }
			public Builder SetTicker(string pTicker) { return this; }
			public Builder SetContentText(string pText) { _Notification.Text = pText; return this; }
			public Notification Build() { return _Notification; }
		}
	}

	public class NotificationManager : Java.Lang.Object
	{
		public static NotificationManager FromContext(Context pContext) { return new NotificationManager(); }

		/// <summary>
		/// Notify only writes the title and text to the console; Android posts the notification to
		/// the status bar.
		/// </summary>
		public void Notify(int pId, Notification pNotification)
		{
			Console.WriteLine("Notification " + pId + ": " + pNotification.Title + ": " + pNotification.Text);
		}
	}

	public class PendingIntent : Java.Lang.Object
	{
		public static PendingIntent GetActivity(Context pContext, int pRequestCode, Intent pIntent, int pFlags) { return new PendingIntent(); }
	}

	public class AlertDialog : Java.Lang.Object
	{
		string _Title;
		string _Message;

		public void SetTitle(string pTitle) { _Title = pTitle; }
		public void SetMessage(string pMessage) { _Message = pMessage; }
		/// <summary>
		/// The click handler is ignored here, so it never runs; Android calls it when the user
		/// presses that button.
		/// </summary>
		public void SetButton(string pText, EventHandler<DialogClickEventArgs> pHandler) { }
		public void Show() { Console.WriteLine("AlertDialog: " + _Title + ": " + _Message); }
		public void Dismiss() { }

		public class Builder : Java.Lang.Object
		{
			public Builder(Context pContext) { }
			public AlertDialog Create() { return new AlertDialog(); }
		}
	}
}

namespace Android.Content
{
	public class DialogClickEventArgs : EventArgs
	{
	}
}

namespace Android.Support.V4.App
{
	public static class NotificationCompat
	{
		public class Builder : Java.Lang.Object
		{
			readonly Android.App.Notification.Builder _Builder;

			public Builder(Context pContext) { _Builder = new Android.App.Notification.Builder(pContext); }
			/// <summary>
			/// The content intent is ignored in this stub, unlike Android, which opens it when the
			/// notification is tapped.
			/// </summary>
			public Builder SetContentIntent(Android.App.PendingIntent pIntent) { return this; }
			public Builder SetSmallIcon(int pIcon) { return this; }
			public Builder SetTicker(string pTicker) { return this; }
			public Builder SetAutoCancel(bool pAutoCancel) { return this; }
			public Builder SetContentTitle(string pTitle) { _Builder.SetContentTitle(pTitle); return this; }
			public Builder SetContentText(string pText) { _Builder.SetContentText(pText); return this; }
			public Android.App.Notification Build() { return _Builder.Build(); }
		}
	}
}

namespace Android.Net
{
	public class Uri : Java.Lang.Object
	{
		readonly string _Text;
		Uri(string pText) { _Text = pText; }
		public static Uri Parse(string pText) { return new Uri(pText); }
		public override string ToString() { return _Text; }
	}
}
