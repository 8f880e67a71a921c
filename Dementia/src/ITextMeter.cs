/*
 * Measures the size text takes for a given width, font size and optional font name, and reads the
 * size of an image file.
 */
using Xamarin.Forms;

namespace Dementia
{
	public interface ITextMeter
	{
		Size MeasureTextSize(string text, double width, double fontSize, string fontName = null);
		Size GetImageSize(string fileName);
	}
}
