/*
 * Displays circular images and falls back to a default when the base renderer throws a Java
 * exception while handling a property change. On failure it switches Source to
 * ModelData.ProfileImg, sets CurImageName and calls the element's OnImageFail callback, then logs
 * the exception.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Widget;
using System;
using System.ComponentModel;
using XLabs.Forms.Controls;
using Xamarin.Forms;

namespace Dementia.Droid
{
    public class RxCircleImageRenderer : XLabs.Forms.Controls.CircleImageRenderer
    {
        public RxCircleImageRenderer()
        {
        }
        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                base.OnElementPropertyChanged(sender, e);
            }
            catch (Java.Lang.Exception xEx)
            {
                // The check against ModelData.ProfileImg matters because assigning Source raises
                // another property change. If the default image fails as well, Source is not
                // assigned again and the callback is not called again.
                if (Element != null && Element.Source != ModelData.ProfileImg)
                {
                    Element.Source = ModelData.ProfileImg;

                    RxCircleImage circleImage = Element as RxCircleImage;
                    if (circleImage != null)
                    {
                        circleImage.CurImageName = "profiel";

                        // Call OnImageFail with default image
                        if (circleImage.OnImageFail != null)
                            circleImage.OnImageFail(Element);
                    }
                }
                Console.WriteLine("ignore loaded image... use default! " + xEx.ToString());
            }
        }
    }
}
