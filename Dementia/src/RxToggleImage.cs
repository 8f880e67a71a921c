/*
 * Draws an image and a caption in a StackLayout and covers that layout with a transparent Button
 * in the same grid cell, so a tap anywhere on the control reaches the button. The button only runs
 * Command. Selection changes only when the owner sets IsSelected or calls Select or UnSelect.
 * Every setter of a state-related value calls UpdateState, which picks the image, text colour and
 * background from the current selection. ImageOrientation rebuilds the order and direction of the
 * layout's two children.
 */
using System.Windows.Input;
using Xamarin.Forms;
using XLabs.Enums;

namespace Dementia
{
    /// <summary>
    /// An image with a caption that shows one of two states. IsSelected swaps in SelectedImage,
    /// SelectedTextColor and SelectedBackgroundColor; a tap only runs Command with
    /// CommandParameter, so the command decides what gets selected (tab strips, radio groups).
    /// </summary>
    public class RxToggleImage : Grid
    {
        /// <summary>
        /// The layout and its image and caption are InputTransparent, so taps pass through to
        /// mButton and never stop at them.
        /// </summary>
        protected StackLayout mLayout;
        protected Image mImage;
        protected RxLabel mLabel;
        private Button mButton;

        private bool mIsSelected;
        private ImageSource mNormalImage;
        private ImageSource mSelectedImage;
        /// <summary>
        /// Color.Default here means "leave the caption colour alone": UpdateState does not apply a
        /// text colour that equals Default.
        /// </summary>
        private Color mNormalTextColor = Color.Default;
        private Color mSelectedTextColor = Color.Default;
        private Color mSelectedBackgroundColor = Color.Transparent;
        /// <summary>
        /// Protected so subclasses can give the unselected state a background. UpdateState applies
        /// it whenever IsSelected is false.
        /// </summary>
        protected Color mNormalBackgroundColor = Color.Transparent;
        private ImageOrientation mImageOrientation;

        /// <summary>
        /// These are plain public fields, not bindable properties. They are read again on every
        /// click, so they can be assigned at any time, and a null Command makes a tap do nothing.
        /// </summary>
        public ICommand Command;
        public object CommandParameter;

        public RxToggleImage()
        {
            mImage = new Image { InputTransparent = true, HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center };
            mLabel = new RxLabel { InputTransparent = true, LineBreakMode = LineBreakMode.WordWrap };
            mLayout = new StackLayout { Spacing = 0, InputTransparent = true };
            mButton = new Button { BackgroundColor = Color.Transparent };
            mButton.Clicked += (sender, e) =>
            {
                if (Command != null)
                    Command.Execute(CommandParameter);
            };

            // Both children share cell 0,0. The button is added second, so it sits above the
            // layout and catches taps for the whole cell, and its Transparent background lets the
            // image and caption show through.
            Children.Add(mLayout, 0, 0);
            Children.Add(mButton, 0, 0);
            // Running the ImageOrientation setter here is what first adds the image and caption to
            // mLayout; before it, the layout has no children.
            ImageOrientation = ImageOrientation.ImageToLeft;
        }

        public bool IsSelected
        {
            get { return mIsSelected; }
            // UpdateState runs on every assignment, even when the value does not change.
            set { mIsSelected = value; UpdateState(); }
        }

        public void Select()
        {
            IsSelected = true;
        }

        public void UnSelect()
        {
            IsSelected = false;
        }

        protected virtual void UpdateState()
        {
            // If the control is selected but has no SelectedImage, it keeps showing NormalImage
            // rather than an empty image.
            mImage.Source = (mIsSelected && mSelectedImage != null) ? mSelectedImage : mNormalImage;
            Color lTextColor = mIsSelected ? mSelectedTextColor : mNormalTextColor;
            // Take NormalTextColor Default and SelectedTextColor Red. Selecting turns the caption
            // red. Unselecting picks Default, which is skipped, so the caption stays red until
            // another colour is applied.
            if (lTextColor != Color.Default)
                mLabel.TextColor = lTextColor;
            // The background is set on mLayout, not on the Grid itself, so Grid padding or extra
            // cell space stays uncoloured.
            mLayout.BackgroundColor = mIsSelected ? mSelectedBackgroundColor : mNormalBackgroundColor;
        }

        public ImageSource NormalImage
        {
            get { return mNormalImage; }
            set { mNormalImage = value; UpdateState(); }
        }

        public ImageSource SelectedImage
        {
            get { return mSelectedImage; }
            set { mSelectedImage = value; UpdateState(); }
        }

        public Color NormalTextColor
        {
            get { return mNormalTextColor; }
            set { mNormalTextColor = value; UpdateState(); }
        }

        public Color SelectedTextColor
        {
            get { return mSelectedTextColor; }
            set { mSelectedTextColor = value; UpdateState(); }
        }

        public Color SelectedBackgroundColor
        {
            get { return mSelectedBackgroundColor; }
            set { mSelectedBackgroundColor = value; UpdateState(); }
        }

        /// <summary>
        /// Where the image sits next to the caption: on top (ImageOnTop, ImageToTop, Top), below
        /// (ImageOnBottom), in front (ImageToLeft) or behind it (ImageToRight, RightOfText).
        /// </summary>
        public ImageOrientation ImageOrientation
        {
            get { return mImageOrientation; }
            set
            {
                mImageOrientation = value;
                // ImageToLeft, ImageToRight and RightOfText lay out in a row. Every other value,
                // ImageOnBottom included, stacks the two children vertically.
                bool lHorizontal = (value == ImageOrientation.ImageToLeft || value == ImageOrientation.ImageToRight || value == ImageOrientation.RightOfText);
                // The caption comes first only for ImageOnBottom, ImageToRight and RightOfText.
                // For example, ImageOnBottom gives a vertical stack with the caption above the
                // image, and ImageToRight gives a row with the caption first.
                bool lImageFirst = (value != ImageOrientation.ImageOnBottom && value != ImageOrientation.ImageToRight && value != ImageOrientation.RightOfText);
                mLayout.Orientation = lHorizontal ? StackOrientation.Horizontal : StackOrientation.Vertical;
                // In a row the caption expands to take the width the image leaves free. In a
                // column it just fills the width.
                mLabel.HorizontalOptions = lHorizontal ? LayoutOptions.FillAndExpand : LayoutOptions.Fill;
                // Clearing before re-adding lets the setter run any number of times without adding
                // the image or caption twice.
                mLayout.Children.Clear();
                mLayout.Children.Add(lImageFirst ? (View)mImage : mLabel);
                mLayout.Children.Add(lImageFirst ? (View)mLabel : mImage);
            }
        }

        public double ImageWidthRequest
        {
            get { return mImage.WidthRequest; }
            set { mImage.WidthRequest = value; }
        }

        public double ImageHeightRequest
        {
            get { return mImage.HeightRequest; }
            set { mImage.HeightRequest = value; }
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

        public string Text
        {
            get { return mLabel.Text; }
            set { mLabel.Text = value; }
        }

        /// <summary>
        /// Writes the caption directly. The next UpdateState overrides it whenever the current
        /// state's colour is not Default.
        /// </summary>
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

        public TextAlignment HorizontalTextAlignment
        {
            get { return mLabel.HorizontalTextAlignment; }
            set { mLabel.HorizontalTextAlignment = value; }
        }

        public TextAlignment VerticalTextAlignment
        {
            get { return mLabel.VerticalTextAlignment; }
            set { mLabel.VerticalTextAlignment = value; }
        }

        public LineBreakMode LineBreakMode
        {
            get { return mLabel.LineBreakMode; }
            set { mLabel.LineBreakMode = value; }
        }
    }
}
