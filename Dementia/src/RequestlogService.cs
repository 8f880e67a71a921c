using System.Threading.Tasks;
using Dementia.AzureCustomAuth.Handlers;
using Microsoft.WindowsAzure.MobileServices;

namespace Dementia
{
	/// <summary>
	/// A coupling request sent by e-mail: the user who asks, the address asked and the coupling
	/// code to couple with.
	/// </summary>
	public class Requestlog
	{
		public string Id { get; set; }
		public string UserId { get; set; }
		public string Email { get; set; }
		public string CouplingCode { get; set; }
	}

	public class RequestlogService
	{
		private static RequestlogService instance;

		public static RequestlogService Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new RequestlogService();
				}
				return instance;
			}
		}

		/// <summary>
		/// Whether the user with id pUserId has sent coupling requests.
		/// </summary>
		public async Task<bool> HasItems(string pUserId)
		{
			MobileServiceClient lClient = new MobileServiceClient(Preferences.AzureMobileServicesUrl, new ZumoAuthHeaderHandler());
			return (await lClient.GetTable<Requestlog>().Where(r => r.UserId == pUserId).Take(1).ToListAsync()).Count > 0;
		}
	}
}
