/*
 * Draws one AppointmentViewModel as a row in the agenda list. The constructor builds every child
 * view once. OnBindingContextChanged runs each time the cell is bound to an item; it clears the
 * root grid and rebuilds it from those same views. It picks one of three left-hand panels, for an
 * appointment that is today, on a future day or on a past day, or a full-width add button when the
 * item has no appointment. Since the same labels and images go into every panel, each branch sets
 * again any property another branch may have changed. _CurrentItem keeps the bound item so
 * OnImageFail can swap the round icon for a web view that shows the type URL.
 */
using System;
using Xamarin.Forms;
using Dementia.Resources;

namespace Dementia
{
  public class AppointmentCell : ViewCell
  {
    const int PROFILE_SIZE = 120;
    const int IMG_SIZE = 120;
    const int BADGE_SIZE = 46;

    RxCircleImage mIconImage;
    WebView mIconView;
    Image mIconLargeImage, mIconSmallImage, mConfirmImage;
    RxLabel mTitleLabel;
    RxLabel mDescLabel;
    RxLabel _TimeLabel;
    Grid _Layout;
    Grid _DayView, _WeekView, _PastView;
    ContentView _AddView;
    StackLayout _TextLayout;
    AppointmentViewModel _CurrentItem;

    public AppointmentCell()
    {
      // OnImageFail is passed in here, so a failed load of the type image calls back with this
      // image as the sender.
      mIconImage = new RxCircleImage () { 
        Aspect = Aspect.AspectFill, 
        HorizontalOptions = LayoutOptions.Center,
        VerticalOptions = LayoutOptions.Center,
        OnImageFail = OnImageFail,
      };
      mIconView = new WebView () { 
        BackgroundColor = Color.Transparent, 
        HorizontalOptions = LayoutOptions.Center,
        VerticalOptions = LayoutOptions.Start,
        IsVisible = false
      };
      mIconSmallImage = new Image ()
      { 
        HeightRequest = ModelSettings.ScaleUniform(32), 
        WidthRequest = ModelSettings.ScaleUniform(32), 
        HorizontalOptions = LayoutOptions.Center,
        VerticalOptions = LayoutOptions.Start
      };
      mIconLargeImage = new Image ()
      { 
        HeightRequest = ModelSettings.ScaleUniform(50), 
        WidthRequest = ModelSettings.ScaleUniform(50), 
        HorizontalOptions = LayoutOptions.Center,
        VerticalOptions = LayoutOptions.Start
      };
      mConfirmImage = new Image ()
      { 
        HorizontalOptions = LayoutOptions.Center,
        VerticalOptions = LayoutOptions.Center,
        IsVisible = false
      };
      mTitleLabel = new RxLabel ()
      { 
        Text = string.Empty,
        TextColor = RxColors.DESKTOP_TEXT_COLOR, 
        FontFamily = "DIN-Medium", 
        FontSize = RxFonts.FontsizeL, 
        VerticalTextAlignment = TextAlignment.Center, 
        HorizontalOptions = LayoutOptions.Start,
        VerticalOptions = LayoutOptions.Start
      };
      mDescLabel = new RxLabel ()
      { 
        TextColor = RxColors.DESKTOP_TEXT_COLOR, 
        FontFamily = "DIN-Medium", 
        FontSize = RxFonts.FontsizeM, 
        VerticalTextAlignment = TextAlignment.Center, 
        HorizontalOptions = LayoutOptions.Start,
        VerticalOptions = LayoutOptions.Start
      };
      _TimeLabel = new RxLabel ()
      { 
        TextColor = RxColors.HEADER_TEXT_COLOR, 
        FontFamily = "DIN-Medium", 
        FontSize = RxFonts.FontsizeM,
        HorizontalTextAlignment = TextAlignment.Center,
        VerticalTextAlignment = TextAlignment.Center, 
        HorizontalOptions = LayoutOptions.Center, 
        VerticalOptions = LayoutOptions.End
      };

      // Day, week and past panels have the same shape, one star row and two equal star columns,
      // and differ only in what each bind puts into them and in their background colour.
      _DayView = new Grid ()
      {
        Padding = Preferences._Padding, ColumnSpacing = Preferences._Padding, RowSpacing = 0,
        HorizontalOptions = LayoutOptions.Fill,
        VerticalOptions = LayoutOptions.Fill,
        RowDefinitions =
        {
          new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
        },
        ColumnDefinitions =
        {
          new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
          new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
        }
      };
      _WeekView = new Grid ()
      {
        Padding = Preferences._Padding, ColumnSpacing = Preferences._Padding, RowSpacing = 0,
        HorizontalOptions = LayoutOptions.Fill,
        VerticalOptions = LayoutOptions.Fill,
        RowDefinitions =
        {
          new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
        },
        ColumnDefinitions =
        {
          new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
          new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
        }
      };
      _PastView = new Grid ()
      {
        Padding = Preferences._Padding, ColumnSpacing = Preferences._Padding, RowSpacing = 0,
        HorizontalOptions = LayoutOptions.Fill,
        VerticalOptions = LayoutOptions.Fill,
        RowDefinitions =
        {
          new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
        },
        ColumnDefinitions =
        {
          new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
          new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
        }
      };
      // Placeholder for an item that has no appointment; it is added across both columns of
      // _Layout instead of a panel and text pair.
      _AddView = new ContentView ()
      {
        Padding = Preferences._Padding,
        BackgroundColor = RxColors.TABLE_ROW0_COLOR,
        HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.StartAndExpand,
        Content = new Image (){ Source = RxImageSource.FromFile("icAdd.png"), HorizontalOptions = LayoutOptions.CenterAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand }
      };

      // Star widths split the row in the ratio 210:430, so the panel column gets about a third of
      // the width left after the column spacing; for 640 units free, that is 210 and 430.
      _Layout = new Grid ()
      {
        BackgroundColor = RxColors.DESKTOP_WINDOW1_COLOR,
        Padding = 0.0, ColumnSpacing = Preferences._Padding, RowSpacing = 0,
        HorizontalOptions = LayoutOptions.Start,
        VerticalOptions = LayoutOptions.Start,
        RowDefinitions =
        {
          new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
        },
        ColumnDefinitions =
        {
          new ColumnDefinition { Width = new GridLength(210, GridUnitType.Star) },
          new ColumnDefinition { Width = new GridLength(430, GridUnitType.Star) }
        }
      };
        
      _TextLayout = new StackLayout {
        Padding = Preferences._Padding,
        HorizontalOptions = LayoutOptions.FillAndExpand,
        VerticalOptions = LayoutOptions.FillAndExpand,
        Orientation = StackOrientation.Vertical,
        Children = { mTitleLabel, mDescLabel }
      };
      // This first placement is not kept, because every bind clears _Layout and adds _TextLayout
      // to column 1 again.
      _Layout.Children.Add (_TextLayout, 1, 0);

      View = _Layout;
    }

    protected override void OnBindingContextChanged ()
    {
      base.OnBindingContextChanged ();
      // The as-cast yields null for any other binding type, and then the cell is left exactly as
      // it was.
      AppointmentViewModel itemVM = BindingContext as AppointmentViewModel;
      if(itemVM != null)
      {
        _CurrentItem = itemVM;
        // Cells are reused for other items, so the old panel and text must be removed before
        // adding new ones or they would pile up in the same grid cells.
        if(_Layout != null) _Layout.Children.Clear();
        if(itemVM.Appointment != null) 
        {
          mTitleLabel.Text = itemVM.Appointment.DisplayTitle;
          mDescLabel.Text = itemVM.Appointment.DisplayDescription;
          Color typeColor = ModelData.ConvertToDefaultColor(itemVM.Appointment.Type);
          ImageSource typeImage = ModelData.ConvertToDefaultLogo(itemVM.Appointment.Type);
          // Picked before the branch because the today and past branches both use it, each with
          // its own visibility rule.
          ImageSource confirmImage = itemVM.IsConfirmed ? RxImageSource.FromFile("iccheck") : RxImageSource.FromFile("icuncheck");
          _TimeLabel.Text = itemVM.Appointment.GetDurationString();
          // Today is checked first and future days second, so the final else covers every
          // appointment that is neither, meaning past days.
          if(itemVM.Appointment.IsToday)
          {
            bool isExpired = itemVM.IsExpired;
            mTitleLabel.TextColor = RxColors.DESKTOP_TEXT_COLOR;
            mTitleLabel.IsVisible = true;
            mDescLabel.IsVisible = true;
            // Shown again on every today bind, since OnImageFail may have hidden it for an earlier
            // item.
            mIconImage.IsVisible = true;
            mIconImage.Source = itemVM.Appointment.GetTypeImage();
            // An expired appointment from today is faded to half opacity, and the panel and row
            // backgrounds get grey through GrayScale with isExpired.
            mIconImage.Opacity = isExpired ? 0.5 : 1.0;
            mIconSmallImage.Source = typeImage;
            // Undoes the left nudge, Start alignment and smaller 40 size that the past branch
            // gives the shared confirm image.
            mConfirmImage.TranslationX = 0;
            mConfirmImage.HorizontalOptions = LayoutOptions.Center;
            mConfirmImage.HeightRequest = ModelSettings.ScaleUniform(54);
            mConfirmImage.WidthRequest = ModelSettings.ScaleUniform(64);
            // Today shows the tick only once the appointment is both expired and confirmed.
            mConfirmImage.IsVisible = (isExpired && itemVM.IsConfirmed);
            mConfirmImage.Source = confirmImage;
            _DayView.BackgroundColor = RxColors.GrayScale(typeColor, isExpired);
            _DayView.Children.Clear();
            // Icon and confirm image share cell (0,0), so the tick sits on top of the icon; in
            // column 1 the small type image is aligned to Start and the time label to End.
            _DayView.Children.Add(mIconImage,0,0);
            _DayView.Children.Add(mIconSmallImage,1,0);
            _DayView.Children.Add(_TimeLabel,1,0);
            _DayView.Children.Add(mConfirmImage,0,0);
            // Today rows use the taller height; future and past rows use _MobileAgendaHeight.
            _Layout.HeightRequest = Preferences._MobileAgendaTodayHeight;
            _Layout.BackgroundColor = RxColors.GrayScale(RxColors.TABLE_COLOM0_COLOR,isExpired);
            _Layout.Children.Add (_DayView,0,0);
            _Layout.Children.Add (_TextLayout,1,0);
          }
          else if(itemVM.Appointment.IsFutureDay)
          {
            mTitleLabel.TextColor = RxColors.DESKTOP_TEXT_COLOR;
            mTitleLabel.IsVisible = true;
            // Future and past rows show the title only, and the today branch turns the description
            // back on.
            mDescLabel.IsVisible = false;
            mIconLargeImage.Source = typeImage;
            // Resets the 20-unit right shift that the past branch puts on the shared large icon.
            mIconLargeImage.TranslationX = 0;
            _WeekView.BackgroundColor = typeColor;
            _WeekView.Children.Clear();
            // The future panel adds no confirm image.
            _WeekView.Children.Add(mIconLargeImage,0,0);
            _WeekView.Children.Add(_TimeLabel,1,0);
            _Layout.HeightRequest = Preferences._MobileAgendaHeight;
            _Layout.BackgroundColor = RxColors.TABLE_COLOM0_COLOR;
            _Layout.Children.Add (_WeekView,0,0);
            _Layout.Children.Add (_TextLayout,1,0);
          }
          else
          {
            mIconLargeImage.Source = typeImage;
            // Shifts the large icon right by 20 units run through ScaleUniform.
            mIconLargeImage.TranslationX = ModelSettings.ScaleUniform(20);
            mTitleLabel.IsVisible = true;
            mDescLabel.IsVisible = false;
            // The title text turns grey here, so the today and future branches must set it back to
            // DESKTOP_TEXT_COLOR.
            mTitleLabel.TextColor = RxColors.GrayScale(RxColors.DESKTOP_TEXT_COLOR,true);
            // Moves the tick left by 0.6 of the padding; with a padding of 10 it moves by -6.
            mConfirmImage.TranslationX = -Preferences._Padding*0.6;
            mConfirmImage.HorizontalOptions = LayoutOptions.Start;
            mConfirmImage.HeightRequest = ModelSettings.ScaleUniform(40);
            mConfirmImage.WidthRequest = ModelSettings.ScaleUniform(40);
            mConfirmImage.Source = confirmImage;
            // Unlike today, a past appointment shows the tick whenever it is confirmed, whether or
            // not it expired.
            mConfirmImage.IsVisible = itemVM.IsConfirmed;
            // Past rows are always grey, with GrayScale called with true, while today rows are
            // grey only once expired.
            _PastView.BackgroundColor = RxColors.GrayScale(typeColor, true);
            _PastView.Children.Clear();
            _PastView.Children.Add(mIconLargeImage,0,0);
            _PastView.Children.Add(_TimeLabel,1,0);
            _PastView.Children.Add(mConfirmImage,0,0);
            _Layout.HeightRequest = Preferences._MobileAgendaHeight;
            _Layout.BackgroundColor = RxColors.GrayScale(RxColors.DESKTOP_WINDOW1_COLOR,true);
            _Layout.Children.Add (_PastView,0,0);
            _Layout.Children.Add (_TextLayout,1,0);
          }
        }
        else
        {
          // An empty slot takes its height from the view model's IsToday, so an empty slot for
          // today is as tall as today's appointment rows.
          _Layout.HeightRequest = itemVM.IsToday ? Preferences._MobileAgendaTodayHeight : Preferences._MobileAgendaHeight;
          _Layout.BackgroundColor = RxColors.TABLE_COLOM0_COLOR;
          // The arguments are left, right, top and bottom, so columns 0 up to but not including 2,
          // which is both columns, in row 0.
          _Layout.Children.Add (_AddView,0,2,0,1);
        }
      }
    }

    /// <summary>
    /// Acts only for the round icon and only while a bound appointment has a non-empty type URL; it
    /// hides the image and shows the web view with ##CONTENT## in ModelData._ProfileHTMLStr
    /// replaced by the URL's absolute form. A string that is not an absolute URI makes the Uri
    /// constructor throw.
    /// </summary>
    void OnImageFail(object sender)
    {
      if(sender != null && sender == mIconImage)
      {
        if(_CurrentItem != null && _CurrentItem.Appointment != null && !string.IsNullOrEmpty(_CurrentItem.Appointment.GetTypeUrl()))
        {
          mIconImage.IsVisible = false;
          mIconView.IsVisible = true;
          mIconView.Source = new HtmlWebViewSource () { Html = ModelData._ProfileHTMLStr.Replace("##CONTENT##", new Uri (_CurrentItem.Appointment.GetTypeUrl()).AbsoluteUri) };  
        }
      }
    }

    protected override void OnAppearing ()
    {
      base.OnAppearing ();
    }

    protected override void OnDisappearing ()
    {
      base.OnDisappearing ();
      // With the item cleared, a late image-fail callback fails the null check in OnImageFail and
      // does nothing.
      _CurrentItem = null;
    }
  }
}
