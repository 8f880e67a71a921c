// Stand-in for Android.Graphics: colours, paints and paths as plain values; bitmaps decoded, scaled, rotated and saved for real.
using System;
using System.IO;

namespace Android.Graphics
{
	public struct Color
	{
		readonly int _Argb;
		public Color(int argb) { _Argb = argb; }

		public static Color Black { get { return new Color(unchecked((int)0xff000000)); } }
		public static Color White { get { return new Color(unchecked((int)0xffffffff)); } }
		public static Color Transparent { get { return new Color(0); } }

		public static Color Rgb(int red, int green, int blue) { return Argb(255, red, green, blue); }
		public static Color Argb(int alpha, int red, int green, int blue) { return new Color(alpha << 24 | red << 16 | green << 8 | blue); }
		public int ToArgb() { return _Argb; }
	}

	public enum TypefaceStyle { Normal = 0, Bold = 1, Italic = 2 }
	public enum Format { Unknown = 0 }

	public class Rect : Java.Lang.Object
	{
	}

	public class Point : Java.Lang.Object
	{
	}

	public class Typeface : Java.Lang.Object
	{
		Typeface(string family) { Family = family; }
		public string Family { get; }

		public static Typeface Default { get; } = new Typeface("sans-serif");
		public static Typeface Create(string familyName, TypefaceStyle style) { return new Typeface(familyName); }
		public static Typeface CreateFromAsset(Android.Content.Res.AssetManager mgr, string path) { return new Typeface(path); }
	}

	public class Paint : Java.Lang.Object
	{
		public enum Style { Fill, Stroke, FillAndStroke }
		public enum Join { Miter, Round, Bevel }
		public enum Cap { Butt, Round, Square }

		public Color Color { get; set; }
		public bool AntiAlias { get; set; }
		public bool Dither { get; set; }
		public float StrokeWidth { get; set; }
		public Join StrokeJoin { get; set; }
		public Cap StrokeCap { get; set; }
		public Style PaintStyle { get; private set; }

		public void SetStyle(Style style) { PaintStyle = style; }
		/// <summary>
		/// StrokeJoin and StrokeCap keep their values here, where Android's reset also returns them
		/// to Miter and Butt.
		/// </summary>
		public void Reset() { Color = Color.Black; AntiAlias = false; Dither = false; StrokeWidth = 0; PaintStyle = Style.Fill; }
	}

	public class Path : Java.Lang.Object
	{
		public void MoveTo(float x, float y) { }
		public void LineTo(float x, float y) { }
		public void Reset() { }
	}

	// Draws nothing: the screen is not seen here.
	public class Canvas : Java.Lang.Object
	{
		public Canvas(Bitmap bitmap) { }
		public void DrawBitmap(Bitmap bitmap, float left, float top, Paint paint) { }
		public void DrawPath(Path path, Paint paint) { }
		public void DrawColor(Color color, PorterDuff.Mode mode) { }
	}

	public class PorterDuff : Java.Lang.Object
	{
		public enum Mode { Clear }
	}

	public class Matrix : Java.Lang.Object
	{
		public float Rotation { get; private set; }
		/// <summary>
		/// Only the angle is kept, so a pivot, scale or translation given to the real matrix has no
		/// counterpart here.
		/// </summary>
		public bool PostRotate(float degrees) { Rotation = (Rotation + degrees) % 360; return true; }
	}
}

namespace Android.Graphics.Drawables
{
	public class Drawable : Java.Lang.Object
	{
	}

	public class ColorDrawable : Drawable
	{
		public ColorDrawable(Color color) { Color = color; }
		public Color Color { get; }
	}
}
