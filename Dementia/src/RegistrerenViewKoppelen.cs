/*
 * Builds the linking screen of the registration flow and keeps it in step with AccountService and
 * FriendService. The constructor builds a two-column grid once: status text, a hidden connect
 * button and the coupling-code panel on the left, and the list of linked contacts on the right. It
 * also makes sure the user has a coupling code. Update rebuilds the contact list and sets texts
 * and visibility for the user's role. Appear calls Update, Disappear detaches the content, and
 * disconnect callbacks on each row or OnFriendlistChanged lead back into Update.
 */
using Xamarin.Forms;

using System;
using System.Linq;
using System.Collections.Generic;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using XLabs;
using XLabs.Ioc;
using XLabs.Forms.Controls;
using Acr.UserDialogs;

namespace Dementia
{
	class RegistrerenViewKoppelen : RegistrerenPageView
	{
		RxLabel _CouplingDesc;
		RxLabel _CouplingHeader;

		/// <summary>
		/// A read-only label, not an input; the CouplingCode property reads and writes its Text,
		/// and Save compares that text with the user's stored code.
		/// </summary>
		RxLabel mEntryCouplingcode;

		Xamarin.Forms.Button mChangeCouplingCodeBtn;
		Xamarin.Forms.Button mAddContactBtn;
		Xamarin.Forms.Button mCouplingBtn;

		RxOptionContentView _Koppelcode;

		/// <summary>
		/// Passed to the connect handlers and raised with false after a contact is disconnected.
		/// </summary>
		public RxBoolChangedHandler OnKoppelingEvent;
		Xamarin.Forms.Command _CouplingCommand;

		/// <summary>
		/// Update replaces this list with a new instance each time, which is why it reassigns the
		/// ListView's ItemsSource instead of relying on the old reference.
		/// </summary>
		List<CouplingContactViewModel> _Contacts = new List<CouplingContactViewModel> ();
		Xamarin.Forms.ListView _ContactsView;
		CouplingContactViewModel _SelectedItem;
		Grid _Layout;

		public RegistrerenViewKoppelen () : base ()
		{
			try {
				_Contacts = new List<CouplingContactViewModel> ();
				// A first list holding only the current user, with no disconnect callback; the
				// first Update replaces it.
				_Contacts.Add (new CouplingContactViewModel (AccountService.Instance.User, null));
				if (_ContactsView == null) {
					_ContactsView = new Xamarin.Forms.ListView (Xamarin.Forms.ListViewCachingStrategy.RecycleElement) {
						ItemTemplate = new Xamarin.Forms.DataTemplate (typeof(CouplingContactCell)),
						ItemsSource = _Contacts,
						RowHeight = (int)Preferences._MobileTabHeight,
						SeparatorVisibility = SeparatorVisibility.None,
					};
					// Row taps go to OnSelection, which handles highlighting by hand.
					_ContactsView.ItemSelected += OnSelection;
				}

				_CouplingHeader = new RxLabel {
					IsEnabled = false,
					Text = string.Empty,
					TextColor = RxColors.DESKTOP_TEXT_COLOR,
					FontFamily = "DIN-Regular",
					FontSize = RxFonts.FontsizeL,
					HorizontalTextAlignment = TextAlignment.Start,
					VerticalTextAlignment = TextAlignment.Center,
					HorizontalOptions = LayoutOptions.Fill,
					VerticalOptions = LayoutOptions.Center,
				};

				_CouplingDesc = new RxLabel
				{
					IsEnabled = false,
					Text = string.Empty,
					TextColor = RxColors.DESKTOP_TEXT_COLOR,
					FontFamily = "DIN-Regular",
					FontSize = RxFonts.FontsizeM,
					HorizontalTextAlignment = TextAlignment.Start,
					VerticalTextAlignment = TextAlignment.Center,
					HorizontalOptions = LayoutOptions.Fill,
					VerticalOptions = LayoutOptions.Start,
				};

				mEntryCouplingcode = new RxLabel {
					IsEnabled = false,
					Text = string.Empty,
					TextColor = RxColors.DESKTOP_TEXT_COLOR,
					FontFamily = "DIN-Medium",
					FontSize = RxFonts.FontsizeL-4,
					HorizontalOptions = LayoutOptions.Center,
					VerticalOptions = LayoutOptions.Center,
				};

				mChangeCouplingCodeBtn = new Button {
					BackgroundColor  = RxColors.MENUBUTTON1_BKG_COLOR,
					Text = Strings.Update,
					TextColor = RxColors.MENUBUTTON1_TEXT_COLOR,
					FontFamily = "DIN-Medium",
					FontSize = RxFonts.FontsizeM,
					BorderWidth = 0,
					BorderRadius = ((int)RxFonts.LabelSizeL)/2,
					WidthRequest = ModelSettings.ScaleUniform(100),
					HeightRequest = RxFonts.LabelSizeL,
					HorizontalOptions = LayoutOptions.EndAndExpand,
					VerticalOptions = LayoutOptions.Center,
					Command = new Command ( async (o) => {
						// Blocks the screensaver while the confirm dialog is open and unblocks it
						// once the dialog and any code change have finished.
						ScreensaverPage.Block();
						var confirm = await UserDialogs.Instance.ConfirmAsync(Strings.AskChangeCouplingCode , Strings.AppName, Strings.ALERT_YES , Strings.ALERT_NO );
						if(confirm){
							// The new code goes three places: the setter writes it to the label,
							// the user object stores it, and UpdateCurrentUser persists it.
							CouplingCode = RxUtils.NewCouplingCode(AccountService.Instance.User.Id) ;
							AccountService.Instance.User.CouplingCode = CouplingCode;
							AccountService.Instance.UpdateCurrentUser();
						}
						ScreensaverPage.Unblock();
					})
				};

				// Both mAddContactBtn and mCouplingBtn share this command. It picks the connect
				// handler by the user's role and calls Update only when that handler returns true.
				// Nothing happens when there is no user.
				_CouplingCommand = new Command( async (o) => {
					ScreensaverPage.Block();
					if(AccountService.Instance.User != null) {
						if(AccountService.Instance.User.IsMantelzorger){
							if(await InstellingenViewKoppelen.HandleConnectMantelzorger(OnKoppelingEvent)) {
								Update();
							} 
						} else {
							if(await InstellingenViewKoppelen.HandleConnectPatient(OnKoppelingEvent)) {
								Update();
							} 
						}
					}
					ScreensaverPage.Unblock();
				});

				mAddContactBtn = new Button {
					BackgroundColor  = RxColors.MENUBUTTON1_BKG_COLOR,
					Text = Strings.EmailCouplingCode,
					TextColor = RxColors.MENUBUTTON1_TEXT_COLOR,
					FontFamily = "DIN-Medium",
					FontSize = RxFonts.FontsizeM,
					BorderWidth = 0,
					BorderRadius = ((int)RxFonts.LabelSizeL)/2,
					WidthRequest = ModelSettings.ScaleUniform(190),
					HeightRequest = RxFonts.LabelSizeL,
					HorizontalOptions = LayoutOptions.End,
					VerticalOptions = LayoutOptions.End,
					Command = _CouplingCommand,
				};

				// Starts hidden. Update shows it, with the connect text, only for an
				// IsMantelzorger user who has no patient yet.
				mCouplingBtn = new Button {
					IsVisible = false,
					BackgroundColor  = RxColors.MENUBUTTON1_BKG_COLOR,
					Text = Strings.EmailCouplingCode,
					TextColor = RxColors.MENUBUTTON1_TEXT_COLOR,
					FontFamily = "DIN-Medium",
					FontSize = RxFonts.FontsizeM,
					BorderWidth = 0,
					BorderRadius = ((int)RxFonts.LabelSizeL)/2,
					WidthRequest = ModelSettings.ScaleUniform(190),
					HeightRequest = RxFonts.LabelSizeL,
					HorizontalOptions = LayoutOptions.End,
					VerticalOptions = LayoutOptions.End,
					Command = _CouplingCommand,
				};

				_Koppelcode = new RxOptionContentView {
					BackgroundColor = RxColors.TABLE_COLOM1_COLOR,
					TitleText = Strings.CouplingCode,
					TitleColor = RxColors.TABLE_COLOM2_COLOR,
					TitleTextColor = RxColors.DESKTOP_TEXT_COLOR,

					VerticalOptions = LayoutOptions.StartAndExpand,

					ContentView = new StackLayout { 
						Padding = new Thickness(ModelSettings.ScaleUniform(10)),
						VerticalOptions = LayoutOptions.Fill,
						Children = {
							new StackLayout {
								Orientation = StackOrientation.Horizontal,
								VerticalOptions = LayoutOptions.Fill,
								Children = {
									new ContentView {
										HorizontalOptions = LayoutOptions.FillAndExpand,
										BackgroundColor = Xamarin.Forms.Color.White,
										Content = mEntryCouplingcode
									},
									mChangeCouplingCodeBtn
								}
							},

							new ContentView {
								HeightRequest = ModelSettings.ScaleUniform(1),
							},

							mAddContactBtn
						}
					}
				};

				var sectionFriends = new RxOptionContentView {
					BackgroundColor = RxColors.MOBILE_LOG_BKG_COLOR,
					TitleText = Strings.Koppelingen,
					TitleColor = RxColors.MOBILE_TAB_COLOR_LIGHT,
					TitleTextColor = RxColors.MOBILE_HEADER_TEXT_COLOR,
					HorizontalTitleAlignment = TextAlignment.Center,
					VerticalOptions = LayoutOptions.StartAndExpand,
					ContentPadding = new Thickness(0, 2),
					ContentView = _ContactsView
				};

				// Content
				Grid content;
				// Two star columns of equal weight, so the status panel and the contact list each
				// take half the width.
				content = new Grid {
					RowSpacing = 0,
					ColumnSpacing = 0,
					HorizontalOptions = LayoutOptions.Fill,
					VerticalOptions = LayoutOptions.Start,
					RowDefinitions = {
						new RowDefinition { Height = GridLength.Auto }
					},
					ColumnDefinitions = {
						new ColumnDefinition { Width = new GridLength(50, GridUnitType.Star) },
						new ColumnDefinition { Width = new GridLength(50, GridUnitType.Star) }
					}
				};

				content.Children.Add (new ExtendedScrollView {
					BackgroundColor = RxColors.DESKTOP_WINDOW1_COLOR,
					HeightRequest = ModelSettings.ScaleY(520),
					Content = new StackLayout{
						VerticalOptions = LayoutOptions.Fill,
						BackgroundColor = RxColors.DESKTOP_WINDOW2_COLOR,
						Padding = new Thickness(ModelSettings.ScaleUniform(20)),
						Children = {
							_CouplingHeader,
							_CouplingDesc,
							mCouplingBtn,
							_Koppelcode
						}
					}
				}, 0, 0);

				content.Children.Add (new ExtendedScrollView {
					BackgroundColor = RxColors.DESKTOP_WINDOW1_COLOR,
					HeightRequest = ModelSettings.ScaleY(520),
					Content = new StackLayout{
						VerticalOptions = LayoutOptions.Fill,
						BackgroundColor = RxColors.DESKTOP_WINDOW1_COLOR,
						Padding = new Thickness(0),
						Children = {
							sectionFriends
						}
					}
				}, 1, 0);

				// This runs after the label exists, so the CouplingCode setter takes effect. A
				// missing or empty stored code is replaced by a newly generated one, and that code
				// is persisted.
				if(AccountService.Instance.User != null){
					CouplingCode = AccountService.Instance.User.CouplingCode;
					if(string.IsNullOrEmpty(CouplingCode)) {
						CouplingCode = RxUtils.NewCouplingCode(AccountService.Instance.User.Id) ;
						AccountService.Instance.User.CouplingCode = CouplingCode;
						AccountService.Instance.UpdateCurrentUser();
					}
				}

				// Kept so Appear can reattach the same layout after Disappear has cleared Content.
				_Layout = content;
				base.Content = content;
			} catch( Exception e){
				Console.WriteLine ("Exception : "+e.ToString());
			}
		}
		/// <summary>
		/// Returns an empty string and ignores writes while the label does not exist.
		/// </summary>
		public string CouplingCode {
			get { return mEntryCouplingcode!=null ? mEntryCouplingcode.Text : string.Empty; }
			set { if(mEntryCouplingcode!=null) mEntryCouplingcode.Text = value; }
		}

		/// <summary>
		/// Keeps one selected row by hand. The previous row is unselected when a different one is
		/// tapped, and only rows with a non-null _Item can become selected. The ListView's own
		/// selection is then cleared so the same row can be tapped again.
		/// </summary>
		void OnSelection(object sender, SelectedItemChangedEventArgs e){
			var c = e.SelectedItem as CouplingContactViewModel;
			if (c == null) return;
			ScreensaverPage.Touch ();

			if ((_SelectedItem != null) && (_SelectedItem != c))
				_SelectedItem.Unselect ();

			if ((c._Item != null) && (_SelectedItem != c)){
				_SelectedItem = c;
				_SelectedItem.Select();
			}

			((Xamarin.Forms.ListView)sender).SelectedItem=null;
		}

		/// <summary>
		/// Does nothing without a current user. Otherwise it builds a fresh list: the linked
		/// partner comes first and is pre-selected, then every other friend.
		/// </summary>
		public override void Update(){
			if (AccountService.Instance.User != null) {
				var bIsMantelzorger = AccountService.Instance.User.IsMantelzorger;

				_Contacts = new List<CouplingContactViewModel>();

				if (bIsMantelzorger) {
					// With no patient known, the first friend with IsPatient becomes the patient,
					// is recorded on the account and the user, and is persisted. If no friend
					// qualifies, Patient stays null.
					if (AccountService.Instance.Patient == null) {
						foreach (User user in FriendService.Instance.Friends) {
							if (user.IsPatient) {
								AccountService.Instance.Patient = user;
								AccountService.Instance.User.Patient = user.Id;
								AccountService.Instance.UpdateCurrentUser ();

								AddToContacts (user, true);
								break;
							}
						}
					} else {
						AddToContacts (AccountService.Instance.Patient, true);
					}

					// The email button is hidden once a patient is linked, because the coupling
					// code is no longer needed.
					if (AccountService.Instance.Patient != null && mAddContactBtn != null)
						mAddContactBtn.IsVisible = false;

				} else {
					// The same adoption step for the other role: the first friend with
					// IsMantelzorger becomes the linked Mantelzorger.
					if (AccountService.Instance.Mantelzorger == null) {
						foreach (User user in FriendService.Instance.Friends) {
							if (user.IsMantelzorger) {
								AccountService.Instance.Mantelzorger = user;
								AccountService.Instance.User.Mantelzorger = user.Id;
								AccountService.Instance.UpdateCurrentUser ();

								AddToContacts (user, true);
								break;
							}
						}
					} else {
						AddToContacts (AccountService.Instance.Mantelzorger, true);
					}

				}


				// The partner is skipped by id here. HasContact inside AddToContacts also drops
				// any duplicates, so the partner added above keeps its first, selected row.
				foreach (User user in FriendService.Instance.Friends) {
					if (bIsMantelzorger && (AccountService.Instance.Patient!=null) && (AccountService.Instance.Patient.Id == user.Id))
						continue;
					if (!bIsMantelzorger && (AccountService.Instance.Mantelzorger!=null) && (AccountService.Instance.Mantelzorger.Id == user.Id))
						continue;

					AddToContacts(user);
				}
					
				foreach (User user in FriendService.Instance.PendingFriends) {
				}

				_ContactsView.ItemsSource = _Contacts;
				// The list's height is fitted to its rows; for example, 3 contacts with a
				// RowHeight of 60 give 180.
				_ContactsView.HeightRequest = _ContactsView.RowHeight * (_Contacts.Count);

				// An IsMantelzorger user never sees the coupling-code panel. Every other user sees
				// it along with the email button; the button may have been hidden by an earlier
				// Update.
				if (bIsMantelzorger) {
					if (_Koppelcode != null)
						_Koppelcode.IsVisible = false;

					if (mCouplingBtn != null) {
						mCouplingBtn.IsVisible = AccountService.Instance.Patient==null;
						mCouplingBtn.Text = Strings.CONNECT;
					}

				} else {
					if (_Koppelcode != null) {
						_Koppelcode.IsVisible = true;
						if(mAddContactBtn != null){
							mAddContactBtn.IsVisible = true;
							mAddContactBtn.Text = Strings.EmailCouplingCode;
						}
					}

					if (mCouplingBtn != null)
						mCouplingBtn.IsVisible = false;
				}

				// The header and description reflect the current role and whether its partner is
				// linked. The partner's FullName is inserted when one exists.
				if(_CouplingDesc != null && _CouplingHeader != null) {
					if (bIsMantelzorger) {
						if (AccountService.Instance.Patient == null) {
							_CouplingHeader.Text = Strings.CouplingIncomplete;
							_CouplingDesc.Text = Strings.RegCouplingRequiresPatient;
						} else {
							_CouplingHeader.Text = Strings.CouplingComplete;
							_CouplingDesc.Text = string.Format(Strings.CouplingHasPatient, AccountService.Instance.Patient.FullName);
						}
					} else {
						if (AccountService.Instance.Mantelzorger == null) {
							_CouplingHeader.Text = Strings.CouplingIncomplete;
							_CouplingDesc.Text = Strings.CouplingRequiresCaretaker;
						} else {
							_CouplingHeader.Text = Strings.CouplingComplete;
							_CouplingDesc.Text = string.Format(Strings.CouplingHasCaretaker, AccountService.Instance.Mantelzorger.FullName);
						}
					}

					// Two line breaks are appended before the label is handed to
					// ConvertToFormatText.
					_CouplingDesc.Text += "\n\n";

					Strings.ConvertToFormatText(_CouplingDesc);
				}

				if(mEntryCouplingcode != null){
					// Refreshes the label from the user object, so a code stored elsewhere shows
					// up on the next Update.
					mEntryCouplingcode.Text = AccountService.Instance.User.CouplingCode;
				}
			}
		}

		/// <summary>
		/// Reattaches the layout that Disappear removed, then refreshes everything from the
		/// services.
		/// </summary>
		public override void Appear(){
			if (base.Content == null)
				base.Content = _Layout;
			Update ();
		}

		public override void Disappear() {
			// Content is dropped when the page is hidden. The constructor builds the layout only
			// once and Appear puts it back.
			base.Content = null;
			base.Disappear();
			// Forces a collection once the layout has been released from the page.
			GC.Collect ();
		}

		/// <summary>
		/// Copies the label's code back into the user object and reports whether it differed. It
		/// does not persist the user itself.
		/// </summary>
		public override bool Save ()
		{
			bool bHasChanged = false;

			if (mEntryCouplingcode != null && AccountService.Instance.User != null) {
				if (mEntryCouplingcode.Text != AccountService.Instance.User.CouplingCode) {
					AccountService.Instance.User.CouplingCode = mEntryCouplingcode.Text;
					bHasChanged = true;
				}
			}
			return bHasChanged;
		}

		/// <summary>
		/// On failure, the link on this side is undone. A patient with a Mantelzorger id has both
		/// the id and the object cleared. Any other user clears the patient's back-reference if it
		/// points to this user (persisting the patient), then clears Patient, the user's Patient id
		/// and MomentUser. Update runs whether or not the call succeeded.
		/// </summary>
		public void OnFriendlistChanged(bool pSuccess) {
			ScreensaverPage.Touch ();
			if (!pSuccess) {
				if (AccountService.Instance.User.IsPatient) {
					if(!string.IsNullOrEmpty(AccountService.Instance.User.Mantelzorger)){
						AccountService.Instance.User.Mantelzorger = string.Empty;
						AccountService.Instance.Mantelzorger = null;
					}
				} else {
					if(AccountService.Instance.Patient != null && AccountService.Instance.Patient.Mantelzorger == AccountService.Instance.User.Id) {
						AccountService.Instance.Patient.Mantelzorger = string.Empty;
						AccountService.Instance.UpdateCurrentPatient();
					}
					AccountService.Instance.Patient = null;
					AccountService.Instance.User.Patient = string.Empty;
					AccountService.Instance.MomentUser = null;
				}
			}

			Update ();
		}

		/// <summary>
		/// Linear scan that matches contacts by user Id, not by reference.
		/// </summary>
		bool HasContact(User c) {
			foreach (CouplingContactViewModel con in _Contacts) {
				if (con._Item.Id == c.Id) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Adds a row only if no row with the same user Id exists. The row's callback disconnects
		/// the contact and, on success, alerts the user, empties the list and raises
		/// OnKoppelingEvent(false). It then calls Update, which rebuilds the list from the
		/// services.
		/// </summary>
		void AddToContacts(User c, bool pSelect = false) {
			if (_Contacts != null && !HasContact(c)) {
				var m = new CouplingContactViewModel(c, async (pContact) => {
					if (pContact != null && pContact._Item != null) {
						if (await InstellingenViewKoppelen.HandleDisconnect (pContact._Item, null)) {
							await UserDialogs.Instance.AlertAsync(string.Format(Strings.HasUnfriended, pContact._Item.FullName), Strings.MijnKoppeling, Strings.OK);
							_Contacts.Clear ();
							if(OnKoppelingEvent!=null) OnKoppelingEvent(false);
							Update ();
						}
					}
				});
				// Marks the view model as selected, but does not set _SelectedItem.
				if (pSelect)
					m.Select ();
				_Contacts.Add(m);
			}
		}

	}
}
