/*
 * Connects the RxDrawableImage element to a native RxDrawView. It pushes the element's line colour
 * to the view and clears the view when the element's wipe property changes.
 */
using System.ComponentModel;
using Android.Graphics;
using Dementia.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(Dementia.RxDrawableImage), typeof(RxDrawableImageRenderer))]
namespace Dementia.Droid
{
    public class RxDrawableImageRenderer : ViewRenderer<RxDrawableImage, RxDrawView>
    {
        public RxDrawableImageRenderer()
        {
        }
        protected override void OnElementChanged(ElementChangedEventArgs<RxDrawableImage> e)
        {
            base.OnElementChanged(e);

            // The native view is created only when there was no previous element, and it is given
            // the element as its touch target.
            if (e.OldElement == null)
            {
                var view = new RxDrawView(Context, Element);
                SetNativeControl(view);
                UpdateControl();
            }
        }
        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            if (e.PropertyName == RxDrawableImage.CurrentLineColorProperty.PropertyName)
            {
                UpdateControl();
            }
            else if (e.PropertyName == RxDrawableImage.WipeBoolProperty.PropertyName)
            {
                // Any change of WipeBool clears the drawing; the new value itself is not read.
                WipeControl();
            }
        }

        private void WipeControl ()
        {
            Control.Clear();
        }

        private void UpdateControl () 
        {
            // Converts the Forms colour into an Android colour for the view's paint.
            Control.CurrentLineColor = Element.CurrentLineColor.ToAndroid();
        }
	}
}
