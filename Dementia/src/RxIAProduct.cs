/*
 * Plain in-app product record holding the target platform, store product id, subscription flag,
 * and display title, description and price, with the price kept as text.
 */
using Xamarin.Forms;
using XLabs.Forms.Controls;
using XLabs.Platform.Device;

namespace Dementia
{
    #region RxIAProduct

    public class RxIAProduct                                
    {
        /// <summary>
        /// These numeric values match the "p" ids that XMLIAProduct reads: 1 for iOS and 2 for
        /// Android.
        /// </summary>
        public enum PlatformType
        {
            _NONE_ = 0,
            _IOS_ = 1,
            _ANDROID_ = 2,
        }


        public PlatformType _Platform = PlatformType._NONE_;
        public string _ProductId = string.Empty;
        public bool _Subscription = false;

        public string _Title;
        public string _Description;

        public string _Price;
    }

    #endregion
}
