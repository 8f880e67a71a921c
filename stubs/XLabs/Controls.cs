// Stand-in for XLabs.Forms.Controls (XLabs): the Forms controls the app builds on.
using System;
using Xamarin.Forms;

namespace XLabs.Forms.Controls
{
	/// <summary>An image drawn in a circle by its renderer.</summary>
	public class CircleImage : Image
	{
	}

	public class ExtendedLabel : Label
	{
		public string FontName
		{
			get { return FontFamily; }
			set { FontFamily = value; }
		}
	}

	/// <summary>A ScrollView whose Scrolled action gets the view and the visible area on each scroll.</summary>
	public class ExtendedScrollView : ScrollView
	{
		public new Action<ScrollView, Rectangle> Scrolled;

		public ExtendedScrollView()
		{
			base.Scrolled += (s, e) => Scrolled?.Invoke(this, new Rectangle(e.ScrollX, e.ScrollY, Width, Height));
		}
	}

	public class ExtendedTabbedPage : TabbedPage
	{
	}
}
