using System.Collections.Generic;

namespace Dementia
{
	/// <summary>
	/// The running app's settings as AgendaService reads them. The agenda loaded is the
	/// patient's: the signed-in patient or the patient a caregiver is coupled to, so
	/// ModelData.LoginUserKey gives that user's id at the moment it is read.
	/// </summary>
	public class Settings
	{
		public static Settings Current { get; } = new Settings();

		public Dictionary<string, string> AppSettings
		{
			get { return new Dictionary<string, string> { { ModelData.LoginUserKey, AccountService.Instance.GetPatientId() } }; }
		}
	}
}
