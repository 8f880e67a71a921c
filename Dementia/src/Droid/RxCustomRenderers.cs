/*
 * Declares an empty class whose only member is a parameterless constructor.
 */
namespace Dementia.Droid
{
    public class RxCustomRenderers
    {
        public RxCustomRenderers()
        {
        }
    }
}
