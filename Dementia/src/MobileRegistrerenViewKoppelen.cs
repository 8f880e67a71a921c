/*
 * Builds a mobile registration page for linking the signed-in user with a caretaker or a patient.
 * The page has a status section, a coupling code section and a list of linked contacts. The
 * constructor creates the controls and makes sure the user has a coupling code, then calls Update.
 * Update reads the user, the linked patient or caretaker and the friend list from AccountService
 * and FriendService, and from them rebuilds the contact list, the status texts and which buttons
 * are visible. Update runs again on Appear, after a successful connect or disconnect, and when the
 * friend list changes; Disappear drops the view tree and Appear restores it from _Layout.
 */
namespace Dementia
{
    using Acr.UserDialogs;
    using System;
    using System.Collections.Generic;
    using System.Windows.Input;
    using Xamarin.Forms;

    #region MobileReigstrerenViewKoppelen
    /// <summary>
    /// Mobile registreren view koppelen.
    /// </summary>
    class MobileRegistrerenViewKoppelen : RegistrerenPageView
    {
        /// <summary>
        /// Status labels in the connect section; Update fills them with a complete or incomplete
        /// heading and a description naming the linked person.
        /// </summary>
        private RxLabel _CouplingDesc;
        private RxLabel _CouplingHeader;

        /// <summary>
        /// A disabled label, not an input, that shows the coupling code; the CouplingCode property
        /// reads and writes its Text, so the label is where the page keeps the current code.
        /// </summary>
        private RxLabel mEntryCouplingcode;
        private Button mChangeCouplingCodeBtn;
        private Button mAddContactBtn;
        private Button mCouplingBtn;
        private RxOptionContentView _Koppelcode;

        /// <summary>
        /// Handed to the static connect handlers, and called with false from OnFriendlistChanged
        /// when the user is a caretaker.
        /// </summary>
        public RxBoolChangedHandler OnKoppelingEvent;

        /// <summary>
        /// Backing list for the ListView; Update replaces it with a new list on every run and then
        /// assigns that list as ItemsSource.
        /// </summary>
        List<CouplingContactViewModel> _Contacts = new List<CouplingContactViewModel>();

        /// <summary>
        /// One command shared by mAddContactBtn and mCouplingBtn, so both start the same connect
        /// flow.
        /// </summary>
        Command _CouplingCommand;

        private ListView _ContactsView;

        /// <summary>
        /// The view model last marked through OnSelection; entries selected by AddToContacts with
        /// pSelect are not stored here.
        /// </summary>
        private CouplingContactViewModel _SelectedItem;
        /// <summary>
        /// Keeps the root layout so Appear can put it back after Disappear has set Content to null.
        /// </summary>
        private View _Layout;

        public MobileRegistrerenViewKoppelen()
        {
            try
            {
                // Xamarin.Forms batching holds back layout updates until BatchCommit, so building
                // the whole tree and the first Update cause one layout pass.
                BatchBegin();

                // Base size for button widths: the update and connect buttons use this value, and
                // the email button uses 1.3 times it.
                var Height = ModelSettings.ScaleUniform(256);

                _Contacts = new List<CouplingContactViewModel>();
                // Update, called later in this constructor, assigns a new list to _Contacts and
                // the ListView, so this first list only holds until then.
                _Contacts.Add(new CouplingContactViewModel(AccountService.Instance.User, null)); // add yourself

                if (_ContactsView == null) 
                {
                    // RecycleElement reuses cells while scrolling, so CouplingContactCell must
                    // take all its state from the bound CouplingContactViewModel.
                    _ContactsView = new ListView(ListViewCachingStrategy.RecycleElement)
                    {
                        ItemTemplate = new DataTemplate(typeof(CouplingContactCell)),
                        ItemsSource = (System.Collections.IEnumerable)_Contacts,
                        RowHeight = (int)Preferences._MobileMomentPhotoHeight,
                        SeparatorVisibility = SeparatorVisibility.None,
                    };

                    // Selection is handled by the view models rather than by the ListView's own
                    // highlight; see OnSelection.
                    _ContactsView.ItemSelected += OnSelection;
                }

                _CouplingHeader = new RxLabel() { IsEnabled = false, Text = string.Empty, TextColor = RxColors.DESKTOP_TEXT_COLOR, FontFamily = "DIN-Regular", FontSize = RxFonts.FontsizeL, HorizontalTextAlignment = TextAlignment.Start, VerticalTextAlignment = TextAlignment.Center, HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.Center };
                _CouplingDesc = new RxLabel() { IsEnabled = false, Text = string.Empty, TextColor = RxColors.DESKTOP_TEXT_COLOR, FontFamily = "DIN-Regular", FontSize = RxFonts.FontsizeMPlus, HorizontalTextAlignment = TextAlignment.Start, VerticalTextAlignment = TextAlignment.Center, HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.Start };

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

                // Regenerates the user's coupling code after a yes/no confirmation. It needs an
                // internet connection; without one the handler only blocks and unblocks the
                // screensaver.
                mChangeCouplingCodeBtn = new Button()
                {
                    BackgroundColor = RxColors.MENUBUTTON1_BKG_COLOR,
                    Text = Strings.Update,
                    TextColor = RxColors.MENUBUTTON1_TEXT_COLOR,
                    FontFamily = "DIN-Medium",
                    FontSize = RxFonts.FontsizeMPlus,
                    BorderWidth = 0,
                    BorderRadius = (int)RxFonts.LabelSizeL / 2,
                    WidthRequest = Height,
                    HeightRequest = RxFonts.LabelSizeL,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    VerticalOptions = LayoutOptions.Center,
                    Command = new Command
                    (
                        async (o) =>
                        {
                            // Block and Unblock bracket the whole handler, and Unblock also runs
                            // on the paths with no internet or where the user answers no.
                            ScreensaverPage.Block();

                            if (App.Instance.CheckInternet())
                            {
                                var ok = await UserDialogs.Instance.ConfirmAsync(Strings.AskChangeCouplingCode, Strings.AppName, Strings.ALERT_YES, Strings.ALERT_NO);
                                if (ok)
                                {
                                    // Setting the property writes the new code into the label
                                    // first; the same code is then stored on the user and saved
                                    // with an awaited UpdateCurrentUser.
                                    CouplingCode = RxUtils.NewCouplingCode(AccountService.Instance.User.Id);
                                    AccountService.Instance.User.CouplingCode = CouplingCode;
                                    await AccountService.Instance.UpdateCurrentUser();
                                }
                            }

                            ScreensaverPage.Unblock();
                        }
                    )
                };

                // Connect flow: a caretaker goes through HandleConnectMantelzorger and anyone else
                // through HandleConnectPatient. The page is refreshed only when the handler
                // returns true, so a cancelled or failed connect leaves the texts as they were.
                _CouplingCommand = new Command
                (
                    async (o) =>
                    {
                        ScreensaverPage.Block();

                        if (App.Instance.CheckInternet())
                        {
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
                        }

                        ScreensaverPage.Unblock();
                    }
                );

                mAddContactBtn = new Button()
                {
                    BackgroundColor = RxColors.MENUBUTTON1_BKG_COLOR,
                    Text = Strings.EmailCouplingCode,
                    TextColor = RxColors.MENUBUTTON1_TEXT_COLOR,
                    FontFamily = "DIN-Medium",
                    FontSize = RxFonts.FontsizeMPlus,
                    BorderWidth = 0,
                    BorderRadius = (int)RxFonts.LabelSizeL / 2,
                    WidthRequest = Height * 1.3,
                    HeightRequest = RxFonts.LabelSizeL,
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.End,
                    Command = _CouplingCommand
                };

                // Starts hidden; Update shows it only for a caretaker who has no patient yet and
                // gives it the CONNECT text.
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
                    WidthRequest = Height,
                    HeightRequest = RxFonts.LabelSizeL,
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.End,
                    Command = _CouplingCommand
                };

                // Code section: the code label next to the update button, a one-unit spacer, then
                // the email button. Update hides the whole section for caretakers.
                _Koppelcode = new RxOptionContentView()
                {
                    BackgroundColor = RxColors.TABLE_COLOM1_COLOR,
                    TitleText = Strings.CouplingCode,
                    TitleColor = RxColors.TABLE_COLOM2_COLOR,
                    TitleTextColor = RxColors.DESKTOP_TEXT_COLOR,
                    HorizontalTitleAlignment = TextAlignment.Center,
                    VerticalOptions = LayoutOptions.Start,
                    ContentView = new StackLayout
                    {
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
                                    mChangeCouplingCodeBtn, 
                                }
                            },
                            new ContentView
                            {
                                HeightRequest = ModelSettings.ScaleUniform(1),
                            },
                            mAddContactBtn,
                        }
                    },
                };

                // Connect status section; its header and description stay empty until Update fills
                // them.
                var sectionKoppeltype = new RxOptionContentView()
                {
                    BackgroundColor = RxColors.MOBILE_LOG_BKG_COLOR,
                    TitleText = Strings.CONNECT,
                    TitleColor = RxColors.MOBILE_TAB_COLOR_LIGHT,
                    TitleTextColor = RxColors.MOBILE_HEADER_TEXT_COLOR,
                    HorizontalTitleAlignment = TextAlignment.Center,
                    VerticalOptions = LayoutOptions.Start,
                    ContentView = new StackLayout
                    {
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        BackgroundColor = Color.Transparent,
                        Children =
                        {
                            _CouplingHeader,
                            _CouplingDesc,
                            mCouplingBtn,
                        }
                    }
                };

                // The ListView's height is set in Update to fit all of its rows, so the list fits
                // inside the outer StackLayout.
                var sectionFriends = new RxOptionContentView()
                {
                    BackgroundColor = RxColors.MOBILE_LOG_BKG_COLOR,
                    TitleText = Strings.Koppelingen,
                    TitleColor = RxColors.MOBILE_TAB_COLOR_LIGHT,
                    TitleTextColor = RxColors.MOBILE_HEADER_TEXT_COLOR,
                    HorizontalTitleAlignment = TextAlignment.Center,
                    VerticalOptions = LayoutOptions.Start,
                    ContentView = _ContactsView
                };

                // The root column is given the screen height minus two mobile tab heights and
                // stacks the status, code and contacts sections.
                var lContent = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Start,
                    BackgroundColor = RxColors.TABLE_COLOM1_COLOR,
                    HeightRequest = Preferences.ScreenHeight - Preferences._MobileTabHeight * 2,
                    Orientation = StackOrientation.Vertical,
                    Children =
                    {
                        sectionKoppeltype,
                        _Koppelcode,
                        sectionFriends
                    }
                };

                if (AccountService.Instance.User != null)
                {
                    // Hook the couplingcode for the user (create a new one if none set yet)
                    CouplingCode = AccountService.Instance.User.CouplingCode;
                    if (string.IsNullOrEmpty(CouplingCode))
                    {
                        // New couplingcode
                        CouplingCode = RxUtils.NewCouplingCode(AccountService.Instance.User.Id);

                        // New one needed
                        AccountService.Instance.User.CouplingCode = CouplingCode;
                        // A constructor cannot await, so the save is started and the constructor
                        // continues before it completes.
                        AccountService.Instance.UpdateCurrentUser();
                    }
                }

                // Fills the labels, the contact list and the visibility flags from the current
                // account state before the batch is committed.
                Update();

                BatchCommit();

                _Layout = lContent;
                Content = lContent;
            }
            catch (Exception e)
            {
                // Any exception while building is written to the console and swallowed; in that
                // case Content and _Layout may stay unset.
                System.Console.WriteLine("Exception : " + e);
            }
        }

        #region Properties

        /// <summary>
        /// Returns an empty string while the label does not exist, and ignores writes until then.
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

        #endregion
        #region Overrides

        /// <summary>
        /// Nothing happens when no user is signed in. Otherwise the linked partner (the patient for
        /// a caretaker, the caretaker for a patient) is added first and marked selected, then the
        /// other friends follow in FriendService order.
        /// </summary>
        public override void Update()
        {
            if (AccountService.Instance.User != null)
            {
                CouplingCode = AccountService.Instance.User.CouplingCode;

                bool lCaretaker = AccountService.Instance.User.IsMantelzorger;

                // A fresh list each time, so contacts from an earlier run never remain; the
                // ListView is only given it after it is filled.
                _Contacts = new List<CouplingContactViewModel>();

                if (lCaretaker)
                {
                    // With no patient yet, the first friend flagged IsPatient is adopted: it is
                    // set on AccountService, its Id is written on the user, the user is saved
                    // without awaiting, and the loop stops at that match. If no friend matches,
                    // Patient stays null.
                    if (AccountService.Instance.Patient == null)
                    {
                        foreach (var user in FriendService.Instance.Friends)
                        {
                            if (user.IsPatient)
                            {
                                AccountService.Instance.Patient = user;
                                AccountService.Instance.User.Patient = user.Id;
                                AccountService.Instance.UpdateCurrentUser();

                                AddToContacts(user, true);
                                break;
                            }
                        }
                    }
                    else
                    {
                        AddToContacts(AccountService.Instance.Patient, true);
                    }

                    // Once a patient is known, the email coupling code button is hidden.
                    if (AccountService.Instance.Patient != null)
                    {
                        if (mAddContactBtn != null)
                            mAddContactBtn.IsVisible = false;
                    }
                }
                else
                {
                    // Mirror of the caretaker branch: the first friend flagged IsMantelzorger
                    // becomes the linked caretaker and is saved on the user.
                    if (AccountService.Instance.Mantelzorger == null)
                    {
                        foreach (var user in FriendService.Instance.Friends)
                        {
                            if (user.IsMantelzorger)
                            {
                                AccountService.Instance.Mantelzorger = user;
                                AccountService.Instance.User.Mantelzorger = user.Id;
                                AccountService.Instance.UpdateCurrentUser();

                                AddToContacts(user, true);
                                break;
                            }
                        }
                    }
                    else
                    {
                        AddToContacts(AccountService.Instance.Mantelzorger, true);
                    }
                }

                // The linked partner is skipped by Id here because it was already added at the top
                // with selection; HasContact in AddToContacts also drops any other duplicate Id.
                foreach (var user in FriendService.Instance.Friends)
                {
                    if (lCaretaker && AccountService.Instance.Patient != null && (AccountService.Instance.Patient.Id == user.Id))
                        continue;

                    if (!lCaretaker && AccountService.Instance.Mantelzorger != null && (AccountService.Instance.Mantelzorger.Id == user.Id))
                        continue;

                    AddToContacts(user);
                }

                _ContactsView.ItemsSource = _Contacts;
                // Sizes the list to show every row; for example, 3 contacts with a row height of
                // 80 give a height of 240.
                _ContactsView.HeightRequest = _ContactsView.RowHeight * _Contacts.Count;

                // Caretakers do not share a code, so the code section is hidden for them; everyone
                // else sees it together with the email button.
                if (lCaretaker)
                {
                    if (_Koppelcode != null)
                        _Koppelcode.IsVisible = false;

                    if (mCouplingBtn != null)
                    {
                        mCouplingBtn.IsVisible = AccountService.Instance.Patient == null; // Alleen toon als je nog geen patient hebt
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

                // The header and description are chosen by role and by whether the partner exists;
                // the description names the partner through its format string.
                if (_CouplingDesc != null && _CouplingHeader != null)
                {
                    if (lCaretaker)
                    {
                        if (AccountService.Instance.Patient == null)
                        {
                            _CouplingHeader.Text = Strings.CouplingIncomplete;
                            _CouplingDesc.Text = Strings.RegCouplingRequiresPatient;
                        }
                        else
                        {
                            _CouplingHeader.Text = Strings.CouplingComplete;
                            _CouplingDesc.Text = string.Format(Strings.CouplingHasPatient, AccountService.Instance.Patient.FullName);
                        }
                    }
                    else
                    {
                        if (AccountService.Instance.Mantelzorger == null)
                        {
                            _CouplingHeader.Text = Strings.CouplingIncomplete;
                            _CouplingDesc.Text = Strings.CouplingRequiresCaretaker;
                        }
                        else
                        {
                            _CouplingHeader.Text = Strings.CouplingComplete;
                            _CouplingDesc.Text = string.Format(Strings.CouplingHasCaretaker, AccountService.Instance.Mantelzorger.FullName);
                        }
                    }

                    // The blank lines are appended before ConvertToFormatText is applied to the
                    // label.
                    _CouplingDesc.Text += "\n\n";

                    Strings.ConvertToFormatText(_CouplingDesc);
                }
            }
        }

        /// <summary>
        /// After Disappear, Content is null, so the layout kept in _Layout is put back before the
        /// page is refreshed.
        /// </summary>
        public override void Appear()
        {
            if (this.Content == null)
                this.Content = _Layout;
            Update();
        }

        public override void Disappear()
        {
            // Dropping Content releases the whole view tree before the forced collection frees it;
            // Appear puts the kept layout back.
            this.Content = null;

            base.Disappear();
            System.GC.Collect();
        }

        /// <summary>
        /// Only copies the shown code onto the in-memory user and returns true when it differs from
        /// the stored one; it does not call UpdateCurrentUser itself.
        /// </summary>
        public override bool Save()
        {
            bool lResult = false;

            if (mEntryCouplingcode != null)
            {
                if (AccountService.Instance.User != null)
                {
                    if (mEntryCouplingcode.Text != AccountService.Instance.User.CouplingCode)
                    {
                        AccountService.Instance.User.CouplingCode = mEntryCouplingcode.Text;
                        lResult = true;
                    }
                }
            }

            return lResult;
        }

        /// <summary>
        /// Callback after a friend list change, whatever the value of pSuccess. It resets the
        /// screensaver timer, tells a caretaker's listener false, and refreshes the page.
        /// </summary>
        public void OnFriendlistChanged(bool pSuccess)
        {
            ScreensaverPage.Touch();

            if (AccountService.Instance.User != null)
            {
                var lCaretaker = AccountService.Instance.User.IsMantelzorger;
                if (OnKoppelingEvent != null && lCaretaker)
                {
                    OnKoppelingEvent(false);
                }

                Update();
            }
        }

        #endregion
        #region Contacts

        /// <summary>
        /// Linear search of _Contacts by user Id, so two User objects with the same Id count as one
        /// contact.
        /// </summary>
        private bool HasContact(User c)
        {
            if (_Contacts != null)
            {
                foreach (var contact in _Contacts)
                {
                    if (contact._Item.Id == c.Id)
                        return true;
                }
            }
        
            return false;
        }

        /// <summary>
        /// Adds a view model for the user unless one with the same Id already exists. Its callback
        /// runs the disconnect flow for that contact.
        /// </summary>
        private void AddToContacts(User c, bool pSelect = false)
        {
            if (_Contacts != null) 
            {
                if (!HasContact(c)) 
                {
                    var VM = new CouplingContactViewModel(c, async (CouplingContactViewModel pContact) => 
                    {
                        if (pContact != null && pContact._Item != null)
                        {
                            // On a successful disconnect, the user sees an alert, the list is
                            // emptied, the main page is told the link is gone, and Update rebuilds
                            // the list from the current friend data.
                            var lOk = await InstellingenViewKoppelen.HandleDisconnect(pContact._Item, null);
                            if (lOk)
                            {
                                await UserDialogs.Instance.AlertAsync(string.Format(Strings.HasUnfriended, pContact._Item.FullName), Strings.MijnKoppeling, Strings.OK);

                                _Contacts.Clear();
                                if (MobileMainPage.Instance != null)
                                    MobileMainPage.Instance.OnKoppelUser(pContact._Item.Id, false);
                                
                                Update();
                            }
                        }
                    });

                    // Marks the entry through its own Select method; this does not go through the
                    // ListView selection or set _SelectedItem.
                    if (pSelect)
                        VM.Select();

                    _Contacts.Add(VM);
                }
            }
        }

        /// <summary>
        /// Keeps one view model selected: the old one is unselected before the new one is selected,
        /// and tapping the selected row again changes nothing. Afterwards the ListView's own
        /// selection is cleared, so the same row can be tapped again.
        /// </summary>
        void OnSelection(object sender, SelectedItemChangedEventArgs e)
        {
            var VM = e.SelectedItem as CouplingContactViewModel;
            // Clearing SelectedItem at the end raises ItemSelected again with a null item; this
            // return ends that second call.
            if (VM == null)
                return;

            ScreensaverPage.Touch();

            if ((_SelectedItem != null) && (_SelectedItem != VM))
                _SelectedItem.Unselect();

            // Entries without a user are not selected, but the previous selection has already been
            // cleared by then.
            if (VM._Item != null && (_SelectedItem != VM)) 
            {
                _SelectedItem = VM;

                _SelectedItem.Select();
            }

            ((ListView)sender).SelectedItem = null;
        }

        #endregion
    }
    #endregion
}
