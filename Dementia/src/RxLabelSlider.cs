/*
 * The public constructor creates the slider and a hidden icon and passes them to the private one,
 * so the base class gets both, in a horizontal row, as its value view before the fields are
 * stored.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace Dementia
{
    /// <summary>
    /// An optional icon (Source) and a slider, with the caption beside them. Command runs on
    /// every change of Value.
    /// </summary>
    public class RxLabelSlider : RxLabelValueView
    {
        private Slider mSlider;
        private Image mIcon;

        public ICommand Command;

        public RxLabelSlider() : this(new Slider { HorizontalOptions = LayoutOptions.FillAndExpand }, new Image { IsVisible = false })
        {
        }

        private RxLabelSlider(Slider pSlider, Image pIcon)
            : base(new StackLayout { Orientation = StackOrientation.Horizontal, Children = { pIcon, pSlider } })
        {
            mSlider = pSlider;
            mIcon = pIcon;
            mSlider.ValueChanged += (sender, e) =>
            {
                // Passes the control itself, not the new value, and skips CanExecute; the handler
                // reads Value. Setting Value in code also runs Command.
                if (Command != null)
                    Command.Execute(this);
            };
        }

        public double Value
        {
            get { return mSlider.Value; }
            set { mSlider.Value = value; }
        }

        public double Minimum
        {
            get { return mSlider.Minimum; }
            set { mSlider.Minimum = value; }
        }

        public double Maximum
        {
            get { return mSlider.Maximum; }
            set { mSlider.Maximum = value; }
        }

        public string Source
        {
            // Write-only; an empty or null path hides the icon, so the slider takes the whole row.
            set { mIcon.Source = value; mIcon.IsVisible = !string.IsNullOrEmpty(value); }
        }
    }
}
