/*
 * A named-state machine driven by a repeating Xamarin.Forms timer. Add registers states in order,
 * and that order defines the indexes used by Set(int), Next, RequestNext and progress. Goto, Set
 * and Next switch state immediately, while Request and RequestNext only queue a state, which the
 * next Update applies before running the current state's update delegate. When that delegate
 * throws, Update reports the exception to Insights, shows an error dialog and stops the timer.
 * OnGUI runs the GUI delegate of the state that was last updated and flags any state change made
 * during that delegate, unless the new state's name contains "Fatal".
 */
using System;
using System.Reactive.Subjects;
using System.Reactive.Threading.Tasks;
using System.Collections.Generic;
using Xamarin.Forms;

using Acr.UserDialogs;

namespace Dementia
{
	public class RxStateList {

		public enum StateType { Function }

        public bool _DebugOnOff;
		public static bool	mShowDebugFlag = true;

		/// <summary>
		/// Entries are only enqueued and never removed, so ToArray returns them oldest first.
		/// </summary>
		Queue<RxStateHistory> mStateHistory= new Queue<RxStateHistory>();
		List<RxState> mStateList = new List<RxState>();
		/// <summary>
		/// Maps each name to its state for the duplicate check and for Get(string). mStateList
		/// keeps the same states in the order they were added.
		/// </summary>
		Dictionary<string, object> mTable = new  Dictionary<string, object> ();
		private string mOriginStr = "unknown";
        private RxState mState = null;
		public bool mStopFlag=false;
		private bool _TimerStarted=false;

		public int   _InternalID=0;

		/// <summary>
		/// Stays -1 until a state is set. Set(int) compares against it to skip repeats.
		/// </summary>
		public int mStateIndex = -1;

		public RxState mRequestState = null;
		/// <summary>
		/// Holds the state whose Update ran most recently. OnGUI calls that state's GUI delegate,
		/// not the delegate of whatever state is current at that moment.
		/// </summary>
		private RxState mGUIState = null;

		/// <summary>
		/// Set while a state's update delegate runs, so that a nested or overlapping Update call
		/// returns 0 without doing anything.
		/// </summary>
		public bool    mUpdateBusyFlag = false;




		public bool mDegbugOnOff
		{
			get
			{
				return this._DebugOnOff;
			}
			set
			{
				this._DebugOnOff = value;
			}
		}

		public RxStateList (string pOriginStr)
		{
			mOriginStr = pOriginStr;

			mStateList.Clear ();
			// The static counter gives each list a distinct id, which appears in the debug output
			// of Update.
			_InternalID = _StaticInternalID++;
			
		}

		public static int  _StaticInternalID = 0;

		public static float GetTime()
		{
			return (float)DateTime.Now.TimeOfDay.TotalSeconds;
		}
		          
        public int XXXX_FatalExit_State(RxState pState, float pTime)
        {
            return 0;
        }
		public bool StopFromThread()
		{
			// Returns true only if this call is the one that raised the stop flag.
			var W =  (mStopFlag == false);
			Console.WriteLine ("StopFromThread:" + mStopFlag);
			mStopFlag = true;
			return W;
		}
		public void FatalExit (string pTitleStr, string pMessageStr)
		{

			Console.WriteLine ("FatalExit:" + mStopFlag + ":" + pMessageStr);

            // The error is shown for 3000 ms, with the message and the title joined without a
            // separator.
            UserDialogs.Instance.ShowError(pMessageStr + pTitleStr, 3000);
		}


		// A timer whose stop is pending counts as stopped: Start keeps it going.
		public bool IsRunning()
		{
			return _TimerStarted && !mStopFlag;
		}

		public void Start(int pTimeOutMilliSecs)
		{
			// Clearing the flag before the started check means a call on a timer that is already
			// running cancels its pending stop and starts no second timer.
			mStopFlag = false;
			if (_TimerStarted)
			{
				Console.WriteLine ("RxStateList: Start : already started");
				return;
			}
			_TimerStarted = true;
			Console.WriteLine ("mTimer.Start:" + this.mStopFlag + ":" + this.GetCurrentState());
			// Device.StartTimer calls the lambda again after each interval for as long as it
			// returns true.
			Device.StartTimer(
				TimeSpan.FromMilliseconds(pTimeOutMilliSecs), () =>
            {


				try
				{
					// The stop takes effect on the next tick. Resetting both flags lets a later
					// Start create a new timer.
					if (mStopFlag == true)
					{
						_TimerStarted = false;
						mStopFlag = false;

						Console.WriteLine("Stopping timer..");
						return false;
					}

					Update(GetTime());


				}
				catch (Exception e)
				{
					// An exception from Update is logged and swallowed, so the timer keeps
					// ticking.
					Console.WriteLine(e.ToString());
				}

                    return true;

				});
		}
		public void Stop()		{ mStopFlag = true; }

		public bool Add(string pNameStr, RxState.UpdateFunc pUpdateFunc)
		{
			// A duplicate name is rejected and the first state with that name is kept.
			if (mTable.ContainsKey(pNameStr) )
			{
				Console.WriteLine ("RxStateList: re-adding state :" + pNameStr);
				return false;
			}
			
			var S = new RxState (this,pNameStr, pUpdateFunc);
			mTable.Add (pNameStr, S);
			mStateList.Add (S);
			return true;
		}
		public bool Add(int pLevel, string pNameStr, RxState.UpdateFunc pUpdateFunc,RxState.OnGUIFunc pOnGUIFunc)
		{
			if (mTable.ContainsKey(pNameStr) )
			{
				Console.WriteLine ("RxStateList: re-adding state :" + pNameStr);
				return false;
			}
			
			var S = new RxState (this,pLevel, pNameStr, pUpdateFunc,pOnGUIFunc);
			mTable.Add (pNameStr, S);
			mStateList.Add (S);
			return true;
		}
		public void Report()
		{
			// Set calls this through AddHistory before it assigns mState, so the event is named
			// after the state being left.
			Xamarin.Insights.TrackTime (mOriginStr + ":" + GetCurrentState(), (IDictionary<string, string>)null);
		}
		public void AddHistory(float pTime, RxState pState)
		{
			Report ();
			if (pState != null)
			{
				bool L = false;
				// A history entry is added when the queue is empty, when the entry returned by
				// Peek is null, or when that entry's name differs from the new state's name.
				if (mStateHistory.Count > 0)
				{
					var H = mStateHistory.Peek ();
					if (H != null)
					{
						if (H.mState.mNameStr != pState.mNameStr)
							L = true;
					}
					else {
						L = true;
					}
				}
				else
				{
					L = true;
				}
				if (L)
				{
					var Event = new RxStateHistory (pTime, pState);
					mStateHistory.Enqueue (Event);
					mStateHistory.TrimExcess ();
				}
			}
				
	
		}
		public string GetCurrentState()
		{
			if (mState == null || string.IsNullOrEmpty(mState.mNameStr))
			{
				return "Unknown state.";
			}
			return mState.mNameStr;

		}

		public RxState Get () { return mState; }

        public RxState activeState { get { return mState; } }

		public RxState Get(string pNameStr)
		{
			if (mTable.ContainsKey (pNameStr))
				return (RxState)mTable [pNameStr];
			return null;
		}
		public RxState Get (int pIndex)
		{
			if (pIndex >= 0 && pIndex < mStateList.Count)
			{
				return mStateList [pIndex];
			}
			return null;
		}
		public float GetProgress(RxState pState)
		{
			// Progress is index ÷ count. For example, index 2 of 5 gives 0.4, and the last state
			// of 5 gives 0.8, never 1. An unknown state counts as 0, and an empty list gives 0/0,
			// which is NaN for floats.
			float P = GetIndex (pState);

			if (P == -1)
				P = 0;
			return P / (float)mStateList.Count;
		}
		public int GetIndex(RxState pState)
		{
			if (pState == null)
			{
				Console.WriteLine("GetIndex(" + mOriginStr + "):" + GetCurrentState() + "State is null");
				return -1;
			}

			for (int i = 0; i < mStateList.Count; i++)
			{
				if (mStateList [i] == pState)
				{
					return i;
				}
			}
			Console.WriteLine("GetIndex(" + mOriginStr + "):" + GetCurrentState() + "State is not found");
			return -1;
		}
		public int GetIndex(string pState)
		{
			if (string.IsNullOrEmpty(pState))
			{
				Console.WriteLine("GetIndex(" + mOriginStr + "):" + GetCurrentState() + "State is null");
				return -1;
			}

			for (int i = 0; i < mStateList.Count; i++)
			{
				// The name match here ignores case under the current culture, while Get(string)
				// uses the dictionary's default case-sensitive comparison.
				if (string.Compare(mStateList [i].mNameStr, pState, StringComparison.CurrentCultureIgnoreCase) == 0)
				{
					return i;
				}
			}
			Console.WriteLine("GetIndex(" + mOriginStr + "):" + GetCurrentState() + "State [" + pState + "]is not found");
			return -1;
		}


		public string GetLastState() 
		{ 
			// Since the queue is ordered oldest first, Count - 1 is the newest entry. An empty
			// history gives -1, which returns "Unknown".
			return GetLastState (mStateHistory.Count - 1); 
		}
		public string GetLastState (int pIndex)
		{
			var L = mStateHistory.ToArray();

			if (pIndex >= 0 && pIndex < mStateHistory.Count && L [pIndex] != null)
				return L [pIndex].ToString ();

			return "Unknown";
		}
		public void Set(RxState pState)
		{
			// Setting the current instance again does nothing: no history is added and the
			// activation time is not reset. pState must not be null, because SetTimeActive is
			// called on it.
			if (mState == pState )
				return;


			// The same timestamp is used for the history entry and for the state's activation
			// time.
			float T = (float)DateTime.Now.TimeOfDay.TotalSeconds;
			AddHistory (T, pState);
			mState = pState;
			mState.SetTimeActive (T);
			mStateIndex = GetIndex(mState);

		}


		public void Set (int pIndex)
		{
			if (pIndex < 0 || pIndex >= mStateList.Count)
			{
				Console.WriteLine("Setting state (" + mOriginStr + "):" + GetCurrentState() + "index out of range:" + pIndex);
				return;
			}
			// Asking for the index that is already current only logs and changes nothing.
			if (pIndex != mStateIndex)
			{
				mStateIndex = pIndex;
				Set(mStateList[pIndex]);
			}
			else
			{
				Console.WriteLine("Already set state (" + mOriginStr + "):" + mStateIndex);
				Console.WriteLine("error: state already set: (" + mOriginStr + ") N:" + pIndex + "," + mStateIndex + "");

			}
		}

		public bool Next()
		{
			// The result only says whether the current state was found. Moving past the last state
			// still returns true, while Set(int) logs the out-of-range index and leaves the state
			// unchanged.
			var N=GetIndex(mState);
			if (N == -1)
			{
				Console.WriteLine("error: state not found : (" + mOriginStr + ") N:" + N + "," + mStateIndex + "");
				return false;
			}
			Set (N + 1);
			return true;
		}

		/// <summary>
		/// The state is only queued here and is applied at the start of the next Update. A second
		/// request before that tick replaces the first.
		/// </summary>
		public bool Request(string pNameStr)
		{
			var F=Get(pNameStr);

			if (F != null )
			{
				mRequestState = F;
				Console.WriteLine("RxState: [" + mOriginStr + " Request: found :" + pNameStr);
				return true;
			}
			else
				Console.WriteLine("RxState: " + mOriginStr + " Request: not found :" + pNameStr);
			return false;
		}

		public bool RequestNext()
		{
			// An unknown current state gives -1 + 1 = 0, which is rejected. When the current state
			// is last (index 4 of 5), 5 is rejected as past the end.
			int pIndex = GetIndex(mState) + 1;

			if ( pIndex == 0 || pIndex >= mStateList.Count)
			{
				Console.WriteLine("error: state not found : (" + mOriginStr + ") N:" + pIndex + "," + mStateIndex + "");
				return false;
			}

			Request (mStateList [pIndex].mNameStr);
			return true;
		}


		public bool Goto(string pNameStr)
		{
			var F=Get(pNameStr);

			if (F != null)
			{
				// A request made before is dropped, or the next tick would apply it over this state.
				mRequestState = null;
				Set (F);
				return true;
			}
			else
				Console.WriteLine("RxState: " + mOriginStr + "Goto: not found :" + pNameStr);
			return false;
		}
		public int Update(float pTime)
		{
			if (mUpdateBusyFlag)
			{
				if (mShowDebugFlag && this.mDegbugOnOff)
				{
					Console.WriteLine("RxState: Update-reentry prevention :" + mOriginStr + " STATE :" + this.GetCurrentState());
				}
				return 0;
			}
			mUpdateBusyFlag = true;

			// The pending request is applied before the update, so the new state's delegate runs
			// on this same tick.
			if (this.mRequestState != null)
			{
				Set (mRequestState);
				mRequestState = null;
			}

			if (mShowDebugFlag && this.mDegbugOnOff)
			{
				Console.WriteLine("RxState: Update:" + mOriginStr + "(" + _InternalID + ") STATE :" + this.GetCurrentState());
			}
			if (this.mState != null)
			{
				mGUIState = mState;
				var R=0;
				try
				{
					R=mState.Update(pTime);
					// If the delegate throws, this line is skipped and mStateStarted stays true.
					mState.mStateStarted = false;
				}
				catch (Exception e)
				{
                    Console.WriteLine("Starting state exception:" + e.ToString());
                    Dictionary<string, string> properties = new Dictionary<string, string>();
                    properties ["state"] = this.GetCurrentState ();
                    // The earlier request was cleared above, so any request seen here was made by
                    // the delegate that just failed.
                    if (mRequestState != null)
                        properties ["next"] = this.mRequestState.mNameStr;
                    else
                        properties ["next"] = "not applicable";
                    properties ["origin"] = this.mOriginStr;
                    

					Xamarin.Insights.Report (e,
                        properties,
						Xamarin.Insights.Severity.Warning);


					string S = "RxState: " + mOriginStr + ":exception in Update state:" +
						mGUIState.mNameStr + "\n" + e.ToString ();

					FatalExit ("Exception",S);
					// Stop only raises the flag, so the timer ends on its next tick. This call
					// still returns 0.
					Stop ();


				}
				mUpdateBusyFlag = false;
				return R;
			}
			mUpdateBusyFlag = false;
			// -2 means no state is current.
			return -2;
		}

		public int OnGUI(float pTime)
		{

			if (mGUIState != null)
			{
                // A snapshot of the current state, used to detect a state change made by the GUI
                // delegate.
                var P = mState;
                var R=0;
				try
				{
					R=mGUIState.OnGUI(pTime);

				}
				catch (Exception e)
				{

						
					string S = "RxState: " + mOriginStr + ":exception in OnGUI state:" +
						mGUIState.mNameStr + "\n" + e.ToString ();
					FatalExit ("Exception", S);



				}

				if (P != mState )
				{
					// A change to a state whose name contains "Fatal" is allowed from OnGUI
					// without an error.
					if (!mState.mNameStr.Contains ("Fatal"))
					{
						string S = "RxState: " + mOriginStr + ": illegal state change detected in OnGUI :" + mState.mNameStr + " from " + P.mNameStr;

						FatalExit ("Exception", S);
					}
				}

				return R;
			}
			return -2;

					
		}

		public bool IsState(string pNameStr)
		{
			if (mState == null)
				return false;
			// This is an exact, case-sensitive comparison, unlike GetIndex(string).
			if (mState.mNameStr == pNameStr)
				return true;
			return false;
		}




	}
}
