// Stand-in for Android.Views: views that keep their size, scroll and touch state but draw nothing, laid out by their parents and handed touches; the window's flags.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;

namespace Android.Views
{
	public enum MotionEventActions { Down = 0, Up = 1, Move = 2, Cancel = 3 }
	public enum MeasureSpecMode { Unspecified = 0, Exactly = 1073741824, AtMost = -2147483648 }

	[Flags]
	public enum WindowManagerFlags { KeepScreenOn = 0x80, Fullscreen = 0x400, ForceNotFullscreen = 0x800 }

	public enum SoftInput { StateAlwaysHidden = 3 }

	public class MotionEvent : Java.Lang.Object
	{
		readonly float _X, _Y;
		MotionEvent(MotionEventActions pAction, float pX, float pY) { Action = pAction; _X = pX; _Y = pY; }
		// A touch at (x, y) in the view's pixels.
		public static MotionEvent Obtain(long downTime, long eventTime, MotionEventActions action, float x, float y, int metaState) { return new MotionEvent(action, x, y); }
		public MotionEventActions Action { get; }
		public float GetX() { return _X; }
		public float GetY() { return _Y; }
	}

	public class View : Java.Lang.Object
	{
		public View(Context context) { Context = context; }
		protected View(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }

		public Context Context { get; }
		public int Id { get; set; }
		public int Left { get; private set; }
		public int Top { get; private set; }
		public int Width { get; private set; }
		public int Height { get; private set; }
		public int MeasuredWidth { get; private set; }
		public int MeasuredHeight { get; private set; }
		public int ScrollX { get; private set; }
		public int ScrollY { get; private set; }
		public bool HorizontalScrollBarEnabled { get; set; }
		public bool VerticalScrollBarEnabled { get; set; }
		public ViewGroup.LayoutParams LayoutParameters { get; set; }
		public virtual Rect ClipBounds { get; set; }

		public event EventHandler<TouchEventArgs> Touch;
		public event EventHandler<FocusChangeEventArgs> FocusChange;

		public void Invalidate() { }
		public virtual void Draw(Canvas canvas) { OnDraw(canvas); }
		protected virtual void OnDraw(Canvas canvas) { }
		protected virtual void OnSizeChanged(int w, int h, int oldw, int oldh) { }
		protected virtual void OnAttachedToWindow() { }
		public void SetBackgroundColor(Color pColor) { }

		public virtual bool OnTouchEvent(MotionEvent e) { return false; }

		// A touch on the view goes to its OnTouchEvent, as Android's dispatch does.
		public virtual bool DispatchTouchEvent(MotionEvent e) { return OnTouchEvent(e); }

		// The parent places the view (in pixels); a new size reaches OnSizeChanged, then the view lays out its own children.
		public void Layout(int l, int t, int r, int b)
		{
			int lOldWidth = Width, lOldHeight = Height;
			(Left, Top, Width, Height) = (l, t, r - l, b - t);
			bool lChanged = Width != lOldWidth || Height != lOldHeight;
			if (lChanged)
				OnSizeChanged(Width, Height, lOldWidth, lOldHeight);
			OnLayout(lChanged, l, t, r, b);
		}

		protected virtual void OnLayout(bool changed, int l, int t, int r, int b) { }

		// Without text metrics the view takes the room the spec offers.
		public void Measure(int widthMeasureSpec, int heightMeasureSpec)
		{
			MeasuredWidth = MeasureSpec.GetSize(widthMeasureSpec);
			MeasuredHeight = MeasureSpec.GetSize(heightMeasureSpec);
		}

		public void ScrollTo(int x, int y) { ScrollX = x; ScrollY = y; }

		public virtual View FindViewById(int id) { return Id == id ? this : null; }

		public bool Post(Java.Lang.Runnable pAction)
		{
			return new Android.OS.Handler(Android.OS.Looper.MainLooper).Post(pAction.Run);
		}

		public static class MeasureSpec
		{
			public static int MakeMeasureSpec(int size, MeasureSpecMode mode) { return (size & 0x3fffffff) | (int)mode; }
			public static int GetSize(int measureSpec) { return measureSpec & 0x3fffffff; }
		}

		public class TouchEventArgs : EventArgs
		{
			public TouchEventArgs(bool handled, MotionEvent e) { Handled = handled; Event = e; }
			public bool Handled { get; set; }
			public MotionEvent Event { get; }
		}

		public class FocusChangeEventArgs : EventArgs
		{
			public FocusChangeEventArgs(bool hasFocus) { HasFocus = hasFocus; }
			public bool HasFocus { get; }
		}
	}

	public class ViewGroup : View
	{
		readonly List<View> _Children = new List<View>();

		public ViewGroup(Context context) : base(context) { }

		public event EventHandler<ChildViewRemovedEventArgs> ChildViewRemoved;

		public int ChildCount { get { return _Children.Count; } }
		public View GetChildAt(int index) { return _Children[index]; }
		public void AddView(View child) { _Children.Add(child); }
		public void RemoveAllViews() { foreach (var lChild in _Children.ToArray()) RemoveView(lChild); }

		public void RemoveView(View child)
		{
			if (_Children.Remove(child))
				ChildViewRemoved?.Invoke(this, new ChildViewRemovedEventArgs(this, child));
		}

		public override View FindViewById(int id)
		{
			if (Id == id)
				return this;
			foreach (var lChild in _Children)
			{
				var lFound = lChild.FindViewById(id);
				if (lFound != null)
					return lFound;
			}
			return null;
		}

		public override void Draw(Canvas canvas) { base.Draw(canvas); DispatchDraw(canvas); }
		protected virtual void DispatchDraw(Canvas canvas) { }
		public virtual bool OnInterceptTouchEvent(MotionEvent ev) { return false; }

		public class LayoutParams : Java.Lang.Object
		{
			public const int MatchParent = -1;
			public LayoutParams(int width, int height) { Width = width; Height = height; }
			public int Width { get; }
			public int Height { get; }
		}

		public class ChildViewRemovedEventArgs : EventArgs
		{
			public ChildViewRemovedEventArgs(View parent, View child) { Parent = parent; Child = child; }
			public View Parent { get; }
			public View Child { get; }
		}
	}

	public class WindowManagerLayoutParams : Java.Lang.Object
	{
		public WindowManagerFlags Flags;
		public SoftInput SoftInputMode;
		// -1: the user's preferred brightness.
		public float ScreenBrightness = -1;
	}

	public class Window : Java.Lang.Object
	{
		WindowManagerLayoutParams _Attributes = new WindowManagerLayoutParams();

		public WindowManagerLayoutParams Attributes { get { return _Attributes; } set { _Attributes = value; } }

		public void SetFlags(WindowManagerFlags flags, WindowManagerFlags mask) { _Attributes.Flags = (_Attributes.Flags & ~mask) | (flags & mask); }
		public void AddFlags(WindowManagerFlags flags) { _Attributes.Flags |= flags; }
		public void ClearFlags(WindowManagerFlags flags) { _Attributes.Flags &= ~flags; }
		public void SetSoftInputMode(SoftInput mode) { _Attributes.SoftInputMode = mode; }
	}

	public interface ISurfaceHolderCallback
	{
		void SurfaceChanged(ISurfaceHolder holder, Format format, int width, int height);
		void SurfaceCreated(ISurfaceHolder holder);
		void SurfaceDestroyed(ISurfaceHolder holder);
	}

	public interface ISurfaceHolder
	{
		void AddCallback(ISurfaceHolderCallback callback);
		void RemoveCallback(ISurfaceHolderCallback callback);
	}

	// Builds the views of a layout of the app's resources (Resources/layout/<name>.xml beside the app).
	public class LayoutInflater : Java.Lang.Object
	{
		readonly Context _Context;

		public LayoutInflater(Context context) { _Context = context; }

		public View Inflate(int resource, ViewGroup root)
		{
			string lName = Android.Runtime.ResourceDesignerAttribute.NameOf("layout", resource);
			var lXml = System.Xml.Linq.XElement.Load(System.IO.Path.Combine(AppContext.BaseDirectory, "Resources", "layout", lName + ".xml"));
			return Create(lXml);
		}

		View Create(System.Xml.Linq.XElement pXml)
		{
			System.Xml.Linq.XNamespace lAndroid = "http://schemas.android.com/apk/res/android";
			View lView;
			switch (pXml.Name.LocalName)
			{
				case "TextView": lView = new Android.Widget.TextView(_Context); break;
				case "ImageView": lView = new Android.Widget.ImageView(_Context); break;
				default: lView = new ViewGroup(_Context); break;
			}
			string lId = (string)pXml.Attribute(lAndroid + "id");
			if (lId != null)
				lView.Id = _Context.Resources.GetIdentifier(lId.Substring(lId.IndexOf('/') + 1), "id", _Context.PackageName);
			foreach (var lChild in pXml.Elements())
				((ViewGroup)lView).AddView(Create(lChild));
			return lView;
		}
	}
}
