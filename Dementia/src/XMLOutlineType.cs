/*
 * Outline shapes; only a rectangle is defined.
 */
namespace Dementia
{
	public enum XMLOutlineType
	{
		Rectangle
	}
}
