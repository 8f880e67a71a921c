namespace Dementia
{
    /// <summary>
    /// The phone's view of the care receiver's rights; the same switches as on the tablet.
    /// </summary>
    internal class MobileInstellingenViewRechten : InstellingenViewRechtenZorgontvanger
    {
    }
}
