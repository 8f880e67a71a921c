/*
 * Shows one purchasable product as a list cell: a title above a description, centred in a padded
 * grid inside a frame. Both labels take their text from bindings to "Title" and "Description" on
 * the cell's binding context. When that context changes, the cell checks for an
 * IAProductViewModel, keeps its Product and sets the view model's _View to this cell. A static
 * counter counts every cell built, across all lists.
 */
using System;
using Xamarin.Forms;
using XLabs.Forms.Controls;


namespace Dementia
{
    public class CustomProductCell : ViewCell
    {
        Grid _Layout = null;
        ExtendedLabel _Title;
        ExtendedLabel _Description;
        Frame _Box;

        RxIAProduct _Product = null;

        /// <summary>
        /// Shared by every instance; it goes up once per constructor call and is never reset.
        /// </summary>
        private static int _InternalIndex = 0;

        public CustomProductCell()
        {
            _InternalIndex++;
            // True when the running count is odd: the first cell built gets 1 (1 % 2 == 1, so
            // true) and the second gets 2 (false).
            bool aEven = _InternalIndex % 2 == 1 ? true : false;

            Color aBackgroundColor = Color.Transparent;

            _Title = new ExtendedLabel()
            {
                BackgroundColor = aBackgroundColor,
                FontSize = ModelSettings.ScaleUniform(30),
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                Text = "Aankoop",
            };
            // On iOS the typeface is set through FontFamily; on other platforms ExtendedLabel's
            // FontName carries it instead.
            if (Preferences._IOS)
            {
                _Title.FontFamily = "AachenBT-Roman";
            }
            else
            {
                _Title.FontName = "AachenBT-Roman";
            }
            // Once a binding context supplies Title, the bound value replaces the placeholder text
            // set above.
            _Title.SetBinding(ExtendedLabel.TextProperty, new Binding("Title"));

            _Description = new ExtendedLabel()
            {
                BackgroundColor = aBackgroundColor,
                FontSize = ModelSettings.ScaleUniform(20),
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                Text = "dfddfsdsfdfdsfdsfdfdfsdfsdsdfsdsdfsdfsdfs",
            };
            _Description.SetBinding(ExtendedLabel.TextProperty, new Binding("Description"));

            _Layout = new Grid()
            {
                Padding = Preferences._Padding,
                ColumnSpacing = Preferences._Padding,
                RowSpacing = 0,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,

            };
            // Star heights share the space in proportion, so the title row gets 40% and the
            // description row 60% of the grid's height.
            _Layout.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(0.4, GridUnitType.Star) });
            _Layout.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(0.6, GridUnitType.Star) });

            // Columns split the width 5% / 90% / 5%; both labels sit in the middle column (index
            // 1), leaving narrow margins on either side.
            _Layout.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(0.05, GridUnitType.Star) });
            _Layout.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(0.9, GridUnitType.Star) });
            _Layout.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(0.05, GridUnitType.Star) });

            _Layout.Children.Add(_Title, 1, 0);
            _Layout.Children.Add(_Description, 1, 1);

            // The frame wraps the grid with a scaled inner padding of 4 units on every side.
            _Box = new Frame()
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
        /// <summary>
        /// Color channels are doubles from 0 to 1; each is scaled to 0–255, truncated and printed
        /// as two uppercase hex digits. For R=1.0, G=0.5, B=0: 255, 127 (127.5 truncated), 0,
        /// giving "#FF7F00".
        /// </summary>
        string HexConverter(Color c)
        {
            //Conversion of a color to its hexadecimal value
            int r, g, b; // Declaration of the variables used to store the numerical values of a pixed color component - red, green and blue 
            // Converting the colors to their numerical values
            r = (int)(c.R * 255);
            g = (int)(c.G * 255);
            b = (int)(c.B * 255);

            return String.Format("#{0:X2}{1:X2}{2:X2}", r, g, b);
        }
        protected override void OnBindingContextChanged()
        {
            Console.WriteLine("OnBindingContextChanged");
            base.OnBindingContextChanged();

            // The as-cast yields null for any other context type; in both fallback branches
            // _Product keeps whatever value it held before.
            IAProductViewModel aVM = BindingContext as IAProductViewModel;
            if (aVM != null && aVM.Product != null)
            {
                _Product = aVM.Product;
                // Gives the view model a reference back to the cell that currently shows it.
                aVM._View = this;
                Console.WriteLine("OnBindingContextChanged:" + _Product._Title);
            }
            else if (aVM == null)
            {
                Console.WriteLine("OnBindingContextChanged: item == null");
            }
            else if (aVM.Product == null)
            {
                Console.WriteLine("OnBindingContextChanged: item.Product == null");
            }
        }
    }
}
