using System.Net.Http;
using System.Reflection;
using Dementia;
using Microsoft.WindowsAzure.MobileServices;
using Xamarin.Forms;
using Xunit;

// Jobs E21-E27 driven through the pages as a user does, against the server stand-in.
[Collection("ServiceUrl")]
public class ContactJobTests : IAsyncLifetime
{
    Microsoft.AspNetCore.Builder.WebApplication _Server;
    string _OldUrl;
    HttpClient _Http;
    User _Patient, _Carer;

    public async Task InitializeAsync()
    {
        var (server, url) = await Backend.Server.StartAsync("http://127.0.0.1:0", Path.Combine(Path.GetTempPath(), "backend-" + Guid.NewGuid()));
        (_Server, _Http) = (server, new HttpClient { BaseAddress = new Uri(url) });
        _OldUrl = Environment.GetEnvironmentVariable("DEMENTIA_SERVICE_URL");
        Environment.SetEnvironmentVariable("DEMENTIA_SERVICE_URL", url);
        await VideoCallTests.StartApp();
        _Patient = await ServiceTests.NewUser("PATIENT", "PATI-0001", "els@example.nl");
        _Carer = await ServiceTests.NewUser("MANTELZORGER", "CARE-0001", "jan@example.nl");
        _Carer.Patient = _Patient.Id;
        AccountService.Instance.User = _Carer;
        AccountService.Instance.Patient = _Patient;
        AccountService.Instance.Account = new Account { Id = "a1", UserId = _Carer.Id };
    }

    public async Task DisposeAsync()
    {
        Environment.SetEnvironmentVariable("DEMENTIA_SERVICE_URL", _OldUrl);
        await _Server.StopAsync();
    }

    static T Field<T>(object pObject, string pName) => (T)pObject.GetType().GetField(pName, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(pObject);

    static object Call(object pObject, string pName, params object[] pArgs) => pObject.GetType().GetMethod(pName).Invoke(pObject, pArgs);

    static Page New(string pName, params object[] pArgs) => (Page)Activator.CreateInstance(typeof(App).Assembly.GetType("Dementia." + pName), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, pArgs, null);

    // The first control under pRoot showing pText that has a command (a button).
    static dynamic Button(Element pRoot, string pText)
    {
        foreach (Element lChild in ((IElementController)pRoot).LogicalChildren)
        {
            var lType = lChild.GetType();
            if ((string)lType.GetProperty("Text")?.GetValue(lChild) == pText && lType.GetProperty("Command") != null)
                return lChild;
            if (Button(lChild, pText) is Element lFound)
                return lFound;
        }
        return null;
    }

    // Shows pPage above a start page, as the app's navigation does.
    static async Task<Page> Show(Page pPage)
    {
        await new NavigationPage(new ContentPage()).PushAsync(pPage);
        ((IPageController)pPage).SendAppearing();
        return pPage;
    }

    // Runs a step on the app's main thread and waits for it.
    static Task<T> OnMain<T>(Func<Task<T>> pStep)
    {
        var lDone = new TaskCompletionSource<T>();
        Xamarin.Forms.Device.BeginInvokeOnMainThread(async () => { try { lDone.SetResult(await pStep()); } catch (Exception e) { lDone.SetException(e); } });
        return lDone.Task.WaitAsync(TimeSpan.FromSeconds(20));
    }

    // Registers a device of pUser with the push hub; the returned call reads its pushes, commands decoded.
    async Task<Func<string>> Pushes(User pUser)
    {
        string lId = Guid.NewGuid().ToString(), lSeen = "";
        await _Http.PostAsync("push/register", new StringContent("{\"installationId\":\"" + lId + "\",\"tags\":[\"" + pUser.UniqueId + "\"]}", System.Text.Encoding.UTF8, "application/json"));
        return () => lSeen += string.Concat(Newtonsoft.Json.Linq.JArray.Parse(_Http.GetStringAsync("push/" + lId).Result)
            .Select(m => m["message"] + " " + System.Text.Encoding.UTF8.GetString(Convert.FromBase64String((string)m["cmd"]))));
    }

    static Task<List<T>> Rows<T>() => new MobileServiceClient(Preferences.AzureMobileServicesUrl).GetTable<T>().ToListAsync();

    [Fact]
    public async Task ChatTypedOnThePhoneIsStoredAndPushedToTheContact()
    {
        var lEls = await Pushes(_Patient);
        await OnMain(async () =>
        {
            var lPage = New("MobileChatPage", _Patient);
            Field<Editor>(lPage, "mEditor").Text = "Hallo Els";
            Field<dynamic>(lPage, "mSendBtn").Command.Execute(null);
            return 0;
        });
        await VideoCallTests.Until(() => Rows<Chat>().Result.Count == 1);
        Assert.Equal("Hallo Els", (await Rows<Chat>()).Single().Message);
        await VideoCallTests.Until(() => lEls().Contains("cmd=chat"));
    }

    [Theory]
    [InlineData("AddLogPage")]
    [InlineData("MobileLogbookEditPage")]
    public async Task ANoteWrittenInTheLogbookIsStoredForThePatient(string pPage)
    {
        await OnMain(async () =>
        {
            var lPage = await Show(New(pPage, DateTime.Today, new List<MijnLogItem>(), null, false));
            Field<RxLabelEditor>(lPage, "mEditor").Entry.Text = "Goed geslapen";
            Button(lPage, Strings.Save).Command.Execute(null);
            return 0;
        });
        await VideoCallTests.Until(() => Rows<Userlog>().Result.Count == 1);
        var lLog = (await Rows<Userlog>()).Single();
        Assert.Equal(("Goed geslapen", _Patient.Id, _Carer.Id), (lLog.Comments, lLog.UserId, lLog.OwnerId));
    }

    [Theory]
    [InlineData("MomentsPage")]
    [InlineData("MobileMomentsPage")]
    public async Task TheAlbumShowsTheMomentsSharedWithThePatient(string pPage)
    {
        await MomentService.Instance.SendMoment(new MemoryStream(new byte[] { 1, 2, 3 }), new List<User> { _Patient }, DateTime.Now, "Zee", "", "zee.jpg");
        var lPage = await OnMain(() => Show(New(pPage)));
        var lAlbum = lPage.GetType().GetProperty("_SourceData", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
        await VideoCallTests.Until(() => lAlbum.GetValue(lPage) is List<MomentViewModel> l && l.Count == 1);
        Assert.Equal("Zee", ((List<MomentViewModel>)lAlbum.GetValue(lPage))[0]._Title);
    }

    [Fact]
    public async Task APhotoPickedForANewMomentIsUploadedAndSaved()
    {
        string lPhoto = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".jpg");
        File.WriteAllBytes(lPhoto, new byte[] { 255, 216, 1, 2 });
        XLabs.Platform.Services.Media.MediaPicker.Pictures.Enqueue(lPhoto);
        Acr.UserDialogs.UserDialogs.Answers.Enqueue(Strings.SelectPhotoFromLibrary);
        await OnMain(async () =>
        {
            var lPage = await Show(New("MobileMomentEditPage", "Zee", new List<Moment>()));
            Field<dynamic>(lPage, "mEntryName").ValueText = "Zee";
            Call(lPage, "MomentImageClicked");
            return 0;
        });
        await VideoCallTests.Until(() => Rows<Moment>().Result.Count == 1);
        var lMoment = (await Rows<Moment>()).Single();
        Assert.Equal("Zee", lMoment.Title);
        Assert.Equal(new byte[] { 255, 216, 1, 2 }, await _Http.GetByteArrayAsync(lMoment.MomentUrl));
    }

    [Fact]
    public async Task TheTabletContactListShowsThePatientItsCaregiver()
    {
        Assert.True(await FriendService.Instance.CreateFriendshipByCode(_Patient.CouplingCode));
        (AccountService.Instance.User, AccountService.Instance.Patient) = (_Patient, null);
        var lView = await OnMain(async () => { var v = Activator.CreateInstance(typeof(App).Assembly.GetType("Dementia.ContactView"), true); Call(v, "RefreshContacts", true); return v; });
        var lCards = (System.Collections.IList)Field<object>(Field<object>(lView, "mContacts"), "_ContactList");
        await VideoCallTests.Until(() => lCards.Count == 1);
        Assert.Equal(_Carer.Id, ((ContactInfoView)lCards[0]).User.Id);
    }

    [Fact]
    public async Task CallingAContactRingsItsDeviceWithAConnectRequest()
    {
        var lEls = await Pushes(_Patient);
        await OnMain(() => Show(new RxVideoCallPage(_Patient, "g1", true)));
        await VideoCallTests.Until(() => lEls().Contains("cmd=connect"));
    }

    [Fact]
    public async Task AConnectPushOpensTheAnswerPageWhoseAcceptReachesTheCaller()
    {
        var (lJan, lEls) = (await Pushes(_Carer), await Pushes(_Patient));
        // Els's tablet: signed in, Jan among her contacts, the answering responders on.
        (AccountService.Instance.User, AccountService.Instance.Patient) = (_Patient, null);
        AccountService.Instance.Account = new Account { Id = "a2", UserId = _Patient.Id };
        AccountService.Instance._IsSignedIn = true;
        MobileVideoChatPage._IsOpened = false; // no call open on her tablet (an earlier test's page stays marked open)
        ModelData.AddContact(_Carer);
        RxNotificationHub.SetDeviceInfo();
        RxNotificationHub.OnTagsRegistered(new[] { _Patient.UniqueId });
        RxNotificationHub._Responders.ActivateResponder();
        try
        {
            Page lPage = null;
            Application.Current.PageAppearing += (s, p) => lPage = p.GetType().Name == "MobileVideoCallPage" ? p : lPage;
            RxNotificationHub.ProcessMessage("", "fid=" + _Carer.UniqueId + ";tid=" + _Patient.UniqueId + ";cmd=connect;guid=g2;");
            await VideoCallTests.Until(() => lPage != null);
            await OnMain(async () => { Field<RxImageButton>(lPage, "_AcceptButton").Command.Execute(null); return 0; });
            await VideoCallTests.Until(() => lJan().Contains("cmd=accept"));
            await VideoCallTests.Until(() => lEls().Contains("cmd=cancel")); // her other devices stop ringing
        }
        finally
        {
            RxNotificationHub._Responders.DeactivateResponder();
            AccountService.Instance._IsSignedIn = false;
        }
    }
}
