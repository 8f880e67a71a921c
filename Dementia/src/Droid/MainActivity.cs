/*
 * Android launcher activity that fills the shared Preferences and ModelSettings values, sets
 * window flags, starts Xamarin.Forms, dialogs, billing and push registration, then loads the Forms
 * App. SetIoc measures the display into ModelSettings and, only on first setup, registers services
 * and installs the XLabs resolver. LockRotation calls SetIoc again with registration off, so
 * screen sizes are recomputed after each orientation request. HandleOrientation runs from SetIoc,
 * OnResume and configuration changes. Activity results go first to billing, then to a callback
 * stored for their request code.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;

using Acr.UserDialogs;

using XLabs.Ioc;
using XLabs.Platform.Device;
using IDevice = XLabs.Platform.Device.IDevice;
using XLabs.Platform.Services;
using XLabs.Platform.Services.Email;
using XLabs.Platform.Services.Media;
using XLabs.Platform.Mvvm;
using XLabs.Serialization;
using XLabs.Forms;

using Xamarin.Forms;

using Xamarin.InAppBilling;

using Norlavia;
using Xamarin;
using ExifLib;


namespace Dementia.Droid
{
	[Activity (Label = "dementia App",
				Icon = "@drawable/icon",
				MainLauncher = true,
				ConfigurationChanges = global::Android.Content.PM.ConfigChanges.Orientation | global::Android.Content.PM.ConfigChanges.ScreenSize,
		        ScreenOrientation = Android.Content.PM.ScreenOrientation.Landscape)]
	public class MainActivity : XFormsApplicationDroid
	{
		/// <summary>
		/// Set in OnCreate and returned by DefaultService; it stays null until the first OnCreate
		/// runs.
		/// </summary>
		public static MainActivity instance;
        private App                                  mApp;
		/// <summary>
		/// Maps request codes to callbacks. AddActivityResult replaces any earlier entry for the
		/// same code, and entries stay after they fire, so every later result with that code runs
		/// the callback again.
		/// </summary>
		private Dictionary<Int32, Action<MainActivity>> _ActivityResults = new Dictionary<int, System.Action<MainActivity>>();

	
		// <summary>
		// Called when the activity is first created.
		// </summary>
		protected override void OnCreate(Bundle bundle)
		{
			Insights.Initialize (Preferences.XamarinInsightsApiKey, this, true);
			base.OnCreate (bundle);

			instance               = this;

			Preferences._IOS        = false;
			EnableDLLs ();

			Preferences.BUILDStr  = Android.OS.Build.Fingerprint;
			if (Preferences.BUILDStr != null) {
				// A fingerprint containing "vbox" or "generic" marks an emulator; that flag later
				// skips GCM and NorlaVia setup.
				Preferences._Simulator = (Preferences.BUILDStr.Contains ("vbox") || Preferences.BUILDStr.Contains ("generic"));
			}

			// Not allow device to go to sleep
    		if (Preferences._AndroidAlwaysOnFlag) 
            {
                Window.SetFlags(WindowManagerFlags.KeepScreenOn, WindowManagerFlags.KeepScreenOn);
            }
			// Fullscreen and ForceNotFullscreen oppose each other, so each branch sets one and
			// clears the other.
			if (Preferences._AndroidFullScreen) 
			{
				Window.AddFlags (WindowManagerFlags.Fullscreen);
				Window.ClearFlags (WindowManagerFlags.ForceNotFullscreen);
			} 
			else 
			{
				Window.AddFlags (WindowManagerFlags.ForceNotFullscreen);
				Window.ClearFlags (WindowManagerFlags.Fullscreen);
			}
			
			Forms.Init(this, bundle);

			// Register dependencies when needed
			if (!Resolver.IsSet) 
			{
				// On first launch no resolver exists, so SetIoc(true) registers services. If the
				// activity is recreated while the resolver survives, the registered app only gets
				// this new activity as its context.
				SetIoc(true);
			} 
			else 
			{
				var app = Resolver.Resolve<IXFormsApp> () as IXFormsApp<XFormsApplicationDroid>;
				app.AppContext = this;
			}

           	// The lambda reads Forms.Context each time a dialog is shown, not once here.
           	UserDialogs.Init (() => (Activity)Forms.Context);

			if (!Preferences._Simulator) 
			{
				RegisterWithGCM ();
   				NorlaViaClientImpl.SetContext(this.ApplicationContext);
			}

			if (!Preferences._AndroidDisplaySystemKeyboard) {
				// Forces keyboard to display only when required
				Window.SetSoftInputMode (SoftInput.StateAlwaysHidden);
			}

			// On phones with _AndroidFullScreen set, ForceNotFullscreen was already cleared, so
			// this leaves neither flag set.
			if (Device.Idiom == TargetIdiom.Phone) 
			{
				// Override previous fullscreen setting
				Window.ClearFlags (WindowManagerFlags.Fullscreen);
			}
			RxIAPBilling.Instance.Init ();

			LoadApplication(mApp = new Dementia.App());   
		}
		protected override void OnDestroy()
		{
			base.OnDestroy();
			// Billing is shut down after the base teardown.
			RxIAPBilling.Instance.Exit ();
		}
		/// <summary>
		/// Phones lock to portrait unless _AndroidForceLandscape is set; tablets and every other
		/// idiom lock to landscape unless _AndroidForcePortrait is set. pCaller is used only in the
		/// log line.
		/// </summary>
		public void HandleOrientation(String pCaller)
		{
			Console.WriteLine("############### HandleOrientation():" + Device.Idiom +":"+pCaller);
			switch (Device.Idiom) 
			{
				case TargetIdiom.Phone: 
				{
					Console.WriteLine("############### Device IDIOM:TargetIdiom.Phone");
					if (Preferences._AndroidForceLandscape)
					{
						LockRotation (Orientation.Landscape);
					}
					else
					{
						LockRotation (Orientation.Portrait);
					}
					break;
				}
				case TargetIdiom.Tablet: 
				{
		            Console.WriteLine("(\"###############Device IDIOM:TargetIdiom.Tablet");
					if (Preferences._AndroidForcePortrait)
					{
						LockRotation (Orientation.Portrait);
					}
					else
					{
						LockRotation (Orientation.Landscape);
					}
					break;
				}
				default: 
				{
		            Console.WriteLine("(\"###############Device IDIOM:TargetIdiom.Unsupported");
					if (Preferences._AndroidForcePortrait)
					{
						LockRotation (Orientation.Portrait);
					}
					else
					{
						LockRotation (Orientation.Landscape);
					}
					break;
				}
			}
		}
		public override void OnConfigurationChanged (Android.Content.Res.Configuration newConfig)
		{
			base.OnConfigurationChanged (newConfig);
           HandleOrientation("OnConfigurationChanged");
        }
		/// <summary>
		/// After setting RequestedOrientation this calls SetIoc(false), which skips
		/// HandleOrientation, so the chain SetIoc(true) → HandleOrientation → LockRotation →
		/// SetIoc(false) ends there instead of recursing.
		/// </summary>
		private void LockRotation(Orientation orientation )
		{
			switch (orientation) 
			{
				case Orientation.Portrait:
				{
					RequestedOrientation = ScreenOrientation.Portrait;
            		break;
				}
				case Orientation.Landscape:
				{
					RequestedOrientation = ScreenOrientation.Landscape;
            		break;
				}
			}
			SetIoc (false);
		}
        /// <summary>
        /// Truncates toward zero: 480 px at density 3.0 gives 160 dp, and 100 px at 3.0 gives 33.
        /// </summary>
        private int ConvertPixelsToDp(float pixelValue)
        {
            var dp = (int) ((pixelValue) / Resources.DisplayMetrics.Density);
            return dp;
        }
		private void SetIoc(Boolean pAllowOrientation)
		{
			// Create IoC container
            SimpleContainer 	Container = new XLabs.Ioc.SimpleContainer ();

			// A new app object is built on every call but is registered only when
			// pAllowOrientation is true.
			var app = new XFormsAppDroid ();

			// Initialize the application
			app.Init (this, true);

			if (pAllowOrientation)
			{
				HandleOrientation("SetIOC");	
			}

			var path	= app.AppDataDirectory;

			// Set the device width and height
			var device = AndroidDevice.CurrentDevice;
			if (device != null)
			{
				// These values are overwritten by the idiom branch below.
				ModelSettings.DeviceWidth =  Math.Max(device.Display.Width, device.Display.Height);
				ModelSettings.DeviceHeight=  Math.Min(device.Display.Width, device.Display.Height);
				// Converts pixels to dp: density 2.0 gives a scale of 0.5.
				var lScaleValue = (Double) (1/Resources.DisplayMetrics.Density);
				if (Device.Idiom == TargetIdiom.Phone)
				{
					// Phones treat the shorter side as width and mark portrait; other idioms use
					// the longer side as width. IsPortrait is only ever set to true here.
					ModelSettings.DeviceWidth  = Math.Min(device.Display.Width, device.Display.Height);
					ModelSettings.DeviceHeight = Math.Max(device.Display.Width, device.Display.Height);
					ModelSettings.IsPortrait = true;
				}
				else
				{
					ModelSettings.DeviceWidth  = Math.Max(device.Display.Width, device.Display.Height);
					ModelSettings.DeviceHeight = Math.Min(device.Display.Width, device.Display.Height);
				}

				ModelSettings.DeviceId  = device.Id;	

				Console.WriteLine("################ DEVICE IOC ##############");
				Console.WriteLine("################ DEVICE IOC ##############");
				Console.WriteLine("################ DEVICE IOC ##############");
           		Console.WriteLine("lScaleValue :" 						+ lScaleValue );
				Console.WriteLine("IsInPortrait:" 						+ device.IsInPortrait()+":"+Device.Idiom);
				Console.WriteLine("ModelSettings.DeviceWidth :" 		+ ModelSettings.DeviceWidth +"x"+ ModelSettings.DeviceHeight);
				Console.WriteLine("ModelSettings.DesignScreenWidth :" 	+ ModelSettings.DesignScreenWidth +"x"+ ModelSettings.DesignScreenHeight);
				Console.WriteLine("ModelSettings.DeviceScreenDesignScreenRatioX :" 	+ ModelSettings.DeviceScreenDesignScreenRatioX +"x"+ ModelSettings.DeviceScreenDesignScreenRatioY);
				
				// Translating design screen to device screen size
				ModelSettings.DeviceDensity  			   = lScaleValue;
				// Example: 2560x1600 px at density 2.0 gives 1280 dp wide; if DesignScreenWidth
				// were 1024, RatioX would be 1.25.
				ModelSettings.DeviceScreenDesignScreenRatioX = (lScaleValue * ModelSettings.DeviceWidth)/ModelSettings.DesignScreenWidth;
				ModelSettings.DeviceScreenDesignScreenRatioY = (lScaleValue * ModelSettings.DeviceHeight)/ModelSettings.DesignScreenHeight;
				ModelSettings.SoftwareNavigationHeight = 0;
       			ModelSettings.LanguageCode = device.LanguageCode;
			}

			// Registration happens only on first setup; with false, the container built above is
			// simply dropped.
			if (pAllowOrientation)
			{
				// Register the dependencies
				Container.Register<IDevice>(t => AndroidDevice.CurrentDevice)
					.Register<IDisplay>(t => t.Resolve<IDevice>().Display)
					.Register<IJsonSerializer, XLabs.Serialization.ServiceStack.JsonSerializer>()
					.Register<IEmailService,EmailService>()
					.Register<IMediaPicker, MediaPicker>()
					.Register<ITextToSpeechService, TextToSpeechService>()
					.Register<IDependencyContainer>(Container)
					.Register<IXFormsApp>(app)
					.Register<ISecureStorage>(t => new KeyVaultStorage(t.Resolve<IDevice>().Id.ToCharArray()));

				// Create IoC
				Resolver.SetResolver(Container.GetResolver());
			}
		}
		private void EnableDLLs()
		{
			try 
			{
			} 
			catch (System.Exception ex) 
			{
				ex.ToString ();
			}
		}

		public static MainActivity DefaultService 
		{
			get { return instance; }
		}
		private void RegisterWithGCM ()
		{
			Log.Info ("MainActivity", "Registering device...");

			// Push registration receives this activity.
			RxGcmService.Initialize (this);
		}
		public void StartAppActivity(Intent pIntent)
		{
			this.StartActivity(pIntent);
		}
		/// <summary>
		/// pCode must match the code given to AddActivityResult for the callback to run.
		/// </summary>
		public void StartAppActivity(Intent pIntent,Int32 pCode)
		{
			this.StartActivityForResult (pIntent, pCode);
		}
		public void AddActivityResult(Int32 pCode,System.Action<MainActivity> pAction)
		{
			_ActivityResults [pCode] = pAction;
		}
		protected override void OnActivityResult (int requestCode, Android.App.Result resultCode, Android.Content.Intent data)
		{
				base.OnActivityResult (requestCode, resultCode, data);
				// Billing sees every result before any registered callback does.
				RxIAPBilling.Instance.HandleActivityResult (requestCode, resultCode, data);

				if (_ActivityResults.ContainsKey (requestCode)) 
				{
			    	// The callback receives only the activity, not resultCode or data.
			    	_ActivityResults [requestCode](this);
				}
		}
		public override void OnBackPressed() 
		{
			// When the flag is false the back button does nothing.
			if (ModelSettings.OnBackPressedEnabled) 
			{
				base.OnBackPressed ();
			}
		}
		protected override void OnResume ()
		{
            // Orientation is applied again before the base resume runs.
            HandleOrientation("OnResume");
			base.OnResume ();
		}

	}
}
