using System;
using System.Collections.Generic;
using Xamarin.Forms;
using XLabs.Forms.Controls;

namespace Dementia
{
    /// <summary>
    /// Tabbed page with a text badge per tab (Badges[i] for tab i, null for none; assigning a new
    /// list tells RxTabbedPageRenderer to redraw), a bar colour and a selected-tab image.
    /// CurrentPageChanging is raised while CurrentPage still holds the page being left,
    /// CurrentPageChanged once it holds the new one.
    /// </summary>
    public class RxTabbedPage : ExtendedTabbedPage
    {
        public static readonly BindableProperty BadgesProperty = BindableProperty.Create("Badges", typeof(List<string>), typeof(RxTabbedPage), null);

        public event Action CurrentPageChanging;
        public new event Action CurrentPageChanged;

        public Color BarTintColor { get; set; }
        public string TabBarSelectedImage { get; set; }

        public RxTabbedPage()
        {
            Badges = new List<string>();
        }

        public List<string> Badges
        {
            get { return (List<string>)GetValue(BadgesProperty); }
            set { SetValue(BadgesProperty, value); }
        }

        protected override void OnPropertyChanging(string pPropertyName = null)
        {
            base.OnPropertyChanging(pPropertyName);
            if (pPropertyName == nameof(CurrentPage) && CurrentPageChanging != null)
                CurrentPageChanging();
        }

        protected override void OnCurrentPageChanged()
        {
            base.OnCurrentPageChanged();
            if (CurrentPageChanged != null)
                CurrentPageChanged();
        }
    }
}
