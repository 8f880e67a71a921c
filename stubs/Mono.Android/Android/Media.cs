// Stand-in for Android.Media, Android.Speech.Tts and Google Analytics: no speaker or microphone here; a sound ends at once, a recording is an empty file, speech and hits are printed.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;

namespace Android.Media
{
	public enum AudioSource { Mic = 1 }
	public enum OutputFormat { ThreeGpp = 1 }
	public enum AudioEncoder { AmrNb = 1 }

	public class MediaPlayer : Java.Lang.Object
	{
		public event EventHandler Completion;

		public bool IsPlaying { get; private set; }

		// A raw resource of the app; null when it has none by that id.
		public static MediaPlayer Create(Context context, int resid)
		{
			return Android.Runtime.ResourceDesignerAttribute.NameOf("raw", resid) != null ? new MediaPlayer() : null;
		}

		public void SetDataSource(string path)
		{
			// Only checks that the file exists, so an empty or non-audio file passes here and
			// Prepare accepts it, where Android fails on it.
			if (!System.IO.File.Exists(path))
				throw new Java.IO.IOException("setDataSource failed: " + path);
		}

		public void Prepare() { }

		public void Start()
		{
			IsPlaying = true;
			new Handler(Looper.MainLooper).Post(() => { if (IsPlaying) { IsPlaying = false; Completion?.Invoke(this, EventArgs.Empty); } });
		}

		public void Stop() { IsPlaying = false; }
		public void Reset() { IsPlaying = false; }
		public void Release() { IsPlaying = false; }
		public void SetVolume(float leftVolume, float rightVolume) { }
	}

	public class MediaRecorder : Java.Lang.Object
	{
		string _Path;

		public void SetAudioSource(AudioSource audioSource) { }
		public void SetOutputFormat(OutputFormat outputFormat) { }
		public void SetAudioEncoder(AudioEncoder audioEncoder) { }
		public void SetAudioChannels(int numChannels) { }
		public void SetOutputFile(string path) { _Path = path; }
		public void Prepare() { }
		public void Start() { System.IO.File.WriteAllBytes(_Path, new byte[0]); }
		public void Stop() { }
		public void Reset() { _Path = null; }
		public void Release() { }
	}
}

namespace Android.Speech.Tts
{
	public enum OperationResult { Error = -1, Success = 0 }
	public enum QueueMode { Flush = 0, Add = 1 }

	public class TextToSpeech : Java.Lang.Object
	{
		public interface IOnInitListener
		{
			void OnInit(OperationResult status);
		}

		public class EngineInfo : Java.Lang.Object
		{
			public string Name;
			public string Label;
		}

		readonly string _Engine;

		// The engine is ready on the next turn of the main loop, as Android reports it later.
		public TextToSpeech(Context context, IOnInitListener listener, string engine)
		{
			_Engine = engine;
			new Handler(Looper.MainLooper).Post(() => listener.OnInit(OperationResult.Success));
		}

		/// <summary>
		/// Lists only the engine named in the constructor, with a null name if none was named,
		/// where Android lists every installed engine.
		/// </summary>
		public IList<EngineInfo> Engines { get { return new List<EngineInfo> { new EngineInfo { Name = _Engine, Label = _Engine } }; } }

		/// <summary>
		/// Every locale is accepted here, where Android reports a missing or unsupported language
		/// with a negative result.
		/// </summary>
		public OperationResult SetLanguage(Java.Util.Locale loc) { return OperationResult.Success; }

		public OperationResult Speak(string text, QueueMode queueMode, IDictionary<string, string> @params)
		{
			Console.WriteLine("TextToSpeech: " + text);
			return OperationResult.Success;
		}
	}
}

namespace Android.Gms.Analytics
{
	public class GoogleAnalytics : Java.Lang.Object
	{
		/// <summary>
		/// Gives a new object on each call, where the real GetInstance returns one shared instance.
		/// </summary>
		public static GoogleAnalytics GetInstance(Context context) { return new GoogleAnalytics(); }
		public void SetLocalDispatchPeriod(int dispatchPeriodInSeconds) { }
		public Tracker NewTracker(string trackingId) { return new Tracker(); }
	}

	public class Tracker : Java.Lang.Object
	{
		string _ScreenName;

		public void EnableExceptionReporting(bool enable) { }
		public void EnableAdvertisingIdCollection(bool enabled) { }
		public void SetScreenName(string screenName) { _ScreenName = screenName; }
		public void Send(IDictionary<string, string> @params) { Console.WriteLine("Analytics: " + _ScreenName + " " + string.Join(", ", @params)); }
	}
}

namespace Android.Gms.Analytics.HitBuilders
{
	public class HitBuilder : Java.Lang.Object
	{
		protected readonly Dictionary<string, string> Values = new Dictionary<string, string>();
		public IDictionary<string, string> Build() { return new Dictionary<string, string>(Values); }
	}

	public class ScreenViewBuilder : HitBuilder
	{
		public ScreenViewBuilder() { Values["&t"] = "screenview"; }
	}

	public class EventBuilder : HitBuilder
	{
		public EventBuilder() { Values["&t"] = "event"; }
		public EventBuilder SetCategory(string category) { Values["&ec"] = category; return this; }
		public EventBuilder SetAction(string action) { Values["&ea"] = action; return this; }
		public EventBuilder SetLabel(string label) { Values["&el"] = label; return this; }
	}

	public class ExceptionBuilder : HitBuilder
	{
		public ExceptionBuilder() { Values["&t"] = "exception"; }
		public ExceptionBuilder SetDescription(string description) { Values["&exd"] = description; return this; }
		public ExceptionBuilder SetFatal(bool fatal) { Values["&exf"] = fatal ? "1" : "0"; return this; }
	}
}

namespace Android.Support.V4.View
{
	using Android.Views;

	public abstract class PagerAdapter : Java.Lang.Object
	{
		public abstract int Count { get; }
		public abstract bool IsViewFromObject(View view, Java.Lang.Object @object);
		public virtual Java.Lang.Object InstantiateItem(ViewGroup container, int position) { return null; }
		public virtual void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object) { }
	}

	// As Android's pager, its adapter makes the page shown and the one on each side; pages further off are destroyed.
	public class ViewPager : ViewGroup
	{
		int _CurrentItem;
		PagerAdapter _Adapter;
		readonly Dictionary<int, Java.Lang.Object> _Pages = new Dictionary<int, Java.Lang.Object>();

		public ViewPager(Context context) : base(context) { }

		public event EventHandler<PageSelectedEventArgs> PageSelected;

		public PagerAdapter Adapter
		{
			get { return _Adapter; }
			set
			{
				foreach (var lPage in _Pages)
					_Adapter.DestroyItem(this, lPage.Key, lPage.Value);
				_Pages.Clear();
				_Adapter = value;
				Populate();
			}
		}

		public int CurrentItem
		{
			get { return _CurrentItem; }
			// The value is not clamped, so a position past either end is kept and only the
			// neighbours inside the adapter's range get pages; Android clamps it to that range.
			set
			{
				if (_CurrentItem == value)
					return;
				_CurrentItem = value;
				Populate();
				PageSelected?.Invoke(this, new PageSelectedEventArgs(value));
			}
		}

		void Populate()
		{
			if (_Adapter == null)
				return;
			foreach (int lGone in new List<int>(_Pages.Keys))
				if (Math.Abs(lGone - _CurrentItem) > 1 || lGone >= _Adapter.Count)
				{
					_Adapter.DestroyItem(this, lGone, _Pages[lGone]);
					_Pages.Remove(lGone);
				}
			for (int i = Math.Max(0, _CurrentItem - 1); i <= Math.Min(_Adapter.Count - 1, _CurrentItem + 1); i++)
				if (!_Pages.ContainsKey(i))
					_Pages[i] = _Adapter.InstantiateItem(this, i);
		}

		public class PageSelectedEventArgs : EventArgs
		{
			public PageSelectedEventArgs(int position) { Position = position; }
			public int Position { get; }
		}
	}
}
