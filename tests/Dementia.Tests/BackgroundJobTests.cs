/*
 * Checks work the app does without page taps: the clock tick, the screensaver's idle timer, pushes
 * handled by RxNotificationHub, agenda refresh pushes, low battery warnings and the pause and
 * resume path. Setup creates a caregiver and a patient, signs the caregiver in on AccountService's
 * singleton and sets the hub's device info. SignIn switches whose device this is partway through a
 * test, Push hands a message to ProcessMessage in the same fid and cmd form a device receives, and
 * the functions returned by Pushes give the text sent to a user's devices. Shared statics such as
 * the responders and the connectivity state are reset in finally blocks.
 */
using Dementia;
using Microsoft.WindowsAzure.MobileServices;
using Xamarin.Forms;
using Xunit;

// The background jobs in the started app against the server stand-in.
[Collection("ServiceUrl")]
public class BackgroundJobTests : JobTest
{
    public override async Task InitializeAsync()
    {
        await base.InitializeAsync();
        await NewCarerAndPatient();
        SignIn(_Carer);
        // Device info is set before any push is processed in the tests.
        RxNotificationHub.SetDeviceInfo();
        RxNotificationHub._Responders ??= new RxAutoResponders(); // as the device's tag registration leaves it
    }

    public override Task DisposeAsync()
    {
        AgendaService.Instance.AgendaList.Clear();
        return base.DisposeAsync();
    }

    void SignIn(User pUser)
    {
        (AccountService.Instance.User, AccountService.Instance.Patient, AccountService.Instance.Mantelzorger) = (pUser, pUser.IsPatient ? null : _Patient, null);
        // A fixed account Id ties the account to pUser without a server round trip.
        AccountService.Instance.Account = new Account { Id = "a1", UserId = pUser.Id };
        AccountService.Instance._IsSignedIn = true;
    }

    // A push from pFrom as the device's receiver hands it on.
    static void Push(User pFrom, string pCmd) => RxNotificationHub.ProcessMessage("", "fid=" + pFrom.UniqueId + ";cmd=" + pCmd + ";");

    [Fact]
    public async Task TheClockTicksEachSecondWhileSignedIn()
    {
        int lTicks = 0;
        // The handler is attached on the main thread, where the clock view is created.
        await OnMain(() => { new ClockView().OnClockTick += (s, e) => lTicks++; return 0; });
        // Two ticks rule out a single tick that fires once when the view starts.
        await Until(() => lTicks >= 2);
    }

    // Calls the static pName of the screensaver, as the minute timer and the taps do.
    static void Saver(string pName, params object[] pArgs) =>
        typeof(App).Assembly.GetType("Dementia.ScreensaverPage").GetMethod(pName, pArgs.Select(a => a.GetType()).ToArray()).Invoke(null, pArgs);

    [Fact]
    public async Task TheScreensaverOpensAfterTheChosenIdleTimeUnlessBlocked()
    {
        // The caregiver's idle setting is five minutes.
        _Carer.SettingToScreensaverTime = (int)TTimeToScreensaverType.Na_5_min;
        Func<bool> lOpen = () => OnMain(() => Application.Current.MainPage.Navigation.NavigationStack.Last().GetType().Name == "ScreensaverPage").Result;
        // Saver picks the overload from the argument types: -6.0 calls Touch(double) and -1 calls
        // Refresh(int); while blocked, a touch six back does not open the saver.
        await OnMain(() => { Saver("Block"); Saver("Touch", -6.0); Saver("Refresh", -1); return 0; });
        // Unblocked, a touch four back is still inside the five-minute setting.
        await OnMain(() => { Saver("Unblock"); Saver("Touch", -4.0); Saver("Refresh", -1); return 0; });
        // Covers both steps above: neither opened the screensaver.
        Assert.False(lOpen());
        // A touch six back is past five, so the refresh opens it.
        await OnMain(() => { Saver("Touch", -6.0); Saver("Refresh", -1); return 0; });
        await Until(lOpen);
        // The screensaver is popped so later tests start with their own page on top.
        await OnMain(() => Application.Current.MainPage.Navigation.PopAsync());
    }

    [Fact]
    public async Task APingIsAnsweredWithAPongAndTheContactIsOnlineUntilItSignsOff()
    {
        // Taken before SignIn changes the device's owner to the patient, so pushes to the
        // caregiver stay visible.
        var lJan = await Pushes(_Carer);
        SignIn(_Patient);
        // The caregiver is added as a contact on the patient's device, and the responders answer
        // for contacts.
        ModelData.AddContact(_Carer);
        var lResponders = RxNotificationHub._Responders;
        // Activated here and deactivated in finally, as the responders are shared by every test.
        lResponders.ActivateResponder();
        try
        {
            Push(_Carer, "ping");
            // A ping from the caregiver is answered with a pong to the caregiver's devices.
            await Until(() => lJan().Contains("cmd=pong"));
            Push(_Carer, "chat");
            // After a chat push the caregiver counts as online, with one badge.
            Assert.True(lResponders.IsOnline(_Carer.UniqueId));
            Assert.Equal(1, lResponders.GetBadgeCount(_Carer.UniqueId));
            Push(_Carer, "signoff");
            // A signoff push marks the caregiver offline.
            Assert.False(lResponders.IsOnline(_Carer.UniqueId));
        }
        finally
        {
            lResponders.DeactivateResponder();
        }
    }

    [Fact]
    public async Task AnAgendaRefreshPushReloadsThePatientsAgendaOnThePhone()
    {
        // The appointment is saved while signed in as the patient, then the device switches to the
        // caregiver.
        SignIn(_Patient);
        var lStart = DateTime.Now.AddHours(1);
        Assert.True(await new ModelAppointment(TAgendaType.Medicijnen, "Pillen", lStart, lStart.AddMinutes(30)).SaveToDatabase(false));
        SignIn(_Carer);
        // The list starts empty, so the appointment can only arrive through the refresh push.
        AgendaService.Instance.AgendaList.Clear();
        var lPage = await OnMain(() => new MobileMainPage());
        try
        {
            // The push from the patient names the agenda type and the patient's UniqueId.
            Push(_Patient, "userrefresh;type=agenda;userid=" + _Patient.UniqueId);
            await Until(() => AgendaService.Instance.AgendaList.Any(a => a.Title == "Pillen"));
        }
        finally
        {
            // OnExit runs in finally, so the page does not go on into later tests.
            lPage.OnExit();
        }
    }

    [Fact]
    public async Task ALowBatteryOnThePatientsTabletWarnsHerCaregivers()
    {
        // Pushes watches the UniqueId "mz" plus the patient's UniqueId, the target the warning to
        // her caregivers is expected to reach.
        var lCarers = await Pushes(new User { UniqueId = "mz" + _Patient.UniqueId });
        SignIn(_Patient);
        // The device's Battery is cast to AndroidBattery so Level and Charging can be set.
        var lBattery = (XLabs.Platform.Device.AndroidDevice.AndroidBattery)XLabs.Ioc.Resolver.Resolve<XLabs.Platform.Device.IDevice>().Battery;
        async Task Check(int pLevel, bool pCharging)
        {
            (lBattery.Level, lBattery.Charging) = (pLevel, pCharging);
            await OnMain(() => { RxConnectivityChangePage.CheckBattery(); return 0; }); // as the minute timer does
        }
        try
        {
            await Check(30, false);
            await Until(() => lCarers().Contains("cmd=bwarning"));
            await Check(30, false); // still as low at the next check: no new warning
            await Check(100, true); // charged
            await Check(35, false); // low again: a new warning
            await Until(() => lCarers().Contains("level=35"));
            // Worked: two warnings put "cmd=bwarning" twice in the text, Split gives three pieces,
            // and three minus one is 2.
            Assert.Equal(2, lCarers().Split("cmd=bwarning").Length - 1);
        }
        finally
        {
            (lBattery.Level, lBattery.Charging) = (100, true);
        }
    }

    [Fact]
    public async Task OnResumeTheUserIsReloadedAndThePatientPinged()
    {
        // Taken before the resume, so the ping to the patient's devices can be seen.
        var lEls = await Pushes(_Patient);
        await OnMain(() => Show(new MijnDagPage()));
        // The caregiver's row is read from the server, renamed and written back, so the app can
        // only see the change by reloading.
        var lRow = (await Rows<User>()).Single(u => u.Id == _Carer.Id);
        lRow.Firstname = "Johan"; // changed on another device
        await new MobileServiceClient(Preferences.AzureMobileServicesUrl).GetTable<User>().UpdateAsync(lRow);
        // The tablet's user leaves the app and comes back, as the host's "pause" and "resume" do.
        Task PauseAndResume() => OnMain(() => { AndroidHost.Program.Step(Dementia.Droid.MainActivity.instance, "OnPause"); AndroidHost.Program.Step(Dementia.Droid.MainActivity.instance, "OnResume"); return 0; });
        await PauseAndResume();
        await Until(() => AccountService.Instance.User.Firstname == "Johan");
        await Until(() => lEls().Contains("cmd=ping"));
        // Offline, the synchronize dialog after the wait for the network goes away again.
        using (var lPrinted = new Printed())
            try
            {
                // Connectivity is switched off so the resume meets no network.
                Plugin.Connectivity.CrossConnectivity.SetConnected(false);
                await PauseAndResume();
                await Task.Delay(10000); // the wait for the network
                // The two dialog lines must appear together: the synchronize dialog shown, then
                // hidden.
                await Until(() => lPrinted.Shows("[dialog] loading: " + Strings.Synchronize + Environment.NewLine + "[dialog] loading: hidden"));
            }
            finally
            {
                // Restored in finally so later tests run online.
                Plugin.Connectivity.CrossConnectivity.SetConnected(true);
            }
    }
}
