/*
 * Android implementation of ILocalize, combining culture lookup, screen sleep and brightness
 * control, and package version details. All window work goes through the window attributes or
 * flags of MainActivity.instance. SetBrightness remembers the first brightness it ever replaces so
 * that RestoreBrightness can return to it, and EnableSleep is the inverse wrapper over
 * SetAlwaysOn.
 */
using System.Globalization;
using Android.Content;
using Android.Views;
using Dementia;
using Dementia.Droid;
using Xamarin.Forms;

using Java.Lang;
using Java.Util;
using System;
using Android.App;

[assembly: Xamarin.Forms.Dependency(typeof(Localize))]

namespace Dementia.Droid
{
    public class Localize : ILocalize
    {
        public CultureInfo GetCurrentCultureInfo()
        {
            var androidLocale = Locale.Default;
            // Java locales use an underscore where .NET culture names use a hyphen, so en_US
            // becomes en-US. If that name is unknown, the bare language (en) is tried, then the
            // invariant culture.
            var netLanguage = androidLocale.ToString().Replace("_", "-");
            try
            {
                return new CultureInfo(netLanguage);
            }
            catch (CultureNotFoundException)
            {
                try
                {
                    return new CultureInfo(androidLocale.Language);
                }
                catch (CultureNotFoundException)
                {
                    return CultureInfo.InvariantCulture;
                }
            }
        }
        public void EnableSleep(bool pBool)
        {
            SetAlwaysOn(!pBool);
        }
        /// <summary>
        /// double.MinValue marks that no original brightness has been saved yet.
        /// </summary>
        double _oldBrightness = double.MinValue;
        public void SetBrightness(double pRatio)
        {
            if (MainActivity.instance != null)
            {
                WindowManagerLayoutParams LayoutParam = MainActivity.instance.Window.Attributes;
                // Only the first call records the brightness, so later calls, including the one
                // made by RestoreBrightness, never overwrite the saved value.
                if (_oldBrightness == double.MinValue)
                    _oldBrightness = LayoutParam.ScreenBrightness;
                LayoutParam.ScreenBrightness = (float)pRatio;
                // Assigning the attributes back to the window is what applies the new brightness.
                MainActivity.instance.Window.Attributes = LayoutParam;
            }
        }
        public double GetBrightness()
        {
            if (MainActivity.instance != null)
            {
                WindowManagerLayoutParams LayoutParam = MainActivity.instance.Window.Attributes;
                return LayoutParam.ScreenBrightness;
            }
            return 1.0;
        }
        public void RestoreBrightness()
        {
            if (_oldBrightness != double.MinValue)
                SetBrightness(_oldBrightness);
        }
        public string GetVersionNumber()
        {
            var context = Forms.Context;

            return context.PackageManager.GetPackageInfo(context.PackageName, 0).VersionName;
        }
        public string GetBuildNumber()
        {
            var context = Forms.Context;

            return context.PackageManager.GetPackageInfo(context.PackageName, 0).VersionCode.ToString();
        }
        public string GetBuildDate()
        {
            var context = Forms.Context;
            var ms = context.PackageManager.GetPackageInfo(context.PackageName, 0).LastUpdateTime;
            var build_time = new DateTime(1970, 1, 1).Ticks;
            // LastUpdateTime is in milliseconds since 1970, and integer division drops the
            // sub-second part. Example: 86400500 ms gives 86400 s, which is 864000000000 ticks;
            // added to the ticks of 1970-01-01, that gives 2 January 1970.
            var build_ticks = (ms / 1000) * TimeSpan.TicksPerSecond;
            return ModelData.ClearTimeDate(new DateTime(build_time + build_ticks)).ToString("D", ModelData.Culture);
        }
        public void SetAlwaysOn(bool pOn)
        {
            if (pOn)
            {
                // Keeping the screen on also needs this preference flag; without it a request to
                // stay on is ignored, while a request to turn it off always clears the window
                // flag.
                if (Preferences._AndroidAlwaysOnFlag)
                    MainActivity.instance.Window.SetFlags(WindowManagerFlags.KeepScreenOn, WindowManagerFlags.KeepScreenOn);
            }
            else
            {
                MainActivity.instance.Window.ClearFlags(WindowManagerFlags.KeepScreenOn);
            }
        }
    }
}
