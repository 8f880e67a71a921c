/*
 * Keeps a shared in-app purchase service that fetches a product list from the backend and then
 * asks the platform store, through the Xamarin DependencyService, for matching products. Init
 * drives the sequence on the main thread: ProductRefresh loads the backend list, LoadProducts
 * passes it to the store, and a successful store reply is written back into the shared product
 * controller.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Dementia
{
    class RxIAPService
    {
        private static RxIAPService _This;
        /// <summary>
        /// Every construction overwrites the shared instance, so Instance returns the most recently
        /// built object rather than always the first.
        /// </summary>
        public RxIAPService()
        {
            _This = this;
        }
        public static RxIAPService Instance
        {
            get {
                if (_This == null) { _This = new RxIAPService(); }
                return _This;
            }
        }

        public bool _IsReady = false;
        /// <summary>
        /// Static, so every instance shares this one controller, pointed at the backend base URL
        /// plus productlist.txt.
        /// </summary>
        public static XMLIAProductController _ProductController = new XMLIAProductController(Preferences.StandardBackendURL + "productlist.txt");

        public void Init()
        {
            // If the backend refresh returns false, store products are never requested and
            // _IsReady stays false.
            Device.BeginInvokeOnMainThread(async () => {
                if (await ProductRefresh()) {
                    LoadProducts();
                    _IsReady = true;
                }
            });
        }
        //***********************************************
        //Refresh Products from Backend
        //***********************************************
        public async Task<bool> ProductRefresh()
        {
            bool status = await _ProductController.Load();
            return status;
        }
        //***********************************************
        //Get sFull List from Local List
        //***********************************************
        public List<XMLIAProduct> GetList()
        {
            List<XMLIAProduct> NewProducts = new List<XMLIAProduct>();
            // The local list is always filtered by the Android platform type here.
            NewProducts = _ProductController.GetList(RxIAProduct.PlatformType._ANDROID_);
            return NewProducts;
        }

        //***********************************************
        //Get Product List from Store Based on Local List
        //***********************************************
        static Action<bool, List<XMLIAProduct>> bcx;
        public void LoadProducts()
        {
            List<XMLIAProduct> Products = GetList();

            // When the store reports failure, the callback changes nothing and the controller
            // keeps the list loaded from the backend.
            DependencyService.Get<IAPService>().LoadProducts(Products, (pSuccess, pList) => {
                if (pSuccess) {
                    _ProductController.UpdateList(pList);
                }
                return;
            });
        }
    }
}
