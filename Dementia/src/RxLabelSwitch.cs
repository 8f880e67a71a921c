/*
 * Hands a Switch to RxLabelValueView as its mValue and reads it back by casting, so mValue must
 * stay a Switch.
 */
using Xamarin.Forms;

namespace Dementia
{
    /// <summary>
    /// A caption plus an on/off switch; OnChanged gets each new state.
    /// </summary>
    public class RxLabelSwitch : RxLabelValueView
    {
        public RxBoolChangedHandler OnChanged;

        public RxLabelSwitch() : base(new Switch())
        {
            mValue.HorizontalOptions = LayoutOptions.EndAndExpand;
            ((Switch)mValue).Toggled += (sender, e) =>
            {
                // Toggled also fires when code sets Value to a different state, so OnChanged runs
                // then too.
                if (OnChanged != null)
                    OnChanged(e.Value);
            };
        }

        public bool Value
        {
            get { return ((Switch)mValue).IsToggled; }
            set { ((Switch)mValue).IsToggled = value; }
        }
    }
}
