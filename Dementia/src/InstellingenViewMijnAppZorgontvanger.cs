namespace Dementia
{
    /// <summary>
    /// The caregiver's view of the care receiver's app settings: InstellingenViewMijnApp working
    /// on the care receiver's User, outside the caregiver's own settings page.
    /// </summary>
    internal class InstellingenViewMijnAppZorgontvanger : InstellingenViewMijnApp
    {
        public InstellingenViewMijnAppZorgontvanger() : base(null)
        {
        }
    }
}
