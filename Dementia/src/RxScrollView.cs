/*
 * Raises OnScrollEndEvent with the current scroll offsets whenever OnScrollEnded is called and a
 * handler is subscribed.
 */
using System;
using Xamarin.Forms;

namespace Dementia
{
	public class RxScrollView : ScrollView
	{
		public RxScrollView() : base()
		{
		}

		public event EventHandler<ScrolledEventArgs> OnScrollEndEvent;

		public void OnScrollEnded()
		{
			if (OnScrollEndEvent != null) {
				this.OnScrollEndEvent (this, new ScrolledEventArgs (ScrollX, ScrollY));
			}
		}
	}
}
