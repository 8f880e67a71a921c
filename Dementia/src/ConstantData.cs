namespace Dementia
{
	/// <summary>
	/// CurrentUser: the id of the signed-in user, which AppointmentlogService hands its header
	/// handler.
	/// </summary>
	public static class ConstantData
	{
		public static string CurrentUser
		{
			get { return AccountService.Instance.User != null ? AccountService.Instance.User.Id : null; }
		}
	}
}
