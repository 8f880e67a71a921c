/*
 * Cross-platform video view whose playback is carried out elsewhere: each control method only
 * invokes the matching Action, so whatever renders the view must assign those actions, and an
 * unassigned one turns the call into a no-op. FileSource is a bindable property defaulting to the
 * empty string, so it can be data-bound. The plain fields hold options and playing state that this
 * class never sets.
 */
using System;
using Xamarin.Forms;

namespace Dementia
{
    public class RxVideoView : View
    {
        public static readonly BindableProperty FileSourceProperty = Xamarin.Forms.BindableProperty.Create<RxVideoView, string>(p => p.FileSource, string.Empty);

        public string FileSource
        {
            get { return (string)GetValue(FileSourceProperty); }
            set { SetValue(FileSourceProperty, value); }
        }

        public bool LoopEnabled;
        public bool ShowControls = true;
        public bool Autoplay = true;
        public bool Embedded;

        public bool IsPlaying;
        public bool IsPaused;

        public Action StartAction;
        public Action StopAction;
        public Action PauseAction;
        public Action UnpauseAction;
        public Action DisposeAction;

        public Action OnFinishedAction;

        public RxVideoView()
        {

        }
        public void Stop()
        {
            if (StopAction != null)
                StopAction();
        }

        public void Start()
        {
            if (StartAction != null)
                StartAction();
        }

        /// <summary>
        /// When already paused, the unpause action runs first, and PauseAction is still invoked
        /// afterwards.
        /// </summary>
        public void Pause()
        {
            if (IsPaused)
                Unpause();

            if (PauseAction != null)
                PauseAction();
        }

        /// <summary>
        /// Does nothing unless IsPaused is true, and this class never sets that flag itself.
        /// </summary>
        public void Unpause()
        {
            if (IsPaused)
                if (UnpauseAction != null)
                    UnpauseAction();
        }

        public void Dispose()
        {
            if (DisposeAction != null)
                DisposeAction();
        }

        public void OnPlaybackFinished()
        {
            if (OnFinishedAction != null)
                OnFinishedAction();
        }

        public void LogX(string pStr)
        {
            Console.WriteLine("RxVideoView:[" + pStr + "]");
        }
    }
}
