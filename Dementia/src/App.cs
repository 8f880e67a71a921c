/*
 * Root Xamarin.Forms application. The constructor runs the static Init for services and settings,
 * wraps RxInitPage in a styled NavigationPage, and mirrors connectivity changes into
 * ModelSettings.HasInternet. It then preloads ModelData and starts a one-second and a one-minute
 * timer. Both timers do work only while AccountService reports a signed-in user, and they pass
 * their ticks on through AppTimer and AppMinuteTimer. Lifecycle overrides raise their own events
 * and track AppIsSleeping. ForceSignOut uses the static SigningOut flag to guard against re-entry.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;

using Xamarin.Forms;

using XLabs;
using XLabs.Ioc;
using XLabs.Enums;
using XLabs.Platform.Mvvm;
using XLabs.Platform.Device;
using XLabs.Platform.Services;
using XLabs.Platform.Services.Media;
using XLabs.Serialization;

using Acr.UserDialogs;
using System.Security.Claims;
using Plugin.Connectivity.Abstractions;
using Plugin.Connectivity;
using Android.Content;
using Microsoft.WindowsAzure.MobileServices;
using Android.Net;


namespace Dementia
{
	public class App : Application
	{
		/// <summary>
		/// Assigned in the constructor only after Init has run. Instance and SetMainPage read it,
		/// so before construction Instance returns null and SetMainPage does nothing.
		/// </summary>
		public static App _Application = null;
		/// <summary>
		/// Set true in OnSleep after the sleep handlers run, and cleared in OnResume before the
		/// resume handlers run, so handlers of either event see false.
		/// </summary>
		public bool AppIsSleeping = false;

		protected NavigationPage _NavigationPage;

		/// <summary>
		/// Stays true from the start of ForceSignOut until its main-thread block finishes. Because
		/// it is reset after the catch, an exception does not leave it stuck.
		/// </summary>
		public static bool SigningOut = false;

		/// <summary>
		/// Raised once per second, and only while a user is signed in.
		/// </summary>
		public event EventHandler<EventArgs> AppTimer;
		/// <summary>
		/// Raised once per minute, only while signed in and while RxConnectivityChangePage is not
		/// open.
		/// </summary>
		public event EventHandler<EventArgs> AppMinuteTimer;

		public event EventHandler OnSleepEvent;
		public event EventHandler OnStartEvent;
		public event EventHandler OnResumeEvent;

		public App()
		{
			// Init is static. Any failure inside it is caught and written to the console, so
			// construction continues even if services are missing.
			Init();

			App._Application = this;


			NavigationPage lNavigationPage = null;

			RxStats.Init();



			{
				
				_NavigationPage = new NavigationPage(new RxInitPage());
				_NavigationPage.BarBackgroundColor = _NavigationPage.BackgroundColor = RxColors.HEADER_BKG_COLOR;
				_NavigationPage.BarTextColor = RxColors.HEADER_TEXT_COLOR;
				MainPage = _NavigationPage;
			}

			// Only the disconnected case is written here. If the device is connected, HasInternet
			// keeps whatever value it already had.
			if(CrossConnectivity.Current != null){
				if(!CrossConnectivity.Current.IsConnected)
					ModelSettings.HasInternet = false;
			}

			// Phones only update the flag. Other idioms also open RxConnectivityChangePage when
			// the connection drops, unless it is already open, and close it when the connection
			// returns.
			CrossConnectivity.Current.ConnectivityChanged += (a, args) =>
			{
				if(!args.IsConnected){
					ModelSettings.HasInternet = false;

					if(Device.Idiom != TargetIdiom.Phone && !RxConnectivityChangePage._IsOpened){
						RxConnectivityChangePage.Launch();
					}

				}else{
					ModelSettings.HasInternet = true;
					if(Device.Idiom != TargetIdiom.Phone && RxConnectivityChangePage._IsOpened && RxConnectivityChangePage.Current != null){
						RxConnectivityChangePage.Current.Close();
					}
				}
			};
		
			//preload account info
			ModelData.mThis.Load();


			// Device.StartTimer repeats while the callback returns true. Both callbacks always
			// return true, so these timers run for the life of the app.
			Device.StartTimer(TimeSpan.FromMilliseconds(1000.0), OnSecondTimer);
			Device.StartTimer (TimeSpan.FromMilliseconds (60000.0), OnMinuteTimer);
		}

		/// <summary>
		/// The screensaver's idle timer: ResetTimer counts as user activity.
		/// </summary>
		public class Screensaver
		{
			public void ResetTimer()
			{
				ScreensaverPage.Touch();
			}
		}

		/// <summary>
		/// Single shared instance, so callers can report activity without creating their own.
		/// </summary>
		public static readonly Screensaver myScreensaver = new Screensaver();

		public static App Instance
		{
			get { return _Application; }
		}

		public NavigationPage Navigation{
			get{
				return _NavigationPage;
			}
		}
		/// <summary>
		/// Returns early when no IXFormsApp is registered. In that case strings, fonts, preferences
		/// and IAP stay uninitialised. The lifecycle handlers attached below only log to the
		/// console.
		/// </summary>
		public static void Init()
		{
			try
			{
				IXFormsApp app = XLabs.Ioc.Resolver.Resolve<IXFormsApp>();
				if (app == null)
					return;

				Strings.Instance.Load("nl");

				ModelSettings.InitScreen();
				RxFonts.InitValues();

				Preferences.InitValues();

				RxIAPService.Instance.Init();
				ModelData.UniqueInstanceId = "start";


				MomentView.PreloadHTMLString();

				app.Closing += (object o, EventArgs e) =>
				{
					Console.WriteLine("Application Closing");
				};


				app.Error += (object o, EventArgs e) =>
				{
					Console.WriteLine("Application Error");
				};

				app.Initialize += (object o, EventArgs e) =>
				{
					Console.WriteLine("Application Initialized");
				};

				app.Resumed += (object o, EventArgs e) =>
				{
					Console.WriteLine("Application Resumed");			
				};

				app.Rotation += (object o, XLabs.EventArgs<Orientation> e) =>
				{
					Console.WriteLine("Application Rotated");
				};

				app.Startup += (object o, EventArgs e) =>
				{
					Console.WriteLine("Application Startup");
				};

				app.Suspended += (object o, EventArgs e) =>
				{
					Console.WriteLine("Application Suspended");
				};

                IDevice device = XLabs.Ioc.Resolver.Resolve<IDevice>();
                var serialization = XLabs.Ioc.Resolver.Resolve(typeof(IJsonSerializer));
                var serializers = XLabs.Ioc.Resolver.ResolveAll<XLabs.Serialization.ISerializer>();
                var containers = XLabs.Ioc.Resolver.ResolveAll(typeof(IDependencyContainer));

			}
			catch(Exception e){
				// An exception at any step skips all remaining steps of Init.
				Console.WriteLine(e.ToString());
			}

		}


		public static void SetMainPage(Page pPage){
			if(_Application != null){
				_Application.MainPage = pPage;
			}
		}

		protected override void OnStart()
		{
            if (OnStartEvent != null)
                OnStartEvent(this, new EventArgs());
        }

        protected override void OnSleep()
		{
            if (OnSleepEvent != null)
                OnSleepEvent(this, new EventArgs());
        
			AppIsSleeping = true;
		}

		protected override void OnResume()
		{
			AppIsSleeping = false;

			if(Device.Idiom != TargetIdiom.Phone){
				// Only non-phone idioms call EnableSleep(false) on resume.
				ModelData.EnableSleep(false);
			}

		    if (OnResumeEvent != null)
                OnResumeEvent(this, new EventArgs());
        }

        public bool OnBackPressed()
        {           
            // Always returns false.
            return false;
        }

        private bool OnSecondTimer()
        {
			if (AccountService.Instance._IsSignedIn) {

				if(Device.Idiom != TargetIdiom.Phone){
					RxConnectivityChangePage.Refresh();
				}

				if (AppTimer != null)
					AppTimer(this, new EventArgs());
			}

            return true;
        }



        private bool OnMinuteTimer()
		{
			// Returns true so the timer keeps running, but skips every minute task while the
			// connectivity page is open.
			if (RxConnectivityChangePage._IsOpened)
				return true;

			
			if (AccountService.Instance._IsSignedIn)			
			{                
				
				RxConnectivityChangePage.CheckBattery ();

				if (Preferences._Simulator) {
					// Posted to the main thread without waiting. The timer callback returns at
					// once, so this check can still be running when the next minute ticks.
					Device.BeginInvokeOnMainThread (async () => {

						await AccountService.Instance.CheckSubscriptionAccount (AccountService.Instance.Account.Username);

					});
				}

				if (AccountService.Instance.RequiresKeepAlive ()) {
					Device.BeginInvokeOnMainThread (async () => {

						await AccountService.Instance.KeepAlive (false);

					});
				}

				
				// Outside night mode, non-phones refresh the screensaver with -1 and the alarm
				// list is refreshed. During night mode, non-phones refresh the screensaver with 30
				// only when it is not already open.
				if (!AccountService.Instance.User.IsNightModeActive()) {
					if(Device.Idiom != TargetIdiom.Phone){
						ScreensaverPage.Refresh(-1);
					}

					RxAlarmPage.RefreshList();
				}else{
					if (!ScreensaverPage._IsOpened && Device.Idiom != TargetIdiom.Phone) {													
						ScreensaverPage.Refresh(30);
					}
				}
                

                if (AppMinuteTimer != null)
					AppMinuteTimer(this, new EventArgs());
			}

			return true;
		}

		/// <summary>
		/// Shows an alert when offline, and returns the same flag either way.
		/// </summary>
		public bool CheckInternet(){
			
			if (!ModelSettings.HasInternet) {
				DialogService.Alert (Strings.NoInternetConnection, Strings.InternetRequired);
			}
			return ModelSettings.HasInternet;
		}



		/// <summary>
		/// Declared async void, so callers can neither await it nor catch its errors. The short
		/// delay yields before the work moves to the main thread.
		/// </summary>
		public static async void ForceSignOut(){

			if (SigningOut) {

				return;
			}

			SigningOut = true;
			await System.Threading.Tasks.Task.Delay (10);

			Device.BeginInvokeOnMainThread (async () => {

				try

				{
					DialogService.ShowLoading(Strings.SignOut);

					// Name used in the unfriended message. It is empty when there is no User, and
					// the literal "uw mantelzorger" when the user is not IsMantelzorger. Otherwise
					// it is the patient's FullName, or "uw zorgontvanger" when there is no
					// patient.
					string lName = AccountService.Instance.User == null ? string.Empty : (!AccountService.Instance.User.IsMantelzorger ? "uw mantelzorger" : (AccountService.Instance.Patient == null ? "uw zorgontvanger" : AccountService.Instance.Patient.FullName));


					InstellingenViewKoppelen.SendUserUpdateMsg(AccountService.Instance.GetPatientUniqueId(), false);


					if(RxInitPage.mThis != null){

						// Waits up to 15 one-second delays for the relevant page to finish
						// handling. The loop stops early once the phone main page (on phones) or
						// MijnDagPage reports it is not busy. If neither page exists, the full 15
						// seconds pass.
						for(int i = 0; i < 15; i++){

							if(Preferences.IsPhone && RxInitPage.mThis._MobileMainPage != null && !RxInitPage.mThis._MobileMainPage.IsHandlingProcess()){
								break;
							}else if(RxInitPage.mThis._MijnDagPage != null && !RxInitPage.mThis._MijnDagPage.IsHandlingProcess()){
								break;
							}

							await Task.Delay(1000);

						}

					}


					DialogService.HideLoading();
					await UserDialogs.Instance.AlertAsync(string.Format(Strings.HasUnfriended, lName), Strings.Koppelingen, Strings.OK);

					AccountService.Instance.SignOut();

					if(RxInitPage.mThis != null){
						
						// iOS resets states before popping to the root. Other platforms call
						// PrepareReset, pop, and then reset.
						if(Preferences._IOS){
							RxInitPage.mThis.ResetStates();
							await App.Instance.Navigation.Navigation.PopToRootAsync();
						}else{
							RxInitPage.mThis.PrepareReset();
							await App.Instance.Navigation.Navigation.PopToRootAsync();
							RxInitPage.mThis.ResetStates();
						}
	
					}

				}
				catch (Exception e) {
					// Shows the stack trace in an alert. The loading dialog may still be visible
					// if the failure came before HideLoading.
					DialogService.Alert(": Error Signout", e.StackTrace);


				}

				SigningOut = false;

			});
		}

		/// <summary>
		/// Reads an embedded resource from the assembly that holds RxInitPage. The prefix depends
		/// on platform: for pFile "a.html" on Android it is "Dementia.Droid.HTML.a.html". If the
		/// resource is not found, an empty string is returned.
		/// </summary>
		public string LoadResouce(string pFile, string pFolder = "HTML/"){

			var name = pFile.Replace("//", ".");
			var folder = pFolder.Replace("//", ".");

			var assembly = typeof(RxInitPage).GetTypeInfo().Assembly;

			string lPath = "Dementia.Droid.HTML."+pFile;
			if (Preferences._IOS)
				lPath = "Dementia.iOS.HTML." + pFile;

            Stream lStream = assembly.GetManifestResourceStream(lPath);

			string lHTML = string.Empty;

			if (lStream != null)
			{
				using (var reader = new StreamReader(lStream))
				{
					lHTML = reader.ReadToEnd();
				}
			}

			return lHTML;
		}
	}
}
