/*
 * An empty Xamarin.Forms content view whose constructor sets no content.
 */
using Xamarin.Forms;

namespace Dementia
{
	class MobileAddAgendaPageView : ContentView
	{
		public MobileAddAgendaPageView ()
		{
		}
	}
}
