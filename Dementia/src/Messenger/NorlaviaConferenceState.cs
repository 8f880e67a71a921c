/*
 * The three states a conference session reports: joined, disconnected, or failed.
 */
namespace Dementia.Messenger
{
    //-------------------------------------------------------------------------
    public enum NorlaviaConferenceState
    {
        Joined,
        Disconnected,
        Failure
    }
    //-------------------------------------------------------------------------
}
