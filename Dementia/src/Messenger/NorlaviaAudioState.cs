/*
 * Declares four audio states, started, stopped, enabled and disabled, with implicit values 0
 * through 3.
 */
namespace Dementia.Messenger
{
    //-------------------------------------------------------------------------
    public enum NorlaviaAudioState
    {
        Started,
        Stopped,
        Enabled,
        Disabled
    }
    //-------------------------------------------------------------------------
}
