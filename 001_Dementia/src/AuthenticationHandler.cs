using System.Net.Http;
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

		protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage pRequest, CancellationToken pCancellationToken)
		{
			ZumoAuthHeaderHandler.AddHeader(pRequest, "appName", _AppName);
			ZumoAuthHeaderHandler.AddHeader(pRequest, "appKey", _AppKey);
			return base.SendAsync(pRequest, pCancellationToken);
		}
	}
}
