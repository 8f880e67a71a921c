/*
 * Fills the header for the signed-in account. A caregiver sees the coupled patient's name,
 * location text and picture. Other users see their own picture. The help button follows the user's
 * help right. Refresh reads everything from AccountService.Instance on each call, so it shows
 * whichever account and patient are current at that moment.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using XLabs.Forms.Controls;
using Xamarin.Forms.Xaml;

namespace Dementia
{
	public class MantelZorgerHeader : BaseHeader
	{
		public static int _DebugCount = 0;

		public MantelZorgerHeader()
		{
			if (mVandaagTitle != null)
				mVandaagTitle.Text = Strings.HeaderIkZorgVoor;
		}

		protected override void Refresh ()
		{
			if (!RefreshEnabled) return;

			if (mVandaagLabel != null && AccountService.Instance.User != null && AccountService.Instance.User.IsMantelzorger) 
			{
				if(AccountService.Instance.Patient == null)
					mVandaagLabel.Text = Strings.GeenPatientGekoppeld;
				else
				{
					// A trial patient (IsProef) shows the same no-patient text as a missing one.
					mVandaagLabel.Text = AccountService.Instance.Patient.IsProef ? Strings.GeenPatientGekoppeld : AccountService.Instance.Patient.FullName;
					string lLocation = RxNotificationHub.GetLocation (AccountService.Instance.Patient.UniqueId);
					if (mOfflineLabel != null)
					{
						// The check ignores case, so a location containing offline in any casing
						// gets the alert color; the text itself is shown unchanged either way.
						if (lLocation.ToLower ().Contains ("offline")) 
						{
							mOfflineLabel.TextColor = RxColors.DESKTOP_WINDOW1_COLOR;
							mOfflineLabel.Text = lLocation;
						} 
						else 
						{
							mOfflineLabel.TextColor = RxColors.HEADER_TEXT_COLOR;
							mOfflineLabel.Text = lLocation;
						}
					}
				}
			} 

			if (mUserImage != null)
			{
				if (AccountService.Instance.User != null) 
				{					
					if (AccountService.Instance.User.IsMantelzorger) {						
						// The image reloads only when the name differs from the cached
						// mUserImageNameStr, so refreshes with an unchanged picture do nothing. A
						// caregiver's slot shows the patient's picture, not their own.
						if (AccountService.Instance.Patient != null && string.Compare (mUserImageNameStr, AccountService.Instance.Patient.ProfileImage) != 0) 
						{							
							mUserImageNameStr = AccountService.Instance.Patient.ProfileImage;
							mUserImage.Source = ModelData.ProfileImageSource(mUserImageNameStr);
							mUserImage.IsVisible = true;
						}
					} else {						
						if (string.Compare (mUserImageNameStr, AccountService.Instance.User.ProfileImage) != 0) 
						{							
							mUserImageNameStr = AccountService.Instance.User.ProfileImage;
							mUserImage.Source = ModelData.ProfileImageSource(mUserImageNameStr);
							mUserImage.IsVisible = true;
						} 
						else if (mUserImage.Source == null) 
						{							
							mUserImage.Source = ModelData.PatienProfileImg;
							mUserImage.IsVisible = true;
						}
					}
				} else if (mUserImage.Source == null) 
				{					
					mUserImage.Source = ModelData.PatienProfileImg;
					mUserImage.IsVisible = true;
				}
			}

			if (mHelpButton != null && AccountService.Instance.User != null)
				mHelpButton.IsVisible = AccountService.Instance.User.RechtenHelp;
		}


		public static void Debug (string pStr)
		{
			// The post-increment compares the old count, so calls one to five append. From the
			// sixth call on, each call clears first, leaving only the newest message.
			if(_DebugCount++ > 4)
				_DebugStr = string.Empty;

			_DebugStr += pStr;
		}
		public static string _DebugStr = string.Empty;
	}
}
