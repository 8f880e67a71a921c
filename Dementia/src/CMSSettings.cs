/*
 * App-wide static defaults: page background color and a top-label height.
 */
using Xamarin.Forms;
using Dementia;

namespace Dementia
{
    public class CMSSettings
    {
        public static Color _PageBkgColor = Color.White;

        public static double _TopBalkLabelHeight = 80;
    }
}
