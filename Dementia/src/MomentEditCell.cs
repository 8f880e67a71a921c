/*
 * A list cell for editing one moment, with three layouts chosen by the bound MomentEditViewModel:
 * a moment with an item shows its photo in a web view, an editable description and a remove
 * button; a header shows name and date entries; any other moment shows an add icon with the
 * description disabled. The constructor builds every view once, and OnBindingContextChanged
 * switches visibility and the content of _Bkg each time the cell is rebound or reused. Edits are
 * written back to the bound model and raise dirty flags. Name and date edits change the model only
 * when it is the same object as the static _Header.
 */
using Acr.UserDialogs;
using ExifLib;
using Plugin.Connectivity;
using System;
using Xamarin.Forms;
using XLabs;

namespace Dementia
{
    public class MomentEditCell : ViewCell
    {
        private const int PROFILE_SIZE = 120;
        private const int IMG_SIZE = 120;
        private const int BADGE_SIZE = 46;

        private WebView mImageView;
        private Image mAddImage;
        private RxFancyImageButton _QuitBtn;
        private RxLabelEditor mDescLabel;
        private Grid _Layout;
        private ContentView _Bkg;

        private DateTime _LastChanged = DateTime.MinValue;

        private MomentEditViewModel _Moment;

        private RxLabelEntry mEntryName;
        private RxLabelDatePicker mEntryDate;
        private StackLayout _Informatie;

        public static MomentEditViewModel _Header;

        public MomentEditCell()
            : base()
        {
            // Voorbereid
            double sitem = ModelSettings.ScaleUniform(52);

            // The photo column keeps a 4:3 ratio, and the text column takes the rest of the
            // screen: a photo height of 120 gives a width of 160, and a screen width of 400 leaves
            // 240 for text.
            double fotoWidth = Preferences._MobileMomentPhotoHeight * 4.0 / 3.0;
            double textWidth = Preferences._ScreenWidth - fotoWidth;

            this.mImageView = new WebView()
            {
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Start,
                HeightRequest = Preferences._MobileMomentPhotoHeight,
                WidthRequest = fotoWidth,
                InputTransparent = true
            };

            this.mAddImage = new Image()
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = Preferences._MobileAgendaHeight,
                Source = RxImageSource.FromFile("icAdd.png")
            };

            this.mDescLabel = new RxLabelEditor()
            {
                Text = Strings.MomentQuote,
                ValueText = string.Empty,
                TextColor = RxColors.DESKTOP_TEXT_COLOR,
                FontFamily = "DIN-Regular",
                FontSize = RxFonts.FontsizeM,
                TextHeightRequest = RxFonts.LabelSizeM,
                ValueHeightRequest = Preferences._MobileMomentPhotoHeight * 0.55,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.FillAndExpand,
                OnTextChanged = OnDescriptionChangedEvent,
                Orientation = XLabs.Enums.ImageOrientation.ImageOnBottom,
                Keyboard = Keyboard.Text
            };

            this._QuitBtn = new RxFancyImageButton()
            {
                WidthRequest = sitem,
                HeightRequest = sitem,
                BackgroundColor = Color.Transparent,
                BorderWidth = 0,
                BorderRadius = 0,
                Source = RxImageSource.FromFile("icRemove.png"),
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Start,
                Command = new Command(async (o) =>
                {
                    // Touch is called first on every tap, as the name and date handlers also do.
                    ScreensaverPage.Touch();

                    // Animatie
                    if (_QuitBtn != null)
                    {
                        // The two awaited scales make a 100 ms press animation that finishes
                        // before the moment is deleted.
                        await _QuitBtn.ScaleTo(0.95, 50, Easing.CubicOut);
                        await _QuitBtn.ScaleTo(1.0, 50, Easing.CubicIn);
                    }

                    // _Moment is the model from the last OnBindingContextChanged, so a reused cell
                    // deletes whatever moment it is showing now.
                    this._Moment.Delete();
                })
            };

            // Both columns are star-sized in proportion to fotoWidth and textWidth, so with 160
            // and 240 the photo column gets 40% of the width left after padding and spacing.
            this._Layout = new Grid()
            {
                BackgroundColor = RxColors.MOBILE_MOMENT_PHOTO_BKG_COLOR,
                Padding = new Thickness(Preferences._PaddingSmall, Preferences._PaddingSmall),
                ColumnSpacing = Preferences._PaddingLarge,
                RowSpacing = 0,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Start,
                HeightRequest = Preferences._MobileMomentPhotoHeight,
                RowDefinitions = {
                    new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) },
                },
                ColumnDefinitions = {
                    new ColumnDefinition() { Width = new GridLength(fotoWidth, GridUnitType.Star) },
                    new ColumnDefinition() { Width = new GridLength(textWidth, GridUnitType.Star) }
                }
            };

            this._Bkg = new ContentView()
            {
                Padding = 0,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                Content = _Layout
            };

            // ADD->TEXT
            this.mEntryName = new RxLabelEntry()
            {
                Text = Strings.MomentSetUniqueTitle,
                Placeholder = string.Empty,
                TextColor = RxColors.DESKTOP_TEXT_COLOR,
                FontFamily = "DIN-Medium",
                FontSize = RxFonts.FontsizeMPlus,
                FontFamilyEntry = "DIN-Regular",
                FontSizeEntry = RxFonts.FontsizeMPlus,
                ValueHeightRequest = RxFonts.LabelSizeMPlus,
                Orientation = XLabs.Enums.ImageOrientation.ImageOnBottom,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Start,
                OnTextChanged = OnNameChangedEvent
            };
            // The entry's text is bound by path name, so the path is resolved against whatever
            // binding context the entry receives.
            this.mEntryName.Entry.SetBinding(Entry.TextProperty, "_TextProperty");

            // ADD->DATUM
            this.mEntryDate = new RxLabelDatePicker()
            {
                IsEnabled = false,
                Text = Strings.MomentDate,
                Value = DateTime.Now,
                TextColor = RxColors.DESKTOP_TEXT_COLOR,
                FontFamily = "DIN-Medium",
                FontSize = RxFonts.FontsizeM,
                PickerFontFamily = "DIN-Regular",
                PickerFontSize = RxFonts.FontsizeMPlus,
                Orientation = XLabs.Enums.ImageOrientation.ImageOnBottom,
                ValueHeightRequest = RxFonts.LabelSizeMPlus,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Start,
                OnDateChanged = OnDateChangedEvent
            };
            // As with the name entry, the picker's date is bound by path name.
            this.mEntryDate.DatePicker.SetBinding(DatePicker.DateProperty, "_DateProperty");

            // ADD->RIJ
            this._Informatie = new StackLayout()
            {
                Padding = new Thickness(0),
                VerticalOptions = LayoutOptions.Start,
                HeightRequest = RxFonts.LabelSizeMPlus * 5,
                Children = { this.mEntryName, this.mEntryDate }
            };

            // The web view and the add icon share the same grid cell, and each mode makes exactly
            // one of them visible.
            this._Layout.Children.Add(this.mImageView, 0, 0);
            this._Layout.Children.Add(this.mAddImage, 0, 0);

            // The remove button shares column 1 with the description, and its End/Start options
            // place it over the editor's top-right corner.
            this._Layout.Children.Add(this.mDescLabel, 1, 0);
            this._Layout.Children.Add(this._QuitBtn, 1, 0);

            // _Bkg stays the cell's root view, and the modes swap its Content instead of replacing
            // View.
            this.View = this._Bkg;
        }

        protected override void OnBindingContextChanged()
        {
            // The base call comes first so the inherited binding context reaches the child views.
            base.OnBindingContextChanged();

            var newValue = this.BindingContext as MomentEditViewModel;
            // A context of any other type, including null, leaves the views and _Moment as they
            // were.
            if (newValue != null)
            {
                _Moment = newValue;
                _LastChanged = DateTime.Now;
                
                if (newValue._Item != null)
                {
                    // The HTML template has its placeholder replaced by the absolute form of
                    // MomentUrl. new Uri throws if MomentUrl is null or not an absolute URI.
                    this.mImageView.Source = new HtmlWebViewSource()
                    {
                        Html = ModelData._StreamingImageHTMLStr.Replace("##CONTENT##", new Uri(newValue._Item.MomentUrl).AbsoluteUri),
                        BaseUrl = (Device.OS == TargetPlatform.iOS) ? null : DependencyService.Get<IBaseUrl>().Get()
                    };

                    this.mImageView.IsVisible = true;
                    this.mDescLabel.Entry.IsEnabled = true;
                    this.mDescLabel.ValueText = newValue._Item.Description;

                    this.mAddImage.IsVisible = false;
                    this._QuitBtn.IsVisible = true;

                    // The grid is restored because a reused cell may last have shown the header
                    // stack.
                    this._Bkg.Content = _Layout;
                }
                else
                {
                    // A header is only checked for when there is no item, so a moment with an item
                    // always shows the photo layout.
                    if (newValue._IsHeader)
                    {
                        if (this.mEntryName != null)
                        {
                            this.mEntryName.ValueText = newValue._HeaderText;
                        }
                        if (this.mEntryDate != null)
                        {
                            this.mEntryDate.Value = newValue._HeaderDate;
                        }
                        // In header mode the photo grid is replaced completely by the name and
                        // date stack.
                        this._Bkg.Content = _Informatie;
                    }
                    else
                    {
                        // An empty slot hides the photo and disables the description, which keeps
                        // OnDescriptionChangedEvent from receiving edits for a missing item.
                        this.mImageView.IsVisible = false;
                        this.mDescLabel.Entry.IsEnabled = false;
                        this.mDescLabel.ValueText = string.Empty;

                        this.mAddImage.IsVisible = true;
                        this._QuitBtn.IsVisible = false;

                        this._Bkg.Content = _Layout;
                    }
                }
            }
        }

        private void OnDescriptionChangedEvent(string pText)
        {
            if (this._Moment != null)
            {
                if (this._Moment._Item != null)
                {
                    // A null text is stored as an empty string. Nothing is written when no item is
                    // bound.
                    this._Moment._Item.Description = (pText == null) ? string.Empty : pText;
                    this._Moment._IsDirty = true;
                }
            }
        }

        private void OnNameChangedEvent(string pText)
        {
            ScreensaverPage.Touch();

            if (this._Moment != null)
            {
                // This is a reference comparison with the static _Header, so a name edited on any
                // other bound moment is not stored, but the page is still marked dirty.
                if (_Header == this._Moment)
                {
                    if (pText != null)
                    {
                        this._Moment._HeaderText = pText;
                    }
                }
            }

            // The page flag is raised on every change, even when the model was not updated.
            MobileMomentsPage._IsDirty = true;
        }

        private void OnDateChangedEvent(DateTime pDate)
        {
            ScreensaverPage.Touch();

            if (this._Moment != null)
            {
                if (_Header == this._Moment)
                {
                    // Dates in year 1900 or earlier are ignored, for example DateTime.MinValue,
                    // whose year is 1. Accepted dates are stored after passing through
                    // ModelData.ClearTimeDate.
                    if (pDate.Year > 1900)
                    {
                        this._Moment._HeaderDate = ModelData.ClearTimeDate(pDate);
                    }
                }
            }

            // As in the name handler, the page is marked dirty whether or not the header date was
            // stored.
            MobileMomentsPage._IsDirty = true;
        }
    }
}
