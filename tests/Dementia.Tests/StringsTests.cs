/*
 * Loads the Dutch texts and checks the no-internet alert and the spoken alarm time built from
 * them. It also defines the "ServiceUrl" collection, which makes tests that change process-wide
 * environment variables run one at a time. The last test checks that DEMENTIA_SERVICE_URL moves
 * every service, content and help URL to one base.
 */
using Dementia;
using Xunit;

// Every page shows texts from Strings, loaded by App.Init; App.CheckInternet's alert is the example.
public class StringsTests
{
    [Fact]
    public void LoadFillsTheTextsOfTheNoInternetAlert()
    {
        // The static text properties read below are only filled after this Load.
        Strings.Instance.Load("nl");
        Assert.Equal("Geen internetverbinding", Strings.NoInternetConnection);
        Assert.Equal("Hiervoor is een internetverbinding nodig.", Strings.InternetRequired);
        Assert.Equal("OK", Strings.OK);
        // The alarm speaks the time left through RxConversion.
        var lNow = new DateTime(2026, 1, 1, 10, 0, 0);
        // 125 minutes is shown as "2 uur 5 minuten", and the expected text keeps the trailing
        // space.
        Assert.Equal("Uw afspraak begint over 2 uur 5 minuten ", string.Format(Strings.AlarmSpeakAboutToStart, RxConversion.TimeDiffToString(lNow.AddMinutes(125), lNow)));
    }
}

/// <summary>
/// StartTests and PreferencesTests share this collection, so neither runs while the other has the
/// variables changed.
/// </summary>
[CollectionDefinition("ServiceUrl", DisableParallelization = true)]
public class ServiceUrlCollection { }

// DEMENTIA_SERVICE_URL points the mobile service and every content and help URL at this machine.
[Collection("ServiceUrl")]
public class PreferencesTests
{
    [Fact]
    public void ServiceUrlSettingMovesEveryServiceAndContentUrl()
    {
        string lOld = Environment.GetEnvironmentVariable("DEMENTIA_SERVICE_URL");
        try
        {
            // With the variable unset, the URL falls back to RxConstants.applicationURL.
            Environment.SetEnvironmentVariable("DEMENTIA_SERVICE_URL", null);
            Assert.Equal(RxConstants.applicationURL, Preferences.AzureMobileServicesUrl);
            Environment.SetEnvironmentVariable("DEMENTIA_SERVICE_URL", "http://127.0.0.1:5080");
            // A trailing slash is added to the base, and content and help sit as paths under it.
            Assert.Equal("http://127.0.0.1:5080/", Preferences.AzureMobileServicesUrl);
            Assert.Equal("http://127.0.0.1:5080/content/", Preferences.StandardBackendURL);
            Assert.Equal("http://127.0.0.1:5080/help/", Preferences.StandardHelpURL);
            foreach (string lUrl in new[] { Constants.ApplicationURL, AppSettings.SnapShot, Preferences.StandardWMURL, Preferences.DebugBackendURL,
                Preferences.StandardMagazineBackendURL, Preferences.StandardWebMagazineBackendURL, Preferences.RegisterMoreInformationUrl, Preferences.ResearchUrlNotFoundUrl })
                Assert.StartsWith("http://127.0.0.1:5080/", lUrl);
            // RemoteHost keeps only the host part, with no scheme or port.
            Assert.Equal("127.0.0.1", Preferences.RemoteHost);
        }
        finally
        {
            // Restoring the variable here keeps later tests from seeing the local URL.
            Environment.SetEnvironmentVariable("DEMENTIA_SERVICE_URL", lOld);
        }
    }
}
