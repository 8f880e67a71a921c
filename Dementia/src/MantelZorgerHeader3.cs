/*
 * Builds a header with a centered clock between two tappable panels. The left panel shows the
 * caregiver's picture, title and name; the right panel shows the coupled patient's picture and
 * name, mirrored and right-aligned. Each panel is a grid whose bottom layer is a transparent
 * button spanning both columns. The image and labels above it ignore input, so taps reach the
 * button, which forwards them to the public _UserCommand or _PatientCommand. Refresh fills names
 * and pictures from AccountService.Instance, reloading a picture only when its cached name
 * changes.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using XLabs.Forms.Controls;
using Xamarin.Forms.Xaml;
using System.Diagnostics;

namespace Dementia
{
	public class MantelZorgerHeader3 : BaseHeader
	{
		CircleImage mPatientImage;
		RxLabel mPatientTitle;
		RxLabel mPatientName;
		private Grid _UserView;
		private Grid _PatientView;

		string mPatientImageNameStr = string.Empty;
		/// <summary>
		/// Set from outside to react to a tap on the user or patient panel; if left null, a tap
		/// does nothing.
		/// </summary>
		public Command _UserCommand;
		public Command _PatientCommand;
		/// <summary>
		/// Set while the matching command runs, so a tap arriving during a synchronous Execute is
		/// ignored rather than run nested.
		/// </summary>
		bool _UserCommandPressed;
		bool _PatientCommandPressed;

		public static int _DebugCount = 0;

		public MantelZorgerHeader3()
		{
			const double lScaleText = 0.65;
			const double lScaleClock = lScaleText * 0.9;
			const double _deltaTypeSize = 6;

			// The clock is a square 90% of the content height, centered vertically. With a header
			// height of 100 and a content height of 80, it is 72 tall and moved down (100 − 72) /
			// 2 = 14.
			double lHeight = Preferences._HeaderContentHeight*0.9;
			double lPaddingTop = (Preferences._HeaderHeight-lHeight)*0.5;
			// The page width left after the clock and six paddings is split evenly between the two
			// panels.
			double lWidth = (Preferences._DesktopPageWidth - lHeight - Preferences._Padding*6)/2;
			// Panels are 65% of the header height and centered the same way, so a header of 100
			// gives panels 65 tall, moved down 17.5.
			double lInnerHeight = lScaleText * Preferences._HeaderHeight;
			double lPaddingTopInner = (Preferences._HeaderHeight-lInnerHeight)*0.5;

			// The inherited user image and labels leave the header here and are re-added to the
			// user panel below.
			Children.Remove (mUserImage);
			Children.Remove (mVandaagTitle);
			Children.Remove (mVandaagLabel);

			if (mClock != null)
			{
				mClock.TranslationY = lPaddingTop;
				mClock.WidthRequest = lHeight;
				mClock.HeightRequest = lHeight;
				mClock.BackdropHeightRequest = lHeight;
				mClock.BackdropWidthRequest = lHeight;
				mClock.HorizontalOptions = LayoutOptions.Center;
				mClock.VerticalOptions = LayoutOptions.Start;
			}

			// RIJ : USER ==============================
			if (mVandaagTitle != null)
			{
				mVandaagTitle.TranslationX = 0;
				mVandaagTitle.TranslationY = lScaleClock * Preferences._Padding;
				mVandaagTitle.Text = Strings.Mantelzorger;
				mVandaagTitle.FontSize = lScaleClock * RxFonts.FontsizeXL;
				// Labels and images ignore touches so taps pass through to the panel button
				// beneath them.
				mVandaagTitle.InputTransparent = true;
			}
			if (mVandaagLabel != null)
			{
				mVandaagLabel.TranslationX = 0;
				mVandaagLabel.TranslationY = lScaleClock * (ModelSettings.ScaleY(44) + Preferences._Padding);
				mVandaagLabel.FontSize = lScaleClock * (RxFonts.FontsizeXL - _deltaTypeSize); 
				mVandaagLabel.InputTransparent = true;
			}
			if (mUserImage != null)
			{
				mUserImage.InputTransparent = true;
			}

			Button lUserButton = new Button { 
				BackgroundColor = Color.Transparent,
				FontFamily = "DIN-Medium", FontSize = RxFonts.FontsizeM,
				HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.Fill,
				Command = new Command((object o)=>
					{
						// The flag is cleared after Execute returns, so the next separate tap runs
						// again.
						if(_UserCommandPressed==false)
						{
							_UserCommandPressed = true;
							if(_UserCommand!=null)
								_UserCommand.Execute(null);
							_UserCommandPressed = false;
						}
					}),
			};

			_UserView = new Grid { 
				RowSpacing = 0, ColumnSpacing = Preferences._PaddingLarge,
				TranslationY = lPaddingTopInner,
				WidthRequest = lWidth, HeightRequest = lInnerHeight, 
				HorizontalOptions = LayoutOptions.Start, VerticalOptions = LayoutOptions.Start,
				RowDefinitions = {
					new RowDefinition { Height =  new GridLength(1, GridUnitType.Star) },
				},
				ColumnDefinitions = {
					new ColumnDefinition { Width =  new GridLength(lInnerHeight, GridUnitType.Star) },
					new ColumnDefinition { Width =  new GridLength(lWidth - lInnerHeight, GridUnitType.Star) },
				}
			};
			// The button is added first and spans columns 0 and 1 of row 0, so it lies under the
			// image and labels and covers the whole panel.
			_UserView.Children.Add(lUserButton, 0, 2, 0, 1);
			_UserView.Children.Add (mUserImage, 0, 0);
			_UserView.Children.Add (mVandaagTitle, 1, 0);
			// Title and name share column 1; their different TranslationY values stack the name
			// below the title.
			_UserView.Children.Add (mVandaagLabel, 1, 0);

			mPatientImage = new CircleImage { 
				Source = ModelData.ProfileImg, IsVisible = false, HeightRequest = ModelSettings.ScaleY(100), WidthRequest = ModelSettings.ScaleY(100), Aspect = Aspect.Fill,
				HorizontalOptions = LayoutOptions.Start, VerticalOptions = LayoutOptions.Center, 
				InputTransparent = true
			};
			mPatientTitle = new RxLabel { 
				TranslationY = lScaleClock * Preferences._Padding,
				Text = Strings.Patient,
				TextColor = RxColors.HEADER_TEXT_COLOR, HorizontalTextAlignment = TextAlignment.End,
				FontFamily = "DIN-Medium", FontSize = RxFonts.FontsizeXL * lScaleClock,
				HorizontalOptions = LayoutOptions.End, VerticalOptions = LayoutOptions.Start,
				InputTransparent = true
			};
			mPatientName = new RxLabel { 
				TranslationY = lScaleClock * (ModelSettings.ScaleY(44) + Preferences._Padding),
				Text = "...", TextColor = RxColors.HEADER_TEXT_COLOR,
				FontFamily = "DIN-Medium", FontSize = (RxFonts.FontsizeXL-_deltaTypeSize) * lScaleClock,
				HorizontalTextAlignment = TextAlignment.End,
				LineBreakMode = LineBreakMode.WordWrap, 
				WidthRequest = Preferences._DesktopPageWidth - Preferences._HeaderContentHeight*2,
				HorizontalOptions = LayoutOptions.End, VerticalOptions = LayoutOptions.Start,
				InputTransparent = true
			};
			Button lPatientButton = new Button { 
				BackgroundColor = Color.Transparent,
				FontFamily = "DIN-Medium", FontSize = RxFonts.FontsizeM,
				HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.Fill,
				Command = new Command((object o)=>
					{
						if(_PatientCommandPressed==false)
						{
							_PatientCommandPressed = true;
							if(_PatientCommand!=null)
								_PatientCommand.Execute(null);
							_PatientCommandPressed = false;
						}
					}),
			};
			// This panel is anchored to the end of the header cell while the user panel is
			// anchored to the start, so they sit on opposite sides. Its columns are mirrored: text
			// first, image last.
			_PatientView = new Grid { 
				Padding = new Thickness(Preferences._PaddingSmall,Preferences._PaddingSmall),
				TranslationY = lPaddingTopInner,
				RowSpacing = 0, ColumnSpacing = Preferences._PaddingLarge, 
				WidthRequest = lWidth, HeightRequest = lInnerHeight, 
				HorizontalOptions = LayoutOptions.End, VerticalOptions = LayoutOptions.Start,
				RowDefinitions = {
					new RowDefinition { Height =  new GridLength(1, GridUnitType.Star) },
				},
				ColumnDefinitions = {
					new ColumnDefinition { Width =  new GridLength(lWidth-lInnerHeight, GridUnitType.Star) },
					new ColumnDefinition { Width =  new GridLength(lInnerHeight, GridUnitType.Star) },
				}
			};
			_PatientView.Children.Add(lPatientButton, 0, 2, 0, 1);
			_PatientView.Children.Add (mPatientImage, 1, 0);
			_PatientView.Children.Add (mPatientTitle, 0, 0);
			_PatientView.Children.Add (mPatientName, 0, 0);

			// Both panels go into column 1, row 0 of the header grid; only their horizontal
			// options keep them apart.
			Children.Add (_UserView, 1, 0);
			Children.Add (_PatientView, 1, 0);
		}

		protected override void Refresh ()
		{
			if (!RefreshEnabled) return;

			if (mVandaagLabel != null && AccountService.Instance.User != null) 
			{
				mVandaagLabel.Text = AccountService.Instance.User.FullName;
			} 

			// The patient title stays fixed and only the name changes; a trial patient reads the
			// same as no patient.
			if (mPatientName != null) 
			{
				if(AccountService.Instance.Patient == null)
				{
					mPatientName.Text = Strings.GeenPatientGekoppeld;
				}
				else if(AccountService.Instance.Patient.IsProef)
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
				// An empty or null name clears and hides the user image; any other name must be an
				// absolute URI, as System.Uri requires.
				if (AccountService.Instance.User != null && string.Compare (mUserImageNameStr, AccountService.Instance.User.ProfileImage) != 0) 
				{					
					mUserImageNameStr = AccountService.Instance.User.ProfileImage;
					mUserImage.Source = string.IsNullOrEmpty (mUserImageNameStr) ? null : RxImageSource.FromUri (new System.Uri (mUserImageNameStr));
					mUserImage.IsVisible = !string.IsNullOrEmpty (mUserImageNameStr);
				} 
				else if (mUserImage.Source == null) 
				{					
					mUserImage.IsVisible = false;
				}
			}

			if (mPatientImage != null)
			{
				// The patient picture reloads only when the patient's ProfileImage differs from
				// the cached mPatientImageNameStr.
				if (AccountService.Instance.Patient != null && string.Compare (mPatientImageNameStr, AccountService.Instance.Patient.ProfileImage) != 0) 
				{					
					mPatientImageNameStr = AccountService.Instance.Patient.ProfileImage;
					mPatientImage.Source = ModelData.ProfileImageSource(mPatientImageNameStr);
					mPatientImage.IsVisible = true;
				} 
				else if (mUserImage.Source == null) 
				{					
					mPatientImage.IsVisible = true;
				}
			}

			if (mHelpButton != null && AccountService.Instance.User != null)
				mHelpButton.IsVisible = AccountService.Instance.User.RechtenHelp;
		}


		/// <summary>
		/// The first five calls append, then each call clears before appending, so only the newest
		/// message remains.
		/// </summary>
		public static void Debug (string pStr)
		{
			if(_DebugCount++ > 4)
				_DebugStr = string.Empty;

			_DebugStr += pStr;
		}
		public static string _DebugStr = string.Empty;
	}
}
