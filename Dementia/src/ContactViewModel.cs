using System;

namespace Dementia
{
	/// <summary>
	/// A row of the phone's contact list; its cell starts a video call (Sharing) or a chat.
	/// </summary>
	public class ContactViewModel
	{
		public User User { get; set; }
		private Action<ContactViewModel> _OnSharing;
		private Action<ContactViewModel> _OnChat;

		/// <summary>
		/// A null action makes the matching call do nothing.
		/// </summary>
		public ContactViewModel(User pUser, Action<ContactViewModel> pOnSharing, Action<ContactViewModel> pOnChat)
		{
			User = pUser;
			_OnSharing = pOnSharing;
			_OnChat = pOnChat;
		}

		public void Sharing()
		{
			if (_OnSharing != null)
			{
				_OnSharing(this);
			}
		}

		public void Chat()
		{
			if (_OnChat != null)
			{
				_OnChat(this);
			}
		}
	}
}
