/*
 * The subclass hands its value control to the constructor, which places it once. Every set of
 * Orientation rebuilds the two children, so the StackLayout always holds exactly the label and the
 * value, in the order and direction the chosen ImageOrientation implies.
 */
using Xamarin.Forms;
using XLabs.Enums;

namespace Dementia
{
    /// <summary>
    /// Shared part of the RxLabel* controls: a caption label plus one value control. Text,
    /// TextColor and the fonts belong to the label; Orientation says where the value sits next to
    /// the label (ImageOnBottom puts it below, ImageToLeft in front of it, and so on).
    /// </summary>
    public class RxLabelValueView : StackLayout
    {
        protected RxLabel mLabel;
        protected View mValue;
        /// <summary>
        /// ImageOnBottom is the default: label above, value below.
        /// </summary>
        private ImageOrientation mOrientation = ImageOrientation.ImageOnBottom;

        public RxLabelValueView(View pValue)
        {
            // A fixed 2-unit gap, not scaled like Preferences' paddings.
            Spacing = 2;
            mLabel = new RxLabel
            {
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center
            };
            mValue = pValue;
            // The value fills the remaining width until ValueWidthRequest pins it to Start.
            mValue.HorizontalOptions = LayoutOptions.FillAndExpand;
            // Goes through the Orientation property so the children are added here; without this
            // call the view would start empty.
            Orientation = mOrientation;
        }

        /// <summary>
        /// The new modifier hides StackLayout.Orientation: code that holds this view as a
        /// StackLayout sets the base property directly and skips the child reordering.
        /// </summary>
        public new ImageOrientation Orientation
        {
            get { return mOrientation; }
            set
            {
                mOrientation = value;
                // The value comes first for ImageOnTop, ImageToTop, Top and ImageToLeft, the label
                // for all other values. Example: ImageToLeft gives a horizontal row of value then
                // label, ImageToRight a row of label then value, ImageOnBottom a column with the
                // label over the value.
                bool lValueFirst = (value == ImageOrientation.ImageOnTop || value == ImageOrientation.ImageToTop || value == ImageOrientation.Top || value == ImageOrientation.ImageToLeft);
                base.Orientation = (value == ImageOrientation.ImageToLeft || value == ImageOrientation.ImageToRight || value == ImageOrientation.RightOfText) ? StackOrientation.Horizontal : StackOrientation.Vertical;
                // Clearing first keeps repeated sets from adding the same views twice.
                Children.Clear();
                Children.Add(lValueFirst ? mValue : mLabel);
                Children.Add(lValueFirst ? mLabel : mValue);
            }
        }

        public string Text
        {
            get { return mLabel.Text; }
            set { mLabel.Text = value; }
        }

        public Color TextColor
        {
            get { return mLabel.TextColor; }
            set { mLabel.TextColor = value; }
        }

        public string FontFamily
        {
            get { return mLabel.FontFamily; }
            set { mLabel.FontFamily = value; }
        }

        public double FontSize
        {
            get { return mLabel.FontSize; }
            set { mLabel.FontSize = value; }
        }

        public FontAttributes FontAttributes
        {
            get { return mLabel.FontAttributes; }
            set { mLabel.FontAttributes = value; }
        }

        public TextAlignment HorizontalTextAlignment
        {
            get { return mLabel.HorizontalTextAlignment; }
            set { mLabel.HorizontalTextAlignment = value; }
        }

        public double TextWidthRequest
        {
            get { return mLabel.WidthRequest; }
            set { mLabel.WidthRequest = value; }
        }

        public double TextHeightRequest
        {
            get { return mLabel.HeightRequest; }
            set { mLabel.HeightRequest = value; }
        }

        public double ValueWidthRequest
        {
            get { return mValue.WidthRequest; }
            // Switches to Start as well, since FillAndExpand would still stretch the value past
            // the requested width.
            set { mValue.WidthRequest = value; mValue.HorizontalOptions = LayoutOptions.Start; }
        }

        public double ValueHeightRequest
        {
            get { return mValue.HeightRequest; }
            set { mValue.HeightRequest = value; }
        }
    }
}
