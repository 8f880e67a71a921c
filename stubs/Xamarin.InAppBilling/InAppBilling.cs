// Stand-in for Xamarin.InAppBilling (Google Play billing): this build is in no store, so the store sells it nothing, the user owns nothing, and a purchase ends unpaid.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Xamarin.InAppBilling
{
	public class Product
	{
		public string ProductId { get; set; }
		public string Title { get; set; }
		public string Description { get; set; }
	}

	public class Purchase
	{
		public string ProductId { get; set; }
		public string OrderId { get; set; }
		public long PurchaseTime { get; set; }
		public string PurchaseToken { get; set; }
		public int PurchaseState { get; set; }
	}

	public static class ItemType
	{
		public const string Product = "inapp";
		public const string Subscription = "subs";
	}

	public class InAppBillingServiceConnection
	{
		public InAppBillingServiceConnection(Android.App.Activity activity, string publicKey) { }

		public event Action OnConnected;

		public InAppBillingHandler BillingHandler { get; private set; }

		public void Connect()
		{
			BillingHandler = new InAppBillingHandler();
			OnConnected?.Invoke();
		}

		public void Disconnect() { BillingHandler = null; }
	}

	public class InAppBillingHandler
	{
		const int ItemUnavailable = 4;

		public event Action<int, string> BuyProductError;

		public Task<IList<Product>> QueryInventoryAsync(IList<string> skuList, string itemType)
		{
			return Task.FromResult<IList<Product>>(new List<Product>());
		}

		public IList<Purchase> GetPurchases(string itemType) { return new List<Purchase>(); }

		public void BuyProduct(string sku, string itemType, string payload)
		{
			BuyProductError?.Invoke(ItemUnavailable, sku);
		}

		// No purchase screen is opened here, so no result is one of the store's.
		public void HandleActivityResult(int requestCode, Android.App.Result resultCode, Android.Content.Intent data) { }
	}
}
