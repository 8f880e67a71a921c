/*
 * Renders an ExtendedTabbedPage and replaces each action bar tab with the TabView layout, which
 * shows the child page's title and icon. SetTabIcons runs when the renderer is attached, after
 * every draw, and when the page's Badges property changes. It only changes tabs that have no
 * custom view yet. After the first successful pass, later calls leave those tabs unchanged.
 */
using Android.Content;
using Android.Util;
using Android.Graphics.Drawables;
using Android.Widget;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Android.App;
using XLabs.Forms.Controls;

namespace Dementia.Droid
{
	public class RxTabbedPageRenderer : TabbedRenderer
	{
		public RxTabbedPageRenderer() { }

		const string COLOR = "#f7f8f8";



		protected override void OnElementChanged(ElementChangedEventArgs<TabbedPage> e)
		{
			// The cast throws for any other page type. A null element returns before
			// base.OnElementChanged runs.
			ExtendedTabbedPage page = (ExtendedTabbedPage)Element;
			if (page == null)
				return;

			base.OnElementChanged(e);


			Element.PropertyChanged += (s_, e_) => {
				// Tab views are rebuilt only once the activity's action bar already has tabs.
				if (e_.PropertyName == "Badges")
				{
					Activity activity = Context as Activity;
					if (activity != null && activity.ActionBar != null && activity.ActionBar.TabCount > 0)
					{
						SetTabIcons();
					}
				}
			};
		}

		protected override void OnAttachedToWindow()
		{
			base.OnAttachedToWindow();

			SetTabIcons();
		}

		protected override void DispatchDraw(Android.Graphics.Canvas canvas)
		{
			base.DispatchDraw(canvas);

			SetTabIcons();
		}

		/// <summary>
		/// Pairs action bar tab i with child page i. Each child is cast to MobilePage, and the cast
		/// throws for other page types. The icon file name is resolved to a drawable resource id by
		/// name. Android returns 0 when no drawable has that name.
		/// </summary>
		private void SetTabIcons()
		{
			TabbedPage page = Element;

			if (page == null)
				return;

			Activity activity = Context as Activity;


			if (activity != null && activity.ActionBar != null && activity.ActionBar.TabCount > 0)
			{
				ExtendedTabbedPage node = ((ExtendedTabbedPage)this.Element);
				for (int i = 0; i < node.Children.Count; i++)
				{
					ActionBar.Tab t = activity.ActionBar.GetTabAt(i);
					MobilePage card = (MobilePage)node.Children[i];

					// Skips tabs that already have a custom view. Because DispatchDraw calls this
					// on every frame, the check keeps it from inflating a new view each time.
					if (t != null && card != null && card.Icon != null && t.CustomView == null)
					{
						Android.Views.View view = activity.LayoutInflater.Inflate(Resource.Layout.TabView, null);

						TextView tabText = (TextView)view.FindViewById(Resource.Id.tabText);

						if (tabText != null)
						{
							tabText.SetText(card.Title, (TextView.BufferType)null);
						}

						ImageView imgIcon = (ImageView)view.FindViewById(Resource.Id.imgIcon);

						if (imgIcon != null)
						{
							int id = this.Context.Resources.GetIdentifier(card.Icon.File, "drawable", this.Context.PackageName);

							imgIcon.SetImageResource(id);
						}


						t.SetCustomView(view);
					}
				}
			}
		}
	}
}
