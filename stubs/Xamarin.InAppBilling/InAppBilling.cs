// Stand-in for Xamarin.InAppBilling (Google Play billing): the store's products and purchases; nothing is ever paid.
namespace Xamarin.InAppBilling
{
	public class Product
	{
		public string ProductId { get; set; }
		public string Title { get; set; }
		public string Description { get; set; }
		public string Price { get; set; }
	}

	public class Purchase
	{
		public string ProductId { get; set; }
		public string OrderId { get; set; }
		public long PurchaseTime { get; set; }
		public string PurchaseToken { get; set; }
		public int PurchaseState { get; set; }
	}

	public class InAppBillingServiceConnection
	{
	}
}
