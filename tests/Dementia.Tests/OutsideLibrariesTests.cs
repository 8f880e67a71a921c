/*
 * Checks three places where the app relies on outside libraries. A login saved in Akavache's
 * secure cache under the service URL is read back by RxInitPage.GetLoginInfo into AccountService's
 * login info. AccountService takes the token stored in the settings only while its stored expiry
 * lies ahead. Once the app has started, switching connectivity off and on flips
 * ModelSettings.HasInternet. The class joins the "ServiceUrl" collection, so xUnit runs it one
 * after another with the other classes in that collection, never in parallel with them.
 */
using System;
using System.Reactive.Linq;
using System.Runtime.CompilerServices;
using Akavache;
using Dementia;
using Plugin.Connectivity;
using Refractored.Xam.Settings;
using Xunit;

// The outside libraries as the app leans on them: the login kept by Akavache for the auto-login,
// the token expiry kept in the settings, and the connectivity change that App turns into HasInternet.
[Collection("ServiceUrl")]
public class OutsideLibrariesTests
{
    [Fact]
    public async Task AutoLoginReadsTheLoginSavedForTheServer()
    {
        // Akavache needs ApplicationName set before BlobCache.Secure is first used; the app's own
        // name makes the save here and the page's read use the same store.
        BlobCache.ApplicationName = Preferences.ApplicationName;
        await BlobCache.Secure.SaveLogin("anna@example.org", "geheim", Preferences.AzureMobileServicesUrl, DateTimeOffset.Now.AddDays(30));
        // GetUninitializedObject builds the page without running its constructor, so none of its
        // UI is set up; only the two cache methods below run on it.
        var lPage = (RxInitPage)RuntimeHelpers.GetUninitializedObject(typeof(RxInitPage));
        lPage.EmptyBlobCache();
        lPage.GetLoginInfo();
        Assert.Equal("anna@example.org", AccountService.Instance._LoginInfo.UserName);
        Assert.Equal("geheim", AccountService.Instance._LoginInfo.Password);
    }

    [Fact]
    public void AccountServiceTakesTheSavedTokenOnlyUntilItExpires()
    {
        CrossSettings.Current.AddOrUpdateValue("authenticationKey", "token-1");
        CrossSettings.Current.AddOrUpdateValue("tokenExpiration", DateTime.Now.AddHours(1));
        // An expiry one hour ahead yields the token, and one an hour past yields null, so the
        // check runs against the current time.
        Assert.Equal("token-1", NewAccountService().AuthenticationToken);
        CrossSettings.Current.AddOrUpdateValue("tokenExpiration", DateTime.Now.AddHours(-1));
        Assert.Null(NewAccountService().AuthenticationToken);
        CrossSettings.Current.Remove("authenticationKey");
        CrossSettings.Current.Remove("tokenExpiration");
    }

    // App subscribes when MainActivity starts it, as on the device.
    [Fact]
    public async Task AppFollowsTheConnectionInHasInternet()
    {
        await VideoCallTests.StartApp();
        var lStarted = new TaskCompletionSource();
        // Posting to the main looper and waiting for the post to run means the work queued before
        // it, including App's start-up, has run; after 10 seconds the test goes on regardless.
        new Android.OS.Handler(Android.OS.Looper.MainLooper).Post(() => lStarted.SetResult());
        await Task.WhenAny(lStarted.Task, Task.Delay(10000));
        CrossConnectivity.SetConnected(false);
        Assert.False(ModelSettings.HasInternet);
        CrossConnectivity.SetConnected(true);
        Assert.True(ModelSettings.HasInternet);
    }

    /// <summary>
    /// CreateInstance with true may call a non-public constructor, so each call builds a fresh
    /// AccountService that reads the settings again, instead of reusing the shared Instance.
    /// </summary>
    static AccountService NewAccountService() => (AccountService)Activator.CreateInstance(typeof(AccountService), true);
}
