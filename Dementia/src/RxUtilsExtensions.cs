/*
 * Lets a DateTime call GetTimeString directly, delegating to RxUtils.
 */
using System;

namespace Dementia
{
	public static class RxUtilsExtensions
	{
		public static string GetTimeString(this DateTime pDate)
		{
			return RxUtils.GetTimeString(pDate);
		}
	}
}
