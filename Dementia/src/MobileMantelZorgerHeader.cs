/*
 * Header whose title depends on a TMode fixed at construction, with the clock enabled. Each
 * Refresh sets the title and, in MOMENTEDIT mode, the subtitle from the mode and the current
 * patient, then brings the name label, profile photo and help button in line with AccountService.
 * Refresh returns at once while RefreshEnabled is false. A photo name that parses as an absolute
 * URI is loaded from that URI; any other name gives the built-in picture. A static Debug buffer
 * keeps a short trail of strings.
 */
using System;

namespace Dementia
{
    public class MobileMantelZorgerHeader : MobileBaseHeader
    {
        public enum TMode
        {
            AGENDA,
            LOGBOEK,
            MOMENTS,
            MOMENTEDIT,
            INSTELLINGEN,

            /// <summary>
            /// COUNT has no case of its own in Refresh, so it falls into the default branch.
            /// </summary>
            COUNT
        }


        #region Variables
        MobileMantelZorgerHeader.TMode _Mode;
        #endregion

        #region Constructors
        /// <summary>
        /// pMode defaults to AGENDA. The help button starts hidden; only a Refresh with a help
        /// command and a signed-in user can show it.
        /// </summary>
        public MobileMantelZorgerHeader(TMode pMode = TMode.AGENDA)
        {
            _Mode = pMode;
            EnableClock(true);

            if (mVandaagTitle != null)
            {
                mVandaagTitle.Text = Strings.HeaderIkZorgVoor;
            }

            if (mHelpButton != null)
            {
                mHelpButton.IsVisible = false;
            }
        }
        #endregion

        #region Init
        protected override void Refresh()
        { 
            if (!RefreshEnabled)
                return;
            switch(_Mode)
            {
                // default shares the AGENDA branch, so COUNT and any other unlisted value get the
                // AGENDA title.
                default:
                case TMode.AGENDA:
                    // Each title follows the same pattern: an IsProef patient gets the plain
                    // section string, while any other patient, or no patient at all, gets
                    // HeaderIkZorgVoor, LogbookOf or MomentsOf.
                    Title = (AccountService.Instance.Patient != null && AccountService.Instance.Patient.IsProef ) ?  Strings.MIJNDAGMENU_AGENDA :  Strings.HeaderIkZorgVoor;
                    break;
                case TMode.LOGBOEK:
                    Title = (AccountService.Instance.Patient != null && AccountService.Instance.Patient.IsProef) ? Strings.Logboek : Strings.LogbookOf;
                    break;
                case TMode.MOMENTS:
                    Title = (AccountService.Instance.Patient != null && AccountService.Instance.Patient.IsProef) ? Strings.Momenten : Strings.MomentsOf;
                    break;
                case TMode.MOMENTEDIT:
                    Title = (AccountService.Instance.Patient != null && AccountService.Instance.Patient.IsProef) ? Strings.Momenten : Strings.MomentsOf;
                    // The subtitle shows GeenPatientGekoppeld when there is no patient or the
                    // patient IsProef. Only any other patient's full name is shown.
                    Subtitle = (AccountService.Instance.Patient == null || AccountService.Instance.Patient.IsProef) ? Strings.GeenPatientGekoppeld : AccountService.Instance.Patient.FullName;
                    break;
                // This title joins two strings with a space and does not depend on the patient.
                case TMode.INSTELLINGEN:
                    Title = Strings.Instellingen + " " + Strings.Patient;
                    break;
            }

            // The label is written only for an IsMantelzorger user. For anyone else, or with
            // nobody signed in, it keeps whatever it shows.
            if (mVandaagLabel != null && AccountService.Instance.User != null && AccountService.Instance.User.IsMantelzorger)
            {
                if (AccountService.Instance.Patient == null)
                {
                    // No patient shows " - ", while an IsProef patient shows GeenPatientGekoppeld
                    // below.
                    mVandaagLabel.Text = " - ";
                }
                else
                {
                    mVandaagLabel.Text = (AccountService.Instance.Patient.IsProef) ? Strings.GeenPatientGekoppeld : AccountService.Instance.Patient.FullName;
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
                            // The image is reloaded only when the file name changes, so repeated
                            // refreshes do not fetch the same photo again. A name that is not an
                            // absolute URI string shows the built-in profile picture.
                            if (String.Compare(mUserImageNameStr, AccountService.Instance.Patient.ProfileImage) != 0)
                            {
                                mUserImageNameStr = AccountService.Instance.Patient.ProfileImage;
                                Uri lUri;
                                if (Uri.TryCreate(mUserImageNameStr, UriKind.Absolute, out lUri))
                                    mUserImage.Source = RxImageSource.FromUri(lUri);
                                else
                                    mUserImage.Source = ModelData.PatienProfileImg;
                            }
                            // The photo is shown even when the name is unchanged. A photo hidden
                            // earlier because no patient was set therefore reappears once a
                            // patient is set.
                            mUserImage.IsVisible = true;
                        }
                        else
                        {
                            // With no patient set, the photo is hidden instead of still showing an
                            // earlier person.
                            mUserImage.IsVisible = false;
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
                            // For this branch, visibility is set only when the name changes; an
                            // unchanged name with no source is handled just below.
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
                    // With no signed-in user, the built-in picture is used only if no source has
                    // been set yet.
                    mUserImage.Source = ModelData.PatienProfileImg;
                    mUserImage.IsVisible = true;
                }
            }


            // Help visibility follows RechtenHelp, and changes only when a help command exists and
            // a user is signed in.
            if (mHelpButton != null && mHelpCommand != null)
            {
                if (AccountService.Instance.User != null)
                {
                    mHelpButton.IsVisible = AccountService.Instance.User.RechtenHelp;
                }
            }
        }
        #endregion

        #region Debug
        public static string _DebugStr = string.Empty;

        /// <summary>
        /// The post-increment compares the old count. Calls one to five (counts 0 to 4) append, so
        /// five strings build up. The sixth call sees 5, clears the buffer and appends, and every
        /// later call does the same, so the buffer then holds only the latest string.
        /// </summary>
        public static void Debug(string pStr)
        {
            if (_DebugCount++ > 4)
                _DebugStr = string.Empty;
            _DebugStr += pStr;
        }
        /// <summary>
        /// Static, like _DebugStr, so it is shared by every instance of this header. It only grows.
        /// </summary>
        public static int _DebugCount = 0;
        #endregion
    }
}
