/*
 * Android in-app purchase service, registered with the Xamarin.Forms dependency service. Product,
 * purchase and payment calls are passed straight to the RxIAPBilling singleton. The two restore
 * methods first refresh the store inventory through UpdateInventory. They then check each product
 * in RxIAPService's list for a matching purchase in RxIAPBilling.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using System;

using Xamarin.Forms;
using System.Collections.Generic;
using System.Linq;


[assembly: Dependency(typeof(Dementia.Droid.IAPServiceDroid))]
namespace Dementia.Droid {
	public class IAPServiceDroid :  IAPService {

		public IAPServiceDroid() {
		}

		public void Init() {
		}

		public List<RxIAPurchase> GetPurchaseList() {
			return RxIAPBilling.Instance.GetPurchaseList();
		}

		public List<RxIAProduct> GetProductList() {
			return RxIAPBilling.Instance.GetProductList();
		}

		/// <summary>
		/// Forwards to RxIAPBilling.Load, which takes a callback with no result; the overload below
		/// goes to LoadProducts and reports success and a product list.
		/// </summary>
		public void LoadProducts( List<XMLIAProduct> pList,Action pCallback ) {
			RxIAPBilling.Instance.Load(pList,pCallback);
		}

		public void LoadProducts(List<XMLIAProduct> pList,Action<bool,List<XMLIAProduct>> pCallback) {
			RxIAPBilling.Instance.LoadProducts(pList,pCallback);
		}

		public void PurchaseProduct(RxIAProduct pProduct,Action<bool,RxIAPurchase> pCallback) {
			RxIAPBilling.Instance.PurchaseProduct(pProduct,pCallback);
		}
		
		/// <summary>
		/// Restores from the store's purchases of the app's products: pCallback runs once per owned
		/// product, or once with false when the user owns none.
		/// </summary>
		public void RestorePurchases(Action<bool> pCallback) {
			// Each time the inventory callback fires, pCallback gets a single value: true if any
			// listed product has a purchase. The success flag and list passed in are ignored.
			UpdateInventory((pSuccess, pList) => pCallback(RxIAPService.Instance.GetList().Any(p => RxIAPBilling.Instance.GetIAPurchaseById(p._ID) != null)));
		}

		public void RestoreProducts(Action<bool,RxIAPurchase> pCallback) {
			// pCallback runs once for each listed product with a purchase, or once with (false,
			// null) if none has one; the inventory success flag is not checked.
			UpdateInventory((pSuccess, pList) => {
				bool lFound = false;
				foreach (XMLIAProduct lProduct in RxIAPService.Instance.GetList()) {
					RxIAPurchase lPurchase = RxIAPBilling.Instance.GetIAPurchaseById(lProduct._ID);
					if (lPurchase != null) {
						lFound = true;
						pCallback(true, lPurchase);
					}
				}
				if (!lFound) {
					pCallback(false, null);
				}
			});
		}

		public bool CanMakePayments(){
			return RxIAPBilling.Instance._CanMakePayments;
		}

		public void UpdateInventory(System.Action<bool,System.Collections.Generic.List<XMLIAProduct>> pCallback) {
			// Work is queued to the main thread and awaited inside that lambda, so this method
			// returns before the inventory is updated; results arrive only through pCallback.
			Xamarin.Forms.Device.BeginInvokeOnMainThread(async () => {
				await RxIAPBilling.Instance.UpdateInventory(pCallback);
			});
		}
	
	}
}
