/*
 * Holds every user-facing text as a static string property. The properties start empty and are
 * filled by reflection from an embedded resource chosen by language code. A line's key must equal
 * a property name exactly, and unknown keys are ignored. Call Strings.Instance.Load before reading
 * texts; a later Load for another language overwrites only the keys that file contains.
 * ConvertToFormatText turns <b> markers in a label's text into thick-font spans.
 */
using System;
using System.IO;
using System.Reflection;
using Xamarin.Forms;

namespace Dementia
{
	/// <summary>
	/// The texts of the app. Load reads them from the embedded data file of a language
	/// (Resources/Strings_nl.txt for "nl", one Key=text a line); until then every text is empty.
	/// </summary>
	public class Strings
	{
		/// <summary>
		/// The field initializer runs before the static constructor body. The instance holds no
		/// state, since all texts are static; it exists so that Load, an instance method, can be
		/// reached as Strings.Instance.Load(language).
		/// </summary>
		static readonly Strings _Instance = new Strings();
		public static Strings Instance { get { return _Instance; } }

		/// <summary>
		/// Runs once before the type is first used. It sets every public static string property to
		/// the empty string, so reading a text before Load never returns null. Properties are found
		/// by reflection, so a newly added text is covered without any change here.
		/// </summary>
		static Strings()
		{
			foreach (PropertyInfo lProperty in typeof(Strings).GetProperties(BindingFlags.Public | BindingFlags.Static))
			{
				// The type check skips Instance, which is public and static but of type Strings.
				if (lProperty.PropertyType == typeof(string))
					lProperty.SetValue(null, string.Empty);
			}
		}

		/// <summary>
		/// Only properties whose keys appear in the file are written. Any other text keeps its
		/// current value: empty after startup, or the previous language's text if Load already ran.
		/// No change notification is raised, so a view that has already read a text keeps the old
		/// one.
		/// </summary>
		public void Load(string pLanguage)
		{
			// For pLanguage "nl" the resource name is Dementia.Resources.Strings_nl.txt. Manifest
			// resource names are case-sensitive, so the language string must match the embedded
			// file name's case. If no resource has that name, GetManifestResourceStream returns
			// null and the StreamReader constructor throws ArgumentNullException before any text
			// changes. Both using blocks dispose the reader and stream even if a later line
			// throws.
			using (Stream lStream = typeof(Strings).GetTypeInfo().Assembly.GetManifestResourceStream("Dementia.Resources.Strings_" + pLanguage + ".txt"))
			using (StreamReader lReader = new StreamReader(lStream))
			{
				string lLine;
				// ReadLine removes both \n and \r\n line endings, so no value ends in a carriage
				// return.
				while ((lLine = lReader.ReadLine()) != null)
				{
					// Only the first '=' splits a line: "Key=a=b" gives the key "Key" and the text
					// "a=b". So a key can never contain '=', but a text can.
					int lIndex = lLine.IndexOf('=');
					// Skips lines starting with '#', lines with no '=' (index -1, which includes
					// blank lines) and lines starting with '=' (index 0, which would give an empty
					// key). A '#' later in a line is kept as part of the text.
					if (lLine.StartsWith("#") || lIndex <= 0)
						continue;
					// The key is used untrimmed and case-sensitive, because IgnoreCase is not
					// among the binding flags. "Key =x" or "key=x" therefore matches no property
					// Key.
					PropertyInfo lProperty = typeof(Strings).GetProperty(lLine.Substring(0, lIndex), BindingFlags.Public | BindingFlags.Static);
					// Unknown keys are skipped without an error. SetValue writes through the
					// private setter. A key that appears twice is written twice, so the later line
					// wins.
					if (lProperty != null)
						lProperty.SetValue(null, lLine.Substring(lIndex + 1).Replace("\\n", "\n"));
				}
			}
		}

		/// <summary>
		/// Turns the label's text into formatted text: parts between &lt;b&gt; and &lt;/b&gt; get the thick font,
		/// the rest keeps the label's font, size and colour.
		/// </summary>
		public static void ConvertToFormatText(Label pLabel)
		{
			// A null text is treated as empty. Splitting on both tags puts the parts inside <b> at
			// odd indexes: "Hi <b>you</b>!" gives ["Hi ", "you", "!"], and index 1 gets the thick
			// font. Only the position in the array counts; which tag preceded a part is not
			// checked.
			string[] lParts = (pLabel.Text ?? string.Empty).Split(new string[] { "<b>", "</b>" }, StringSplitOptions.None);
			FormattedString lFormatted = new FormattedString();
			for (int i = 0; i < lParts.Length; i++)
			{
				// Empty parts add no span but still take an index. So "<b>x</b>" gives ["", "x",
				// ""], and x keeps index 1 and the thick font.
				if (lParts[i].Length > 0)
					lFormatted.Spans.Add(new Span { Text = lParts[i], FontFamily = (i % 2 == 1) ? RxFonts.FontnameThick : pLabel.FontFamily, FontSize = pLabel.FontSize, TextColor = pLabel.TextColor });
			}
			// Text without tags still becomes a single span. Null or empty text gives a
			// FormattedString with no spans.
			pLabel.FormattedText = lFormatted;
		}

		/// <summary>
		/// Each text is a public static property with a private setter: other classes can only read
		/// it, and only the static constructor and Load write it, by reflection. The property name
		/// is the key of its line in the data file. Renaming a property silently detaches it from
		/// its line and leaves it empty, and the compiler cannot catch the mismatch.
		/// </summary>
		public static string Aanmelden { get; private set; }
		public static string ActivePatient { get; private set; }
		public static string AddAppointmentHelp { get; private set; }
		public static string AddAppointmentItem { get; private set; }
		public static string AddCouplingCodeDlgDescription { get; private set; }
		public static string AddCouplingCodeDlgTitle { get; private set; }
		public static string AddEmailCouplingDlgDescription { get; private set; }
		public static string AddEmailCouplingDlgTitle { get; private set; }
		public static string AfmeldenDesc { get; private set; }
		/// <summary>
		/// Keys keep the exact capitals and underscores of the property name. A line starting
		/// AGENDA_ENDDATE= fills this property, while Agenda_EndDate= matches nothing and is
		/// dropped.
		/// </summary>
		public static string AGENDA_ENDDATE { get; private set; }
		public static string AGENDA_REPEATTYPE { get; private set; }
		public static string AGENDA_STARTDATE { get; private set; }
		public static string AGENDA_TIMEFROM { get; private set; }
		public static string AGENDA_TIMETO { get; private set; }
		public static string AgendaDescActiviteit { get; private set; }
		public static string AgendaDescAnders { get; private set; }
		public static string AgendaDescDokter { get; private set; }
		/// <summary>
		/// A file key can only match if it is spelled as a C# identifier like these. A key
		/// containing a space, hyphen or dot can never be loaded and is skipped.
		/// </summary>
		public static string AgendaDescEten_en_drinken { get; private set; }
		public static string AgendaDescMedicijnen { get; private set; }
		public static string AgendaDescVerjaardag { get; private set; }
		public static string AgendaDescVuilnis { get; private set; }
		public static string AgendaDescZiekenhuis { get; private set; }
		/// <summary>
		/// The Agenda groups of Desc, Title and Type names share suffixes, but nothing in this
		/// class links them. Each is a separate key, and a missing line leaves only that one text
		/// empty.
		/// </summary>
		public static string AgendaTitleActiviteit { get; private set; }
		public static string AgendaTitleAnders { get; private set; }
		public static string AgendaTitleDokter { get; private set; }
		public static string AgendaTitleEten_en_drinken { get; private set; }
		public static string AgendaTitleMedicijnen { get; private set; }
		public static string AgendaTitleVerjaardag { get; private set; }
		public static string AgendaTitleVuilnis { get; private set; }
		public static string AgendaTitleZiekenhuis { get; private set; }
		public static string AgendaTypeActiviteit { get; private set; }
		public static string AgendaTypeAnders { get; private set; }
		public static string AgendaTypeDokter { get; private set; }
		public static string AgendaTypeEten_en_drinken { get; private set; }
		public static string AgendaTypeMedicijnen { get; private set; }
		public static string AgendaTypeVerjaardag { get; private set; }
		public static string AgendaTypeVuilnis { get; private set; }
		public static string AgendaTypeZiekenhuis { get; private set; }
		public static string AgendaUpdated { get; private set; }
		/// <summary>
		/// AlarmGeluid1 to AlarmGeluid4 are four independent keys. No array or loop over them
		/// exists here, so another numbered text needs its own property and its own file line.
		/// </summary>
		public static string AlarmGeluid1 { get; private set; }
		public static string AlarmGeluid2 { get; private set; }
		public static string AlarmGeluid3 { get; private set; }
		public static string AlarmGeluid4 { get; private set; }
		public static string AlarmMissedAlarm { get; private set; }
		public static string AlarmMissedAppointment { get; private set; }
		public static string AlarmMissedFor { get; private set; }
		public static string AlarmOff { get; private set; }
		public static string AlarmOn { get; private set; }
		public static string AlarmPickerDaysAdvanced { get; private set; }
		public static string AlarmPickerHoursAdvanced { get; private set; }
		public static string AlarmPickerMinutesAdvanced { get; private set; }
		public static string AlarmPickerStartAdvanced { get; private set; }
		public static string AlarmSounds { get; private set; }
		public static string AlarmSpeakAboutToStart { get; private set; }
		public static string AlarmSuccessFor { get; private set; }
		public static string AlarmTijd { get; private set; }
		public static string AlarmTitle { get; private set; }
		/// <summary>
		/// Declaration order does not matter, because Load looks each key up by name. Line order in
		/// the file matters only when a key repeats.
		/// </summary>
		public static string ALERT_NO { get; private set; }
		public static string ALERT_YES { get; private set; }
		public static string AlertSoundOff { get; private set; }
		public static string AlertSoundOn { get; private set; }
		public static string AppName { get; private set; }
		public static string AppointmentActivitySectionTitle { get; private set; }
		public static string AppointmentDateSectionTitle { get; private set; }
		public static string AppointmentDescription { get; private set; }
		public static string AppointmentDescriptionTitle { get; private set; }
		public static string AppointmentDisclaimer { get; private set; }
		public static string AppointmentEndDateBeforeStartDate { get; private set; }
		public static string AppointmentInComplete { get; private set; }
		public static string AppointmentOfUser { get; private set; }
		public static string AppointmentOnDay { get; private set; }
		public static string AppointmentStartDateIsInthePast { get; private set; }
		public static string AppointmentStep1 { get; private set; }
		public static string AppointmentStep2 { get; private set; }
		public static string AppointmentStep3 { get; private set; }
		public static string AppointmentTimeSectionTitle { get; private set; }
		public static string AppointmentUpdateAgenda { get; private set; }
		public static string AppointmentUpdateLogBook { get; private set; }
		public static string AppointmentWholeday { get; private set; }
		public static string AskChangeCouplingCode { get; private set; }
		public static string AskConfirmCodeDlgDescription { get; private set; }
		public static string AskDenyFriendRequestTitle { get; private set; }
		public static string AskDenyMantelzorger { get; private set; }
		public static string AskDenyMantelzorgerRequestTitle { get; private set; }
		public static string AskDenyPatient { get; private set; }
		public static string AskLater { get; private set; }
		public static string AskSelectPhotoCamera { get; private set; }
		public static string AskSelectPhotoLibrary { get; private set; }
		public static string AskSubscriptionCodeDlgDescription { get; private set; }
		public static string AskSubscriptionCodeDlgTitle { get; private set; }
		public static string AutoNightMode { get; private set; }
		public static string AutoNightModeDesc { get; private set; }
		/// <summary>
		/// Markers such as &lt;b&gt; inside a text stay as literal characters in the property. Only
		/// ConvertToFormatText on a label turns them into fonts, so putting such a text straight
		/// into Label.Text shows the tags.
		/// </summary>
		public static string Bevestigingscode { get; private set; }
		public static string Busy { get; private set; }
		public static string BusyAppointment { get; private set; }
		public static string BusyUpdate { get; private set; }
		/// <summary>
		/// A line with nothing after '=', such as CANCEL=, stores the empty string. That looks the
		/// same as a key missing from the file.
		/// </summary>
		public static string CANCEL { get; private set; }
		public static string Categorie3 { get; private set; }
		public static string Categorie4 { get; private set; }
		public static string Categorie5 { get; private set; }
		public static string Categorie6 { get; private set; }
		public static string Categorie7 { get; private set; }
		public static string Categorie8 { get; private set; }
		public static string Categorie9 { get; private set; }
		public static string CategorieAlgemeen { get; private set; }
		public static string CategorieHygiene { get; private set; }
		public static string CategorieVoeding { get; private set; }
		public static string ChangeDuration { get; private set; }
		public static string ChangePassword { get; private set; }
		public static string ChatContact { get; private set; }
		public static string ChatGeluid1 { get; private set; }
		public static string ChatGeluid2 { get; private set; }
		public static string ChatGeluid3 { get; private set; }
		public static string ChatLoading { get; private set; }
		public static string ChatMessageDisplayHelp { get; private set; }
		public static string ChatSounds { get; private set; }
		public static string ChatTitle { get; private set; }
		public static string ChatToday { get; private set; }
		public static string ClickToChangeFoto { get; private set; }
		public static string Complete { get; private set; }
		public static string Confirm { get; private set; }
		public static string ConfirmCode { get; private set; }
		public static string ConfirmCodeReceivedDlgDescription { get; private set; }
		public static string ConfirmCodeReceivedDlgTitle { get; private set; }
		public static string CONNECT { get; private set; }
		public static string ContactGeluid1 { get; private set; }
		public static string ContactGeluid2 { get; private set; }
		public static string ContactGeluid3 { get; private set; }
		public static string ContactsOf { get; private set; }
		public static string ContactSounds { get; private set; }
		public static string CouplingCode { get; private set; }
		public static string CouplingComplete { get; private set; }
		public static string CouplingHasCaretaker { get; private set; }
		public static string CouplingHasPatient { get; private set; }
		public static string CouplingIncomplete { get; private set; }
		public static string CouplingIncompletePatient { get; private set; }
		/// <summary>
		/// All texts are static, so every page reads the same values: one set per process, from
		/// whatever Load wrote last.
		/// </summary>
		public static string CouplingInvite { get; private set; }
		public static string CouplingRequiresCaretaker { get; private set; }
		public static string CouplingRequiresPatient { get; private set; }
		public static string CouplingRequiresPatient2 { get; private set; }
		public static string CreatingAccount { get; private set; }
		public static string Dagen { get; private set; }
		public static string DailylogTitle { get; private set; }
		public static string DayOfBirth { get; private set; }
		public static string DELETE { get; private set; }
		public static string DeleteAllAfterRepeatAppointmentMsg { get; private set; }
		public static string DeleteAppointmentMsg { get; private set; }
		public static string DeleteAppointmentTitle { get; private set; }
		public static string DeleteOnlyOneRepeatAppointmentMsg { get; private set; }
		public static string DeleteUserDesc { get; private set; }
		public static string DeleteUserTitle { get; private set; }
		public static string DementiaCode { get; private set; }
		public static string DementiaTasks { get; private set; }
		public static string DontAsk { get; private set; }
		public static string DoSubscribeForFeatures { get; private set; }
		public static string DoSubscriptionInValid { get; private set; }
		public static string DrieKwartUuur { get; private set; }
		public static string Edit { get; private set; }
		public static string EditCouplings { get; private set; }
		public static string EditLogDateEntry { get; private set; }
		public static string EditLogDescription { get; private set; }
		public static string EditLogTextEntry { get; private set; }
		public static string EditLogTitle { get; private set; }
		public static string EditMoment { get; private set; }
		public static string EditMomentsCancelled { get; private set; }
		public static string EditPassword { get; private set; }
		public static string Eendag { get; private set; }
		public static string EenUur { get; private set; }
		public static string EmailAddres { get; private set; }
		public static string EmailCouplingCode { get; private set; }
		public static string EmptyMomentSaveAlert { get; private set; }
		public static string EmptyMomentTitleAlert { get; private set; }
		public static string EntryCoupling { get; private set; }
		public static string EntryEmail { get; private set; }
		public static string EntryFirstname { get; private set; }
		public static string EntryLastname { get; private set; }
		public static string EntryPassword { get; private set; }
		public static string EntryPasswordVerify { get; private set; }
		public static string EntryZorgEmail { get; private set; }
		public static string EntryZorgFirstname { get; private set; }
		public static string EntryZorgLastname { get; private set; }
		public static string EntryZorgPassword { get; private set; }
		public static string EntryZorgPasswordVerify { get; private set; }
		public static string ErrorAanmeldGegevensIncompleet { get; private set; }
		public static string ErrorAnalyticsNotReady { get; private set; }
		public static string ErrorAndTryAgain { get; private set; }
		public static string ErrorBatteryLevel { get; private set; }
		/// <summary>
		/// The ERRORCODE_ names are ordinary keys. Nothing in this class relates them to the other
		/// Error names, and each is filled from its own line.
		/// </summary>
		public static string ERRORCODE_DUPLICATE { get; private set; }
		public static string ERRORCODE_IS_USER { get; private set; }
		public static string ERRORCODE_NOT_FOUND { get; private set; }
		public static string ErrorCodeIngebruikOpServer { get; private set; }
		public static string ErrorCodeOnBekendOpServer { get; private set; }
		public static string ErrorDuplicate { get; private set; }
		public static string ErrorDuplicateTitle { get; private set; }
		public static string ErrorEmailBekendOpDeServer { get; private set; }
		public static string ErrorEmailOnBekendOpServer { get; private set; }
		public static string ErrorFriendshipDuplicateUser { get; private set; }
		public static string ErrorFriendshipDuplicateUserByCode { get; private set; }
		public static string ErrorFriendshipInvalidUser { get; private set; }
		public static string ErrorFriendshipInvalidUserByCode { get; private set; }
		public static string ErrorFriendshipIsUser { get; private set; }
		public static string ErrorFriendshipIsUserByCode { get; private set; }
		public static string ErrorFriendshipUserIsMantelzorger { get; private set; }
		public static string ErrorGegevensNietCompleet { get; private set; }
		public static string ErrorInvalidConfirmcode { get; private set; }
		public static string ErrorInvalidSubscriptionCode { get; private set; }
		public static string ErrorInvalidUser { get; private set; }
		public static string ErrorLoadingGameMemory { get; private set; }
		public static string ErrorLoadingKiosk { get; private set; }
		public static string ErrorLoadingMedia { get; private set; }
		public static string ErrorMomentPhotoAlreadyExists { get; private set; }
		public static string ErrorNoMomentsInAlbum { get; private set; }
		public static string ErrorNotFound404 { get; private set; }
		public static string ErrorStopUsingAppAndTryAgain { get; private set; }
		public static string ErrorTitle { get; private set; }
		public static string ErrorVideoChat { get; private set; }
		public static string ErrorZorgontvangerEmailBekendOpDeServer { get; private set; }
		public static string EULA_OKBTN { get; private set; }
		public static string EULATitle { get; private set; }
		public static string Firstname { get; private set; }
		public static string FOTO { get; private set; }
		public static string Fotos { get; private set; }
		public static string Functies { get; private set; }
		public static string GamesAskGameType { get; private set; }
		public static string GamesAskMultiplay { get; private set; }
		public static string GamesCurrentWordRound { get; private set; }
		public static string GamesDraw { get; private set; }
		public static string GamesEnterOtherName { get; private set; }
		public static string GamesEnterYourName { get; private set; }
		public static string GamesLoadingGame { get; private set; }
		public static string GamesLoadingMemory { get; private set; }
		public static string GamesLoadingWords { get; private set; }
		public static string GamesMemory { get; private set; }
		public static string GamesMulitplay { get; private set; }
		public static string GameSounds { get; private set; }
		public static string GamesPlayCorrect { get; private set; }
		public static string GamesPlayer2 { get; private set; }
		public static string GamesPlayerTurn { get; private set; }
		public static string GamesPlayerWon { get; private set; }
		public static string GamesPlayFault { get; private set; }
		public static string GamesRetryPlay { get; private set; }
		public static string GamesRound { get; private set; }
		public static string GamesSoloGame { get; private set; }
		public static string GamesStopPlay { get; private set; }
		public static string GamesSuccesWithinRounds { get; private set; }
		public static string GamesWordSearch { get; private set; }
		public static string GamesYourName { get; private set; }
		public static string GeenPatientGekoppeld { get; private set; }
		public static string GeenRechtenVoorDezeFunctie { get; private set; }
		public static string Geluiden { get; private set; }
		public static string Gender { get; private set; }
		public static string HalfUur { get; private set; }
		public static string HasUnfriended { get; private set; }
		public static string HeaderIkZorgVoor { get; private set; }
		public static string HeaderMakingAppintment { get; private set; }
		public static string HeaderNoCouplingCareReceiver { get; private set; }
		public static string HeaderVandaagIs { get; private set; }
		public static string HeaderVandaagIsExt { get; private set; }
		public static string HELP { get; private set; }
		public static string HoofdMantelzorger { get; private set; }
		public static string IAPPurchase { get; private set; }
		public static string IAPPurchaseCancelled { get; private set; }
		public static string IAPPurchaseFailed { get; private set; }
		public static string IAPRestorePurchases { get; private set; }
		public static string InfoTitle { get; private set; }
		public static string InstellingEditBirthday { get; private set; }
		public static string InstellingEditEmail { get; private set; }
		public static string InstellingEditGender { get; private set; }
		public static string InstellingEditProvince { get; private set; }
		/// <summary>
		/// A trailing digit makes a separate key: a line for Instellingen never fills
		/// Instellingen2, and the reverse is also true.
		/// </summary>
		public static string Instellingen { get; private set; }
		public static string Instellingen2 { get; private set; }
		public static string InstellingenAskSubscription { get; private set; }
		public static string InstellingenGekoppeld { get; private set; }
		public static string InstellingenHelp { get; private set; }
		public static string InstellingenSubscription { get; private set; }
		public static string InternetDisconnected { get; private set; }
		public static string InternetRequired { get; private set; }
		public static string InternetSearch { get; private set; }
		public static string InvalidAccountData { get; private set; }
		public static string InvalidCredentials { get; private set; }
		public static string InvalidLoginUser { get; private set; }
		/// <summary>
		/// This name starts with a lowercase letter, so its file key must as well. A line starting
		/// IOSVersionNotValidText= would not match.
		/// </summary>
		public static string iOSVersionNotValidText { get; private set; }
		public static string Jaren { get; private set; }
		public static string Journaal { get; private set; }
		public static string KIOSK { get; private set; }
		public static string KioskLoading { get; private set; }
		public static string Koppelingen { get; private set; }
		public static string Lastname { get; private set; }
		public static string LeesAlgemeneVoorwaarden { get; private set; }
		public static string Loading { get; private set; }
		public static string Logboek { get; private set; }
		public static string LogbookOf { get; private set; }
		public static string LogCategory { get; private set; }
		public static string LogDisclaimer { get; private set; }
		public static string LoginAsUserBtn { get; private set; }
		public static string LoginAsUserDesc { get; private set; }
		public static string LoginAsUserTitle { get; private set; }
		public static string Maanden { get; private set; }
		public static string Man { get; private set; }
		public static string Mantelzorger { get; private set; }
		public static string Mantelzorgers { get; private set; }
		public static string MediaLoading { get; private set; }
		public static string MijnDag { get; private set; }
		public static string MIJNDAGMENU_AGENDA { get; private set; }
		public static string MijnKoppeling { get; private set; }
		public static string MijnPatient { get; private set; }
		public static string MijnProfiel { get; private set; }
		public static string MijnWeek { get; private set; }
		public static string Mijnzorgcirkel { get; private set; }
		public static string MijnZorgcirkels { get; private set; }
		public static string Minuten { get; private set; }
		public static string Moment { get; private set; }
		public static string MomentAddPhotoHelp { get; private set; }
		public static string MomentAlbumHelp { get; private set; }
		public static string MomentConfirmDelete { get; private set; }
		public static string MomentCreate { get; private set; }
		public static string MomentDate { get; private set; }
		public static string MomentDisclaimer { get; private set; }
		public static string MomentEdit { get; private set; }
		public static string Momenten { get; private set; }
		public static string MomentQuote { get; private set; }
		public static string MomentSelectAPhoto { get; private set; }
		public static string MomentSetUniqueTitle { get; private set; }
		public static string MomentsOf { get; private set; }
		public static string MomentsUpdated { get; private set; }
		public static string MomentUniqueTitle { get; private set; }
		public static string MomentWelcomeCareReceiver { get; private set; }
		public static string MomentWelcomeCareTaker { get; private set; }
		public static string MomentXVanY { get; private set; }
		public static string Morgen { get; private set; }
		public static string MyAppointments { get; private set; }
		public static string NEXT { get; private set; }
		public static string NightSetting { get; private set; }
		public static string NoInternetConnection { get; private set; }
		public static string NoNextAppointment { get; private set; }
		public static string NotParticipating { get; private set; }
		public static string NotYetUser { get; private set; }
		public static string OK { get; private set; }
		public static string OverigProfiel { get; private set; }
		public static string Participating { get; private set; }
		public static string Password { get; private set; }
		public static string PasswordChangedDlgDescription { get; private set; }
		public static string PasswordChangedDlgTitle { get; private set; }
		public static string PasswordEditDesc { get; private set; }
		public static string PasswordForgot { get; private set; }
		public static string PasswordMin { get; private set; }
		public static string PasswordVerify { get; private set; }
		public static string Patient { get; private set; }
		public static string PatientFuncties { get; private set; }
		public static string PatientInstellingen { get; private set; }
		public static string PatientInstellingen2 { get; private set; }
		public static string PhotoConfirmDelete { get; private set; }
		public static string PhotoEdit { get; private set; }
		public static string PleaseRegister { get; private set; }
		public static string PleaseRegisterMobile { get; private set; }
		public static string PleaseRegisterTitle { get; private set; }
		public static string Polygoon { get; private set; }
		public static string PREVIOUS { get; private set; }
		public static string ProefZorgDisclaimer { get; private set; }
		public static string ProefZorgontvangerName { get; private set; }
		public static string Profiel { get; private set; }
		public static string ProfielPhotoChange { get; private set; }
		public static string ProfilePhoto { get; private set; }
		public static string Rechten { get; private set; }
		public static string ReconnectMZQuestion { get; private set; }
		public static string ReconnectPAQuestion { get; private set; }
		public static string Refresh { get; private set; }
		public static string RegCouplingRequiresPatient { get; private set; }
		public static string REGISTER_EMAIL { get; private set; }
		public static string RegisterAsCarereceiver { get; private set; }
		public static string RegisterAsCaretaker { get; private set; }
		public static string RegisterCarereceiver { get; private set; }
		public static string RegisterExplanation { get; private set; }
		public static string RegisterHere { get; private set; }
		public static string RegisterPatientDesc { get; private set; }
		public static string RegisterPatientSuccess { get; private set; }
		public static string Registreren { get; private set; }
		public static string RegistrerenHelp { get; private set; }
		public static string RepeatChar { get; private set; }
		public static string RequestConfirmCodeDlgDescription { get; private set; }
		public static string RequestConfirmCodeDlgTitle { get; private set; }
		public static string RequestPasswordCodeDlgTitle { get; private set; }
		public static string RequestPasswordDlgDescription { get; private set; }
		public static string RetrievingContacts { get; private set; }
		/// <summary>
		/// These two names differ in the case of their middle part, and each file key must copy
		/// that case exactly.
		/// </summary>
		public static string Ruim_Een_Jaar { get; private set; }
		public static string Ruim_een_maand { get; private set; }
		public static string Save { get; private set; }
		public static string Saving { get; private set; }
		public static string SavingPhotos { get; private set; }
		public static string ScreenRequiresPatientMsg { get; private set; }
		public static string ScreenRequiresPatientTitle { get; private set; }
		public static string Screensaver { get; private set; }
		public static string ScreensaverEmptyMoments { get; private set; }
		public static string ScreensaverItemsTitle { get; private set; }
		public static string ScreensaverLoadingMoments { get; private set; }
		public static string ScreensaverNa_1_uur { get; private set; }
		public static string ScreensaverNa_30_min { get; private set; }
		public static string ScreensaverNa_5_min { get; private set; }
		public static string ScreenSaverNextAppointmentCountdown { get; private set; }
		public static string ScreensaverNooit { get; private set; }
		public static string SelectDefaultPhoto { get; private set; }
		public static string SelectPhotoFromCamera { get; private set; }
		public static string SelectPhotoFromLibrary { get; private set; }
		public static string SelectPhotoFromMoments { get; private set; }
		public static string SelectPhotosToAdd { get; private set; }
		public static string SendCouplingRequest { get; private set; }
		public static string ServerError { get; private set; }
		public static string SetTaskFiler { get; private set; }
		public static string SettingFrom { get; private set; }
		public static string SettingsSavedMsg { get; private set; }
		public static string SettingTo { get; private set; }
		public static string SigningIn { get; private set; }
		public static string SignOffDementiaTasks { get; private set; }
		public static string SignOffOneTasks { get; private set; }
		public static string SignOut { get; private set; }
		public static string SpeakIncommingMessage { get; private set; }
		public static string SpeakInternetDisconnected { get; private set; }
		public static string Spelen { get; private set; }
		public static string SUBSCRIPTION { get; private set; }
		public static string SUBSCRIPTION_SUCCESS { get; private set; }
		public static string SubscriptionCode { get; private set; }
		public static string SubscriptionCodeSend { get; private set; }
		public static string SubscriptionExplanation { get; private set; }
		public static string SubscriptionValid { get; private set; }
		public static string SUCCESS_TITLE { get; private set; }
		public static string SwitchAppointments { get; private set; }
		public static string SwitchMoments { get; private set; }
		public static string SwitchSpeech { get; private set; }
		public static string Synchronize { get; private set; }
		public static string TaskMissed { get; private set; }
		public static string ToScreensaver { get; private set; }
		/// <summary>
		/// Load writes properties one at a time while it reads the file. Code that reads texts
		/// during a Load can therefore see some from the old language and some from the new one.
		/// </summary>
		public static string TRepeatType_Alleen_deze_datum { get; private set; }
		public static string TRepeatType_Dagelijks_herhalen { get; private set; }
		public static string TRepeatType_Jaarlijks_herhalen { get; private set; }
		public static string TRepeatType_Maandelijks_herhalen { get; private set; }
		public static string TRepeatType_Twee_wekelijks_herhalen { get; private set; }
		public static string TRepeatType_Wekelijks_herhalen { get; private set; }
		public static string UitlegAanmelden { get; private set; }
		public static string UitlegChat { get; private set; }
		public static string UitlegGames { get; private set; }
		public static string UitlegKoppelen { get; private set; }
		public static string UitlegLogbook { get; private set; }
		public static string UitlegMijnDag { get; private set; }
		public static string UitlegMijnWeek { get; private set; }
		public static string UitlegOnderzoek { get; private set; }
		public static string UitlegWachtwoord { get; private set; }
		public static string Update { get; private set; }
		public static string Uren { get; private set; }
		public static string UserContacts { get; private set; }
		public static string UserUpdated { get; private set; }
		public static string Uw { get; private set; }
		public static string VersionErrorTitle { get; private set; }
		public static string VideoCallAlreadyAnswered { get; private set; }
		public static string VideoCallAlreadyRejected { get; private set; }
		public static string Videobellen { get; private set; }
		public static string VideochatCallFailedRetry { get; private set; }
		public static string VideochatCalling { get; private set; }
		public static string VideochatMissedCall { get; private set; }
		public static string VideochatNoUserFound { get; private set; }
		public static string VideochatReceiving { get; private set; }
		public static string VideochatSessionEnd { get; private set; }
		public static string VideochatSessionPaused { get; private set; }
		public static string VideochatTryReachingYou { get; private set; }
		public static string VideochatWith { get; private set; }
		public static string Voorwaarden { get; private set; }
		public static string VoorwaardenDesc { get; private set; }
		public static string Vrouw { get; private set; }
		public static string WachtwoordWijzigen { get; private set; }
		public static string WarningCouplingCaretakerNeeded { get; private set; }
		public static string WarningCouplingCaretakerNeededContacts { get; private set; }
		public static string WarningCouplingPatientNeeded { get; private set; }
		public static string Week { get; private set; }
		public static string Weken { get; private set; }
		public static string WelcomeDesc { get; private set; }
		public static string WelcomeJoin { get; private set; }
		public static string WelcomeNew { get; private set; }
		public static string WelcomeSubtitle { get; private set; }
		public static string WMAskToSkipResearch { get; private set; }
		public static string WMBack { get; private set; }
		public static string WMCancel { get; private set; }
		public static string WMCancelConfirm { get; private set; }
		public static string WMCompleted { get; private set; }
		public static string WMCompletedMsg { get; private set; }
		public static string WMConfirmDeleteAll { get; private set; }
		public static string WMDeleteAll { get; private set; }
		public static string WMDummy { get; private set; }
		public static string WMExcluded { get; private set; }
		public static string WMExit { get; private set; }
		public static string WMExpiredMsg { get; private set; }
		public static string WMFailed { get; private set; }
		public static string WMHeaderTitle { get; private set; }
		public static string WMInWait { get; private set; }
		public static string WMMissed { get; private set; }
		public static string WMNew { get; private set; }
		public static string WMNewMsg { get; private set; }
		public static string WMNoInvitesMsg { get; private set; }
		public static string WMNoNewInvites { get; private set; }
		public static string WMRequestInvites { get; private set; }
		public static string WMSentCompleted { get; private set; }
		public static string WMSubmit { get; private set; }
		public static string WMTimeRemain { get; private set; }
		public static string WMTimeRemainShort { get; private set; }
		public static string WMTitle { get; private set; }
		public static string WMVerlopen { get; private set; }
		/// <summary>
		/// A property added here or anywhere in the class is covered by the static constructor's
		/// reset and by Load without any registration. It only needs a line with its exact name in
		/// each language file.
		/// </summary>
		public static string ZorgDelete { get; private set; }
		public static string ZorgEmailAddres { get; private set; }
		public static string ZorgFirstname { get; private set; }
		public static string ZorgInviteConfirm { get; private set; }
		public static string ZorgInviteDesc { get; private set; }
		public static string ZorgInviteField { get; private set; }
		public static string ZorgInviteHeader { get; private set; }
		public static string ZorgInviteTipDesc { get; private set; }
		public static string ZorgInviteTipTitle { get; private set; }
		public static string ZorgInviteTitle { get; private set; }
		public static string ZorgLastname { get; private set; }
		public static string ZorgPassword { get; private set; }
		public static string ZorgPasswordVerify { get; private set; }
		public static string ZorgRegisterConfirm { get; private set; }
		public static string ZorgRegisterDesc { get; private set; }
		public static string ZorgRegisterHeader { get; private set; }
		public static string ZorgRegisterTitle1 { get; private set; }
		public static string ZorgRegisterTitle2 { get; private set; }
	}
}

namespace Dementia.Resources
{
}
