/*
 * Subscription header without a photo; Refresh is empty and refreshing is switched off.
 */
namespace Dementia
{
	public class MobileSubscribeHeader : MobileBaseHeader
	{
		public MobileSubscribeHeader()
		{
			Children.Remove(mUserImage);

			RefreshEnabled = false;
		}

		protected override void Refresh()
		{
		}
	}
}
