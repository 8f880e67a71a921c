/*
 * Records a state together with the time it was entered, by default in seconds since midnight, and
 * formats the entry as "(time): [level] name" for logs.
 */
using System;


namespace Dementia
{
	public class RxStateHistory
	{
		private float mTime;
		public RxState mState;

		public RxStateHistory (float pTime, RxState pState)
		{
			mTime = pTime;
			mState = pState;
		}

		public RxStateHistory (RxState pState)
		{
			mTime = (float)DateTime.Now.TimeOfDay.TotalSeconds;
			mState = pState;
				
		}

		public override string ToString ()
		{
			return ("(" + mTime + "): [" + mState.mLevel + "] " + mState.mNameStr);
		}

	}
}
