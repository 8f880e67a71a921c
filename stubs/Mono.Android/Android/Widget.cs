// Stand-in for Android.Widget: text, image, list, scroll and video views that keep their state and draw nothing.
using System;
using Android.Content;
using Android.Graphics;
using Android.Views;

namespace Android.Widget
{
	public class TextView : View
	{
		public TextView(Context context) : base(context) { }

		public Typeface Typeface { get; set; }
		public string Text { get; private set; }
		public float TextSize { get; private set; }

		public void SetText(string text, BufferType type) { Text = text; }
		/// <summary>
		/// The unit is ignored and the number is kept as given, unlike Android, whose TextSize
		/// gives the size converted to pixels.
		/// </summary>
		public void SetTextSize(Android.Util.ComplexUnitType unit, float size) { TextSize = size; }
		/// <summary>
		/// The color is dropped, unlike Android, which keeps and uses it.
		/// </summary>
		public void SetTextColor(Color color) { }

		public sealed class BufferType : Java.Lang.Object
		{
			public static readonly BufferType Normal = new BufferType();
		}
	}

	public class EditText : TextView
	{
		public EditText(Context context) : base(context) { }
	}

	public class Button : TextView
	{
		public Button(Context context) : base(context) { }
	}

	public class ImageView : View
	{
		public ImageView(Context context) : base(context) { }

		public int ImageResource { get; private set; }
		public void SetImageResource(int resId) { ImageResource = resId; }
	}

	public class FrameLayout : ViewGroup
	{
		public FrameLayout(Context context) : base(context) { }
	}

	// A list's rows: the views its renderer puts in it.
	public class ListView : ViewGroup
	{
		public ListView(Context context) : base(context) { }
	}

	public class ScrollView : FrameLayout
	{
		public ScrollView(Context context) : base(context) { }
		/// <summary>
		/// Jumps at once, where Android animates the scroll.
		/// </summary>
		public void SmoothScrollTo(int x, int y) { ScrollTo(x, y); }
	}

	public class HorizontalScrollView : FrameLayout
	{
		public HorizontalScrollView(Context context) : base(context) { }
		public void SmoothScrollTo(int x, int y) { ScrollTo(x, y); }
	}

	// Shows nothing: a started film is fetched from its address and, when it is there, plays to its end at once, as a sound of the media player does; one that can't be had is printed and never ends.
	public class VideoView : View, MediaController.IMediaPlayerControl, ISurfaceHolder
	{
		static readonly System.Net.Http.HttpClient _Http = new System.Net.Http.HttpClient();

		public VideoView(Context context) : base(context) { }

		public event EventHandler Completion;

		public Android.Net.Uri VideoUri { get; private set; }
		public bool IsPlaying { get; private set; }
		public ISurfaceHolder Holder { get { return this; } }

		public void SetVideoURI(Android.Net.Uri uri) { VideoUri = uri; }
		/// <summary>
		/// The controller is ignored, unlike Android, which shows it over the video.
		/// </summary>
		public void SetMediaController(MediaController controller) { }

		public void Start()
		{
			IsPlaying = true;
			string lUri = VideoUri?.ToString();
			System.Threading.Tasks.Task.Run(async () =>
			{
				bool lThere;
				try { lThere = (await _Http.GetAsync(lUri)).IsSuccessStatusCode; }
				catch (Exception) { lThere = false; }
				new Android.OS.Handler(Android.OS.Looper.MainLooper).Post(() =>
				{
					if (!lThere)
						Console.WriteLine("VideoView: can't play this video: " + lUri);
					else if (IsPlaying && VideoUri?.ToString() == lUri)
					{
						IsPlaying = false;
						Console.WriteLine("VideoView: played to its end: " + lUri);
						Completion?.Invoke(this, EventArgs.Empty);
					}
				});
			});
		}

		public void Pause() { IsPlaying = false; }
		public void StopPlayback() { IsPlaying = false; }

		void ISurfaceHolder.AddCallback(ISurfaceHolderCallback callback) { }
		void ISurfaceHolder.RemoveCallback(ISurfaceHolderCallback callback) { }
	}

	public class MediaController : FrameLayout
	{
		public MediaController(Context context) : base(context) { }

		public void SetAnchorView(View view) { }
		public void SetMediaPlayer(IMediaPlayerControl player) { }

		public interface IMediaPlayerControl
		{
		}
	}
}
