/*
 * Keeps one shared session object for the signed-in account and runs registration, login,
 * sign-out, profile updates, coupling between a patient and a mantelzorger, and subscription
 * requests against the mobile service backend. Every login path ends in InitLogin, which loads the
 * Account, then the User, then the linked Patient and Mantelzorger, refreshes the friend, agenda
 * and log services, and saves the credentials in the secure blob cache for 30 days. Login(bool)
 * reads those saved credentials back, and KeepAlive uses it to log in again. The object fields and
 * the static ErrorCode are shared by every caller. Request methods reset ErrorCode to 0, then set
 * it to the server's "error" value, or to 1 when the load fails. Account must be set before
 * GetCurrentUser runs, because it looks up Account.UserId.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Akavache;
using Microsoft.WindowsAzure.MobileServices;
using Newtonsoft.Json;
using Refractored.Xam.Settings;
using Xamarin.Forms;
using Dementia.AzureCustomAuth.Handlers;
using Dementia.AzureCustomAuth;
using System.Net;

namespace Dementia
{
	/// <summary>
	/// Holds one user session; the constructor is private, so all code reaches it through Instance.
	/// </summary>
	public class AccountService
    {
        /// <summary>
        /// Shared result of the last web request: 0 means no error, 1 is set on a failed load or an
        /// exception, and any other value comes from the server's "error" parameter. Callers read
        /// it after awaiting a request, so a request that runs in between can overwrite it.
        /// </summary>
        static public int ErrorCode = 0;

        /// <summary>
        /// Created on first access to Instance. Creating it also restores a stored, unexpired
        /// authentication token.
        /// </summary>
        private static AccountService instance = null;
		public static AccountService Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new AccountService();
				}
				return instance;
			}
		}

		/// <summary>
		/// Filled by the constructor from settings while the stored expiration is still in the
		/// future, and emptied by SignOut; ReadyToSignIn only checks whether it is non-empty.
		/// </summary>
		public string AuthenticationToken { get; set; }

        public Account _Account = null;
        public Account Account { get {
                return _Account;
            } set
            {
                _Account = value;
            }
        }			
        public User _User = null;
        public User User { get {
                return _User;
            } set
            {
                _User = value;
            }
        }			
        /// <summary>
        /// Loaded from User.Patient during InitLogin. It is cleared when that user is no longer a
        /// friend, and set directly by ConnectCurrentUserToCouplingCode.
        /// </summary>
        public User Patient { get; set; }
        /// <summary>
        /// Loaded from User.Mantelzorger; CheckAccountIsValid can replace it with the first
        /// mantelzorger found among the friends.
        /// </summary>
        public User Mantelzorger { get; set; }         
        /// <summary>
        /// Whose moments MomentService loads: the user themselves when they are a patient,
        /// otherwise the linked Patient, which can be null.
        /// </summary>
        public User MomentUser { get; set; }
        /// <summary>
        /// Only filled when Preferences.WMTASK_ENABLED is set, and cleared again on sign-out.
        /// </summary>
        public WMAccount WMUser { get; set; }

        /// <summary>
        /// Set by InitLogin on success. SignOut does nothing while it is false, and busy login
        /// calls return it unchanged.
        /// </summary>
        public bool _IsSignedIn = false;
        public bool _SubscriptionExpired = false;
        public bool _IsAccountCreated = false;

        /// <summary>
        /// When non-null, Login(bool) uses this instead of reading the login from the secure cache.
        /// </summary>
        public LoginInfo _LoginInfo = null;

        /// <summary>
        /// Stops KeepAlive from starting a second inventory update; only
        /// BackgroundSubscriptionCheckUpdate clears it again.
        /// </summary>
        private bool IsCheckingAlive = false;		
		/// <summary>
		/// InitLogin sets this to 03:00 on the day after login; RequiresKeepAlive compares the
		/// current time against it.
		/// </summary>
		public DateTime TimeKeepAlive = DateTime.Now;
        /// <summary>
        /// Time of the last contact rebuild; AddFriendsToContacts uses it to hold non-forced
        /// rebuilds to one every 15 minutes.
        /// </summary>
        DateTime _LastTimeFriendsAdded = DateTime.Now;

        public bool _IsBusy = false;

        Dictionary<string, User> _UserCache = new Dictionary<string, User>();

        /// <summary>
        /// Last count fetched by UpdateMessageCount or CheckFromUniqueIdAndUpdateMessageCount.
        /// </summary>
        public int MessageCount = 0;

        /// <summary>
        /// Set by UpdateSelectedUser. It stays null when no server row has the requested unique id.
        /// </summary>
        public User _SelectedUser = null;
        /// <summary>
        /// Replaced on every UpdateSelectedUser call with the patients found among the user and
        /// their friends.
        /// </summary>
        public List<User> _Patients = new List<User>();

        public static string ApplicationURI
        {
            get { return Preferences.AzureMobileServicesUrl; }
        }

        /// <summary>
        /// Passes straight through to ModelSettings; InitLogin sets it from the user's role.
        /// </summary>
        public TApplicationType ApplicationType
        {
            get { return ModelSettings.ApplicationType; }
            set { ModelSettings.ApplicationType = value; }
        }

        /// <summary>
        /// The signed-in user, fresh from the server, and the users coupled to it.
        /// </summary>
        public async Task<List<User>> GetUsersFromAzureAsync(bool pForce)
        {
            // The current user always comes first, and GetCurrentUser needs Account to be set; the
            // friends are appended after it, fetched with pForce passed through.
            List<User> lUsers = new List<User>();
            lUsers.Add(await GetCurrentUser());
            lUsers.AddRange(await FriendService.Instance.FetchFriendListAsync(pForce));
            return lUsers;
        }

        /// <summary>
        /// Selects the user with unique id pUniqueId (null when unknown) and refreshes the
        /// patients among the known users.
        /// </summary>
        public async Task<User> UpdateSelectedUser(string pUniqueId)
        {
            // Forces a fresh friend fetch and keeps only the users flagged IsPatient.
            _Patients = (await GetUsersFromAzureAsync(true)).Where(u => u.IsPatient).ToList();
            var client = new MobileServiceClient(Preferences.AzureMobileServicesUrl, new ZumoAuthHeaderHandler());
            // Queries the User table by UniqueId on its own client; FirstOrDefault gives null when
            // no row matches.
            _SelectedUser = (await client.GetTable<User>().Where(u => u.UniqueId == pUniqueId).ToListAsync()).FirstOrDefault();
            return _SelectedUser;
        }

        // Singleton access
        private AccountService()
		{
			// Runs once, when Instance is first read, so a still-valid token is known before any
			// login call.
			FetchAuthenticationToken();
		}


		#region Authentication 
		private void FetchAuthenticationToken()
		{
			try
			{
				// The default of DateTime.MinValue means a missing expiration never counts as in
				// the future, so no token is restored. For example, a stored expiration of
				// yesterday leaves AuthenticationToken null.
				if (DateTime.Compare( CrossSettings.Current.GetValueOrDefault<DateTime>("tokenExpiration",DateTime.MinValue), DateTime.Now) > 0 )
                {					
					AuthenticationToken = CrossSettings.Current.GetValueOrDefault<string>("authenticationKey", null);
                }
			}
            catch (Exception e)
            {				
                // Any failure while reading the settings leaves the token empty, so ReadyToSignIn
                // reports false.
                Console.WriteLine("Reset AuthenticationToken by exeption : " + e.ToString() );
                AuthenticationToken = string.Empty;
			}
		}

        public bool ReadyToSignIn
        {
            get
            {
                // True only for a non-empty token, whether it was restored or set by other code.
                return (!string.IsNullOrEmpty(AuthenticationToken));
            }
        }
		
		/// <summary>
		/// Inserts the Account, then a copy of the User. It returns true only when the server gave
		/// both rows an Id; exceptions from the inserts reach the caller.
		/// </summary>
		public async Task<bool> Register(Account account, User user, string pFrom = "")
		{
			var client = new MobileServiceClient(Preferences.AzureMobileServicesUrl);

			var authHandler = new AuthenticationHandler(Preferences.ZorgMsAppName, Preferences.ZorgMsAppKey);
			
			// The insert runs with CurrentUser set to the fixed Preferences.ZorgMsUid.
			client.CurrentUser = new MobileServiceUser(Preferences.ZorgMsUid);
			IMobileServiceTable<Account> accountTable = client.GetTable<Account>();

			await accountTable.InsertAsync(account);

			// The insert fills account.Id from the server reply, so null here means no row came
			// back, and the method returns false.
			if (account.Id != null)
			{
				User dUser = user;

                // Tagging the User for Notifications
                dUser.AddUniqueId();
                                                       	
                var authZumoHandler = new AuthenticationHandler();
						
				var userClient = new MobileServiceClient(Preferences.AzureMobileServicesUrl, authZumoHandler);
				IMobileServiceTable<User> userTable = userClient.GetTable<User>();				
				// dUser now points at the clone, so the Id check below reads the Id that the
				// insert wrote into the clone.
				dUser = dUser.CloneForSending();
				await userTable.InsertAsync(dUser);
	
				if (dUser.Id != null)
				{
					Xamarin.Insights.Track("CreateUser", new Dictionary<string, string> { { "Name", "XamForms" }, { "Platf", Xamarin.Forms.Device.OS.ToString() } });

					// pFrom names the caregiver who registers someone else: he stays signed in.
					if (!string.IsNullOrEmpty(pFrom) || await Login(account))
					{				
						// Reached when a non-empty pFrom skipped the login, or after a successful
						// login of the new account. A failed login only skips this logging;
						// registration still counts as done.
						Xamarin.Insights.Track( "RegisterUser");						
						RxStats.LogAction("Register", string.Empty, pFrom, string.Empty, string.Empty, string.Empty);
					}

					// Registreer de tags voor notificaties
					if (User != null)
					{
						// Uses whichever User is current: the new user after a login, or the
						// registering mantelzorger when pFrom kept their session.
						RegisterTags();
					}

					// Set on every successful insert, whether or not the login above ran or
					// succeeded.
					_IsAccountCreated = true;

					return true;
				}
			}

			return false;
		}
		#endregion

        // Registreer de tags voor notificaties
        public void RegisterTags(bool pUnregistrer = false)
        {
            // Defaults used when there is no User or role: a role tag of "undecided" and a patient
            // tag of "ptunlinked".
            string lTag = "undecided";
            string lPatientId = "ptunlinked";
            if (User != null && User.Role != null)
            {
                // The role tag is the role in lower case, while the comparisons below use the
                // upper-case role.
                lTag = User.Role.ToLower();
                if (User.Role == "MANTELZORGER")
                {
                    if (Patient != null)
                    {
                        // A mantelzorger with a loaded Patient gets "mz" plus the patient's unique
                        // id, so notifications can target everyone caring for that patient.
                        // Without a loaded Patient the tag is "mzunlinked".
                        lPatientId = "mz" + RxNotificationHub.GetUniqueUserID(Patient.Id);
                    }
                    else
                    {
                        lPatientId = "mzunlinked";
                    }
                }
                if (User.Role == "PATIENT")
                {
                    if (FriendService.Instance.Friends != null)
                    {
                        if (FriendService.Instance.Friends.Count > 0)
                        {
                            // A patient counts as linked as soon as the friend list has at least
                            // one entry.
                            lPatientId = "ptlinked";
                        }
                    }
                }
            }
            if (pUnregistrer)
            {
                // An empty tag array replaces all tags, so this device stops receiving tagged
                // notifications.
                RxNotificationHub.RegisterTags(new string[0]);
            }
            else
            {
                // Sends three tags: the user's unique id, the role tag and the patient tag. User
                // must be set here, because User.Id is read directly.
                RxNotificationHub.RegisterTags(new string[] {
                RxNotificationHub.GetUniqueUserID(User.Id),
                lTag,
                lPatientId
                });
            }
        }

        public void UnRegisterTags()
        {
            // Does nothing when no responders object exists.
            if (RxNotificationHub._Responders != null)
            {
                RxNotificationHub._Responders.DeactivateResponder();
            }
        }


        // app friends worden ook toegevoegd aan de contactenlijst
        public async Task AddFriendsToContacts(bool pUpdate = true, bool pShowMessage = true)
        {
            // Nothing happens without a signed-in User.
            if (AccountService.Instance.User != null)
            {
                // With pUpdate false, a call 10 minutes after the last rebuild is skipped and one
                // after 16 minutes runs. The timestamp is set before the awaits, so an overlapping
                // call inside the window is skipped too.
                if (pUpdate || (DateTime.Now > _LastTimeFriendsAdded.AddMinutes(15)))
                {
                    _LastTimeFriendsAdded = DateTime.Now;
                    // The contact list is rebuilt from scratch on every run.
                    ModelData.ClearContacts();

                    List<User> lFriends = new List<User>();
                    if (AccountService.Instance.User.IsMantelzorger)
                    {
                        // Eerst toevoegen samen zorgen voor
                        if (AccountService.Instance.Patient != null)
                        {
                            // The linked patient goes in first, so it leads the list.
                            ModelData.AddContact(AccountService.Instance.Patient);
                        }

                        if (pShowMessage)
                        {
                            DialogService.ShowLoading(Strings.RetrievingContacts);
                        }
                        // Fetches, with force, the friends of the patient returned by
                        // GetPatientId; for a mantelzorger without a loaded Patient this is the
                        // stored User.Patient id.
                        lFriends = await FriendService.Instance.GetPatientFriendsList(GetPatientId(), true);

                        foreach (User friend in lFriends)
                        {
                            // Skips the user themselves and the patient added above, so neither
                            // appears twice. The patient check reads Patient.Id.
                            if (friend.Id != AccountService.Instance.User.Id)
                            {
                                if (friend.Id != AccountService.Instance.Patient.Id)
                                {
                                    ModelData.AddContact(friend);
                                }
                            }
                        }
                        if (pShowMessage)
                        {
                            // Hidden only when it was shown, so pShowMessage false never touches
                            // the dialog.
                            DialogService.HideLoading();
                        }
                    }
                    else
                    {
                        // Eerst toevoegen samen zorgen voor
                        if (AccountService.Instance.Mantelzorger != null)
                        {
                            // For a patient, the linked mantelzorger is added first.
                            ModelData.AddContact(AccountService.Instance.Mantelzorger);
                        }

                        if (pShowMessage)
                        {
                            DialogService.ShowLoading(Strings.RetrievingContacts);
                        }
                        lFriends = await FriendService.Instance.GetPatientFriendsList(GetPatientId(), true);

                        foreach (User friend in lFriends)
                        {
                            if (friend.Id != AccountService.Instance.User.Id)
                            {
                                // The null check lets a patient without a mantelzorger still add
                                // all friends other than themselves.
                                if (AccountService.Instance.Mantelzorger == null || friend.Id != AccountService.Instance.Mantelzorger.Id)
                                {
                                    ModelData.AddContact(friend);
                                }
                            }
                        }
                        if (pShowMessage)
                        {
                            DialogService.HideLoading();
                        }
                    }
                }
            }
        }

 		/// <summary>
 		/// Returns an empty string, never null, when there is no User.
 		/// </summary>
 		public string GetUniqueId()
		{		
			if (User != null)
			{
				return User.UniqueId;
			}
			return string.Empty;			
		}
 		
		/// <summary>
		/// A patient's own unique id, otherwise the loaded Patient's, otherwise an empty string.
		/// </summary>
		public string GetPatientUniqueId()
		{		
			if (User != null)
			{
                if (User.IsPatient)
                {
                    return User.UniqueId;
                }
                else
                {
                    if (Patient != null)
                    {
                        return Patient.UniqueId;
                    }
                }
			}
			return string.Empty;			
		}

        /// <summary>
        /// Like GetPatientUniqueId but with record ids. It falls back to the stored User.Patient id
        /// when no Patient object is loaded, so it can return a patient id before GetUser has run.
        /// </summary>
        public string GetPatientId()
        {
            if (User != null)
            {
                if (User.IsPatient)
                {
                    return User.Id;
                }
                else
                {
                    if (Patient != null)
                    {
                        return Patient.Id;
                    }
                    return User.Patient;
                }
            }
            return string.Empty;
        }

        #region Login & Logout
        /// <summary>
        /// Logs in again from in-memory or saved credentials; KeepAlive's callback uses it to renew
        /// the session.
        /// </summary>
        public async Task<bool> Login(bool pForced = true)
		{
			bool lSuccess = false;

            // Haal de loginInfo op
            Akavache.BlobCache.ApplicationName = Preferences.ApplicationName;
            System.Console.WriteLine("Task<bool> Login ():BlobCache.Secure.Vacuum ()");
            System.Console.WriteLine("Task<bool> Login ():BlobCache.Secure.Vacuum done");

            LoginInfo info = null;
            try
            {
                if (_LoginInfo == null)
                {
                    // Reads the login saved under the service URL, which is the key every
                    // SaveLogin call in this class uses.
                    info = await BlobCache.Secure.GetLoginAsync(Preferences.AzureMobileServicesUrl);
                }
                else
                {
                    info = _LoginInfo;
                }
                if (info != null)
                {
                    // A case-insensitive match with Preferences.ZorgPwd marks a login saved by
                    // LoginByUserId, which stores that value as the password. In that case
                    // UserName holds a user id.
                    if (string.Compare(info.Password, Preferences.ZorgPwd, true) == 0 && !string.IsNullOrEmpty(info.UserName))
                    {
                        lSuccess = await LoginByUserId(info.UserName);
                    }
                    else
                    {
                        // Any other saved login is replayed as a normal username and password
                        // login.
                        Account account = new Account();
                        account.Username = info.UserName;
                        account.Password = info.Password;
                        lSuccess = await Login(account);
                    }
                }
                else
                {
                    // No saved login, for example after the 30 days from the last SaveLogin have
                    // passed, only shows this message and returns false.
                    DialogService.ShowError("Aanmelden verlopen.");
                }						                         
            }
            catch (Exception)
            {
                // Any exception from the cache or the login calls ends as a false result.
                System.Console.WriteLine("Aanmelden misukt...");
                lSuccess = false;
            }
			return lSuccess;
		}
		

		// Aanroep voor een nieuwe gebruiker
		public async Task<bool> Login(Account account)
		{
			bool lSuccess = false;
            // A second login while one is running returns the current signed-in state instead of
            // starting another.
            if (_IsBusy)
            {
                return _IsSignedIn;
            }
            _IsBusy = true;
			try
			{
				// Eerst opslaan want anders wordt het log record al VOOR de login opgeslagen
				ModelData._LastLoginName = account.Username;
				// Kept in ModelData so GetLastLoginAccount can rebuild this account later.
				ModelData._LastLoginWW = account.Password;

				// Insert either completes with true or throws, so a rejected login reaches the
				// catch below.
				if (await Insert(account, true)) // insert eerst met de juiste zorg applicatie identificatie
				{	
					lSuccess = await InitLogin(account);
				}				
				else
				{		
					// Credentials are saved for 30 days when the account has no subscription, so a
					// later login can reuse them.
					_SubscriptionExpired = !(account.HasSubscription);
					if (_SubscriptionExpired)
					{
						await BlobCache.Secure.SaveLogin(account.Username, account.Password, Preferences.AzureMobileServicesUrl, DateTimeOffset.Now.AddDays(30) );
					}
					lSuccess = false;
				}

			}
			catch (Exception e)
			{
                // Exceptions are reported as warnings and not rethrown; the result becomes false.
                Xamarin.Insights.Report(e, Xamarin.Insights.Severity.Warning);
				lSuccess = false;
			}

            // Reset on every path, because the catch does not rethrow.
            _IsBusy = false;

			return lSuccess;
		}

		// Aanroep voor een nieuwe gebruiker
		public async Task<bool> LoginTmp(Account account)
		{			
			bool lSuccess = false;
            _IsBusy = true;

			try
			{
				// Eerst opslaan want anders wordt het log record al VOOR de login opgeslagen
				ModelData._LastLoginName = account.Username;
				ModelData._LastLoginWW = account.Password;

				if (await InsertTmp(account, true)) // insert eerst met de juiste zorg applicatie identificatie
				{
					lSuccess = await InitLogin(account);
				}
				else
				{
					_SubscriptionExpired = !(account.HasSubscription);
					if (_SubscriptionExpired)
					{
						await BlobCache.Secure.SaveLogin(account.Username, account.Password, Preferences.AzureMobileServicesUrl, DateTimeOffset.Now.AddDays(30));
					}
					
					lSuccess = false;
				}
                
			}
			catch (Exception e)
			{
                Xamarin.Insights.Report(e, Xamarin.Insights.Severity.Warning);
				lSuccess = false;
			}
            _IsBusy = false;
            return lSuccess;
		}

		/// <summary>
		/// Rebuilds the account from the name and password that the last Login or LoginTmp stored
		/// in ModelData.
		/// </summary>
		public Account GetLastLoginAccount()
		{
            Account account = new Account();
            account.Username = ModelData._LastLoginName;
            account.Password = ModelData._LastLoginWW;
            return account;
		}	


		/// <summary>
		/// Logs in with only a user id. Login(bool) picks this path when the saved password equals
		/// Preferences.ZorgPwd.
		/// </summary>
		public async Task<bool> LoginByUserId(string userId)
		{
			bool lSuccess = false;
            if (_IsBusy)
            {
                // Same busy guard as Login(Account).
                return _IsSignedIn;
            }
            _IsBusy = true;
			try
			{                
				// Runs the server lookup "useridinit" with the user id before the account is read.
				if (await InsertByUserId(userId)) // insert eerst met de juiste zorg applicatie identificatie
				{
                    // The account is found by matching its Username to the user id.
                    Account account = await GetCurrentAccountByUserId(userId);
                    lSuccess = await InitLogin(account);
                    // Saves the user id with Preferences.ZorgPwd as the password, so Login(bool)
                    // recognises this login later. It is saved after InitLogin, which also saves
                    // the account's own username and password under the same key.
                    await BlobCache.Secure.SaveLogin(userId, Preferences.ZorgPwd, Preferences.AzureMobileServicesUrl, DateTimeOffset.Now.AddDays(30) );
				}				
				else
				{										
					lSuccess = false;
				}
			}
			catch (Exception e)
			{
                Xamarin.Insights.Report(e, Xamarin.Insights.Severity.Warning);
				lSuccess = false;
			}                   
            _IsBusy = false;
            return lSuccess;
		}

		/// <summary>
		/// Loads the whole session after a server login, in a fixed order, and sets _IsSignedIn.
		/// Any exception is reported and turned into false, and _IsBusy is cleared on exit,
		/// including when a login method called it.
		/// </summary>
		public async Task<bool> InitLogin(Account account)
		{
			bool lSuccess = false;
			// Account must be loaded before User, because GetCurrentUser looks up Account.UserId.
			// User must then be loaded before the Patient and Mantelzorger ids can be read.
			try
			{
				// Inlog proces					

				// bestaat ie
				Account = await GetCurrentAccount(account);

				// Haal de gegevens van de eigenaar op
				User = await GetCurrentUser();

				// Als er een patient is
				if (!string.IsNullOrEmpty(User.Patient))
				{
					// GetUser answers from UserCache when it can, so this may reuse a cached
					// object.
					Patient = await GetUser(User.Patient);
				}
				else
				{
					// Cleared explicitly so a patient from an earlier session does not remain.
					Patient = null;
				}

				// Als er een mantelzorger is
				if (!string.IsNullOrEmpty(User.Mantelzorger))
				{
					Mantelzorger = await GetUser(User.Mantelzorger);
				}
				else
				{
					// Same reset for the mantelzorger.
					Mantelzorger = null;
				}

                // initialize friends
                await FriendService.Instance.RefreshFriendsList();
                // The pending lists are refreshed after the friend list, which IsUserAFriend reads
                // further down.
                await FriendService.Instance.RefreshPendingFriendsList();
                await FriendService.Instance.RefreshPendingMyRequestList();

                //  initialize agenda's
                await AgendaService.Instance.RefreshList();
                // Agenda, user log and appointment log are loaded for the new session before the
                // credentials are saved.
                await UserlogService.Instance.RefreshList();
                await AppointmentlogService.Instance.RefreshList();

                // Credentials are kept for 30 days; Login(bool) reads them back.
                await BlobCache.Secure.SaveLogin(account.Username, account.Password, Preferences.AzureMobileServicesUrl, DateTimeOffset.Now.AddDays(30) );

                // The profile image and name are stored in settings; SetUserProfileImage keeps
                // them up to date.
                CrossSettings.Current.AddOrUpdateValue("profileImage", User.ProfileImage);
                CrossSettings.Current.AddOrUpdateValue("profileName", User.FullName);

                // Check if user can find his accounts
                bool lUpdate = false;
                if (Patient != null)
                {
                    // A linked patient who is no longer in the friend list is unlinked. lUpdate
                    // makes sure the change is written to the server later.
                    if (!FriendService.Instance.IsUserAFriend(Patient))
                    {
                        Patient = null;
                        User.Patient = string.Empty;
                        lUpdate = true;
                    }
                }
                if (Mantelzorger != null)
                {
                    // The same rule applies to the mantelzorger link.
                    if (!FriendService.Instance.IsUserAFriend(Mantelzorger))
                    {
                        Mantelzorger = null;
                        User.Mantelzorger = string.Empty;
                        lUpdate = true;
                    }
                }
                // The current token is also cached on the device for 30 days.
                await BlobCache.LocalMachine.InsertObject<string>("authenticationToken", AccountService.Instance.AuthenticationToken, DateTimeOffset.Now.AddDays(30));

				// Called with the defaults, so the contacts are always rebuilt and a loading
				// dialog is shown.
				await AddFriendsToContacts();

                // Set the user to moment user
                if (User.IsPatient)
                {
                    // A patient sees their own moments.
                    MomentUser = User;
                }
                else
                {
                    // A mantelzorger sees the linked patient's moments; this is null when no
                    // patient is linked.
                    MomentUser = Patient;
                }
                // Moments are loaded only after MomentUser is set, because the load depends on it.
                await MomentService.Instance.GetMomentsDb(true);

                // Created? then save
                if (User != null)
				{
					if (string.IsNullOrEmpty(User.CouplingCode))
					{
						// A user without a coupling code gets one derived from the user's id. The
						// new code is saved by the update below.
						User.CouplingCode = RxUtils.NewCouplingCode(User.Id);
						lUpdate = true;
					}
				}

                // The WM block runs only when the feature flag is on. Its timer and lists start
                // only when an account is found for this user.
                if (Preferences.WMTASK_ENABLED)
                {
                    await WMService.Instance.LoadResearch(true);
                    WMUser = await WMService.Instance.WMAccountGet(Account, User);
                    if (WMUser != null)
                    {
                        WMService.Instance.StartWMTimer();
                        await WMService.Instance.GetUserSubscriptions(true);
                        await WMService.Instance.GetUserTasks(true);                        
                    }
                }

				// One server update covers both the unlinking above and a new coupling code.
				if (lUpdate)
				{
					await AccountService.Instance.UpdateCurrentUser();
				}

				Dictionary<string, string> lDict = new Dictionary<string, string>();
				lDict.Add("Name", User.Name);
				lDict.Add("Email", Account.Email);

				if (User.IsMantelzorger)
				{					
					// The application type follows the role, so the rest of the app treats the
					// user as a mantelzorger or a patient.
					ModelSettings.ApplicationType = TApplicationType.MANTELZORGER;
				}
				else
				{
					ModelSettings.ApplicationType = TApplicationType.PATIENT;
				}

				// Identifies the session in Insights by username, with the user's name and email
				// attached.
				Xamarin.Insights.Identify(Account.Username, lDict);

				// Registreer de tags voor notificaties
				RegisterTags();

				lSuccess = true;
				_IsSignedIn = true;
				_SubscriptionExpired = false;

				// Example: a login at 14:20 on day D gives D+1 03:00. RequiresKeepAlive then turns
				// true after D+2 03:00, once more than one day has passed since that time.
				TimeKeepAlive = new DateTime(DateTime.Now.Year,DateTime.Now.Month,DateTime.Now.Day,3,0,0).AddDays(1);

                await UpdateMessageCount();

                // This check currently completes after a short delay and always returns true.
                await CheckSubscriptionAccount(Account.Username);

				RxStats.LogAction("Login", string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
            }
            catch (Exception e)
			{
                Xamarin.Insights.Report(e, Xamarin.Insights.Severity.Warning);
				lSuccess = false;
			}
            // Also clears the busy flag that Login(Account) or LoginByUserId set.
            _IsBusy = false;
            return lSuccess;
		}

		/// <summary>
		/// Does nothing unless a session is active. It clears server-side presence, stored tokens,
		/// the services and the notification tags.
		/// </summary>
		public void SignOut()
		{			
			if (_IsSignedIn)
			{
				RxStats.LogAction("Logout", string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                if (RxNotificationHub._Responders != null)
                {
                    // Runs only when a responders object exists.
                    RxNotificationHub._Responders.SignOffToEveryone();
                }
                AuthenticationToken = string.Empty;
				// The stored key and expiration are removed, so the next constructor run cannot
				// restore the token.
				CrossSettings.Current.Remove("authenticationKey");
				CrossSettings.Current.Remove("tokenExpiration");

				_IsSignedIn = false;
				_SubscriptionExpired = false;

                // Every data service and the contact list are cleared, so the next user starts
                // empty.
                FriendService.Instance.Clear();
                AgendaService.Instance.Clear();
                UserlogService.Instance.Clear();
                MomentService.Instance.Clear();
                AppointmentlogService.Instance.Clear();
                ModelData.ClearContacts();	
				
				// The links are cleared before the tag calls below, so the user is no longer
				// treated as linked.
				Patient = null;
				Mantelzorger = null;
                MomentUser = null;

                // Delete the unique tag
                UnRegisterTags();
                // pUnregistrer true sends an empty tag set. This has to run before User is
                // cleared, because RegisterTags reads it.
                RegisterTags(true);

                if (Preferences.WMTASK_ENABLED)
                {
                    WMUser = null;
                }

                // Account and User are cleared last, after every step that still reads them.
                Account = null;
                User = null;
            }
        }

        /// <summary>
        /// Does exactly what SignOut does.
        /// </summary>
        public void SignOutQuick()
        {
            SignOut();
        }

        #endregion

        /// <summary>
        /// Deletes the account row, the user row, all friendships on either side, and every moment
        /// with its media files. It returns true when all calls complete; exceptions reach the
        /// caller.
        /// </summary>
        public async Task<bool> DeleteAccount()
        {
            // The handler is built from the current user's unique id, Preferences.ZorgPwd and the
            // stored patient id, so User must be set.
            var authZumoHandler = new ZumoAuthHeaderHandler(User.UniqueId, Preferences.ZorgPwd, User.Patient);
            var client = new MobileServiceClient(Preferences.AzureMobileServicesUrl, authZumoHandler);

            // DeleteAccount
            // Delete account table
            IMobileServiceTable<Account> accountTable = client.GetTable<Account>();
            await accountTable.DeleteAsync(Account);

            // Delete user table
            IMobileServiceTable<User> userTable = client.GetTable<User>();
            await userTable.DeleteAsync(User);

            // DeleteFriendships
            // Delete from users_friendships
            IMobileServiceTable<Friendship> friendTable = client.GetTable<Friendship>();
            // Friendships are stored with the user on either side, so both User1Id and User2Id are
            // queried.
            List<Friendship> lFriendshipListUser1 = await friendTable.Where(u => u.User1Id == User.UniqueId).ToListAsync();
            foreach (Friendship aFriendship in lFriendshipListUser1)
            {
                await friendTable.DeleteAsync(aFriendship);
            }
            List<Friendship> lFriendshipListUser2 = await friendTable.Where(u => u.User2Id == User.UniqueId).ToListAsync();
            foreach (Friendship aFriendship in lFriendshipListUser2)
            {
                await friendTable.DeleteAsync(aFriendship);
            }

            // DeleteUserMoments
            IMobileServiceTable<Moment> momentTable = client.GetTable<Moment>();
            // User.Id is converted to an int for the comparison with Moment.UserId.
            List<Moment> lMomentList = await momentTable.Where(u => u.UserId == System.Convert.ToInt32(User.Id)).ToListAsync();

            
            foreach (Moment aMoment in lMomentList)
            {
                // The image, audio and thumbnail files are deleted before the moment row. Empty
                // fields are skipped.
                if (!string.IsNullOrEmpty(aMoment.Image))
                {
                    RxMediaService.Instance.DeleteFile(aMoment.Image);
                }
                if (!string.IsNullOrEmpty(aMoment.Audio))
                {
                    RxMediaService.Instance.DeleteFile(aMoment.Audio);
                }
                if (!string.IsNullOrEmpty(aMoment.Thumb))
                {
                    RxMediaService.Instance.DeleteFile(aMoment.Thumb);
                }
                await momentTable.DeleteAsync(aMoment);
            }
            return true;
        }
		
        /// <summary>
        /// True once more than one day has passed since TimeKeepAlive.
        /// </summary>
        public bool RequiresKeepAlive()
        {
            return (DateTime.Now - TimeKeepAlive).TotalDays > 1;
        }
		/// <summary>
		/// Starts a store inventory update whose callback logs in again. The IsCheckingAlive flag
		/// means only one update runs at a time.
		/// </summary>
		public async Task KeepAlive(bool pForce = false)
		{
            if (!IsCheckingAlive)
            {
                // Runs when there is internet and a keep-alive is due, or whenever pForce is set,
                // even without internet.
                if ((ModelSettings.HasInternet && RequiresKeepAlive()) || pForce)
                {                    
                    IsCheckingAlive = true;
                    DialogService.ShowLoading(Strings.Synchronize);

                    // The short delay gives the loading dialog time to appear, as the other 100 ms
                    // delays in this class do.
                    await System.Threading.Tasks.Task.Delay(100);

                    // The update finishes by calling BackgroundSubscriptionCheckUpdate, which
                    // hides the dialog.
                    Xamarin.Forms.DependencyService.Get<IAPService>().UpdateInventory(BackgroundSubscriptionCheckUpdate);
                }
            }
		}

        /// <summary>
        /// async void callback: it logs in again from the saved credentials, then hides the loading
        /// dialog and allows the next KeepAlive. pSuccess and pList are not read.
        /// </summary>
        async void BackgroundSubscriptionCheckUpdate(bool pSuccess, List<XMLIAProduct> pList)
        {
            // Zorg voor log in
            await AccountService.Instance.Login();

            DialogService.HideLoading();
            IsCheckingAlive = false;            
        }
        /// <summary>
        /// Sends a copy of pUser to the User table, with the custom date handling below. It returns
        /// true when the update completes; exceptions reach the caller.
        /// </summary>
        public async Task<bool> Update(User pUser)
		{
			// The handler uses the user's own unique id and patient id, so either the user or the
			// patient can be updated with it.
			var authZumoHandler = new ZumoAuthHeaderHandler(pUser.UniqueId, Preferences.ZorgPwd, pUser.Patient);
            var client = new MobileServiceClient(Preferences.AzureMobileServicesUrl, authZumoHandler);

            // The names of the date columns that RxDateTimeConverter handles.
            var mutableDateColumns = new List<string>() { "when", "scheduled", "completed", "acknowledged", "deadline" };
            // Dates are not parsed into DateTime automatically, property names are camel-cased,
            // and dates are written in the Microsoft date format.
            client.SerializerSettings = new MobileServiceJsonSerializerSettings()
            {
                DateParseHandling = DateParseHandling.None,
                CamelCasePropertyNames = true,
                DateFormatHandling = DateFormatHandling.MicrosoftDateFormat
            };
            client.SerializerSettings.Converters.Add(new RxDateTimeConverter(mutableDateColumns));

            IMobileServiceTable<User> userTable = client.GetTable<User>();            
			// Only the clone is sent, so pUser itself is not changed by the update.
			User lUser = pUser.CloneForSending();
            await userTable.UpdateAsync(lUser);
			return true;
		}

		public async Task<bool> UpdateCurrentUser()
		{
            if (User != null)
            {
                // SaveSettings and SaveCache run before Update clones the user, and LoadSettings
                // and LoadCache run after the server call returns. UpdateCurrentPatient uses the
                // same order.
                User.SaveSettings();
                User.SaveCache();
                bool lReturn = await Update(User);
                User.LoadSettings();
                User.LoadCache();
				return lReturn;
            }
            // False only when no User is set.
            return false;
		}

        public async Task<bool> UpdateCurrentPatient()
        {
            if (Patient != null)
            {
                Patient.SaveSettings();
                Patient.SaveCache();
                bool lReturn = await Update(Patient);
                Patient.LoadSettings();
                Patient.LoadCache();
                return lReturn;
            }
            // False only when no Patient is loaded.
            return false;
        }


		/// <summary>
		/// Changes the image locally at once and updates settings right away. The server update is
		/// queued on the main thread and not awaited, so its errors never reach this caller.
		/// </summary>
		public void SetUserProfileImage(string pString)
		{
			if (User != null)
			{
				User.ProfileImage = pString;
		        Device.BeginInvokeOnMainThread(async () =>
	                {
						await Update(User);
               	}
                );
				
				CrossSettings.Current.AddOrUpdateValue("profileImage", User.ProfileImage);
				CrossSettings.Current.AddOrUpdateValue("profileName", User.FullName);
            }
		}

		/// <summary>
		/// Same as SetUserProfileImage but for the patient, and without updating settings.
		/// </summary>
		public void SetPatientProfileImage(string pString)
		{
			if (Patient != null)
			{
				Patient.ProfileImage = pString;
                Device.BeginInvokeOnMainThread(async () =>
	                {
						await Update(Patient);
					}
                 );             
            }
        }

		#region private methods
		/// <summary>
		/// Runs a server lookup with the credentials. With isLogin it uses id "default" and the
		/// user and password parameters; otherwise it uses id "kt" and the kt and zorg parameters.
		/// It returns true once the lookup completes and lets exceptions reach the caller.
		/// </summary>
		private async Task<bool> Insert(Account account, bool isLogin, string pSendFrom = "" )
		{
			bool lReturn = false;

			var authHandler =  new AuthenticationHandler(Preferences.ZorgMsAppName, Preferences.ZorgMsAppKey);
			var client = new MobileServiceClient(Preferences.AzureMobileServicesUrl, authHandler);

			// The lookup runs with CurrentUser set to the fixed Preferences.ZorgMsUid and the
			// app-key handler.
			client.CurrentUser = new MobileServiceUser(Preferences.ZorgMsUid);
			IMobileServiceTable<Account> accountTable = client.GetTable<Account>();

			Dictionary<string, string> lSendData = new Dictionary<string, string> ();

            // "sendfrom" is always sent; it is empty unless pSendFrom is given, and the Login call
            // never passes it.
            lSendData.Add("sendfrom", pSendFrom );

			if (isLogin)
			{
                lSendData.Add("user", account.Username );
                lSendData.Add("password", account.Password );			
				await accountTable.LookupAsync( "default" , lSendData);
			}
            else
            {
				lSendData.Add("kt", account.Username);
				lSendData.Add("zorg", account.Password );
				await accountTable.LookupAsync("kt", lSendData);
            }			

			lReturn = true;
			
			return lReturn;
		}

		/// <summary>
		/// Runs the "tmplogin" lookup only when isLogin is true. With false it makes no request and
		/// still returns true.
		/// </summary>
		private async Task<bool> InsertTmp(Account account, bool isLogin)
		{
			bool lReturn = false;
			
			var authHandler =  new AuthenticationHandler(Preferences.ZorgMsAppName, Preferences.ZorgMsAppKey);
			var client = new MobileServiceClient(Preferences.AzureMobileServicesUrl, authHandler);
			
			client.CurrentUser = new MobileServiceUser(Preferences.ZorgMsUid);
			IMobileServiceTable<Account> accountTable = client.GetTable<Account>();			
			
			Dictionary<string, string> lSendData = new Dictionary<string, string> ();
			
			if (isLogin)
			{
                lSendData.Add("user", account.Username );
                lSendData.Add("password", account.Password );
				await accountTable.LookupAsync("tmplogin", lSendData);				
			}
			
			lReturn = true;
			
			return lReturn;
		}

		/// <summary>
		/// Runs the "useridinit" lookup for the user id and returns true unless the lookup throws.
		/// </summary>
		private async Task<bool> InsertByUserId(string pUserId)
		{
			bool lReturn = false;
			
			var authHandler =  new AuthenticationHandler(Preferences.ZorgMsAppName, Preferences.ZorgMsAppKey);
			var client = new MobileServiceClient(Preferences.AzureMobileServicesUrl, authHandler);
			
			client.CurrentUser = new MobileServiceUser(Preferences.ZorgMsUid);
			IMobileServiceTable<Account> accountTable = client.GetTable<Account>();			
			
			Dictionary<string, string> lSendData = new Dictionary<string, string> ();
            lSendData.Add("userid", pUserId);
            await accountTable.LookupAsync("useridinit", lSendData);
			
			lReturn = true;
			
			return lReturn;
		}

		/// <summary>
		/// Returns the newest of the accounts with this username, or null when there is none.
		/// Example: rows created at 10:00 and 11:00 give the 11:00 row. On equal times the first
		/// row is kept, because the comparison is strict. CreatedAt must be parsable by
		/// DateTime.Parse.
		/// </summary>
		private async Task<Account> GetCurrentAccount(Account account)
		{
			var authHandler =  new AuthenticationHandler(Preferences.ZorgMsAppName, Preferences.ZorgMsAppKey);
			var client = new MobileServiceClient(Preferences.AzureMobileServicesUrl, authHandler);
						
			IMobileServiceTable<Account> accountTable = client.GetTable<Account> ();
			
			//om de laatst ingevoegde account op te lezen obv gebruikersnaam
			var accountsList = await accountTable.Where (r => r.Username == account.Username).ToListAsync();

			Account lReturn = null;

			foreach (Account lAecount in accountsList)
			{
				if (lReturn == null)
				{
					lReturn = lAecount;
				}
				else
				{
					if (System.DateTime.Parse(lAecount.CreatedAt) > System.DateTime.Parse(lReturn.CreatedAt))
					{
						lReturn = lAecount;
					}
				}
			}

			return lReturn;
		}

		/// <summary>
		/// Same newest-row choice as GetCurrentAccount, but the user id is matched against
		/// Username.
		/// </summary>
		private async Task<Account> GetCurrentAccountByUserId(string userId)
		{
			var authHandler =  new AuthenticationHandler(Preferences.ZorgMsAppName, Preferences.ZorgMsAppKey);
			var client = new MobileServiceClient(Preferences.AzureMobileServicesUrl, authHandler);
			
			IMobileServiceTable<Account> accountTable = client.GetTable<Account> ();
			
			//om de laatst ingevoegde account op te lezen obv gebruikersnaam
			var accountsList = await accountTable.Where (r => r.Username == userId).ToListAsync();
			
			Account lReturn = null;
			
			foreach (Account lAecount in accountsList)
			{
				if (lReturn == null)
				{
					lReturn = lAecount;
				}
				else
				{
					if (System.DateTime.Parse(lAecount.CreatedAt) > System.DateTime.Parse(lReturn.CreatedAt))
					{
						lReturn = lAecount;
					}
				}
			}
			
			return lReturn;
		}

        /// <summary>
        /// Refreshes a user object that other code already holds, so every reference sees the new
        /// values.
        /// </summary>
        public async Task RefreshUser(User lUser)   
        {
            if (lUser != null)
            {
                // vervang eigen object andere instantie                
                User lUpdatedUser = await GetUser(lUser.Id);
                // Nothing changes when the lookup gives null. Because GetUser answers from
                // UserCache first, new values come from the server only when the user is not
                // cached.
                if (lUpdatedUser != null)
                {
                    // A JSON round trip copies every serialized field from the loaded user into
                    // lUser without replacing the object.
                    JsonConvert.PopulateObject(JsonConvert.SerializeObject(lUpdatedUser), lUser);
                    UserCache.UpdateCachedUser(lUser);
                }
            }
        }



        /// <summary>
        /// Looks up the row whose id is Account.UserId, so Account must be set first.
        /// </summary>
        private async Task<User> GetCurrentUser()
        {
            var authZumoHandler = new ZumoAuthHeaderHandler();
			
			var client = new MobileServiceClient(Preferences.AzureMobileServicesUrl, authZumoHandler);
			
			IMobileServiceTable<User> userTable = client.GetTable<User> ();
			
			//om de eigen gegevens op te lezen
			var user = await userTable.LookupAsync(Account.UserId);
			
			return user;
		}

        /// <summary>
        /// Replaces User with a new object from the server, unlike RefreshUser, which updates the
        /// object in place.
        /// </summary>
        public async Task RefreshCurrentUser()
        {
            User = await GetCurrentUser();
        }

        /// <summary>
        /// Does nothing without a Patient. Otherwise it replaces Patient with a new object loaded
        /// by its id, so references to the old object are not updated.
        /// </summary>
        public async Task RefreshCurrentPatient()
        {
            if (Patient != null)
            {
    			var authZumoHandler = new ZumoAuthHeaderHandler();
			
    			var client = new MobileServiceClient(Preferences.AzureMobileServicesUrl, authZumoHandler);
			
    			IMobileServiceTable<User> userTable = client.GetTable<User> ();
			
    			//om de eigen gegevens op te lezen
    			var user = await userTable.LookupAsync(Patient.Id);
                Patient = user;
            }
        }


		/// <summary>
		/// Same replacement for the mantelzorger.
		/// </summary>
		public async Task RefreshCurrentMantelzorger()
		{
			if (Mantelzorger != null)
			{
				var authZumoHandler = new ZumoAuthHeaderHandler();
				
				var client = new MobileServiceClient(Preferences.AzureMobileServicesUrl, authZumoHandler);
				
				IMobileServiceTable<User> userTable = client.GetTable<User> ();
				
				//om de eigen gegevens op te lezen
				var user = await userTable.LookupAsync(Mantelzorger.Id);
				Mantelzorger = user;
			}
		}

        // Patient find user!
        public async Task<User> GetUser(string pId)
        {
            // A cache hit returns without a network call. On a miss the user is loaded from the
            // server and put in the cache.
            User lUser = UserCache.GetCachedUser(pId);
            if (lUser != null)
            {
                return lUser;
            }

            var authZumoHandler = new ZumoAuthHeaderHandler();
			
			var client = new MobileServiceClient(Preferences.AzureMobileServicesUrl, authZumoHandler);
			
			IMobileServiceTable<User> userTable = client.GetTable<User> ();
			
			//om de patient op te lezen
			var user = await userTable.LookupAsync(pId);

            UserCache.PutUserInCache(user);

			return user;
		}

        // Patient find user!
        public async Task<User> GetUserByCode(string pCode)
        {
            // Returns the first user with this coupling code, or null when no row matches.
            var authZumoHandler = new ZumoAuthHeaderHandler();

            var client = new MobileServiceClient(Preferences.AzureMobileServicesUrl, authZumoHandler);

            IMobileServiceTable<User> userTable = client.GetTable<User>();

            //om de patient op te lezen
            var usersList = await userTable.Where(r => r.CouplingCode == pCode).ToListAsync();

            User lUser = null;
            if (usersList.Count > 0)
            {
                lUser = usersList[0];
            }

            return lUser;
        }

		/// <summary>
		/// Asks the user API for a confirmation code for the email. It returns "error" when
		/// ErrorCode ends non-zero and an empty string otherwise.
		/// </summary>
		public async Task<string> RequestConfirmcode(string pEmail)
        {
            RxWebFileReader lFileReader = new RxWebFileReader(string.Empty, false);

            // The email is Base64-encoded in the query string, as in the other user API calls.
            string lSendData = "?getConfirmCode=true&email=" + RxConversion.Base64Encode(pEmail);

            AccountService.ErrorCode = 0;
			bool lSuccess = await lFileReader.Load(Preferences.AzureMobileServicesUrl + "api/userapi", lSendData);

            if (lSuccess)
            {
                // Each result line is parsed into parameters. When several lines carry an error
                // value, the last one is kept.
                List<string> lList = lFileReader.ParseRXList("result", "rxlist");
                foreach (string lLine in lList)
                {
                    Dictionary<string, dynamic> lParams = RxConversion.StringToParams(lLine);

                    // Controle op errorcode
                    if (lParams.ContainsKey("error"))
                    {
						AccountService.ErrorCode = RxConversion.ExtractIntParam( lParams, "error", 0 );
						Console.WriteLine("RequestPasswordChange: " + AccountService.ErrorCode.ToString() );
                    }
                }
            }
            else
            {
                // A failed load counts as error 1, so the method returns "error".
                AccountService.ErrorCode = 1; // geen verbinding
            }
			return (AccountService.ErrorCode != 0) ? "error" : string.Empty;
        }

        // Patient find user!
        public async Task<bool> AccountExists(string pEmail)
        {
			// Returns true only when a result line has an error value of 0. A failed load or a
			// reply with no error line gives false and leaves ErrorCode at 0.
			AccountService.ErrorCode = 0;

			RxWebFileReader lFileReader = new RxWebFileReader(string.Empty, false);

            string lSendData = "?getConfirmUsername=true&email=" + RxConversion.Base64Encode(pEmail);

            bool lSuccess = await lFileReader.Load(Preferences.AzureMobileServicesUrl + "api/userapi", lSendData );

            if (lSuccess)
			{
				List<string> lList = lFileReader.ParseRXList("result", "rxlist");
				foreach (string lLine in lList)
				{
					Dictionary<string, dynamic> lParams = RxConversion.StringToParams(lLine);
					
					// Controle op errorcode
					if (lParams.ContainsKey("error"))
					{
						AccountService.ErrorCode = RxConversion.ExtractIntParam( lParams, "error", 0 );
                        // Stops at the first line that has an error value.
                        return (AccountService.ErrorCode == 0);
					}
				}
			}
            return false;
        }

        // Patient send request
        public async Task<bool> AccountChangePassword(string pEmail, string pPassword, string pConfirmCode)
        {
            // Same pattern as AccountExists, sending the new password and the confirmation code
            // Base64-encoded.
            AccountService.ErrorCode = 0;

            RxWebFileReader lFileReader = new RxWebFileReader(string.Empty, false);

            string lSendData = "?getConfirmNewPwd=true&email=" + RxConversion.Base64Encode(pEmail) + "&pwd=" + RxConversion.Base64Encode(pPassword) + "&code=" + RxConversion.Base64Encode(pConfirmCode);

            bool lSuccess = await lFileReader.Load(Preferences.AzureMobileServicesUrl + "api/userapi", lSendData);

			if (lSuccess)
			{
				List<string> lList = lFileReader.ParseRXList("result", "rxlist");
				foreach (string lLine in lList)
				{
					Dictionary<string, dynamic> lParams = RxConversion.StringToParams(lLine);
					
					// Controle op errorcode
					if (lParams.ContainsKey("error"))
					{
						AccountService.ErrorCode = RxConversion.ExtractIntParam( lParams, "error", 0 );
                        return (AccountService.ErrorCode == 0);
					}
				}
			}
            return false;
        }

		// Patient find user!
		public async Task<bool> RequestCreateTempPatient()
		{
			// Asks the server to create a temporary patient for the current user. It returns true
			// when ErrorCode stays 0; an exception or a failed load sets it to 1.
			bool lSuccess = false;
			try
			{
				RxWebFileReader lFileReader = new RxWebFileReader(string.Empty, false);
				
				// Unlike the Base64 values elsewhere, the user id is URL-encoded. User must be
				// set.
				string lSendData = "?createTempPatient=true&userid=" + System.Web.HttpUtility.UrlEncode(AccountService.Instance.User.Id) + "&ios=" + Preferences._IOS;

				AccountService.ErrorCode = 0;

			    lSuccess = await lFileReader.Load(Preferences.AzureMobileServicesUrl + "api/userapi", lSendData);								
				if (lSuccess)
				{
					List<string> lList = lFileReader.ParseRXList("result", "rxlist");
					foreach (string lLine in lList)
					{
						Dictionary<string, dynamic> lParams = RxConversion.StringToParams(lLine);
						
						// Controle op errorcode
						if (lParams.ContainsKey("error"))
						{
							AccountService.ErrorCode = RxConversion.ExtractIntParam( lParams, "error", 0 );
						}
					}
				}
				else
				{
					AccountService.ErrorCode = 1;
				}
			}
			catch (Exception e)
			{
				Console.WriteLine("Exception : " + e.ToString());
				AccountService.ErrorCode = 1;
			}
			return (AccountService.ErrorCode == 0);
		}

		/// <summary>
		/// Reloads the session after a change to pUser and repairs the patient and mantelzorger
		/// links. It returns false when no one is signed in and true once the checks finish.
		/// </summary>
		public async Task<bool> CheckAccountIsValid(User pUser)
		{
			// Waits one second first on platforms other than iOS.
			if (!Preferences._IOS)
			{
				await Task.Delay(1000);
			}

			if (_IsSignedIn && User != null)
			{
				// Reloads only the record that pUser refers to, whether the user or the patient.
				if (User.Id == pUser.Id)
				{
					await AccountService.Instance.RefreshCurrentUser();
				}
				else if (AccountService.Instance.Patient != null && AccountService.Instance.Patient.Id == pUser.Id)
				{
					await AccountService.Instance.RefreshCurrentPatient();
				}

                await FriendService.Instance.RefreshFriendsList();

                await FriendService.Instance.RefreshPendingFriendsList();

                await FriendService.Instance.RefreshPendingMyRequestList();
				

				if (AccountService.Instance.User.IsPatient)
				{			
					if (AccountService.Instance.Mantelzorger != null)
					{
						// A patient drops a mantelzorger who is no longer a friend. When none is
						// left, the first mantelzorger among the friends becomes the link.
						if (!FriendService.Instance.IsUserAFriend(AccountService.Instance.Mantelzorger))
						{
							AccountService.Instance.User.Mantelzorger = string.Empty;
							AccountService.Instance.Mantelzorger = null;
						}
					}

					if (string.IsNullOrEmpty(AccountService.Instance.User.Mantelzorger))
					{
						User lMantelzorger = FriendService.Instance.GetFirstMantelzorger();
						if (lMantelzorger != null)
						{
							AccountService.Instance.User.Mantelzorger = lMantelzorger.Id; 
							AccountService.Instance.Mantelzorger = lMantelzorger;
						}
					}

					// A patient always sees their own moments.
					AccountService.Instance.MomentUser = AccountService.Instance.User;
				}
                else
                {
                    if (AccountService.Instance.Patient != null)
                    {
                        // A mantelzorger drops a patient who is no longer a friend, and with it
                        // the moment user.
                        if (!FriendService.Instance.IsUserAFriend(AccountService.Instance.Patient))
                        {
                            AccountService.Instance.User.Patient = string.Empty;
                            AccountService.Instance.Patient = null;
                            AccountService.Instance.MomentUser = null;
                        }
                    }
                    if (AccountService.Instance.Patient != null)
                    {
                        // The objects are compared as references, so a Patient replaced by a
                        // refresh also reloads the moments.
                        if (AccountService.Instance.MomentUser == null || AccountService.Instance.MomentUser != AccountService.Instance.Patient)
                        {
							// Set moment user correct
							AccountService.Instance.MomentUser = AccountService.Instance.Patient;

							await MomentService.Instance.GetMomentsDb(true);
                                          
							System.Console.WriteLine("Forced MomentUser Update with new moments!");
                        }
                    }
                    
                }


                if (AccountService.Instance.User.IsPatient)
                {
                    // Check for mantelzorger
                    if (!string.IsNullOrEmpty(AccountService.Instance.User.Mantelzorger))
                    {
                        if (AccountService.Instance.Mantelzorger == null)
                        {
                            AccountService.Instance.Mantelzorger = await AccountService.Instance.GetUser(AccountService.Instance.User.Mantelzorger);
                        }
                    }
                    // A patient's record is always saved, which stores any mantelzorger change
                    // made above.
                    await AccountService.Instance.UpdateCurrentUser();
                }
                else
                {
                    // Check for patient!
                    if (!string.IsNullOrEmpty(AccountService.Instance.User.Patient))
                    {
                        if (AccountService.Instance.Patient == null)
                        {
                            // A mantelzorger with only a stored patient id loads the patient, then
                            // saves their own record and, if the patient was found, the patient's
                            // record.
                            AccountService.Instance.Patient = await AccountService.Instance.GetUser(AccountService.Instance.User.Patient);
                            await AccountService.Instance.UpdateCurrentUser();
                            if (AccountService.Instance.Patient != null)
                            {
                                await AccountService.Instance.UpdateCurrentPatient();
                            }
                        }
                    }
                }



                // Contacts are always rebuilt, without a loading dialog.
                await AccountService.Instance.AddFriendsToContacts(true, false);

				await UpdateMessageCount();

                return true;
			}
			return false;
		}

		/// <summary>
		/// Redeems a subscription code for a user id. It returns the server's date only when the
		/// error value is non-zero, and an empty string otherwise.
		/// </summary>
		public async Task<string> RequestUseSubscriptionCode(string pUserId, string pCode)
		{
			RxWebFileReader lFileReader = new RxWebFileReader(string.Empty, false);
			
            // The local time is sent in RFC 1123 form ("R") and URL-encoded.
            string lSendData = "?useCode=true&userid=" + RxConversion.Base64Encode(pUserId) + "&code=" + RxConversion.Base64Encode(pCode) + "&date=" + System.Web.HttpUtility.UrlEncode(System.DateTime.Now.ToString("R"));
			string lNewDate = string.Empty;
			AccountService.ErrorCode = 0;
			bool lSuccess = await lFileReader.Load(Preferences.AzureMobileServicesUrl + "api/subscriptionapi", lSendData);
			if (lSuccess)
			{
				List<string> lList = lFileReader.ParseRXList("result", "rxlist");
				foreach (string lLine in lList)
				{
					Dictionary<string, dynamic> lParams = RxConversion.StringToParams(lLine);
					
					// Controle op errorcode
					if (lParams.ContainsKey("error"))
					{
						AccountService.ErrorCode = RxConversion.ExtractIntParam( lParams, "error", 0 );
						// The date is read only when an error code is set.
						if (AccountService.ErrorCode != 0)
						{
                            lNewDate = RxConversion.ExtractStringParam(lParams, "date", string.Empty);
						}
						Console.WriteLine("RequestPasswordChange: " + AccountService.ErrorCode.ToString() );
					}
				}
			}
			else
			{
				AccountService.ErrorCode = 1; // geen verbinding
			}

			return lNewDate;
		}

        /// <summary>
        /// Same request as RequestUseSubscriptionCode, but by username. Here the date is read
        /// whenever the line has an error value.
        /// </summary>
        public async Task<string> RequestUseSubscriptionCodeByUserName(string pUsername, string pCode)
        {
            RxWebFileReader lFileReader = new RxWebFileReader(string.Empty, false);

            string lSendData = "?useCode=true&username=" + RxConversion.Base64Encode(pUsername) + "&code=" + RxConversion.Base64Encode(pCode) + System.Web.HttpUtility.UrlEncode("&date=" + System.DateTime.Now.ToString("R"));
            string lNewDate = string.Empty;
            AccountService.ErrorCode = 0;
            bool lSuccess = await lFileReader.Load(Preferences.AzureMobileServicesUrl + "api/subscriptionapi", lSendData);
            if (lSuccess)
            {
                List<string> lList = lFileReader.ParseRXList("result", "rxlist");
                foreach (string lLine in lList)
                {
                    Dictionary<string, dynamic> lParams = RxConversion.StringToParams(lLine);

                    // Controle op errorcode
                    if (lParams.ContainsKey("error"))
                    {
                        AccountService.ErrorCode = RxConversion.ExtractIntParam(lParams, "error", 0);
                        lNewDate = RxConversion.ExtractStringParam(lParams, "date", string.Empty);
                        Console.WriteLine("RequestPasswordChange: " + AccountService.ErrorCode.ToString());
                    }
                }
            }
            else
            {
                AccountService.ErrorCode = 1; // geen verbinding
            }

            return lNewDate;
        }

        /// <summary>
        /// Posts an in-app purchase as a JSON string to the subscription API and returns the date
        /// from the reply. The request and response calls are synchronous.
        /// </summary>
        public async Task<string> RequestSubscriptionPurchaseCode(string pUsername, RxIAPurchase pPurchase)
		{
			string lToken = pPurchase._PurchaseToken;
			string lNewDate = string.Empty;
			AccountService.ErrorCode = 0;

			// The username, receipt id and product id are Base64-encoded; the token, state,
			// quantity, iOS flag and dates are inserted as they are.
			string lData = "{ \"purchasecode\":\"True\",\"username\":\"" + RxConversion.Base64Encode(pUsername) + "\", \"receiptid\":\"" + RxConversion.Base64Encode(pPurchase._TransactionId) + "\",\"ios\":\"" + Preferences._IOS + "\",\"receiptexpirationdate\":\"" + pPurchase._ExpirationDate.ToString("R") + "\",\"date\":\"" + System.DateTime.Now.ToString("R") + "\",\"ptoken\":\"" + lToken + "\",\"pstate\":\"" + pPurchase._PurchaseState + "\",\"productid\":\"" + RxConversion.Base64Encode(pPurchase._ProductId) + "\",\"quantity\":\"" + pPurchase._Quantity + "\"}";
			
		
			try
			{
				HttpWebRequest lRequest = (HttpWebRequest)WebRequest.Create(Preferences.AzureMobileServicesUrl + "api/subscriptionapi");
				lRequest.Method = "POST";
				// The content is encoded as ASCII, and ContentLength is the number of bytes
				// written.
				byte[] lPostBytes = System.Text.Encoding.ASCII.GetBytes(lData);
				
				lRequest.ContentType = "application/json";
				lRequest.ContentType = "text/html";
				lRequest.ContentLength = lPostBytes.Length;
				
				Stream lRequestStream = lRequest.GetRequestStream();
				lRequestStream.Write(lPostBytes, 0, lPostBytes.Length);
				lRequestStream.Close();
				
				await Task.Delay(10);

				// Blocks until the server answers; any network error goes to the catch.
				HttpWebResponse lResponse = (HttpWebResponse)lRequest.GetResponse();           
				Stream lStream = lResponse.GetResponseStream();
				StreamReader lStreamReader = new StreamReader(lStream, System.Text.Encoding.Default);
				
				if (lStreamReader != null)
				{
					string lResponseString = lStreamReader.ReadToEnd();
					
					// The reply is parsed with the same result and rxlist format as the other
					// requests.
					List<string> lList = RxWebFileReader.ParseRXListFromString( lResponseString, "result", "rxlist");
					foreach (string lLine in lList)
					{
						Dictionary<string, dynamic> lParams = RxConversion.StringToParams(lLine);
						
						// Controle op errorcode
						if (lParams.ContainsKey("error"))
						{
							AccountService.ErrorCode = RxConversion.ExtractIntParam( lParams, "error", 0 );
							lNewDate = RxConversion.ExtractStringParam( lParams, "date", string.Empty );
						}
					}
				}
				else
				{
					AccountService.ErrorCode = 1;
				}
				lStreamReader.Close();
				lStream.Close();
				lResponse.Close();
				
			}
			catch (Exception e)
			{
				// Any failure gives an empty date and error 1.
				lNewDate = string.Empty;
				Console.WriteLine( e.ToString() );
				AccountService.ErrorCode = 1;
			}
			return lNewDate;
		}

		/// <summary>
		/// Asks the server about the purchases of a username and returns the date from the reply,
		/// with the same error handling as the other subscription calls.
		/// </summary>
		public async Task<string> RequestCheckSubscriptionsOfUsername(string pUsername)
		{
			RxWebFileReader lFileReader = new RxWebFileReader(string.Empty, false);
			
			// Also sends the iOS and simulator flags and the local time.
			string lSendData = "?checkuserpurchase=true" + "&username=" + RxConversion.Base64Encode(pUsername) + "&ios=" + Preferences._IOS + "&date=" + System.Web.HttpUtility.UrlEncode(System.DateTime.Now.ToString("R")) + "&sim=" + Preferences._Simulator;

			string lNewDate = string.Empty;
			AccountService.ErrorCode = 0;
		    bool lSuccess = await lFileReader.Load(Preferences.AzureMobileServicesUrl + "api/subscriptionapi", lSendData);
			if (lSuccess)
			{
				List<string> lList = lFileReader.ParseRXList("result", "rxlist");
				foreach (string lLine in lList)
				{
					Dictionary<string, dynamic> lParams = RxConversion.StringToParams(lLine);

					// Controle op errorcode
					if (lParams.ContainsKey("error"))
					{
						AccountService.ErrorCode = RxConversion.ExtractIntParam( lParams, "error", 0 );
						lNewDate = RxConversion.ExtractStringParam( lParams, "date", string.Empty );
					}
				}
			}
			else
			{
				AccountService.ErrorCode = 1;
			}
			return lNewDate;

		}

        /// <summary>
        /// Sends the data of a restored purchase to the server and returns the date from the reply.
        /// </summary>
        public async Task<string> RequestRestorePurchase(string pUsername, RxIAPurchase pPurchase)
		{			
			RxWebFileReader lFileReader = new RxWebFileReader(string.Empty, false);

			string lSendData = "?restorepurchase=true" + "&username=" + RxConversion.Base64Encode(pUsername) + "&receiptid=" + RxConversion.Base64Encode(pPurchase._TransactionId) + "&ios=" + Preferences._IOS + "&receiptexpirationdate=" + System.Web.HttpUtility.UrlEncode(pPurchase._ExpirationDate.ToString("R") + "&date=" + System.DateTime.Now.ToString("R")) + "&ptoken=" + RxConversion.Base64Encode(pPurchase._PurchaseToken) + "&pstate=" + pPurchase._PurchaseState + "&productid=" + RxConversion.Base64Encode(pPurchase._ProductId) + "&quantity=" + pPurchase._Quantity;
			string lNewDate = string.Empty;
			AccountService.ErrorCode = 0;
			bool lSuccess = await lFileReader.Load(Preferences.AzureMobileServicesUrl + "api/subscriptionapi", lSendData);
			if (lSuccess)
			{
				List<string> lList = lFileReader.ParseRXList("result", "rxlist");
				foreach (string lLine in lList)
				{
					Dictionary<string, dynamic> lParams = RxConversion.StringToParams(lLine);

					// Controle op errorcode
					if (lParams.ContainsKey("error"))
					{
						AccountService.ErrorCode = RxConversion.ExtractIntParam( lParams, "error", 0 );
						lNewDate = RxConversion.ExtractStringParam( lParams, "date", string.Empty );
					}
				}
			}
			else
			{
				AccountService.ErrorCode = 1;
			}
			return lNewDate;
		}
		
		/// <summary>
		/// Always returns true after a short delay.
		/// </summary>
		async public Task<bool> CheckSubscriptionAccount(string pUsername)
		{
			await Task.Delay(10);
			return true;
		}


        /// <summary>
        /// Counts the friends' messages for the patient given by GetPatientId and keeps the result
        /// in MessageCount.
        /// </summary>
        public async Task<int> UpdateMessageCount()
        {
            MessageCount =  await FriendService.Instance.GetMessageCountFriends(GetPatientId());
            return MessageCount;
        }

        /// <summary>
        /// Takes the count for a single sender's unique id and overwrites MessageCount with it.
        /// </summary>
        public async Task<int> CheckFromUniqueIdAndUpdateMessageCount(string pId)
        {
            MessageCount = await FriendService.Instance.GetFromUserUniqueIdMessageCount(pId);
            return MessageCount;
        }

        /// <summary>
        /// Couples the current user to the patient who owns the code. It shows a dialog on every
        /// failure and returns true only after the full refresh.
        /// </summary>
        public async Task<bool> ConnectCurrentUserToCouplingCode(string pCode, RxBoolChangedHandler pOnKoppelingEvent)
        {
            // Spaces are removed, and an eight-character code without a dash gets one after the
            // fourth character: "1234 5678" becomes "12345678" and then "1234-5678".
            pCode = pCode.Replace(" ", string.Empty);
			if (!pCode.Contains("-"))
			{
				if (pCode.Length == 8)
				{
					pCode = pCode.Insert(4, "-");
				}
			}
            DialogService.ShowLoading(string.Empty);
            // Each ShowLoading is followed by a 100 ms delay so the dialog has time to appear.
            await System.Threading.Tasks.Task.Delay(100); // Needed because ShowLoading rendering is sometimes not shown

			User lFoundUser = await AccountService.Instance.GetUserByCode(pCode);
                                             
            DialogService.HideLoading();

            await System.Threading.Tasks.Task.Delay(100);
            if (lFoundUser != null)
            {
                // Only a user who is not a mantelzorger can be coupled this way; a mantelzorger
                // code gets the alert below.
                if (!lFoundUser.IsMantelzorger)
                {
                    DialogService.ShowLoading(string.Empty);
                    
					await System.Threading.Tasks.Task.Delay(100); // Needed because ShowLoading rendering is sometimes not shown


					bool lResult = await FriendService.Instance.CreateFriendshipByCode(pCode);
                    DialogService.HideLoading();
                    await System.Threading.Tasks.Task.Delay(100);
                    // Success needs both a true result and an empty FriendService error code.
                    if (string.IsNullOrEmpty(FriendService.Instance.ErrorCode) && lResult)
                    {
                        // Created? then save
                        DialogService.ShowLoading(Strings.EditCouplings);
                        await System.Threading.Tasks.Task.Delay(100); // Needed because ShowLoading rendering is sometimes not shown
                            
                        // The link is set locally and then saved with UpdateCurrentUser.
                        // MomentUser switches to the new patient.
                        Patient = lFoundUser;
                        User.Patient = lFoundUser.Id;

                        // Refresh Moment Handler
                        MomentUser = lFoundUser;

                        await UpdateCurrentUser();

                        // Fix 28 06 2016 --> update the mentelzorger id in the account
                        if (lFoundUser.IsPatient)
                        {
                            // A patient without a mantelzorger gets this user as their
                            // mantelzorger, saved on the patient's record.
                            if (string.IsNullOrEmpty(lFoundUser.Mantelzorger))
                            {
                                lFoundUser.Mantelzorger = User.Id;
                                await AccountService.Instance.Update(lFoundUser);
                            }
                        }

                        // Indien koppeling nu means patient dan mantelzorger true
                        RegisterTags();

                        // After coupling, the friends, pending requests, agenda and logs are
                        // reloaded, and known contacts are connected automatically.
                        await FriendService.Instance.RefreshFriendsList();

                        await FriendService.Instance.RefreshPendingFriendsList();

                        await FriendService.Instance.RefreshPendingMyRequestList();

                        await AgendaService.Instance.RefreshList();
                        await UserlogService.Instance.RefreshList();
                        await AppointmentlogService.Instance.RefreshList();
                        // Koppel available contacts aan gebruikers
                        await InstellingenViewKoppelen.AutoConnectAvailableContacts();

						// The caller's handler is told about the new coupling before the
						// notification wait.
						if (pOnKoppelingEvent != null)
						{
							pOnKoppelingEvent.Invoke(true);
						}

                        if (!Preferences._Simulator)
                        {
                            // Outside the simulator, waits up to 10 seconds, checking once per
                            // second, for the notification hub. It carries on after the timeout.
                            int lTimeOut = 0;
                            while (lTimeOut < 10)
                            {
                                if (RxNotificationHub.isReady)
                                {
                                    break;
                                }
                                await Task.Delay(1000);
                                ++lTimeOut;
                            }
                        }

                        // Sends an update message for the patient's unique id once the hub is
                        // ready or the wait has ended.
                        InstellingenViewKoppelen.SendUserUpdateMsg(AccountService.Instance.GetPatientUniqueId(), false );

						DialogService.HideLoading();
                        return true;
                    }

                }
                else
                {
                    // Alleen voor patienten
                    DialogService.Alert(Strings.ErrorTitle, string.Format(Strings.ErrorFriendshipUserIsMantelzorger, pCode));
                    return false;
                }

            }
            else
            {
                DialogService.Alert(Strings.ErrorTitle, string.Format(Strings.ErrorFriendshipInvalidUserByCode, pCode));
                return false;
            }

            // Reached only when creating the friendship failed. Known error codes get their own
            // alert; any other code returns false without a message.
            if (FriendService.Instance.ErrorCode == Strings.ERRORCODE_NOT_FOUND )
            {
                DialogService.Alert(Strings.ErrorTitle, string.Format(Strings.ErrorFriendshipInvalidUserByCode, pCode));
            }
            else if (FriendService.Instance.ErrorCode == Strings.ERRORCODE_DUPLICATE )
            {
				DialogService.Alert( Strings.ErrorTitle, string.Format(Strings.ErrorFriendshipDuplicateUserByCode, pCode));
            }
            else if (FriendService.Instance.ErrorCode == Strings.ERRORCODE_IS_USER )
            {
                DialogService.Alert( Strings.ErrorTitle, string.Format(Strings.ErrorFriendshipIsUserByCode, pCode));
            }
            return false;
        }

        /// <summary>
        /// Sends a coupling request to a patient by username, with the current user's coupling
        /// code. An empty name shows an alert and returns false.
        /// </summary>
        public async Task<bool> InviteUserForCoupling(string pUsername)
        {
            // Controleer file!
            if (string.IsNullOrEmpty(pUsername))
            {
                DialogService.Alert(Strings.ErrorTitle, string.Format(Strings.ErrorGegevensNietCompleet , pUsername));
            }
            else
            {
                bool lResult = await FriendService.Instance.RequestFromPatient(pUsername, AccountService.Instance.User.CouplingCode);
                // Success needs both a true result and an empty FriendService error code.
                if (string.IsNullOrEmpty(FriendService.Instance.ErrorCode) && lResult)
                {
                    return true;
                }

                // Maps the known FriendService error codes to alerts; any other failure returns
                // false silently.
                if (FriendService.Instance.ErrorCode == Strings.ERRORCODE_NOT_FOUND)
                {
                    DialogService.Alert(Strings.ErrorTitle, string.Format(Strings.ErrorFriendshipInvalidUser, pUsername));
                }
                else if (FriendService.Instance.ErrorCode == Strings.ERRORCODE_DUPLICATE)
                {
                    DialogService.Alert(Strings.ErrorTitle, string.Format(Strings.ErrorFriendshipDuplicateUser, pUsername));
                }
                else if (FriendService.Instance.ErrorCode == Strings.ERRORCODE_IS_USER)
                {
                    DialogService.Alert(Strings.ErrorTitle, string.Format(Strings.ErrorFriendshipIsUser, pUsername));
                }
            }
            return false;
        }
		#endregion
	}	
}
