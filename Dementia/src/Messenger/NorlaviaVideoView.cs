/*
 * View that forwards bind and unbind requests for a participant id to handlers attached through
 * the internal ParticipantBinded and ParticipantUnbinded events. Each handler runs on the main
 * thread. The parameterless overloads pass null. With no handler attached, the calls do nothing.
 */
using System;

using Xamarin.Forms;


namespace Dementia.Messenger{
	public class NorlaviaVideoView : View
	{

		Action<string> mBindHandler;
		Action<string> mUnbindHandler;

		public NorlaviaVideoView ()
		{
			
		}

		public void Bind(string participantId){
			if (mBindHandler != null) {
				Device.BeginInvokeOnMainThread(() =>
					mBindHandler (participantId)
				);
			}
		}

		/// <summary>
		/// Without a participant id the view shows the own camera stream.
		/// </summary>
		public void Bind(){
			Bind(null);
		}

		public void Unbind(){
			Unbind(null);
		}

		public void Unbind(string participantId){
			if (mUnbindHandler != null) {
				Device.BeginInvokeOnMainThread(() =>
					mUnbindHandler (participantId)
				);
			}
		}

		internal event Action<string> ParticipantBinded {
			add { mBindHandler += value;}
			remove { mBindHandler -= value;}
		}

		internal event Action<string> ParticipantUnbinded {
			add { mUnbindHandler += value;}
			remove { mUnbindHandler -= value;}
		}

	}
}
