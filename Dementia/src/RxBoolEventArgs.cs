/*
 * Event arguments carrying one bool in the public field _Value.
 */
using System;

namespace Dementia
{
	public class RxBoolEventArgs : EventArgs
	{
		public bool _Value;

		public RxBoolEventArgs(bool pValue)
		{
			_Value = pValue;
		}
	}
}
