using System;

namespace Dementia
{
	/// <summary>
	/// The user of the older model layer that ModelData still keeps (the user and the user being
	/// registered). That layer's preference store (ModelData.LoadPref*) holds nothing, so a
	/// loaded user stays without a name and is not valid; the sign-in goes through
	/// AccountService.
	/// </summary>
	public class ModelUser
	{
		public bool mIsRegisterUser;
		public String mName = String.Empty;

		public ModelUser(bool pIsRegisterUser)
		{
			mIsRegisterUser = pIsRegisterUser;
		}

		public void Load()
		{
		}

		public bool IsValid()
		{
			return !String.IsNullOrEmpty(mName);
		}
	}
}
