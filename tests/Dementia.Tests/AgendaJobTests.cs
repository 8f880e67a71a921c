using Dementia;
using Xamarin.Forms;
using Xunit;

// The agenda jobs (D17-D20) in the started app against the server stand-in.
[Collection("ServiceUrl")]
public class AgendaJobTests : JobTest
{
    User _Patient;

    public override async Task InitializeAsync()
    {
        await base.InitializeAsync();
        _Patient = new User { Id = Guid.NewGuid().ToString(), Role = "PATIENT", Firstname = "Els" };
        _Patient.AddUniqueId();
        await new Microsoft.WindowsAzure.MobileServices.MobileServiceClient(Preferences.AzureMobileServicesUrl).GetTable<User>().InsertAsync(_Patient);
        AccountService.Instance.User = _Patient;
        AccountService.Instance._IsSignedIn = true;
        AgendaService.Instance.AgendaList.Clear();
    }

    public override Task DisposeAsync()
    {
        AgendaService.Instance.AgendaList.Clear();
        return base.DisposeAsync();
    }

    [Fact]
    public async Task TabletShowsTheDayAndTheWeekWithTheirAppointments()
    {
        var lStart = DateTime.Now.AddMinutes(1);
        Assert.True(await new ModelAppointment(TAgendaType.Medicijnen, "Pillen", lStart, lStart.AddMinutes(30)).SaveToDatabase(false));
        AgendaService.Instance.AgendaList.Clear();
        await AgendaService.Instance.RefreshList();

        var lPage = await OnMain(() => { var p = new MijnDagPage(); ((IPageController)p).SendAppearing(); return p; });
        await Until(() => OnMain(() => All(lPage).OfType<RxDagCarousel>().Single().IsVisible && Shows(All(lPage).OfType<RxDagCarousel>().Single(), "Pillen")).Result);
        var lWeekTab = await OnMain(() => All(lPage).OfType<RxToggleImage>().Single(t => Shows(t, Strings.MijnWeek)));
        await OnMain(() => { lWeekTab.Command.Execute(lWeekTab.CommandParameter); return 0; });
        await Until(() => OnMain(() => All(lPage).OfType<RxWeekCarousel>().Single().IsVisible && Shows(All(lPage).OfType<RxWeekCarousel>().Single(), "Pillen")).Result);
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
        await Until(() => (lAlarm = OnMain(() => Application.Current.MainPage.Navigation.NavigationStack.OfType<RxAlarmPage>().LastOrDefault()).Result) != null);
        await OnMain(() => { ((IButtonController)All(All(lAlarm).OfType<AlarmAgendaView>().Single()).OfType<Button>().First()).SendClicked(); return 0; });
        var lClient = new Microsoft.WindowsAzure.MobileServices.MobileServiceClient(Preferences.AzureMobileServicesUrl);
        await Until(() => lClient.GetTable<Appointmentlog>().ToListAsync().Result.Any(l => l.AppointmentId == lAppointment.TemplateId && l.DateConfirm.Date == DateTime.Today));
    }
}
