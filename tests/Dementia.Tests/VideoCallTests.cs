using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using Dementia.Messenger;
using Xunit;

// Video calls: the Messenger classes drive the SDK through the binding and JNIEnv; the room is the server's call room.
[Collection("ServiceUrl")]
public class VideoCallTests
{
    [Fact]
    public async Task CallJoinsTheRoomAndSeesTheOtherSideComeAndGo()
    {
        var (lServer, lUrl) = await Backend.Server.StartAsync("http://127.0.0.1:0", Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()));
        string lOld = Environment.GetEnvironmentVariable("DEMENTIA_SERVICE_URL");
        Environment.SetEnvironmentVariable("DEMENTIA_SERVICE_URL", lUrl);
        try
        {
            NorlaviaService lService = NorlaviaService.Instance;
            Assert.Equal(NorlaviaError.InvalidToken, await lService.AuthorizeAsync(""));
            Assert.Equal(NorlaviaError.Ok, await lService.AuthorizeAsync("app-token"));
            Assert.Equal(NorlaviaError.Ok, await lService.LoginAsync("patient1"));
            Assert.Equal(NorlaviaError.Ok, await lService.Conference.AudioController.InitAudioAsync());

            var lState = new TaskCompletionSource<NorlaviaConferenceState>();
            var lJoined = new TaskCompletionSource<string>();
            var lVideo = new TaskCompletionSource<NorlaviaVideoState>();
            var lLeft = new TaskCompletionSource<string>();
            NorlaviaConference lConference = lService.Conference;
            lConference.ConferenceStateChanged += (s, e) => lState.TrySetResult(s);
            lConference.ParticipantJoined += id => { lConference.VideoController.RegisterRemoteVideo(id); lJoined.TrySetResult(id); };
            lConference.VideoController.RemoteVideoStateChanged += (id, s, e) => lVideo.TrySetResult(s);
            lConference.ParticipantLeft += id => lLeft.TrySetResult(id);
            lConference.Join("cfcaregiver1", "Patient");
            Assert.Equal(NorlaviaConferenceState.Joined, await lState.Task.WaitAsync(TimeSpan.FromSeconds(10)));

            var lOther = new HttpClient { BaseAddress = new Uri(lUrl) };
            (await lOther.PostAsync("calls/cfcaregiver1/join?user=caregiver1", null)).EnsureSuccessStatusCode();
            Assert.Equal("caregiver1", await lJoined.Task.WaitAsync(TimeSpan.FromSeconds(10)));
            Assert.Equal(NorlaviaVideoState.Started, await lVideo.Task.WaitAsync(TimeSpan.FromSeconds(10)));
            (await lOther.PostAsync("calls/cfcaregiver1/leave?user=caregiver1", null)).EnsureSuccessStatusCode();
            Assert.Equal("caregiver1", await lLeft.Task.WaitAsync(TimeSpan.FromSeconds(10)));
            lConference.Leave();
        }
        finally
        {
            Environment.SetEnvironmentVariable("DEMENTIA_SERVICE_URL", lOld);
            await lServer.StopAsync();
        }
    }
}
