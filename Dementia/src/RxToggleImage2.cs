using Xamarin.Forms;

namespace Dementia
{
    /// <summary>
    /// RxToggleImage with its own unselected background (NormalBackgroundColor) and an
    /// image-only mode that hides the caption (NoLabelMode).
    /// </summary>
    public class RxToggleImage2 : RxToggleImage
    {
        public RxToggleImage2()
        {
        }

        public Color NormalBackgroundColor
        {
            get { return mNormalBackgroundColor; }
            set { mNormalBackgroundColor = value; UpdateState(); }
        }

        public bool NoLabelMode
        {
            get { return !mLabel.IsVisible; }
            set { mLabel.IsVisible = !value; }
        }
    }
}
