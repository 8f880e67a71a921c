using System;
using System.Reactive.Linq;
using System.Runtime.CompilerServices;
using Akavache;
using Dementia;
using Refractored.Xam.Settings;
using Xunit;

// The outside libraries as the app leans on them: the login kept by Akavache for the auto-login
// and the token expiry kept in the settings.
public class OutsideLibrariesTests
{
    [Fact]
    public async Task AutoLoginReadsTheLoginSavedForTheServer()
    {
        BlobCache.ApplicationName = Preferences.ApplicationName;
        await BlobCache.Secure.SaveLogin("anna@example.org", "geheim", Preferences.AzureMobileServicesUrl, DateTimeOffset.Now.AddDays(30));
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
        Assert.Equal("token-1", NewAccountService().AuthenticationToken);
        CrossSettings.Current.AddOrUpdateValue("tokenExpiration", DateTime.Now.AddHours(-1));
        Assert.Null(NewAccountService().AuthenticationToken);
        CrossSettings.Current.Remove("authenticationKey");
        CrossSettings.Current.Remove("tokenExpiration");
    }

    static AccountService NewAccountService() => (AccountService)Activator.CreateInstance(typeof(AccountService), true);
}
