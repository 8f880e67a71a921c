/*
 * Tests the client models on their own and then against a backend started inside the test process.
 * The first class works from the current clock, the user that registration clones, the kiosk XML
 * in the test output and appointment expiry. The second class starts a backend on a local port
 * with a new temp data folder for each test, sets DEMENTIA_SERVICE_URL to the backend's url while
 * the test runs, and restores the earlier value afterwards. Its tests share the AccountService and
 * AgendaService singletons, so each test sets the signed-in user and clears the agenda list
 * itself. The "ServiceUrl" collection stops these tests from running at the same time as other
 * tests that change the same variable.
 */
using System.Xml.Serialization;
using Dementia;
using Newtonsoft.Json.Linq;
using Xunit;

// The models the jobs rest on: night mode of the patient's tablet (screensaver, alarms),
// the user that registration (A) sends, the agenda's repeat rules (D) and the kiosk catalogue.
public class ModelTests
{
    /// <summary>
    /// Returns the current time of day moved by pHours, wrapped into one day, so tests can build
    /// night windows around "now" whenever they run; it holds for shifts of less than 24 hours
    /// either way.
    /// </summary>
    static TimeSpan Around(int pHours)
    {
        var t = DateTime.Now.TimeOfDay + TimeSpan.FromHours(pHours);
        // C# % keeps the sign of the dividend, so a day is added first to lift negative shifts. At
        // 23:30 with +1, t is 24:30 and the modulo leaves 00:30; at 00:30 with -1, t is -00:30,
        // the added day makes 23:30, and the modulo keeps it.
        return TimeSpan.FromTicks((t.Ticks + TimeSpan.TicksPerDay) % TimeSpan.TicksPerDay);
    }

    [Fact]
    public void NightModeFollowsTheNightTimesAcrossMidnight()
    {
        // A window from an hour ago to an hour ahead always contains now, so night mode must be
        // on.
        var user = new User { SettingStartNightTime = Around(-1), SettingEndNightTime = Around(1) };
        Assert.True(user.IsNightModeActive());
        // Setting SettingNooitNightTime must switch night mode off even inside the window.
        user.SettingNooitNightTime = true;
        Assert.False(user.IsNightModeActive());
        // The window lies wholly ahead of now; near midnight it may wrap, as at 22:30 giving 23:30
        // to 00:30, and it still leaves now outside.
        user = new User { SettingStartNightTime = Around(1), SettingEndNightTime = Around(2) };
        Assert.False(user.IsNightModeActive());
        // Start after end: the night runs through midnight, so it holds all but that gap.
        user = new User { SettingStartNightTime = Around(-1), SettingEndNightTime = Around(-2) };
        // At 10:00 this is start 09:00 and end 08:00, so only 08:00 to 09:00 is day and 10:00
        // counts as night.
        Assert.True(user.IsNightModeActive());
    }

    [Fact]
    public void RegisterSendsACloneTaggedWithTheUsersChatId()
    {
        var user = new User { Firstname = "Els", Name = "de Boer", Role = "PATIENT", Avatar = "local.png" };
        // The id gets its tag before cloning; the asserts below expect the clone's UniqueId to be
        // derived from that same Id.
        user.AddUniqueId();
        var sent = user.CloneForSending();
        // The clone must be a separate object that keeps the same Id, so edits to the sent copy
        // never reach the local user.
        Assert.NotSame(user, sent);
        Assert.Equal(user.Id, sent.Id);
        // Push tags and chats address a user by the first 12 characters of the id without dashes.
        Assert.Equal(user.Id.Replace("-", "").Substring(0, 12).ToLower(), sent.UniqueId);
        Assert.True(sent.IsPatient);
        Assert.False(sent.IsMantelzorger);
        Assert.Equal("Els de Boer", sent.FullName);
        // The avatar set on the local user is not carried into the sent copy.
        Assert.Null(sent.Avatar);
        // Serialised with Json.NET, the role must appear under the lower-case key "role".
        Assert.Equal("PATIENT", (string)JObject.FromObject(sent)["role"]);
    }

    [Fact]
    public void KioskXmlOfTheServerGivesCategoriesWithTappableTiles()
    {
        KioskContainer kiosk;
        // kiosk.xml is read from a content folder next to the test binaries, so the file must be
        // copied to the output directory.
        using (var file = File.OpenRead(Path.Combine(AppContext.BaseDirectory, "content", "kiosk.xml")))
            kiosk = (KioskContainer)new XmlSerializer(typeof(KioskContainer)).Deserialize(file);
        // Categories keep the order they have in the file.
        Assert.Equal(new[] { "Nieuws", "Lezen" }, kiosk.CategoryList.Select(c => c.Name));
        var tiles = kiosk.GetTileList("Lezen");
        Assert.Equal("https://nl.wikipedia.org/", tiles[1].LinkURL);
        // An unknown category must give an empty list rather than null, because Assert.Empty would
        // fail on null.
        Assert.Empty(kiosk.GetTileList("Sport"));
        // A tap on the tile must reach the ShowMovie callback that RxKioskHTMLList registers.
        var frame = new RxHTMLFrame(null, 0, 0, 500, 200);
        // Init runs twice on purpose. The single match asserted below shows that a repeated Init
        // must not add the tile's callback to the frame's HTML a second time.
        tiles[1].Init(frame, 10, 10, 100, 100);
        tiles[1].Init(frame, 10, 10, 100, 100);
        Assert.Single(System.Text.RegularExpressions.Regex.Matches(frame.GetStr(), "Native\\('ShowMovie','https://nl.wikipedia.org/'\\)"));
    }

    [Fact]
    public void AnAppointmentIsExpiredOnceItsEndHasPassed()
    {
        var now = DateTime.Now;
        // It ended a minute ago, so it has expired even though it started only two hours back.
        Assert.True(new ModelAppointment(TAgendaType.Dokter, "", now.AddHours(-2), now.AddMinutes(-1)).IsExpired);
        var coming = new ModelAppointment(TAgendaType.Dokter, "", now.AddMinutes(-1), now.AddHours(1));
        // It started a minute ago but ends in an hour, so expiry goes by the end and not by the
        // start.
        Assert.False(coming.IsExpired);
        // A newly constructed appointment is not stored yet.
        Assert.False(coming.ExistsInDatabase);
        // For an appointment with no repeat, ExpireDate falls back to EndDate.
        Assert.Equal(coming.EndDate, coming.ExpireDate);
    }
}

// The agenda through the server: taking one day out of a series keeps its other days.
[Collection("ServiceUrl")]
public class AgendaModelTests : IAsyncLifetime
{
    Microsoft.AspNetCore.Builder.WebApplication _Server;
    /// <summary>
    /// Holds the variable's value from before the test, null when it was unset; setting it back to
    /// null removes the variable.
    /// </summary>
    string _OldUrl;

    public async Task InitializeAsync()
    {
        // Port 0 lets the operating system choose a free port, so the url returned, not the one
        // passed in, is what clients use. A new GUID folder per test keeps stored data from
        // passing between tests.
        var (server, url) = await Backend.Server.StartAsync("http://127.0.0.1:0", Path.Combine(Path.GetTempPath(), "backend-" + Guid.NewGuid()));
        _Server = server;
        _OldUrl = Environment.GetEnvironmentVariable("DEMENTIA_SERVICE_URL");
        Environment.SetEnvironmentVariable("DEMENTIA_SERVICE_URL", url);
    }

    public async Task DisposeAsync()
    {
        // The variable is restored before the backend stops, so no later test sees a url that no
        // longer answers.
        Environment.SetEnvironmentVariable("DEMENTIA_SERVICE_URL", _OldUrl);
        await _Server.StopAsync();
    }

    // Registration: the account and the tagged user are stored, then the new user signs in.
    [Fact]
    public async Task RegisteringSignsTheNewUserIn()
    {
        Xamarin.Forms.Forms.Init(new Android.App.Activity(), null);
        // Clearing the user first lets the asserts below show that Register itself signed the new
        // user in.
        AccountService.Instance.User = null;
        var user = new User { Firstname = "Els", Name = "de Boer", Role = "PATIENT", ProfileImage = GravatarService.CalculateUrl("els@example.nl") };
        // The account points at the user through UserId, which links the two stored records.
        var account = new Account { Username = "els@example.nl", Password = "geheim", Email = "els@example.nl", UserId = user.Id };
        Assert.True(await AccountService.Instance.Register(account, user));
        Assert.Equal(user.Id, AccountService.Instance.User.Id);
        Assert.Equal(user.UniqueId, AccountService.Instance.User.UniqueId);
        // A changed setting is kept on the server (the settings pages).
        AccountService.Instance.User.SettingStartNightTime = new TimeSpan(21, 30, 0);
        // UpdateCurrentUser sends the change and RefreshCurrentUser reloads the user, so the
        // assert reads the stored value and not the local edit.
        Assert.True(await AccountService.Instance.UpdateCurrentUser());
        await AccountService.Instance.RefreshCurrentUser();
        Assert.Equal(new TimeSpan(21, 30, 0), AccountService.Instance.User.SettingStartNightTime);
    }

    [Fact]
    public void ASeriesShowsAsInstancesOnItsRepeatDaysUntilItExpires()
    {
        // A patient user is signed in before the agenda is read.
        AccountService.Instance.User = new User { Role = "PATIENT", ProfileImage = GravatarService.CalculateUrl(null) };
        var today = DateTime.Now.Date;
        // A weekly series that began a week ago from 10:00 to 11:00 and expires in seven days
        // falls on today and on today+7; tomorrow and today+14 lie off its days or past its
        // expiry.
        var series = new Appointment { Id = "weekly1", TimeStart = today.AddDays(-7).AddHours(10), TimeEnd = today.AddDays(-7).AddHours(11),
            RepeatType = (int)TRepeatType.Wekelijks_herhalen, ExpireDate = today.AddDays(7) };
        AgendaService.Instance.AgendaList.Clear();
        AgendaService.Instance.AgendaList.Add(series);
        // The one stored series yields a single instance for today, moved to today's date at
        // 10:00. Its ID and TemplateId both stay the series id.
        var shown = Assert.Single(ModelData.GetAppointments(today));
        Assert.True(shown.IsRepeatInstance);
        Assert.Equal("weekly1", shown.ID);
        Assert.Equal("weekly1", shown.TemplateId);
        Assert.True(shown.IsToday);
        Assert.False(shown.IsFutureDay);
        Assert.Equal(today.AddHours(10), shown.StartDate);
        Assert.Empty(ModelData.GetAppointments(today.AddDays(1)));
        // The day equal to ExpireDate still shows the instance, so expiry is inclusive of that
        // day.
        Assert.True(Assert.Single(ModelData.GetAppointments(today.AddDays(7))).IsFutureDay);
        Assert.Empty(ModelData.GetAppointments(today.AddDays(14)));
        // An edited copy is no longer the shown instance, but still names the same series.
        var copy = shown.Clone();
        copy.Title = "changed";
        // Clone copies the instance, so editing the copy leaves the shown one unchanged.
        Assert.NotEqual("changed", shown.Title);
        Assert.Equal("weekly1", copy.ID);
        // The list belongs to a shared singleton, so it is emptied for the tests that follow.
        AgendaService.Instance.AgendaList.Clear();
    }

    [Fact]
    public async Task DeletingOneDayOfASeriesKeepsItsOtherDays()
    {
        var patient = new User { Role = "PATIENT", ProfileImage = GravatarService.CalculateUrl(null) };
        patient.AddUniqueId();
        AccountService.Instance.User = patient;
        AgendaService.Instance.AgendaList.Clear();
        // Starting tomorrow keeps every date in the series in the future and unexpired. The weekly
        // days are day, +7, +14 and +21, the last being ExpireDate.
        var day = DateTime.Now.Date.AddDays(1);
        var series = new ModelAppointment(TAgendaType.Medicijnen, "Pillen", day.AddHours(9), day.AddHours(10)) { RepeatType = TRepeatType.Wekelijks_herhalen, ExpireDate = day.AddDays(21) };
        Assert.True(await series.SaveToDatabase(false));
        var second = Assert.Single(ModelData.GetAppointments(day.AddDays(7)));
        // Only the +7 day is taken out of the series; the template itself stays.
        Assert.True(await second.DeleteTemplateInstance(second.StartDate));
        // Changing one day into a single appointment splits it off; the series goes on after it.
        var third = Assert.Single(ModelData.GetAppointments(day.AddDays(14))).Clone();
        third.Title = "Andere pillen";
        third.RepeatType = TRepeatType.Alleen_deze_datum;
        Assert.True(await third.SaveToDatabase(false));

        // Clearing the local list before RefreshList means the asserts below read only what the
        // backend stored.
        AgendaService.Instance.AgendaList.Clear();
        await AgendaService.Instance.RefreshList();
        Assert.Single(ModelData.GetAppointments(day));
        Assert.Empty(ModelData.GetAppointments(day.AddDays(7)));
        Assert.Equal("Andere pillen", Assert.Single(ModelData.GetAppointments(day.AddDays(14))).Title);
        var fourth = Assert.Single(ModelData.GetAppointments(day.AddDays(21)));
        Assert.Equal("Pillen", fourth.Title);
        // The day after the split-off one still belongs to the original series, with its
        // TemplateId, and +28 lies past expiry.
        Assert.Equal(series.TemplateId, fourth.TemplateId);
        Assert.Empty(ModelData.GetAppointments(day.AddDays(28)));
        AgendaService.Instance.AgendaList.Clear();
    }
}
