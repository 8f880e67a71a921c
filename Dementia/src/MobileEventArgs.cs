/*
 * Carries a user id, success flag, value and optional flag from a notification to its handlers.
 */
using System;

namespace Dementia
{
	public class MobileEventArgs:EventArgs
	{
		public string _UserId;
		public bool _Success;
		public string _Value;
		public string _Flag;
		
		/// <summary>
		/// pFlag is an empty string when the caller omits it.
		/// </summary>
		public MobileEventArgs(string pUserId, bool pSuccess, string pValue , string pFlag = "")
		{
			_UserId = pUserId;
			_Success=pSuccess;
			_Value=pValue;
			_Flag = pFlag;
		}
	}
}
