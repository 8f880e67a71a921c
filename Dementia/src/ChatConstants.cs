namespace Dementia
{
	/// <summary>
	/// Chat.Status values; a new message keeps the default status until it is read.
	/// </summary>
	public class ChatConstants
	{
		public const int StatusMessage = 0;
	}
}
