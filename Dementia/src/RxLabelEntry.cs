/*
 * Wraps a Xamarin.Forms Entry; ValueText, Placeholder, IsPassword, Keyboard and the two font
 * properties ending in Entry go straight to that Entry, while the inherited FontFamily and
 * FontSize style only the caption.
 */
using Xamarin.Forms;

namespace Dementia
{
    /// <summary>
    /// A caption plus a text entry. Finishing the entry (Completed) moves the focus to Next, so
    /// a form can be filled in one field after the other.
    /// </summary>
    public class RxLabelEntry : RxLabelValueView
    {
        public RxTextChangedHandler OnTextChanged;
        /// <summary>
        /// The field to focus after this one; null on the last field, where finishing does nothing
        /// more.
        /// </summary>
        public RxLabelEntry Next;

        public RxLabelEntry() : base(new Entry())
        {
            // Fires also for text set through ValueText, so OnTextChanged sees changes made in
            // code.
            Entry.TextChanged += (sender, e) =>
            {
                if (OnTextChanged != null)
                    OnTextChanged(e.NewTextValue);
            };
            Entry.Completed += (sender, e) =>
            {
                // Only the focus moves; Next's own Completed is not raised, so the chain advances
                // one field per finish.
                if (Next != null)
                    Next.Entry.Focus();
            };
        }

        public Entry Entry
        {
            get { return (Entry)mValue; }
        }

        public string ValueText
        {
            get { return Entry.Text; }
            set { Entry.Text = value; }
        }

        public string Placeholder
        {
            get { return Entry.Placeholder; }
            set { Entry.Placeholder = value; }
        }

        public bool IsPassword
        {
            get { return Entry.IsPassword; }
            set { Entry.IsPassword = value; }
        }

        public Keyboard Keyboard
        {
            get { return Entry.Keyboard; }
            set { Entry.Keyboard = value; }
        }

        public string FontFamilyEntry
        {
            get { return Entry.FontFamily; }
            set { Entry.FontFamily = value; }
        }

        public double FontSizeEntry
        {
            get { return Entry.FontSize; }
            set { Entry.FontSize = value; }
        }
    }
}
