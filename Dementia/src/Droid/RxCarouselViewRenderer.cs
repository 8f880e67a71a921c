/*
 * Drives the horizontal paging of a RxCarouselView on Android. It reaches the HorizontalScrollView
 * inside the base scroll renderer, watches that view's touches to track drag direction, keeps the
 * element's SelectedIndex on the page nearest the centre, and on release snaps the scroll to a
 * whole page. The steps share _deltaX, the _motionDown flag and two one-shot System.Timers.Timer
 * instances whose callbacks run off the UI thread. Setup order matters: OnElementChanged creates
 * the timers and subscribes to the element, and the scroll view is found only when the Renderer
 * property later changes.
 */
using Android.Content;
using Android.Graphics;
using Android.Support.V4.View;
using Android.Util;
using Android.Views;
using Android.Widget;
using Java.Lang;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using XLabs.Forms.Controls;
using System;
using System.Reflection;
using System.ComponentModel;
using System.Timers;
using Rect = Android.Graphics.Rect;

namespace Dementia.Droid
{
    public class RxCarouselViewRenderer : ExtendedScrollViewRenderer
    {
        private int _prevScrollX;
        /// <summary>
        /// Horizontal pixels moved between the last two Move events; negative means dragging back
        /// toward lower pages, and 0 means no recent direction, which SnapScroll treats as
        /// round-to-nearest.
        /// </summary>
        private int _deltaX;
        private bool _motionDown;
        private Timer _deltaXResetTimer;
        private Timer _scrollStopTimer;
        private HorizontalScrollView _scrollView;
        private bool _initialized;
        /// <summary>
        /// Page width taken from the element's ViewWidth, used by ScrollToIndex only while the
        /// scroll view reports no positive width; -1 means unset.
        /// </summary>
        private int _ViewWidth = -1;

        public RxCarouselViewRenderer() : base()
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

            // A 100 ms pause without Move events zeroes the direction, so a drag held still before
            // release snaps to the nearest page.
            _deltaXResetTimer = new Timer(100) { AutoReset = false };
            _deltaXResetTimer.Elapsed += (sender, args) => { _deltaX = 0; };

            _scrollStopTimer = new Timer(200) { AutoReset = false };
            // 200 ms after release the index is recomputed on the main thread, because this
            // callback runs on a thread-pool thread and the work reads the view and sets element
            // properties.
            _scrollStopTimer.Elapsed += (sender, args) => Device.BeginInvokeOnMainThread(() => UpdateSelectedIndex());
            // Subscribing here lets the later Renderer property change trigger the lookup of the
            // inner scroll view.
            e.NewElement.PropertyChanged += ElementPropertyChanged;
        }

        void ElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {

            if (e.PropertyName == "Renderer")
            {
                // Depends on the private field name hScrollView in the Xamarin.Forms
                // ScrollViewRenderer; if the field is absent GetField returns null and the chained
                // GetValue throws.
                _scrollView = (Android.Widget.HorizontalScrollView)typeof(Xamarin.Forms.Platform.Android.ScrollViewRenderer).GetField("hScrollView",
                            BindingFlags.Instance | BindingFlags.NonPublic).GetValue(this);

                if (_scrollView != null)
                {
                    _scrollView.HorizontalScrollBarEnabled = false;
                    _scrollView.Touch += HScrollViewTouch;
                }
                else
                {
                    Android.Util.Log.Info("Debug", "this is an info message");
                }
            }
            // Programmatic SelectedIndex changes scroll the view, but not while a finger is down,
            // so the sets made by UpdateSelectedIndex during a drag do not start a competing
            // scroll.
            if (e.PropertyName == RxCarouselView.SelectedIndexProperty.PropertyName && !_motionDown)
            {
                ScrollToIndex(((RxCarouselView)Element).SelectedIndex);
            }
            // ViewWidth updates are likewise dropped while a finger is down.
            if (e.PropertyName == RxCarouselView.ViewWidthProperty.PropertyName && !_motionDown)
            {
                _ViewWidth = ((RxCarouselView)Element).ViewWidth;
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

        void HScrollViewTouch(object sender, TouchEventArgs e)
        {
            // Leaving Handled false lets the HorizontalScrollView process the event and scroll as
            // usual.
            e.Handled = false;
            // With no scroll view there is nothing to track, so both timers are stopped.
            if (_scrollView == null)
            {
                _deltaXResetTimer.Stop();
                _scrollStopTimer.Stop();
                return;
            }
            switch (e.Event.Action)
            {
                case MotionEventActions.Move:
                    _deltaXResetTimer.Stop();
                    // Example: ScrollX going from 600 to 640 gives _deltaX 40, toward the next
                    // page; each Move restarts the 100 ms reset.
                    _deltaX = _scrollView.ScrollX - _prevScrollX;
                    _prevScrollX = _scrollView.ScrollX;
                    UpdateSelectedIndex();
                    _deltaXResetTimer.Start();
                    break;
                case MotionEventActions.Down:
                    // Stopping the settle timer keeps an earlier release's recompute from running
                    // during the new drag.
                    _motionDown = true;
                    _scrollStopTimer.Stop();
                    break;
                case MotionEventActions.Up:
                    // Clearing the flag first lets SelectedIndex changes from the settle recompute
                    // scroll the view again.
                    _motionDown = false;
                    SnapScroll();
                    _scrollStopTimer.Start();
                    break;
            }
        }

        void UpdateSelectedIndex()
        {
            if (_scrollView != null)
            {
                try
                {
                    // Adding half a width rounds to the nearest page: width 600 and ScrollX 950
                    // give (950 + 300) / 600 = 2, while ScrollX 850 gives 1.
                    int leftVisibleEdge = _scrollView.ScrollX + _scrollView.Width / 2;
                    var rxCarouselView = (RxCarouselView)Element;
                    int prevIndex = rxCarouselView.SelectedIndex;
                    int newIndex = leftVisibleEdge / _scrollView.Width;
                    // Setting SelectedIndex fires the property's change callback, which already
                    // reports the page, so the explicit UpdateSelectedItem then finds it reported
                    // and returns.
                    if (newIndex != prevIndex)
                    {
                        rxCarouselView.SelectedIndex = newIndex;
                        rxCarouselView.UpdateSelectedItem("RxCarouselViewRenderer");
                    }
                } catch (Java.Lang.Exception x) 
                {
                    Android.Util.Log.Debug("Debug", "EXCEPTIOM:" + x.ToString());
                }
            }
        }

        void SnapScroll()
        {
            if (_scrollView == null)
            {
                return;
            }
            // Fractional page position, e.g. ScrollX 800 over width 600 gives 1.333.
            float fIndex = (float)_scrollView.ScrollX / _scrollView.Width;

            // Drag direction picks the candidate page: backward floors, forward ceils, and no
            // recent motion rounds.
            double iIndex = _deltaX < 0
                                ? Java.Lang.Math.Floor(fIndex)
                                : _deltaX > 0 ? Java.Lang.Math.Ceil(fIndex) : Java.Lang.Math.Round(fIndex);
            
            // Share of a page travelled in the drag direction: forward at 1.333 gives 0.333,
            // backward at 1.333 gives 0.667.
            var fPosition = _deltaX < 0 ? 1 - fIndex % 1 : fIndex % 1;
            // Past 30% the scroll moves to the candidate page; otherwise it springs back to
            // SelectedIndex, e.g. a forward drag to ScrollX 700 with width 600 (0.167) returns to
            // the current page.
            if (Java.Lang.Math.Abs(fPosition) > 0.3)
            {
                ScrollToIndex((int)iIndex);
            }
            else
            {
                var rxCarouselView = (RxCarouselView)Element;
                ScrollToIndex(rxCarouselView.SelectedIndex);
            }
        }

        void ScrollToIndex(int targetIndex)
        {
            if (_scrollView == null)
            {
                return;
            }
            // ScreensaverPage.Touch runs on every scroll request that has a scroll view, whether
            // from a drag or a programmatic index change.
            ScreensaverPage.Touch();
            // Uses the live width when positive, otherwise the element's ViewWidth if set: width
            // 0, ViewWidth 600 and index 2 give 1200.
            var targetX = targetIndex * (_scrollView.Width <= 0 ? (_ViewWidth < 0 ? _scrollView.Width : _ViewWidth) : _scrollView.Width);
            // Posting runs the scroll from the view's message queue on the UI thread; EndOfScroll
            // is called right after the smooth scroll starts, not when it finishes.
            _scrollView.Post(new Runnable(() => {
                _scrollView.SmoothScrollTo(targetX, 0);
                var c = (RxCarouselView)Element;
                c.EndOfScroll();
            }));
        }

        public override void Draw(Canvas canvas)
        {
            base.Draw(canvas);

            // Only the first draw positions the view, jumping without animation to SelectedIndex
            // times the renderer's own width; the flag is set even when no scroll view was found,
            // so later draws do not retry.
            if (_initialized)
            {
                return;
            }

            _initialized = true;
            var rxCarouselView = (RxCarouselView)Element;
            if (_scrollView != null)
            {
                _scrollView.ScrollTo(rxCarouselView.SelectedIndex * Width, 0);
            }
        }

        /// <summary>
        /// The renderer's own view declines touches and does not intercept them, leaving them to
        /// the inner HorizontalScrollView whose Touch event feeds HScrollViewTouch.
        /// </summary>
        public override bool OnTouchEvent(MotionEvent e)
        {
            return false;
        }
         
        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {
            return false;
        }
    
    }
}
