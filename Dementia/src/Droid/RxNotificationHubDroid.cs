/*
 * Lets shared code register push-notification tags through the Xamarin.Forms dependency service by
 * forwarding each call to RxGcmService, passing MainActivity.instance along with the tags.
 */
using Akavache;
using Xamarin.Forms;
using Newtonsoft.Json;
using Dementia;

[assembly: Dependency(typeof(Dementia.Droid.RxNotificationHubDroid))]
namespace Dementia.Droid
{
    public class RxNotificationHubDroid : RxINotificationHub
    {
        public RxNotificationHubDroid()
        {

        }

        /// <summary>
        /// Always returns true; nothing from RxGcmService.Register reaches the caller.
        /// </summary>
        public bool RegisterTags(params string[] pTagStrs)
        {
            // The tag array is forwarded as given, so a call with no arguments passes an empty
            // array.
            RxGcmService.Register(MainActivity.instance, pTagStrs);
            return true;
        }

        public void UnRegister()
        {
            RxGcmService.UnRegister();
        }

    }
}
