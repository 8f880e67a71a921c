// Stand-in for XLabs.Enums (XLabs): the image placements and orientations the app names.
namespace XLabs.Enums
{
	public enum ImageOrientation
	{
		ImageToLeft,
		ImageOnTop,
		ImageToRight,
		ImageOnBottom,
		ImageToTop,
		RightOfText,
		Top
	}

	public enum Orientation
	{
		Portrait,
		Landscape
	}
}
