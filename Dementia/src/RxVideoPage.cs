/*
 * Plays a single video from a URL in a player that fills the space below the slim header. The
 * player is built once in the constructor and started in OnAppearing. It is stopped when the page
 * disappears or the header's return action runs.
 */
using System;
using Xamarin.Forms;

namespace Dementia
{
    public class RxVideoPage : RxSlimHeaderPage
    {
		private RxVideoView		_VideoPlayer;

        public string           _URLStr;

        public RxVideoPage(string pNameStr="",string pURLStr="") : base(pNameStr, Preferences.StandardHelpURL + "mediax.html", ModelSettings.ScaleY(64), ModelSettings.ScaleY(54), RxColors.DESKTOP_BKG_COLOR)
		{

			// With the default empty URL, _URLStr is not assigned and stays null.
			if (pURLStr != string.Empty)
			{
				_URLStr = pURLStr;
			}
            System.Console.WriteLine("Setting VIDEOPLAYER:" + _URLStr);

			Create();
		}

		public void	Create()
		{
			double Height = Preferences.ScreenHeight - _HeaderHeight;
			double Width  = Preferences.ScreenWidth;

			_VideoPlayer							= new RxVideoView();
			_VideoPlayer.WidthRequest				= Width;
			_VideoPlayer.HeightRequest				= Height;
            _VideoPlayer.FileSource                 = _URLStr;
            
			AbsoluteLayout.SetLayoutFlags(_VideoPlayer, AbsoluteLayoutFlags.None);
			// Absolute bounds in device units put the player at the top-left corner, filling the
			// computed width and height.
			AbsoluteLayout.SetLayoutBounds(_VideoPlayer, new Rectangle(0.0f, 0.0f, Width, Height));

			AbsoluteLayout base_view   = new AbsoluteLayout
			{
				WidthRequest  = Width,
				HeightRequest = Height,
				Children	  = { _VideoPlayer },
			};

			// Stops playback when the header's return control is used, before the page goes away.
			_Header._ReturnAction           = () => { _VideoPlayer.Stop(); };

			SetBaseView(base_view);
		}

		protected override void OnDisappearing() 
		{
			_VideoPlayer.Stop();
			base.OnDisappearing();
		}
            
		protected override void OnAppearing() 
		{
            RxStats.LogPage("Video");

            base.OnAppearing();

            // Assigns the source again before Start so playback restarts from the stored URL each
            // time the page appears.
            _VideoPlayer.FileSource = _URLStr;
            _VideoPlayer.Start();
		}
    }
}
