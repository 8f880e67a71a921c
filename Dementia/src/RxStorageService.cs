using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using Dementia.AzureCustomAuth.Handlers;
using Microsoft.WindowsAzure.MobileServices;

namespace Dementia
{
	public static class RxStorageService
	{
		private static readonly HttpClient _Http = new HttpClient();

		/// <summary>
		/// The profile picture of the user with id pUserId: its file name, its URL and the path of
		/// a copy kept on the device. Null when the user has none.
		/// </summary>
		public static async Task<Tuple<string, string, string>> GetAvatar(string pUserId)
		{
			MobileServiceClient lClient = new MobileServiceClient(Preferences.AzureMobileServicesUrl, new ZumoAuthHeaderHandler());
			User lUser = await lClient.GetTable<User>().LookupAsync(pUserId);
			if (lUser == null || string.IsNullOrEmpty(lUser.ProfileImage))
			{
				return null;
			}
			string lName = Path.GetFileName(new Uri(lUser.ProfileImage).LocalPath);
			string lCached = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "avatar_" + pUserId + Path.GetExtension(lName));
			File.WriteAllBytes(lCached, await _Http.GetByteArrayAsync(lUser.ProfileImage));
			return Tuple.Create(lName, lUser.ProfileImage, lCached);
		}
	}
}
