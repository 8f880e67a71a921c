/*
 * Contacts header with the clock on and no photo; Refresh picks the title and subtitle by the
 * linked patient's IsProef flag.
 */
namespace Dementia
{
	public class MobileContactHeader : MobileBaseHeader
	{
		public MobileContactHeader()
		{
			EnableClock(true);

			Children.Remove(mUserImage);

			// This runs after the base constructor's Refresh, so it replaces that title until the
			// next tick.
			if (mVandaagTitle != null)
				mVandaagTitle.Text = Strings.ContactsOf;
		}

		protected override void Refresh()
		{
			if (AccountService.Instance.Patient != null && AccountService.Instance.Patient.IsProef)
			{
				Title = Strings.UserContacts;
				Subtitle = Strings.GeenPatientGekoppeld;
            }
            else
			{
				Title = Strings.Uw;
				Subtitle = Strings.UserContacts;
			}
		}
	}
}
