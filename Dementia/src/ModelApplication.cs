namespace Dementia
{
	/// <summary>
	/// Application flags of the older model layer; with its preference store empty, auto-login
	/// stays off.
	/// </summary>
	public class ModelApplication
	{
		public bool mAutoLogin;

		public ModelApplication()
		{
		}

		public void Load()
		{
		}
	}
}
