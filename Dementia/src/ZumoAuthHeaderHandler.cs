using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Dementia.AzureCustomAuth.Handlers
{
	/// <summary>
	/// Adds the user's credentials given to the constructor as request headers (uniqueId, pwd,
	/// patient; or userId). Without arguments the request is passed on unchanged.
	/// </summary>
	public class ZumoAuthHeaderHandler : DelegatingHandler
	{
		private readonly string _UniqueId;
		private readonly string _Pwd;
		private readonly string _Patient;
		private readonly string _UserId;

		public ZumoAuthHeaderHandler()
		{
			InnerHandler = new HttpClientHandler();
		}

		public ZumoAuthHeaderHandler(string pUserId) : this()
		{
			_UserId = pUserId;
		}

		public ZumoAuthHeaderHandler(string pUniqueId, string pPwd, string pPatient) : this()
		{
			_UniqueId = pUniqueId;
			_Pwd = pPwd;
			_Patient = pPatient;
		}

		/// <summary>
		/// A fresh handler for each client.
		/// </summary>
		public static ZumoAuthHeaderHandler Current
		{
			get
			{
				return new ZumoAuthHeaderHandler();
			}
		}

		protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage pRequest, CancellationToken pCancellationToken)
		{
			AddHeader(pRequest, "uniqueId", _UniqueId);
			AddHeader(pRequest, "pwd", _Pwd);
			AddHeader(pRequest, "patient", _Patient);
			AddHeader(pRequest, "userId", _UserId);
			return base.SendAsync(pRequest, pCancellationToken);
		}

		internal static void AddHeader(HttpRequestMessage pRequest, string pName, string pValue)
		{
			if (pValue != null)
			{
				pRequest.Headers.Remove(pName);
				pRequest.Headers.TryAddWithoutValidation(pName, pValue);
			}
		}
	}
}
