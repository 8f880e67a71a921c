/*
 * Wraps a WMSubscription for data binding: it turns the subscription's status flags into a label,
 * a text color and a background color, and hands delete and add requests to callbacks passed in at
 * construction. All three display values are worked out from the flags on every read, and nothing
 * is cached. The getters need Subscription to be non-null.
 */
using System;
using System.ComponentModel;
using Xamarin.Forms;

namespace Dementia
{
    public class SubscriptionViewModel : INotifyPropertyChanged
    {
        private Action<SubscriptionViewModel> _DeleteAction;
        private Action<SubscriptionViewModel> _AddAction;

        /// <summary>
        /// Both callbacks are optional; when one is left null, the matching Delete or Add call does
        /// nothing.
        /// </summary>
        public SubscriptionViewModel(WMSubscription pSubscription, Action<SubscriptionViewModel> pAction = null, Action<SubscriptionViewModel> pAddAction = null)
        {
            Subscription = pSubscription;
            _DeleteAction = pAction;
            _AddAction = pAddAction;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            // Raising the event only when it has subscribers avoids a NullReferenceException.
            if (PropertyChanged != null) 
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public WMSubscription Subscription { get; set; }


        private string _SubscriptionState = String.Empty;

        public string SubscriptionState
        {
            get
            {
                // Flags are checked in this order and the first true one wins, so a subscription
                // that is both Completed and AskLater shows WMCompleted.
                if (Subscription.Missed) return Strings.WMMissed;
                if (Subscription.Excluded) return Strings.WMExcluded;
                if (Subscription.Cancelled) return Strings.WMFailed;
                if (Subscription.Completed) return Strings.WMCompleted;
                if (Subscription.AskLater) return Strings.WMInWait;
                if (Subscription.Participating) return Strings.ActivePatient;

                return Strings.WMNew;
            }
        }

        private Color _SubscriptionStateTextColor = RxColors.DESKTOP_TEXT_COLOR;

        public Color SubscriptionStateTextColor
        {
            get
            {
                // Missed and Excluded are not checked here, so a subscription with only Missed set
                // falls through to HEADER_TEXT_COLOR.
                if (Subscription.Cancelled) return RxColors.HEADER_TEXT_COLOR;
                if (Subscription.Completed) return RxColors.HEADER_TEXT_COLOR;
                if (Subscription.AskLater) return RxColors.DESKTOP_TEXT_COLOR;
                if (Subscription.Participating) return RxColors.DESKTOP_TEXT_COLOR;

                return RxColors.HEADER_TEXT_COLOR;
            }
        }

        private Color _SubscriptionStateColor = Color.Transparent;

        public Color SubscriptionStateColor
        {
            get
            {
                // Uses the same flag order as the text color, and Transparent applies only when
                // Participating is the first true flag.
                if (Subscription.Cancelled) return Color.Red;
                if (Subscription.Completed) return RxColors.MOBILE_TAB_COLOR;
                if (Subscription.AskLater) return RxColors.TABLE_ROW0_COLOR;
                if (Subscription.Participating) return Color.Transparent;

                return RxColors.MOBILE_TAB_SELECT_COLOR;

            }
        }

        public void Delete()
        {
            if (_DeleteAction != null)
            {
                // Passes this wrapper so the callback can tell which item asked to be deleted.
                _DeleteAction(this);
            }
        }

        public void Add()
        {
            if (_AddAction != null)
            {
                _AddAction(this);
            }
        }
    }
}
