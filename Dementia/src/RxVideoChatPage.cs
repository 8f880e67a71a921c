/*
 * Runs a one-to-one video call page. The constructor builds a split layout with the user's own
 * video on the left and the contact's on the right and, outside the simulator, hooks the shared
 * Norlavia conference events. A timed state list, started in OnAppearing, calls Open after a short
 * delay to authorize, log in, init audio, open the camera and join. The video events then bind the
 * views and show the contact view and hang-up button. Hang-up, back, a deny notification, the
 * contact leaving, a conference error or a disconnect all end in one teardown: unbind views and
 * handlers, leave the conference, pop the page.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Threading.Tasks;
using System.Timers;
using Newtonsoft.Json;
using Xamarin.Forms;
using XLabs.Forms.Controls;
using Dementia.Messenger;

namespace Dementia
{
  /// <summary>
  /// Each instance serves one call with one contact. The _IsLeaving and _IsReturning flags make
  /// teardown and the page pop run at most once per appearance.
  /// </summary>
  public class RxVideoChatPage : RxSlimHeaderPage
  {
    private AbsoluteLayout _Layout;
    private RxSafeHideShow mHideShowContact;
    private RxImageButton _HangupButton;
    private NorlaviaVideoView mViewContact;
    private NorlaviaVideoView mViewUser;
    private RxContactInfoRow mUserLabel;
    private RxContactInfoRow mContactLabel;
    private Label mDebugText;
    /// <summary>
    /// Only a default; the constructor always overwrites it with the conference id it is given.
    /// </summary>
    public string mConferenceId = "test";
    public User mContact;
    private ContentView _VideoPage;
    /// <summary>
    /// Static, so it is shared by every instance: true from OnAppearing until OnDisappearing of
    /// whichever page last ran them.
    /// </summary>
    public static bool _IsOpened;
    public RxStateList mStates = new RxStateList ("RxVideoChatPage");
    public int _BusyDenyCount = 0;
    /// <summary>
    /// This flag and the disappearing flag below guard each other: each lifecycle method clears the
    /// other's flag and skips its body if its own flag is already set, so repeated calls without
    /// the opposite event do nothing.
    /// </summary>
    private bool _OnAppearingReEntrancyFlag;
    private bool _OnDisappearingReEntrancyFlag;
    /// <summary>
    /// Set by the first teardown path to run (Return, participant left, conference error or
    /// disconnect); later paths see it and skip unbinding, logging out and popping.
    /// </summary>
    public bool _IsLeaving;
    /// <summary>
    /// Set by InternalReturn and cleared in OnAppearing, so PopAsync is awaited at most once while
    /// the page is shown.
    /// </summary>
    private bool _IsReturning;
    /// <summary>
    /// Holds the result of the last awaited step in Open, success or not, so StateError can report
    /// the code of the step that failed.
    /// </summary>
    private NorlaviaError _NorlaviaError;

    public RxVideoChatPage (string pConferenceId, User pConttact) : base ("VideoChat", Preferences.StandardHelpURL + "videochat.html", ModelSettings.ScaleY(126), RxColors.DESKTOP_BKG_COLOR)
    {
      mConferenceId = pConferenceId;
      mContact = pConttact;
      // Written to a static field, so constructing another page replaces the id that the hang-up
      // deny and LogOut use.
      mContactId = mContact.UniqueId;
      Create ();
      if (!Preferences._Simulator) {
        // The conference is a shared singleton, so these handlers stay attached until
        // UnbindNorlaviaViews removes them. Otherwise a finished page would keep reacting to later
        // calls.
        NorlaviaService.Instance.Conference.ParticipantJoined += OnParticipantJoined;
        NorlaviaService.Instance.Conference.ParticipantLeft += OnParticipantLeft;
        NorlaviaService.Instance.Conference.ConferenceStateChanged += OnConferenceStateChanged;
        NorlaviaService.Instance.Conference.VideoController.RemoteVideoStateChanged += OnRemoteVideoStateChanged;
        NorlaviaService.Instance.Conference.VideoController.CameraStateChanged += OnCameraStateChanged;
        NorlaviaService.Instance.Conference.VideoController.VideoPreviewStateChanged += OnVideoPreviewStateChanged;
        NorlaviaService.Instance.Conference.VideoController.VideoTransmitStateChanged += OnVideoTransmitStateChanged;
      }
      // Runs after Create so the state callbacks exist before OnAppearing calls Goto and Start.
      InitStates ();
    }

    #region Create
    /// <summary>
    /// The contact's UniqueId, used as the target of the hang-up deny command and for
    /// UnRegisterRemoteVideo in LogOut.
    /// </summary>
    public static string mContactId = string.Empty;
    public void Create ()
    {

      // Subtracts the same ScaleY(126) header height passed to the base constructor, so the video
      // page fills the screen below the header.
      double SavingyW = Preferences.ScreenHeight - ModelSettings.ScaleY (126);
      double SavingxW = Preferences.ScreenWidth;
      this.CreateVideoPage (SavingxW, SavingyW);
      SetBaseView (this._VideoPage);
    }

    public void CreateVideoPage (double pWidth, double pHeight)
    {
      ////////////////////////////////////////////////////
      // videoplayer

      _Layout = new AbsoluteLayout () {
        WidthRequest = pWidth,
        HeightRequest = pHeight,
        BackgroundColor = RxColors.PHOTO_DESKTOP_BKG_COLOR
      };
      // Half the page width, used as both the width of each video view and the x offset of the
      // right-hand column; for a 1280 wide page each view is 640 wide and the contact view starts
      // at x = 640.
      double EigthPageWidth = (double)(pWidth / 2.0);
      double HeightRequest = pHeight;
      double nameheight = RxFonts.FontsizeXL * 2;
      // Labels are as wide as the page is tall; for example a page height of 674 gives 674-wide
      // labels.
      double labelwidth = HeightRequest;

      if (!Preferences._Simulator) {
        // Starts fully transparent; mHideShowContact makes it visible once a participant joins.
        mViewContact = new NorlaviaVideoView () {
          WidthRequest = pWidth / 2.0,
          HeightRequest = HeightRequest,
          Opacity = 0
        };

        mViewUser = new NorlaviaVideoView () {
          WidthRequest = pWidth / 2.0,
          HeightRequest = HeightRequest,
        };

        AbsoluteLayout.SetLayoutFlags (mViewUser, AbsoluteLayoutFlags.None);
        AbsoluteLayout.SetLayoutBounds (mViewUser, new Rectangle (0, 0, EigthPageWidth, HeightRequest));

        AbsoluteLayout.SetLayoutFlags (mViewContact, AbsoluteLayoutFlags.None);
        AbsoluteLayout.SetLayoutBounds (mViewContact, new Rectangle (EigthPageWidth, 0, EigthPageWidth, HeightRequest));
      }

      // Labels
      mUserLabel = new RxContactInfoRow (AccountService.Instance.User, labelwidth, nameheight);
      mContactLabel = new RxContactInfoRow (this.mContact, labelwidth, nameheight);
      AbsoluteLayout.SetLayoutFlags (mUserLabel, AbsoluteLayoutFlags.None);
      AbsoluteLayout.SetLayoutBounds (mUserLabel, new Rectangle (0, HeightRequest - nameheight, labelwidth, nameheight));

      AbsoluteLayout.SetLayoutFlags (mContactLabel, AbsoluteLayoutFlags.None);
      AbsoluteLayout.SetLayoutBounds (mContactLabel, new Rectangle (EigthPageWidth, HeightRequest - nameheight, labelwidth, nameheight));

      // Also starts transparent; OnRemoteVideoStateChanged fades it in when the contact's video
      // starts.
      this._HangupButton = new RxImageButton {
        Source = RxImageSource.FromFile ("ContactHang"),
        Opacity = 0.0,
        Command = new Command (async o => {
          ScreensaverPage.Touch ();
          if (_HangupButton != null) {
            // Two 50 ms scale steps, down to 0.95 and back to 1.0, give press feedback before the
            // deny command is sent.
            await _HangupButton.ScaleTo (.95, 50, Easing.CubicOut);
            await _HangupButton.ScaleTo (1.0, 50, Easing.CubicIn);
          }
          // Tells the contact's device to drop the call, tagging the command with the current call
          // GUID, before this side tears down.
          RxNotificationCMD _Deny = new RxNotificationCMD ("deny", RxNotificationHub.GetUniqueUserID (), mContactId);
          _Deny.Set ("guid", RxVideoCallPage._GUIDStr);
          RxNotificationHub.SendCmd (_Deny);
          // Return does the teardown on the main thread and is guarded by _IsLeaving, so pressing
          // hang-up repeatedly tears down once.
          Return ("_HangupButton pressed");
        }),
      };

      // The 500.0 values are passed to RxSafeHideShow alongside mViewContact, which
      // OnParticipantJoined shows.
      mHideShowContact = new RxSafeHideShow ("NorlaviaViewContact", this.mViewContact, 500.0, 500.0);

      double NavWidth = ModelSettings.ScaleX (126);
      double NavHeight = ModelSettings.ScaleY (126);

      // Centres the button on the full screen width; with a 1280 screen and a 126 wide button,
      // NavX = (1280 - 126) / 2 = 577.
      double NavX = (Preferences.ScreenWidth - NavWidth) / 2;
      // Places the button directly above the name labels, which take the bottom nameheight (twice
      // FontsizeXL) of the page.
      double NavY = HeightRequest - nameheight - NavHeight;
      AbsoluteLayout.SetLayoutFlags (this._HangupButton, AbsoluteLayoutFlags.None);
      AbsoluteLayout.SetLayoutBounds (this._HangupButton, new Rectangle (NavX, NavY, NavWidth, NavHeight));

      mDebugText = new Label () {
        Text = "debug info here"
      };
      AbsoluteLayout.SetLayoutFlags (mDebugText, AbsoluteLayoutFlags.None);
      AbsoluteLayout.SetLayoutBounds (mDebugText, new Rectangle (0, HeightRequest + nameheight, pWidth, pHeight - nameheight - HeightRequest));

      // BatchBegin/BatchCommit group the child additions into one layout update; the video views
      // are added first so the labels and button draw on top of them.
      this._Layout.BatchBegin ();
      if (!Preferences._Simulator) {
        this._Layout.Children.Add (mViewUser);
        this._Layout.Children.Add (mViewContact);
      }
      this._Layout.Children.Add (this.mUserLabel);
      this._Layout.Children.Add (this.mContactLabel);
      this._Layout.Children.Add (this._HangupButton);
      this._Layout.BatchCommit ();

      this._VideoPage = new ContentView () {
        WidthRequest = pWidth,
        HeightRequest = pHeight,
        Content = this._Layout
      };
      // With auto-return off, the header's back action routes through the hang-up command, so
      // leaving from the header also sends the deny and tears down the call.
      this._Header._AutoReturnFlag = false;
      this._Header._ReturnAction = () => {
        if (this._HangupButton != null && this._HangupButton.Command != null) {
          this._HangupButton.Command.Execute (0);
        }
      };
      _Header.HideShowHelp (false);
    }

    /// <summary>
    /// Removing the handlers first stops late conference events from reaching a page that is
    /// leaving. Views are then unbound, hidden and removed from the layout.
    /// </summary>
    public void UnbindNorlaviaViews ()
    {
      if (!Preferences._Simulator) {
        NorlaviaService.Instance.Conference.ParticipantJoined -= OnParticipantJoined;
        NorlaviaService.Instance.Conference.ParticipantLeft -= OnParticipantLeft;
        NorlaviaService.Instance.Conference.ConferenceStateChanged -= OnConferenceStateChanged;
        NorlaviaService.Instance.Conference.VideoController.RemoteVideoStateChanged -= OnRemoteVideoStateChanged;
        NorlaviaService.Instance.Conference.VideoController.CameraStateChanged -= OnCameraStateChanged;
        NorlaviaService.Instance.Conference.VideoController.VideoPreviewStateChanged -= OnVideoPreviewStateChanged;
        NorlaviaService.Instance.Conference.VideoController.VideoTransmitStateChanged -= OnVideoTransmitStateChanged;

        if (this.mViewContact != null) {
          Console.WriteLine ("UnbindNorlaviaViews:Contact unbind");
          this.mViewContact.Unbind (mContactId);
          mViewContact.ParticipantUnbinded += (string obj) => { };
          Console.WriteLine ("UnbindNorlaviaViews:Contact visible");
          this.mViewContact.IsVisible = false;
          Console.WriteLine ("UnbindNorlaviaViews:Contact remove");
          this._Layout.Children.Remove (mViewContact);
        }
        if (this.mViewUser != null) {
          Console.WriteLine ("UnbindNorlaviaViews:USER unbind");
          // A null id unbinds the user's own stream, matching Bind(null) in
          // OnVideoPreviewStateChanged.
          this.mViewUser.Unbind (null);
          Console.WriteLine ("UnbindNorlaviaViews:USER visible");
          this.mViewUser.IsVisible = false;
          Console.WriteLine ("UnbindNorlaviaViews:USER remove");
          this._Layout.Children.Remove (mViewUser);
        }
      }
    }

    /// <summary>
    /// Any camera state change, whatever its value or error, opens the local preview.
    /// </summary>
    void OnCameraStateChanged (string deviceId, Norlavia.NorlaViaCamera.NorlaViaCameraState pState, NorlaviaError error)
    {
      Console.WriteLine ("OnCameraStateChanged");
      NorlaviaService.Instance.Conference.VideoController.OpenPreview ();
    }

    void OnVideoPreviewStateChanged (NorlaviaVideoState state, NorlaviaError error)
    {
      Console.WriteLine ("OnVideoPreviewStateChanged");
      this.mViewUser.Bind (null); // bind to own streaming
      this.mDebugText.Text = this.mDebugText.Text + "OnVideoPreviewStateChanged:" + state.ToString ();
    }

    /// <summary>
    /// Registers the new participant's remote video and shows the contact view; exceptions surface
    /// as an alert rather than escaping the event.
    /// </summary>
    void OnParticipantJoined (string participantId)
    {
      try {
        Console.WriteLine ("OnParticipantJoined");
        NorlaviaService.Instance.Conference.VideoController.RegisterRemoteVideo (participantId);
        this.mDebugText.Text = this.mDebugText.Text + "OnParticipantJoined:" + participantId;
        this.mHideShowContact.Show ("OnParticipantJoined");
      } catch (Exception ex) {
        DialogService.Alert ("OnParticipantJoined", ex.ToString ());
      }
    }

    /// <summary>
    /// The try block only covers scheduling; the delayed body runs later on the main thread.
    /// </summary>
    void OnParticipantLeft (string participantId)
    {
      try {
        DebugLog ("OnParticipantLeft:" + participantId);
        Device.BeginInvokeOnMainThread (async () => {
          // Waits 500 ms before tearing down; if another path has set _IsLeaving in the meantime,
          // this one does nothing.
          await Task.Delay (500);

          if (!this._IsLeaving) {
            this._IsLeaving = true;
            Console.WriteLine ("********OnParticipantLeft********:");
            this.UnbindNorlaviaViews ();
            this.LogOut ();
            this.InternalReturn ();
          }
        });
      } catch (Exception ex) {
        DialogService.Alert ("OnParticipantLeft", ex.ToString ());
      }
    }

    /// <summary>
    /// Maps remote video states to page states: Started and Resumed to StateConference, Paused to
    /// StateConferencePaused, Stopped to StateConferenceStopped. Other states only append to the
    /// debug text.
    /// </summary>
    void OnRemoteVideoStateChanged (string participantId, NorlaviaVideoState state, NorlaviaError error)
    {
      try {
        Console.WriteLine ("OnRemoteVideoStateChanged");
        switch (state) {
        case NorlaviaVideoState.Started:
          // Binds the right-hand view to the remote participant's stream once it actually starts.
          this.mViewContact.Bind (participantId);
          mStates.Request ("StateConference");
          Device.BeginInvokeOnMainThread (() => {
            // The fade runs on the main thread because this event is not marshalled there by the
            // code here.
            if (this._HangupButton != null)
              this._HangupButton.FadeTo (1.0);
          });
          break;
        case NorlaviaVideoState.Paused:
          // Shows a paused notice with a timeout argument of 3, then moves the state list.
          DialogService.ShowErrorWithTimeOut (Strings.VideochatSessionPaused, 3);
          mStates.Request ("StateConferencePaused");
          break;
        case NorlaviaVideoState.Resumed:
          mStates.Request ("StateConference");
          break;
        case NorlaviaVideoState.Stopped:
          // Unbinds the contact's stream and announces the end using the contact's full name; the
          // page itself stays until another path tears it down.
          mViewContact.Unbind (participantId);
          DialogService.ShowSuccess (String.Format (Strings.VideochatSessionEnd, mContact.FullName));
          mStates.Request ("StateConferenceStopped");
          break;
        }

        this.mDebugText.Text = this.mDebugText.Text + "OnRemoteVideoStateChanged:" + state.ToString ();
      } catch (Exception ex) {
        DialogService.Alert ("OnRemoteVideoStateChanged", ex.ToString ());
      }
    }

    void OnVideoTransmitStateChanged (NorlaviaVideoState state, NorlaviaError error)
    {
      this.DebugLog ("OnVideoPreviewStateChanged:" + state.ToString ());
    }

    /// <summary>
    /// The error check comes first, so a Disconnected state that carries an error takes the error
    /// path and shows the retry message instead of the disconnect message.
    /// </summary>
    void OnConferenceStateChanged (NorlaviaConferenceState pState, NorlaviaError pError)
    {
      try {
        this.DebugLog ("OnConferenceStateChanged: state= " + pState + ", error: " + pError);

        if (pError != NorlaviaError.SUCCESS) {
          // Shown immediately, before the delayed teardown, so the user sees the raw error and
          // state right away.
          DialogService.ShowError ("Beeldbellen fout\nfout: " + pError + "\n" + pState);
          Device.BeginInvokeOnMainThread (async () => {
            // A one second delay before teardown; the _IsLeaving check stops a second teardown if
            // another path ran during the wait.
            await Task.Delay (1000);
            if (!this._IsLeaving) {
              this._IsLeaving = true;
              Console.WriteLine ("********OnState Disconnected********:");
              this.UnbindNorlaviaViews ();
              this.LogOut ();
              this.InternalReturn ();
              DialogService.ShowError (string.Format (Strings.VideochatCallFailedRetry, this.mContact.Firstname));
            }
          });
        } else if (pState == NorlaviaConferenceState.Disconnected) {
          // Same delayed, guarded teardown as the error path, but ends with the
          // internet-disconnected message.
          Device.BeginInvokeOnMainThread (async () => {
            await Task.Delay (1000);
            if (!this._IsLeaving) {
              this._IsLeaving = true;
              Console.WriteLine ("********OnState Disconnected********:");
              this.UnbindNorlaviaViews ();
              this.LogOut ();
              this.InternalReturn ();
              DialogService.ShowError (Strings.InternetDisconnected);
            }
          });
        }
      } catch (Exception ex) {
        DialogService.Alert ("OnConferenceStateChanged", ex.ToString ());
      }
    }
          

    #endregion // Create

    #region View Events


    protected override void OnAppearing ()
    {
      RxStats.LogPage ("Beeldbellen gesprek");
      WMService.Instance.DisablePopupTaskWindow ();
      ScreensaverPage.Touch ();
      // Clearing the opposite flag here re-arms OnDisappearing for the next time the page hides.
      this._OnDisappearingReEntrancyFlag = false;
      if (this._OnAppearingReEntrancyFlag)
        return;
      this._OnAppearingReEntrancyFlag = true;
      base.OnAppearing ();
      _IsOpened = true;
      RxNotificationHub.SendLocation ("Videobellen pagina");
      // Resets to StateInit on every appearance, so returning to the page reruns the delayed Open.
      mStates.Goto ("StateInit");
      mStates.Start (250);
      // A deny whose "busy" value differs from the current call GUID ends the call; one carrying
      // the current GUID is ignored.
      RxNotificationHub.Subscribe ("deny", "RxVideoChatPage", this, (pCMD, pID, pPage) => {
        if (pCMD.Get("busy") != RxVideoCallPage._GUIDStr) {
          this.Return ("Subscribe:deny received [" + pCMD.Get("busy") + "]");
        }
      });
      // Re-arms InternalReturn so the page can be popped again after reappearing.
      this._IsReturning = false;
    }

    protected override void OnDisappearing ()
    {
      ScreensaverPage.Touch ();
      this._OnAppearingReEntrancyFlag = false;
      if (this._OnDisappearingReEntrancyFlag)
        return;
      this._OnDisappearingReEntrancyFlag = true;
      base.OnDisappearing ();
      // StateFinish and Stop halt the state list; unsubscribing means deny commands no longer
      // reach this page.
      mStates.Goto ("StateFinish");
      mStates.Stop ();
      RxNotificationHub.UnSubscribe ("deny", "RxVideoChatPage");
      _IsOpened = false;
      WMService.Instance.EnablePopupTaskWindow ();
    }

    /// <summary>
    /// On iOS the base handles back. Elsewhere the press runs the hang-up command and returns true
    /// so the platform does not also pop the page.
    /// </summary>
    protected override bool OnBackButtonPressed ()
    {
      if (Preferences._IOS) {
        return base.OnBackButtonPressed ();
      }
      if (this._HangupButton != null && this._HangupButton.Command != null) {
        this._HangupButton.Command.Execute (null);
      }
      return true;
    }
    #endregion

    #region Methods

    public void DebugLog (string pStr)
    {
      Console.WriteLine (pStr);
    }

    /// <summary>
    /// pLocationStr only labels the log line. All work is marshalled to the main thread, and
    /// _IsLeaving makes later calls no-ops. Views are unbound before leaving the conference so no
    /// handler sees the leave.
    /// </summary>
    public void Return (string pLocationStr)
    {		
      Device.BeginInvokeOnMainThread (() => {
        System.Console.WriteLine ("********Returning********:" + pLocationStr);
        if (!this._IsLeaving) {
          this._IsLeaving = true;
          this.UnbindNorlaviaViews ();
          this.LogOut ();
          this.InternalReturn ();
        }
      });
    }

    /// <summary>
    /// async void, so callers do not wait for the pop to finish; the _IsReturning guard alone
    /// prevents a second PopAsync.
    /// </summary>
    async public void InternalReturn ()
    {
      if (this._IsReturning)
        return;
      this._IsReturning = true;
      await Navigation.PopAsync ();
    }

    /// <summary>
    /// Steps run in order: authorize, log in if needed, init audio if needed, open camera, join.
    /// The first failing step stores its error in _NorlaviaError and requests StateError, which
    /// reports that value.
    /// </summary>
    async public void Open ()
    {
      // In the simulator no conference is opened and no state change is requested.
      if (Preferences._Simulator) 
        return;

      try {        
        // The assignment inside each condition keeps the step's result in _NorlaviaError whether
        // or not it succeeded.
        if ((this._NorlaviaError = await NorlaviaService.Instance.AuthorizeAsync (Preferences.NorlaViaKeyStr)) != NorlaviaError.SUCCESS) {
          this.DebugLog ("Authorize: error :" + this._NorlaviaError.ToString ());
          mStates.Request ("StateError");
          return;
        }
        this.DebugLog ("Authorize: succeeded :" + this._NorlaviaError.ToString ());

        // Login.
        if (!NorlaviaService.Instance.IsLogedin) {
          if ((this._NorlaviaError = await NorlaviaService.Instance.LoginAsync (AccountService.Instance.User.UniqueId)) != NorlaviaError.SUCCESS) {
            this.DebugLog ("Login failed: " + this._NorlaviaError.ToString ());
            mStates.Request ("StateError");
            return;
          }
          this.DebugLog ("Login succeeded.");
        } else {
          this.DebugLog ("Already logged in");
        }

        // Audio is initialized only once per conference object; an already initialized controller
        // is reused.
        if (!NorlaviaService.Instance.Conference.AudioController.IsAudioInitialized) {
          if ((this._NorlaviaError = await NorlaviaService.Instance.Conference.AudioController.InitAudioAsync ()) != NorlaviaError.SUCCESS) {
            this.DebugLog ("Audio initialization failed: " + this._NorlaviaError.ToString ());
            mStates.Request ("StateError");
            return;
          }
        }
        // When the camera reports a state change, OnCameraStateChanged opens the preview and the
        // preview handler binds the user's view.
        NorlaviaService.Instance.Conference.VideoController.OpenCamera ();
        // Joins under this page's conference id with the user's full name; the remote side then
        // arrives through OnParticipantJoined and OnRemoteVideoStateChanged.
        NorlaviaService.Instance.Conference.Join (this.mConferenceId, ModelData.GetUserContact ().FullName);

      } catch (Exception ex) {
        // An exception here only shows an alert; the state list is not moved to StateError.
        DialogService.Alert ("error", ex.ToString ());
      }
    }

    /// <summary>
    /// Leaves the conference, closes the camera and preview and unregisters the contact's remote
    /// video, in that order; skipped in the simulator or when there is no conference.
    /// </summary>
    public void LogOut ()
    {
      if (Preferences._Simulator)
        return;
      if (NorlaviaService.Instance.Conference != null) {
        Console.WriteLine ("LOGOUT FROM CONFERENCE");
        NorlaviaService.Instance.Conference.Leave ();
        Console.WriteLine ("LOGOUT FROM CONFERENCE CLOSE CAMERA");
        NorlaviaService.Instance.Conference.VideoController.CloseCamera ();
        Console.WriteLine ("LOGOUT FROM CONFERENCE CLOSE PREVIEW");
        NorlaviaService.Instance.Conference.VideoController.ClosePreview ();
        Console.WriteLine ("LOGOUT FROM CONFERENCE UnRegisterRemoteVideo");
        NorlaviaService.Instance.Conference.VideoController.UnRegisterRemoteVideo (mContactId);
        Console.WriteLine ("LOGOUT FROM CONFERENCE DONE");
      }
    }

    #endregion // Methods

    #region States
    /// <summary>
    /// Waits until this state has been active for more than 1.0 before opening the call, giving the
    /// page time to appear.
    /// </summary>
    public int StateInit (RxState pState, float pTime)
    {
      mStates.mDegbugOnOff = true;
      if (pState.GetTimeActive () > 1.0f) {
        // Open is async void, so pState.Next runs as soon as Open reaches its first await, not
        // after the join completes; Open therefore starts once per entry into this state.
        this.Open (); // opens connection with contact
        pState.Next ();
      }
      return 0;
    }

    public int StateWait (RxState pState, float pTime)
    {
      ScreensaverPage.Touch ();
      return 0;
    }

    public int StateConference (RxState pState, float pTime)
    {
      ScreensaverPage.Touch ();
      return 0;
    }

    /// <summary>
    /// Deliberately idle: unlike the other conference states it does not touch the screensaver, so
    /// the screensaver can return after the call stops.
    /// </summary>
    public int StateConferenceStopped (RxState pState, float pTime)
    {
      return 0;
    }

    public int StateConferencePaused (RxState pState, float pTime)
    {
      ScreensaverPage.Touch ();
      return 0;
    }

    /// <summary>
    /// Stops the state list; OnDisappearing and StateErrorWait both lead here.
    /// </summary>
    public int StateFinish (RxState pState, float pTime)
    {
      this.mStates.Stop ();
      return 0;
    }

    /// <summary>
    /// Reports the stored error to Insights and shows it to the user once, then moves on to the
    /// next state.
    /// </summary>
    public int StateError (RxState pState, float pTime)
    {
      // _NorlaviaError holds the code from the step in Open that failed.
      Xamarin.Insights.Report (new Exception (_NorlaviaError.ToString ()));
      DialogService.Alert ("error", Strings.ErrorVideoChat + _NorlaviaError.ToString ());
      pState.Next ();
      return 0;
    }

    /// <summary>
    /// Keeps the screensaver away while the error alert is visible.
    /// </summary>
    public int StateErrorWait (RxState pState, float pTime)
    {
      ScreensaverPage.Touch ();
      if (pState.GetTimeActive () > 12.0f) {
        // After 12.0 of active time the page tears down and the state list is sent to StateFinish;
        // Return's guard keeps further ticks from repeating the teardown.
        Return ("StateErrorWait");
        mStates.Request ("StateFinish");
      }
      return 0;
    }

    public int StateEmptyGUI (RxState pState, float pTime)
    {
      return 0;
    }

    #endregion

    #region Setup

    /// <summary>
    /// Every state is registered with 0 and the shared empty GUI callback, so each state's work
    /// happens only in its first callback.
    /// </summary>
    public void InitStates ()
    {
      mStates.Add (0, "StateInit", StateInit, StateEmptyGUI);
      mStates.Add (0, "StateWait", StateWait, StateEmptyGUI);
      mStates.Add (0, "StateConference", StateConference, StateEmptyGUI);
      mStates.Add (0, "StateFinish", StateFinish, StateEmptyGUI);
      mStates.Add (0, "StateError", StateError, StateEmptyGUI);
      mStates.Add (0, "StateErrorWait", StateErrorWait, StateEmptyGUI);
      mStates.Add (0, "StateConferenceStopped", StateConferenceStopped, StateEmptyGUI);
      mStates.Add (0, "StateConferencePaused", StateConferencePaused, StateEmptyGUI);
      // OnAppearing repeats this Goto, so the start state is also set each time the page is shown.
      mStates.Goto ("StateInit");
      mStates.mDegbugOnOff = true;
    }

    #endregion // Setup

  }
}
