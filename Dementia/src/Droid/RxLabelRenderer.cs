/*
 * Applies a label's FontFamily on Android by loading a TTF file of that name from the app's
 * assets. OnElementChanged loads the font once and caches it in the renderer, while
 * OnElementPropertyChanged reloads the asset on each element property change when a font is named,
 * so later FontFamily changes take effect. Load errors are caught and written to the console.
 */
using System;
using System.ComponentModel;
using Android.Graphics;
using Android.OS;
using Android.Widget;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Android.Views;
using Android.Content.Res;
using Android.Content;

namespace Dementia.Droid
{
    public class RxLabelRenderer : LabelRenderer
    {
        /// <summary>
        /// Once set, a later element change reuses it even if the new element names another font; a
        /// failed load leaves it null, so null is assigned to the view and the next element change
        /// tries again.
        /// </summary>
        private Typeface mFont;

        public RxLabelRenderer()
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Label> e)
        {
            base.OnElementChanged(e);

            string font = string.Empty;
            if (Element != null)
            {
                font = Element.FontFamily;
            }

            TextView view = Control as TextView;
            if (view != null && !string.IsNullOrEmpty(font))
            {
                // A name without .ttf gets it appended, so FontFamily DIN-Regular becomes the
                // asset path DIN-Regular.ttf.
                if (!font.Contains(".ttf"))
                {
                    font = font + ".ttf";
                }
                if (mFont == null)
                {
                    try
                    {
                        mFont = Typeface.CreateFromAsset(Xamarin.Forms.Forms.Context.Assets, font);
                    } catch (System.Exception x) 
                    {
                        System.Console.WriteLine("Exception creating font:"+x.ToString());
                    }
                }
                view.Typeface = mFont;
            }
        }

        /// <summary>
        /// Runs for any property change, not only FontFamily, creating a fresh typeface from assets
        /// each time and bypassing the mFont cache.
        /// </summary>
        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            string font = string.Empty;
            if (Element != null)
            {
                font = Element.FontFamily;
            }

            TextView view = Control as TextView;
            if (view != null && !string.IsNullOrEmpty(font))
            {
                if (!font.Contains(".ttf"))
                {
                    font = font + ".ttf";
                }
                try
                {
                    var typeface = Typeface.CreateFromAsset(Xamarin.Forms.Forms.Context.Assets, font);
                    view.Typeface = typeface;
                } catch (System.Exception x)
                {
                    System.Console.WriteLine("Exception creating font:"+x.ToString());
                }
            }
        }
    }
}
