/*
 * Platform contract for the current culture plus device settings: sleep, screen brightness (set by
 * ratio, read, restore), always-on, and version, build number and build date strings.
 */
using System.Globalization;

namespace Dementia
{
	public interface ILocalize
	{
		CultureInfo GetCurrentCultureInfo();
        void EnableSleep(bool pBool);
        void SetBrightness(double pRatio);
        double GetBrightness();
        void RestoreBrightness();
        string GetVersionNumber();
        string GetBuildNumber();
        string GetBuildDate();

        void SetAlwaysOn(bool pOn);
	}
}
