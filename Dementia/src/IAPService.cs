/*
 * Contract for in-app purchases: initialise, load products from an XML product list, purchase,
 * restore, check whether payments are allowed and update the inventory. Purchase, list and
 * inventory work reports back through callbacks rather than return values. The bool passed first
 * to each callback signals success. The purchase and product lists are read synchronously through
 * the two getters.
 */
using System;
using System.Collections.Generic;
using XLabs.Serialization;

namespace Dementia
{
    public interface IAPService
    {

        void Init();
        List<RxIAPurchase> GetPurchaseList();
        List<RxIAProduct> GetProductList();

        /// <summary>
        /// The callback receives a success flag and a list of XML products.
        /// </summary>
        void LoadProducts(List<XMLIAProduct> pList, Action<bool, List<XMLIAProduct>> pCallback);
        void PurchaseProduct(RxIAProduct pProduct, Action<bool, RxIAPurchase> pCallback);

        void RestorePurchases(Action<bool> pCallback);
        void RestoreProducts(Action<bool, RxIAPurchase> pCallback);

        bool CanMakePayments();

        void UpdateInventory(Action<bool, List<XMLIAProduct>> pCallback);
    }
}
