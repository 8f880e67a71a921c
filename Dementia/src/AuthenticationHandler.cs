using System;
using System.Linq;
using System.Net.Http;
using Refractored.Xam.Settings;
using System.Threading;
using System.Threading.Tasks;

namespace Dementia.AzureCustomAuth.Handlers
{
	/// <summary>
	/// Adds the application's name and key given to the constructor as request headers (appName,
	/// appKey). Without arguments the request is passed on unchanged.
	/// </summary>
	public class AuthenticationHandler : DelegatingHandler
	{
		private readonly string _AppName;
		private readonly string _AppKey;

		public AuthenticationHandler()
		{
			InnerHandler = new HttpClientHandler();
		}

		public AuthenticationHandler(string pAppName, string pAppKey) : this()
		{
			_AppName = pAppName;
			_AppKey = pAppKey;
		}

		protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage pRequest, CancellationToken pCancellationToken)
		{
			ZumoAuthHeaderHandler.AddHeader(pRequest, "appName", _AppName);
			ZumoAuthHeaderHandler.AddHeader(pRequest, "appKey", _AppKey);
			HttpResponseMessage lResponse = await base.SendAsync(pRequest, pCancellationToken);
			// The token of a sign-in, kept for the automatic sign-in at the next start (AccountService.ReadyToSignIn).
			System.Collections.Generic.IEnumerable<string> lToken;
			if (lResponse.IsSuccessStatusCode && lResponse.Headers.TryGetValues("x-zumo-auth", out lToken))
			{
				AccountService.Instance.AuthenticationToken = lToken.First();
				CrossSettings.Current.AddOrUpdateValue("authenticationKey", AccountService.Instance.AuthenticationToken);
				CrossSettings.Current.AddOrUpdateValue("tokenExpiration", DateTime.Now.AddDays(30));
			}
			return lResponse;
		}
	}
}
