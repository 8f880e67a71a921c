/*
 * Runs the settings jobs in the started app: a page is opened as a user, its controls are changed,
 * and the page's BackCommand is run, which saves. The test then polls the stored User row until
 * the changes show. Carer and patient share a last name, so each edit must change it, and the
 * carer's account and coupled patient are set up front. Theories run the same steps on the tablet
 * page and on the mobile page.
 */
using Dementia;
using Xamarin.Forms;
using Xunit;

// The settings jobs in the started app against the server stand-in.
[Collection("ServiceUrl")]
public class SettingsJobTests : JobTest
{
    public override async Task InitializeAsync()
    {
        await base.InitializeAsync();
        await NewCarerAndPatient();
        (_Carer.Name, _Patient.Name) = ("Smit", "Smit");
        AccountService.Instance.Account = new Account { Id = "a1", UserId = _Carer.Id, Email = "jan@example.nl" };
        AccountService.Instance.Patient = _Patient;
    }

    // Shows a settings page as pUser, lets pEdit change it and goes back, which saves.
    async Task SaveSettings(string pPage, User pUser, Action<Element> pEdit)
    {
        AccountService.Instance.User = pUser;
        var lPage = await OnMain(() => Show(New(pPage)));
        // The page counts as ready once a view whose type name contains ViewGegevens exists.
        await Until(() => OnMain(() => All(lPage).Any(e => e.GetType().Name.Contains("ViewGegevens"))).Result);
        await OnMain(() =>
        {
            pEdit(lPage);
            // The first element that exposes a BackCommand of type Command is the one executed;
            // the test expects that command to save.
            All(lPage).Select(e => e.GetType().GetProperty("BackCommand")?.GetValue(e)).OfType<Command>().First().Execute(null);
            return 0;
        });
    }

    /// <summary>
    /// Finds a view by its exact type name and throws when the page has none.
    /// </summary>
    static Element View(Element pPage, string pName) => All(pPage).First(e => e.GetType().Name == pName);

    static void LastName(Element pView, string pName) => Field<RxLabelEntry>(pView, "mEntryLastName").ValueText = pName;

    /// <summary>
    /// Switches on the first labelled switch whose text matches exactly.
    /// </summary>
    static void SwitchOn(Element pView, string pText) => All(pView).OfType<RxLabelSwitch>().First(s => s.Text == pText).Value = true;

    // Taps the tab whose label ends with pName (the tablet's care receiver tabs read "Els's\nrechten"); a face without it has none.
    static void Tab(Element pPage, string pName)
    {
        // Matches tab buttons case-insensitively by the end of their text, skipping buttons
        // without text; if none matches, nothing is tapped.
        dynamic lTab = All(pPage).FirstOrDefault(e => (e is RxImageButton || e is RxToggleImage) && ((string)((dynamic)e).Text)?.EndsWith(pName, StringComparison.OrdinalIgnoreCase) == true);
        lTab?.Command.Execute(lTab.CommandParameter);
    }

    [Theory]
    [InlineData("InstellingenPage", "InstellingenViewGegevens")]
    [InlineData("MobileInstellingenPage", "MobileInstellingenViewGegevens")]
    public async Task TheProfileEditedIsStored(string pPage, string pView)
    {
        string lPhoto = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".jpg");
        // A small file with a .jpg name is queued as the media picker's next picture, and the
        // library choice as the dialog's next answer, so running the photo command picks it with
        // no user present.
        File.WriteAllBytes(lPhoto, new byte[] { 255, 216, 1, 2 });
        XLabs.Platform.Services.Media.MediaPicker.Pictures.Enqueue(lPhoto);
        Acr.UserDialogs.UserDialogs.Answers.Enqueue(Strings.SelectPhotoFromLibrary);
        await SaveSettings(pPage, _Carer, p =>
        {
            LastName(View(p, pView), "Jansen");
            var lPhotoView = Field<dynamic>(View(p, pView), "mProfielView");
            lPhotoView.Command.Execute(lPhotoView);
        });
        // The profile counts as saved once the stored name and a profile image ending in .jpg both
        // show.
        await Until(() => Rows<User>().Result.Single(u => u.Id == _Carer.Id) is var u && u.Name == "Jansen" && u.ProfileImage?.EndsWith(".jpg") == true);
    }

    // With the profile edited on its own tab first: both are saved.
    [Fact]
    public async Task MyAppSettingsAreStoredWithTheUser()
    {
        await SaveSettings("InstellingenPage", _Patient, p =>
        {
            LastName(View(p, "InstellingenViewGegevens"), "Jansen");
            Tab(p, Strings.Functies);
            SwitchOn(View(p, "InstellingenViewMijnApp"), Strings.SwitchSpeech);
            // The picker's selected index itself, 2 here, is what is stored as
            // SettingToScreensaverTime.
            Field<RxLabelPicker>(View(p, "InstellingenViewMijnApp"), "mToScreensaverTime").Picker.SelectedIndex = 2;
            Field<RxLabelSlider>(View(p, "InstellingenViewMijnApp"), "mGameVolume").Value = 40;
        });
        await Until(() => Rows<User>().Result.Single(u => u.Id == _Patient.Id) is var u && u.SettingSpeechOn && u.SettingToScreensaverTime == 2 && u.SettingGameVolume == 40 && u.Name == "Jansen");
    }

    // Profile, app and rights of the care receiver, each on its tab, saved at once.
    [Theory]
    [InlineData("InstellingenPatientPage", "InstellingenViewGegevensZorgontvanger", "InstellingenViewRechtenZorgontvanger")]
    [InlineData("MobileInstellingenPatientPage", "MobileInstellingenViewGegevens", "MobileInstellingenViewRechten")]
    public async Task TheCarerSetsUpTheCareReceiver(string pPage, string pProfile, string pRights)
    {
        await SaveSettings(pPage, _Carer, p =>
        {
            LastName(View(p, pProfile), "de Vries");
            Tab(p, Strings.PatientFuncties);
            SwitchOn(p, Strings.SwitchSpeech);
            All(p).OfType<RxLabelSlider>().Last().Value = 40; // the game volume
            Tab(p, Strings.Rechten);
            SwitchOn(View(p, pRights), Strings.Videobellen);
        });
        // The Videobellen switch on the rights tab is stored as RechtenContactBellen.
        await Until(() => Rows<User>().Result.Single(u => u.Id == _Patient.Id) is var u && u.Name == "de Vries" && u.SettingSpeechOn && u.SettingGameVolume == 40 && u.RechtenContactBellen);
    }
}
