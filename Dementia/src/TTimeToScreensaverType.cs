/*
 * Screensaver delays: never, 5 minutes, 30 minutes or 1 hour. COUNT is 4.
 */
namespace Dementia
{
    public enum TTimeToScreensaverType
    {
        Nooit = 0,
        Na_5_min = 1,
        Na_30_min = 2,
        Na_1_uur = 3,
        COUNT = 4
    }
}
