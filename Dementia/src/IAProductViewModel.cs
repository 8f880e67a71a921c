/*
 * Wraps one RxIAProduct for data binding, copying its title and description into properties that
 * raise PropertyChanged when set. Assigning Product is the only step that fills Title and
 * Description from the product, and Product itself sends no change notice.
 */
using System.ComponentModel;
using Xamarin.Forms;

namespace Dementia
{
    public class IAProductViewModel : INotifyPropertyChanged
    {
        private RxIAProduct _Product;
        public CustomProductCell _View;
        public string _Title;
        public string _Description;

        public IAProductViewModel() { }
        /// <summary>
        /// A null product is skipped, so Product, Title and Description stay null.
        /// </summary>
        public IAProductViewModel(RxIAProduct pProduct)
        {
            if(pProduct != null)
            {
                Product = pProduct;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // The handler is copied to a local first, so a subscriber leaving between the null
            // check and the call cannot cause a null invocation.
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public RxIAProduct Product
        {
            get
            {
                return _Product;
            }

            // The value must not be null, because its fields are read at once; the Title and
            // Description setters then each raise their own notice.
            set
            {
                _Product = value;
                Title = _Product._Title;
                Description = _Product._Description;
            }
        }

        public string Title
        {
            get
            {
                return _Title;
            }
            set
            {
                _Title = value;
                OnPropertyChanged("Title");
            }
        }

        public string Description
        {
            get
            {
                return _Description;
            }
            set
            {
                _Description = value;
                OnPropertyChanged("Description");
            }
        }
    }
}
