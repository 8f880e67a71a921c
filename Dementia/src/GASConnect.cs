using Xamarin.Forms;

namespace Dementia
{
	/// <summary>
	/// The app's page tracking, through the registered IGAService; nothing is tracked without one.
	/// </summary>
	public static class GASConnect
	{
		public static void Init()
		{
			DependencyService.Get<IGAService>()?.Init(Preferences.AnalyticsTrackingId);
		}

		public static void Track_App_Page(string pPageName)
		{
			DependencyService.Get<IGAService>()?.Track_App_Page(pPageName);
		}
	}
}
