/*
 * Builds a one-row, three-column header: a profile photo with a web-view fallback on the left, a
 * title and a date line in the middle, and a clock or a help button on the right. The constructor
 * builds every view, adds them to the grid and calls the virtual Refresh. Refresh writes the date,
 * picks the patient's or the user's photo and shows or hides the help button by the user's help
 * rights. Enabling the clock makes its ticks call Refresh. The back button runs BackCommand if one
 * is set; otherwise InternalReturn runs OnBackCommand and pops the page, guarded by a flag that
 * Update clears.
 */
using System;

using Acr.UserDialogs;

using Xamarin.Forms;

namespace Dementia
{

	public class MobileBaseHeader : Grid
	{
		protected RxCircleImage mUserImage;

		protected WebView mUserView;
		/// <summary>
		/// Profile image string last applied by Refresh. A photo is reloaded only when the
		/// account's string differs from this one, and OnImageFail needs it non-empty before it
		/// shows the web-view fallback.
		/// </summary>
		protected string mUserImageNameStr;

		protected RxLabel mVandaagTitle;

		protected RxLabel mVandaagLabel;

		protected RxLabel mOfflineLabel;

		protected StackLayout _TextLayout;

		/// <summary>
		/// Action run by the help button after its rights check; setting it through HelpCommand
		/// makes the button visible.
		/// </summary>
		protected Command mHelpCommand;

		/// <summary>
		/// When set, the back button runs this instead of InternalReturn.
		/// </summary>
		protected Command mBackCommand;

		protected RxImageButton mHelpButton;

		/// <summary>
		/// Run by InternalReturn just before the pop, so it fires only on the default back path and
		/// not when BackCommand is set.
		/// </summary>
		protected Command mOnBackCommand;

		protected RxImageButton mBackButton;

		public bool _RunInternalReturn;

		/// <summary>
		/// When false, the base Refresh returns at once and leaves the date, photo and help button
		/// as they are.
		/// </summary>
		public bool RefreshEnabled;

		protected ClockView mClock;

		/// <summary>
		/// Set once InternalReturn starts a pop; it blocks repeat pops until Update clears it.
		/// </summary>
		private bool _IsReturning;

		public MobileBaseHeader()
		{
			_RunInternalReturn = true;
			RefreshEnabled = true;

			// The photo, web view and clock fill the header height minus the padding above and
			// below.
			double pSizeDefault = Preferences._MobileHeaderHeight - Preferences._PaddingLarge * 2;

			double pButtonSize = ModelSettings.ScaleUniform(74);

			mUserImage = new RxCircleImage
			{
				Source			= ModelData.ProfileImg,
				IsVisible		= false,
				HeightRequest	= pSizeDefault,
				WidthRequest	= pSizeDefault,
				Aspect			= Aspect.AspectFill,
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Center,
				OnImageFail = OnImageFail
			};

			mUserView = new WebView
			{
				BackgroundColor = Color.Transparent,
				HeightRequest	= pSizeDefault,
				WidthRequest	= pSizeDefault,
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Center,
				IsVisible		= false
			};

			mVandaagTitle = new RxLabel
			{
				Text			= string.Empty,
				TextColor		= RxColors.HEADER_TEXT_COLOR,
				FontFamily		= RxFonts.FontDin,
				FontSize		= RxFonts.FontsizeL,
				HorizontalOptions = LayoutOptions.StartAndExpand,
				VerticalOptions = LayoutOptions.Start,
				LineBreakMode	= LineBreakMode.TailTruncation
			};

			mVandaagLabel = new RxLabel
			{
				Text			= string.Empty,
				TextColor		= RxColors.HEADER_TEXT_COLOR,
				FontFamily		= RxFonts.FontDin,
				FontSize		= RxFonts.FontsizeXL,
				LineBreakMode	= LineBreakMode.TailTruncation,
				HorizontalOptions = LayoutOptions.StartAndExpand,
				VerticalOptions = LayoutOptions.Start
			};

			mClock = new ClockView
			{
				SecondHandWidth		= 0.04,
				MinuteHandWidth		= 0.1,
				HourHandWidth		= 0.1,

				SecondHandHeight	= 1.10,
				MinuteHandHeight	= 1.05,
				HourHandHeight		= 0.55,

				Border				= 6,
				FiveMinuteTickSize	= 14,
				FiveMinuteTickScale = 3,

                MinuteTickColor     = Color.Transparent,
                SecondHandColor     = Color.Red,

				HeightRequest		= pSizeDefault,
				WidthRequest		= pSizeDefault,

				BackdropHeightRequest	= pSizeDefault,
				BackdropWidthRequest	= pSizeDefault,
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Center,
				IsVisible			= false
			};

			mHelpButton = new RxImageButton
			{
				BackgroundColor	= Color.Transparent,
				BorderWidth		= 0,
				BorderRadius	= 0,
				WidthRequest	= pButtonSize,
				HeightRequest	= pButtonSize,
				Source			= RxImageSource.FromFile("HdrBtnHelp.png"),
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Center,
				Command = new Command(async o =>
				{
					// The screensaver stays blocked across the awaited alert or the help command
					// and is released after either one.
					ScreensaverPage.Block();
					// Patients without help rights get an alert instead of help; everyone else
					// runs the help command if one is set.
					if (AccountService.Instance != null && AccountService.Instance.User != null && AccountService.Instance.User.IsPatient && !AccountService.Instance.User.RechtenHelp)
					    await UserDialogs.Instance.AlertAsync(Strings.GeenRechtenVoorDezeFunctie, Strings.ErrorTitle, Strings.OK);
					else if (mHelpCommand != null)
					    mHelpCommand.Execute(o);
					ScreensaverPage.Unblock();
				}),
				IsVisible		= false
			};

			// Created hidden and not added to the grid here; the BackCommand and OnBackCommand
			// setters place it in column 0.
			mBackButton = new RxImageButton
			{
				IsVisible		= false,
				BackgroundColor	= Color.Transparent,
				BorderWidth		= 0,
				BorderRadius	= 0,
				WidthRequest	= ModelSettings.ScaleUniform(74),
				HeightRequest	= ModelSettings.ScaleUniform(74),
				Source			= RxImageSource.FromFile("HdrBtnBack.png"),
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				VerticalOptions = LayoutOptions.Center,
				Command = new Command(o =>
				{
					// An assigned BackCommand fully replaces the default return, so OnBackCommand
					// and the pop are skipped.
					if (mBackCommand != null)
						mBackCommand.Execute(o);
					else
						InternalReturn();
				})
			};

			var pLayout = new StackLayout
			{
				Padding = Preferences._PaddingLarge,
				MinimumHeightRequest = ModelSettings.ScaleUniform(105),
				HorizontalOptions = LayoutOptions.Start,
				VerticalOptions = LayoutOptions.Center,
				Orientation = StackOrientation.Vertical,
				Children =
				{
					mVandaagTitle,
					mVandaagLabel
				}
			};

			_TextLayout = pLayout;

			Padding = 0;
			RowSpacing = 0;
			ColumnSpacing = 0;

            // Caregivers get the second header colour; the chosen colour is darkened by 0.05
            // luminosity before use.
            Color pBkgColor = (AccountService.Instance != null && AccountService.Instance.User != null && AccountService.Instance.User.IsMantelzorger) ?
                RxColors.HEADER_BKG_COLOR2 : RxColors.HEADER_BKG_COLOR;
            BackgroundColor = pBkgColor.AddLuminosity(-0.05);

            Color pColor = BackgroundColor;

			HorizontalOptions = LayoutOptions.Fill;
			VerticalOptions = LayoutOptions.Start;

			RowDefinitions = new RowDefinitionCollection
			{
				new RowDefinition
				{
					Height		= new GridLength(Preferences._MobileHeaderHeight, GridUnitType.Absolute)
				}
			};

			ColumnDefinitions = new ColumnDefinitionCollection
			{
				new ColumnDefinition
				{
					// Star widths 100:440:100 split the width into 640 parts. For example, on a
					// 640-unit-wide screen the side columns get 100 each and the middle gets 440.
					Width = new GridLength(100, GridUnitType.Star)
				},
				new ColumnDefinition
				{
					Width = new GridLength(440, GridUnitType.Star)
				},
				new ColumnDefinition
				{
					Width = new GridLength(100, GridUnitType.Star)
				}
			};

			// Backdrop in the darkened header colour, spanning columns 0 to 3 (all three) and row
			// 0, one unit shorter than the row. It is added first so the other views draw over it.
			Children.Add(new ContentView
			{
				HeightRequest = Preferences._MobileHeaderHeight - 1,
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Start,
				BackgroundColor = pColor
			}, 0, 3, 0, 1);

			{
                // The photo and web view share column 0 and swap visibility. The clock and help
                // button share column 2, and EnableClock removes whichever one doesn't apply.
                Children.Add(mUserImage, 0, 0);
                Children.Add(mUserView, 0, 0);
                Children.Add(_TextLayout, 1, 0);
                Children.Add(mClock, 2, 0);
                Children.Add(mHelpButton, 2, 0);

                // Refresh is virtual and runs here in the base constructor, so a subclass override
                // executes before the subclass's own constructor body.
                Refresh();
			}
		}

		public Command HelpCommand
		{
			set
			{
				// This setter only shows the button; assigning null doesn't hide it.
				mHelpCommand = value;

				if (mHelpCommand != null && mHelpButton != null)
					mHelpButton.IsVisible = true;
			}
		}

		public bool BackButtonVisible
		{
			get
			{
				// Reports only IsVisible; the button is on screen only after a command setter has
				// added it to the grid.
				return mBackButton != null ? mBackButton.IsVisible : false;
			}
			set
			{
				if (mBackButton != null)
					mBackButton.IsVisible = value;
			}
		}

		public Command OnBackCommand
		{
			get
			{
				return mOnBackCommand;
			}
			set
			{
				mOnBackCommand = value;

				if (mOnBackCommand != null && mBackButton != null)
				{
					// Removing before adding keeps a single back-button child when the setter runs
					// again. It is added last, so it sits on top of the photo in column 0.
					mBackButton.IsVisible = true;
					Children.Remove(mBackButton);
					Children.Add(mBackButton, 0, 0);
				}
			}
		}

		public Command BackCommand
		{
			get
			{
				return mBackCommand;
			}
			set
			{
				mBackCommand = value;

				// Same placement as OnBackCommand: one back-button child, on top in column 0.
				if (mBackCommand != null && mBackButton != null)
				{
					mBackButton.IsVisible = true;
					Children.Remove(mBackButton);
					Children.Add(mBackButton, 0, 0);
				}
			}
		}

		public ImageSource BackImage
		{
			get
			{
				return mBackButton != null ? mBackButton.Source : null;
			}
			set
			{
				if (mBackButton != null)
				{
					mBackButton.Source = value;

					// Setting an image shows the button, but it stays off screen until a command
					// setter adds it to the grid.
					if (value != null && mBackButton != null)
						mBackButton.IsVisible = true;
				}
			}
		}

		public string Title
		{
			get
			{
				return mVandaagTitle != null ? mVandaagTitle.Text : null;
			}
			set
			{
				if (mVandaagTitle != null)
					mVandaagTitle.Text = value;
			}
		}

		public string Subtitle
		{
			get
			{
				return mVandaagLabel != null ? mVandaagLabel.Text : null;
			}
			set
			{
				if (mVandaagLabel != null)
					mVandaagLabel.Text = value;
			}
		}

		public bool NoTitle
		{
			get
			{
				// With no title label, this reports true (no title).
				return mVandaagTitle != null ? !mVandaagTitle.IsVisible : true;
			}
			set
			{
				if (mVandaagTitle != null)
					mVandaagTitle.IsVisible = !value;
			}
		}

		public TextAlignment HorizontalTitleAlignment
		{
			get
			{
				return mVandaagTitle != null ? mVandaagTitle.HorizontalTextAlignment : TextAlignment.Start;
			}
			set
			{
				if (mVandaagTitle != null)
					mVandaagTitle.HorizontalTextAlignment = value;
			}
		}

		public TextAlignment VerticalTitleAlignment
		{
			get
			{
				return mVandaagTitle != null ? mVandaagTitle.VerticalTextAlignment : TextAlignment.Start;
			}
			set
			{
				if (mVandaagTitle != null)
					mVandaagTitle.VerticalTextAlignment = value;
			}
		}

		public TextAlignment HorizontalSubtitleAlignment
		{
			get
			{
				return mVandaagLabel != null ? mVandaagLabel.HorizontalTextAlignment : TextAlignment.Start;
			}
			set
			{
				if (mVandaagLabel != null)
					mVandaagLabel.HorizontalTextAlignment = value;
			}
		}

		public TextAlignment VerticalSubtitleAlignment
		{
			get
			{
				return mVandaagLabel != null ? mVandaagLabel.VerticalTextAlignment : TextAlignment.Start;
			}
			set
			{
				if (mVandaagLabel != null)
					mVandaagLabel.VerticalTextAlignment = value;
			}
		}

		/// <summary>
		/// Calling with true again keeps a single tick handler and a single clock child.
		/// </summary>
		public void EnableClock(bool pEnable = true)
		{
			// The clock and help button share column 2, so turning the clock on removes the help
			// button from the grid.
			if (pEnable)
			{
				mClock.OnClockTick -= OnHeaderTimer;
				mClock.OnClockTick += OnHeaderTimer;
				mClock.IsVisible = true;

				// Removing first keeps one clock child; adding it again also puts it last, on top
				// in column 2.
				Children.Remove(mClock);
				Children.Add(mClock, 2, 0);

				if (mHelpButton != null)
				{
					mHelpButton.IsVisible = false;
					Children.Remove(mHelpButton);
				}
			}
			else
			{
				mClock.OnClockTick -= OnHeaderTimer;
				mClock.IsVisible = false;

				// The help button isn't added back here; only its visibility is reset.
				Children.Remove(mClock);

				if (mHelpButton != null)
					mHelpButton.IsVisible = mHelpButton.Command != null;
			}
		}

		protected virtual void OnImageFail(object sender)
		{
			// Only a failure of the photo itself, with a known image name, switches to the web
			// view.
			if (sender != null && sender == mUserImage && !string.IsNullOrEmpty(mUserImageNameStr))
			{
				mUserImage.IsVisible = false;
				mUserView.IsVisible = true;

				// The profile HTML template gets the profile URL in place of its ##CONTENT##
				// marker, and one colour code in it is swapped for another.
				var _WebViewSource = new HtmlWebViewSource
				{
					Html = ModelData._ProfileHTMLStr.Replace("##CONTENT##", ModelData.GetProfileUrl(mUserImageNameStr)).Replace("#c1e4d7", "#0cb693")
				};

				// On platforms other than iOS, the page gets a base URL from the platform's
				// IBaseUrl service.
				if (Device.OS != TargetPlatform.iOS)
					_WebViewSource.BaseUrl = DependencyService.Get<IBaseUrl>().Get();

				mUserView.Source = _WebViewSource;
			}
		}

		protected virtual void OnHeaderTimer(object sender, EventArgs e)
		{
			// Ticks refresh only while the clock is shown; EnableClock(false) also unhooks this
			// handler.
			if (mClock != null && mClock.IsVisible)
			{
				Refresh();
			}
		}

		protected virtual void Refresh()
		{
			if (!RefreshEnabled)
				return;

			// The subtitle gets today's long date ("D" format) in the app culture.
			if (mVandaagLabel != null)
				mVandaagLabel.Text = string.Format("{0}", DateTime.Now.ToString("D", ModelData.Culture));

			if (mUserImage != null && AccountService.Instance != null && AccountService.Instance.User != null)
			{
				// Caregivers with a patient see the patient's photo; everyone else, including
				// caregivers with no patient, sees their own.
				if (AccountService.Instance.User.IsMantelzorger && AccountService.Instance.Patient != null)
				{
					// The name is stored even when it isn't a valid URI, so the same string isn't
					// tried again on later ticks. A null image string equals the initial null, so
					// the photo stays hidden.
					if (String.Compare(mUserImageNameStr, AccountService.Instance.Patient.ProfileImage) != 0)
					{
						mUserImageNameStr = AccountService.Instance.Patient.ProfileImage;
						// Leaves the photo as it is if the profile image string is null or isn't
						// an absolute URI.
						Uri pPatientUri;
						if (Uri.TryCreate(mUserImageNameStr, UriKind.Absolute, out pPatientUri))
						{
							mUserImage.Source = RxImageSource.FromUri(pPatientUri);
							mUserImage.IsVisible = true;
						}
					}
				}
				else
				{
					if (String.Compare(mUserImageNameStr, AccountService.Instance.User.ProfileImage) != 0)
					{
						mUserImageNameStr = AccountService.Instance.User.ProfileImage;
						Uri pUserUri;
						if (Uri.TryCreate(mUserImageNameStr, UriKind.Absolute, out pUserUri))
						{
							mUserImage.Source = RxImageSource.FromUri(pUserUri);
							mUserImage.IsVisible = true;
						}
					}
				}
			}

			// Once a help command is set, the button's visibility follows the user's help right on
			// every refresh.
			if (mHelpButton != null && mHelpCommand != null && AccountService.Instance.User != null)
				mHelpButton.IsVisible = AccountService.Instance.User.RechtenHelp;
		}

        public void Update()
        {
            Refresh();
            // Clearing the flag lets a header that has already gone back handle back navigation
            // again.
            _IsReturning = false;
        }

		public async void InternalReturn()
		{
			if (_IsReturning) return;

			// OnBackCommand runs before the guard flag is set and before the pop.
			if (mOnBackCommand != null)
				mOnBackCommand.Execute(null);

			_IsReturning = true;
            // hack: kan een probleem ivm async/await, maar dit werkt redelijk goed
            try
            {
                await Navigation.PopAsync();
            }
            catch (Exception pException)
            {
                // If the first pop throws, the error is logged and one more pop is attempted.
                await RxLogger.LogPleaseWait(RxLogger.CATEGORY_ERROR, RxLogger.ERROR, RxHelper.GetExceptionMessage(pException));
                await Navigation.PopAsync();
            }
		}

		public void RemoveUserImage()
		{
			// Removes both the photo and its web-view fallback from column 0.
			if (mUserImage != null)
				Children.Remove(mUserImage);

			if (mUserView != null)
				Children.Remove(mUserView);
		}
	}
}
