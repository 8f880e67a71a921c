/*
 * Plays one video URL in a full-screen player below a slim header. The constructor keeps the URL
 * only if it is non-empty, then builds the player and layout. OnAppearing assigns the source again
 * and starts playback. Playback is stopped by the header's return action and by OnDisappearing.
 */
using System;
using Xamarin.Forms;
namespace Dementia
{
    public 
	class MobileVideoPage : MobileSlimHeaderPage
    {
        RxVideoView         _VideoPlayer;
        public  string      _URLStr;
        //--------------------------------------------------------------
        public      MobileVideoPage  (String pNameStr ="", String pURLStr = "")
        :base       ( pNameStr,Preferences.StandardHelpURL+"mediax.html", Preferences._MobileHeaderHeight, Preferences._MobileHeaderHeight , RxColors.DESKTOP_BKG_COLOR)
        {
            // An empty URL leaves _URLStr unchanged, so it stays null unless set from outside.
            if (pURLStr!=string.Empty)
                _URLStr = pURLStr;
            Console.WriteLine ("Setting VIDEOPLAYER:"+_URLStr);
            Create();
        }
        //--------------------------------------------------------------
        public void Create ()
        {
            
            // Player height is the screen minus the base page's _HeaderHeight.
            double Height                   = Preferences.ScreenHeight - _HeaderHeight;
            double Width                    = Preferences.ScreenWidth;
            _VideoPlayer                    = new RxVideoView()
            {
                WidthRequest                = Width,
                HeightRequest               = Height,
                FileSource                  = _URLStr,
            };
            // Absolute bounds pin the player at the origin in device units, not proportional ones.
            AbsoluteLayout.SetLayoutFlags   (_VideoPlayer, AbsoluteLayoutFlags.None);
            AbsoluteLayout.SetLayoutBounds  (_VideoPlayer, new Rectangle(0,0,Width,Height));
            AbsoluteLayout layout           = new AbsoluteLayout()
            {
                WidthRequest    = Width,
                HeightRequest   = Height,
                Children =
                {
                    _VideoPlayer,
                }
            };

            // The header's return action stops playback before leaving.
            _Header._ReturnAction           = ()=>{
                _VideoPlayer.Stop();
            };

            SetBaseView(layout);
        }
        


        //-------------------------------------------------------------------
        protected override void OnDisappearing()
        {
            _VideoPlayer.Stop();
            base.OnDisappearing();
        }
        //-------------------------------------------------------------------
        protected override void OnAppearing()
        {
            RxStats.LogPage("MobilePolygoon.Video");
            base.OnAppearing();
            // Assigns the source again before starting, so a _URLStr changed after construction is
            // the one played.
            _VideoPlayer.FileSource = _URLStr;
            _VideoPlayer.Start();
        }
    }
}
