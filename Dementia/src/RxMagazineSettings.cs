/*
 * Converts lengths given for a 1024 by 714 design screen into magazine page units, scaling each
 * axis by the page size from Preferences.
 */
using Xamarin.Forms;


namespace Dementia
{
    public class RxMagazineSettings
    {
		public static double _DesignScreenWidth = 1024.0;
		public static double _DesignScreenHeight = 714.0; 

        public RxMagazineSettings()
        {
        }

		public static double ScaleX(double pValue)
		{
			// For example, ScaleX(512) returns half of MagazinePageWidth, whatever the actual page
			// width is.
			return Preferences.MagazinePageWidth * (pValue / _DesignScreenWidth);
		}

		public static double ScaleY(double pValue)
		{
			return Preferences.MagazinePageHeight * (pValue / _DesignScreenHeight);
		}
    }
}
