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
    public class CustomRegioCell : ViewCell
    {
        private Frame _Box;

        private ExtendedLabel _Title;
        private ExtendedLabel _Description;
        private Xamarin.Forms.Grid _Layout;

        private static int _InternalIndex = 0;

        public CustomRegioCell()
        {
            _InternalIndex = _InternalIndex + 1;
            var even = (_InternalIndex % 2 == 1) ? true : false;

            var backColor = Color.Transparent;

            _Title = new ExtendedLabel
            {
                BackgroundColor = backColor,
                FontSize = RxFonts.FontsizeMPlus,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                HorizontalTextAlignment = Xamarin.Forms.TextAlignment.Center,
                VerticalTextAlignment = Xamarin.Forms.TextAlignment.Center,
                
                Text = "Regio Keuze"
            };
            _Title.SetBinding(Label.TextProperty, new Binding("Title"));
            
            
            _Description = new ExtendedLabel
            {
                BackgroundColor = backColor,
                FontSize = RxFonts.FontsizeM,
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

            _Layout.RowDefinitions.Add(new RowDefinition { Height = new GridLength(4, GridUnitType.Star) });
            _Layout.RowDefinitions.Add(new RowDefinition { Height = new GridLength(6, GridUnitType.Star) });
            _Layout.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5, GridUnitType.Star) });
            _Layout.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(90, GridUnitType.Star) });
            _Layout.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5, GridUnitType.Star) });
            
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
        }

    }


    public class RxProductCell : ViewCell
    {
        private Frame _Box;
        private ExtendedLabel _Title;
        private ExtendedLabel _Description;
        private ExtendedLabel _Price;
        private Xamarin.Forms.Grid _Layout;
        private RxIAProduct _Item;

        private static int _InternalIndex = 0;

        public RxProductCell()
        {
            _InternalIndex = _InternalIndex + 1;
            var even = (_InternalIndex % 2 == 1) ? true : false;

            var backColor = RxColors.HEADER_TEXT_COLOR;

            _Title = new ExtendedLabel
            {
                BackgroundColor = backColor,
                FontSize = RxFonts.FontsizeMPlus,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                HorizontalTextAlignment = Xamarin.Forms.TextAlignment.Center,
                VerticalTextAlignment = Xamarin.Forms.TextAlignment.Center,
                Text = "Titel",
                TextColor = RxColors.DESKTOP_TEXT_COLOR
            };
            _Title.SetBinding(Label.TextProperty, new Binding("Title"));

            _Description = new ExtendedLabel
            {
                BackgroundColor = RxColors.MOBILE_TAB_COLOR,
                FontSize = RxFonts.FontsizeS,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                HorizontalTextAlignment = Xamarin.Forms.TextAlignment.Center,
                VerticalTextAlignment = Xamarin.Forms.TextAlignment.Center,
                Text = "dfddfsdsfdfdsfdsfdfdfsdfsdsdfsdsdfsdfsdfs",
                TextColor = RxColors.HEADER_TEXT_COLOR
            };
            _Description.SetBinding(Label.TextProperty, new Binding("Description"));
        

            _Price = new ExtendedLabel
            {
                BackgroundColor = backColor,
                FontSize = RxFonts.FontsizeM,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                HorizontalTextAlignment = Xamarin.Forms.TextAlignment.Center,
                VerticalTextAlignment = Xamarin.Forms.TextAlignment.Center,
                
                Text = "10.99 euro",
                TextColor = RxColors.DESKTOP_TEXT_COLOR
            };
            _Price.SetBinding(Label.TextProperty, new Binding("Price"));

            if ( Preferences.IsPhone == true)
            {
                _Layout = new Grid()
                {
                    ColumnSpacing = 2,
                    RowSpacing = 0,
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill
                };

                _Layout.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                _Layout.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                _Layout.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5, GridUnitType.Star) });
                _Layout.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) }); //Payment
            }
            else
            {
                _Layout = new Grid()
                {
                    ColumnSpacing = 2,
                    RowSpacing = 0,
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill
                };

                _Layout.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                _Layout.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                _Layout.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5, GridUnitType.Star) });
                _Layout.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }); //Payment
            }          

            _Layout.Children.Add(_Title, 0,1, 0 , 2);
            _Layout.Children.Add(_Description, 1,0);
            _Layout.Children.Add(_Price, 1,1 );

            _Box = new Frame
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                Padding = new Thickness(ModelSettings.ScaleUniform(4)),
                OutlineColor = RxColors.MOBILE_TAB_COLOR,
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

            var item = this.BindingContext as IAProductViewModel;

            if (item != null && item.Product != null)
            {
                _Item = item.Product;

               _Title.Text = _Item._Title;
               _Description.Text = "Kopen";
               _Price.Text = _Item._Price;
            }
        }

    }




}
