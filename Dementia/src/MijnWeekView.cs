/*
 * Builds a seven-column week calendar, Monday to Sunday, with a header label and a background
 * strip per day, and a scrolling absolute layout of appointment tiles on top of them. The
 * constructor creates the header and column views once. Load fills them for the week containing a
 * given date: for each day it stacks that day's appointment tiles and, when editing is allowed, an
 * add tile. Unload empties the tiles and header text so that Load can run again, and mLoaded gates
 * both. RefreshView later greys out today's tiles whose end time has passed, using the views that
 * Load kept in _DayList.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using XLabs.Forms.Controls;
using System.Threading.Tasks;
using System.Collections.Generic;
using Acr.UserDialogs;

namespace Dementia
{
	public class MijnWeekView : ContentView
	{
		/// <summary>
		/// Keeps the views of one tile from today's column so RefreshView can restyle them in
		/// place. Expired marks a tile that is already greyed, so each tile is restyled only once.
		/// </summary>
		private class WeekItem
		{
			public ModelAppointment Appointment;
			public ContentView View;
			public Label Title;
			public Label Time;
			public Image Confirmed;
			public bool Expired = false;

			public WeekItem(ModelAppointment pAppointment, ContentView pView, Label pTitle, Label pTime, Image pImage = null)
			{
				Appointment = pAppointment;
				View = pView;
				Title = pTitle;
				Time = pTime;
				Confirmed = pImage;
			}
		}

		public ExtendedScrollView _ScrollView;

		/// <summary>
		/// Header colours differ between today and other days. The column backgrounds alternate
		/// between the two column colours by even or odd index, and today's column gets
		/// _TodayColumnColor instead.
		/// </summary>
		private Color _DayColor = RxColors.TABLE_COLOM2_COLOR;
		private Color _DayTextColor = RxColors.HEADER_TEXT_COLOR;
		private Color _TodayColor = RxColors.HEADER_BKG_COLOR;
		private Color _TodayTextColor = RxColors.HEADER_TEXT_COLOR;
		private Color _TodayColumnColor = RxColors.TABLE_COLOM2_COLOR;
		private Color _DayColumn1Color = RxColors.TABLE_COLOM0_COLOR;
		private Color _DayColumn2Color = RxColors.TABLE_COLOM1_COLOR;

		/// <summary>
		/// Filled by ModelData.GetWeekAppointments. Load indexes it for all seven weekdays, so
		/// every weekday key must be present.
		/// </summary>
		private Dictionary<DayOfWeek, List<ModelAppointment>> mWeekList;

		private ExtendedScrollView _Appointments;
		private AbsoluteLayout _MijnWeekView;
		private AbsoluteLayout _AppointmentLayout;

		/// <summary>
		/// The current date, with the time cleared, at the last Load. RefreshView does nothing once
		/// the date has moved past it.
		/// </summary>
		private DateTime _Today;

		/// <summary>
		/// Holds only tiles of the day that was today when Load ran.
		/// </summary>
		private List<WeekItem> _DayList = new List<WeekItem>();

		private Dictionary<DayOfWeek, Label> _DayLabel = new Dictionary<DayOfWeek, Label>();
		private Dictionary<DayOfWeek, ContentView> _BackgndList = new Dictionary<DayOfWeek, ContentView>();

		/// <summary>
		/// The start-of-week date computed by Load; the Day property returns this value.
		/// </summary>
		private DateTime mWeek;
		private bool mLoaded = false;

		public bool RequestUnload = false;

		public MijnWeekView()
		{
			double x = 0;
			double y = 0;
			// The cast applies to the page width before the division, so the result is an integer
			// width. For example, 1000 / 7 gives 142.
			double width = (int)Preferences._DesktopPageWidth / 7;
			double height = Preferences._PopupMainTitleHeight;

			// Index 0 to 6 maps to Monday to Sunday through GetDayOfWeek. Headers sit at y = 0,
			// and each background runs from below the header to the main page height.
			for (int i = 0; i < 7; i++)
			{
				DayOfWeek lDOW = GetDayOfWeek(i);

				// Placeholder text showing the current date; Load overwrites it with the real day.
				_DayLabel[lDOW] = new Label()
				{
					Text = DateTime.Now.ToString("dddd\ndd MMMMM"),
					TextColor = RxColors.HEADER_TEXT_COLOR,
					BackgroundColor = RxColors.TABLE_COLOM2_COLOR,
					FontFamily = "DIN-Medium",
					FontSize = RxFonts.FontsizeM,
					HorizontalTextAlignment = TextAlignment.Center,
					VerticalTextAlignment = TextAlignment.Center
				};

				AbsoluteLayout.SetLayoutFlags(_DayLabel[lDOW], AbsoluteLayoutFlags.None);
				AbsoluteLayout.SetLayoutBounds(_DayLabel[lDOW], new Rectangle(x, y, width, height));

				ContentView lBackground = new ContentView()
				{
					BackgroundColor = (i % 2 == 0) ? _DayColumn1Color : _DayColumn2Color,
				};
				AbsoluteLayout.SetLayoutFlags(lBackground, AbsoluteLayoutFlags.None);
				AbsoluteLayout.SetLayoutBounds(lBackground, new Rectangle(x, base.Y + height, width, Preferences._DesktopPageMainHeight - height));

				_BackgndList[lDOW] = lBackground;

				x += width;
			}

			// Starts at the visible height below the headers; Load only ever grows it to the
			// tallest column.
			_AppointmentLayout = new AbsoluteLayout
			{
				WidthRequest = Preferences._DesktopPageWidth,
				HeightRequest = Preferences._DesktopPageMainHeight - height
			};

			_Appointments = new ExtendedScrollView
			{
				Content = _AppointmentLayout,
				BackgroundColor = Color.Transparent,
				Orientation = ScrollOrientation.Vertical,
				WidthRequest = Preferences._DesktopPageWidth,
				HeightRequest = Preferences._DesktopPageMainHeight - height
			};

			AbsoluteLayout.SetLayoutFlags(_Appointments, AbsoluteLayoutFlags.None);
			AbsoluteLayout.SetLayoutBounds(_Appointments, new Rectangle(0, y + height, Preferences._DesktopPageWidth, Preferences._DesktopPageMainHeight - height));

			// _Appointments is added last so the tiles draw above the column backgrounds.
			_MijnWeekView = new AbsoluteLayout()
			{
				WidthRequest = Preferences._DesktopPageWidth,
				HeightRequest = Preferences._DesktopPageMainHeight,
				Children =
				{
					_DayLabel[DayOfWeek.Monday],
					_DayLabel[DayOfWeek.Tuesday],
					_DayLabel[DayOfWeek.Wednesday],
					_DayLabel[DayOfWeek.Thursday],
					_DayLabel[DayOfWeek.Friday],
					_DayLabel[DayOfWeek.Saturday],
					_DayLabel[DayOfWeek.Sunday],

					_BackgndList[DayOfWeek.Monday],
					_BackgndList[DayOfWeek.Tuesday],
					_BackgndList[DayOfWeek.Wednesday],
					_BackgndList[DayOfWeek.Thursday],
					_BackgndList[DayOfWeek.Friday],
					_BackgndList[DayOfWeek.Saturday],
					_BackgndList[DayOfWeek.Sunday],

					_Appointments
				}
			};

			Content = _MijnWeekView;
		}

		public DateTime Day
		{
			get { return mWeek; }
		}

		public bool IsLoaded
		{
			get { return mLoaded; }
		}

		/// <summary>
		/// Returns at once when already loaded, so Unload must run before a different week can be
		/// shown.
		/// </summary>
		public void Load(DateTime pWeek)
		{
			if (mLoaded)
				return;

			mLoaded = true;

			mWeek = ModelData.GetStartOfWeekDate(pWeek);

			// Groups the many property and child changes below until BatchCommit.
			BatchBegin();

			DateTime _Today = ModelData.ClearTimeDate(System.DateTime.Now);
			this._Today = _Today;
			mWeekList = ModelData.GetWeekAppointments(mWeek);

			DateTime pDate = mWeek;

			// The scroll view is detached while children are added and is reattached after
			// BatchCommit.
			_Appointments.Content =  null;
			for (var dof = 0; dof < 7; dof++)
			{
				// Equality holds only when pDate carries no time part, because _Today has been
				// cleared of it.
				bool lToday = pDate == _Today;

				Color lColumnBkgColor = (lToday) ? _TodayColumnColor : ((dof % 2 == 0) ? _DayColumn1Color : _DayColumn2Color);

				DayOfWeek lDay = GetDayOfWeek(dof);

				_DayLabel[lDay].Text = pDate.ToString("dddd\ndd MMMMM");
				_DayLabel[lDay].TextColor = (lToday) ? _TodayTextColor : _DayTextColor;
				_DayLabel[lDay].BackgroundColor = (lToday) ? _TodayColor : _DayColor;
				_BackgndList[lDay].BackgroundColor = lColumnBkgColor;

				List<ModelAppointment> lList = mWeekList[lDay];
				DateTime now = System.DateTime.Now;
				double imageSize = ModelSettings.ScaleUniform(24);
				double lTimeHeight = ModelSettings.ScaleY(28);
				double x = (int)Preferences._DesktopPageWidth / 7;
				double dayheight = ModelSettings.ScaleY(100);

				// Column left edge. With x = 142, Wednesday (dof 2) starts at 284, and the tile
				// starts one padding further in.
				double offset = dof * x;
				double lTop = 0;
				double lY = 0;
				double lPadding = ModelSettings.ScaleY(Preferences._PaddingSmall / 2);

				double lX = offset + lPadding;
				double lWidth = x - 2 * lPadding;
				double lHeight = dayheight - (2 * lPadding);

				double lAddHeight = ModelSettings.ScaleY(60);
				double lNoAppsHeight = ModelSettings.ScaleY(100);
				// A past day, or a patient lacking either agenda right, gets no add tile.
				var lDayExpired = pDate < _Today || (AccountService.Instance.User.IsPatient && (!AccountService.Instance.User.RechtenAgenda || !AccountService.Instance.User.RechtenAgendaEdit));

				// Tiles stack downward. Each one starts at lTop, which advances by dayheight per
				// appointment. The drawn height is dayheight minus twice the padding, which leaves
				// a gap between tiles.
				foreach (ModelAppointment ap in lList)
				{
					// Judged against the time of this Load; RefreshView updates tiles that expire
					// later only for today.
					bool lExpired = ap.EndDate <= now;

					double FillColor = 1;
					double pwidth = lWidth;
					double pvcenter = lTop;

					// The label is right-aligned and narrowed by the image size plus padding,
					// leaving room for the check image on the left.
					Label lTime = new Label()
					{
						TranslationX = -(2 * lPadding),
						TranslationY = (2 * lPadding),
						Text = ap.StartDate.ToString("HH:mmu"),
						TextColor = RxColors.GrayScale(RxColors.HEADER_TEXT_COLOR, lExpired),
						FontFamily = "DIN-Medium",
						FontSize = RxFonts.FontsizeM,
						HorizontalTextAlignment = TextAlignment.End,
						VerticalTextAlignment = TextAlignment.Start,
						LineBreakMode = LineBreakMode.WordWrap,
						WidthRequest = pwidth - imageSize - (4 * lPadding),
						HeightRequest = lTimeHeight
					};

					ContentView lAgendaView = new ContentView()
					{
						Opacity = FillColor,
						BackgroundColor = RxColors.GrayScale(ModelData.ConvertToDefaultColor(ap.Type), lExpired),
						WidthRequest = lWidth,
						HeightRequest = dayheight,
						Content = lTime
					};
					// Editing opens only for an appointment that has not expired, when the user is
					// not a patient or holds both agenda rights. A short pulse animation plays,
					// then a loading dialog is shown before navigation.
					lAgendaView.GestureRecognizers.Add(new TapGestureRecognizer()
					{
						Command = new Command(async o =>
						{
							ScreensaverPage.Touch();

							if (!lExpired && (!AccountService.Instance.User.IsPatient || (AccountService.Instance.User.RechtenAgenda && AccountService.Instance.User.RechtenAgendaEdit)))
							{
								await lAgendaView.ScaleTo(0.95, 50, Easing.CubicOut);
								await lAgendaView.ScaleTo(1.00, 50, Easing.CubicIn);

								UserDialogs.Instance.ShowLoading("");
								await Task.Delay(100);

								await Navigation.PushAsync(new AddAgendaPage(ap.StartDate) { Appointment = ap });
							}
						})
					});

					double lConfirmedSize = ModelSettings.ScaleUniform(18);
					// Created for every appointment and kept in WeekItem even when it is not added
					// to the layout, so RefreshView can show it later.
					Image lFoto = new Image
					{
						HorizontalOptions = LayoutOptions.Start,
						VerticalOptions = LayoutOptions.Start,
						WidthRequest = lConfirmedSize,
						HeightRequest = lConfirmedSize,
						IsVisible = ap.IsConfirmed,
						Source = ap.IsConfirmed ? RxImageSource.FromFile("iccheck") : RxImageSource.FromFile("icuncheck")
					};

					AbsoluteLayout.SetLayoutFlags(lAgendaView, AbsoluteLayoutFlags.None);
					AbsoluteLayout.SetLayoutBounds(lAgendaView, new Rectangle(lX, pvcenter, pwidth, lHeight));

					AbsoluteLayout.SetLayoutFlags(lFoto, AbsoluteLayoutFlags.None);
					// lY still equals the tile's top here, so the image sits at the tile's
					// top-left corner, inset by the padding.
					AbsoluteLayout.SetLayoutBounds(lFoto, new Rectangle(lX + Preferences._PaddingSmall, lY + Preferences._PaddingSmall, lConfirmedSize, lConfirmedSize));

					Label lTitle = new Label
					{
						Text = ap.DisplayTitle,
						TextColor = RxColors.GrayScale(RxColors.DESKTOP_TEXT_COLOR, lExpired),
						BackgroundColor = RxColors.GrayScale(RxColors.WEEKDAY_ITEMBKG_COLOR, lExpired),
						FontFamily = "DIN-Regular",
						FontSize = RxFonts.FontsizeM,
						HorizontalTextAlignment = TextAlignment.Center,
						VerticalTextAlignment = TextAlignment.Center,
						LineBreakMode = LineBreakMode.WordWrap,
						InputTransparent = true
					};

					AbsoluteLayout.SetLayoutFlags(lTitle, AbsoluteLayoutFlags.None);
					// The title fills the tile below the time row, inset by 2 units on each side.
					AbsoluteLayout.SetLayoutBounds(lTitle, new Rectangle(lX + 2, lY + lTimeHeight, lWidth - 4, lHeight - lTimeHeight - 2));

					_AppointmentLayout.Children.Add(lAgendaView);
					if (ap.IsConfirmed)
						_AppointmentLayout.Children.Add(lFoto);
					_AppointmentLayout.Children.Add(lTitle);

					if (lToday)
					{
						// Alleen views later uitschakelen wanneer ze vandaag zijn
						_DayList.Add(new WeekItem(ap, lAgendaView, lTitle, lTime, lFoto));
					}

					// lY and lTop move to the slot below the tile just placed.
					lY += dayheight;
					lTop = lY;
					Task.Delay(100);
				}

				// The add tile goes below the day's last appointment. CommandParameter carries
				// that column's date, which the command casts back to open a new appointment.
				if (!lDayExpired)
				{
					ContentView lAdd = new ContentView()
					{
						BackgroundColor = RxColors.TABLE_ROW0_COLOR,
						Content = new Image
						{
							WidthRequest = lAddHeight,
							HeightRequest = lAddHeight,
							Source = RxImageSource.FromFile("icAdd.png"),
							HorizontalOptions = LayoutOptions.Center,
							VerticalOptions = LayoutOptions.Center
						}
					};

					lAdd.GestureRecognizers.Add(new TapGestureRecognizer()
					{
						Command = new Command(async o =>
						{
							await lAdd.ScaleTo(0.95, 50, Easing.CubicOut);
							await lAdd.ScaleTo(1.00, 50, Easing.CubicIn);

							ScreensaverPage.Touch();

							UserDialogs.Instance.ShowLoading("");
							await Task.Delay(100);

							await Navigation.PushAsync(new AddAgendaPage((DateTime)o));
						}),
						CommandParameter = pDate
					});

					AbsoluteLayout.SetLayoutFlags(lAdd, AbsoluteLayoutFlags.None);
					AbsoluteLayout.SetLayoutBounds(lAdd, new Rectangle(lX, lY, lWidth, lNoAppsHeight));

					_AppointmentLayout.Children.Add(lAdd);

					lY += dayheight;
				}

				// lY restarts at 0 for each day, so the layout ends as tall as the longest column.
				// For example, three appointments plus an add tile reach 4 × dayheight.
				_AppointmentLayout.HeightRequest = Math.Max(_AppointmentLayout.HeightRequest, lY);

				pDate = pDate.AddDays(1);
				Task.Delay(100);
			}

			BatchCommit();

			if (_Appointments != null) {
				_Appointments.Content = _AppointmentLayout;
			}
		}

		/// <summary>
		/// Resets RequestUnload even when nothing is loaded. Afterwards the headers are blank, the
		/// tiles are gone and Load may run again.
		/// </summary>
		public void Unload()
		{
			RequestUnload = false;
			if (!mLoaded)
				return;

			foreach (var item in _DayLabel)
			{
				item.Value.Text = string.Empty;
			}

			_AppointmentLayout.Children.Clear();
			_Appointments.Content =  null;
			mWeekList = null;

			mLoaded = false;
		}

		/// <summary>
		/// Runs only while loaded and while the date still equals _Today. It greys each of today's
		/// tiles whose EndDate is earlier than now and applies the change once per tile. The
		/// confirmation image is shown when it was hidden and the appointment reports IsExpired,
		/// and it is hidden when the appointment does not report IsExpired.
		/// </summary>
		public void RefreshView()
		{
			if (mLoaded)
			{
				DateTime now = System.DateTime.Now;
				DateTime lDateNow = ModelData.ClearTimeDate(now);
				if (_Today != lDateNow)
					return;

				foreach (WeekItem calendar in _DayList)
				{
					if (!calendar.Expired && calendar.Appointment.EndDate < now)
					{
						calendar.Expired = true;
						calendar.View.BackgroundColor = RxColors.GrayScale(ModelData.ConvertToDefaultColor(calendar.Appointment.Type), true);
						calendar.Time.TextColor = RxColors.GrayScale(RxColors.HEADER_TEXT_COLOR, true);

						calendar.Title.TextColor = RxColors.GrayScale(RxColors.DESKTOP_TEXT_COLOR, true);
						calendar.Title.BackgroundColor = RxColors.GrayScale(RxColors.WEEKDAY_ITEMBKG_COLOR, true);
						if (calendar.Confirmed != null)
						{
							if (calendar.Confirmed.IsVisible == false && calendar.Appointment.IsExpired)
							{
								calendar.Confirmed.IsVisible = true;
								calendar.Confirmed.Source = calendar.Appointment.IsConfirmed ? RxImageSource.FromFile("iccheck") : RxImageSource.FromFile("icuncheck");
							}
							else if (!calendar.Appointment.IsExpired)
							{
								calendar.Confirmed.IsVisible = false;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Maps a column index to a weekday with Monday first: 0 gives Monday and 6 gives Sunday.
		/// Any other index falls back to Monday.
		/// </summary>
		DayOfWeek GetDayOfWeek(int pIndex)
		{
			switch (pIndex)
			{
				case 0: return DayOfWeek.Monday;
				case 1: return DayOfWeek.Tuesday;
				case 2: return DayOfWeek.Wednesday;
				case 3: return DayOfWeek.Thursday;
				case 4: return DayOfWeek.Friday;
				case 5: return DayOfWeek.Saturday;
				case 6: return DayOfWeek.Sunday;
				default: return DayOfWeek.Monday;
			}
		}
	}
}
