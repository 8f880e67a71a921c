// Stand-in for Android.Widget: text, image, scroll and video views that keep their state and draw nothing.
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
		public void SetTextSize(Android.Util.ComplexUnitType unit, float size) { TextSize = size; }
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

	public class ScrollView : FrameLayout
	{
		public ScrollView(Context context) : base(context) { }
		public void SmoothScrollTo(int x, int y) { ScrollTo(x, y); }
	}

	public class HorizontalScrollView : FrameLayout
	{
		public HorizontalScrollView(Context context) : base(context) { }
		public void SmoothScrollTo(int x, int y) { ScrollTo(x, y); }
	}

	// Plays nothing: a started video runs until stopped.
	public class VideoView : View, MediaController.IMediaPlayerControl, ISurfaceHolder
	{
		public VideoView(Context context) : base(context) { }

		public event EventHandler Completion;

		public Android.Net.Uri VideoUri { get; private set; }
		public bool IsPlaying { get; private set; }
		public ISurfaceHolder Holder { get { return this; } }

		public void SetVideoURI(Android.Net.Uri uri) { VideoUri = uri; }
		public void SetMediaController(MediaController controller) { }
		public void Start() { IsPlaying = true; }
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
