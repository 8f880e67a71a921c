using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace Dementia
{
	/// <summary>
	/// The pictures and sounds of the moments, kept on the server under media/.
	/// </summary>
	public class RxMediaService
	{
		private static RxMediaService instance;
		private static readonly HttpClient _Http = new HttpClient();

		public static RxMediaService Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new RxMediaService();
				}
				return instance;
			}
		}

		/// <summary>
		/// Stores the stream under a new name with the extension of pFilename and gives its URL.
		/// </summary>
		public async Task<string> Upload(Stream pStream, string pFilename)
		{
			string lName = Guid.NewGuid().ToString("N") + Path.GetExtension(pFilename);
			HttpResponseMessage lResponse = await _Http.PutAsync(Preferences.AzureMobileServicesUrl + "media/" + lName, new StreamContent(pStream));
			lResponse.EnsureSuccessStatusCode();
			return await lResponse.Content.ReadAsStringAsync();
		}

		public async void DeleteFile(string pUrl)
		{
			try
			{
				await _Http.DeleteAsync(pUrl);
			}
			catch (Exception pException)
			{
				Console.WriteLine("RxMediaService.DeleteFile: " + pException.Message);
			}
		}
	}
}
