using System;

namespace Dementia
{
	/// <summary>
	/// A chat message as the chat pages show it. From and To hold User ids; a Chat from the server
	/// names its users by their chat ids, which are mapped back to the known users.
	/// </summary>
	public class ModelChat
	{
		public string Id;
		public string From;
		public string To;
		public string Message;
		public DateTime Date;
		public bool HasReadChat;

		public ModelChat(Chat pChat) : this(pChat, false)
		{
		}

		public ModelChat(Chat pChat, bool pHasRead)
		{
			Id = pChat.Id;
			From = GetUserId(pChat.FromId);
			To = GetUserId(pChat.ToId);
			Message = pChat.Message;
			Date = pChat.Sent;
			HasReadChat = pHasRead;
		}

		/// <summary>
		/// A message made on this device; it gets its own id, so the message list does not take
		/// it for one already shown.
		/// </summary>
		public ModelChat(User pFrom, User pTo, string pMessage, DateTime pDate, bool pHasRead)
		{
			Id = Guid.NewGuid().ToString();
			From = pFrom.Id;
			To = pTo.Id;
			Message = pMessage;
			Date = pDate;
			HasReadChat = pHasRead;
		}

		private static string GetUserId(string pChatId)
		{
			User lUser = ModelData.GetContactByChatId(pChatId);
			return lUser != null ? lUser.Id : pChatId;
		}
	}
}
