/*
 * Two-sided header with the signed-in user on the left, the current patient on the right and the
 * clock in between. Each side is a grid with a transparent, full-size image button under a photo
 * and two labels. The constructor moves the base header's photo, labels and user view into the
 * left grid, builds the patient controls for the right grid, and lays both grids over the same
 * cells of the header. A tap on either side runs UserCommand or PatientCommand when assigned.
 * Refresh copies names and photos from AccountService and reloads a photo only when its file name
 * changes. OnImageFail swaps a patient photo that fails to load for a WebView that renders it from
 * an HTML template.
 */
using System;

using Xamarin.Forms;

using System.Collections.Generic;

namespace Dementia
{
    public class MobileMantelZorgerHeader2 : MobileBaseHeader
    {
        #region Components
        /// <summary>
        /// Declared as the XLabs CircleImage type but created as RxCircleImage. It starts hidden,
        /// and Refresh shows it once a patient that is not IsProef is set.
        /// </summary>
        XLabs.Forms.Controls.CircleImage mPatientImage;
        RxLabel mPatientTitle;
        RxLabel mPatientName;

        Grid _UserView;
        Grid _PatientView;
        #endregion

        #region Variables
        /// <summary>
        /// Name of the patient photo last loaded. It starts null, so the first non-null
        /// ProfileImage differs from it and triggers a load. OnImageFail also builds its URI from
        /// this value.
        /// </summary>
        string mPatientImageNameStr = null;

        /// <summary>
        /// Transparent buttons that span their whole side grid under the photo and labels, so a tap
        /// anywhere on a side reaches them.
        /// </summary>
        RxImageButton mUserNameBtn;
        RxImageButton mPatientNameBtn;

        bool mUserNameBtnPressed=false;
        bool mPatientNameBtnPressed = false;

        #endregion
        /// <summary>
        /// Fallback display for the patient photo, made visible only after the circle image reports
        /// a load failure.
        /// </summary>
        private WebView mPatientView;
        /// <summary>
        /// Optional actions for taps on the user and patient sides. While they are null, a tap does
        /// nothing.
        /// </summary>
        public Command UserCommand;
        public Command PatientCommand;
        #region Constructors
        public MobileMantelZorgerHeader2()
        {
            // The clock is taken from the base placement and re-added at column 1 of row 0, the
            // middle one of the three columns the side grids span.
            EnableClock(true);     
            if (mClock != null)
            { 
                Children.Remove(mClock);        
                Children.Add(mClock, 1, 0);
            }


            // These base controls are detached from the header grid so they can be added inside
            // _UserView below.
            Children.Remove(mUserImage);
            Children.Remove(mVandaagTitle);
            Children.Remove(mVandaagLabel);
            Children.Remove(_TextLayout);
            Children.Remove(mUserView);

            // fs multiplies every font size set in this constructor; at 1 the base sizes are used
            // unchanged.
            double fs = 1;
            double iconSize = ModelSettings.ScaleUniform(40);
            // The clock square is 65% of the header height, and lTrans centres it vertically. For
            // a header 100 high, lHeight is 65 and lTrans is (100 − 65) × 0.5 = 17.5.
            double lHeight = 0.65 * Preferences._MobileHeaderHeight;
            double lTrans = (Preferences._MobileHeaderHeight - lHeight) * 0.5;
            // Each side gets half the width left after the clock square and padding. For example,
            // a screen 400 wide with lHeight 65 and padding 10 gives (400 − 65 − 10) / 2 = 162.5.
            double wReq = (Preferences._ScreenWidth - lHeight - Preferences._Padding) / 2;
            double lSub = Preferences._MobileHeaderHeight - iconSize;
            double userImageSize = ModelSettings.ScaleUniform(50);

            //Clock
            if (mClock != null)
            { 
                // The clock is top-aligned and then shifted down by lTrans, which places it
                // centred within the header height.
                mClock.TranslationY = lTrans;
                mClock.WidthRequest = lHeight;
                mClock.HeightRequest = lHeight;
                mClock.BackdropHeightRequest = lHeight;
                mClock.BackdropWidthRequest = lHeight;
                mClock.HorizontalOptions = LayoutOptions.Center;
                mClock.VerticalOptions = LayoutOptions.Start;
            }
 
            //Mantelzorger
            if (mVandaagTitle != null)
            {
                mVandaagTitle.TranslationX = 0;
                mVandaagTitle.TranslationY = 0;
                mVandaagTitle.Text = Strings.Mantelzorger;
                mVandaagTitle.FontSize = RxFonts.FontsizeMPlus * 1.2 * fs;
                mVandaagTitle.VerticalOptions = LayoutOptions.End;
                mVandaagTitle.VerticalTextAlignment = TextAlignment.End;
                // InputTransparent on the labels and photos lets taps fall through to the image
                // button beneath them.
                mVandaagTitle.InputTransparent = true;
            }

            if (mVandaagLabel!=null)
            {
                mVandaagLabel.TranslationX = 0;
                mVandaagLabel.TranslationY = 0;
                mVandaagLabel.FontSize = fs * RxFonts.FontsizeMPlus;
                mVandaagLabel.HorizontalOptions = LayoutOptions.Fill;
                mVandaagLabel.VerticalOptions = LayoutOptions.Fill;
                mVandaagLabel.VerticalTextAlignment = TextAlignment.Center;
                mVandaagLabel.InputTransparent = true;
            }

            // The lambda reads UserCommand at tap time, so the command can be assigned after the
            // header is built.
            mUserNameBtn = new RxImageButton
            {
                ButtonColor = Color.Transparent,
                IconSource = RxImageSource.FromFile("icropties.png"),
                IconHeightRequest = iconSize,
                IconWidthRequest = iconSize,
                IconOrientation = XLabs.Enums.ImageOrientation.ImageOnTop,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                Command = new Command((o) => { if (UserCommand != null) UserCommand.Execute(null); })
            };
            // The icon hugs the left edge, mirroring the patient button whose icon is aligned
            // right.
            mUserNameBtn.Icon.HorizontalOptions = LayoutOptions.Start;


            // Offsets are set to zero so the photo sits exactly in its cell of _UserView.
            mUserImage.TranslationX = 0;
            mUserImage.TranslationY = 0;
            mUserImage.HorizontalOptions = LayoutOptions.Center;
            mUserImage.VerticalOptions = LayoutOptions.Center;
            mUserImage.WidthRequest = userImageSize;
            mUserImage.HeightRequest = userImageSize;
            mUserImage.Aspect = Aspect.AspectFit;

            mUserView.HorizontalOptions = LayoutOptions.Fill;
            mUserView.VerticalOptions = LayoutOptions.Fill;

            mUserImage.InputTransparent = true;
            mUserView.InputTransparent = true;

            // Star rows and columns share space in proportion to their values. With iconSize 40 in
            // a header 100 high, the rows are 40* and 60*, so the top row gets 40% of the height.
            // The columns split the same way between userImageSize and the rest of wReq.
            _UserView = new Grid {
                Padding = 2,
                RowSpacing    = 2,
                ColumnSpacing = 2,
                WidthRequest = wReq, 
                HorizontalOptions = LayoutOptions.Start, 
                VerticalOptions = LayoutOptions.Fill,
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(iconSize, GridUnitType.Star) },
                    new RowDefinition { Height = new GridLength(Preferences._MobileHeaderHeight - iconSize, GridUnitType.Star) },
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(userImageSize, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(wReq - userImageSize, GridUnitType.Star) },
                }
            };
            // Add(view, left, right, top, bottom) spans cells, so the button covers both columns
            // and both rows. Added first, it lies beneath the photo and user view in column 0, row
            // 1, and beneath the title and label in column 1.
            _UserView.Children.Add(mUserNameBtn, 0, 2, 0, 2);
            _UserView.Children.Add(mUserImage, 0, 1);
            _UserView.Children.Add(mUserView, 0, 1);
            _UserView.Children.Add(mVandaagTitle, 1, 0);
            _UserView.Children.Add(mVandaagLabel, 1, 1);


            //Patient Layout
            mPatientImage = new RxCircleImage
            {
                Source = ModelData.ProfileImg,
                IsVisible = false,
                HeightRequest = userImageSize,
                WidthRequest = userImageSize,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                Aspect = Aspect.AspectFit,
                InputTransparent = true,

                OnImageFail = OnImageFail
            };


            // Starts hidden like the circle image, whose load failures go to OnImageFail; that
            // handler hides the circle image and shows this view instead.
            mPatientView = new WebView()
            {
                BackgroundColor = Color.Transparent,
                HeightRequest = userImageSize,
                WidthRequest = userImageSize,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                IsVisible = false,
                InputTransparent = true
            };

            // This side mirrors the user side: the title and name are right-aligned in column 0,
            // and the photo sits in column 1.
            mPatientTitle = new RxLabel()
            {
                Text = Strings.Patient,
                TextColor = RxColors.HEADER_TEXT_COLOR,
                FontFamily = "DIN-Medium",
                FontSize = RxFonts.FontsizeMPlus * 1.2 * fs,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.End,
                HorizontalTextAlignment = TextAlignment.End,
                VerticalTextAlignment = TextAlignment.End,
                InputTransparent = true
            };
            // The width is the desktop page width minus twice the header content height. The name
            // wraps within it and stays right-aligned.
            mPatientName = new RxLabel() { 
                Text = string.Empty, 
                TextColor = RxColors.HEADER_TEXT_COLOR,
                FontFamily = "DIN-Medium", 
                FontSize = fs * RxFonts.FontsizeMPlus,
                LineBreakMode = LineBreakMode.WordWrap,
                WidthRequest = Preferences._DesktopPageWidth  - Preferences._HeaderContentHeight * 2 ,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                HorizontalTextAlignment = TextAlignment.End,
                VerticalTextAlignment = TextAlignment.Center,
                InputTransparent = true
 
            };
 
            // Uses the same tap-time lookup as the user button, forwarding to PatientCommand.
            mPatientNameBtn = new RxImageButton
            {
                ButtonColor = Color.Transparent,
                IconSource = RxImageSource.FromFile("icrzorgontvangerinstellingen.png"),
                IconHeightRequest = iconSize,
                IconWidthRequest = iconSize,
                IconOrientation = XLabs.Enums.ImageOrientation.ImageOnTop,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                Command = new Command((o) => { if (PatientCommand != null) PatientCommand.Execute(null); })
            };
            mPatientNameBtn.Icon.HorizontalOptions = LayoutOptions.End;

            // Columns are reversed relative to _UserView, so the photo sits on the outer right
            // edge.
            _PatientView = new Grid {
                Padding = 2,
                RowSpacing    = 2,
                ColumnSpacing = 2,
                WidthRequest = wReq, 
                HorizontalOptions = LayoutOptions.End, 
                VerticalOptions = LayoutOptions.Fill,
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(iconSize, GridUnitType.Star) },
                    new RowDefinition { Height = new GridLength(Preferences._MobileHeaderHeight - iconSize, GridUnitType.Star) },
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(wReq - userImageSize, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(userImageSize, GridUnitType.Star) },
                }
            };
            // The button spans all four cells beneath the photo, WebView and labels. The photo and
            // WebView share column 1 of row 1, and only one of them is visible at a time.
            _PatientView.Children.Add(mPatientNameBtn, 0, 2, 0, 2);
            _PatientView.Children.Add(mPatientImage, 1, 1);
            _PatientView.Children.Add(mPatientView, 1, 1);
            _PatientView.Children.Add(mPatientTitle, 0, 0);
            _PatientView.Children.Add(mPatientName, 0, 1);

            // Both side grids span the same three columns and rows. Their widths of wReq, with
            // HorizontalOptions Start and End, push them to opposite edges around the clock.
            Children.Add(_UserView, 0, 3, 0, 3);
            Children.Add(_PatientView, 0, 3, 0, 3);
 
        }
        #endregion


        #region Debug

        /// <summary>
        /// Returns at once while RefreshEnabled is false. Otherwise each control is updated on its
        /// own and skipped when it, or the account data it needs, is null.
        /// </summary>
        protected override void Refresh()
        {
            if (!RefreshEnabled)
                return;
            if (mVandaagTitle != null && AccountService.Instance.User != null)
            {
                // The title is reset on every refresh, but only while a user is signed in.
                mVandaagTitle.Text = Strings.Mantelzorger;
            }

            if (mVandaagLabel != null && AccountService.Instance.User != null)
            {
                mVandaagLabel.Text = AccountService.Instance.User.FullName;
            }

            if (mPatientName != null)
            {
                // No patient and an IsProef patient both show GeenPatientGekoppeld; only other
                // patients get their full name.
                if(AccountService.Instance.Patient == null)
                {
                    mPatientName.Text = Strings.GeenPatientGekoppeld;
                }
                else
                {
                    mPatientName.Text = (AccountService.Instance.Patient.IsProef) ? Strings.GeenPatientGekoppeld : AccountService.Instance.Patient.FullName;
                }
            }

            if (mUserImage != null && AccountService.Instance.User != null)
            {

                // String.Compare returns 0 for equal names and for two nulls, so the source is
                // rebuilt only when the name changes. An unchanged name with no source yet falls
                // back to the built-in picture.
                if (String.Compare(mUserImageNameStr, AccountService.Instance.User.ProfileImage) != 0)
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

            // With no patient, the circle image is left as it was, and an IsProef patient hides
            // it. The new name is stored before loading so that OnImageFail can build its URI from
            // it.
            if (mPatientImage != null && AccountService.Instance.Patient != null)
            {
                if(AccountService.Instance.Patient.IsProef)
                {
                    mPatientImage.IsVisible = false;
                }
                else if (String.Compare(mPatientImageNameStr, AccountService.Instance.Patient.ProfileImage) != 0)
                {
                    mPatientImageNameStr = AccountService.Instance.Patient.ProfileImage;
                    mPatientImage.Source = ModelData.ProfileImageSource(mPatientImageNameStr);
                    mPatientImage.IsVisible = true;
                }
                else if (mPatientImage.Source == null)
                {
                    mPatientImage.Source = ModelData.PatienProfileImg;
                    mPatientImage.IsVisible = true;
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

        public static string _DebugStr = string.Empty;

        /// <summary>
        /// The count is compared before it is incremented. The first five calls accumulate strings;
        /// from the sixth call on, the buffer is cleared before each append, so it holds only the
        /// latest string.
        /// </summary>
        public static void Debug(string pStr)
        {
            if (_DebugCount++ > 4)
                _DebugStr = string.Empty;
            _DebugStr += pStr;
        }
        /// <summary>
        /// Static and shared by every instance of this class. It is separate from the counter of
        /// the same name in MobileMantelZorgerHeader.
        /// </summary>
        public static int _DebugCount = 0;
        #endregion

        /// <summary>
        /// A null sender is ignored, and a failure of the user photo goes to the base handler. Any
        /// other sender is treated as the patient photo.
        /// </summary>
        protected override void OnImageFail(object sender)
        {
            if (sender == null)
                return;

            if (sender == mUserImage)
            {
                base.OnImageFail(sender);
            }
            else
            {
                // The WebView takes the circle image's place. The template's ##CONTENT##
                // placeholder becomes the photo's absolute URI, and one colour code in it is
                // replaced by another.
                if (mPatientImage != null && mPatientView != null)
                { 
                    mPatientImage.IsVisible = false;
                    mPatientView.IsVisible = true;
                    // This requires mPatientImageNameStr to hold an absolute URI string, because
                    // new Uri throws on a null or relative one.
                    string lHtml = ModelData._ProfileHTMLStr.Replace("##CONTENT##", new Uri(mPatientImageNameStr).AbsoluteUri).Replace("#c1e4d7", "#0cb693");
                    HtmlWebViewSource htmlSource = new HtmlWebViewSource { Html = lHtml };
                    // Outside iOS, the HTML gets a base URL from the IBaseUrl dependency service,
                    // and relative references in the template resolve against it. On iOS no base
                    // URL is set.
                    if (Device.OS != TargetPlatform.iOS)
                    {
                        htmlSource.BaseUrl = DependencyService.Get<IBaseUrl>().Get();
                    }

                    mPatientView.Source = htmlSource;
                }
            }
        }
    }
}
