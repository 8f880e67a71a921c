/*
 * Builds and refreshes the coupling settings screen. The screen shows the signed-in user's
 * coupling code, a status header and description, and a list of linked contacts taken from
 * FriendService. The constructor creates every control once, loads or generates the coupling code
 * and then calls Update. Update rebuilds the contact list and chooses which sections, buttons and
 * texts are visible, depending on AccountService.Instance.User.IsMantelzorger. Connecting,
 * disconnecting, pull-to-refresh, OnFriendlistChanged and Appear all call Update, and Disappear
 * and Appear detach and reattach the built content.
 */
using System.Collections.Generic;
using Acr.UserDialogs;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;

namespace Dementia
{
    /// <summary>
    /// Settings view with two layouts: a user with IsMantelzorger set sees a coupled Patient, and
    /// any other user sees a coupled Mantelzorger plus an editable coupling-code section.
    /// </summary>
    internal class MobileInstellingenViewKoppelen : InstellingenView
    {
        private RxLabel _CouplingDesc;
        private RxLabel _CouplingHeader;

        /// <summary>
        /// Holds the displayed coupling code and also backs the CouplingCode property, so that
        /// property only works once this label exists.
        /// </summary>
        private RxLabel mEntryCouplingcode;

        private Button mChangeCouplingCodeBtn;
        private Button mAddContactBtn;
        /// <summary>
        /// Hidden at construction; Update shows it only for an IsMantelzorger user whose Patient is
        /// missing or has IsProef set.
        /// </summary>
        private Button mCouplingBtn;

        private RxOptionContentView _Koppelcode;

        /// <summary>
        /// Raised with the outcome of a coupling action; the constructor subscribes
        /// OnCouplineEvent, so raising it calls Update.
        /// </summary>
        public RxBoolChangedHandler OnKoppelingEvent;

        private Command _CouplingCommand;

        private ListView _ContactsView = null;
        /// <summary>
        /// Rows bound to _ContactsView; Update replaces this list with a new instance on every call
        /// instead of clearing it.
        /// </summary>
        private List<CouplingContactViewModel> _Contacts = new List<CouplingContactViewModel>();

        private RxOptionContentView sectionFriends;

        /// <summary>
        /// Keeps the content tree removed by Disappear so Appear can reattach it.
        /// </summary>
        private View _HiddenContent;

        /// <summary>
        /// The contact last marked selected by OnSelection, which unselects it when a different row
        /// is tapped.
        /// </summary>
        private CouplingContactViewModel _SelectedItem;

        public MobileInstellingenViewKoppelen()
            : base()
        {
            try
            {
                // Layout changes made before BatchCommit are applied together; a thrown exception
                // skips BatchCommit and leaves Content unassigned.
                BatchBegin();
                double buttonWidth = ModelSettings.ScaleUniform(256);

                // Subscribed before any command exists, so every coupling handler that raises this
                // event refreshes the view.
                OnKoppelingEvent += OnCouplineEvent;

                _Contacts = new List<CouplingContactViewModel>();
                // Starts with only the current user; the Update call near the end of the
                // constructor replaces this list before the screen is shown.
                _Contacts.Add(new CouplingContactViewModel(AccountService.Instance.User, null));

                if (_ContactsView == null)
                {
                    // RecycleElement reuses cells while scrolling, so CouplingContactCell must
                    // take all of its state from the bound view model.
                    _ContactsView = new ListView(ListViewCachingStrategy.RecycleElement)
                    {
                        ItemTemplate = new DataTemplate(typeof(CouplingContactCell)),
                        ItemsSource = _Contacts,
                        RowHeight = (int)Preferences._MobileMomentPhotoHeight,
                        SeparatorVisibility = SeparatorVisibility.None,
                        RefreshCommand = new Command(() =>
                        {
                            // Pull-to-refresh rebuilds the list, then clears IsRefreshing so the
                            // spinner stops; the command does not reset it on its own.
                            Update();

                            if (_ContactsView != null)
                            {
                                _ContactsView.IsRefreshing = false;
                            }
                        }),
                        IsPullToRefreshEnabled = true
                    };
                    _ContactsView.ItemSelected += OnSelection;
                }

                _CouplingHeader = new RxLabel()
                {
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

                _CouplingDesc = new RxLabel()
                {
                    IsEnabled = false,
                    Text = string.Empty,
                    TextColor = RxColors.DESKTOP_TEXT_COLOR,
                    FontFamily = "DIN-Regular",
                    FontSize = RxFonts.FontsizeMPlus,
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Start
                };

                // Applied while the labels are still empty; Update applies it again to
                // _CouplingDesc after filling in its text.
                Strings.ConvertToFormatText(_CouplingHeader);
                Strings.ConvertToFormatText(_CouplingDesc);

                mEntryCouplingcode = new RxLabel()
                {
                    IsEnabled = false,
                    Text = string.Empty,
                    TextColor = RxColors.DESKTOP_TEXT_COLOR,
                    FontFamily = "DIN-Medium",
                    FontSize = RxFonts.FontsizeL - 4,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center
                };

                // Regenerates the user's coupling code after confirmation. The corner radius is
                // half of the button height, LabelSizeL; the value is cast to int before the
                // division, so 45.5 gives 45 / 2 = 22.
                mChangeCouplingCodeBtn = new Button()
                {
                    BackgroundColor = RxColors.MENUBUTTON1_BKG_COLOR,
                    Text = Strings.Update,
                    TextColor = RxColors.MENUBUTTON1_TEXT_COLOR,
                    FontFamily = "DIN-Medium",
                    FontSize = RxFonts.FontsizeMPlus,
                    BorderWidth = 0,
                    BorderRadius = (int)RxFonts.LabelSizeL/2,
                    WidthRequest = buttonWidth,
                    HeightRequest = RxFonts.LabelSizeL,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    VerticalOptions = LayoutOptions.Center,
                    Command = new Command(async o => 
                    {
                        // Blocks the screensaver while the dialog and the network call are
                        // pending; Unblock runs on every path that does not throw.
                        ScreensaverPage.Block();

                        if (App.Instance.CheckInternet())
                        {
                            bool success = await UserDialogs.Instance.ConfirmAsync(Strings.AskChangeCouplingCode, Strings.AppName, Strings.ALERT_YES, Strings.ALERT_NO);
                            if (success)
                            {
                                // The new code comes from the user Id. It is shown in the label
                                // through the property setter, then copied to the user and awaited
                                // on the server update.
                                CouplingCode = RxUtils.NewCouplingCode(AccountService.Instance.User.Id);
                                AccountService.Instance.User.CouplingCode = CouplingCode;
                                await AccountService.Instance.UpdateCurrentUser();
                            }
                        }

                        ScreensaverPage.Unblock();
                    })
                };

                // Shared by mAddContactBtn and mCouplingBtn. The connect flow is chosen by the
                // user's role, and Update runs only when the handler reports success.
                _CouplingCommand = new Command(async o =>
                {
                    ScreensaverPage.Block();

                    if (App.Instance.CheckInternet() && AccountService.Instance.User != null)
                    {
                        if (AccountService.Instance.User.IsMantelzorger == true)
                        {
                            // OnKoppelingEvent is handed to the handler so the handler can report
                            // the result back to this view.
                            bool success = await InstellingenViewKoppelen.HandleConnectMantelzorger(OnKoppelingEvent);
                            if (success)
                            {
                                Update();
                            }
                        }
                        else
                        {
                            bool success = await InstellingenViewKoppelen.HandleConnectPatient(OnKoppelingEvent);
                            if (success)
                            {
                                Update();
                            }
                        }
                    }

                    ScreensaverPage.Unblock();
                });

                // Shown in the coupling-code section for a user without IsMantelzorger. It is 1.3
                // times the scaled 256 width so the longer text fits.
                mAddContactBtn = new Button()
                {
                    BackgroundColor = RxColors.MENUBUTTON1_BKG_COLOR,
                    Text = Strings.EmailCouplingCode,
                    TextColor = RxColors.MENUBUTTON1_TEXT_COLOR,
                    FontFamily = "DIN-Medium",
                    FontSize = RxFonts.FontsizeMPlus,
                    BorderWidth = 0,
                    BorderRadius = (int)RxFonts.LabelSizeL / 2,
                    WidthRequest = buttonWidth * 1.3,
                    HeightRequest = RxFonts.LabelSizeL,
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.End,
                    Command = _CouplingCommand
                };

                mCouplingBtn = new Button()
                {
                    IsVisible = false,
                    BackgroundColor = RxColors.MENUBUTTON1_BKG_COLOR,
                    Text = Strings.EmailCouplingCode,
                    TextColor = RxColors.MENUBUTTON1_TEXT_COLOR,
                    FontFamily = "DIN-Medium",
                    FontSize = RxFonts.FontsizeMPlus,
                    BorderWidth = 0,
                    BorderRadius = (int)RxFonts.LabelSizeL / 2,
                    WidthRequest = buttonWidth,
                    HeightRequest = RxFonts.LabelSizeL,
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.End,
                    Command = _CouplingCommand
                };

                // Section showing the code label beside the change button, with the email button
                // below; Update hides the whole section for an IsMantelzorger user.
                _Koppelcode = new RxOptionContentView
                {
                    BackgroundColor = RxColors.TABLE_COLOM1_COLOR,
                    TitleText = Strings.ZorgInviteField,
                    TitleColor = RxColors.TABLE_COLOM2_COLOR,
                    TitleTextColor = RxColors.DESKTOP_TEXT_COLOR,
                    HorizontalTitleAlignment = TextAlignment.Center,
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    ContentView = new StackLayout
                    {
                        VerticalOptions = LayoutOptions.Fill,
                        Children =
                        {
                            new StackLayout
                            {
                                // Puts the code and the change button side by side; the white box
                                // expands to fill whatever the button does not use.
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
                            mAddContactBtn,
                            new ContentView
                            {
                                HeightRequest = Preferences._Padding
                            }
                        }
                    }
                };

                // Status section with no visible title; it holds the header and description texts
                // that Update writes, plus mCouplingBtn.
                RxOptionContentView sectionKoppeltype = new RxOptionContentView
                {
                    BackgroundColor = RxColors.MOBILE_LOG_BKG_COLOR,
                    TitleText = Strings.CONNECT,
                    TitleColor = RxColors.MOBILE_TAB_COLOR_LIGHT,
                    TitleTextColor = RxColors.MOBILE_HEADER_TEXT_COLOR,
                    HorizontalTitleAlignment = TextAlignment.Center,
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    TitleIsVisible = false,
                    ContentView = new StackLayout
                    {
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        BackgroundColor = Color.Transparent,
                        Children =
                        {
                            new ContentView
                            {
                                HeightRequest = Preferences._PaddingLarge
                            },
                            _CouplingHeader,
                            _CouplingDesc,
                            mCouplingBtn
                        }
                    }
                };

                // Its title changes with the role in Update: Koppelingen for an IsMantelzorger
                // user, Mantelzorgers otherwise.
                sectionFriends = new RxOptionContentView
                {
                    BackgroundColor = RxColors.MOBILE_LOG_BKG_COLOR,
                    TitleText = Strings.Mantelzorgers,
                    TitleColor = RxColors.MOBILE_TAB_COLOR_LIGHT,
                    TitleTextColor = RxColors.MOBILE_HEADER_TEXT_COLOR,
                    HorizontalTitleAlignment = TextAlignment.Center,
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    ContentView = _ContactsView
                };

                var scrollView = new XLabs.Forms.Controls.ExtendedScrollView
                {
                    VerticalOptions = LayoutOptions.Start,
                    Content = new StackLayout
                    {
                        Orientation = StackOrientation.Vertical,
                        HorizontalOptions = LayoutOptions.Fill,
                        VerticalOptions = LayoutOptions.Start,
                        Children = 
                        {
                            sectionKoppeltype,
                            _Koppelcode,
                            sectionFriends
                        }
                    }
                };

                // Code
                if (AccountService.Instance.User != null)
                {
                    // Runs after mEntryCouplingcode is created, because the setter silently does
                    // nothing while that label is null.
                    CouplingCode = AccountService.Instance.User.CouplingCode;

                    if (string.IsNullOrEmpty(CouplingCode))
                    {
                        // A user without a code gets one immediately; the server update is started
                        // but not awaited inside the constructor.
                        CouplingCode = RxUtils.NewCouplingCode(AccountService.Instance.User.Id);
                        AccountService.Instance.User.CouplingCode = CouplingCode;
                        AccountService.Instance.UpdateCurrentUser();
                    }
                }

                // Fills the list and status texts before BatchCommit, so the first layout already
                // shows the correct role-specific state.
                Update();

                BatchCommit();

                Content = scrollView;
            }
            catch (System.Exception ex)
            {
                // Any failure during construction is only written to the console; the view stays
                // without Content.
                System.Console.WriteLine("Exception : " + ex);
            }
        }

        /// <summary>
        /// Backed by the label text. The getter returns an empty string while the label does not
        /// exist yet, and the setter is ignored then.
        /// </summary>
        public string CouplingCode
        {
            get
            {
                return mEntryCouplingcode != null ? mEntryCouplingcode.Text : string.Empty;
            }
            set
            {
                if (mEntryCouplingcode != null)
                    mEntryCouplingcode.Text = value;
            }
        }

        /// <summary>
        /// Does nothing without a signed-in user. Otherwise the coupled partner is added first and
        /// selected, then every other friend without IsProef follows, and finally visibility and
        /// status texts are set for the role.
        /// </summary>
        public override void Update()
        {
            if (AccountService.Instance.User != null)
            {
                bool mantelzorger = AccountService.Instance.User.IsMantelzorger;

                _Contacts = new List<CouplingContactViewModel>();

                if (mantelzorger == true)
                {
                    // With no Patient linked yet, the first friend with IsPatient is adopted: it
                    // is stored on AccountService and on User.Patient, the change is pushed to the
                    // server, and the loop stops at that friend.
                    if (AccountService.Instance.Patient == null)
                    {
                        foreach (var friend in FriendService.Instance.Friends)
                        {
                            if (friend.IsPatient)
                            {
                                AccountService.Instance.Patient = friend;
                                AccountService.Instance.User.Patient = friend.Id;
                                AccountService.Instance.UpdateCurrentUser();
                                AddToContacts(friend, true);
                                break;
                            }
                        }
                    }
                    else
                    {
                        AddToContacts(AccountService.Instance.Patient, true);
                    }

                    // Once a Patient is linked, the email-code button is hidden for this role.
                    if (AccountService.Instance.Patient != null && mAddContactBtn != null)
                        mAddContactBtn.IsVisible = false;
                }
                else
                {
                    // Same adoption rule as the Patient branch, mirrored: the first friend with
                    // IsMantelzorger becomes the linked Mantelzorger.
                    if (AccountService.Instance.Mantelzorger == null)
                    {
                        foreach (var friend in FriendService.Instance.Friends)
                        {
                            if (friend.IsMantelzorger)
                            {
                                AccountService.Instance.Mantelzorger = friend;
                                AccountService.Instance.User.Mantelzorger = friend.Id;
                                AccountService.Instance.UpdateCurrentUser();
                                AddToContacts(friend, true);
                                break;
                            }
                        }
                    }
                    else
                    {
                        AddToContacts(AccountService.Instance.Mantelzorger, true);
                    }
                }

                // Skips the partner already added above; AddToContacts also ignores duplicate Ids.
                // Friends with IsProef are left out here, although a linked partner with IsProef
                // is still listed by the branches above.
                foreach (var friend in FriendService.Instance.Friends)
                {
                    if (mantelzorger && AccountService.Instance.Patient != null && AccountService.Instance.Patient.Id == friend.Id)
                        continue;
                    else if (mantelzorger == false && AccountService.Instance.Mantelzorger != null && AccountService.Instance.Mantelzorger.Id == friend.Id)
                        continue;

                    if (!friend.IsProef)
                        AddToContacts(friend, false);
                }

                _ContactsView.ItemsSource = _Contacts;
                // Sizes the list to fit every row. For example, 3 contacts with a RowHeight of 120
                // give a height of 360.
                _ContactsView.HeightRequest = _ContactsView.RowHeight * _Contacts.Count;

                if (mantelzorger == true)
                {
                    if (_Koppelcode != null)
                        _Koppelcode.IsVisible = false;

                    if (mCouplingBtn != null)
                    {
                        // Visible when no Patient is linked, or when the linked Patient has
                        // IsProef set; its text becomes CONNECT.
                        mCouplingBtn.IsVisible = AccountService.Instance.Patient == null || (AccountService.Instance.Patient != null && AccountService.Instance.Patient.IsProef == true);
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

                // Build some status text

                if (_CouplingDesc != null && _CouplingHeader != null)
                {
                    // An IsMantelzorger user sees one of three states: no Patient, a Patient with
                    // IsProef, or a fully coupled Patient shown by FullName.
                    if (mantelzorger == true)
                    {
                        sectionFriends.TitleText = Strings.Koppelingen;

                        if (AccountService.Instance.Patient == null)
                        {
                            _CouplingHeader.Text = Strings.CouplingIncomplete;
                            // These descriptions begin with a newline; the texts in the other
                            // branch do not.
                            _CouplingDesc.Text = "\n" + Strings.CouplingRequiresPatient;
                        }
                        else if (AccountService.Instance.Patient.IsProef == true)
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
                            _CouplingHeader.Text = Strings.CouplingIncomplete;
                            _CouplingDesc.Text = Strings.CouplingRequiresCaretaker;
                        }
                        else
                        {
                            _CouplingHeader.Text = Strings.CouplingInvite;
                            _CouplingDesc.Text = string.Format(Strings.CouplingHasCaretaker, AccountService.Instance.Mantelzorger.FullName);
                        }
                    }

                    // Two trailing newlines are added for every role before the description is
                    // formatted again.
                    _CouplingDesc.Text += "\n\n";

                    Strings.ConvertToFormatText(_CouplingDesc);
                }
            }
        }

        /// <summary>
        /// Reattaches the content kept by Disappear, if any, then refreshes from the current
        /// service state.
        /// </summary>
        public override void Appear()
        {
            if (this.Content == null && _HiddenContent != null)
                this.Content = _HiddenContent;

            Update();
        }

        public override void Disappear()
        {
            // Dropping the content and forcing a collection detaches the view tree while the screen
            // is hidden; Appear puts the kept content back before calling Update.
            if (this.Content != null)
                _HiddenContent = this.Content;
            // Content is cleared even when it was already null; _HiddenContent then keeps its
            // earlier value.
            this.Content = null;

            base.Disappear();

            System.GC.Collect();
        }

        /// <summary>
        /// Copies the displayed code onto the in-memory user and returns true only when it
        /// differed. It does not call UpdateCurrentUser itself.
        /// </summary>
        public override bool Save()
        {
            bool changes = false;

            if (mEntryCouplingcode != null && AccountService.Instance.User != null)
            {
                if (mEntryCouplingcode.Text != AccountService.Instance.User.CouplingCode)
                {
                    AccountService.Instance.User.CouplingCode = mEntryCouplingcode.Text;

                    changes = true;
                }
            }

            return changes;
        }

        /// <summary>
        /// Touches the screensaver. For an IsMantelzorger user it also raises
        /// OnKoppelingEvent(false), which through OnCouplineEvent causes an Update before the
        /// direct Update below.
        /// </summary>
        public void OnFriendlistChanged(bool pSuccess)
        {
            ScreensaverPage.Touch();

            if (AccountService.Instance.User != null)
            {
                bool mantelzorger = AccountService.Instance.User.IsMantelzorger;
                if (OnKoppelingEvent != null && mantelzorger == true)
                {
                    OnKoppelingEvent(false);
                }

                Update();
            }
        }

        /// <summary>
        /// Refreshes the view whenever a user is signed in; both role branches make the same call,
        /// and pSuccess is not read.
        /// </summary>
        public void OnCouplineEvent(bool pSuccess)
        {
            if (AccountService.Instance.User != null)
            {
                if (AccountService.Instance.User.IsMantelzorger == false)
                {
                    Update();
                }
                else
                {
                    Update();
                }
            }
        }

        /// <summary>
        /// Matches on Id rather than on object reference, so separate User instances for the same
        /// account count as duplicates.
        /// </summary>
        private bool HasContact(User c)
        {
            foreach (var tContact in _Contacts)
            {
                if (tContact._Item.Id == c.Id)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Ignores users already in the list. Each row gets a disconnect callback, and pSelect
        /// marks the row selected before it is added.
        /// </summary>
        private void AddToContacts(User c, bool pSelect = false)
        {
            if (_Contacts != null && HasContact(c) == false)
            {
                var newContact = new CouplingContactViewModel(c,
                new System.Action<CouplingContactViewModel>(async (pContact) =>
                {
                    if (pContact != null && pContact._Item != null)
                    {
                        // Only a successful disconnect continues: the user is told, the main page
                        // is notified with the Id and false, and the list is rebuilt.
                        var success = await InstellingenViewKoppelen.HandleDisconnect(pContact._Item, null);
                        if (success == true)
                        {
                            await UserDialogs.Instance.AlertAsync(
                                string.Format(Strings.HasUnfriended, pContact._Item.FullName),
                                Strings.MijnKoppeling,
                                Strings.OK);

                            if (MobileMainPage.Instance != null)
                            {
                                MobileMainPage.Instance.OnKoppelUser(pContact._Item.Id, false);
                            }

                            Update();
                        }
                    }
                }));

                if (pSelect == true)
                {
                    newContact.Select();
                }

                _Contacts.Add(newContact);
            }
        }

        /// <summary>
        /// Tapping a row moves the selection mark from the previous view model to the tapped one;
        /// tapping the already marked row changes nothing.
        /// </summary>
        private void OnSelection(object sender, SelectedItemChangedEventArgs e)
        {
            CouplingContactViewModel t = e.SelectedItem as CouplingContactViewModel;
            if (t == null)
                return;

            ScreensaverPage.Touch();

            // The earlier row is unselected only when a different row was tapped.
            if (_SelectedItem != null && _SelectedItem != t)
                _SelectedItem.Unselect();

            if (t._Item != null && _SelectedItem != t)
            {
                _SelectedItem = t;
                _SelectedItem.Select();
            }

            ((ListView)sender).SelectedItem = null;
        }
    }
}
