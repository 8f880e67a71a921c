/*
 * Shows one day per page in a horizontally scrolling strip whose page index counts days from the
 * start of the week of the first app date. Only three MijnDagView slots exist, and they are
 * rotated between the previous, current and next day as the user pages. GotoPage reassigns slot
 * roles and flags stale slots with RequestUnload. OnScrollEnded then unloads the flagged slots and
 * loads one missing slot per call, in the order current, next, previous. SelectDay, appointment
 * changes and the Appear/Disappear pair drive this cycle, and a shared timer refreshes today's
 * page.
 */
using System;
using Acr.UserDialogs;
using Xamarin.Forms;
using Rectangle = Xamarin.Forms.Rectangle;

namespace Dementia
{
    public class RxDagCarousel : RxCarouselView
    {
        /// <summary>
        /// A page move of at most this many days keeps the loaded slots and only rotates their
        /// roles; a longer jump flags all three for reload.
        /// </summary>
        private const int BUFFERLEN_ITEMS = 1;
        private const int MAX_CACHE = 3;
        /// <summary>
        /// The three reusable day views; the three role indexes below always hold a permutation of
        /// 0, 1 and 2.
        /// </summary>
        private MijnDagView[] _Cache = new MijnDagView[MAX_CACHE];
        private int _PreviousIndex;
        private int _CurrentIndex = 1;
        private int _NextIndex = 2;
        private AbsoluteLayout _Pages;
        /// <summary>
        /// Replaced in the constructor by the start of that week, and used as page index zero by
        /// GetPageIndex and GetPageDate.
        /// </summary>
        private DateTime mStartDay = ModelData.FirstAppDate;
        /// <summary>
        /// Last page reached through GotoPage, or -1, which makes the next Appear select today.
        /// </summary>
        private int _LastSelectedIndex;
        private bool _TimerEnabled;
        /// <summary>
        /// Minimum number of minutes between two timer-driven refreshes.
        /// </summary>
        private int MAX_REFRESHVIEW_RATE = 1;
        private DateTime _LastOnTimerTick = DateTime.Now;
        /// <summary>
        /// Pending WidthRequest for _Pages, or -1 when none; it is applied only at the next
        /// OnScrollEnded.
        /// </summary>
        private int _ExtendRequest = -1;

        public RxDagCarousel()
            : base()
        {
            this._ShowLoading = true;
            // Kept hidden until Appear, so OnPageChanged ignores page changes before then.
            this.IsVisible = false;

            this._Pages = new AbsoluteLayout
            {
                Padding = new Thickness(0.0),
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Start
            };

            // All slots are added to the layout once and reused; they are only repositioned by
            // SetIndexPage.
            for (int lIndx = 0; lIndx < MAX_CACHE; ++lIndx)
            {
                this._Cache[lIndx] = new MijnDagView();
                this._Pages.Children.Add(this._Cache[lIndx]);
            }

            this.Content = this._Pages;
            this.mStartDay = ModelData.GetStartOfWeekDate(ModelData.FirstAppDate);
            this._LastSelectedIndex = -1;

            // Fires on any appointment change, not only additions; see OnAppointmentAdded.
            AgendaService.Instance.AppointmentChanged += OnAppointmentAdded;
        }


        public DateTime StartDay
        {
            get { return this.mStartDay; }
        }

        public bool IsActive
        {
            get { return (this._Pages != null); }
        }


        public void Appear()
        {
            RxStats.LogPage("MijnDag");
            this.IsVisible = true;

            if (!Preferences._IOS)
            {
                // Outside iOS the view width is the desktop page width scaled down by device
                // density.
                ViewWidth = (int)(Preferences._DesktopPageWidth / ModelSettings.DeviceDensity);
            }

            Device.BeginInvokeOnMainThread(() =>
            {
                // On first show, or after Clear, HardClear or a hidden appointment change, jump to
                // today; otherwise restore the last page and rerun the scroll-end loading.
                if (this._LastSelectedIndex < 0)
                {
                    DateTime lStartDate = ModelData.ClearTimeDate(DateTime.Now);
                    this.SelectDay(lStartDate);
                }
                else
                {
                    this.SelectedIndex = this._LastSelectedIndex;
                    this.EndOfScroll();
                }

                // The flag stops a second Appear from subscribing the timer handler twice;
                // Disappear clears it.
                if (!this._TimerEnabled)
                {
                    this._TimerEnabled = true;
                    this._LastOnTimerTick = DateTime.Now;
                    App.Instance.AppTimer += OnTimerTick;
                }
            });
        }

        public void Disappear()
        {
            if (this._TimerEnabled)
            {
                this._TimerEnabled = false;
                App.Instance.AppTimer -= OnTimerTick;
            }
        }

        private void OnTimerTick(object sender, EventArgs pArgs)
        {
            // Throttles to one refresh per MAX_REFRESHVIEW_RATE minutes, and skips ticks while no
            // account is signed in.
            if (((DateTime.Now - this._LastOnTimerTick).TotalMinutes < this.MAX_REFRESHVIEW_RATE)
                || (AccountService.Instance.Account == null) /* queue message after logoff */)
                return;

            this._LastOnTimerTick = DateTime.Now;
            Console.WriteLine("MIJN DAG REFRESH TICK " + _LastOnTimerTick.ToString("D"));

            foreach (var lView in this._Cache)
            {
                // Only a loaded, current slot showing today's date is refreshed; other days are
                // left as loaded.
                if (!lView.RequestUnload && lView.IsLoaded && (lView.Day == ModelData.ClearTimeDate(this._LastOnTimerTick)))
                {
                    lView.RefreshView();
                }
            }
        }


        /// <summary>
        /// Flags every slot so it is unloaded lazily at the next scroll end, while HardClear below
        /// unloads them at once.
        /// </summary>
        public void Clear()
        {
            this._LastSelectedIndex = -1;
            foreach (var lView in this._Cache)
            {
                lView.RequestUnload = true;
            }
        }
        public void HardClear()
        {
            this._LastSelectedIndex = -1;
            foreach (var lView in this._Cache)
            {
                lView.Unload();
            }
        }

        public void SelectDay(DateTime pDay)
        {
            int lSelectIndex = -1;

            if (this._Pages != null)
            {
                DateTime lStartDate = ModelData.ClearTimeDate(pDay);
                // If the current slot already shows this day and is not flagged, nothing is
                // reloaded.
                if (this._Cache[this._CurrentIndex].IsLoaded &&
                    !this._Cache[this._CurrentIndex].RequestUnload &&
                    (this._Cache[this._CurrentIndex].Day == lStartDate))
                {
                    // no change
                }
                else
                {
                    // Example: a day nine days after StartDay gives index 9, so the layout is
                    // asked to be 11 pages wide.
                    ExtendRangeTo(GetPageIndex(lStartDate));

                    foreach (var lView in this._Cache)
                    {
                        lView.RequestUnload = true;
                    }

                    lSelectIndex = GetPageIndex(lStartDate);
                    // Outside iOS, setting SelectedIndex is followed by an explicit OnPageChanged;
                    // when the index is unchanged OnPageChanged is called directly, so GotoPage
                    // runs either way.
                    if (this.SelectedIndex != lSelectIndex)
                    {
                        this.SelectedIndex = lSelectIndex;
                        if (!Preferences._IOS)
                        {
                            this.OnPageChanged(this.SelectedIndex);
                        }
                    }
                    else
                        this.OnPageChanged(this.SelectedIndex);

                    // EndOfScroll is called directly because no user scroll happened.
                    this.EndOfScroll();
                }
            }
        }


        public void ExtendRangeTo(int pRange)
        {
            this._ExtendRequest = -1;
            // Page n spans n to n+1 widths and the next page needs one more, so n+2 widths must
            // fit; a layout that is already wide enough leaves no request.
            int lRange = pRange + 2;
            if (this._Pages.WidthRequest < (int)(lRange * Preferences.AgendaPageWidth))
            {
                // calculate one extra page
                this._ExtendRequest = (int)(lRange * Preferences.AgendaPageWidth);
            }
        }
        

        private void OnAppointmentAdded(object pSender, EventArgs pArgs)
        {
            // With an Appointment as sender the carousel jumps to that appointment's day; any
            // other sender reloads the last selected day.
            Appointment lAppnt = pSender as Appointment;
            if (lAppnt != null)
            {
                foreach (var lView in this._Cache)
                {
                    lView.RequestUnload = true;
                }

                if (this.IsVisible)
                    this.SelectDay(ModelData.ClearTimeDate(lAppnt.TimeStart));
                else
                    this._LastSelectedIndex = -1;
            }
            else
            {
                foreach (var lView in this._Cache)
                {
                    lView.RequestUnload = true;
                }

                if (this.IsVisible)
                    this.SelectDay(ModelData.ClearTimeDate(this.GetDateFromIndex(this._LastSelectedIndex)));
                else
                    this._LastSelectedIndex = -1;
            }
        }



        protected override void OnPageChanged(int pPageIndex)
        {
            // Negative indexes come from dates before StartDay and are ignored.
            if (pPageIndex < 0)
                return;

            if (this.IsVisible)
                GotoPage(pPageIndex);
        }

        protected override void OnScrollEnded(int pPageIndex)
        {
            // total scroll ended
            this._Pages.BatchBegin();
            // The width extension is deferred to here so the layout grows inside the same batch as
            // the slot moves.
            if (this._ExtendRequest > 0)
                this._Pages.WidthRequest = this._ExtendRequest;
            if (this._Cache[this._PreviousIndex].RequestUnload)
                this._Cache[this._PreviousIndex].Unload();
            if (this._Cache[this._NextIndex].RequestUnload)
                this._Cache[this._NextIndex].Unload();
            if (this._Cache[this._CurrentIndex].RequestUnload)
                this._Cache[this._CurrentIndex].Unload();

            // Each call loads at most one slot and returns, so filling all three takes repeated
            // scroll-end calls; the current day comes first so it is shown soonest.
            if (!this._Cache[this._CurrentIndex].IsLoaded)
            {
                if (!__Sema_loading_today)
                {
                    // The flag stays set during Load, so a nested call made while loading skips
                    // this load.
                    __Sema_loading_today = true;

                    this.SetIndexPage(pPageIndex, this._Cache[this._CurrentIndex]);
                    this._Cache[this._CurrentIndex].Load(this.GetPageDate(pPageIndex));

                    __Sema_loading_today = false;
                }
                this._Pages.BatchCommit();
                // Every exit hides the loading dialog that GotoPage may have shown.
                UserDialogs.Instance.HideLoading();
                return;
            }

            if (!this._Cache[this._NextIndex].IsLoaded)
            {
                if (!__Sema_loading_tomorrow)
                {
                    __Sema_loading_tomorrow = true;

                    SetIndexPage(pPageIndex + 1, this._Cache[this._NextIndex]);
                    this._Cache[this._NextIndex].Load(this.GetPageDate(pPageIndex + 1));

                    __Sema_loading_tomorrow = false;
                }
                this._Pages.BatchCommit();
                UserDialogs.Instance.HideLoading();
                return;
            }

            if (!this._Cache[this._PreviousIndex].IsLoaded)
            {
                // Page zero has no previous day, so that slot stays unloaded there.
                if (pPageIndex > 0)
                {
                    if (!__Sema_loading_yesterday)
                    {
                        __Sema_loading_yesterday = true;

                        this.SetIndexPage(pPageIndex - 1, this._Cache[this._PreviousIndex]);
                        this._Cache[this._PreviousIndex].Load(this.GetPageDate(pPageIndex - 1));

                        __Sema_loading_yesterday = false;
                    }
                }
            }

            this._Pages.BatchCommit();
            UserDialogs.Instance.HideLoading();
        }




        public void GotoPage(int pPageIndex)
        {
            this._Pages.BatchBegin();

            this.ExtendRangeTo(pPageIndex);
            
            if (this._Cache[this._CurrentIndex].IsLoaded)
            {
                // Position of the current slot's day relative to the requested page decides
                // between a role rotation and a full reload.
                int lCurrDayIndx = this.GetPageIndex(this._Cache[this._CurrentIndex].Day);
                if ((pPageIndex > lCurrDayIndx + BUFFERLEN_ITEMS) || (pPageIndex < lCurrDayIndx - BUFFERLEN_ITEMS))
                {
                    foreach (var lView in this._Cache)
                    {
                        lView.RequestUnload = true;
                    }
                }
                else
                {
                    // Moving back one day: the old previous slot becomes current and the old
                    // current becomes next. The old next, two days ahead, is now previous and is
                    // flagged so it reloads with the new previous day.
                    if (pPageIndex == lCurrDayIndx - BUFFERLEN_ITEMS)
                    {
                        // previous
                        int lTmp = this._CurrentIndex;
                        this._CurrentIndex = this._PreviousIndex;
                        this._PreviousIndex = this._NextIndex;
                        this._NextIndex = lTmp;
                        this._Cache[this._PreviousIndex].RequestUnload = true;
                    }

                    // Moving forward one day: with roles previous 0, current 1, next 2, they
                    // become previous 1, current 2, next 0, and slot 0, two days behind, is
                    // flagged to reload as the new next day.
                    if (pPageIndex == lCurrDayIndx + BUFFERLEN_ITEMS)
                    {
                        // next
                        int lTmp = this._CurrentIndex;
                        this._CurrentIndex = this._NextIndex;
                        this._NextIndex = this._PreviousIndex;
                        this._PreviousIndex = lTmp;
                        this._Cache[this._NextIndex].RequestUnload = true;
                    }
                }
            }

            // A flagged current slot means a load is coming at scroll end, so the loading dialog
            // is shown until OnScrollEnded hides it.
            if (this._Cache[this._CurrentIndex].RequestUnload && this.IsVisible)
            {
                UserDialogs.Instance.ShowLoading(string.Empty, null);
            }

            this._LastSelectedIndex = pPageIndex;
            this._Pages.BatchCommit();
        }

        private DateTime GetPageDate(int pIndex)
        {
            return this.mStartDay.AddDays(pIndex);
        }

        private int GetPageIndex(DateTime pDate)
        {
            // TimeSpan.Days drops the fraction, so a time later on the same day still maps to that
            // day's index; dates before StartDay give negative indexes.
            return (pDate - this.mStartDay).Days;
        }

        private DateTime GetDateFromIndex(int pIndex)
        {
            if (pIndex < 0)
                return ModelData.ClearTimeDate(DateTime.Now);

            return this.mStartDay.AddDays(pIndex);
        }

        private void SetIndexPage(int pIndex, MijnDagView pView)
        {
            if (pView != null)
            {
                AbsoluteLayout.SetLayoutFlags(pView, AbsoluteLayoutFlags.None);
                // Pages sit side by side at x = index times AgendaPageWidth, so page 9 starts nine
                // page widths from the left.
                AbsoluteLayout.SetLayoutBounds(pView, new Rectangle((int)(pIndex * Preferences.AgendaPageWidth), 0, (int)Preferences.AgendaPageWidth, (int)Preferences.AgendaPageHeight));
            }
        }
    }
}
