using System.Threading.Tasks;
using Dementia.AzureCustomAuth.Handlers;
using Microsoft.WindowsAzure.MobileServices;

namespace Dementia
{
	public class ScratchpadService
	{
		private static ScratchpadService instance;

		/// <summary>
		/// A note on the user's scratchpad.
		/// </summary>
		public class Scratchpad
		{
			public string Id { get; set; }
			public string UserId { get; set; }
		}

		public static ScratchpadService Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new ScratchpadService();
				}
				return instance;
			}
		}

		/// <summary>
		/// Whether the user with id pUserId has notes on the scratchpad.
		/// </summary>
		public async Task<bool> HasItems(string pUserId)
		{
			MobileServiceClient lClient = new MobileServiceClient(Preferences.AzureMobileServicesUrl, new ZumoAuthHeaderHandler());
			return (await lClient.GetTable<Scratchpad>().Where(s => s.UserId == pUserId).Take(1).ToListAsync()).Count > 0;
		}
	}
}
