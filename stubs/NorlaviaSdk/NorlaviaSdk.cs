// Plain stand-in for the Norlavia video SDK's Java classes that the app reaches (no sound or picture is
// carried): registered with the JNIEnv stand-in by Java class name; rooms are the server stand-in's call rooms.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Android.Runtime;

namespace NorlaviaSdk
{
	/// <summary>
	/// Imitates a video-call SDK that carries no sound or picture. A module initializer registers
	/// its enum constants and classes with JNIEnv under Java class names. Methods that report by
	/// callback queue their work on one chained task, so results and listener calls come after the
	/// method returns, in order, and an exception in queued work is only written to the console.
	/// Callbacks reach the app's listener objects through JNIEnv.CallJava by Java method name and
	/// signature, and are skipped while no listener is set. Joining needs authorizeClient with a
	/// non-empty token and a login first; it then posts to the call-rooms service at the URL in
	/// DEMENTIA_SERVICE_URL, and a timer polls the room every 500 milliseconds to report who joins
	/// and leaves until the room changes. VideoController reports a remote participant's video as
	/// started or stopped only while that participant is both in the room and registered through
	/// registerRemote.
	/// </summary>
	static class Sdk
	{
		internal const string Error = "com/norlavia/sdk/api/sdk_error";
		internal const string ConferenceState = "com/norlavia/sdk/interfaces/AVChatListener$ConferenceState";
		internal const string RemoteVideoState = "com/norlavia/sdk/interfaces/VideoControllerListener$RemoteVideoState";
		internal const string CameraState = "com/norlavia/sdk/api/norlaViaCamera$norlaViaCameraState";

		static readonly HttpClient _Http = new HttpClient();
		static Task _Last = Task.CompletedTask;

		[ModuleInitializer]
		internal static void Register()
		{
			JNIEnv.RegisterEnum(Error, "AccessDenied", "ActionNotPermitted", "AlreadyInSession", "ApiVersionNotFound", "AppIdNotValid",
				"AuthenticationFailed", "CameraIdNotValid", "ClientIdNotValid", "ConferenceIdNotValid", "ConnectionTimeout", "CreateGroupFailed",
				"DeviceNotFound", "DeviceNotInitialized", "DisconnectedByPeer", "DuplicateParticipantId", "Error", "ExpiredToken",
				"GroupQuotaExceeded", "Held", "HttpServerError", "InvalidContentType", "InvalidOperation", "InvalidParameter", "InvalidPointer",
				"InvalidToken", "MethodNotImplemented", "MicrophoneIdNotValid", "NoAvs", "NoInternetConnection", "NotAuthorized",
				"NotEnoughMemory", "NotInitialized", "OK", "ParameterAlreadySet", "ParticipantIdNotValid", "PreviousOperationNotCompleted",
				"Reconnecting", "ResolutionNotSupported", "SSLCertificateVerificationFailed", "ServerAddressNotValid", "SpeakerIdNotValid",
				"UnsupportedContentType", "VolumeNotValid");
			JNIEnv.RegisterEnum(ConferenceState, "Connecting", "Disconnected", "Disconnecting", "Joined");
			JNIEnv.RegisterEnum(RemoteVideoState, "RVSStarted", "RVSStopped", "RVSPaused", "RVSResumed");
			JNIEnv.RegisterEnum(CameraState, "Opened", "Closed");
			JNIEnv.RegisterClass("com/norlavia/sdk/api/norlaViaClientImpl", typeof(Client));
			JNIEnv.RegisterClass("com/norlavia/sdk/api/norlaViaClient", typeof(Client), "com/norlavia/sdk/api/norlaViaClientImpl");
			JNIEnv.RegisterClass("com/norlavia/sdk/api/AccountImpl", typeof(Account), "com/norlavia/sdk/interfaces/Account");
			JNIEnv.RegisterClass("com/norlavia/sdk/api/AVChatImpl", typeof(AVChat), "com/norlavia/sdk/interfaces/AVChat");
			JNIEnv.RegisterClass("com/norlavia/sdk/api/AudioControllerImpl", typeof(AudioController), "com/norlavia/sdk/interfaces/AudioController");
			JNIEnv.RegisterClass("com/norlavia/sdk/api/VideoControllerImpl", typeof(VideoController), "com/norlavia/sdk/interfaces/VideoController");
			JNIEnv.RegisterClass("com/norlavia/sdk/api/VideoDeviceImpl", typeof(VideoDevice), "com/norlavia/sdk/interfaces/VideoDevice", "com/norlavia/sdk/interfaces/Device");
			JNIEnv.RegisterClass("com/norlavia/sdk/api/ParticipantImpl", typeof(Participant), "com/norlavia/sdk/interfaces/Participant");
			JNIEnv.RegisterClass("com/norlavia/sdk/api/SdkResultImpl", typeof(SdkResult), "com/norlavia/sdk/interfaces/norlaViaSdkResult");
			JNIEnv.RegisterClass("com/norlavia/sdk/api/ui/VideoPanel", typeof(VideoPanel), "com/norlavia/sdk/interfaces/VideoRender");
		}

		internal static object Err(string pName) { return JNIEnv.EnumConstant(Error, pName); }

		/// <summary>Runs SDK work after the call returns, one piece after the other, as the SDK's own thread does.</summary>
		internal static void Later(Action pWork)
		{
			lock (_Http)
				_Last = _Last.ContinueWith(t => {
					try {
						pWork();
					} catch (Exception e) {
						Console.WriteLine("NorlaviaSdk: " + e);
					}
				});
		}

		internal static void Call(object pListener, string pName, string pSignature, params object[] pArgs)
		{
			if (pListener != null)
				JNIEnv.CallJava(pListener, pName, pSignature, pArgs);
		}

		internal static void Result(object pListener, string pError)
		{
			Call(pListener, "onResult", "(Lcom/norlavia/sdk/interfaces/norlaViaSdkResult;)V", new SdkResult(pError));
		}

		/// <summary>The server stand-in's call rooms (DEMENTIA_SERVICE_URL).</summary>
		internal static string Rooms(string pRoom, string pAction, string pUser)
		{
			string lBase = Environment.GetEnvironmentVariable("DEMENTIA_SERVICE_URL") ?? throw new InvalidOperationException("DEMENTIA_SERVICE_URL is not set");
			string lUrl = lBase.TrimEnd('/') + "/calls/" + Uri.EscapeDataString(pRoom) + (pAction == null ? "" : "/" + pAction + "?user=" + Uri.EscapeDataString(pUser));
			HttpResponseMessage lResponse = pAction == null ? _Http.GetAsync(lUrl).Result : _Http.PostAsync(lUrl, null).Result;
			lResponse.EnsureSuccessStatusCode();
			return lResponse.Content.ReadAsStringAsync().Result;
		}
	}

	class SdkResult
	{
		readonly string _Error;
		internal SdkResult(string pError) { _Error = pError; }
		public object getResult() { return Sdk.Err(_Error); }
		public string getDescription() { return _Error; }
		public object getUserInfo() { return null; }
	}

	class Client
	{
		static readonly Client _Shared = new Client();
		static object _Context;
		internal readonly Account Account = new Account();
		internal readonly AVChat AVChat;
		internal bool Authorized;

		Client() { AVChat = new AVChat(this); }

		public static Client sharedInstance() { return _Shared; }
		public static void setContext(object pContext) { _Context = pContext; }
		public AVChat getAVChat() { return AVChat; }
		public Account getAccount() { return Account; }
		public bool isAuthorized() { return Authorized; }

		/// <summary>An application token is needed; an empty one is refused.</summary>
		public void authorizeClient(string pToken, object pListener)
		{
			Sdk.Later(() => {
				Authorized = !string.IsNullOrEmpty(pToken);
				Sdk.Result(pListener, Authorized ? "OK" : "InvalidToken");
			});
		}
	}

	class Account
	{
		internal string ID;

		public string getID() { return ID; }
		public void logout() { ID = null; }

		public void login(string pUser, object pListener)
		{
			Sdk.Later(() => {
				if (!Client.sharedInstance().Authorized)
					Sdk.Result(pListener, "NotAuthorized");
				else if (string.IsNullOrEmpty(pUser))
					Sdk.Result(pListener, "ClientIdNotValid");
				else {
					ID = pUser;
					Sdk.Result(pListener, "OK");
				}
			});
		}
	}

	class Participant
	{
		readonly string _ID;
		internal Participant(string pID) { _ID = pID; }
		public string getID() { return _ID; }
		public object getType() { return null; }
	}

	class AVChat
	{
		readonly Client _Client;
		readonly AudioController _Audio = new AudioController();
		readonly VideoController _Video = new VideoController();
		readonly HashSet<string> _Present = new HashSet<string>();
		object _Listener;
		string _Room;
		Timer _Poll;

		internal AVChat(Client pClient) { _Client = pClient; }

		public AudioController getAudioController() { return _Audio; }
		public VideoController getVideoController() { return _Video; }
		public void setListener(object pListener) { _Listener = pListener; }

		void State(string pState, string pError)
		{
			Sdk.Call(_Listener, "onConferenceStateChanged", "(Lcom/norlavia/sdk/interfaces/AVChatListener$ConferenceState;Lcom/norlavia/sdk/api/sdk_error;)V",
				JNIEnv.EnumConstant(Sdk.ConferenceState, pState), Sdk.Err(pError));
		}

		/// <summary>Enters the room and starts sending, then watches the room for others joining and leaving.</summary>
		public void join(string pRoom, string pDisplayName)
		{
			Sdk.Later(() => {
				if (!_Client.Authorized || _Client.Account.ID == null) {
					State("Disconnected", "NotAuthorized");
					return;
				}
				if (_Room != null) {
					State("Joined", "AlreadyInSession");
					return;
				}
				try {
					Sdk.Rooms(pRoom, "join", _Client.Account.ID);
				} catch (Exception e) when (e is HttpRequestException || e is AggregateException || e is InvalidOperationException) {
					State("Disconnected", "ConnectionTimeout");
					return;
				}
				_Room = pRoom;
				State("Joined", "OK");
				_Video.Transmit(true);
				_Poll = new Timer(o => Sdk.Later(() => Poll(pRoom)), null, 0, 500);
			});
		}

		void Poll(string pRoom)
		{
			if (_Room != pRoom)
				return;
			string[] lUsers = JsonSerializer.Deserialize<string[]>(Sdk.Rooms(pRoom, null, null)).Where(u => u != _Client.Account.ID).ToArray();
			foreach (string lUser in lUsers.Where(u => _Present.Add(u)).ToList()) {
				Sdk.Call(_Listener, "onParticipantJoined", "(Lcom/norlavia/sdk/interfaces/Participant;Ljava/lang/String;)V", new Participant(lUser), "");
				_Video.RemoteJoined(lUser);
			}
			foreach (string lUser in _Present.Except(lUsers).ToList())
				Left(lUser);
		}

		void Left(string pUser)
		{
			_Present.Remove(pUser);
			_Video.RemoteLeft(pUser);
			Sdk.Call(_Listener, "onParticipantLeft", "(Lcom/norlavia/sdk/interfaces/Participant;)V", new Participant(pUser));
		}

		public void leave()
		{
			Sdk.Later(() => {
				if (_Room == null)
					return;
				_Poll.Dispose();
				try {
					Sdk.Rooms(_Room, "leave", _Client.Account.ID);
				} catch (Exception e) when (e is HttpRequestException || e is AggregateException) {
				}
				_Room = null;
				foreach (string lUser in _Present.ToList())
					Left(lUser);
				_Video.Transmit(false);
				State("Disconnected", "OK");
			});
		}
	}

	class AudioController
	{
		object _Listener;
		bool _PlaybackMuted, _RecordMuted;

		public void setListener(object pListener) { _Listener = pListener; }
		public void initAudio(object pListener) { Sdk.Later(() => Sdk.Result(pListener, "OK")); }
		public bool isPlaybackMuted() { return _PlaybackMuted; }
		public void setPlaybackMuted(bool pMuted) { _PlaybackMuted = pMuted; }
		public bool isRecordMuted() { return _RecordMuted; }
		public void setRecordMuted(bool pMuted) { _RecordMuted = pMuted; }
	}

	class VideoDevice
	{
		readonly string _ID, _Name;
		internal VideoDevice(string pID, string pName) { _ID = pID; _Name = pName; }
		public string getID() { return _ID; }
		public string getName() { return _Name; }
	}

	class VideoPanel
	{
		public VideoPanel(object pContext) { }
	}

	class VideoController
	{
		readonly List<object> _Devices = new List<object> { new VideoDevice("1", "Front camera"), new VideoDevice("0", "Back camera") };
		readonly HashSet<string> _Registered = new HashSet<string>();
		readonly HashSet<string> _Remote = new HashSet<string>();
		readonly Dictionary<string, object> _Renders = new Dictionary<string, object>();
		object _Listener, _Active;
		bool _Camera, _Preview, _Transmit;

		public VideoController() { _Active = _Devices[0]; }

		public void setListener(object pListener) { _Listener = pListener; }
		public List<object> getDeviceList() { return _Devices; }
		public object getActiveDevice() { return _Active; }
		public void setActiveDevice(object pDevice) { _Active = pDevice; }
		public bool isTransmited() { return _Transmit; }
		public void bindRender(string pParticipant, object pRender) { _Renders[pParticipant ?? ""] = pRender; }
		public void unbindRender(string pParticipant, object pRender) { _Renders.Remove(pParticipant ?? ""); }
		public void startTransmit() { Sdk.Later(() => Transmit(true)); }
		public void stopTransmit() { Sdk.Later(() => Transmit(false)); }

		void Camera(bool pOpen)
		{
			_Camera = pOpen;
			Sdk.Call(_Listener, "onCameraStateChanged", "(Lcom/norlavia/sdk/api/norlaViaCamera$norlaViaCameraState;Ljava/lang/String;IIILcom/norlavia/sdk/api/sdk_error;)V",
				JNIEnv.EnumConstant(Sdk.CameraState, pOpen ? "Opened" : "Closed"), ((VideoDevice)_Active).getID(), 640, 480, 30, Sdk.Err("OK"));
		}

		public void openCamera() { Sdk.Later(() => Camera(true)); }
		public void closeCamera() { Sdk.Later(() => { if (_Camera) Camera(false); }); }

		void Preview(bool pOn, string pError)
		{
			_Preview = pOn;
			Sdk.Call(_Listener, "onVideoPreviewStateChanged", "(ZLcom/norlavia/sdk/api/sdk_error;)V", pOn, Sdk.Err(pError));
		}

		public void openPreview() { Sdk.Later(() => Preview(_Camera, _Camera ? "OK" : "DeviceNotInitialized")); }
		public void closePreview() { Sdk.Later(() => { if (_Preview) Preview(false, "OK"); }); }

		internal void Transmit(bool pOn)
		{
			if (_Transmit == pOn)
				return;
			_Transmit = pOn;
			Sdk.Call(_Listener, "onTransmitStateChanged", "(ZLcom/norlavia/sdk/api/sdk_error;)V", pOn, Sdk.Err("OK"));
		}

		void RemoteVideo(string pParticipant, string pState)
		{
			Sdk.Call(_Listener, "onRemoteVideoStateChanged", "(Ljava/lang/String;Lcom/norlavia/sdk/interfaces/VideoControllerListener$RemoteVideoState;IILcom/norlavia/sdk/api/sdk_error;)V",
				pParticipant, JNIEnv.EnumConstant(Sdk.RemoteVideoState, pState), 640, 480, Sdk.Err("OK"));
		}

		/// <summary>A participant's video reaches the app once the participant is in the room and registered.</summary>
		public void registerRemote(string pParticipant)
		{
			Sdk.Later(() => {
				if (_Registered.Add(pParticipant) && _Remote.Contains(pParticipant))
					RemoteVideo(pParticipant, "RVSStarted");
			});
		}

		public void unregisterRemote(string pParticipant) { Sdk.Later(() => _Registered.Remove(pParticipant)); }

		internal void RemoteJoined(string pParticipant)
		{
			if (_Remote.Add(pParticipant) && _Registered.Contains(pParticipant))
				RemoteVideo(pParticipant, "RVSStarted");
		}

		internal void RemoteLeft(string pParticipant)
		{
			if (_Remote.Remove(pParticipant) && _Registered.Contains(pParticipant))
				RemoteVideo(pParticipant, "RVSStopped");
		}
	}
}
