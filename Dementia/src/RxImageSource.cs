/*
 * Static helper that hands out Xamarin.Forms image sources and caches file-based ones by path.
 * Repeated requests for one file reuse the same ImageSource until Clear or ClearFromFile empties
 * the cache. URI requests go straight to ImageSource.FromUri.
 */
using System;
using System.Collections.Generic;
using Splat;
using Xamarin.Forms;

namespace Dementia
{
	public class RxImageSource
	{
		/// <summary>
		/// Private, so the type is used only through its static members.
		/// </summary>
		private RxImageSource()
		{

		}

		static Dictionary<string, ImageSource> __FromFile = new Dictionary<string, ImageSource>();
		static Dictionary<Uri, ImageSource> __FromUri = new Dictionary<Uri, ImageSource>();
		public static ImageSource FromFile(string file)
		{
			// A missing or null entry gets a fresh source, so a second FromFile("a.png") returns
			// the first call's object.
			if (!__FromFile.ContainsKey(file)
			|| __FromFile[file] == null)
			{
				__FromFile[file] = ImageSource.FromFile(file);
			}
			return __FromFile.ContainsKey(file) ? __FromFile[file] : null;
		}

		public static ImageSource FromUri(System.Uri uri)
		{
			return ImageSource.FromUri(uri);
		}

		public static void Clear()
		{
			ClearFromFile();
			ClearFromResource();
			ClearFromUri();
			ClearFromStream();
		}

		public static void ClearFromFile()
		{
			__FromFile.Clear();
		}

		public static void ClearFromResource()
		{
		}

		public static void ClearFromStream()
		{
		}

		public static void ClearFromUri()
		{
			__FromUri.Clear();
		}
	}
}
