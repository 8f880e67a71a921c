/*
 * Wraps a Xamarin.Forms TimePicker kept in mValue; no event is hooked here, so the wrapper only
 * maps Time and the picker fonts onto it, while the inherited font properties style the caption.
 */
using System;
using Xamarin.Forms;

namespace Dementia
{
    /// <summary>
    /// A caption plus a time picker; callers follow Picker's property changes.
    /// </summary>
    public class RxLabelTimePicker : RxLabelValueView
    {
        public RxLabelTimePicker() : base(new TimePicker())
        {
        }

        public TimePicker Picker
        {
            get { return (TimePicker)mValue; }
        }

        public TimeSpan Time
        {
            get { return Picker.Time; }
            set { Picker.Time = value; }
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
