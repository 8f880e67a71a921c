/*
 * Shows a list of media categories loaded from the backend and opens a video page when a tile is
 * tapped. OnAppearing builds the header and an RxMediaHTMLList, then Open restarts the mStates
 * state machine at StateInit. StateInit starts loading a platform-specific XML file and an HTML
 * template, and StateWaitLoading polls both until neither is busy. On success it fills the list;
 * on failure it shows an alert and pops the page. OnDisappearing calls Close to request
 * StateStopTimer, then swaps the content for a black view and drops the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
 
namespace Dementia
{
    public 
	class MobileMediaPage : MobilePage
	{
        /// <summary>
        /// Holds the MobilePatientHeader built by Create; set to null again on disappearing.
        /// </summary>
        Grid                            HeaderGrid;
        /// <summary>
        /// Rebuilt by Create on every appearing and filled by StateWaitLoading once both downloads
        /// succeed.
        /// </summary>
        RxMediaHTMLList                 _MediaList;
        /// <summary>
        /// Set by Return so a second call while the pop is pending does nothing; Open clears it.
        /// </summary>
        bool                            _IsReturning;
        /// <summary>
        /// Makes Close act once per open; Open resets it only when it has to restart a stopped
        /// state machine.
        /// </summary>
        bool                            _IsClosing;

        /// <summary>
        /// When true, StateAdaptiveLoad hides the loading dialog without its one-second wait;
        /// StateInit sets it back to false.
        /// </summary>
        bool _IgnoreAdaptiveLoadingFlag =false;
		//
		// loading done from xml
		//
        RxMediaController 		        _MediaController;
		MediaHtmlController				_MediaHtmlController;
		List<MediaCategory>				_CategoryList;
		//-------------------------------------------------------------------------	
		public RxStateList 		mStates = new RxStateList("RxMediaPage");
        //-------------------------------------------------------------------------	
        public MobileMediaPage()
        {
            // Registers the state handlers once per page instance; later opens only jump back to
            // StateInit.
            InitStates();
        }
        //---------------------------------------------------------------------
        public override void    OnAndroidAppear()
        {
            // HasAppeared check passes repeated Android appear notifications to the base only
            // while the page is not yet marked as appeared.
            if (HasAppeared==false)
                base.OnAndroidAppear();

        }
        //---------------------------------------------------------------------
        public override void    OnAndroidDisappear()
        {
            // Mirror of OnAndroidAppear: forwards only while the page counts as appeared.
            if (HasAppeared==true)  
                base.OnAndroidDisappear();
        }
        //-------------------------------------------------------------------
        protected override void OnAppearing()
        {
            RxStats.LogPage("MobilePolygoon");
            base.OnAppearing();

            // Create must run before Open, because the state machine started by Open writes into
            // the _MediaList that Create builds.
            Create();
            Open();
        }
        //-------------------------------------------------------------------
        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            Close ();


            // Replaces the whole layout with an empty black view of screen size, so the header and
            // list are no longer referenced by the page.
            Content                     = new ContentView() {
                BackgroundColor             = Color.Black,
                WidthRequest                = Preferences.ScreenWidth,
                HeightRequest               = Preferences.ScreenHeight,
            };
            // make sure its all gone from mem
            HeaderGrid                      = null;
            _MediaList                      = null;
            // Forces a collection right after the header and list references are cleared.
            GC.Collect();
        }
        //-------------------------------------------------------------------
        public async void Return()
        {
            try
            {
                // Guards against double taps popping more than one page.
                if (_IsReturning)
                    return;
                _IsReturning                = true;
                // If the pop throws, the error is only logged and _IsReturning stays true until
                // the next Open.
                await Navigation.PopAsync();

            }
            catch(Exception p)
            {
                Console.WriteLine("Errr:"+p.Message+"\n"+p.StackTrace);
            }
        }
        //-------------------------------------------------------------------
        //-------------------------------------------------------------------
        //-------------------------------------------------------------------
        public async void               InternalShowPage (string pTileNameStr,string pURLStr)
        {
            try
            {
				// The tile name becomes the video page title and the URL its video source.
				await Navigation.PushAsync (new MobileVideoPage (pTileNameStr, pURLStr));
            }
            catch (Exception p)
            {
                Console.WriteLine("p;"+p.Message+"\n"+p.StackTrace); 
            }
        }
        //-------------------------------------------------------------------
        public void                     ShowPage (string pTileNameStr,string pURLStr)
		{
            Console.WriteLine ("SHOWPAGE:" + pTileNameStr + ":" + pURLStr);

            // Runs the push on the UI thread, whichever thread ShowPage was called from.
            Device.BeginInvokeOnMainThread(()=> {
                InternalShowPage(pTileNameStr,pURLStr);
            });
		}
		#region Open/Close/Create     -------------------------------------------------------------------------			
	    public void     Open                    ()
	    {
            // Every open restarts at StateInit; Start is only called when the machine is not
            // already running.
            mStates.Goto                ("StateInit");
            if (mStates.IsRunning() == false) {
                mStates.Start           (10);
                _IsClosing              = false;
            }
	        _IsReturning                = false;
	    }
        //-------------------------------------------------------------------------	
        public void     Close                   ()
        {
            if (_IsClosing == true)
                return;
            // Set before stopping so a second Close, for example after a failed load already
            // requested the stop, is ignored.
            _IsClosing                  = true;
            DialogService.HideLoading   ();
            mStates.Request             ("StateStopTimer");
        }
        //-------------------------------------------------------------------------	
        public void     Create                  ()
        {
            // List height is the screen minus the header, e.g. a screen height of 800 with a
            // header of 60 leaves 740.
            double Height               = Preferences.ScreenHeight - Preferences._MobileHeaderHeight;
            double Width                = Preferences.ScreenWidth;
            
            HeaderGrid                  = new MobilePatientHeader()
            {
                RefreshEnabled              = false,
                Title                       = Strings.Polygoon,
                Subtitle                    = Strings.Journaal,
            };
            // Each tapped tile forwards its name and link to ShowPage.
            _MediaList                  = new RxMediaHTMLList (Width, Height, (pTile) =>
            {
                ShowPage                    (pTile.Name,pTile.LinkURL);
            });
            
            //
            // Main Window
            //
            StackLayout mainSL          = new StackLayout()
            {
                Spacing  		            = 0,
                BackgroundColor 			= RxColors.DESKTOP_WINDOW1_COLOR,
                Orientation 				= StackOrientation.Vertical,
                VerticalOptions			    = LayoutOptions.FillAndExpand,
                Children =
                {
                    HeaderGrid,
                    _MediaList,
                }
            };
            Content                     = mainSL;
        }
        #endregion
		#region State Machine 	------------------------------------------------
		public int 	StateInit 			    (RxState pState,float pTime)
		{
			// Resets the shared tile color index so colors start from the beginning on each load.
			RxMediaHTMLTileGroup._InternalColorIndex	=0;
			_IgnoreAdaptiveLoadingFlag					=false;
			//
			// we have a fresh download func from backend
			//
            if (Preferences._IOS)    
				_MediaController                = new RxMediaController        (Preferences.StandardBackendURL + "media.xml");			
            else
				_MediaController                = new RxMediaController        (Preferences.StandardBackendURL + "mediadroid.xml");


			// Second download, the page HTML template, loaded alongside the XML; StateWaitLoading
			// waits for both.
			_MediaHtmlController 					        = new MediaHtmlController	(	Preferences.StandardBackendURL+"mMediaPage.html","mediapage.html");
			_MediaController.Load						    ();
			_MediaHtmlController.Load					    ();

            // The loading dialog stays up until StateAdaptiveLoad, or until the failure branch of
            // StateWaitLoading, hides it.
            DialogService.ShowLoading                       (Strings.MediaLoading);
			mStates.mDegbugOnOff 					        = false;
			pState.Next									    ();
			return 0;
		}
		//-------------------------------------------------------------------------		
		public int	StateWaitLoading 		(RxState pState,float pTime)
		{
			//
			// potentially two fillies to load: xml and html
			//
			if (_MediaController._IsBusy == true || _MediaHtmlController._IsBusy==true)
					return 0;
			
			// Success needs both loads good and at least one category; an empty category list
			// takes the failure branch.
			if (_MediaController._ResultIsGood==true &&				
				_MediaHtmlController._ResultIsGood==true &&
				_MediaController.HasCategories())
			{
				_CategoryList	                = _MediaController.GetCategories();
				// The base HTML must be set before the categories are appended to it, and Reset is
				// called only after all are added.
				_MediaList.SetBaseHTML		    (_MediaHtmlController.GetStr());
				foreach (MediaCategory cat in _CategoryList)
				{
					_MediaList.AddHTML	        (cat);
				}
				_MediaList.Reset				();
				pState.Next						();
				return 0;
			}
			//
			// The load failed, go back to menu screen
			//
            DialogService.HideLoading();
            DialogService.Alert(Strings.ErrorTitle, Strings.ErrorLoadingMedia);
            mStates.Request		            ("StateStopTimer");
            Return ();
			return 0;
		}
		//-------------------------------------------------------------------------		
		public int	StateAdaptiveLoad 	    (RxState pState,float pTime)
		{
			//
			// For some mystical reason, the app hangs when it initial loads a tileview.. check :(
			//
			if (_IgnoreAdaptiveLoadingFlag==true)
			{
                DialogService.HideLoading();
                pState.Next					();
			}
			//
			// wait a while for it to load
			//
			if (pState.GetTimeActive()>1.0f)
			{
                DialogService.HideLoading();
				// Tile callbacks are registered only after the wait, not as soon as the HTML is
				// filled.
				_MediaList.RegisterCB	    ();				
				pState.Next				();
			}
			return 0;
		}
		//-------------------------------------------------------------------------		
		public int	StateWait				(RxState pState,float pTime)
		{
			// sleep till cows come home, but call pop to quit
			return 0;
		}
        //-------------------------------------------------------------------------		
		public int	StateStopTimer 		    (RxState pState,float pTime)
		{
			// Stops the machine, then moves on to StateEnd.
			mStates.Stop					();
			pState.Next						();
			return 0;
		}
		//-------------------------------------------------------------------------		
		public int	StateEnd 				(RxState pState,float pTime)
		{
			// Idle end state; Open leaves it by jumping back to StateInit.
			return 0;
		}
		//-------------------------------------------------------------------------
        public int	StateEmptyGUI 		    (RxState pState,float pTime)
		{
			// Shared second handler for every state; it does nothing.
			return 0;
		}
		//-------------------------------------------------------------------------	
		public void InitStates 				()
		{
            // The handlers call pState.Next expecting this order: Init, WaitLoading, AdaptiveLoad,
            // Wait, StopTimer, End.
            mStates.Add(0, "StateInit",                 StateInit,              StateEmptyGUI);
            mStates.Add(0, "StateWaitLoading",          StateWaitLoading,       StateEmptyGUI);
            mStates.Add(0, "StateAdaptiveLoad",         StateAdaptiveLoad,      StateEmptyGUI);
            mStates.Add(0, "StateWait",                 StateWait,              StateEmptyGUI);
			mStates.Add(0, "StateStopTimer", 			StateStopTimer,      	StateEmptyGUI);
			mStates.Add(0, "StateEnd", 					StateEnd,        	 	StateEmptyGUI);
			mStates.Goto("StateInit");
		}
		#endregion
		#region Callbacks 		-------------------------------------------------
		//─────────────────────────────────────────────────────────────────────────
		private void CBOnClick(MediaTile pTile)
		{
            // Does the same as the tile callback passed to RxMediaHTMLList in Create.
            ShowPage            (pTile.Name,pTile.LinkURL);
		}
		#endregion
	}
}
