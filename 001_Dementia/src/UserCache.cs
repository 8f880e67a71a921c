using System.Collections.Generic;

namespace Dementia
{
	/// <summary>
	/// Users fetched from the server, by id, so that each is fetched once.
	/// </summary>
	public static class UserCache
	{
		private static readonly Dictionary<string, User> _Users = new Dictionary<string, User>();

		public static User GetCachedUser(string pId)
		{
			User lUser;
			lock (_Users)
			{
				_Users.TryGetValue(pId, out lUser);
			}
			return lUser;
		}

		public static void PutUserInCache(User pUser)
		{
			if (pUser != null)
			{
				lock (_Users)
				{
					_Users[pUser.Id] = pUser;
				}
			}
		}

		public static void UpdateCachedUser(User pUser)
		{
			PutUserInCache(pUser);
		}
	}
}
