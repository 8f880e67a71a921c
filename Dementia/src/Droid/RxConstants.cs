/*
 * Declares a protected static fingerprint string that starts empty for subclasses.
 */
namespace Dementia.Droid
{
    public class RxConstants
    {
        protected static string mFingerprint = string.Empty;
    }
}
