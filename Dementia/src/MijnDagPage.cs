/*
 * Builds the main tabbed screen: a header, a centre area that stacks one view per tab and shows
 * only the selected one, side buttons that page through the active carousel, and a bottom strip of
 * toggle-image tab buttons whose set depends on ModelSettings.ApplicationType. One shared command,
 * mTabCommand, drives every tab change. Tabs that open another page push it and then restore the
 * previously active tab instead of becoming active. OnEnter and OnExit add and remove
 * RxNotificationHub handlers that route chat, ping, pong, signoff, user-refresh and logout
 * messages into UpdateUserData, the contact view and the badges. OnKoppelEvent reloads account
 * data and services after a coupling change and sends userrefresh commands to the other side,
 * while several bool flags guard the async refresh paths against re-entry.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;
using Acr.UserDialogs;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace Dementia
{
	public class MijnDagPage : ContentPage
	{
		/// <summary>
		/// Tabs are identified by these values and passed to mTabCommand as the command parameter,
		/// either boxed as int by CreateTab or as the enum itself. Loops over tabs run from 0 up to
		/// COUNT in this declaration order, and that order decides which views the tab command has
		/// already hidden before an action tab returns early. COUNT is not a tab: it bounds those
		/// loops and marks "no active tab" in mActiveTab, so the next tab command always runs its
		/// full switch.
		/// </summary>
		public enum TTabType
		{
			MIJN_DAG,
			MIJN_WEEK,
			CONTACT,
			SPELEN,
			FOTOS,
			SCREENSAVER,
			OPTIES,
			KIOSK,
			LOGBOEK,
			POLYGON,
            ZORG_OPTIES,
			COUNT
		}

        ///////////////////////////////////////////////////
        // Windows 
        // 
        private RxImageButton DesktopLeft;
        /// <summary>
        /// Right arrow in the right side column. It pages the carousel of the active tab (MIJN_DAG,
        /// MIJN_WEEK or LOGBOEK) forward by one page, extending the carousel's range first. The tab
        /// command makes it visible for those carousel tabs and hides it for CONTACT, SPELEN and
        /// the coupling case.
        /// </summary>
        private RxImageButton DesktopRight;
        /// <summary>
        /// Left-column button that clears the active carousel and selects today. Besides user taps,
        /// OnAppearing and both data-refresh branches of UpdateUserData execute its command
        /// directly, which brings the carousel back to the current day after the data changes.
        /// </summary>
        private RxImageButton DesktopHome;
        /// <summary>
        /// Left-column button that reloads the contact list. It is made visible only while the
        /// CONTACT tab is selected with internet and an Account, and every other tab branch that
        /// touches it hides it.
        /// </summary>
        private RxImageButton RefreshContacts;
        /// <summary>
        /// Red strip over the bottom of the centre cell. DisplayViewPatientNeeded sets its text and
        /// visibility. Tapping it starts the coupling flow: through MandatoryCouplingView for a
        /// patient, or through WelcomeAskNewPage for any other user.
        /// </summary>
        private RxImageButton CouplingWarning;
        /// <summary>
        /// Badge whose count RefreshDementiaBadge takes from WMService.GetNewUserTasksCount; it is
        /// hidden while its count is zero.
        /// </summary>
        private RxBadge mDementiaBadge;
        /// <summary>
        /// Unread-chat badge placed in the same TabGrid cell as the CONTACT button.
        /// RefreshContactButton updates its count and animates it when the count changes.
        /// </summary>
        private RxBadge mContactBadge;
		/// <summary>
		/// One toggle button per tab that exists for the current application type. Tabs that belong
		/// to the other type have no key here, so the loops check ContainsKey before indexing.
		/// </summary>
		private Dictionary<TTabType, RxToggleImage> mTabButtons = new Dictionary<TTabType, RxToggleImage>();
		/// <summary>
		/// Centre-cell view per tab, all stacked in DesktopGrid cell (1,1). Action tabs such as
		/// OPTIES or KIOSK get a plain coloured ContentView, so the tab loop can hide it like any
		/// other view.
		/// </summary>
		private Dictionary<TTabType, View> mTabViews = new Dictionary<TTabType, View>();
		/// <summary>
		/// Tab whose view is shown. It starts at COUNT, so the constructor's first tab command sees
		/// a change and runs fully. OnKoppelEvent resets it to COUNT for the same reason before
		/// re-selecting the tab.
		/// </summary>
		private TTabType mActiveTab = TTabType.COUNT;
        /// <summary>
        /// Shared by every tab button, GotoMijnDag and OnKoppelEvent; its body in the constructor
        /// holds all the switching rules.
        /// </summary>
        private Command mTabCommand;
		/// <summary>
		/// Created inside CreateTabGrid as a PatientHeader or MantelZorgerHeader3 and placed in row
		/// 0 of the main grid. OnKoppelEvent calls Update on it when it is a BaseHeader.
		/// </summary>
		private Grid HeaderGrid;
        /// <summary>
        /// Stacked above the tab views in the centre cell. While it is visible, the carousel,
        /// contact and LOGBOEK tabs keep their own views hidden with the side buttons off, and
        /// FOTOS and SCREENSAVER do not open their pages.
        /// </summary>
        private MandatoryCouplingView mAddCouplingView;
		/// <summary>
		/// Bottom strip of tab buttons. CreateTabGrid rebuilds it and swaps it into DesktopGrid row
		/// 2.
		/// </summary>
		private Grid TabGrid;
        /// <summary>
        /// Three-by-three layout: two side columns around a fixed-width centre column, with the tab
        /// views in the centre of row 1 and the tab strip spanning row 2.
        /// </summary>
        private Grid DesktopGrid;
        /// <summary>
        /// Set while a tap on CouplingWarning is being handled, so a second tap during the awaited
        /// navigation is ignored.
        /// </summary>
        private bool CouplingWarningPressed = false;

        ///////////////////////////////////////////////////
        // Settings menu box is refreshing contacts?
        // 
        private bool __IsRefreshingContactButton = false;
        /// <summary>
        /// These flags, together with __IsRefreshingContactButton, are set while an async refresh
        /// runs and cleared when it ends. The user, agenda and moments flags make UpdateUserData
        /// drop a request of a kind that is already in progress rather than queue it.
        /// IsHandlingProcess reports whether any of the five is set.
        /// </summary>
        private bool IsHandlingUserUpdate = false;
        private bool IsHandlingAgendaUpdate = false;
        private bool IsHandlingMomentsUpdate = false;
        private bool IsUpdatingContacts = false;

		/// <summary>
		/// Builds the whole page in one pass: badges, the tab command, tab buttons, tab views, the
		/// tab strip and header, the side buttons, DesktopGrid and the main grid. It then selects
		/// the first tab and subscribes to app resume. Tab buttons and views must exist before
		/// CreateTabGrid and before the DesktopGrid loop. The side buttons must exist before the
		/// first tab command runs, or it would skip them. Any exception is caught and shown in an
		/// alert, which leaves the page partly built.
		/// </summary>
		public MijnDagPage ()
		{
            Title = Strings.MijnDag;

            try
            {
                Console.WriteLine(DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss]") + " Construct mijn Dag Start");

                // Hide navigation bar, use own custom header
                NavigationPage.SetHasNavigationBar(this, false);

                // Create notification badge
                int lChatBadgeCount = Math.Max(0, ModelData.GetNewChatsCount());
                // Math.Max clamps a negative count from ModelData.GetNewChatsCount to 0, so a
                // result of -1 gives Count 0 and a hidden badge, and any count above zero shows
                // it. RefreshContactButton later replaces this starting value with the server's
                // unread count.
                mContactBadge = new RxBadge()
                {
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.Start,
                    WidthRequest = ModelSettings.ScaleUniform(32),
                    HeightRequest = ModelSettings.ScaleUniform(32),
                    Count = lChatBadgeCount,
                    IsVisible = lChatBadgeCount > 0
                };

                // Create notification badge
                int lBadgeCount = Math.Max(0, ModelData.GetNewChatsCount());
                // Starts from the same chat count as the contact badge. RefreshDementiaBadge
                // overwrites Count with a task count once it runs with internet and a WMUser.
                mDementiaBadge = new RxBadge()
                {
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.Start,
                    WidthRequest = ModelSettings.ScaleUniform(32),
                    HeightRequest = ModelSettings.ScaleUniform(32),
                    Count = lBadgeCount,
                    IsVisible = lBadgeCount > 0
                };

                // Create tab strip if android phone
                double lTabWidth = ModelSettings.ScaleUniform(105);
				// The tab height comes unscaled from Preferences, while the widths and icon sizes
				// go through ScaleUniform.
				double lTabHeight = (Preferences._MijnDagTabHeight);
				double lIconWidth = ModelSettings.ScaleUniform(80);
				double lIconHeight = ModelSettings.ScaleUniform(80);
                // Passed to CreateTabGrid as lDoNotAsk. Because it is true, the tab width there
                // stays at the 93-unit value and the user's role is not read.
                bool lLandscape = true;

                // Handles every tab change. It walks all tabs in enum order, sets each button's
                // IsSelected to whether it is the pressed tab, shows only the chosen view, and
                // calls Appear or Disappear on the carousels. A content tab becomes mActiveTab at
                // the end. The action tabs (ZORG_OPTIES, OPTIES, KIOSK, FOTOS, SCREENSAVER,
                // POLYGON) push another page, re-select the previous active tab's button and view,
                // and return early, so mActiveTab normally stays unchanged and HandleOnAppearing
                // is not called. Because the lambda is async, other UI events can run at each
                // await.
                mTabCommand = new Command(async (o) => {
                    // Called on every tab press before any other work, including a press on the
                    // tab that is already active.
                    ScreensaverPage.Touch();

                    // A boxed int from CreateTab or Execute(0) and a boxed TTabType from
                    // GotoMijnDag or OnKoppelEvent both unbox here, because the enum's underlying
                    // type is int.
                    TTabType lTabType = (TTabType)o;
                    // Pressing the tab that is already active skips the loop and
                    // HandleOnAppearing; below, mActiveTab is only reassigned to the same value.
                    if (mActiveTab != lTabType)
                    {
                        Console.WriteLine(DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss]") + " Select Tab: " + ((TTabType)o).ToString());

                        // The bool result is ignored here. The call runs only to set
                        // CouplingWarning's text and visibility for the pressed tab. The action
                        // tabs later call it again for the restored active tab, which overwrites
                        // this effect.
                        DisplayViewPatientNeeded(lTabType);

                        // Tabs are visited in enum order, so an action tab that returns early has
                        // already hidden every earlier tab. Example, going from MIJN_DAG to
                        // OPTIES: index 0 runs Disappear on the day carousel and hides it, indexes
                        // 1 to 5 are hidden, and at index 6 the OPTIES branch pushes its page,
                        // then re-shows the MIJN_DAG button and view and calls Appear through
                        // UpdateCarouselSelectedIndex. Tabs after the action tab are not visited,
                        // but they were already hidden as non-active.
                        for (int i = 0; i < (int)TTabType.COUNT; i++)
                        {
                            TTabType lType = (TTabType)i;
                            // Skips tabs that have no button in this application type, for example
                            // POLYGON in a MANTELZORGER build, or KIOSK, LOGBOEK and ZORG_OPTIES
                            // in a PATIENT build.
                            if (mTabButtons.ContainsKey(lType) && mTabButtons[lType] != null)
                            {
                                bool lSelected = lTabType == lType;
                                mTabButtons[lType].IsSelected = lSelected;
                                // The dictionary indexer throws KeyNotFoundException for a missing
                                // key. Every tab that the constructor gives a button also gets a
                                // view, so the lookup holds for tabs that pass the check above.
                                if (mTabViews[lType] != null)
                                {
                                    switch (lType)
                                    {
                                        case TTabType.MIJN_DAG:
                                            if (lSelected)
                                            {
                                                // While the coupling view is showing, lSelected is
                                                // cleared. The assignment after this branch then
                                                // hides the carousel even though its button stays
                                                // selected, and all side buttons are switched off.
                                                if (mAddCouplingView.IsVisible)
                                                {
                                                    // Disable left right buttons and date selection on small screens
                                                    lSelected = false;
                                                    if (DesktopLeft != null)
                                                        DesktopLeft.IsVisible = false;
                                                    if (DesktopRight != null)
                                                        DesktopRight.IsVisible = false;
                                                    if (DesktopHome != null)
                                                        DesktopHome.IsVisible = false;
                                                    if (RefreshContacts != null)
                                                        RefreshContacts.IsVisible = false;
                                                }
                                                else
                                                {
                                                    // The overlay is shown first, and the await yields
                                                    // to the UI loop for 250 ms so the overlay can
                                                    // appear before Appear does its work on the main
                                                    // thread. HideLoading closes it once the side
                                                    // buttons are set.
                                                    UserDialogs.Instance.ShowLoading(Strings.AppointmentUpdateAgenda);
                                                    await Task.Delay(250);

                                                    if (mTabViews[lType] != null)
                                                        ((RxDagCarousel)mTabViews[lType]).Appear();

                                                    if (DesktopLeft != null)
                                                        DesktopLeft.IsVisible = lSelected;
                                                    if (DesktopRight != null)
                                                        DesktopRight.IsVisible = lSelected;
                                                    if (DesktopHome != null)
                                                        DesktopHome.IsVisible = lSelected;
                                                    if (RefreshContacts != null)
                                                        RefreshContacts.IsVisible = false;
                                                    UserDialogs.Instance.HideLoading();
                                                }
                                            }
                                            else
                                            {
                                                if (mTabViews[lType] != null)
                                                    ((RxDagCarousel)mTabViews[lType]).Disappear();
                                            }
                                            // The one place where this tab's visibility is
                                            // decided, after the coupling check may have cleared
                                            // lSelected.
                                            mTabViews[lType].IsVisible = lSelected;
                                            break;

                                        // Same flow as MIJN_DAG, but with a 100 ms yield and the
                                        // side buttons set to true directly instead of to
                                        // lSelected. Inside this branch lSelected is true, so the
                                        // result is the same.
                                        case TTabType.MIJN_WEEK:
                                            if (lSelected)
                                            {
                                                if (mAddCouplingView.IsVisible)
                                                {
                                                    // Disable left right buttons and date selection on small screens
                                                    lSelected = false;
                                                    if (DesktopLeft != null)
                                                        DesktopLeft.IsVisible = false;
                                                    if (DesktopRight != null)
                                                        DesktopRight.IsVisible = false;
                                                    if (DesktopHome != null)
                                                        DesktopHome.IsVisible = false;
                                                    if (RefreshContacts != null)
                                                        RefreshContacts.IsVisible = false;
                                                }
                                                else
                                                {
                                                    UserDialogs.Instance.ShowLoading(Strings.AppointmentUpdateAgenda);
                                                    await Task.Delay(100);

                                                    ((RxWeekCarousel)mTabViews[lType]).Appear();
                                                    if (DesktopLeft != null)
                                                        DesktopLeft.IsVisible = true;
                                                    if (DesktopRight != null)
                                                        DesktopRight.IsVisible = true;
                                                    if (DesktopHome != null)
                                                        DesktopHome.IsVisible = true;
                                                    if (RefreshContacts != null)
                                                        RefreshContacts.IsVisible = false;
                                                    UserDialogs.Instance.HideLoading();
                                                }
                                            }
                                            else
                                            {
                                                if (mTabViews[lType] != null)
                                                    ((RxWeekCarousel)mTabViews[lType]).Disappear();
                                            }
                                            mTabViews[lType].IsVisible = lSelected;
                                            break;

                                        // Needs both internet and an Account. Without internet an
                                        // error is shown, but lSelected stays true, so the contact
                                        // view is still made visible. With internet the view's
                                        // Appear runs even without an Account, while
                                        // HandleOnAppearing and the refresh button need the
                                        // Account. The day-paging buttons are hidden in every
                                        // selected case.
                                        case TTabType.CONTACT:
                                            if (lSelected)
                                            {
                                                if (mAddCouplingView.IsVisible)
                                                {
                                                    // Disable left right buttons and date selection on small screens
                                                    lSelected = false;
                                                    if (RefreshContacts != null)
                                                        RefreshContacts.IsVisible = false;
                                                }
                                                else
                                                {
                                                    if (ModelSettings.HasInternet)
                                                    {
                                                        if (AccountService.Instance.Account != null)
                                                        {
                                                            // mActiveTab has not been updated yet at this point,
                                                            // so HandleOnAppearing receives the tab that was
                                                            // active before this press.
                                                            HandleOnAppearing(mActiveTab);
                                                            if (RefreshContacts != null)
                                                                RefreshContacts.IsVisible = true;
                                                        }
                                                        ((ContactView)mTabViews[lType]).Appear();
                                                    }
                                                    else
                                                    {
                                                        DialogService.ShowError(Strings.NoInternetConnection);
                                                    }
                                                }

                                                // Disable left right buttons and date selection on small screens
                                                if (DesktopLeft != null)
                                                    DesktopLeft.IsVisible = false;
                                                if (DesktopRight != null)
                                                    DesktopRight.IsVisible = false;
                                                if (DesktopHome != null)
                                                    DesktopHome.IsVisible = false;
                                            }
                                            mTabViews[lType].IsVisible = lSelected;
                                            break;

                                        // SPELEN has no Appear call and no coupling check. When
                                        // selected it only turns the side buttons off; when not
                                        // selected it leaves them as they are.
                                        case TTabType.SPELEN:
                                            // Disable left right buttons and date selection on small screens
                                            if (DesktopLeft != null && lSelected)
                                                DesktopLeft.IsVisible = false;
                                            if (DesktopRight != null && lSelected)
                                                DesktopRight.IsVisible = false;
                                            if (DesktopHome != null && lSelected)
                                                DesktopHome.IsVisible = false;
                                            if (RefreshContacts != null && lSelected)
                                                RefreshContacts.IsVisible = false;

                                            mTabViews[lType].IsVisible = lSelected;
                                            break;

                                        // Works like MIJN_DAG with RxUserLogCarousel and its own
                                        // loading text. The view key exists only in a MANTELZORGER
                                        // build, which is also the only build with a LOGBOEK
                                        // button.
                                        case TTabType.LOGBOEK:
                                            if (lSelected)
                                            {
                                                if (mAddCouplingView.IsVisible)
                                                {
                                                    // Disable left right buttons and date selection on small screens
                                                    lSelected = false;
                                                    if (DesktopLeft != null)
                                                        DesktopLeft.IsVisible = false;
                                                    if (DesktopRight != null)
                                                        DesktopRight.IsVisible = false;
                                                    if (DesktopHome != null)
                                                        DesktopHome.IsVisible = false;
                                                    if (RefreshContacts != null)
                                                        RefreshContacts.IsVisible = false;
                                                }
                                                else
                                                {
                                                    UserDialogs.Instance.ShowLoading(Strings.AppointmentUpdateLogBook);
                                                    await Task.Delay(250);

                                                    ((RxUserLogCarousel)mTabViews[lType]).Appear();
                                                    if (DesktopLeft != null)
                                                        DesktopLeft.IsVisible = true;
                                                    if (DesktopRight != null)
                                                        DesktopRight.IsVisible = true;
                                                    if (DesktopHome != null)
                                                        DesktopHome.IsVisible = true;
                                                    if (RefreshContacts != null)
                                                        RefreshContacts.IsVisible = false;
                                                    UserDialogs.Instance.HideLoading();
                                                }
                                            }
                                            else
                                            {
                                                ((RxUserLogCarousel)mTabViews[lType]).Disappear();
                                            }
                                            mTabViews[lType].IsVisible = lSelected;
                                            break;

                                        // Action tab. The button and its ContentView are turned
                                        // off at the start of the branch, so this tab is not left
                                        // highlighted. On a press it shows a loading overlay,
                                        // yields 250 ms and pushes a patient settings page. It
                                        // then restores the previous active tab's button and view
                                        // and returns before mActiveTab or HandleOnAppearing are
                                        // touched.
                                        case TTabType.ZORG_OPTIES:

                                            // Show settings screen for patient
                                            mTabButtons[lType].IsSelected = false;
                                            mTabViews[lType].IsVisible = false;
                                            if (lSelected)
                                            {
                                                DialogService.ShowLoading(Strings.Busy);
                                                await Task.Delay(250);

                                                // Only a signed-in IsMantelzorger user who has a
                                                // Patient gets a page. Otherwise nothing is pushed,
                                                // but the previous tab is still restored below.
                                                if (AccountService.Instance.User != null && AccountService.Instance.User.IsMantelzorger && AccountService.Instance.Patient != null)
                                                {
                                                    // An IsProef patient gets WelcomeAskNewPage(true),
                                                    // and any other patient gets
                                                    // InstellingenPatientPage. Both subscribe
                                                    // OnKoppelEvent, so a coupling made or undone on
                                                    // that page comes back into this page.
                                                    if (AccountService.Instance.Patient.IsProef)
                                                    {
                                                        // Temp patient account
                                                        // Change Patient name and password

                                                        var lPage = new WelcomeAskNewPage(true);
                                                        lPage.OnKoppelingEvent += OnKoppelEvent;
                                                        await this.Navigation.PushAsync(lPage);
                                                    }
                                                    else
                                                    {
                                                        var lPage = new InstellingenPatientPage();
                                                        lPage.OnKoppelingEvent += OnKoppelEvent;
                                                        await this.Navigation.PushAsync(lPage);
                                                    }
                                                }

                                                // The restored view stays hidden when
                                                // DisplayViewPatientNeeded returns true, and that
                                                // call also puts the matching text on
                                                // CouplingWarning. Example: a patient without a
                                                // Mantelzorger who returns to MIJN_DAG gets true, so
                                                // the carousel stays hidden and the caretaker-needed
                                                // text shows.
                                                mTabButtons[mActiveTab].IsSelected = true;
                                                if (mTabViews[mActiveTab] != null)
                                                {
                                                    mTabViews[mActiveTab].IsVisible = !DisplayViewPatientNeeded(mActiveTab);
                                                    UpdateCarouselSelectedIndex();
                                                }
                                                UserDialogs.Instance.HideLoading();
                                                // Leaves the lambda early. Tabs after this one in
                                                // enum order are not visited, and mActiveTab keeps
                                                // the previous tab.
                                                return;
                                            }
                                            break;

                                        // Same action pattern as ZORG_OPTIES but with no role
                                        // check: InstellingenPage is pushed for any user, with
                                        // OnKoppelEvent hooked.
                                        case TTabType.OPTIES:

                                            // Show settings screen
                                            mTabButtons[lType].IsSelected = false;
                                            mTabViews[lType].IsVisible = false;
                                            if (lSelected)
                                            {
                                                DialogService.ShowLoading(Strings.Busy);
                                                await Task.Delay(250);

                                                var lPage = new InstellingenPage();
                                                lPage.OnKoppelingEvent += OnKoppelEvent;
                                                await this.Navigation.PushAsync(lPage);
                                                mTabButtons[mActiveTab].IsSelected = true;
                                                if (mTabViews[mActiveTab] != null)
                                                {
                                                    mTabViews[mActiveTab].IsVisible = !DisplayViewPatientNeeded(mActiveTab);
                                                    UpdateCarouselSelectedIndex();
                                                }
                                                UserDialogs.Instance.HideLoading();
                                                return;
                                            }
                                            break;

                                        // On iOS, when ModelSettings.FirmwareVersion is older than
                                        // Preferences._MinFirmwareVersion (RxVersion.Compare below
                                        // zero), a version alert is shown and the lambda returns
                                        // at once. Otherwise the kiosk page opens when there is
                                        // internet, or an error shows when there is not. In both
                                        // of those cases the previous tab is restored, without a
                                        // loading overlay.
                                        case TTabType.KIOSK:
                                            mTabButtons[lType].IsSelected = false;
                                            mTabViews[lType].IsVisible = false;
                                            if (lSelected)
                                            {
                                                if (Preferences._IOS && RxVersion.Compare(ModelSettings.FirmwareVersion, Preferences._MinFirmwareVersion) < 0)
                                                {
                                                    DialogService.Alert(Strings.VersionErrorTitle, Strings.iOSVersionNotValidText);
                                                    return;
                                                }
                                                else if (ModelSettings.HasInternet)
                                                {
                                                    if (Preferences._IOS)
                                                        await Navigation.PushAsync(new RxHTMLKioskPage());
                                                    else
                                                        await Navigation.PushAsync(new RxHTMLKioskPage());
                                                }
                                                else
                                                {
                                                    DialogService.ShowError(Strings.NoInternetConnection);
                                                }

                                                mTabButtons[mActiveTab].IsSelected = true;
                                                if (mTabViews[mActiveTab] != null)
                                                {
                                                    mTabViews[mActiveTab].IsVisible = !DisplayViewPatientNeeded(mActiveTab);
                                                    UpdateCarouselSelectedIndex();
                                                }
                                                return;
                                            }
                                            break;

                                        // While the coupling view is visible, a press only
                                        // re-selects the FOTOS button and returns without opening
                                        // anything. Otherwise, with internet, the open is logged
                                        // through RxStats and MomentsPage is pushed; without
                                        // internet an error shows. The restore here uses the
                                        // coupling view's visibility, which is false in this
                                        // branch, so the active view is made visible again.
                                        case TTabType.FOTOS:
                                            mTabButtons[lType].IsSelected = false;
                                            mTabViews[lType].IsVisible = false;
                                            if (lSelected)
                                            {
                                                if (mAddCouplingView.IsVisible)
                                                {
                                                    mTabButtons[lType].IsSelected = true;
                                                }
                                                else
                                                {
                                                    if (ModelSettings.HasInternet)
                                                    {
                                                        UserDialogs.Instance.ShowLoading(string.Empty);
                                                        mTabButtons[lType].IsSelected = false;
                                                        mTabViews[lType].IsVisible = false;

                                                        RxStats.LogAction("Momenten.Open", string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                                                        RxStats.LogPage("Momenten");

                                                        await this.Navigation.PushAsync(new MomentsPage());
                                                        UserDialogs.Instance.HideLoading();
                                                    }
                                                    else
                                                    {
                                                        DialogService.ShowError(Strings.NoInternetConnection);
                                                    }

                                                    mTabButtons[mActiveTab].IsSelected = true;
                                                    if (mTabViews[mActiveTab] != null)
                                                    {
                                                        mTabViews[mActiveTab].IsVisible = !mAddCouplingView.IsVisible;
                                                        UpdateCarouselSelectedIndex();
                                                    }
                                                }
                                                return;
                                            }
                                            break;

                                        // With the coupling view visible, the SCREENSAVER button
                                        // is selected and mActiveTab is set to SCREENSAVER before
                                        // returning. Otherwise ScreensaverPage is pushed and the
                                        // previous tab is restored, as for the other action tabs.
                                        case TTabType.SCREENSAVER:

                                            mTabButtons[lType].IsSelected = false;
                                            mTabViews[lType].IsVisible = false;
                                            if (lSelected)
                                            {
                                                if (mAddCouplingView.IsVisible)
                                                {
                                                    mTabButtons[lType].IsSelected = true;
                                                    mActiveTab = TTabType.SCREENSAVER;
                                                }
                                                else
                                                {
                                                    await this.Navigation.PushAsync(new ScreensaverPage());

                                                    mTabButtons[mActiveTab].IsSelected = true;
                                                    if (mTabViews[mActiveTab] != null)
                                                    {
                                                        mTabViews[mActiveTab].IsVisible = !DisplayViewPatientNeeded(mActiveTab);
                                                        UpdateCarouselSelectedIndex();
                                                    }
                                                }
                                                return;
                                            }
                                            break;

                                        // Same firmware gate as KIOSK, shown through
                                        // UserDialogs.AlertAsync. On restore,
                                        // DisplayViewPatientNeeded only updates CouplingWarning:
                                        // the active view is made visible whatever it returns.
                                        case TTabType.POLYGON:
                                            mTabButtons[lType].IsSelected = false;
                                            mTabViews[lType].IsVisible = false;
                                            if (lSelected)
                                            {
                                                if (Preferences._IOS && RxVersion.Compare(ModelSettings.FirmwareVersion, Preferences._MinFirmwareVersion) < 0)
                                                {
                                                    UserDialogs.Instance.AlertAsync(Strings.iOSVersionNotValidText, Strings.VersionErrorTitle, Strings.OK);
                                                    return;
                                                }
                                                else if (ModelSettings.HasInternet)
                                                {
                                                    await this.Navigation.PushAsync(new RxMediaPage());
                                                }
                                                else
                                                {
                                                    DialogService.ShowError(Strings.NoInternetConnection);
                                                }

                                                mTabButtons[mActiveTab].IsSelected = true;
                                                if (mTabViews[mActiveTab] != null)
                                                {
                                                    DisplayViewPatientNeeded(mActiveTab);
                                                    mTabViews[mActiveTab].IsVisible = true;
                                                    UpdateCarouselSelectedIndex();
                                                }
                                                return;
                                            }
                                            break;
                                    }
                                }
                            }
                        }
                    }

                    // Reached only when no action tab returned early. A real change calls
                    // HandleOnAppearing for the new tab, which sends the location and refreshes
                    // the badges.
                    if (mActiveTab != lTabType)
                    {
                        HandleOnAppearing(lTabType);
                        Console.WriteLine("\nHandleOn appearing from tab select:");
                    }

                    // Set active tab
                    mActiveTab = lTabType;

                    Console.WriteLine(DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss]") + " Select complete Tab: " + ((TTabType)o).ToString());
                });

                // Buttons shared by all application types. The int parameter is the value the tab
                // command unboxes as TTabType.
                mTabButtons[TTabType.MIJN_DAG] = CreateTab(Strings.MijnDag, "icMijnDag", "icMijnDagHigh", lTabWidth, lTabHeight, lIconWidth, lIconHeight, mTabCommand, (int)TTabType.MIJN_DAG);
                mTabButtons[TTabType.MIJN_WEEK] = CreateTab(Strings.MijnWeek, "icMijnWeek", "icMijnWeekHigh", lTabWidth, lTabHeight, lIconWidth, lIconHeight, mTabCommand, (int)TTabType.MIJN_WEEK);
                mTabButtons[TTabType.CONTACT] = CreateTab(Strings.ChatContact, "icContact", "icContactHigh", lTabWidth, lTabHeight, lIconWidth, lIconHeight, mTabCommand, (int)TTabType.CONTACT);
                mTabButtons[TTabType.SPELEN] = CreateTab(Strings.Spelen, "icSpelen", "icSpelenHigh", lTabWidth, lTabHeight, lIconWidth, lIconHeight, mTabCommand, (int)TTabType.SPELEN);
                mTabButtons[TTabType.FOTOS] = CreateTab(Strings.Fotos, "icFotos", "icFotosHigh", lTabWidth, lTabHeight, lIconWidth, lIconHeight, mTabCommand, (int)TTabType.FOTOS);
                mTabButtons[TTabType.SCREENSAVER] = CreateTab(Strings.Screensaver, "icScreensaver", "icScreensaverHigh", lTabWidth, lTabHeight, lIconWidth, lIconHeight, mTabCommand, (int)TTabType.SCREENSAVER);
                mTabButtons[TTabType.OPTIES] = CreateTab(Strings.Instellingen2, "icOpties", "icOptiesHigh", lTabWidth, lTabHeight, lIconWidth, lIconHeight, mTabCommand, (int)TTabType.OPTIES);

                // Required on Android phone
                mAddCouplingView = new MandatoryCouplingView();
                // Starts hidden. The tab command and HandleOnAppearing read its IsVisible to
                // decide whether tab content may show.
                mAddCouplingView.IsVisible = false;
                // OnKoppelingEvent is reached through the type name, so it is a static event, and
                // this page's OnKoppelEvent is subscribed to it independently of the
                // mAddCouplingView instance.
                MandatoryCouplingView.OnKoppelingEvent += OnKoppelEvent;

                // Create widget carousels
                mTabViews[TTabType.MIJN_DAG] = new RxDagCarousel()
                {
                    BackgroundColor = RxColors.DESKTOP_WINDOW2_COLOR,
                    Orientation = ScrollOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    IsVisible = false
                };
                // All tab views start hidden; the first tab command, run at the end of the
                // constructor, decides which one becomes visible.
                mTabViews[TTabType.MIJN_WEEK] = new RxWeekCarousel()
                {
                    Orientation = ScrollOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    IsVisible = false
                };
                mTabViews[TTabType.CONTACT] = new ContactView() { IsVisible = false };
                mTabViews[TTabType.SPELEN] = new MijnSpelView() { IsVisible = false };
                // FOTOS, ZORG_OPTIES, SCREENSAVER and OPTIES open separate pages, so these
                // coloured ContentViews only give the tab loop something to hide.
                mTabViews[TTabType.FOTOS] = new ContentView() { BackgroundColor = Color.Purple, IsVisible = false };
                mTabViews[TTabType.ZORG_OPTIES] = new ContentView() { BackgroundColor = Color.Gray, IsVisible = false };
                mTabViews[TTabType.SCREENSAVER] = new ContentView() { BackgroundColor = Color.Gray, IsVisible = false };
                mTabViews[TTabType.OPTIES] = new ContentView() { BackgroundColor = Color.Gray, IsVisible = false };

                // Adds the role-specific tabs. A MANTELZORGER build gets LOGBOEK, KIOSK and
                // ZORG_OPTIES buttons and views, replacing the ZORG_OPTIES view created above. A
                // PATIENT build gets POLYGON. Any other ApplicationType adds neither set.
                switch (ModelSettings.ApplicationType)
                {
                    case TApplicationType.MANTELZORGER:

                        // Usercarousel
                        mTabViews[TTabType.LOGBOEK] = new RxUserLogCarousel() { Orientation = ScrollOrientation.Horizontal, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand, IsVisible = false };

                        mTabViews[TTabType.KIOSK] = new ContentView() { BackgroundColor = Color.Yellow, IsVisible = false };
                        mTabViews[TTabType.ZORG_OPTIES] = new ContentView() { BackgroundColor = Color.Yellow, IsVisible = false };
                        mTabButtons[TTabType.KIOSK] = CreateTab(Strings.KIOSK, "icKiosk", "icLogboekHigh", lTabWidth, lTabHeight, lIconWidth, lIconHeight, mTabCommand, (int)TTabType.KIOSK);
                        mTabButtons[TTabType.LOGBOEK] = CreateTab(Strings.Logboek, "icLogboek", "icLogboekHigh", lTabWidth, lTabHeight, lIconWidth, lIconHeight, mTabCommand, (int)TTabType.LOGBOEK);
                        mTabButtons[TTabType.ZORG_OPTIES] = CreateTab(Strings.PatientInstellingen2, "iczorgopties", "iczorgoptiesHigh", lTabWidth, lTabHeight, lIconWidth, lIconHeight, mTabCommand, (int)TTabType.ZORG_OPTIES);
                        // ZORG_OPTIES gets its own font size instead of CreateTab's FontsizeM: 45
                        // percent of FontsizeM plus FontsizeS. With FontsizeM 20 and FontsizeS 16,
                        // that gives (20 + 16) * 0.45 = 16.2.
                        mTabButtons[TTabType.ZORG_OPTIES].FontSize = (RxFonts.FontsizeM + RxFonts.FontsizeS) * 0.45;
                        break;

                    case TApplicationType.PATIENT:

                        mTabButtons[TTabType.POLYGON] = CreateTab("Polygoon", "icPolygon", "icPolygonHigh", lTabWidth, lTabHeight, lIconWidth, lIconHeight, mTabCommand, (int)TTabType.POLYGON);
                        mTabViews[TTabType.POLYGON] = new ContentView() { BackgroundColor = Color.Gray, IsVisible = false };
                        break;
                }

                // Create toolbar grid containing buttons
                CreateTabGrid(lLandscape);

                // Create desktop grid growing
                int lDesktopArrowWidth = ModelSettings.ScaleUniform(50);
                int lDesktopArrowHeight = ModelSettings.ScaleUniform(50);
                // Runs synchronously on a tap. IsUpdatingContacts is raised around UnloadCache and
                // RefreshContacts(true), so IsHandlingProcess reports the refresh while those
                // calls run.
                RefreshContacts = new RxImageButton()
                {
                    TranslationY = ModelSettings.ScaleY(8),
                    BackgroundColor = Color.Transparent,
                    IconWidthRequest = lDesktopArrowWidth,
                    IconHeightRequest = lDesktopArrowHeight,
                    IconOrientation = XLabs.Enums.ImageOrientation.ImageOnTop,
                    IconSource = RxImageSource.FromFile("DskBtnRefresh"),
                    Text = Strings.Refresh,
                    TextColor = RxColors.DESKTOP_TEXT_COLOR,
                    VerticalTextAlignment = Xamarin.Forms.TextAlignment.End,
                    HorizontalTextAlignment = Xamarin.Forms.TextAlignment.Center,
                    WidthRequest = Preferences._DesktopSideWidth,
                    HeightRequest = lDesktopArrowHeight + RxFonts.LabelSizeM,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Start,
                    Command = new Command((o) => {
                        ScreensaverPage.Touch();
                        IsUpdatingContacts = true;
                        // The CONTACT view is looked up with ContainsKey and an as-cast, so a
                        // missing view or a view of another type skips the refresh.
                        ContactView lContact = mTabViews.ContainsKey(MijnDagPage.TTabType.CONTACT) ? mTabViews[MijnDagPage.TTabType.CONTACT] as ContactView : null;
                        if (lContact != null)
                        {
                            lContact.UnloadCache();
                            lContact.RefreshContacts(true);
                        }
                        IsUpdatingContacts = false;
                    }),
                    IsVisible = false
                };
                // No IsVisible is set here, so it starts visible until the first tab command sets
                // it. Its command clears the active carousel and selects today. OnAppearing and
                // UpdateUserData also execute it with a null parameter.
                DesktopHome = new RxImageButton()
                {
                    TranslationY = ModelSettings.ScaleY(8),
                    BackgroundColor = Color.Transparent,
                    IconWidthRequest = lDesktopArrowWidth,
                    IconHeightRequest = lDesktopArrowHeight,
                    IconOrientation = XLabs.Enums.ImageOrientation.ImageOnTop,
                    IconSource = RxImageSource.FromFile("DskBtnHome.png"),
                    Text = Strings.ChatToday,
                    TextColor = RxColors.DESKTOP_TEXT_COLOR,
                    VerticalTextAlignment = Xamarin.Forms.TextAlignment.End,
                    HorizontalTextAlignment = Xamarin.Forms.TextAlignment.Center,
                    WidthRequest = Preferences._DesktopSideWidth,
                    HeightRequest = lDesktopArrowHeight + RxFonts.LabelSizeM,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Start,
                    Command = new Command(() => {
                        ScreensaverPage.Touch();
                        // The carousel work is posted to the main thread. For MIJN_DAG, MIJN_WEEK
                        // and LOGBOEK it shows a loading overlay, waits 250 ms, clears the
                        // carousel and selects DateTime.Now. Any other active tab does nothing.
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            switch (mActiveTab)
                            {
                                case TTabType.MIJN_DAG:
                                    if (mTabViews.ContainsKey(mActiveTab) && mTabViews[mActiveTab] != null)
                                    {
                                        RxDagCarousel lDagCarousel = (RxDagCarousel)mTabViews[TTabType.MIJN_DAG];
                                        DialogService.ShowLoading("Agenda bijwerken...");
                                        await Task.Delay(250);
                                        if (lDagCarousel != null)
                                        {
                                            lDagCarousel.Clear();
                                            lDagCarousel.SelectDay(DateTime.Now);
                                        }
                                        DialogService.HideLoading();
                                    }
                                    break;

                                case TTabType.MIJN_WEEK:
                                    if (mTabViews.ContainsKey(mActiveTab) && mTabViews[mActiveTab] != null)
                                    {
                                        RxWeekCarousel lWeekCarousel = (RxWeekCarousel)mTabViews[TTabType.MIJN_WEEK];
                                        DialogService.ShowLoading("Agenda bijwerken...");
                                        await Task.Delay(250);
                                        if (lWeekCarousel != null)
                                        {
                                            lWeekCarousel.Clear();
                                            lWeekCarousel.SelectDay(DateTime.Now);
                                        }
                                        DialogService.HideLoading();
                                    }
                                    break;
                                case TTabType.LOGBOEK:
                                    if (mTabViews.ContainsKey(mActiveTab) && mTabViews[mActiveTab] != null)
                                    {
                                        RxUserLogCarousel lUserCarousel = (RxUserLogCarousel)mTabViews[TTabType.LOGBOEK];
                                        DialogService.ShowLoading("Logboek bijwerken...");
                                        await Task.Delay(250);
                                        if (lUserCarousel != null)
                                        {
                                            lUserCarousel.Clear();
                                            lUserCarousel.SelectDay(DateTime.Now);
                                        }
                                        DialogService.HideLoading();
                                    }
                                    break;
                            }
                        });
                    })
                };
                // Pages forward on the active carousel. The range is extended to include
                // SelectedIndex + 1 before moving, so repeated taps keep finding a next page. The
                // new index is then clamped to PageCount - 1.
                DesktopRight = new RxImageButton()
                {
                    WidthRequest = lDesktopArrowWidth,
                    HeightRequest = lDesktopArrowHeight,
                    BackgroundColor = Color.Transparent,
                    Source = RxImageSource.FromFile("DskBtnRight.png"),
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    Command = new Command((o) => {
                        ScreensaverPage.Touch();
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            switch (mActiveTab)
                            {
                                case TTabType.MIJN_DAG:
                                    if (mTabViews.ContainsKey(mActiveTab) && mTabViews[mActiveTab] != null)
                                    {
                                        RxDagCarousel lDagCarousel = (RxDagCarousel)mTabViews[TTabType.MIJN_DAG];
                                        if (lDagCarousel != null)
                                        {
                                            // Build infinite loop
                                            lDagCarousel.ExtendRangeTo(lDagCarousel.SelectedIndex + 1);
                                            // Example: SelectedIndex 4 with PageCount 6 after the
                                            // extension gives Min(5, 5) = 5. If the extension left
                                            // PageCount at 5, the index stays at 4.
                                            int lNewIndex = Math.Min(lDagCarousel.PageCount - 1, lDagCarousel.SelectedIndex + 1);
                                            // On iOS the move is an animated scroll to lNewIndex *
                                            // Preferences.AgendaPageWidth; for example, index 5
                                            // with width 800 scrolls to x = 4000. Other platforms
                                            // set SelectedIndex directly.
                                            if (Preferences._IOS)
                                            {
                                                await lDagCarousel.ScrollToAsync(lNewIndex * Preferences.AgendaPageWidth, 0, true);
                                            }
                                            else
                                            {
                                                lDagCarousel.SelectedIndex = lNewIndex;
                                            }
                                        }
                                    }
                                    break;

                                case TTabType.MIJN_WEEK:
                                    if (mTabViews.ContainsKey(mActiveTab) && mTabViews[mActiveTab] != null)
                                    {
                                        RxWeekCarousel lWeekCarousel = (RxWeekCarousel)mTabViews[TTabType.MIJN_WEEK];
                                        if (lWeekCarousel != null)
                                        {
                                            // Build infinite loop
                                            lWeekCarousel.ExtendRangeTo(lWeekCarousel.SelectedIndex + 1);
                                            int lNewIndex = Math.Min(lWeekCarousel.PageCount - 1, lWeekCarousel.SelectedIndex + 1);
                                            if (Preferences._IOS)
                                            {
                                                await lWeekCarousel.ScrollToAsync(lNewIndex * Preferences.AgendaPageWidth, 0, true);
                                            }
                                            else
                                            {
                                                lWeekCarousel.SelectedIndex = lNewIndex;
                                            }
                                        }
                                    }
                                    break;
                                case TTabType.LOGBOEK:
                                    if (mTabViews.ContainsKey(mActiveTab) && mTabViews[mActiveTab] != null)
                                    {
                                        RxUserLogCarousel lUserCarousel = (RxUserLogCarousel)mTabViews[TTabType.LOGBOEK];
                                        if (lUserCarousel != null)
                                        {
                                            // Build infinite loop
                                            lUserCarousel.ExtendRangeTo(lUserCarousel.SelectedIndex + 1);
                                            int lNewIndex = Math.Min(lUserCarousel.PageCount - 1, lUserCarousel.SelectedIndex + 1);
                                            if (Preferences._IOS)
                                            {
                                                await lUserCarousel.ScrollToAsync(lNewIndex * Preferences.AgendaPageWidth, 0, true);
                                            }
                                            else
                                            {
                                                lUserCarousel.SelectedIndex = lNewIndex;
                                            }
                                        }
                                    }
                                    break;
                                default:
                                    break;
                            }
                        });
                    })
                };
                // Pages backward on the active carousel. There is no range extension here, and the
                // index is clamped at 0, so SelectedIndex 0 stays 0 and 3 becomes 2. iOS scrolls
                // to the page offset as DesktopRight does.
                DesktopLeft = new RxImageButton()
                {
                    WidthRequest = lDesktopArrowWidth,
                    HeightRequest = lDesktopArrowHeight,
                    BackgroundColor = Color.Transparent,
                    Source = RxImageSource.FromFile("DskBtnLeft.png"),
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    Command = new Command((o) => {
                        ScreensaverPage.Touch();
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            switch (mActiveTab)
                            {
                                case TTabType.MIJN_DAG:
                                    if (mTabViews.ContainsKey(mActiveTab) && mTabViews[mActiveTab] != null)
                                    {
                                        RxDagCarousel lDagCarousel = (RxDagCarousel)mTabViews[TTabType.MIJN_DAG];
                                        if (lDagCarousel != null)
                                        {
                                            // Build infinite loop
                                            int lNewIndex = Math.Max(0, lDagCarousel.SelectedIndex - 1);
                                            if (Preferences._IOS)
                                            {
                                                await lDagCarousel.ScrollToAsync(lNewIndex * Preferences.AgendaPageWidth, 0, true);
                                            }
                                            else
                                            {
                                                lDagCarousel.SelectedIndex = lNewIndex;
                                            }
                                        }
                                    }
                                    break;
                                case TTabType.MIJN_WEEK:
                                    if (mTabViews.ContainsKey(mActiveTab) && mTabViews[mActiveTab] != null)
                                    {
                                        RxWeekCarousel lWeekCarousel = (RxWeekCarousel)mTabViews[TTabType.MIJN_WEEK];
                                        if (lWeekCarousel != null)
                                        {
                                            // Build infinite loop
                                            int lNewIndex = Math.Max(0, lWeekCarousel.SelectedIndex - 1);
                                            if (Preferences._IOS)
                                            {
                                                await lWeekCarousel.ScrollToAsync(lNewIndex * Preferences.AgendaPageWidth, 0, true);
                                            }
                                            else
                                            {
                                                lWeekCarousel.SelectedIndex = lNewIndex;
                                            }
                                        }
                                    }
                                    break;
                                case TTabType.LOGBOEK:
                                    if (mTabViews.ContainsKey(mActiveTab) && mTabViews[mActiveTab] != null)
                                    {
                                        RxUserLogCarousel lUserCarousel = (RxUserLogCarousel)mTabViews[TTabType.LOGBOEK];
                                        if (lUserCarousel != null)
                                        {
                                            // Build infinite loop
                                            int lNewIndex = Math.Max(0, lUserCarousel.SelectedIndex - 1);
                                            if (Preferences._IOS)
                                            {
                                                await lUserCarousel.ScrollToAsync(lNewIndex * Preferences.AgendaPageWidth, 0, true);
                                            }
                                            else
                                            {
                                                lUserCarousel.SelectedIndex = lNewIndex;
                                            }
                                        }
                                    }
                                    break;
                                default:
                                    break;
                            }
                        });
                    })
                };

                // Sits at the bottom of the centre cell over the tab views at opacity 0.6.
                // DisplayViewPatientNeeded replaces this initial text and sets the visibility.
                CouplingWarning = new RxImageButton()
                {
                    Text = Strings.WarningCouplingCaretakerNeeded,
                    TextColor = Color.White,
                    FontFamily = "DIN-Regular",
                    FontSize = RxFonts.FontsizeMPlus,
                    VerticalTextAlignment = Xamarin.Forms.TextAlignment.Center,
                    HorizontalTextAlignment = Xamarin.Forms.TextAlignment.Start,
                    Padding = new Thickness(Preferences._PaddingSmall),
                    BackgroundColor = Color.Red,
                    Opacity = 0.6,
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.End,
                    Command = new Command(async (o) =>
                    {
                        // CouplingWarningPressed blocks re-entry while the awaited navigation
                        // runs. Without a signed-in User the tap is ignored.
                        if (!CouplingWarningPressed && AccountService.Instance.User != null)
                        {
                            CouplingWarningPressed = true;
                            if (AccountService.Instance.User.IsPatient)
                            {
                                // A patient runs the shared add-contact command on
                                // MandatoryCouplingView, with this button as the parameter. Other
                                // users get WelcomeAskNewPage with OnKoppelEvent hooked.
                                MandatoryCouplingView.mAddContactCommand.Execute(CouplingWarning);
                            }
                            else
                            {
                                var lPage = new WelcomeAskNewPage(true);
                                lPage.OnKoppelingEvent += OnKoppelEvent;
                                await this.Navigation.PushAsync(lPage);
                            }
                            // Opacity goes back to 0.6 and the guard is cleared after PushAsync
                            // completes, so a later tap works again.
                            CouplingWarning.Opacity = 0.6;
                            CouplingWarningPressed = false;
                        }
                    })
                };

                //
                // Tab grid of mijn dag page
                //
				DesktopGrid = new Grid() {
					RowSpacing = 0,
					ColumnSpacing = 0,
					BackgroundColor = RxColors.DESKTOP_BKG_COLOR,
					HorizontalOptions = LayoutOptions.Fill,
					VerticalOptions = LayoutOptions.Start
				};
				// Row heights are star weights, so only their ratio matters. If ScaleY multiplies
				// by one factor, the rows take 20/648, 500/648 and 128/648 of the height, about 3,
				// 77 and 20 percent. Row 1 holds the content and row 2 the tab strip.
				DesktopGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(ModelSettings.ScaleY(20), GridUnitType.Star) });
				DesktopGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(ModelSettings.ScaleY(500), GridUnitType.Star) });
				DesktopGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(ModelSettings.ScaleY(128), GridUnitType.Star) });
				// The centre column has the absolute width Preferences._DesktopPageWidth. Both
				// side columns carry the same star weight, so they split the remaining width
				// equally.
				DesktopGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(Preferences._DesktopSideWidth, GridUnitType.Star) });
				DesktopGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(Preferences._DesktopPageWidth, GridUnitType.Absolute) });
				DesktopGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(Preferences._DesktopSideWidth, GridUnitType.Star) });
                // Every tab view goes into the same centre cell (1,1); the tab command decides
                // which one is visible.
                for (int i = 0; i < (int)TTabType.COUNT; i++)
                {
                    TTabType lType = (TTabType)i;
                    if (mTabViews.ContainsKey(lType) && mTabViews[lType] != null)
                    {
                        DesktopGrid.Children.Add(mTabViews[lType], 1, 1);
                    }
                }
                // Added after the tab views, so it is drawn above them in the same cell.
                DesktopGrid.Children.Add(mAddCouplingView, 1, 1);
                // Three buttons share the left cell: RefreshContacts and DesktopHome align to the
                // top, and DesktopLeft to the vertical centre. The CONTACT branch shows
                // RefreshContacts only with DesktopHome hidden, and the carousel branches do the
                // reverse.
                DesktopGrid.Children.Add(RefreshContacts, 0, 1);
                DesktopGrid.Children.Add(DesktopHome, 0, 1);
                DesktopGrid.Children.Add(DesktopLeft, 0, 1);
                DesktopGrid.Children.Add(DesktopRight, 2, 1);
                // Grid.Children.Add(view, left, right, top, bottom) uses exclusive right and
                // bottom edges, so this covers columns 0 to 2 of row 2 and the tab strip spans the
                // full width. CreateTabGrid uses the same call when it swaps in a rebuilt strip.
                DesktopGrid.Children.Add(TabGrid, 0, 3, 2, 3);
                // Added last, so the warning is drawn above both the tab views and the coupling
                // view.
                DesktopGrid.Children.Add(CouplingWarning, 1, 1);

                // Create painting grid
                Grid lMainGrid = new Grid()
                {
                    BackgroundColor = RxColors.DESKTOP_BKG_COLOR,
                    ColumnSpacing = 0,
                    RowSpacing = 0,
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill
                };
                // Star weights 126 and 642 split the page between HeaderGrid and DesktopGrid,
                // about 16 and 84 percent if ScaleY scales both by the same factor.
                lMainGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(ModelSettings.ScaleY(126), GridUnitType.Star) });
                lMainGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(ModelSettings.ScaleY(642), GridUnitType.Star) });
                lMainGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(ModelSettings.ScaleX(1024), GridUnitType.Star) });
                lMainGrid.Children.Add(HeaderGrid, 0, 0);
                lMainGrid.Children.Add(DesktopGrid, 0, 1);

                // Set main layout of content page
				this.Content = lMainGrid;

                // Select first tab
                mTabCommand.Execute(0);

                Console.WriteLine("SUBSCRIPTIONS MIJNDAG END");

                // Subscribed once here; OnExit removes it again.
                App.Instance.OnResumeEvent += OnResume;
            }
            catch (Exception e)
            {
                // The full exception text, including the stack trace, is shown with the page title
                // as the alert title, and the constructor then finishes with whatever was built.
                string lInfo = e.ToString();
                DisplayAlert(Title, lInfo, Strings.EULA_OKBTN, Strings.CANCEL);
            }
            Console.WriteLine(DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss]") + " Construct mijn Dag End");
		}

        // Called when tab is selected
        public void HandleOnAppearing(TTabType pTabType)
        {
            // Sends the selected tab's location string through RxNotificationHub.SendLocation. It
            // calls OnAppear on the contact view when CONTACT is shown without the coupling view.
            // It then refreshes the contact badge unforced, so the server is queried only once 30
            // minutes have passed, and refreshes the task badge. Callers are the tab command on a
            // real change, the CONTACT branch and OnAppearing.
            ScreensaverPage.Touch();
            Console.WriteLine("HandleOnappearing:" + pTabType.ToString());

            // A tab without a view in this build sends no location, but the badge refreshes below
            // still run.
            if (mTabViews.ContainsKey(pTabType))
            {
                switch (pTabType)
                {
                    case TTabType.CONTACT:
                        RxNotificationHub.SendLocation("Contact pagina");
                        if (mAddCouplingView.IsVisible == false)
                            ((ContactView)mTabViews[pTabType]).OnAppear();
                        break;
                    case TTabType.FOTOS:
                        RxNotificationHub.SendLocation("Foto pagina");
                        break;
                    case TTabType.KIOSK:
                        RxNotificationHub.SendLocation("Kiosk pagina");
                        break;
                    case TTabType.LOGBOEK:
                        RxNotificationHub.SendLocation("Logboek pagina");
                        break;
                    case TTabType.MIJN_DAG:
                        RxNotificationHub.SendLocation("Mijn dag pagina");
                        break;
                    case TTabType.MIJN_WEEK:
                        RxNotificationHub.SendLocation("Mijn week pagina");
                        break;
                    case TTabType.ZORG_OPTIES:
                        RxNotificationHub.SendLocation("Instellingen zorgontvanger pagina");
                        break;
                    case TTabType.OPTIES:
                        RxNotificationHub.SendLocation("Instellingen pagina");
                        break;
                    case TTabType.SCREENSAVER:
                        RxNotificationHub.SendLocation("Screensaver pagina");
                        break;
                    case TTabType.POLYGON:
                        RxNotificationHub.SendLocation("Polygon pagina");
                        break;
                    case TTabType.SPELEN:
                        RxNotificationHub.SendLocation("Spelen pagina");
                        break;
                    default:
                        break;
                }
            }

            // Redraw
            RefreshContactButton(false);

            // Redraw
            RefreshDementiaBadge();

            Console.WriteLine("Done HandleOnappearing:" + pTabType.ToString());
        }
        /// <summary>
        /// Subscribes the notification handlers. It pairs with OnExit, which removes them by the
        /// same subscriber ids.
        /// </summary>
        public void OnEnter()
        {
            Console.WriteLine(DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss]") + "SUBSCRIPTIONS MIJNDAG START");
            this.EnableHandlers();
        }
        /// <summary>
        /// Tears the page down on leaving. The carousels get Disappear and then HardClear, the
        /// notification and resume handlers are removed, the RxImageSource cache is cleared, and
        /// the contact-badge throttle is reset. After the reset, the next RefreshContactButton call
        /// queries the server whatever its pForce value.
        /// </summary>
        public void OnExit()
        {
            if (mTabViews != null)
            {
                // Each carousel is stopped with Disappear before HardClear empties it; missing
                // keys or null views are skipped.
                if (mTabViews.ContainsKey(MijnDagPage.TTabType.MIJN_DAG) && mTabViews[MijnDagPage.TTabType.MIJN_DAG] != null)
                {
                    ((RxDagCarousel)mTabViews[MijnDagPage.TTabType.MIJN_DAG]).Disappear();
                    ((RxDagCarousel)mTabViews[MijnDagPage.TTabType.MIJN_DAG]).HardClear();
                }
                if (mTabViews.ContainsKey(MijnDagPage.TTabType.MIJN_WEEK) && mTabViews[MijnDagPage.TTabType.MIJN_WEEK] != null)
                {
                    ((RxWeekCarousel)mTabViews[MijnDagPage.TTabType.MIJN_WEEK]).Disappear();
                    ((RxWeekCarousel)mTabViews[MijnDagPage.TTabType.MIJN_WEEK]).HardClear();
                }
                if (mTabViews.ContainsKey(MijnDagPage.TTabType.LOGBOEK) && mTabViews[MijnDagPage.TTabType.LOGBOEK] != null)
                {
                    ((RxUserLogCarousel)mTabViews[MijnDagPage.TTabType.LOGBOEK]).Disappear();
                    ((RxUserLogCarousel)mTabViews[MijnDagPage.TTabType.LOGBOEK]).HardClear();
                }
            }
            // The resume handler added in the constructor is removed here as well as the hub
            // subscriptions.
            this.DisableHandlers();
            App.Instance.OnResumeEvent -= OnResume;

            RxImageSource.Clear();

            _LastRefreshContactButtonDate = DateTime.MinValue;
        }
        /// <summary>
        /// Registers six RxNotificationHub handlers under "MijnDagPage-" ids, which DisableHandlers
        /// uses to remove exactly these. Each handler ignores commands while App.SigningOut is set,
        /// while no one is signed in, or when the command is null. The chat, pong, ping and signoff
        /// handlers also drop commands sent from this account's own unique id. UI work is posted to
        /// the main thread.
        /// </summary>
        void EnableHandlers()
        {
            // On receive chat
            RxNotificationHub.Subscribe("chat", "MijnDagPage-chat", this, (pCMD, pID, pPage) =>
            {
                if (App.SigningOut || pCMD == null || !AccountService.Instance._IsSignedIn || (AccountService.Instance.GetUniqueId() == pCMD._FromID) )
                    return;

                Device.BeginInvokeOnMainThread(async () =>
                {
                    // The awaited count update for the sender finishes before the contact view
                    // refresh and the forced badge refresh run.
                    await AccountService.Instance.CheckFromUniqueIdAndUpdateMessageCount(pCMD._FromID);
                    RefreshContactView(string.Empty);
                    RefreshContactButton(true);
                });
            });

            // On receive pong
            RxNotificationHub.Subscribe("pong", "MijnDagPage-pong", this, (pCMD, pID, pPage) =>
            {
                // Pong, ping and signoff only mark ContactView dirty and redraw through
                // UpdateContactView, which refreshes the list only while CONTACT is the active
                // tab.
                if (App.SigningOut || pCMD == null || !AccountService.Instance._IsSignedIn || (AccountService.Instance.GetUniqueId() == pCMD._FromID) )
                    return;

                Device.BeginInvokeOnMainThread(() =>
                {
                    ContactView._IsDirty = true;
                    // Redraw contacts
                    UpdateContactView();
                });
            });

            // On receive ping
            RxNotificationHub.Subscribe("ping", "MijnDagPage-ping", this, (pCMD, pID, pPage) =>
            {
                if (App.SigningOut || pCMD == null || !AccountService.Instance._IsSignedIn || (AccountService.Instance.GetUniqueId() == pCMD._FromID) )
                    return;

                Device.BeginInvokeOnMainThread(() =>
                {
                    ContactView._IsDirty = true;
                    // Redraw contacts
                    UpdateContactView();
                });
            });

            // On receive signoff
            RxNotificationHub.Subscribe("signoff", "MijnDagPage-signoff", this, (pCMD, pID, pPage) =>
            {
                if (App.SigningOut || pCMD == null || !AccountService.Instance._IsSignedIn || (AccountService.Instance.GetUniqueId() == pCMD._FromID) )
                    return;

                Device.BeginInvokeOnMainThread(() =>
                {
                    ContactView._IsDirty = true;
                    // Redraw contacts
                    UpdateContactView();
                });
            });

            // New update chat message received
            RxNotificationHub.Subscribe("userrefresh", "MijnDagPage-userrefresh", this, (pCMD, pID, pPage) =>
            {
                // Errors while reading or posting the command are caught, shown with their stack
                // trace, and App.SigningOut is cleared. The work posted to the main thread runs
                // later, outside this try.
                try
                {
                    if (App.SigningOut || pCMD == null || !AccountService.Instance._IsSignedIn)
                        return;

                    // From other
                    if (AccountService.Instance.GetUniqueId() != pCMD._FromID)
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            // The "type" field picks the dataset in UpdateUserData (user, agenda,
                            // moments or all), "userid" names whose data changed, and "flag" is
                            // passed on as pFlag.
                            string lType = pCMD.Get("type");
                            string lUser = pCMD.Get("userid");
                            string lFlag = pCMD.Get("flag");
                            UpdateUserData(pCMD._FromID, lUser, lType, lFlag);
                        });
                    }
                }
                catch (Exception e)
                {
                    DialogService.Alert(": Error userrefresh", e.StackTrace);
                    App.SigningOut = false;
                }
            });

            // Mantelzorger has quit coupling
            RxNotificationHub.Subscribe("userlogout", "MijnDagPage-userlogout", this, (pCMD, pID, pPage) =>
            {
                if (App.SigningOut || pCMD == null || !AccountService.Instance._IsSignedIn)
                    return;

                // A logout sent by this same account is ignored when ModelData.IsUniqueInstanceId
                // also accepts the command's "device" field.
                if (AccountService.Instance.GetUniqueId() == pCMD._FromID && ModelData.IsUniqueInstanceId(pCMD.Get("device")))
                {
                    // From us
                }
                else
                {
                    // Any other logout forces an IsMantelzorger user out through App.ForceSignOut.
                    // Other users reload as a "user" refresh for their patient unique id, then see
                    // an alert that names the other side.
                    if (AccountService.Instance.User.IsMantelzorger)
                    {
                        if (AccountService.Instance.GetUniqueId() == pCMD._FromID && ModelData.IsUniqueInstanceId(pCMD.Get("device")))
                        {
                            // From us
                        }
                        else
                        {
                            App.ForceSignOut();
                        }
                    }
                    else
                    {
                        // Remove mantelzorger from users list and refresh contact screen
                        UpdateUserData(pCMD._FromID, AccountService.Instance.GetPatientUniqueId(), "user", string.Empty);

                        // The name depends on the role. With no User it is empty. An
                        // IsMantelzorger user gets the Patient's FullName, or a fixed phrase when
                        // there is no Patient. Any other user gets a fixed phrase.
                        string lMZName = AccountService.Instance.User == null ? string.Empty : (AccountService.Instance.User.IsMantelzorger ? (AccountService.Instance.Patient == null ? "uw zorgontvanger" : AccountService.Instance.Patient.FullName) : "uw mantelzorger");
                        DialogService.Alert(Strings.Koppelingen, string.Format(Strings.HasUnfriended, lMZName));
                    }
                }
            });
        }
        /// <summary>
        /// Removes the six subscriptions made by EnableHandlers, using the same message names and
        /// ids.
        /// </summary>
        void DisableHandlers()
        {
            RxNotificationHub.UnSubscribe("chat", "MijnDagPage-chat");
            RxNotificationHub.UnSubscribe("pong", "MijnDagPage-pong");
            RxNotificationHub.UnSubscribe("ping", "MijnDagPage-ping");
            RxNotificationHub.UnSubscribe("signoff", "MijnDagPage-signoff");
            RxNotificationHub.UnSubscribe("userrefresh", "MijnDagPage-userrefresh");
            RxNotificationHub.UnSubscribe("userlogout", "MijnDagPage-userlogout");
        }

        // Page layout stuff
		protected override void OnAppearing()
		{
            // Runs each time the page is shown, including on return from pushed pages such as the
            // settings, kiosk or moments pages.
            RxStats.LogPage("Hoofdmenu");

			base.OnAppearing();

            // Prepare alerts
            RxAlarmPage._AlarmActive = true;
            // ModelSettings.OnBackPressedEnabled is false while this page is showing and is set
            // back to true in OnDisappearing.
            ModelSettings.OnBackPressedEnabled = false;

            // For the carousel tabs, the Home command clears the carousel and selects today each
            // time the page reappears.
            switch (mActiveTab)
            {
                case TTabType.MIJN_DAG:
                case TTabType.MIJN_WEEK:
                case TTabType.LOGBOEK:
                    if (DesktopHome != null)
                    {
                        DesktopHome.Command.Execute(null);
                    }
                    break;
            }
            // Forced, so the unread count is fetched on each appearance regardless of the
            // 30-minute throttle, as long as there is internet and no refresh is already running.
            RefreshContactButton(true);

            // HandleOnAppearing runs only once an Account exists. Its own unforced contact-badge
            // call comes right after the forced one above, while that one's posted work cannot yet
            // have run, so it is dropped by the running flag.
            if (AccountService.Instance.Account != null)
            {
                HandleOnAppearing(mActiveTab);
            }
		}
		protected override void OnDisappearing()
		{
            // Disable WM handling
            ModelSettings.OnBackPressedEnabled = true;

            // Redraw active tab
            Console.WriteLine(DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss]") + " OnDisappearing: " + mActiveTab.ToString());

			base.OnDisappearing();
		}
		/// <summary>
		/// Builds a new tab strip and a new HeaderGrid for the current ApplicationType. The column
		/// width is ScaleUniform(93), or ScaleUniform(85) when lDoNotAsk is false and the user
		/// IsMantelzorger. Eight columns are defined, and a MANTELZORGER build adds two more for
		/// its ten buttons. If DesktopGrid exists, the previous strip is removed and the new one
		/// added. During construction DesktopGrid is still null, so the constructor adds TabGrid
		/// itself.
		/// </summary>
		private void CreateTabGrid( bool lDoNotAsk )
		{
			double lTabWidth = ModelSettings.ScaleUniform(105);
			double lTabHeight = (Preferences._MijnDagTabHeight);
			double lIconWidth = ModelSettings.ScaleUniform(80);
			double lIconHeight = ModelSettings.ScaleUniform(80);
			lTabWidth = ModelSettings.ScaleUniform(93);
            if (!lDoNotAsk && AccountService.Instance.User.IsMantelzorger)
				lTabWidth = ModelSettings.ScaleUniform(85);

			// Kept so the old strip can be removed from DesktopGrid after the new one is built.
			Grid lOldTabGrid = TabGrid;
			TabGrid = new Grid() {
				Padding = new Thickness(0, ModelSettings.ScaleUniform(8)),
				RowSpacing = 0,
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				VerticalOptions = LayoutOptions.Start
			};
			TabGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(lTabHeight, GridUnitType.Absolute) });
			TabGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(lTabWidth, GridUnitType.Absolute) });
			TabGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(lTabWidth, GridUnitType.Absolute) });
			TabGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(lTabWidth, GridUnitType.Absolute) });
			TabGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(lTabWidth, GridUnitType.Absolute) });
			TabGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(lTabWidth, GridUnitType.Absolute) });
			TabGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(lTabWidth, GridUnitType.Absolute) });
			TabGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(lTabWidth, GridUnitType.Absolute) });
			TabGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(lTabWidth, GridUnitType.Absolute) });

            // Header and button layout follow ApplicationType; the default case lays out the
            // PATIENT buttons, including POLYGON.
            switch (ModelSettings.ApplicationType)
            {
                case TApplicationType.PATIENT:
                default:

                    // The PATIENT header only gets a help command, which opens help for whichever
                    // tab is active at the moment it is pressed.
                    HeaderGrid = new PatientHeader()
                    {
                        HelpCommand = new Command(() => {
                            ShowHelp(mActiveTab);
                        })
                    };

                    TabGrid.Children.Add(mTabButtons[TTabType.MIJN_DAG], 0, 0);
                    TabGrid.Children.Add(mTabButtons[TTabType.MIJN_WEEK], 1, 0);
                    TabGrid.Children.Add(mTabButtons[TTabType.CONTACT], 2, 0);
                    // The badge shares the CONTACT button's cell; its End and Start alignment
                    // places it at the top-right corner of that button.
                    TabGrid.Children.Add(mContactBadge, 2, 0);
                    TabGrid.Children.Add(mTabButtons[TTabType.SPELEN], 3, 0);
                    TabGrid.Children.Add(mTabButtons[TTabType.FOTOS], 4, 0);
                    TabGrid.Children.Add(mTabButtons[TTabType.POLYGON], 5, 0);
                    TabGrid.Children.Add(mTabButtons[TTabType.SCREENSAVER], 6, 0);
                    TabGrid.Children.Add(mTabButtons[TTabType.OPTIES], 7, 0);
                    break;

                case TApplicationType.MANTELZORGER:

                    // The MANTELZORGER header adds user and patient commands that open settings
                    // pages directly, with OnKoppelEvent hooked so coupling changes made there
                    // come back here.
                    HeaderGrid = new MantelZorgerHeader3()
                    {
                        // Select user opties menu
                        _UserCommand = new Command(async (o) =>
                        {
                            DialogService.ShowLoading(string.Empty);

                            var lPage = new InstellingenPage();
                            lPage.OnKoppelingEvent += OnKoppelEvent;
                            await this.Navigation.PushAsync(lPage);
                        }),

                        // Select patient opties menu
                        _PatientCommand = new Command(async (o) =>
                        {
                            // Without a Patient the command does nothing. An IsProef patient opens
                            // WelcomeAskNewPage(true) and any other patient opens
                            // InstellingenPatientPage, each after a loading overlay.
                            if (AccountService.Instance.Patient != null)
                            {
                                if (AccountService.Instance.Patient.IsProef)
                                {
                                    DialogService.ShowLoading(string.Empty);
                                    var lPage = new WelcomeAskNewPage(true);
                                    lPage.OnKoppelingEvent += OnKoppelEvent;
                                    await this.Navigation.PushAsync(lPage);
                                }
                                else
                                {
                                    DialogService.ShowLoading(string.Empty);
                                    var lPage = new InstellingenPatientPage();
                                    lPage.OnKoppelingEvent += OnKoppelEvent;
                                    await this.Navigation.PushAsync(lPage);
                                }
                            }
                        }),
                        HelpCommand = new Command(() => {
                            ShowHelp(mActiveTab);
                        })
                    };

                    // Update grid
                    TabGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(lTabWidth, GridUnitType.Absolute) });
                    // The two extra columns bring the strip to ten, one per MANTELZORGER tab
                    // button, from column 0 to 9.
                    TabGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(lTabWidth, GridUnitType.Absolute) });

                    // Add tabs
                    TabGrid.Children.Add(mTabButtons[TTabType.MIJN_DAG], 0, 0);
                    TabGrid.Children.Add(mTabButtons[TTabType.MIJN_WEEK], 1, 0);
                    TabGrid.Children.Add(mTabButtons[TTabType.CONTACT], 2, 0);
                    TabGrid.Children.Add(mContactBadge, 2, 0);
                    TabGrid.Children.Add(mTabButtons[TTabType.SPELEN], 3, 0);
                    TabGrid.Children.Add(mTabButtons[TTabType.FOTOS], 4, 0);
                    TabGrid.Children.Add(mTabButtons[TTabType.KIOSK], 5, 0);
                    TabGrid.Children.Add(mTabButtons[TTabType.LOGBOEK], 6, 0);
                    TabGrid.Children.Add(mTabButtons[TTabType.SCREENSAVER], 7, 0);
                    TabGrid.Children.Add(mTabButtons[TTabType.ZORG_OPTIES], 8, 0);
                    TabGrid.Children.Add(mTabButtons[TTabType.OPTIES], 9, 0);
                    break;
            }

            if (DesktopGrid != null)
            {
                if (lOldTabGrid != null)
                {
                    DesktopGrid.Children.Remove(lOldTabGrid);
                }

                DesktopGrid.Children.Add(TabGrid, 0, 3, 2, 3);
            }
		}

        public void DisableWM()
        {
        }
		/// <summary>
		/// Selects MIJN_DAG through the shared tab command, with the same rules as a tap. It does
		/// nothing if the command has not been created.
		/// </summary>
		public void GotoMijnDag()
		{
			if (mTabCommand != null)
				mTabCommand.Execute(TTabType.MIJN_DAG);
		}
        /// <summary>
        /// Opens a help web page for the given tab. MIJN_DAG, MIJN_WEEK, CONTACT, SPELEN and
        /// LOGBOEK have their own page and title; any other tab gets the generic page. The help
        /// button in the pushed page's header is hidden.
        /// </summary>
        public async void ShowHelp(TTabType pType)
        {
            string lTitle = "Help";
            // Seconds since midnight make the query string differ between calls. At 13:30:15.25
            // TotalSeconds is 48615.25, giving "?cclear=48615.25". The number is formatted with
            // the current culture, so the decimal separator may be a comma.
            string lQuery = "?cclear=" + (DateTime.Now.TimeOfDay).TotalSeconds.ToString();

            // This URL and the title "Help" apply to every tab without a case below.
            string lUrl = Preferences.StandardHelpURL + "help.html";
            switch (pType)
            {
                case TTabType.MIJN_DAG:
                    lTitle = Strings.UitlegMijnDag;
                    lUrl = Preferences.StandardHelpURL + "mijndag.html";
                    break;

                case TTabType.MIJN_WEEK:
                    lTitle = Strings.UitlegMijnWeek;
                    lUrl = Preferences.StandardHelpURL + "mijnweek.html";
                    break;

                case TTabType.CONTACT:
                    lTitle = Strings.UitlegChat;
                    lUrl = Preferences.StandardHelpURL + "contact.html";
                    break;

                case TTabType.SPELEN:
                    lTitle = Strings.UitlegGames;
                    lUrl = Preferences.StandardHelpURL + "spelen.html";
                    break;

                case TTabType.LOGBOEK:
                    lTitle = Strings.UitlegLogbook;
                    lUrl = Preferences.StandardHelpURL + "logboek.html";
                    break;
            }
            // The query string is appended after the file name, for example StandardHelpURL +
            // "mijndag.html" + "?cclear=...".
            var lPage = new RxKioskWebViewPage(lTitle, lUrl + lQuery);
            lPage._Header.HideShowHelp(false);
            await this.Navigation.PushAsync(lPage);
        }

        // Update only the patient's data
        public void UpdateUserData(string pUniqueFromId, string pUniqueUserId, string pDataSet, string pFlag)
        {
            // Captured before any await: progress overlays are shown only if this page was the
            // current page when the notification arrived.
            bool lCanShowProgress = App.Instance.Navigation.CurrentPage == this;
            // The data checked is the Patient's for an IsMantelzorger user and the user's own
            // otherwise. When that user is null, nothing happens.
            User lUser = AccountService.Instance.User.IsMantelzorger ? AccountService.Instance.Patient : AccountService.Instance.User;

            // Update only specified patient
            if (lUser != null)
            {
                // The match is by substring: pUniqueUserId must contain that user's hub id, so an
                // id with a prefix, such as the "mz" form that OnKoppelEvent sends, still matches.
                if (pUniqueUserId.Contains(RxNotificationHub.GetUniqueUserID(lUser.Id)))
                {
                    // Check for user refresh
                    if ((String.Compare(pDataSet, "user", true) == 0) || (String.Compare(pDataSet, "all", true) == 0) )
                    {
                        // Dataset names are compared case-insensitively, and "all" enters all
                        // three blocks, each with its own guard. A request whose block is already
                        // running is dropped, not queued. The guard is cleared at the end of the
                        // posted work.
                        if (!IsHandlingUserUpdate)
                        {
                            IsHandlingUserUpdate = true;
                            Device.BeginInvokeOnMainThread(async () =>
                            {
                                if (lCanShowProgress)
                                    DialogService.ShowLoading(string.Empty);

                                // A refresh happens only if CheckAccountIsValid accepts the user.
                                // The settings page is then marked dirty and updated in place if
                                // it is on top, the three carousels are cleared, the contact view
                                // is refreshed for the sender, and Home selects today.
                                if (await AccountService.Instance.CheckAccountIsValid(lUser))
                                {
                                    InstellingenPage._IsDirty = true;
                                    Xamarin.Forms.NavigationPage lNavPage = App.Instance.MainPage as Xamarin.Forms.NavigationPage;
                                    if (lNavPage != null)
                                    {
                                        InstellingenPage lPage = lNavPage.CurrentPage as InstellingenPage;
                                        if (lPage != null)
                                        {
                                            // Do update
                                            lPage.Update();
                                        }
                                    }
                                    // Each carousel is cleared only if its key exists, since
                                    // LOGBOEK has a view only in a MANTELZORGER build.
                                    if (mTabViews.ContainsKey(TTabType.MIJN_DAG) && mTabViews[TTabType.MIJN_DAG] != null)
                                        ((RxDagCarousel)mTabViews[TTabType.MIJN_DAG]).Clear();
                                    if (mTabViews.ContainsKey(TTabType.MIJN_WEEK) && mTabViews[TTabType.MIJN_WEEK] != null)
                                        ((RxWeekCarousel)mTabViews[TTabType.MIJN_WEEK]).Clear();
                                    if (mTabViews.ContainsKey(TTabType.LOGBOEK) && mTabViews[TTabType.LOGBOEK] != null)
                                        ((RxUserLogCarousel)mTabViews[TTabType.LOGBOEK]).Clear();
                                    if (mTabViews.ContainsKey(TTabType.CONTACT) && mTabViews[TTabType.CONTACT] != null)
                                    {
                                        RefreshContactView(pUniqueFromId);
                                    }

                                    // Refresh screen to start
                                    if (DesktopHome != null)
                                    {
                                        DesktopHome.Command.Execute(null);
                                    }
                                }

                                if (lCanShowProgress)
                                    DialogService.HideLoading();
                                // Cleared in the posted work after the overlay is hidden, whether
                                // or not the account check passed.
                                IsHandlingUserUpdate = false;
                            });
                        }
                    }

                    // Check for alarms
                    if ((String.Compare(pDataSet, "agenda", true) == 0) || (String.Compare(pDataSet, "all", true) == 0))
                    {
                        // Agenda refresh: the agenda, user log and appointment log services are
                        // reloaded in that order. A failure in any of them is only logged, and the
                        // carousels are still cleared and Home is still executed.
                        if (!IsHandlingAgendaUpdate)
                        {
                            IsHandlingAgendaUpdate = true;
                            Device.BeginInvokeOnMainThread(async () =>
                            {
                                if (lCanShowProgress)
                                    DialogService.ShowLoading(Strings.AgendaUpdated);

                                try
                                {
                                    await AgendaService.Instance.RefreshList();
                                    await UserlogService.Instance.RefreshList();
                                    await AppointmentlogService.Instance.RefreshList();
                                }
                                catch (Exception e)
                                {
                                    Console.WriteLine(e.ToString());

                                    // Error caught, major problem, propably no internet access, etc
                                }

                                if (mTabViews.ContainsKey(TTabType.MIJN_DAG) && mTabViews[TTabType.MIJN_DAG] != null)
                                    ((RxDagCarousel)mTabViews[TTabType.MIJN_DAG]).Clear();
                                if (mTabViews.ContainsKey(TTabType.MIJN_WEEK) && mTabViews[TTabType.MIJN_WEEK] != null)
                                    ((RxWeekCarousel)mTabViews[TTabType.MIJN_WEEK]).Clear();
                                if (mTabViews.ContainsKey(TTabType.LOGBOEK) && mTabViews[TTabType.LOGBOEK] != null)
                                    ((RxUserLogCarousel)mTabViews[TTabType.LOGBOEK]).Clear();

                                // Refresh screen to start
                                if (DesktopHome != null)
                                {
                                    DesktopHome.Command.Execute(null);
                                }

                                if (lCanShowProgress)
                                    DialogService.HideLoading();
                                IsHandlingAgendaUpdate = false;
                            });
                        }
                    }

                    if ((String.Compare(pDataSet, "moments", true) == 0) || (String.Compare(pDataSet, "all", true) == 0))
                    {
                        // Moments refresh: reloads the moments with GetMomentsDb(true). It then
                        // updates a MomentsPage on top of the navigation stack, or cancels a
                        // MomentEditPage on top through its cancel button's command. Errors are
                        // only logged.
                        if (!IsHandlingMomentsUpdate)
                        {
                            IsHandlingMomentsUpdate = true;
                            Device.BeginInvokeOnMainThread(async () =>
                            {
                                if (lCanShowProgress)
                                    DialogService.ShowLoading(Strings.AgendaUpdated);

                                try
                                {
                                    // The reload is awaited before the page on top is updated.
                                    await MomentService.Instance.GetMomentsDb(true);

                                    var lNavPage = App.Instance.MainPage as Xamarin.Forms.NavigationPage;
                                    if (lNavPage != null)
                                    {
                                        MomentsPage lPage = lNavPage.CurrentPage as MomentsPage;

                                        if (lPage != null)
                                        {
                                            lPage.DoUpdateAppearing(true);
                                        }
                                        else
                                        {
                                            // Only the page on top of the navigation stack is
                                            // touched; a MomentsPage or MomentEditPage lower in
                                            // the stack is left as it is.
                                            MomentEditPage lEditPage = lNavPage.CurrentPage as MomentEditPage;
                                            if (lEditPage != null)
                                            {
                                                // Cancel edit page
                                                if (lEditPage.lCancel != null)
                                                    lEditPage.lCancel.Command.Execute(null);
                                            }
                                        }
                                    }
                                }
                                catch (Exception e)
                                {
                                    Console.WriteLine(e.ToString());
                                }

                                if (lCanShowProgress)
                                    DialogService.HideLoading();
                                IsHandlingMomentsUpdate = false;
                            });
                        }
                    }
                }
                else
                {
                    // Not for this user/patient
                }
            }
        }

		// Help functions
		private RxToggleImage CreateTab( string pName, string pIcon, string pIconHigh, double pWidth, double pHeight, double pImgWidth, double pImgHeight, Command pCommand, int pCommandParameter )
		{
			// Builds one tab button with a normal and a selected icon. The text colour is the same
			// in both states, so only the icon shows the selection. The command parameter is an
			// int, which the tab command unboxes to TTabType.
			return new RxToggleImage() { 
				NormalImage = RxImageSource.FromFile(pIcon),
				SelectedImage = RxImageSource.FromFile(pIconHigh),
				WidthRequest = pWidth,
				HeightRequest = pHeight,
				ImageWidthRequest = pImgWidth,
				ImageHeightRequest = pImgHeight,
				ImageOrientation = XLabs.Enums.ImageOrientation.ImageOnTop,
				Text = pName,
				NormalTextColor = RxColors.DESKTOP_TEXT_COLOR,
				SelectedTextColor = RxColors.DESKTOP_TEXT_COLOR,
				FontFamily = "DIN-Regular",
                FontSize = RxFonts.FontsizeM,
                HorizontalTextAlignment = Xamarin.Forms.TextAlignment.Center,
                VerticalTextAlignment = Xamarin.Forms.TextAlignment.Center,
                Command = pCommand,
				CommandParameter = pCommandParameter
				 };
		}
		/// <summary>
		/// Decides whether a tab's content must wait for a coupling, and sets CouplingWarning to
		/// match. An IsMantelzorger user with no Patient, or a temp Patient, gets true with the
		/// patient-needed text only for MIJN_DAG, MIJN_WEEK and LOGBOEK. A patient with no
		/// Mantelzorger gets true for CONTACT (contacts text) and for MIJN_DAG, MIJN_WEEK, FOTOS,
		/// SCREENSAVER and LOGBOEK (caretaker text). Every other case hides the warning and returns
		/// false.
		/// </summary>
		private bool DisplayViewPatientNeeded(TTabType pType)
		{
			if (AccountService.Instance.User.IsMantelzorger)
			{
				// Example: an IsMantelzorger user with a temp Patient on MIJN_WEEK reaches the
				// default branch and gets true. The same user on CONTACT gets false, with the
				// warning hidden.
				if ((AccountService.Instance.Patient == null) || (AccountService.Instance.Patient != null && AccountService.Instance.Patient.IsTempAccount) )
				{
					switch (pType)
					{
						case MijnDagPage.TTabType.CONTACT:
						case MijnDagPage.TTabType.SPELEN:
						case MijnDagPage.TTabType.FOTOS:
						case MijnDagPage.TTabType.SCREENSAVER:
						case MijnDagPage.TTabType.OPTIES:
						case MijnDagPage.TTabType.KIOSK:
						case MijnDagPage.TTabType.POLYGON:
                        case MijnDagPage.TTabType.ZORG_OPTIES:
                            if (CouplingWarning != null)
                            {
                                CouplingWarning.IsVisible = false;
                            }
                            return false;
						default:

                            if (CouplingWarning != null)
                            {
                                CouplingWarning.Text = Strings.WarningCouplingPatientNeeded;
                                CouplingWarning.IsVisible = true;
                            }
                            return true;
					}
				}
			}
			if (AccountService.Instance.User.IsPatient && AccountService.Instance.Mantelzorger == null)
			{
				switch (pType)
				{
					// These five tabs leave the switch and fall through to the
					// hide-and-return-false code at the end.
					case MijnDagPage.TTabType.SPELEN:
					case MijnDagPage.TTabType.OPTIES:
					case MijnDagPage.TTabType.KIOSK:
					case MijnDagPage.TTabType.POLYGON:
                    case MijnDagPage.TTabType.ZORG_OPTIES:
						break;
					case MijnDagPage.TTabType.CONTACT:
						if (CouplingWarning != null)
						{
							CouplingWarning.Text = Strings.WarningCouplingCaretakerNeededContacts;
							CouplingWarning.IsVisible = true;
						}
						return true;
					default:
                        if (CouplingWarning != null)
                        {
                            CouplingWarning.Text = Strings.WarningCouplingCaretakerNeeded;
                            CouplingWarning.IsVisible = true;
                        }
                        return true;
				}
			}
            if (CouplingWarning != null)
            {
                CouplingWarning.IsVisible = false;
            }
            return false;
		}

        /// <summary>
        /// Calls Appear on the active view when it is a week, day or LOGBOEK carousel, checked in
        /// that order, and does nothing for other views. The action tabs call it after restoring
        /// the active view, because the tab loop has already called Disappear on that carousel.
        /// </summary>
        private void UpdateCarouselSelectedIndex()
        {
            Console.WriteLine(DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss]") + " UpdateCarouselSelectedIndex: " + mActiveTab.ToString());

            RxDagCarousel lDagCarousel = this.mTabViews[mActiveTab] as RxDagCarousel;
            RxUserLogCarousel lUDagCarousel = this.mTabViews[mActiveTab] as RxUserLogCarousel;
            RxWeekCarousel lWDagCarousel = this.mTabViews[mActiveTab] as RxWeekCarousel;
            if (lWDagCarousel != null)
            {
                lWDagCarousel.Appear();
            }
            else if (lDagCarousel != null)
            {
                lDagCarousel.Appear();
            }
            else if (lUDagCarousel != null)
            {
				lUDagCarousel.Appear();
            }

            Console.WriteLine(DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss]") + " UpdateCarouselSelectedIndex END: " + mActiveTab.ToString());
        }
        /// <summary>
        /// When pNewUserUId is given and the online user looked up for it is not in the contact
        /// view, the view's cache is unloaded. Then, only while CONTACT is the active tab, it calls
        /// RefreshContacts(true) with IsUpdatingContacts raised. RefreshContactView does the same
        /// but passes false.
        /// </summary>
        public void UpdateContactView(string pNewUserUId = "")
        {
            ContactView lContact = null;
            if (mTabViews.ContainsKey(TTabType.CONTACT))
            {
                lContact = mTabViews[TTabType.CONTACT] as ContactView;
            }

            // Select user-user (als ze niet bestaan, worden ze aangemaakt als online gebruiker)
            if (lContact != null && !string.IsNullOrEmpty(pNewUserUId))
            {
                // GetOnlineUser looks the id up in RxNotificationHub._Responders, and UnloadCache
                // runs when UserExists is false for that result.
                if (!lContact.UserExists(RxNotificationHub._Responders.GetOnlineUser(pNewUserUId)))
                {
                    lContact.UnloadCache();
                }
            }

            if (mActiveTab == TTabType.CONTACT)
            {
                IsUpdatingContacts = true;
                Console.WriteLine(DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss]") + " UpdateContactView: " + mActiveTab.ToString());
                lContact.RefreshContacts(true);

                Console.WriteLine(DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss]") + " UpdateContactView: " + mActiveTab.ToString());
                IsUpdatingContacts = false;
            }
        }
        /// <summary>
        /// Same steps as UpdateContactView but calls RefreshContacts(false). The chat handler and
        /// UpdateUserData use this one, and the ping, pong and signoff handlers use the other.
        /// </summary>
        public void RefreshContactView(string pNewUserUId = "")
        {
            ContactView lContact = null;
            if (mTabViews.ContainsKey(TTabType.CONTACT))
            {
                lContact = mTabViews[TTabType.CONTACT] as ContactView;
            }

            // Select user-user (als ze niet bestaan, worden ze aangemaakt als online gebruiker)
            if (lContact != null && !string.IsNullOrEmpty(pNewUserUId))
            {
                if (!lContact.UserExists(RxNotificationHub._Responders.GetOnlineUser(pNewUserUId)))
                {
                    lContact.UnloadCache();
                }
            }

            if (mActiveTab == TTabType.CONTACT)
            {
                IsUpdatingContacts = true;
                Console.WriteLine(DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss]") + " UpdateContactView: " + mActiveTab.ToString());
                lContact.RefreshContacts(false);

                Console.WriteLine(DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss]") + " UpdateContactView: " + mActiveTab.ToString());
                IsUpdatingContacts = false;
            }
        }

        /// <summary>
        /// Runs only with internet, a badge and a WMUser. The awaited count replaces the badge
        /// count. When it differs from the old count, the badge pulses through six 500 ms scale
        /// steps, about 3 seconds, ending at scale 1.0. Example: old 2 and new 3 shows 3 and
        /// pulses; old 0 and new 0 stays hidden with no animation.
        /// </summary>
        public async void RefreshDementiaBadge()
        {
            if (ModelSettings.HasInternet && mDementiaBadge != null && AccountService.Instance.WMUser != null)
            {
                int lNewCount = await WMService.Instance.GetNewUserTasksCount(false);
                System.Console.WriteLine("RefreshDementiaBadge " + lNewCount + " tasks");

                bool lshowAnimation = false;
                if (mDementiaBadge.Count != lNewCount)
                {
                    lshowAnimation = true;
                }
                mDementiaBadge.Count = lNewCount;
                mDementiaBadge.IsVisible = lNewCount > 0;
                if (lshowAnimation)
                {
                    // The pulse is posted to the main thread and checks the badge for null before
                    // animating.
                    Device.BeginInvokeOnMainThread(async () => {
                        if (mDementiaBadge != null)
                        {
                            await mDementiaBadge.ScaleTo(0.7, 500, Easing.CubicOut);
                            await mDementiaBadge.ScaleTo(1.2, 500, Easing.CubicOut);
                            await mDementiaBadge.ScaleTo(0.7, 500, Easing.CubicOut);
                            await mDementiaBadge.ScaleTo(1.2, 500, Easing.CubicOut);
                            await mDementiaBadge.ScaleTo(0.7, 500, Easing.CubicOut);
                            await mDementiaBadge.ScaleTo(1.0, 500, Easing.CubicOut);
                        }
                    });
                }
                else
                {
                    // Not visible when zero
                    if (mDementiaBadge.Count <= 0)
                    {
                        mDementiaBadge.IsVisible = false;
                    }
                }
            }
        }

        /// <summary>
        /// Time of the last server query for the unread count. DateTime.MinValue means never, which
        /// forces the next refresh; OnExit resets it to that value.
        /// </summary>
        private DateTime _LastRefreshContactButtonDate = DateTime.MinValue;
        /// <summary>
        /// Updates the unread-chat badge at most once per 30 minutes unless forced, and drops a
        /// call made while a previous one is still running. Example: with the last query at 09:00,
        /// an unforced call at 09:20 only logs, while one at 09:31 becomes forced because 09:30 is
        /// earlier than now.
        /// </summary>
        public void RefreshContactButton(bool pForce = false)
        {
            if (!__IsRefreshingContactButton)
            {
                __IsRefreshingContactButton = true;
                if (_LastRefreshContactButtonDate.AddMinutes(30) < DateTime.Now)
                {
                    pForce = true;
                }

                // The query runs in posted main-thread work. __IsRefreshingContactButton stays set
                // until that work has finished, including any badge animation, and it is cleared
                // even when nothing was queried.
                Device.BeginInvokeOnMainThread(async () => {
                    System.Console.WriteLine("RefreshContactButton start");
                    // Without internet nothing is queried and the timestamp is not updated, so a
                    // throttle that has already lapsed stays lapsed for the next call.
                    if (mContactBadge != null && ModelSettings.HasInternet && pForce)
                    {
                        // Next time only every half hour update
                        _LastRefreshContactButtonDate = DateTime.Now;

                        // The timestamp set just above is written before the query, so a slow or
                        // failing query still counts as the half-hourly update.
                        string lUnique = AccountService.Instance.GetUniqueId();
                        // A user whose unique id is empty is not queried, and the badge keeps its
                        // count.
                        if (lUnique != string.Empty)
                        {
                            int lNewCount = await ChatService.Instance.CountChatUnreadMessages("RefreshContactButton", lUnique);
                            bool lshowAnimation = false;

                            if (lNewCount != mContactBadge.Count)
                            {
                                lshowAnimation = true;
                            }
                            System.Console.WriteLine("InternalRefreshContactButton setting interface " + lNewCount + " messages");
                            mContactBadge.Count = lNewCount;
                            mContactBadge.IsVisible = lNewCount > 0;

                            // The pulse is awaited: six 500 ms steps, about 3 seconds, ending at
                            // normal scale. It runs only when the count changed.
                            if (lshowAnimation)
                            {
                                await mContactBadge.ScaleTo(0.7, 500, Easing.CubicOut);
                                await mContactBadge.ScaleTo(1.2, 500, Easing.CubicOut);
                                await mContactBadge.ScaleTo(0.7, 500, Easing.CubicOut);
                                await mContactBadge.ScaleTo(1.2, 500, Easing.CubicOut);
                                await mContactBadge.ScaleTo(0.7, 500, Easing.CubicOut);
                                await mContactBadge.ScaleTo(1, 500, Easing.CubicOut);
                            }
                        }
                        System.Console.WriteLine("InternalRefreshContactButton finished");
                    }
                    System.Console.WriteLine("RefreshContactButton finished");
                    __IsRefreshingContactButton = false;
                });
            }
        }

        /// <summary>
        /// Runs on app resume while signed in with an Account and a User. It waits for internet,
        /// then refreshes the login state and the current user. It signs out when the pairing
        /// fields of the account and the user disagree, and otherwise pings all responders.
        /// </summary>
        private void OnResume(object pSender, EventArgs pArgs)
        {
            if (AccountService.Instance.Account == null || AccountService.Instance.User == null || !AccountService.Instance._IsSignedIn)
                return;

            Device.BeginInvokeOnMainThread(async () => {
                DialogService.ShowLoading(Strings.InternetSearch);

                // Wait for max 10 seconds to let internet come online
                for (int i = 0; i < 10; i++)
                {
                    // Polls up to 10 times with 1 s pauses. If internet is found on the third
                    // check, the wait ends after about 2 s; if it is never found, the loop gives
                    // up after about 10 s.
                    if (ModelSettings.HasInternet)
                        break;

                    await Task.Delay(1000);
                }

                // Without internet after the wait, the synchronize dialog is hidden again at
                // once.
                DialogService.ShowLoading(Strings.Synchronize);
                if (ModelSettings.HasInternet)
                {
                    // Force update of login status
                    await AccountService.Instance.KeepAlive(false);
                    // The check after this refresh looks for a corrupt account: an IsMantelzorger
                    // user with a Patient object loaded but an empty User.Patient string, or a
                    // patient with a Mantelzorger object but an empty User.Mantelzorger. Either
                    // case hides the overlay and calls App.ForceSignOut.
                    await AccountService.Instance.RefreshCurrentUser();

                    // Fatal error of account is corrupt, logging out
                    if ((AccountService.Instance.User.IsMantelzorger && AccountService.Instance.Patient != null && string.IsNullOrEmpty(AccountService.Instance.User.Patient)) ||
                        (AccountService.Instance.User.IsPatient && AccountService.Instance.Mantelzorger != null && string.IsNullOrEmpty(AccountService.Instance.User.Mantelzorger)))
                    {
                        // The overlay is hidden before the forced sign-out.
                        DialogService.HideLoading();
                        App.ForceSignOut();
                    }
                    else
                    {
                        // Check pairing status by forcing update of all users
                        if (RxNotificationHub._Responders != null)
                        {
                            RxNotificationHub._Responders.PingEveryone();
                        }

                        DialogService.HideLoading();
                    }
                }
                else
                {
                    DialogService.HideLoading();
                }
            });
        }
        /// <summary>
        /// Handles the end of a coupling flow from the settings, welcome or coupling views. On
        /// success it re-registers tags and adds friends to the contacts. On failure it clears a
        /// Mantelzorger or Patient link that FriendService no longer confirms, and for a
        /// Mantelzorger reloads the patient and the cached services. Both paths hard-clear the
        /// carousels and re-run the previously active tab. It then updates the header and the
        /// settings page, saves the user, and sends userrefresh commands to the other side.
        /// </summary>
        public async void OnKoppelEvent(bool pSuccess)
        {
            System.Console.WriteLine(DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss]") + " OnKoppelEvent: " + mActiveTab.ToString());

            // Captured before any change, so the patient that was coupled before this event can
            // still be notified at the end.
            User lPreviousPatient = AccountService.Instance.Patient;

            // Clear active tab first, then click tab after all done
            TTabType lActiveTab = mActiveTab;

            if (pSuccess)
            {
                // Re-register tags to get user friends notification
                AccountService.Instance.RegisterTags(false);

                // Awaited, so the contacts update finishes before the carousel reset is posted.
                await AccountService.Instance.AddFriendsToContacts(true, true);

                // On success the reset runs as posted main-thread work, so the header and settings
                // updates below can run before it. mActiveTab is set to COUNT just before Execute,
                // so the tab command sees a change and runs its full switch for the same tab.
                Device.BeginInvokeOnMainThread(() =>
                {
                    if (mTabViews.ContainsKey(TTabType.MIJN_DAG) && mTabViews[TTabType.MIJN_DAG] != null)
                        ((RxDagCarousel)mTabViews[TTabType.MIJN_DAG]).HardClear();
                    if (mTabViews.ContainsKey(TTabType.MIJN_WEEK) && mTabViews[TTabType.MIJN_WEEK] != null)
                        ((RxWeekCarousel)mTabViews[TTabType.MIJN_WEEK]).HardClear();
                    if (mTabViews.ContainsKey(TTabType.LOGBOEK) && mTabViews[TTabType.LOGBOEK] != null)
                        ((RxUserLogCarousel)mTabViews[TTabType.LOGBOEK]).HardClear();

                    ContactView._IsDirty = true;
                    mActiveTab = TTabType.COUNT;
                    mTabCommand.Execute(lActiveTab);
                });
            }
            else
            {
                // A patient whose stored Mantelzorger is no longer a friend loses both the id
                // string and the loaded object.
                if (AccountService.Instance.User.IsPatient && !FriendService.Instance.IsFriend(AccountService.Instance.User.Mantelzorger))
                {
                    AccountService.Instance.User.Mantelzorger = string.Empty;
                    AccountService.Instance.Mantelzorger = null; 
                }
                if (AccountService.Instance.User.IsMantelzorger)
                {
                    // A Mantelzorger whose current Patient is no longer a friend falls back to
                    // DefaultPatient when one is set. Otherwise the patient is cleared, a temp
                    // patient is requested, the user is refreshed, and MomentUser follows the
                    // resulting Patient.
                    if (!FriendService.Instance.IsFriend(AccountService.Instance.User.Patient))
                    {
                        // Remove patient from list
                        AccountService.Instance.MomentUser = null;
                        if (string.IsNullOrEmpty(AccountService.Instance.User.DefaultPatient))
                        {
                            // No default patient defined, go back
                            await AccountService.Instance.UpdateCurrentUser();
                            AccountService.Instance.User.Patient = string.Empty;
                            AccountService.Instance.Patient = null;

                            // Request temp account if none
                            await AccountService.Instance.RequestCreateTempPatient();
                            // MomentUser is then set from whatever Patient RefreshCurrentUser
                            // leaves, which may be null.
                            await AccountService.Instance.RefreshCurrentUser();

                            AccountService.Instance.MomentUser = AccountService.Instance.Patient;
                        }
                        else
                        {
                            // With a DefaultPatient, that id becomes the current patient, and the
                            // user is fetched by id.
                            AccountService.Instance.User.Patient = AccountService.Instance.User.DefaultPatient;
                            AccountService.Instance.Patient = await AccountService.Instance.GetUser(AccountService.Instance.User.Patient);
                            AccountService.Instance.MomentUser = AccountService.Instance.Patient;
                        }

                        // Schoon cache op
                        MomentService.Instance.Clear();
                        // The service caches are cleared, then reloaded one after another:
                        // friends, the two pending lists, agenda, user log, appointment log,
                        // contacts and moments.
                        FriendService.Instance.Clear();
                        AgendaService.Instance.Clear();
                        UserlogService.Instance.Clear();
                        await FriendService.Instance.RefreshFriendsList();
                        await FriendService.Instance.RefreshPendingFriendsList();
                        await FriendService.Instance.RefreshPendingMyRequestList();
                        await AgendaService.Instance.RefreshList();
                        await UserlogService.Instance.RefreshList();
                        await AppointmentlogService.Instance.RefreshList();

                        await AccountService.Instance.AddFriendsToContacts(true, false);
                        await MomentService.Instance.GetMomentsDb(true);

                        // Resetting the flag lets UpdateUserData start a new agenda refresh even
                        // if one was marked as running.
                        IsHandlingAgendaUpdate = false;
                    }
                }

                // Tags are registered again on the failure path too, before the carousels are
                // cleared and the tab is re-run inline.
                AccountService.Instance.RegisterTags(false);

                if (mTabViews.ContainsKey(TTabType.MIJN_DAG) && mTabViews[TTabType.MIJN_DAG] != null)
                    ((RxDagCarousel)mTabViews[TTabType.MIJN_DAG]).HardClear();
                if (mTabViews.ContainsKey(TTabType.MIJN_WEEK) && mTabViews[TTabType.MIJN_WEEK] != null)
                    ((RxWeekCarousel)mTabViews[TTabType.MIJN_WEEK]).HardClear();
                if (mTabViews.ContainsKey(TTabType.LOGBOEK) && mTabViews[TTabType.LOGBOEK] != null)
                    ((RxUserLogCarousel)mTabViews[TTabType.LOGBOEK]).HardClear();

                ContactView._IsDirty = true;
                // Same COUNT reset as in the success path, but run inline rather than posted.
                mActiveTab = TTabType.COUNT;
                mTabCommand.Execute(lActiveTab);
            }

            // Update header
            if (HeaderGrid is BaseHeader)
                ((BaseHeader)HeaderGrid).Update();

            // If InstellingenPage is on top it updates at once; otherwise its static dirty flag is
            // set. When MainPage is not a NavigationPage, neither happens.
            Xamarin.Forms.NavigationPage lNavPage = App.Instance.MainPage as Xamarin.Forms.NavigationPage;
            if (lNavPage != null)
            {
                InstellingenPage lPage = lNavPage.CurrentPage as InstellingenPage;
                if (lPage != null)
                {
                    // Do update
                    lPage.Update();
                }
                else
                {
                    // Put change flags to pending
                    InstellingenPage._IsDirty = true;
                }
            }

            // Save
            await AccountService.Instance.UpdateCurrentUser();

            // An IsMantelzorger user notifies the previously coupled patient, if there was one. It
            // sends first to the patient's hub id, then after a 1 s wait to the same id with an
            // "mz" prefix. Both commands carry this device's ModelData.UniqueInstanceId in
            // "device".
            if (AccountService.Instance.User.IsMantelzorger)
            {
                Console.WriteLine("Sending Coupling/User Update Command (success=" + pSuccess + ")");

                if (lPreviousPatient != null)
                {
                    // Notify previous patient of unpairing
                    string lUnique = RxNotificationHub.GetUniqueUserID(lPreviousPatient.Id);
                    // The recipient is the patient's hub id. Type "user" makes the receiver's
                    // UpdateUserData run its user refresh block, and "userid" holds the same id,
                    // so the receiver's substring check matches.
                    RxNotificationCMD lCMD = new RxNotificationCMD("userrefresh", AccountService.Instance.GetUniqueId(), lUnique);
                    lCMD.Set("type", "user");
                    lCMD.Set("userid", lUnique);
                    lCMD.Set("device", ModelData.UniqueInstanceId);
                    RxNotificationHub.SendCmd(lCMD);

                    // Wait 1 seconds for server to sync
                    await Task.Delay(new TimeSpan(0, 0, 1));

                    // Also notify webserver
                    lCMD = new RxNotificationCMD("userrefresh", AccountService.Instance.GetUniqueId(), "mz" + lUnique);
                    lCMD.Set("type", "user");
                    lCMD.Set("userid", lUnique);
                    lCMD.Set("device", ModelData.UniqueInstanceId);
                    RxNotificationHub.SendCmd(lCMD);
                }
            }
            else
            {
                // Any user who is not IsMantelzorger sends a single userrefresh to the
                // "mz"-prefixed form of their own hub id, with no device field.
                string lUnique = "mz" + RxNotificationHub.GetUniqueUserID(AccountService.Instance.User.Id);
                RxNotificationCMD lCMD = new RxNotificationCMD("userrefresh", AccountService.Instance.GetUniqueId(), lUnique);
                lCMD.Set("type", "user");
                lCMD.Set("userid", lUnique);
                RxNotificationHub.SendCmd(lCMD);
            }
            System.Console.WriteLine(DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss]") + " OnKoppelEvent END: " + mActiveTab.ToString());
        }

        /// <summary>
        /// True while a user, agenda or moments refresh, a contact-badge refresh or a contact
        /// update is marked as running.
        /// </summary>
        public bool IsHandlingProcess()
        {
            return (IsHandlingUserUpdate || IsHandlingAgendaUpdate || IsHandlingMomentsUpdate || __IsRefreshingContactButton || IsUpdatingContacts);
        }

        public static bool WMTASKS_ENABLED = false;
        /// <summary>
        /// A null task does nothing. If an RxWMTaskPage is already open, it is closed and awaited
        /// before the new one is pushed.
        /// </summary>
        public async Task OpenTaskWindow( WMUserTask pTask )
        {
            if (pTask != null)
            {
                if (RxWMTaskPage.IsOpen)
                {
                    // Wait for previous if needed
                    await RxWMTaskPage.Close();
                }

                await this.Navigation.PushAsync(new RxWMTaskPage(pTask));
            }
        }
        /// <summary>
        /// Closes an open RxWMTaskPage and returns true in every case.
        /// </summary>
        public async Task<bool> RefreshTaskWindow()
        {
            if (RxWMTaskPage.IsOpen)
            {
                // Wait for previous if needed
                await RxWMTaskPage.Close();
            }

            return true;
        }
    }
}
