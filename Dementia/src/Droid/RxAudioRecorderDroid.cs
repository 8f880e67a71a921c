/*
 * Records microphone audio to 3GPP files in the app's personal folder and plays back the latest
 * one, using one MediaRecorder and one MediaPlayer. Init creates both and hooks playback
 * completion, and Exit releases them; OnResume and OnPause map to these two calls. Start picks a
 * new file and starts recording, and Stop resets the recorder for reuse. StartPlay plays _FilePath
 * and keeps a callback that fires at most once: true when playback ends on its own, false when
 * StopPlay stops it.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using System;

using Xamarin.Forms;

[assembly: Dependency(typeof(Dementia.Droid.RxAudioRecorderDroid))]
namespace Dementia.Droid {
	public class RxAudioRecorderDroid : RxAudioRecorder {

		Android.Media.MediaRecorder _Recorder;
		Android.Media.MediaPlayer _Player;
		/// <summary>
		/// Static, so every instance shares it; NewFilename only ever sets it to 0 or 1.
		/// </summary>
		static int _SNDINDEX = -1;
		bool _IsPlaying;
		string _RecordingPath;//path where file will be saved
		string _RecordingFileName = "test.3gpp";
		string _FilePath;
		bool _IsRecording;
		Action<bool> OnFinishedCallback;

		public RxAudioRecorderDroid() {
		}

		string NewFilename() {
			// From -1 the sequence is 0, 1, 0, so recordings alternate between two files and each
			// new one overwrites the file from two recordings earlier.
			_SNDINDEX = (_SNDINDEX+1)%2;
			return string.Format("dementia-AppSnd{0}.3gpp",_SNDINDEX);
		}

		public void Init() {
			_Recorder= new Android.Media.MediaRecorder(); 
			_Player=new Android.Media.MediaPlayer();  
			_RecordingPath =System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
			// _FilePath survives Exit and Init, so after a pause and resume playback still points
			// at the last recording.
			if(_FilePath == null) {
				_FilePath = System.IO.Path.Combine(_RecordingPath,_RecordingFileName);
			}
			// Exit removes this handler before releasing the player.
			_Player.Completion += OnFinishedPlayback;
            Console.WriteLine("RxAudioRecorderDroid:Init");
		}

		public void Exit() {
			if(_Player!=null) {
				_Player.Completion -= OnFinishedPlayback;
				_Player.Release();
				_Player.Dispose();
				_Player = null;
			}
			if(_Recorder!=null) {
				_Recorder.Release();
				_Recorder.Dispose();
				_Recorder = null;
				_IsRecording = false;
			}
            Console.WriteLine("RxAudioRecorderDroid:Exit");
		}

		public void OnResume() {
			Init();
		}

		public void OnPause() {
			Exit();
		}

		public void Start() {
			Console.WriteLine("RxAudioRecorderDroid:Start (Recording):" + _FilePath);
			// After Exit both objects are null; Init rebuilds the recorder and the player.
			if(_Recorder == null) {
				Init();
			}

			try {
				//begin recording with Media_Recorder_Audio at AudioFilePath location
				//set initial attributes first or else the system will fail

					_FilePath = System.IO.Path.Combine(_RecordingPath, NewFilename());

					_Recorder.SetAudioSource(Android.Media.AudioSource.Mic);//Choosing Audio Source
					_Recorder.SetOutputFormat(Android.Media.OutputFormat.ThreeGpp);//Choose Output Format 3gpp
					_Recorder.SetAudioEncoder(Android.Media.AudioEncoder.AmrNb);//Choose Encoding Type
					_Recorder.SetAudioChannels(1);//Number of audi channels
					_Recorder.SetOutputFile(_FilePath);//Choose the output File
					_Recorder.Prepare();

					_Recorder.Start();
					_IsRecording = true;

                Console.WriteLine("RxAudioRecorderDroid:Start (Recording), done");
			} catch(Exception ex) {
				Console.WriteLine("Exception "+ex.ToString());
			}
            Console.WriteLine("RxAudioRecorderDroid:Start (Recording), done");

		}

		public void Stop() {
			Console.WriteLine("RxAudioRecorderDroid:Stop (Recording), begin");
			if(_Recorder != null) {
				// MediaRecorder.Stop is only valid while recording. Reset returns the recorder to
				// its initial state so the next Start can configure it again.
				if(_IsRecording)
					_Recorder.Stop();
				_Recorder.Reset();
			}
			_IsRecording = false;
			Console.WriteLine("RxAudioRecorderDroid:Stop (Recording), end");
		}

		public void StartPlay(Action<bool> pOnFinishedCallback) {
			Console.WriteLine("RxAudioRecorderDroid:StartPlay :"+_FilePath);
			OnFinishedCallback = pOnFinishedCallback;
			// SetDataSource needs an idle player, which StopPlay and OnFinishedPlayback provide
			// through Reset. Prepare blocks until the file is ready.
			_Player.SetDataSource(_FilePath);

			_Player.Prepare();

			_Player.Start();


		}

		public void StopPlay() {
			Console.WriteLine("RxAudioRecorderDroid:StopPlay :"+_FilePath);
			if(_Player != null) {
				_Player.Stop();
				_Player.Reset();
				_IsPlaying = false;
			}
			// The callback is cleared after firing, so a later completion event cannot call it a
			// second time.
			if(OnFinishedCallback!=null) {
				OnFinishedCallback(false);
				OnFinishedCallback = null;
			}
		}

		public string GetFilename() {
			return _FilePath;
		}

		/// <summary>
		/// Completion handler: resets the player so StartPlay can load a file again, then reports
		/// true.
		/// </summary>
		void OnFinishedPlayback(object sender,EventArgs e) {
			if(_Player != null) {
				_Player.Reset();
				_IsPlaying = false;
			}
			if(OnFinishedCallback!=null) {
				OnFinishedCallback(true);
				OnFinishedCallback = null;
			}
		}

	}
}
