namespace Dementia
{
	/// <summary>
	/// The cache in front of AccountService.GetUser. It keeps no copy: each caller (sign-in, RefreshUser,
	/// a "userrefresh" push) asks for the user to see the server's record, which a kept copy would hide.
	/// </summary>
	public static class UserCache
	{
		public static User GetCachedUser(string pId)
		{
			return null;
		}

		public static void PutUserInCache(User pUser)
		{
		}

		public static void UpdateCachedUser(User pUser)
		{
		}
	}
}
