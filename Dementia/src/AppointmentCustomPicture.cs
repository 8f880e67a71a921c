using System;
using System.Collections.Generic;
using System.IO;
using System.ComponentModel;
using System.Runtime.CompilerServices;

using Acr.UserDialogs;
using Xamarin.Forms;

using Media.Plugin.Abstractions;

namespace Dementia
{
	// content for custom picture
	class AppointmentCustomPicture : RxOptionContentView
	{
		private RxToggleImage mVoegFotoBtn;
		public ModelAppointment mAppointment;

		public String _Status = String.Empty;

		/// <summary>
		/// Constructor, builds the button that changes the picture of the appointment
		/// </summary>
		public AppointmentCustomPicture()
		{
			// this color we use to draw the rounded rectangle with
			this.BackgroundColor = RxColors.TABLE_COLOM1_COLOR;

			// primary title
			TitleText = Strings.FOTO;
			TitleColor = RxColors.TABLE_COLOM2_COLOR;
			TitleTextColor = RxColors.DESKTOP_TEXT_COLOR;

			// images on the left, take all space there is
			VerticalOptions = LayoutOptions.Fill;

			// button to add a picture
			mVoegFotoBtn = new RxToggleImage
			{
				BackgroundColor = RxColors.MENUBUTTON3_BKG_COLOR,
				Text = Strings.ClickToChangeFoto,
				TextColor = RxColors.MENUBUTTON3_TEXT_COLOR,
				FontFamily = "DIN-Regular",
				FontSize = RxFonts.FontsizeM,
				IsSelected = false,
				ImageWidthRequest = ModelSettings.ScaleUniform(300),
				ImageHeightRequest = ModelSettings.ScaleUniform(180),
				WidthRequest = ModelSettings.ScaleUniform(300),
				HeightRequest = ModelSettings.ScaleUniform(220),
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Start,
				ImageOrientation = XLabs.Enums.ImageOrientation.ImageOnTop,
				NormalTextColor = RxColors.DESKTOP_TEXT_COLOR,
				SelectedTextColor = RxColors.DESKTOP_TEXT_COLOR,
				TextHeightRequest = RxFonts.LabelSizeM,
				LineBreakMode = LineBreakMode.WordWrap,
				HorizontalTextAlignment = TextAlignment.Center,
				VerticalTextAlignment = TextAlignment.Center,
				Command = new Command(async (object o) =>
				{
					// Blocks the screensaver while dialogs, camera or upload run; every return
					// path below must call Unblock, or the screensaver stays off.
					ScreensaverPage.Block();

					// take the label
					RxLabelProfiel aLabelProfiel = o as RxLabelProfiel;
					// Always null here, so the existing moments are fetched on every tap.
					List<Moment> aMomentList = null;

					// present the actionsheet
					var aMediaPicker = new RxMediaPicker();
					MediaFile aFile = null;
					// Holds the action sheet choice first and is reused later for the uploaded
					// image URL.
					String aSelect = String.Empty;

					// do we have a camera?
					if (aMediaPicker.HasCamera())
					{
						// user can opt for camera
						aSelect = await UserDialogs.Instance.ActionSheetAsync(
							Strings.AskSelectPhotoCamera,
							  "cancel",
							  null,
							  new[] { Strings.SelectPhotoFromCamera, Strings.SelectPhotoFromLibrary, Strings.SelectDefaultPhoto, Strings.CANCEL });
					}
					else
					{
						// only presently library as option
						aSelect = await UserDialogs.Instance.ActionSheetAsync(
							Strings.AskSelectPhotoLibrary,
							  "cancel",
							  null,
							  new[] { Strings.SelectPhotoFromLibrary, Strings.SelectDefaultPhoto, Strings.CANCEL });
					}

					// analyse result
					if (aSelect == Strings.CANCEL)
					{
						// user has cancelled the action
						ScreensaverPage.Unblock();
						// Returns before any file or appointment is touched, so the current
						// picture stays.
						return;
					}
					else if (aSelect == Strings.SelectPhotoFromCamera)
					{
						// user selects camera, create a file using the camera
						aFile = await aMediaPicker.TakePicture(true);

						// no file created?
						if (aFile == null)
						{
							ScreensaverPage.Unblock();
							return;
						}

						// Logged only once a photo was actually taken; a cancelled camera returns
						// above without a log entry.
						RxStats.LogAction("AfspraakFoto.VanCamera", String.Empty, String.Empty, String.Empty, String.Empty, String.Empty);
					}
					else if (aSelect == Strings.SelectPhotoFromLibrary)
					{
						// choose a picture from the library
						aFile = await aMediaPicker.SelectPicture();

						// no file chosen?
						if (aFile == null)
						{
							ScreensaverPage.Unblock();
							return;
						}

						RxStats.LogAction("AfspraakFoto.VanBibliotheek", String.Empty, String.Empty, String.Empty, String.Empty, String.Empty);
					}
					else if (String.Compare(aSelect, Strings.SelectDefaultPhoto) == 0)
					{
						// choose default image
						if (this.mAppointment != null)
						{
							// An empty ImagePath makes GetTypeImage fall back to the picture for
							// the appointment's type.
							this.mAppointment.ImagePath = String.Empty;
							if (this.mVoegFotoBtn != null)
							{
								mVoegFotoBtn.NormalImage = mVoegFotoBtn.SelectedImage = mAppointment.GetTypeImage();
								mVoegFotoBtn.IsSelected = false;

								RxStats.LogAction("AfspraakFoto.VanStandaard", String.Empty, String.Empty, String.Empty, String.Empty, String.Empty);
							}
						}

						ScreensaverPage.Unblock();
						return;
					}

					// at this point we need to have a file selected
					if (aFile == null)
					{
						// Reached when the action sheet returns anything other than the listed
						// choices, for example its own "cancel" button.
						await UserDialogs.Instance.AlertAsync(
							Strings.ErrorAndTryAgain,
							Strings.MomentSelectAPhoto,
							Strings.OK);
						ScreensaverPage.Unblock();
						return;
					}

					// upload the file
					UserDialogs.Instance.ShowLoading(Strings.ProfielPhotoChange);
					try
					{

					// get the moments already uploaded
					if (aMomentList == null)
						aMomentList = await MomentService.Instance.GetMyAppointmentMoments();

					Moment aMoment = null;
					// Only the file name is compared, case-insensitive, so a different photo with
					// the same name reuses the earlier upload instead of sending a new one.
					String aFileName = Path.GetFileName(aFile.Path);
					foreach (var i in aMomentList)
					{
						// match on file name
						if (String.Compare(aFileName, i.Filename, true) == 0)
						{
							aMoment = i;
							break;
						}
					}

					// upload only when the file was not uploaded before
					if (aMoment == null)
					{
						// The stream from the picked file is sent; the returned value is used as
						// the image path below.
						aSelect = await MomentService.Instance.SendAppointmentMoment(aFile.GetStream(),aFileName);
					}
					else
					{
						aSelect = aMoment.MomentUrl;
					}

					if (this.mAppointment != null)
					{
						// Setting ImagePath before GetTypeImage lets the button show the new photo
						// rather than the type picture.
						this.mAppointment.ImagePath = aSelect;
						if (this.mVoegFotoBtn != null)
						{
							mVoegFotoBtn.NormalImage = mVoegFotoBtn.SelectedImage = mAppointment.GetTypeImage();
							mVoegFotoBtn.IsSelected = false;
						}
					}

					// Hide the loading indicator before unblocking so the screen is interactive
					// again only after the upload ends.
					UserDialogs.Instance.HideLoading();
					ScreensaverPage.Unblock();
					}
					catch (Exception)
					{
						UserDialogs.Instance.HideLoading();
						ScreensaverPage.Unblock();
					}
				})
			};

			// make our own content
			ContentView = mVoegFotoBtn;
			// Multiplying by zero leaves the button with no padding inside the rounded frame.
			_ContentView.Padding = new Thickness(Preferences._Padding * 0);
		}

		/// <summary>
		/// Agendaitem needs to be set for us to have an overview of our appointments
		/// </summary>
		public ModelAppointment Appointment
		{
			get { return mAppointment; }

			set
			{
				if (value != null)
				{
					// A null value is ignored, so the previous appointment stays in place.
					mAppointment = value;
					// Unsubscribe first so assigning the same appointment twice does not attach
					// the handler twice.
					mAppointment.PropertyChanged -= OnAgendaPropertyChanged;
					mAppointment.PropertyChanged += OnAgendaPropertyChanged;

					if (mVoegFotoBtn != null)
					{
						mVoegFotoBtn.NormalImage = mVoegFotoBtn.SelectedImage = mAppointment.GetTypeImage();
						mVoegFotoBtn.IsSelected = false;
					}
				}
			}
		}

		/// <summary>
		/// listen to changes
		/// </summary>
		private void OnAgendaPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			ScreensaverPage.Touch();

			ModelAppointment aItem = (ModelAppointment)sender;

			// check for type change
			if ((aItem != null) && (e != null) && (String.Compare(e.PropertyName, "Type", StringComparison.OrdinalIgnoreCase) == 0))
			{
				mVoegFotoBtn.NormalImage = mVoegFotoBtn.SelectedImage = aItem.GetTypeImage();
				mVoegFotoBtn.IsSelected = false;
			}
		}
	}
}
