/*
 * Wraps a Xamarin.Forms Editor; the Entry property and ValueText both reach that Editor, and
 * Keyboard sets its input keyboard.
 */
using Xamarin.Forms;

namespace Dementia
{
    /// <summary>
    /// A caption plus a multi-line editor for longer text.
    /// </summary>
    public class RxLabelEditor : RxLabelValueView
    {
        public RxTextChangedHandler OnTextChanged;

        public RxLabelEditor() : base(new Editor())
        {
            // Forwards each new text, including text set through ValueText, to OnTextChanged when
            // one is set.
            Entry.TextChanged += (sender, e) =>
            {
                if (OnTextChanged != null)
                    OnTextChanged(e.NewTextValue);
            };
        }

        public Editor Entry
        {
            get { return (Editor)mValue; }
        }

        public string ValueText
        {
            get { return Entry.Text; }
            set { Entry.Text = value; }
        }

        public Keyboard Keyboard
        {
            get { return Entry.Keyboard; }
            set { Entry.Keyboard = value; }
        }
    }
}
