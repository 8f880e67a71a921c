/*
 * The two orientations, horizontal or vertical.
 */
namespace Dementia
{
    public enum XMLOrientation
    {
        Horizontal, Vertical
    }
}
