/*
 * Shows CarouselView items as ViewPager pages, with each page being the element's ItemTemplate
 * bound to one item. The adapter asks the renderer to create and release page views, and both keep
 * a dictionary keyed by position. Released templates are pushed onto a cache stack and reused for
 * the next page instead of being recreated. The pager's current page and the element's CurrentItem
 * are kept in step in both directions, and a new ItemsSource installs a fresh adapter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using Android.Support.V4.View;
using Android.Views;

using Dementia.Controls;

using Xamarin.Forms.Platform.Android;

[assembly: Xamarin.Forms.ExportRenderer(typeof(CarouselView), typeof(Dementia.Renderers.CarouselViewRenderer))]
namespace Dementia.Renderers {

	public class CarouselViewAdapter : PagerAdapter {
		CarouselViewRenderer mRenderer;
		Dictionary<int, Android.Views.View> mViews = new Dictionary<int, Android.Views.View>();

		public CarouselViewAdapter(CarouselViewRenderer renderer)
		{
			if (renderer == null)
				throw new ArgumentNullException("renderer");
			mRenderer = renderer;
		}

		public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
		{
			var view = mRenderer.CreateView(position);

			if (view != null) {
				container.AddView(view);
			}

			mViews[position] = view;

			// The page key handed to the pager is the boxed position, which IsViewFromObject casts
			// back to look up the stored view.
			return new Java.Lang.Integer(position);
		}

		public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object key)
		{
			Android.Views.View view;

			// Positions never created here are ignored, so destroy requests for unknown pages do
			// nothing.
			if (!mViews.TryGetValue(position, out view))
				return;

			mRenderer.RemoveView(position);
			mViews.Remove(position);

			container.RemoveView(view);
		}

		public override bool IsViewFromObject(Android.Views.View view, Java.Lang.Object key)
		{
			Android.Views.View existing;

			if (!mViews.TryGetValue((int)key, out existing)) {
				return false;
			}

			return view == existing;
		}

		public override int Count {
			get { return mRenderer.ItemCount; }
		}
	}

	public class CarouselViewRenderer : ViewRenderer<CarouselView, ViewPager> {
		class ViewItem {
			public Xamarin.Forms.View View;
			public Xamarin.Forms.Platform.Android.IVisualElementRenderer Renderer;
		}

		Stack<ViewItem> mCache = new Stack<ViewItem>();
		IList mItems;
		Dictionary<int, ViewItem> mViews = new Dictionary<int, ViewItem>();
		ViewPager mViewPager;

		public CarouselViewRenderer()
		{
		}

		public Android.Views.View CreateView(int position)
		{
			ViewItem item;
			if (mCache.Count == 0) {
				item = new ViewItem();
				item.View = (Xamarin.Forms.View)Element.ItemTemplate.CreateContent();

				item.Renderer = Platform.CreateRenderer(item.View);
				// Only new items are laid out, at the element's size at that moment; reused items
				// keep the size they were first given.
				item.View.Layout(new Xamarin.Forms.Rectangle(0, 0, Element.Width, Element.Height));
			} else {
				item = mCache.Pop();
			}

			item.View.BindingContext = Items[position];
			mViews[position] = item;

			return item.Renderer.ViewGroup;
		}

		public void RemoveView(int position)
		{
			ViewItem item;

			if (!mViews.TryGetValue(position, out item))
				return;

			var webView = item.Renderer as WebViewRenderer;

			// Web view templates get an about:blank source as their binding context instead of
			// null.
			if (webView != null) {
				item.View.BindingContext = new Xamarin.Forms.UrlWebViewSource() { Url = "about:blank" };
			} else {
				item.View.BindingContext = null;
			}

			mCache.Push(item);
			mViews.Remove(position);
		}

		protected override void OnElementChanged(ElementChangedEventArgs<CarouselView> element)
		{
			base.OnElementChanged(element);

			// The pager is built only once, on the first element change; later element changes
			// reuse it.
			if (Control == null) {
				mViewPager = new ViewPager(Context);
				mViewPager.Adapter = new CarouselViewAdapter(this);
				mViewPager.CurrentItem = Element.CurrentItem;
                mViewPager.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
                mViewPager.PageSelected += (o, e) => {
					Element.CurrentItem = e.Position;
                    Element?.OnPageSelected(e.Position);
                };
                SetNativeControl(mViewPager);
			}
		}

		protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs eventArgs)
		{
			if (eventArgs.PropertyName == "ItemsSource") {
				// Clearing the cached list makes Items reread the new source, and the fresh
				// adapter replaces the old adapter's pages.
				mItems = null;

				if (mViewPager != null) {
					mViewPager.Adapter = new CarouselViewAdapter(this);
					mViewPager.CurrentItem = Element.CurrentItem;
				}
			} else if (eventArgs.PropertyName == "CurrentItem") {
				if (mViewPager != null) {
					mViewPager.CurrentItem = Element.CurrentItem;
				}
			}

			base.OnElementPropertyChanged(sender, eventArgs);
		}

		IList Items {
			get {
				if (Element.ItemsSource == null) {
					mItems = null;
				} else if (mItems == null) {
					// An IList source is used as it is, so its later changes are seen. Any other
					// sequence is copied once into a list, and changes to it go unseen until
					// ItemsSource is set again.
					mItems = Element.ItemsSource as IList;

					if (mItems == null) {
						mItems = Element.ItemsSource.Cast<object>().ToList();
					}
				}

				return mItems;
			}
		}

		public int ItemCount {
			get {
				// Without a template no pages can be built, so the pager is given zero items.
				if (Items == null || Element.ItemTemplate == null)
					return 0;
				return Items.Count;
			}
		}
	}
}
