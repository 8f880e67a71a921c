/*
 * Shows one day's log as a title label above a vertical scroll view. The scroll view's stack holds
 * one row per log entry and ends with an add button that opens AddLogPage. MijnLogItem wraps
 * either an appointment or a user log and gives both a common date ordering, which ImportLogs uses
 * to sort the list. Load builds the rows once and Unload clears them. Between those calls,
 * UserlogService change events whose sender is a Userlog rebuild the rows. The same _LogList
 * instance is handed to every comment row and to AddLogPage, so they share it with the view.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

using XLabs.Forms.Controls;

using Acr.UserDialogs;

namespace Dementia
{
	/// <summary>
	/// Each constructor sets only one of Appointment or Userlog and leaves the other null.
	/// </summary>
	public class MijnLogItem
	{
		public MijnLogItem (ModelAppointment pAppointment)
		{
			Appointment = pAppointment;
		}
		public MijnLogItem(Userlog pUserlog)
		{
			Userlog = pUserlog;
		}


		public ModelAppointment Appointment { get; set; }
		public Userlog Userlog { get; set; }
		/// <summary>
		/// Uses the appointment's start date if there is one, then the log's date, and the current
		/// time when neither is set.
		/// </summary>
		public DateTime StartDate { get { return Appointment != null ? Appointment.StartDate : Userlog != null ? Userlog.Date : DateTime.Now; } }
		/// <summary>
		/// Both dates pass through ModelData.ClearTimeDate before comparing, so any time on the
		/// same calendar day counts as today; IsFutureDay uses the same rule.
		/// </summary>
		public bool IsToday { get { return ModelData.ClearTimeDate (StartDate) == ModelData.ClearTimeDate (DateTime.Now); } }
		public bool IsFutureDay { get { return ModelData.ClearTimeDate (StartDate) > ModelData.ClearTimeDate (DateTime.Now); } }

        /// <summary>
        /// Compares by appointment StartDate or log Date, whichever each item holds. For example,
        /// an appointment at 10:00 against a log at 09:00 returns a positive value, so the log
        /// sorts first. When t2 holds neither source, an appointment t1 returns 1 and a log t1
        /// returns -1. When t1 holds neither source, the result is 0 whatever t2 is.
        /// </summary>
        public static int Sort(MijnLogItem t1, MijnLogItem t2)
        {
            if (t1.Appointment != null)
            {
                if (t2.Appointment != null)
                {
                    return t1.Appointment.StartDate.CompareTo(t2.Appointment.StartDate);
                }
                if (t2.Userlog != null)
                {
                    return t1.Appointment.StartDate.CompareTo(t2.Userlog.Date);
                }
                return 1;
            }
            if (t1.Userlog != null)
            {
                if (t2.Appointment != null)
                {
                    return t1.Userlog.Date.CompareTo(t2.Appointment.StartDate);
                }
                if (t2.Userlog != null)
                {
                    return t1.Userlog.Date.CompareTo(t2.Userlog.Date);
                }
                return -1;
            }
            return 0;
        }

		/// <summary>
		/// Copies whichever source is set through its own Clone and wraps the copy in a new item.
		/// </summary>
		public MijnLogItem Clone()
		{
			return Appointment != null ? new MijnLogItem (Appointment.Clone ()) : new MijnLogItem (Userlog.Clone ());
		}
	}

	public class MijnUserlogView : ContentView
	{
		public ExtendedScrollView _ScrollView;
		StackLayout _LogLayout;
		List<MijnLogItem> _LogList = new List<MijnLogItem> ();
		public Label mTitle;
		DateTime mToday;
		/// <summary>
		/// Guards Load so that the rows are built only once until Unload resets it.
		/// </summary>
		bool mLoaded;
		/// <summary>
		/// Unload sets this back to false; this file never sets it to true.
		/// </summary>
		public bool RequestUnload;

		public MijnUserlogView ()
		{
			double off_x = 0;
			double off_y = 0;
			// The cast to int drops any fractional part of the page width.
			double width = (int)Preferences._DesktopPageWidth;
			double popup_title_height = Preferences._PopupMainTitleHeight;

			mTitle = new Label {
				Text = "Titel",
				TextColor = RxColors.HEADER_TEXT_COLOR,
				BackgroundColor = RxColors.HEADER_BKG_COLOR,
				FontFamily = "DIN-Regular",
				FontSize = RxFonts.FontsizeL,
				HorizontalTextAlignment = TextAlignment.Center,
				VerticalTextAlignment = TextAlignment.Center,
				LineBreakMode = LineBreakMode.WordWrap,
				VerticalOptions = LayoutOptions.Fill,
				HorizontalOptions = LayoutOptions.Fill
			};
			AbsoluteLayout.SetLayoutFlags (mTitle, AbsoluteLayoutFlags.None);
			AbsoluteLayout.SetLayoutBounds (mTitle, new Rectangle (off_x, off_y, width, popup_title_height));


			_LogLayout = new StackLayout {
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.StartAndExpand,
				Orientation = StackOrientation.Vertical
			};

			// The height is the main page height minus the title height, so the title and scroll
			// view stack without overlap.
			_ScrollView = new ExtendedScrollView {
				Content = _LogLayout,
				BackgroundColor = RxColors.DESKTOP_WINDOW2_COLOR,
				Orientation = ScrollOrientation.Vertical,
				WidthRequest = Preferences._DesktopPageWidth,
				HeightRequest = Preferences._DesktopPageMainHeight - popup_title_height
			};
			AbsoluteLayout.SetLayoutFlags (_ScrollView, AbsoluteLayoutFlags.None);
			AbsoluteLayout.SetLayoutBounds (_ScrollView,
				new Rectangle (
					off_x,
					off_y + popup_title_height, 
					Preferences._DesktopPageWidth, 
					Preferences._DesktopPageMainHeight - popup_title_height));


			var mBlueWindow = new AbsoluteLayout {
				WidthRequest = Preferences._DesktopPageWidth,
				HeightRequest = Preferences._DesktopPageMainHeight
			};
			mBlueWindow.Children.Add (mTitle);
			mBlueWindow.Children.Add (_ScrollView);

			Content = mBlueWindow;
			// The finalizer below removes this handler again.
			UserlogService.Instance.OnChanged += OnUserLogChanged;
		}
		public DateTime Day { get { return mToday; } }
		public bool IsLoaded { get { return mLoaded; } }

		~MijnUserlogView() 
		{
			UserlogService.Instance.OnChanged -= OnUserLogChanged;
		}

		public void Load(DateTime pToday)
		{
			// A second call returns here even when given a different day, so callers must call
			// Unload before loading another date.
			if (mLoaded)
				return;
			mLoaded = true;
			mToday = pToday;

			if (mTitle != null)
				mTitle.Text = string.Format (Strings.DailylogTitle, mToday.ToString ("D", ModelData.Culture));

			ImportLogs ();
			// Rows follow the sorted list order: appointments become agenda rows and user logs
			// become comment rows that receive the shared list.
			foreach (var item in _LogList) {
				if (item.Appointment != null) {
					_LogLayout.Children.Add (new MijnLogAgendaView (item.Appointment));
				} else if (item.Userlog != null)  {
					_LogLayout.Children.Add (new MijnLogCommentView (item, _LogList));
				}
			}

			var lAdd = new ContentView {
				BackgroundColor = RxColors.TABLE_ROW0_COLOR,
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Start,
				HeightRequest = ModelSettings.ScaleY (60),
				Content = new Image {
					BackgroundColor = Color.Transparent,
					HeightRequest = ModelSettings.ScaleUniform (50),
					Source = RxImageSource.FromFile ("icAdd.png"),
					HorizontalOptions = LayoutOptions.Center,
					VerticalOptions = LayoutOptions.Center
				}
			};
			// On tap, the button shrinks to 95% and back in two 50 ms steps, shows the loading
			// dialog, then waits 60 ms before pushing AddLogPage for this day.
			lAdd.GestureRecognizers.Add (new TapGestureRecognizer {
				Command = new Command(async (o)=>{
					ScreensaverPage.Touch();
					await lAdd.ScaleTo(0.95, 50, Xamarin.Forms.Easing.CubicOut);
					await lAdd.ScaleTo(1, 50, Xamarin.Forms.Easing.CubicIn);
					UserDialogs.Instance.ShowLoading ();
					await Task.Delay(60);
					await Navigation.PushAsync (new AddLogPage (mToday, _LogList));
				})
			});
			_LogLayout.Children.Add (lAdd);
			mLoaded = true;
		}

		public void Unload()
		{
			// Cleared first, so the request is reset even when the view was not loaded.
			RequestUnload = false;
			if (mLoaded == false)
				return;
			_LogLayout.Children.Clear ();
			_LogList.Clear ();
			mLoaded = false;
		}

		public void RefreshView()
		{
		}


		/// <summary>
		/// Rebuilds _LogList from the day's user logs and sorts it with MijnLogItem.Sort.
		/// </summary>
		void ImportLogs()
		{
			var appointments = ModelData.GetAppointments (mToday);
			var userlogs = ModelData.GetUserLogs (mToday);
			_LogList.Clear ();
			foreach (var log in userlogs) {
				_LogList.Add (new MijnLogItem (log));
			}
			_LogList.Sort (MijnLogItem.Sort);
		}

		void OnUserLogChanged (Object pSender, EventArgs pArgs)
		{
			// Only a Userlog sender triggers a rebuild; any other sender leaves the view
			// unchanged.
			Userlog log = pSender as Userlog;
			if (log != null) {
				ImportLogs();
				// Clears every row, including the old add button, then rebuilds them from the
				// refreshed list and appends a new add button with the same tap behaviour as in
				// Load.
				_LogLayout.Children.Clear ();
				foreach (var item in _LogList) 
				{
					if (item.Appointment != null) {
						_LogLayout.Children.Add (new MijnLogAgendaView (item.Appointment));
					} else if (item.Userlog != null)  {
						_LogLayout.Children.Add (new MijnLogCommentView (item, _LogList));
					}

				}

				var lAdd = new ContentView {
					BackgroundColor = RxColors.TABLE_ROW0_COLOR,
					HorizontalOptions = LayoutOptions.Fill,
					VerticalOptions = LayoutOptions.Start,
					HeightRequest = ModelSettings.ScaleY (60),
					Content = new Image {
						BackgroundColor = Color.Transparent,
						HeightRequest = ModelSettings.ScaleUniform (50),
						Source = RxImageSource.FromFile ("icAdd.png"),
						HorizontalOptions = LayoutOptions.Center,
						VerticalOptions = LayoutOptions.Center
					}
				};
				lAdd.GestureRecognizers.Add (new TapGestureRecognizer {
					Command = new Command(async (o)=>{
						ScreensaverPage.Touch();
						await lAdd.ScaleTo(0.95, 50, Xamarin.Forms.Easing.CubicOut);
						await lAdd.ScaleTo(1, 50, Xamarin.Forms.Easing.CubicIn);
						UserDialogs.Instance.ShowLoading ();
						await Task.Delay(60);
						await Navigation.PushAsync (new AddLogPage (mToday, _LogList));
					})
				});
				_LogLayout.Children.Add (lAdd);
			}
		}
	}
}
