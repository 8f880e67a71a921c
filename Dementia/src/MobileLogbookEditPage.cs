/*
 * Shows a page for creating, editing or only viewing one logbook entry, and on save writes it
 * through UserlogService and updates the caller's list. The constructor builds a working copy:
 * either a clone of the given entry or a new Userlog filled from the signed-in account. The time
 * picker, category picker and comment editor write into that copy through their handlers. Save
 * copies the values back onto the original entry (or adds the copy as a new one), sends a logbook
 * update message and pops the page. Cancel pops without touching the caller's data, and a flag
 * reset in OnAppearing keeps the page from being popped twice.
 */
#pragma warning disable 414, 3021

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;

using Acr.UserDialogs;
using Xamarin.Forms;
using XLabs.Enums;
using XLabs.Platform.Services;
using XLabs.Forms.Controls;

using System.Net.Http;
using System.Net.Http.Headers;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using System.Runtime.CompilerServices;

namespace Dementia
{
	/// <summary>
	/// Full-screen editor page with three fixed rows: a header, a scrollable form, and a bar
	/// holding the cancel and save buttons.
	/// </summary>
	internal class MobileLogbookEditPage : ContentPage
	{
        private DateTime    mToday;

        private Label               _Title;
        /// <summary>
        /// The caller's entries without the one being edited, plus the working copy, sorted with
        /// MijnLogItem.Sort; CreateLogView draws rows from this list.
        /// </summary>
        private List<MijnLogItem>   mEditLogList;
        private RxLabelEditor       mEditor;
        private RxLabelTimePicker   mStartTime;
        private Label               mDescription;
        private Label               mDateLabel;
        private MobileAppointmentHeader _HeaderGrid;
        private StackLayout         mLogGrid;
        /// <summary>
        /// The caller's entry being edited; null means the page creates a new entry.
        /// </summary>
        private MijnLogItem         mCurLog;
        /// <summary>
        /// Working copy that every input handler writes to; the caller's data only changes when
        /// save succeeds.
        /// </summary>
        private MijnLogItem         mNewLog;
        /// <summary>
        /// Row label of the working copy in the log view, kept so a category change can retitle it
        /// without rebuilding the list.
        /// </summary>
        private Label               _NewLogTitleLabel;
        private RxLabelPicker       mCategorie;
        private RxScrollView        _ScrollView;

        /// <summary>
        /// Toggled on each iOS scroll end so that only every other end event scrolls back by the
        /// header height.
        /// </summary>
        private bool _RestoreIOSOverscroll;
        /// <summary>
        /// Set by InternalReturn and cleared in OnAppearing, so repeated taps pop the page only
        /// once.
        /// </summary>
        private bool _IsReturning;


		/// <summary>
		/// pToday supplies the day that the time picker writes into, pLogList is the caller's list
		/// that save updates, pItem null starts a new entry, and pViewOnly disables the inputs and
		/// hides save.
		/// </summary>
		public MobileLogbookEditPage(DateTime pToday, List<MijnLogItem> pLogList, MijnLogItem pItem = null, bool pViewOnly = false)
		{
            mEditLogList = new List<MijnLogItem>();

            this.mToday = pToday;

            mCurLog = pItem;

            mEditLogList.Clear();
            if (mCurLog == null)
            {
                // A new entry starts at the current time and is owned by the signed-in user, but
                // is recorded under that user's Patient value as UserId.
                mNewLog = new MijnLogItem(new Userlog());

                mNewLog.Userlog.Date      = DateTime.Now;
                mNewLog.Userlog.UserId    = AccountService.Instance.User.Patient;
                mNewLog.Userlog.OwnerId   = AccountService.Instance.User.Id;
                mNewLog.Userlog.OwnerName = AccountService.Instance.User.FullName;
                mNewLog.Userlog.OwnerImage= AccountService.Instance.User.ProfileImage;
                mNewLog.Userlog.Comments  =  String.Empty;
            }
            else
            {
                // Edits go to a clone, so cancel leaves the caller's entry as it was.
                mNewLog = mCurLog.Clone();
            }

            // The original entry is left out here because the working copy takes its place in the
            // list.
            foreach (MijnLogItem lLog in pLogList)
            {
                if (mCurLog != null && lLog == mCurLog) 
                    continue;

                mEditLogList.Add(lLog);
            }
            mEditLogList.Add(mNewLog);
            // Sorting puts the copy at its position among the other entries.
            mEditLogList.Sort(MijnLogItem.Sort);

            // The page draws its own header and button bar instead of using the navigation bar.
            NavigationPage.SetHasNavigationBar(this, false);

			_HeaderGrid = new MobileAppointmentHeader { HeightRequest = Preferences._MobileHeaderHeight };

			// This text is replaced further down by the working copy's date, which for a new entry
			// is the current date rather than pToday.
			mDateLabel = new Label { Text = pToday.ToString("D", ModelData.Culture),
									 TextColor = RxColors.HEADER_TEXT_COLOR,
									 BackgroundColor = RxColors.HEADER_BKG_COLOR,
				                     FontFamily = "DIN-Regular", FontSize = RxFonts.FontsizeL, HeightRequest = ModelSettings.ScaleY(40),
									 HorizontalTextAlignment = TextAlignment.Center,
									 VerticalTextAlignment = TextAlignment.Center,
									 LineBreakMode = LineBreakMode.WordWrap,
									 HorizontalOptions = LayoutOptions.FillAndExpand,
									 VerticalOptions = LayoutOptions.Start };
		
			_Title = new Label { Text = Strings.EditLogTitle,
							     TextColor = RxColors.DESKTOP_TEXT_COLOR, FontFamily = "DIN-Medium", FontSize = RxFonts.FontsizeL, HeightRequest = RxFonts.LabelSizeL,
							     HorizontalTextAlignment = TextAlignment.Start, VerticalTextAlignment = TextAlignment.Center,
							     LineBreakMode = LineBreakMode.WordWrap,
							     HorizontalOptions = LayoutOptions.StartAndExpand, VerticalOptions = LayoutOptions.Start };

			mDescription = new Label { Text = Strings.EditLogDescription + "\n\n",
										TextColor = RxColors.DESKTOP_TEXT_COLOR,
			                           	FontFamily = "DIN-Regular", FontSize = RxFonts.FontsizeM,
					                   	HorizontalTextAlignment = TextAlignment.Start, VerticalTextAlignment = TextAlignment.Center,
					                   	LineBreakMode = LineBreakMode.WordWrap,
					                   	HorizontalOptions = LayoutOptions.StartAndExpand, VerticalOptions = LayoutOptions.Start };

			// Width for the time picker is 30% of the screen, for example 108 for a screen width
			// of 360.
			double lWidth = (Preferences._ScreenWidth * 0.3);
			mCategorie = new RxLabelPicker
			{
				Text = Strings.LogCategory,
				TextColor = RxColors.DESKTOP_TEXT_COLOR,
				FontSize = RxFonts.FontsizeM,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.Start,
				ValueHeightRequest = RxFonts.LabelSizeMPlus,
				OnIndexChanged = OnCategoryChangedEvent
			};
            // Picker index i is TLogCategory i for i from 0 to 9, so the stored Category number
            // doubles as the picker index and must fall in that range to show a selection.
            for (int lIndex = 0; lIndex < 10; lIndex++)
            {
                mCategorie.Picker.Items.Add(ModelData.ConvertToString((ModelData.TLogCategory)lIndex));
            }
            // Starts at the entry's own category; its change event writes it into the edited copy.
            mCategorie.Picker.SelectedIndex = mNewLog.Userlog.Category;
            mCategorie.Picker.IsEnabled  = !pViewOnly;

            mStartTime = new RxLabelTimePicker {
                                                Text = Strings.EditLogDateEntry,
                                                TextColor = RxColors.DESKTOP_TEXT_COLOR,
                                                HorizontalOptions = LayoutOptions.Start, VerticalOptions = LayoutOptions.Start,
                                                FontFamily = "DIN-Regular", FontSize = RxFonts.FontsizeM,
                                                PickerFontFamily = "DIN-Medium", PickerFontSize = RxFonts.FontsizeM,
                                                WidthRequest = lWidth,
                                                ValueHeightRequest = RxFonts.LabelSizeMPlus
            };
            // Any property change on the picker, apart from IsEnabled, rebuilds the entry date
            // from the chosen time.
            mStartTime.Picker.PropertyChanged += (sender, e) =>
            {
                // Skips IsEnabled changes, such as the one set just below for view-only mode, so
                // that they do not rewrite the date.
                if (e.PropertyName == VisualElement.IsEnabledProperty.PropertyName)
                    return;
                // Keeps pToday's day and takes only hours and minutes from the picker; a picked
                // time of 14:35 gives pToday at 14:35:00, and seconds are always zero.
                mNewLog.Userlog.Date = new DateTime(pToday.Year, pToday.Month, pToday.Day, mStartTime.Time.Hours, mStartTime.Time.Minutes, 0);
                UpdateLogView();
            };
            mStartTime.Picker.IsEnabled = !pViewOnly;

            mEditor = new RxLabelEditor
                                        {
                                            TranslationY = ModelSettings.ScaleY(20),
                                            Text = Strings.EditLogTextEntry,
                                            TextColor = RxColors.DESKTOP_TEXT_COLOR,
                                            FontSize = RxFonts.FontsizeM,
                                            Keyboard = Keyboard.Default,
                                            ValueHeightRequest = Preferences._PopupMainMinHeight * 0.7f,
                                            HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.Fill,
                                            OnTextChanged = OnCommentsChanged
            };
            // In view-only mode the text can still be shown but not edited.
            mEditor.Entry.IsEnabled = !pViewOnly;

            StackLayout         lCommentStack = new StackLayout { Padding = new Thickness(ModelSettings.ScaleUniform(10), ModelSettings.ScaleUniform(10)), HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.FillAndExpand };
            // CreateLogView fills mLogGrid and only creates its own stack when this field is null.
            mLogGrid = lCommentStack;

            var lRevertButton = new RxImageButton
            {
                Padding         = Preferences._PaddingSmall,
                BackgroundColor = RxColors.MOBILE_TAB_COLOR,
                BorderWidth     = 0,
                BorderRadius    = 0,
                Text = Strings.CANCEL,
                TextColor       = RxColors.HEADER_TEXT_COLOR,
                FontFamily = "DIN-Regular",
                FontSize        = RxFonts.FontsizeM,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment   = TextAlignment.End,
                IconSource      = RxImageSource.FromFile("iccancel2.png"),
                IconHeightRequest = ModelSettings.ScaleUniform(50), IconWidthRequest = ModelSettings.ScaleUniform(50),
                IconOrientation = ImageOrientation.ImageOnTop,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions   = LayoutOptions.Fill,
                Command = new Command(o => 
                {
                    ScreensaverPage.Touch();

                    // Cancel only leaves the page: the caller's entry was never changed, and a new
                    // entry was never added to pLogList.
                    InternalReturn();
                })
            };
            (lRevertButton.Label as Label).VerticalOptions   = LayoutOptions.End;
            (lRevertButton.Label as Label).HorizontalOptions = LayoutOptions.Center;            

            var lSaveButton = new RxImageButton
            {
                Padding         = Preferences._PaddingSmall,
                BackgroundColor = RxColors.MOBILE_TAB_COLOR,
                BorderWidth     = 0,
                BorderRadius    = 0,
                Text = Strings.Save,
                TextColor       = RxColors.HEADER_TEXT_COLOR,
                FontFamily = "DIN-Regular",
                FontSize        = RxFonts.FontsizeM,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment   = TextAlignment.End,
                IconSource      = RxImageSource.FromFile("icsave2.png"),
                IconHeightRequest = ModelSettings.ScaleUniform(50), IconWidthRequest = ModelSettings.ScaleUniform(50),
                IconOrientation = ImageOrientation.ImageOnTop,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions   = LayoutOptions.Fill,
                Command = new Command(async o =>
                {
                    // Blocks the screensaver for the whole save; each of the three ways out below
                    // (no internet, exception, success) unblocks it again.
                    ScreensaverPage.Block();
                    // The do/while(false) lets break end the save early and leave the page open.
                    do
                    {
                        // Without internet nothing is saved and the page stays open, so the edits
                        // are kept.
                        if (!App.Instance.CheckInternet())
                        {
                            ScreensaverPage.Unblock();
                            break;
                        }

                        UserDialogs.Instance.ShowLoading(Strings.Saving);
                        try
                        {
                        // Editing: the copy's date, comments and category are written onto the
                        // caller's entry before the service call, so the entry holds them even if
                        // the call then throws.
                        if (mCurLog != null)
                        {
                            mCurLog.Userlog.Date     = mNewLog.Userlog.Date;

                            mCurLog.Userlog.Comments = mNewLog.Userlog.Comments;
                            mCurLog.Userlog.Category = mNewLog.Userlog.Category;
                            await UserlogService.Instance.Update(mCurLog.Userlog);
                            // The caller's list is re-sorted because a changed time can move the
                            // entry.
                            pLogList.Sort(MijnLogItem.Sort);
                        }
                        else
                        {
                            // Creating: the copy itself becomes the caller's new entry once the
                            // service call returns.
                            await UserlogService.Instance.Create(mNewLog.Userlog);
                            pLogList.Add(mNewLog);
                            pLogList.Sort(MijnLogItem.Sort);
                        }
                        }
                        catch (Exception)
                        {
                            // On failure the loading dialog is hidden and the page stays open; the
                            // update message is not sent.
                            UserDialogs.Instance.HideLoading();
                            ScreensaverPage.Unblock();
                            break;
                        }
                        // Sent only after a successful update or create.
                        ModelAppointment.SendLogbookUpdateMessage();

                        UserDialogs.Instance.HideLoading();
                        ScreensaverPage.Unblock();

                        // For a trial patient the disclaimer alert is awaited, so the page only
                        // pops after the user closes it.
                        if (AccountService.Instance.Patient != null && AccountService.Instance.Patient.IsProef)
                        {
                            await UserDialogs.Instance.AlertAsync(Strings.AppointmentDisclaimer, Strings.GeenPatientGekoppeld, Strings.OK);
                        }

                        // Leaving goes through InternalReturn so a cancel tap during the save
                        // cannot pop the page a second time.
                        InternalReturn();
                    } while (false);
                })
            };
			(lSaveButton.Label as Label).VerticalOptions   = LayoutOptions.EndAndExpand;
			(lSaveButton.Label as Label).HorizontalOptions = LayoutOptions.CenterAndExpand;

            if (pViewOnly)
            {
                // Hidden in view-only mode; its star column remains, so cancel keeps half of the
                // bar's width.
                lSaveButton.IsVisible = false;
            }
            Grid    lButtonGrid = new Grid
                                    {
									       Padding = new Thickness(1), 
										   BackgroundColor = RxColors.HEADER_BKG_COLOR.AddLuminosity(-0.05),
										   HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.EndAndExpand,
										   RowSpacing = 0, ColumnSpacing = (double)1
									    };

            // One auto-height row and two equal star columns put cancel on the left and save on
            // the right.
            lButtonGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
            lButtonGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            lButtonGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            lButtonGrid.Children.Add(lRevertButton, 0, 0);
            lButtonGrid.Children.Add(lSaveButton,   1, 0);

            // The form stacks title, description, a row with time and category pickers, and the
            // comment editor, and is wrapped in the scroll view below.
            StackLayout     lEditCell      = new StackLayout
            {
                Padding            = new Thickness(Preferences._PaddingLarge),
                HeightRequest      = Preferences._DesktopHeight,
                Orientation        = StackOrientation.Vertical,
                HorizontalOptions  = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand,
                Children =
                        {
                            _Title,
                            mDescription,
                            new StackLayout
                            {
                                Orientation = StackOrientation.Horizontal,
                                Children    =
                                            {
                                                mStartTime,mCategorie,
                                            }
                            },
                            mEditor,
                        }
            };

			// update logboek item
			mDateLabel.Text = mNewLog.Userlog.Date.ToString("D", ModelData.Culture);
            // Only the time of day goes to the picker; the day used on change is always pToday's.
            mStartTime.Time = mNewLog.Userlog.Date.TimeOfDay;
            // Fills the editor with the copy's existing comments; an empty string for a new entry.
            mEditor.ValueText = mNewLog.Userlog.Comments;
            mCategorie.Picker.SelectedIndex = mNewLog.Userlog.Category;

			// Page layout grid; its row heights are absolute values computed from the screen size.
			Grid   lMobileGrid = new Grid
                                    {
									    Padding = new Thickness(0),
										RowSpacing = 0, ColumnSpacing = 0,
										BackgroundColor = RxColors.DESKTOP_BKG_COLOR,
										HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.Fill
									};

			lMobileGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(Preferences._MobileHeaderHeight, GridUnitType.Absolute) });
			// The middle row gets what the header and tab bar leave: with a screen height of 800,
			// a header of 80 and a tab bar of 100 it is 620.
			lMobileGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(Preferences._ScreenHeight - Preferences._MobileHeaderHeight - Preferences._MobileTabHeight, GridUnitType.Absolute) });
			lMobileGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(Preferences._MobileTabHeight, GridUnitType.Absolute) });
			lMobileGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

			_ScrollView = new RxScrollView { Content = lEditCell, HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.Fill };

			lMobileGrid.Children.Add(_HeaderGrid, 0, 0);
			lMobileGrid.Children.Add(_ScrollView, 0, 1);
			lMobileGrid.Children.Add(lButtonGrid, 0, 2);

            // Only on iOS, after a scroll ends the view scrolls back up by the header height.
            if (Preferences._IOS)
            {
                _ScrollView.OnScrollEndEvent += async (sender, e) =>
                {
                    // The first end event scrolls back and sets the flag, so the next end event,
                    // which may come from this programmatic scroll itself, only clears it and does
                    // not scroll again.
                    if (!_RestoreIOSOverscroll)
                    {
                        await _ScrollView.ScrollToAsync(_ScrollView.ScrollX, _ScrollView.ScrollY - Preferences._MobileHeaderHeight, true);
                        _RestoreIOSOverscroll = true;
                    }
                    else
                    {
                        _RestoreIOSOverscroll = false;
                    }
                };
            }

			Content = lMobileGrid;
		}

		//=========================================================================================================================

		private void CreateLogView()
		{
            // Rebuilds one row per item of mEditLogList; a stack is created only when mLogGrid is
            // null, otherwise the existing one is reused.
            if (mLogGrid == null)
            {
                mLogGrid = new StackLayout { Padding = new Thickness(Preferences._Padding), HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.Start };
            }

			// The old rows are cleared first so that calling this again does not duplicate them.
			mLogGrid.Children.Clear();

			double	lDateWidth = ModelSettings.ScaleX(50);
			double	lHeight             = RxFonts.LabelSizeL;
			double	lCategorieWidth	    = RxFonts.LabelSizeM;
			double	lActivityWidth	    = RxFonts.LabelSizeL;
			double	lCountWidth         = RxFonts.LabelSizeM;
            double  lLabelHeight        = RxFonts.LabelSizeM;
			
            // Items with neither an Appointment nor a Userlog get no row.
            foreach (MijnLogItem lItem in mEditLogList)
			{
                Grid    lCell = new Grid
                                {
                                    ColumnSpacing = ModelSettings.ScaleUniform(4), RowSpacing = ModelSettings.ScaleUniform(4),
									HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.Start, BackgroundColor = RxColors.WEEKDAY_ITEMBKG_COLOR
								};
				// Every row is a one-row grid with the height of a large label.
				lCell.RowDefinitions.Add(new RowDefinition { Height = new GridLength(RxFonts.LabelSizeL, GridUnitType.Absolute) });

                // Four columns: icon (square, width equal to the row height), a star column for
                // the title, a badge column, and the time column.
                lCell.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(lHeight,           GridUnitType.Absolute) });
                lCell.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(100, GridUnitType.Star) });
                lCell.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(lCountWidth,      GridUnitType.Absolute) });
                lCell.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(lDateWidth,        GridUnitType.Absolute) });

                // An appointment takes precedence; an item with both an Appointment and a Userlog
                // is drawn as an appointment.
                if (lItem.Appointment != null)
                {
                    Color lColor = ModelData.ConvertToDefaultColor(lItem.Appointment.Type);

                    // The background spans all four columns (left 0, right 4, top 0, bottom 1),
                    // and the icon and time cells are then coloured by appointment type.
                    lCell.Children.Add(new ContentView { BackgroundColor = RxColors.DESKTOP_WINDOW1_COLOR, VerticalOptions = LayoutOptions.Fill, HorizontalOptions = LayoutOptions.Fill }, 0, 4, 0, 1);
                    lCell.Children.Add(new ContentView { BackgroundColor = lColor,           VerticalOptions = LayoutOptions.Fill, HorizontalOptions = LayoutOptions.Fill}, 0, 0);
                    lCell.Children.Add(new ContentView { BackgroundColor = lColor,           VerticalOptions = LayoutOptions.Fill, HorizontalOptions = LayoutOptions.Fill}, 3, 0);

                    lCell.Children.Add(new RxBadge
                                    {
                                        Source = ModelData.ConvertToDefaultLogo(lItem.Appointment.Type),
                                        BackgroundColor = Color.Transparent,
                                        VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.Start,
                                        WidthRequest = ModelSettings.ScaleUniform(30), HeightRequest= ModelSettings.ScaleUniform(30)
                                    }, 0, 0);

                    lCell.Children.Add(new RxLabel
                                    {
                                        Text = lItem.Appointment.DisplayTitle,
                                        TextColor = RxColors.DESKTOP_TEXT_COLOR,
                                        BackgroundColor = Color.Transparent,
                                        FontFamily = "DIN-Medium", FontSize = RxFonts.FontsizeM,
                                        HorizontalTextAlignment = TextAlignment.Start, VerticalTextAlignment = TextAlignment.Center,
                                        LineBreakMode = LineBreakMode.TailTruncation,
                                        VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.Start
                                    }, 1, 0);
                    // The checkmark badge shows only for confirmed appointments; its column is
                    // kept either way.
                    lCell.Children.Add(new RxBadge
                                    {
                                        IsVisible = lItem.Appointment != null && lItem.Appointment.IsConfirmed,
                                        Source = RxImageSource.FromFile("Available.png"),
                                        VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.Center,
                                        WidthRequest = ModelSettings.ScaleUniform(32), HeightRequest = ModelSettings.ScaleUniform(32)
                                    }, 2, 0);
                    lCell.Children.Add(new Label
                                    {
                                        Text = RxUtils.GetTimeString(lItem.Appointment.StartDate),
                                        TextColor = RxColors.HEADER_TEXT_COLOR,
                                        FontFamily = "DIN-Medium", FontSize = RxFonts.FontsizeM,
                                        HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.Center,
                                        VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.Center, HeightRequest = lLabelHeight
                                    }, 3, 0);

                    mLogGrid.Children.Add(lCell); 
                }
                else if (lItem.Userlog != null)
                {
                    // Log entries use a fixed colour for the icon and time cells instead of a type
                    // colour.
                    Color lColor = RxColors.TABLE_COLOM2_COLOR;

                    // The working copy's row gets the selection colour, which marks the entry
                    // being edited among the others.
                    lCell.Children.Add(new ContentView {
                        BackgroundColor = mNewLog == lItem ? RxColors.MENUTAB_SELECT_COLOR : RxColors.DESKTOP_WINDOW1_COLOR,
                        VerticalOptions = LayoutOptions.Fill,
                        HorizontalOptions = LayoutOptions.Fill },
                        0, 4, 0, 1);
                    lCell.Children.Add(new ContentView { BackgroundColor = lColor, VerticalOptions = LayoutOptions.Fill, HorizontalOptions = LayoutOptions.Fill }, 0, 0);
                    lCell.Children.Add(new ContentView { BackgroundColor = lColor, VerticalOptions = LayoutOptions.Fill, HorizontalOptions = LayoutOptions.Fill }, 3, 0);

                    // OwnerImage must be an absolute URI string, since the Uri constructor throws
                    // on null or invalid text.
                    lCell.Children.Add(new CircleImage
                            {
                                Source = ImageSource.FromUri(new Uri(lItem.Userlog.OwnerImage)),
                                BackgroundColor = Color.Transparent,
                                VerticalOptions = LayoutOptions.Center,   HorizontalOptions = LayoutOptions.Center,
                                WidthRequest = ModelSettings.ScaleUniform(30), HeightRequest = ModelSettings.ScaleUniform(30),
                                Aspect = Aspect.Fill

                            }, 0, 0);

                    // The row title is owner name, comma, category name, the same format
                    // OnCategoryChangedEvent uses.
                    var lLabel = new RxLabel
                                {
                                    Text = lItem.Userlog.OwnerName + ", " + ModelData.ConvertToString((ModelData.TLogCategory)lItem.Userlog.Category),
                                    TextColor = RxColors.DESKTOP_TEXT_COLOR,
                                    BackgroundColor = Color.Transparent,
                                    FontFamily = "DIN-Medium", FontSize = RxFonts.FontsizeM,
                                    HorizontalTextAlignment = TextAlignment.Start, VerticalTextAlignment = TextAlignment.Center,
                                    HeightRequest = lLabelHeight,
                                    LineBreakMode = LineBreakMode.TailTruncation,
                                    VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.Start
                                };
                    lCell.Children.Add(lLabel, 1, 0);
                    // Remembers the working copy's label so category changes can update this row
                    // directly.
                    if (mNewLog == lItem)
                    {
                        _NewLogTitleLabel = lLabel;
                    }
                    lCell.Children.Add(lLabel, 1, 0);
                    // The time column shows the entry's time of day from Userlog.Date.
                    lCell.Children.Add(new Label
                                    {
                                        Text = RxUtils.GetTimeString(lItem.Userlog.Date),
                                        TextColor = RxColors.DESKTOP_TEXT_COLOR,
                                        FontFamily = "DIN-Medium", FontSize = RxFonts.FontsizeM,
                                        HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.Center,
                                        VerticalOptions = LayoutOptions.Center,   HorizontalOptions = LayoutOptions.Center, HeightRequest = lLabelHeight
                                    }, 3, 0);

                    mLogGrid.Children.Add(lCell);
				}
			}
		}

        private void UpdateLogView()
        {
        }

		protected override void OnAppearing()
		{
            // Records the page visit and disables the popup task window while the page is shown;
            // OnDisappearing enables it again.
            RxStats.LogPage("MobileLogboek.Bewerken");
            WMService.Instance.DisablePopupTaskWindow();

			base.OnAppearing();

			// Hides any loading dialog left open by the page that opened this one.
			UserDialogs.Instance.HideLoading();
            // Cleared on every appearance so the page can be left again after it reappears.
            _IsReturning = false;
		}

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Counterpart to the disable call in OnAppearing.
            WMService.Instance.EnablePopupTaskWindow();
        }

        /// <summary>
        /// Runs on each text change in the editor.
        /// </summary>
        private void OnCommentsChanged(string pText)
        {
            // ScreensaverPage.Touch is called on every edit, as it is in the other input handlers.
            ScreensaverPage.Touch();

            if (mNewLog != null && mNewLog.Userlog != null)
            {
                // Only the working copy changes; the caller's entry gets the text when save
                // succeeds.
                mNewLog.Userlog.Comments = pText;
            }
        }

        /// <summary>
        /// Only calls ScreensaverPage.Touch; the sender and event arguments are ignored.
        /// </summary>
        private void OnAgendaPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ScreensaverPage.Touch();

        }

		/// <summary>
		/// Receives the picker index, which is also the TLogCategory value stored as Category.
		/// </summary>
		private void OnCategoryChangedEvent(int pIndex)
        {
            ScreensaverPage.Touch();
    
			if (mNewLog != null && mNewLog.Userlog != null)
            {
                // For example, picking the fourth item stores Category 3 in the working copy.
                mNewLog.Userlog.Category = pIndex;
            }
		    // The label exists only after CreateLogView has drawn the working copy's row; until
		    // then only the stored value changes.
		    if (_NewLogTitleLabel != null && mNewLog != null)
			{
				_NewLogTitleLabel.Text = mNewLog.Userlog.OwnerName + ", " + ModelData.ConvertToString((ModelData.TLogCategory)pIndex);
			}
        }

        /// <summary>
        /// Used by cancel and by a successful save to leave the page.
        /// </summary>
        public async void InternalReturn()
		{
            do
            {
                // A second call while the first pop is still pending does nothing.
                if (_IsReturning)
                    break;
                
			    // The flag is set before the await so that a call arriving during the pop sees it.
			    _IsReturning = true;
			    await Navigation.PopAsync();
            } while (false);
        }      
	} // class 
} // nmsp
