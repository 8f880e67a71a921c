/*
 * Audio recorder contract with Init/Exit, record Start/Stop, playback with a finished callback,
 * lifecycle pause and resume hooks, and the recording's file name.
 */
using System;

namespace Dementia
{
    public interface RxAudioRecorder
    {
        void Init();
        void Exit();

        void Start();
        void Stop();

        void StartPlay(Action<bool> pOnFinishedCallback);
        void StopPlay();

        void OnPause();
        void OnResume();

        string GetFilename();
    }
}
