/*
 * Patient header: turns the clock on, keeps the photo, writes the "today is" title and starts with
 * the help button hidden. Refresh matches the base version but falls back to the bundled patient
 * profile image in three cases: the image string isn't an absolute URI, the user's image is
 * unchanged while no source is set, or there is no account or user.
 */
using System;

namespace Dementia
{
	public class MobilePatientHeader : MobileBaseHeader
	{
		public MobilePatientHeader()
		{
			EnableClock(true);

			// The base constructor has already run this Refresh, so the date and photo are set
			// before this title is written.
			if (mVandaagTitle != null)
				mVandaagTitle.Text = Strings.HeaderVandaagIs;

			// Refresh shows the button again once a help command is set and the user has help
			// rights.
			if (mHelpButton != null)
				mHelpButton.IsVisible = false;
		}

		protected override void Refresh()
		{
			if (!RefreshEnabled)
				return;

			if (mVandaagLabel != null)
				mVandaagLabel.Text = string.Format("{0}", DateTime.Now.ToString("D", ModelData.Culture));

			if (mUserImage != null)
			{
				if (AccountService.Instance != null && AccountService.Instance.User != null)
				{
					if (AccountService.Instance.User.IsMantelzorger)
					{
						if (AccountService.Instance.Patient != null && String.Compare(mUserImageNameStr, AccountService.Instance.Patient.ProfileImage) != 0)
						{
							mUserImageNameStr = AccountService.Instance.Patient.ProfileImage;
							Uri lUri;
							// Unlike the base, an invalid or null string still gives a photo: the
							// bundled default.
							if (Uri.TryCreate(mUserImageNameStr, UriKind.Absolute, out lUri))
								mUserImage.Source = RxImageSource.FromUri(lUri);
							else
								mUserImage.Source = ModelData.PatienProfileImg;
							mUserImage.IsVisible = true;
						}
					}
					else
					{
						if (String.Compare(mUserImageNameStr, AccountService.Instance.User.ProfileImage) != 0)
						{
							mUserImageNameStr = AccountService.Instance.User.ProfileImage;
							Uri lUri;
							if (Uri.TryCreate(mUserImageNameStr, UriKind.Absolute, out lUri))
								mUserImage.Source = RxImageSource.FromUri(lUri);
							else
								mUserImage.Source = ModelData.PatienProfileImg;
							mUserImage.IsVisible = true;
						}
						else if (mUserImage.Source == null)
						{
							mUserImage.Source = ModelData.PatienProfileImg;
							mUserImage.IsVisible = true;
						}
					}
				}
				else if (mUserImage.Source == null)
				{
					mUserImage.Source = ModelData.PatienProfileImg;
					mUserImage.IsVisible = true;
				}
			}

			if (mHelpButton != null && mHelpCommand != null && AccountService.Instance.User != null)
				mHelpButton.IsVisible = AccountService.Instance.User.RechtenHelp;
		}
	}
}
