/*
 * Defines a carousel control that holds only bindable data: the items, the template for each item
 * and the current position, whose defaults are null, null and zero. It contains no drawing or
 * swiping logic. Any caller can announce a page change through the public OnPageSelected method,
 * which forwards the position to PageSelected subscribers.
 */
using System;
using System.Collections;
using Xamarin.Forms;

namespace Dementia.Controls
{
    public class CarouselView : View
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(
            propertyName: "ItemsSource",
            returnType: typeof(IEnumerable),
            declaringType: typeof(CarouselView),
            defaultValue: default(IEnumerable));

        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(
            propertyName: "ItemTemplate",
            returnType: typeof(DataTemplate),
            declaringType: typeof(CarouselView),
            defaultValue: default(DataTemplate));

        /// <summary>
        /// CurrentItem is an index, not an item object, so its default of 0 points at the first
        /// position.
        /// </summary>
        public static readonly BindableProperty CurrentItemProperty = BindableProperty.Create(
            propertyName: "CurrentItem", 
            returnType: typeof(int), 
            declaringType: typeof (CarouselView),
            defaultValue: default (int));

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public DataTemplate ItemTemplate
        {
            get { return (DataTemplate)GetValue(ItemTemplateProperty); }
            set { SetValue(ItemTemplateProperty, value); }
        }

        public int CurrentItem
        {
            get { return (int) GetValue(CurrentItemProperty); }
            set { SetValue(CurrentItemProperty, value); }
        }

        /// <summary>
        /// The int argument is the position passed to OnPageSelected.
        /// </summary>
        public event EventHandler<int> PageSelected;

        public CarouselView()
        {
        }

        /// <summary>
        /// This only raises PageSelected and does not update CurrentItem, so the two can differ
        /// unless the caller sets both. With no subscribers, the null-conditional call does
        /// nothing.
        /// </summary>
        public void OnPageSelected(int position)
        {
            PageSelected?.Invoke(this, position);
        }
    }
}
