/*
 * Wraps the video controller of the shared Norlavia SDK client. It forwards camera, preview,
 * remote-video and transmit commands to the controller. It also receives the SDK's listener
 * callbacks, converts the SDK enums into the app's own types, and raises them as events. A
 * renderer hosts a VideoPanel for NorlaviaVideoView and binds or unbinds participants' video to
 * it. Static extension classes translate conference state, error codes and remote video state.
 */
using System;
using Norlavia;
using static Norlavia.NorlaViaCamera;
using Dementia.Droid;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using System.Collections.Generic;
using Android.Graphics;
using Android.Media;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms;

[assembly: ExportRenderer(typeof(Dementia.Messenger.NorlaviaVideoView), typeof(Dementia.Messenger.NorlaviaVideoViewRenderer))]

namespace Dementia.Messenger
{
    /// <summary>
    /// Deriving from Java.Lang.Object lets the instance be handed to the Java SDK as a listener
    /// implementation.
    /// </summary>
    public class NorlaviaVideoController : Java.Lang.Object, IVideoControllerListener
    {
        /// <summary>
        /// Fetched once from the shared client and registered with this object as its listener in
        /// the constructor.
        /// </summary>
        private IVideoController mController;

        /// <summary>
        /// Backing delegates for the events below; each stays null until a handler is added, so
        /// callbacks check for null before invoking.
        /// </summary>
        private Action<string, NorlaViaCameraState, NorlaviaError> mCameraStateChangedHandler;
        private Action<string, NorlaviaVideoState, NorlaviaError> mRemoteVideoStateChangedHandler;
        private Action<NorlaviaVideoState, NorlaviaError> mVideoPreviewStateChangedHandler;
        private Action<NorlaviaVideoState, NorlaviaError> mVideoTransmitStateChangedHandler;


        internal NorlaviaVideoController()
        {
            mController = NorlaViaClient.SharedInstance().AVChat.VideoController;
            mController.SetListener(this);
        }

        /// <summary>
        /// The command methods keep no state of their own; the state changes they cause are seen
        /// through the events raised by the listener methods below.
        /// </summary>
        public void OpenCamera()
        {
            mController.OpenCamera();
        }

        public void CloseCamera()
        {
            mController.CloseCamera();
        }

        public void OpenPreview()
        {
            mController.OpenPreview();
        }

        public void ClosePreview()
        {
            mController.ClosePreview();
        }

        public void RegisterRemoteVideo(string partipantId)
        {
            mController.RegisterRemote(partipantId);
        }

        public void UnRegisterRemoteVideo(string partipantId)
        {
            mController.UnregisterRemote(partipantId);
        }

        public void StartTransmitVideo()
        {
            mController.StartTransmit();
        }

        public void StopTransmitVideo()
        {
            mController.StopTransmit();
        }

        /// <summary>
        /// Lazy: each enumeration reads DeviceList again and wraps every device in a new
        /// NorlaviaCamera.
        /// </summary>
        public IEnumerable<NorlaviaCamera> AvailableCameras
        {
            get
            {
                foreach (IVideoDevice device in mController.DeviceList)
                {
                    yield return new NorlaviaCamera(device);
                }
            }
        }

        public NorlaviaCamera ActiveCamera
        {
            // Each get returns a new wrapper, so two reads are not the same object.
            get { return new NorlaviaCamera(mController.ActiveDevice); }
            // A null value throws NullReferenceException when Device is read.
            set { mController.ActiveDevice = value.Device; }
        }

        public event Action<string, NorlaViaCameraState, NorlaviaError> CameraStateChanged
        {
            add { mCameraStateChangedHandler += value; }
            remove { mCameraStateChangedHandler -= value; }
        }

        public event Action<string, NorlaviaVideoState, NorlaviaError> RemoteVideoStateChanged
        {
            add { mRemoteVideoStateChangedHandler += value; }
            remove { mRemoteVideoStateChangedHandler -= value; }
        }

        public event Action<NorlaviaVideoState, NorlaviaError> VideoPreviewStateChanged
        {
            add { mVideoPreviewStateChangedHandler += value; }
            remove { mVideoPreviewStateChangedHandler -= value; }
        }

        public event Action<NorlaviaVideoState, NorlaviaError> VideoTransmitStateChanged
        {
            add { mVideoTransmitStateChangedHandler += value; }
            remove { mVideoTransmitStateChangedHandler -= value; }
        }
        /// <summary>
        /// Width, height and fps are dropped; the handler gets the device id first, then the state
        /// and the converted error.
        /// </summary>
        void IVideoControllerListener.OnCameraStateChanged(NorlaViaCameraState p0, string deviceId, int width, int height, int fps, Sdk_error code)
        {
            if (mCameraStateChangedHandler != null)
            {
                mCameraStateChangedHandler(deviceId, p0, code.Convert());
            }
        }

        /// <summary>
        /// Remote video size is dropped; only the participant, the mapped state and the error are
        /// passed on.
        /// </summary>
        void IVideoControllerListener.OnRemoteVideoStateChanged(string participantId, VideoControllerListenerRemoteVideoState state, int width, int height, Sdk_error code)
        {
            if (mRemoteVideoStateChangedHandler != null)
            {
                mRemoteVideoStateChangedHandler(participantId, state.Convert(), code.Convert());
            }
        }

        void IVideoControllerListener.OnVideoPreviewStateChanged(bool state, Sdk_error code)
        {
            if (mVideoPreviewStateChangedHandler != null)
            {
                // The SDK reports a bool: true becomes Started and false becomes Stopped.
                mVideoPreviewStateChangedHandler(state ? NorlaviaVideoState.Started : NorlaviaVideoState.Stopped, code.Convert());
            }
        }

        void IVideoControllerListener.OnTransmitStateChanged(bool state, Sdk_error code)
        {
            if (mVideoTransmitStateChangedHandler != null)
            {
                mVideoTransmitStateChangedHandler(state ? NorlaviaVideoState.Started : NorlaviaVideoState.Stopped, code.Convert());
            }
        }
    }

    /// <summary>
    /// Native side of NorlaviaVideoView. It creates one VideoPanel per element and binds or unbinds
    /// participants to it through the SDK when the element raises its events.
    /// </summary>
    public class NorlaviaVideoViewRenderer : ViewRenderer<NorlaviaVideoView, global::Android.Views.View>
    {
        /// <summary>
        /// One panel per renderer, created when the first element attaches and shared by every
        /// bound participant.
        /// </summary>
        private VideoPanel mVideoView;

        public NorlaviaVideoViewRenderer()
        {
        }


        protected override void OnElementChanged(ElementChangedEventArgs<NorlaviaVideoView> e)
        {
            base.OnElementChanged(e);

            // Runs setup only on first attachment, so the element's events are subscribed once per
            // renderer.
            if (e.OldElement != null || this.Element == null)
            {
                return;
            }

            mVideoView = new VideoPanel(Context);
            Element.ParticipantBinded += OnParticipantBinded;
            Element.ParticipantUnbinded += OnParticipantUnbinded;
            SetNativeControl(mVideoView);
        }

        private void OnParticipantBinded(string participantId)
        {
            // Goes straight to the shared client's controller rather than through a
            // NorlaviaVideoController instance.
            NorlaViaClient.SharedInstance().AVChat.VideoController.BindRender(participantId, mVideoView);
        }

        private void OnParticipantUnbinded(string participantId)
        {
            NorlaViaClient.SharedInstance().AVChat.VideoController.UnbindRender(participantId, mVideoView);
        }
    }

    public static class NorlaviaConferenceStateExtensions
    {
        /// <summary>
        /// Only Joined keeps its meaning; every other conference state becomes Disconnected.
        /// </summary>
        public static NorlaviaConferenceState Convert(this AVChatListenerConferenceState state)
        {
            if (state == AVChatListenerConferenceState.Joined) return NorlaviaConferenceState.Joined;
            return NorlaviaConferenceState.Disconnected;
        }
    }

    public static class NorlaviaErrorExtensions
    {
        /// <summary>
        /// Checks each known SDK code in turn; Ok maps to Ok, and any unlisted code becomes the
        /// generic Error.
        /// </summary>
        public static NorlaviaError Convert(this Sdk_error error)
        {
            if (error == Sdk_error.AccessDenied) return NorlaviaError.AccessDenied;
            if (error == Sdk_error.ActionNotPermitted) return NorlaviaError.ActionNotPermitted;
            if (error == Sdk_error.AlreadyInSession) return NorlaviaError.AlreadyInSession;
            if (error == Sdk_error.AppIdNotValid) return NorlaviaError.AppIdNotValid;
            if (error == Sdk_error.CameraIdNotValid) return NorlaviaError.CameraIdNotValid;
            if (error == Sdk_error.ClientIdNotValid) return NorlaviaError.ClientIdNotValid;
            if (error == Sdk_error.ConferenceIdNotValid) return NorlaviaError.ConferenceIdNotValid;
            if (error == Sdk_error.ConnectionTimeout) return NorlaviaError.ConnectionTimeout;
            if (error == Sdk_error.DeviceNotFound) return NorlaviaError.DeviceNotFound;
            if (error == Sdk_error.DeviceNotInitialized) return NorlaviaError.DeviceNotInitialized;
            if (error == Sdk_error.DisconnectedByPeer) return NorlaviaError.DisconnectedByPeer;
            if (error == Sdk_error.DuplicateParticipantId) return NorlaviaError.DuplicateParticipantId;
            if (error == Sdk_error.ExpiredToken) return NorlaviaError.ExpiredToken;
            if (error == Sdk_error.GroupQuotaExceeded) return NorlaviaError.GroupQuotaExceeded;
            if (error == Sdk_error.Held) return NorlaviaError.Held;
            if (error == Sdk_error.InvalidOperation) return NorlaviaError.InvalidOperation;
            if (error == Sdk_error.InvalidParameter) return NorlaviaError.InvalidParameter;
            if (error == Sdk_error.InvalidPointer) return NorlaviaError.InvalidPointer;
            if (error == Sdk_error.InvalidToken) return NorlaviaError.InvalidToken;
            if (error == Sdk_error.MethodNotImplemented) return NorlaviaError.MethodNotImplemented;
            if (error == Sdk_error.MicrophoneIdNotValid) return NorlaviaError.MicrophoneIdNotValid;
            if (error == Sdk_error.NoAvs) return NorlaviaError.NoAvs;
            if (error == Sdk_error.NotAuthorized) return NorlaviaError.NotAuthorized;
            if (error == Sdk_error.NotEnoughMemory) return NorlaviaError.NotEnoughMemory;
            if (error == Sdk_error.NotInitialized) return NorlaviaError.NotInitialized;
            if (error == Sdk_error.Ok) return NorlaviaError.Ok;
            if (error == Sdk_error.ParameterAlreadySet) return NorlaviaError.ParameterAlreadySet;
            if (error == Sdk_error.ParticipantIdNotValid) return NorlaviaError.ParticipantIdNotValid;
            if (error == Sdk_error.PreviousOperationNotCompleted) return NorlaviaError.PreviousOperationNotCompleted;
            if (error == Sdk_error.Reconnecting) return NorlaviaError.Reconnecting;
            if (error == Sdk_error.ResolutionNotSupported) return NorlaviaError.ResolutionNotSupported;
            if (error == Sdk_error.ServerAddressNotValid) return NorlaviaError.ServerAddressNotValid;
            if (error == Sdk_error.SpeakerIdNotValid) return NorlaviaError.SpeakerIdNotValid;
            if (error == Sdk_error.SSLCertificateVerificationFailed) return NorlaviaError.SSLCertificateVerificationFailed;
            if (error == Sdk_error.VolumeNotValid) return NorlaviaError.VolumeNotValid;
            return NorlaviaError.Error;
        }
    }

    public static class NorlaviaVideoStateExtensions
    {
        /// <summary>
        /// Paused, Resumed and Started map directly; every other state, including RVSStopped,
        /// becomes Stopped.
        /// </summary>
        public static NorlaviaVideoState Convert(this VideoControllerListenerRemoteVideoState state)
        {
            if (state == VideoControllerListenerRemoteVideoState.RVSPaused) return NorlaviaVideoState.Paused;
            if (state == VideoControllerListenerRemoteVideoState.RVSResumed) return NorlaviaVideoState.Resumed;
            if (state == VideoControllerListenerRemoteVideoState.RVSStarted) return NorlaviaVideoState.Started;
            return NorlaviaVideoState.Stopped;
        }
    }
}
