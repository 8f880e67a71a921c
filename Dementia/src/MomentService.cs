using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Dementia.AzureCustomAuth.Handlers;
using Microsoft.WindowsAzure.MobileServices;

namespace Dementia
{
	/// <summary>
	/// The moments (pictures) of the patient's album, grouped by title, and the profile and
	/// appointment pictures of the signed-in user (MomentType "profile" and "appointment").
	/// </summary>
	public class MomentService
	{
		private static MomentService instance;
		public const string TYPE_PROFILE = "profile";
		public const string TYPE_APPOINTMENT = "appointment";
		public string ErrorCode = string.Empty;
		private List<Moment> _Moments = new List<Moment>();
		private Dictionary<string, List<Moment>> _MomentsDb = new Dictionary<string, List<Moment>>();

		public static MomentService Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new MomentService();
				}
				return instance;
			}
		}

		private IMobileServiceTable<Moment> Table()
		{
			return new MobileServiceClient(Preferences.AzureMobileServicesUrl, new ZumoAuthHeaderHandler()).GetTable<Moment>();
		}

		/// <summary>
		/// Moment.UserId is an int: a user's id as a number, or else the first 7 hex digits of the
		/// user's unique id (0 without one).
		/// </summary>
		public static int OwnerId(string pUserId)
		{
			int lId;
			if (int.TryParse(pUserId, out lId))
			{
				return lId;
			}
			string lUniqueId = RxNotificationHub.GetUniqueUserID(pUserId ?? string.Empty);
			return lUniqueId.Length < 7 ? 0 : Convert.ToInt32(lUniqueId.Substring(0, 7), 16);
		}

		private async Task<List<Moment>> GetMomentsOf(string pUserId, string pType)
		{
			int lOwner = OwnerId(pUserId);
			List<Moment> lMoments = await Table().Where(m => m.UserId == lOwner).OrderBy(m => m.DisplayTime).ToListAsync();
			return lMoments.Where(m => (m.MomentType ?? string.Empty) == pType).ToList();
		}

		/// <summary>
		/// The album of the patient, by title; fetched again when pForce or when empty.
		/// </summary>
		public async Task<Dictionary<string, List<Moment>>> GetMomentsDb(bool pForce = false)
		{
			if (pForce || _Moments.Count == 0)
			{
				try
				{
					_Moments = await GetMomentsOf(AccountService.Instance.GetPatientId(), string.Empty);
				}
				catch (MobileServiceInvalidOperationException pException)
				{
					ErrorCode = pException.Response.ReasonPhrase;
					return null;
				}
				UpdateMomentsDb();
			}
			return _MomentsDb;
		}

		/// <summary>
		/// Groups the album again by title, after titles changed.
		/// </summary>
		public void UpdateMomentsDb()
		{
			_MomentsDb = _Moments.GroupBy(m => m.Title ?? string.Empty).ToDictionary(g => g.Key, g => g.ToList());
		}

		public async Task<List<Moment>> GetMoments()
		{
			await GetMomentsDb(true);
			return _Moments.ToList();
		}

		public Task<List<Moment>> GetMyProfileMoments()
		{
			return GetMomentsOf(AccountService.Instance.User.Id, TYPE_PROFILE);
		}

		public Task<List<Moment>> GetMyAppointmentMoments()
		{
			return GetMomentsOf(AccountService.Instance.User.Id, TYPE_APPOINTMENT);
		}

		public List<Moment> GetThisMoment(string pTitle)
		{
			List<Moment> lMoments;
			return _MomentsDb.TryGetValue(pTitle ?? string.Empty, out lMoments) ? lMoments.ToList() : new List<Moment>();
		}

		public bool MomentExistWithTitle(string pTitle)
		{
			return _MomentsDb.ContainsKey(pTitle ?? string.Empty);
		}

		public bool MomentExistWithFilename(string pFilename)
		{
			return _Moments.Exists(m => string.Compare(m.Filename, pFilename, true) == 0);
		}

		private async Task<Moment> Send(Stream pStream, string pUserId, DateTime pDate, string pTitle, string pDescription, string pFilename, string pType, string pUrl)
		{
			Moment lMoment = new Moment()
			{
				UserId = OwnerId(pUserId),
				Title = pTitle,
				Description = pDescription,
				TimeSent = DateTime.Now,
				DisplayTime = pDate.ToFileTime(),
				MomentUrl = pUrl ?? await RxMediaService.Instance.Upload(pStream, pFilename),
				Filename = pFilename,
				SenderName = AccountService.Instance.User.FullName,
				MomentType = pType
			};
			lMoment.Image = lMoment.MomentUrl;
			await Table().InsertAsync(lMoment);
			return lMoment;
		}

		/// <summary>
		/// Puts the picture in the album of each user in pUsers, with one upload. Gives the moment
		/// of the patient's album (else of the first user), or null when it failed.
		/// </summary>
		public async Task<Moment> SendMoment(Stream pStream, List<User> pUsers, DateTime pDate, string pTitle, string pDescription, string pFilename)
		{
			Moment lResult = null;
			try
			{
				string lUrl = null;
				int lPatient = OwnerId(AccountService.Instance.GetPatientId());
				foreach (User lUser in pUsers)
				{
					Moment lMoment = await Send(pStream, lUser.Id, pDate, pTitle, pDescription, pFilename, string.Empty, lUrl);
					lUrl = lMoment.MomentUrl;
					if (lResult == null || lMoment.UserId == lPatient)
					{
						lResult = lMoment;
					}
					if (lMoment.UserId == lPatient)
					{
						_Moments.Add(lMoment);
					}
				}
			}
			catch (Exception pException)
			{
				ErrorCode = pException.Message;
				return null;
			}
			UpdateMomentsDb();
			return lResult;
		}

		/// <summary>
		/// Stores a profile picture of the signed-in user and gives its URL.
		/// </summary>
		public async Task<string> SendProfileMoment(Stream pStream, string pFilename)
		{
			return (await Send(pStream, AccountService.Instance.User.Id, DateTime.Now, pFilename, string.Empty, pFilename, TYPE_PROFILE, null)).MomentUrl;
		}

		/// <summary>
		/// Stores a picture for the appointments of the signed-in user and gives its URL.
		/// </summary>
		public async Task<string> SendAppointmentMoment(Stream pStream, string pFilename)
		{
			return (await Send(pStream, AccountService.Instance.User.Id, DateTime.Now, pFilename, string.Empty, pFilename, TYPE_APPOINTMENT, null)).MomentUrl;
		}

		/// <summary>
		/// Stores a picture on the server and gives its URL.
		/// </summary>
		public Task<string> SaveBlobCache(Stream pStream)
		{
			return RxMediaService.Instance.Upload(pStream, ".jpg");
		}

		public async Task<bool> Update(Moment pMoment)
		{
			try
			{
				await Table().UpdateAsync(pMoment);
			}
			catch (MobileServiceInvalidOperationException pException)
			{
				ErrorCode = pException.Response.ReasonPhrase;
				return false;
			}
			UpdateMomentsDb();
			return true;
		}

		/// <summary>
		/// Removes the moment; its picture goes too when no other moment shows it.
		/// </summary>
		public async Task<bool> Delete(Moment pMoment)
		{
			try
			{
				await Table().DeleteAsync(pMoment);
				string lUrl = pMoment.MomentUrl;
				if (!string.IsNullOrEmpty(lUrl) && (await Table().Where(m => m.MomentUrl == lUrl).Take(1).ToListAsync()).Count == 0)
				{
					RxMediaService.Instance.DeleteFile(lUrl);
				}
			}
			catch (MobileServiceInvalidOperationException pException)
			{
				ErrorCode = pException.Response.ReasonPhrase;
				return false;
			}
			_Moments.RemoveAll(m => m.Id == pMoment.Id);
			UpdateMomentsDb();
			return true;
		}

		public async Task<bool> HasItems(string pUserId)
		{
			int lOwner = OwnerId(pUserId);
			return (await Table().Where(m => m.UserId == lOwner).Take(1).ToListAsync()).Count > 0;
		}

		public void Clear()
		{
			_Moments.Clear();
			_MomentsDb.Clear();
		}
	}
}
