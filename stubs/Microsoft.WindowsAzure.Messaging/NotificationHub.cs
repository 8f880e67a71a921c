// Stand-in for Azure Notification Hubs on Android: registers the device's tags with the server stand-in (DEMENTIA_SERVICE_URL), which queues each message sent to a tag for the devices holding it.
using System;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using Android.Content;

namespace WindowsAzure.Messaging
{
	public class Registration : Java.Lang.Object
	{
		public Registration(string pRegistrationId, string[] pTags) { RegistrationId = pRegistrationId; Tags = pTags; }
		public string RegistrationId { get; }
		public string[] Tags { get; }
	}

	public class NotificationHub : Java.Lang.Object
	{
		static readonly HttpClient _Http = new HttpClient();
		string _RegistrationId;

		public NotificationHub(string pNotificationHubPath, string pConnectionString, Context pContext) { }

		// The device's tags replace those it had before.
		public Registration Register(string pPnsHandle, params string[] pTags)
		{
			string lJson = JsonSerializer.Serialize(new { installationId = pPnsHandle, tags = pTags });
			var lAnswer = _Http.PostAsync(new Uri(BaseUrl, "push/register"), new StringContent(lJson, Encoding.UTF8, "application/json")).Result;
			lAnswer.EnsureSuccessStatusCode();
			_RegistrationId = pPnsHandle;
			return new Registration(pPnsHandle, pTags);
		}

		public void Unregister()
		{
			if (_RegistrationId != null)
				Register(_RegistrationId);
		}

		internal static Uri BaseUrl { get { return new Uri(Environment.GetEnvironmentVariable("DEMENTIA_SERVICE_URL") ?? throw new InvalidOperationException("DEMENTIA_SERVICE_URL is not set")); } }
	}
}
