/*
 * Keeps one shared, in-memory list of the patient's log entries and writes changes through to the
 * Userlog table of the mobile service. RefreshList loads the patient's rows, ordered by date, into
 * _LogList; GetUserLog then filters that list by day without contacting the server, so RefreshList
 * has to run before any day can show entries. Create and Update write to the server first and only
 * on success touch the list and raise OnChanged. On a server failure they store its reason phrase
 * in ErrorCode and return false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Dementia.AzureCustomAuth.Handlers;
using Microsoft.WindowsAzure.MobileServices;

namespace Dementia
{
	/// <summary>
	/// The logbook of the patient: the Userlog rows of the patient's id. OnChanged is raised with
	/// the created or updated entry as sender.
	/// </summary>
	public class UserlogService
	{
		private static UserlogService instance;
		public event EventHandler OnChanged;
		public string ErrorCode = string.Empty;

		private UserlogService()
		{
			_LogList = new List<Userlog>();
		}

		public static UserlogService Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new UserlogService();
				}
				return instance;
			}
		}

		public List<Userlog> _LogList { get; set; }

		private IMobileServiceTable<Userlog> Table()
		{
			// Each call builds a new client whose requests pass through ZumoAuthHeaderHandler.
			return new MobileServiceClient(Preferences.AzureMobileServicesUrl, new ZumoAuthHeaderHandler()).GetTable<Userlog>();
		}

		public async Task RefreshList()
		{
			try
			{
				string lPatientId = AccountService.Instance.GetPatientId();
				// If this throws, _LogList keeps its earlier contents.
				_LogList = await Table().Where(l => l.UserId == lPatientId).OrderBy(l => l.Date).ToListAsync();
			}
			catch (MobileServiceInvalidOperationException pException)
			{
				// ErrorCode is never reset on success, so it holds the reason of the most recent
				// failure from any method.
				ErrorCode = pException.Response.ReasonPhrase;
			}
		}

		public async Task<bool> Create(Userlog pUserlog)
		{
			try
			{
				await Table().InsertAsync(pUserlog);
			}
			catch (MobileServiceInvalidOperationException pException)
			{
				ErrorCode = pException.Response.ReasonPhrase;
				return false;
			}
			// The entry is added only after the insert succeeded, so _LogList never gains a row
			// the server refused.
			_LogList.Add(pUserlog);
			OnChanged?.Invoke(pUserlog, EventArgs.Empty);
			return true;
		}

		public async Task<bool> Update(Userlog pUserlog)
		{
			try
			{
				await Table().UpdateAsync(pUserlog);
			}
			catch (MobileServiceInvalidOperationException pException)
			{
				ErrorCode = pException.Response.ReasonPhrase;
				return false;
			}
			// _LogList is left as it is.
			OnChanged?.Invoke(pUserlog, EventArgs.Empty);
			return true;
		}

		/// <summary>
		/// The entries of the day pDate, by time.
		/// </summary>
		public List<Userlog> GetUserLog(DateTime pDate)
		{
			// Only the calendar day counts: with pDate at 08:00, entries at 00:10 and 23:30 of
			// that day both match and come back ordered 00:10, 23:30.
			return _LogList.Where(l => l.Date.Date == pDate.Date).OrderBy(l => l.Date).ToList();
		}

		public async Task<bool> HasItems(string pUserId)
		{
			// This asks the server, not _LogList, for any user id, and Take(1) fetches at most one
			// row.
			return (await Table().Where(l => l.UserId == pUserId).Take(1).ToListAsync()).Count > 0;
		}

		public void Clear()
		{
			_LogList.Clear();
		}
	}
}
