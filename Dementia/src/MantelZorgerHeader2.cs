/*
 * Builds a two-row header. The upper row holds the caregiver's picture and name; the lower row
 * holds the coupled patient's picture, a status caption and the patient's name. The constructor
 * takes the inherited image and labels out of the header and puts the image and day label into the
 * user row grid. Both row grids then share one header cell, separated vertically by a translation.
 * Refresh fills texts and pictures from AccountService.Instance and caches image names, so a
 * picture reloads only when its name changes.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using XLabs.Forms.Controls;
using Xamarin.Forms.Xaml;
using System.Diagnostics;

namespace Dementia
{
	public class MantelZorgerHeader2 : BaseHeader
	{
		/// <summary>
		/// Controls for the patient row; they exist only in this header and are filled by Refresh.
		/// </summary>
		CircleImage mPatientImage;
		RxLabel mPatientTitle;
		RxLabel mPatientName;
		private Grid _UserView;
		private Grid _PatientView;

		/// <summary>
		/// Name of the patient picture last loaded. It starts empty, so the first refresh that sees
		/// any other name loads it.
		/// </summary>
		string mPatientImageNameStr = string.Empty;
		public static int _DebugCount = 0;

		public MantelZorgerHeader2()
		{
			const double lScaleText = 0.65;
			// Scale for font sizes and offsets: 0.65 × 0.9 = 0.585.
			const double lScaleClock = lScaleText * 0.9;
			const double _deltaTypeSize = 6;
			double lWidth = Preferences._DesktopPageWidth - (Preferences._HeaderContentHeight*1) - Preferences._Padding*2;

			// The header height is split 35/65 between the rows. With a header height of 100, the
			// user row is 35 tall and the patient row 65. lWidthPatient comes out as 100 − 65 =
			// 35, the user row's height, which is why it serves as the patient row's downward
			// offset.
			double lHeightUser = (1 - lScaleText) * Preferences._HeaderHeight;
			double lWidthUser = lScaleText * Preferences._HeaderHeight;

			double lHeightPatient = lScaleText * Preferences._HeaderHeight;
			double lWidthPatient = Preferences._HeaderHeight - lWidthUser;

			// The inherited image and labels are detached from the header so the image and day
			// label can be placed in the user row grid.
			Children.Remove(mUserImage);
			Children.Remove(mVandaagTitle);
			Children.Remove(mVandaagLabel);

			// RIJ : USER ==============================
			if (mVandaagTitle != null)
			{
				mVandaagTitle.TranslationX = 0;
				mVandaagTitle.TranslationY = lScaleClock * ModelSettings.ScaleY(14);
				mVandaagTitle.Text = string.Empty;
				mVandaagTitle.FontSize = lScaleClock * (RxFonts.FontsizeXL-_deltaTypeSize);
			}

			if (mVandaagLabel != null)
			{
				mVandaagLabel.TranslationX = 0;
				mVandaagLabel.TranslationY = 0;
				mVandaagLabel.FontSize = lScaleClock * RxFonts.FontsizeXL; 
				mVandaagLabel.HorizontalOptions = LayoutOptions.Start;
				mVandaagLabel.VerticalOptions = LayoutOptions.Center;
				mVandaagLabel.VerticalTextAlignment = TextAlignment.Center;
				mVandaagLabel.LineBreakMode = LineBreakMode.TailTruncation;
			}

			mUserImage.Aspect = Aspect.AspectFit;

			Button lUserButton = new Button { 
				BackgroundColor = this.BackgroundColor.AddLuminosity(0.01),
				FontFamily = "DIN-Medium", FontSize = RxFonts.FontsizeM,
				BorderWidth = 1, BorderColor = this.BackgroundColor.AddLuminosity(-0.05), BorderRadius = (int)lHeightUser / 8,
				HeightRequest = lHeightUser, 
				HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.Fill,
				Command = new Command((object o)=>{}),
			};
			// Both columns use star units, so their widths are only proportions of the grid width,
			// lWidthUser to lWidth − lWidthUser.
			_UserView = new Grid { 
				RowSpacing = 0, ColumnSpacing = Preferences._Padding,
				WidthRequest = lWidth, HeightRequest = lHeightUser, 
				HorizontalOptions = LayoutOptions.Start, VerticalOptions = LayoutOptions.Start,
				Opacity = 0.9,
				RowDefinitions = {
					new RowDefinition { Height =  new GridLength(1, GridUnitType.Star) },
				},
				ColumnDefinitions = {
					new ColumnDefinition { Width =  new GridLength(lWidthUser, GridUnitType.Star) },
					new ColumnDefinition { Width =  new GridLength(lWidth-lWidthUser, GridUnitType.Star) },
				},
			};
			_UserView.Children.Add(mUserImage, 0, 0);
			_UserView.Children.Add (mVandaagLabel, 1, 0);

			// RIJ : PATIENT ==============================
			mPatientImage = new CircleImage { 
				Source = ModelData.ProfileImg, IsVisible = false, HeightRequest = ModelSettings.ScaleY(100), WidthRequest = ModelSettings.ScaleY(100), Aspect = Aspect.Fill,
				HorizontalOptions = LayoutOptions.Start, VerticalOptions = LayoutOptions.Center
			};
			mPatientTitle = new RxLabel { 
				TranslationY = lScaleClock * ModelSettings.ScaleY(4),
				Text = Strings.Patient+" :", TextColor = RxColors.HEADER_TEXT_COLOR,
				FontFamily = "DIN-Medium", FontSize = (RxFonts.FontsizeXL-_deltaTypeSize) * lScaleClock,
				HorizontalOptions = LayoutOptions.Start, VerticalOptions = LayoutOptions.Start
			};
			// Shares grid cell (1,0) with mPatientTitle; its larger TranslationY puts the name
			// below the title instead of on top of it.
			mPatientName = new RxLabel { 
				TranslationY = lScaleClock * ModelSettings.ScaleY(44),
				Text = string.Empty, TextColor = RxColors.HEADER_TEXT_COLOR,
				FontFamily = "DIN-Medium", FontSize = RxFonts.FontsizeXL * lScaleClock,
				LineBreakMode = LineBreakMode.WordWrap, WidthRequest = Preferences._DesktopPageWidth - Preferences._HeaderContentHeight*2,
				HorizontalOptions = LayoutOptions.StartAndExpand, VerticalOptions = LayoutOptions.Start
			};

			Button lPatientButton = new Button { 
				BackgroundColor = this.BackgroundColor.AddLuminosity(0.01),
				FontFamily = "DIN-Medium", FontSize = RxFonts.FontsizeM,
				BorderWidth = 1, BorderColor = this.BackgroundColor.AddLuminosity(-0.05), BorderRadius = (int)lHeightUser / 8,
				HeightRequest = lHeightUser, 
				HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.Fill,
				Command = new Command((object o)=>{}),
			};
			// Moved down by lWidthPatient, which equals the user row's height, so this row starts
			// where the user row ends.
			_PatientView = new Grid { 
				TranslationY = lWidthPatient,
				RowSpacing = 0, ColumnSpacing = Preferences._Padding, 
				WidthRequest = lWidth, HeightRequest = lHeightPatient, 
				HorizontalOptions = LayoutOptions.Start, VerticalOptions = LayoutOptions.Start,
				RowDefinitions = {
					new RowDefinition { Height =  new GridLength(1, GridUnitType.Star) },
				},
				ColumnDefinitions = {
					new ColumnDefinition { Width =  new GridLength(lWidthUser, GridUnitType.Star) },
					new ColumnDefinition { Width =  new GridLength(lWidth-lWidthUser, GridUnitType.Star) },
				},
			};
			_PatientView.Children.Add (mPatientImage, 0, 0);
			_PatientView.Children.Add (mPatientTitle, 1, 0);
			_PatientView.Children.Add (mPatientName, 1, 0);

			// Both rows go into column 1, row 0 of the header grid; only the patient row's
			// translation keeps them apart.
			Children.Add (_UserView, 1, 0);
			Children.Add (_PatientView, 1, 0);
		}

		protected override void Refresh ()
		{
			if (!RefreshEnabled) return;

			if (mVandaagLabel != null && AccountService.Instance.User != null) 
			{
				mVandaagLabel.Text = Strings.Mantelzorger + " " + AccountService.Instance.User.FullName;
			} 

			if (mPatientName != null) 
			{
				// The caption separates three states. No patient gives an empty caption, a trial
				// patient a trial caption, and a real patient the caring caption with the full
				// name. The first two states both show the no-patient name text.
				if(AccountService.Instance.Patient == null)
				{
					mPatientTitle.Text = string.Empty;
					mPatientName.Text = Strings.GeenPatientGekoppeld;
				}
				else if(AccountService.Instance.Patient.IsProef)
				{
					mPatientTitle.Text = "probeert uit met:";
					mPatientName.Text = Strings.GeenPatientGekoppeld;
				}
				else
				{
					mPatientTitle.Text = "zorgt voor:";
					mPatientName.Text = AccountService.Instance.Patient.FullName;
				}
			} 

			if (mUserImage != null)
			{
				// new Uri requires an absolute URI string, so a non-empty ProfileImage must hold one
				// whenever it differs from the cached name.
				if (AccountService.Instance.User != null && string.Compare (mUserImageNameStr, AccountService.Instance.User.ProfileImage) != 0) 
				{					
					mUserImageNameStr = AccountService.Instance.User.ProfileImage;
					// An empty or null name clears the source and hides the image instead of
					// building a URI.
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
				// Uses the same name cache as the user image, so the patient picture reloads only
				// when the patient's ProfileImage changes.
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
		/// Keeps a short rolling debug string. The first five calls append; after that each call
		/// clears before appending, so only the newest message remains. _DebugCount is never reset.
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
