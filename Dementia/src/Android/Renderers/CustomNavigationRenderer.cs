/*
 * Replaces the Android renderer for navigation pages so that, each time it is bound to an element,
 * the hosting activity's action bar icon becomes a transparent color drawable.
 */
using Android.App;
using Android.Graphics.Drawables;
using Android.Widget;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace Android.Renderers
{
    public class CustomNavigationRenderer : NavigationRenderer
    {
        public CustomNavigationRenderer()
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<NavigationPage> e)
        {
            base.OnElementChanged(e);
            RemoveAppIconFromActionBar();

        }

        private void RemoveAppIconFromActionBar()
        {
            // Context must be an Activity; the cast throws InvalidCastException otherwise.
            var ab = ((Activity)this.Context).ActionBar;
            ab.SetIcon(new ColorDrawable(Color.Transparent.ToAndroid()));
        }
    }
}
