/*
 * Builds one product entry from a parameter string. RxConversion splits the string into a
 * dictionary, and the short keys id, n, d, t and p fill the id, name, description, subscription
 * flag and platform. Both the constructor and later calls go through Set.
 */
using System.Collections.Generic;

namespace Dementia
{
    public class XMLIAProduct
    {
        public string _ID = string.Empty;
        public string _Name = string.Empty;
        public string _Desc = string.Empty;
        public int _PlatformId = 0;
        public RxIAProduct.PlatformType _Platform = RxIAProduct.PlatformType._NONE_;
        public bool _Subscription = false;

        public XMLIAProduct(string pDataStr)
        {
            Set(pDataStr);
        }

        public void Set(string pStr)
        {
            Dictionary<string, object> aParams = RxConversion.StringToParams(pStr);

            _ID = RxConversion.ExtractStringParam(aParams, "id", string.Empty);
            _Name = RxConversion.ExtractStringParam(aParams, "n", string.Empty);
            _Desc = RxConversion.ExtractStringParam(aParams, "d", string.Empty);

            // Only type 1 sets the subscription flag. Set never sets it back to false, so a second
            // Set call can leave an earlier true in place.
            int aType = RxConversion.ExtractIntParam(aParams, "t", 0);
            if (aType == 1)
            {
                _Subscription = true;
            }

            _PlatformId = RxConversion.ExtractIntParam(aParams, "p", 0);
            // Platform id 1 maps to iOS and 2 to Android. Any other id leaves _Platform unchanged,
            // which is _NONE_ on a new object.
            if (_PlatformId == 1)
            {
                _Platform = RxIAProduct.PlatformType._IOS_;
            }
            if (_PlatformId == 2)
            {
                _Platform = RxIAProduct.PlatformType._ANDROID_;
            }
        }
    }
}
