/*
 * Shows a help video in a single-cell grid, with a tappable play/pause overlay button stacked
 * above it. The video view is created lazily by CreateViewer, either when Source is first set or
 * when Start runs with a non-empty source, and is rebuilt after Release. Start, Stop and Pause
 * keep the video view's IsPlaying and IsPaused flags in step with the overlay: playing fades the
 * overlay out, while stopping or pausing fades in a translucent background and the play icon.
 * Autoplay, ShowControls, Embedded and LoopEnabled reach the video view only at the moment it is
 * created.
 */
using System;
using Xamarin.Forms;

namespace Dementia
{
    /*************************************************************************
     * Help player view
     *************************************************************************/
    public class RxHelpPlayerView : Grid
    {
        /// <summary>
        /// Dark grey at 40% alpha, painted behind the play icon whenever the overlay is shown.
        /// </summary>
        readonly Color _BKGCOLOR = new Color(0.2, 0.2, 0.2, 0.4);
        /// <summary>
        /// Overlay opacity that Stop and Pause fade towards.
        /// </summary>
        double _OPACITY = 0.7;

        RxVideoView _HelpPlayer;
        RxImageButton _HelpPlayerBtn;

        public RxHelpPlayerView()
        {
            // Stored here and copied into the video view by CreateViewer.
            Embedded = true;

            HorizontalOptions = LayoutOptions.Fill;
            VerticalOptions = LayoutOptions.Fill;

            RowDefinitions = new RowDefinitionCollection()
            {
                new RowDefinition { Height = new GridLength(1, GridUnitType.Star) }
            };

            ColumnDefinitions = new ColumnDefinitionCollection()
            {
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
            };

            _HelpPlayerBtn = new RxImageButton()
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                Source = RxImageSource.FromFile("icPlay"),
                Command = new Command((o) =>
                {
                    // Tapping while the video is actively playing pauses it; every other state,
                    // including no video view yet, starts it.
                    if (_HelpPlayer != null)
                    {
                        if (_HelpPlayer.IsPlaying && !_HelpPlayer.IsPaused)
                        {
                            Pause();
                        }
                        else
                        {
                            Start();
                        }
                    }
                    else
                    {
                        Start();
                    }
                })
            };

            // The icon stays hidden until Stop, Pause or a false Autoplay shows it.
            _HelpPlayerBtn.Image.IsVisible = false;
            _HelpPlayerBtn.BackgroundColor = Color.Transparent;
            _HelpPlayerBtn.Image.HorizontalOptions = LayoutOptions.Center;
            _HelpPlayerBtn.Image.VerticalOptions = LayoutOptions.Center;
            
            // On phones the icon is twice the standard button height, for example 88 by 88 when
            // that height is 44.
            if (Preferences.IsPhone)
            {
                _HelpPlayerBtn.Image.WidthRequest = Preferences._StdButtonHeight * 2;
                _HelpPlayerBtn.Image.HeightRequest = Preferences._StdButtonHeight * 2;
            }
            else
            {
                _HelpPlayerBtn.Image.WidthRequest = Preferences._StdButtonHeight;
                _HelpPlayerBtn.Image.HeightRequest = Preferences._StdButtonHeight;
            }

            // Until a video view exists, the button is the grid's only child.
            Children.Add(_HelpPlayerBtn, 0, 0);
        }

        /**************************************************************************
         * Autoplay
         **************************************************************************/
        bool _Autoplay;
        public bool Autoplay
        {
            get
            {
                return _Autoplay;
            }
            // Only the overlay changes here; a video view that already exists keeps the Autoplay
            // value it was given at creation.
            set
            {
                _Autoplay = value;

                if (_Autoplay)
                {
                    if (_HelpPlayerBtn != null)
                    {
                        _HelpPlayerBtn.BackgroundColor = Color.Transparent;
                        _HelpPlayerBtn.Image.IsVisible = false;
                    }
                }
                else
                {
                    if (_HelpPlayerBtn != null)
                    {
                        _HelpPlayerBtn.BackgroundColor = _BKGCOLOR;
                        _HelpPlayerBtn.Image.IsVisible = true;
                    }
                }
            }
        }

        /**************************************************************************
         * Source
         **************************************************************************/
        string _Source;
        public string Source
        {
            get
            {
                // Returns the video view's file rather than _Source, so this reads empty until a
                // video view exists.
                return _HelpPlayer != null ? _HelpPlayer.FileSource : string.Empty;
            }
            set
            {
                // Must be stored before CreateViewer, which reads _Source for the new view's
                // FileSource.
                _Source = value;

                if (_HelpPlayer == null)
                {
                    CreateViewer();
                }
                else
                {
                    // Stopping first resets the play flags and shows the overlay before the file
                    // changes.
                    Stop();
                    _HelpPlayer.FileSource = value;

                    if (_HelpPlayer.Autoplay)
                    {
                        Play();
                    }
                }
            }
        }

        /*************************************************************************
         * Public methods
         *************************************************************************/
        public bool ShowControls;
        /// <summary>
        /// Like ShowControls and LoopEnabled, read only by CreateViewer, so later changes do not
        /// reach an existing video view.
        /// </summary>
        public bool Embedded;
        public bool LoopEnabled;
    
        public void Play()
        {
            Start();
        }

        public void Start()
        {
            // Recreates the view after Release; with no source set nothing plays, but the overlay
            // still fades out.
            if ((_HelpPlayer == null) && (!string.IsNullOrEmpty(_Source)))
            {
                CreateViewer();
            }
    
            if (_HelpPlayer != null)
            {
                _HelpPlayer.Start();
                _HelpPlayer.IsPaused = false;
                _HelpPlayer.IsPlaying = true;
            }

            if (_HelpPlayerBtn != null)
            {
                // After the 300 ms fade, the icon is hidden and opacity goes back to 1; the
                // transparent button stays above the video and keeps receiving taps.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await _HelpPlayerBtn.FadeTo(0, 300, Easing.CubicInOut);
                    _HelpPlayerBtn.BackgroundColor = Color.Transparent;
                    _HelpPlayerBtn.Image.IsVisible = false;
                    _HelpPlayerBtn.Opacity = 1;
                });
            }
        }

        public void Stop()
        {
            if (_HelpPlayer != null)
            {
                _HelpPlayer.Stop();
                _HelpPlayer.IsPaused = false;
                _HelpPlayer.IsPlaying = false;
            }

            if (_HelpPlayerBtn != null)
            {
                // Opacity drops to 0 before the background and icon are shown, so they fade in
                // from nothing over 600 ms.
                _HelpPlayerBtn.Opacity = 0;
                _HelpPlayerBtn.BackgroundColor = _BKGCOLOR;
                _HelpPlayerBtn.Image.IsVisible = true;

                Device.BeginInvokeOnMainThread(async () =>
                {
                    await _HelpPlayerBtn.FadeTo(_OPACITY, 600, Easing.CubicInOut);
                });
            }
        }

        public void Pause()
        {
            if (_HelpPlayer != null)
            {
                _HelpPlayer.Pause();
                // IsPlaying is left true, so the tap handler sees a paused video and resumes it
                // with Start.
                _HelpPlayer.IsPaused = true;
            }

            if (_HelpPlayerBtn != null)
            {
                _HelpPlayerBtn.Opacity = 0;
                _HelpPlayerBtn.BackgroundColor = _BKGCOLOR;
                _HelpPlayerBtn.Image.IsVisible = true;

                Device.BeginInvokeOnMainThread(async () =>
                {
                    await _HelpPlayerBtn.FadeTo(_OPACITY, 600, Easing.CubicInOut);
                });
            }
        }
    
        public void Release()
        {
            // Stop runs first, so the overlay is visible once the video view is gone.
            Stop();

            if (_HelpPlayer != null)
            {
                _HelpPlayer.Dispose();
                // Clearing the field lets Start or Source build a fresh view.
                _HelpPlayer = null;
            }
        }

        void CreateViewer()
        {
            _HelpPlayer = new RxVideoView()
            {
                Autoplay = Autoplay,
                ShowControls = ShowControls,
                Embedded = Embedded,
                LoopEnabled = LoopEnabled,
                FileSource = _Source,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                OnFinishedAction =  delegate
                {
                    // When playback finishes, the overlay and play icon come back.
                    Stop();
                },
		    	InputTransparent = true
            };

            // Removing all children before adding the player and then the button keeps the button
            // last, drawn above the video in the same cell.
            Children.Clear();

            Children.Add(_HelpPlayer, 0, 0);
    
            if (_HelpPlayerBtn != null)
            {
                Children.Add(_HelpPlayerBtn, 0, 0);
            }
        }

        /**************************************************************************
         * Button Response
         **************************************************************************/
        private void OnHelpPlayerButton(Object o)
        {
            // Same toggle as the button's command.
            if (_HelpPlayer != null)
            {
                if (_HelpPlayer.IsPlaying && !_HelpPlayer.IsPaused)
                {
                    Pause();
                }
                else
                {
                    Start();
                }
            }
            else
            {
                Start();
            }
        }
    }
}
