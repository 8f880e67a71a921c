/*
 * Subclasses the Xamarin.Forms Android navigation renderer but changes nothing; its
 * OnElementChanged override only forwards to the base.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using AView = Android.Views.View;
using Android.Util;


namespace Dementia.Droid
{
    /// <summary>
    /// Adds nothing beyond the base navigation renderer.
    /// </summary>
    public class RxNavigationPageRenderer : NavigationRenderer
    {
        public RxNavigationPageRenderer()
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<NavigationPage> e)
        {
            // Any additions belong after this call, so they act on what the base sets up.
            base.OnElementChanged(e);

        }
    }
}
