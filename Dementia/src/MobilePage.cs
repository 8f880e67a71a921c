/*
 * Base page whose virtual handlers let derived pages react to chat, ping, pong, sign-off, system,
 * command, coupling and lifecycle notifications. Every notification handler receives its data as
 * MobileEventArgs. Every handler here is empty except the Android appear and disappear pair.
 */
using Xamarin.Forms;

namespace Dementia
{
	public class MobilePage : ContentPage
	{
		/// <summary>
		/// True between OnAndroidAppear and OnAndroidDisappear; an override that skips the base
		/// call leaves this flag unchanged.
		/// </summary>
		protected bool HasAppeared;

		public MobilePage()
		{
		}

		public virtual void OnChatNotification(object sender, MobileEventArgs pArgs)
		{
		}

		public virtual void OnPingNotification(object sender, MobileEventArgs pArgs)
		{
		}

		public virtual void OnPongNotification(object sender, MobileEventArgs pArgs)
		{
		}

		public virtual void OnSignOffNotification(object sender, MobileEventArgs pArgs)
		{
		}

		public virtual void OnSystemNotification(object sender, MobileEventArgs pArgs)
		{
		}

		public virtual void OnUserCMDNotification(object sender, MobileEventArgs pArgs)
		{
		}

		public virtual void OnAgendaCMDNotification(object sender, MobileEventArgs pArgs)
		{
		}

		public virtual void OnMomentCMDNotification(object sender, MobileEventArgs pArgs)
		{
		}

		public virtual void OnCouplingEvent(object sender, MobileEventArgs pArgs)
		{
		}

		public virtual void OnBeforeAppearingEvent(object sender, MobileEventArgs pArgs)
		{
		}

		public virtual void OnMainMenuAppear()
		{
		}

		public virtual void OnMainMenuDisappear()
		{
		}

		/// <summary>
		/// Derived pages can test HasAppeared to skip work while the page is off screen.
		/// </summary>
		public virtual void OnAndroidAppear()
		{
			HasAppeared = true;
		}

		public virtual void OnAndroidDisappear()
		{
			HasAppeared = false;
		}

		public virtual void OnResume()
		{
		}
	}
}
