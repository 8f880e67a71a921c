using Dementia;
using Microsoft.WindowsAzure.MobileServices;
using Xamarin.Forms;
using Xunit;

// The caregiver's set-up and couplings, driven through the pages as a user does, against the server stand-in.
[Collection("ServiceUrl")]
public class CouplingJobTests : JobTest
{
    public override async Task InitializeAsync()
    {
        // The base call runs first because it starts the server and points DEMENTIA_SERVICE_URL at
        // it, before any row is stored.
        await base.InitializeAsync();
        _Carer = await ServiceTests.NewUser("MANTELZORGER", "CARE-0001", "jan@example.nl");
        // The caregiver gets an Account with his email as user name and a password, so the sign-in
        // steps in the first and last tests can find him.
        await new MobileServiceClient(Preferences.AzureMobileServicesUrl).GetTable<Account>().InsertAsync(new Account { Username = "jan@example.nl", Email = "jan@example.nl", Password = "geheim", UserId = _Carer.Id });
    }

    public override async Task DisposeAsync()
    {
        // Quiet holds the start page's states first, so they cannot push a page while the pages
        // below are being popped.
        await Quiet();
        // The welcome page and the pages it opens are pushed on App.Instance.Navigation without
        // Show, so the base's cleanup, which pops only pages in its shown list, would leave them.
        await OnMain(async () => { await App.Instance.Navigation.PopToRootAsync(); return 0; }); // the pages the jobs left
        (AccountService.Instance.User, AccountService.Instance.Patient, AccountService.Instance.Account) = (null, null, null);
        // The signed-in trio is cleared before the base stops the server, so the next test starts
        // signed out.
        await base.DisposeAsync();
    }

    [Fact]
    public async Task ANewCaregiverSignedInGetsATemporaryCareReceiver()
    {
        // The start page signs Jan in again, as after the login page, and finds him without a care receiver.
        (ModelData._LastLoginName, ModelData._LastLoginWW) = ("jan@example.nl", "geheim");
        // The state machine is sent to StateRetryLogin and started, which signs Jan in with the
        // stored name and password; a caregiver without a care receiver then gets a temporary one.
        await OnMain(() => { RxInitPage.mThis.mStates.Goto("StateRetryLogin"); RxInitPage.mThis.mStates.Start(1000); return 0; });
        await Until(() => AccountService.Instance.Patient?.IsTempAccount == true);
        // The caregiver's Patient points at the new temporary care receiver, and she is among his
        // friends.
        Assert.Equal(AccountService.Instance.Patient.Id, AccountService.Instance.User.Patient);
        Assert.Contains(AccountService.Instance.Patient.Id, FriendService.Instance.Friends.Select(u => u.Id));
        // The headers show her picture, and the clock goes on.
        int lTicks = 0;
        // The handler is attached to a fresh ClockView on the main thread; waiting for two ticks
        // shows the clock keeps firing rather than ticking once.
        await OnMain(() => { new ClockView().OnClockTick += (s, e) => lTicks++; return 0; });
        await Until(() => lTicks >= 2);
    }

    /// <summary>
    /// Sets all three signed-in fields in one assignment without a server login; with pPatient left
    /// null the caregiver has no care receiver.
    /// </summary>
    static void SignIn(User pUser, User pPatient = null) =>
        (AccountService.Instance.User, AccountService.Instance.Patient, AccountService.Instance.Account) = (pUser, pPatient, new Account { Id = "a1", UserId = pUser.Id, Email = pUser.Email });

    // The welcome page on the app's own navigation, as MijnDagPage opens it; pChoice there opens pOpens.
    static async Task<Page> Welcome(string pChoice, string pOpens)
    {
        // lNavigation is the inner navigation the app's own pages use, so the new page lands where
        // MijnDagPage would put it.
        var lNavigation = App.Instance.Navigation.Navigation;
        await OnMain(async () => { await lNavigation.PushAsync(New("WelcomeAskNewPage", false)); return 0; });
        // The chosen button is tapped on whatever page is on top, which is the welcome page just
        // pushed.
        await Tap(lNavigation.NavigationStack.Last(), pChoice);
        // Opening the next page is asynchronous, so the stack is polled by type name until it
        // appears.
        await Until(() => lNavigation.NavigationStack.Any(p => p.GetType().Name == pOpens));
        return lNavigation.NavigationStack.Last(p => p.GetType().Name == pOpens);
    }

    // Hears the page's coupling outcome besides the welcome page.
    static void OnCoupled(Page pPage, RxBoolChangedHandler pHandler)
    {
        // GetField with no binding flags finds only public fields, so OnKoppelingEvent must be a
        // public field, not an event.
        var lEvent = pPage.GetType().GetField("OnKoppelingEvent");
        // Delegate.Combine appends the handler to the list the welcome page already placed there,
        // so its own handling still runs; SetValue writes the new list back because delegates are
        // immutable.
        lEvent.SetValue(pPage, Delegate.Combine((Delegate)lEvent.GetValue(pPage), pHandler));
    }

    /// <summary>
    /// Runs once for each of two email domains, so registration is checked for more than one
    /// address form.
    /// </summary>
    [Theory]
    [InlineData("els@example.nl")]
    [InlineData("els@voorbeeld.info")]
    public async Task TheCaregiverRegistersTheCareReceiversAccountCoupledToHim(string pEmail)
    {
        SignIn(_Carer);
        var lPage = await Welcome(Strings.WelcomeNew, "RegistrerenZorgontvangerPage");
        bool lCoupled = false;
        // The state machine is read here so the handler below can act on it without reaching
        // through RxInitPage again.
        var lStates = RxInitPage.mThis.mStates;
        await OnMain(() =>
        {
            // Registered soon after the welcome page: the start page's stop, that page's request and StateStop's own, is still pending.
            OnCoupled(lPage, b => { lCoupled = b; lStates.Start(1000); lStates.Request("StateStop"); lStates.Stop(); });
            Field<RxLabelEntry>(lPage, "mEntryFirstName").ValueText = "Els";
            Field<RxLabelEntry>(lPage, "mEntryLastName").ValueText = "Jansen";
            Field<RxLabelEntry>(lPage, "mEntryEmail").ValueText = pEmail;
            // The chained assignment gives the password and its check the same value, so the
            // page's match test passes.
            Field<RxLabelEntry>(lPage, "mEntryPassword").ValueText = Field<RxLabelEntry>(lPage, "mEntryPasswordVerify").ValueText = "geheim12";
            return 0;
        });
        await Tap(lPage, Strings.ZorgRegisterConfirm);
        // _RegistrerenBtnPressed going back to false shows the button's work has finished, not
        // only that the coupling event fired.
        await Until(() => lCoupled && !Field<bool>(lPage, "_RegistrerenBtnPressed"));
        // Els is found by first name, since her id is made by the server during registration.
        var lEls = (await Rows<User>()).Single(u => u.Firstname == "Els");
        // The tuple checks both directions in one assertion: Jan's Patient is Els, and Els's
        // Mantelzorger is Jan.
        Assert.Equal((lEls.Id, _Carer.Id), ((await Rows<User>()).Single(u => u.Id == _Carer.Id).Patient, lEls.Mantelzorger));
        // Friendships link users by UniqueId, not by Id, with the caregiver as User1.
        Assert.Single(await Rows<Friendship>(), f => f.User1Id == _Carer.UniqueId && f.User2Id == lEls.UniqueId);
        Assert.True(await AccountService.Instance.AccountExists(pEmail));
        await Until(() => lStates.GetCurrentState() != "StateInit"); // the start page starts over
    }

    [Fact]
    public async Task TheCaregiverIsToldWhenTheCareReceiversAccountCannotBeMade()
    {
        SignIn(_Carer);
        var lPage = await Welcome(Strings.WelcomeNew, "RegistrerenZorgontvangerPage");
        await OnMain(() =>
        {
            Field<RxLabelEntry>(lPage, "mEntryFirstName").ValueText = "Els";
            Field<RxLabelEntry>(lPage, "mEntryLastName").ValueText = "Jansen";
            Field<RxLabelEntry>(lPage, "mEntryEmail").ValueText = "els@example.nl";
            Field<RxLabelEntry>(lPage, "mEntryPassword").ValueText = Field<RxLabelEntry>(lPage, "mEntryPasswordVerify").ValueText = "geheim12";
            return 0;
        });
        // The URL is changed after the fields are filled, so only the registration call meets the
        // missing network.
        Environment.SetEnvironmentVariable("DEMENTIA_SERVICE_URL", "http://127.0.0.1:9/"); // the network is gone
        using (var lPrinted = new Printed())
        {
            await Tap(lPage, Strings.ZorgRegisterConfirm);
            // Waiting for the pressed flag to clear as well ensures the failed request has fully
            // returned before the URL is restored.
            await Until(() => lPrinted.Shows(Strings.ErrorAndTryAgain) && !Field<bool>(lPage, "_RegistrerenBtnPressed"));
        }
        Environment.SetEnvironmentVariable("DEMENTIA_SERVICE_URL", _Http.BaseAddress.ToString());
    }

    [Fact]
    public async Task TheCaregiverCouplesToTheCareReceiverByHerCode()
    {
        var lEls = await ServiceTests.NewUser("PATIENT", "PATI-0001", "els@example.nl");
        SignIn(_Carer);
        var lPage = await Welcome(Strings.WelcomeJoin, "CouplingZorgontvangerPage");
        bool lCoupled = false;
        // The code is typed with a space where the stored code has a hyphen, and the coupling is
        // still expected to succeed.
        await OnMain(() => { OnCoupled(lPage, b => lCoupled = b); Field<RxLabelEntry>(lPage, "mEntryCouplingCode").ValueText = "PATI 0001"; return 0; });
        await Tap(lPage, Strings.ZorgInviteConfirm);
        await Until(() => lCoupled && !Field<bool>(lPage, "_CouplingBtnPressed"));
        // Coupling by code sets Jan's Patient to Els and makes a friendship from him to her.
        Assert.Equal(lEls.Id, (await Rows<User>()).Single(u => u.Id == _Carer.Id).Patient);
        Assert.Single(await Rows<Friendship>(), f => f.User1Id == _Carer.UniqueId && f.User2Id == lEls.UniqueId);
    }

    [Fact]
    public async Task TheCareReceiverAsksACaregiverByEmailToCouple()
    {
        var lEls = await ServiceTests.NewUser("PATIENT", "PATI-0001", "els@example.nl");
        SignIn(lEls);
        // Passing true to CreateInstance lets a non-public constructor of the view be used.
        var lOverlay = await OnMain(() => (Element)Activator.CreateInstance(typeof(App).Assembly.GetType("Dementia.MandatoryCouplingView"), true));
        Acr.UserDialogs.UserDialogs.Answers.Enqueue(" Jan@Example.nl");
        await Tap(lOverlay, Strings.CONNECT);
        // Result blocks inside the predicate because Until takes a synchronous condition.
        await Until(() => Rows<Requestlog>().Result.Count == 1);
        var lRequest = (await Rows<Requestlog>()).Single();
        Assert.Equal((lEls.Id, "jan@example.nl", "PATI-0001"), (lRequest.UserId, lRequest.Email, lRequest.CouplingCode));
        // Switching to Jan and refreshing his pending list shows Els's request from his side.
        SignIn(_Carer);
        await FriendService.Instance.RefreshPendingFriendsList();
        Assert.Equal(lEls.Id, FriendService.Instance.PendingFriends.Single().Id);
    }

    [Fact]
    public async Task TheCaregiverDisconnectsFromHisCareReceiverInTheSettings()
    {
        var lEls = await ServiceTests.NewUser("PATIENT", "PATI-0001", "els@example.nl");
        SignIn(_Carer, lEls);
        // The friendship is made through the service, and the friends list is refreshed so the
        // settings page lists her.
        Assert.True(await FriendService.Instance.CreateFriendshipByCode("PATI-0001"));
        await FriendService.Instance.RefreshFriendsList();
        // The queued true answers the confirmation dialog that the delete button raises.
        Acr.UserDialogs.UserDialogs.Answers.Enqueue(true);
        // A device named "els", tagged with her UniqueId, is registered so pushes sent to her can
        // be read from push/els.
        await _Http.PostAsync("push/register", new StringContent("{\"installationId\":\"els\",\"tags\":[\"" + lEls.UniqueId + "\"]}", System.Text.Encoding.UTF8, "application/json"));
        var lPage = await OnMain(async () =>
        {
            var p = await Show(New("InstellingenPage"));
            var lTab = Button(p, Strings.MijnZorgcirkels);
            // The tab's command is run with its own CommandParameter, as a tap would pass it.
            lTab.Command.Execute(lTab.CommandParameter);
            return p;
        });
        // Her row in the coupling list, and its delete button.
        await OnMain(() =>
        {
            // All also walks the rows the platform made for the list, so her row is the ViewCell
            // child showing her full name.
            var lRow = All(All(lPage).OfType<ListView>().Single()).Single(e => e.Parent is ViewCell && Shows(e, lEls.FullName));
            All(lRow).OfType<RxImageButton>().Single().Command.Execute(null);
            return 0;
        });
        string lPushed = "";
        // Each poll's text is appended, so a push seen in an earlier read still counts.
        await Until(() => (lPushed += _Http.GetStringAsync("push/els").Result).Contains("cmd")); // userlogout to her devices
        Assert.Empty(await Rows<Friendship>());
        Assert.Empty(FriendService.Instance.Friends);
    }

    [Fact]
    public async Task TheCaregiverDeletesHisCareReceiverOnThePhone()
    {
        var lEls = await ServiceTests.NewUser("PATIENT", "PATI-0001", "els@example.nl");
        _Carer.Patient = lEls.Id;
        // Jan's link to Els is stored on the server before signing in, so the page reads her as
        // his care receiver.
        await new MobileServiceClient(Preferences.AzureMobileServicesUrl).GetTable<User>().UpdateAsync(_Carer);
        SignIn(_Carer, lEls);
        Assert.True(await FriendService.Instance.CreateFriendshipByCode("PATI-0001"));
        await FriendService.Instance.RefreshFriendsList();
        var lMain = (MobileMainPage)await OnMain(() => Show(new MobileMainPage()));
        await Tap(lMain.Children[0], Strings.PatientInstellingen); // from the agenda tab
        // The stack is read on the main thread on each poll; the cast to object lets the dynamic
        // button be compared with null.
        await Until(() => OnMain(() => (object)Button(lMain.Navigation.NavigationStack.Last(), Strings.ZorgDelete) != null).Result); // her settings
        Acr.UserDialogs.UserDialogs.Answers.Enqueue(true);
        await Tap(Top(lMain), Strings.ZorgDelete);
        // The wait ends only when Patient is a non-empty id different from Els's, which is the
        // temporary care receiver that replaces her.
        await Until(() => Rows<User>().Result.Single(u => u.Id == _Carer.Id).Patient is string p && p != "" && p != lEls.Id); // a temporary care receiver instead
        Assert.DoesNotContain(await Rows<Friendship>(), f => f.User2Id == lEls.UniqueId);
        // OnExit closes the main page that Show pushed.
        await OnMain(() => { lMain.OnExit(); return 0; });
    }

    [Fact]
    public async Task TheCaregiverLogsInAsHisCareReceiverOnThisDevice()
    {
        var (lEls, lClient) = (await ServiceTests.NewUser("PATIENT", "PATI-0001", "els@example.nl"), new MobileServiceClient(Preferences.AzureMobileServicesUrl));
        _Carer.Patient = lEls.Id;
        await lClient.GetTable<User>().UpdateAsync(_Carer);
        // The link and friendship are stored directly, and Login then loads them as a real sign-in
        // does.
        await lClient.GetTable<Friendship>().InsertAsync(new Friendship { User1Id = _Carer.UniqueId, User2Id = lEls.UniqueId });
        Assert.True(await AccountService.Instance.Login(new Account { Username = "jan@example.nl", Password = "geheim" }));
        // The care receiver's id is kept, because after the switch she becomes the signed-in user.
        string lPatientId = AccountService.Instance.Patient.Id;
        var lPage = await OnMain(async () => { var p = New("InstellingenPatientPage"); await App.Instance.Navigation.PushAsync(p); return p; });
        await Tap(lPage, Strings.LoginAsUserBtn);
        // The view that holds the button is found by type name; its pressed flag clearing shows
        // the switch has finished.
        await Until(() => !Field<bool>(All(lPage).Single(e => e.GetType().Name == "InstellingenViewGegevensZorgontvanger"), "_UserLoginBtnPressed"));
        await Quiet(); // the start page signs her in again and shows her home page
        // Her id is now the user's, and the session counts as signed in.
        Assert.Equal((lPatientId, true), (AccountService.Instance.User?.Id, AccountService.Instance._IsSignedIn));
        Assert.Equal("MijnDagPage", App.Instance.Navigation.CurrentPage.GetType().Name);
    }
}
