/*
 * Fills the shared header with appointment-specific text, image and help-button visibility,
 * depending on whether the logged-in user IsMantelzorger. The constructor sets the fixed title
 * once. Refresh reads AccountService.Instance each time it runs and updates the label, the profile
 * image and the help button. It reuses the name cached in mUserImageNameStr so that an unchanged
 * image is not loaded again.
 */
using System;
using Xamarin.Forms;

using Plugin.Connectivity;

using XLabs.Forms.Controls;

using Dementia;
using Dementia.Droid;


namespace Dementia
{
    public class AppointmentHeader : BaseHeader
    {
        public AppointmentHeader()
            : base()
        {
            if (mVandaagTitle != null)
            {
                mVandaagTitle.Text = Strings.HeaderMakingAppintment;
            }
        }
        protected override void Refresh()
        {

            // The label names the person the appointment is for. A mantelzorger sees the linked
            // patient's name, or a notice when no patient is linked. Any other user sees their own
            // name, and a single space is shown when no user is logged in.
            if (mVandaagLabel != null)
            {
                if (AccountService.Instance.User != null && AccountService.Instance.User.IsMantelzorger)
                {
                    mVandaagLabel.Text = (AccountService.Instance.Patient != null ? AccountService.Instance.Patient.FullName : Strings.HeaderNoCouplingCareReceiver);
                }
                else
                {
                    mVandaagLabel.Text = AccountService.Instance.User != null ? AccountService.Instance.User.FullName : " ";
                }
            }

            if (mUserImage != null)
            {
                if (AccountService.Instance.User != null)
                {

                    if (AccountService.Instance.User.IsMantelzorger)
                    {
                        // String.Compare against the last loaded name skips reloading while the
                        // name is unchanged. Two nulls compare equal, so a missing name with
                        // nothing cached leaves the image untouched.
                        if (AccountService.Instance.Patient != null && String.Compare(mUserImageNameStr, AccountService.Instance.Patient.ProfileImage) != 0)
                        {
                            mUserImageNameStr = AccountService.Instance.Patient.ProfileImage;
                            mUserImage.Source = RxImageSource.FromUri( new Uri(mUserImageNameStr) );
                            mUserImage.IsVisible = true;
                        }
                    }
                    else
                    {
                        if (String.Compare(mUserImageNameStr, AccountService.Instance.User.ProfileImage) != 0)
                        {
                            mUserImageNameStr = AccountService.Instance.User.ProfileImage;

                            mUserImage.Source = ModelData.ProfileImageSource(mUserImageNameStr);
                            mUserImage.IsVisible = true;
                        }
                        else if (mUserImage.Source == null)
                        {
                            mUserImage.Source = Dementia.ModelData.PatienProfileImg;
                            mUserImage.IsVisible = true;
                        }
                    }
                }
                else if (mUserImage.Source == null)
                {
                    mUserImage.Source = Dementia.ModelData.PatienProfileImg;
                    mUserImage.IsVisible = true;
                }
            }

            // With no user logged in, the button keeps whatever visibility it already had.
            if (mHelpButton != null)
            {
                if (AccountService.Instance.User != null)
                {
                    mHelpButton.IsVisible = AccountService.Instance.User.RechtenHelp;
                }
            }
        }
    }
}
