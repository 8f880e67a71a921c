/*
 * Restyles Picker controls on Android after the base renderer builds the native view: white
 * background, near-black text (RGB 20, 20, 20) and text size RxFonts.FontsizeM in
 * density-independent pixels; nothing happens while Control is null.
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
    public class RxPickerRenderer : PickerRenderer
    {
        public RxPickerRenderer()
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Picker> e)
        {
            base.OnElementChanged(e);

            if (Control != null)
            {
                Control.SetBackgroundColor(Android.Graphics.Color.White);
                Control.SetTextColor(Android.Graphics.Color.Rgb(20, 20, 20));
                Control.SetTextSize(Android.Util.ComplexUnitType.Dip, (float)RxFonts.FontsizeM);
            }

        }
    }
}
