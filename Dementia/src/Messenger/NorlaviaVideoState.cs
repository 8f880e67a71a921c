/*
 * The four video states: started, stopped, paused and resumed.
 */
namespace Dementia.Messenger
{
    //-------------------------------------------------------------------------
    public enum NorlaviaVideoState
    {
        Started,
        Stopped,
        Paused,
        Resumed
    }
    //-------------------------------------------------------------------------
}
