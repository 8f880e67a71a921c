/*
 * Runs the app's own service singletons against a Backend server started in-process for each test,
 * with its data in a fresh temporary folder. InitializeAsync starts the server on a free port,
 * saves the old DEMENTIA_SERVICE_URL, points it at the new server and initialises Xamarin.Forms;
 * DisposeAsync restores the variable and then stops the server. The tests cover chats,
 * registration and sign-in, appointments, appointment logs and subscription codes, and each reads
 * back through the services what it wrote.
 */
using Dementia;
using Xunit;

// Jobs against the server: the app's own services talk through the Azure client stand-in to
// stubs/Backend on 127.0.0.1 (port 0). Run alone, as they point DEMENTIA_SERVICE_URL at it.
[Collection("ServiceUrl")]
public class BackendTests : IAsyncLifetime
{
	/// <summary>
	/// Kept so DisposeAsync can stop the server this test started.
	/// </summary>
	Microsoft.AspNetCore.Builder.WebApplication _Server;
	/// <summary>
	/// _Data is a new folder per test class instance, and xUnit makes one instance per test, so no
	/// test sees another's data; _OldUrl is null when the variable was unset.
	/// </summary>
	string _OldUrl, _Data = Path.Combine(Path.GetTempPath(), "backend-" + Guid.NewGuid());

	public async Task InitializeAsync()
	{
		// Port 0 lets the operating system choose a free port; StartAsync returns the address
		// actually bound.
		var (lServer, lUrl) = await Backend.Server.StartAsync("http://127.0.0.1:0", _Data);
		_Server = lServer;
		_OldUrl = Environment.GetEnvironmentVariable("DEMENTIA_SERVICE_URL");
		// Set before any service call in the test, so each one reaches this server.
		Environment.SetEnvironmentVariable("DEMENTIA_SERVICE_URL", lUrl);
		Xamarin.Forms.Forms.Init(new Android.App.Activity(), null);
	}

	public async Task DisposeAsync()
	{
		// Setting null removes the variable again if it was unset before.
		Environment.SetEnvironmentVariable("DEMENTIA_SERVICE_URL", _OldUrl);
		await _Server.StopAsync();
	}

	[Fact]
	public async Task ChatSentByOneIsFoundUnreadByTheOther()
	{
		Chat lSent = await ChatService.Instance.SendChat("ann", "Ann", "bob", "Bob", "Kom je vandaag?");

		// Asks for the unread chats between the two ids; the one just sent must be the only one.
		List<Chat> lUnread = await ChatService.Instance.GetChatsUnread("test", "ann", "bob", 0);
		Assert.Equal("Kom je vandaag?", Assert.Single(lUnread).MessageStr);
		Assert.Equal(lSent.Id, lUnread[0].Id);
		// Sent is compared with UTC time, so a server that stored local time shifted by hours
		// would fail this check.
		Assert.True(lUnread[0].Sent > DateTime.UtcNow.AddMinutes(-1));
		// The receiver's unread count is 1 before any status change.
		Assert.Equal(1, await ChatService.Instance.CountChatUnreadMessages("test", "bob"));

		// Setting the status to one past StatusMessage takes the chat out of the unread count,
		// which then drops to 0.
		await ChatService.Instance.UpdateChatStatus(lSent.Id, ChatConstants.StatusMessage + 1);
		Assert.Equal(0, await ChatService.Instance.CountChatUnreadMessages("test", "bob"));
	}

	[Fact]
	public async Task RegisteredAccountSignsInAndAWrongPasswordIsRefused()
	{
		User lUser = new User { Role = "PATIENT", Firstname = "Els", Email = "els@example.nl", ProfileImage = GravatarService.CalculateUrl("els@example.nl") };
		// The account refers to the user through lUser.Id, so the Id must already be set when the
		// user is created.
		Account lAccount = new Account { Username = "els@example.nl", Email = "els@example.nl", Password = "geheim", UserId = lUser.Id };
		Assert.True(await AccountService.Instance.Register(lAccount, lUser));
		// Signing out first means both logins below start signed out.
		AccountService.Instance.SignOut();

		// A wrong password returns false and leaves _IsSignedIn false.
		Assert.False(await AccountService.Instance.Login(new Account { Username = "els@example.nl", Password = "fout" }));
		Assert.False(AccountService.Instance._IsSignedIn);
		Assert.True(await AccountService.Instance.Login(new Account { Username = "els@example.nl", Password = "geheim" }));
		// A right password signs in and loads the registered user.
		Assert.Equal(lUser.Id, AccountService.Instance.User.Id);
	}

	[Fact]
	public async Task AppointmentSavedByOneUserIsReadBack()
	{
		AccountService.Instance.User = new User { Role = "PATIENT", ProfileImage = GravatarService.CalculateUrl(null) };
		Appointment lAppointment = new Appointment { UserId = AccountService.Instance.User.Id, Title = "Kapper", TimeStart = DateTime.Now.AddDays(1) };
		// Create returns a non-null result when the server stored the appointment.
		Assert.NotNull(await AgendaService.Instance.Create(lAppointment));

		// Clear empties the local list, so the Single below counts only what RefreshList brings
		// back from the server.
		AgendaService.Instance.Clear();
		await AgendaService.Instance.RefreshList();
		Assert.Equal("Kapper", Assert.Single(AgendaService.Instance.AgendaList).Title);
	}

	[Fact]
	public async Task AppointmentlogsOfTheUserAndThePatientAreRead()
	{
		AccountService.Instance.User = new User { Role = "MANTELZORGER", ProfileImage = GravatarService.CalculateUrl(null) };
		AccountService.Instance.Patient = new User { Role = "PATIENT", ProfileImage = GravatarService.CalculateUrl(null) };
		foreach (string lUserId in new[] { AccountService.Instance.User.Id, AccountService.Instance.Patient.Id, "someone-else" })
		{
			// One log for the caregiver, one for the patient and one for another id.
			await AppointmentlogService.Instance.Create(new Appointmentlog { UserId = lUserId, AppointmentId = "a1", Date = DateTime.Today });
		}
		await AppointmentlogService.Instance.RefreshList();
		// Worked: three logs exist and two are expected, the caregiver's and the patient's, so the
		// log of "someone-else" is not read.
		Assert.Equal(2, AppointmentlogService.Instance._LogList.Count);
	}

	[Fact]
	public async Task OnlyASubscriptionCodeTheServerHoldsIsRedeemedAndOnlyOnce()
	{
		// The server's code file holds one code, written with a hyphen and worth 30 days.
		File.WriteAllText(Path.Combine(_Data, "Subscriptioncode.json"), "[{\"code\":\"ABCD-1234\",\"days\":30}]");
		User lUser = new User { Role = "MANTELZORGER", ProfileImage = GravatarService.CalculateUrl(null) };
		// The user row goes straight to the server so the code can be redeemed for it.
		await new Microsoft.WindowsAzure.MobileServices.MobileServiceClient(Preferences.AzureMobileServicesUrl).GetTable<User>().InsertAsync(lUser);

		// A code the file does not hold leaves ErrorCode at 405.
		await AccountService.Instance.RequestUseSubscriptionCode(lUser.Id, "WXYZ9876");
		Assert.Equal(405, AccountService.ErrorCode);
		// The stored code typed without its hyphen is accepted and leaves ErrorCode at 0.
		await AccountService.Instance.RequestUseSubscriptionCode(lUser.Id, "ABCD1234");
		Assert.Equal(0, AccountService.ErrorCode);
		// Redeeming the same code again leaves ErrorCode at 406.
		await AccountService.Instance.RequestUseSubscriptionCode(lUser.Id, "ABCD1234");
		Assert.Equal(406, AccountService.ErrorCode);
	}
}
