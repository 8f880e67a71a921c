/*
 * Plays a video file for a RxVideoView on Android through a native VideoView. When an element is
 * attached, the renderer wires the element's Start, Stop, Pause and Unpause actions to its own
 * methods, creates the VideoView from the element's FileSource and registers as a surface
 * callback. Those methods set the element's IsPlaying and IsPaused flags before acting on the
 * view. On detachment or surface destruction the callback is removed.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Media;
using Android.Net;
using Android.Widget;
using Java.IO;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Android.Views;
using Dementia;
using Dementia.Droid;

[assembly: ExportRenderer(typeof(RxVideoView), typeof(RxVideoViewRenderer))]
namespace Dementia.Droid
{
    public class RxVideoViewRenderer : ViewRenderer<RxVideoView, VideoView>, ISurfaceHolderCallback
    {
        public RxVideoViewRenderer()
        {
        }

        #region ISurfaceHolderCallback implementation

        public void SurfaceChanged(ISurfaceHolder holder, Android.Graphics.Format format, int width, int height)
        {
        }

        public void SurfaceDestroyed(ISurfaceHolder holder)
        {
            if (Control != null && Control.Holder != null)
            {
                Control.Holder.RemoveCallback(this);
            }
        }
        #endregion

        private RxVideoView _TopLevel;
        private VideoView videoview;
        protected override void OnElementChanged(ElementChangedEventArgs<RxVideoView> e)
        {

            base.OnElementChanged(e);

            // A null new element means the renderer is being detached, so only the surface
            // callback is removed.
            if (e == null || e.NewElement == null)
            {
                if (Control != null && Control.Holder != null)
                {
                    Control.Holder.RemoveCallback(this);
                }
                return;
            }
            _TopLevel = e.NewElement;
            // Assigning delegates lets shared code control playback through the element without
            // referencing this renderer.
            _TopLevel.StartAction = delegate
            {
                Play();
            };
            _TopLevel.StopAction = delegate
            {
                Stop();
            };

            _TopLevel.PauseAction = delegate
            {
                Pause();
            };
            _TopLevel.UnpauseAction = delegate
            {
                Unpause();
            };

            videoview = new VideoView(Context);
            var uri = Android.Net.Uri.Parse(e.NewElement.FileSource);
            videoview.SetVideoURI(uri);
            // On completion Stop runs before OnFinishedAction, so listeners see IsPlaying false.
            videoview.Completion += (sender, eventarg) =>
            {
                Stop();
                if ( _TopLevel != null && _TopLevel.OnFinishedAction != null) {
                    // automatically signal any listeners
                    _TopLevel.OnFinishedAction();
                }
            };

            if (_TopLevel.LoopEnabled)
            {
            }
            if (_TopLevel.Embedded)
            {

            }


            // SetNativeControl must come first: Control is null until then, and its Holder is
            // needed to register the surface callback.
            SetNativeControl(videoview);
            Control.Holder.AddCallback(this);

            // Autoplay starts playback right after the control is attached.
            if (_TopLevel.Autoplay) {
                Play();
            }
        }

        public void Stop()
        {
            if (_TopLevel != null)
            {
                _TopLevel.IsPlaying = false;
            }
            // StopPlayback releases the video, so the URI is set again to let a later Play start
            // from the beginning; when nothing is playing the view is left as it is.
            if (videoview != null && videoview.IsPlaying)
            {
                videoview.StopPlayback();
                if (_TopLevel != null)
                {
                    videoview.SetVideoURI(Android.Net.Uri.Parse(_TopLevel.FileSource));
                }
            }
        }
        public void Play()
        {
            if (_TopLevel!=null)
            {
                _TopLevel.IsPlaying = true;
            }
            // Start is called only when the view is not already playing.
            if (videoview != null && !videoview.IsPlaying)
            {
                videoview.Start();
            }
        }

        public void Pause()
        {
            if (_TopLevel != null)
            {
                _TopLevel.IsPaused = true;
            }
            if (videoview != null)
            {
                videoview.Pause();
            }
        }
        public void Unpause()
        {
            if (_TopLevel != null)
            {
                _TopLevel.IsPaused = false;
            }
            // Start resumes from the paused position.
            if (videoview != null)
            {
                videoview.Start();
            }
        }

        public void SurfaceCreated(ISurfaceHolder holder)
        {
        }
    }
}
