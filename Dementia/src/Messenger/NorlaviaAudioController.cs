/*
 * Wraps the SDK's shared audio controller. It registers itself as the controller's listener and
 * turns the callbacks into .NET events, with states and error codes converted. The mute properties
 * read and write the controller directly. InitAudioAsync awaits the SDK callback through a
 * NorlaviaResult and records success. Microphone and speaker callbacks are ignored.
 */
using Norlavia;
using System;
using System.Threading.Tasks;

namespace Dementia.Messenger
{
	public class NorlaviaAudioController : Java.Lang.Object, IAudioControllerListener
	{
		private IAudioController mController;

		private Action<NorlaviaAudioState, NorlaviaError> mAudioReceiveStateChangedHandler;

		private Action<NorlaviaAudioState, NorlaviaError> mAudioTransmitStateChangedHandler;

		private Action<AudioControllerListenerAudioState> mAudioStateChangeHandler;

		private bool mIsAudioInitialized;

		/// <summary>
		/// Created by NorlaviaConference. It binds to the audio controller of the shared client's
		/// AVChat.
		/// </summary>
		internal NorlaviaAudioController()
		{
			mController = NorlaViaClient.SharedInstance().AVChat.AudioController;
			mController.SetListener(this);
		}

		/// <summary>
		/// Completes when the SDK calls back, not when InitAudio returns. IsAudioInitialized only
		/// ever changes to true, so a failed call leaves any earlier value in place.
		/// </summary>
		public async Task<NorlaviaError> InitAudioAsync()
		{
			var result = new NorlaviaResult();
			mController.InitAudio(result);

			var error = await result.Task;
			if (error == NorlaviaError.Success)
				mIsAudioInitialized = true;

			return error;
		}

		public bool IsAudioInitialized
		{
			get { return mIsAudioInitialized; }
		}

		public bool IsPlaybackMuted
		{
			get { return mController.PlaybackMuted; }
			set { mController.PlaybackMuted = value; }
		}

		public virtual bool IsRecordMuted
		{
			get { return mController.RecordMuted; }
			set { mController.RecordMuted = value; }
		}

		/// <summary>
		/// The SDK's bool becomes Enabled/Disabled and its error code is converted to NorlaviaError.
		/// </summary>
		void IAudioControllerListener.OnAudioReceiveStateChanged(bool state, Sdk_error code)
		{
			if (mAudioReceiveStateChangedHandler != null)
				mAudioReceiveStateChangedHandler(state ? NorlaviaAudioState.Enabled : NorlaviaAudioState.Disabled, code.Convert());
		}

		/// <summary>
		/// Custom accessors keep the handlers in a private field so that the listener method above
		/// can invoke them. A null field means no subscribers.
		/// </summary>
		public event Action<NorlaviaAudioState, NorlaviaError> ReceiveStateChanged
		{
			add { mAudioReceiveStateChangedHandler += value; }
			remove { mAudioReceiveStateChangedHandler -= value; }
		}

		void IAudioControllerListener.OnAudioTransmitStateChanged(bool state, Sdk_error code)
		{
			if (mAudioTransmitStateChangedHandler != null)
				mAudioTransmitStateChangedHandler(state ? NorlaviaAudioState.Enabled : NorlaviaAudioState.Disabled, code.Convert());
		}

		public event Action<NorlaviaAudioState, NorlaviaError> TransmitStateChanged
		{
			add { mAudioTransmitStateChangedHandler += value; }
			remove { mAudioTransmitStateChangedHandler -= value; }
		}

		/// <summary>
		/// Passes the SDK state through without converting it.
		/// </summary>
		void IAudioControllerListener.OnAudioStateChange(AudioControllerListenerAudioState p0)
		{
			if (mAudioStateChangeHandler != null)
				mAudioStateChangeHandler(p0);
		}

		public event Action<AudioControllerListenerAudioState> AudioStateChange
		{
			add { mAudioStateChangeHandler += value; }
			remove { mAudioStateChangeHandler -= value; }
		}

		void IAudioControllerListener.OnMicrophoneStateChange(bool state, Sdk_error code)
		{
		}

		void IAudioControllerListener.OnSpeakerStateChange(bool state, Sdk_error p1)
		{
		}
	}
}
