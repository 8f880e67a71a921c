/*
 * Builds the settings view that links the signed-in account with its counterpart: a user flagged
 * IsMantelzorger with one flagged IsPatient. The view shows the account's own coupling code, a
 * list of linked friends, and header text describing the state of the link. The constructor builds
 * the controls once and keeps the grid in _Layout; Appear restores it and calls Update, which
 * rebuilds the contact list from FriendService and AccountService and shows or hides buttons and
 * sections by the current user's role. Static helpers run the connect and disconnect dialogs,
 * write the new relation through AccountService and FriendService, try
 * AutoConnectAvailableContacts, and push refresh or logout commands through RxNotificationHub.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using Xamarin.Forms;
using XLabs.Forms.Controls;

namespace Dementia
{
	/// <summary>
	/// Instance state (contact list, selection, labels, buttons) belongs to the view, while the
	/// static helpers work only on the AccountService and FriendService singletons, so they can be
	/// called without a view and report back through the handler they are given.
	/// </summary>
	class InstellingenViewKoppelen : InstellingenView
	{
		#region Sendmessages
		/// <summary>
		/// Sends a "userrefresh" command from this account to pTo, then a second one to "mz" + pTo;
		/// with pOnlyMZ true only the second goes out. Both carry type "user", pTo as userid, flag
		/// "1" and this device's instance id. A null or empty pTo sends nothing.
		/// </summary>
		public static void SendUserUpdateMsg(string pTo, bool pOnlyMZ = false)
		{
			if (!string.IsNullOrEmpty(pTo))
			{
				var lMsg = new RxNotificationCMD("userrefresh", AccountService.Instance.GetUniqueId(), pTo);
				if (!pOnlyMZ)
				{
					lMsg.Set("type", "user");
					lMsg.Set("userid", pTo);
					lMsg.Set("flag", "1");
					lMsg.Set("device", ModelData.UniqueInstanceId);
					RxNotificationHub.SendCmd(lMsg);

					Task.Delay(100);
				}

				// The variable is reused for a new command object, so the second message is built
				// from scratch with the same four fields rather than readdressing the first.
				lMsg = new RxNotificationCMD("userrefresh", AccountService.Instance.GetUniqueId(), "mz" + pTo);
				lMsg.Set("type", "user");
				lMsg.Set("userid", pTo);
				lMsg.Set("flag", "1");
				lMsg.Set("device", ModelData.UniqueInstanceId);
				RxNotificationHub.SendCmd(lMsg);
			}
		}
		/// <summary>
		/// Sends a "userlogout" command to pTo, tagged with this device's instance id; a null or
		/// empty pTo sends nothing.
		/// </summary>
		public static void SendUserLogoutMsg(string pTo)
		{
			if (!string.IsNullOrEmpty(pTo))
			{
				var lMsg = new RxNotificationCMD("userlogout", AccountService.Instance.GetUniqueId(), pTo);
				lMsg.Set("device", ModelData.UniqueInstanceId);
				RxNotificationHub.SendCmd(lMsg);
			}
		}
		#endregion

		#region CoupleCode controls
		/// <summary>
		/// Read-only label that shows the current user's coupling code; CouplingCode and Save both
		/// read its Text.
		/// </summary>
		private RxLabel mEntryCouplingcode;
		private Button mChangeCouplingCodeBtn;
		private Button mAddContactBtn;
		private Button mCouplingBtn;
		private RxOptionContentView _Koppelcode;
		private RxOptionContentView sectionFriends;
		/// <summary>
		/// Passed into the static connect and disconnect helpers, which raise it with true after a
		/// successful connect and false after a disconnect; OnFriendlistChanged also raises false
		/// for mantelzorger users.
		/// </summary>
		public RxBoolChangedHandler OnKoppelingEvent;

		/// <summary>
		/// Before the label exists the getter returns an empty string and the setter does nothing,
		/// so early callers neither fail nor store anything.
		/// </summary>
		public string CouplingCode
		{
			get
			{
				return mEntryCouplingcode == null ? string.Empty : mEntryCouplingcode.Text;
			}
			set
			{
				if (mEntryCouplingcode != null)
					mEntryCouplingcode.Text = value;
			}
		}
		#endregion

		#region Konstruktors
		/// <summary>
		/// Builds every control once; if any step throws, the exception is written to the console
		/// and swallowed, leaving Content and _Layout unset.
		/// </summary>
		public InstellingenViewKoppelen(InstellingenPage pParent)
		{
			_Parent = pParent;
			try
			{
				_Contacts = new List<CouplingContactViewModel>();
				// The list starts with the current user so the ListView has a row before the first
				// Update replaces _Contacts with a new list.
				_Contacts.Add(new CouplingContactViewModel(AccountService.Instance.User, null));

				if (_ContactsView == null)
				{
					// Pull-to-refresh runs Update synchronously and then clears the refresh
					// spinner itself.
					_ContactsView = new ListView(ListViewCachingStrategy.RecycleElement)
					{
						ItemTemplate = new DataTemplate(typeof(CouplingContactCell)),
						ItemsSource = _Contacts,
						RowHeight = (int)Preferences._MobileTabHeight,
						SeparatorVisibility = SeparatorVisibility.None,
						RefreshCommand = new Command(() =>
						{
							Update();
							if (_ContactsView != null)
								_ContactsView.IsRefreshing = false;
						}),
						IsPullToRefreshEnabled = true
					};
					_ContactsView.ItemSelected += OnSelection;
				}

				_CouplingHeader = new RxLabel
				{
					IsEnabled = false,
					Text = string.Empty,
					TextColor = RxColors.DESKTOP_TEXT_COLOR,
					FontFamily = "DIN-Regular",
					FontSize = RxFonts.FontsizeL,
					HorizontalTextAlignment = TextAlignment.Start,
					VerticalTextAlignment = TextAlignment.Center,
					HorizontalOptions = LayoutOptions.Fill,
					VerticalOptions = LayoutOptions.Center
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
					VerticalOptions = LayoutOptions.Start
				};
				mEntryCouplingcode = new RxLabel
				{
					IsEnabled = false,
					Text = string.Empty,
					TextColor = RxColors.DESKTOP_TEXT_COLOR,
					FontFamily = "DIN-Medium",
					FontSize = RxFonts.FontsizeL - 4,
					HorizontalOptions = LayoutOptions.Center,
					VerticalOptions = LayoutOptions.Center
				};
				// Asks for confirmation, then generates a new code from the user's Id, shows it,
				// stores it on the user and saves the user; declining changes nothing.
				mChangeCouplingCodeBtn = new Button
				{
					BackgroundColor = RxColors.MENUBUTTON1_BKG_COLOR,
					Text = Strings.Update,
					TextColor = RxColors.MENUBUTTON1_TEXT_COLOR,
					FontFamily = "DIN-Medium",
					FontSize = RxFonts.FontsizeM,
					BorderWidth = 0,
					BorderRadius = (int)RxFonts.LabelSizeL / 2,
					WidthRequest = ModelSettings.ScaleUniform(100),
					HeightRequest = RxFonts.LabelSizeL,
					HorizontalOptions = LayoutOptions.EndAndExpand,
					VerticalOptions = LayoutOptions.Center,
					Command = new Command(async o =>
					{
						// Block is paired with the Unblock at the end of the command, and both run
						// whether the user confirms or declines.
						ScreensaverPage.Block();
						if (await UserDialogs.Instance.ConfirmAsync(Strings.AskChangeCouplingCode, Strings.Instellingen, Strings.ALERT_YES, Strings.ALERT_NO))
						{
							#region Update code
							CouplingCode = RxUtils.NewCouplingCode(AccountService.Instance.User.Id);
							AccountService.Instance.User.CouplingCode = CouplingCode;
							await AccountService.Instance.UpdateCurrentUser();
							#endregion
						}
						ScreensaverPage.Unblock();
					})
				};
				// One command shared by mAddContactBtn and mCouplingBtn: mantelzorger users enter
				// a coupling code, all others send an e-mail request. The list is refreshed only
				// when the helper returns true, and nothing happens when no user is signed in.
				_CouplingCommand = new Command(async o =>
				{
					ScreensaverPage.Block();
					if (AccountService.Instance.User != null)
					{
						if (AccountService.Instance.User.IsMantelzorger)
						{
							if (await InstellingenViewKoppelen.HandleConnectMantelzorger(OnKoppelingEvent))
								Update();
						}
						else
						{
							if (await InstellingenViewKoppelen.HandleConnectPatient(OnKoppelingEvent))
								Update();
						}
					}
					ScreensaverPage.Unblock();
				});
				mAddContactBtn = new Button
				{
					BackgroundColor = RxColors.MENUBUTTON1_BKG_COLOR,
					Text = Strings.EmailCouplingCode,
					TextColor = RxColors.MENUBUTTON1_TEXT_COLOR,
					FontFamily = "DIN-Medium",
					FontSize = RxFonts.FontsizeM,
					BorderWidth = 0,
					BorderRadius = (int)RxFonts.LabelSizeL / 2,
					WidthRequest = ModelSettings.ScaleUniform(190),
					HeightRequest = RxFonts.LabelSizeL,
					HorizontalOptions = LayoutOptions.End,
					VerticalOptions = LayoutOptions.End,
					Command = _CouplingCommand
				};
				// Hidden at first; Update shows it for mantelzorger users who have no patient yet
				// or whose patient IsProef.
				mCouplingBtn = new Button
				{
					IsVisible = false,
					BackgroundColor = RxColors.MENUBUTTON1_BKG_COLOR,
					Text = Strings.EmailCouplingCode,
					TextColor = RxColors.MENUBUTTON1_TEXT_COLOR,
					FontFamily = "DIN-Medium",
					FontSize = RxFonts.FontsizeM,
					BorderWidth = 0,
					BorderRadius = (int)RxFonts.LabelSizeL / 2,
					WidthRequest = ModelSettings.ScaleUniform(190),
					HeightRequest = RxFonts.LabelSizeL,
					HorizontalOptions = LayoutOptions.End,
					VerticalOptions = LayoutOptions.End,
					Command = _CouplingCommand
				};
				// Section with the own coupling code, its change button and the e-mail button;
				// Update hides it for mantelzorger users and shows it for everyone else.
				_Koppelcode = new RxOptionContentView
				{
					BackgroundColor = RxColors.TABLE_COLOM1_COLOR,
					TitleText = Strings.ZorgInviteField,
					TitleColor = RxColors.TABLE_COLOM2_COLOR,
					TitleTextColor = RxColors.DESKTOP_TEXT_COLOR,
					VerticalOptions = LayoutOptions.StartAndExpand,
					ContentView = new StackLayout
					{
						Padding = new Thickness(ModelSettings.ScaleUniform(10)),
						VerticalOptions = LayoutOptions.Fill,
						Children =
						{
							new StackLayout
							{
								Orientation = StackOrientation.Horizontal,
								VerticalOptions = LayoutOptions.Fill,
								Children =
								{
									new ContentView
									{
										HorizontalOptions = LayoutOptions.FillAndExpand,
										BackgroundColor = Color.White,
										Content = mEntryCouplingcode
									},
									mChangeCouplingCodeBtn
								}
							},
							new ContentView
							{
								HeightRequest = ModelSettings.ScaleUniform(1)
							},
							mAddContactBtn
						}
					}
				};
				sectionFriends = new RxOptionContentView
				{
					HeightRequest = ModelSettings.ScaleY(520),
					BackgroundColor = RxColors.MOBILE_LOG_BKG_COLOR,
					TitleText = Strings.Koppelingen,
					TitleColor = RxColors.MOBILE_TAB_COLOR_LIGHT,
					TitleTextColor = RxColors.MOBILE_HEADER_TEXT_COLOR,
					HorizontalTitleAlignment = TextAlignment.Center,
					VerticalOptions = LayoutOptions.Start,
					ContentPadding = new Thickness(0, 2),
					ContentView = _ContactsView
				};

				// Two equal star columns: the left holds the scrolling status text and coupling
				// section, the right the list of couplings.
				var lGrid = new Grid
				{
					RowSpacing = 0,
					ColumnSpacing = 0,
					HorizontalOptions = LayoutOptions.Fill,
					VerticalOptions = LayoutOptions.Fill,

					RowDefinitions =
						{
							new RowDefinition { Height = new GridLength(50, GridUnitType.Star) }
						},
					ColumnDefinitions =
						{
							new ColumnDefinition { Width = new GridLength(50, GridUnitType.Star) },
							new ColumnDefinition { Width = new GridLength(50, GridUnitType.Star) }
						}
				};

				var lSV = new ExtendedScrollView
				{
					BackgroundColor = RxColors.DESKTOP_WINDOW1_COLOR,
					HeightRequest = ModelSettings.ScaleY(520),
					Content = new StackLayout()
					{
						VerticalOptions = LayoutOptions.Fill,
						BackgroundColor = RxColors.DESKTOP_WINDOW2_COLOR,
						Padding = new Thickness(ModelSettings.ScaleUniform(20)),
						Children =
							{
								_CouplingHeader,
								_CouplingDesc,
								mCouplingBtn,
								_Koppelcode
							}
					}
				};
				lGrid.Children.Add(lSV, 0, 0);

				lGrid.Children.Add(sectionFriends, 1, 0);
				if (AccountService.Instance.User != null)
				{
					CouplingCode = AccountService.Instance.User.CouplingCode;
					// Users whose stored code is empty get a newly generated one; the save is
					// queued on the main thread and not awaited, so the constructor returns before
					// it completes.
					if (string.IsNullOrEmpty(CouplingCode))
					{
						#region Add couplingcode for older users
						CouplingCode = RxUtils.NewCouplingCode(AccountService.Instance.User.Id);
						AccountService.Instance.User.CouplingCode = CouplingCode;
						Device.BeginInvokeOnMainThread(async () =>
						{
							await AccountService.Instance.UpdateCurrentUser();
						});
						#endregion
					}
				}
				// The grid is kept in _Layout because Disappear clears Content and Appear needs it
				// back.
				_Layout = lGrid;
				Content = lGrid;
			}
			catch (Exception e)
			{
				Console.WriteLine("Exception : " + e.ToString());
			}
		}
		#endregion

		#region Editfunctions

		/// <summary>
		/// Keeps at most one contact selected: tapping a different row unselects the previous one,
		/// and rows whose _Item is null are never selected. Resetting SelectedItem to null clears
		/// the native highlight and lets the same row fire again; the nested event that reset
		/// raises has a null item and returns at the first check.
		/// </summary>
		private void OnSelection(object sender, SelectedItemChangedEventArgs e)
		{
			var lContact = e.SelectedItem as CouplingContactViewModel;
			if (lContact == null)
				return;

			ScreensaverPage.Touch();

			if (_SelectedItem != null && _SelectedItem != lContact)
				_SelectedItem.Unselect();

			// Tapping the already selected row leaves it selected instead of toggling it.
			if (lContact._Item != null && _SelectedItem != lContact)
			{
				_SelectedItem = lContact;
				_SelectedItem.Select();
			}
			((ListView)sender).SelectedItem = null;
		}
		#endregion

		#region Updatefunctions
		private Command _CouplingCommand;
		private ListView _ContactsView;
		private List<CouplingContactViewModel> _Contacts = new List<CouplingContactViewModel>();
		private CouplingContactViewModel _SelectedItem;

		private InstellingenPage _Parent;
		private Grid _Layout;

		/// <summary>
		/// Rebuilds _Contacts from scratch: the counterpart (patient for mantelzorger users,
		/// mantelzorger otherwise) goes first and is pre-selected, followed by every other friend
		/// not flagged IsProef. Then it sets visibility, button text, section title and the header
		/// and description for the current role and link state. With no signed-in user nothing
		/// changes.
		/// </summary>
		public override void Update()
		{
			if (AccountService.Instance.User != null)
			{
				var lMZ = AccountService.Instance.User.IsMantelzorger;

				_Contacts = new List<CouplingContactViewModel>();

				if (lMZ)
				{
					// When no patient is stored yet, the first friend flagged IsPatient is adopted
					// and written to the account and the user record; if none matches, the list
					// has no counterpart row.
					if (AccountService.Instance.Patient == null)
					{
						foreach (var lFriend in FriendService.Instance.Friends)
						{
							if (lFriend.IsPatient)
							{
								AccountService.Instance.Patient = lFriend;
								AccountService.Instance.User.Patient = lFriend.Id;
								AccountService.Instance.UpdateCurrentUser();
								AddToContacts(lFriend, true);
								break;
							}
						}
					}
					else
						AddToContacts(AccountService.Instance.Patient, true);

					// Once a patient is known, mantelzorger users no longer see the e-mail button.
					if (AccountService.Instance.Patient != null)
						if (mAddContactBtn != null) mAddContactBtn.IsVisible = false;
				}
				else
				{
					if (AccountService.Instance.Mantelzorger == null)
					{
						foreach (var lFriend in FriendService.Instance.Friends)
						{
							if (lFriend.IsMantelzorger)
							{
								AccountService.Instance.Mantelzorger = lFriend;
								AccountService.Instance.User.Mantelzorger = lFriend.Id;
								AccountService.Instance.UpdateCurrentUser();
								AddToContacts(lFriend, true);
								break;
							}
						}
					}
					else
						AddToContacts(AccountService.Instance.Mantelzorger, true);
				}
				// The counterpart is skipped here because it was already added first;
				// AddToContacts also rejects any friend whose Id is already listed. A counterpart
				// flagged IsProef still stays in the list from the first step.
				foreach (var lFriend in FriendService.Instance.Friends)
				{
					if (lMZ && AccountService.Instance.Patient != null && AccountService.Instance.Patient.Id == lFriend.Id)
						continue;
					if (!lMZ && AccountService.Instance.Mantelzorger != null && AccountService.Instance.Mantelzorger.Id == lFriend.Id)
						continue;

					if (!lFriend.IsProef)
						AddToContacts(lFriend);
				}
				_ContactsView.ItemsSource = _Contacts;
				// The list height fits all rows exactly, e.g. 4 contacts at a RowHeight of 60 give
				// a HeightRequest of 240.
				_ContactsView.HeightRequest = (_ContactsView.RowHeight * _Contacts.Count);

				if (lMZ)
				{
					if (_Koppelcode != null) _Koppelcode.IsVisible = false;
					if (mCouplingBtn != null)
					{
						// Visible when there is no patient or the patient IsProef; the label is
						// switched to Strings.CONNECT for this role.
						mCouplingBtn.IsVisible = (AccountService.Instance.Patient == null || (AccountService.Instance.Patient != null && AccountService.Instance.Patient.IsProef));
						mCouplingBtn.Text = Strings.CONNECT;
					}
				}
				else
				{
					if (_Koppelcode != null)
					{
						_Koppelcode.IsVisible = true;
						if (mAddContactBtn != null)
						{
							mAddContactBtn.IsVisible = true;
							mAddContactBtn.Text = Strings.EmailCouplingCode;
						}
					}
					if (mCouplingBtn != null)
						mCouplingBtn.IsVisible = false;
				}

				// Mantelzorger users get one of three texts (no patient, a patient flagged
				// IsProef, a full link naming the patient); other users get one of two (no
				// mantelzorger, or a link naming the mantelzorger).
				if (_CouplingDesc != null && _CouplingHeader != null)
				{
					if (lMZ)
					{
						sectionFriends.TitleText = Strings.Koppelingen;
						if (AccountService.Instance.Patient == null)
						{
							_CouplingHeader.Text = Strings.CouplingIncomplete;
							_CouplingDesc.Text = "\n" + Strings.CouplingRequiresPatient;
						}
						else if (AccountService.Instance.Patient.IsProef)
						{
							_CouplingHeader.Text = Strings.CouplingIncomplete;
							_CouplingDesc.Text = "\n" + Strings.CouplingRequiresPatient2;
						}
						else
						{
							_CouplingHeader.Text = Strings.CouplingComplete;
							_CouplingDesc.Text = "\n" + string.Format(Strings.CouplingHasPatient, AccountService.Instance.Patient.FullName);
						}
					}
					else
					{
						sectionFriends.TitleText = Strings.Mantelzorgers;
						if (AccountService.Instance.Mantelzorger == null)
						{
							_CouplingHeader.Text = Strings.CouplingIncompletePatient;
							_CouplingDesc.Text = "\n" + Strings.CouplingRequiresCaretaker;
						}
						else
						{
							_CouplingHeader.Text = Strings.CouplingInvite;
							_CouplingDesc.Text = "\n" + string.Format(Strings.CouplingHasCaretaker, AccountService.Instance.Mantelzorger.FullName);
						}
					}
					// Two trailing line breaks are added before Strings.ConvertToFormatText is
					// applied to the whole description label.
					_CouplingDesc.Text += "\n\n";
					Strings.ConvertToFormatText(_CouplingDesc);
				}
			}
		}
		/// <summary>
		/// Puts the stored layout back and refreshes it, undoing the release done in Disappear.
		/// </summary>
		public override void Appear()
		{
			Content = _Layout;
			Update();
		}
		public override void Disappear()
		{
			// The view tree is released when the page disappears. Appear puts the layout back and
			// Update fills in the data again.
			Content = null;
			base.Disappear();
			GC.Collect();
		}

		/// <summary>
		/// Copies the label text into the user's CouplingCode only when it differs and returns true
		/// in that case, so the caller knows there is something to save; the user is not saved to
		/// the service here.
		/// </summary>
		public override bool Save()
		{
			var lChanged = false;
			if (mEntryCouplingcode != null
				&& AccountService.Instance.User != null
				&& mEntryCouplingcode.Text != AccountService.Instance.User.CouplingCode)
			{
				AccountService.Instance.User.CouplingCode = mEntryCouplingcode.Text;
				lChanged = true;
			}
			return lChanged;
		}

		/// <summary>
		/// Touches the screensaver, raises OnKoppelingEvent with false for mantelzorger users only,
		/// then rebuilds the view.
		/// </summary>
		public void OnFriendlistChanged(bool pSuccess)
		{
			ScreensaverPage.Touch();
			if (AccountService.Instance.User != null)
			{
				var lMZ = AccountService.Instance.User.IsMantelzorger;

				if (OnKoppelingEvent != null && lMZ)
				{
					OnKoppelingEvent(false);
				}
				Update();
			}
		}
		#endregion

		#region FriendlistChanged
		RxLabel _CouplingDesc;
		RxLabel _CouplingHeader;
		/// <summary>
		/// Linear search of _Contacts by user Id, used by AddToContacts to keep each friend listed
		/// once.
		/// </summary>
		private bool HasContact(User c)
		{
			foreach (var cc in _Contacts)
			{
				if (cc._Item.Id == c.Id)
					return true;
			}
			return false;
		}
		/// <summary>
		/// Each new row gets a callback that runs HandleDisconnect for its user and, once the user
		/// has confirmed and the link is removed, shows an alert naming the unlinked friend.
		/// Nothing is added while _Contacts is null.
		/// </summary>
		private void AddToContacts(User c, bool pSelect = false)
		{
			if (_Contacts == null)
				return;

			if (!HasContact(c))
			{
				var lContact = new CouplingContactViewModel(c, async pContact =>
				{
					if (pContact != null && pContact._Item != null)
					{
						if (await InstellingenViewKoppelen.HandleDisconnect(pContact._Item, OnKoppelingEvent))
						{
							await UserDialogs.Instance.AlertAsync(string.Format(Strings.HasUnfriended, pContact._Item.FullName), Strings.MijnKoppeling, Strings.OK);
						}
					}
				});
				if (pSelect)
					lContact.Select();
				_Contacts.Add(lContact);
			}
		}
		#endregion

		#region Actions
		/// <summary>
		/// Runs the code-based link for users not flagged IsPatient. It normalises and looks up the
		/// code, refuses a target flagged IsMantelzorger, creates the friendship, stores the target
		/// as this account's patient, refreshes the friend and data lists, raises the handler with
		/// true and sends a user refresh. Only that path returns true; a cancelled prompt, an
		/// unknown code or a failed request returns false, and every case except the cancel shows
		/// an alert.
		/// </summary>
		public static async Task<bool> HandleConnectMantelzorger(RxBoolChangedHandler pOnKoppelingEvent)
		{
			if (AccountService.Instance.User != null && !AccountService.Instance.User.IsPatient)
			{
				#region Maak nieuw relatie patient-mantelzorger
				// druk op knop Koppel met patient
				// vraag naar coupling code...........
				var lResult = await Acr.UserDialogs.UserDialogs.Instance.PromptAsync(
					Strings.AddCouplingCodeDlgDescription,
					Strings.AddCouplingCodeDlgTitle,
					Strings.OK,
					Strings.CANCEL,
					Strings.CouplingCode,
					Acr.UserDialogs.InputType.Default);
				if (lResult != null && lResult.Ok)
				{
					// Input is trimmed and upper-cased before checking, so " abcd1234 " is handled
					// as "ABCD1234".
					var lUserByCode = lResult.Text.Trim().ToUpper();
					if (string.IsNullOrEmpty(lUserByCode))
					{
						await Acr.UserDialogs.UserDialogs.Instance.AlertAsync(
							string.Format(Strings.ErrorFriendshipInvalidUserByCode, lUserByCode),
							Strings.ErrorTitle, Strings.OK);
					}
					else
					{
						// An eight-character code without a dash gets one after the fourth
						// character, e.g. "ABCD1234" becomes "ABCD-1234"; codes of any other
						// length or already containing a dash pass unchanged.
						if (!lUserByCode.Contains("-") && lUserByCode.Length == 8)
							lUserByCode = lUserByCode.Insert(4, "-");

						var lPatient = await AccountService.Instance.GetUserByCode(lUserByCode);
						if (lPatient != null)
						{
							if (lPatient.IsMantelzorger)
							{
								await Acr.UserDialogs.UserDialogs.Instance.AlertAsync(
						string.Format(Strings.ErrorFriendshipUserIsMantelzorger, lUserByCode),
						Strings.ErrorTitle, Strings.OK);
							}
							else
							{
								var lSucces = await FriendService.Instance.CreateFriendshipByCode(lUserByCode);
								// Success needs both a true result and an empty ErrorCode; error
								// codes other than the three checked below end without an alert.
								if (string.IsNullOrEmpty(FriendService.Instance.ErrorCode) && lSucces)
								{
									#region Bring to screen
									Acr.UserDialogs.UserDialogs.Instance.ShowLoading(Strings.EditCouplings);
									await Task.Delay(100);

									AccountService.Instance.Patient = lPatient;
									AccountService.Instance.User.Patient = lPatient.Id;
									AccountService.Instance.MomentUser = lPatient;
									await AccountService.Instance.UpdateCurrentUser();

									// The patient's own record is changed only when it has no
									// mantelzorger yet, so an existing link on the patient side is
									// never overwritten here.
									if (lPatient.IsPatient && string.IsNullOrEmpty(lPatient.Mantelzorger))
									{
										// Patient heeft nog geen mantelzorger
										// Ik ben de enige Mantelzorger
										lPatient.Mantelzorger = AccountService.Instance.User.Id;
										await AccountService.Instance.Update(lPatient);
									}

									AccountService.Instance.RegisterTags(false);

									// The friend lists are refreshed before
									// AutoConnectAvailableContacts runs, because that method reads
									// FriendService.Friends.
									await FriendService.Instance.RefreshFriendsList();
									await FriendService.Instance.RefreshPendingFriendsList();
									await FriendService.Instance.RefreshPendingMyRequestList();
									await AgendaService.Instance.RefreshList();
									await UserlogService.Instance.RefreshList();
									await AppointmentlogService.Instance.RefreshList();

									await InstellingenViewKoppelen.AutoConnectAvailableContacts();

									if (pOnKoppelingEvent != null)
										pOnKoppelingEvent(true);

									if (!Preferences._Simulator)
									{
										#region Wach op
										// Polls up to 10 times with a one-second pause, so the
										// wait for RxNotificationHub.isReady is at most about ten
										// seconds and then continues whether or not the hub is
										// ready.
										var i = 0;
										while (i < 10)
										{
											if (RxNotificationHub.isReady)
											{
												break;
											}
											else
												await Task.Delay(1000);
											i++;
										}

										#endregion
									}
									#endregion

									// The refresh goes to the patient's unique id, and HideLoading
									// closes the loading dialog opened at the start of this
									// success path.
									InstellingenViewKoppelen.SendUserUpdateMsg(AccountService.Instance.GetPatientUniqueId());
									Acr.UserDialogs.UserDialogs.Instance.HideLoading();
									return true;
								}
								else
								{
									if (FriendService.Instance.ErrorCode == Strings.ERRORCODE_NOT_FOUND)
									{
										await Acr.UserDialogs.UserDialogs.Instance.AlertAsync(
											string.Format(Strings.ErrorFriendshipInvalidUserByCode, lUserByCode),
											Strings.ErrorTitle, Strings.OK);
									}
									else if (FriendService.Instance.ErrorCode == Strings.ERRORCODE_DUPLICATE)
									{
										await Acr.UserDialogs.UserDialogs.Instance.AlertAsync(
											string.Format(Strings.ErrorFriendshipDuplicateUserByCode, lUserByCode),
											Strings.ErrorTitle, Strings.OK);
									}
									else if (FriendService.Instance.ErrorCode == Strings.ERRORCODE_IS_USER)
									{
										await Acr.UserDialogs.UserDialogs.Instance.AlertAsync(
											string.Format(Strings.ErrorFriendshipIsUserByCode, lUserByCode),
											Strings.ErrorTitle, Strings.OK);
									}
								}
							}
						}
						else
						{
							await Acr.UserDialogs.UserDialogs.Instance.AlertAsync(
								string.Format(Strings.ErrorFriendshipInvalidUserByCode, lUserByCode),
								Strings.ErrorTitle, Strings.OK);
						}
					}
				}
				#endregion
			}
			return false;
		}

		/// <summary>
		/// Runs the e-mail-based request for users not flagged IsMantelzorger, sending the address
		/// together with the user's own coupling code. It returns true as soon as the request
		/// succeeds, without changing the account locally; every failure or cancel returns false,
		/// after an alert for empty input and the three known error codes.
		/// </summary>
		public static async Task<bool> HandleConnectPatient(RxBoolChangedHandler pOnKoppelingEvent)
		{
			if (AccountService.Instance.User != null)
			{
				#region Maak nieuw relatie mantelzorger-patient
				// druk op knop Koppel met Mantelzorger
				// vraag naar E-Mail adres...........
				if (!AccountService.Instance.User.IsMantelzorger)
				{
					var lResult = await Acr.UserDialogs.UserDialogs.Instance.PromptAsync(
						Strings.AddEmailCouplingDlgDescription,
						Strings.AddEmailCouplingDlgTitle,
						Strings.OK,
						Strings.CANCEL,
						Strings.EmailAddres,
						Acr.UserDialogs.InputType.Email);
					if (lResult != null && lResult.Ok)
					{
						// The address is trimmed and lower-cased before the empty check and the
						// request.
						var lEmailAddress = lResult.Text.Trim().ToLower();

						if (string.IsNullOrEmpty(lEmailAddress))
						{
							await Acr.UserDialogs.UserDialogs.Instance.AlertAsync(
								string.Format(Strings.ErrorFriendshipInvalidUserByCode, lEmailAddress),
								Strings.ErrorTitle, Strings.OK);
						}
						else
						{
							var lSucces = await FriendService.Instance.RequestFromPatient(lEmailAddress, AccountService.Instance.User.CouplingCode);
							if (string.IsNullOrEmpty(FriendService.Instance.ErrorCode) && lSucces)
							{
								return true;
							}
							else
							{
								if (FriendService.Instance.ErrorCode == Strings.ERRORCODE_NOT_FOUND)
								{
									await Acr.UserDialogs.UserDialogs.Instance.AlertAsync(
										string.Format(Strings.ErrorFriendshipInvalidUser, lEmailAddress),
										Strings.ErrorTitle, Strings.OK);
								}
								else if (FriendService.Instance.ErrorCode == Strings.ERRORCODE_DUPLICATE)
								{
									await Acr.UserDialogs.UserDialogs.Instance.AlertAsync(
										string.Format(Strings.ErrorFriendshipDuplicateUser, lEmailAddress),
										Strings.ErrorTitle, Strings.OK);
								}
								else if (FriendService.Instance.ErrorCode == Strings.ERRORCODE_IS_USER)
								{
									await Acr.UserDialogs.UserDialogs.Instance.AlertAsync(
										string.Format(Strings.ErrorFriendshipIsUser, lEmailAddress),
										Strings.ErrorTitle, Strings.OK);
								}
							}
						}
					}
				}
				#endregion
			}
			return false;
		}

		/// <summary>
		/// Asks for confirmation with title and text chosen by the current user's role, both naming
		/// lUser. On yes it refreshes the pending lists, deletes the friendship, tries
		/// AutoConnectAvailableContacts, raises the handler with false, sends a logout command to
		/// lUser and returns true; declining returns false with no change.
		/// </summary>
		public static async Task<bool> HandleDisconnect(User lUser, RxBoolChangedHandler pOnDisconnect)
		{
			#region Verbreek koppeling
			var lMsg = AccountService.Instance.User != null && AccountService.Instance.User.IsMantelzorger
					? Strings.AskDenyFriendRequestTitle
					: Strings.AskDenyMantelzorgerRequestTitle;

			var lText = (AccountService.Instance.User != null && AccountService.Instance.User.IsMantelzorger)
					? string.Format(Strings.AskDenyPatient, lUser.FullName)
					: string.Format(Strings.AskDenyMantelzorger, lUser.FullName);

			var lResult = false;
			if (await Acr.UserDialogs.UserDialogs.Instance.ConfirmAsync(new Acr.UserDialogs.ConfirmConfig()
			{
				Title = lMsg,
				Message = lText,
				OkText = Strings.ALERT_YES,
				CancelText = Strings.ALERT_NO
			}))
			{
				DialogService.ShowLoading(String.Empty);

				// The short pause comes after ShowLoading and before the service calls start.
				await Task.Delay(100);

				var lContacts = await FriendService.Instance.GetPatientFriendsList(AccountService.Instance.GetPatientId(), true);
				await FriendService.Instance.RefreshPendingFriendsList();
				await FriendService.Instance.RefreshPendingMyRequestList();
				await FriendService.Instance.DeleteFriendship(lUser);

				await InstellingenViewKoppelen.AutoConnectAvailableContacts();

				DialogService.HideLoading();

				await Task.Delay(100);

				if (pOnDisconnect != null)
					pOnDisconnect(false);
				InstellingenViewKoppelen.SendUserLogoutMsg(lUser.UniqueId);
				lResult = true;
			}
			return lResult;
			#endregion
		}


		/// <summary>
		/// Looks for a friend pair to relink: lUser is a mantelzorger friend not pointing at this
		/// account or a patient friend without a mantelzorger, and lMZ is another mantelzorger
		/// friend, not this account, with no patient. If lUser has stored items in any of six
		/// services, the user is asked; on yes both records point their Mantelzorger at this
		/// account, this account stores lUser as Patient and lMZ as Mantelzorger, and the method
		/// returns true at the first confirmed pair. It returns false if no pair is confirmed.
		/// </summary>
		public static async Task<bool> AutoConnectAvailableContacts()
		{
			#region Check gekoppelde mantelzorgers
			foreach (var lUser in FriendService.Instance.Friends)
			{
				if (lUser.IsMantelzorger
					|| (lUser.IsPatient && string.IsNullOrEmpty(lUser.Mantelzorger)))
				{
					// IS MZ
					if ((lUser.IsMantelzorger && lUser.Mantelzorger != AccountService.Instance.User.Id)
						// ! HAS MZ
						|| (lUser.IsPatient && string.IsNullOrEmpty(lUser.Mantelzorger)))
					{
						foreach (var lMZ in FriendService.Instance.Friends)
						{
							if (lMZ.IsMantelzorger)
							{
								if (lMZ.Id != AccountService.Instance.User.Id)
								{
									if ((lMZ.IsMantelzorger && string.IsNullOrEmpty(lMZ.Patient))
										|| (lMZ.IsPatient && string.IsNullOrEmpty(lMZ.Mantelzorger)))
									{
										// The checks run in order and stop at the first service
										// that reports items for lUser, so later services are not
										// queried.
										if (await AgendaService.Instance.HasItems(lUser.Id)
											|| await MomentService.Instance.HasItems(lUser.Id)
											|| await UserlogService.Instance.HasItems(lUser.Id)
											|| await AppointmentlogService.Instance.HasItems(lUser.Id)
											|| await ScratchpadService.Instance.HasItems(lUser.Id)
											|| await RequestlogService.Instance.HasItems(lUser.Id))
										{
											// Patient is al bekend met deze mantelzorger
											// Patient heeft nog geen mantelzorger
											// Mantelzorger is bekend met deze patient
											// Mantelzorger heeft na geen patient
											var lQuestion = lMZ.IsPatient
												? string.Format(Strings.ReconnectMZQuestion, lUser.FullName, lMZ.FullName)
												: string.Format(Strings.ReconnectPAQuestion, lUser.FullName, lMZ.FullName);

											// Declining moves on to the next candidate pair
											// instead of ending the search.
											if (await Acr.UserDialogs.UserDialogs.Instance.ConfirmAsync(lQuestion, Strings.MijnKoppeling))
											{
												if (lMZ.Mantelzorger != AccountService.Instance.User.Id)
												{
													// Update MZ
													lMZ.Mantelzorger = AccountService.Instance.User.Id;
													await AccountService.Instance.Update(lMZ);
													// Both refresh messages go to lUser.Id with pOnlyMZ
													// true, so only the "mz"-prefixed copy is sent.
													InstellingenViewKoppelen.SendUserUpdateMsg(lUser.Id, true);
												}

												if (lUser.Mantelzorger != AccountService.Instance.User.Id)
												{
													// Update Patient
													lUser.Mantelzorger = AccountService.Instance.User.Id;
													await AccountService.Instance.Update(lUser);
													InstellingenViewKoppelen.SendUserUpdateMsg(lUser.Id, true);
												}

												// The current user's own links are set and saved
												// only after both friend records have been updated.
												AccountService.Instance.User.Patient = lUser.Id;
												AccountService.Instance.User.Mantelzorger = lMZ.Id;
												await AccountService.Instance.UpdateCurrentUser();
												return true;
											}
										}
									}
								}
							}
						}
					}
				}
			}
			return false;
			#endregion
		}
		#endregion

	}
}
