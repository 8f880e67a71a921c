/*
 * Resizes an image file into a target file within maximum bounds, given an orientation, and
 * returns a bool.
 */
namespace Dementia
{
    public interface RxIImageResizer
    {
        bool ResizeImage(string sourceFile, string targetFile, float maxWidth, float maxHeight, int orientation);
    }
}
