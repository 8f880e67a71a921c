using XLabs.Forms.Controls;
using XLabs.Platform.Device;
using Xamarin.Forms;

namespace Dementia
{
    #region RxIAPurchase

    #endregion
}
