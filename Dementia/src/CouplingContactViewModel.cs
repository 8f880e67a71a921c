/*
 * Wraps a User as a selectable list row. Select and Unselect change its selection flag and colors
 * and raise PropertyChanged for each, so bound views refresh. Deletion is passed to an optional
 * callback given at construction.
 */
using System;
using System.ComponentModel;
using Xamarin.Forms;

namespace Dementia
{
    public class CouplingContactViewModel: INotifyPropertyChanged
    {
        public User _Item;
        public bool _IsDirty;
        private Action<CouplingContactViewModel> _DeleteAction;

        /// <summary>
        /// If pItem is null, _Item stays null; without pAction, Delete does nothing.
        /// </summary>
        public CouplingContactViewModel(User pItem, Action<CouplingContactViewModel> pAction = null)
        {
            _DeleteAction = pAction;
            BackgroundColor = RxColors.FRIENDS_ACCEPTED;
            if(pItem != null)
            {
                _Item = pItem;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;


        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public event EventHandler<EventArgs> OnDeleteItem;

        /// <summary>
        /// These auto-properties raise no change events themselves, so Select and Unselect announce
        /// them by name.
        /// </summary>
        public Xamarin.Forms.Color BackgroundColor { get; set; }
        public Xamarin.Forms.Color TextColor { get; set; }

        public Boolean Selected { get; set; }

        public void Delete()
        {
            if(_DeleteAction != null)
            {
                _DeleteAction(this);
            }
        }

        public void Select()
        {
            // Selected becomes true only when the current user's IsMantelzorger is set; with no
            // instance or user it keeps its previous value, yet the colors still switch.
            if (AccountService.Instance != null && AccountService.Instance.User != null)
            {
                if (AccountService.Instance.User.IsMantelzorger)
                {
                    Selected = true;
                }
                else
                {
                    Selected = false;
                }
            }
            BackgroundColor = RxColors.FRIENDS_ACTIVE_PATIENT;
            TextColor = RxColors.HEADER_TEXT_COLOR;
            OnPropertyChanged("Selected");
            OnPropertyChanged("BackgroundColor");
            OnPropertyChanged("TextColor");
        }

        public void Unselect()
        {
            // Unselect always clears Selected, unlike Select, which depends on the account.
            Selected = false;
            BackgroundColor = RxColors.FRIENDS_ACCEPTED;
            TextColor = RxColors.DESKTOP_TEXT_COLOR;
            OnPropertyChanged("Selected");
            OnPropertyChanged("BackgroundColor");
            OnPropertyChanged("TextColor");
        }

    }
}
