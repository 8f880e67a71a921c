/*
 * Builds a settings section from a title label stacked above a padded inner ContentView, both
 * inside a StackLayout that becomes this view's Content. Each public property reads or writes one
 * of those three children directly and keeps no copy of its own. Values therefore take effect at
 * once, whether they are set before or after the view is shown.
 */
using Xamarin.Forms;

namespace Dementia
{
    /// <summary>
    /// A settings section: a coloured title bar above a padded area that holds ContentView.
    /// Subclasses reach the title label as _Title and the padded area as _ContentView.
    /// </summary>
    public class RxOptionContentView : ContentView
    {
        protected RxLabel _Title;
        /// <summary>
        /// Wraps whatever the ContentView property holds. Its own Padding is ContentPadding and
        /// insets only the body, while LayoutPadding insets the title and the body together.
        /// </summary>
        protected ContentView _ContentView;
        private StackLayout mLayout;

        public RxOptionContentView()
        {
            _Title = new RxLabel
            {
                FontFamily = "DIN-Medium",
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start
            };

            _ContentView = new ContentView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            // Spacing 0 puts the body right under the title bar. The title is pinned to the top
            // with VerticalOptions Start while the body fills and expands, so any extra height
            // goes to the body.
            mLayout = new StackLayout
            {
                Spacing = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Children = { _Title, _ContentView }
            };

            Content = mLayout;
        }

        public string TitleText
        {
            get { return _Title.Text; }
            set { _Title.Text = value; }
        }

        public Color TitleTextColor
        {
            get { return _Title.TextColor; }
            set { _Title.TextColor = value; }
        }

        /// <summary>
        /// The background of the title bar.
        /// </summary>
        public Color TitleColor
        {
            get { return _Title.BackgroundColor; }
            set { _Title.BackgroundColor = value; }
        }

        public TextAlignment HorizontalTitleAlignment
        {
            get { return _Title.HorizontalTextAlignment; }
            set { _Title.HorizontalTextAlignment = value; }
        }

        /// <summary>
        /// An invisible child of a StackLayout takes no space, so hiding the title moves the body
        /// up to the top of the section.
        /// </summary>
        public bool TitleIsVisible
        {
            get { return _Title.IsVisible; }
            set { _Title.IsVisible = value; }
        }

        /// <summary>
        /// Read-only. Callers get the label as a plain View, so they can measure or position it but
        /// cannot replace it.
        /// </summary>
        public View TitleView
        {
            get { return _Title; }
        }

        /// <summary>
        /// Returns the inner view's Content, not _ContentView itself. Assigning a value replaces
        /// the previous body.
        /// </summary>
        public View ContentView
        {
            get { return _ContentView.Content; }
            set { _ContentView.Content = value; }
        }

        public Thickness ContentPadding
        {
            get { return _ContentView.Padding; }
            set { _ContentView.Padding = value; }
        }

        public Thickness LayoutPadding
        {
            get { return mLayout.Padding; }
            set { mLayout.Padding = value; }
        }
    }
}
