// Stand-in for Xamarin.Forms' FormsApplicationActivity: runs the application and shows its pages by name (type and title) instead of drawing them.
using System;
using System.Linq;
using Android.App;

namespace Xamarin.Forms.Platform.Android
{
	public class FormsApplicationActivity : Activity
	{
		Application _Application;
		bool _Started;
		readonly System.Collections.Generic.HashSet<Element> _Hooked = new System.Collections.Generic.HashSet<Element>();

		protected void LoadApplication(Application application)
		{
			_Application = application;
			application.PageAppearing += (s, page) => { if (!(page is IPageContainer<Page>)) Console.WriteLine("Page shown: " + page.GetType().Name + " \"" + page.Title + "\""); };
			application.PropertyChanging += (s, e) => { if (e.PropertyName == "MainPage") application.MainPage?.SendDisappearing(); };
			application.PropertyChanged += (s, e) => { if (e.PropertyName == "MainPage") Show(application.MainPage); };
			application.ModalPushed += (s, e) => { Below(e.Modal)?.SendDisappearing(); e.Modal.SendAppearing(); };
			application.ModalPopped += (s, e) => { e.Modal.SendDisappearing(); Top()?.SendAppearing(); };
			application.DescendantAdded += (s, e) => Hook(e.Element);
			foreach (var lElement in application.Descendants())
				Hook(lElement);
			Show(application.MainPage);
		}

		protected override void OnStart()
		{
			if (!_Started)
				_Application?.SendStart();
			_Started = true;
		}

		void Show(Page page)
		{
			page?.SendAppearing();
		}

		Page Top() { return _Application.MainPage?.Navigation.ModalStack.LastOrDefault() ?? _Application.MainPage; }

		Page Below(Page modal)
		{
			var lStack = _Application.MainPage.Navigation.ModalStack.Where(p => p != modal).ToList();
			return lStack.LastOrDefault() ?? _Application.MainPage;
		}

		// Pages shown inside navigation and tabbed pages appear and disappear as their renderers would make them.
		void Hook(Element element)
		{
			if (!_Hooked.Add(element))
				return;
			if (element is NavigationPage lNavigation)
			{
				lNavigation.Pushed += (s, e) => { lNavigation.Navigation.NavigationStack.Reverse().Skip(1).FirstOrDefault()?.SendDisappearing(); e.Page.SendAppearing(); };
				lNavigation.Popped += (s, e) => { e.Page.SendDisappearing(); lNavigation.CurrentPage?.SendAppearing(); };
				lNavigation.PoppedToRoot += (s, e) => lNavigation.CurrentPage?.SendAppearing();
			}
			else if (element is TabbedPage lTabbed)
			{
				Page lShown = lTabbed.CurrentPage;
				lTabbed.CurrentPageChanged += (s, e) => { lShown?.SendDisappearing(); lShown = lTabbed.CurrentPage; lShown?.SendAppearing(); };
			}
		}
	}
}
