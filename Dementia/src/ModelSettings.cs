/*
 * Holds process-wide static settings and two separate ways of mapping a design layout onto the
 * device screen. SetScaleFactor and InitScreen fill the density-based ratios used by ScaleX,
 * ScaleY and ScaleUniform. ScreenWidth, ScreenHeight and the ConvertDesign methods instead read
 * the resolved IDevice display and cache its size and ratio on first use. On phones InitScreen
 * recomputes the ratios from the stored DeviceWidth, DeviceHeight and DeviceDensity, so it uses
 * the 1024 x 768, density 1 defaults unless SetScaleFactor ran first.
 */
using System;
using XLabs.Ioc;
using XLabs.Platform.Device;
using System.IO.IsolatedStorage;
using Newtonsoft.Json;
using Splat;
using Acr.UserDialogs;
using Xamarin.Forms;
using System.Linq;

namespace Dementia
{
	public class ModelSettings
	{
		public static TApplicationType ApplicationType = TApplicationType.PATIENT;
		public static bool HasInternet = true;
		public static bool IsPortrait = false;
		static XLabs.Platform.Device.IDisplay mDisplay = null;
		static int mWidth = -1;
		static int mHeight = -1;
		/// <summary>
		/// Components of zero or less mean not yet computed; the ConvertDesign methods fill them on
		/// demand.
		/// </summary>
		static Vec2 mRatio = new Vec2 (0, 0);
		public static int DesignScreenWidth = 1024;
		public static int DesignScreenHeight = 768;
		public static int DeviceWidth = 1024;
		public static int DeviceHeight = 768;
		public static double DeviceScreenDesignScreenRatioX = 1;
		public static double DeviceScreenDesignScreenRatioY = 1;
		public static double DeviceDensity = 1;

		public static IDisplay Screen;
		public static string DeviceId = string.Empty;
		public static string TempPassword = "temporaryPWD";
		private static string _LanguageCode = "nl";
		public static int SoftwareNavigationHeight = 0;
		public static bool OnBackPressedEnabled = true;
		public static string FirmwareVersion = "8.0";

		public static bool IsEmulator
		{
			get { return Preferences._Simulator;  }
		}
		public static string LanguageCode
		{
			get { return _LanguageCode; }
			set { _LanguageCode = "nl"; }
		}

		public static bool IsIOS {
			get { return Preferences._IOS; }
		}



		public static void InitScreen()
		{
			// Phones switch to a 640x960 portrait design. Example: 800 px wide at density 2 gives
			// X ratio 1600/640 = 2.5.
			if (Device.Idiom == TargetIdiom.Phone)
			{
				DesignScreenWidth = 640;
				DesignScreenHeight = 960;
				DeviceScreenDesignScreenRatioX = (DeviceWidth * DeviceDensity)/DesignScreenWidth;
				DeviceScreenDesignScreenRatioY = (DeviceHeight * DeviceDensity)/DesignScreenHeight;
				IsPortrait = true;
			}
			else
				IsPortrait = false;

			// Screen is a cache separate from mDisplay, set here only while still null and only
			// when a device resolves.
			if (ModelSettings.Screen == null) {
				var device = Resolver.Resolve<IDevice> ();
				if (device != null)
					ModelSettings.Screen = device.Display;
			}
		}

		public static int ScreenWidth {
			get {
				// Both getters share this cache, so whichever runs first fills width, height and
				// ratio; orientation is read once, and if the display is null nothing is cached,
				// -1 is returned and the next call retries. Example: a 1920 x 1080 landscape
				// display gives ratio 1.875 x 1.40625 against 1024 x 768.
				if (mDisplay == null) {
					var device = Resolver.Resolve<IDevice> ();
					mDisplay = device.Display;
					if (mDisplay != null) {
						if (device.IsInPortrait ()) {
							mWidth = Math.Min (mDisplay.Width, mDisplay.Height);
							mHeight = Math.Max (mDisplay.Width, mDisplay.Height);
						} else {
							mWidth = Math.Max (mDisplay.Width, mDisplay.Height);
							mHeight = Math.Min (mDisplay.Width, mDisplay.Height);
						}
						mRatio = new Vec2 ((double)mWidth / (double)DesignScreenWidth, (double)mHeight / (double)DesignScreenHeight);

					}
				}
				return mWidth;
			}
		}

		public static int ScreenHeight {
			get {
				if (mDisplay == null) {
					var device = Resolver.Resolve<IDevice> ();
					mDisplay = device.Display;
					if (mDisplay != null) {
						if (device.IsInPortrait ()) {
							mWidth = Math.Min (mDisplay.Width, mDisplay.Height);
							mHeight = Math.Max (mDisplay.Width, mDisplay.Height);
						} else {
							mWidth = Math.Max (mDisplay.Width, mDisplay.Height);
							mHeight = Math.Min (mDisplay.Width, mDisplay.Height);
						}
						mRatio = new Vec2 ((double)mWidth / (double)DesignScreenWidth, (double)mHeight / (double)DesignScreenHeight);

					}
				}
				return mHeight;
			}
		}
		public static void SetScaleFactor(double pDensity,int pWidth,int pHeight)
		{
            DeviceWidth = pWidth;
            DeviceHeight = pHeight;

			// Example: density 2 and 600 px against a 1024-wide design gives X ratio 1200 / 1024 =
			// 1.171875.
			DeviceScreenDesignScreenRatioX = (pDensity * pWidth )/ DesignScreenWidth;
			DeviceScreenDesignScreenRatioY = (pDensity * pHeight) / DesignScreenHeight;
			DeviceDensity = pDensity;
		}
		public static double ScaleX(double pValue) { return DeviceScreenDesignScreenRatioX * pValue;}
		public static double ScaleY(double pValue) { return DeviceScreenDesignScreenRatioY * pValue; }
		/// <summary>
		/// The cast truncates toward zero: with ratio 1.33, ScaleX(10) gives 13.
		/// </summary>
		public static int ScaleX(int pValue) { return (int)ScaleX((double)pValue); }
		public static int ScaleY(int pValue) { return (int)ScaleY((double)pValue); }
		/// <summary>
		/// Portrait uses the X ratio and landscape the Y ratio; with the default designs that is
		/// the shorter design side, 640 or 768.
		/// </summary>
		public static double ScaleUniform(double pValue){ return IsPortrait ? ScaleX (pValue) : ScaleY (pValue);}
		public static int ScaleUniform(int pValue){ return (int)ScaleUniform((double)pValue); }
		public static double ConvertDesignXToScreenX(double pValue) { 
			// A ratio of zero or less triggers a screen size lookup; if that still gives no
			// positive ratio, as when ScreenWidth is -1, the value is returned unscaled.
			if (mRatio.X <= 0.0)
				mRatio.X = (double)ScreenWidth / (double)DesignScreenWidth;
			if (mRatio.X > 0.0)
				return mRatio.X * pValue;
			return pValue;
		}
		public static double ConvertDesignYToScreenY(double pValue) { 
			if (mRatio.Y <= 0.0)
				mRatio.Y = (double)ScreenHeight / (double)DesignScreenHeight;
			if (mRatio.Y > 0.0)
				return mRatio.Y * pValue;
			return pValue;
		}
		public static int ConvertDesignXToScreenX(int pValue) { return (int)ConvertDesignXToScreenX ((double)pValue); }
		public static int ConvertDesignYToScreenY(int pValue) { return (int)ConvertDesignYToScreenY ((double)pValue); }
		public static Size ScaleSize(double pWidth,double pHeight) { return new Size (pWidth, pHeight); }

		public static void Load()
		{

		}
	}
}
