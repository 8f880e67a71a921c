/*
 * Shows weeks as a horizontal strip of MijnWeekView pages, reusing three views that are positioned
 * at absolute offsets in an AbsoluteLayout. SelectDay maps a date to its week page and marks slots
 * for reload. OnPageChanged passes the new index to GotoPage to rotate or reset the slot roles,
 * and OnScrollEnded unloads marked slots and loads at most one empty slot per call. A minute
 * timer, added in Appear and removed in Disappear, refreshes the current week or reselects when
 * the date changes. _LastSelectedIndex keeps the page between appearances, and -1 means today's
 * week.
 */
using System;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Xamarin.Forms;
using Rectangle = Xamarin.Forms.Rectangle;


#pragma warning disable 612, 618

namespace Dementia
{
    /// <summary>
    /// Week carousel. Page n is the week that starts at mStartDay plus 7n days. Three pooled
    /// MijnWeekView slots rotate as in the day carousel.
    /// </summary>
    public class RxWeekCarousel : RxCarouselView
    {
        /// <summary>
        /// A move of exactly one week rotates the slots. Any larger move marks all three slots for
        /// reload.
        /// </summary>
        private const int BUFFERLEN_ITEMS = 1;
        private const int MAX_CACHE = 3;
        /// <summary>
        /// The three slot indexes always hold 0, 1 and 2 in some order, because GotoPage only
        /// permutes them.
        /// </summary>
        private MijnWeekView[] _Cache = new MijnWeekView[MAX_CACHE];
        private int _PreviousIndex;
        private int _CurrentIndex = 1;
        private int _NextIndex = 2;
        private AbsoluteLayout _Pages;
        /// <summary>
        /// Page 0 is the week containing FirstAppDate, so a page index counts weeks from here.
        /// </summary>
        private DateTime mStartDay = ModelData.GetStartOfWeekDate(ModelData.FirstAppDate);
        /// <summary>
        /// -1 makes Appear and GetDateFromIndex fall back to today.
        /// </summary>
        private int _LastSelectedIndex;
        /// <summary>
        /// Appear and Disappear use this flag so OnTimerTick is attached at most once.
        /// </summary>
        private bool _TimerEnabled;
        /// <summary>
        /// These are minutes, but OnTimerTick here never reads it; the minute timer drives every
        /// tick.
        /// </summary>
        private int MAX_REFRESHVIEW_RATE = 2;
        /// <summary>
        /// OnTimerTick compares the date of this value with today to detect a day change.
        /// </summary>
        private DateTime _LastOnTimerTick = DateTime.Now;
        /// <summary>
        /// This holds only the milliseconds part of the TimeSpan, so a load of 1.2 s is recorded as
        /// 200.
        /// </summary>
        private int _LoadDuration;
        /// <summary>
        /// This is a pending WidthRequest for _Pages. OnScrollEnded applies it only when it is
        /// positive.
        /// </summary>
        private int _ExtendRequest = -1;

        public RxWeekCarousel()
            : base()
        {
            this._ShowLoading = true;
            // While hidden, OnPageChanged ignores index changes, so no week loads before Appear.
            this.IsVisible = false;

            this._Pages = new AbsoluteLayout
            {
                Padding = new Thickness(0.0),
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Start
            };

            // All three views are added once, and SetIndexPage only repositions them afterwards.
            for (int lIndx = 0; lIndx < MAX_CACHE; ++lIndx)
            {
                this._Cache[lIndx] = new MijnWeekView();
                this._Pages.Children.Add(this._Cache[lIndx]);
            }

            this.Content = this._Pages;
            this.mStartDay = ModelData.GetStartOfWeekDate(ModelData.FirstAppDate);
            // -1 means nothing is remembered, so Appear selects today's week.
            this._LastSelectedIndex = -1;

            // This subscription is never removed, so changes while hidden still reset the
            // remembered page.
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
            RxStats.LogPage("MijnWeek");
            this.IsVisible = true;
            // Outside iOS, the width is a fixed design width scaled by ModelSettings.ScaleX and
            // divided by device density.
            if (!Preferences._IOS)
                ViewWidth = (int)(ModelSettings.ScaleX(808) / ModelSettings.DeviceDensity);

            // Posted to the main thread, the selection and timer setup run after Appear returns.
            Device.BeginInvokeOnMainThread(() =>
                {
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

                    // Without this guard, a second Appear without Disappear would attach the
                    // handler twice.
                    if (!this._TimerEnabled)
                    {
                        this._TimerEnabled = true;
                        this._LastOnTimerTick = DateTime.Now;
                        App.Instance.AppMinuteTimer += OnTimerTick;
                    }
                });
        }

        /// <summary>
        /// Detaching here stops refreshes while the screen is hidden. The flag makes a repeated
        /// call harmless.
        /// </summary>
        public void Disappear()
        {
            if (this._TimerEnabled)
            {
                this._TimerEnabled = false;
                App.Instance.AppMinuteTimer -= OnTimerTick;
            }
        }

        /// <summary>
        /// Example: one tick comes at 23:59 on Monday and the next at 00:00 on Tuesday. The dates
        /// differ, so every slot is marked and SelectDay(Tuesday) reloads the week holding Tuesday,
        /// even when that is the same week.
        /// </summary>
        private void OnTimerTick(object sender, EventArgs pArgs)
        {
            DateTime lLastTickDate = ModelData.ClearTimeDate(this._LastOnTimerTick);
            DateTime lNowDate = ModelData.ClearTimeDate(DateTime.Now);
            // When the date changes between two ticks, every page is reloaded and the week holding
            // the new today is selected.
            if (lLastTickDate != lNowDate)
            {
                // new day... clear for reload
                foreach (var lView in this._Cache)
                {
                    lView.RequestUnload = true;
                }
                this.SelectDay(lNowDate);
            }
            else
            {
                foreach (var lView in this._Cache)
                {
                    // Only the loaded page for the current week is refreshed. The date it is
                    // compared with is the start of the week, not today.
                    if (!lView.RequestUnload &&  lView.IsLoaded && (lView.Day == ModelData.ClearTimeDate(ModelData.GetStartOfWeekDate(lNowDate))))
                    {
                        lView.RefreshView();
                    }
                }
            }

            // This is updated in both branches, so the next tick compares against this tick's
            // date.
            this._LastOnTimerTick = DateTime.Now;
        }


        /// <summary>
        /// Slots are only marked here and unload at the next OnScrollEnded. HardClear unloads them
        /// at once.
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
            int lSelectIndx = -1;

            if (this._Pages != null)
            {
                // Every day maps to its week start, so any day in the week already shown is
                // treated as no change.
                DateTime lStartDate = ModelData.GetStartOfWeekDate(pDay);
                if (this._Cache[this._CurrentIndex].IsLoaded && 
                    !this._Cache[this._CurrentIndex].RequestUnload &&
                    (this._Cache[this._CurrentIndex].Day == lStartDate))
                {
                    // no change
                }
                else
                {
                    // The strip is widened first, so the target week plus one more fits before the
                    // index changes.
                    ExtendRangeTo(this.GetPageIndex(lStartDate));

                    foreach (var lView in this._Cache)
                    {
                        lView.RequestUnload = true;
                    }

                    // Example: a week start 21 days after mStartDay is page 3.
                    lSelectIndx = this.GetPageIndex(lStartDate);

                    if (this.SelectedIndex != lSelectIndx)
                    {
                        // OnPageChanged runs with the old index before SelectedIndex is changed,
                        // unlike the day carousel.
                        this.OnPageChanged(this.SelectedIndex);
                        this.SelectedIndex = lSelectIndx;
                    }
                    else
                        this.OnPageChanged(this.SelectedIndex);

                    this.EndOfScroll();
                }
            }
        }

        /// <summary>
        /// Example: week page 4 with AgendaPageWidth 500 gives lRange 6, a request of 3000 if the
        /// strip is narrower. A wider strip leaves -1.
        /// </summary>
        public void ExtendRangeTo(int pRange)
        {
            this._ExtendRequest = -1;
            int lRange = pRange + 2;
            if (this._Pages.WidthRequest < (int)(lRange * Preferences.AgendaPageWidth))
            {
                // calculate one extra page
                this._ExtendRequest = (int)(lRange * Preferences.AgendaPageWidth);
            }
        }

        /// <summary>
        /// An appointment change marks the cache and picks a week to show. When no single
        /// appointment applies, the remembered week is reselected.
        /// </summary>
        private void OnAppointmentAdded(object pSender, EventArgs pArgs)
        {
            Appointment lAppnt = pSender as Appointment;
            // With an appointment, the slots are marked even while hidden, so the next Appear
            // rebuilds them.
            if (lAppnt != null)
            {
                foreach (var lView in this._Cache)
                {
                    lView.RequestUnload = true;
                }

                // The cleared start is midnight, so an appointment later today also takes the
                // first branch. Both cases select today's week.
                if (this.IsVisible)
                {
                    // An appointment dated before today brings the view back to today's week
                    // rather than to the past week.
                    if (ModelData.ClearTimeDate(lAppnt.TimeStart) < DateTime.Now)
                        this.SelectDay(ModelData.ClearTimeDate(DateTime.Now));
                    else
                        this.SelectDay(ModelData.ClearTimeDate(lAppnt.TimeStart));
                }
                else
                {
                    this._LastSelectedIndex = -1;
                }
            }
            else
            {
                // For a change not tied to one appointment, the cache is marked only while the
                // screen is visible. When hidden, clearing _LastSelectedIndex makes Appear start
                // fresh.
                if (this.IsVisible)
                {
                    foreach (var lView in this._Cache)
                    {
                        lView.RequestUnload = true;
                    }

                    // GetDateFromIndex turns -1 into today, so a missing selection resolves to
                    // today's week.
                    this.SelectDay(ModelData.ClearTimeDate(this.GetDateFromIndex(this._LastSelectedIndex)));
                }
                else
                {
                    this._LastSelectedIndex = -1;
                }
            }
        }



        /// <summary>
        /// Negative indexes and page changes while hidden are ignored. GotoPage only rotates or
        /// marks slots.
        /// </summary>
        protected override void OnPageChanged(int pPageIndex)
        {
            if (pPageIndex < 0)
                return;

            if (this.IsVisible)
                GotoPage(pPageIndex);
        }

        /// <summary>
        /// The strip width is applied first, so a slot placed past the old edge lies inside the
        /// strip.
        /// </summary>
        protected override void OnScrollEnded(int pPageIndex)
        {
            // Unlike the day and log carousels, the width is set outside a batch.
            if (this._ExtendRequest > 0)
                this._Pages.WidthRequest = this._ExtendRequest;
            // total scroll ended
            if (this._Cache[this._PreviousIndex].RequestUnload)
                this._Cache[this._PreviousIndex].Unload();
            // Unloading comes before loading, so a marked slot counts as empty in the checks
            // below.
            if (this._Cache[this._NextIndex].RequestUnload)
                this._Cache[this._NextIndex].Unload();
            if (this._Cache[this._CurrentIndex].RequestUnload)
                this._Cache[this._CurrentIndex].Unload();

            // One page is loaded per scroll end, in the order current, next, previous; the else
            // chain enforces it.
            if (!this._Cache[this._CurrentIndex].IsLoaded)
            {
                // A batch is opened only in the branch that loads a page.
                this._Pages.BatchBegin();
                // These flags skip a load when OnScrollEnded is entered again while this slot is
                // still loading.
                if (!__Sema_loading_today)
                {
                    __Sema_loading_today = true;

                    // Outside iOS, a spinner is shown for each page load.
                    if (!Preferences._IOS)
                    {
                        UserDialogs.Instance.ShowLoading(null);
                        // The Task is neither awaited nor waited on, so no pause happens before
                        // Load.
                        Task.Delay(80);
                    }

                    // The start time is taken just before the slot is placed and loaded, so
                    // _LoadDuration covers both.
                    DateTime d = DateTime.Now;

                    SetIndexPage(pPageIndex, this._Cache[this._CurrentIndex]);
                    this._Cache[this._CurrentIndex].Load(this.GetPageDate(pPageIndex));

                    _LoadDuration = (DateTime.Now - d).Milliseconds;

                    __Sema_loading_today = false;
                }
                this._Pages.BatchCommit();
                // The spinner is hidden after the commit, whether or not the flag allowed a load.
                UserDialogs.Instance.HideLoading();
            }
            else
            {
                // The next week loads only once the current week is loaded, which leaves one load
                // per call.
                if (!this._Cache[this._NextIndex].IsLoaded)
                {
                    this._Pages.BatchBegin();
                    if (!__Sema_loading_tomorrow)
                    {
                        __Sema_loading_tomorrow = true;

                        if (!Preferences._IOS)
                        {
                            UserDialogs.Instance.ShowLoading(null);
                            Task.Delay(80);
                        }
                        DateTime d = DateTime.Now;

                        SetIndexPage(pPageIndex + 1, this._Cache[this._NextIndex]);
                        this._Cache[this._NextIndex].Load(this.GetPageDate(pPageIndex + 1));

                        _LoadDuration = (DateTime.Now - d).Milliseconds;

                        __Sema_loading_tomorrow = false;
                    }
                    this._Pages.BatchCommit();
                    UserDialogs.Instance.HideLoading();
                }
                else
                {
                    // The previous week is loaded last, only when both other slots are loaded.
                    if (!this._Cache[this._PreviousIndex].IsLoaded)
                    {
                        // Page 0 has no week before it.
                        if (pPageIndex > 0)
                        {
                            this._Pages.BatchBegin();
                            if (!__Sema_loading_yesterday)
                            {
                                __Sema_loading_yesterday = true;
                                if (!Preferences._IOS)
                                {
                                    UserDialogs.Instance.ShowLoading(null);
                                    Task.Delay(80);
                                }
                                SetIndexPage(pPageIndex - 1, this._Cache[this._PreviousIndex]);
                                this._Cache[this._PreviousIndex].Load(this.GetPageDate(pPageIndex - 1));

                                __Sema_loading_yesterday = false;
                            }
                            UserDialogs.Instance.HideLoading();
                            this._Pages.BatchCommit();
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Example: the current slot reports week page 5. A move to page 6 makes the old next slot
        /// current and marks the old previous slot, now next, for reload. A move to 8 marks all
        /// three slots.
        /// </summary>
        public void GotoPage(int pPageIndex)
        {
            this._Pages.BatchBegin();
            this.ExtendRangeTo(pPageIndex);
            
            if (this._Cache[this._CurrentIndex].IsLoaded)
            {
                // This is the week page of the date that the current slot reports as its Day.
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
                    // Stepping back, the old previous slot becomes current and the old next slot
                    // is reused as the new previous.
                    if (pPageIndex == lCurrDayIndx - BUFFERLEN_ITEMS)
                    {
                        // previous
                        int lTmp = this._CurrentIndex;
                        this._CurrentIndex = this._PreviousIndex;
                        this._PreviousIndex = this._NextIndex;
                        this._NextIndex = lTmp;
                        this._Cache[this._PreviousIndex].RequestUnload = true;
                    }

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

            // The spinner appears only when the current week must be rebuilt.
            if (this._Cache[this._CurrentIndex].RequestUnload && this.IsVisible)
            {
                UserDialogs.Instance.ShowLoading(string.Empty, null);
            }

            // This index is remembered so Appear can restore this week later.
            this._LastSelectedIndex = pPageIndex;
            this._Pages.BatchCommit();
        }

        private DateTime GetPageDate(int pIndex)
        {
            // Example: page 3 starts at mStartDay plus 21 days.
            return this.mStartDay.AddDays(pIndex * 7);
        }

        private int GetPageIndex(DateTime pDate)
        {
            // The integer division rounds toward zero. Example: 20 days after mStartDay is page 2,
            // and mStartDay plus 14 days is also page 2.
            return (pDate - this.mStartDay).Days / 7;
        }

        /// <summary>
        /// -1 gives today rather than a week start. SelectDay then maps it to its week.
        /// </summary>
        private DateTime GetDateFromIndex(int pIndex)
        {
            if (pIndex < 0)
                return ModelData.ClearTimeDate(DateTime.Now);

            return this.mStartDay.AddDays(pIndex * 7);
        }

        /// <summary>
        /// Week pages use the same AgendaPageWidth spacing as day pages; for example, page 2 at
        /// width 500 sits at x = 1000.
        /// </summary>
        private void SetIndexPage(int pIndex, MijnWeekView pView)
        {
            if (pView != null)
            {
                AbsoluteLayout.SetLayoutFlags(pView, AbsoluteLayoutFlags.None);
                AbsoluteLayout.SetLayoutBounds(pView, new Rectangle((int)(pIndex * Preferences.AgendaPageWidth), 0, (int)Preferences.AgendaPageWidth, (int)Preferences.AgendaPageHeight));
            }
        }
    }
}
