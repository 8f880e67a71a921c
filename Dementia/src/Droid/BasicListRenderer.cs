/*
 * Renders a dynamic list of untyped items on Android, building every row view by deferring
 * entirely to the base renderer.
 */
using System;
using Android.Widget;
using Android.Views;
using Android.Content;
using XLabs.Forms.Controls;

namespace Dementia.Droid
{
    public class BasicListRenderer : DynamicListViewRenderer<Object>
    {
        public BasicListRenderer()
        {
        }

        protected override View GetView(Object item, View convertView, ViewGroup parent)
        {
            return (base.GetView(item, convertView, parent));
        }

    }
}
