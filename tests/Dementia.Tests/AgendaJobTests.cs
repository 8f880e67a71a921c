using Dementia;
using Xamarin.Forms;
using Xunit;

// The agenda jobs (D17-D20) in the started app against the server stand-in.
[Collection("ServiceUrl")]
public class AgendaJobTests : IAsyncLifetime
{
    Microsoft.AspNetCore.Builder.WebApplication _Server;
    string _OldUrl;
    User _Patient;

    public async Task InitializeAsync()
    {
        var (server, url) = await Backend.Server.StartAsync("http://127.0.0.1:0", Path.Combine(Path.GetTempPath(), "backend-" + Guid.NewGuid()));
        _Server = server;
        _OldUrl = Environment.GetEnvironmentVariable("DEMENTIA_SERVICE_URL");
        Environment.SetEnvironmentVariable("DEMENTIA_SERVICE_URL", url);
        await VideoCallTests.StartApp();
        _Patient = new User { Id = Guid.NewGuid().ToString(), Role = "PATIENT", Firstname = "Els" };
        _Patient.AddUniqueId();
        await new Microsoft.WindowsAzure.MobileServices.MobileServiceClient(url).GetTable<User>().InsertAsync(_Patient);
        AccountService.Instance.User = _Patient;
        AccountService.Instance._IsSignedIn = true;
        AgendaService.Instance.AgendaList.Clear();
    }

    public async Task DisposeAsync()
    {
        AccountService.Instance._IsSignedIn = false;
        AgendaService.Instance.AgendaList.Clear();
        Environment.SetEnvironmentVariable("DEMENTIA_SERVICE_URL", _OldUrl);
        await _Server.StopAsync();
    }

    static Task<T> OnMain<T>(Func<T> pDo)
    {
        var lDone = new TaskCompletionSource<T>();
        Device.BeginInvokeOnMainThread(() => { try { lDone.SetResult(pDo()); } catch (Exception e) { lDone.SetException(e); } });
        return lDone.Task.WaitAsync(TimeSpan.FromSeconds(20));
    }

    static IEnumerable<Element> All(Element pRoot) =>
        new[] { pRoot }.Concat(((IElementController)pRoot).LogicalChildren.SelectMany(All));

    static bool Shows(Element pRoot, string pText) =>
        All(pRoot).Any(e => (e as Label)?.Text?.Contains(pText) == true);

    [Fact]
    public async Task TabletShowsTheDayAndTheWeekWithTheirAppointments()
    {
        var lStart = DateTime.Now.AddMinutes(1);
        Assert.True(await new ModelAppointment(TAgendaType.Medicijnen, "Pillen", lStart, lStart.AddMinutes(30)).SaveToDatabase(false));
        AgendaService.Instance.AgendaList.Clear();
        await AgendaService.Instance.RefreshList();

        var lPage = await OnMain(() => { var p = new MijnDagPage(); ((IPageController)p).SendAppearing(); return p; });
        await VideoCallTests.Until(() => OnMain(() => All(lPage).OfType<RxDagCarousel>().Single().IsVisible && Shows(All(lPage).OfType<RxDagCarousel>().Single(), "Pillen")).Result);
        var lWeekTab = await OnMain(() => All(lPage).OfType<RxToggleImage>().Single(t => Shows(t, Strings.MijnWeek)));
        await OnMain(() => { lWeekTab.Command.Execute(lWeekTab.CommandParameter); return 0; });
        await VideoCallTests.Until(() => OnMain(() => All(lPage).OfType<RxWeekCarousel>().Single().IsVisible && Shows(All(lPage).OfType<RxWeekCarousel>().Single(), "Pillen")).Result);
    }

    [Fact]
    public async Task PhoneAgendaShowsTheDayWithItsConfirmation()
    {
        var lStart = DateTime.Now.AddMinutes(1);
        var lAppointment = new ModelAppointment(TAgendaType.Medicijnen, "Pillen", lStart, lStart.AddMinutes(30));
        Assert.True(await lAppointment.SaveToDatabase(false));
        await AppointmentlogService.Instance.Create(new Appointmentlog { AppointmentId = lAppointment.TemplateId, UserId = _Patient.Id, Date = lStart, DateConfirm = DateTime.Now });
        AgendaService.Instance.AgendaList.Clear();
        await AgendaService.Instance.RefreshList();
        await AppointmentlogService.Instance.RefreshList();

        var lPage = await OnMain(() => { var p = new MobileMainPage(); ((IPageController)p).SendAppearing(); return p.Children[0]; });
        var lRows = await OnMain(() => ((IEnumerable<AgendaGroup>)All(lPage).OfType<ListView>().Single().ItemsSource).Single(g => g._Today == DateTime.Now.Date).ToList());
        Assert.True(lRows.Single(r => r.Appointment?.Title == "Pillen").IsConfirmed);
    }

    [Fact]
    public async Task AlarmComesWithTheMinuteCheckAndItsConfirmationReachesTheServer()
    {
        var lStart = DateTime.Now.AddMinutes(2);
        var lAppointment = new ModelAppointment(TAgendaType.Medicijnen, "Pillen", lStart, lStart.AddMinutes(30)) { AlarmEnabled = true, AlarmTime = 0 };
        Assert.True(await lAppointment.SaveToDatabase(false));
        RxAlarmPage._AlarmActive = true;
        RxAlarmPage._LastRefresh = DateTime.Now.AddDays(-1);
        await OnMain(() => { RxAlarmPage.RefreshList(); return 0; });
        RxAlarmPage lAlarm = null;
        await VideoCallTests.Until(() => (lAlarm = OnMain(() => Application.Current.MainPage.Navigation.NavigationStack.OfType<RxAlarmPage>().LastOrDefault()).Result) != null);
        await OnMain(() => { ((IButtonController)All(All(lAlarm).OfType<AlarmAgendaView>().Single()).OfType<Button>().First()).SendClicked(); return 0; });
        var lClient = new Microsoft.WindowsAzure.MobileServices.MobileServiceClient(Preferences.AzureMobileServicesUrl);
        await VideoCallTests.Until(() => lClient.GetTable<Appointmentlog>().ToListAsync().Result.Any(l => l.AppointmentId == lAppointment.TemplateId && l.DateConfirm.Date == DateTime.Today));
    }
}
