using Xamarin.Forms;

namespace Dementia
{
	/// <summary>
	/// Base of the list view models: the id and name of what the row shows, and the cell that
	/// shows it.
	/// </summary>
	public class RxContentViewModel
	{
		public string _Context = string.Empty;
		public string _ContextName = string.Empty;
		public ViewCell _View;
	}
}
