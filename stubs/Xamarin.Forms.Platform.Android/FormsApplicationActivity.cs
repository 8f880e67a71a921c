// Stand-in for Xamarin.Forms' FormsApplicationActivity: runs the application and shows its pages as Android's platform does, without drawing:
// each shown page and its elements get their renderers (so they are platform-enabled) and are laid out to the screen, and the page is printed
// by type and title; alerts and action sheets are printed and answered from the dialogs stand-in's queue, else cancel; the activity's pause
// and resume reach the application's sleep and resume.
using System;
using System.Linq;
using Android.App;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
	public class FormsApplicationActivity : Activity
	{
		Application _Application;
		bool _Started, _Paused;
		readonly System.Collections.Generic.HashSet<Element> _Hooked = new System.Collections.Generic.HashSet<Element>();

		static readonly object _Dialogs = new object();

		static FormsApplicationActivity()
		{
			MessagingCenter.Subscribe<Page, AlertArguments>(_Dialogs, Page.AlertSignalName, (p, a) => a.SetResult(Answer("alert", a.Title + " | " + a.Message) as bool? ?? false));
			MessagingCenter.Subscribe<Page, ActionSheetArguments>(_Dialogs, Page.ActionSheetSignalName, (p, a) => a.SetResult(Answer("action sheet", a.Title + " [" + string.Join(", ", a.Buttons) + "]") as string ?? a.Cancel));
		}

		// The user's answer: the next one in the dialogs stand-in's queue, else none (cancel).
		static object Answer(string kind, string text)
		{
			Acr.UserDialogs.UserDialogs.Print(kind, text);
			return Acr.UserDialogs.UserDialogs.NextAnswer();
		}

		protected void LoadApplication(Application application)
		{
			_Application = application;
			application.PageAppearing += (s, page) => { Platform.Attach(page); if (!(page is IPageContainer<Page>)) Console.WriteLine("Page shown: " + page.GetType().Name + " \"" + page.Title + "\""); };
			application.PropertyChanging += (s, e) => { if (e.PropertyName == "MainPage") application.MainPage?.SendDisappearing(); };
			application.PropertyChanged += (s, e) => { if (e.PropertyName == "MainPage") Show(application.MainPage); };
			application.ModalPushed += (s, e) => { Below(e.Modal)?.SendDisappearing(); Show(e.Modal); };
			application.ModalPopped += (s, e) => { e.Modal.SendDisappearing(); Top()?.SendAppearing(); };
			application.DescendantAdded += (s, e) => { Hook(e.Element); if (e.Element.Parent is VisualElement lParent && Platform.GetRenderer(lParent) != null) Platform.Attach(e.Element); };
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

		protected override void OnPause()
		{
			base.OnPause();
			_Paused = true;
			_Application?.SendSleep();
		}

		protected override void OnResume()
		{
			base.OnResume();
			if (_Paused)
				_Application?.SendResume();
			_Paused = false;
		}

		// A page put on the screen (the main page or a modal one) fills it.
		void Show(Page page)
		{
			if (page == null)
				return;
			Platform.Attach(page);
			page.Layout(new Rectangle(Point.Zero, Device.Info.ScaledScreenSize));
			page.SendAppearing();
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
