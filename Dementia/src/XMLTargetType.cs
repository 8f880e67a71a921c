/*
 * What a target shows: an image or a browser.
 */
namespace Dementia
{
	public enum XMLTargetType
	{
		Image,
		Browser
	}
}
