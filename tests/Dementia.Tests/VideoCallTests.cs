using System;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Android.OS;
using Dementia;
using Dementia.Messenger;
using Xamarin.Forms;
using Xunit;

// Video calls: the video chat page (tablet and phone face) drives the Messenger classes, the binding and JNIEnv into
// the SDK stand-in; the room is the server's call room, where the other side joins and hangs up.
[Collection("ServiceUrl")]
public class VideoCallTests
{
    // Starts the app as the Android host does (tablet profile), once per test run, and waits for it to rest on a page of its own.
    internal static async Task StartApp()
    {
        var (lRunning, lOld) = (Looper.MainLooper?.Thread.IsAlive == true, Dementia.Droid.MainActivity.instance);
        if (!lRunning)
            new Thread(() => AndroidHost.Program.Main(new[] { "--device", "tablet" })) { IsBackground = true }.Start();
        for (int i = 0; i < 100 && ((!lRunning && Dementia.Droid.MainActivity.instance == lOld) || Preferences.ScreenWidth == 0); i++)
            await Task.Delay(100);
        // The start page hands on to a page of its own (sign-in or sign-up) before the user takes over.
        for (int i = 0; i < 200 && !(Application.Current?.MainPage?.Navigation.NavigationStack.Count > 1); i++)
            await Task.Delay(100);
    }

    internal static async Task Until(Func<bool> pDone)
    {
        for (int i = 0; i < 100 && !pDone(); i++)
            await Task.Delay(100);
        Assert.True(pDone());
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public async Task CallJoinsTheRoomAndEndsWhenTheOtherSideHangsUp(bool pPhone)
    {
        string lRoom = pPhone ? "cfpatient2" : "cfcaregiver2", lOtherId = pPhone ? "patient2" : "caregiver2";
        var (lServer, lUrl) = await Backend.Server.StartAsync("http://127.0.0.1:0", Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()));
        string lOld = Environment.GetEnvironmentVariable("DEMENTIA_SERVICE_URL");
        Environment.SetEnvironmentVariable("DEMENTIA_SERVICE_URL", lUrl);
        try
        {
            await StartApp();
            Assert.Equal(NorlaviaError.InvalidToken, await NorlaviaService.Instance.AuthorizeAsync(""));

            var lState = new TaskCompletionSource<NorlaviaConferenceState>();
            dynamic lPage = null;
            Device.BeginInvokeOnMainThread(() =>
            {
                AccountService.Instance.User = new User { UniqueId = pPhone ? "caregiver1" : "patient1", Firstname = "Anna", ProfileImage = GravatarService.CalculateUrl(null) };
                var lContact = new User { UniqueId = lOtherId, Firstname = "Bert", ProfileImage = GravatarService.CalculateUrl(null) };
                lPage = pPhone ? new MobileVideoChatPage(lRoom, lContact) : new RxVideoChatPage(lRoom, lContact);
                NorlaviaService.Instance.Conference.ConferenceStateChanged += (s, e) => lState.TrySetResult(s);
                ((IPageController)lPage).SendAppearing();
            });
            Assert.Equal(NorlaviaConferenceState.Joined, await lState.Task.WaitAsync(TimeSpan.FromSeconds(15)));

            var lOther = new HttpClient { BaseAddress = new Uri(lUrl) };
            (await lOther.PostAsync("calls/" + lRoom + "/join?user=" + lOtherId + "", null)).EnsureSuccessStatusCode();
            await Until(() => (string)lPage.mStates.GetCurrentState() == "StateConference");
            (await lOther.PostAsync("calls/" + lRoom + "/leave?user=" + lOtherId + "", null)).EnsureSuccessStatusCode();
            await Until(() => (bool)lPage._IsLeaving);
            await Until(() => lOther.GetStringAsync("calls/" + lRoom).Result == "[]");
        }
        finally
        {
            Environment.SetEnvironmentVariable("DEMENTIA_SERVICE_URL", lOld);
            await lServer.StopAsync();
        }
    }
}
