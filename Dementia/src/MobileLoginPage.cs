/*
 * Shows a tabbed screen with an Aanmelden tab and a Registreren tab, each with its own background
 * colour and icon, and forces a garbage collection whenever the screen leaves view.
 */
using Xamarin.Forms;

namespace Dementia
{
    internal class MobileLoginPage : TabbedPage
    {
        public MobileLoginPage()
        {
            // Hides the bar that a containing NavigationPage would otherwise draw above the tabs.
            NavigationPage.SetHasNavigationBar(this, false);
            Children.Add(new MobileAanmeldenPage
            {
                BackgroundColor = Color.Yellow,
                Title = "Aanmelden",
                Icon = "icragenda"
            });
            Children.Add(new MobileRegistrerenPage
            {
                BackgroundColor = Color.Silver,
                Title = "Registreren",
                Icon = "icrscreensaver"
            });
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // Runs a full collection after the base handling each time this page disappears.
            System.GC.Collect();
        }
    }
}
