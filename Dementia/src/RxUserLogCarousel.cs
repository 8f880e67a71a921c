/*
 * Shows days as a horizontal strip of MijnUserlogView pages, reusing three views that are moved to
 * absolute offsets inside one AbsoluteLayout. SelectDay and appointment changes mark slots for
 * unload and set SelectedIndex. OnPageChanged hands the new index to GotoPage, which rotates the
 * previous, current and next roles or marks every slot. OnScrollEnded then applies any pending
 * strip width, unloads the marked slots and loads the empty ones. _LastSelectedIndex keeps the
 * page between Disappear and Appear, and -1 means start from today.
 */
using System;
using Acr.UserDialogs;
using Xamarin.Forms;
using Rectangle = Xamarin.Forms.Rectangle;

namespace Dementia
{
    /// <summary>
    /// Log carousel of past activity by day, with one page per day from mStartDay. It has no timer,
    /// so it refreshes only on appointment changes or selection.
    /// </summary>
    public class RxUserLogCarousel : RxCarouselView
    {
        /// <summary>
        /// GotoPage treats a move of exactly this many pages as a step that rotates the slots. A
        /// move any farther is a jump that marks all three slots for reload.
        /// </summary>
        private const int BUFFERLEN_ITEMS = 1;
        private const int MAX_CACHE = 3;
        /// <summary>
        /// The slot indexes below always hold 0, 1 and 2 in some order. GotoPage only swaps their
        /// roles; the views stay in _Pages and are only moved.
        /// </summary>
        private MijnUserlogView[] _Cache = new MijnUserlogView[MAX_CACHE];
        private int _PreviousIndex;
        private int _CurrentIndex = 1;
        private int _NextIndex = 2;
        private AbsoluteLayout _Pages;
        /// <summary>
        /// Page 0 is this week start, so a page index is a count of days from it.
        /// </summary>
        private DateTime mStartDay = ModelData.GetStartOfWeekDate(ModelData.FirstAppDate);
        /// <summary>
        /// GotoPage writes this. -1 makes Appear select today and makes GetDateFromIndex return
        /// today.
        /// </summary>
        private int _LastSelectedIndex;
        /// <summary>
        /// This is a pending strip width computed by ExtendRangeTo. OnScrollEnded applies it only
        /// when it is positive.
        /// </summary>
        private int _ExtendRequest = -1;

        public RxUserLogCarousel()
            : base()
        {
            this._ShowLoading = true;
            // The carousel stays hidden until Appear. OnPageChanged ignores changes while hidden,
            // so nothing is loaded before then.
            this.IsVisible = false;

            this._Pages = new AbsoluteLayout
            {
                Padding = new Thickness(0.0),
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Start
            };

            // The views are added once here. After that SetIndexPage only moves them.
            for (int lIndx = 0; lIndx < MAX_CACHE; ++lIndx)
            {
                this._Cache[lIndx] = new MijnUserlogView();
                this._Pages.Children.Add(this._Cache[lIndx]);
            }

            this.Content = this._Pages;
            this.mStartDay = ModelData.GetStartOfWeekDate(ModelData.FirstAppDate);
            // -1 means there is no remembered page, so Appear selects today.
            this._LastSelectedIndex = -1;

            // This handler is never removed, so changes that arrive while the screen is hidden
            // still reset or mark pages.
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


        /// <summary>
        /// On platforms other than iOS, ViewWidth is the desktop page width divided by device
        /// density; for example, 1600 at density 2 gives 800.
        /// </summary>
        public void Appear()
        {
            RxStats.LogPage("UserLog");
            this.IsVisible = true;

            if (!Preferences._IOS)
            {
                ViewWidth = (int)(Preferences._DesktopPageWidth / ModelSettings.DeviceDensity);
            }

            // Selection is posted to the main thread, so it runs after Appear has returned.
            Device.BeginInvokeOnMainThread(() =>
                {
                    if (this._LastSelectedIndex < 0)
                    {
                        DateTime lStartDate = ModelData.ClearTimeDate(DateTime.Now);
                        this.SelectDay(lStartDate);
                    }
                    else
                    {
                        // Restoring the remembered index lets EndOfScroll reload any slot that was
                        // marked while the screen was hidden.
                        this.SelectedIndex = this._LastSelectedIndex;
                        this.EndOfScroll();
                    }
                });
        }

        /// <summary>
        /// This carousel subscribes to no timer, so there is nothing to detach here.
        /// </summary>
        public void Disappear()
        {
        }


        /// <summary>
        /// Slots are only marked here, and they unload in the next OnScrollEnded. HardClear unloads
        /// them at once.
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
                // The time part of the date is cleared, so page days compare as whole dates.
                DateTime lStartDate = ModelData.ClearTimeDate(pDay);
                // When the current slot is loaded, unmarked and already on the requested day,
                // nothing is reloaded or scrolled.
                if (this._Cache[this._CurrentIndex].IsLoaded &&
                    !this._Cache[this._CurrentIndex].RequestUnload &&
                    (this._Cache[this._CurrentIndex].Day == lStartDate))
                {
                    // no change
                }
                else
                {
                    // The strip is widened before the index changes, so the target page plus one
                    // more fits.
                    ExtendRangeTo(GetPageIndex(lStartDate));

                    foreach (var lView in this._Cache)
                    {
                        lView.RequestUnload = true;
                    }

                    // This is a whole-day count from mStartDay. A date before mStartDay gives a
                    // negative index, which OnPageChanged ignores.
                    lSelectIndx = this.GetPageIndex(lStartDate);

                    // A changed index leaves the page change to the carousel itself on every
                    // platform. Only an unchanged index calls OnPageChanged directly.
                    if (this.SelectedIndex != lSelectIndx)
                        this.SelectedIndex = lSelectIndx;
                    else
                        this.OnPageChanged(this.SelectedIndex);

                    this.EndOfScroll();
                }
            }
        }

        /// <summary>
        /// Example: page 10 with AgendaPageWidth 300 gives lRange 12, so a request of 3600 is made
        /// if the strip is narrower. A strip that is already wider leaves -1.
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
        /// Whichever branch runs while the screen is visible, every slot is marked and SelectDay
        /// moves to a day. While hidden, only the remembered page is dropped.
        /// </summary>
        private void OnAppointmentAdded(object pSender, EventArgs pArgs)
        {
            Appointment lAppnt = pSender as Appointment;
            // Only an appointment that has already ended jumps the log to its day. Future ones
            // fall through and just reload the current page.
            if ((lAppnt != null) && (lAppnt.TimeEnd < DateTime.Now))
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
                // While hidden, the carousel only forgets its page, so Appear later selects today.
                if (this.IsVisible)
                {
                    foreach (var lView in this._Cache)
                    {
                        lView.RequestUnload = true;
                    }

                    // GetDateFromIndex turns -1 into today, so a missing selection falls back to
                    // today's page.
                    this.SelectDay(ModelData.ClearTimeDate(this.GetDateFromIndex(this._LastSelectedIndex)));
                }
                else
                {
                    this._LastSelectedIndex = -1;
                }
            }
        }



        /// <summary>
        /// GotoPage does the slot bookkeeping, and the actual loading waits for OnScrollEnded.
        /// </summary>
        protected override void OnPageChanged(int pPageIndex)
        {
            if (pPageIndex < 0)
                return;

            if (this.IsVisible)
                GotoPage(pPageIndex);
        }

        protected override void OnScrollEnded(int pPageIndex)
        {
            // total scroll ended
            this._Pages.BatchBegin();
            // The width from ExtendRangeTo is applied before pages are placed, so a page past the
            // old edge lies inside the strip.
            if (this._ExtendRequest > 0)
                this._Pages.WidthRequest = this._ExtendRequest;
            // Marked slots are emptied first, so the IsLoaded checks below see them as free.
            if (this._Cache[this._PreviousIndex].RequestUnload)
                this._Cache[this._PreviousIndex].Unload();
            if (this._Cache[this._NextIndex].RequestUnload)
                this._Cache[this._NextIndex].Unload();
            if (this._Cache[this._CurrentIndex].RequestUnload)
                this._Cache[this._CurrentIndex].Unload();

            // Unlike the other carousels, all three pages may be loaded in one scroll end, in the
            // order current, next, previous.
            if (!this._Cache[this._CurrentIndex].IsLoaded)
            {
                // These flags skip a load when OnScrollEnded is entered again while that same slot
                // is still loading.
                if (!__Sema_loading_today)
                {
                    __Sema_loading_today = true;

                    // The slot is positioned before Load, so the page appears at its index.
                    SetIndexPage(pPageIndex, this._Cache[this._CurrentIndex]);
                    this._Cache[this._CurrentIndex].Load(GetPageDate(pPageIndex));

                    __Sema_loading_today = false;
                }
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
            }

            if (!this._Cache[this._PreviousIndex].IsLoaded)
            {
                // Page 0 has no day before it, so the previous slot stays empty.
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

            // This hides the spinner shown by GotoPage once loading has finished.
            UserDialogs.Instance.HideLoading();
            this._Pages.BatchCommit();
        }


        /// <summary>
        /// Example: the current slot shows page 5. A move to 6 makes the old next slot current and
        /// reuses the old previous slot as next, marked for reload. A move to 5 changes nothing. If
        /// the current slot is not loaded, the roles stay as they are and OnScrollEnded fills them.
        /// </summary>
        public void GotoPage(int pPageIndex)
        {
            
            this._Pages.BatchBegin();

            this.ExtendRangeTo(pPageIndex);

            if (this._Cache[this._CurrentIndex].IsLoaded)
            {
                int lCurrDayIndx = this.GetPageIndex(this._Cache[this._CurrentIndex].Day);
                // A jump of more than one day marks all three slots, so all are reloaded in
                // OnScrollEnded.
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

            // The spinner appears only when the current page must be rebuilt.
            if (this._Cache[this._CurrentIndex].RequestUnload && this.IsVisible)
            {
                UserDialogs.Instance.ShowLoading(string.Empty, null);
            }

            // This index is remembered so that Appear can restore it later.
            this._LastSelectedIndex = pPageIndex;

            this._Pages.BatchCommit();
        }

        private DateTime GetPageDate(int pIndex)
        {
            return this.mStartDay.AddDays(pIndex);
        }

        /// <summary>
        /// .Days counts whole days and truncates. A time of day on pDate can therefore shift the
        /// result by the part it carries.
        /// </summary>
        private int GetPageIndex(DateTime pDate)
        {
            return (pDate - this.mStartDay).Days;
        }

        private DateTime GetDateFromIndex(int pIndex)
        {
            if (pIndex < 0)
                return ModelData.ClearTimeDate(DateTime.Now);

            // No time part is cleared here; callers pass the result through ClearTimeDate.
            return this.mStartDay.AddDays(pIndex);
        }

        /// <summary>
        /// Page n sits at x = n * AgendaPageWidth, full size, with absolute bounds; for example,
        /// page 4 at width 300 sits at x = 1200. A null view is ignored.
        /// </summary>
        private void SetIndexPage(int pIndex, MijnUserlogView pView)
        {
            if (pView != null)
            {
                AbsoluteLayout.SetLayoutFlags(pView, AbsoluteLayoutFlags.None);
                AbsoluteLayout.SetLayoutBounds(pView, new Rectangle((int)(pIndex * Preferences.AgendaPageWidth), 0, (int)Preferences.AgendaPageWidth, (int)Preferences.AgendaPageHeight));
            }
        }
    }


}
