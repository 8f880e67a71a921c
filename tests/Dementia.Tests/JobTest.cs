using System.Net.Http;
using System.Windows.Input;
using System.Reflection;
using Dementia;
using Microsoft.WindowsAzure.MobileServices;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

// What the job tests share: a server stand-in for each test, the app started once as MainActivity
// starts it (VideoCallTests.StartApp), and a user's steps on its pages. A job test class derives from
// this and carries [Collection("ServiceUrl")].
public abstract class JobTest : IAsyncLifetime
{
    protected Microsoft.AspNetCore.Builder.WebApplication _Server;
    protected User _Patient, _Carer;
    protected HttpClient _Http;
    string _OldUrl;

    public virtual async Task InitializeAsync()
    {
        var (lServer, lUrl) = await Backend.Server.StartAsync("http://127.0.0.1:0", Path.Combine(Path.GetTempPath(), "backend-" + Guid.NewGuid()));
        (_Server, _Http) = (lServer, new HttpClient { BaseAddress = new Uri(lUrl) });
        _OldUrl = Environment.GetEnvironmentVariable("DEMENTIA_SERVICE_URL");
        Environment.SetEnvironmentVariable("DEMENTIA_SERVICE_URL", lUrl);
        await VideoCallTests.StartApp();
        await Quiet();
    }

    // Lets the start page's states that a job set going (sign-in, home page) run out, then holds them, so that no test's steps run into the next.
    protected static async Task Quiet()
    {
        var lStates = RxInitPage.mThis.mStates;
        for (int i = 0; i < 300 && lStates.IsRunning() && lStates.GetCurrentState() != "StateWaitLoginPage"; i++)
            await Task.Delay(100);
        lStates.Stop();
        await Until(() => !lStates.IsRunning());
    }

    public virtual async Task DisposeAsync()
    {
        // The user leaves the pages the test showed, and those opened over them.
        await OnMain(async () =>
        {
            for (var lNav = Application.Current.MainPage.Navigation; lNav.NavigationStack.Count > 1 && lNav.NavigationStack.Intersect(_Shown).Any(); )
                await lNav.PopAsync(false);
            _Shown.Clear();
            return 0;
        });
        AccountService.Instance._IsSignedIn = false;
        Environment.SetEnvironmentVariable("DEMENTIA_SERVICE_URL", _OldUrl);
        await _Server.StopAsync();
    }

    // A care receiver and her caregiver, stored on the server, his Patient pointing at her.
    protected async Task NewCarerAndPatient()
    {
        _Patient = await ServiceTests.NewUser("PATIENT", "PATI-0001", "els@example.nl");
        _Carer = await ServiceTests.NewUser("MANTELZORGER", "CARE-0001", "jan@example.nl");
        _Carer.Patient = _Patient.Id;
        await new MobileServiceClient(Preferences.AzureMobileServicesUrl).GetTable<User>().UpdateAsync(_Carer);
    }

    // Runs a step on the app's main thread and waits for it.
    protected static Task<T> OnMain<T>(Func<Task<T>> pStep)
    {
        var lDone = new TaskCompletionSource<T>();
        Device.BeginInvokeOnMainThread(async () => { try { lDone.SetResult(await pStep()); } catch (Exception e) { lDone.SetException(e); } });
        return lDone.Task.WaitAsync(TimeSpan.FromSeconds(20));
    }

    protected static Task<T> OnMain<T>(Func<T> pStep) => OnMain(() => Task.FromResult(pStep()));

    protected static Task Until(Func<bool> pDone) => VideoCallTests.Until(pDone);

    // Every element under pRoot, pRoot first, the rows that the platform made for a list among them.
    protected static IEnumerable<Element> All(Element pRoot) => new[] { pRoot }.Concat(((IElementController)pRoot).LogicalChildren.Concat(Rows(pRoot)).SelectMany(All));

    static IEnumerable<Element> Rows(Element pList) => pList is ListView l && Platform.GetRenderer(l) is ListViewRenderer r
        ? Enumerable.Range(0, r.Control.ChildCount).Select(i => ((IVisualElementRenderer)r.Control.GetChildAt(i)).Element) : Enumerable.Empty<Element>();

    protected static bool Shows(Element pRoot, string pText) => All(pRoot).Any(e => (e as Label)?.Text?.Contains(pText) == true);

    // The first control under pRoot showing pText that has a command (a button).
    protected static dynamic Button(Element pRoot, string pText) =>
        All(pRoot).FirstOrDefault(e => (string)e.GetType().GetProperty("Text")?.GetValue(e) == pText && e.GetType().GetProperty("Command") != null);

    // Taps the button showing pText, on the main thread.
    protected static Task Tap(Element pRoot, string pText) => OnMain(() => { ICommand lCommand = Button(pRoot, pText).Command; lCommand.Execute(null); return 0; });

    // A page of the app by its name, with its constructor's arguments (also the internal ones).
    protected static Page New(string pName, params object[] pArgs) =>
        (Page)Activator.CreateInstance(typeof(App).Assembly.GetType("Dementia." + pName), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, pArgs, null);

    protected static T Field<T>(object pObject, string pName) =>
        (T)pObject.GetType().GetField(pName, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(pObject);

    static readonly List<Page> _Shown = new List<Page>();

    // Shows pPage on the app's own navigation, as the app shows its pages (call on the main thread).
    protected static async Task<Page> Show(Page pPage)
    {
        _Shown.Add(pPage);
        await Application.Current.MainPage.Navigation.PushAsync(pPage);
        return pPage;
    }

    // Registers a device of pUser with the push hub; the returned call reads its pushes, commands decoded.
    protected async Task<Func<string>> Pushes(User pUser)
    {
        string lId = Guid.NewGuid().ToString(), lSeen = "";
        await _Http.PostAsync("push/register", new StringContent("{\"installationId\":\"" + lId + "\",\"tags\":[\"" + pUser.UniqueId + "\"]}", System.Text.Encoding.UTF8, "application/json"));
        return () => lSeen += string.Concat(Newtonsoft.Json.Linq.JArray.Parse(_Http.GetStringAsync("push/" + lId).Result)
            .Select(m => m["message"] + " " + System.Text.Encoding.UTF8.GetString(Convert.FromBase64String((string)m["cmd"]))));
    }

    // What a page's script does with Native(pName, pData), once the page is there: a call of the bridge that the
    // renderer the platform made for pView added to its Android web view.
    protected static async Task Native(YoutubeWebView pView, string pName, string pData)
    {
        await Until(() => Platform.GetRenderer(pView) != null && !pView._IsLoading);
        await ((WebViewRenderer)Platform.GetRenderer(pView)).Control.CallFromScript("jsBridge", "invokeAction", pName, pData);
    }

    // The page on top of pPage's navigation, read on the main thread that changes it.
    protected static Page Top(Page pPage) => OnMain(() => pPage.Navigation.NavigationStack.Last()).Result;

    protected static Task<List<T>> Rows<T>() => new MobileServiceClient(Preferences.AzureMobileServicesUrl).GetTable<T>().ToListAsync();
}

static class TestRun
{
    // The run keeps its files in a HOME of its own, and work of the started app that outlives a test
    // calls a closed port of this machine, never the service address the code names.
    [System.Runtime.CompilerServices.ModuleInitializer]
    internal static void Init()
    {
        Environment.SetEnvironmentVariable("HOME", Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "dementia-tests-" + Guid.NewGuid())).FullName);
        Environment.SetEnvironmentVariable("DEMENTIA_SERVICE_URL", Environment.GetEnvironmentVariable("DEMENTIA_SERVICE_URL") ?? "http://127.0.0.1:9/");
    }
}
