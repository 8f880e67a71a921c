/*
 * Runs the account flows end to end, as a user would through the pages. Each test starts a backend
 * server with its own data folder and points the app at it through DEMENTIA_SERVICE_URL, with a
 * fresh HOME. It then inserts one PATIENT user with its account and runs the Android host on a
 * thread of its own for the chosen device kind. Tests find the page being shown by walking through
 * page containers, fill entries found by placeholder, and run the commands of controls found by
 * their text on the main thread. Dialog answers are queued in UserDialogs.Answers, and printed
 * messages are caught with Printed.
 */
using System.Windows.Input;
using Acr.UserDialogs;
using Android.OS;
using Dementia;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xunit;

// The account jobs as a user does them: the app started through MainActivity (AndroidHost), its pages, the server stand-in.
[Collection("ServiceUrl")]
public class AccountJobTests : IAsyncLifetime
{
	Microsoft.AspNetCore.Builder.WebApplication _Server;
	string _OldUrl, _OldHome;
	Thread _Host;

	public async Task InitializeAsync()
	{
		// Port 0 lets the system pick a free port. The URL that comes back is the one both the app
		// and the inserting client use.
		var (lServer, lUrl) = await Backend.Server.StartAsync("http://127.0.0.1:0", Path.Combine(Path.GetTempPath(), "backend-" + Guid.NewGuid()));
		_Server = lServer;
		// Both old values are put back in DisposeAsync, since the variables are process-wide.
		_OldUrl = Environment.GetEnvironmentVariable("DEMENTIA_SERVICE_URL");
		_OldHome = Environment.GetEnvironmentVariable("HOME");
		Environment.SetEnvironmentVariable("DEMENTIA_SERVICE_URL", lUrl);
		// A new empty home each test, so nothing the app keeps there (such as the login a later
		// start uses) carries over between tests.
		Environment.SetEnvironmentVariable("HOME", Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName);
		User lUser = new User { Role = "PATIENT", Firstname = "Els", ProfileImage = GravatarService.CalculateUrl("els@example.nl") };
		lUser.AddUniqueId();
		// AccountService.Instance is one object shared by all tests, so a token left by an earlier
		// test is cleared.
		AccountService.Instance.AuthenticationToken = null;
		var lClient = new Microsoft.WindowsAzure.MobileServices.MobileServiceClient(lUrl);
		// The account row below takes its UserId from lUser.Id, so the user is inserted first.
		await lClient.GetTable<User>().InsertAsync(lUser);
		await lClient.GetTable<Account>().InsertAsync(new Account { Username = "els@example.nl", Email = "els@example.nl", Password = "geheim", UserId = lUser.Id });
	}

	public async Task DisposeAsync()
	{
		// The host stops first, so the app is no longer running while the account state and
		// environment are reset.
		Stop();
		AccountService.Instance.SignOut();
		Environment.SetEnvironmentVariable("DEMENTIA_SERVICE_URL", _OldUrl);
		Environment.SetEnvironmentVariable("HOME", _OldHome);
		await _Server.StopAsync();
	}

	void Start(string pDevice)
	{
		// Main keeps running the main looper until it is quit, so it needs a thread of its own.
		// IsBackground keeps a host that never ends from holding the test process open.
		_Host = new Thread(() => AndroidHost.Program.Main(new[] { "--device", pDevice })) { IsBackground = true };
		_Host.Start();
	}

	void Stop()
	{
		if (_Host == null) return;
		// Quitting the main looper lets Main return. Clearing Application.Current makes Shown give
		// null until the next Start.
		Looper.MainLooper.Quit();
		_Host.Join();
		_Host = null;
		Application.Current = null;
	}

	static Page Shown()
	{
		Page lShown = Application.Current?.MainPage;
		// For example, a NavigationPage whose current page is a TabbedPage yields that tab's
		// current page.
		while (lShown is IPageContainer<Page> lContainer && lContainer.CurrentPage != null)
			lShown = lContainer.CurrentPage;
		return lShown;
	}

	static async Task<Page> WaitFor(string pPage)
	{
		// At most 600 tries 100 ms apart, about a minute. After that the Assert fails, naming the
		// expected and the shown page.
		for (int i = 0; i < 600 && Shown()?.GetType().Name != pPage; i++)
			await Task.Delay(100);
		Assert.Equal(pPage, Shown()?.GetType().Name);
		return Shown();
	}

	/// <summary>
	/// Depth-first: the element itself, then each logical child's subtree.
	/// </summary>
	static IEnumerable<Element> All(Element pElement) => new[] { pElement }.Concat(((IElementController)pElement).LogicalChildren.SelectMany(All));

	/// <summary>
	/// First throws when no entry has that placeholder.
	/// </summary>
	static Entry EntryOf(Element pView, string pPlaceholder) => All(pView).OfType<Entry>().First(e => e.Placeholder == pPlaceholder);

	// Taps the control showing pText once the page shows it.
	static async Task Tap(Element pView, string pText)
	{
		Element lButton = null;
		// Any element with a matching Text and a Command property counts, found by reflection.
		// Until keeps retrying while the page is still being built.
		await VideoCallTests.Until(() => (lButton = All(pView).FirstOrDefault(e => (string)e.GetType().GetProperty("Text")?.GetValue(e) == pText && e.GetType().GetProperty("Command") != null)) != null);
		ICommand lCommand = ((dynamic)lButton).Command;
		// The command runs on the main thread, where the app does its UI work. Tap returns without
		// waiting for it to finish.
		Device.BeginInvokeOnMainThread(() => lCommand.Execute(null));
	}

	// Starts the tablet and signs Els in by hand; returns her day page.
	async Task<Page> SignIn()
	{
		Start("tablet");
		Page lPage = await WaitFor("AanmeldenPage");
		EntryOf(lPage, Strings.EntryEmail).Text = "els@example.nl";
		// Without a password the page tells her so (she takes the alert away) and takes input again.
		EntryOf(lPage, Strings.EntryPassword).Text = "";
		// Answers left by an earlier step are dropped. The true then closes the password alert.
		UserDialogs.Answers.Clear();
		UserDialogs.Answers.Enqueue(true);
		await Tap(lPage, Strings.Aanmelden);
		// The queue empties only once the alert has taken the answer, so the page has reacted
		// before the password is typed.
		await VideoCallTests.Until(() => UserDialogs.Answers.Count == 0);
		EntryOf(lPage, Strings.EntryPassword).Text = "geheim";
		await Tap(lPage, Strings.Aanmelden);
		return await WaitFor("MijnDagPage");
	}

	// Opens the settings as the OPTIES tab does.
	static async Task<Page> Settings(Page pDay)
	{
		// true lets Activator use a constructor that is not public.
		Device.BeginInvokeOnMainThread(() => pDay.Navigation.PushAsync((Page)Activator.CreateInstance(typeof(App).Assembly.GetType("Dementia.InstellingenPage"), true)));
		return await WaitFor("InstellingenPage");
	}

	[Fact]
	public async Task TabletSignsInByHandAndAtTheNextStartByItself()
	{
		Start("tablet");
		Page lPage = await WaitFor("AanmeldenPage");
		EntryOf(lPage, Strings.EntryEmail).Text = "els@example.nl";
		EntryOf(lPage, Strings.EntryPassword).Text = "fout";
		using (var lPrinted = new Printed())
		{
			await Tap(lPage, Strings.Aanmelden);
			await VideoCallTests.Until(() => lPrinted.Shows(string.Format(Strings.InvalidLoginUser, "els@example.nl")));
		}
		EntryOf(lPage, Strings.EntryPassword).Text = "geheim";
		await Tap(lPage, Strings.Aanmelden);
		await WaitFor("MijnDagPage");
		Assert.Equal("Els", AccountService.Instance.User.Firstname);

		// The next start signs in with the login Akavache keeps, nobody types.
		Stop();
		// Clearing the shared instance's in-memory sign-in leaves only what was kept under HOME
		// for the second start to sign in with.
		AccountService.Instance._IsSignedIn = false;
		AccountService.Instance._LoginInfo = null;
		Start("tablet");
		await WaitFor("MijnDagPage");
		Assert.True(AccountService.Instance._IsSignedIn);
	}

	[Fact]
	public async Task AForgottenPasswordIsResetWithTheCodeSentByMail()
	{
		Start("tablet");
		Page lPage = await WaitFor("AanmeldenPage");
		// This answers the prompt for the address the reset code goes to.
		UserDialogs.Answers.Enqueue("els@example.nl");
		await Tap(lPage, Strings.Update);
		lPage = await WaitFor("WachtwoordPage");

		// The server's Outbox table holds the mail that was sent. Its first row carries the code
		// used below.
		var lMail = JArray.Parse(await new HttpClient().GetStringAsync(Preferences.AzureMobileServicesUrl + "tables/Outbox"));
		// The test expects this code to be rejected with ErrorInvalidConfirmcode.
		EntryOf(lPage, Strings.Bevestigingscode).Text = "000000";
		EntryOf(lPage, Strings.EntryPassword).Text = "nieuw123";
		EntryOf(lPage, Strings.EntryPasswordVerify).Text = "nieuw123";
		using (var lPrinted = new Printed())
		{
			await Tap(lPage, Strings.Edit);
			await VideoCallTests.Until(() => lPrinted.Shows(string.Format(Strings.ErrorInvalidConfirmcode, "000000")));
		}
		EntryOf(lPage, Strings.Bevestigingscode).Text = (string)lMail[0]["code"];
		await Tap(lPage, Strings.Edit);
		await WaitFor("RxInitPage");
		// Signing in with the new password proves the server stored it.
		Assert.True(await AccountService.Instance.Login(new Account { Username = "els@example.nl", Password = "nieuw123" }));
	}

	[Theory]
	[InlineData("piet@example.nl")]
	[InlineData("piet@student.hogeschool.nl")] // a subdomain
	public async Task ANewCareReceiverRegistersOnTheTabletAndIsSignedIn(string pEmail)
	{
		Start("tablet");
		await Tap(await WaitFor("AanmeldenPage"), Strings.Registreren);
		Page lPage = await WaitFor("RegistrerenPage");
		EntryOf(lPage, Strings.EntryFirstname).Text = "Piet";
		EntryOf(lPage, Strings.EntryLastname).Text = "Jansen";
		EntryOf(lPage, Strings.EntryEmail).Text = pEmail;
		EntryOf(lPage, Strings.EntryPassword).Text = EntryOf(lPage, Strings.EntryPasswordVerify).Text = "geheim12";
		await Tap(lPage, Strings.RegisterAsCarereceiver);
		// Signed in, the page shows the new profile (after the sign-in and the save it waits for).
		await VideoCallTests.Until(() => All(lPage).Any(e => e.GetType().Name == "RegistrerenViewGegevens" && ((VisualElement)e).IsVisible) && !AccountService.Instance._IsBusy);
		Assert.Equal("Piet", AccountService.Instance.User.Firstname);
		var lClient = new Microsoft.WindowsAzure.MobileServices.MobileServiceClient(Preferences.AzureMobileServicesUrl);
		// Single also proves exactly one such user was created.
		var lUser = (await lClient.GetTable<User>().Where(u => u.Firstname == "Piet").ToListAsync()).Single();
		Assert.Equal(lUser.Id, (await lClient.GetTable<Account>().Where(a => a.Username == pEmail).ToListAsync()).Single().UserId);
		Assert.Equal("PATIENT", lUser.Role);
	}

	[Theory]
	[InlineData("tablet", "AanmeldenPage", "RegistrerenPage")]
	[InlineData("phone", "MobileAanmeldenPage", "MobileRegistrerenPage")]
	public async Task ARegistrationWithoutTheServerTellsTheUser(string pDevice, string pLogin, string pPage)
	{
		Start(pDevice);
		await Tap(await WaitFor(pLogin), Strings.Registreren);
		Page lPage = await WaitFor(pPage);
		EntryOf(lPage, Strings.EntryFirstname).Text = "Piet";
		EntryOf(lPage, Strings.EntryLastname).Text = "Jansen";
		EntryOf(lPage, Strings.EntryEmail).Text = "piet@example.nl";
		EntryOf(lPage, Strings.EntryPassword).Text = EntryOf(lPage, Strings.EntryPasswordVerify).Text = "geheim12";
		// Changed only after the pages are up, so the start itself works and only the registration
		// meets the unreachable address.
		Environment.SetEnvironmentVariable("DEMENTIA_SERVICE_URL", "http://127.0.0.1:9/"); // the network is gone
		using (var lPrinted = new Printed())
		{
			// The tablet registers care receivers, the phone caretakers.
			await Tap(lPage, pDevice == "tablet" ? Strings.RegisterAsCarereceiver : Strings.RegisterAsCaretaker);
			await VideoCallTests.Until(() => lPrinted.Shows(Strings.ErrorAndTryAgain));
		}
	}

	[Fact]
	public async Task SigningOutInTheSettingsReturnsToTheLoginPageForGood()
	{
		await Tap(await Settings(await SignIn()), Strings.SignOut);
		await WaitFor("AanmeldenPage");
		Assert.False(AccountService.Instance._IsSignedIn);
		Assert.Null(AccountService.Instance.User);
	}

	[Fact]
	public async Task ASubscriptionCodeRedeemedInTheSettingsExtendsTheSubscription()
	{
		var lSettings = await Settings(await SignIn());
		var lClient = new Microsoft.WindowsAzure.MobileServices.MobileServiceClient(Preferences.AzureMobileServicesUrl);
		// The server gets a code worth 30 days. An unknown code is tried first and must be
		// refused.
		await new HttpClient().PostAsync(Preferences.AzureMobileServicesUrl + "tables/Subscriptioncode", new StringContent("{\"code\":\"ABCD1234\",\"days\":30}", System.Text.Encoding.UTF8, "application/json"));
		UserDialogs.Answers.Enqueue("WXYZ9876");
		using (var lPrinted = new Printed())
		{
			await Tap(lSettings, Strings.SubscriptionCodeSend);
			await VideoCallTests.Until(() => lPrinted.Shows(string.Format(Strings.ErrorCodeOnBekendOpServer, "WXYZ9876")));
		}
		// The same code with a leading space, lower case and a dash; the test expects the app to
		// still match it to ABCD1234.
		UserDialogs.Answers.Enqueue(" abcd-1234");
		await Tap(lSettings, Strings.SubscriptionCodeSend);
		// Above 29 days from now, since the code adds 30.
		await VideoCallTests.Until(() => AccountService.Instance.User.ValidUntil > DateTime.Now.AddDays(29));
	}
}

// What the app prints (the dialogs stand-in prints each dialog it shows) while this is kept.
sealed class Printed : StringWriter
{
	/// <summary>
	/// Kept so Dispose can put the console back.
	/// </summary>
	readonly TextWriter _Old = Console.Out;

	/// <summary>
	/// From here on, everything written to the console lands in this writer.
	/// </summary>
	public Printed() { Console.SetOut(this); }

	// Console.Out writes under its own lock.
	public bool Shows(string pText) { lock (Console.Out) return ToString().Contains(pText); }

	protected override void Dispose(bool pDisposing) { Console.SetOut(_Old); base.Dispose(pDisposing); }
}
