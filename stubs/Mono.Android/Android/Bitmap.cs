// Stand-in for Android.Graphics.Bitmap and BitmapFactory: images decoded, scaled, rotated and compressed for real (with SkiaSharp, as Android does).
using System;
using System.IO;
using SkiaSharp;

namespace Android.Graphics
{
	public class Bitmap : Java.Lang.Object
	{
		internal SKBitmap Pixels;

		Bitmap(SKBitmap pixels) { Pixels = pixels; }

		public int Width { get { return Pixels.Width; } }
		public int Height { get { return Pixels.Height; } }

		/// <summary>
		/// The config is ignored, and the pixels take SkiaSharp's default colour type.
		/// </summary>
		public static Bitmap CreateBitmap(int width, int height, Config config) { return new Bitmap(new SKBitmap(width, height)); }

		public static Bitmap CreateBitmap(Bitmap source, int x, int y, int width, int height, Matrix m, bool filter)
		{
			bool lTurned = m.Rotation == 90 || m.Rotation == 270;
			var lResult = new SKBitmap(lTurned ? height : width, lTurned ? width : height);
			using (var lCanvas = new SKCanvas(lResult))
			{
				lCanvas.Translate(lResult.Width / 2f, lResult.Height / 2f);
				lCanvas.RotateDegrees(m.Rotation);
				lCanvas.DrawBitmap(source.Pixels, SKRect.Create(x, y, width, height), SKRect.Create(-width / 2f, -height / 2f, width, height));
			}
			return new Bitmap(lResult);
		}

		internal static Bitmap From(SKBitmap pixels) { return pixels == null ? null : new Bitmap(pixels); }

		public bool Compress(CompressFormat format, int quality, Stream stream)
		{
			using (var lImage = SKImage.FromBitmap(Pixels))
			using (var lData = lImage.Encode(format == CompressFormat.Png ? SKEncodedImageFormat.Png : SKEncodedImageFormat.Jpeg, quality))
			{
				lData.SaveTo(stream);
			}
			return true;
		}

		public void Recycle() { Pixels.Dispose(); }

		public enum Config { Argb8888 }
		public sealed class CompressFormat : Java.Lang.Enum
		{
			public static readonly CompressFormat Jpeg = new CompressFormat(), Png = new CompressFormat();
			CompressFormat() { }
		}
	}

	public struct AndroidBitmapInfo
	{
		public uint Width;
		public uint Height;
	}

	public static class AndroidBitmap
	{
		public static AndroidBitmapInfo GetBitmapInfo(this Bitmap bitmap) { return new AndroidBitmapInfo { Width = (uint)bitmap.Width, Height = (uint)bitmap.Height }; }
	}

	public static class BitmapFactory
	{
		public class Options : Java.Lang.Object
		{
			public bool InJustDecodeBounds;
			public bool InPurgeable;
			public int InSampleSize;
		}

		// Null when the file is no image; a sample size n keeps every n-th pixel each way.
		public static Bitmap DecodeFile(string pathName, Options opts)
		{
			var lPixels = SKBitmap.Decode(pathName);
			if (lPixels == null || opts.InJustDecodeBounds)
				return null;
			if (opts.InSampleSize > 1)
			{
				// Any sample size is used as given, where Android rounds it down to a power of
				// two, so 3 gives a third of each side here and a half on Android.
				var lSmall = lPixels.Resize(new SKImageInfo(Math.Max(1, lPixels.Width / opts.InSampleSize), Math.Max(1, lPixels.Height / opts.InSampleSize)), SKSamplingOptions.Default);
				lPixels.Dispose();
				lPixels = lSmall;
			}
			return Bitmap.From(lPixels);
		}
	}
}
