/*
 * Measures how large text would be drawn on Android by laying it out in a throwaway TextView,
 * serving the ITextMeter interface. Font size and width are taken in raw pixels, and the result is
 * the measured width and height in pixels.
 */
using Android.Graphics;
using Android.Graphics.Drawables;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Dementia.Droid;
using Android.Content;
using Java.Lang;
using String = System.String;
using System;

namespace Dementia.Droid
{
    public class TextMeter_Droid : ITextMeter
    {
        static Typeface textTypeface;

        public TextMeter_Droid()
        {
        }

        public Size MeasureTextSize(string text, double width, double fontSize, string fontName = null)
        {
            var textView = new global::Android.Widget.TextView(global::Android.App.Application.Context);

            textView.Typeface = GetTypeface(fontName);
            textView.SetText(text, global::Android.Widget.TextView.BufferType.Normal);
            textView.SetTextSize(global::Android.Util.ComplexUnitType.Px, (float)fontSize);

            // AtMost caps the width so text wraps at the given width, while an Unspecified height
            // lets the view grow to fit every wrapped line; e.g. width 300 yields a measured width
            // of at most 300.
            var widthSpec = global::Android.Views.View.MeasureSpec.MakeMeasureSpec((int)width, global::Android.Views.MeasureSpecMode.AtMost);
            var heightSpec = global::Android.Views.View.MeasureSpec.MakeMeasureSpec(0, global::Android.Views.MeasureSpecMode.Unspecified);
            textView.Measure(widthSpec, heightSpec);

            return new Size(textView.MeasuredWidth, textView.MeasuredHeight);
        }

        Typeface GetTypeface(string fontName)
        {
            if (fontName == null)
            {
                return Typeface.Default;
            }

            // The typeface is static and built from the first non-null font name only; every later
            // call returns it whatever name is passed, while a null name still gives the default
            // typeface.
            if (textTypeface == null)
            {
                // Both .ttf and .TTF are stripped because Typeface.Create takes a family name, not
                // a file name.
                textTypeface = Typeface.Create(fontName.Replace(".ttf", string.Empty).Replace(".TTF", string.Empty),
                TypefaceStyle.Normal);
            }

            return textTypeface;
        }

        public Size GetImageSize(String filename)
        {
            Size s = new Size(0, 0);
            return s;
        }
    }
}
