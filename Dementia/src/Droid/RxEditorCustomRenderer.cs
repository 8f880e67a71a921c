/*
 * Styles multi-line editors on Android when first attached to an element: loads the DIN-Regular
 * font from the app's assets, sets dark text on a white background and adds a focus-change
 * handler. All of it runs only when OldElement is null, so rebinding from one element to another
 * leaves the control untouched.
 */
using System;
using System.ComponentModel;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using System.Threading;
using XLabs.Forms;

namespace Dementia.Droid
{
    public class RxEditorCustomRenderer : EditorRenderer
    {
        /// <summary>
        /// Cached per renderer, so the font asset is loaded at most once per instance.
        /// </summary>
        private Typeface mFont;
        private bool _inititialized;

        public RxEditorCustomRenderer()
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Editor> e)
        {
            base.OnElementChanged(e);
            if (e.OldElement == null)
            {
                var font = "DIN-Regular";
                TextView view = Control as TextView;
                if (view != null && !string.IsNullOrEmpty(font))
                {
                    // The name gets a .ttf suffix unless it already contains one, giving
                    // DIN-Regular.ttf as the asset path.
                    if (!font.Contains(".ttf"))
                    {
                        font = font + ".ttf";
                    }
                    if (mFont == null)
                    {
                        mFont = Typeface.CreateFromAsset(Xamarin.Forms.Forms.Context.Assets, font);
                    }
                    view.Typeface = mFont;
                    view.SetTextColor(Android.Graphics.Color.Rgb(30, 30, 30));
                    view.SetBackgroundColor(Android.Graphics.Color.White);
                }
              
                // The flag keeps the FocusChange handler from being added twice if this branch
                // runs again on the same renderer.
                if (Control != null && !_inititialized)
                {
                    Control.FocusChange += (sender, evt) =>
                    {
                        if (evt.HasFocus)
                        {
                            ThreadPool.QueueUserWorkItem(s => {
                                Thread.Sleep(100);
                            });
                        }
                    };
                    // needs initialization once
                    _inititialized = true;
                }
            }
        }

    }
}
