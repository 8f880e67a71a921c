using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

#if __ANDROID__
using Android.OS;
using Android.App;
#endif

using XLabs.Ioc;
using XLabs.Platform.Device;
using XLabs.Platform.Services;
using XLabs.Forms.Controls;

namespace Dementia
{
    public class RxProductListView : ContentView
    {
        private ListView _ListView;

        private List<RxIAProduct> _ProductList = new List<RxIAProduct>();
        private ObservableCollection<IAProductViewModel> _List = new ObservableCollection<IAProductViewModel>();

        public Action<RxIAProduct> _OnClick;

        public RxProductListView()
        {
            Create();
        }

        public async void RefreshList()
        {
            try
            {
                DialogService.ShowLoading();
                DialogService.HideLoading();

                _ProductList.Clear();
                _ProductList = DependencyService.Get<IAPService>().GetProductList();
                SetProductList(_ProductList);
                _ListView.IsRefreshing = false;
            }
            catch (Exception ex)
            {
                DialogService.HideLoading();
                _ListView.IsRefreshing = false;
            }
        }

        public void Create()
        {
            _ListView = new ListView(Xamarin.Forms.ListViewCachingStrategy.RecycleElement)
            {
                RowHeight = (int) Preferences._MobileAgendaHeight,
                BackgroundColor = Xamarin.Forms.Color.Transparent,
                HasUnevenRows = false,
                ItemsSource = _List,
                ItemTemplate = new DataTemplate(typeof(RxProductCell)),
                SeparatorVisibility = SeparatorVisibility.None
            };

            _ListView.ItemSelected += OnSelection;
            _List.Clear();

            RefreshList();

            Content = _ListView;
        }

        private void OnSelection(object sender, Xamarin.Forms.SelectedItemChangedEventArgs e)
        {
            var item = e.SelectedItem as IAProductViewModel;
            var view = (ListView)sender;

            if (view != null)
                view.SelectedItem = null;

            if (item == null)
                return;

            if (item.Product != null && _OnClick != null)
            {
                _OnClick(item.Product);
            }
        }

        public bool InProductList(string pID)
        {
            foreach (var item in _List)
            {
                if (pID == item.Product._ProductId)
                    return true;
            }

            return false;
        }

        public void SetProductList(List<RxIAProduct> pList)
        {
            Console.WriteLine("Setting product list:" + pList.Count + ": items");
            _List.Clear();

            foreach (var item in pList)
            {
                Console.WriteLine("### item :" + item._Title + ":" + item._ProductId + ": items");

                var newItem = new IAProductViewModel(item);
                _List.Add(newItem);
            }
        }
    }


}    
