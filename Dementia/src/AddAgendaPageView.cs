/*
 * Base content view for agenda input sections: CheckInputValid accepts any input unless an
 * override decides otherwise, and InputErrorString can carry the error text.
 */
using Acr.UserDialogs;

using Xamarin.Forms;

using XLabs.Forms.Controls;
using XLabs.Serialization;

namespace Dementia
{
	class AddAgendaPageView : ContentView
	{
                // error string....
        public string InputErrorString = string.Empty;

        public AddAgendaPageView()
        {
        }

        public virtual bool CheckInputValid()
        {
            return true;
        }
	}
}
