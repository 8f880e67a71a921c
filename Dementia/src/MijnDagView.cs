/*
 * Shows one day's appointments as a title header above a scrolling grid. The first appointment
 * still shown gets a large main view, each later one a compact row, and dates from today on end
 * with an add tile. Load builds the grid once and sets mLoaded; Unload clears it so Load can run
 * again. RefreshView checks the current time against the first two views it kept and reloads the
 * same day when the large slot should move on. Tapping an entry or the add tile opens
 * AddAgendaPage, but only after the current user's agenda rights are checked.
 */
using Acr.UserDialogs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
namespace Dementia
{
    public class MijnDagView : ContentView
    {
        /// <summary>
        /// With this at zero, now.AddMilliseconds(TIME_OVERLAP) is exactly now, so the next
        /// appointment counts as started from its StartDate on.
        /// </summary>
        private const int TIME_OVERLAP = 0;
        private DateTime mToday;
        /// <summary>
        /// Filled by Load from ModelData.GetAppointments; the loop treats the entry at index + 1 as
        /// the next appointment in the overlap check.
        /// </summary>
        private List<ModelAppointment> mAppointmentList;
        /// <summary>
        /// Add tile; its 80-unit height matches the row Load adds for it after the last
        /// appointment.
        /// </summary>
        private ContentView mAddAppointment = new ContentView
        {
            BackgroundColor = RxColors.TABLE_ROW0_COLOR,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.StartAndExpand,
            HeightRequest = ModelSettings.ScaleY(80),
            Content = new Image
            {
                WidthRequest = ModelSettings.ScaleUniform(60),
                HeightRequest = ModelSettings.ScaleUniform(60),
                Source = RxImageSource.FromFile("icAdd.png"),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            }
        };
        /// <summary>
        /// Its starting rows are replaced in Load: one 137-unit row for the main view, then one
        /// 75-unit row per compact entry.
        /// </summary>
        private Grid mAgendapunten = new Grid
        {
            ColumnSpacing = 0,
            RowSpacing = Preferences._Padding,
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Start,
            RowDefinitions = new RowDefinitionCollection
            {
                new RowDefinition{ Height = new GridLength(ModelSettings.ScaleY(137), GridUnitType.Star) }
            },
            ColumnDefinitions = new ColumnDefinitionCollection
            {
                new ColumnDefinition{ Width = new GridLength(100,GridUnitType.Star) },
            }
        };
        private Label _Title = new Label
       {
           BackgroundColor = RxColors.HEADER_BKG_COLOR,
           Text = String.Empty,
           TextColor = RxColors.HEADER_TEXT_COLOR,
           FontFamily = "DIN-Regular",
           FontSize = RxFonts.FontsizeL,
           WidthRequest = Preferences._DesktopPageWidth,
           VerticalTextAlignment = TextAlignment.Center,
           HorizontalTextAlignment = TextAlignment.Center,
           HorizontalOptions = LayoutOptions.FillAndExpand,
           VerticalOptions = LayoutOptions.FillAndExpand
       };

        public MijnDagView()
        {
            // Control's constructor
            mAddAppointment.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(async (o) =>
                {
                    // Every tap reports activity to ScreensaverPage before the rights check.
                    ScreensaverPage.Touch();
                    // Rights are read again at tap time: a carer is always allowed, a patient only
                    // with both agenda rights; when refused, the tile is hidden and nothing opens.
                    bool allowed = AccountService.Instance.User.IsMantelzorger ||
                        (AccountService.Instance.User.IsPatient && AccountService.Instance.User.RechtenAgenda && AccountService.Instance.User.RechtenAgendaEdit);
                    mAddAppointment.IsVisible = allowed;
                    if (!allowed)
                        return;
                    // Short press animation: 50 ms shrink to 95% then 50 ms back to full size,
                    // before the loading indicator and page push.
                    await mAddAppointment.ScaleTo(0.95, 50, Easing.CubicOut);
                    await mAddAppointment.ScaleTo(1, 50, Easing.CubicIn);
                    UserDialogs.Instance.ShowLoading();
                    await Task.Delay(100);
                    await Navigation.PushAsync(new AddAgendaPage(mToday));
                })
            });
            // Before any Load, only a patient with both rights sees the tile; Load later applies
            // the wider rule that also admits carers.
            mAddAppointment.IsVisible = AccountService.Instance.User.IsPatient && AccountService.Instance.User.RechtenAgenda && AccountService.Instance.User.RechtenAgendaEdit;
            XLabs.Forms.Controls.ExtendedScrollView myScroll;
            Grid LMain;

            mLoaded = false;
            // The scroll view has a fixed height of ScaleY(460), so the grid scrolls inside it
            // once its rows grow taller.
            myScroll = new XLabs.Forms.Controls.ExtendedScrollView
            {
                Content = mAgendapunten,
                Orientation = ScrollOrientation.Vertical,
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                WidthRequest = Preferences._DesktopPageWidth,
                HeightRequest = ModelSettings.ScaleY(460),
            };

            // Row 0 holds the title at a fixed LabelSizeL height; row 1 sizes itself to the scroll
            // view.
            LMain = new Grid //Intialize our container
            {
                //Set the row and column spacing
                ColumnSpacing = 0,
                RowSpacing = 0,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Start,
                BackgroundColor = RxColors.DESKTOP_WINDOW2_COLOR,
                RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition { Height = new GridLength(RxFonts.LabelSizeL, GridUnitType.Absolute) },
                    new RowDefinition { Height = GridLength.Auto },
                 },
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition { Width = new GridLength(100, GridUnitType.Star) },                    
                }
            };

            LMain.Children.Add(this._Title, 0, 0);
            LMain.Children.Add(myScroll, 0, 1);
            this.Content = LMain;
        }

        public bool IsLoaded { get { return mLoaded; } }
        public DateTime Day { get { return mToday; } }
        private bool mLoaded;

        public void Load(DateTime pToday)
        {
            // Load runs only once per loaded state and only when signed in; to show another day or
            // rebuild, call Unload first.
            if (mLoaded || !AccountService.Instance._IsSignedIn)
                return;
            mLoaded = true;
            mToday = pToday;
            Console.WriteLine("Load today +" + pToday.ToString("D"));
            // The whole rebuild sits between BatchBegin and the BatchCommit at the end, and the
            // grid has its own nested batch.
            this.BatchBegin();
            mAppointmentList = ModelData.GetAppointments(mToday);

            mAgendapunten.RowDefinitions.Clear();
            mAgendapunten.RowDefinitions.Add(new RowDefinition
            {
                Height = new GridLength(ModelSettings.ScaleY(137), GridUnitType.Absolute)
            });

            if (_Title != null)
            {
                // Name shown: the selected patient's, else the user's own if the user is a
                // patient, else empty.
                string user = AccountService.Instance.Patient != null ? AccountService.Instance.Patient.FullName :
                    (AccountService.Instance.User.IsPatient ? AccountService.Instance.User.FullName : string.Empty);
                // Carers get a title with the name and the long date in ModelData.Culture;
                // everyone else gets the date only.
                _Title.Text = AccountService.Instance.User.IsMantelzorger ?
                     string.Format(Strings.AppointmentOfUser, user, pToday.ToString("D", ModelData.Culture)) :
                     string.Format(Strings.MyAppointments, pToday.ToString("D", ModelData.Culture));
            }

            DateTime now = DateTime.Now;
            DateTime today = ModelData.ClearTimeDate(now);
            // i counts items actually placed, separate from index, so skipped appointments leave
            // no empty grid rows; i is also the grid row.
            int i = 0;
            mAgendapunten.BatchBegin();
            for (int index = 0; index < mAppointmentList.Count; index++)
            {
                ModelAppointment appointment = mAppointmentList[index];
                ModelAppointment appointmentNext = index < mAppointmentList.Count - 1 ? mAppointmentList[index + 1] : null;
                bool overlap = false;             
                bool past = appointment.EndDate <= now;
                // A not-yet-ended appointment whose next entry has already started is dropped so
                // the started one takes its place.
                if (appointment != null && appointmentNext != null && appointmentNext.StartDate < now.AddMilliseconds(TIME_OVERLAP) && !past)
                    overlap = true;

                TimeSpan nu = now.TimeOfDay;
                TimeSpan endTime = appointment.EndDate.TimeOfDay;
                // Skips appointments that ended earlier today, plus overlaps. Example at 14:00:
                // today's 10:00–11:00 entry is skipped, but the same entry on a past date stays,
                // marked past; a 13:00–15:00 entry followed by one at 13:30 is skipped as an
                // overlap.
                if ((past && endTime < nu && today == ModelData.ClearTimeDate(appointment.StartDate)) || overlap)
                    continue;
                ContentView relatie;
                // The first placed appointment fills row 0 with the large main view.
                if (i <= 0)
                {
                    var relatieMainPage = new MijnDagAgendaMainView(appointment, appointment.IsExpired, false, false);
                    relatieMainPage.Command = new Command(async (o) =>
                    {
                        // CommandParameter is set below to the view itself, so this cast yields
                        // the view whose Appointment is edited.
                        var view = o as MijnDagAgendaMainView;
                        if (view == null)
                            return;
                        ScreensaverPage.Touch();

                        // Patients lacking either agenda right cannot open the edit page; carers
                        // and other users pass.
                        if (AccountService.Instance.User.IsPatient && 
                            (!AccountService.Instance.User.RechtenAgenda  || !AccountService.Instance.User.RechtenAgendaEdit))
                            return;

                        UserDialogs.Instance.ShowLoading();
                        await Task.Delay(100);
                        await Navigation.PushAsync(new AddAgendaPage(appointment.StartDate) { Appointment = view.Appointment });
                    });

                    relatieMainPage.CommandParameter = relatieMainPage;
                    relatie = relatieMainPage;
                    // Kept for RefreshView, which watches when this appointment ends.
                    if (_FirstAppointment == null)
                    {
                        _FirstAppointment = relatieMainPage;
                    }
                }
                else
                {
                    // Each compact entry first adds its own 75-unit row so the row index i exists
                    // before the child is placed there.
                    mAgendapunten.RowDefinitions.Add(new RowDefinition
                    {
                        Height = new GridLength(ModelSettings.ScaleY(75), GridUnitType.Absolute)
                    });
                    var relatieMainPage = new MijnDagAgendaView(appointment, past, false)
                    {
                        BackgroundColor = (i % 2 == 0) ? RxColors.TABLE_ROW0_COLOR : RxColors.TABLE_ROW0_COLOR,
                        Command = new Command(async (o) =>
                        {
                            ScreensaverPage.Touch();
                            if (AccountService.Instance.User.IsPatient && 
                                (!AccountService.Instance.User.RechtenAgenda || !AccountService.Instance.User.RechtenAgendaEdit))
                                return;
                            UserDialogs.Instance.ShowLoading();
                            await Task.Delay(100);
                            await Navigation.PushAsync(new AddAgendaPage(appointment.StartDate) { Appointment = appointment });
                        }),
                    };
                    relatie = relatieMainPage;
                    // Only the first compact entry is kept; RefreshView reloads when it starts.
                    if (_SecondAppointment == null)
                    {
                        _SecondAppointment = relatieMainPage;
                    }
                }
                mAgendapunten.Children.Add(relatie, 0, i);
                i++;
            }
            mAgendapunten.BatchCommit();
            // Past days get no add tile; for today or later it goes in row i, directly after the
            // last placed appointment.
            if (ModelData.ClearTimeDate(mToday) >= ModelData.ClearTimeDate(now) && mAddAppointment != null)
            {
                mAgendapunten.RowDefinitions.Add(new RowDefinition
                {
                    Height = new GridLength(ModelSettings.ScaleY(80), GridUnitType.Absolute)
                });
                mAgendapunten.Children.Add(mAddAppointment, 0, i);
                mAddAppointment.IsVisible = AccountService.Instance.User.IsMantelzorger || (AccountService.Instance.User.IsPatient && AccountService.Instance.User.RechtenAgenda && AccountService.Instance.User.RechtenAgendaEdit);
            }
            this.BatchCommit();
            // The logged count is grid rows, including the main-view row and any add-tile row, not
            // just appointments.
            Console.WriteLine("Load completed nr items: " + mAgendapunten.RowDefinitions.Count);
        }

        public bool RequestUnload;
        private MijnDagAgendaMainView _FirstAppointment;
        private MijnDagAgendaView _SecondAppointment;

        /// <summary>
        /// Clears grid children and rows and drops the kept views; mToday stays, so Load(mToday)
        /// rebuilds the same day.
        /// </summary>
        public void Unload()
        {
            // The flag is reset even when nothing is loaded, before the early return.
            RequestUnload = false;
            if (!mLoaded)
                return;

            this.mAgendapunten.Children.Clear();
            this.mAgendapunten.RowDefinitions.Clear();
            _FirstAppointment = null;
            _SecondAppointment = null;
            mLoaded = false;
        }

        public void RefreshView()
        {
            // Does nothing until Load has run.
            if (mLoaded)
            {
                DateTime now = DateTime.Now;
                if (_FirstAppointment != null)
                {
                    if (_SecondAppointment != null)
                    {
                        if (_FirstAppointment.Appointment != null && _SecondAppointment.Appointment != null)
                        {
                            // With a main view and a row, the day is rebuilt once the main
                            // appointment has ended or once the second has started, so the
                            // large slot moves forward.
                            if ((_FirstAppointment.Appointment.EndDate < now) || (_SecondAppointment.Appointment.StartDate < now.AddMilliseconds(TIME_OVERLAP)))
                            {
                                // Unload must come first, since Load returns at once while mLoaded
                                // is still true.
                                Unload();
                                Load(mToday);
                            }
                        }
                    }
                    else
                    {
                        // With only a main view and no compact row, the day is rebuilt once that
                        // appointment has ended.
                        if (_FirstAppointment.Appointment != null && _FirstAppointment.Appointment.EndDate < now)
                        {
                            Unload();
                            Load(mToday);
                        }
                    }
                }
            }
        }

    }
}
