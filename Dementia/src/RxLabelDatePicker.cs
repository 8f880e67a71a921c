/*
 * Wraps a Xamarin.Forms DatePicker; RxLabelValueView's constructor stores it in mValue, so the
 * DatePicker property's cast always holds.
 */
using System;
using Xamarin.Forms;

namespace Dementia
{
    /// <summary>
    /// A caption plus a date picker; OnDateChanged gets each date the user picks.
    /// </summary>
    public class RxLabelDatePicker : RxLabelValueView
    {
        public RxDateChangedHandler OnDateChanged;

        public RxLabelDatePicker() : base(new DatePicker())
        {
            // DateSelected also fires when Value is set in code, so OnDateChanged sees those
            // changes too; it is checked for null on each call, so it can be set after
            // construction.
            DatePicker.DateSelected += (sender, e) =>
            {
                if (OnDateChanged != null)
                    OnDateChanged(e.NewDate);
            };
        }

        public DatePicker DatePicker
        {
            get { return (DatePicker)mValue; }
        }

        public DateTime Value
        {
            get { return DatePicker.Date; }
            set { DatePicker.Date = value; }
        }

        public string PickerFontFamily
        {
            get { return DatePicker.FontFamily; }
            set { DatePicker.FontFamily = value; }
        }

        public double PickerFontSize
        {
            get { return DatePicker.FontSize; }
            set { DatePicker.FontSize = value; }
        }
    }
}
