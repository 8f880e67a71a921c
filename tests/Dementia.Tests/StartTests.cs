/*
 * Runs the Android layer in-process against a local backend. The tablet host starts on a
 * background thread, and the test polls the Forms page tree until the sign-in page shows. It then
 * sends a push through the notification hub and waits for it to come back. Two further tests check
 * that a store purchase ends unpaid with the store's reason, and that the photo resizer scales a
 * large JPEG but leaves a fitting one alone.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.Graphics;
using Android.OS;
using Dementia;
using Dementia.Droid;
using Xamarin.Forms;
using Xunit;

// The Android layer: MainActivity's start, the store's purchases and the photo resizer.
[Collection("ServiceUrl")]
public class StartTests
{
    [Fact]
    public async Task TabletStartsThroughMainActivityToTheSignInPageAndGetsItsPushes()
    {
        // Port 0 lets the server pick a free port, and the returned URL is what the app is pointed
        // at; its data lives in a fresh temp directory.
        var (lServer, lUrl) = await Backend.Server.StartAsync("http://127.0.0.1:0", System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString()));
        // Both variables are saved so the finally block can restore them for the other tests in
        // the "ServiceUrl" collection.
        string lOldUrl = Environment.GetEnvironmentVariable("DEMENTIA_SERVICE_URL");
        string lOldHome = Environment.GetEnvironmentVariable("HOME");
        Environment.SetEnvironmentVariable("DEMENTIA_SERVICE_URL", lUrl);
        // An empty new HOME means no saved settings, so the app starts signed out.
        Environment.SetEnvironmentVariable("HOME", Directory.CreateDirectory(System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString())).FullName);
        // A fresh process knows no token but what the settings keep (none in the new HOME); other tests signed in on this one.
        AccountService.Instance.AuthenticationToken = null;
        // Main does not return until the main looper quits, so it runs on its own thread;
        // IsBackground stops a hung host from keeping the process alive.
        var lHost = new Thread(() => AndroidHost.Program.Main(new[] { "--device", "tablet" })) { IsBackground = true };
        lHost.Start();
        try
        {
            Page lShown = null;
            // Polls at most 600 times at 100 ms, so it gives up after about 60 seconds.
            for (int i = 0; i < 600 && lShown?.GetType().Name != "AanmeldenPage"; i++)
            {
                await Task.Delay(100);
                // Takes the topmost modal page if there is one, otherwise the main page.
                lShown = Application.Current?.MainPage?.Navigation.ModalStack.LastOrDefault() ?? Application.Current?.MainPage;
                // Descends through container pages to the page actually shown.
                while (lShown is IPageContainer<Page> lContainer && lContainer.CurrentPage != null)
                    lShown = lContainer.CurrentPage;
            }
            Assert.Equal("AanmeldenPage", lShown?.GetType().Name);
            // The sign-in page was pushed on top of RxInitPage, which stays at the root of the
            // stack.
            Assert.IsType<RxInitPage>(lShown.Navigation.NavigationStack[0]);

            // Push: the device registers its tags and gets what is sent to them (RxGcmService.OnMessage).
            var lGot = new TaskCompletionSource<string>();
            // TrySetResult completes the task with the sender's id and ignores any repeat
            // delivery.
            RxNotificationHub.Subscribe("starttest", "StartTests", null, (c, id, o) => lGot.TrySetResult(c._FromID));
            Assert.True(RxNotificationHub.RegisterTags("mzstarttest"));
            // Waits up to about 10 seconds for registration, so the command is not sent before the
            // tags are known.
            for (int i = 0; i < 100 && !RxNotificationHub.isReady; i++)
                await Task.Delay(100);
            RxNotificationHub.SendCmd(new RxNotificationCMD("starttest", "caregiver1", "mzstarttest"));
            // WaitAsync makes a lost push fail the test after 10 seconds instead of hanging it.
            Assert.Equal("caregiver1", await lGot.Task.WaitAsync(TimeSpan.FromSeconds(10)));
        }
        finally
        {
            // Quitting the looper lets Main return; without it, Join would block forever.
            Looper.MainLooper.Quit();
            lHost.Join();
            Environment.SetEnvironmentVariable("DEMENTIA_SERVICE_URL", lOldUrl);
            Environment.SetEnvironmentVariable("HOME", lOldHome);
            await lServer.StopAsync();
        }
    }

    [Fact]
    public void PurchaseInTheStoreEndsUnpaidWithTheStoreReason()
    {
        RxIAPBilling.Instance.Init();
        bool? lPaid = null;
        RxIAPurchase lPurchase = null;
        // The asserts below expect the callback to have run before PurchaseProduct returns.
        new IAPServiceDroid().PurchaseProduct(new RxIAProduct { _ProductId = "dementia.jaar", _Subscription = true }, (s, p) => { lPaid = s; lPurchase = p; });
        Assert.False(lPaid);
        Assert.True(lPurchase._Failed);
        Assert.Equal(4, lPurchase._PurchaseState);
        Assert.Equal("Requested product is not available for purchase", lPurchase._Description);
    }

    [Fact]
    public void LargePhotoIsScaledDownAndTurnedWhileAFittingOneIsLeftAlone()
    {
        string lDir = Directory.CreateDirectory(System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
        string lSource = System.IO.Path.Combine(lDir, "photo.jpg");
        using (var lFile = File.Create(lSource))
            Bitmap.CreateBitmap(1600, 1200, Bitmap.Config.Argb8888).Compress(Bitmap.CompressFormat.Jpeg, 90, lFile);
        var lResizer = new RxImageResizerDroid();

        // The 1600x1200 photo scaled into a 400x400 box becomes 400x300, and turning it gives
        // 300x400; the "small" folder does not exist beforehand.
        Assert.True(lResizer.ResizeImage(lSource, System.IO.Path.Combine(lDir, "small", "photo.jpg"), 400, 400, 6));
        Bitmap lSmall = BitmapFactory.DecodeFile(System.IO.Path.Combine(lDir, "small", "photo.jpg"), new BitmapFactory.Options());
        Assert.Equal((300, 400), (lSmall.Width, lSmall.Height));
        // The photo already fits a 2000x2000 box, so nothing is written and false is returned.
        Assert.False(lResizer.ResizeImage(lSource, System.IO.Path.Combine(lDir, "same.jpg"), 2000, 2000));
        Assert.False(File.Exists(System.IO.Path.Combine(lDir, "same.jpg")));
    }
}
