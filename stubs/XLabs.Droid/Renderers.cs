// Stand-in for XLabs.Forms' Android renderers (XLabs): bases of the app's renderers; nothing is drawn.
using Android.Views;
using Xamarin.Forms.Platform.Android;

namespace XLabs.Forms.Controls
{
	public class CircleImageRenderer : ImageRenderer
	{
	}

	public class ExtendedEntryRenderer : EntryRenderer
	{
	}

	public class ExtendedScrollViewRenderer : ScrollViewRenderer
	{
	}

	public class DynamicListViewRenderer<T> : ViewRenderer<Xamarin.Forms.ListView, ViewGroup>
	{
		// The row's view for the item: the one offered for reuse, else a new one.
		protected virtual View GetView(T item, View convertView, ViewGroup parent)
		{
			return convertView ?? new Android.Widget.TextView(Context);
		}
	}
}
