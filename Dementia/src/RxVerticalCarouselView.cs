/*
 * Setting SelectedIndex, from code or a two-way binding, runs UpdateSelectedItem through the
 * property-changed callback, which compares it with mReportedIndex before calling mFunc.
 */
using System;
using Xamarin.Forms;
using XLabs.Forms.Controls;

namespace Dementia
{
    /// <summary>
    /// Vertical twin of RxCarouselView: pages by whole heights (RxVerticalCarouselViewRenderer)
    /// and reports each new SelectedIndex once to mFunc.
    /// </summary>
    public class RxVerticalCarouselView : ExtendedScrollView
    {
        public static readonly BindableProperty SelectedIndexProperty = BindableProperty.Create("SelectedIndex", typeof(int), typeof(RxVerticalCarouselView), 0, BindingMode.TwoWay,
            propertyChanged: (pBindable, pOld, pNew) => ((RxVerticalCarouselView)pBindable).UpdateSelectedItem("SelectedIndex"));

        public Action<RxVerticalCarouselView, int> mFunc;

        /// <summary>
        /// Starts at 0, the property default, so a first selection of 0 is not reported; for
        /// example, 0 to 2 calls mFunc(this, 2).
        /// </summary>
        private int mReportedIndex;

        public RxVerticalCarouselView()
        {
            Orientation = ScrollOrientation.Vertical;
        }

        public int SelectedIndex
        {
            get { return (int)GetValue(SelectedIndexProperty); }
            set { SetValue(SelectedIndexProperty, value); }
        }

        public void UpdateSelectedItem(string pCaller)
        {
            int lIndex = SelectedIndex;
            if (lIndex == mReportedIndex)
                return;

            // This is stored before mFunc runs, so a change made inside mFunc is compared with the
            // new index.
            mReportedIndex = lIndex;
            if (mFunc != null)
                mFunc(this, lIndex);
        }
    }
}
