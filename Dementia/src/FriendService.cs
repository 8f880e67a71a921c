using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Dementia.AzureCustomAuth.Handlers;
using Microsoft.WindowsAzure.MobileServices;

namespace Dementia
{
	/// <summary>
	/// The couplings (Friendship rows between two User.UniqueId's) of the signed-in user and the
	/// coupling requests sent by e-mail (Requestlog rows). ErrorCode holds the reason of the last
	/// refused coupling or request: Strings.ERRORCODE_NOT_FOUND, _DUPLICATE or _IS_USER.
	/// </summary>
	public class FriendService
	{
		private static FriendService instance;
		public string ErrorCode = string.Empty;

		private FriendService()
		{
			Friends = new List<User>();
			PendingFriends = new List<User>();
			PendingMyRequests = new List<Requestlog>();
			_PatientFriendsList = new List<User>();
		}

		public static FriendService Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new FriendService();
				}
				return instance;
			}
		}

		/// <summary>
		/// The users coupled to the signed-in user.
		/// </summary>
		public List<User> Friends { get; set; }

		/// <summary>
		/// The users who asked the signed-in user, by e-mail, to couple.
		/// </summary>
		public List<User> PendingFriends { get; set; }

		/// <summary>
		/// The requests the signed-in user sent and that are not yet answered.
		/// </summary>
		public List<Requestlog> PendingMyRequests { get; set; }

		/// <summary>
		/// The users coupled to the patient, from the last GetPatientFriendsList.
		/// </summary>
		public List<User> _PatientFriendsList { get; private set; }

		private MobileServiceClient Client()
		{
			return new MobileServiceClient(Preferences.AzureMobileServicesUrl, new ZumoAuthHeaderHandler());
		}

		private async Task<List<User>> GetFriendsOf(string pUniqueId)
		{
			MobileServiceClient lClient = Client();
			List<Friendship> lFriendships = await lClient.GetTable<Friendship>().Where(f => f.User1Id == pUniqueId || f.User2Id == pUniqueId).ToListAsync();
			List<User> lFriends = new List<User>();
			foreach (Friendship lFriendship in lFriendships)
			{
				string lOther = (lFriendship.User1Id == pUniqueId) ? lFriendship.User2Id : lFriendship.User1Id;
				List<User> lUsers = await lClient.GetTable<User>().Where(u => u.UniqueId == lOther).ToListAsync();
				if (lUsers.Count > 0 && !lFriends.Exists(u => u.Id == lUsers[0].Id))
				{
					lFriends.Add(lUsers[0]);
				}
			}
			return lFriends;
		}

		private async Task<List<Friendship>> GetFriendships(string pUniqueId1, string pUniqueId2)
		{
			return await Client().GetTable<Friendship>().Where(f => (f.User1Id == pUniqueId1 && f.User2Id == pUniqueId2) || (f.User1Id == pUniqueId2 && f.User2Id == pUniqueId1)).ToListAsync();
		}

		public async Task RefreshFriendsList()
		{
			try
			{
				Friends = await GetFriendsOf(AccountService.Instance.User.UniqueId);
			}
			catch (MobileServiceInvalidOperationException pException)
			{
				ErrorCode = pException.Response.ReasonPhrase;
			}
		}

		public async Task RefreshPendingFriendsList()
		{
			try
			{
				MobileServiceClient lClient = Client();
				string lEmail = AccountService.Instance.User.Email;
				List<Requestlog> lRequests = await lClient.GetTable<Requestlog>().Where(r => r.Email == lEmail).ToListAsync();
				List<User> lPending = new List<User>();
				foreach (Requestlog lRequest in lRequests)
				{
					lPending.Add(await lClient.GetTable<User>().LookupAsync(lRequest.UserId));
				}
				PendingFriends = lPending;
			}
			catch (MobileServiceInvalidOperationException pException)
			{
				ErrorCode = pException.Response.ReasonPhrase;
			}
		}

		public async Task RefreshPendingMyRequestList()
		{
			try
			{
				string lUserId = AccountService.Instance.User.Id;
				PendingMyRequests = await Client().GetTable<Requestlog>().Where(r => r.UserId == lUserId).ToListAsync();
			}
			catch (MobileServiceInvalidOperationException pException)
			{
				ErrorCode = pException.Response.ReasonPhrase;
			}
		}

		public async Task<List<User>> FetchFriendListAsync(bool pForce)
		{
			if (pForce || Friends.Count == 0)
			{
				await RefreshFriendsList();
			}
			return Friends.ToList();
		}

		public async Task<List<User>> FetchPatientListAsync(bool pForce)
		{
			if (pForce || _PatientFriendsList.Count == 0)
			{
				return await GetPatientFriendsList(AccountService.Instance.GetPatientId(), true);
			}
			return _PatientFriendsList.ToList();
		}

		/// <summary>
		/// The users coupled to the user with id pPatientId. An empty id gives an empty list.
		/// </summary>
		public async Task<List<User>> GetPatientFriendsList(string pPatientId, bool pForce)
		{
			List<User> lFriends = new List<User>();
			if (!string.IsNullOrEmpty(pPatientId))
			{
				try
				{
					lFriends = await GetFriendsOf(RxNotificationHub.GetUniqueUserID(pPatientId));
				}
				catch (MobileServiceInvalidOperationException pException)
				{
					ErrorCode = pException.Response.ReasonPhrase;
				}
			}
			_PatientFriendsList.Clear();
			_PatientFriendsList.AddRange(lFriends);
			return lFriends;
		}

		public Task<bool> CreateFriendshipByCode(string pCode)
		{
			return CreateFriendship(Client().GetTable<User>().Where(u => u.CouplingCode == pCode).ToListAsync());
		}

		public Task<bool> CreateFriendshipByUserId(string pUserId)
		{
			return CreateFriendship(Client().GetTable<User>().Where(u => u.Id == pUserId).ToListAsync());
		}

		/// <summary>
		/// Couples the signed-in user to the first user found, unless none is found, it is the
		/// signed-in user, or the two are coupled already; a coupling answers the requests between
		/// the two.
		/// </summary>
		private async Task<bool> CreateFriendship(Task<List<User>> pFind)
		{
			ErrorCode = string.Empty;
			try
			{
				List<User> lFound = await pFind;
				User lMe = AccountService.Instance.User;
				if (lFound.Count == 0)
				{
					ErrorCode = Strings.ERRORCODE_NOT_FOUND;
					return false;
				}
				User lOther = lFound[0];
				if (lOther.Id == lMe.Id)
				{
					ErrorCode = Strings.ERRORCODE_IS_USER;
					return false;
				}
				if ((await GetFriendships(lMe.UniqueId, lOther.UniqueId)).Count > 0)
				{
					ErrorCode = Strings.ERRORCODE_DUPLICATE;
					return false;
				}
				MobileServiceClient lClient = Client();
				await lClient.GetTable<Friendship>().InsertAsync(new Friendship() { User1Id = lMe.UniqueId, User2Id = lOther.UniqueId });
				IMobileServiceTable<Requestlog> lRequestTable = lClient.GetTable<Requestlog>();
				string lMyEmail = lMe.Email;
				string lOtherEmail = lOther.Email;
				List<Requestlog> lAnswered = await lRequestTable.Where(r => (r.UserId == lMe.Id && r.Email == lOtherEmail) || (r.UserId == lOther.Id && r.Email == lMyEmail)).ToListAsync();
				foreach (Requestlog lRequest in lAnswered)
				{
					await lRequestTable.DeleteAsync(lRequest);
				}
				return true;
			}
			catch (MobileServiceInvalidOperationException pException)
			{
				ErrorCode = pException.Response.ReasonPhrase;
				return false;
			}
		}

		/// <summary>
		/// Asks the user with e-mail address pEmail to couple with the signed-in user through
		/// pCouplingCode.
		/// </summary>
		public async Task<bool> RequestFromPatient(string pEmail, string pCouplingCode)
		{
			ErrorCode = string.Empty;
			try
			{
				MobileServiceClient lClient = Client();
				User lMe = AccountService.Instance.User;
				List<User> lFound = await lClient.GetTable<User>().Where(u => u.Email == pEmail).ToListAsync();
				if (lFound.Count == 0)
				{
					ErrorCode = Strings.ERRORCODE_NOT_FOUND;
					return false;
				}
				if (lFound[0].Id == lMe.Id)
				{
					ErrorCode = Strings.ERRORCODE_IS_USER;
					return false;
				}
				if ((await GetFriendships(lMe.UniqueId, lFound[0].UniqueId)).Count > 0)
				{
					ErrorCode = Strings.ERRORCODE_DUPLICATE;
					return false;
				}
				await lClient.GetTable<Requestlog>().InsertAsync(new Requestlog() { UserId = lMe.Id, Email = pEmail, CouplingCode = pCouplingCode });
				return true;
			}
			catch (MobileServiceInvalidOperationException pException)
			{
				ErrorCode = pException.Response.ReasonPhrase;
				return false;
			}
		}

		/// <summary>
		/// Ends the coupling between the signed-in user and pUser.
		/// </summary>
		public async Task DeleteFriendship(User pUser)
		{
			try
			{
				IMobileServiceTable<Friendship> lTable = Client().GetTable<Friendship>();
				foreach (Friendship lFriendship in await GetFriendships(AccountService.Instance.User.UniqueId, pUser.UniqueId))
				{
					await lTable.DeleteAsync(lFriendship);
				}
				Friends.RemoveAll(u => u.Id == pUser.Id);
				_PatientFriendsList.RemoveAll(u => u.Id == pUser.Id);
			}
			catch (MobileServiceInvalidOperationException pException)
			{
				ErrorCode = pException.Response.ReasonPhrase;
			}
		}

		public bool IsFriend(string pUserId)
		{
			return Friends.Exists(u => u.Id == pUserId);
		}

		public bool IsUserAFriend(User pUser)
		{
			return pUser != null && IsFriend(pUser.Id);
		}

		public User GetFirstMantelzorger()
		{
			return Friends.FirstOrDefault(u => u.IsMantelzorger);
		}

		/// <summary>
		/// The unread chats sent to the signed-in user by the users coupled to the patient.
		/// </summary>
		public async Task<int> GetMessageCountFriends(string pPatientId)
		{
			int lCount = 0;
			string lMyId = AccountService.Instance.GetUniqueId();
			foreach (User lFriend in await GetPatientFriendsList(pPatientId, true))
			{
				lCount += await ChatService.Instance.CountChatsUnread("GetMessageCountFriends", lFriend.UniqueId, lMyId);
			}
			return lCount;
		}

		/// <summary>
		/// The unread chats sent to the signed-in user by the user with unique id pUniqueId.
		/// </summary>
		public Task<int> GetFromUserUniqueIdMessageCount(string pUniqueId)
		{
			return ChatService.Instance.CountChatsUnread("GetFromUserUniqueIdMessageCount", pUniqueId, AccountService.Instance.GetUniqueId());
		}

		/// <summary>
		/// pFirst first, then the users online, then the others, each in their old order.
		/// </summary>
		public List<User> SortFriendsListByOnline(List<User> pFriends, User pFirst)
		{
			RxAutoResponders lResponders = RxNotificationHub._Responders;
			return pFriends.OrderBy(u => u == pFirst ? 0 : (lResponders != null && lResponders.IsOnline(u.UniqueId)) ? 1 : 2).ToList();
		}

		public void SortPatientFriendsListByOnline()
		{
			List<User> lSorted = SortFriendsListByOnline(_PatientFriendsList, null);
			_PatientFriendsList.Clear();
			_PatientFriendsList.AddRange(lSorted);
		}

		public void Clear()
		{
			ErrorCode = string.Empty;
			Friends = new List<User>();
			PendingFriends = new List<User>();
			PendingMyRequests = new List<Requestlog>();
			_PatientFriendsList.Clear();
		}
	}
}
