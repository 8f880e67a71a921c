using Microsoft.WindowsAzure.MobileServices;

namespace Dementia
{
	public static class ServiceHelper
	{
		/// <summary>
		/// Fresh settings for each client, so that one client's converters do not reach another.
		/// </summary>
		public static MobileServiceJsonSerializerSettings JsonSerializerSettings
		{
			get
			{
				return new MobileServiceJsonSerializerSettings();
			}
		}
	}
}
