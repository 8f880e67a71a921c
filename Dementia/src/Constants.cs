namespace Dementia
{
	/// <summary>
	/// The mobile service URL under the name ChatService uses.
	/// </summary>
	public class Constants
	{
		public static string ApplicationURL { get { return Preferences.AzureMobileServicesUrl; } }
	}
}
