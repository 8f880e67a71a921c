/*
 * Drives the agenda screens of the running app end to end. Each test saves appointments with
 * ModelAppointment.SaveToDatabase, empties and reloads AgendaService's list, then builds pages and
 * works their controls inside OnMain. It then awaits Until on what the page shows or on the rows
 * the server holds. InitializeAsync inserts a fresh patient on the server and signs it in on
 * AccountService before each test, and both it and DisposeAsync empty the shared AgendaList so one
 * test's appointments do not carry into the next. Pages the test cannot name at compile time are
 * built by type name through New, and their private parts are read through Field.
 */
using Dementia;
using Xamarin.Forms;
using Xunit;

// The agenda jobs in the started app against the server stand-in.
[Collection("ServiceUrl")]
public class AgendaJobTests : JobTest
{
    public override async Task InitializeAsync()
    {
        // The base set-up runs first, so the patient is attached to AccountService only after it
        // has done its work.
        await base.InitializeAsync();
        // A new GUID id for every test keeps this patient's rows apart from rows earlier tests
        // left on the same server. ProfileImage comes from CalculateUrl given null.
        _Patient = new User { Id = Guid.NewGuid().ToString(), Role = "PATIENT", Firstname = "Els", ProfileImage = GravatarService.CalculateUrl(null) };
        // AddUniqueId runs before the insert, so the row stored on the server already carries the
        // unique id.
        _Patient.AddUniqueId();
        // The row is inserted straight through a MobileServiceClient on the configured URL, not
        // through the app's services.
        await new Microsoft.WindowsAzure.MobileServices.MobileServiceClient(Preferences.AzureMobileServicesUrl).GetTable<User>().InsertAsync(_Patient);
        // The app reads the signed-in user from this singleton, so the agenda saves and pages
        // below act for this patient.
        AccountService.Instance.User = _Patient;
        AccountService.Instance._IsSignedIn = true;
        // AgendaList is a shared singleton list, so it is emptied before each test reloads it.
        AgendaService.Instance.AgendaList.Clear();
    }

    public override Task DisposeAsync()
    {
        // The list is emptied on teardown as well, because AgendaService.Instance outlives each
        // test.
        AgendaService.Instance.AgendaList.Clear();
        return base.DisposeAsync();
    }

    [Fact]
    public async Task TabletShowsTheDayAndTheWeekWithTheirAppointments()
    {
        // One minute ahead keeps the appointment in the future for today. Run at 23:59:30, it
        // would fall on tomorrow instead.
        var lStart = DateTime.Now.AddMinutes(1);
        // The save result is asserted, so a failed save stops the test here rather than at a later
        // wait.
        Assert.True(await new ModelAppointment(TAgendaType.Medicijnen, "Pillen", lStart, lStart.AddMinutes(30)).SaveToDatabase(false));
        // The list is emptied and then reloaded, so the page gets the appointment back from the
        // server rather than from memory.
        AgendaService.Instance.AgendaList.Clear();
        await AgendaService.Instance.RefreshList();

        // Xamarin.Forms elements are built and read on the main thread, hence OnMain.
        var lPage = await OnMain(() => Show(new MijnDagPage()));
        // The condition is synchronous, so .Result is taken inside the lambda. It holds once the
        // day carousel is visible and shows the title.
        await Until(() => OnMain(() => All(lPage).OfType<RxDagCarousel>().Single().IsVisible && Shows(All(lPage).OfType<RxDagCarousel>().Single(), "Pillen")).Result);
        // The week tab is the only toggle image showing Strings.MijnWeek. Single throws if none or
        // several match.
        var lWeekTab = await OnMain(() => All(lPage).OfType<RxToggleImage>().Single(t => Shows(t, Strings.MijnWeek)));
        // Running the tab's command with its own parameter does what a tap does. The 0 only gives
        // OnMain a value to return.
        await OnMain(() => { lWeekTab.Command.Execute(lWeekTab.CommandParameter); return 0; });
        await Until(() => OnMain(() => All(lPage).OfType<RxWeekCarousel>().Single().IsVisible && Shows(All(lPage).OfType<RxWeekCarousel>().Single(), "Pillen")).Result);
        // The days are named in the device's language.
        Assert.True(Shows(All(lPage).OfType<RxWeekCarousel>().Single(), DateTime.Today.ToString("dddd", new System.Globalization.CultureInfo("nl-NL"))));
    }

    [Fact]
    public async Task TabletDayShowsTheRepeatMarkOnlyOnTheRepeatedAppointment()
    {
        // The three starts lie one minute apart: Koffie at +1, Kapper at +2 and Pillen at +3
        // minutes from now.
        var lStart = DateTime.Now.AddMinutes(1);
        // The day's first appointment takes the large view; the one-time and the daily one after it the tiles.
        Assert.True(await new ModelAppointment(TAgendaType.Anders, "Koffie", lStart, lStart.AddMinutes(30)).SaveToDatabase(false));
        Assert.True(await new ModelAppointment(TAgendaType.Anders, "Kapper", lStart.AddMinutes(1), lStart.AddMinutes(30)).SaveToDatabase(false));
        // Dagelijks_herhalen with an ExpireDate five days ahead makes Pillen a series. It is the
        // only repeated one of the three.
        Assert.True(await new ModelAppointment(TAgendaType.Medicijnen, "Pillen", lStart.AddMinutes(2), lStart.AddMinutes(30)) { RepeatType = TRepeatType.Dagelijks_herhalen, ExpireDate = DateTime.Today.AddDays(5) }.SaveToDatabase(false));
        AgendaService.Instance.AgendaList.Clear();
        await AgendaService.Instance.RefreshList();

        var lPage = await OnMain(() => Show(new MijnDagPage()));
        // The single day carousel is fetched once and reused in the checks below.
        var lDay = await OnMain(() => All(lPage).OfType<RxDagCarousel>().Single());
        await Until(() => OnMain(() => lDay.IsVisible && Shows(lDay, "Pillen") && Shows(lDay, "Kapper")).Result);
        // The tiles by whether they show the mark ↻.
        var lMarked = await OnMain(() => All(lDay).OfType<MijnDagAgendaView>().ToLookup(t => Field<ContentView>(t, "mRepeat").IsVisible, t => t.Appointment.Title));
        // Distinct folds titles that the carousel holds more than once. The exact arrays also show
        // that Koffie has no tile.
        Assert.Equal(new[] { "Pillen" }, lMarked[true].Distinct());
        Assert.Equal(new[] { "Kapper" }, lMarked[false].Distinct());
    }

    [Fact]
    public async Task PhoneAgendaShowsTheDayWithItsConfirmation()
    {
        var lStart = DateTime.Now.AddMinutes(1);
        var lAppointment = new ModelAppointment(TAgendaType.Medicijnen, "Pillen", lStart, lStart.AddMinutes(30));
        Assert.True(await lAppointment.SaveToDatabase(false));
        // The log row points at the appointment through TemplateId and carries a DateConfirm, so
        // today's occurrence is confirmed before the page loads.
        await AppointmentlogService.Instance.Create(new Appointmentlog { AppointmentId = lAppointment.TemplateId, UserId = _Patient.Id, Date = lStart, DateConfirm = DateTime.Now });
        AgendaService.Instance.AgendaList.Clear();
        await AgendaService.Instance.RefreshList();
        // Both lists are reloaded, because the page joins appointments with their logs.
        await AppointmentlogService.Instance.RefreshList();

        // The page is never shown. SendAppearing through IPageController runs its appearing step,
        // and the first child page is the agenda.
        var lPage = await OnMain(() => { var p = new MobileMainPage(); ((IPageController)p).SendAppearing(); return p.Children[0]; });
        // ItemsSource holds one AgendaGroup per day. The group whose _Today is today's date
        // supplies the rows.
        var lRows = await OnMain(() => ((IEnumerable<AgendaGroup>)All(lPage).OfType<ListView>().Single().ItemsSource).Single(g => g._Today == DateTime.Now.Date).ToList());
        // The ?. skips rows that carry no appointment.
        Assert.True(lRows.Single(r => r.Appointment?.Title == "Pillen").IsConfirmed);
    }

    [Fact]
    public async Task AlarmComesWithTheMinuteCheckAndItsConfirmationReachesTheServer()
    {
        var lStart = DateTime.Now.AddMinutes(2);
        // The alarm is enabled with AlarmTime 0, on an appointment that starts two minutes from
        // now.
        var lAppointment = new ModelAppointment(TAgendaType.Medicijnen, "Pillen", lStart, lStart.AddMinutes(30)) { AlarmEnabled = true, AlarmTime = 0 };
        Assert.True(await lAppointment.SaveToDatabase(false));
        // The statics are set before RefreshList runs, with _LastRefresh pushed a day into the
        // past.
        RxAlarmPage._AlarmActive = true;
        RxAlarmPage._LastRefresh = DateTime.Now.AddDays(-1);
        await OnMain(() => { RxAlarmPage.RefreshList(); return 0; });
        RxAlarmPage lAlarm = null;
        // The assignment inside the condition keeps the last alarm page found on the navigation
        // stack for the steps that follow.
        await Until(() => (lAlarm = OnMain(() => Application.Current.MainPage.Navigation.NavigationStack.OfType<RxAlarmPage>().LastOrDefault()).Result) != null);
        await OnMain(() => { RxAlarmPage.CheckAlarm(); return 0; }); // the next minute's check comes while it shows
        // Exactly one alarm page after the extra check means the alarm already showing was not
        // pushed again.
        Assert.Single(await OnMain(() => Application.Current.MainPage.Navigation.NavigationStack.OfType<RxAlarmPage>().ToList()));
        // The first Button inside the page's AlarmAgendaView is clicked through IButtonController,
        // as a tap would do.
        await OnMain(() => { ((IButtonController)All(All(lAlarm).OfType<AlarmAgendaView>().Single()).OfType<Button>().First()).SendClicked(); return 0; });
        var lClient = new Microsoft.WindowsAzure.MobileServices.MobileServiceClient(Preferences.AzureMobileServicesUrl);
        // A separate client reads every log row. Confirmation is proven by a row for this
        // TemplateId whose DateConfirm falls today.
        await Until(() => lClient.GetTable<Appointmentlog>().ToListAsync().Result.Any(l => l.AppointmentId == lAppointment.TemplateId && l.DateConfirm.Date == DateTime.Today));
    }

    [Fact]
    public async Task AnAlarmShownOverAnotherLeavesItWholeAndTheNextAlarmStillComes()
    {
        // Three alarms start at two, three and four minutes ahead, in the order Pillen, Koffie,
        // Thee, and all end thirty minutes from now.
        foreach (var (lTitle, lMinutes) in new[] { ("Pillen", 2), ("Koffie", 3), ("Thee", 4) })
            Assert.True(await new ModelAppointment(TAgendaType.Anders, lTitle, DateTime.Now.AddMinutes(lMinutes), DateTime.Now.AddMinutes(30)) { AlarmEnabled = true, AlarmTime = 0 }.SaveToDatabase(false));
        (RxAlarmPage._AlarmActive, RxAlarmPage._LastRefresh) = (true, DateTime.Now.AddDays(-1));
        // lTop gives the top page of the navigation stack when it is an alarm page, and null
        // otherwise.
        Func<RxAlarmPage> lTop = () => OnMain(() => Application.Current.MainPage.Navigation.NavigationStack.LastOrDefault() as RxAlarmPage).Result;
        // The app's own minute check may bring the next alarm at any step too, so the top page is
        // confirmed, and its appointment noted, until the one under it shows.
        var lConfirmed = new List<string>();
        // ConfirmTop records the top alarm's title from its private _Appointment, clicks its
        // confirm button and waits until another page is on top.
        async Task ConfirmTop()
        {
            var lPage = lTop();
            lConfirmed.Add(Field<ModelAppointment>(lPage, "_Appointment").Title);
            await OnMain(() => { ((IButtonController)All(All(lPage).OfType<AlarmAgendaView>().Single()).OfType<Button>().First()).SendClicked(); return 0; });
            await Until(() => lTop() != lPage);
        }
        await OnMain(() => { RxAlarmPage.RefreshList(); return 0; });
        await Until(() => lTop() != null);
        // Pillen is the first alarm to show and is kept, so the test can tell when it is back on
        // top.
        var lPillen = lTop();
        await OnMain(() => { RxAlarmPage.CheckAlarm(); return 0; }); // the next minute's check brings Koffie's alarm over it
        await Until(() => lTop() != lPillen);
        // Alarms stacked over Pillen are confirmed one at a time until Pillen is on top again.
        // With the app's own checks running, Thee may be among them.
        while (lTop() != lPillen)
            await ConfirmTop();
        // Pillen, buried under the others the whole time, must still show its title.
        Assert.True(await OnMain(() => Shows(lPillen, "Pillen")));
        // If Thee has not come yet, one more check brings it over Pillen, and it is confirmed
        // first.
        if (!lConfirmed.Contains("Thee"))
        {
            await OnMain(() => { RxAlarmPage.CheckAlarm(); return 0; });
            await Until(() => lTop() != lPillen);
            await ConfirmTop();
        }
        // Pillen, now on top, is confirmed last.
        await ConfirmTop();
        // The order of confirmation depends on when the app's own checks fire, so the titles are
        // sorted. Each of the three must appear exactly once.
        Assert.Equal(new[] { "Koffie", "Pillen", "Thee" }, lConfirmed.OrderBy(t => t));
        Assert.Null(lTop());
    }

    // The user taps the start day's picker, and picks pDay in its dialog.
    static RxLabelDatePicker PickStart(Page pPage, string pView, DateTime pDay)
    {
        // The view is found by runtime type name among all of the page's elements, and its private
        // mStartDate is read. First throws when no such view exists.
        var lStart = Field<RxLabelDatePicker>(All(pPage).First(e => e.GetType().Name == pView), "mStartDate");
        // Focus, a new Date and Unfocus follow the open, pick and close of the picker's dialog.
        lStart.DatePicker.Focus();
        lStart.DatePicker.Date = pDay;
        lStart.DatePicker.Unfocus();
        return lStart;
    }

    // Opens the phone's appointment page on pDay for pAppointment (null: a new one), gives it pTitle (and pMoveTo as start day) and taps pButton.
    static Task OnPhonePage(DateTime pDay, ModelAppointment pAppointment, string pTitle, string pButton, DateTime? pMoveTo = null) => OnMain(async () =>
    {
        // New builds the named page from pDay and pAppointment. The await stays inside the
        // main-thread lambda.
        var lPage = await Show(New("MobileAddAgendaPage", pDay, pAppointment));
        if (pMoveTo != null)
            PickStart(lPage, "MobileAppointmentDate", pMoveTo.Value);
        if (pTitle != null)
            Field<RxLabelEntry>(All(lPage).First(e => e.GetType().Name == "MobileAppointmentTitleDescription"), "mTitle").ValueText = pTitle;
        // The button is found by its text, and its command runs with a null parameter.
        Button(lPage, pButton).Command.Execute(null);
        return 0;
    });

    /// <summary>
    /// Day lists the titles ModelData gives for pDay, read on the main thread.
    /// </summary>
    static Task<List<string>> Day(DateTime pDay) => OnMain(() => ModelData.GetAppointments(pDay).Select(a => a.Title).ToList());

    [Fact]
    public async Task PhoneAddsEditsAndDeletesAppointmentsAndOneDayOfASeries()
    {
        // The user answers yes to each question (delete? only this day?).
        Acr.UserDialogs.UserDialogs.Answers.Enqueue(true);
        // One answer is queued per question, and they are used in the order asked.
        Acr.UserDialogs.UserDialogs.Answers.Enqueue(true);
        var lDay = DateTime.Today.AddDays(1);
        await OnPhonePage(lDay, null, "Kapper", Strings.Save);
        await Until(() => Rows<Appointment>().Result.SingleOrDefault()?.Title == "Kapper");
        // Tomorrow's only appointment is reopened, retitled, and moved a day further on through
        // its start-day picker.
        await OnPhonePage(lDay, OnMain(() => ModelData.GetAppointments(lDay).Single()).Result, "Tandarts", Strings.Save, lDay.AddDays(1));
        // The move keeps the length: the start lands on the new day and the end stays one hour
        // after the start.
        await Until(() => Rows<Appointment>().Result.Single() is { Title: "Tandarts" } a && a.TimeStart.Date == lDay.AddDays(1) && a.TimeEnd == a.TimeStart.AddHours(1));
        // Deleting takes the first queued yes.
        await OnPhonePage(lDay, OnMain(() => ModelData.GetAppointments(lDay.AddDays(1)).Single()).Result, null, Strings.DELETE);
        await Until(() => Rows<Appointment>().Result.Count == 0);

        // A daily series at 23:00 for half an hour, from today until five days ahead.
        var lSeries = new ModelAppointment(TAgendaType.Medicijnen, "Pillen", DateTime.Today.AddHours(23), DateTime.Today.AddHours(23.5)) { RepeatType = TRepeatType.Dagelijks_herhalen, ExpireDate = DateTime.Today.AddDays(5) };
        Assert.True(await lSeries.SaveToDatabase(false));
        // Deleting tomorrow's occurrence takes the second yes, for this day only.
        await OnPhonePage(lDay, OnMain(() => ModelData.GetAppointments(lDay).Single()).Result, null, Strings.DELETE);
        // Two rows after the deletion show that it left the series itself in place.
        await Until(() => Rows<Appointment>().Result.Count == 2);
        AgendaService.Instance.AgendaList.Clear();
        await AgendaService.Instance.RefreshList();
        // Counts for today and the next six days. Today has 1, tomorrow 0 (the deleted day), days
        // two to five 1 each, and day six 0, since it lies past ExpireDate.
        Assert.Equal(new[] { 1, 0, 1, 1, 1, 1, 0 }, Enumerable.Range(0, 7).Select(i => Day(DateTime.Today.AddDays(i)).Result.Count));

        // A weekly series opened on its first day and saved keeps its last day.
        var lWeekly = new ModelAppointment(TAgendaType.Anders, "Koor", lDay.AddHours(20), lDay.AddHours(21)) { RepeatType = TRepeatType.Wekelijks_herhalen, ExpireDate = lDay.AddDays(21) };
        // The weekly series runs from tomorrow at 20:00 until three weeks later.
        Assert.True(await lWeekly.SaveToDatabase(false));
        await OnPhonePage(lDay, OnMain(() => ModelData.GetAppointments(lDay).Single()).Result, null, Strings.Save);
        // The saved row is found by its TemplateId matching the series' ID.
        await Until(() => Rows<Appointment>().Result.Any(a => a.TemplateId == lWeekly.ID));
        Assert.Equal(lDay.AddDays(21), Rows<Appointment>().Result.Single(a => a.TemplateId == lWeekly.ID).ExpireDate.Date);
    }

    [Fact]
    public async Task PhoneMarksAPastStartDayPickedForANewAppointment()
    {
        // A new appointment page is opened on today, and yesterday is then picked as the start
        // day.
        var lStart = await OnMain(async () => PickStart(await Show(New("MobileAddAgendaPage", DateTime.Today, null)), "MobileAppointmentDate", DateTime.Today.AddDays(-1)));
        // Blue is the colour the picker's text must take for a past day.
        Assert.Equal(Color.Blue, lStart.TextColor);
    }

    [Fact]
    public async Task TabletAddsAnAppointmentInTwoStepsAndDeletesIt()
    {
        var lDay = DateTime.Today.AddDays(1);
        await OnMain(async () =>
        {
            var lPage = await Show(New("AddAgendaPage", DateTime.Today)); // "+" on today's day view, then tomorrow as start day
            PickStart(lPage, "AppointmentDate", lDay);
            // NEXT moves to the second step, where the title entry lives.
            Button(lPage, Strings.NEXT).Command.Execute(null);
            Field<RxLabelEntry>(All(lPage).First(e => e.GetType().Name == "AppointmentTitleDescription"), "mTitle").ValueText = "Kapper";
            Button(lPage, Strings.Save).Command.Execute(null);
            return 0;
        });
        // A new appointment lasts one hour from its start on the picked day.
        await Until(() => Rows<Appointment>().Result.SingleOrDefault() is { Title: "Kapper" } a && a.TimeStart.Date == lDay && a.TimeEnd == a.TimeStart.AddHours(1));

        // Opened again, as a tap in the week does; delete asks, and yes deletes it.
        Acr.UserDialogs.UserDialogs.Answers.Enqueue(true);
        // The yes queued just before answers the delete question.
        await OnMain(async () => { Button(await OnTabletPage(lDay), Strings.DELETE).Command.Execute(null); return 0; });
        await Until(() => Rows<Appointment>().Result.Count == 0);

        // A weekly series opened so, made all day and then started at 10:00, keeps its last day and ends at 23:59 that day.
        var lWeekly = new ModelAppointment(TAgendaType.Anders, "Koor", lDay.AddHours(20), lDay.AddHours(21)) { RepeatType = TRepeatType.Wekelijks_herhalen, ExpireDate = lDay.AddDays(60) };
        Assert.True(await lWeekly.SaveToDatabase(false));
        // The whole-day toggle is found by its Text, and its command runs before the start time
        // changes.
        var lEdit = await OnMain(async () => { var p = await OnTabletPage(lDay); All(p).OfType<RxToggleImage>().Single(t => t.Text == Strings.AppointmentWholeday).Command.Execute(null); return p; });
        await OnMain(() =>
        {
            // The start-time picker sits inside AppointmentTime's private mStartTime.
            var lStart = Field<RxLabelTimePicker>(All(lEdit).First(e => e.GetType().Name == "AppointmentTime"), "mStartTime").Picker;
            lStart.Focus();
            lStart.Time = new TimeSpan(10, 0, 0);
            lStart.Unfocus();
            // NEXT has to come before Save, because Save is on the second step.
            Button(lEdit, Strings.NEXT).Command.Execute(null);
            Button(lEdit, Strings.Save).Command.Execute(null);
            return 0;
        });
        await Until(() => Rows<Appointment>().Result.Any(a => a.TemplateId == lWeekly.ID));
        var lSaved = Rows<Appointment>().Result.Single(a => a.TemplateId == lWeekly.ID);
        Assert.Equal(lDay.AddDays(60), lSaved.ExpireDate.Date);
        // 23:59 on lDay, the series' first day: lDay plus 23 hours and 59 minutes, whatever the
        // 10:00 start.
        Assert.Equal(lDay.AddHours(23).AddMinutes(59), lSaved.TimeEnd);
    }

    // Opens the tablet's appointment page on pDay's appointment, as a tap in the week does (call on the main thread).
    static Task<Page> OnTabletPage(DateTime pDay)
    {
        // The page is built for pDay, given that day's single appointment through reflection, then
        // shown. Single throws if the day has no appointment or several.
        var lPage = New("AddAgendaPage", pDay);
        lPage.GetType().GetProperty("Appointment").SetValue(lPage, ModelData.GetAppointments(pDay).Single());
        return Show(lPage);
    }
}
