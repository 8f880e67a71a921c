/*
 * Analytics contract. Init takes a tracking id, and the other methods report page views, events
 * with a category, and exceptions flagged as fatal or not.
 */
using XLabs.Serialization;

namespace Dementia
{
    public interface IGAService
    {
        void Init(string TrackingId);

        void Track_App_Page(string PageNameToTrack);
        void Track_App_Event(string GAEventCategory, string EventToTrack);
        void Track_App_Exception(string ExceptionMessageToTrack, bool isFatalException);
    }
}
