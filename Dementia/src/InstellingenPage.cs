/*
 * Builds a settings screen with three tabs, each backed by its own InstellingenView, and lets the
 * user save every tab's changes to the account at once. The constructor creates one tab button and
 * one view per TTab value, stacks all views in a single grid cell, and wires a shared TabCommand
 * that highlights one button and shows only the matching view. The back command and the Save
 * button both run the same flow: they call Save on every view, push the user to AccountService if
 * anything changed, and then pop the page. OnAppearing selects the first tab the first time the
 * page is shown, and refreshes all views when the static dirty flag is set.
 */
using System;
using System.Collections.Generic;

using Xamarin.Forms;

using Acr.UserDialogs;

using XLabs.Enums;

namespace Dementia
{
	class InstellingenPage : ContentPage
	{
		//-------------------------------------------------------------------
		//
		// PRIVATE
		//
		//-------------------------------------------------------------------
		//
		// MEMBERS
		//
		//-------------------------------------------------------------------
		private bool _IsReturning = false;
		/// <summary>
		/// Kept alongside NextBtn, but only NextBtn is assigned in the constructor.
		/// </summary>
		private RxImageButton PreviousBtn;
		private RxImageButton NextBtn;
		/// <summary>
		/// Shared by every tab button; the button passes its boxed int tab index as the parameter,
		/// which the command casts back to TTab.
		/// </summary>
		private Command TabCommand;
		/// <summary>
		/// A 3x3 grid whose centre cell holds all tab views on top of one another.
		/// </summary>
		private Grid DesktopGrid;
		//-------------------------------------------------------------------
		//
		// ENUM
		//
		//-------------------------------------------------------------------
		public enum TTab
		{
			MIJN_PROFIEL,
			FUNCTIES,
			KOPPELING,
			/// <summary>
			/// Used as the loop bound for iterating the tabs and as the "no tab selected yet" value
			/// of mTabSelected.
			/// </summary>
			COUNT
		}

		//-------------------------------------------------------------------
		//
		// OVERRIDES
		//
		//-------------------------------------------------------------------
		protected override void OnAppearing()
		{
			RxStats.LogPage ("Instellingen");
			
			WMService.Instance.DisablePopupTaskWindow ();
			base.OnAppearing ();
			DialogService.HideLoading ();
			// mTabSelected starts at COUNT, so the first appearance selects tab 0 (MIJN_PROFIEL);
			// later appearances keep the current tab and only reload the views when the static
			// dirty flag is set.
			if (mTabSelected == TTab.COUNT)
				TabCommand.Execute (0);
			else if (_IsDirty)
				Update ();
			// Cleared on every appearance so that InternalReturn can pop again after the user
			// comes back to this page.
			_IsReturning = false;
		}
		protected override void OnDisappearing()
		{
			base.OnDisappearing ();
			// Undoes the DisablePopupTaskWindow call made in OnAppearing.
			WMService.Instance.EnablePopupTaskWindow ();

			GC.Collect ();
		}
		//-------------------------------------------------------------------
		//
		// FUNCTIONS
		//
		//-------------------------------------------------------------------
		public async void InternalReturn()
		{
			// Guards against a second PopAsync while the first is still running, for example when
			// Back and Save are triggered together.
			if (_IsReturning)
				return;
			_IsReturning = true;
			await Navigation.PopAsync ();
		}
		private async void Back(object o)
		{
			ScreensaverPage.Touch ();
			if (ModelSettings.HasInternet) {
				bool fDirty = false;
				bool fKoppelen = false;
				// The order `Save() || fDirty` calls Save on every view even after an earlier view
				// has reported changes; with the operands swapped, short-circuiting would skip the
				// remaining views.
				for (int i = 0; i < (int)TTab.COUNT; i++) {
					TTab iTab = (TTab)i;
					switch (iTab) {
					case TTab.MIJN_PROFIEL:
					case TTab.FUNCTIES:
					case TTab.KOPPELING:
						fDirty = _Views [iTab].Save () || fDirty;
						break;
					}
				}

				UserDialogs.Instance.ShowLoading (Strings.Saving);
				// The user record is sent only when at least one view reported changes; the
				// loading dialog is shown either way.
				if (fDirty) {
					await AccountService.Instance.UpdateCurrentUser ();
				}
				if (fKoppelen) {
					await AccountService.Instance.UpdateCurrentPatient ();
					if (OnKoppelingEvent != null) {
						OnKoppelingEvent (true);
					}
				}
				UserDialogs.Instance.HideLoading ();

				// The account-created flag is reset on every save-and-return path, whether or not
				// anything changed.
				AccountService.Instance._IsAccountCreated = false;
				InternalReturn ();
			} else {
				DialogService.ShowError (Strings.NoInternetConnection);
			}
		}
		private async void Help()
		{
			// Blocks the screensaver while the help page is being pushed, and unblocks it once the
			// push task completes.
			ScreensaverPage.Block ();
			string lTitle = Strings.InstellingenHelp;
			// Appends the seconds since midnight as a query parameter, so each call builds a
			// different URL.
			string lNoCache = "?cclear=" + DateTime.Now.TimeOfDay.TotalSeconds;
			string lUrl = Preferences.StandardHelpURL + "instellingen.html";
			// The general help page stays in place when no tab is selected (mTabSelected is
			// COUNT).
			switch (mTabSelected) {
			case TTab.MIJN_PROFIEL:
				lUrl = Preferences.StandardHelpURL + "instellingen_gegevens.html";
				break;
			case TTab.FUNCTIES:
				lUrl = Preferences.StandardHelpURL + "instellingen_mijnapp.html";
				break;
			case TTab.KOPPELING:
				lUrl = Preferences.StandardHelpURL + "instellingen_koppeling.html";
				break;
			}
			RxKioskWebViewPage lPage = new RxKioskWebViewPage (lTitle, lUrl + lNoCache);
			lPage._Header.HideShowHelp (false);
			await Navigation.PushAsync (lPage);
			ScreensaverPage.Unblock ();
		}
		/// <summary>
		/// Subscribed in the constructor to the coupling view's OnKoppelingEvent; it passes the
		/// result on to this page's own OnKoppelingEvent listeners.
		/// </summary>
		public void OnConnectPatient(bool pSuccess)
		{
			ScreensaverPage.Touch ();

			if (OnKoppelingEvent != null) {
				OnKoppelingEvent (pSuccess);
			}

			// The alert and the label changes must run on the UI thread, because the callback may
			// arrive on another thread.
			Device.BeginInvokeOnMainThread (() => {
				if (pSuccess && AccountService.Instance.Patient != null) {
					UserDialogs.Instance.Alert (string.Format (Strings.InstellingenGekoppeld, AccountService.Instance.Patient.FullName), string.Empty, Strings.OK);
					for (int i = 0; i < (int)TTab.COUNT; ++i) {
						TTab lTab = (TTab)i;
						// Tab labels are rebuilt because the KOPPELING label depends on whether
						// the current user is a mantelzorger.
						_Tabs [lTab].Text = GetTabString (lTab);
					}
				}
			});
		}
		private void OnRegisterUser(bool pBool)
		{
			if (pBool) {
				// Starts as PATIENT and switches to MANTELZORGER only if a current user exists and
				// is flagged as one.
				ModelSettings.ApplicationType = TApplicationType.PATIENT;
				if (AccountService.Instance.User != null && AccountService.Instance.User.IsMantelzorger) {
					ModelSettings.ApplicationType = TApplicationType.MANTELZORGER;
				}
				if (AccountService.Instance != null && AccountService.Instance.User != null) {
					if (string.IsNullOrEmpty (AccountService.Instance.User.CouplingCode)) {
						// A coupling code is created from the user Id only when none is set, so an
						// existing code is kept.
						AccountService.Instance.User.CouplingCode = RxUtils.NewCouplingCode (AccountService.Instance.User.Id);
					}
					AccountService.Instance.User.Platform = Device.OS.ToString ();
					AccountService.Instance.User.Culture = ModelData.Culture.NativeName;
					// The update is not awaited, so the tab selection below runs straight away.
					AccountService.Instance.UpdateCurrentUser ();
				}
				TabCommand.Execute (0);
			}
		}
		//-------------------------------------------------------------------
		//
		// TABS
		//
		//-------------------------------------------------------------------
		private Dictionary<TTab, RxImageButton> _Tabs = new Dictionary<TTab, RxImageButton> ();
		private Dictionary<TTab, InstellingenView> _Views = new Dictionary<TTab, InstellingenView> ();
		/// <summary>
		/// COUNT means no tab has been selected yet; see OnAppearing.
		/// </summary>
		private TTab mTabSelected = TTab.COUNT;
		/// <summary>
		/// Only changes colours: the selected button gets the select colours and every other button
		/// the normal ones.
		/// </summary>
		private void SelectTab(TTab pTab)
		{
			foreach (KeyValuePair<TTab, RxImageButton> kv in _Tabs) {
				if (kv.Key == pTab) {
					kv.Value.BackgroundColor = RxColors.MENUTAB_SELECT_COLOR;
					kv.Value.TextColor = RxColors.MENUTAB_SELECT_TEXT_COLOR;
				}else {
					kv.Value.BackgroundColor = RxColors.MENUTAB_COLOR;
					kv.Value.TextColor = RxColors.MENUTAB_TEXT_COLOR;
				}
			}
		}
		private void SelectView(TTab pTab)
		{
			foreach (KeyValuePair<TTab, InstellingenView> kv in _Views) {
				if (kv.Key == pTab) {
					kv.Value.IsVisible = true;
					// The shown view reloads its data each time its tab is selected.
					kv.Value.Update ();
				} else {
					// A hidden view keeps its edits until they are saved with the others.
					kv.Value.IsVisible = false;
				}
			}
		}
		private string GetTabString(TTab pTab)
		{
			switch (pTab) {
			case TTab.MIJN_PROFIEL: return Strings.MijnProfiel;
			case TTab.KOPPELING:
				// Plural label for a mantelzorger, singular for anyone else, including when no
				// user is logged in.
				return (AccountService.Instance.User != null && AccountService.Instance.User.IsMantelzorger ? Strings.MijnZorgcirkels : Strings.Mijnzorgcirkel);
			case TTab.FUNCTIES: return Strings.Functies;
			// Reached only for COUNT or an out-of-range value.
			default:
				return Strings.MijnProfiel;
			}
		}
		//-------------------------------------------------------------------
		//
		// VIEWS
		//
		//-------------------------------------------------------------------
		private InstellingenView CreateView(TTab pTab)
		{
			// Each view starts hidden so that SelectView decides which one appears. The profile
			// and functions views get the User as it is when the view is created.
			switch (pTab) {
			case TTab.MIJN_PROFIEL:
				return new InstellingenViewGegevens (this){ IsVisible = false, User = AccountService.Instance.User };
			case TTab.KOPPELING:
				return new InstellingenViewKoppelen (this){ IsVisible = false };
			case TTab.FUNCTIES:
				return new InstellingenViewMijnApp (this){ IsVisible = false, User = AccountService.Instance.User };
			default:
				return new InstellingenViewGegevens (this){ IsVisible = false, User = AccountService.Instance.User };
			}
		}
		//-------------------------------------------------------------------
		//
		// UPDATE
		//
		//-------------------------------------------------------------------
		public RxBoolChangedHandler OnKoppelingEvent;
		/// <summary>
		/// Static, so its value is shared by every instance of this page; Update clears it after
		/// reloading all views.
		/// </summary>
		public static bool _IsDirty = false;
		public void Update()
		{
			// Reloads every view, not only the visible one.
			if (_Views != null) {
				foreach (KeyValuePair<TTab, InstellingenView> kv in _Views) {
					kv.Value.Update ();
				}
				_IsDirty = false;
			}
		}
		//-------------------------------------------------------------------
		//
		// CONSTRUCTOR
		//
		//-------------------------------------------------------------------
	    public InstellingenPage ()
		{
			
			Title = Strings.Instellingen;
			
			NavigationPage.SetHasNavigationBar (this, false);

			Grid header;
			{
				Grid grid = new Grid ();
				grid.BackgroundColor = RxColors.HEADER_BKG_COLOR;
				grid.HorizontalOptions = LayoutOptions.Start;
				grid.VerticalOptions = LayoutOptions.End;
				grid.Padding = new Thickness (ModelSettings.ScaleUniform (00));
				// Five equal star columns of 160 scaled units each; the three tabs fill columns 0
				// to 2, by their TTab value.
				grid.RowDefinitions.Add (new RowDefinition { Height = new GridLength (ModelSettings.ScaleY (50), GridUnitType.Star) });
				grid.ColumnDefinitions.Add (new ColumnDefinition { Width = new GridLength (ModelSettings.ScaleX(160), GridUnitType.Star) });
				grid.ColumnDefinitions.Add (new ColumnDefinition { Width = new GridLength (ModelSettings.ScaleX(160), GridUnitType.Star) });
				grid.ColumnDefinitions.Add (new ColumnDefinition { Width = new GridLength (ModelSettings.ScaleX(160), GridUnitType.Star) });
				grid.ColumnDefinitions.Add (new ColumnDefinition { Width = new GridLength (ModelSettings.ScaleX(160), GridUnitType.Star) });
				grid.ColumnDefinitions.Add (new ColumnDefinition { Width = new GridLength (ModelSettings.ScaleX(160), GridUnitType.Star) });
				grid.ColumnSpacing = ModelSettings.ScaleUniform (8);
				header = grid;
			}
			TabCommand = new Command ((object o) => {
				ScreensaverPage.Touch ();
				mTabSelected = (TTab)o;
				SelectTab (mTabSelected);
				SelectView (mTabSelected);
			});
			for (int i = 0; i < (int)TTab.COUNT; i++) {
				TTab iTab = (TTab)i;
				// Buttons start in the selected colours; SelectTab sets the correct colours when
				// the first tab is selected in OnAppearing.
				_Tabs [iTab] = new RxImageButton (){ 
					BackgroundColor = RxColors.MENUTAB_SELECT_COLOR, Text = GetTabString (iTab),
					TextColor = RxColors.MENUTAB_SELECT_TEXT_COLOR, FontFamily = "DIN-Medium", FontSize = RxFonts.FontsizeBtnM, LineBreakMode = LineBreakMode.WordWrap,
					BorderRadius = 0, BorderWidth = 0, Command = TabCommand, CommandParameter = (int)iTab,
					HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.Fill,
				};
				_Views [iTab] = CreateView (iTab);
			}
			
			RxLabel versie;
			{
				RxLabel label = new RxLabel
				{
					TranslationY = Preferences._Padding,
					Text = "Titel",
					TextColor = RxColors.HEADER_TEXT_COLOR, FontFamily = "DIN-Medium", FontSize=(double)RxFonts.FontsizeS ,
					HorizontalOptions = LayoutOptions.EndAndExpand,VerticalOptions = LayoutOptions.StartAndExpand
				};
				versie = label;
			}

			DefaultHeader lHeader;
			{
				DefaultHeader lHeaderHelp = new DefaultHeader();

				lHeaderHelp.Padding = new Thickness(0, 0);
				lHeaderHelp.RowSpacing = 0;
				lHeaderHelp.ColumnSpacing = 0;
				lHeaderHelp.Title = this.Title;
				lHeaderHelp.BackCommand = new Command(Back);
				lHeaderHelp.HelpCommand = new Command(Help);

				lHeader = lHeaderHelp;
			}

			// Gives the tab strip the same background colour as the page header.
			header.BackgroundColor = lHeader.BackgroundColor;
			foreach (KeyValuePair<TTab, RxImageButton> kv in _Tabs) {
				header.Children.Add (kv.Value, (int)kv.Key, 0);
			}

			versie.Text = string.Format ("versie {0}-{1}", Preferences.VersionNumber, Preferences.BuildNumber);
			// The version label and the tab grid share cell (1,0): the label sits at the top end
			// (StartAndExpand) and the tab grid at the bottom start (End).
			lHeader.Children.Add (versie, 1, 0);
			lHeader.Children.Add (header, 1, 0);

			lHeader.mTitleLabel.VerticalOptions = LayoutOptions.StartAndExpand;
			lHeader.mTitleLabel.TranslationY = Preferences._Padding;

			{
				RxImageButton button = new RxImageButton {
					TranslationY = ModelSettings.ScaleY (-10),
					BackgroundColor = RxColors.MENUBUTTON2_BKG_COLOR,
					Text = Strings.Save, TextColor = RxColors.MENUBUTTON2_TEXT_COLOR,
					IconOrientation = ImageOrientation.ImageToRight,
					FontFamily = "DIN-Medium", FontSize = RxFonts.FontsizeBtnM,
					BorderColor = RxColors.MENUBUTTON2_BORDER_COLOR,
					BorderWidth = 2,
					BorderRadius = ModelSettings.ScaleUniform (55) / 2,
					WidthRequest = ModelSettings.ScaleUniform (223), HeightRequest = ModelSettings.ScaleUniform (55),
					IconWidthRequest = ModelSettings.ScaleUniform (50),
					IconHeightRequest = ModelSettings.ScaleUniform (50),
					IconSource = RxImageSource.FromFile("icSave.png"),
					HorizontalOptions = LayoutOptions.EndAndExpand,
					VerticalOptions = LayoutOptions.Center,
					Command = new Command(async (object o) => {
						// Same save-and-return flow as Back: every view is saved, the user is
						// updated only if something changed, and then the page pops.
						ScreensaverPage.Touch();
						if (ModelSettings.HasInternet) {
							bool fDirty = false;
							bool fKoppelen = false;
							for (int i=0; i<(int)TTab.COUNT; i++) {
								TTab iTab = (TTab)i;
								switch (iTab) {
								case TTab.MIJN_PROFIEL:
								case TTab.FUNCTIES:
									fDirty = _Views[iTab].Save() || fDirty;
									break;
								case TTab.KOPPELING:
									fDirty = _Views[iTab].Save() || fDirty;
									break;
								}
							}

							UserDialogs.Instance.ShowLoading(Strings.Saving);
							if (fDirty) {
								await AccountService.Instance.UpdateCurrentUser();
							}
							if (fKoppelen) {
								await AccountService.Instance.UpdateCurrentPatient();
								if (OnKoppelingEvent != null) {
									OnKoppelingEvent(true);
								}
							}
							UserDialogs.Instance.HideLoading();

							AccountService.Instance._IsAccountCreated = false;
							InternalReturn();
						}else {
							DialogService.ShowError(Strings.NoInternetConnection);
						}
					}),
				};
				NextBtn = button;
			}

			Grid lGrid = new Grid { RowSpacing=0, ColumnSpacing=0, BackgroundColor = RxColors.DESKTOP_BKG_COLOR, HorizontalOptions=LayoutOptions.Fill, VerticalOptions=LayoutOptions.Start };
			// Rows of 20, 602 and 20 scaled units are star-weighted, so they act as proportions of
			// the available height.
			lGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(ModelSettings.ScaleY(20), GridUnitType.Star) });
			lGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(ModelSettings.ScaleY(602), GridUnitType.Star) });
			lGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(ModelSettings.ScaleY(20), GridUnitType.Star) });
			lGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(Preferences._DesktopSideWidth, GridUnitType.Star) });
			lGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(Preferences._DesktopPageWidth, GridUnitType.Star) });
			lGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(Preferences._DesktopSideWidth, GridUnitType.Star) });
			DesktopGrid = lGrid;
			foreach (KeyValuePair<TTab, InstellingenView> kv in _Views) {
				TTab lTab = kv.Key;
				// All views go into the same centre cell; SelectView makes only one of them
				// visible.
				DesktopGrid.Children.Add(kv.Value, 1, 1);
			}

			Grid content;
			{
				Grid grid = new Grid { 
					BackgroundColor = RxColors.DESKTOP_BKG_COLOR,
					HorizontalOptions = LayoutOptions.Fill,
					VerticalOptions = LayoutOptions.Start
				};
				// The header takes 126 and the body 642 of a total of 768 units, against a width
				// of 1024, so the layout is proportioned for a 1024x768 design.
				grid.RowDefinitions.Add (new RowDefinition { Height = new GridLength (ModelSettings.ScaleY (126), GridUnitType.Star) });
				grid.RowDefinitions.Add (new RowDefinition { Height = new GridLength (ModelSettings.ScaleY (642), GridUnitType.Star) });
				grid.ColumnDefinitions.Add (new ColumnDefinition { Width = new GridLength (ModelSettings.ScaleX (1024), GridUnitType.Star) });
				grid.Children.Add (lHeader, 0, 0);
				grid.Children.Add (DesktopGrid, 0, 1);
				content = grid;
			}
			Content = content;
			// Only a coupling view of the expected type is hooked up, so connect results come back
			// through OnConnectPatient.
			if (_Views[TTab.KOPPELING] != null) {
				InstellingenViewKoppelen lView = _Views [TTab.KOPPELING] as InstellingenViewKoppelen;
				if (lView != null) {
					lView.OnKoppelingEvent += OnConnectPatient;
				}
			}
		}
	}
}
