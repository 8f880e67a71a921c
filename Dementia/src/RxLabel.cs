using Xamarin.Forms;

namespace Dementia
{
    /// <summary>
    /// A plain Label; RxLabelRenderer gives it the asset font named by FontFamily.
    /// </summary>
    public class RxLabel : Label
    {
        public RxLabel()
        {
        }
    }
}
