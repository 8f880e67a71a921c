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
    public class RxPurchaseListView : ContentView
    {
        private ListView _ListView;

        private ObservableCollection<IAPurchaseViewModel> _List = new ObservableCollection<IAPurchaseViewModel>();

        public Action<RxIAPurchase> _OnClick;

        public RxPurchaseListView()
        {
            Create();
        }

        public void Create()
        {
            _ListView = new ListView(Xamarin.Forms.ListViewCachingStrategy.RecycleElement)
            {
                RowHeight = (int) Preferences._MobileAgendaHeight,
                BackgroundColor = Xamarin.Forms.Color.Transparent,
                HasUnevenRows = false,
                ItemsSource = _List,
                ItemTemplate = new DataTemplate(typeof(CustomRegioCell)),
                SeparatorVisibility = SeparatorVisibility.Default
            };

            _ListView.ItemSelected += OnSelection;
 
            Content = _ListView;
        }

        private void OnSelection(object sender, Xamarin.Forms.SelectedItemChangedEventArgs e)
        {
            var item = e.SelectedItem as IAPurchaseViewModel;
            var view = (ListView)sender;

            if (view != null)
                view.SelectedItem = null;

            if (item == null)
                return;

            if (item.Purchase != null && _OnClick != null)
            {
                _OnClick(item.Purchase);
            }
        }

        public bool InPurchaseList(string pID)
        {
            foreach (var item in _List)
            {
                if (pID == item.Purchase._TransactionId)
                    return true;
            }

            return false;
        }

        public void SetPurchaseList(List<RxIAPurchase> pList)
        {
            _List.Clear();

            foreach (var item in pList)
            {
                var newItem = new IAPurchaseViewModel(item);
                _List.Add(newItem);
            }
        }

    }


}    
