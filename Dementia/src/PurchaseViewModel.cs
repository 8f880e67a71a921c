using System;
using System.ComponentModel;
using System.Net.Http;

using Xamarin.Forms;

using XLabs.Ioc;
using XLabs.Platform.Device;
using XLabs.Platform.Services;
using XLabs.Platform.Services.Media;
using XLabs.Forms.Controls;

#if __ANDROID__
using Android.OS;
using Android.App;
#endif

namespace Dementia
{
    public class RxIAPurchase
    {
        public RxIAProduct.PlatformType _Platform;
        public string _ProductId;
        public string _TransactionId;
        public DateTime _TransactionDate;
        public string _Title;
        public string _Description;
        public DateTime _ExpirationDate;
        public bool _Cancelled;
        public bool _Failed;
        public bool _Expired = true;
        public string _PurchaseToken;
        public int _PurchaseState;
        public int _Quantity;

        public RxIAPurchase()
        {
        }

        public override string ToString()
        {
            return string.Format("##### [RxIAPurchase]._ProductId={0},_TransactionId={1}, _ExpirationDate={2},PurcaseToken={3},_PurchaseState={4}",
                _ProductId, _TransactionId, _ExpirationDate,_PurchaseToken,_PurchaseState);
        }


    }

    public class IAPurchaseViewModel : RxContentViewModel
    {
        public RxIAPurchase Purchase { get; set; }

        public IAPurchaseViewModel()
        {
            Purchase = null;
        }

        public IAPurchaseViewModel(RxIAPurchase pPurchase)
        {
            Purchase = pPurchase;
            base._Context = Purchase._ProductId;
            base._ContextName = Purchase._Title;
        }
    }


    public class CustomPurchaseCell : ViewCell
    {
        private Frame _Box;

        private ExtendedLabel _Title;
        private ExtendedLabel _Description;
        private Xamarin.Forms.Grid _Layout;
        private RxIAPurchase _Purchase;

        private static int _InternalIndex = 0;

        public CustomPurchaseCell()
        {
            _InternalIndex = _InternalIndex + 1;
            var even = (_InternalIndex % 2 == 1) ? true : false;

            var backColor = Color.Transparent;

            _Title = new ExtendedLabel
            {
                BackgroundColor = backColor,
                FontSize = ModelSettings.ScaleUniform(30),
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                HorizontalTextAlignment = Xamarin.Forms.TextAlignment.Center,
                VerticalTextAlignment = Xamarin.Forms.TextAlignment.Center,
                Text = "Aankoop"
            };

            if (Preferences._IOS)
                _Title.FontFamily = "AachenBT-Roman";
            else
                _Title.FontName = "AachenBT-Roman";

             _Title.SetBinding(Label.TextProperty, new Binding("Title"));
            
            
            _Description = new ExtendedLabel
            {
                BackgroundColor = backColor,
                FontSize = ModelSettings.ScaleUniform(20),
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                HorizontalTextAlignment = Xamarin.Forms.TextAlignment.Center,
                VerticalTextAlignment = Xamarin.Forms.TextAlignment.Center,
                
                Text = "dfddfsdsfdfdsfdsfdfdfsdfsdsdfsdsdfsdfsdfs"
            };
            _Description.SetBinding(Label.TextProperty, new Binding("Description"));
            

            _Layout = new Grid()
            {
                Padding = Preferences._Padding,
                ColumnSpacing = Preferences._Padding,
                RowSpacing = 0,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill
            };

            _Layout.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0.4, GridUnitType.Star) });
            _Layout.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0.6, GridUnitType.Star) });
            _Layout.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.05, GridUnitType.Star) });
            _Layout.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.9, GridUnitType.Star) });
            _Layout.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.05, GridUnitType.Star) });
            
            _Layout.Children.Add(_Title, 1, 0);
            _Layout.Children.Add(_Description, 1, 1);
            
            _Box = new Frame
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                Padding = new Thickness(ModelSettings.ScaleUniform(4)),
                Content = _Layout
            };
            
            View = _Box;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        string HexConverter(Color c)
        {
            int r = (int)(c.R * 255);
            int g = (int)(c.G * 255);
            int b = (int)(c.B * 255);
            return string.Format("#{0:X2}{1:X2}{2:X2}", r, g, b);
        }

        protected override void OnBindingContextChanged()
        {
            Console.WriteLine("OnBindingContextChanged");
            base.OnBindingContextChanged();

            var item = this.BindingContext as IAPurchaseViewModel;

            if (item != null && item.Purchase != null)
            {
                _Purchase = item.Purchase;
                item._View = this;

                Console.WriteLine("OnBindingContextChanged:" + _Purchase._Title);
            }
            else if (item == null)
            {
                Console.WriteLine("OnBindingContextChanged: item == null");
            }
            else if (item.Purchase == null)
            {
                Console.WriteLine("OnBindingContextChanged: item.Purchase == null");
            }
        }
    }
    
}
