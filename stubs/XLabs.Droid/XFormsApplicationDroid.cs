// Stand-in for XLabs.Forms' Android application (XLabs): the activity base of the app and the IXFormsApp that reports its life cycle.
using System;
using Android.OS;
using XLabs.Enums;
using XLabs.Platform.Mvvm;
using Xamarin.Forms.Platform.Android;

namespace XLabs.Forms
{
	public class XFormsApplicationDroid : FormsApplicationActivity
	{
		internal event EventHandler Started;
		internal event EventHandler Resumed;
		internal event EventHandler Destroyed;

		protected override void OnStart() { base.OnStart(); Started?.Invoke(this, EventArgs.Empty); }
		protected override void OnResume() { base.OnResume(); Resumed?.Invoke(this, EventArgs.Empty); }
		protected override void OnDestroy() { base.OnDestroy(); Destroyed?.Invoke(this, EventArgs.Empty); }
	}

	public class XFormsAppDroid : IXFormsApp<XFormsApplicationDroid>
	{
		XFormsApplicationDroid _AppContext;

		public event EventHandler Closing;
		public event EventHandler Error;
		public event EventHandler Initialize;
		public event EventHandler Resumed;
		public event EventHandler Startup;
		public event EventHandler Suspended;
		public event EventHandler<EventArgs<Orientation>> Rotation;

		// The app's own files folder.
		public string AppDataDirectory { get { return Environment.GetFolderPath(Environment.SpecialFolder.UserProfile); } }

		public XFormsApplicationDroid AppContext
		{
			get { return _AppContext; }
			set
			{
				if (_AppContext != null)
				{
					_AppContext.Started -= OnStarted;
					_AppContext.Resumed -= OnResumed;
					_AppContext.Destroyed -= OnDestroyed;
				}
				_AppContext = value;
				_AppContext.Started += OnStarted;
				_AppContext.Resumed += OnResumed;
				_AppContext.Destroyed += OnDestroyed;
			}
		}

		/// <summary>
		/// In this stub pInitServices is ignored and Suspended is never raised, unlike XLabs, whose
		/// Init registers the platform's services when asked and raises Suspended when the activity
		/// pauses.
		/// </summary>
		public void Init(XFormsApplicationDroid pContext, bool pInitServices)
		{
			AppContext = pContext;
			Initialize?.Invoke(this, EventArgs.Empty);
		}

		void OnStarted(object pSender, EventArgs e) { Startup?.Invoke(this, e); }
		void OnResumed(object pSender, EventArgs e) { Resumed?.Invoke(this, e); }
		void OnDestroyed(object pSender, EventArgs e) { Closing?.Invoke(this, e); }
	}
}
