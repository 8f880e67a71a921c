using Microsoft.WindowsAzure.MobileServices;
using Xamarin.Forms;

[assembly: Dependency(typeof(Dementia.AzureCustomAuth.Handlers.AzureAuth))]
namespace Dementia.AzureCustomAuth.Handlers
{
	public interface IAzureAuth
	{
		MobileServiceClient Client { get; }
	}

	/// <summary>
	/// A client of the app's mobile service for each use.
	/// </summary>
	public class AzureAuth : IAzureAuth
	{
		public MobileServiceClient Client
		{
			get
			{
				return new MobileServiceClient(Preferences.AzureMobileServicesUrl, new ZumoAuthHeaderHandler());
			}
		}
	}
}
