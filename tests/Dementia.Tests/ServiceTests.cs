/*
 * Calls the service singletons directly, with no pages, against a backend started for each test in
 * a new temp folder, with DEMENTIA_SERVICE_URL set to its url until the test ends. Each test
 * stores a patient and a carer with coupling codes and starts signed in as the carer, coupled to
 * that patient; SignIn switches sides. The services keep state between tests, so lists are cleared
 * or refreshed before asserts read them. NewUser is also used by the research job tests to create
 * their users.
 */
using Dementia;
using Microsoft.WindowsAzure.MobileServices;
using Xunit;

// The services against the server stand-in: coupling, chat, moments, the logbook and research.
[Collection("ServiceUrl")]
public class ServiceTests : IAsyncLifetime
{
    Microsoft.AspNetCore.Builder.WebApplication _Server;
    string _OldUrl;
    /// <summary>
    /// Stored afresh for every test, since xUnit builds a new instance of the class for each test.
    /// </summary>
    User _Patient, _Carer;

    public async Task InitializeAsync()
    {
        var (server, url) = await Backend.Server.StartAsync("http://127.0.0.1:0", Path.Combine(Path.GetTempPath(), "backend-" + Guid.NewGuid()));
        _Server = server;
        _OldUrl = Environment.GetEnvironmentVariable("DEMENTIA_SERVICE_URL");
        Environment.SetEnvironmentVariable("DEMENTIA_SERVICE_URL", url);
        _Patient = await NewUser("PATIENT", "PATI-0001", "els@example.nl");
        _Carer = await NewUser("MANTELZORGER", "CARE-0001", "jan@example.nl");
        // The friend singleton still holds lists from an earlier test, so it is emptied first.
        FriendService.Instance.Clear();
        SignIn(_Carer);
    }

    public async Task DisposeAsync()
    {
        Environment.SetEnvironmentVariable("DEMENTIA_SERVICE_URL", _OldUrl);
        await _Server.StopAsync();
    }

    /// <summary>
    /// A new client for each call, built on Preferences.AzureMobileServicesUrl.
    /// </summary>
    static MobileServiceClient Client() => new MobileServiceClient(Preferences.AzureMobileServicesUrl);

    /// <summary>
    /// The Id is fixed before AddUniqueId, so the unique id used for chats is derived from it.
    /// Firstname is simply the role, and the user is stored before it is returned.
    /// </summary>
    internal static async Task<User> NewUser(string pRole, string pCode, string pEmail)
    {
        var user = new User { Id = Guid.NewGuid().ToString(), Role = pRole, CouplingCode = pCode, Email = pEmail, Firstname = pRole, ProfileImage = GravatarService.CalculateUrl(pEmail) };
        user.AddUniqueId();
        await Client().GetTable<User>().InsertAsync(user);
        return user;
    }

    /// <summary>
    /// A patient has no coupled patient of its own; any other user is given this test's patient.
    /// </summary>
    void SignIn(User pUser)
    {
        AccountService.Instance.User = pUser;
        AccountService.Instance.Patient = pUser.IsPatient ? null : _Patient;
    }

    [Fact]
    public async Task CouplingByCodeFindsThePatientOnceAndRefusesTheRest()
    {
        // The outcomes run in order: an unknown code gives NOT_FOUND, the carer's own code is
        // refused with IS_USER, the patient's code succeeds with an empty ErrorCode, and a second
        // use of it gives DUPLICATE.
        Assert.False(await FriendService.Instance.CreateFriendshipByCode("NONE-0000"));
        Assert.Equal(Strings.ERRORCODE_NOT_FOUND, FriendService.Instance.ErrorCode);
        Assert.False(await FriendService.Instance.CreateFriendshipByCode("CARE-0001"));
        Assert.Equal(Strings.ERRORCODE_IS_USER, FriendService.Instance.ErrorCode);
        Assert.True(await FriendService.Instance.CreateFriendshipByCode("PATI-0001"));
        Assert.Empty(FriendService.Instance.ErrorCode);
        Assert.False(await FriendService.Instance.CreateFriendshipByCode("PATI-0001"));
        Assert.Equal(Strings.ERRORCODE_DUPLICATE, FriendService.Instance.ErrorCode);
        // The friends list is read only after RefreshFriendsList, so the new coupling shows there
        // only then.
        await FriendService.Instance.RefreshFriendsList();
        Assert.Equal(_Patient.Id, Assert.Single(FriendService.Instance.Friends).Id);
        Assert.True(FriendService.Instance.IsUserAFriend(_Patient));
        // The patient's side sees the same coupling.
        Assert.Equal(_Carer.Id, Assert.Single(await FriendService.Instance.GetPatientFriendsList(_Patient.Id, true)).Id);
    }

    [Fact]
    public async Task ARequestByMailIsPendingUntilTheCodeIsUsed()
    {
        // A request to a mail address that no user has fails with NOT_FOUND.
        Assert.False(await FriendService.Instance.RequestFromPatient("nobody@example.nl", _Carer.CouplingCode));
        Assert.Equal(Strings.ERRORCODE_NOT_FOUND, FriendService.Instance.ErrorCode);
        Assert.True(await FriendService.Instance.RequestFromPatient(_Patient.Email, _Carer.CouplingCode));
        await FriendService.Instance.RefreshPendingMyRequestList();
        Assert.Single(FriendService.Instance.PendingMyRequests);
        // Signing in as the patient lets the test see the request from the other side.
        SignIn(_Patient);
        await FriendService.Instance.RefreshPendingFriendsList();
        Assert.Equal(_Carer.Id, Assert.Single(FriendService.Instance.PendingFriends).Id);
        // Using the code turns the pending request into a friendship, so the pending list empties.
        Assert.True(await FriendService.Instance.CreateFriendshipByCode(_Carer.CouplingCode));
        await FriendService.Instance.RefreshPendingFriendsList();
        Assert.Empty(FriendService.Instance.PendingFriends);
        await FriendService.Instance.RefreshFriendsList();
        Assert.Equal(_Carer.Id, Assert.Single(FriendService.Instance.Friends).Id);
        await FriendService.Instance.DeleteFriendship(_Carer);
        await FriendService.Instance.RefreshFriendsList();
        Assert.Empty(FriendService.Instance.Friends);
    }

    [Fact]
    public async Task AMomentSentToThePatientShowsInTheAlbumUntilDeleted()
    {
        // Three bytes are enough for the upload. The moment goes to the patient with the title
        // "Zee" and the file name "zee.jpg".
        var moment = await MomentService.Instance.SendMoment(new MemoryStream(new byte[] { 1, 2, 3 }), new List<User> { _Patient }, DateTime.Now, "Zee", "", "zee.jpg");
        Assert.NotNull(moment);
        var album = await MomentService.Instance.GetMomentsDb(true);
        // The album returned is keyed by title, and each title holds its moments.
        Assert.Equal("zee.jpg", Assert.Single(album["Zee"]).Filename);
        Assert.True(MomentService.Instance.MomentExistWithTitle("Zee"));
        // The stored file's url lies under media/ of the service url.
        Assert.StartsWith(Preferences.AzureMobileServicesUrl + "media/", moment.MomentUrl);
        Assert.True(await MomentService.Instance.Delete(moment));
        Assert.False((await MomentService.Instance.GetMomentsDb(true)).ContainsKey("Zee"));
        // Once the only moment is deleted, the patient has none left.
        Assert.False(await MomentService.Instance.HasItems(_Patient.Id));
    }

    [Fact]
    public async Task ALogbookEntryIsCreatedAndUpdatedForThePatient()
    {
        object changed = null;
        // The handler keeps the sender, and the assert after Create requires that sender to be the
        // log object itself.
        EventHandler onChanged = (s, e) => changed = s;
        UserlogService.Instance.OnChanged += onChanged;
        var day = DateTime.Today.AddHours(9);
        var log = new Userlog { Date = day, UserId = _Patient.Id, OwnerId = _Carer.Id, Comments = "Goed geslapen" };
        Assert.True(await UserlogService.Instance.Create(log));
        Assert.Same(log, changed);
        log.Comments = "Slecht geslapen";
        Assert.True(await UserlogService.Instance.Update(log));
        // The handler is removed again because the singleton outlives this test.
        UserlogService.Instance.OnChanged -= onChanged;
        // Clearing before RefreshList makes the next asserts read the updated comment from the
        // backend.
        UserlogService.Instance.Clear();
        await UserlogService.Instance.RefreshList();
        // Asking at 20:00 on the same day finds the 09:00 entry, so entries are matched by date
        // and not by time; the next day finds none.
        Assert.Equal("Slecht geslapen", Assert.Single(UserlogService.Instance.GetUserLog(day.Date.AddHours(20))).Comments);
        Assert.Empty(UserlogService.Instance.GetUserLog(day.AddDays(1)));
        Assert.True(await UserlogService.Instance.HasItems(_Patient.Id));
    }

    [Fact]
    public async Task AResearchInvitationCanBeAcceptedOrPostponed()
    {
        var client = Client();
        // Two researches are published but only r1 has a task, so only accepting r1 can produce a
        // user task.
        await client.GetTable<WMResearch>().InsertAsync(new WMResearch { Id = "r1", Title = "Slaap", Published = true });
        await client.GetTable<WMResearch>().InsertAsync(new WMResearch { Id = "r2", Title = "Eten", Published = true });
        await client.GetTable<WMTask>().InsertAsync(new WMTask { Id = "t1", WMResearchId = "r1", Title = "Vraag" });
        await WMService.Instance.LoadResearch(true);
        AccountService.Instance.WMUser = await WMService.Instance.WMAccountRegister(new Account { Id = "a1", Username = "jan" }, _Carer);
        Assert.True(AccountService.Instance.WMUser.Participating);
        // Joining open subscriptions gives one subscription for each published research, two here.
        await WMService.Instance.JoinOpenSubscription(null);
        var subscriptions = await WMService.Instance.GetUserSubscriptions(true);
        Assert.Equal(2, subscriptions.Count);
        await WMService.Instance.AcceptSubscription(AccountService.Instance.WMUser.Id, subscriptions.Single(s => s.WMResearchId == "r1"));
        await WMService.Instance.AskLaterSubscription(AccountService.Instance.WMUser.Id, subscriptions.Single(s => s.WMResearchId == "r2"));
        var stored = await client.GetTable<WMSubscription>().ToListAsync();
        Assert.True(stored.Single(s => s.WMResearchId == "r1").Participating);
        Assert.True(stored.Single(s => s.WMResearchId == "r2").AskLater);
        Assert.False(stored.Single(s => s.WMResearchId == "r2").Participating);
        // Only the accepted research hands out its task.
        await WMService.Instance.HandleUserTasks();
        Assert.Equal("t1", Assert.Single(await WMService.Instance.GetUserTasks(true)).WMTaskId);
        Assert.Equal(1, await WMService.Instance.GetNewUserTasksCount(false));
    }

    [Fact]
    public async Task AConversationShowsTheLatestChatsOldestFirstWithoutDeletedOnes()
    {
        string p = _Patient.UniqueId, c = _Carer.UniqueId;
        var first = await ChatService.Instance.SendChat(c, "Jan", p, "Els", "Hallo");
        // The short pauses give the chats distinct times, so their order is fixed.
        await Task.Delay(20);
        var second = await ChatService.Instance.SendChat(p, "Els", c, "Jan", "Dag Jan");
        await Task.Delay(20);
        var third = await ChatService.Instance.SendChat(c, "Jan", p, "Els", "Tot morgen");
        await ChatService.Instance.DestroyChat(second);
        // Asked from either side, the conversation lists the remaining chats oldest first; with a
        // limit of 1 only the newest is left.
        Assert.Equal(new[] { first.Id, third.Id }, (await ChatService.Instance.GetLatestConversation(p, c, 20)).Select(x => x.Id));
        Assert.Equal(new[] { third.Id }, (await ChatService.Instance.GetLatestConversation(c, p, 1)).Select(x => x.Id));
        // After UpdateChat(first, 1), only the third chat counts as unread for that pair.
        await ChatService.Instance.UpdateChat(first, 1);
        Assert.Equal(new[] { third.Id }, (await ChatService.Instance.GetLatestConversationUnread(c, p, 20)).Select(x => x.Id));
        Assert.Equal(1, await ChatService.Instance.GetUnreadChats(c, p));
    }
}
