/*
 * Renders one logbook row from a LogbookViewModel in a three-column grid: icon, then title and
 * description, then time of day. The constructor builds every view once. Each binding change
 * clears the grid and re-adds only the views for the current case: a user log entry, an
 * appointment, or an empty slot showing an add icon. mCurrentImageName carries the last loaded
 * owner image URI between bindings, so the image reloads only when it changes, and OnImageFail
 * uses it to show the same URI in a web view.
 */
using System;
using Android.Content;
using Xamarin.Forms;
using XLabs.Forms.Controls;

namespace Dementia
{
    public class LogbookCell : ViewCell
    {
        /// <summary>
        /// Owner image URI currently loaded into mIconImage. It is empty while the cell shows an
        /// appointment logo or the add icon, which also stops OnImageFail from switching to the web
        /// view.
        /// </summary>
        private string mCurrentImageName = string.Empty;
        private RxCircleImage mIconImage;
        private WebView mIconView;
        private Image mAddImage;
        private RxLabel mTitleLabel;
        private RxLabel mDescLabel;
        private RxLabel _TimeLabel;
        private Grid _Layout;
        private StackLayout _TextLayout;
        private ContentView _TimeBkg;

        const int PROFILE_SIZE = 120;
        const int IMG_SIZE = 110;
        const int BADGE_SIZE = 46;

        public LogbookCell()
        {
            //Layout
            mIconImage = new RxCircleImage
            {
                HeightRequest = ModelSettings.ScaleUniform(IMG_SIZE),
                WidthRequest = ModelSettings.ScaleUniform(IMG_SIZE),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Start,
                Aspect = Aspect.Fill,
                OnImageFail = OnImageFail
            };

            // Fallback for owner images that fail to load in mIconImage. It shares grid cell (0,0)
            // with the circle image and starts hidden, so only one of the two shows.
            mIconView = new WebView
            {
                BackgroundColor = Color.Transparent,
                HeightRequest = ModelSettings.ScaleUniform(IMG_SIZE),
                WidthRequest = ModelSettings.ScaleUniform(IMG_SIZE),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Start,
                IsVisible = false
            };

            // Shown alone for rows without an item; each binding resets its height depending on
            // whether the row's day is today.
            mAddImage = new Image
            {
                Source = RxImageSource.FromFile("icAdd.png"),
                HeightRequest = Preferences._MobileAgendaHeight,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Start
            };

            mTitleLabel = new RxLabel
            {
                Text = string.Empty,
                TextColor = RxColors.DESKTOP_TEXT_COLOR,
                FontFamily = "DIN-Medium",
                FontSize = RxFonts.FontsizeMPlus,
                VerticalTextAlignment = TextAlignment.Start,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Start                
            };

            mDescLabel = new RxLabel
            {
                TextColor = RxColors.DESKTOP_TEXT_COLOR,
                FontFamily = "DIN-Regular",
                FontSize = RxFonts.FontsizeM,
                VerticalTextAlignment = TextAlignment.Start,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Start
            };


            //Time of day
            _TimeLabel = new RxLabel
            {
                TextColor = RxColors.DESKTOP_TEXT_COLOR,
                FontFamily = "DIN-Medium",
                FontSize = RxFonts.FontsizeM,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Start
            };
            this._TimeBkg = new ContentView
            {
                Padding = Preferences._Padding,
                BackgroundColor = RxColors.HEADER_TEXT_COLOR,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Fill,
                Content = this._TimeLabel
            };            

            //All
            this._Layout = new Grid()
            {
                BackgroundColor = RxColors.MOBILE_LOG_BKG_COLOR,
                Padding = Preferences._Padding,
                ColumnSpacing = Preferences._Padding,
                RowSpacing = 0,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Start,
                RowDefinitions =
                {
                    new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition() { Width = new GridLength(110, GridUnitType.Star) },
                    new ColumnDefinition() { Width = new GridLength(420, GridUnitType.Star) },
                    new ColumnDefinition() { Width = new GridLength(110, GridUnitType.Star) }
                }
            };

            //Text
            this._TextLayout = new StackLayout
            {
                Padding = Preferences._Padding,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Start,
                Orientation = StackOrientation.Vertical,
                Children =
                {
                    mTitleLabel,
                    mDescLabel
                }
            };            


            // The grid is the cell's view. Its star columns split the width 110:420:110, so of 640
            // units the icon and time columns each get about 17% and the text about 66%.
            View = _Layout;
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            LogbookViewModel iData = BindingContext as LogbookViewModel;
            if (iData != null)
            {                
                // Cells are reused for different rows, so every bind starts from an empty grid;
                // without this, views from the previous row's case would stay in place.
                this._Layout.Children.Clear();

                //Expired?
                bool iIsExpired = ModelData.ClearTimeDate(DateTime.Now) > ModelData.ClearTimeDate(iData._StartDate);

                // iIsExpired above is true only when the start date falls on an earlier day than
                // today, e.g. yesterday; same-day and future items are not expired. A null _Item
                // means an empty slot, handled by the else branch.
                if (iData._Item != null)
                {
                    //Set color
                    if (iData.IsUserlog)
                    {
                        //Set cached image
                        if (this.mCurrentImageName != iData._Item.Userlog.OwnerImage)
                        {
                            // Only a changed owner URI resets the source, so rebinding the same
                            // owner keeps the loaded image and leaves any web-view fallback in
                            // place. OwnerImage must be an absolute URI string, since new Uri
                            // rejects relative or null strings.
                            this.mCurrentImageName = iData._Item.Userlog.OwnerImage;
                            this.mIconImage.IsVisible = true;
                            this.mIconView.IsVisible = false;
                            this.mIconImage.Source = RxImageSource.FromUri(new Uri(iData._Item.Userlog.OwnerImage));
                        }

                        mTitleLabel.Text = iData._Item.Userlog.OwnerName;
                        // Category is cast to ModelData.TLogCategory and turned into text, giving
                        // the category name and a colon on the first line and Comments below it.
                        mDescLabel.Text = ModelData.ConvertToString((ModelData.TLogCategory)iData._Item.Userlog.Category) + ": \n" + iData._Item.Userlog.Comments;
                        _TimeLabel.Text = RxUtils.GetTimeString(iData._Item.Userlog.Date);
                        // User log rows always pass false to GrayScale, unlike appointments and
                        // empty slots, which pass iIsExpired.
                        this._TimeBkg.BackgroundColor = RxColors.GrayScale(RxColors.HEADER_TEXT_COLOR, false);
                        _Layout.BackgroundColor = RxColors.GrayScale(RxColors.MOBILE_LOG_BKG_COLOR, false);
                    }
                    else
                    {
                        // Clearing the cached name forces the next user log bound to this cell to
                        // reload its image. It also makes OnImageFail ignore failures of the type
                        // logo.
                        mCurrentImageName = string.Empty;
                        mIconImage.IsVisible = true;
                        mIconView.IsVisible = false;
                        // The appointment Type picks both the default logo and the row colour;
                        // that colour and the time background go through GrayScale with
                        // iIsExpired.
                        Color iColor = ModelData.ConvertToDefaultColor(iData._Item.Appointment.Type);
                        mIconImage.Source = ModelData.ConvertToDefaultLogo(iData._Item.Appointment.Type);
                        mTitleLabel.Text = iData._Item.Appointment.Title;
                        mDescLabel.Text = string.Empty;
                        _TimeLabel.Text = RxUtils.GetTimeString(iData._Item.Appointment.StartDate);
                        this._TimeBkg.BackgroundColor = RxColors.GrayScale(RxColors.TABLE_COLOM1_COLOR, iIsExpired);
                        _Layout.BackgroundColor = RxColors.GrayScale(iColor, iIsExpired);
                    }
                    {                     
                        // Both icon views go into cell (0,0); their IsVisible flags, set above or
                        // in OnImageFail, decide which one appears.
                        this._Layout.Children.Add(this.mIconImage, 0, 0);
                        this._Layout.Children.Add(this.mIconView, 0, 0);
                        this._Layout.Children.Add(this._TextLayout, 1, 0);
                        this._Layout.Children.Add(this._TimeBkg, 2, 0);
                    }
                }
                else
                {
                    mCurrentImageName = string.Empty;
                    // The add icon uses the taller today height only when the slot's start date is
                    // the current day.
                    mAddImage.HeightRequest = ModelData.ClearTimeDate(iData._StartDate) == ModelData.ClearTimeDate(DateTime.Now) ? Preferences._MobileAgendaTodayHeight : Preferences._MobileAgendaHeight;
                    _Layout.BackgroundColor = RxColors.GrayScale(RxColors.TABLE_COLOM0_COLOR, iIsExpired);                                        
                    // Left 0, right 4, top 0, bottom 1: the add icon spans the row horizontally
                    // instead of sitting in one column.
                    this._Layout.Children.Add(this.mAddImage, 0, 4, 0, 1);            
                }
            }
        }

        /// <param name="sender"></param>
        private void OnImageFail(object sender)
        {
            // Only failures of the circle image with a non-empty name switch to the web view; the
            // view stays switched until the cell is bound to a different image.
            if (sender != null && sender == this.mIconImage && this.mIconView != null && (!string.IsNullOrEmpty(mCurrentImageName)))
            {
                this.mIconImage.IsVisible = false;
                this.mIconView.IsVisible = true;
                // The failed URI, normalized by Uri.AbsoluteUri, replaces the ##CONTENT##
                // placeholder in ModelData._ProfileHTMLStr, and that HTML becomes the web view's
                // source.
                this.mIconView.Source = new HtmlWebViewSource() { Html = ModelData._ProfileHTMLStr.Replace("##CONTENT##", new Uri(this.mCurrentImageName).AbsoluteUri) };
            }
        }
    }
}
