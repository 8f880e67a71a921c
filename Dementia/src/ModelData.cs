/*
 * Holds the app's shared state and lookup helpers: one ModelData instance, reached through mThis,
 * carries the application and user models, while static members hold profile images, culture,
 * contacts, chats and HTML page templates. Agenda queries read AgendaService.Instance.AgendaList
 * and expand repeating items into the appointments that fall on a given day; the week and
 * look-ahead queries build on that per-day expansion, and the alarm query scans the same list
 * directly. Contacts and chats live in static lists; their add methods, and for chats the remove
 * and read methods, raise static events with the item as sender. Culture, brightness and sleep go
 * through the ILocalize dependency service and fall back quietly when no implementation is
 * registered. The remaining methods map agenda, alarm, repeat, screensaver, day-part and
 * log-category enums to display strings, colours and image files.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Android.Content;
using Newtonsoft.Json;
using System.Net.Http; 
using Xamarin.Forms;
using Microsoft.WindowsAzure.MobileServices;
using ExifLib;

using Xamarin;
using XLabs.Forms.Controls;
using XLabs;
using XLabs.Ioc;
using XLabs.Platform.Device;
using XLabs.Serialization;
using System.Linq.Expressions;
using System.Reactive.Linq;
using System.Reactive.Disposables;
using Refractored.Xam.Settings.Abstractions;
using Refractored.Xam.Settings;

namespace Dementia
{
    /// <summary>
    /// Mixes instance state (mApplication, mUser, mRegisterUser) with static state. The instance
    /// members are reached through the lazily created mThis, but the public constructor still lets
    /// other instances exist. Static members are shared regardless of which instance is used.
    /// </summary>
    public class ModelData
    {
        /// <summary>
        /// Cache behind ProfileImg. Null means not yet loaded, so assigning null through the setter
        /// makes the next get load the "Profiel" file image again.
        /// </summary>
        private static Xamarin.Forms.ImageSource mProfileImg = null;         
        private static String mPatientNaam = String.Empty;
        /// <summary>
        /// Separate cache behind PatienProfileImg, with the same null-means-reload rule as
        /// mProfileImg. It is not shared with ProfileImg, so changing one image leaves the other as
        /// it is.
        /// </summary>
        private static Xamarin.Forms.ImageSource mPatientProfileImg = null;
        /// <summary>
        /// Loads the "Profiel" file image on the first get and returns the cached object after
        /// that.
        /// </summary>
        public static Xamarin.Forms.ImageSource ProfileImg
        {
            get
            {
                if (mProfileImg == null)
                    mProfileImg = RxImageSource.FromFile("Profiel");
                return mProfileImg;
            }
            set
            {
                mProfileImg = value;
            }
        }

        /// <summary>
        /// Same lazy load as ProfileImg, but on its own field. ProfileImageSource returns this
        /// image whenever it gets no address.
        /// </summary>
        public static Xamarin.Forms.ImageSource PatienProfileImg
        {
            get
            {
                if (mPatientProfileImg == null)
                    mPatientProfileImg = RxImageSource.FromFile("Profiel");
                return mPatientProfileImg;
            }
            set
            {
                mPatientProfileImg = value;
            }
        } 

        /// <summary>
        /// A profile image by its address; without one, PatienProfileImg.
        /// </summary>
        public static Xamarin.Forms.ImageSource ProfileImageSource(string pImageName)
        {
            // Null or empty names fall back to the patient image. Any other string goes through
            // the Uri constructor, which throws UriFormatException for text that is not an
            // absolute URI, such as a bare file name. Each call with an address builds a new image
            // source and does not cache it.
            return string.IsNullOrEmpty(pImageName) ? PatienProfileImg : RxImageSource.FromUri(new Uri(pImageName));
        }

        /// <summary>
        /// The address put in place of ##CONTENT## in _ProfileHTMLStr: an absolute URI as such,
        /// anything else as it is.
        /// </summary>
        public static string GetProfileUrl(string pUrlStr)
        {
            Uri lUri;
            if (Uri.TryCreate(pUrlStr, UriKind.Absolute, out lUri))
            {
                return lUri.AbsoluteUri;
            }

            // Relative paths and other text are passed through untouched, and null becomes an
            // empty string, so callers always get a non-null string.
            return pUrlStr ?? string.Empty;
        }

        /// <summary>
        /// Plain static store for the patient's name with no checks; null can be assigned and is
        /// returned as is.
        /// </summary>
        public static string PatientNaam
        {
            get 
            {
                return mPatientNaam;
            }
            set 
            {
                mPatientNaam = value;
            }
        }

        /// <summary>
        /// Created at construction; Load recreates it if it was set to null before loading.
        /// </summary>
        public ModelApplication mApplication = new ModelApplication();
        public ModelUser mUser = new ModelUser(false);    
        /// <summary>
        /// The registration user model, built with true where mUser uses false. Unlike the other
        /// two models, Load does not recreate it, so it must not be null when Load runs.
        /// </summary>
        public ModelUser mRegisterUser = new ModelUser(true);

        protected bool mLoginKiiCompleted = false;
        public bool mIsKiiInitialized;
        public static String _DeviceToken = String.Empty;
        public static String _LastEnteredEmail = String.Empty;

        public static String _LastLoginName = String.Empty;
        public static String _LastLoginWW = String.Empty;
        /// <summary>
        /// The initial value equals what the UniqueInstanceId setter stores for null or empty
        /// input.
        /// </summary>
        public static String _UniqueInstanceId = "-UII-";

        /// <summary>
        /// Filled lazily by Culture. It stays null on Windows Phone and while no ILocalize
        /// implementation is registered.
        /// </summary>
        public static System.Globalization.CultureInfo mCulture = null;

        public static System.DateTime mLastLoginRefresh;
        /// <summary>
        /// Key of the id of the user whose agenda is loaded.
        /// </summary>
        public const string LoginUserKey = "LoginUserKey";
        /// <summary>
        /// Counts the instances split off a series in this run.
        /// </summary>
        public static int CreatePrevRepeatInstance = 0;
        // Event handlers:
        public delegate void RequestEventHandler(TError pError, String pException);
        // Events:
        protected RequestEventHandler mInitializeCallback = null;
        protected RequestEventHandler mVerifyUserCallback = null;
        protected RequestEventHandler mRegisterUserCallback = null;

        /// <summary>
        /// Eten_en_drinken maps to the MAALTIJD colour. Anders and any value not listed fall
        /// through to the ANDERS colour.
        /// </summary>
        public static Xamarin.Forms.Color ConvertToDefaultColor(TAgendaType pType)
        {
            switch (pType)
            {
                case TAgendaType.Dokter:
                    return RxColors.AGENDATYPE_DOKTER;
                case TAgendaType.Ziekenhuis:
                    return RxColors.AGENDATYPE_ZIEKENHUIS;
                case TAgendaType.Medicijnen:
                    return RxColors.AGENDATYPE_MEDICIJNEN;
                case TAgendaType.Verjaardag:
                    return RxColors.AGENDATYPE_VERJAARDAG;
                case TAgendaType.Eten_en_drinken:
                    return RxColors.AGENDATYPE_MAALTIJD;
                case TAgendaType.Vuilnis:
                    return RxColors.AGENDATYPE_VUILNIS;
                case TAgendaType.Activiteit:
                    return RxColors.AGENDATYPE_ACTIVITEIT;
                default:
                    return RxColors.AGENDATYPE_ANDERS;
            }
        }

        /// <summary>
        /// Read-only access to the private mMobileServiceClient field. No member of ModelData
        /// assigns that field, so callers should expect null.
        /// </summary>
        public MobileServiceClient ServiceClient
        {
            get
            {
                return mMobileServiceClient;
            }
        }

        /// <summary>
        /// Asks the platform for its culture on first use and caches the answer. A null answer or a
        /// missing service leaves mCulture null, so the next get asks again.
        /// </summary>
        public static CultureInfo Culture
        {
            get{
				// Windows Phone is never queried, so there this property returns null unless the
				// public mCulture field is assigned directly.
				if (mCulture == null && Device.OS != TargetPlatform.WinPhone)
				{
					ILocalize localize = DependencyService.Get<ILocalize>();
					if (localize != null)
					{
						mCulture = localize.GetCurrentCultureInfo();
					}
				}

                return mCulture;
            }
        }

		/// <summary>
		/// The getter reports ILocalize.GetBrightness, or 1.0 when no service is registered.
		/// </summary>
		public static double ScreenBrightness
		{
			get
			{
				ILocalize localize = DependencyService.Get<ILocalize>();
				if (localize != null)
				{
					return localize.GetBrightness();
				}
				return 1.0;
			}

			// The setter first restores the platform brightness, then applies the value only when
			// it is above zero. So 0 or a negative value just returns to the restored level, while
			// 0.5 restores and then sets 0.5. Without a service the assignment does nothing.
			set {
				ILocalize localize = DependencyService.Get<ILocalize>();
				if (localize != null)
				{
					localize.RestoreBrightness();
					if (value > 0)
						localize.SetBrightness(value);
				}
			}
		}

        /// <summary>
        /// The stored id is never the raw value assigned. A non-empty value gets the current short
        /// time and tick count appended, so two assignments of the same value yield different ids.
        /// </summary>
        public static String UniqueInstanceId
        {
            get { return _UniqueInstanceId; }
            set
            {
                // For null or empty input the concatenation yields just "-UII-". Otherwise "abc"
                // becomes "abc" followed by the short time in the current culture's format and
                // then the tick digits.
                _UniqueInstanceId = String.IsNullOrEmpty(value) ? "-UII-" + value : value + System.DateTime.Now.ToShortTimeString() + System.DateTime.Now.Ticks.ToString();
            }
        }

        /// <summary>
        /// Compares case-insensitively against the stored, suffixed id, so passing the value that
        /// was given to the setter does not match. A null pId returns false.
        /// </summary>
        public static bool IsUniqueInstanceId(string pId) {
            return (String.Compare(UniqueInstanceId, pId, true) == 0);
        }

        /// <summary>
        /// Forwards the flag to the platform service, and pBool defaults to true. With no ILocalize
        /// registered the call has no effect.
        /// </summary>
        public static void EnableSleep(bool pBool = true)
        {
			ILocalize localize = DependencyService.Get<ILocalize>();
			if (localize != null)
			{
				localize.EnableSleep(pBool);
			}
        }

        private static ModelData mInstance = null;
        /// <summary>
        /// Creates the shared instance on first access and returns that same object after that.
        /// Instances made with new are separate and are not returned here.
        /// </summary>
        public static ModelData mThis
        {
            get
            {
                if (mInstance == null)
                {
                    mInstance = new ModelData();
                }
                return mInstance;
            }
        }

        public ModelData()
        {
        }

        /// <summary>
        /// Loads the application model first and then the user models. The application and user
        /// fields are recreated when null, so their Load calls cannot hit a null reference, but
        /// mRegisterUser gets no such check.
        /// </summary>
        public void Load()
        {
            if (mApplication == null) {
                mApplication = new ModelApplication();
            }
            mApplication.Load();

            if (mUser == null) {
                mUser = new ModelUser(false);
            }
            mUser.Load();

            mRegisterUser.Load();
        }

        public bool IsRegisteredUserCurrentUser()
        {
            return false;
        }

        public bool IsLoggedIn()
        { 
            return false;
        }

        public void VerifyUser(string pName, string pPassword, RequestEventHandler pCallback)
        {

        }

        public void RegisterUser(RequestEventHandler pCallback)
        {

        }

        public void LoadPrefString(ref string pValue, String pKey)
        {
        }

        public void SavePrefString(String pValue, String pKey)
        { 

        }

        public void LoadPrefInt(ref int pValue, String pKey)
        {
        }

        public void SavePrefInt(int pValue, String pKey)
        {

        }

        public void LoadPrefBool(ref bool pValue, String pKey)
        {

        }

        public void SavePrefInt(bool pValue, String pKey)
        {
        }

        public void LoadPrefFloat(ref float pValue, String pKey)
        {
        }

        public void SavePrefFloat(float pValue, String pKey)
        {
            
        }

        public void LoadPrefDouble(ref double pValue, String pKey)
        { 
        }

        public void SavePrefDouble(double pValue, String pKey)
        { 
            
        }

        private Microsoft.WindowsAzure.MobileServices.MobileServiceClient mMobileServiceClient;

        /// <summary>
        /// mUser.IsValid() runs first, and because &amp;&amp; short-circuits,
        /// mApplication.mAutoLogin is read only for a valid user. Both must hold for auto-login.
        /// </summary>
        public bool IsAutoLogin()
        {
            return (mUser.IsValid() && mApplication.mAutoLogin);
        }

        #region Agenda

        /// <summary>
        /// Builds the list of appointments that fall on pDate's calendar day. Single-date items are
        /// wrapped directly, while repeating items are wrapped from item.Clone with the day they
        /// occur on. A null AgendaList gives an empty list, and RepeatType values that match no
        /// case are left out. The result is ordered by StartDate.
        /// </summary>
        public static List<ModelAppointment> GetAppointments(DateTime pDate) {
            List<ModelAppointment> list = new List<ModelAppointment>();

            // The comparisons below use midnight values, so the time of pDate matters only where
            // pDate itself is compared.
            DateTime currentDate = ClearTimeDate(pDate);
            if (AgendaService.Instance.AgendaList != null)
            {
                foreach(Appointment item in AgendaService.Instance.AgendaList)
                {
                    // An item is skipped once the day lies after its expiry day.
                    if (currentDate > ClearTimeDate(item.ExpireDate)) {
                        continue;
                    }
                    switch ((TRepeatType)item.RepeatType)
                    {
                        case TRepeatType.Alleen_deze_datum:
                            // Shown only when the start day equals the requested day; the time
                            // part of TimeStart is ignored.
                            if (currentDate == ClearTimeDate(item.TimeStart))
                            {
                                list.Add(new ModelAppointment(item));
                            }
                            break;

                        case TRepeatType.Dagelijks_herhalen:
                            DateTime itemDate = ClearTimeDate(item.TimeStart);
                            // Comparing a midnight itemDate with pDate gives the same answer as
                            // comparing it with currentDate. So a daily item shows on every day
                            // from its start day onward, until the expiry check above drops it.
                            if (itemDate <= pDate)
                            { // Repeat everyday (always visible)
                                list.Add(new ModelAppointment(item.Clone(currentDate)));
                            }
                            break;
                        case TRepeatType.Wekelijks_herhalen:
                            // Both operands are midnights, so the difference is a whole number of
                            // days. A start 14 days back gives 14 % 7 == 0 and shows, 10 days back
                            // does not, and a negative difference means the series has not started
                            // yet.
                            double diffInDays = (currentDate - ClearTimeDate(item.TimeStart)).TotalDays;
                            if (diffInDays >= 0 && ((diffInDays % 7) == 0))
                            {
                                list.Add(new ModelAppointment(item.Clone(currentDate)));
                            }
                            break;
                        case TRepeatType.Twee_wekelijks_herhalen:
                            diffInDays = (currentDate - ClearTimeDate(item.TimeStart)).TotalDays;
                            // The same test with a 14-day period: days 14 or 28 after the start
                            // show, days 7 or 21 do not.
                            if (diffInDays >= 0 && ((diffInDays % 14) == 0))
                            {
                                list.Add(new ModelAppointment(item.Clone(currentDate)));
                            }
                            break;
                        case TRepeatType.Maandelijks_herhalen:
                            itemDate = ClearTimeDate(item.TimeStart);
                            // Steps one month at a time from the start day until reaching pDate.
                            // If pDate carries a time, the matching day is found inside the loop
                            // and itemDate moves past it. If pDate is exactly midnight, the loop
                            // stops on that day and the check after the loop adds it, so the day
                            // is added at most once. AddMonths clamps to a shorter month's last
                            // day and later steps start from that clamped day, so a start on day
                            // 31 drops to 30, 29 or 28 at the first shorter month and stays there.
                            while (itemDate < pDate)
                            {
                                if (currentDate == itemDate)
                                {
                                    list.Add(new ModelAppointment(item.Clone(itemDate)));
                                }
                                itemDate = itemDate.AddMonths(1);
                            }
                            if (itemDate == currentDate)
                            {
                                list.Add(new ModelAppointment(item.Clone(currentDate)));
                            }
                            break;
                        case TRepeatType.Jaarlijks_herhalen:
                            // Yearly items use the same walk with AddYears. A start on 29 February
                            // becomes 28 February in the next non-leap year and stays on the 28th
                            // after that.
                            itemDate = ClearTimeDate(item.TimeStart);
                            while (itemDate < pDate)
                            {
                                if (currentDate == itemDate)
                                {
                                    list.Add(new ModelAppointment(item.Clone(itemDate)));
                                }
                                itemDate = itemDate.AddYears(1);
                            }
                            if (itemDate == currentDate)
                            {
                                list.Add(new ModelAppointment(item.Clone(currentDate)));
                            }
                            break;
                    }
                }
            }

            // List.Sort is not stable, so appointments with equal StartDate may come back in any
            // order.
            list.Sort((ModelAppointment t1, ModelAppointment t2) => { return t1.StartDate.CompareTo(t2.StartDate); });

            return list;
        }

        /// <summary>
        /// Collects up to pTotal appointments from pDate's day and the day after. It keeps those
        /// whose EndDate is later than midnight of pDate's day, not later than pDate itself. With
        /// pTotal 3, two hits on the first day and four on the next give both from the first day
        /// plus the earliest-starting one of the next. A pTotal of zero or less returns an empty
        /// list.
        /// </summary>
        public static List<ModelAppointment> GetAppointmentsForAlarm(DateTime pDate, int pTotal)
        {
            List<ModelAppointment> list = new List<ModelAppointment>();

            DateTime currentDate = ClearTimeDate(pDate);

            DateTime startDate = currentDate;
            // The outer condition stops further days once the list is full. The inner break only
            // leaves the current day's loop.
            for (int i = 0; list.Count < pTotal && i < 2; i++)
            {
                List<ModelAppointment> apps = GetAppointments(currentDate);
                foreach (ModelAppointment a in apps)
                {
                    if (startDate < a.EndDate) { 
                        list.Add(a);
                    }
                    if (list.Count >= pTotal) {
                        break;
                    }
                }
                currentDate = currentDate.AddDays(1);
            }

            list.Sort((ModelAppointment t1, ModelAppointment t2) => { return t1.StartDate.CompareTo(t2.StartDate); });

            return list;
        }

        /// <summary>
        /// Returns seven entries keyed by DayOfWeek, one for each day from the Monday of pDate's
        /// week through the following Sunday. Each entry is filled by GetAppointments.
        /// </summary>
        public static Dictionary<DayOfWeek, List<ModelAppointment>> GetWeekAppointments(DateTime pDate)
        {
            Dictionary<DayOfWeek, List<ModelAppointment>> list = new Dictionary<DayOfWeek, List<ModelAppointment>>();

            DateTime startDate = GetStartOfWeekDate(ClearTimeDate(pDate));
            for (int i = 0; i < 7; i++)
            {
                list[startDate.DayOfWeek] = GetAppointments(startDate);
                startDate = startDate.AddDays(1);
            }

            return list;
        }

        /// <summary>
        /// Scans the raw agenda items without expanding repeats. An item is kept when any of its
        /// three pre-alarm moments is still after pDate; each moment is TimeStart minus
        /// PreAlarmTime, PreAlarmTime2 or PreAlarmTime3 minutes. For a 10:00 start with
        /// PreAlarmTime 15 and pDate 9:50, the first moment 9:45 has passed, but a PreAlarmTime2 of
        /// 0 gives 10:00 and keeps the item.
        /// </summary>
        public static List<ModelAppointment> GetAlarmAppointments(DateTime pDate, int pTotal)
        {
            List<ModelAppointment> retList = new List<ModelAppointment>();
        
            DateTime currentDate = ClearTimeDate(pDate);
            if (AgendaService.Instance.AgendaList != null)
            {
                foreach (Appointment item in AgendaService.Instance.AgendaList)
                {
                    if(item.TimeStart.AddMinutes(-item.PreAlarmTime) > pDate || item.TimeStart.AddMinutes(-item.PreAlarmTime2) > pDate || item.TimeStart.AddMinutes(-item.PreAlarmTime3) > pDate){
                        retList.Add(new ModelAppointment(item));
                    }
                }
            }

            retList.Sort((ModelAppointment t1, ModelAppointment t2) => { return t1.StartDate.CompareTo(t2.StartDate); });

            return retList;
        }

        /// <summary>
        /// Keeps only the year, month and day. The result has DateTimeKind.Unspecified whatever the
        /// input's Kind, and DateTime equality compares ticks only, so the day comparisons above
        /// work across kinds.
        /// </summary>
        public static DateTime ClearTimeDate(DateTime pDate)
        {
            return new DateTime(pDate.Year, pDate.Month, pDate.Day, 0, 0, 0);
        }

        /// <summary>
        /// Extra months that FirstAppDate reaches back beyond its base of one month; a value of 2
        /// gives a start three months before today's midnight.
        /// </summary>
        public static int StartDateExtendMonths = 0;
        public static DateTime FirstAppDate
        {
            get
            {
                return ClearTimeDate(System.DateTime.Now).AddMonths(-1 - StartDateExtendMonths);
            }
        }

        /// <summary>
        /// Extra months that LastAppDate reaches forward beyond its base of two; a value of 1 gives
        /// an end three months after today's midnight.
        /// </summary>
        public static int EndDateExtendMonths = 0;
        public static DateTime LastAppDate
        {
            get
            {
                return ClearTimeDate(System.DateTime.Now).AddMonths(2 + EndDateExtendMonths);
            }
        }

        /// <summary>
        /// Weeks start on Monday: a Sunday goes back six days, a Wednesday two, and a Monday falls
        /// through to the final return. Every branch returns a midnight value.
        /// </summary>
        public static DateTime GetStartOfWeekDate(DateTime pDate)
        {
            switch (pDate.DayOfWeek)
            {

                case DayOfWeek.Monday:
                    break;

                case DayOfWeek.Tuesday:
                    return ClearTimeDate(pDate).AddDays(-1);

                case DayOfWeek.Wednesday:
                    return ClearTimeDate(pDate).AddDays(-2);

                case DayOfWeek.Thursday:
                    return ClearTimeDate(pDate).AddDays(-3);

                case DayOfWeek.Friday:
                    return ClearTimeDate(pDate).AddDays(-4);

                case DayOfWeek.Saturday:
                    return ClearTimeDate(pDate).AddDays(-5);

                case DayOfWeek.Sunday:
                    return ClearTimeDate(pDate).AddDays(-6);
            }

            return ClearTimeDate(pDate);
        }
        #endregion

        #region Contact

        public static event EventHandler ContactRemoved;
        /// <summary>
        /// Raised by AddContact, with the added User as sender.
        /// </summary>
        public static event EventHandler ContactAdded;
        private static User mUserContact = null;
        /// <summary>
        /// Static contact store shared by all callers. GetContacts hands out new lists built from
        /// it, while SortContactsByOnline swaps in the list FriendService returns.
        /// </summary>
        private static List<User> mContacts = new List<User>();

        /// <summary>
        /// The signed-in AccountService user takes precedence on every call. Without one, a User
        /// with fixed names for the PATIENT or MANTELZORGER application type is built once and
        /// cached. Any other type leaves the cache null and returns null. Once built, the cached
        /// user no longer follows changes to ApplicationType.
        /// </summary>
        public static User GetUserContact()
        {
            if (AccountService.Instance.User != null) {
                return AccountService.Instance.User;
            }
            if (mUserContact == null) { 
                switch (ModelSettings.ApplicationType)
                {
                    case TApplicationType.PATIENT:
                        mUserContact = new User()
                        {
                            Firstname = "Els",
                            Name = "de Boer"
                        };
                        break;
                    case TApplicationType.MANTELZORGER:
                        mUserContact = new User()
                        {
                            Firstname = "Kees",
                            Name = "Mulder"
                        };
                        break;
                }
            }
            return mUserContact;
        }

        /// <summary>
        /// Returns a new list holding the stored contacts, so callers can add to it, remove from it
        /// or sort it without changing mContacts.
        /// </summary>
        public static List<User> GetContacts()
        {
            List<User> returnList = new List<User>();
            foreach (User item in mContacts)
            {
                returnList.Add(item);
            }
            return returnList;
        }

        /// <summary>
        /// An id equal to the local user's own unique id returns the AccountService user, even if
        /// that is null. Otherwise each contact's Id is converted with GetUniqueUserID and compared
        /// exactly and case-sensitively. Null is returned when none match.
        /// </summary>
        public static User GetContactByChatId(String pID)
        {
            if (pID == RxNotificationHub.GetUniqueUserID()) {
                return AccountService.Instance.User;
            }
            foreach (User item in mContacts)
            {
                if (RxNotificationHub.GetUniqueUserID(item.Id) == pID) {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// Null items and items already present by Equals are ignored. Only a real addition raises
        /// ContactAdded, with the new User as sender.
        /// </summary>
        public static void AddContact(User pItem)
        {
            if (pItem != null)
            {
                if (!mContacts.Contains(pItem))
                {
                    mContacts.Add(pItem);

                    if (ContactAdded != null)
                        ContactAdded(pItem, new EventArgs());
                }
            }
        }

        /// <summary>
        /// Empties the store without raising ContactRemoved.
        /// </summary>
        public static void ClearContacts()
        {
            if (mContacts != null) {
                mContacts.Clear();
            }
        }

        /// <summary>
        /// FriendService receives the current list plus its first contact, or null when the list is
        /// empty. Its returned list replaces mContacts, and lists handed out earlier by GetContacts
        /// keep their old order.
        /// </summary>
        public static void SortContactsByOnline()
        {
            if (mContacts != null)
            {
                mContacts = FriendService.Instance.SortFriendsListByOnline(mContacts, mContacts.Count > 0 ? mContacts[0] : null);
            }
        }

        #endregion

        #region ModelChat

        public static event EventHandler ChatRemoved;
        public static event EventHandler ChatAdded;
        public static event EventHandler ChatChanged;
        /// <summary>
        /// Every stored chat. AddChat deduplicates by message and date, while RemoveChat and
        /// ReadChat look items up by Equals.
        /// </summary>
        private static List<ModelChat> mChats = new List<ModelChat>();    
        /// <summary>
        /// Per-id chat lists. An entry may hold null, which the getters treat like a missing key.
        /// </summary>
        private static Dictionary<string, List<ModelChat>> mChatbox = new Dictionary<string, List<ModelChat>>();
        private static Dictionary<string, List<ModelChat>> mInbox = new Dictionary<string, List<ModelChat>>();
        private static Dictionary<string, List<ModelChat>> mOutbox = new Dictionary<string, List<ModelChat>>();

        /// <summary>
        /// Uses the indexer setter, so missing keys are added with null instead of raising an
        /// error. A null pOwnerID throws ArgumentNullException.
        /// </summary>
        public static void ClearChatBoxes(string pOwnerID){
            mChatbox[pOwnerID] = null;
            mInbox[pOwnerID] = null;
            mOutbox[pOwnerID] = null;
        }

        /// <summary>
        /// Only clears, so afterwards every box for pOwnerID holds null.
        /// </summary>
        public static void CreateChatBoxes(string pOwnerID)
        {
            ClearChatBoxes(pOwnerID);
        }

        /// <summary>
        /// A missing or null entry is passed to CreateChatBoxes, which stores null in all three
        /// dictionaries. So the result is null unless a list has been put under pContactID, and
        /// callers need to handle null.
        /// </summary>
        public static List<ModelChat> GetChatsWith(string pContactID)
        {
            if (!mChatbox.ContainsKey(pContactID) || mChatbox[pContactID] == null)
                CreateChatBoxes(pContactID);
            return mChatbox[pContactID];
        }

        /// <summary>
        /// Same lookup on the inbox; GetNewChatsFrom turns a null result into an empty list.
        /// </summary>
        public static List<ModelChat> GetChatFrom(string pFromID)
        {
            if (!mInbox.ContainsKey(pFromID) || mInbox[pFromID] == null)
                CreateChatBoxes(pFromID);
            return mInbox[pFromID];
        }

        /// <summary>
        /// Same lookup on the outbox, with the same possible null result.
        /// </summary>
        public static List<ModelChat> GetChatTo(string pToID)
        {
            if (!mOutbox.ContainsKey(pToID) || mOutbox[pToID] == null)
                CreateChatBoxes(pToID);
            return mOutbox[pToID];
        }

        /// <summary>
        /// Returns the unread chats (HasReadChat false) from pFromID's inbox, in inbox order. The
        /// result is an empty list, never null, when there is no inbox list.
        /// </summary>
        public static List<ModelChat> GetNewChatsFrom(string pFromID)
        {
            List<ModelChat> chatList = GetChatFrom(pFromID);
            List<ModelChat> returnList = new List<ModelChat>();

            if (chatList == null) { 
                return returnList;
            }

            foreach (ModelChat item in chatList)
            {
                if (!item.HasReadChat)
                {
                    returnList.Add(item);
                }
            }

            return returnList;
        }

        public static int GetNewChatsCount()
        {
            return 0;
        }

        /// <summary>
        /// Removes by Equals, so a different object with the same message and date is not removed.
        /// ChatRemoved fires only when something was removed, with the chat as sender.
        /// </summary>
        public static void RemoveChat(ModelChat pItem)
        {
            if (pItem != null)
            {
                if (mChats.Contains(pItem))
                {
                    mChats.Remove(pItem);

                    if (ChatRemoved != null)
                        ChatRemoved(pItem, new EventArgs());
                }
            }
        }

        /// <summary>
        /// Raises ChatChanged for a stored chat; it sets no field on the chat itself.
        /// </summary>
        public static void ReadChat(ModelChat pItem)
        {
            if (pItem != null)
            {
                if (mChats.Contains(pItem))
                {
                    if (ChatChanged != null)
                        ChatChanged(pItem, new EventArgs());
                }
            }
        }

        /// <summary>
        /// A match needs the same Message by == and exactly the same Date, down to the tick. A null
        /// pItem throws NullReferenceException, which AddChat avoids by checking for null first.
        /// </summary>
        public static bool ContainsChat(ModelChat pItem)
        {
            foreach (ModelChat chat in mChats)
            {
                if (chat.Message == pItem.Message && DateTime.Compare(chat.Date, pItem.Date) == 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// After a new chat is stored, the boxes under its recipient id are reset to null, dropping
        /// any per-contact lists held there. A null To makes ClearChatBoxes throw after the chat is
        /// already in mChats and before ChatAdded fires.
        /// </summary>
        public static void AddChat(ModelChat pItem)
        {
            if (pItem != null)
            {
                if (!ContainsChat(pItem))
                {
                    mChats.Add(pItem);

                    ClearChatBoxes(pItem.To);

                    if (ChatAdded != null)
                        ChatAdded(pItem, new EventArgs());
                }
            }
        }

        private void DebugFillChats()
        {
            
        }
        #endregion

        #region Keywords
        /// <summary>
        /// Result codes passed as the first argument of RequestEventHandler; NONE is the first
        /// value, 0.
        /// </summary>
        public enum TError
        {
            NONE,
            LOGIN_ERROR,
            PNS_ERROR,
            SUBSCRIBE_ERROR,
            UNSUBSCRIBE_ERROR,
            REGISTER_ERROR,
            REGISTER_ERROR_MSG,
            NO_INTERNET,
            INVALID
        }

        /// <summary>
        /// Any value not listed falls back to the "Nooit" string, the same result as the Nooit
        /// case.
        /// </summary>
        public static string ConvertToTypeName(TTimeToScreensaverType pType)
        {
            switch (pType)
            {
                case TTimeToScreensaverType.Nooit:
                    return Strings.ScreensaverNooit;
                case TTimeToScreensaverType.Na_5_min:
                    return Strings.ScreensaverNa_5_min;
                case TTimeToScreensaverType.Na_30_min:
                    return Strings.ScreensaverNa_30_min;
                case TTimeToScreensaverType.Na_1_uur:
                    return Strings.ScreensaverNa_1_uur;
            }
            return Strings.ScreensaverNooit;
        } 

        /// <summary>
        /// Anders shares the default branch, so unknown values also read as Anders.
        /// </summary>
        public static string ConvertToTypeName(TAgendaType pType)
        {
            switch (pType)
            {
                case TAgendaType.Dokter:
                    return Strings.AgendaTypeDokter;

                case TAgendaType.Ziekenhuis:
                    return Strings.AgendaTypeZiekenhuis;

                case TAgendaType.Medicijnen:
                    return Strings.AgendaTypeMedicijnen;

                case TAgendaType.Verjaardag:
                    return Strings.AgendaTypeVerjaardag;

                case TAgendaType.Eten_en_drinken:
                    return Strings.AgendaTypeEten_en_drinken;

                case TAgendaType.Vuilnis:
                    return Strings.AgendaTypeVuilnis;

                case TAgendaType.Activiteit:
                    return Strings.AgendaTypeActiviteit;

                case TAgendaType.Anders:
                default:
                    return Strings.AgendaTypeAnders;
           }
        }

        public static string ConvertToDefaultTitle(TAgendaType pType)
        {
            switch (pType)
            {
                case TAgendaType.Dokter:
                    return Strings.AgendaTitleDokter;

                case TAgendaType.Ziekenhuis:
                    return Strings.AgendaTitleZiekenhuis;

                case TAgendaType.Medicijnen:
                    return Strings.AgendaTitleMedicijnen;

                case TAgendaType.Verjaardag:
                    return Strings.AgendaTitleVerjaardag;

                case TAgendaType.Eten_en_drinken:
                    return Strings.AgendaTitleEten_en_drinken;

                case TAgendaType.Vuilnis:
                    return Strings.AgendaTitleVuilnis;

                case TAgendaType.Activiteit:
                    return Strings.AgendaTitleActiviteit;

                case TAgendaType.Anders:
                default:
                    return Strings.AgendaTitleAnders;
           }
        }

        public static string ConvertToDefaultDescription(TAgendaType pType)
        {
            switch (pType)
            {
                case TAgendaType.Dokter:
                    return Strings.AgendaDescDokter;

                case TAgendaType.Ziekenhuis:
                    return Strings.AgendaDescZiekenhuis;

                case TAgendaType.Medicijnen:
                    return Strings.AgendaDescMedicijnen;

                case TAgendaType.Verjaardag:
                    return Strings.AgendaDescVerjaardag;

                case TAgendaType.Eten_en_drinken:
                    return Strings.AgendaDescEten_en_drinken;

                case TAgendaType.Vuilnis:
                    return Strings.AgendaDescVuilnis;

                case TAgendaType.Activiteit:
                    return Strings.AgendaDescActiviteit;

                case TAgendaType.Anders:
                default:
                    return Strings.AgendaDescAnders;
           }
        }

        /// <summary>
        /// Every listed type loads its "ap" file through Xamarin.Forms.ImageSource.FromFile, while
        /// Anders and unknown values go through RxImageSource.FromFile. Eten_en_drinken uses the
        /// Maaltijd file.
        /// </summary>
        public static Xamarin.Forms.ImageSource ConvertToDefaultImage(TAgendaType pType)
        {
            switch (pType)
            {
                case TAgendaType.Dokter:
                    return Xamarin.Forms.ImageSource.FromFile("apDokter.png");

                case TAgendaType.Ziekenhuis:
                    return Xamarin.Forms.ImageSource.FromFile("apZiekenhuis.png");

                case TAgendaType.Medicijnen:
                    return Xamarin.Forms.ImageSource.FromFile("apMedicijnen.png");

                case TAgendaType.Verjaardag:
                    return Xamarin.Forms.ImageSource.FromFile("apVerjaardag.png");

                case TAgendaType.Eten_en_drinken:
                    return Xamarin.Forms.ImageSource.FromFile("apMaaltijd.png");

                case TAgendaType.Vuilnis:
                    return Xamarin.Forms.ImageSource.FromFile("apVuilnis.png");

                case TAgendaType.Activiteit:
                    return Xamarin.Forms.ImageSource.FromFile("apActiviteit.png");

                case TAgendaType.Anders:
                default:
                    return RxImageSource.FromFile("apAnders.png");
           }
        }

        /// <summary>
        /// Returns file names only, prefixed "ic"; ConvertToDefaultLogo turns the name into an
        /// image. Unknown types get icAnders.png.
        /// </summary>
        public static String ConvertToDefaultLogoName(TAgendaType pType)
        {
            switch (pType)
            {
                case TAgendaType.Dokter:
                    return "icDokter.png";

                case TAgendaType.Ziekenhuis:
                    return "icZiekenhuis.png";

                case TAgendaType.Medicijnen:
                    return "icMedicijnen.png";

                case TAgendaType.Verjaardag:
                    return "icVerjaardag.png";

                case TAgendaType.Eten_en_drinken:
                    return "icMaaltijd.png";

                case TAgendaType.Vuilnis:
                    return "icVuilnis.png";

                case TAgendaType.Activiteit:
                    return "icActiviteit.png";

                case TAgendaType.Anders:
                default:
                    return "icAnders.png";
           }
        }

        public static Xamarin.Forms.ImageSource ConvertToDefaultLogo(TAgendaType pType)
        {
            return RxImageSource.FromFile(ConvertToDefaultLogoName(pType));
        }

        /// <summary>
        /// Same mapping with the "apl" prefix, used by ConvertToDefaultIcon.
        /// </summary>
        public static String ConvertToDefaultIconName(TAgendaType pType)
        {
            switch (pType)
            {
                case TAgendaType.Dokter:
                    return "aplDokter.png";

                case TAgendaType.Ziekenhuis:
                    return "aplZiekenhuis.png";

                case TAgendaType.Medicijnen:
                    return "aplMedicijnen.png";

                case TAgendaType.Verjaardag:
                    return "aplVerjaardag.png";

                case TAgendaType.Eten_en_drinken:
                    return "aplMaaltijd.png";

                case TAgendaType.Vuilnis:
                    return "aplVuilnis.png";

                case TAgendaType.Activiteit:
                    return "aplActiviteit.png";

                case TAgendaType.Anders:
                default:
                    return "aplAnders.png";
           }
        }

        public static Xamarin.Forms.ImageSource ConvertToDefaultIcon(TAgendaType pType)
        {
            return RxImageSource.FromFile(ConvertToDefaultIconName(pType));
        }

        /// <summary>
        /// The labels are fixed Dutch text, not Strings resources. Geen and any unlisted value give
        /// "Geen alarm".
        /// </summary>
        public static string ConvertToTypeName(TAlarmType pType)
        {
            switch (pType)
            {
                case TAlarmType._1_minuut_van_tevoren:
                    return "1 minuut van tevoren";

                case TAlarmType._5_min_van_tevoren:
                    return "5 minuten van tevoren";

                case TAlarmType._10_min_van_tevoren:
                    return "10 minuten van tevoren";

                case TAlarmType._15_min_van_tevoren:
                    return "15 minuten van tevoren";

                case TAlarmType._20_min_van_tevoren:
                    return "20 minuten van tevoren";

                case TAlarmType._30_min_van_tevoren:
                    return "30 minuten van tevoren";

                case TAlarmType.Geen:
                default:
                    return "Geen alarm";
           }
        }

        /// <summary>
        /// Fixed labels; Alleen_deze_datum and any unknown value both read "Alleen deze datum".
        /// </summary>
        public static string ConvertToTypeName(TRepeatType pType)
        {
            switch (pType)
            {
                case TRepeatType.Dagelijks_herhalen:
                    return "Dagelijks herhalen";
                case TRepeatType.Wekelijks_herhalen:
                    return "Wekelijks herhalen";
                case TRepeatType.Twee_wekelijks_herhalen:
                    return "Twee-wekelijks herhalen";
                case TRepeatType.Maandelijks_herhalen:
                    return "Maandelijks herhalen";
                case TRepeatType.Jaarlijks_herhalen:
                    return "Jaarlijks herhalen";
                case TRepeatType.Alleen_deze_datum:
                default:
                    return "Alleen deze datum";
            }
        }
        #endregion

        #region Userlog

        /// <summary>
        /// Four parts of the day in time order. COUNT comes last and, with default numbering,
        /// equals 4, the number of parts.
        /// </summary>
        public enum TDagDeel
        {
            NACHT,
            OCHTEND,
            MIDDAG,
            AVOND,
            COUNT
        }

        /// <summary>
        /// With default numbering, COUNT equals 10, the number of categories before it.
        /// </summary>
        public enum TLogCategory
        {
            ALGEMEEN,
            VOEDING,
            HYGIENE,
            CATEGORY3,
            CATEGORY4,
            CATEGORY5,
            CATEGORY6,
            CATEGORY7,
            CATEGORY8,
            CATEGORY9,
            COUNT
        }

        /// <summary>
        /// Strips the time so the service is always asked for a midnight date. The result is
        /// whatever UserlogService returns.
        /// </summary>
        public static List<Userlog> GetUserLogs(DateTime pDate)
        {
            List<Userlog> list = new List<Userlog>();

            DateTime currentDate = ClearTimeDate(pDate);
            return UserlogService.Instance.GetUserLog(currentDate);
        }

        /// <summary>
        /// MinimumHour and MaximumHour form half-open ranges [min, max) that match GetDagDeel.
        /// MIDDAG spans hours 12 to 17, because its maximum of 18 is where AVOND starts. COUNT and
        /// unknown values get the night start, 0.
        /// </summary>
        public static int MinimumHour(TDagDeel pDeel)
        {
            switch (pDeel)
            {
                case TDagDeel.AVOND:
                    return 18;
                case TDagDeel.MIDDAG:
                    return 12;
                case TDagDeel.OCHTEND:
                    return 6;
                case TDagDeel.NACHT:
                    return 0;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// AVOND ends at 24, one past the last hour value of 23. COUNT and unknown values get the
        /// night end, 6.
        /// </summary>
        public static int MaximumHour(TDagDeel pDeel)
        {
            switch (pDeel)
            {
                case TDagDeel.AVOND:
                    return 24;
                case TDagDeel.MIDDAG:
                    return 18;
                case TDagDeel.OCHTEND:
                    return 12;
                case TDagDeel.NACHT:
                    return 6;
                default:
                    return 6;
            }
        }

        /// <summary>
        /// Hours runs from 0 to 23, so 17:59 gives MIDDAG and 18:00 gives AVOND. Every hour from 18
        /// up falls through to the final return.
        /// </summary>
        public static ModelData.TDagDeel GetDagDeel(DateTime pDate)
        {
            if (pDate.TimeOfDay.Hours >= 0 && pDate.TimeOfDay.Hours < 6)
            {
                return ModelData.TDagDeel.NACHT;
            }

            if (pDate.TimeOfDay.Hours >= 6 && pDate.TimeOfDay.Hours < 12)
            {
                return ModelData.TDagDeel.OCHTEND;
            }

            if (pDate.TimeOfDay.Hours >= 12 && pDate.TimeOfDay.Hours < 18)
            {
                return ModelData.TDagDeel.MIDDAG;
            }

            return ModelData.TDagDeel.AVOND;
        }

        /// <summary>
        /// Each label holds the part name and its hour range on two lines. All but the evening
        /// label start with a space, and COUNT or unknown values read as night.
        /// </summary>
        public static String GetDagDeelStr(ModelData.TDagDeel pDeel)
        {
            switch(pDeel){
                case ModelData.TDagDeel.AVOND:
                    return "Avond\n18.00 - 24.00u";	
                case ModelData.TDagDeel.MIDDAG:
                    return " Middag\n12.00 - 18.00u";
                case ModelData.TDagDeel.OCHTEND:
                    return " Ochtend\n6.00 - 12.00u";
                case ModelData.TDagDeel.NACHT:
                default:
                    return " Nacht\n0.00 - 6.00u";
            }
        }

        /// <summary>
        /// COUNT and unknown values read as the general category.
        /// </summary>
        public static String ConvertToString(ModelData.TLogCategory pLog)
        {
            switch (pLog)
            {
                case ModelData.TLogCategory.ALGEMEEN:
                    return Strings.CategorieAlgemeen;
                case ModelData.TLogCategory.HYGIENE:
                    return Strings.CategorieHygiene;
                case ModelData.TLogCategory.VOEDING:
                    return Strings.CategorieVoeding;
                case ModelData.TLogCategory.CATEGORY3:
                    return Strings.Categorie3;
                case ModelData.TLogCategory.CATEGORY4:
                    return Strings.Categorie4;
                case ModelData.TLogCategory.CATEGORY5:
                    return Strings.Categorie5;
                case ModelData.TLogCategory.CATEGORY6:
                    return Strings.Categorie6;
                case ModelData.TLogCategory.CATEGORY7:
                    return Strings.Categorie7;
                case ModelData.TLogCategory.CATEGORY8:
                    return Strings.Categorie8;
                case ModelData.TLogCategory.CATEGORY9:
                    return Strings.Categorie9;
                default:
                    return Strings.CategorieAlgemeen;
            }
        }

        #endregion


        #region ImageHTML
        /// <summary>
        /// Page that centres a 100-pixel box holding two gear shapes drawn in inline SVG. Each
        /// shape rotates a quarter turn per second, in opposite directions.
        /// </summary>
        public static string _LoadingHTMLStr = @"<!DOCTYPE html>
<!--[if lt IE 7 ]> <html class=""ie ie6 no-js"" lang=""en""> <![endif]-->
<!--[if IE 7 ]>    <html class=""ie ie7 no-js"" lang=""en""> <![endif]-->
<!--[if IE 8 ]>    <html class=""ie ie8 no-js"" lang=""en""> <![endif]-->
<!--[if IE 9 ]>    <html class=""ie ie9 no-js"" lang=""en""> <![endif]-->
<!--[if gt IE 9]><!--><html class=""no-js"" lang=""en""><!--<![endif]-->
    <head>
        <meta charset=""UTF-8"" />
        <meta http-equiv=""X-UA-Compatible"" content=""IE=edge,chrome=1""> 
        <title>Loading</title>
        <meta name=""viewport"" content=""width=device-width, initial-scale=1.0, maximum-scale=1.0, user-scalable=no"" />
        <meta name=""apple-mobile-web-app-capable"" content=""yes"">
        <meta name=""format-detection"" content=""telephone=no"">
        <meta name=""description"" content=""Torlebex"" />
        <meta name=""keywords"" content=""tax, law"" />
        <link rel=""shortcut icon"" href=""../favicon.ico""> 

        <style>
	        .body {
	            background: #fff;
			    border-radius: 0px;
	        }
			.icon
			{
			  position: absolute;
			  margin: auto;
			  top: 0;
			  right: 0;
			  bottom: 0;
			  left: 0;
			  width: 100px;
			  height: 100px;
			  background-color: #transparent;
			  border-radius: 0px;
			}
        </style>
    </head>
    <body id=""page"">
		<div class=""icon"">
	  	  <svg width='100px' height='100px' xmlns=""http://www.w3.org/2000/svg"" viewBox=""0 0 100 100"" preserveAspectRatio=""xMidYMid"" class=""uil-gears""><rect x=""0"" y=""0"" width=""100"" height=""100"" fill=""none"" class=""bk""></rect><g transform=""translate(-20,-20)""><path d=""M79.9,52.6C80,51.8,80,50.9,80,50s0-1.8-0.1-2.6l-5.1-0.4c-0.3-2.4-0.9-4.6-1.8-6.7l4.2-2.9c-0.7-1.6-1.6-3.1-2.6-4.5 L70,35c-1.4-1.9-3.1-3.5-4.9-4.9l2.2-4.6c-1.4-1-2.9-1.9-4.5-2.6L59.8,27c-2.1-0.9-4.4-1.5-6.7-1.8l-0.4-5.1C51.8,20,50.9,20,50,20 s-1.8,0-2.6,0.1l-0.4,5.1c-2.4,0.3-4.6,0.9-6.7,1.8l-2.9-4.1c-1.6,0.7-3.1,1.6-4.5,2.6l2.1,4.6c-1.9,1.4-3.5,3.1-5,4.9l-4.5-2.1 c-1,1.4-1.9,2.9-2.6,4.5l4.1,2.9c-0.9,2.1-1.5,4.4-1.8,6.8l-5,0.4C20,48.2,20,49.1,20,50s0,1.8,0.1,2.6l5,0.4 c0.3,2.4,0.9,4.7,1.8,6.8l-4.1,2.9c0.7,1.6,1.6,3.1,2.6,4.5l4.5-2.1c1.4,1.9,3.1,3.5,5,4.9l-2.1,4.6c1.4,1,2.9,1.9,4.5,2.6l2.9-4.1 c2.1,0.9,4.4,1.5,6.7,1.8l0.4,5.1C48.2,80,49.1,80,50,80s1.8,0,2.6-0.1l0.4-5.1c2.3-0.3,4.6-0.9,6.7-1.8l2.9,4.2 c1.6-0.7,3.1-1.6,4.5-2.6L65,69.9c1.9-1.4,3.5-3,4.9-4.9l4.6,2.2c1-1.4,1.9-2.9,2.6-4.5L73,59.8c0.9-2.1,1.5-4.4,1.8-6.7L79.9,52.6 z M50,65c-8.3,0-15-6.7-15-15c0-8.3,6.7-15,15-15s15,6.7,15,15C65,58.3,58.3,65,50,65z"" fill=""#d7eae4""><animateTransform attributeName=""transform"" type=""rotate"" from=""90 50 50"" to=""0 50 50"" dur=""1s"" repeatCount=""indefinite""></animateTransform></path></g><g transform=""translate(20,20) rotate(15 50 50)""><path d=""M79.9,52.6C80,51.8,80,50.9,80,50s0-1.8-0.1-2.6l-5.1-0.4c-0.3-2.4-0.9-4.6-1.8-6.7l4.2-2.9c-0.7-1.6-1.6-3.1-2.6-4.5 L70,35c-1.4-1.9-3.1-3.5-4.9-4.9l2.2-4.6c-1.4-1-2.9-1.9-4.5-2.6L59.8,27c-2.1-0.9-4.4-1.5-6.7-1.8l-0.4-5.1C51.8,20,50.9,20,50,20 s-1.8,0-2.6,0.1l-0.4,5.1c-2.4,0.3-4.6,0.9-6.7,1.8l-2.9-4.1c-1.6,0.7-3.1,1.6-4.5,2.6l2.1,4.6c-1.9,1.4-3.5,3.1-5,4.9l-4.5-2.1 c-1,1.4-1.9,2.9-2.6,4.5l4.1,2.9c-0.9,2.1-1.5,4.4-1.8,6.8l-5,0.4C20,48.2,20,49.1,20,50s0,1.8,0.1,2.6l5,0.4 c0.3,2.4,0.9,4.7,1.8,6.8l-4.1,2.9c0.7,1.6,1.6,3.1,2.6,4.5l4.5-2.1c1.4,1.9,3.1,3.5,5,4.9l-2.1,4.6c1.4,1,2.9,1.9,4.5,2.6l2.9-4.1 c2.1,0.9,4.4,1.5,6.7,1.8l0.4,5.1C48.2,80,49.1,80,50,80s1.8,0,2.6-0.1l0.4-5.1c2.3-0.3,4.6-0.9,6.7-1.8l2.9,4.2 c1.6-0.7,3.1-1.6,4.5-2.6L65,69.9c1.9-1.4,3.5-3,4.9-4.9l4.6,2.2c1-1.4,1.9-2.9,2.6-4.5L73,59.8c0.9-2.1,1.5-4.4,1.8-6.7L79.9,52.6 z M50,65c-8.3,0-15-6.7-15-15c0-8.3,6.7-15,15-15s15,6.7,15,15C65,58.3,58.3,65,50,65z"" fill=""#83ccb8""><animateTransform attributeName=""transform"" type=""rotate"" from=""0 50 50"" to=""90 50 50"" dur=""1s"" repeatCount=""indefinite""></animateTransform></path></g></svg>
		</div>
	</body>
</html>";

        /// <summary>
        /// Same gear animation in a 30-pixel box. The SVG is sized at 100%, so it shrinks to fill
        /// the box instead of overflowing it.
        /// </summary>
        public static string _LoadingSmallHTMLStr = @"<!DOCTYPE html>
<!--[if lt IE 7 ]> <html class=""ie ie6 no-js"" lang=""en""> <![endif]-->
<!--[if IE 7 ]>    <html class=""ie ie7 no-js"" lang=""en""> <![endif]-->
<!--[if IE 8 ]>    <html class=""ie ie8 no-js"" lang=""en""> <![endif]-->
<!--[if IE 9 ]>    <html class=""ie ie9 no-js"" lang=""en""> <![endif]-->
<!--[if gt IE 9]><!--><html class=""no-js"" lang=""en""><!--<![endif]-->
    <head>
        <meta charset=""UTF-8"" />
        <meta http-equiv=""X-UA-Compatible"" content=""IE=edge,chrome=1""> 
        <title>Loading</title>
        <meta name=""viewport"" content=""width=device-width, initial-scale=1.0, maximum-scale=1.0, user-scalable=no"" />
        <meta name=""apple-mobile-web-app-capable"" content=""yes"">
        <meta name=""format-detection"" content=""telephone=no"">
        <meta name=""description"" content=""Torlebex"" />
        <meta name=""keywords"" content=""tax, law"" />
        <link rel=""shortcut icon"" href=""../favicon.ico""> 

        <style>
	        .body {
	            background: #fff;
			    border-radius: 0px;
	        }
			.icon
			{
			  position: absolute;
			  margin: auto;
			  top: 0;
			  right: 0;
			  bottom: 0;
			  left: 0;
			  width: 30px;
			  height: 30px;
			  background-color: #transparent;
			  border-radius: 0px;
			}
        </style>
    </head>
    <body id=""page"">
		<div class=""icon"">
	  	  <svg width='100%' height='100%' xmlns=""http://www.w3.org/2000/svg"" viewBox=""0 0 100 100"" preserveAspectRatio=""xMidYMid"" class=""uil-gears""><rect x=""0"" y=""0"" width=""100"" height=""100"" fill=""none"" class=""bk""></rect><g transform=""translate(-20,-20)""><path d=""M79.9,52.6C80,51.8,80,50.9,80,50s0-1.8-0.1-2.6l-5.1-0.4c-0.3-2.4-0.9-4.6-1.8-6.7l4.2-2.9c-0.7-1.6-1.6-3.1-2.6-4.5 L70,35c-1.4-1.9-3.1-3.5-4.9-4.9l2.2-4.6c-1.4-1-2.9-1.9-4.5-2.6L59.8,27c-2.1-0.9-4.4-1.5-6.7-1.8l-0.4-5.1C51.8,20,50.9,20,50,20 s-1.8,0-2.6,0.1l-0.4,5.1c-2.4,0.3-4.6,0.9-6.7,1.8l-2.9-4.1c-1.6,0.7-3.1,1.6-4.5,2.6l2.1,4.6c-1.9,1.4-3.5,3.1-5,4.9l-4.5-2.1 c-1,1.4-1.9,2.9-2.6,4.5l4.1,2.9c-0.9,2.1-1.5,4.4-1.8,6.8l-5,0.4C20,48.2,20,49.1,20,50s0,1.8,0.1,2.6l5,0.4 c0.3,2.4,0.9,4.7,1.8,6.8l-4.1,2.9c0.7,1.6,1.6,3.1,2.6,4.5l4.5-2.1c1.4,1.9,3.1,3.5,5,4.9l-2.1,4.6c1.4,1,2.9,1.9,4.5,2.6l2.9-4.1 c2.1,0.9,4.4,1.5,6.7,1.8l0.4,5.1C48.2,80,49.1,80,50,80s1.8,0,2.6-0.1l0.4-5.1c2.3-0.3,4.6-0.9,6.7-1.8l2.9,4.2 c1.6-0.7,3.1-1.6,4.5-2.6L65,69.9c1.9-1.4,3.5-3,4.9-4.9l4.6,2.2c1-1.4,1.9-2.9,2.6-4.5L73,59.8c0.9-2.1,1.5-4.4,1.8-6.7L79.9,52.6 z M50,65c-8.3,0-15-6.7-15-15c0-8.3,6.7-15,15-15s15,6.7,15,15C65,58.3,58.3,65,50,65z"" fill=""#d7eae4""><animateTransform attributeName=""transform"" type=""rotate"" from=""90 50 50"" to=""0 50 50"" dur=""1s"" repeatCount=""indefinite""></animateTransform></path></g><g transform=""translate(20,20) rotate(15 50 50)""><path d=""M79.9,52.6C80,51.8,80,50.9,80,50s0-1.8-0.1-2.6l-5.1-0.4c-0.3-2.4-0.9-4.6-1.8-6.7l4.2-2.9c-0.7-1.6-1.6-3.1-2.6-4.5 L70,35c-1.4-1.9-3.1-3.5-4.9-4.9l2.2-4.6c-1.4-1-2.9-1.9-4.5-2.6L59.8,27c-2.1-0.9-4.4-1.5-6.7-1.8l-0.4-5.1C51.8,20,50.9,20,50,20 s-1.8,0-2.6,0.1l-0.4,5.1c-2.4,0.3-4.6,0.9-6.7,1.8l-2.9-4.1c-1.6,0.7-3.1,1.6-4.5,2.6l2.1,4.6c-1.9,1.4-3.5,3.1-5,4.9l-4.5-2.1 c-1,1.4-1.9,2.9-2.6,4.5l4.1,2.9c-0.9,2.1-1.5,4.4-1.8,6.8l-5,0.4C20,48.2,20,49.1,20,50s0,1.8,0.1,2.6l5,0.4 c0.3,2.4,0.9,4.7,1.8,6.8l-4.1,2.9c0.7,1.6,1.6,3.1,2.6,4.5l4.5-2.1c1.4,1.9,3.1,3.5,5,4.9l-2.1,4.6c1.4,1,2.9,1.9,4.5,2.6l2.9-4.1 c2.1,0.9,4.4,1.5,6.7,1.8l0.4,5.1C48.2,80,49.1,80,50,80s1.8,0,2.6-0.1l0.4-5.1c2.3-0.3,4.6-0.9,6.7-1.8l2.9,4.2 c1.6-0.7,3.1-1.6,4.5-2.6L65,69.9c1.9-1.4,3.5-3,4.9-4.9l4.6,2.2c1-1.4,1.9-2.9,2.6-4.5L73,59.8c0.9-2.1,1.5-4.4,1.8-6.7L79.9,52.6 z M50,65c-8.3,0-15-6.7-15-15c0-8.3,6.7-15,15-15s15,6.7,15,15C65,58.3,58.3,65,50,65z"" fill=""#83ccb8""><animateTransform attributeName=""transform"" type=""rotate"" from=""0 50 50"" to=""90 50 50"" dur=""1s"" repeatCount=""indefinite""></animateTransform></path></g></svg>
		</div>
	</body>
</html>";
        /// <summary>
        /// Uses the same centred 100-pixel gear animation and "Loading" title as _LoadingHTMLStr.
        /// </summary>
        public static string _NoInternetHTMLStr = @"<!DOCTYPE html>
<!--[if lt IE 7 ]> <html class=""ie ie6 no-js"" lang=""en""> <![endif]-->
<!--[if IE 7 ]>    <html class=""ie ie7 no-js"" lang=""en""> <![endif]-->
<!--[if IE 8 ]>    <html class=""ie ie8 no-js"" lang=""en""> <![endif]-->
<!--[if IE 9 ]>    <html class=""ie ie9 no-js"" lang=""en""> <![endif]-->
<!--[if gt IE 9]><!--><html class=""no-js"" lang=""en""><!--<![endif]-->
    <head>
        <meta charset=""UTF-8"" />
        <meta http-equiv=""X-UA-Compatible"" content=""IE=edge,chrome=1""> 
        <title>Loading</title>
        <meta name=""viewport"" content=""width=device-width, initial-scale=1.0, maximum-scale=1.0, user-scalable=no"" />
        <meta name=""apple-mobile-web-app-capable"" content=""yes"">
        <meta name=""format-detection"" content=""telephone=no"">
        <meta name=""description"" content=""Torlebex"" />
        <meta name=""keywords"" content=""tax, law"" />
        <link rel=""shortcut icon"" href=""../favicon.ico""> 

        <style>
	        .body {
	            background: #fff;
			    border-radius: 0px;
	        }
			.icon
			{
			  position: absolute;
			  margin: auto;
			  top: 0;
			  right: 0;
			  bottom: 0;
			  left: 0;
			  width: 100px;
			  height: 100px;
			  background-color: #transparent;
			  border-radius: 0px;
			}
        </style>
    </head>
    <body id=""page"">
		<div class=""icon"">
	  	  <svg width='100px' height='100px' xmlns=""http://www.w3.org/2000/svg"" viewBox=""0 0 100 100"" preserveAspectRatio=""xMidYMid"" class=""uil-gears""><rect x=""0"" y=""0"" width=""100"" height=""100"" fill=""none"" class=""bk""></rect><g transform=""translate(-20,-20)""><path d=""M79.9,52.6C80,51.8,80,50.9,80,50s0-1.8-0.1-2.6l-5.1-0.4c-0.3-2.4-0.9-4.6-1.8-6.7l4.2-2.9c-0.7-1.6-1.6-3.1-2.6-4.5 L70,35c-1.4-1.9-3.1-3.5-4.9-4.9l2.2-4.6c-1.4-1-2.9-1.9-4.5-2.6L59.8,27c-2.1-0.9-4.4-1.5-6.7-1.8l-0.4-5.1C51.8,20,50.9,20,50,20 s-1.8,0-2.6,0.1l-0.4,5.1c-2.4,0.3-4.6,0.9-6.7,1.8l-2.9-4.1c-1.6,0.7-3.1,1.6-4.5,2.6l2.1,4.6c-1.9,1.4-3.5,3.1-5,4.9l-4.5-2.1 c-1,1.4-1.9,2.9-2.6,4.5l4.1,2.9c-0.9,2.1-1.5,4.4-1.8,6.8l-5,0.4C20,48.2,20,49.1,20,50s0,1.8,0.1,2.6l5,0.4 c0.3,2.4,0.9,4.7,1.8,6.8l-4.1,2.9c0.7,1.6,1.6,3.1,2.6,4.5l4.5-2.1c1.4,1.9,3.1,3.5,5,4.9l-2.1,4.6c1.4,1,2.9,1.9,4.5,2.6l2.9-4.1 c2.1,0.9,4.4,1.5,6.7,1.8l0.4,5.1C48.2,80,49.1,80,50,80s1.8,0,2.6-0.1l0.4-5.1c2.3-0.3,4.6-0.9,6.7-1.8l2.9,4.2 c1.6-0.7,3.1-1.6,4.5-2.6L65,69.9c1.9-1.4,3.5-3,4.9-4.9l4.6,2.2c1-1.4,1.9-2.9,2.6-4.5L73,59.8c0.9-2.1,1.5-4.4,1.8-6.7L79.9,52.6 z M50,65c-8.3,0-15-6.7-15-15c0-8.3,6.7-15,15-15s15,6.7,15,15C65,58.3,58.3,65,50,65z"" fill=""#d7eae4""><animateTransform attributeName=""transform"" type=""rotate"" from=""90 50 50"" to=""0 50 50"" dur=""1s"" repeatCount=""indefinite""></animateTransform></path></g><g transform=""translate(20,20) rotate(15 50 50)""><path d=""M79.9,52.6C80,51.8,80,50.9,80,50s0-1.8-0.1-2.6l-5.1-0.4c-0.3-2.4-0.9-4.6-1.8-6.7l4.2-2.9c-0.7-1.6-1.6-3.1-2.6-4.5 L70,35c-1.4-1.9-3.1-3.5-4.9-4.9l2.2-4.6c-1.4-1-2.9-1.9-4.5-2.6L59.8,27c-2.1-0.9-4.4-1.5-6.7-1.8l-0.4-5.1C51.8,20,50.9,20,50,20 s-1.8,0-2.6,0.1l-0.4,5.1c-2.4,0.3-4.6,0.9-6.7,1.8l-2.9-4.1c-1.6,0.7-3.1,1.6-4.5,2.6l2.1,4.6c-1.9,1.4-3.5,3.1-5,4.9l-4.5-2.1 c-1,1.4-1.9,2.9-2.6,4.5l4.1,2.9c-0.9,2.1-1.5,4.4-1.8,6.8l-5,0.4C20,48.2,20,49.1,20,50s0,1.8,0.1,2.6l5,0.4 c0.3,2.4,0.9,4.7,1.8,6.8l-4.1,2.9c0.7,1.6,1.6,3.1,2.6,4.5l4.5-2.1c1.4,1.9,3.1,3.5,5,4.9l-2.1,4.6c1.4,1,2.9,1.9,4.5,2.6l2.9-4.1 c2.1,0.9,4.4,1.5,6.7,1.8l0.4,5.1C48.2,80,49.1,80,50,80s1.8,0,2.6-0.1l0.4-5.1c2.3-0.3,4.6-0.9,6.7-1.8l2.9,4.2 c1.6-0.7,3.1-1.6,4.5-2.6L65,69.9c1.9-1.4,3.5-3,4.9-4.9l4.6,2.2c1-1.4,1.9-2.9,2.6-4.5L73,59.8c0.9-2.1,1.5-4.4,1.8-6.7L79.9,52.6 z M50,65c-8.3,0-15-6.7-15-15c0-8.3,6.7-15,15-15s15,6.7,15,15C65,58.3,58.3,65,50,65z"" fill=""#83ccb8""><animateTransform attributeName=""transform"" type=""rotate"" from=""0 50 50"" to=""90 50 50"" dur=""1s"" repeatCount=""indefinite""></animateTransform></path></g></svg>
		</div>
	</body>
</html>";

        /// <summary>
        /// Shows the image named by ##CONTENT## as a circle filling the page. border-radius 50%
        /// rounds the div, background-size 100% 100% stretches the image to it, and the background
        /// colour shows when the image is missing or transparent. ##CONTENT## sits inside double
        /// quotes, so the substituted text must not contain an unescaped double quote.
        /// </summary>
        public static string _ProfileHTMLStr = @"<!DOCTYPE html>
    <head>
    <style>
.round_img{
    border:0px solid #83ccb8;
    position: absolute;
    margin: 0;
    top: 0;
    left: 0;
	width:100%;
    height:100%;
    border-radius:50%;
    background-image: url(""##CONTENT##"");
    background-position: center;
    background-size:100% 100%;
    background-repeat: no-repeat;
	background-color: #83ccb8;
}
body {
	border:0px;
    background-color: #c1e4d7;
}
    </style>
    </head>
    <body>
		<div  class=""round_img"" /div>
    </body>";

        /// <summary>
        /// Places a fixed full-page preloader layer at z-index -1, behind a content div that
        /// stretches the ##CONTENT## image over the whole page from the top left. The preloader
        /// path "Images/preloader.svg" is relative and resolves against the page's base URL.
        /// </summary>
        public static string _StreamingImageHTMLStr = @"<!DOCTYPE html>
    <head>
         <style>
			.no-js #loader { display: none;  }
			.js #loader { display: block; position: absolute; left: 100px; top: 0; }
			.se-pre-con {
				position: fixed;
				left: 0px;
				top: 0px;
				width: 100%;
				height: 100%;
				z-index: -1;
				background: url(""Images/preloader.svg"") center no-repeat #fff;
			    background-size:40% 40%;
			}
			.content{
			    position: absolute;
			    margin: 0;
			    top: 0;
			    left: 0;
				width:100%;
				Height:100%;
			    background-image: url(""##CONTENT##"");
			    background-position: left top;
			    background-size:100% 100%;
			    background-repeat: no-repeat;
			}
	    </style>

    </head>
    <body>
		<div class=""se-pre-con""></div>
		<div class=""content""></div>
    </body>";
        #endregion
                    }
}
