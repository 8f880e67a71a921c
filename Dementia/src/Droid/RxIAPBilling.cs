/*
 * Wraps an Android in-app billing service connection in a lazily created, shared instance. Init
 * connects, and once the connection is up it attaches the buy-error handler, marks itself
 * connected and loads owned products and subscriptions. GetInventory asks the store about a
 * caller's product list, keeps only the items the store returns and copies the store's text onto
 * them; Load, LoadProducts and UpdateInventory report results only through callbacks.
 * PurchaseProduct keeps one pending callback, which a result handler calls once and then clears.
 * Store queries need a connection first; without one, loads leave the cached lists as they were.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Refractored.Xam.Settings;
using Refractored.Xam.Settings.Abstractions;
using Splat;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using Xamarin.InAppBilling;

namespace Dementia.Droid
{
    public class RxIAPBilling
    {
        /// <summary>
        /// Created by Init and stays null until then; Exit checks both null and IsConnected, while
        /// other methods check only IsConnected.
        /// </summary>
        private InAppBillingServiceConnection _serviceConnection;
        /// <summary>
        /// Created on first read of Instance.
        /// </summary>
        private static RxIAPBilling _Instance = null;

        /// <summary>
        /// The one pending purchase callback. Each result handler calls it at most once and then
        /// sets it to null, so a later event only logs. A second PurchaseProduct before the first
        /// finishes replaces it.
        /// </summary>
        private Action<bool, RxIAPurchase> _OnPurchasedCallback = null;

        /// <summary>
        /// Set true only in the OnConnected handler and false by Exit; every call into
        /// BillingHandler is guarded by it.
        /// </summary>
        private bool _IsConnected = false;
        public bool IsConnected
        {
            get { return _IsConnected; }
            set { _IsConnected = value; }
        }

        /// <summary>
        /// Owned products, owned subscriptions and store product details (both kinds together) from
        /// the latest load or query.
        /// </summary>
        private List<Purchase> _purchaseList = new List<Purchase>();
        private List<Purchase> _subscriptionList = new List<Purchase>();
        private List<Product> _productList = new List<Product>();

        private List<RxIAProduct> _IAProductList = new List<RxIAProduct>();
        /// <summary>
        /// RxIAPurchase copies of the owned lists, rebuilt by UpdatePurchasedItems and searched by
        /// GetIAPurchaseById; GetPurchaseList clears this same list.
        /// </summary>
        private List<RxIAPurchase> _IAPurchaseList = new List<RxIAPurchase>();

        /// <summary>
        /// IDs from the last list given to GetInventory, recorded even when not connected.
        /// </summary>
        private List<string> _CurrentProductList = new List<string>();
        /// <summary>
        /// The part of that list the store returned, with store titles and descriptions.
        /// </summary>
        private List<XMLIAProduct> _CurrentInventory = new List<XMLIAProduct>();

        public static RxIAPBilling Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new RxIAPBilling();
                }
                return _Instance;
            }
        }

        //--- public members ---
        public bool _PurchasesLoaded = false;
        /// <summary>
        /// True only when the last connected GetInventory matched at least one item.
        /// </summary>
        public bool _ProductlistLoaded = false;
        public bool _CanMakePayments = true;

        //------------------------------------
        public void Init()
        {
            // No key is shipped with the app.
            _serviceConnection = new InAppBillingServiceConnection((Activity)Xamarin.Forms.Forms.Context, string.Empty);
            // Subscribed before Connect so the handler is in place when the connection reports
            // back. Setup runs first so buy errors are caught, and IsConnected must be true before
            // LoadPurchasedItems, which returns early otherwise.
            _serviceConnection.OnConnected += () =>
            {
                Setup();
                IsConnected = true;
                LoadPurchasedItems();
            };
            _serviceConnection.Connect();
        }
        //------------------------------------
        public void Exit()
        {
            // Disconnects only if a connection was made; the flag is reset either way.
            if (_serviceConnection != null && IsConnected)
            {
                _serviceConnection.Disconnect();
            }
            IsConnected = false;
        }
        //------------------------------------
        public void Setup()
        {
            _serviceConnection.BillingHandler.BuyProductError += _BuyProductError;
        }
        //------------------------------------
        public void HandleActivityResult(int requestCode, Result resultCode, Intent data)
        {
            if (IsConnected)
            {
                // Forwards purchase-flow activity results to the billing handler; results that
                // arrive while disconnected are dropped.
                _serviceConnection.BillingHandler.HandleActivityResult(requestCode, resultCode, data);
            }
        }
        //------------------------------------
        //------------------------------------
        private string GetResponseCodeString(int responseCode)
        {
            // Codes 0 to 8 map to fixed text; any other code gives the prefix plus the number,
            // e.g. 12 gives "foutnr:12".
            switch (responseCode)
            {
                case 0:
                    return "OK";
                case 1:
                    return "User pressed back or canceled a dialog";
                case 2:
                    return "Network connection is down";
                case 3:
                    return "API version is not supported for the type requested";
                case 4:
                    return "Requested product is not available for purchase";
                case 5:
                    return "Invalid arguments provided to the API.This error can also indicate that the application was not correctly signed or properly set up for In - app Billing in Google ";
                case 6:
                    return "Fatal error during the API action";
                case 7:
                    return "Failure to purchase since item is already owned";
                case 8:
                    return "Failure to consume since item is not";
                default:
                    return "foutnr:"+responseCode;
            }
        }
        //------------------------------------
        private void _BuyProductError(int responseCode, string sku)
        {
            // Reports failure with the readable message and puts the raw code in _PurchaseState;
            // the log line is written even with no pending callback.
            if (_OnPurchasedCallback != null)
            {
                string msg = GetResponseCodeString(responseCode);

                RxIAPurchase purchase = new RxIAPurchase
                {
                    _Platform = RxIAProduct.PlatformType._ANDROID_,
                    _Title = string.Empty,
                    _Description = msg,
                    _Failed = true,
                    _PurchaseState = responseCode
                };
                _OnPurchasedCallback(false, purchase);
                _OnPurchasedCallback = null;
            }

            System.Console.WriteLine(string.Format("BuyProductError {0}, {1}", responseCode, sku));
        }
        //------------------------------------
        private void _OnGetProductsError(int responseCode, Bundle ownedItems)
        {
            System.Console.WriteLine(string.Format("OnGetProductsError {0}, {1} ", responseCode, ownedItems != null ? ownedItems.ToString() :string.Empty));
        }

        //------------------------------------
        private void _OnInvalidOwnedItemsBundleReturned(Bundle ownedItems)
        {
            System.Console.WriteLine(string.Format("Invalid owned items bundle returned {0}",ownedItems != null ? ownedItems.ToString():string.Empty));
        }
        //------------------------------------
        private void _OnProductPurchased(int response, Purchase purchase, string purchaseData, string purchaseSignature)
        {
            // Needs both a pending callback and a purchase. Title and description come from
            // _productList, so they are empty when GetInventory has not loaded that ID.
            if (_OnPurchasedCallback != null && purchase != null)
            {
                Product product = GetProductById(purchase.ProductId);

                // The expiry date is always one year after the transaction date, whatever the
                // product type.
                RxIAPurchase iap = new RxIAPurchase
                {
                    _Platform = RxIAProduct.PlatformType._ANDROID_,

                    _ProductId = purchase.ProductId,
                    _Title = product != null ? product.Title:string.Empty,
                    _Description = product != null? product.Description:string.Empty,
                    _TransactionId = purchase.OrderId,
                    _TransactionDate = new DateTime(purchase.PurchaseTime),
                    _Expired = false,
                    _ExpirationDate = new DateTime(purchase.PurchaseTime).AddYears(1),
                    _PurchaseToken = purchase.PurchaseToken,
                    _PurchaseState = purchase.PurchaseState,
                    _Quantity = 1
                };

                _OnPurchasedCallback(true, iap);
                _OnPurchasedCallback = null;
            }

            System.Console.WriteLine("Product Purchased " + response + ", " + (purchase != null ? purchase.ProductId : string.Empty)+ ", " + purchaseData + ", " + purchaseSignature + " ");
        }
        //------------------------------------
        private void _OnProductPurchasedError(int responseCode, string sku)
        {
            // Reports failure with neither message nor code, unlike _BuyProductError.
            if(_OnPurchasedCallback != null)
            {
                RxIAPurchase iap = new RxIAPurchase
                {
                    _Platform = RxIAProduct.PlatformType._ANDROID_,
                    _Title = string.Empty,
                    _Failed = true
                };

                _OnPurchasedCallback(false, iap);
                _OnPurchasedCallback = null;
            }

            System.Console.WriteLine(string.Format("OnProductPurchasedError item {0}, {1}", responseCode, sku));
        }
        //------------------------------------
        private void _OnPurchaseConsumed(string token)
        {
            System.Console.WriteLine("OnPurchaseConsumed " + token);
        }
        //------------------------------------
        private void _OnPurchaseConsumedError(int responseCode, string token)
        {
            System.Console.WriteLine("OnPurchaseConsumedError " + responseCode + ", " + token);
        }
        //------------------------------------
        private void _OnUserCanceled()
        {
            // Sets _Cancelled instead of _Failed, so callers can tell a cancel from an error.
            if (_OnPurchasedCallback != null)
            {
                RxIAPurchase iap = new RxIAPurchase
                {
                    _Platform = RxIAProduct.PlatformType._ANDROID_,
                    _Title = string.Empty,
                    _Cancelled = true
                };

                _OnPurchasedCallback(false, iap);
                _OnPurchasedCallback = null;
            }

            System.Console.WriteLine("OnUserCanceled");
        }
        //------------------------------------
        private void _QueryInventoryError(int responseCode, Bundle skuDetails)
        {
            System.Console.WriteLine(string.Format("QueryInventoryError  {0}, details: {1}", responseCode, skuDetails != null? skuDetails.ToString():string.Empty));
        }

        //------------------------------------
        private void _InAppBillingProcesingError(string message)
        {
            System.Console.WriteLine("In app billing processing error " + message);

            // Logs before calling back and always uses state 2, whatever the message.
            if (_OnPurchasedCallback != null)
            {
                RxIAPurchase iap = new RxIAPurchase
                {
                    _Platform = RxIAProduct.PlatformType._ANDROID_,
                    _Title = string.Empty,
                    _Description = message,
                    _Failed = true,
                    _PurchaseState = 2
                };

                _OnPurchasedCallback(false, iap);
                _OnPurchasedCallback = null;
            }
        }
        //------------------------------------
        public List<RxIAProduct> GetProductList()
        {
            // Logs how many store products are cached, then clears the shared list and returns
            // that same instance.
            System.Console.WriteLine("RxIAPBilling.GetProductList:" + _productList.Count);

            _IAProductList.Clear();
            return _IAProductList;
        }
        //------------------------------------
        public List<RxIAPurchase> GetPurchaseList()
        {
            // Clearing this list also empties what GetIAPurchaseById searches until the next
            // UpdatePurchasedItems.
            _IAPurchaseList.Clear();
            return _IAPurchaseList;
        }
        //------------------------------------
        private bool Consume(string pTransactionId, Action<bool, RxIAPurchase> pCallback = null)
        {
            return false;
        }
        //------------------------------------
        public Product GetProductById(string pId)
        {
            // First match by ID, or null when nothing is loaded or the ID is unknown.
            return _productList.FirstOrDefault(p => p.ProductId == pId);
        }
        //------------------------------------
        public RxIAPurchase GetIAPurchaseById(string pId)
        {
            return _IAPurchaseList.FirstOrDefault(p => p._ProductId == pId);
        }
        //------------------------------------
        public Purchase GetPurchaseById(string pId)
        {
            // Products are searched before subscriptions, so if an ID is in both, the product
            // wins.
            return _purchaseList.Concat(_subscriptionList).FirstOrDefault(p => p.ProductId == pId);
        }
        //------------------------------------
        public async void Load(List<XMLIAProduct> pList,Action pCallback)
        {
            // The short delay makes the method yield before the inventory query starts.
            await System.Threading.Tasks.Task.Delay(10);
            await GetInventory(pList);
            pCallback();
        }
        //------------------------------------
        public async void LoadProducts(List<XMLIAProduct> pList,Action<bool,List<XMLIAProduct>> pCallback)
        {
            await System.Threading.Tasks.Task.Delay(10);
            await GetInventory(pList);
            // When disconnected, the flag and inventory keep the previous load's values, at first
            // false and an empty list.
            pCallback(_ProductlistLoaded, _CurrentInventory);
        }
        //------------------------------------
        public async System.Threading.Tasks.Task<bool> UpdateInventory(Action<bool, List<XMLIAProduct>> pCallback)
        {
            await System.Threading.Tasks.Task.Delay(10);

            // Runs synchronously. When disconnected it returns without touching _PurchasesLoaded,
            // so the callback gets any earlier state. The method always returns true.
            LoadPurchasedItems();
            pCallback(_PurchasesLoaded, _CurrentInventory);
            return true;
        }
        //------------------------------------
        private void LoadPurchasedItems()
        {
            if (!IsConnected)
                return;
            // Both owned lists are replaced, then the RxIAPurchase copies are rebuilt from them.
            _purchaseList = _serviceConnection.BillingHandler.GetPurchases(ItemType.Product).ToList();
            _subscriptionList = _serviceConnection.BillingHandler.GetPurchases(ItemType.Subscription).ToList();
            _PurchasesLoaded = true;
            UpdatePurchasedItems();
        }
        //------------------------------------
        private void UpdatePurchasedItems()
        {
            // Cleared first so repeated loads don't duplicate entries; titles and descriptions are
            // not filled here, unlike in _OnProductPurchased.
            _IAPurchaseList.Clear();
            foreach (Purchase purchase in _purchaseList.Concat(_subscriptionList))
            {
                _IAPurchaseList.Add(new RxIAPurchase
                {
                    _Platform = RxIAProduct.PlatformType._ANDROID_,
                    _ProductId = purchase.ProductId,
                    _TransactionId = purchase.OrderId,
                    _TransactionDate = new DateTime(purchase.PurchaseTime),
                    _PurchaseToken = purchase.PurchaseToken,
                    _PurchaseState = purchase.PurchaseState,
                    _Quantity = 1
                });
            }
        }
        //------------------------------------
        public void PurchaseProduct(RxIAProduct pProduct, Action<bool, RxIAPurchase> pCallback)
        {
            // Stored before the connection check so the disconnected path can report through it:
            // the callback gets false and a purchase with _Failed set, the message "Billing
            // service not connected" and state 2.
            _OnPurchasedCallback = pCallback;
            if (!IsConnected)
            {
                _InAppBillingProcesingError("Billing service not connected");
                return;
            }
            // The _Subscription flag picks the item type; an empty payload string is passed.
            _serviceConnection.BillingHandler.BuyProduct(pProduct._ProductId, pProduct._Subscription ? ItemType.Subscription : ItemType.Product, string.Empty);
        }
        //------------------------------------
        private async System.Threading.Tasks.Task GetInventory(List<XMLIAProduct> pList)
        {
            // Recorded before the connection check, so it changes even when no query runs.
            _CurrentProductList = pList.Select(p => p._ID).ToList();
            if (!IsConnected)
                return;
            // Each query takes one ItemType, so the list is split on _Subscription and queried
            // twice, products first.
            var products = await _serviceConnection.BillingHandler.QueryInventoryAsync(pList.Where(p => !p._Subscription).Select(p => p._ID).ToList(), ItemType.Product);
            var subscriptions = await _serviceConnection.BillingHandler.QueryInventoryAsync(pList.Where(p => p._Subscription).Select(p => p._ID).ToList(), ItemType.Subscription);
            _productList = products.Concat(subscriptions).ToList();
            // Only the products the store sells are kept, with the store's title and description.
            _CurrentInventory = pList.Where(p => GetProductById(p._ID) != null).ToList();
            // The caller's XMLIAProduct objects are changed in place. Example: pList has A
            // (product), B (subscription) and C; the store returns A and B, so _CurrentInventory
            // is [A, B] with store text, C is dropped, and _ProductlistLoaded becomes true.
            foreach (XMLIAProduct item in _CurrentInventory)
            {
                item._Name = GetProductById(item._ID).Title;
                item._Desc = GetProductById(item._ID).Description;
            }
            // False when the store matched none of the requested IDs, even though both queries
            // completed.
            _ProductlistLoaded = _CurrentInventory.Count > 0;
        }
    }
}
