using XLabs.Forms.Controls;

namespace Dementia
{
    /// <summary>
    /// A round image. When its picture cannot be loaded, RxCircleImageRenderer shows the default
    /// profile image, sets CurImageName to "profiel" and calls OnImageFail with this element.
    /// </summary>
    public class RxCircleImage : CircleImage
    {
        public RxObjectChangedHandler OnImageFail;
        public string CurImageName;

        public RxCircleImage()
        {
        }
    }
}
