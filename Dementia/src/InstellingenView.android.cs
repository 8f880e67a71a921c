/*
 * Base Xamarin.Forms view with empty virtual lifecycle hooks, and a Save that returns false unless
 * overridden.
 */
using Xamarin.Forms;

namespace Dementia
{
	class InstellingenView : ContentView
	{
		public InstellingenView ()
		{
		}

		public virtual void Update() {
		}

		public virtual void Appear ()
		{
		}

		public virtual void Disappear ()
		{
		}

		public virtual bool Save ()
		{
			return false;
		}
	}
}
