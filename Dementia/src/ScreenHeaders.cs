/*
 * Builds the header bars shown at the top of pages, each a one-row, three-column grid with a back
 * button on the left, content in the middle and a help button on the right. DefaultHeader shows a
 * single title. BaseHeader shows a profile picture, a title, a date subtitle and a clock, and each
 * clock tick re-runs Refresh to update the date, picture and help visibility. PatientHeader
 * changes how that picture is chosen. In both headers a back tap runs BackCommand if one is set;
 * otherwise it pops the navigation stack once, guarded by a _IsReturning flag. The background
 * colour and help visibility depend on the signed-in user's role and help rights.
 */
using System;

using Xamarin.Forms;
using Acr.UserDialogs;
using XLabs.Forms.Controls;

namespace Dementia
{
	/// <summary>
	/// Holds no state or behaviour; the header classes below do not use it.
	/// </summary>
	public class ScreenHeaders
	{
		public ScreenHeaders ()
		{
		}
	}

	/// <summary>
	/// Plain header with a centred title, used where no date, picture or clock is wanted.
	/// </summary>
	public class DefaultHeader: Grid
	{
		public RxLabel mTitleLabel;
		public RxImageButton mHelpButton;
		public RxImageButton mBackButton;
		/// <summary>
		/// Receives the tap parameter of the help button; assigning it through HelpCommand also
		/// makes the button visible.
		/// </summary>
		Command mHelpCommand;
		/// <summary>
		/// Executed by InternalReturn just before the pop; it is skipped entirely when BackCommand
		/// is set, because the back tap then never reaches InternalReturn.
		/// </summary>
		Command mOnBackCommand;
		/// <summary>
		/// When non-null, replaces the default pop completely.
		/// </summary>
		Command mBackCommand;
		/// <summary>
		/// Set before the pop is awaited and never cleared in this class, so after the first pop
		/// later back taps on the same instance do nothing.
		/// </summary>
		bool _IsReturning;

		public DefaultHeader ()
		{
			mTitleLabel = new RxLabel 
			{ 
				Text = "Titel",
				TextColor = RxColors.HEADER_TEXT_COLOR,
				FontFamily = "DIN-Medium",
				FontSize = (double)RxFonts.FontsizeXL,
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				VerticalOptions = LayoutOptions.CenterAndExpand
			};

			mHelpButton = new RxImageButton 
			{ 
				BackgroundColor = Color.Transparent, 
				BorderWidth = 0, BorderRadius = 0,
				WidthRequest = ModelSettings.ScaleUniform (64), 
				HeightRequest = ModelSettings.ScaleUniform (64),
				Source = RxImageSource.FromFile ("HdrBtnHelp.png"),
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Center,
				Command = new Command (o => 
				{
					if (mHelpCommand != null) 
					{
						mHelpCommand.Execute(o);
					}
				}),
				IsVisible = false,
			};

			mBackButton = new RxImageButton 
			{ 
				BackgroundColor = Color.Transparent, 
				BorderWidth = 0, BorderRadius = 0,
				WidthRequest = ModelSettings.ScaleUniform (60), 
				HeightRequest = ModelSettings.ScaleUniform (60),
				Source = RxImageSource.FromFile ("HdrBtnBack.png"),
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				VerticalOptions = LayoutOptions.Center,
				Command = new Command (o => 
				{
					if (mBackCommand != null) 
					{
						mBackCommand.Execute(null);
					}
					else 
					{
						InternalReturn ();
					}
				})
			};

			// The colour is chosen once at construction; if the user changes later, the colour is
			// not updated. With no service or user, the default colour is used.
			BackgroundColor = (AccountService.Instance != null && AccountService.Instance.User != null && AccountService.Instance.User.IsMantelzorger) ? RxColors.HEADER_BKG_COLOR2 : RxColors.HEADER_BKG_COLOR;
			HorizontalOptions = LayoutOptions.Fill;
			VerticalOptions = LayoutOptions.Start;
			HeightRequest = ModelSettings.ScaleY (126);
			Padding = new Thickness (ModelSettings.ScaleX (0), ModelSettings.ScaleY (10));

			// Columns are star-sized, so widths are proportional to the Preferences weights; for
			// example, weights 1, 4, 1 give the title column two thirds of the width. Equal side
			// weights keep the title centred.
			this.RowDefinitions = new RowDefinitionCollection
			{ 
				new RowDefinition { Height = new GridLength (Preferences._HeaderHeight, GridUnitType.Star) },
			};

			this.ColumnDefinitions = new ColumnDefinitionCollection
			{ 
				new ColumnDefinition { Width = new GridLength (Preferences._DesktopSideWidth, GridUnitType.Star) },
				new ColumnDefinition { Width = new GridLength (Preferences._DesktopPageWidth, GridUnitType.Star) },
				new ColumnDefinition { Width = new GridLength (Preferences._DesktopSideWidth, GridUnitType.Star) },
			};

			// Grid.Children.Add takes the column before the row.
			this.Children.Add (mBackButton, 0, 0);
			this.Children.Add (mTitleLabel, 1, 0);
			this.Children.Add (mHelpButton, 2, 0);

			// Both buttons start hidden until a command or an Enable flag shows them.
			ShowBack (false);
			ShowHelp (false);
		}

		/// <summary>
		/// The setter only ever shows the button; assigning null leaves visibility as it was. It
		/// also bypasses the RechtenHelp check that ShowHelp applies.
		/// </summary>
		public Xamarin.Forms.Command HelpCommand 
		{
			get 
			{ 
				return mHelpCommand; 
			}
			set 
			{ 
				mHelpCommand = value;
				if ((mHelpCommand != null) && (mHelpButton != null)) 
				{
					mHelpButton.IsVisible = true;
				}
			}
		}

		public Xamarin.Forms.Command OnBackCommand
		{
			get 
			{ 
				return mOnBackCommand; 
			}
			set 
			{ 
				mOnBackCommand = value;
				if ((mOnBackCommand != null) && (mBackButton != null)) 
				{
					mBackButton.IsVisible = true;
				}
			}
		}

		public Xamarin.Forms.Command BackCommand 
		{
			get 
			{ 
				return mBackCommand; 
			}
			set 
			{ 
				mBackCommand = value;
				if ((mBackCommand != null) && (mBackButton != null)) 
				{
					mBackButton.IsVisible = true;
				}
			}
		}
			
		/// <summary>
		/// The fallbacks apply only if the public label field has been set to null.
		/// </summary>
		public String Title 
		{
			get 
			{ 
				return (mTitleLabel != null) ? mTitleLabel.Text : "Titel"; 
			}
			set 
			{ 
				if (mTitleLabel != null)
				{
					mTitleLabel.Text = value;
				}
			}
		}

		/// <summary>
		/// The fallback size is FontsizeM, while the constructor sets the label to FontsizeXL.
		/// </summary>
		public double TitleFontSize  
		{
			get 
			{ 
				return (mTitleLabel != null) ? mTitleLabel.FontSize : RxFonts.FontsizeM; 
			}

			set 
			{ 
				if (mTitleLabel != null)
				{
					mTitleLabel.FontSize = value;
				}
			}
		}

		/// <summary>
		/// The getter reports actual visibility, so it can read false right after being set to true
		/// when the user lacks help rights.
		/// </summary>
		public bool EnableHelp
		{
			get 
			{
				return (mHelpButton != null) ? mHelpButton.IsVisible : false;   
			}

			set 
			{
				ShowHelp (value);   
			}
		}

		public bool EnableBack
		{
			get 
			{ 
				return (mBackButton != null) ? mBackButton.IsVisible : false;   
			}

			set 
			{ 
				ShowBack (value);   
			}
		}

		/// <summary>
		/// With a signed-in user the button shows only if both pBool and RechtenHelp are true; for
		/// example, ShowHelp(true) with RechtenHelp false leaves it hidden. With no service or
		/// user, pBool alone decides.
		/// </summary>
		public void ShowHelp(bool pBool)
		{
			if (mHelpButton != null) 
			{
				if (AccountService.Instance != null && AccountService.Instance.User != null)
				{
					mHelpButton.IsVisible = pBool && AccountService.Instance.User.RechtenHelp;
				}
				else
				{
					mHelpButton.IsVisible = pBool;
				}
			}
		}

		public void ShowBack(bool pBool)
		{
			if (mBackButton != null) 
			{
				mBackButton.IsVisible = pBool;
			}
		}


		/// <summary>
		/// async void, so callers cannot await it or observe failures. The flag is set
		/// synchronously before the first await, so a second tap during the pop returns early.
		/// OnBackCommand still runs on the first call.
		/// </summary>
		public async void InternalReturn()
		{
			if (_IsReturning)
			{
				return;
			}

			if (mOnBackCommand != null)
			{
				mOnBackCommand.Execute(null);
			}

			_IsReturning = true;
			await this.Navigation.PopAsync();
		}
	}

	/// <summary>
	/// Header with profile picture, title, date and clock, refreshed on every clock tick.
	/// Subclasses can override Refresh.
	/// </summary>
	public class BaseHeader: Grid
	{
		protected XLabs.Forms.Controls.CircleImage mUserImage;
		/// <summary>
		/// The profile image string last applied; Refresh reloads the picture only when the
		/// account's string differs from it.
		/// </summary>
		protected string mUserImageNameStr;
		protected RxLabel mVandaagTitle;
		protected RxLabel mVandaagLabel;
		protected RxLabel mOfflineLabel;
		protected ClockView mClock;
		protected Command mHelpCommand;
		protected Command mBackCommand;
		protected RxImageButton mHelpButton;
		protected RxImageButton mBackButton;
		/// <summary>
		/// When false, Refresh does nothing, so the date, picture and help visibility stay as they
		/// are.
		/// </summary>
		public bool RefreshEnabled;
		/// <summary>
		/// Cleared only by Update, which re-enables the back pop.
		/// </summary>
		bool _IsReturning;

		public BaseHeader()
		{
			// Must be set before the Refresh call at the end of the constructor, or that first
			// refresh would be skipped.
			RefreshEnabled = true;

			mUserImage = new XLabs.Forms.Controls.CircleImage
			{
				Source = ModelData.ProfileImg,
				IsVisible = false,
				HeightRequest = ModelSettings.ScaleY (100),
				WidthRequest = ModelSettings.ScaleY (100),
				Aspect = Aspect.Fill,

				HorizontalOptions = LayoutOptions.Start,
				VerticalOptions = LayoutOptions.Center
			};

			// The title and subtitle share the middle cell with the 100-unit image, so they are
			// shifted right by 108 units to clear it. The subtitle sits at 44 units, below the
			// title at 16.
			mVandaagTitle = new RxLabel { TranslationX = ModelSettings.ScaleY (108), TranslationY = ModelSettings.ScaleY (16),
				Text = String.Empty, TextColor = RxColors.HEADER_TEXT_COLOR,
				FontFamily = "DIN-Medium", FontSize = (double)(RxFonts.FontsizeXL-12),
				HorizontalOptions = LayoutOptions.StartAndExpand, VerticalOptions = LayoutOptions.Start };

			mVandaagLabel = new RxLabel { TranslationX = ModelSettings.ScaleY (108), TranslationY = ModelSettings.ScaleY (44),
				Text = String.Empty, TextColor = RxColors.HEADER_TEXT_COLOR,
				FontFamily = "DIN-Medium", FontSize = (double)RxFonts.FontsizeXL,
				LineBreakMode = LineBreakMode.WordWrap,
				WidthRequest = Preferences._DesktopPageWidth - Preferences._HeaderContentHeight * 2,
				HorizontalOptions = LayoutOptions.StartAndExpand, VerticalOptions = LayoutOptions.Start };

			mClock = new ClockView 
			{
				SecondHandWidth = 0.04,
				MinuteHandWidth = 0.1,
				HourHandWidth = 0.1,

				SecondHandHeight = 1.1,
				MinuteHandHeight = 1.05,
				HourHandHeight = 0.55,

				Border = 10,

				FiveMinuteTickSize = 14,
				FiveMinuteTickScale = 3,

				MinuteTickColor = Color.Transparent,
				SecondHandColor = Color.Red,

				HeightRequest = Preferences._HeaderContentHeight,
				WidthRequest = Preferences._HeaderContentHeight,
				BackdropHeightRequest = Preferences._HeaderContentHeight,
				BackdropWidthRequest = Preferences._HeaderContentHeight,
				HorizontalOptions = LayoutOptions.EndAndExpand,
				VerticalOptions = LayoutOptions.CenterAndExpand 
			};

			// Each tick calls OnHeaderTimer and so Refresh, which keeps the header in step with
			// account changes without any page calling Refresh.
			mClock.OnClockTick += (object sender, EventArgs args) =>
				{
					OnHeaderTimer();
				};

			mHelpButton = new RxImageButton
			{ 
				BackgroundColor = Color.Transparent, 
				BorderWidth = 0, BorderRadius = 0,
				WidthRequest = ModelSettings.ScaleUniform (60), 
				HeightRequest = ModelSettings.ScaleUniform (60),
				Source = RxImageSource.FromFile ("HdrBtnHelp.png"),
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Center,
				Command = new Command (async o => 
				{
					// The screensaver is blocked while the rights alert or the help command runs,
					// then unblocked. A patient without help rights gets the alert instead of the
					// command.
					ScreensaverPage.Block ();

					if (AccountService.Instance.User != null && AccountService.Instance.User.IsPatient && !AccountService.Instance.User.RechtenHelp)
					{
						await UserDialogs.Instance.AlertAsync (Strings.GeenRechtenVoorDezeFunctie, Strings.ErrorTitle, Strings.OK);
					}
					else if (mHelpCommand != null) 
					{
						mHelpCommand.Execute(o);
					}

					ScreensaverPage.Unblock ();
				})
			};

			mBackButton = new RxImageButton 
			{ 
				IsVisible = false,
				BackgroundColor = Color.Transparent, 
				BorderWidth = 0, BorderRadius = 0,
				WidthRequest = ModelSettings.ScaleUniform (60), 
				HeightRequest = ModelSettings.ScaleUniform (60),
				Source = RxImageSource.FromFile ("HdrBtnBack.png"),
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				VerticalOptions = LayoutOptions.Center,
				Command = new Command (o => 
				{
					// Here BackCommand receives the tap parameter; without it, InternalReturn pops
					// the page.
					if (mBackCommand != null) 
					{
						if (mBackCommand != null) 
						{
							mBackCommand.Execute(o);
						}
					}
					else 
					{
						InternalReturn ();
					}
				})
			};
				
			BackgroundColor = (AccountService.Instance != null && AccountService.Instance.User != null && AccountService.Instance.User.IsMantelzorger) ? RxColors.HEADER_BKG_COLOR2 : RxColors.HEADER_BKG_COLOR;
			HorizontalOptions = LayoutOptions.Fill;
			VerticalOptions = LayoutOptions.Start;

			this.RowDefinitions = new RowDefinitionCollection
			{ 
				new RowDefinition { Height = new GridLength (Preferences._HeaderHeight, GridUnitType.Star) },
			};

			this.ColumnDefinitions = new ColumnDefinitionCollection
			{ 
				new ColumnDefinition { Width = new GridLength (Preferences._DesktopSideWidth, GridUnitType.Star) },
				new ColumnDefinition { Width = new GridLength (Preferences._DesktopPageWidth, GridUnitType.Star) },
				new ColumnDefinition { Width = new GridLength (Preferences._DesktopSideWidth, GridUnitType.Star) },
			};

			// Four views share the middle cell; their alignment and translations separate them,
			// with the image at the start, the text offset past it and the clock at the end.
			this.Children.Add (mUserImage, 1,0);
			this.Children.Add (mVandaagTitle, 1, 0);
			this.Children.Add (mVandaagLabel, 1, 0);
			this.Children.Add (mClock, 1, 0);
			this.Children.Add (mHelpButton, 2, 0);
			this.Children.Add (mBackButton, 0, 0);

			// Refresh is virtual, so a subclass override already runs here, before the subclass
			// constructor body; overrides must not rely on state set there.
			Refresh ();
		}

		/// <summary>
		/// Unlike DefaultHeader, assigning null hides the button. The next Refresh resets
		/// visibility to the user's RechtenHelp either way.
		/// </summary>
		public Xamarin.Forms.Command HelpCommand 
		{
			get 
			{ 
				return mHelpCommand; 
			}
			set 
			{ 
				mHelpCommand = value;
				if ((mHelpCommand != null) && (mHelpButton != null)) 
				{
					mHelpButton.IsVisible = true;
				}
				else if (mHelpButton != null)
				{
					mHelpButton.IsVisible = false;
				}
			}
		}

		public bool BackButtonVisible
		{
			get 
			{ 
				return (mBackButton != null) ? mBackButton.IsVisible : false; 
			}
			set 
			{ 
				if (mBackButton != null)
				{
					mBackButton.IsVisible = value;
				}
			}
		}

		public Xamarin.Forms.Command BackCommand 
		{
			get 
			{ 
				return mBackCommand; 
			}
			set 
			{ 
				mBackCommand = value;
				if ((mBackCommand != null) && (mBackButton != null)) 
				{
					mBackButton.IsVisible = true;
				}
			}
		}

		/// <summary>
		/// A non-null image also shows the button; null leaves visibility unchanged.
		/// </summary>
		public ImageSource BackImage 
		{
			get 
			{ 
				return (mBackButton != null) ? mBackButton.Source : null; 
			}
			set 
			{ 
				if (mBackButton != null)
				{
					mBackButton.Source = value;

					if ((value != null) && (mBackButton != null)) 
					{
						mBackButton.IsVisible = true;
					}
				}
			}
		}

		public String Title 
		{
			get 
			{ 
				return (mVandaagTitle != null) ? mVandaagTitle.Text : null; 
			}
			set 
			{ 
				if (mVandaagTitle != null)
				{
					mVandaagTitle.Text = value;
				}
			}
		}

		/// <summary>
		/// While RefreshEnabled is true, the next Refresh overwrites this with the date.
		/// </summary>
		public String Subtitle 
		{
			get 
			{ 
				return (mVandaagLabel != null) ? mVandaagLabel.Text : null; 
			}
			set 
			{ 
				if (mVandaagLabel != null)
				{
					mVandaagLabel.Text = value;
				}
			}
		}

		public TextAlignment HorizontalTitleAlignment 
		{
			get 
			{ 
				return (mVandaagTitle != null) ? mVandaagTitle.HorizontalTextAlignment : TextAlignment.Start; 
			}
			set 
			{ 
				if (mVandaagTitle != null)
				{
					mVandaagTitle.HorizontalTextAlignment = value;
				}
			}
		}

		public TextAlignment VerticalTitleAlignment 
		{
			get 
			{ 
				return (mVandaagTitle != null) ? mVandaagTitle.VerticalTextAlignment : TextAlignment.Start; 
			}
			set 
			{ 
				if (mVandaagTitle != null)
				{
					mVandaagTitle.VerticalTextAlignment = value;
				}
			}
		}

		public TextAlignment HorizontalSubtitleAlignment 
		{
			get 
			{ 
				return (mVandaagLabel != null) ? mVandaagLabel.HorizontalTextAlignment : TextAlignment.Start; 
			}
			set 
			{ 
				if (mVandaagLabel != null)
				{
					mVandaagLabel.HorizontalTextAlignment = value;
				}
			}
		}

		public TextAlignment VerticalSubtitleAlignment 
		{
			get 
			{ 
				return (mVandaagLabel != null) ? mVandaagLabel.VerticalTextAlignment : TextAlignment.Start; 
			}
			set 
			{ 
				if (mVandaagLabel != null)
				{
					mVandaagLabel.VerticalTextAlignment = value;
				}
			}
		}

		protected virtual void OnHeaderTimer()
		{
			Refresh();
		}


		/// <summary>
		/// Writes the date in the long "D" pattern of ModelData.Culture. A carer with a patient
		/// gets the patient's picture; anyone else, including a carer without a patient, gets their
		/// own. String.Compare treats null as equal to null, so while both are null nothing changes
		/// and the picture keeps its constructor state. A changed non-empty string is loaded
		/// through new Uri, which throws for strings that are not absolute URIs. An empty string
		/// hides the picture.
		/// </summary>
		protected virtual void Refresh()
		{
			if (!RefreshEnabled)
			{
				return;
			}
				
			if (mVandaagLabel != null) 
			{
				mVandaagLabel.Text = String.Format ("{0}", DateTime.Now.ToString ("D", ModelData.Culture));   
			}

			if ((mUserImage != null) && (AccountService.Instance != null) && (AccountService.Instance.User != null))
			{
				if (AccountService.Instance.User.IsMantelzorger && (AccountService.Instance.Patient != null))
				{
					if (String.Compare(mUserImageNameStr, AccountService.Instance.Patient.ProfileImage) != 0)
					{
						mUserImageNameStr = AccountService.Instance.Patient.ProfileImage;
						if (!String.IsNullOrEmpty(mUserImageNameStr))
						{
							mUserImage.Source = RxImageSource.FromUri(new Uri (mUserImageNameStr));
							mUserImage.IsVisible = true;
						}
						else
						{
							mUserImage.IsVisible = false;
						}
					}
				}
				else
				{
					if (String.Compare(mUserImageNameStr, AccountService.Instance.User.ProfileImage) != 0)
					{
						mUserImageNameStr = AccountService.Instance.User.ProfileImage;
						if (!String.IsNullOrEmpty(mUserImageNameStr))
						{
							mUserImage.Source = RxImageSource.FromUri(new Uri (mUserImageNameStr));
							mUserImage.IsVisible = true;
						}
						else
						{
							mUserImage.IsVisible = false;
						}
					}
				}
			}

			// Runs on every refresh, so it overrides visibility set through HelpCommand or
			// BackButtonVisible-style setters.
			if ((mHelpButton != null) && (AccountService.Instance.User != null))
			{
				mHelpButton.IsVisible = AccountService.Instance.User.RechtenHelp;
			}
		}

		/// <summary>
		/// Unlike DefaultHeader, this runs no pre-pop command. Repeated taps are ignored until
		/// Update clears the flag.
		/// </summary>
		public async void InternalReturn()
		{
			if (_IsReturning)
			{
				return;
			}

			_IsReturning = true;
			await this.Navigation.PopAsync();
		}

		/// <summary>
		/// Refreshes first, then clears the flag, so the next back tap can pop again.
		/// </summary>
		public void Update()
		{
			Refresh ();
			_IsReturning = false;
		}
	}

	/// <summary>
	/// Header for the patient view: a fixed title and a different way of picking the picture.
	/// </summary>
	public class PatientHeader: BaseHeader
	{
		public PatientHeader()
		{
			// Runs after the base constructor and its first Refresh, so this title replaces the
			// empty one set there.
			if (mVandaagTitle != null)
			{
				mVandaagTitle.Text = Strings.HeaderVandaagIs;
			}
		}

		/// <summary>
		/// Unlike the base version, this loads pictures through ModelData.ProfileImageSource and
		/// shows them even for empty names. A carer without a patient changes nothing.
		/// PatienProfileImg is used only when no source is set; for example, with no user signed in
		/// and ProfileImg non-null from the constructor, that fallback never applies.
		/// </summary>
		protected override void Refresh()
		{
			if (!RefreshEnabled)
			{
				return;
			}
				
			if (mVandaagLabel != null) 
			{
				mVandaagLabel.Text = String.Format ("{0}", DateTime.Now.ToString ("D", ModelData.Culture));   
			}

			if (mUserImage != null)
			{
				if ((AccountService.Instance != null) && (AccountService.Instance.User != null))
				{
					if (AccountService.Instance.User.IsMantelzorger)
					{
						if ((AccountService.Instance.Patient != null) && (String.Compare(mUserImageNameStr, AccountService.Instance.Patient.ProfileImage) != 0))
						{
							mUserImageNameStr = AccountService.Instance.Patient.ProfileImage;
							mUserImage.Source = ModelData.ProfileImageSource(mUserImageNameStr);
							mUserImage.IsVisible = true;
						}
					}
					else if (String.Compare(mUserImageNameStr, AccountService.Instance.User.ProfileImage) != 0)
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
				else if (mUserImage.Source == null)
				{
					mUserImage.Source = ModelData.PatienProfileImg;
					mUserImage.IsVisible = true;
				}
			}

			if ((mHelpButton != null) && (AccountService.Instance.User != null))
			{
				mHelpButton.IsVisible = AccountService.Instance.User.RechtenHelp;
			}
		}
	}
}
