/*
 * Header that shows the HeaderMakingAppintment title, turns on the clock and, on each Refresh,
 * fills in a name, a profile photo and the help button from AccountService. When the signed-in
 * user IsMantelzorger, the name and photo follow AccountService.Instance.Patient; otherwise they
 * follow the user. Each part is skipped when its control is null, so a missing control only leaves
 * that part unchanged.
 */
using System;

using Xamarin.Forms;

namespace Dementia
{
    public class MobileAppointmentHeader : MobileBaseHeader
    {
        #region Constructors
        public MobileAppointmentHeader()
        {
            if (mVandaagTitle != null)
            {
                mVandaagTitle.Text = Strings.HeaderMakingAppintment;
            }
            EnableClock(true);
        }
        #endregion
        #region Init
        protected override void Refresh()
        {
            if (mVandaagLabel != null)
            {
                // A user flagged IsMantelzorger sees the patient's name, or
                // HeaderNoCouplingCareReceiver when no patient is set; any other user sees their
                // own name, and a single space shows when nobody is signed in.
                if (AccountService.Instance.User != null && AccountService.Instance.User.IsMantelzorger)
                {
                    mVandaagLabel.Text = (AccountService.Instance.Patient != null) ? AccountService.Instance.Patient.FullName : Strings.HeaderNoCouplingCareReceiver;
                }
                else
                {
                    mVandaagLabel.Text = (AccountService.Instance.User != null) ? AccountService.Instance.User.FullName : " ";
                }
            }

            if (mUserImage != null)
            {
                if (AccountService.Instance.User != null)
                {
                    if (AccountService.Instance.User.IsMantelzorger)
                    {
                        if (AccountService.Instance.Patient != null)
                        { 
                            // String.Compare returns 0 for equal names and for two nulls, so the
                            // source is rebuilt only when the name differs from the one last
                            // loaded. With no patient set, the current photo is left untouched.
                            if (String.Compare(mUserImageNameStr, AccountService.Instance.Patient.ProfileImage) != 0)
                            {
                                mUserImageNameStr = AccountService.Instance.Patient.ProfileImage;
                                mUserImage.Source = ModelData.ProfileImageSource(mUserImageNameStr);
                                mUserImage.IsVisible = true;
                            }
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
                            // The name is unchanged but nothing is shown yet, so the built-in
                            // PatienProfileImg fills the slot.
                            mUserImage.Source = ModelData.PatienProfileImg;
                            mUserImage.IsVisible = true;
                        }
                    }
                }
                else if (mUserImage.Source == null)
                {
                    // With no signed-in user, the built-in picture is used only if no source has
                    // been set yet.
                    mUserImage.Source = ModelData.PatienProfileImg;
                    mUserImage.IsVisible = true;
                }
            }


            // Help visibility follows the user's RechtenHelp right. It changes only when a help
            // command exists and a user is signed in; otherwise the button keeps its current
            // state.
            if (mHelpButton != null && mHelpCommand != null)
            {
                if (AccountService.Instance.User != null)
                { 
                    mHelpButton.IsVisible = AccountService.Instance.User.RechtenHelp;
                }
            }

        }
        #endregion
    }
}
