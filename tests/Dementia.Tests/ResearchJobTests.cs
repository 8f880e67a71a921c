/*
 * Drives the research-job flow through real pages against the server at
 * Preferences.AzureMobileServicesUrl. InitializeAsync creates a patient and a carer, marks the
 * carer as signed in through AccountService, and inserts one published research with one
 * open-question task. Helpers such as OnMain, Show, Field, Tap, Native, Rows and Until run page
 * work on the main thread, reach private members by name, fire the web pages' native callbacks and
 * read server tables back. Each test takes one step (joining, accepting, putting off, declining,
 * answering, a countdown tick, the WM timer) and checks the rows it leaves behind. DisposeAsync
 * clears the WM user and closes any main page a test opened.
 */
using System.Reflection;
using Dementia;
using Microsoft.WindowsAzure.MobileServices;
using Xamarin.Forms;
using Xunit;

// The research jobs (and the WM timer) driven through the pages against the server stand-in.
[Collection("ServiceUrl")]
public class ResearchJobTests : JobTest
{
    /// <summary>
    /// Filled by InsertAsync with the ids the server assigns, so later rows can refer to them.
    /// </summary>
    WMResearch _Research;
    WMTask _Task;

    public override async Task InitializeAsync()
    {
        await base.InitializeAsync();
        // Setting WMService's private static instance to null makes the next WMService.Instance
        // build a new service.
        typeof(WMService).GetField("instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null); // the lists of an earlier server
        AccountService.Instance.WMUser = null; // ServiceTests leaves its own
        var lPatient = await ServiceTests.NewUser("PATIENT", "PATI-0001", "els@example.nl");
        _Carer = await ServiceTests.NewUser("MANTELZORGER", "CARE-0001", "jan@example.nl");
        (AccountService.Instance.User, AccountService.Instance.Patient) = (_Carer, lPatient);
        // Setting the account and _IsSignedIn directly marks the carer as signed in without a
        // login round trip.
        AccountService.Instance.Account = new Account { Id = "a1", UserId = _Carer.Id, Username = "jan" };
        AccountService.Instance._IsSignedIn = true;
        var lClient = new MobileServiceClient(Preferences.AzureMobileServicesUrl);
        // The duration is in seconds: 7 * 24 * 3600 = 604800, one week.
        await lClient.GetTable<WMResearch>().InsertAsync(_Research = new WMResearch { Title = "Geheugen", Published = true, Url = Preferences.StandardWMURL + "dementiawm.html", Duration = 7 * 24 * 3600 });
        await lClient.GetTable<WMQuestion>().InsertAsync(new WMQuestion { Id = "q1", Question = "Hoe voelt u zich?", QType = "open" });
        // 24 * 3600 - 60 = 86340 seconds, which is 23 hours and 59 minutes.
        await lClient.GetTable<WMTask>().InsertAsync(_Task = new WMTask { WMResearchId = _Research.Id, Title = "Vraag", Type = "open", WMQuestionId = "q1", Url = Preferences.StandardWMURL + "wmtaak.html", Duration = 24 * 3600 - 60 }); // ends tomorrow, just before this time of day
    }

    public override Task DisposeAsync()
    {
        AccountService.Instance.WMUser = null;
        // The null-conditional covers tests that never call Home and so never set a main page.
        RxInitPage.mThis._MobileMainPage?.OnExit();
        RxInitPage.mThis._MobileMainPage = null;
        return base.DisposeAsync();
    }

    // Jan has joined the research, and with pAccepted accepted it too.
    async Task Joined(bool pAccepted)
    {
        var lClient = new MobileServiceClient(Preferences.AzureMobileServicesUrl);
        // The new WMAccount becomes the signed-in WMUser, and its id is written onto the in-memory
        // carer.
        await lClient.GetTable<WMAccount>().InsertAsync(AccountService.Instance.WMUser = new WMAccount("a1", "jan", _Carer.Id, true));
        _Carer.WMUserid = AccountService.Instance.WMUser.Id;
        // Without acceptance there is no subscription row, so the task page asks the carer to
        // participate.
        if (pAccepted)
            await lClient.GetTable<WMSubscription>().InsertAsync(new WMSubscription { WMUserId = _Carer.WMUserid, WMResearchId = _Research.Id, Participating = true, State = "", CreateDate = DateTime.Now });
    }

    // The phone's home page, where the task pages open.
    static async Task<MobileMainPage> Home() => RxInitPage.mThis._MobileMainPage = (MobileMainPage)await OnMain(() => Show(new MobileMainPage()));

    /// <summary>
    /// First throws when no element of type T is under pRoot.
    /// </summary>
    static T Find<T>(Element pRoot) => All(pRoot).OfType<T>().First();

    // The task view of a page is in a window (IsWindowAskJoin...) and done refreshing.
    static Task InWindow(Element pView, string pWindow) => Until(() => OnMain(() => (bool)pView.GetType().GetProperty(pWindow).GetValue(pView) && !Field<bool>(pView, "IsRefreshing")).Result);

    [Fact]
    public async Task TheCaregiverJoinsTheResearchAcceptsItAndGetsItsTask()
    {
        // A carer without a WMAccount first sees the invitation to join.
        var lPage = await OnMain(() => Show(New("MobileTaskPage")));
        var lView = All(lPage).First(e => e.GetType().Name == "TaskView");
        await InWindow(lView, "IsWindowAskJoin");
        // The research page served at its Url holds the button that calls back with
        // AcceptConditions.
        Assert.Contains("Native('AcceptConditions', '')", await _Http.GetStringAsync(_Research.Url));
        await Native(Find<YoutubeWebView>(lView), "AcceptConditions", ""); // the page's button: the conditions accepted
        await InWindow(lView, "IsWindowAskParticipate");
        // Accepting the conditions creates exactly one WMAccount, for the carer.
        Assert.Equal(_Carer.Id, (await Rows<WMAccount>()).Single().UserId);
        // Tapping Participating adds a participating subscription and a user task for the single
        // task, and the view switches to the task list.
        await Tap(lView, Strings.Participating);
        await InWindow(lView, "IsWindowTaskList");
        Assert.Single(Field<System.Collections.IList>(lView, "mTaskList"));
        Assert.True((await Rows<WMSubscription>()).Single().Participating);
        Assert.Equal(_Task.Id, (await Rows<WMUserTask>()).Single().WMTaskId);
    }

    [Fact]
    public async Task AResearchPutOffIsAcceptedLaterFromTheResearchList()
    {
        // With the account in place but no subscription, the page opens on the participate
        // question.
        await Joined(false);
        var lPage = await OnMain(() => Show(New("MobileTaskPage")));
        var lView = All(lPage).First(e => e.GetType().Name == "TaskView");
        await InWindow(lView, "IsWindowAskParticipate");
        await Tap(lView, Strings.AskLater);
        await InWindow(lView, "IsWindowTaskList");
        // Putting it off still stores a subscription row, with AskLater set.
        Assert.True((await Rows<WMSubscription>()).Single().AskLater);
        await Tap(lView, Strings.SetTaskFiler);
        await Until(() => OnMain(() => lPage.Navigation.NavigationStack.Last().GetType().Name == "RxWMEditPage").Result);
        await OnMain(() =>
        {
            var lEdit = lPage.Navigation.NavigationStack.Last();
            ((IPageController)lEdit).SendAppearing(); // as the platform does after a push
            var lList = Field<ListView>(lEdit, "_AgendaView");
            // A WMEditCell is built around the single subscription only to reach its private
            // _AddBtn; running that button's command does what a tap would.
            Field<dynamic>(new WMEditCell { BindingContext = ((IEnumerable<SubscriptionViewModel>)lList.ItemsSource).Single() }, "_AddBtn").Command.Execute(null);
            return 0;
        });
        await Until(() => OnMain(() => lPage.Navigation.NavigationStack.Last().GetType().Name == "MobileTaskPage").Result);
        // After the command the navigation returns to MobileTaskPage, where the top page asks
        // again and Participating is tapped.
        await Tap(Top(lPage), Strings.Participating);
        await Until(() => Rows<WMUserTask>().Result.Count == 1);
        Assert.True((await Rows<WMSubscription>()).Single().Participating);
    }

    [Fact]
    public async Task TheCaregiverWhoSaysDoNotAskIsKeptOutOfTheResearch()
    {
        var lView = All(await OnMain(() => Show(New("MobileTaskPage")))).First(e => e.GetType().Name == "TaskView");
        await InWindow(lView, "IsWindowAskJoin");
        // Declining happens on the join window, before any account exists.
        await Native(Find<YoutubeWebView>(lView), "DoNotAsk", "");
        // The decline is stored as the carer's WMUserid set to Preferences._WMUserIdDoNotAsk, and
        // no WMAccount is created.
        await Until(() => Rows<User>().Result.Single(u => u.Id == _Carer.Id).WMUserid == Preferences._WMUserIdDoNotAsk);
        Assert.Empty(await Rows<WMAccount>());
    }

    // Jan, in the research, picks its task from the list on the phone's research tab; its page once loaded and filled in.
    async Task<RxWMTaskPage> Picked()
    {
        await Joined(true);
        var lMain = await Home();
        var lTab = lMain.Children.Last(); // Research
        // Switching tabs by code raises no Appearing event, so it is sent by hand.
        await OnMain(() => { lMain.CurrentPage = lTab; ((IPageController)lTab).SendAppearing(); return 0; });
        var lView = All(lTab).First(e => e.GetType().Name == "TaskView");
        await InWindow(lView, "IsWindowTaskList");
        // Selecting the first list item is what pushes the task page.
        await OnMain(() => Field<ListView>(lView, "mTaskView").SelectedItem = Field<System.Collections.IList>(lView, "mTaskList")[0]);
        await Until(() => OnMain(() => lMain.Navigation.NavigationStack.Last() is RxWMTaskPage).Result);
        var lPage = (RxWMTaskPage)lMain.Navigation.NavigationStack.Last();
        // The loading view hides once the task page has been filled in.
        await Until(() => OnMain(() => !Field<YoutubeWebView>(lPage, "_LoadingView").IsVisible).Result);
        return lPage;
    }

    [Fact]
    public async Task ATaskMissedOnATickLeavesTheCountdownOfTheNextRunning()
    {
        _Task.Duration = 0; // over when it is given
        var lClient = new MobileServiceClient(Preferences.AzureMobileServicesUrl);
        await lClient.GetTable<WMTask>().UpdateAsync(_Task);
        // A second task with 86340 seconds keeps running while the first one runs out.
        await lClient.GetTable<WMTask>().InsertAsync(new WMTask { WMResearchId = _Research.Id, Title = "Foto", Type = "open", WMQuestionId = "q1", Url = _Task.Url, Duration = 24 * 3600 - 60 });
        await Joined(true);
        var lMain = await Home();
        await OnMain(() => { lMain.CurrentPage = lMain.Children.Last(); ((IPageController)lMain.CurrentPage).SendAppearing(); return 0; });
        var lView = All(lMain.Children.Last()).First(e => e.GetType().Name == "TaskView");
        await InWindow(lView, "IsWindowTaskList");
        string[] lLeft = null; // the tasks' times left, read between two ticks
        // Reads all the TimeLeft texts in one main-thread call until the first task shows
        // Strings.WMFailed; lLeft keeps that read, so both texts come from the same tick.
        await Until(() => (lLeft = OnMain(() => Field<System.Collections.IList>(lView, "mTaskList").Cast<TaskViewModel>().Select(t => t.TimeLeft).ToArray()).Result)[0] == Strings.WMFailed);
        // 86340 seconds left start with 23 whole hours, so this holds only if the missed first
        // task did not stop the second task's countdown.
        Assert.StartsWith("23u", lLeft[1]);
    }

    [Fact]
    public async Task ATaskPickedFromTheListIsAnsweredAndTheAnswerStored()
    {
        var lPage = await Picked();
        // The answer page lives in the inner web view of the page's RxRUWebView.
        var lWeb = Field<YoutubeWebView>(Field<RxRUWebView>(lPage, "_WebView"), "_WebView");
        // The page's HTML passes the input's value to OnAnswered.
        Assert.Contains("Native('OnAnswered', $('invoer').value)", ((HtmlWebViewSource)lWeb.Source).Html);
        await Native(lWeb, "OnAnswered", "Goed"); // the answer typed and "Klaar" tapped
        // The submit button appears only after an answer has come in.
        await Until(() => OnMain(() => Button(lPage, Strings.WMSubmit).IsVisible).Result);
        Environment.SetEnvironmentVariable("DEMENTIA_SERVICE_URL", "http://127.0.0.1:9/"); // first the network is gone: she is told, the task stays
        using (var lPrinted = new Printed())
        {
            await Tap(lPage, Strings.WMSubmit);
            // Waits until the error text has been shown while the submit button is still there to
            // retry.
            await Until(() => lPrinted.Shows(Strings.ErrorAndTryAgain) && OnMain(() => Button(lPage, Strings.WMSubmit).IsVisible).Result);
        }
        // Points the service back at the test server's own address.
        Environment.SetEnvironmentVariable("DEMENTIA_SERVICE_URL", _Http.BaseAddress.ToString());
        await Tap(lPage, Strings.WMSubmit);
        await Until(() => Rows<WMAnswer>().Result.Count == 1);
        // The stored answer carries the typed text and the question id of the task.
        Assert.Equal(("Goed", "q1"), ((await Rows<WMAnswer>()).Single().Answer, (await Rows<WMAnswer>()).Single().WMQuestionId));
        await Until(() => Rows<WMUserTask>().Result.Single().Completed);
    }

    [Fact]
    public async Task AnImageTaskWithoutQuestionsOpens()
    {
        (_Task.Type, _Task.WMQuestionId) = ("image", null);
        await new MobileServiceClient(Preferences.AzureMobileServicesUrl).GetTable<WMTask>().UpdateAsync(_Task);
        // Console.Error is swapped for a StringWriter and restored in finally, so later tests
        // print as before.
        var (lErrors, lOld) = (new StringWriter(), Console.Error);
        Console.SetError(lErrors); // where the main loop prints what its work throws
        try
        {
            await Picked();
            await OnMain(RxWMTaskPage.Close);
        }
        finally
        {
            Console.SetError(lOld);
        }
        // Passes when nothing printed while the page opened and closed mentions RxWMTaskPage.
        Assert.DoesNotContain("RxWMTaskPage", lErrors.ToString());
    }

    [Fact]
    public async Task TheResearchTimerOpensANewTaskWithTheAlarm()
    {
        await Joined(true);
        await Home();
        // Calls the private OnWMTimer on the shared service through reflection, as a timer tick
        // would.
        typeof(WMService).GetMethod("OnWMTimer", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(WMService.Instance, null);
        await Until(() => RxWMTaskPage.IsOpen);
        await OnMain(RxWMTaskPage.Close);
        // The task the timer opens gets an AcceptDate on its user task.
        Assert.NotEqual(DateTime.MinValue, (await Rows<WMUserTask>()).Single().AcceptDate);
    }
}
