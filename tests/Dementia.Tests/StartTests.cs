using System;
using System.IO;
using Android.Graphics;
using Dementia;
using Dementia.Droid;
using Xunit;

// The Android layer: MainActivity's start, the store's purchases and the photo resizer.
public class StartTests
{
    [Fact]
    public void PurchaseInTheStoreEndsUnpaidWithTheStoreReason()
    {
        RxIAPBilling.Instance.Init();
        bool? lPaid = null;
        RxIAPurchase lPurchase = null;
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

        Assert.True(lResizer.ResizeImage(lSource, System.IO.Path.Combine(lDir, "small", "photo.jpg"), 400, 400, 6));
        Bitmap lSmall = BitmapFactory.DecodeFile(System.IO.Path.Combine(lDir, "small", "photo.jpg"), new BitmapFactory.Options());
        Assert.Equal((300, 400), (lSmall.Width, lSmall.Height));
        Assert.False(lResizer.ResizeImage(lSource, System.IO.Path.Combine(lDir, "same.jpg"), 2000, 2000));
        Assert.False(File.Exists(System.IO.Path.Combine(lDir, "same.jpg")));
    }
}
