/*
 * Shows one task as a list cell: a single-row grid with the remaining time on the left, the title
 * above the description in the middle, and the research title on the right. The constructor builds
 * the labels with placeholder text and wraps each in a padded container. It binds the time text
 * and colors to a TaskViewModel and picks column proportions and row height by whether the device
 * is a phone. When the binding context changes, OnBindingContextChanged copies the title, research
 * title and description from the model's user task into the labels by direct assignment rather
 * than by binding.
 */
using System.Linq.Expressions;
using Xamarin.Forms;

namespace Dementia
{
  public class TaskCell :ViewCell
  {
    Label mResearchTitle;
    Label mTitle;
    Label mDescription;
    Label mTimeLeft;
    Grid mLayout;
    WMUserTask mTask;
    /// <summary>
    /// Holds the current binding context cast to TaskViewModel; it is null when the context is null
    /// or of another type.
    /// </summary>
    TaskViewModel mModel;

    public TaskCell() {
      //set properties for desired design
      mResearchTitle = new Label {
        Text = "ResearchTitel",
        TextColor = RxColors.DESKTOP_TEXT_COLOR,
        FontFamily = "DIN-Medium",
        FontSize = Preferences.IsPhone ? RxFonts.FontsizeMPlus : RxFonts.FontsizeM,
        HorizontalTextAlignment = TextAlignment.Center,
        VerticalTextAlignment = TextAlignment.Start,
        HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.Start
      };

   
      // Vertical padding resolves to _PaddingLarge on both branches of the conditional, so phones
      // and other devices get the same padding here.
      ContentView vResearchTitle = new ContentView {
        HorizontalOptions = LayoutOptions.Fill,
        VerticalOptions = LayoutOptions.Fill,
        Padding = new Thickness(Preferences._Padding, Preferences.IsPhone ? Preferences._PaddingLarge : Preferences._PaddingLarge),
        Content = mResearchTitle
      };

      mTitle = new Label {
        Text = "Titel",
        TextColor = RxColors.DESKTOP_TEXT_COLOR,
        FontFamily = "DIN-Medium",
        FontSize = RxFonts.FontsizeL,
        HorizontalTextAlignment = TextAlignment.Start,
        VerticalTextAlignment = TextAlignment.Center,
        HorizontalOptions = LayoutOptions.Start, VerticalOptions = LayoutOptions.Start
      };

      mDescription = new Label {
        Text = "Beschrijving",
        TextColor = RxColors.DESKTOP_TEXT_COLOR,
        FontFamily = "DIN-Regular",
        FontSize = Preferences.IsPhone ? RxFonts.FontsizeMPlus : RxFonts.FontsizeM,
        HorizontalTextAlignment = TextAlignment.Start,
        VerticalTextAlignment = TextAlignment.Center,
        HorizontalOptions = LayoutOptions.Start, VerticalOptions = LayoutOptions.Start
      };

      // Stacks the title above the description so both share the middle grid column.
      StackLayout vDescrTitle = new StackLayout {
        HorizontalOptions = LayoutOptions.Fill,
        VerticalOptions = LayoutOptions.Fill,
        Padding = new Thickness(Preferences._Padding, Preferences.IsPhone ? Preferences._PaddingLarge : Preferences._PaddingLarge),
        Spacing = Preferences.IsPhone ? Preferences._Padding : Preferences._Padding,
      };
      vDescrTitle.Children.Add(mTitle);
      vDescrTitle.Children.Add(mDescription);

      // Starts empty; its text and color come from the bindings set below.
      mTimeLeft = new Label {
        Text = string.Empty,
        TextColor = RxColors.DESKTOP_TEXT_COLOR,
        BackgroundColor = Color.Transparent,
        FontFamily = "DIN-Medium",
        FontSize = Preferences.IsPhone ? RxFonts.FontsizeMPlus : RxFonts.FontsizeM,
        HorizontalTextAlignment = TextAlignment.Center,
        VerticalTextAlignment = TextAlignment.Start,
        HorizontalOptions = LayoutOptions.Fill,
        VerticalOptions = LayoutOptions.Start
      };

      ContentView vTime = new ContentView {
        HorizontalOptions = LayoutOptions.Fill,
        VerticalOptions = LayoutOptions.Fill,
        Padding = new Thickness(Preferences._PaddingSmall, Preferences.IsPhone ? Preferences._PaddingLarge : Preferences._PaddingLarge),
        Content = mTimeLeft
      };

      // The lambda form of SetBinding takes the property path from the expression and resolves it
      // against the cell's BindingContext. OneWay means model changes update the label and nothing
      // is written back.
      mTimeLeft.SetBinding(Label.TextProperty, (TaskViewModel x) => x.TimeLeft, BindingMode.OneWay);
      mTimeLeft.SetBinding(Label.TextColorProperty, (TaskViewModel x) => x.TimeLeftColor, BindingMode.OneWay);
      // Binding the background on vTime rather than on the label colors the whole time column,
      // padding included.
      vTime.SetBinding(VisualElement.BackgroundColorProperty, (TaskViewModel x) => x.TimeCompleteColor, BindingMode.OneWay);


      // On phones the font sizes chosen above are replaced with smaller ones. The columns are
      // split 3:12:5, which for a width of 20 units gives 15%, 60% and 25%.
      if(Preferences.IsPhone) {
        mResearchTitle.FontSize = RxFonts.FontsizeS;
        mTitle.FontSize = RxFonts.FontsizeM;
        mDescription.FontSize = RxFonts.FontsizeS;
        mTimeLeft.FontSize = RxFonts.FontsizeS;
        mLayout = new Grid {
          Padding = new Thickness(0, 0),
          ColumnSpacing = 0,
          RowSpacing = 0,
          HorizontalOptions = LayoutOptions.CenterAndExpand,
          VerticalOptions = LayoutOptions.Start,
          RowDefinitions = {
            new RowDefinition {Height = new GridLength(1, GridUnitType.Star)}
          },
          ColumnDefinitions = {
            new ColumnDefinition {Width = new GridLength(3, GridUnitType.Star)},
            new ColumnDefinition {Width = new GridLength(12, GridUnitType.Star)},
            new ColumnDefinition {Width = new GridLength(5, GridUnitType.Star)}
          },
        };

        mLayout.Children.Add(vTime, 0, 0);
        mLayout.Children.Add(vDescrTitle, 1, 0);
        mLayout.Children.Add(vResearchTitle, 2, 0);
        mLayout.HeightRequest = Preferences._MobileMomentPhotoHeight;
      }
      else {
        // On other devices the columns are split 2:10:4, which for 16 units gives 12.5%, 62.5% and
        // 25%, with a different fixed row height.
        mLayout = new Grid {
          Padding = new Thickness(0, 0),
          ColumnSpacing = 0,
          RowSpacing = 0,
          HorizontalOptions = LayoutOptions.CenterAndExpand,
          VerticalOptions = LayoutOptions.Start,
          RowDefinitions = {
            new RowDefinition {Height = new GridLength(1, GridUnitType.Star)}
          },
          ColumnDefinitions = {
            new ColumnDefinition {Width = new GridLength(2, GridUnitType.Star)},
            new ColumnDefinition {Width = new GridLength(10, GridUnitType.Star)},
            new ColumnDefinition {Width = new GridLength(4, GridUnitType.Star)}
          },
        };

        mLayout.Children.Add(vTime, 0, 0);
        mLayout.Children.Add(vDescrTitle, 1, 0);
        mLayout.Children.Add(vResearchTitle, 2, 0);
        mLayout.HeightRequest = Preferences._MobileAgendaHeight;
      }

      // Making the grid the cell's View lets the cell's binding context flow down to the bound
      // labels.
      View = mLayout;
    }

    protected override void OnBindingContextChanged() {
      base.OnBindingContextChanged();
      mModel = BindingContext as TaskViewModel;
      // If there is no model or no user task, the labels keep whatever text they already had.
      if (mModel != null && mModel.UserTask != null) {
        mTitle.Text = mModel.UserTask.Title;
        // The null-conditional operator yields a null label text when the user task has no Task
        // loaded.
        mResearchTitle.Text = mModel.UserTask.Task?.Research.Title;
        mDescription.Text = mModel.UserTask.Task?.Description;
        // The direct assignment shows the single space even if the model raises no change
        // notification for TimeLeft.
        mModel.TimeLeft = " ";
        mTimeLeft.Text = mModel.TimeLeft;
      }
      else { mTask = null; }
    }
  }
}
