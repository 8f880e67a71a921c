// Stand-in for Android.OS: Bundle, Build, and the main thread's Looper and Handler (one queue of work run by Loop).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;

namespace Android.OS
{
	public class Bundle : Java.Lang.Object
	{
		readonly Dictionary<string, object> _Values = new Dictionary<string, object>();

		public ICollection<string> KeySet() { return _Values.Keys; }
		public object Get(string pKey) { object lValue; return _Values.TryGetValue(pKey, out lValue) ? lValue : null; }
		public string GetString(string pKey) { return Get(pKey) as string; }
		public void PutString(string pKey, string pValue) { _Values[pKey] = pValue; }
		public override string ToString() { return "Bundle[" + string.Join(", ", _Values) + "]"; }
	}

	public static class Build
	{
		// The device profile of the host may set it; a plain device build by default.
		public static string Fingerprint = "standin/dementia/device:1.0/STANDIN/1:user/release-keys";
	}

	public sealed class Looper
	{
		readonly BlockingCollection<Action> _Queue = new BlockingCollection<Action>();

		public Thread Thread { get; private set; }
		public static Looper MainLooper { get; private set; }

		public static void PrepareMainLooper()
		{
			MainLooper = new Looper { Thread = Thread.CurrentThread };
		}

		// Runs the main thread's queue until Quit; an await in code run here comes back to this thread.
		public static void Loop()
		{
			var lLooper = MainLooper;
			SynchronizationContext.SetSynchronizationContext(new LooperSynchronizationContext(lLooper));
			foreach (var lAction in lLooper._Queue.GetConsumingEnumerable())
			{
				try
				{
					lAction();
				}
				catch (Exception ex)
				{
					// Logs the exception and keeps looping, where an uncaught exception on
					// Android's main thread ends the app.
					Console.Error.WriteLine("FATAL EXCEPTION: main\n" + ex);
				}
			}
		}

		public void Quit() { _Queue.CompleteAdding(); }

		internal void Enqueue(Action pAction)
		{
			if (!_Queue.IsAddingCompleted)
				_Queue.Add(pAction);
		}

		class LooperSynchronizationContext : SynchronizationContext
		{
			readonly Looper _Looper;
			public LooperSynchronizationContext(Looper pLooper) { _Looper = pLooper; }
			public override void Post(SendOrPostCallback d, object state) { _Looper.Enqueue(() => d(state)); }
			public override void Send(SendOrPostCallback d, object state)
			{
				if (Thread.CurrentThread == _Looper.Thread) { d(state); return; }
				using (var lDone = new ManualResetEventSlim())
				{
					_Looper.Enqueue(() => { try { d(state); } finally { lDone.Set(); } });
					lDone.Wait();
				}
			}
			public override SynchronizationContext CreateCopy() { return this; }
		}
	}

	public class Handler : Java.Lang.Object
	{
		readonly Looper _Looper;

		public Handler(Looper pLooper) { _Looper = pLooper; }

		public bool Post(Action pAction)
		{
			// Returns true even after Quit, when Enqueue drops the action; Android returns false
			// there.
			_Looper.Enqueue(pAction);
			return true;
		}

		public bool PostDelayed(Action pAction, long pDelayMillis)
		{
			System.Threading.Tasks.Task.Delay(TimeSpan.FromMilliseconds(pDelayMillis)).ContinueWith(t => _Looper.Enqueue(pAction));
			return true;
		}
	}
}
