using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Dementia.AzureCustomAuth.Handlers;
using Microsoft.WindowsAzure.MobileServices;
using Xamarin.Forms;

namespace Dementia
{
	/// <summary>
	/// The research ("WM") of the signed-in user: the researches and their tasks, the user's WM
	/// account, subscriptions (one per research) and user tasks (one per task of an accepted
	/// subscription). The lists of the user are cached here.
	/// </summary>
	public class WMService
	{
		private static WMService instance;
		public event EventHandler OnSubscriptionNew;
		public event RxBoolEventHandler OnNewUserTask;
		public string ErrorCode = string.Empty;
		public bool _EnablePopupTaskWindow = true;
		private bool _TimerStarted = false;
		private List<WMResearch> _Researches = new List<WMResearch>();
		private List<WMTask> _Tasks = new List<WMTask>();
		private List<WMSubscription> _Subscriptions = new List<WMSubscription>();
		private List<WMUserTask> _UserTasks = new List<WMUserTask>();

		public static WMService Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new WMService();
				}
				return instance;
			}
		}

		private MobileServiceClient Client()
		{
			return new MobileServiceClient(Preferences.AzureMobileServicesUrl, new ZumoAuthHeaderHandler());
		}

		private string WMUserId
		{
			get
			{
				return AccountService.Instance.WMUser != null ? AccountService.Instance.WMUser.Id : string.Empty;
			}
		}

		public void EnablePopupTaskWindow()
		{
			_EnablePopupTaskWindow = true;
		}

		public void DisablePopupTaskWindow()
		{
			_EnablePopupTaskWindow = false;
		}

		/// <summary>
		/// Looks for new user tasks every 5 minutes, from the first call on.
		/// </summary>
		public void StartWMTimer()
		{
			if (!_TimerStarted)
			{
				_TimerStarted = true;
				Device.StartTimer(TimeSpan.FromMinutes(5), OnWMTimer);
			}
		}

		/// <summary>
		/// Makes the new user tasks and opens the first one not yet opened, with the alarm, unless
		/// a page holds the pop-up back or a task page is open; it counts as accepted then.
		/// </summary>
		private bool OnWMTimer()
		{
			if (AccountService.Instance.WMUser != null)
			{
				Device.BeginInvokeOnMainThread(async () =>
				{
					await HandleUserTasks();
					WMUserTask lNew = _UserTasks.FirstOrDefault(t => !t.IsCompleted && !t.Cancelled && t.AcceptDate == DateTime.MinValue && t.GetRealEndTime() > DateTime.Now);
					if (lNew != null && _EnablePopupTaskWindow && !RxWMTaskPage.IsOpen && RxInitPage.mThis != null)
					{
						lNew.AcceptDate = DateTime.Now;
						await UpdateUserTask(lNew);
						await RxInitPage.mThis.OpenTaskWindowWithAlarm(lNew);
					}
				});
			}
			return true;
		}

		#region Research
		public async Task LoadResearch(bool pForce)
		{
			if (pForce || _Researches.Count == 0)
			{
				MobileServiceClient lClient = Client();
				_Researches = await lClient.GetTable<WMResearch>().ToListAsync();
				_Tasks = await lClient.GetTable<WMTask>().ToListAsync();
			}
		}

		public WMResearch GetLocalResearch(string pResearchId)
		{
			return _Researches.FirstOrDefault(r => r.Id == pResearchId);
		}

		public async Task<WMTask> GetTask(string pTaskId)
		{
			WMTask lTask = _Tasks.FirstOrDefault(t => t.Id == pTaskId);
			if (lTask == null)
			{
				lTask = await Client().GetTable<WMTask>().LookupAsync(pTaskId);
				_Tasks.Add(lTask);
			}
			return lTask;
		}

		public async Task<List<WMTask>> GetResearchTasks(string pResearchId)
		{
			await LoadResearch(false);
			return _Tasks.Where(t => t.WMResearchId == pResearchId).OrderBy(t => t.Order).ToList();
		}
		#endregion

		#region WM account
		public async Task<WMAccount> WMAccountGet(Account pAccount, User pUser)
		{
			IMobileServiceTable<WMAccount> lTable = Client().GetTable<WMAccount>();
			string lUserId = pUser.Id;
			return (await lTable.Where(a => a.UserId == lUserId).ToListAsync()).FirstOrDefault();
		}

		/// <summary>
		/// The user joins the research: a participating WM account. Gives null when it failed.
		/// </summary>
		public async Task<WMAccount> WMAccountRegister(Account pAccount, User pUser)
		{
			WMAccount lAccount = await WMAccountGet(pAccount, pUser);
			try
			{
				if (lAccount == null)
				{
					lAccount = new WMAccount(pAccount.Id, pAccount.Username, pUser.Id, pUser.IsMantelzorger) { Date = DateTime.Now };
					await Client().GetTable<WMAccount>().InsertAsync(lAccount);
				}
				else
				{
					lAccount.Participating = true;
					lAccount.AskLater = false;
					await WMAccountUpdate(lAccount);
				}
			}
			catch (MobileServiceInvalidOperationException pException)
			{
				ErrorCode = pException.Response.ReasonPhrase;
				return null;
			}
			return lAccount;
		}

		/// <summary>
		/// The user does not want to be asked to join again.
		/// </summary>
		public async Task WMAccountRegisterDoNotAsk(Account pAccount, User pUser)
		{
			pUser.WMUserid = Preferences._WMUserIdDoNotAsk;
			AccountService.Instance.WMUser = null;
			await AccountService.Instance.Update(pUser);
		}

		public async Task WMAccountUpdate(WMAccount pAccount)
		{
			await Client().GetTable<WMAccount>().UpdateAsync(pAccount);
		}
		#endregion

		#region Subscriptions
		public async Task<List<WMSubscription>> GetUserSubscriptions(bool pForce)
		{
			await LoadResearch(false);
			string lWMUserId = WMUserId;
			_Subscriptions = await Client().GetTable<WMSubscription>().Where(s => s.WMUserId == lWMUserId).ToListAsync();
			return _Subscriptions.ToList();
		}

		public List<WMSubscription> GetUserCachedSubscriptions()
		{
			return _Subscriptions.ToList();
		}

		public WMSubscription GetSubscription(string pSubscriptionId)
		{
			return _Subscriptions.FirstOrDefault(s => s.Id == pSubscriptionId);
		}

		/// <summary>
		/// Subscribes the user to the research pResearchId, or (null) to each published research
		/// the user has no subscription for; OnSubscriptionNew follows when one was made. A user
		/// who has not joined (no WM account) gets none.
		/// </summary>
		public async Task JoinOpenSubscription(string pResearchId)
		{
			if (AccountService.Instance.WMUser == null)
			{
				return;
			}
			await LoadResearch(false);
			List<WMSubscription> lMine = await GetUserSubscriptions(true);
			IMobileServiceTable<WMSubscription> lTable = Client().GetTable<WMSubscription>();
			bool lNew = false;
			foreach (WMResearch lResearch in _Researches)
			{
				if ((pResearchId == null ? (lResearch.Published || Preferences.AllResearchesEnabled) : lResearch.Id == pResearchId) && !lMine.Exists(s => s.WMResearchId == lResearch.Id))
				{
					WMSubscription lSubscription = new WMSubscription() { WMUserId = WMUserId, WMResearchId = lResearch.Id, CreateDate = DateTime.Now, State = string.Empty };
					await lTable.InsertAsync(lSubscription);
					_Subscriptions.Add(lSubscription);
					lNew = true;
				}
			}
			if (lNew && OnSubscriptionNew != null)
			{
				OnSubscriptionNew(this, EventArgs.Empty);
			}
		}

		private async Task UpdateSubscription(WMSubscription pSubscription)
		{
			await Client().GetTable<WMSubscription>().UpdateAsync(pSubscription);
		}

		/// <summary>
		/// The user takes part from now on.
		/// </summary>
		public async Task AcceptSubscription(string pWMUserId, WMSubscription pSubscription)
		{
			pSubscription.Participating = true;
			pSubscription.AskLater = false;
			pSubscription.AcceptDate = DateTime.Now;
			await UpdateSubscription(pSubscription);
		}

		/// <summary>
		/// The user will be asked again later.
		/// </summary>
		public async Task AskLaterSubscription(string pWMUserId, WMSubscription pSubscription)
		{
			pSubscription.Participating = false;
			pSubscription.AskLater = true;
			await UpdateSubscription(pSubscription);
		}

		/// <summary>
		/// The user skips the research.
		/// </summary>
		public async Task InvalidateSubscription(string pWMUserId, WMSubscription pSubscription)
		{
			pSubscription.Participating = false;
			pSubscription.AskLater = false;
			pSubscription.Cancelled = true;
			await UpdateSubscription(pSubscription);
		}

		public async Task DeleteSubscription(string pWMUserId, WMSubscription pSubscription)
		{
			await Client().GetTable<WMSubscription>().DeleteAsync(pSubscription);
			_Subscriptions.RemoveAll(s => s.Id == pSubscription.Id);
		}

		public async Task DeleteAllSubscriptions(string pWMUserId)
		{
			IMobileServiceTable<WMSubscription> lTable = Client().GetTable<WMSubscription>();
			foreach (WMSubscription lSubscription in await lTable.Where(s => s.WMUserId == pWMUserId).ToListAsync())
			{
				await lTable.DeleteAsync(lSubscription);
			}
			_Subscriptions.RemoveAll(s => s.WMUserId == pWMUserId);
		}
		#endregion

		#region User tasks
		public async Task<List<WMUserTask>> GetUserTasks(bool pForce)
		{
			if (pForce || _UserTasks.Count == 0)
			{
				string lWMUserId = WMUserId;
				_UserTasks = await Client().GetTable<WMUserTask>().Where(t => t.WMUserId == lWMUserId).ToListAsync();
				foreach (WMUserTask lUserTask in _UserTasks)
				{
					await lUserTask.LoadTask();
				}
			}
			return _UserTasks.ToList();
		}

		/// <summary>
		/// The user tasks not yet accepted (opened) nor completed.
		/// </summary>
		public async Task<int> GetNewUserTasksCount(bool pForce)
		{
			return (await GetUserTasks(pForce)).Count(t => !t.Completed && t.AcceptDate == DateTime.MinValue);
		}

		public async Task UpdateUserTask(WMUserTask pUserTask)
		{
			await Client().GetTable<WMUserTask>().UpdateAsync(pUserTask);
		}

		/// <summary>
		/// Gives each accepted, running subscription a user task for each task of its research
		/// that has none yet; OnNewUserTask follows when one was made.
		/// </summary>
		public async Task HandleUserTasks()
		{
			await LoadResearch(false);
			await GetUserSubscriptions(true);
			List<WMUserTask> lUserTasks = await GetUserTasks(true);
			IMobileServiceTable<WMUserTask> lTable = Client().GetTable<WMUserTask>();
			bool lNew = false;
			foreach (WMSubscription lSubscription in _Subscriptions.Where(s => s.Participating && !s.Completed && !s.Cancelled))
			{
				foreach (WMTask lTask in _Tasks.Where(t => t.WMResearchId == lSubscription.WMResearchId && string.IsNullOrEmpty(t.ParentTaskId)))
				{
					if (!lUserTasks.Exists(u => u.WMSubscriptionId == lSubscription.Id && u.WMTaskId == lTask.Id))
					{
						WMUserTask lUserTask = new WMUserTask() { WMUserId = lSubscription.WMUserId, WMSubscriptionId = lSubscription.Id, WMTaskId = lTask.Id, Title = lTask.Title, WMQuestionId = lTask.WMQuestionId ?? string.Empty };
						await lTable.InsertAsync(lUserTask);
						await lUserTask.LoadTask();
						_UserTasks.Add(lUserTask);
						lNew = true;
					}
				}
			}
			if (lNew && OnNewUserTask != null)
			{
				OnNewUserTask(this, new RxBoolEventArgs(true));
			}
		}
		#endregion
	}
}
