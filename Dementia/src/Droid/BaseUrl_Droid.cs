/*
 * Supplies, through the Xamarin.Forms dependency service, the file URI of the Android app's
 * bundled asset folder for use as a base URL.
 */
using System;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using System.Net.Http;

[assembly: Xamarin.Forms.Dependency(typeof(Dementia.Droid.BaseUrl_Droid))]
namespace Dementia.Droid
{
    public class BaseUrl_Droid : IBaseUrl
    {
        public BaseUrl_Droid()
        {
        }

        public String Get() {
            return "file:///android_asset/";
        }
    }
}
