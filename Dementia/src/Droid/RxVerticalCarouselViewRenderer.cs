/*
 * Drives vertical paging of a RxVerticalCarouselView on Android. The renderer, itself the Android
 * ScrollView, watches its own touches to track drag direction, keeps the element's SelectedIndex
 * on the page nearest the vertical centre, and on release snaps to a whole page of its own height.
 * _deltaY holds the direction of the last move and is cleared by a one-shot 100 ms timer, a
 * one-shot 200 ms timer recomputes the index on the main thread after release, and _motionDown
 * keeps element-driven scrolls from interrupting a drag. Touch tracking starts only after the
 * Renderer property changes.
 */
using Android.Content;
using Android.Graphics;
using Android.Support.V4.View;
using Android.Widget;
using Android.Views;
using Java.Lang;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using XLabs.Forms.Controls;
using System;
using System.ComponentModel;
using System.Timers;
using Rect = Android.Graphics.Rect;

namespace Dementia.Droid
{
    public class RxVerticalCarouselViewRenderer : ExtendedScrollViewRenderer
    {
        private int _prevScrollY;
        private int _deltaY;
        private bool _motionDown;
        private Timer _deltaYResetTimer;
        private Timer _scrollStopTimer;
        private Android.Widget.ScrollView _scrollView;
        private bool _initialized;

        public RxVerticalCarouselViewRenderer() : base()
        {
        }

        protected override void OnElementChanged(VisualElementChangedEventArgs e)
        {
            var c = new ViewPager(Context);
            base.OnElementChanged(e);

            if (e.NewElement == null)
            {
                return;
            }

            // Timer callbacks run on thread-pool threads; the reset only writes _deltaY, while the
            // settle callback is marshalled to the main thread because it reads the view and sets
            // element properties.
            _deltaYResetTimer = new Timer(100) { AutoReset = false };
            _deltaYResetTimer.Elapsed += (sender, args) => { _deltaY = 0; };

            _scrollStopTimer = new Timer(200) { AutoReset = false };
            _scrollStopTimer.Elapsed += (sender, args) => Device.BeginInvokeOnMainThread(UpdateSelectedIndex);
            e.NewElement.PropertyChanged += ElementPropertyChanged;
        }

        void ElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {

            if (e.PropertyName == "Renderer")
            {
                // Because the renderer is itself the Android ScrollView, it hooks its own Touch
                // event.
                _scrollView = this;

                if (_scrollView != null)
                {
                    _scrollView.VerticalScrollBarEnabled = false;
                    _scrollView.Touch += VScrollViewTouch;
                }
                else
                {
                    Android.Util.Log.Info("Debug", "this is an info message");
                }
            }
          
            // Programmatic SelectedIndex changes scroll the view only when no finger is down, so
            // the sets made by UpdateSelectedIndex during a drag do not start a competing scroll.
            if (e.PropertyName == RxVerticalCarouselView.SelectedIndexProperty.PropertyName && !_motionDown)
            {
                ScrollToIndex(((RxVerticalCarouselView)Element).SelectedIndex);
            }
        }

        public override Rect ClipBounds
        {
            get
            {
                return base.ClipBounds;
            }
            set
            {
                base.ClipBounds = value;
            }
        }

        void VScrollViewTouch(object sender, TouchEventArgs e)
        {
            // Handled stays false so the ScrollView still scrolls; the handler is subscribed only
            // after _scrollView is assigned, so _scrollView is set here.
            e.Handled = false;
            switch (e.Event.Action)
            {
                case MotionEventActions.Move:
                    _deltaYResetTimer.Stop();
                    // Example: ScrollY going from 800 to 760 gives _deltaY -40, a drag back toward
                    // lower pages.
                    _deltaY = _scrollView.ScrollY - _prevScrollY;
                    _prevScrollY = _scrollView.ScrollY;
                    UpdateSelectedIndex();
                    _deltaYResetTimer.Start();
                    break;
                case MotionEventActions.Down:
                    _motionDown = true;
                    _scrollStopTimer.Stop();
                    break;
                case MotionEventActions.Up:
                    _motionDown = false;
                    SnapScroll();
                    _scrollStopTimer.Start();
                    break;
            }
        }

        void UpdateSelectedIndex()
        {
            // Adding half a height rounds to the nearest page: height 800 and ScrollY 1250 give
            // (1250 + 400) / 800 = 2.
            int bottomVisibleEdge = _scrollView.ScrollY + _scrollView.Height / 2;
            var rxCarouselView = (RxVerticalCarouselView)Element;
            int prevIndex = rxCarouselView.SelectedIndex;
            int newIndex = bottomVisibleEdge / _scrollView.Height;
            if (newIndex != prevIndex)
            {
                rxCarouselView.SelectedIndex = newIndex;
                rxCarouselView.UpdateSelectedItem("RxVerticalCarouselViewRenderer");
            }
        }

        void SnapScroll()
        {
            // There is no minimum travel: height 800 and ScrollY 900 give 1.125, so a forward drag
            // ceils to page 2, a backward one floors to 1, and no recent motion rounds to 1.
            float fIndex = (float)_scrollView.ScrollY / _scrollView.Height;
            double iIndex = _deltaY < 0 ? Java.Lang.Math.Floor(fIndex) : _deltaY > 0 ? Java.Lang.Math.Ceil(fIndex) : Java.Lang.Math.Round(fIndex);
            ScrollToIndex((int)iIndex);
        }

        void ScrollToIndex(int targetIndex)
        {
            // ScreensaverPage.Touch runs before the null check, on every call.
            ScreensaverPage.Touch();
            if (_scrollView == null)
            {
                return;
            }
            // Target is the page index times the current height, posted so the smooth scroll runs
            // from the view's message queue.
            var targetY = targetIndex * _scrollView.Height;
            _scrollView.Post(new Runnable(() => _scrollView.SmoothScrollTo(0, targetY)));
        }

        public override void Draw(Canvas canvas)
        {
            base.Draw(canvas);

            // Only the first draw positions the view, jumping without animation to SelectedIndex
            // times Height.
            if (_initialized)
            {
                return;
            }

            _initialized = true;
            var rxCarouselView = (RxVerticalCarouselView)Element;
            if (_scrollView != null)
                _scrollView.ScrollTo(0, rxCarouselView.SelectedIndex * Height);
        }
    }
}
