namespace Dementia
{
	/// <summary>
	/// The mobile service URL under the name WMQuestionService uses.
	/// </summary>
	public class AppSettings
	{
		public static string SnapShot { get { return Preferences.AzureMobileServicesUrl; } }
	}
}
