/*
 * The external link targets a link box can point to.
 */
namespace Dementia
{
    public enum XMLLinkBoxLinkType
    {
        Spotify, Youtube, Amazon, Bol, iTunes, SoundCloud
    }
}
