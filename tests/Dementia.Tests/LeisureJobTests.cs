using Dementia;
using Dementia.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;
using MotionEvent = Android.Views.MotionEvent;
using MotionEventActions = Android.Views.MotionEventActions;

// The leisure jobs driven through the pages as a user does, against the server stand-in.
[Collection("ServiceUrl")]
public class LeisureJobTests : JobTest
{
    public override async Task InitializeAsync()
    {
        // The base call runs first so the server is up before the user is stored.
        await base.InitializeAsync();
        // The user is set directly as the signed-in user; the game and help rights are then set
        // only on this in-memory object.
        AccountService.Instance.User = await ServiceTests.NewUser("PATIENT", "PATI-0001", "els@example.nl");
        (AccountService.Instance.User.RechtenSpellen, AccountService.Instance.User.RechtenHelp) = (true, true);
    }

    // Leaves the page, which stops its state machine's timer.
    static Task Leave(Page pPage) => OnMain(() => { pPage.SendDisappearing(); return 0; });

    /// <summary>
    /// mHelpButton is private to the header's base class, so it is looked up on pHeaderBase;
    /// GetField on the derived type does not return a base class's private fields.
    /// </summary>
    static Task PressHelp(Element pHeader, Type pHeaderBase) =>
        OnMain(() => { ((RxImageButton)pHeaderBase.GetField("mHelpButton", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(pHeader)).Command.Execute(null); return 0; });

    // Taps the game's tile in the games menu and starts a solo game from its main menu.
    async Task<Page> StartGame(string pGame)
    {
        // The games menu is a view, so it is wrapped in a ContentPage to be shown.
        var lMenu = new ContentPage { Content = new MijnSpelView() };
        await OnMain(() => Show(lMenu));
        // The tile is picked by its text; its command gets 0 for memory and 1 for the other games.
        await OnMain(() => { All(lMenu).OfType<RxToggleImage>().First(t => t.Text == pGame).Command.Execute(pGame == Strings.GamesMemory ? 0 : 1); return 0; });
        // The game page is pushed asynchronously, so the test waits until something other than the
        // menu is on top.
        await Until(() => Top(lMenu) != lMenu);
        var lGame = Top(lMenu);
        await Until(() => Field<RxStateList>(lGame, "mStates").GetCurrentState() == "StateWait"); // the main menu shows
        // The solo game is started through the main menu's own method rather than a tap.
        await OnMain(() => { Field<RxGameMainMenu>(lGame, "_MainMenu")._Start1PGame(); return 0; });
        return lGame;
    }

    [Fact]
    public async Task AMemoryPairTurnedOverScoresAndLeavesTheBoard()
    {
        var lGame = await StartGame(Strings.GamesMemory);
        var lTable = Field<RxMemoryTable>(lGame, "_GameTable");
        // The board is ready when 16 tiles are visible.
        await Until(() => lTable.CountVisible() == 16);
        // Tiles that share a _TileIndex match, so the first group is a pair.
        var lPair = All(lTable).OfType<RxMemoryTile>().GroupBy(t => t._TileIndex).First().ToList();
        await OnMain(() => { lPair.ForEach(t => t.Flip()); return 0; });
        // A matched pair leaves the board and scores one, so the count drops from 16 to 14.
        await Until(() => lTable.CountVisible() == 14 && Field<int>(lGame, "_ScoreP1") == 1);
        await Leave(lGame);
    }

    [Fact]
    public async Task TheWordSearchBoardHidesAWordListFromTheServer()
    {
        var lGame = await StartGame(Strings.GamesWordSearch);
        var lTable = Field<RxWoordzoekerTable>(lGame, "_GameTable");
        await Until(() => lTable._WordList.Count > 0 && lTable.GetWordsLeft() > 0); // the words are hidden in the board
        // The first word on the board appears as a string element in the server's word list.
        Assert.Contains("<string>" + lTable._WordList[0] + "</string>", await _Http.GetStringAsync("content/wordlists.xml"));
        await Leave(lGame);
    }

    [Fact]
    public async Task AWordSearchDragOverAHiddenWordFindsItAndOverOtherLettersNot()
    {
        var lGame = await StartGame(Strings.GamesWordSearch);
        var lTable = Field<RxWoordzoekerTable>(lGame, "_GameTable");
        // StateWordSearch's player turn state is reached only once the board is drawn.
        await Until(() => Field<RxStateList>(lGame, "mStates").GetCurrentState() == "State1PGameBeurt"); // the board is ready
        var lImage = Field<RxDrawableImage>(lTable, "_DrawingImage");
        // The touches go to the native drawing view that the renderer made for the image.
        var lView = ((ViewRenderer<RxDrawableImage, RxDrawView>)Platform.GetRenderer(lImage)).Control;
        // A finger down on the first tile's centre, moving over each tile, up on the last, in the drawing surface's pixels.
        bool Touch(MotionEventActions pAction, RxLetterTile pTile) =>
            lView.DispatchTouchEvent(MotionEvent.Obtain(0, 0, pAction, (float)(pTile.Bounds.Center.X * lView.Width / lImage.Width), (float)(pTile.Bounds.Center.Y * lView.Height / lImage.Height), 0));
        // A drag is a down on the first tile, a move over each tile, and an up on the last,
        // dispatched on the main thread.
        Task Drag(List<RxLetterTile> pPath) => OnMain(() => { Touch(MotionEventActions.Down, pPath[0]); pPath.ForEach(t => Touch(MotionEventActions.Move, t)); return Touch(MotionEventActions.Up, pPath.Last()); });
        // A word still to be found, read off the board's letters in one of the eight directions.
        var lWord = (from w in Field<List<string>>(lTable, "_ScoreList") from t in Field<List<RxLetterTile>>(lTable, "_TileList")
            from d in new[] { (1, 0), (0, 1), (1, 1), (1, -1), (-1, 0), (0, -1), (-1, 1), (-1, -1) }
            let p = Enumerable.Range(0, w.Length).Select(i => lTable.GetTile(t._X + i * d.Item1, t._Y + i * d.Item2)).ToList()
            where string.Concat(p.Select(x => x?._CharStr)) == w select p).First();
        // The title and the words left are read before the drag, to compare against afterwards.
        var (lTitle, lLeft) = (Field<Label>(lGame, "_TitleLabel"), lTable.GetWordsLeft());
        await Drag(lWord);
        await Until(() => lTitle.Text == Strings.GamesPlayCorrect);
        // The score grows by the word's letter count; for example, a five-letter word with 8 words
        // left shows "Ronde 2, 7 woorden over".
        await Until(() => Field<int>(lGame, "_ScoreP1") == lWord.Count && lTitle.Text == "Ronde 2, " + (lLeft - 1) + " woorden over");
        await Drag(new List<RxLetterTile> { lTable.GetTile(0, 0), lTable.GetTile(1, 0) }); // two letters: no word is that short
        await Until(() => lTitle.Text == Strings.GamesPlayFault);
        // A wrong drag still moves to the next round but leaves the word count unchanged.
        await Until(() => lTitle.Text == "Ronde 3, " + (lLeft - 1) + " woorden over");
        // The wrong drag added nothing to the score.
        Assert.Equal(lWord.Count, Field<int>(lGame, "_ScoreP1"));
        await Leave(lGame);
    }

    /// <summary>
    /// Runs for both the tablet and the phone media page.
    /// </summary>
    [Theory]
    [InlineData("RxMediaPage")]
    [InlineData("MobileMediaPage")]
    public async Task APolygoonTileTappedPlaysItsFilmToItsEnd(string pPage)
    {
        var lPage = await OnMain(() => Show(New(pPage)));
        await Until(() => Field<RxStateList>(lPage, "mStates").GetCurrentState() == "StateWait");
        var lList = Field<RxMediaHTMLList>(lPage, "_MediaList");
        string lFilm = Preferences.StandardBackendURL + "films/polygoon.mp4";
        // The tile's HTML holds the script call that a tap would make.
        Assert.Contains("Native('ShowMovie','" + lFilm + "')", lList._HTMLStr); // the tile, tapped
        // The call goes through the web view's bridge, as the tile's script would make it.
        await Native((YoutubeWebView)lList.Content, "ShowMovie", lFilm);
        await Until(() => Top(lPage) != lPage);
        var lPlayer = All(Top(lPage)).OfType<RxVideoView>().Single();
        Assert.Equal(lFilm, lPlayer.FileSource);
        // Its renderer joined it and started the film when the page was shown; at the film's end it stops.
        await Until(() => OnMain(() => lPlayer.StartAction != null && !lPlayer.IsPlaying).Result);
        await Leave(lPage);
    }

    [Fact]
    public async Task AKioskTileOpensItsSiteAndALinkInItOpensAPopup()
    {
        var lPage = await OnMain(() => Show(new RxHTMLKioskPage()));
        await Until(() => Field<RxStateList>(lPage, "mStates").GetCurrentState() == "StateWait");
        var lList = Field<RxKioskHTMLList>(lPage, "_KioskList");
        string lSite = Preferences.StandardBackendURL + "krant.html";
        Assert.Contains("Native('ShowMovie','" + lSite + "')", lList._HTMLStr);
        await Native((YoutubeWebView)lList.Content, "ShowMovie", lSite);
        // The kiosk page for the site opens with the site's title.
        await Until(() => Top(lPage) is RxKioskWebViewPage p && p.Title == "Krant");
        var lWeb = ((RxKioskWebViewPage)Top(lPage))._WebView;
        await Until(() => !lWeb.mStates.IsRunning()); // the site loaded
        // The site's own page carries the script link that is called next.
        Assert.Contains("Native('ShowPage', new URL('krant-markt.html', location.href).href)", await _Http.GetStringAsync(lSite));
        await Native(lWeb.WebView, "ShowPage", Preferences.StandardBackendURL + "krant-markt.html"); // its article's link
        await Until(() => Top(lPage) is RxWebViewPopupPage);
        await Leave(lPage);
    }

    [Fact]
    public async Task TheScreensaverShowsTheNextAppointmentAndTheSharedMoments()
    {
        var lUser = AccountService.Instance.User;
        (lUser.SettingScreensaverAppointmentsOn, lUser.SettingScreensaverMomentsOn) = (true, true);
        // The account is tied to the user's id for the saving steps that follow.
        AccountService.Instance.Account = new Account { Id = "a1", UserId = lUser.Id };
        var lStart = DateTime.Now.AddMinutes(1); // later today
        // The appointment is stored before the page is built, so it is there when the screensaver
        // reads it.
        Assert.True(await new ModelAppointment(TAgendaType.Medicijnen, "Pillen", lStart, lStart.AddMinutes(30)).SaveToDatabase(false));
        // The moment is sent to the user himself, so it appears among his shared moments.
        await MomentService.Instance.SendMoment(new MemoryStream(new byte[] { 1, 2, 3 }), new List<User> { lUser }, DateTime.Now, "Zee", "", "zee.jpg");
        try
        {
            var lPage = await OnMain(() => Show(New("ScreensaverPage")));
            Assert.True(Shows(lPage, "Pillen"));
            var lMoments = All(lPage).OfType<RxScreenSaverMoments>().Single();
            // The conditional access covers the moment view not being made yet.
            await Until(() => Field<RxMomentImageView>(lMoments, "_Moment2")?._Moment.Title == "Zee");
            await Leave(lPage);
        }
        finally
        {
            // The agenda list is cleared in finally, so the appointment does not reach another
            // test's pages even when an assertion fails.
            AgendaService.Instance.AgendaList.Clear();
        }
    }

    [Fact]
    public async Task TheHelpButtonOpensTheHelpPageOfTheOpenTab()
    {
        var lPage = await OnMain(() => Show(new MijnDagPage()));
        var lGamesTab = await OnMain(() => All(lPage).OfType<RxToggleImage>().Single(t => Shows(t, Strings.Spelen)));
        await OnMain(() => { lGamesTab.Command.Execute(lGamesTab.CommandParameter); return 0; });
        await Until(() => All(lPage).OfType<MijnSpelView>().Single().IsVisible);
        // The patient header's help button lives in BaseHeader.
        await PressHelp(All(lPage).OfType<PatientHeader>().Single(), typeof(BaseHeader));
        await Until(() => Top(lPage) is RxKioskWebViewPage);
        var lHelp = (RxKioskWebViewPage)Top(lPage);
        string lUrl = Field<string>(lHelp._WebView, "_URLStr");
        // The help page for the games tab is spelen.html, with a cclear query after it.
        Assert.StartsWith(Preferences.StandardHelpURL + "spelen.html?cclear=", lUrl);
        Assert.Contains("<html", await _Http.GetStringAsync(lUrl));
    }

    // A flip overlay (a page and its help, a game and its menu) faded to its overlay shows both views while they cross-fade.
    [Fact]
    public async Task AFlipOverlayFadedToItsOverlayShowsItOverTheBase()
    {
        View lBase = new BoxView(), lOverlay = new BoxView();
        // Fade(false) fades from the base view to the overlay.
        var lFlip = await OnMain(() => { var f = new RxFlipOverlay(lBase, lOverlay, new Rectangle(0, 0, 100, 100)); f.Fade(false); return f; });
        // The base is added before the overlay, so the overlay is drawn over it.
        Assert.Equal(new[] { lBase, lOverlay }, await OnMain(() => ((AbsoluteLayout)lFlip.Content).Children.ToList()));
        // At the end of the fade the base is hidden and the overlay fully shown.
        await Until(() => OnMain(() => lBase.Opacity == 0 && lOverlay.Opacity == 1).Result);
    }

    [Fact]
    public async Task ThePhoneHelpButtonOpensTheHelpPageInAWebView()
    {
        var lPage = await OnMain(() => Show(New("MobileRegistrerenPage")));
        await PressHelp(All(lPage).OfType<MobileRegisterHeader>().Single(), typeof(MobileBaseHeader));
        await Until(() => Top(lPage) is MobileWebViewPage);
        Assert.StartsWith(Preferences.StandardHelpURL + "registreren.html?cclear=", Field<string>(((MobileWebViewPage)Top(lPage))._WebView, "_URLStr"));
        var lSignIn = await OnMain(() => Show(New("MobileAanmeldenPage"))); // the sign-in page's help: more information
        await PressHelp(All(lSignIn).OfType<MobileRegisterHeader>().Single(), typeof(MobileBaseHeader));
        await Until(() => Top(lSignIn) is MobileWebViewPage);
        // The sign-in page's help URL only needs to load from the server.
        Assert.True((await _Http.GetAsync(Field<string>(((MobileWebViewPage)Top(lSignIn))._WebView, "_URLStr"))).IsSuccessStatusCode);
    }

    [Fact]
    public async Task AtNightTheScreensaverDimsAndHidesTheMoments()
    {
        var lUser = AccountService.Instance.User;
        (lUser.SettingScreensaverAppointmentsOn, lUser.SettingScreensaverMomentsOn) = (true, true);
        (lUser.SettingStartNightTime, lUser.SettingEndNightTime) = (DateTime.Now.TimeOfDay.Subtract(TimeSpan.FromMinutes(1)), DateTime.Now.TimeOfDay.Add(TimeSpan.FromHours(1)));
        var lPage = await OnMain(() => Show(New("ScreensaverPage")));
        Assert.True(All(lPage).OfType<Label>().Single(l => l.Text == Strings.NightSetting).IsVisible);
        // The moments are hidden by their parent view, not shown at night.
        Assert.False(All(lPage).OfType<RxScreenSaverMoments>().Single().Parent is View v && v.IsVisible);
        await Leave(lPage);
    }
}
