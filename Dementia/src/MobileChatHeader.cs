/*
 * Chat header: clock on, photo removed, fixed title; the empty Refresh leaves the date unset.
 */
using Acr.UserDialogs;

using Xamarin.Forms;

namespace Dementia
{
	public class MobileChatHeader : MobileBaseHeader
	{
		public MobileChatHeader()
		{
			EnableClock(true);

			Children.Remove(mUserImage);

			if (mVandaagTitle != null)
				mVandaagTitle.Text = Strings.ChatTitle;
		}

		protected override void Refresh()
		{
		}

	}
}
