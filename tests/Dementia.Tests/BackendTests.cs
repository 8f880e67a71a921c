using Dementia;
using Xunit;

// Jobs against the server: the app's own services talk through the Azure client stand-in to
// stubs/Backend on 127.0.0.1 (port 0). Run alone, as they point DEMENTIA_SERVICE_URL at it.
[Collection("ServiceUrl")]
public class BackendTests : IAsyncLifetime
{
	Microsoft.AspNetCore.Builder.WebApplication _Server;
	string _OldUrl;

	public async Task InitializeAsync()
	{
		var (lServer, lUrl) = await Backend.Server.StartAsync("http://127.0.0.1:0", Path.Combine(Path.GetTempPath(), "backend-" + Guid.NewGuid()));
		_Server = lServer;
		_OldUrl = Environment.GetEnvironmentVariable("DEMENTIA_SERVICE_URL");
		Environment.SetEnvironmentVariable("DEMENTIA_SERVICE_URL", lUrl);
	}

	public async Task DisposeAsync()
	{
		Environment.SetEnvironmentVariable("DEMENTIA_SERVICE_URL", _OldUrl);
		await _Server.StopAsync();
	}

	[Fact]
	public async Task ChatSentByOneIsFoundUnreadByTheOther()
	{
		Chat lSent = await ChatService.Instance.SendChat("ann", "Ann", "bob", "Bob", "Kom je vandaag?");

		List<Chat> lUnread = await ChatService.Instance.GetChatsUnread("test", "ann", "bob", 0);
		Assert.Equal("Kom je vandaag?", Assert.Single(lUnread).MessageStr);
		Assert.Equal(lSent.Id, lUnread[0].Id);
		Assert.True(lUnread[0].Sent > DateTime.UtcNow.AddMinutes(-1));
		Assert.Equal(1, await ChatService.Instance.CountChatUnreadMessages("test", "bob"));

		await ChatService.Instance.UpdateChatStatus(lSent.Id, ChatConstants.StatusMessage + 1);
		Assert.Equal(0, await ChatService.Instance.CountChatUnreadMessages("test", "bob"));
	}
}
