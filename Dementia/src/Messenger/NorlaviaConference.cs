/*
 * Adapts the shared client's AVChat to .NET events. The constructor creates the audio and video
 * controller wrappers and registers this object as the chat listener. Join and Leave forward
 * directly to the SDK, and their outcome arrives later through ConferenceStateChanged. A
 * conference error is raised through that same event as Failure, so subscribers see errors and
 * state changes in one place. Network reliability and received-data callbacks are ignored.
 */
using Norlavia;
using System;

namespace Dementia.Messenger
{
	public class NorlaviaConference : Java.Lang.Object, IAVChatListener
	{
		private IAVChat mConference;

		private NorlaviaVideoController mVideoController;
		private NorlaviaAudioController mAudioController;

		private Action<NorlaviaConferenceState, NorlaviaError> mConferenceStateChangedHandler;

		private Action<string> mParticipantJoinedHandler;
		private Action<string> mParticipantLeftHandler;

		private Action<bool> mSecurityStateHandler;

		/// <summary>
		/// Internal, so only code in this assembly, such as NorlaviaService, can create one.
		/// </summary>
		internal NorlaviaConference()
		{
			mConference = NorlaViaClient.SharedInstance().AVChat;

			mAudioController = new NorlaviaAudioController();
			mVideoController = new NorlaviaVideoController();

			mConference.SetListener(this);
		}

		public void Join(string conferenceId, string displayName)
		{
			mConference.Join(conferenceId, displayName);
		}

		public void Leave()
		{
			mConference.Leave();
		}

		public NorlaviaAudioController AudioController
		{
			get { return mAudioController; }
		}

		public NorlaviaVideoController VideoController
		{
			get { return mVideoController; }
		}

		/// <summary>
		/// An error has no state of its own, so it is reported as the Failure state together with
		/// the converted code.
		/// </summary>
		void IAVChatListener.OnConferenceError(Sdk_error code)
		{
			if (mConferenceStateChangedHandler != null)
				mConferenceStateChangedHandler(NorlaviaConferenceState.Failure, code.Convert());
		}

		void IAVChatListener.OnConferenceStateChanged(AVChatListenerConferenceState state, Sdk_error code)
		{
			if (mConferenceStateChangedHandler != null)
				mConferenceStateChangedHandler(state.Convert(), code.Convert());
		}

		void IAVChatListener.OnNetworkReliability(int score)
		{
		}

		/// <summary>
		/// Only the participant's ID is forwarded; userData is dropped.
		/// </summary>
		void IAVChatListener.OnParticipantJoined(IParticipant participant, string userData)
		{
			if (mParticipantJoinedHandler != null)
				mParticipantJoinedHandler(participant.ID);
		}

		void IAVChatListener.OnParticipantLeft(IParticipant participant)
		{
			if (mParticipantLeftHandler != null)
				mParticipantLeftHandler(participant.ID);
		}

		void IAVChatListener.OnReceiveData(string participantId, byte[] data)
		{
		}

		void IAVChatListener.OnSecurityState(bool p0)
		{
			if (mSecurityStateHandler != null)
				mSecurityStateHandler(p0);
		}

		/// <summary>
		/// Each event stores its handlers in a private field that the listener methods check for
		/// null before invoking.
		/// </summary>
		public event Action<NorlaviaConferenceState, NorlaviaError> ConferenceStateChanged
		{
			add { mConferenceStateChangedHandler += value; }
			remove { mConferenceStateChangedHandler -= value; }
		}

		public event Action<string> ParticipantJoined
		{
			add { mParticipantJoinedHandler += value; }
			remove { mParticipantJoinedHandler -= value; }
		}

		public event Action<string> ParticipantLeft
		{
			add { mParticipantLeftHandler += value; }
			remove { mParticipantLeftHandler -= value; }
		}

		public event Action<bool> SecurityState
		{
			add { mSecurityStateHandler += value; }
			remove { mSecurityStateHandler -= value; }
		}
	}
}
