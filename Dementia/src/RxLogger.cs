using System;
using System.Threading.Tasks;

namespace Dementia
{
	/// <summary>
	/// Writes log lines to the console as "category: message".
	/// </summary>
	public static class RxLogger
	{
		public const string CATEGORY_ERROR = "ERROR";
		public const string ERROR = "error";

		public static void Log(string pCategory, string pMessage)
		{
			Console.WriteLine(pCategory + ": " + pMessage);
		}

		public static Task LogPleaseWait(string pCategory, string pLevel, string pMessage)
		{
			Log(pCategory, "[" + pLevel + "] " + pMessage);
			return Task.CompletedTask;
		}
	}
}
