/*
 * A page for creating one logbook entry, or for viewing or editing one, on a given day. The
 * constructor builds a working list: the caller's items plus the entry being edited, which is
 * either a fresh Userlog or a clone of the chosen item. It then lays out the header, the cancel
 * and save buttons, and inputs for time, category and comments. Every input handler writes
 * straight into that single working entry, mNewLog. On save, mCurLog decides the path: if it is
 * null the entry is created and added to the caller's list, otherwise its fields are copied back
 * and updated. The caller's list is then re-sorted, other screens are told to refresh, and the
 * page pops itself through InternalReturn.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Xamarin.Forms;
using XLabs.Forms.Controls;

namespace Dementia
{
	class AddLogPage : ContentPage
	{
        RxImageButton PreviousBtn;
        RxImageButton NextBtn;
        /// <summary>
        /// The day the page was opened for; its date part is combined with every picked time, and
        /// its long-date text is the first value of the date label.
        /// </summary>
        DateTime mToday;
        Label _Title;
        /// <summary>
        /// Working list used to draw rows. It shares the caller's item objects, except that the
        /// edited item is replaced by its clone, so sorting or drawing it never touches the
        /// caller's list.
        /// </summary>
        List<MijnLogItem> mEditLogList;
        /// <summary>
        /// The caller's list, held by reference; the save handler changes this same list (through
        /// the pLogList parameter), so the caller sees the new or updated entry without reloading.
        /// </summary>
        List<MijnLogItem> mLogList;
        RxLabelEditor mEditor;
        RxLabelTimePicker mStartTime;
        Label mDescription;
        Label mDateLabel;
        AppointmentHeader _HeaderGrid;
        StackLayout mLogGrid;
        /// <summary>
        /// The item passed in by the caller, or null when a new entry is being made; the save
        /// handler branches on this null check to choose between update and create.
        /// </summary>
        MijnLogItem mCurLog;
        /// <summary>
        /// The single entry that the time, category and comments handlers write into; a fresh item
        /// in create mode, a clone of mCurLog in edit mode.
        /// </summary>
        MijnLogItem mNewLog;
        /// <summary>
        /// When set, its text follows the comments editor on every change.
        /// </summary>
        Label _NewLogLabel;
        /// <summary>
        /// Row label of the entry being edited, cached by CreateLogView so a category change can
        /// rewrite it without rebuilding rows.
        /// </summary>
        Label _NewLogTitleLabel;
        RxLabelPicker mCategorie;

        /// <summary>
        /// pViewOnly only hides the save button and disables the three inputs; the working entry is
        /// still prepared as in edit or create mode.
        /// </summary>
        public AddLogPage(DateTime pToday, List<MijnLogItem> pLogList, MijnLogItem pItem = null, bool pViewOnly = false)
        {
            mEditLogList = new List<MijnLogItem>();

            mToday = pToday;
            mLogList = pLogList;
            mCurLog = pItem;

            mEditLogList.Clear();

            if (mCurLog == null)
            {
                // A new entry starts at the current time and belongs to the logged-in user,
                // recorded against the user's patient.
                mNewLog = new MijnLogItem(new Userlog());
                mNewLog.Userlog.Date = DateTime.Now;
                mNewLog.Userlog.UserId = AccountService.Instance.User.Patient;
                mNewLog.Userlog.OwnerId = AccountService.Instance.User.Id;
                mNewLog.Userlog.OwnerName = AccountService.Instance.User.FullName;
                mNewLog.Userlog.OwnerImage = AccountService.Instance.User.ProfileImage;
                mNewLog.Userlog.Comments = string.Empty;
            }
            else
            {
                // An existing entry is edited through a clone, so cancelling leaves the original
                // unchanged.
                mNewLog = mCurLog.Clone();
            }

            foreach (MijnLogItem pLog in pLogList)
            {
                // The entry being edited is left out of the working list because its clone is
                // added in its place below.
                if (mCurLog != null && pLog == mCurLog)
                    continue;


                mEditLogList.Add(pLog);
            }
            // The working entry is appended whether it is new or a clone, so the working list
            // always has one more item than it skipped.
            mEditLogList.Add(mNewLog);

            // The working list holds the other entries plus the one being edited, in the order
            // given by MijnLogItem.Sort.
            mEditLogList.Sort(MijnLogItem.Sort);

            NavigationPage.SetHasNavigationBar(this, false);

            // The header's back action does the same as cancel; both go through InternalReturn,
            // which ignores a second call while the first pop is running.
            _HeaderGrid = new AppointmentHeader() { BackCommand = new Command(o => { ScreensaverPage.Touch(); InternalReturn(); }) };
            _HeaderGrid.Title = Strings.LogbookOf;
            // Cancel saves nothing: in edit mode the changes live only on the clone, and in create
            // mode the new entry was never added to the caller's list.
            PreviousBtn = new RxImageButton
            {
                BackgroundColor = RxColors.MENUBUTTON2_BKG_COLOR,
                Text = Strings.CANCEL,
                TextColor = RxColors.MENUBUTTON2_TEXT_COLOR,
                IconOrientation = XLabs.Enums.ImageOrientation.ImageToLeft,
                FontFamily = "DIN-Medium",
                FontSize = RxFonts.FontsizeBtnM,
                BorderColor = RxColors.MENUBUTTON2_BORDER_COLOR,
                BorderWidth = 2.0f,
                BorderRadius = ModelSettings.ScaleUniform(55) / 2,
                WidthRequest = ModelSettings.ScaleUniform(223),
                HeightRequest = ModelSettings.ScaleUniform(55),
                IconWidthRequest = ModelSettings.ScaleUniform(50),
                IconHeightRequest = ModelSettings.ScaleUniform(50),
                IconSource = RxImageSource.FromFile("icCancel.png"),
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                Command = new Command(o => { ScreensaverPage.Touch(); InternalReturn(); })
            };

            // Save runs the service call for the current mode, then updates the caller's list,
            // notifies other screens and leaves the page.
            NextBtn = new RxImageButton
            {
                BackgroundColor = RxColors.MENUBUTTON2_BKG_COLOR,
                Text = Strings.Save,
                TextColor = RxColors.MENUBUTTON2_TEXT_COLOR,
                IconOrientation = XLabs.Enums.ImageOrientation.ImageToRight,
                FontFamily = "DIN-Medium",
                FontSize = RxFonts.FontsizeBtnM,
                BorderColor = RxColors.MENUBUTTON2_BORDER_COLOR,
                BorderWidth = 2.0f,
                BorderRadius = ModelSettings.ScaleUniform(55) / 2,
                WidthRequest = ModelSettings.ScaleUniform(223),
                HeightRequest = ModelSettings.ScaleUniform(55),
                IconWidthRequest = ModelSettings.ScaleUniform(50),
                IconHeightRequest = ModelSettings.ScaleUniform(50),
                IconSource = RxImageSource.FromFile("icSave.png"),
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
                Command = new Command(async (o) =>
                {
                    // The screensaver stays blocked while saving. Without internet it is
                    // unblocked at once and the page stays open.
                    ScreensaverPage.Block();

                    // The connection is checked before any dialog is shown, so without internet
                    // nothing is sent and no loading dialog appears.
                    if (App.Instance.CheckInternet())
                    {
                        // The loading dialog is hidden again after the save and also in
                        // OnAppearing.
                        Acr.UserDialogs.UserDialogs.Instance.ShowLoading(Strings.Saving);

                        try
                        {
                        if (mCurLog != null)
                        {
                            // The edits were made on the clone, so they are copied back field by
                            // field onto the entry that lives in the caller's list; the clone
                            // itself is never inserted there when editing.
                            mCurLog.Userlog.Date = mNewLog.Userlog.Date;
                            mCurLog.Userlog.Comments = mNewLog.Userlog.Comments;
                            mCurLog.Userlog.Category = mNewLog.Userlog.Category;

                            // Only date, comments and category are copied, so the original's owner
                            // fields and other data are kept as they were when the update is sent.
                            await UserlogService.Instance.Update(mCurLog.Userlog);

                            // The date may have changed, so the caller's list is re-sorted to keep
                            // its order consistent with MijnLogItem.Sort.
                            pLogList.Sort(MijnLogItem.Sort);
                        }
                        else
                        {
                            // In create mode the new entry's Userlog, with owner fields filled in
                            // the constructor, is what gets sent.
                            await UserlogService.Instance.Create(mNewLog.Userlog);

                            // Only a newly created entry is added to the caller's list, and only
                            // after the create call returns.
                            pLogList.Add(mNewLog);
                            pLogList.Sort(MijnLogItem.Sort);
                        }
                        }
                        catch (Exception)
                        {
                            // If a service call throws, the loading dialog and screensaver block
                            // are released and the handler returns before the update message and
                            // navigation, so the page stays open with no message shown.
                            Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                            ScreensaverPage.Unblock();
                            return;
                        }

                        // Other screens showing the logbook are told to refresh after the list has
                        // changed.
                        ModelAppointment.SendLogbookUpdateMessage();

                        // The loading dialog is hidden before the optional disclaimer, so the
                        // alert is not covered by it.
                        Acr.UserDialogs.UserDialogs.Instance.HideLoading();

                        ScreensaverPage.Unblock();

                        // The disclaimer is shown only when a patient is set and marked IsProef,
                        // and the page waits for it before returning.
                        if ((AccountService.Instance.Patient != null) &&
                            AccountService.Instance.Patient.IsProef)
                            await Acr.UserDialogs.UserDialogs.Instance.AlertAsync(Strings.LogDisclaimer, Strings.GeenPatientGekoppeld, Strings.OK);

                        // Leaving after the await means the page closes only once the alert, if
                        // shown, has been dismissed.
                        InternalReturn();
                    }
                    else
                    {
                        ScreensaverPage.Unblock();
                    }
                })
            };
            // In view-only mode the save button is hidden and the inputs below are disabled, so
            // nothing can be changed or saved.
            if (pViewOnly == true)
            {
                NextBtn.IsVisible = false;
            }

            // Long-date pattern "D" in the app's culture; this first value from pToday is replaced
            // further down by the entry's own date.
            mDateLabel = new Label()
            {
                Text = pToday.ToString("D", ModelData.Culture),
                TextColor = RxColors.HEADER_TEXT_COLOR,
                BackgroundColor = RxColors.HEADER_BKG_COLOR,
                FontFamily = "DIN-Regular",
                FontSize = RxFonts.FontsizeL,
                HeightRequest = ModelSettings.ScaleY(40),
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                LineBreakMode = LineBreakMode.WordWrap,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start
            };

            _Title = new Label()
            {
                Text = Strings.EditLogTitle,
                TextColor = RxColors.DESKTOP_TEXT_COLOR,
                FontFamily = "DIN-Medium",
                FontSize = RxFonts.FontsizeL,
                HeightRequest = RxFonts.LabelSizeL,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center,
                LineBreakMode = LineBreakMode.WordWrap,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Start
            };

            mDescription = new Label()
            {
                Text = Strings.EditLogDescription + "\n\n",
                TextColor = RxColors.DESKTOP_TEXT_COLOR,
                FontFamily = "DIN-Regular",
                FontSize = RxFonts.FontsizeM,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center,
                LineBreakMode = LineBreakMode.WordWrap,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Start
            };

            // Picking a category calls OnCategoryChangedEvent with the new index, which stores it
            // on the working entry.
            mCategorie = new RxLabelPicker()
            {
                Text = Strings.LogCategory,
                TextColor = RxColors.DESKTOP_TEXT_COLOR,
                FontSize = RxFonts.FontsizeM,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start,
                OnIndexChanged = OnCategoryChangedEvent
            };
            // The picker's index is used directly as the category value, so items must be added in
            // category order starting at zero.
            for (int i = 0; i < 10; i++)
            {
                // The same enum-to-text conversion is used for the row labels and in
                // OnCategoryChangedEvent, so the picker and the rows show matching text.
                mCategorie.Picker.Items.Add(ModelData.ConvertToString((ModelData.TLogCategory)i));
            }
            // The selected index is set again after the stored values are loaded below.
            mCategorie.Picker.SelectedIndex = (mNewLog.Userlog != null) ? mNewLog.Userlog.Category : 0;
            // The picker is disabled in view-only mode, which blocks category changes.
            mCategorie.Picker.IsEnabled = !pViewOnly;

            mStartTime = new RxLabelTimePicker()
            {
                Text = Strings.EditLogDateEntry,
                TextColor = RxColors.DESKTOP_TEXT_COLOR,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Start,
                FontSize = RxFonts.FontsizeM,
                WidthRequest = ModelSettings.ScaleX(90)
            };
            // The handler is hooked to the inner picker's PropertyChanged, so it sees every
            // property change, not just time changes.
            mStartTime.Picker.PropertyChanged += (sender, e) =>
            {
                // Every property other than the time is ignored, so changes such as enabling or
                // layout do not rewrite the entry's date.
                if (e.PropertyName != TimePicker.TimeProperty.PropertyName)
                    return;
                // The picker supplies only the time of day; the date part is always taken from the
                // page's day, so editing an entry never moves it to another day. Seconds are
                // zeroed, e.g. 14:05 on the page's day becomes that day at 14:05:00.
                mNewLog.Userlog.Date = new DateTime(
                    mToday.Year,
                    mToday.Month,
                    mToday.Day,
                    mStartTime.Time.Hours,
                    mStartTime.Time.Minutes,
                0);
                // UpdateLogView is called after each time change, so any refresh of the rows
                // belongs there.
                UpdateLogView();
            };
            // The time picker is disabled in view-only mode, which keeps the date from being
            // changed.
            mStartTime.Picker.IsEnabled = !pViewOnly;


            mEditor = new RxLabelEditor()
            {
                TranslationY = ModelSettings.ScaleY(20),
                Text = Strings.EditLogTextEntry,
                TextColor = RxColors.DESKTOP_TEXT_COLOR,
                FontSize = RxFonts.FontsizeM,
                Keyboard = Keyboard.Default,
                ValueHeightRequest = Preferences._PopupMainMinHeight * 0.4f,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start,
                OnTextChanged = OnCommentsChanged
            };
            // The editor is disabled in view-only mode, so OnCommentsChanged is not triggered by
            // typing there.
            mEditor.Entry.IsEnabled = !pViewOnly;

            // Once this exists, CreateLogView reuses it instead of making its own, and it keeps
            // this padding.
            mLogGrid = new StackLayout()
            {
                Padding = new Thickness(ModelSettings.ScaleUniform(10), ModelSettings.ScaleUniform(10)),
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            // Three rows: an absolute top border, a star-sized main area, and an absolute
            // navigation row. Three columns: two absolute side margins around a star-sized centre.
            // Both buttons share cell column 1, row 2; their Start and End options push them to
            // opposite sides.
            Grid pageGrid = new Grid()
            {
                RowSpacing = 0,
                ColumnSpacing = 0,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Start,
                HeightRequest = Preferences._DesktopHeight,
                RowDefinitions =
                {
                    new RowDefinition(){ Height = new GridLength(Preferences._PopupTopBorder, GridUnitType.Absolute) },
                    new RowDefinition(){ Height = new GridLength(Preferences._PopupMainMinHeight - Preferences._PopupTopBorder, GridUnitType.Star) },
                    new RowDefinition(){ Height = new GridLength(Preferences._PopupNavigationHeight, GridUnitType.Absolute) }
                },
                ColumnDefinitions = {
                    new ColumnDefinition(){ Width = new GridLength(Preferences._DesktopSideWidth, GridUnitType.Absolute) },
                    new ColumnDefinition(){ Width = new GridLength(Preferences._DesktopPageWidth, GridUnitType.Star) },
                    new ColumnDefinition(){ Width = new GridLength(Preferences._DesktopSideWidth, GridUnitType.Absolute) }
                },
                Children = {
                    { PreviousBtn, 1, 2 },
                    { NextBtn, 1,2 },
                    {
                        new ScrollView()
                        {
                            // The form sits in a ScrollView, so a long comment or a small screen
                            // scrolls instead of pushing the buttons out of view.
                            Content = new StackLayout()
                            {
                                BackgroundColor = RxColors.DESKTOP_WINDOW2_COLOR,
                                Padding = new Thickness(Preferences._PaddingLarge, 0),
                                Orientation = StackOrientation.Vertical,
                                HorizontalOptions = LayoutOptions.FillAndExpand,
                                VerticalOptions = LayoutOptions.FillAndExpand,
                                Children =
                                {
                                    _Title,
                                    mDescription,
                                    new StackLayout()
                                    {
                                        Orientation = StackOrientation.Horizontal,
                                        Children =
                                        {
                                            mStartTime,
                                            mCategorie,
                                        }
                                    },
                                    mEditor,
                                }
                            }
                        },
                        1,1
                    }
                }
            };

            // The controls are filled from the entry after they are built; the date label shows
            // the entry's date rather than the page's day.
            mDateLabel.Text = mNewLog.Userlog.Date.ToString("D", ModelData.Culture);
            // Only the time of day goes to the picker; the date part is not shown there, and the
            // time handler combines it with mToday.
            mStartTime.Time = mNewLog.Userlog.Date.TimeOfDay;
            // The editor starts with the stored comments, which are an empty string for a new
            // entry.
            mEditor.ValueText = mNewLog.Userlog.Comments;
            // The stored category number is used directly as the index into the ten items added
            // above.
            mCategorie.Picker.SelectedIndex = mNewLog.Userlog.Category;            

            // Both rows are star-sized, so the header and body split the height in the ratio of
            // the two preferences, e.g. 80 and 688 would give the header 80/768 of the page.
            Content = new Grid()
            {
                RowSpacing = 0,
                ColumnSpacing = 0,
                BackgroundColor = RxColors.DESKTOP_BKG_COLOR,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                RowDefinitions =
                {
                    new RowDefinition(){ Height = new GridLength(Preferences._HeaderHeight, GridUnitType.Star) },
                    new RowDefinition(){ Height = new GridLength(Preferences._DesktopHeight, GridUnitType.Star) }
                },
                ColumnDefinitions = {
                    new ColumnDefinition(){ Width = new GridLength(ModelSettings.ScaleX(1024), GridUnitType.Star) }
                },
                Children = {
                    { _HeaderGrid,
                        0, 0 },
                    {
                        pageGrid,
                        0, 1
                    }
                }
            };
        }
        /// <summary>
        /// Rebuilds the row list for the working list: appointments use their type's colour and
        /// logo, log entries the owner's picture, name and category; the entry being edited is
        /// drawn in the selection colour.
        /// </summary>
        void CreateLogView()
        {
            // The grid is made here only if the constructor has not already made it; otherwise the
            // existing one and its padding are reused.
            if (mLogGrid == null)
            {
                mLogGrid = new StackLayout()
                {
                    Padding = new Thickness(Preferences._Padding),
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Start
                };
            }

            // Rows are cleared first so repeated calls do not duplicate them.
            mLogGrid.Children.Clear();

            // d1 is the width of the time column (column 3), d2 the icon column (column 0), d3 the
            // badge column (column 2), and d8 the height of the time and title labels; column 1
            // takes the rest.
            double d1 = ModelSettings.ScaleX(50);
            double d2 = RxFonts.LabelSizeL;
            double d3 = RxFonts.LabelSizeM;
            double d8 = RxFonts.LabelSizeM;


            // Rows follow the working list's order, which was sorted with MijnLogItem.Sort in the
            // constructor.
            foreach (MijnLogItem pLog in mEditLogList)
            {
                // Each item gets its own one-row grid, sized to the large label height.
                Grid grid = new Grid()
                {
                    ColumnSpacing = ModelSettings.ScaleUniform(4),
                    RowSpacing = ModelSettings.ScaleUniform(4),
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Start,
                    BackgroundColor = RxColors.WEEKDAY_ITEMBKG_COLOR,
                    RowDefinitions =
                    {
                        new RowDefinition(){ Height = new GridLength(RxFonts.LabelSizeL, GridUnitType.Absolute) },
                    },
                    ColumnDefinitions = {
                        new ColumnDefinition(){ Width = new GridLength(d2, GridUnitType.Absolute) },
                        new ColumnDefinition(){ Width = new GridLength(100, GridUnitType.Star) },
                        new ColumnDefinition(){ Width = new GridLength(d3, GridUnitType.Absolute) },
                        new ColumnDefinition(){ Width = new GridLength(d1, GridUnitType.Absolute) }
                    }
                };

                // An item with an appointment is drawn as an appointment even if it also has a log
                // entry.
                if (pLog.Appointment != null) // APPOINTMENT
                {
                    // The appointment type sets one colour, which fills both the logo cell and the
                    // time cell.
                    var color = ModelData.ConvertToDefaultColor(pLog.Appointment.Type);

                    // The background spans all four columns of the single row.
                    grid.Children.Add(
                        new ContentView() { BackgroundColor = RxColors.DESKTOP_WINDOW1_COLOR,
                            VerticalOptions = LayoutOptions.Fill, HorizontalOptions = LayoutOptions.Fill },
                        0, 4, 0, 1);

                    // Grid children added later are drawn on top, so these coloured cells cover
                    // the full-width background in columns 0 and 3, and the logo and time added
                    // afterwards sit on top of them.
                    grid.Children.Add(
                        new ContentView() { BackgroundColor = color,
                            VerticalOptions = LayoutOptions.Fill, HorizontalOptions = LayoutOptions.Fill },
                        0, 0);
                    grid.Children.Add(
                        new ContentView() { BackgroundColor = color,
                            VerticalOptions = LayoutOptions.Fill, HorizontalOptions = LayoutOptions.Fill },
                        3, 0);

                    // The logo comes from the appointment type and sits over the coloured cell in
                    // column 0.
                    var logo = new RxBadge()
                    {
                        Source = ModelData.ConvertToDefaultLogo(pLog.Appointment.Type),
                        BackgroundColor = Color.Transparent,
                        VerticalOptions = LayoutOptions.Center,
                        HorizontalOptions = LayoutOptions.Start,
                        WidthRequest = ModelSettings.ScaleUniform(30),
                        HeightRequest = ModelSettings.ScaleUniform(30)
                    };
                    grid.Children.Add(
                        logo,
                        0, 0);


                    var label = new RxLabel()
                    {
                        Text = pLog.Appointment.DisplayTitle,
                        TextColor = RxColors.DESKTOP_TEXT_COLOR,
                        BackgroundColor = Color.Transparent,
                        FontFamily = "DIN-Medium",
                        FontSize = RxFonts.FontsizeS,
                        HorizontalTextAlignment = TextAlignment.Start,
                        VerticalTextAlignment = TextAlignment.Center,
                        LineBreakMode = LineBreakMode.TailTruncation,
                        VerticalOptions = LayoutOptions.Center,
                        HorizontalOptions = LayoutOptions.Start
                    };
                    grid.Children.Add(
                        label,
                        1, 0);

                    // The confirmed badge is always added but shown only for confirmed
                    // appointments, so the column keeps its width either way.
                    var confirmed = new RxBadge()
                    {
                        IsVisible = (pLog.Appointment != null) && pLog.Appointment.IsConfirmed,
                        Source = RxImageSource.FromFile("Available.png"),
                        VerticalOptions = LayoutOptions.Center,
                        HorizontalOptions = LayoutOptions.Center,
                        WidthRequest = ModelSettings.ScaleUniform(32),
                        HeightRequest = ModelSettings.ScaleUniform(32)
                    };
                    grid.Children.Add(
                        confirmed,
                        2, 0);

                    // Header text colour is used here because this label sits on the type-coloured
                    // cell, not on the window background.
                    var time = new Label()
                    {
                        Text = pLog.Appointment.StartDate.GetTimeString(),
                        TextColor = RxColors.HEADER_TEXT_COLOR,
                        FontFamily = "DIN-Medium",
                        FontSize = RxFonts.FontsizeS,
                        HorizontalTextAlignment = TextAlignment.Center,
                        VerticalTextAlignment = TextAlignment.Center,
                        VerticalOptions = LayoutOptions.Center,
                        HorizontalOptions = LayoutOptions.Center,
                        HeightRequest = d8
                    };
                    grid.Children.Add(
                        time,
                        3, 0);

                    // Only finished rows are added, one grid per item; items with neither an
                    // appointment nor a log entry add nothing.
                    mLogGrid.Children.Add(grid);
                }

                else if (pLog.Userlog != null) // LOGBOOK
                {
                    // Log rows use one fixed colour for their side cells instead of a per-type
                    // colour.
                    Color color = RxColors.TABLE_COLOM2_COLOR;
                    // This row is compared against mNewLog, so the highlighted row is the clone or
                    // new entry, not the caller's original item.
                    grid.Children.Add(
                        new ContentView() { BackgroundColor = (mNewLog == pLog) ? RxColors.MENUTAB_SELECT_COLOR : RxColors.DESKTOP_WINDOW1_COLOR,
                            VerticalOptions = LayoutOptions.Fill, HorizontalOptions = LayoutOptions.Fill },
                        0, 4, 0, 1);

                    grid.Children.Add(
                        new ContentView() { BackgroundColor = color,
                            VerticalOptions = LayoutOptions.Fill, HorizontalOptions = LayoutOptions.Fill },
                        0, 0);
                    grid.Children.Add(
                        new ContentView() { BackgroundColor = color,
                            VerticalOptions = LayoutOptions.Fill, HorizontalOptions = LayoutOptions.Fill },
                        3, 0);

                    // The owner's picture is loaded from the OwnerImage text parsed as a Uri and
                    // clipped to a circle.
                    var icon = new CircleImage()
                    {
                        Source = ImageSource.FromUri(new Uri(pLog.Userlog.OwnerImage)),
                        BackgroundColor = Color.Transparent,
                        VerticalOptions = LayoutOptions.Center,
                        HorizontalOptions = LayoutOptions.Center,
                        WidthRequest = ModelSettings.ScaleUniform(30),
                        HeightRequest = ModelSettings.ScaleUniform(30),
                        Aspect = Aspect.Fill
                    };
                    grid.Children.Add(
                        icon,
                        0, 0);


                    // The text is "owner name, category name", the same format
                    // OnCategoryChangedEvent writes, so an in-place update matches a rebuilt row.
                    var label = new RxLabel()
                    {
                        Text = pLog.Userlog.OwnerName + ", " +
                            ModelData.ConvertToString((ModelData.TLogCategory)pLog.Userlog.Category),
                        TextColor = RxColors.DESKTOP_TEXT_COLOR,
                        BackgroundColor = Color.Transparent,
                        FontFamily = "DIN-Medium",
                        FontSize = RxFonts.FontsizeS,
                        HorizontalTextAlignment = TextAlignment.Start,
                        VerticalTextAlignment = TextAlignment.Center,
                        HeightRequest = d8,
                        LineBreakMode = LineBreakMode.TailTruncation,
                        VerticalOptions = LayoutOptions.Center,
                        HorizontalOptions = LayoutOptions.Start,
                    };
                    grid.Children.Add(
                        label,
                        1, 0);
                    // The label of the entry being edited is kept so a category change can update
                    // it in place.
                    if (mNewLog == pLog)
                    {
                        // This is reset only when a new row for mNewLog is built; rebuilding rows
                        // replaces the label, and only the last one built stays cached.
                        _NewLogTitleLabel = label;
                    }
                    grid.Children.Add(
                        label,
                        1, 0);

                    // The time shown comes from the entry's own date, so it follows time changes
                    // only once the rows are rebuilt.
                    var time = new Label()
                    {
                        Text = pLog.Userlog.Date.GetTimeString(),
                        TextColor = RxColors.DESKTOP_TEXT_COLOR,
                        FontFamily = "DIN-Medium",
                        FontSize = RxFonts.FontsizeS,
                        HorizontalTextAlignment = TextAlignment.Center,
                        VerticalTextAlignment = TextAlignment.Center,
                        VerticalOptions = LayoutOptions.Center,
                        HorizontalOptions = LayoutOptions.Center,
                        HeightRequest = d8
                    };
                    grid.Children.Add(
                        time,
                        3, 0);

                    mLogGrid.Children.Add(grid);
                }
            }
        }

        /// <summary>
        /// Called after every time change; it currently does nothing.
        /// </summary>
        void UpdateLogView()
        {

        }

        protected override void OnAppearing()
        {
            // The visit is recorded under the page name "Logboek".
            RxStats.LogPage("Logboek");

            // The popup task window is disabled while this page is visible and re-enabled when it
            // disappears.
            WMService.Instance.DisablePopupTaskWindow();

            base.OnAppearing();

            Acr.UserDialogs.UserDialogs.Instance.HideLoading();

            // Reset here so the page can return again after it reappears.
            _IsReturning = false;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            WMService.Instance.EnablePopupTaskWindow();
        }

        /// <summary>
        /// Keeps the entry's comments in step with the editor on every keystroke; the value is only
        /// sent when saved.
        /// </summary>
        void OnCommentsChanged(string pText)
        {
            // Each change to the comments counts as user activity for the screensaver.
            ScreensaverPage.Touch();
            // Both checks guard the write; in the shown paths mNewLog and its Userlog are set in
            // the constructor.
            if (mNewLog != null && mNewLog.Userlog != null)
                mNewLog.Userlog.Comments = pText;

            if (_NewLogLabel != null)
                _NewLogLabel.Text = pText;
        }

        void OnAgendaPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A property change only registers activity for the screensaver; nothing in the entry
            // changes.
            ScreensaverPage.Touch();
        }

        /// <summary>
        /// The index is stored as the category number, matching the order used to fill the picker.
        /// </summary>
        void OnCategoryChangedEvent(int pIndex)
        {
            // Choosing a category also counts as screensaver activity.
            ScreensaverPage.Touch();
            // The index is stored unchanged, e.g. picking the fourth item stores 3.
            if (mNewLog != null && mNewLog.Userlog != null)
                mNewLog.Userlog.Category = pIndex;

            // The cached title label exists only once CreateLogView has built the rows.
            if (_NewLogTitleLabel != null && mNewLog != null)
                _NewLogTitleLabel.Text = mNewLog.Userlog.OwnerName + ", " + ModelData.ConvertToString((ModelData.TLogCategory)pIndex);
        }

        /// <summary>
        /// Set by the first InternalReturn call and cleared again in OnAppearing.
        /// </summary>
        bool _IsReturning = false;

        /// <summary>
        /// Guards against popping twice, for example when the back button and cancel are tapped
        /// quickly, which would also close the page underneath.
        /// </summary>
        public async void InternalReturn()
        {
            if (_IsReturning)
                return;

            // The flag is set before awaiting the pop, so a second tap during the navigation
            // returns early at the check above.
            _IsReturning = true;
            await Navigation.PopAsync();
        }
    }
}
