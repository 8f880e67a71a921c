/*
 * The two kinds of info box content: text or image.
 */
namespace Dementia
{
    public enum InfoBoxType
    {
        Text, Image
    }
}
