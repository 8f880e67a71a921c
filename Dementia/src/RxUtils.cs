/*
 * Static helpers: one builds short dash-separated codes from random slices of input strings.
 * Others truncate text, format a clock time and a remaining duration, and shrink a picked photo
 * through a platform image resizer. The helpers share no state apart from the public Random
 * instance.
 */
using System;
using System.Collections.Generic;

using Xamarin.Forms;
using Acr.UserDialogs;
using System.IO;
using Media.Plugin.Abstractions;
using ExifLib;



namespace Dementia
{
	public class RxUtils
	{
		/// <summary>
		/// Each code segment is four characters long, and two segments are made by default.
		/// </summary>
		private const int SEGMENT_LENGTH = 4;
		private const int SEGMENT_COUNT = 2;

		public RxUtils()
		{
		}



		public static string NewCouplingCode(string pString)
		{
			// Uses the same text for both alternating sources.
			return NewCouplingCode(pString, pString, SEGMENT_COUNT);
		}



		public static string NewCouplingCode(string pString1, string pString2, int pSegmentCount = SEGMENT_COUNT)
		{
			string lResult = string.Empty;

			// Dashes and spaces are stripped, so the only dashes in the result are the separators
			// added below.
			string lString1 = pString1.Replace("-", string.Empty).Replace(" ", string.Empty);
			string lString2 = pString2.Replace("-", string.Empty).Replace(" ", string.Empty);

			// Input too short for one segment is replaced by an MD5 string of the current time
			// text. The second source uses the date text instead.
			if (lString1.Length < SEGMENT_LENGTH)
			{
				lString1 = RxConversion.GetMD5String(DateTime.Now.ToString().Replace("-", string.Empty).Replace(" ", string.Empty).ToUpper());
			}

			if (lString2.Length < SEGMENT_LENGTH)
			{
				lString2 = RxConversion.GetMD5String(DateTime.Today.ToString().Replace("-", string.Empty).Replace(" ", string.Empty).ToUpper());
			}

			List<string> lCodeList = new List<string>();

			for (int lIndex = 0; lIndex < pSegmentCount; ++lIndex)
			{
				// Even segments come from the first string and odd ones from the second: with
				// three segments the sources are 1, 2, 1.
				string lWorkString = (lIndex % 2 == 0) ? lString1 : lString2;
				// The start index ranges from 0 to the length minus four, so the four-character
				// substring stays inside the string.
				int lRand = RxConversion.RandomNumber(0, lWorkString.Length - SEGMENT_LENGTH);
				lCodeList.Add(lWorkString.Substring(lRand, SEGMENT_LENGTH));
			}

			foreach (string lCode in lCodeList)
			{
				// A dash goes before every segment but the first, giving a shape like AB12-CD34. A
				// segment count of zero returns an empty string.
				if (!string.IsNullOrEmpty(lResult))
				{
					lResult += '-';
				}

				lResult += lCode;
			}

			return lResult;
		}



		/// <summary>
		/// pEndStr is always appended, whether or not the text was cut: ("Hello", 3, "...") gives
		/// "Hel..." and ("Hi", 3, "...") gives "Hi...". pLen must not be negative.
		/// </summary>
		public static string LimitString(string pStr, int pLen, string pEndStr="")
		{
			return pStr.Substring(0, Math.Min(pLen,pStr.Length)) + pEndStr;
		}



		public static string GetTimeString(DateTime pDate)
		{
			// 24-hour time with a "u" suffix: 14:05 gives "14:05u".
			return pDate.ToString("HH:mm") + "u";
		}



		public static MediaFile GetResizedImage(MediaFile pMediaFile)
		{
			System.Console.WriteLine("GetResizedImage: START");

			string originalFileName = Path.GetFileNameWithoutExtension(pMediaFile.Path);
			string newFileName = originalFileName + "_resized";
			string cachesFolderPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);

			// On iOS the output goes to Library/Caches beside the Personal folder.
			if(Preferences._IOS)
			{
				cachesFolderPath = Path.Combine(cachesFolderPath, ".."
					, "Library", "Caches");
			}

			// The resized file takes the original name plus "_resized", with no extension.
			string outputFilePath = Path.Combine(cachesFolderPath, newFileName);
			Stream fileStream = pMediaFile.GetStream();
			// The EXIF orientation is read from the original and passed to the resizer as an int.
			JpegInfo jpegInfo = ExifReader.ReadJpeg(fileStream);
			ExifOrientation exifOrientation = jpegInfo.Orientation;

			// Falls back to the original file when no resizer is registered or the resize returns
			// false.
			if (DependencyService.Get<RxIImageResizer> () != null &&
			    DependencyService.Get<RxIImageResizer> ().ResizeImage (pMediaFile.Path,
				    outputFilePath,
				    (float)Preferences._PhotoMaxWidth,
				    (float)Preferences._PhotoMaxHeight,
				    (int)exifOrientation))
			{
				// The bytes are read once, so each stream the new MediaFile hands out is a fresh
				// MemoryStream over the same array.
				byte[] fileArray = System.IO.File.ReadAllBytes(outputFilePath);
				return new MediaFile(outputFilePath, ()=>new MemoryStream(fileArray), false, null);
			}

			System.Console.WriteLine("GetResizedImage: FAILED : taking original file");
			return pMediaFile;
		}



		public static string TimeLeftToString(DateTime pEndDate)
		{
			TimeSpan lSpan = pEndDate - DateTime.Now;
			// The int casts truncate. 1 day, 2 hours and 30 minutes gives "1d:2u"; 3 hours and 15
			// minutes gives "3u:15m"; 45 minutes and 9 seconds gives "45m:9s". A past end date
			// falls through to the last format, and custom TimeSpan formats print no minus sign.
			if ((int)lSpan.TotalDays > 0)
			{
				return lSpan.ToString("d\\d\\:h\\u", System.Globalization.CultureInfo.InvariantCulture);
			}
			else if ((int)lSpan.TotalHours > 0)
			{
				return lSpan.ToString("h\\u\\:m\\m", System.Globalization.CultureInfo.InvariantCulture);
			}
			                  
			return lSpan.ToString("m\\m\\:s\\s", System.Globalization.CultureInfo.InvariantCulture);
		}



		/// <summary>
		/// Seeded from the current millisecond, so the seed is one of 0 to 999.
		/// </summary>
		public static Random Random = new Random( DateTime.Now.Millisecond );
	}
}
