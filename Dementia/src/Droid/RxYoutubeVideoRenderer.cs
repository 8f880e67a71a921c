/*
 * Renders RxYoutubeVideoView on Android as a native VideoView with a MediaController, playing the
 * URI given in the element's FileSource as soon as the element is attached. The renderer registers
 * itself as a surface callback with empty handlers and removes that registration on dispose.
 * Shared code can stop playback through the element's StopAction.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Dementia;
using Dementia.Controls;
using Android.Content;
using Android.Widget;
using Android.Net;
using Android.Views;
using Android.Media;

using Android.Graphics;

using Java.Lang;
using Java.IO;
using Java.Util;
using Dementia.Droid;


[assembly: ExportRenderer(typeof(RxYoutubeVideoView), typeof(RxYoutubeVideoRenderer))]
namespace Dementia.Droid
{
    public class RxYoutubeVideoRenderer : ViewRenderer<RxYoutubeVideoView, VideoView>, ISurfaceHolderCallback
    {
        VideoView videoview;

        public RxYoutubeVideoRenderer()
        {
        }

        public void SurfaceChanged(Android.Views.ISurfaceHolder holder, Android.Graphics.Format format, int width, int height)
        {
        }

        public void SurfaceDestroyed(Android.Views.ISurfaceHolder holder)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<RxYoutubeVideoView> e)
        {
            base.OnElementChanged(e);

            // Detaching from an element does nothing further; each non-null element gets a freshly
            // built VideoView.
            if (e.NewElement == null)
                return;

            // The lambda reads Control only when it runs, which is after SetNativeControl below
            // has set it.
            Element.StopAction = () =>
                {
                    Control.StopPlayback();
                }
                ;

            videoview = new VideoView(Context);

			string fileName = e.NewElement.FileSource;
            MediaController mediaController = new MediaController(Context);
            mediaController.SetAnchorView(videoview);
            mediaController.SetMediaPlayer(videoview);
            videoview.SetMediaController(mediaController);

            Android.Net.Uri uri = Android.Net.Uri.Parse(fileName);
            videoview.SetVideoURI(uri);

            SetNativeControl(videoview);

            Control.Holder.AddCallback(this);
            videoview.Start();
        }

        protected override void Dispose(bool disposing)
        {
            // The callback is removed only during explicit disposal, and only while a native
            // control exists.
            if (disposing && Control != null)
                Control.Holder.RemoveCallback(this);
            base.Dispose(disposing);
        }
        /// <summary>
        /// Stops videoview if it has been created; before the first OnElementChanged with an
        /// element it is null, and nothing happens.
        /// </summary>
        public void OnVideoPause(object sender, EventArgs e)
        {
			if (videoview != null)
			{
				videoview.StopPlayback();
			}
        }
            
        public void SurfaceCreated(ISurfaceHolder holder)
        {
        }
    }
}
