using System;

namespace Dementia
{
	public static class RxHelper
	{
		/// <summary>
		/// The message of the exception followed by those of its inner exceptions.
		/// </summary>
		public static string GetExceptionMessage(Exception pException)
		{
			string lMessage = pException.Message;
			for (Exception lInner = pException.InnerException; lInner != null; lInner = lInner.InnerException)
			{
				lMessage += " -> " + lInner.Message;
			}
			return lMessage;
		}
	}
}
