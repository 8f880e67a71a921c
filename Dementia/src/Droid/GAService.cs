/*
 * Sends screen views, events and exception reports to Google Analytics through one tracker that
 * every instance shares through static fields. Init must run first: it builds the tracker from the
 * main activity's application context and sets _isReady. Each Track_ method checks that flag,
 * sending a hit when it is set and showing an error alert through DialogService when it is not.
 * Because _isReady belongs to each instance while the tracker is static, a new instance reports
 * not ready until Init is called on it.
 */
using Android.Gms.Analytics;

using Dementia;
using Dementia.Droid;

using Xamarin.Forms;

using Android.Gms.Analytics.HitBuilders;

[assembly: Dependency(typeof(GAService))]
namespace Dementia.Droid
{
    public class GAService : IGAService
    {
        private const int LOCAL_DISPATCH_DURATION = 30;  // We recommend a dispatch duration between 30 and 60 seconds.
        static GoogleAnalytics _GAInstance;
        static Tracker _GATracker;
        bool _isReady = false;

        public GAService()
        {
        }

        public string TrackingId = Preferences.AnalyticsTrackingId;

        public void Init(string TrackingId)
        {
            // When the context is null, Init returns without building a tracker and _isReady stays
            // false, so later tracking calls show the alert.
            if (MainActivity.instance.ApplicationContext != null)
            {   // Constructing Global Analytics Tracker
                _GAInstance = GoogleAnalytics.GetInstance(MainActivity.instance.ApplicationContext.ApplicationContext);
                _GAInstance.SetLocalDispatchPeriod(LOCAL_DISPATCH_DURATION);
                _GATracker = _GAInstance.NewTracker(TrackingId);
                // Track unhandled Exceptions within App
                _GATracker.EnableExceptionReporting(true);
                // track the ADID in requests
                _GATracker.EnableAdvertisingIdCollection(true);
                _isReady = true;
            }
        }

        public void Track_App_Page(string PageNameToTrack)
        {
            if (_isReady)
            {   // Google Analytics Settings
                _GATracker.SetScreenName(PageNameToTrack);
                _GATracker.Send(new ScreenViewBuilder().Build());
            }
            else
            {
                DialogService.Alert(Strings.ErrorTitle, Strings.ErrorAnalyticsNotReady);
            }
        }

        public void Track_App_Event(string GAEventCategory, string EventToTrack)
        {
            if (_isReady)
            {   // Track Event within a Page
                EventBuilder milestoneBuilder = new EventBuilder();
                milestoneBuilder.SetCategory(GAEventCategory);
                milestoneBuilder.SetAction(EventToTrack);
                // Every event carries the fixed label AppEvent; only the category and the action
                // vary from call to call.
                milestoneBuilder.SetLabel("AppEvent");
                _GATracker.Send(milestoneBuilder.Build());
            }
            else
            {
                DialogService.Alert(Strings.ErrorTitle, Strings.ErrorAnalyticsNotReady);
            }
        }

        public void Track_App_Exception(string ExceptionMessageToTrack, bool isFatalException)
        {
            if (_isReady)
            {   // Record Unhandled Exceptions
                ExceptionBuilder exBuilder = new ExceptionBuilder();
                exBuilder.SetDescription(ExceptionMessageToTrack);
                // The caller decides whether the hit is marked fatal, and the message is sent
                // exactly as given.
                exBuilder.SetFatal(isFatalException);
                _GATracker.Send(exBuilder.Build());
            }
            else
            {
                DialogService.Alert(Strings.ErrorTitle, Strings.ErrorAnalyticsNotReady);
            }
        }
    }
}
