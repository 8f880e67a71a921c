/*
 * Drives the contact screens end to end: chat, logbook notes, the moment album, the contact list
 * and video calls. InitializeAsync makes a carer and a patient, signs in as the carer with the
 * patient set, and clears MomentService's album. Tests work pages built by name with New, read
 * private fields with Field and call page methods through Call. They then await Until on server
 * rows read by Rows, on pushes captured by Pushes, or on printed dialog lines captured by Printed.
 */
using System.Net.Http;
using System.Reflection;
using Dementia;
using Microsoft.WindowsAzure.MobileServices;
using Xamarin.Forms;
using Xunit;

// The contact jobs (chat, logbook, album, calls) driven through the pages as a user does, against the server stand-in.
[Collection("ServiceUrl")]
public class ContactJobTests : JobTest
{
    public override async Task InitializeAsync()
    {
        await base.InitializeAsync();
        // NewCarerAndPatient supplies _Carer and _Patient for the account set below.
        await NewCarerAndPatient();
        AccountService.Instance.User = _Carer;
        AccountService.Instance.Patient = _Patient;
        AccountService.Instance.Account = new Account { Id = "a1", UserId = _Carer.Id };
        MomentService.Instance.Clear(); // no album of an earlier test's server
    }

    /// <summary>
    /// Call invokes a public method by name on the object's runtime type, so methods of pages built
    /// by name can be reached.
    /// </summary>
    static object Call(object pObject, string pName, params object[] pArgs) => pObject.GetType().GetMethod(pName).Invoke(pObject, pArgs);

    [Fact]
    public async Task ChatsTypedOnThePhoneAreStoredPushedAndShownOnTheContactsTablet()
    {
        // lEls yields the pushes sent to the patient so far, as text that is searched below.
        var lEls = await Pushes(_Patient);
        var lPhone = New("MobileChatPage", _Patient);
        foreach (var lText in new[] { "Hallo Els", "Tot straks, kamer #12" })
        {
            // mSendBtn is read as dynamic, so its Command runs whatever its declared type.
            await OnMain(() => { Field<Editor>(lPhone, "mEditor").Text = lText; Field<dynamic>(lPhone, "mSendBtn").Command.Execute(null); return 0; });
            // Each message is awaited as its own server row before the next is typed.
            await Until(() => Rows<Chat>().Result.Any(c => c.Message == lText));
        }
        // The push for a chat carries cmd=chat in its payload.
        await Until(() => lEls().Contains("cmd=chat"));
        await Until(() => lEls().Contains("str=Tot straks, kamer #12;")); // the whole text, '#' too
        foreach (var lChat in await Rows<Chat>()) // sent last evening
        {
            // Today at midnight minus three hours, plus 53 or 54 minutes, gives yesterday at 21:53
            // and 21:54, the times matched on the tablet.
            lChat.Sent = DateTime.Today.AddHours(-3).AddMinutes(lChat.Message == "Hallo Els" ? 53 : 54);
            await new MobileServiceClient(Preferences.AzureMobileServicesUrl).GetTable<Chat>().UpdateAsync(lChat);
        }
        // Eighteen more messages from carer to patient through ChatService, on top of the two
        // above.
        for (int i = 0; i < 18; i++) // and more since: over twenty in all
            await ChatService.Instance.SendChat(_Carer.UniqueId, _Carer.FullName, _Patient.UniqueId, _Patient.FullName, "Groet " + i);
        // Els opens Jan's chat on her tablet.
        (AccountService.Instance.User, AccountService.Instance.Patient, AccountService.Instance.Account) = (_Patient, null, new Account { Id = "a2", UserId = _Patient.Id });
        // The contact page is opened for the carer, as the patient who is now signed in.
        var lPage = await OnMain(() => Show(New("ContactPage", new ContactInfoView(_Carer))));
        // Every label's formatted text is joined, with newlines turned into spaces, so one pattern
        // can span the bubbles.
        Func<string> lShown = () => OnMain(() => string.Concat(All(lPage).OfType<Label>().Select(l => l.FormattedText?.ToString()))).Result.Replace("\n", " ");
        await Until(() => lShown().Contains("Tot straks"));
        // Both old messages must show with their times and in order, among the later twenty.
        Assert.Matches("Hallo Els .*21:53.*Tot straks, kamer #12 .*21:54", lShown());
        await ChatService.Instance.SendChat(_Carer.UniqueId, _Carer.FullName, _Patient.UniqueId, _Patient.FullName, "Ben er zo"); // from his phone, while her chat is open
        (_Patient.RechtenContact, _Patient.RechtenContactChat) = (true, true);
        foreach (var lText in new[] { "Fijn", "Tot zo" }) // she answers twice before his push comes in
        {
            // Her answers go through the same editor and send button as on the phone.
            await OnMain(() => { Field<Editor>(lPage, "mEditor").Text = lText; Field<dynamic>(lPage, "mSendBtn").Command.Execute(null); return 0; });
            await Until(() => lShown().Contains(lText));
        }
        // SetDeviceInfo runs before the push is handed to ProcessMessage.
        RxNotificationHub.SetDeviceInfo();
        RxNotificationHub.ProcessMessage("", "fid=" + _Carer.UniqueId + ";cmd=chat;"); // as her device's receiver hands on the push
        // The carer's message sent while the chat was open appears only after the push is
        // processed.
        await Until(() => lShown().Contains("Ben er zo"));
    }

    [Theory]
    [InlineData("AddLogPage")]
    [InlineData("MobileLogbookEditPage")]
    public async Task ANoteWrittenInTheLogbookIsStoredForThePatient(string pPage)
    {
        // Opens the page on pItem (null: a new note), types pText, picks category pCategory (if any) and saves.
        Task Write(MijnLogItem pItem, string pText, int pCategory = -1) => OnMain(async () =>
        {
            // The page is built by name from today's date, an empty list of log items, pItem and
            // false.
            var lPage = await Show(New(pPage, DateTime.Today, new List<MijnLogItem>(), pItem, false));
            Field<RxLabelEditor>(lPage, "mEditor").Entry.Text = pText;
            if (pCategory >= 0)
                Field<RxLabelPicker>(lPage, "mCategorie").Picker.SelectedIndex = pCategory;
            Button(lPage, Strings.Save).Command.Execute(null);
            return 0;
        });
        await Write(null, "Goed geslapen", 3);
        await Until(() => Rows<Userlog>().Result.Count == 1);
        var lLog = (await Rows<Userlog>()).Single();
        // The stored note holds the text, the patient as UserId, the carer as OwnerId and category
        // 3.
        Assert.Equal(("Goed geslapen", _Patient.Id, _Carer.Id, 3), (lLog.Comments, lLog.UserId, lLog.OwnerId, lLog.Category));
        await Write(new MijnLogItem(lLog), "Slecht geslapen"); // the edited note keeps its category
        await Until(() => Rows<Userlog>().Result.Single().Comments == "Slecht geslapen");
        // No category was picked on the edit, yet it still holds 3.
        Assert.Equal(3, (await Rows<Userlog>()).Single().Category);
    }

    [Theory]
    [InlineData("MomentsPage")]
    [InlineData("MobileMomentsPage")]
    public async Task TheAlbumShowsTheMomentsSharedWithThePatient(string pPage)
    {
        // Printed collects the printed lines until it is disposed at the end of the test.
        using var lPrinted = new Printed();
        _Carer.Firstname = "Jan & Els"; // the sender's name has the page's separators
        // A moment of three bytes titled Zee, shared with the patient.
        await MomentService.Instance.SendMoment(new MemoryStream(new byte[] { 1, 2, 3 }), new List<User> { _Patient }, DateTime.Now, "Zee", "", "zee.jpg");
        var lPage = await OnMain(() => Show(New(pPage)));
        // _SourceData is looked up whether it is public or not.
        var lAlbum = lPage.GetType().GetProperty("_SourceData", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
        await Until(() => lAlbum.GetValue(lPage) is List<MomentViewModel> l && l.Count == 1);
        Assert.Equal("Zee", ((List<MomentViewModel>)lAlbum.GetValue(lPage))[0]._Title);
        if (lPage is MobileMomentsPage lPhone) // its carousel shows the moment in the album's page, which gets it (InitMoments) once loaded
        {
            // The phone's current moment view is awaited until it reports _IsLoaded.
            await Until(() => OnMain(() => lPhone.GetCurrentMomentView()?._IsLoaded == true).Result);
            var lView = await OnMain(() => lPhone.GetCurrentMomentView());
            Assert.Contains("function InitMoments", ((HtmlWebViewSource)lView.Source).Html);
            Assert.Equal("Zee", ((MomentViewModel)lView.BindingContext)._Title);
            // The printed lines must hold the sender's name with its ampersand turned into a plus.
            Assert.True(lPrinted.Shows(";o=Jan + Els"));
        }
    }

    [Theory]
    [InlineData("MomentsPage")]
    [InlineData("MobileMomentsPage")]
    public async Task ANewMomentFromTheAlbumIsSavedUnderTheTypedTitleAndShown(string pAlbum)
    {
        var lEls = await Pushes(_Patient);
        await MomentService.Instance.SendMoment(new MemoryStream(new byte[] { 1, 2, 3 }), new List<User> { _Patient }, DateTime.Now, "Strand", "", "strand.jpg");
        string lPhoto = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".jpg");
        File.WriteAllBytes(lPhoto, new byte[] { 255, 216, 1, 2 });
        // The picker gets the written file's path and the dialog gets the library choice, so the
        // photo step needs no user.
        XLabs.Platform.Services.Media.MediaPicker.Pictures.Enqueue(lPhoto);
        Acr.UserDialogs.UserDialogs.Answers.Enqueue(Strings.SelectPhotoFromLibrary);
        var lAlbum = New(pAlbum);
        // lShown counts the album's moments, giving 0 while _SourceData is null.
        Func<int> lShown = () => (lAlbum.GetType().GetProperty("_SourceData", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(lAlbum) as List<MomentViewModel>)?.Count ?? 0;
        await OnMain(() => Show(lAlbum));
        await Until(() => lShown() == 1);
        await OnMain(() => Call(lAlbum, "EditNew")); // "+": a new moment under a unique title
        // Top is awaited until a page other than the album is on top, the new moment's edit page.
        await Until(() => Top(lAlbum) != lAlbum);
        var lPage = Top(lAlbum);
        await OnMain(() => { All(lPage).OfType<RxLabelEntry>().Single(e => e.Text == Strings.MomentSetUniqueTitle).Entry.Text = "Zee"; return Call(lPage, "MomentImageClicked"); }); // the title typed in its header row, then a photo
        await Until(() => OnMain(() => ((System.Collections.IList)All(lPage).OfType<ListView>().Single().ItemsSource).Count == 3).Result); // header, photo, add row
        await Tap(lPage, Strings.Save);
        await Until(() => Rows<Moment>().Result.Any(m => m.Title == "Zee"));
        // The bytes fetched from the stored MomentUrl must match the written file exactly.
        Assert.Equal(new byte[] { 255, 216, 1, 2 }, await _Http.GetByteArrayAsync((await Rows<Moment>()).Single(m => m.Title == "Zee").MomentUrl));
        await Until(() => lShown() == 2); // back in the album
        // The push to the patient carries type=moments.
        await Until(() => lEls().Contains("type=moments")); // her tablet reloads its album
    }

    [Fact]
    public async Task AMomentDeletedOnTheTabletIsGoneFromTheServer()
    {
        await MomentService.Instance.SendMoment(new MemoryStream(new byte[] { 1, 2, 3 }), new List<User> { _Patient }, DateTime.Now, "Zee", "", "zee.jpg");
        // The album is reloaded from the server, so GetThisMoment can find Zee.
        await MomentService.Instance.GetMomentsDb(true);
        Acr.UserDialogs.UserDialogs.Answers.Enqueue(true); // yes, delete it
        // Delete asks, and the queued yes answers it.
        await OnMain(async () => { var p = await Show(New("MomentEditPage", "Zee", MomentService.Instance.GetThisMoment("Zee"))); await Tap(p, Strings.DELETE); return 0; });
        await Until(() => Rows<Moment>().Result.Count == 0);
    }

    [Theory]
    [InlineData("MobileMomentEditPage", nameof(Strings.CANCEL))]
    [InlineData("MobileMomentEditPage", nameof(Strings.DELETE))]
    [InlineData("MobileMomentEditPage", nameof(Strings.Save))]
    [InlineData("MomentEditPage", nameof(Strings.CANCEL))]
    [InlineData("MomentEditPage", nameof(Strings.Save))]
    public async Task PhotosAddedOrRemovedInAMomentStayOnTheServerOnlyAsSavedDiscardedOrDeleted(string pPage, string pButton)
    {
        // Two photos sent under the same title Zee form the one moment that is edited.
        foreach (var lFile in new[] { "zee.jpg", "duin.jpg" })
            await MomentService.Instance.SendMoment(new MemoryStream(new byte[] { 1, 2, 3 }), new List<User> { _Patient }, DateTime.Now, "Zee", "", lFile);
        await MomentService.Instance.GetMomentsDb(true);
        // The ids stored before the edit are the set that Cancel must restore.
        var lStored = (await Rows<Moment>()).Select(m => m.Id).ToList();
        var lRemoved = (await Rows<Moment>()).Single(m => m.Filename == "zee.jpg").Id;
        string lPhoto = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".jpg");
        File.WriteAllBytes(lPhoto, new byte[] { 255, 216, 1, 2 });
        XLabs.Platform.Services.Media.MediaPicker.Pictures.Enqueue(lPhoto);
        Acr.UserDialogs.UserDialogs.Answers.Enqueue(Strings.SelectPhotoFromLibrary);
        var lPage = await OnMain(() => Show(New(pPage, "Zee", MomentService.Instance.GetThisMoment("Zee"))));
        // The picked photo is added to _MomentNewList.
        await OnMain(() => Call(lPage, "MomentImageClicked"));
        await Until(() => OnMain(() => Field<List<Moment>>(lPage, "_MomentNewList").Count == 1).Result);
        // The added photo is on the server before any button is tapped: it is the only id not in
        // lStored.
        var lAdded = (await Rows<Moment>()).Single(m => !lStored.Contains(m.Id)).Id;
        MomentEditCell lRow = null; // the row of the photo "zee.jpg"
        // Rows are reached through their elements' parents and matched by the Id of their item.
        await Until(() => (lRow = OnMain(() => All(lPage).Select(e => e.Parent).OfType<MomentEditCell>().FirstOrDefault(c => (c.BindingContext as MomentEditViewModel)?._Item?.Id == lRemoved)).Result) != null);
        Acr.UserDialogs.UserDialogs.Answers.Enqueue(true); // yes, remove this photo (its row's button)
        await OnMain(() => { Field<dynamic>(lRow, "_QuitBtn").Command.Execute(null); return 0; });
        await Until(() => OnMain(() => Field<List<Moment>>(lPage, "_MomentDeleteList").Count == 1).Result);
        // Save asks nothing, while Cancel and Delete each take one more yes.
        if (pButton != nameof(Strings.Save))
            Acr.UserDialogs.UserDialogs.Answers.Enqueue(true); // yes, discard the changes / delete the moment
        // The button's text is read from the Strings property named by pButton.
        await Tap(lPage, (string)typeof(Strings).GetProperty(pButton).GetValue(null));
        // Expected ids: Cancel leaves the two original photos, Delete leaves none, and Save leaves
        // duin.jpg plus the added photo.
        var lLeft = pButton == nameof(Strings.CANCEL) ? lStored : pButton == nameof(Strings.DELETE) ? new List<string>() : lStored.Where(i => i != lRemoved).Append(lAdded).ToList();
        await Until(() => Rows<Moment>().Result.Select(m => m.Id).OrderBy(i => i).SequenceEqual(lLeft.OrderBy(i => i))); // the server
        // The album in MomentService must end with the same ids as the server.
        await Until(() => MomentService.Instance.GetThisMoment("Zee").Select(m => m.Id).OrderBy(i => i).SequenceEqual(lLeft.OrderBy(i => i))); // the album
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public async Task APhotoThatCannotBeReadOrUploadedIsReportedOnThePhone(bool pUnreadable)
    {
        string lPhoto = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".jpg");
        // An unreadable photo is a path with no file written. Otherwise the file exists but the
        // server is stopped.
        if (!pUnreadable)
        {
            File.WriteAllBytes(lPhoto, new byte[] { 255, 216, 1, 2 });
            await _Server.StopAsync(); // the upload fails
        }
        XLabs.Platform.Services.Media.MediaPicker.Pictures.Enqueue(lPhoto);
        Acr.UserDialogs.UserDialogs.Answers.Enqueue(Strings.SelectPhotoFromLibrary);
        using var lPrinted = new Printed();
        await OnMain(async () => Call(await Show(New("MobileMomentEditPage", "Zee", null)), "MomentImageClicked"));
        // The loading dialog must close before the error line, with the two printed on consecutive
        // lines.
        await Until(() => lPrinted.Shows("[dialog] loading: hidden" + Environment.NewLine + "[dialog] error: " + Strings.ErrorAndTryAgain));
    }

    [Fact]
    public async Task TheTabletContactListShowsThePatientItsCaregiver()
    {
        // Coupling by the patient's code makes the carer her friend.
        Assert.True(await FriendService.Instance.CreateFriendshipByCode(_Patient.CouplingCode));
        (AccountService.Instance.User, AccountService.Instance.Patient) = (_Patient, null);
        // ContactView is built by reflection with its non-public constructor allowed, and then
        // refreshed.
        var lView = await OnMain(async () => { var v = Activator.CreateInstance(typeof(App).Assembly.GetType("Dementia.ContactView"), true); Call(v, "RefreshContacts", true); return v; });
        // The card list sits in the private _ContactList of the private mContacts.
        var lCards = (System.Collections.IList)Field<object>(Field<object>(lView, "mContacts"), "_ContactList");
        await Until(() => lCards.Count == 1);
        // The one card belongs to the carer.
        Assert.Equal(_Carer.Id, ((ContactInfoView)lCards[0]).User.Id);
    }

    [Fact]
    public async Task CallingAContactRingsItsDeviceWithAConnectRequest()
    {
        var lEls = await Pushes(_Patient);
        // Opening the video call page on the patient with guid g1 starts the call.
        await OnMain(() => Show(new RxVideoCallPage(_Patient, "g1", true)));
        await Until(() => lEls().Contains("cmd=connect"));
    }

    [Fact]
    public async Task AConnectPushOpensTheAnswerPageWhoseAcceptReachesTheCaller()
    {
        // Pushes to both sides are captured, the carer's for the accept and the patient's for the
        // cancel.
        var (lJan, lEls) = (await Pushes(_Carer), await Pushes(_Patient));
        Assert.True(await FriendService.Instance.CreateFriendshipByCode(_Patient.CouplingCode)); // Jan her friend, not set as her caregiver
        // Els's tablet: signed in, her friends made her contacts as at sign-in, the answering responders on.
        (AccountService.Instance.User, AccountService.Instance.Patient, AccountService.Instance.Mantelzorger) = (_Patient, null, null);
        AccountService.Instance.Account = new Account { Id = "a2", UserId = _Patient.Id };
        AccountService.Instance._IsSignedIn = true;
        MobileVideoChatPage._IsOpened = false; // no call open on her tablet (an earlier test's page stays marked open)
        // Friends are made contacts as at sign-in, so the caller is known when the push comes.
        await AccountService.Instance.AddFriendsToContacts(true, false);
        RxNotificationHub.SetDeviceInfo();
        // The patient's unique id is registered as a tag before the responders are activated.
        RxNotificationHub.OnTagsRegistered(new[] { _Patient.UniqueId });
        RxNotificationHub._Responders.ActivateResponder();
        try
        {
            Page lPage = null;
            // The handler keeps the first MobileVideoCallPage that appears and leaves any earlier
            // value for other pages.
            Application.Current.PageAppearing += (s, p) => lPage = p.GetType().Name == "MobileVideoCallPage" ? p : lPage;
            // The connect push names the sender, the target, the command and the call guid.
            RxNotificationHub.ProcessMessage("", "fid=" + _Carer.UniqueId + ";tid=" + _Patient.UniqueId + ";cmd=connect;guid=g2;");
            await Until(() => lPage != null);
            // Accept is run through the private _AcceptButton's command.
            await OnMain(async () => { Field<RxImageButton>(lPage, "_AcceptButton").Command.Execute(null); return 0; });
            await Until(() => lJan().Contains("cmd=accept"));
            // The patient's own push log must receive a cancel after the accept.
            await Until(() => lEls().Contains("cmd=cancel")); // her other devices stop ringing
        }
        finally
        {
            // The responders and the sign-in are reset even when a wait throws, so later tests
            // start without them.
            RxNotificationHub._Responders.DeactivateResponder();
            AccountService.Instance._IsSignedIn = false;
        }
    }
}
