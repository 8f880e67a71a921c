/*
 * Rebuilds the shared header into two side-by-side panels, one for the logged-in user and one for
 * the linked patient, each with an image beside a title and a name. The constructor detaches the
 * base image and labels, shrinks them to 65 percent and places them in the user panel. It then
 * builds matching patient controls in a second panel shifted right by one panel width plus
 * padding. Refresh, when RefreshEnabled allows it, copies names from AccountService.Instance into
 * both panels and reloads an image only when its ProfileImage name differs from the cached one.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using System.Diagnostics;

using Plugin.Connectivity;

using XLabs.Forms.Controls;

using Dementia;
using Dementia.Droid;


namespace Dementia
{
    public class MantelZorgerHeader4 : BaseHeader
    {

        CircleImage mPatientImage;
        RxLabel mPatientTitle;
        RxLabel mPatientName;
        Grid _UserView;
        Grid _PatientView;
        /// <summary>
        /// Counts Debug calls across all instances and is never reset, so once it passes 4, every
        /// later call clears the buffer first.
        /// </summary>
        public static int _DebugCount = 0;

        public MantelZorgerHeader4()
            : base()
        {
            // lScale shrinks the header content so that two panels fit side by side, and fonts
            // shrink a little more (0.65 × 0.9 = 0.585).
            double lScale = 0.65;
            double lFontScale = lScale * 0.9;
            double lFontGroot = 6;
            double lPaddingUitLijnen = Preferences._Padding;
            double lContentheight = lScale * Preferences._HeaderContentHeight;
            // Half of what is left after the shrunk image height and six paddings, so that two
            // panels of this width fit in the page width. For example, a page width of 800,
            // content height of 100 and padding of 10 give (800 − 65 − 60) / 2 = 337.5.
            double lUserViewWidth = (Preferences._DesktopPageWidth - lContentheight - Preferences._Padding * 6) / 2;
            double lheaderHeight = lScale * Preferences._HeaderHeight;
            // Half the height saved by shrinking, used as a top offset that centres each panel
            // vertically. With a header height of 100 the panel is 65 high and sits 17.5 down.
            double lFakeMargin = (Preferences._HeaderHeight - lheaderHeight) * 0.5f;

            // The base header's image and labels are taken out of its own grid here and put into
            // _UserView below, so they appear only inside the user panel.
            Children.Remove(mUserImage);
            Children.Remove(mVandaagTitle);
            Children.Remove(mVandaagLabel);

            if (mVandaagTitle != null)
            {
                // Title and name share one grid cell and are kept apart only by their TranslationY
                // offsets of 14 and 44 scaled units, both multiplied by the font scale.
                mVandaagTitle.TranslationX = 0;
                mVandaagTitle.TranslationY = lFontScale * ModelSettings.ScaleY(14);
                mVandaagTitle.Text = Strings.Mantelzorger + " :";
                mVandaagTitle.FontSize = lFontScale * (RxFonts.FontsizeXL - lFontGroot);
            }
            if (mVandaagLabel != null)
            {
                mVandaagLabel.TranslationX = 0;
                mVandaagLabel.TranslationY = lFontScale * ModelSettings.ScaleY(44);
                mVandaagLabel.FontSize = lFontScale * RxFonts.FontsizeXL;
            }



            // Star widths act as weights. With lheaderHeight 65 and a panel width of 337.5, the
            // image column gets 65 parts and the text column 272.5 parts of the panel.
            _UserView = new Grid()
            {
                TranslationY = lFakeMargin,
                RowSpacing = 0,
                ColumnSpacing = Preferences._Padding,
                WidthRequest = lUserViewWidth,
                HeightRequest = lheaderHeight,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Start,
                RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition{ Height = new GridLength(1,GridUnitType.Star)},
                },
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition{ Width = new GridLength( lheaderHeight, GridUnitType.Star ) },
                    new ColumnDefinition{ Width = new GridLength( lUserViewWidth - lheaderHeight, GridUnitType.Star ) }
                }
            };

            _UserView.Children.Add(mUserImage, 0, 0);
            _UserView.Children.Add(mVandaagTitle, 1, 0);
            _UserView.Children.Add(mVandaagLabel, 1, 0);




            // Hidden until Refresh finds a linked patient whose profile image name is set.
            mPatientImage = new CircleImage
            {
                Source = ModelData.ProfileImg,
                IsVisible = false,
                HeightRequest = ModelSettings.ScaleY(100),
                WidthRequest = ModelSettings.ScaleY(100),
                Aspect = Aspect.Fill,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center
            };
            mPatientTitle = new RxLabel
            {
                TranslationY = lFontScale * ModelSettings.ScaleY(14),
                Text = Strings.Patient + " :",
                TextColor = RxColors.HEADER_TEXT_COLOR,
                FontFamily = RxFonts.DIN_Medium,
                FontSize = (RxFonts.FontsizeXL - lFontGroot) * lFontScale,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Start
            };
            mPatientName = new RxLabel
            {
                TranslationY = lFontScale * ModelSettings.ScaleY(44),
                Text = string.Empty,
                TextColor = RxColors.HEADER_TEXT_COLOR,
                FontFamily = RxFonts.DIN_Medium,
                FontSize = RxFonts.FontsizeXL * lFontScale,
                LineBreakMode = LineBreakMode.WordWrap,
                WidthRequest = Preferences._DesktopPageWidth - Preferences._HeaderContentHeight * 2,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Start
            };


            Button fakeHelpButton = new Button
            {
                BackgroundColor = BackgroundColor.AddLuminosity(0.01),
                FontFamily = RxFonts.DIN_Medium,
                FontSize = RxFonts.FontsizeM,
                BorderWidth = 1,
                BorderColor = BackgroundColor.AddLuminosity(-0.05),
                BorderRadius = (int)lheaderHeight / 8,
                HeightRequest = lheaderHeight,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                Command = new Command((o) =>
                {
                }),
            };

            // Same layout as _UserView, but TranslationX moves it one panel width plus a padding
            // to the right, because both panels are added to the same cell of the base grid.
            _PatientView = new Grid()
            {
                TranslationX = lUserViewWidth + Preferences._Padding,
                TranslationY = lFakeMargin,
                RowSpacing = 0,
                ColumnSpacing = Preferences._Padding,
                WidthRequest = lUserViewWidth,
                HeightRequest = lheaderHeight,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Start,
                RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition{ Height = new GridLength(1,GridUnitType.Star)},
                },
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition{ Width = new GridLength( lheaderHeight, GridUnitType.Star ) },
                    new ColumnDefinition{ Width = new GridLength( lUserViewWidth - lheaderHeight, GridUnitType.Star ) }
                }
            };
            _PatientView.Children.Add(mPatientImage, 0, 0);
            _PatientView.Children.Add(mPatientTitle, 1, 0);
            _PatientView.Children.Add(mPatientName, 1, 0);

            // Both panels go into column 1 of the base grid. They overlap in that cell and are
            // separated only by the translation of _PatientView.
            Children.Add(_UserView, 1, 0);
            Children.Add(_PatientView, 1, 0);
        }
        /// <summary>
        /// Name of the patient image last loaded, compared in Refresh so that the same image is not
        /// loaded twice.
        /// </summary>
        string mPatientImageNameStr;

        protected override void Refresh()
        {
            // RefreshEnabled comes from the base header, and while it is false nothing in this
            // header changes.
            if (!RefreshEnabled)
            {
                return;
            }

            if (mVandaagLabel != null)
            {
                // With no user logged in, the previous name stays on screen.
                if (AccountService.Instance.User != null)
                {
                    mVandaagLabel.Text = AccountService.Instance.User.FullName;
                }
            }

            if (mPatientName != null)
            {
                if (AccountService.Instance.Patient == null)
                {
                    mPatientName.Text = Strings.GeenPatientGekoppeld;
                }
                else
                {
                    mPatientName.Text = AccountService.Instance.Patient.FullName;
                }
            }

            if (mUserImage != null)
            {
                // When the name has changed, a null name clears the source and hides the image,
                // while a non-null name is loaded as a URI and shown.
                if (AccountService.Instance.User != null && String.Compare(mUserImageNameStr, AccountService.Instance.User.ProfileImage) != 0)
                {
                    mUserImageNameStr = AccountService.Instance.User.ProfileImage;

                    mUserImage.Source = mUserImageNameStr == null ? null : RxImageSource.FromUri(new Uri(mUserImageNameStr)) ;
                    mUserImage.IsVisible = mUserImageNameStr != null;
                }
                else if (mUserImage.Source == null)
                {
                    mUserImage.IsVisible = false;
                }
            }


            if ( mPatientImage != null)
            {
                // Uses the same caching as the user image, keyed on mPatientImageNameStr. With no
                // patient linked, the patient image is left as it was.
                if (AccountService.Instance.Patient != null && String.Compare(mPatientImageNameStr, AccountService.Instance.Patient.ProfileImage) != 0)
                {
                    mPatientImageNameStr = AccountService.Instance.Patient.ProfileImage;

                    mPatientImage.Source = mPatientImageNameStr == null ? null : RxImageSource.FromUri( new Uri(mPatientImageNameStr) );
                    mPatientImage.IsVisible = mPatientImageNameStr != null;
                }
                else if (mUserImage.Source == null)
                {
                    mPatientImage.IsVisible = true;
                }
            }

            if (mHelpButton != null)
            {
                if (AccountService.Instance.User != null)
                {
                    mHelpButton.IsVisible = AccountService.Instance.User.RechtenHelp;
                }
            }


        }

        /// <summary>
        /// Hides a base member of the same name. The post-increment compares the old count, so the
        /// first five calls append to _DebugStr. From the sixth call on, the buffer is cleared
        /// before each append, leaving only the latest string.
        /// </summary>
        new public static void Debug(string pStr)
        {
          if (_DebugCount++ > 4)
            {
                _DebugStr = String.Empty;
            }
            _DebugStr += pStr;
        }

        /// <summary>
        /// Static, so all instances share one buffer.
        /// </summary>
        public static string _DebugStr = String.Empty;
    }
}
