/*
 * A Xamarin.Forms list cell that shows one subscription in a single-row grid: a coloured state
 * panel, a title and date block, and a remove or add button on the right. The constructor builds
 * the layout once, choosing column ratios and row height for phone or tablet.
 * OnBindingContextChanged fills the labels, colours and button visibility from the bound
 * SubscriptionViewModel each time the cell gets a new context. The button commands act on the view
 * model stored in _Moment, so they depend on a SubscriptionViewModel having been bound first.
 */
using System;
using Xamarin.Forms;
using XLabs.Enums;
using System.Reactive.Linq;

namespace Dementia
{
	public class WMEditCell : ViewCell
	{
		private const int PROFILE_SIZE = 120;
		private const int IMG_SIZE = 120;
		private const int BADGE_SIZE = 46;

		RxFancyImageButton _QuitBtn;
		RxFancyImageButton _AddBtn;
		Xamarin.Forms.Label 	mDate;
		Xamarin.Forms.Label 	mTitle;
		Xamarin.Forms.Label 	mState;

		Xamarin.Forms.Grid		_Layout;
		Xamarin.Forms.StackLayout mTextBox;

		ContentView 	_Bkg;

		/// <summary>
		/// The last SubscriptionViewModel bound to this cell, used by both button commands. It is
		/// only replaced when the new context is a SubscriptionViewModel, so any other context
		/// leaves the previous one in place.
		/// </summary>
		SubscriptionViewModel _Moment;

		public static SubscriptionViewModel _Header;


		DateTime _LastChanged;

		public WMEditCell ()
		{
			_LastChanged = DateTime.MinValue;

			// The button edge is 60 units on a phone and 36 otherwise, before
			// ModelSettings.ScaleUniform scales it.
			var btnSize = Preferences.IsPhone ? ModelSettings.ScaleUniform (60) : ModelSettings.ScaleUniform (36);
			// Width of a 4:3 area at the photo height, so a height of 90 gives 120; the remaining
			// screen width is written to debug output.
			var imageEditWidth = Preferences._MobileMomentPhotoHeight * 4.0 / 3.0;
			var textWidth = Preferences._ScreenWidth - imageEditWidth;
			System.Diagnostics.Debug.WriteLine ("textWidth: " + textWidth);

			mState = new Xamarin.Forms.Label { 
				Text = "Titel",
				TextColor = RxColors.DESKTOP_TEXT_COLOR,
				FontFamily = "DIN-Medium",
				FontSize = Preferences.IsPhone ? RxFonts.FontsizeM : RxFonts.FontsizeL,
				HorizontalTextAlignment = Xamarin.Forms.TextAlignment.Center,
				VerticalTextAlignment = Xamarin.Forms.TextAlignment.Start,
				HorizontalOptions = Xamarin.Forms.LayoutOptions.Fill,
				VerticalOptions = Xamarin.Forms.LayoutOptions.Start,
				BackgroundColor = Xamarin.Forms.Color.Transparent
			};

			var thumbContainer = new ContentView{
				BackgroundColor = RxColors.HEADER_TEXT_COLOR,
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Fill,
				Padding = new Thickness(Preferences._Padding, Preferences.IsPhone ? Preferences._PaddingLarge : Preferences._PaddingLarge),
				Content = mState
			};


			// These bindings resolve against the cell's binding context, so the state text and
			// colours follow later property changes on the view model. OnBindingContextChanged
			// also sets the same values directly when a context arrives.
			mState.SetBinding(Label.TextProperty, new Binding("SubscriptionState"));
			mState.SetBinding(Label.TextColorProperty, new Binding("SubscriptionStateTextColor"));
			thumbContainer.SetBinding(ContentView.BackgroundColorProperty, new Binding("SubscriptionStateColor"));

			mTitle = new Xamarin.Forms.Label{ Text = "Titel", TextColor = RxColors.DESKTOP_TEXT_COLOR, FontFamily = "DIN-Medium", FontSize = Preferences.IsPhone ? RxFonts.FontsizeM : RxFonts.FontsizeL, HorizontalTextAlignment = Xamarin.Forms.TextAlignment.Start, VerticalTextAlignment = Xamarin.Forms.TextAlignment.Center, HorizontalOptions = LayoutOptions.StartAndExpand, VerticalOptions = LayoutOptions.Start };
			mDate = new Xamarin.Forms.Label{ Text = "Titel", TextColor = RxColors.DESKTOP_TEXT_COLOR, FontFamily = "DIN-Regular", FontSize = Preferences.IsPhone ? RxFonts.FontsizeS : RxFonts.FontsizeM, HorizontalTextAlignment = Xamarin.Forms.TextAlignment.Start, VerticalTextAlignment = Preferences.IsPhone ? TextAlignment.End : TextAlignment.Center, HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.Start };

			StackLayout textBox = new StackLayout{ 
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Fill,
				Padding = new Thickness(Preferences._Padding, Preferences.IsPhone ? Preferences._PaddingLarge : Preferences._PaddingLarge),
				Spacing = Preferences.IsPhone ? (Preferences._Padding) : (Preferences._Padding),
				Children = { mTitle, mDate }
			};

			mTextBox = textBox;

			// The remove button resets the screensaver timer, scales down to 95% and back over 50
			// ms each way, and only then calls Delete on the bound view model.
			_QuitBtn = new RxFancyImageButton { TranslationY = Preferences._PaddingSmall, WidthRequest = btnSize, HeightRequest = btnSize, BackgroundColor = Color.Transparent, BorderWidth = 0, BorderRadius = 0, Source = RxImageSource.FromFile ("icRemove.png"), HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Start,
				Command = new Command(async(o)=>{
					ScreensaverPage.Touch();

					if(_QuitBtn != null){
						await _QuitBtn.ScaleTo(0.95, 50, Easing.CubicOut);
						await _QuitBtn.ScaleTo(1.0, 50, Easing.CubicIn);
					}
					_Moment.Delete();

				})
			};

			// The add button is round, with a corner radius of half its size, and shows its icon
			// over a circular background image. It runs the same press animation as the remove
			// button and then calls Add.
			_AddBtn = new RxFancyImageButton {TranslationY = Preferences._PaddingSmall, WidthRequest = btnSize, HeightRequest = btnSize,BackgroundColor = Color.Transparent, BorderWidth = 0, BorderRadius = (int)btnSize/2, IconSource = RxImageSource.FromFile("icAdd2.png"), IconHeightRequest = btnSize, IconWidthRequest = btnSize, IconOrientation = ImageOrientation.ImageOnTop, CircleSource = RxImageSource.FromFile("tabbkg.png"), HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Start,
				Command = new Command(async(o)=>{
					ScreensaverPage.Touch();

					if(_AddBtn != null){
						await _AddBtn.ScaleTo(0.95, 50, Easing.CubicOut);
						await _AddBtn.ScaleTo(1.0, 50, Easing.CubicIn);
					}
					_Moment.Add();

				})
			};

			_AddBtn.CopyIconSettingsToCircleImage ();
			if (Preferences.IsPhone) {
				_QuitBtn.HorizontalOptions = LayoutOptions.Center;
				_QuitBtn.VerticalOptions = LayoutOptions.Center;

				_AddBtn.HorizontalOptions = LayoutOptions.Center;
				_AddBtn.VerticalOptions = LayoutOptions.Center;

				_Layout = new Grid { 
					BackgroundColor = RxColors.HEADER_TEXT_COLOR.AddLuminosity(-0.05), 
					Padding = 0,
					ColumnSpacing = 0, 
					RowSpacing = 0, 
					HorizontalOptions = LayoutOptions.Fill, 
					VerticalOptions = LayoutOptions.Start, 
					HeightRequest = Preferences._MobileMomentPhotoHeight
				};

				// One star row fills the grid height. The 3:8:2 columns give the state panel 3/13
				// of the width, the text 8/13 and the buttons 2/13; at 390 units that is 90, 240
				// and 60.
				_Layout.RowDefinitions.Add (new RowDefinition { Height = new GridLength (1, GridUnitType.Star) });

				_Layout.ColumnDefinitions.Add (new ColumnDefinition { Width = new GridLength (3, GridUnitType.Star) });
				_Layout.ColumnDefinitions.Add (new ColumnDefinition { Width = new GridLength (8, GridUnitType.Star) });
				_Layout.ColumnDefinitions.Add (new ColumnDefinition { Width = new GridLength (2, GridUnitType.Star) });

				_Layout.Children.Add(thumbContainer, 0,0);
				_Layout.Children.Add(mTextBox, 1,0);
				// Both buttons share column 2. OnBindingContextChanged shows at most one of them,
				// so they never compete for the same space.
				_Layout.Children.Add(_QuitBtn, 2,0);
				_Layout.Children.Add(_AddBtn, 2,0);
			} else {

				_QuitBtn.HorizontalOptions = LayoutOptions.Center;
				_QuitBtn.VerticalOptions = LayoutOptions.Center;

				_AddBtn.HorizontalOptions = LayoutOptions.Center;
				_AddBtn.VerticalOptions = LayoutOptions.Center;

				// On larger screens the row height comes from _MobileTabHeight. The 3:10:2 columns
				// give the text a wider share, so 1500 units split into 300, 1000 and 200.
				_Layout = new Grid { 
					BackgroundColor = RxColors.HEADER_TEXT_COLOR.AddLuminosity(-0.05), 
					Padding = 0,
					ColumnSpacing = 0, 
					RowSpacing = 0, 
					HorizontalOptions = LayoutOptions.Fill, 
					VerticalOptions = LayoutOptions.Start, 
					HeightRequest = Preferences._MobileTabHeight
				};

				_Layout.RowDefinitions.Add (new RowDefinition { Height = new GridLength (1, GridUnitType.Star) });

				_Layout.ColumnDefinitions.Add (new ColumnDefinition { Width = new GridLength (3, GridUnitType.Star) });
				_Layout.ColumnDefinitions.Add (new ColumnDefinition { Width = new GridLength (10, GridUnitType.Star) });
				_Layout.ColumnDefinitions.Add (new ColumnDefinition { Width = new GridLength (2, GridUnitType.Star) });

				_Layout.Children.Add(thumbContainer, 0,0);
				_Layout.Children.Add(mTextBox, 1,0);
				_Layout.Children.Add(_QuitBtn, 2,0);
				_Layout.Children.Add(_AddBtn, 2,0);
			}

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


		protected override void OnBindingContextChanged ()
		{
			base.OnBindingContextChanged ();

			// The as-cast turns null or any other context type into null, and the block below is
			// then skipped, so the cell keeps its previous content.
			var obj = BindingContext as SubscriptionViewModel;

			if (obj != null) {
				_Moment = obj;
				_LastChanged = DateTime.Now;
				if (obj.Subscription != null)
				{
					mTitle.Text = obj.Subscription.Title;

					// The waiting notice replaces the date range only when the research has a
					// positive duration and the subscription is marked AskLater.
					if (obj.Subscription.Research != null && obj.Subscription.Research.Duration > 0 && obj.Subscription.AskLater)
					{
						mDate.Text = String.Format("Er kan eerst weer aan het laatste onderzoek worden deelgenomen nadat det tijdsduur van het onderzoek is verstreken");
					}
					else if (Preferences.IsPhone)
					{
						// Phones show the short date only; the tablet branch adds the abbreviated
						// weekday. ModelData.Culture supplies the month and day names.
						mDate.Text = String.Format("van {0}\ntm  {1}", obj.Subscription.GetRealStartDate().ToString("dd-MMM-yyyy", ModelData.Culture), obj.Subscription.GetRealEndDate().ToString("dd-MMM-yyyy", ModelData.Culture));
					}
					else
					{
						mDate.Text = String.Format("van {0}\ntm  {1}", obj.Subscription.GetRealStartDate().ToString("ddd dd-MMM-yyyy", ModelData.Culture), obj.Subscription.GetRealEndDate().ToString("ddd dd-MMM-yyyy", ModelData.Culture));
					}

					// These values are set directly from the new view model so the state panel is
					// correct as soon as the cell is bound.
					mState.Text = obj.SubscriptionState;
					mState.TextColor = obj.SubscriptionStateTextColor;
					mState.BackgroundColor = obj.SubscriptionStateColor;
					// Cancelled or completed subscriptions get a slightly darker text background,
					// 0.04 below the header colour, to mark them as finished.
					mTextBox.BackgroundColor = obj.Subscription.Cancelled || obj.Subscription.Completed ? RxColors.HEADER_TEXT_COLOR.AddLuminosity (-0.04) : RxColors.HEADER_TEXT_COLOR;

					// Exactly one button is shown. Completed or cancelled subscriptions and active
					// participations get the remove button. Only a subscription that is not
					// participating and not finished gets the add button.
					if ( obj.Subscription.Completed || obj.Subscription.Cancelled ) {
						_QuitBtn.IsVisible = true;
						_AddBtn.IsVisible = false;
					}else if(obj.Subscription.Participating == false){
						_QuitBtn.IsVisible = false;
						_AddBtn.IsVisible = true;
					}else{
						_QuitBtn.IsVisible = true;
						_AddBtn.IsVisible = false;
					}

				}
				else
				{
					// Without a Subscription the title and dates are blanked and both buttons are
					// hidden, so neither command can be triggered for this item.
					mTitle.Text = string.Empty;
					mDate.Text = string.Empty;
					_QuitBtn.IsVisible = false;
					_AddBtn.IsVisible = false;
				}
			}

		}

	}
}
