// Stand-in for the Azure Mobile Services client: speaks HTTP to the server stand-in (stubs/Backend), tables under tables/, APIs under api/.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace Microsoft.WindowsAzure.MobileServices
{
	public class MobileServiceUser
	{
		public MobileServiceUser(string pUserId)
		{
			UserId = pUserId;
		}

		public string UserId { get; set; }
	}

	public class MobileServiceJsonSerializerSettings : JsonSerializerSettings
	{
		bool _CamelCasePropertyNames;

		public bool CamelCasePropertyNames
		{
			get { return _CamelCasePropertyNames; }
			set
			{
				_CamelCasePropertyNames = value;
				// Setting this replaces the whole contract resolver with a plain Newtonsoft one,
				// so a resolver set before is lost; the real settings keep their own resolver and
				// only change how it names properties.
				ContractResolver = value ? new CamelCasePropertyNamesContractResolver() : new DefaultContractResolver();
			}
		}
	}

	public class MobileServiceInvalidOperationException : InvalidOperationException
	{
		public MobileServiceInvalidOperationException(string pMessage, HttpRequestMessage pRequest, HttpResponseMessage pResponse) : base(pMessage)
		{
			Request = pRequest;
			Response = pResponse;
		}

		public HttpRequestMessage Request { get; private set; }
		public HttpResponseMessage Response { get; private set; }
	}

	public class MobileServiceClient
	{
		readonly HttpMessageHandler _Handler;

		public MobileServiceClient(string pApplicationUrl, params HttpMessageHandler[] pHandlers)
		{
			_ApplicationUri = new Uri(pApplicationUrl.TrimEnd('/') + "/");
			SerializerSettings = new MobileServiceJsonSerializerSettings();
			// The handlers run in the given order, each passing on to the next; the last one sends.
			HttpMessageHandler lInner = null;
			for (int i = pHandlers.Length - 1; i >= 0; i--)
			{
				DelegatingHandler lDelegating = pHandlers[i] as DelegatingHandler;
				if (lDelegating == null)
				{
					lInner = pHandlers[i];
					continue;
				}
				if (lDelegating.InnerHandler == null)
				{
					lDelegating.InnerHandler = lInner ?? new HttpClientHandler();
				}
				lInner = lDelegating;
			}
			_Handler = lInner ?? new HttpClientHandler();
		}

		readonly Uri _ApplicationUri;
		public MobileServiceUser CurrentUser { get; set; }
		public MobileServiceJsonSerializerSettings SerializerSettings { get; set; }

		public IMobileServiceTable<T> GetTable<T>()
		{
			// The table name here is always the type's name; the real client also takes a table
			// name given by an attribute on the type.
			return new MobileServiceTable<T>(this, typeof(T).Name);
		}

		public async Task<T> InvokeApiAsync<T>(string pApiName, HttpMethod pMethod, IDictionary<string, string> pParameters)
		{
			string lText = await SendAsync(pMethod, "api/" + pApiName, pParameters, null);
			return JsonConvert.DeserializeObject<T>(lText, SerializerSettings);
		}

		internal async Task<string> SendAsync(HttpMethod pMethod, string pPath, IDictionary<string, string> pParameters, string pBody)
		{
			string lQuery = (pParameters == null) ? string.Empty : string.Join("&", pParameters.Select(p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value ?? string.Empty)));
			HttpRequestMessage lRequest = new HttpRequestMessage(pMethod, new Uri(_ApplicationUri, pPath + (lQuery.Length > 0 ? "?" + lQuery : string.Empty)));
			lRequest.Headers.Add("X-ZUMO-VERSION", "stand-in");
			if (pBody != null)
			{
				lRequest.Content = new StringContent(pBody, Encoding.UTF8, "application/json");
			}
			HttpClient lClient = new HttpClient(_Handler, false);
			HttpResponseMessage lResponse = await lClient.SendAsync(lRequest);
			string lText = await lResponse.Content.ReadAsStringAsync();
			if (!lResponse.IsSuccessStatusCode)
			{
				throw new MobileServiceInvalidOperationException(string.IsNullOrEmpty(lText) ? lResponse.ReasonPhrase : lText, lRequest, lResponse);
			}
			return lText;
		}
	}

	public interface IMobileServiceTableQuery<T>
	{
		IMobileServiceTableQuery<T> Where(Expression<Func<T, bool>> pPredicate);
		IMobileServiceTableQuery<T> Where(string pODataFilter);
		IMobileServiceTableQuery<T> OrderBy<TKey>(Expression<Func<T, TKey>> pKey);
		IMobileServiceTableQuery<T> OrderByDescending<TKey>(Expression<Func<T, TKey>> pKey);
		IMobileServiceTableQuery<T> Take(int pCount);
		IMobileServiceTableQuery<T> WithParameters(IDictionary<string, string> pParameters);
		Task<List<T>> ToListAsync();
		Task<IEnumerable<T>> ToEnumerableAsync();
	}

	public interface IMobileServiceTable<T> : IMobileServiceTableQuery<T>
	{
		Task InsertAsync(T pInstance);
		Task UpdateAsync(T pInstance);
		Task DeleteAsync(T pInstance);
		Task<T> LookupAsync(object pId);
		Task<T> LookupAsync(object pId, IDictionary<string, string> pParameters);
	}

	// A query: the raw OData filter and the parameters go to the server; the LINQ predicates,
	// orderings and paging are evaluated here on the rows the server returns.
	class MobileServiceTable<T> : IMobileServiceTable<T>
	{
		readonly MobileServiceClient _Client;
		readonly List<Func<IEnumerable<T>, IEnumerable<T>>> _Steps = new List<Func<IEnumerable<T>, IEnumerable<T>>>();
		readonly Dictionary<string, string> _Parameters = new Dictionary<string, string>();

		public MobileServiceTable(MobileServiceClient pClient, string pTableName)
		{
			_Client = pClient;
			_TableName = pTableName;
		}

		readonly string _TableName;

		MobileServiceTable<T> With(Func<IEnumerable<T>, IEnumerable<T>> pStep)
		{
			MobileServiceTable<T> lQuery = new MobileServiceTable<T>(_Client, _TableName);
			lQuery._Steps.AddRange(_Steps);
			foreach (var lPair in _Parameters) lQuery._Parameters[lPair.Key] = lPair.Value;
			if (pStep != null) lQuery._Steps.Add(pStep);
			return lQuery;
		}

		public IMobileServiceTableQuery<T> Where(Expression<Func<T, bool>> pPredicate)
		{
			Func<T, bool> lPredicate = pPredicate.Compile();
			return With(r => r.Where(lPredicate));
		}

		public IMobileServiceTableQuery<T> Where(string pODataFilter)
		{
			MobileServiceTable<T> lQuery = With(null);
			lQuery._Parameters["$filter"] = _Parameters.ContainsKey("$filter") ? "(" + _Parameters["$filter"] + ") and (" + pODataFilter + ")" : pODataFilter;
			return lQuery;
		}

		public IMobileServiceTableQuery<T> OrderBy<TKey>(Expression<Func<T, TKey>> pKey)
		{
			Func<T, TKey> lKey = pKey.Compile();
			return With(r => r.OrderBy(lKey));
		}

		public IMobileServiceTableQuery<T> OrderByDescending<TKey>(Expression<Func<T, TKey>> pKey)
		{
			Func<T, TKey> lKey = pKey.Compile();
			return With(r => r.OrderByDescending(lKey));
		}

		public IMobileServiceTableQuery<T> Take(int pCount)
		{
			return With(r => r.Take(pCount));
		}

		public IMobileServiceTableQuery<T> WithParameters(IDictionary<string, string> pParameters)
		{
			MobileServiceTable<T> lQuery = With(null);
			foreach (var lPair in pParameters) lQuery._Parameters[lPair.Key] = lPair.Value;
			return lQuery;
		}

		public async Task<List<T>> ToListAsync()
		{
			string lText = await _Client.SendAsync(HttpMethod.Get, "tables/" + _TableName, _Parameters, null);
			IEnumerable<T> lRows = JsonConvert.DeserializeObject<List<T>>(lText, _Client.SerializerSettings);
			foreach (var lStep in _Steps) lRows = lStep(lRows);
			return lRows.ToList();
		}

		public async Task<IEnumerable<T>> ToEnumerableAsync()
		{
			return await ToListAsync();
		}

		string ToJson(T pInstance)
		{
			return JsonConvert.SerializeObject(pInstance, _Client.SerializerSettings);
		}

		string IdOf(T pInstance)
		{
			JObject lRow = JObject.Parse(ToJson(pInstance));
			JToken lId = lRow.GetValue("id", StringComparison.OrdinalIgnoreCase);
			if (lId == null || lId.Type == JTokenType.Null)
			{
				throw new ArgumentException("The instance has no id.");
			}
			return lId.ToString();
		}

		void CopyBack(string pText, T pInstance)
		{
			JsonConvert.PopulateObject(pText, pInstance, _Client.SerializerSettings);
		}

		public async Task InsertAsync(T pInstance)
		{
			CopyBack(await _Client.SendAsync(HttpMethod.Post, "tables/" + _TableName, null, ToJson(pInstance)), pInstance);
		}

		public async Task UpdateAsync(T pInstance)
		{
			CopyBack(await _Client.SendAsync(HttpMethod.Patch, "tables/" + _TableName + "/" + Uri.EscapeDataString(IdOf(pInstance)), null, ToJson(pInstance)), pInstance);
		}

		public async Task DeleteAsync(T pInstance)
		{
			await _Client.SendAsync(HttpMethod.Delete, "tables/" + _TableName + "/" + Uri.EscapeDataString(IdOf(pInstance)), null, null);
		}

		public Task<T> LookupAsync(object pId)
		{
			return LookupAsync(pId, null);
		}

		public async Task<T> LookupAsync(object pId, IDictionary<string, string> pParameters)
		{
			string lText = await _Client.SendAsync(HttpMethod.Get, "tables/" + _TableName + "/" + Uri.EscapeDataString(Convert.ToString(pId)), pParameters, null);
			return JsonConvert.DeserializeObject<T>(lText, _Client.SerializerSettings);
		}
	}
}
