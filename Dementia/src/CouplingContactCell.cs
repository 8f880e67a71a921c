/*
 * A list cell that shows one coupled contact: a round profile picture, a name, a role and a remove
 * button. Its content is filled in from a CouplingContactViewModel whenever the binding context
 * changes. The text colours and the background also follow the view model's TextColor and
 * BackgroundColor through bindings. If the picture fails to load, a web view takes its place in
 * the same grid cell. The remove button plays a short press animation and then asks the bound view
 * model to delete the contact.
 */
using System;
using Xamarin.Forms;
using XLabs;

namespace Dementia
{
	public class CouplingContactCell : ViewCell
	{
		private RxCircleImage mUserImage;
		private WebView mUserView;
		private Label _Name;
		private Label _Role;
		private RxImageButton _QuitBtn;
		private Grid _Layout;
		private ContentView _Bkg;
		private CouplingContactViewModel _Contact;
		private User _User;
		private DateTime _LastChanged = DateTime.MinValue;

		public CouplingContactCell ()
		{
			// The button is larger on phones than on other devices, and both sizes go through
			// uniform scaling.
			double ButtonHeight = Preferences.IsPhone ? ModelSettings.ScaleUniform (60) : ModelSettings.ScaleUniform (36);
			double LayoutHeight = Preferences.IsPhone ? Preferences._MobileMomentPhotoHeight : Preferences._MobileOptionButtonsHeight;
			
			mUserImage = new RxCircleImage () {
				Aspect = Aspect.AspectFill,
				HeightRequest = (int)LayoutHeight - Preferences._PaddingXLarge,
				WidthRequest = (int)LayoutHeight - Preferences._PaddingXLarge,
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Center,
				OnImageFail = OnImageFail,
			};

			// The web view starts hidden and covers the same cell as the picture, so only one of
			// the two is ever visible.
			mUserView = new WebView () {
				BackgroundColor = Color.Transparent,
				HeightRequest = (int)LayoutHeight - Preferences._PaddingXLarge,
				WidthRequest = (int)LayoutHeight - Preferences._PaddingXLarge,
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Center,
				IsVisible = false,
			};

			_Name = new Label () {
				Text = string.Empty,
				TextColor = RxColors.DESKTOP_TEXT_COLOR,
				FontFamily = "DIN-Medium",
				FontSize = RxFonts.FontsizeL,
				HorizontalTextAlignment = TextAlignment.Start,
				VerticalTextAlignment = TextAlignment.Start,
				HorizontalOptions = LayoutOptions.StartAndExpand,
				VerticalOptions = LayoutOptions.StartAndExpand,
			};
			// This binding resolves against the view model, so its TextColor replaces the default
			// colour set above.
			_Name.SetBinding (Label.TextColorProperty, "TextColor");

			_Role = new Label () {
				Text = string.Empty,
				TextColor = RxColors.DESKTOP_TEXT_COLOR,
				FontFamily = "DIN-Medium",
				FontSize = RxFonts.FontsizeMPlus,
				HorizontalTextAlignment = TextAlignment.Start,
				VerticalTextAlignment = TextAlignment.Start,
				HorizontalOptions = LayoutOptions.StartAndExpand,
				VerticalOptions = LayoutOptions.StartAndExpand,
			};
			_Role.SetBinding (Label.TextColorProperty, "TextColor");

			_QuitBtn = new RxImageButton () {
				WidthRequest = ButtonHeight,
				HeightRequest = ButtonHeight,
				BackgroundColor = Color.Transparent,
				BorderWidth = 0,
				BorderRadius = 0,
				Source = RxImageSource.FromFile ("icRemove.png"),
				HorizontalOptions = LayoutOptions.End,
				VerticalOptions = LayoutOptions.Start,
				Command = new Command (new Action<object> (async (o) => {
					ScreensaverPage.Touch ();

					// The press animation shrinks the button to 95% over 50 ms and restores it
					// over another 50 ms; Delete runs only after both steps finish.
					if(_QuitBtn != null) {
						await _QuitBtn.ScaleTo (0.95, 50, Easing.CubicOut);
						await _QuitBtn.ScaleTo (1, 50, Easing.CubicIn);
					}

					_Contact.Delete();
				}))
			};

			_Layout = new Grid () {
				BackgroundColor = RxColors.FRIENDS_ACCEPTED,
				Padding = Preferences._Padding,
				RowSpacing = 1,
				ColumnSpacing = 0,
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Start,
				HeightRequest = Preferences._MobileMomentPhotoHeight - 1,
				RowDefinitions = {
					new RowDefinition {
						Height = new GridLength (1, GridUnitType.Star),
					},
				},
				ColumnDefinitions = {
					new ColumnDefinition {
						Width  = new GridLength (1, GridUnitType.Star),
					},
					new ColumnDefinition {
						Width  = new GridLength (Preferences.IsPhone ? 3 : 4, GridUnitType.Star),
					}
				},
			};
			_Layout.SetBinding (Grid.BackgroundColorProperty, "BackgroundColor");

			var lyt = new StackLayout () {
				Padding = new Thickness (Preferences._Padding, Preferences._PaddingLarge),
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.FillAndExpand,
				Orientation = StackOrientation.Vertical,
				Children = {
					_Name,
					_Role,
				},
			};

			// The picture and the web view overlap in column 0. The text stack and the button
			// share column 1, and the button's End/Start options put it in the top-right corner.
			_Layout.Children.Add (mUserImage, 0, 0);
			_Layout.Children.Add (mUserView, 0, 0);
			_Layout.Children.Add (lyt, 1, 0);
			_Layout.Children.Add (_QuitBtn, 1, 0);

			View = _Layout;
		}

		protected override void OnAppearing ()
		{
			base.OnAppearing ();
		}

		protected override void OnDisappearing ()
		{
			base.OnDisappearing ();
		}
	
		void OnImageFail(object sender) {
			// The fallback only acts for this cell's own image and only once a user is bound. It
			// hides the failed image and shows the web view instead, with the profile image URI
			// substituted into the shared profile HTML. A ProfileImage that is not an absolute
			// URI is put in as it is.
			if (sender != null && sender == mUserImage && _User != null) {
				mUserImage.IsVisible = false;
				mUserView.IsVisible = true;
				mUserView.Source = new HtmlWebViewSource {
					Html = ModelData._ProfileHTMLStr.Replace ("##CONTENT##", ModelData.GetProfileUrl(_User.ProfileImage)),
				};	
			}
		}

		protected override void OnBindingContextChanged ()
		{
			base.OnBindingContextChanged ();

			CouplingContactViewModel Contact = this.BindingContext as CouplingContactViewModel;

			// Any other kind of binding context is ignored, and the cell then keeps whatever it
			// showed before.
			if (Contact != null) {
				_Contact = Contact;
				_LastChanged = DateTime.Now;

				if (Contact._Item != null) {
					
					_User = Contact._Item;

					// Visibility is reset on every bind, so a recycled cell whose earlier picture
					// failed shows its picture again.
					mUserImage.IsVisible = true;
					mUserView.IsVisible = false;

					mUserImage.Source = _User.ProfileImage;
					_Name.Text = _User.FullName;
					_Role.Text = _User.Role;

					_Layout.BackgroundColor = Contact.BackgroundColor;
					// A patient viewing the list sees their main caregiver marked as such, and
					// other contacts as caregiver or patient. Any other viewer sees every contact
					// as a patient. In that case the remove button is hidden when the account's
					// patient IsProef.
					if (AccountService.Instance.User.IsPatient) {
						if (_User.Id == AccountService.Instance.User.Mantelzorger) {
							_Role.Text = Strings.HoofdMantelzorger;
						} else {
							_Role.Text = _User.IsMantelzorger ? Strings.Mantelzorger : Strings.Patient;
						}
					} else {
						_Role.Text = Strings.Patient;

						_QuitBtn.IsVisible = !AccountService.Instance.Patient.IsProef;
					}
				}
			}
		}
	}
}
