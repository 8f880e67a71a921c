/*
 * One named state of an RxStateList machine, holding delegates that the list calls on each tick
 * and for GUI work. Its navigation and progress methods pass straight through to the owning list.
 * Each new instance takes the next number from a static counter as its id.
 */
using System;


namespace Dementia
{
public class RxState
{
	

	/// <summary>
	/// The counter is shared by all RxState instances and increases with every constructor call.
	/// </summary>
	public static int mIndex = 0;
	public int mGUID;

	public object mUserData;

	public delegate int UpdateFunc(RxState pCallerState, float pTime);
	public UpdateFunc mUpdateFunc = null;

    public delegate int OnGUIFunc(RxState pCallerState, float pTime);
    public OnGUIFunc mOnGUIFunc = null;

	public delegate bool FinishedFunc(RxState pCallerState, float pTime);
	public FinishedFunc mFinishedFunc = null;

	public string mNameStr="unknown";

	public RxStateList mStateList = null;
	public int mLevel=0;

	private float mStateTime;
	public bool   mStateStarted = false;

	public RxState(RxStateList pList, string pNameStr, UpdateFunc pUpdateFunc)
	{
		mStateList = pList;
		mLevel = 0;

		mNameStr = pNameStr;
		mGUID = mIndex++;
		this.mUpdateFunc = pUpdateFunc;
	}
	public RxState(RxStateList pList, int pLevel, string pNameStr, UpdateFunc pUpdateFunc,OnGUIFunc pOnGUIFunc)
	{
		mStateList = pList;
		this.mLevel = pLevel;

		this.mNameStr = pNameStr;
		mGUID = mIndex++;
		this.mUpdateFunc = pUpdateFunc;
		this.mOnGUIFunc = pOnGUIFunc;

	}
	public string requestStateNameStr
	{
		get
			{
				// Returns the name of the state queued by a Request on the owning list, or
				// "*none*" when nothing is pending.
				if (mStateList.mRequestState != null)
					return mStateList.mRequestState.mNameStr;
				return "*none*";
			}
	}
	public void SetTimeActive(float pTime)
	{
		// The list sets this flag whenever the state becomes current and clears it after the first
		// Update that runs without an exception. An update delegate can use it to detect its first
		// tick.
		mStateStarted = true;
		mStateTime = pTime;
	}
	public float GetTimeActive()
	{
		// Returns the seconds since the state was set, on the same seconds-since-midnight clock
		// that RxStateList.Set passes in.
		return (float)DateTime.Now.TimeOfDay.TotalSeconds - mStateTime;
	}

	public int Update(float pTime)
	{
		if (mUpdateFunc != null)
		{
			return mUpdateFunc(this, pTime);
		}
		// -1 means there is no update delegate. RxStateList.Update passes this value through as
		// its own result.
		return -1;
	}
	public int OnGUI(float pTime)
	{
		if (mOnGUIFunc != null)
		{
			return mOnGUIFunc(this, pTime);
		}
		return -1;
	}
	   

	public bool Goto(string pNameStr)			{ return mStateList.Goto(pNameStr); }
	public bool Request(string pNameStr)		{ return mStateList.Request(pNameStr); }
	public bool Next()							{ return mStateList.Next(); }
	public bool RequestNext()					{ return mStateList.RequestNext(); }

	/// <summary>
	/// Returns the state's index divided by the number of registered states. See
	/// RxStateList.GetProgress for the numbers.
	/// </summary>
	public float GetProgress()					{ return mStateList.GetProgress(this); }
}
}
