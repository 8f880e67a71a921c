/*
 * Runs app start-up and sign-in as a named-state machine (mStates), then hands off to the home,
 * login, sign-up, pay-wall or welcome page. Each State* method is an update callback that polls
 * AccountService flags, fires async work without awaiting it, and moves on with Next, Request or
 * Goto. Async results come back through shared fields (_GetLoginInfoFailed,
 * AccountService.Instance._LoginInfo, _IsSignedIn, _IsBusy), which later states poll on each tick.
 * Outside code reaches the page through the static mThis and re-enters the machine with
 * ResetStates, Signout, RetryLogin, GotoHome or GotoWaitLogin.
 */
using Acr.UserDialogs;
using Akavache;
using Splat;
using System;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using XLabs.Serialization.ServiceStack;
using System.Net.Http;
using Newtonsoft.Json;

namespace Dementia
{
	public class RxInitPage : ContentPage
	{
		public static RxIAProduct _ProductSelected = null;

		/// <summary>
		/// The order matters: mThis is published first, InitStates registers the states and selects
		/// StateInit, Create builds the _LoadingImage that LoadScreen needs, and only then does the
		/// machine start.
		/// </summary>
		public RxInitPage()
		{
			mThis = this;

			NavigationPage.SetHasNavigationBar(this, false);

			InitStates();

			Create();

			LoadScreen();

			mStates.Start(500);
		}
		
		/// <summary>
		/// Fire-and-forget: callers get control back at the first await, so StateGetLoginInfoCache
		/// reads the outcome later from _GetLoginInfoFailed and AccountService.Instance._LoginInfo.
		/// </summary>
		public async void GetLoginInfo ()
		{
			// A second call while a lookup is still pending returns at once and starts no new
			// lookup.
			if (_GetLoginReentrancy) {
				return;
			}

			_GetLoginReentrancy = true;

			// Cleared synchronously before the first await, which is why StateGetLoginInfoCache
			// saves the old value before calling.
			_GetLoginInfoFailed = false;

			Console.WriteLine("GetLoginInfo..");

			try {

				LoginInfo out_LoginInfo = null;

				AsyncSubject<LoginInfo> result = BlobCache.Secure.GetLoginAsync (Preferences.AzureMobileServicesUrl).GetAwaiter ();

				out_LoginInfo = await result;

				// A null result is stored before the next line dereferences it; the
				// NullReferenceException then lands in the catch and marks the attempt as failed.
				AccountService.Instance._LoginInfo = out_LoginInfo;

				Console.WriteLine ("GetLoginInfo: progress:" + out_LoginInfo.UserName);

			} catch (Exception e) {

				_GetLoginInfoFailed = true;

				Console.WriteLine ("GetLoginInfo:exception:" + e.ToString());
			}

			Console.WriteLine("GetLoginInfo done..");

			_GetLoginReentrancy = false;
		}
		
		/// <summary>
		/// Starts a Vacuum of the secure Akavache cache and returns to the caller without waiting;
		/// exceptions are only logged.
		/// </summary>
		public async void EmptyBlobCache ()
		{
			try {

				var result = BlobCache.Secure.Vacuum().GetAwaiter();

				await result;

			} catch (Exception e) {
				
				Console.WriteLine ("EmptyBlobCache:" + e.ToString ());
			}
		}
		
		/// <summary>
		/// Phone idioms reuse one MobileMainPage, other idioms reuse one MijnDagPage; StateInit
		/// drops both, so a fresh page is built after each restart.
		/// </summary>
		public async void GotoHomePage ()
		{
			DialogService.ShowLoading(string.Empty);

			Console.WriteLine ("################## GotoMijnDagPage() #################");

			if (Device.Idiom == TargetIdiom.Phone) {

				if (_MobileMainPage == null)
					_MobileMainPage = new MobileMainPage ();

				await Navigation.PushAsync (_MobileMainPage);

			} else {

				if (_MijnDagPage == null)
					_MijnDagPage = new MijnDagPage ();

				// OnEnter runs on every push, including when a cached page is pushed again.
				_MijnDagPage.OnEnter ();

				NavigationPage.SetHasNavigationBar (_MijnDagPage, false);

				await Navigation.PushAsync (_MijnDagPage);
			}

			DialogService.HideLoading ();

			// Pairs with ScreensaverPage.Block in StateInit, so the screensaver stays blocked from
			// start-up until a home page is shown.
			ScreensaverPage.Unblock ();
		}
		
		/// <summary>
		/// Loads the task, then gives it to the mobile main page unless that page is busy,
		/// otherwise to MijnDagPage unless busy. Always goes through mThis, the most recently
		/// constructed instance, and returns true whether or not a page took the task.
		/// </summary>
		public async Task<bool> OpenTaskWindow (WMUserTask pTask)
		{
			bool lHandled = false;

			await pTask.LoadTask ();

			if ((mThis._MobileMainPage != null) && !mThis._MobileMainPage.IsHandlingProcess()) {

				await mThis._MobileMainPage.OpenTaskWindow (pTask);

			} else if ((mThis._MijnDagPage != null) && !mThis._MijnDagPage.IsHandlingProcess()) {

				await mThis._MijnDagPage.OpenTaskWindow (pTask);
			}

			lHandled = true;

			return lHandled;
		}

		public async Task<bool> OpenTaskWindowWithAlarm (WMUserTask pTask)
		{
			bool lHandled = false;

			await pTask.LoadTask ();

			if ((mThis._MobileMainPage != null) && !mThis._MobileMainPage.IsHandlingProcess()) {

				// The sound plays only in the branch that hands the task to a page.
				RxSoundSystem.PlayChatSound (AccountService.Instance.User);

				await mThis._MobileMainPage.OpenTaskWindow (pTask);

			} else if ((mThis._MijnDagPage != null) && !mThis._MijnDagPage.IsHandlingProcess()) {
				
				RxSoundSystem.PlayChatSound (AccountService.Instance.User);

				await mThis._MijnDagPage.OpenTaskWindow (pTask);
			}

			lHandled = true;

			return lHandled;
		}

		/// <summary>
		/// Same routing as OpenTaskWindow but without loading a task; returns true in every case.
		/// </summary>
		public async Task<bool> RefreshTaskWindow ()
		{
			bool lHandled = false;

			if ((mThis._MobileMainPage != null) && !mThis._MobileMainPage.IsHandlingProcess()) {

				await mThis._MobileMainPage.RefreshTaskWindow ();

			} else if ((mThis._MijnDagPage != null) && !mThis._MijnDagPage.IsHandlingProcess()) {

				await mThis._MijnDagPage.RefreshTaskWindow ();
			}

			lHandled = true;

			return lHandled;
		}
		
		/// <summary>
		/// Both branches clear _IsAccountCreated; the wait states only move on once sign-in
		/// succeeds while it is false.
		/// </summary>
		public async void GotoLoginPage ()
		{
			Console.WriteLine ("################## GotoLoginPage() #################");

			//
			// Show mobile log in page first.
			//

			if (Device.Idiom == TargetIdiom.Phone) {

				if (_MobileLoginPage == null)
					_MobileLoginPage = new MobileAanmeldenPage ();

				// Start new account after log out
				AccountService.Instance._IsAccountCreated = false;

				await Navigation.PushAsync (_MobileLoginPage);

				// The phone login page is dropped after the push returns, so each call builds a
				// new MobileAanmeldenPage, while the non-phone AanmeldenPage is cached and reused.
				_MobileLoginPage = null;

			} else {

				if (_LoginPage == null)
					_LoginPage = new AanmeldenPage ();

				AccountService.Instance._IsAccountCreated = false;

				NavigationPage.SetHasNavigationBar (_LoginPage, false);

				await Navigation.PushAsync (_LoginPage);
			}
		}
		
		/// <summary>
		/// The sign-up page is built once and pushed again on later calls.
		/// </summary>
		public async void GotoSignUpPage ()
		{
			Console.WriteLine ("################## GotoSignUpPage() #################");

			if (_SignUpPage == null)
				_SignUpPage = new RegistrerenPage ();

			NavigationPage.SetHasNavigationBar (_SignUpPage, false);

			await Navigation.PushAsync (_SignUpPage);
		}

		/// <summary>
		/// Builds a new PayWallPage on every call.
		/// </summary>
		public async void GotoPayWallPage ()
		{
			DialogService.ShowLoading(string.Empty);

			Console.WriteLine ("################## GotoMijnDagPage() #################");

			await Navigation.PushAsync (new PayWallPage());

			DialogService.HideLoading();
		}
		
		/// <summary>
		/// Only delegates to GotoRegistrationSuccess; the state machine is not touched.
		/// </summary>
		public void GotoLoginAfterRegistration ()
		{
			GotoRegistrationSuccess();
		}

		/// <summary>
		/// Sets _HasRegistered, which StateWelcome reads to choose the WelcomePage mode.
		/// </summary>
		public void GotoRegistrationSuccess ()
		{
			_HasRegistered = true;
		}
		
		/// <summary>
		/// Request, not Goto, so the switch is left to RxStateList and takes effect on its own
		/// schedule.
		/// </summary>
		public void GotoWelcome ()
		{
			mStates.Request ("StateWelcome");
		}
		
		public void Create ()
		{
			var lMainLayout = new StackLayout { Spacing = 0 };
			{
				// The image starts fully transparent and fills the screen size from Preferences;
				// the layout itself is sized from ModelSettings.
				_LoadingImage = new RxWebImage { Aspect = Aspect.AspectFill,
					HeightRequest = Preferences.ScreenHeight,
					WidthRequest = Preferences.ScreenWidth,
					HorizontalOptions = LayoutOptions.FillAndExpand,
					VerticalOptions = LayoutOptions.FillAndExpand,
					Opacity = 0
				};
			}
			
			lMainLayout.HorizontalOptions = LayoutOptions.FillAndExpand;
			lMainLayout.VerticalOptions = LayoutOptions.CenterAndExpand;
			lMainLayout.BackgroundColor = RxColors.DESKTOP_BKG_COLOR;
			lMainLayout.WidthRequest = ModelSettings.ScreenWidth;
			lMainLayout.HeightRequest = ModelSettings.ScreenHeight;
			lMainLayout.Children.Add (_LoadingImage);
			
			this.Content = lMainLayout;
		}
		
		public void LoadScreen ()
		{
			// Picks the loading picture's number; the file name is "loadingv2-" plus that number
			// plus ".jpg".
			int lIndex = RxUtils.Random.Next (1, 4);
			int lRatio = Preferences._ScreenRatioType;

			string lImageUrl = "loadingv2-" + lIndex + ".jpg";

			if (Device.Idiom == TargetIdiom.Phone) {
				// Phones get an "m" and the screen ratio in front, e.g. index 2 and ratio 3 give
				// "m3loadingv2-2.jpg".
				lImageUrl = "m" + lRatio.ToString() + lImageUrl;
			}

			// The file name is handed to SetCaching before the URL is set on the next line.
			_LoadingImage.SetCaching (true, lImageUrl);

			_LoadingImage.ImageUrl = Preferences.StandardBackendURL + "Images/" + lImageUrl;
		}
		
		/// <summary>
		/// StateStop calls this; clearing the URL leaves the image with no source until LoadScreen
		/// is called again.
		/// </summary>
		public void UnloadScreen ()
		{
			if (_LoadingImage != null) {
				_LoadingImage.ImageUrl = string.Empty;
			}
		}
		
		/// <summary>
		/// After the machine has stopped, for example once a page pushed on top is popped,
		/// appearing again restarts it from StateInit.
		/// </summary>
		protected override void OnAppearing ()
		{
			base.OnAppearing();

			if (!mStates.IsRunning()) {
				mStates.Goto ("StateInit");
				mStates.Start (500);
			}
		}
		
		/// <summary>
		/// Set by the constructor to the newest instance; the task-window methods route through it
		/// rather than this.
		/// </summary>
		public static RxInitPage mThis = null;
		private RxWebImage _LoadingImage = null;
		/// <summary>
		/// Lets StateGetLoginInfoCache move on four times before it takes the final branch; nothing
		/// shown resets it.
		/// </summary>
		private int lLoginInfoCounter = 4;
		/// <summary>
		/// Outcome of the latest GetLoginInfo: true after an exception or a null result.
		/// </summary>
		private bool _GetLoginInfoFailed = false;
		/// <summary>
		/// Reentrancy guard for GetLoginInfo, held from its start until it finishes.
		/// </summary>
		private bool _GetLoginReentrancy = false;
		/// <summary>
		/// Set by the registration paths and cleared by StateInit; chooses the WelcomePage mode.
		/// </summary>
		private bool _HasRegistered = false;
		
		/// <summary>
		/// Cached home pages; StateInit calls OnExit on them and drops them so GotoHomePage builds
		/// new ones.
		/// </summary>
		public MijnDagPage _MijnDagPage = null;
		public MobileMainPage _MobileMainPage = null;
		private AanmeldenPage _LoginPage = null;
		private MobileAanmeldenPage _MobileLoginPage = null;
		private Page _SignUpPage = null;

		//
		// Retry finite state system
		//

		public RxStateList mStates = new RxStateList("RxInitPage");

		//
		// State machine methods
		//

		public int StateInit (RxState pState, float pTime)
		{
			// Start of every (re)start: pending registration state is forgotten and any home page
			// left from an earlier session is exited and released.
			_HasRegistered = false;

			if (_MijnDagPage != null) {
				_MijnDagPage.OnExit ();
				_MijnDagPage = null;
				GC.Collect ();
			}

			if (_MobileMainPage != null) {
				_MobileMainPage.OnExit ();
				_MobileMainPage = null;
				GC.Collect ();
			}

			ScreensaverPage.Block ();

			mStates.mDegbugOnOff = false;

			// Init Akavache cache
			BlobCache.EnsureInitialized();

			BlobCache.ApplicationName = Preferences.ApplicationName;

			DialogService.ShowLoading (Strings.Loading);

			// Without what sign-in needs, the machine waits for the login page instead of trying
			// the cached login.
			if (AccountService.Instance.ReadyToSignIn == false) {

				DialogService.HideLoading();

				GotoLoginPage ();

				mStates.Request ("StateWaitLoginPage");

				return 0;
			}

			pState.Next ();

			return 0;
		}

		public int StateEmptyCache (RxState pState, float pTime)
		{
			// The vacuum runs in the background; the machine moves on without waiting for it.
			EmptyBlobCache ();

			pState.Next ();

			return 0;
		}
		
		/// <summary>
		/// Parks the machine until an async callback requests another state.
		/// </summary>
		public int StateWait (RxState pState, float pTime)
		{
			return 0;
		}
		
		/// <summary>
		/// Called once per tick: each call starts a login lookup, and the counter decides when to
		/// stop retrying.
		/// </summary>
		public int StateGetLoginInfoCache (RxState pState, float pTime)
		{
			// Saved before the call because GetLoginInfo clears the flag synchronously.
			bool lLastFailed = _GetLoginInfoFailed;

			GetLoginInfo ();

			// Post-decrement: with the counter at 4, the values 4, 3, 2 and 1 take Next; at 0 the
			// else branch runs and the counter goes to -1, so every later call also takes the else
			// branch.
			if (lLoginInfoCounter-- > 0) {

				pState.Next ();

			} else {
				// Only the failure flag of the previous attempt decides between the sign-up page
				// and auto-login.
				if (lLastFailed) {
					
					GotoSignUpPage();

					mStates.Request ("StateWaitLoginPage");

				} else {

					mStates.Request ("StateHandleAutoLogin");
				}
			}

			return 0;
		}

		/// <summary>
		/// Polls for the login info that GetLoginInfo stores.
		/// </summary>
		public int StateWaitLoginInfoCache (RxState pState, float pTime)
		{
			if (AccountService.Instance._LoginInfo != null) {
				
				Console.WriteLine ("Success: go on login");

				pState.Next ();
			}

			// The timeout check runs even when Next was just called, so both transitions can be
			// issued in the same tick.
			if (pState.GetTimeActive() > 2) {
				
				Console.WriteLine ("Timeout: try again:" + lLoginInfoCounter);

				mStates.Request ("StateGetLoginInfoCache");
			}

			return 0;
		}

		public int StateHandleAutoLogin (RxState pState, float pTime)
		{
			// Login runs on the main thread without being awaited; StateWaitSignIn polls _IsBusy
			// and _IsSignedIn for the result.
			Device.BeginInvokeOnMainThread(async () => {

				await AccountService.Instance.Login(true);
			});

			pState.Next ();

			return 0;
		}
		
		/// <summary>
		/// A user whose IsMantelzorger is true and who has no Patient is sent to
		/// StateInitNewCaretaker; everyone else goes to StateFinish.
		/// </summary>
		private void _DoGotoMainAfterSignIn ()
		{
			if (AccountService.Instance.User.IsMantelzorger &&
			    (AccountService.Instance.Patient == null)) {
				
				mStates.Request ("StateInitNewCaretaker");

			} else {

				mStates.Request ("StateFinish");
			}
		}
		
		public int StateWaitSignIn (RxState pState, float pTime)
		{
			// Returning without a transition makes the machine run this state again on the next
			// tick.
			if (AccountService.Instance._IsBusy) {
					
				// wait until signin if succeeded...

				return 0;
			}

			DialogService.HideLoading ();

			if (AccountService.Instance._IsSignedIn) {

				_DoGotoMainAfterSignIn ();

			} else {

				// On failure the user sees the credentials error and the login page, and the
				// machine moves on with Next.
				DialogService.HideLoading ();

				DialogService.ShowError(Strings.InvalidCredentials);

				GotoLoginPage ();

				pState.Next ();
			}

			return 0;
		}
		
		/// <summary>
		/// Polled while the login or sign-up page is open: an expired subscription leads to the pay
		/// wall, a completed sign-in leads on toward the home page.
		/// </summary>
		public int StateWaitLoginPage (RxState pState, float pTime)
		{
			if (AccountService.Instance._SubscriptionExpired) {

				mStates.Request ("StatePayWall");

			} else if (AccountService.Instance._IsSignedIn &&
				       (AccountService.Instance._IsAccountCreated == false)) {
						
				// PopAsync is not awaited; the login page is removed only if something lies
				// beneath it.
				if (Navigation.NavigationStack.Count > 1) {

					// Remove previous page
					
					Navigation.PopAsync ();
				}
				
				_DoGotoMainAfterSignIn ();
			}

			return 0;
		}
		
		/// <summary>
		/// Same polling as StateWaitLoginPage but goes straight to StateFinish, since the caretaker
		/// case has already been handled.
		/// </summary>
		public int StateWaitReloadCaretaker (RxState pState, float pTime)
		{
			if (AccountService.Instance._SubscriptionExpired) {
					
				mStates.Request ("StatePayWall");
					
			} else if (AccountService.Instance._IsSignedIn &&
				(AccountService.Instance._IsAccountCreated == false)) {
					
				if (Navigation.NavigationStack.Count > 1) {
							
					// Remove previous page
							
					Navigation.PopAsync ();
				}
					
				mStates.Request ("StateFinish");
			}

			return 0;
		}
		
		/// <summary>
		/// Forwards to the sign-out and re-login sequence.
		/// </summary>
		public int StateLoginAfterRegistration (RxState pState, float pTime)
		{
			pState.Request ("StateReLogin");

			return 0;
		}
		
		/// <summary>
		/// Sets the flag and stays in this state, because no transition is requested.
		/// </summary>
		public int StateRegistrationSuccess (RxState pState, float pTime)
		{
			_HasRegistered = true;
			
			return 0;
		}

		public int StateWelcome (RxState pState, float pTime)
		{
			// The push happens later on the main thread; only after it completes is StateStop
			// requested.
			Device.BeginInvokeOnMainThread(async () => {

				await Navigation.PushAsync (new WelcomePage (_HasRegistered ? WelcomePage.TMode.LOG_IN : WelcomePage.TMode.REGISTRYPATIENT));

				pState.Request ("StateStop");
			});

			// Runs before the posted push, parking the machine in StateWait until the callback
			// above requests StateStop.
			pState.Request ("StateWait");

			return 0;
		}
		
		public int StateGotoHomePage (RxState pState, float pTime)
		{
			// GotoHomePage is async void, so StateStop is requested before the push has finished.
			GotoHomePage ();

			pState.Request("StateStop");

			return 0;
		}
		
		/// <summary>
		/// Signs out and moves on with Next; StateWaitReLogin returns to StateInit once _IsSignedIn
		/// becomes false.
		/// </summary>
		public int StateReLogin (RxState pState, float pTime)
		{
			AccountService.Instance.SignOut ();

			DialogService.HideLoading ();

			pState.Next ();

			return 0;
		}

		public int StateWaitReLogin (RxState pState, float pTime)
		{
			if (AccountService.Instance._IsSignedIn == false) {

				pState.Request ("StateInit");
			}

			return 0;
		}
		
		/// <summary>
		/// Logs in again with the last used account on the main thread, then resumes at
		/// StateWaitLoginPage.
		/// </summary>
		public int StateRetryLogin (RxState pState, float pTime)
		{
			// Show sign in page

			Device.BeginInvokeOnMainThread(async () =>
			{
				DialogService.ShowLoading(string.Empty);

				AccountService.Instance._IsAccountCreated = false;
				
				await AccountService.Instance.Login(AccountService.Instance.GetLastLoginAccount());

				pState.Request("StateWaitLoginPage");

				DialogService.HideLoading();
			});

			// Parks the machine in the idle StateEnd until the posted login requests the next
			// state.
			mStates.Request ("StateEnd");

			return 0;
		}
		
		/// <summary>
		/// Entry point for callers: shows a loading dialog and runs the re-login sequence,
		/// restarting the machine if it had stopped.
		/// </summary>
		public void RetryLogin ()
		{
			DialogService.ShowLoading(string.Empty);

			mStates.Goto ("StateReLogin");

			if (!mStates.IsRunning()) {
				mStates.Start (1000);
			}
		}
		
		/// <summary>
		/// RequestCreateTempPatient decides the path: true reloads the caretaker, false goes on to
		/// StateFinish.
		/// </summary>
		public int StateInitNewCaretaker (RxState pState, float pTime)
		{
			Device.BeginInvokeOnMainThread(async () => {

				DialogService.ShowLoading(string.Empty);

				if (await AccountService.Instance.RequestCreateTempPatient()) {

					mStates.Request ("StateReloadCaretaker");

				} else {

					// User has cancelled patient invitation...
					// only continue main...

					mStates.Request ("StateFinish");
				}

				DialogService.HideLoading();
			});

			// Parks in StateEnd while the posted work runs; that work requests the real next
			// state.
			mStates.Request ("StateEnd");

			return 0;
		}
		
		/// <summary>
		/// Logs in again after a temporary patient was created; StateWaitReloadCaretaker then polls
		/// for the new sign-in.
		/// </summary>
		public int StateReloadCaretaker (RxState pState, float pTime)
		{
			Device.BeginInvokeOnMainThread(async () => {

				// Start new account
				AccountService.Instance._IsAccountCreated = false;
			
				// Login to fetch new patient...
				await AccountService.Instance.Login (AccountService.Instance.GetLastLoginAccount());

				mStates.Request ("StateWaitReloadCaretaker");
			});

			mStates.Request ("StateEnd");
				
			return 0;
		}

		public int StatePayWall (RxState pState, float pTime)
		{
			// The pay wall is pushed on the main thread while the machine moves on without
			// waiting.
			Device.BeginInvokeOnMainThread(() => GotoPayWallPage ());

			pState.Next ();

			return 0;
		}

		/// <summary>
		/// Leaves the pay wall once sign-in succeeds with _IsAccountCreated false, popping it first
		/// when the stack has more than one page.
		/// </summary>
		public int StateWaitPayWall (RxState pState, float pTime)
		{
			if (AccountService.Instance._IsSignedIn &&
			    (AccountService.Instance._IsAccountCreated == false)) {
				
				if (Navigation.NavigationStack.Count > 1) {

					// Remove previous page
					
					Navigation.PopAsync ();
				}
				
				mStates.Request ("StateFinish");
			}

			return 0;
		}

		/// <summary>
		/// Waits for RxNotificationHub: while it is not ready the state repeats until GetTimeActive
		/// reaches the timeout, then continues anyway.
		/// </summary>
		public int StateFinish (RxState pState, float pTime)
		{
			// Show screen sieze.

			DialogService.ShowLoading(Strings.Busy);

			// 30 normally, 1 on the simulator, in GetTimeActive's units.
			int lTimeOut = 30;

			if (Preferences._Simulator)
				lTimeOut = 1;
			
			if (RxNotificationHub.isReady == false) {
				
				if (pState.GetTimeActive() < lTimeOut)
					return 0;
			}

			DialogService.HideLoading ();

			if (RxNotificationHub._Responders != null)
				RxNotificationHub._Responders.ActivateResponder ();

			// PATIENT by default; a signed-in user whose IsMantelzorger is true switches it to
			// MANTELZORGER.
			ModelSettings.ApplicationType = TApplicationType.PATIENT;
			
			if ((AccountService.Instance.User != null) && AccountService.Instance.User.IsMantelzorger)
				ModelSettings.ApplicationType = TApplicationType.MANTELZORGER;

			//
			// Remove home page, chose to go to welcome if it is a caretaker tha
			// is displaying the home page first before patient...
			//
			if ((AccountService.Instance.User != null) && 
				AccountService.Instance.User.IsMantelzorger &&
				(AccountService.Instance.User.Patient == AccountService.Instance.User.DefaultPatient) ||
				(AccountService.Instance.Patient != null) && AccountService.Instance.Patient.IsProef) {

				// && binds tighter than ||, so the condition above is (User set, IsMantelzorger,
				// User.Patient equal to DefaultPatient) or (Patient set and IsProef); either case
				// goes to the welcome page instead of home.
				pState.Goto ("StateWelcome");

			} else {

				// Goto connected HomePage!

				Device.BeginInvokeOnMainThread(() => GotoHomePage ());

				pState.Next ();
			}

			return 0;
		}
		
		/// <summary>
		/// Stops ticking and clears the loading image; OnAppearing or the public entry points start
		/// the machine again.
		/// </summary>
		public int StateStop (RxState pState, float pTime)
		{
			mStates.Stop ();

			UnloadScreen ();

			pState.Next ();

			return 0;
		}
		
		/// <summary>
		/// Idle state: the machine keeps running but does nothing until someone calls Request or
		/// Goto.
		/// </summary>
		public int StateEnd (RxState pState, float pTime)
		{
			return 0;
		}
		
		/// <summary>
		/// Signs out and jumps straight back to StateInit, which shows the login page when
		/// ReadyToSignIn is false.
		/// </summary>
		public int StateSignout (RxState pState, float pTime)
		{
			AccountService.Instance.SignOut ();

			DialogService.HideLoading ();

			pState.Goto ("StateInit");

			return 0;
		}
		
		public int StateEmptyGUI (RxState pState, float pTime)
		{
			return 0;
		}

		/// <summary>
		/// Every state uses the no-op StateEmptyGUI; the order of these Add calls is where
		/// Next-based states look for their successor.
		/// </summary>
		public void InitStates ()
		{
			mStates.Add (0, "StateInit", new RxState.UpdateFunc (StateInit), new RxState.OnGUIFunc (StateEmptyGUI));
			mStates.Add (0, "StateEmptyCache", new RxState.UpdateFunc (StateEmptyCache), new RxState.OnGUIFunc (StateEmptyGUI));
			mStates.Add (0, "StateGetLoginInfoCache", new RxState.UpdateFunc (StateGetLoginInfoCache), new RxState.OnGUIFunc (StateEmptyGUI));
			mStates.Add (0, "StateWaitLoginInfoCache", new RxState.UpdateFunc (StateWaitLoginInfoCache), new RxState.OnGUIFunc (StateEmptyGUI));
			mStates.Add (0, "StateHandleAutoLogin", new RxState.UpdateFunc (StateHandleAutoLogin), new RxState.OnGUIFunc (StateEmptyGUI));
			mStates.Add (0, "StateWaitSignIn", new RxState.UpdateFunc (StateWaitSignIn), new RxState.OnGUIFunc (StateEmptyGUI));
			mStates.Add (0, "StateWaitLoginPage", new RxState.UpdateFunc (StateWaitLoginPage), new RxState.OnGUIFunc (StateEmptyGUI));
			mStates.Add (0, "StateFinish", new RxState.UpdateFunc (StateFinish), new RxState.OnGUIFunc (StateEmptyGUI));
			mStates.Add (0, "StateStop", new RxState.UpdateFunc (StateStop), new RxState.OnGUIFunc (StateEmptyGUI));
			mStates.Add (0, "StateEnd", new RxState.UpdateFunc (StateEnd), new RxState.OnGUIFunc (StateEmptyGUI));

			mStates.Add (0, "StatePayWall", new RxState.UpdateFunc (StatePayWall), new RxState.OnGUIFunc (StateEmptyGUI));
			mStates.Add (0, "StateWaitPayWall", new RxState.UpdateFunc (StateWaitPayWall), new RxState.OnGUIFunc (StateEmptyGUI));
			mStates.Add (0, "StateLoginAfterRegistration", new RxState.UpdateFunc (StateLoginAfterRegistration), new RxState.OnGUIFunc (StateEmptyGUI));
			mStates.Add (0, "StateRegistrationSuccess", new RxState.UpdateFunc (StateRegistrationSuccess), new RxState.OnGUIFunc (StateEmptyGUI));
			mStates.Add (0, "StateWelcome", new RxState.UpdateFunc (StateWelcome), new RxState.OnGUIFunc (StateEmptyGUI));
			mStates.Add (0, "StateGotoHomePage", new RxState.UpdateFunc (StateGotoHomePage), new RxState.OnGUIFunc (StateEmptyGUI));
			mStates.Add (0, "StateReLogin", new RxState.UpdateFunc (StateReLogin), new RxState.OnGUIFunc (StateEmptyGUI));
			mStates.Add (0, "StateWaitReLogin", new RxState.UpdateFunc (StateWaitReLogin), new RxState.OnGUIFunc (StateEmptyGUI));
			mStates.Add (0, "StateRetryLogin", new RxState.UpdateFunc (StateRetryLogin), new RxState.OnGUIFunc (StateEmptyGUI));
			mStates.Add (0, "StateInitNewCaretaker", new RxState.UpdateFunc (StateInitNewCaretaker), new RxState.OnGUIFunc (StateEmptyGUI));
			mStates.Add (0, "StateReloadCaretaker", new RxState.UpdateFunc (StateReloadCaretaker), new RxState.OnGUIFunc (StateEmptyGUI));
			mStates.Add (0, "StateWaitReloadCaretaker", new RxState.UpdateFunc (StateWaitReloadCaretaker), new RxState.OnGUIFunc (StateEmptyGUI));

			mStates.Add (0, "StateWait", new RxState.UpdateFunc (StateWait), new RxState.OnGUIFunc (StateEmptyGUI));
			mStates.Add (0, "StateSignout", new RxState.UpdateFunc (StateSignout), new RxState.OnGUIFunc (StateEmptyGUI));

			// Selects the first state without starting the machine; the constructor calls Start.
			mStates.Goto ("StateInit");
		}
		
		/// <summary>
		/// ResetStates, Signout and GotoWaitLogin share a pattern: choose the state, and if the
		/// machine had stopped, reload the loading image and start it with 1000.
		/// </summary>
		public void ResetStates ()
		{
			mStates.Goto ("StateInit");

			if (!mStates.IsRunning()) {

				LoadScreen();

				mStates.Start (1000);
			}
		}
		
		public void Signout ()
		{
			DialogService.ShowLoading(Strings.SignOut + "...");

			mStates.Goto ("StateSignout");

			if (!mStates.IsRunning()) {

				LoadScreen();

				mStates.Start (1000);
			}
		}

		/// <summary>
		/// Unlike the other entry points, this starts the machine before choosing the state and
		/// does not reload the loading image.
		/// </summary>
		public void GotoHome()
		{
			if (!mStates.IsRunning()) {
				
				mStates.Start(1000);
			}

			mStates.Goto("StateGotoHomePage");
		}

		/// <summary>
		/// Parks the machine in the idle StateEnd without stopping it.
		/// </summary>
		public void PrepareReset()
		{
			mStates.Goto("StateEnd");
		}

		/// <summary>
		/// Resumes polling at StateWaitLoginPage, for example after a login page was opened from
		/// outside the machine.
		/// </summary>
		public void GotoWaitLogin()
		{
			mStates.Goto("StateWaitLoginPage");
			
			if (!mStates.IsRunning()) {
				
				LoadScreen();
				
				mStates.Start(1000);
			}
		}
	}
}
