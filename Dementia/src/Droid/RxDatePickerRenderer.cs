/*
 * Restyles DatePicker controls on Android once the base renderer has built the native view: white
 * background, near-black text (RGB 20, 20, 20) and the shared RxFonts.FontsizeM size in
 * density-independent pixels. Nothing is styled while Control is null.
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
    public class RxDatePickerRenderer : DatePickerRenderer 
    {
        public RxDatePickerRenderer()
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<DatePicker> e)
        {
            base.OnElementChanged(e);

            // this is used by all the date pickers
            if (Control != null)
            {
                Control.SetBackgroundColor(Android.Graphics.Color.White);
                Control.SetTextColor(Android.Graphics.Color.Rgb(20, 20, 20));
                Control.SetTextSize(Android.Util.ComplexUnitType.Dip, (float)RxFonts.FontsizeM);
            }

        }
    }
}
