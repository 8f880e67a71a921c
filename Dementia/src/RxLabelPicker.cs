/*
 * Wraps a Xamarin.Forms Picker whose Items the caller fills through Picker; both callbacks get the
 * raw SelectedIndex, which is -1 while nothing is chosen.
 */
using Xamarin.Forms;

namespace Dementia
{
    /// <summary>
    /// A caption plus a picker. OnIndexChanged gets each new selection, OnUnfocussed the
    /// selection when the picker closes; Value is the selected item's text.
    /// </summary>
    public class RxLabelPicker : RxLabelValueView
    {
        public RxIntChangedHandler OnIndexChanged;
        public RxIntChangedHandler OnUnfocussed;

        public RxLabelPicker() : base(new Picker())
        {
            Picker.SelectedIndexChanged += (sender, e) =>
            {
                if (OnIndexChanged != null)
                    OnIndexChanged(Picker.SelectedIndex);
            };
            Picker.Unfocused += (sender, e) =>
            {
                // Runs every time the picker loses focus, even if the selection did not change, so
                // OnUnfocussed can receive the same index again.
                if (OnUnfocussed != null)
                    OnUnfocussed(Picker.SelectedIndex);
            };
        }

        public Picker Picker
        {
            get { return (Picker)mValue; }
        }

        public string Value
        {
            // Gives null instead of throwing when nothing is selected (-1) or the index lies
            // outside Items.
            get { return (Picker.SelectedIndex >= 0 && Picker.SelectedIndex < Picker.Items.Count) ? Picker.Items[Picker.SelectedIndex] : null; }
        }

        public string PickerFontFamily
        {
            get { return Picker.FontFamily; }
            set { Picker.FontFamily = value; }
        }

        public double PickerFontSize
        {
            get { return Picker.FontSize; }
            set { Picker.FontSize = value; }
        }
    }
}
