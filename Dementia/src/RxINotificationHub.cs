/*
 * Registers notification tags from a string array, returning a bool, or unregisters.
 */
using XLabs.Serialization;

namespace Dementia
{
    public interface RxINotificationHub
    {
        bool RegisterTags(string[] pTags);
        void UnRegister();
    }
}
