/*
 * Declares an API key constant in a class whose constructor does nothing.
 */
using Xamarin;

namespace Dementia.Droid
{
    class XamarinInsights
    {
        public const string ApiKey = "YOUR_INSIGHTS_API_KEY";

        public XamarinInsights()
        {

        }
    }
}
