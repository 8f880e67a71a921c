/*
 * Declares a button renderer that adds nothing to ButtonRenderer, so its behavior comes from the
 * base class.
 */
using Android.Graphics;
using Android.Graphics.Drawables;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using AButton = Android.Widget.Button;
using AView = Android.Views.View;
using Android.Widget;
using Android.Content;

namespace Dementia.Droid
{
    public class RxButtonRenderer : ButtonRenderer
    {
        public RxButtonRenderer()
        {
        }


    }
}
