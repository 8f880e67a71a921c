/*
 * Weekdays Monday to Sunday as 0–6. COUNT is 7.
 */
namespace Dementia
{
    public enum TDagenType
    {
        Ma = 0,
        Di = 1,
        Wo = 2,
        Do = 3,
        Vr = 4,
        Za = 5,
        Zo = 6,
        COUNT = 7
    }
}
