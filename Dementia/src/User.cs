namespace Dementia
{
	using System;
	using Newtonsoft.Json;
	using Newtonsoft.Json.Linq;
	using Refractored.Xam.Settings;

	/// <summary>
	/// A person of the User table: a patient or a caregiver (Role), with the links between them,
	/// contact data, the rights a caregiver gives the patient and the settings of the patient's
	/// app. JSON names are the camelCase ones that AccountService.Update also sends.
	/// </summary>
	public class User
	{
		/// <summary>
		/// New users get their id here, so an Account can point to it before the insert.
		/// </summary>
		public User()
		{
			Id = Guid.NewGuid().ToString();
			SettingAlarmVolume = 100;
			SettingContactVolume = 100;
			SettingChatVolume = 100;
			SettingGameVolume = 100;
			SettingScreensaverChangeDuration = 20;
		}

		public string Id { get; set; }
		/// <summary>
		/// The push and chat tag of this user, set by AddUniqueId.
		/// </summary>
		[JsonProperty("uniqueId")] public string UniqueId { get; set; }
		[JsonProperty("name")] public string Name { get; set; }
		[JsonProperty("firstname")] public string Firstname { get; set; }
		[JsonProperty("fullName")] public string FullName { get { return ((Firstname ?? string.Empty) + " " + (Name ?? string.Empty)).Trim(); } }
		/// <summary>
		/// The name contact lists sort by.
		/// </summary>
		[JsonIgnore] public string DisplayName { get { return FullName; } }
		[JsonProperty("birthday")] public DateTime Birthday { get; set; }
		[JsonProperty("gender")] public string Gender { get; set; }
		[JsonProperty("sex")] public string Sex { get; set; }
		[JsonProperty("culture")] public string Culture { get; set; }
		[JsonProperty("platform")] public string Platform { get; set; }
		[JsonProperty("wmUserid")] public string WMUserid { get; set; }
		[JsonProperty("validUntil")] public DateTime ValidUntil { get; set; }

		/// <summary>
		/// TApplicationType.PATIENT or MANTELZORGER as text.
		/// </summary>
		[JsonProperty("role")] public string Role { get; set; }
		[JsonProperty("isMantelzorger")] public bool IsMantelzorger { get { return string.Compare(Role, TApplicationType.MANTELZORGER.ToString(), true) == 0; } }
		[JsonProperty("isPatient")] public bool IsPatient { get { return string.Compare(Role, TApplicationType.PATIENT.ToString(), true) == 0; } }
		[JsonProperty("isProef")] public bool IsProef { get; set; }
		[JsonProperty("isTempAccount")] public bool IsTempAccount { get; set; }

		// Ids of the linked users.
		[JsonProperty("patient")] public string Patient { get; set; }
		[JsonProperty("mantelzorger")] public string Mantelzorger { get; set; }
		[JsonProperty("defaultPatient")] public string DefaultPatient { get; set; }
		[JsonProperty("dezeMantelzorger")] public string DezeMantelzorger { get; set; }
		[JsonProperty("couplingCode")] public string CouplingCode { get; set; }

		[JsonProperty("profileImage")] public string ProfileImage { get; set; }
		// Kept on this device only (SaveCache).
		[JsonIgnore] public string Avatar { get; set; }
		[JsonIgnore] public string AvatarUrl { get; set; }
		[JsonIgnore] public string AvatarUrlCached { get; set; }

		[JsonProperty("telephone")] public string Telephone { get; set; }
		[JsonProperty("telephoneExtra")] public string TelephoneExtra { get; set; }
		[JsonProperty("email")] public string Email { get; set; }
		[JsonProperty("emailExtra")] public string EmailExtra { get; set; }
		[JsonProperty("caretakerTelephone")] public string CaretakerTelephone { get; set; }
		[JsonProperty("caretakerTelephoneExtra")] public string CaretakerTelephoneExtra { get; set; }
		[JsonProperty("caretakerEmail")] public string CaretakerEmail { get; set; }
		[JsonProperty("caretakerEmailExtra")] public string CaretakerEmailExtra { get; set; }
		[JsonProperty("huisArtsTelephone")] public string HuisArtsTelephone { get; set; }
		[JsonProperty("huisArtsTelephoneExtra")] public string HuisArtsTelephoneExtra { get; set; }
		[JsonProperty("huisArtsEmail")] public string HuisArtsEmail { get; set; }
		[JsonProperty("huisArtsEmailExtra")] public string HuisArtsEmailExtra { get; set; }
		[JsonProperty("skype")] public string Skype { get; set; }
		[JsonProperty("norlavia")] public string Norlavia { get; set; }

		// What the caregiver allows the patient.
		[JsonProperty("rechtenHelp")] public bool RechtenHelp { get; set; }
		[JsonProperty("rechtenAgenda")] public bool RechtenAgenda { get; set; }
		[JsonProperty("rechtenAgendaEdit")] public bool RechtenAgendaEdit { get; set; }
		[JsonProperty("rechtenContact")] public bool RechtenContact { get; set; }
		[JsonProperty("rechtenContactBellen")] public bool RechtenContactBellen { get; set; }
		[JsonProperty("rechtenContactChat")] public bool RechtenContactChat { get; set; }
		[JsonProperty("rechtenSpellen")] public bool RechtenSpellen { get; set; }

		// Settings of the app; sounds are picker indexes, volumes 0..100.
		[JsonProperty("settingAlarmSound")] public int SettingAlarmSound { get; set; }
		[JsonProperty("settingContactSound")] public int SettingContactSound { get; set; }
		[JsonProperty("settingChatSound")] public int SettingChatSound { get; set; }
		[JsonProperty("settingAlarmVolume")] public int SettingAlarmVolume { get; set; }
		[JsonProperty("settingContactVolume")] public int SettingContactVolume { get; set; }
		[JsonProperty("settingChatVolume")] public int SettingChatVolume { get; set; }
		[JsonProperty("settingGameVolume")] public int SettingGameVolume { get; set; }
		/// <summary>
		/// A TTimeToScreensaverType value.
		/// </summary>
		[JsonProperty("settingToScreensaverTime")] public int SettingToScreensaverTime { get; set; }
		[JsonProperty("settingScreensaverMomentsOn")] public bool SettingScreensaverMomentsOn { get; set; }
		[JsonProperty("settingScreensaverAppointmentsOn")] public bool SettingScreensaverAppointmentsOn { get; set; }
		/// <summary>
		/// Seconds each photo of the screensaver stays.
		/// </summary>
		[JsonProperty("settingScreensaverChangeDuration")] public int SettingScreensaverChangeDuration { get; set; }
		[JsonProperty("settingStartNightTime")] public TimeSpan SettingStartNightTime { get; set; }
		[JsonProperty("settingEndNightTime")] public TimeSpan SettingEndNightTime { get; set; }
		[JsonProperty("settingNooitNightTime")] public bool SettingNooitNightTime { get; set; }
		[JsonProperty("settingSpeechOn")] public bool SettingSpeechOn { get; set; }

		/// <summary>
		/// True from the start of the night time until its end, across midnight when the start is
		/// later than the end (22:00 to 7:00). Never with "nooit" set or equal times.
		/// </summary>
		public bool IsNightModeActive()
		{
			if (SettingNooitNightTime)
			{
				return false;
			}
			TimeSpan lNow = DateTime.Now.TimeOfDay;
			if (SettingStartNightTime <= SettingEndNightTime)
			{
				return lNow >= SettingStartNightTime && lNow < SettingEndNightTime;
			}
			return lNow >= SettingStartNightTime || lNow < SettingEndNightTime;
		}

		/// <summary>
		/// Sets the tag that pushes and chats to this user go to.
		/// </summary>
		public void AddUniqueId()
		{
			UniqueId = RxNotificationHub.GetUniqueUserID(Id);
		}

		/// <summary>
		/// A copy with only the fields the server keeps, for insert and update, so the server's
		/// answer is not written into this object.
		/// </summary>
		public User CloneForSending()
		{
			return JsonConvert.DeserializeObject<User>(JsonConvert.SerializeObject(this));
		}

		/// <summary>
		/// Keeps the Setting* values on this device, per user.
		/// </summary>
		public void SaveSettings()
		{
			JObject lSettings = new JObject();
			foreach (JProperty lProperty in JObject.FromObject(this).Properties())
			{
				if (lProperty.Name.StartsWith("setting", StringComparison.Ordinal))
				{
					lSettings.Add(lProperty.Name, lProperty.Value);
				}
			}
			CrossSettings.Current.AddOrUpdateValue("settings" + Id, lSettings.ToString());
		}

		public void LoadSettings()
		{
			string lJson = CrossSettings.Current.GetValueOrDefault<string>("settings" + Id, null);
			if (!string.IsNullOrEmpty(lJson))
			{
				JsonConvert.PopulateObject(lJson, this);
			}
		}

		/// <summary>
		/// Keeps the avatar fields, which the server does not hold, on this device.
		/// </summary>
		public void SaveCache()
		{
			CrossSettings.Current.AddOrUpdateValue("cache" + Id, JsonConvert.SerializeObject(new string[] { Avatar, AvatarUrl, AvatarUrlCached }));
		}

		public void LoadCache()
		{
			string lJson = CrossSettings.Current.GetValueOrDefault<string>("cache" + Id, null);
			if (!string.IsNullOrEmpty(lJson))
			{
				string[] lCache = JsonConvert.DeserializeObject<string[]>(lJson);
				Avatar = lCache[0];
				AvatarUrl = lCache[1];
				AvatarUrlCached = lCache[2];
			}
		}
	}
}
