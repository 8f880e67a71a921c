using System;
using Xamarin.Forms;
using XLabs.Forms.Controls;

namespace Dementia
{
    /// <summary>
    /// Horizontal scroll view that pages by whole widths; RxCarouselViewRenderer snaps the scroll
    /// and keeps SelectedIndex in step. A new SelectedIndex is reported once through
    /// OnPageChanged and mFunc; EndOfScroll reports the settled page through OnScrollEnded.
    /// </summary>
    public class RxCarouselView : ExtendedScrollView
    {
        public static readonly BindableProperty SelectedIndexProperty = BindableProperty.Create("SelectedIndex", typeof(int), typeof(RxCarouselView), 0, BindingMode.TwoWay,
            propertyChanged: (pBindable, pOld, pNew) => ((RxCarouselView)pBindable).UpdateSelectedItem("SelectedIndex"));

        /// <summary>
        /// The page width to use while the view has no width of its own yet (-1: none).
        /// </summary>
        public static readonly BindableProperty ViewWidthProperty = BindableProperty.Create("ViewWidth", typeof(int), typeof(RxCarouselView), -1);

        public Action<RxCarouselView, int> mFunc;
        public bool _ShowLoading;

        protected bool __Sema_loading_today;
        protected bool __Sema_loading_tomorrow;
        protected bool __Sema_loading_yesterday;

        private int mReportedIndex;

        public RxCarouselView()
        {
            Orientation = ScrollOrientation.Horizontal;
        }

        public int SelectedIndex
        {
            get { return (int)GetValue(SelectedIndexProperty); }
            set { SetValue(SelectedIndexProperty, value); }
        }

        public int ViewWidth
        {
            get { return (int)GetValue(ViewWidthProperty); }
            set { SetValue(ViewWidthProperty, value); }
        }

        /// <summary>
        /// Whole pages the content spans, for example 3 for content 1800 wide in a 600 wide view;
        /// 0 while no width is known.
        /// </summary>
        public int PageCount
        {
            get
            {
                double lPageWidth = (Width > 0) ? Width : ViewWidth;
                if (Content == null || lPageWidth <= 0)
                    return 0;
                double lContentWidth = (Content.WidthRequest > 0) ? Content.WidthRequest : Content.Width;
                return Math.Max(0, (int)(lContentWidth / lPageWidth));
            }
        }

        /// <summary>
        /// Reports SelectedIndex to OnPageChanged and mFunc when it differs from the page reported
        /// last; the caller is named for tracing only.
        /// </summary>
        public void UpdateSelectedItem(string pCaller)
        {
            int lIndex = SelectedIndex;
            if (lIndex == mReportedIndex)
                return;

            mReportedIndex = lIndex;
            OnPageChanged(lIndex);
            if (mFunc != null)
                mFunc(this, lIndex);
        }

        /// <summary>
        /// Called when the scroll has come to rest on SelectedIndex.
        /// </summary>
        public void EndOfScroll()
        {
            OnScrollEnded(SelectedIndex);
        }

        protected virtual void OnPageChanged(int pPageIndex)
        {
        }

        protected virtual void OnScrollEnded(int pPageIndex)
        {
        }
    }
}
