// Stand-in for ExifLib: reads a JPEG's EXIF orientation through the MetadataExtractor package.
using System.IO;
using System.Linq;
using MetadataExtractor;
using MetadataExtractor.Formats.Exif;
using MetadataExtractor.Formats.Jpeg;

namespace ExifLib
{
	/// <summary>EXIF orientation tag values; Undefined when the image has none.</summary>
	public enum ExifOrientation
	{
		Undefined = 0,
		TopLeft = 1,
		TopRight = 2,
		BottomRight = 3,
		BottomLeft = 4,
		LeftTop = 5,
		RightTop = 6,
		RightBottom = 7,
		LeftBottom = 8
	}

	public class JpegInfo
	{
		public ExifOrientation Orientation { get; set; }
	}

	public static class ExifReader
	{
		public static JpegInfo ReadJpeg(Stream pStream)
		{
			var lInfo = new JpegInfo();
			var lIfd0 = JpegMetadataReader.ReadMetadata(pStream).OfType<ExifIfd0Directory>().FirstOrDefault();
			int lOrientation;
			if (lIfd0 != null && lIfd0.TryGetInt32(ExifDirectoryBase.TagOrientation, out lOrientation))
				lInfo.Orientation = (ExifOrientation)lOrientation;
			return lInfo;
		}
	}
}
