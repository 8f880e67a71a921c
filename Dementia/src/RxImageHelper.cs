using System.IO;
using Xamarin.Forms;

namespace Dementia
{
	/// <summary>
	/// Reads the pixel size of an image from its header. The stream is read from its start.
	/// </summary>
	public static class RxImageHelper
	{
		/// <summary>
		/// PNG: width and height are the two big-endian ints after the signature and the IHDR tag.
		/// </summary>
		public static Size GetDimensions(Stream pStream)
		{
			pStream.Position = 16;
			byte[] lBytes = new byte[8];
			pStream.ReadExactly(lBytes, 0, 8);
			return new Size(ReadInt(lBytes, 0, 4), ReadInt(lBytes, 4, 4));
		}

		/// <summary>
		/// JPEG: walks the segments up to the first start-of-frame marker (C0..CF, but not C4, C8
		/// or CC), which holds height and width.
		/// </summary>
		public static Size GetJpegDimensions(Stream pStream)
		{
			pStream.Position = 2;
			byte[] lHeader = new byte[4];
			while (true)
			{
				pStream.ReadExactly(lHeader, 0, 4);
				int lMarker = lHeader[1];
				int lLength = ReadInt(lHeader, 2, 2);
				if (lHeader[0] != 0xFF)
				{
					throw new InvalidDataException("No JPEG segment");
				}
				if (lMarker >= 0xC0 && lMarker <= 0xCF && lMarker != 0xC4 && lMarker != 0xC8 && lMarker != 0xCC)
				{
					byte[] lFrame = new byte[5];
					pStream.ReadExactly(lFrame, 0, 5);
					return new Size(ReadInt(lFrame, 3, 2), ReadInt(lFrame, 1, 2));
				}
				pStream.Position += lLength - 2;
			}
		}

		private static int ReadInt(byte[] pBytes, int pOffset, int pCount)
		{
			int lValue = 0;
			for (int i = 0; i < pCount; i++)
			{
				lValue = (lValue << 8) | pBytes[pOffset + i];
			}
			return lValue;
		}
	}
}
