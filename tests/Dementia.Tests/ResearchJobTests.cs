using System.Reflection;
using Dementia;
using Microsoft.WindowsAzure.MobileServices;
using Xamarin.Forms;
using Xunit;

// The research jobs G34-G35 (and the WM timer, B11) driven through the pages against the server stand-in.
[Collection("ServiceUrl")]
public class ResearchJobTests : JobTest
{
    User _Carer;
    WMResearch _Research;
    WMTask _Task;

    public override async Task InitializeAsync()
    {
        await base.InitializeAsync();
        typeof(WMService).GetField("instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null); // the lists of an earlier server
        AccountService.Instance.WMUser = null; // ServiceTests leaves its own
        var lPatient = await ServiceTests.NewUser("PATIENT", "PATI-0001", "els@example.nl");
        _Carer = await ServiceTests.NewUser("MANTELZORGER", "CARE-0001", "jan@example.nl");
        (AccountService.Instance.User, AccountService.Instance.Patient) = (_Carer, lPatient);
        AccountService.Instance.Account = new Account { Id = "a1", UserId = _Carer.Id, Username = "jan" };
        AccountService.Instance._IsSignedIn = true;
        var lClient = new MobileServiceClient(Preferences.AzureMobileServicesUrl);
        await lClient.GetTable<WMResearch>().InsertAsync(_Research = new WMResearch { Title = "Geheugen", Published = true, Url = Preferences.StandardWMURL + "dementiawm.html", Duration = 7 * 24 * 3600 });
        await lClient.GetTable<WMQuestion>().InsertAsync(new WMQuestion { Id = "q1", Question = "Hoe voelt u zich?", QType = "open" });
        await lClient.GetTable<WMTask>().InsertAsync(_Task = new WMTask { WMResearchId = _Research.Id, Title = "Vraag", Type = "open", WMQuestionId = "q1", Url = Preferences.StandardWMURL + "dementiawm.html", Duration = 3600 });
    }

    public override Task DisposeAsync()
    {
        AccountService.Instance.WMUser = null;
        return base.DisposeAsync();
    }

    static T Find<T>(Element pRoot) => All(pRoot).OfType<T>().First();

    // The task view of a page is in a window (IsWindowAskJoin...) and done refreshing.
    static Task Shows(Element pView, string pWindow) => Until(() => OnMain(() => (bool)pView.GetType().GetProperty(pWindow).GetValue(pView) && !Field<bool>(pView, "IsRefreshing")).Result);

    [Fact]
    public async Task TheCaregiverJoinsTheResearchAcceptsItAndGetsItsTask()
    {
        var lPage = await OnMain(() => Show(New("MobileTaskPage")));
        var lView = All(lPage).First(e => e.GetType().Name == "TaskView");
        await Shows(lView, "IsWindowAskJoin");
        await OnMain(() => Find<YoutubeWebView>(lView).TryCallback("AcceptConditions", "")); // the page's script: the conditions accepted
        await Shows(lView, "IsWindowAskParticipate");
        Assert.Equal(_Carer.Id, (await Rows<WMAccount>()).Single().UserId);
        await Tap(lView, Strings.Participating);
        await Shows(lView, "IsWindowTaskList");
        Assert.Single(Field<System.Collections.IList>(lView, "mTaskList"));
        Assert.True((await Rows<WMSubscription>()).Single().Participating);
        Assert.Equal(_Task.Id, (await Rows<WMUserTask>()).Single().WMTaskId);
    }

    [Fact]
    public async Task AResearchPutOffIsAcceptedLaterFromTheResearchList()
    {
        AccountService.Instance.WMUser = new WMAccount("a1", "jan", _Carer.Id, true);
        await new MobileServiceClient(Preferences.AzureMobileServicesUrl).GetTable<WMAccount>().InsertAsync(AccountService.Instance.WMUser);
        _Carer.WMUserid = AccountService.Instance.WMUser.Id;
        var lPage = await OnMain(() => Show(New("MobileTaskPage")));
        var lView = All(lPage).First(e => e.GetType().Name == "TaskView");
        await Shows(lView, "IsWindowAskParticipate");
        await Tap(lView, Strings.AskLater);
        await Shows(lView, "IsWindowTaskList");
        Assert.True((await Rows<WMSubscription>()).Single().AskLater);
        await Tap(lView, Strings.SetTaskFiler);
        await Until(() => OnMain(() => lPage.Navigation.NavigationStack.Last().GetType().Name == "RxWMEditPage").Result);
        await OnMain(() =>
        {
            var lEdit = lPage.Navigation.NavigationStack.Last();
            ((IPageController)lEdit).SendAppearing(); // as the platform does after a push
            var lList = Field<ListView>(lEdit, "_AgendaView");
            Field<dynamic>(new WMEditCell { BindingContext = ((IEnumerable<SubscriptionViewModel>)lList.ItemsSource).Single() }, "_AddBtn").Command.Execute(null);
            return 0;
        });
        await Until(() => OnMain(() => lPage.Navigation.NavigationStack.Last().GetType().Name == "MobileTaskPage").Result);
        await Tap(lPage.Navigation.NavigationStack.Last(), Strings.Participating);
        await Until(() => Rows<WMUserTask>().Result.Count == 1);
        Assert.True((await Rows<WMSubscription>()).Single().Participating);
    }

    [Fact]
    public async Task TheCaregiverWhoSaysDoNotAskIsKeptOutOfTheResearch()
    {
        var lView = All(await OnMain(() => Show(New("MobileTaskPage")))).First(e => e.GetType().Name == "TaskView");
        await Shows(lView, "IsWindowAskJoin");
        await OnMain(() => Find<YoutubeWebView>(lView).TryCallback("DoNotAsk", ""));
        await Until(() => Rows<User>().Result.Single(u => u.Id == _Carer.Id).WMUserid == Preferences._WMUserIdDoNotAsk);
        Assert.Empty(await Rows<WMAccount>());
    }
}
