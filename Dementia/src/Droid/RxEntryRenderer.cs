/*
 * Styles text entries on Android on top of the extended entry renderer: once the native control
 * exists it gets a white background and near-black text (RGB 20, 20, 20). Nothing happens while
 * Control is null.
 */
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using XLabs.Forms.Controls;


namespace Dementia.Droid
{
    public class RxEntryRenderer : ExtendedEntryRenderer
    {
        public RxEntryRenderer()
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            base.OnElementChanged(e);

            if (Control != null)
            {
                base.OnElementChanged(e);

                if (Control != null)
                {

                    Control.SetBackgroundColor(Android.Graphics.Color.White);
                    Control.SetTextColor(Android.Graphics.Color.Rgb(20, 20, 20));
                }
            }
        }
    }
}
