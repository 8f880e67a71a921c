using Xamarin.Forms;

namespace Dementia
{
    /// <summary>
    /// A plain Button, drawn by RxButtonRenderer.
    /// </summary>
    public class RxButton : Button
    {
        public RxButton()
        {
        }
    }
}
