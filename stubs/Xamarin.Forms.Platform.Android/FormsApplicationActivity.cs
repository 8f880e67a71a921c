// Stand-in for Xamarin.Forms' FormsApplicationActivity: runs the application and shows its pages by name (type and title) instead of drawing them.
using System;
using System.Linq;
using Android.App;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
	public class FormsApplicationActivity : Activity
	{
		Application _Application;
		bool _Started;
		readonly System.Collections.Generic.HashSet<Element> _Hooked = new System.Collections.Generic.HashSet<Element>();

		// The pages' alerts and action sheets, printed; the user's answer comes from the dialogs stand-in's queue, else cancel.
		static FormsApplicationActivity()
		{
			MessagingCenter.Subscribe<Page, AlertArguments>(_Dialogs, Page.AlertSignalName, (p, a) => a.SetResult(Answer("alert", a.Title + " | " + a.Message) as bool? ?? false));
			MessagingCenter.Subscribe<Page, ActionSheetArguments>(_Dialogs, Page.ActionSheetSignalName, (p, a) => a.SetResult(Answer("action sheet", a.Title + " [" + string.Join(", ", a.Buttons) + "]") as string ?? a.Cancel));
		}

		static readonly object _Dialogs = new object();

		static object Answer(string kind, string text)
		{
			Console.WriteLine("[dialog] " + kind + ": " + text);
			lock (Acr.UserDialogs.UserDialogs.Answers)
				return Acr.UserDialogs.UserDialogs.Answers.Count > 0 ? Acr.UserDialogs.UserDialogs.Answers.Dequeue() : null;
		}

		protected void LoadApplication(Application application)
		{
			_Application = application;
			// A shown page is live, as its renderer makes it: its alerts reach the platform.
			application.PageAppearing += (s, page) => page.IsPlatformEnabled = true;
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
