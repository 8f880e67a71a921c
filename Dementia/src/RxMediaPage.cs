/*
 * Shows a media overview page and opens a video page when a tile is tapped. A state list drives
 * loading. StateInit starts two backend downloads: the category XML and an HTML template.
 * StateWaitLoading waits for both and fills the HTML list with the template and each category.
 * StateAdaptiveLoad hides the loading dialog and registers the list's callback. On a failed load,
 * the page shows an alert and pops itself. OnAppearing and OnDisappearing start and stop the state
 * list, and the _IsReturning and _IsClosing flags keep Return and Close from running twice.
 */
using System;
using Xamarin.Forms;
using System.Collections.Generic;


namespace Dementia
{
	public class RxMediaPage : RxSlimHeaderPage
	{
		/// <summary>
		/// State list for this page; InitStates registers its handlers, Open starts it and
		/// StateStopTimer stops it.
		/// </summary>
		public RxStateList		mStates				= new RxStateList("RxMediaPage");
		private RxMediaHTMLList	_MediaList		= null;
		/// <summary>
		/// Set by Return so a second call cannot pop the page twice; cleared again in Open.
		/// </summary>
		private bool			_IsReturning	= false;
		/// <summary>
		/// Set by Close so it runs once; Open clears it only when the state list was not already
		/// running.
		/// </summary>
		private bool			_IsClosing		= false;

        private bool            _IgnoreAdaptiveLoadingFlag = false;

        private RxMediaController _MediaController;
        private MediaHtmlController _MediaHtmlController;

        private List<MediaCategory> _CategoryList;

        public RxMediaPage() : base("Polygoon", Preferences.StandardHelpURL + "polygoon.html", ModelSettings.ScaleY(106), ModelSettings.ScaleX(108), RxColors.DESKTOP_BKG_COLOR)
		{
			InitStates();

			Create();
		}

		protected override void OnAppearing() 
		{
            RxStats.LogPage("Polygoon");

            base.OnAppearing();

			Open();
 		}

		protected override void OnDisappearing() 
		{
			base.OnDisappearing();

			Close();

			// Forces a collection after leaving the page.
			GC.Collect();
		}


		/// <summary>
		/// async void, so callers cannot await the pop; the guard keeps repeated calls, for example
		/// an error path plus a back tap, from popping twice.
		/// </summary>
		public async void		Return()
		{
			if (_IsReturning == true)
			{
				return;
			}
			_IsReturning = true;

			await Navigation.PopAsync();
		}
        
        public async void InternalShowPage(string pTileNameStr, string pURLStr)
        {
            await Navigation.PushAsync(new RxVideoPage(pTileNameStr, pURLStr) as Page);
        }


        /// <summary>
        /// Called from the tile callback; the push is posted to the main thread so navigation
        /// happens there whatever thread raised the tap.
        /// </summary>
        public async void        ShowPage(string pTileNameStr, string pURLStr)
        {
            System.Console.WriteLine("SHOWPAGE:" + pTileNameStr + ":" + pURLStr);

            Device.BeginInvokeOnMainThread(() =>
            {
                InternalShowPage(pTileNameStr, pURLStr);
            });         
        }

		public void				Open()
		{
			// Starts the state list only when it is stopped, so reappearing while it still runs
			// does not restart the loading sequence.
			if (mStates.IsRunning() == false)
			{
				mStates.Start(10);
				_IsClosing = false;
			}
			_IsReturning	= false;
		}

		public void				Close()
		{
			if (_IsClosing == true)
			{
				return;
			}
			_IsClosing		= true;
			// Hides the loading dialog in case the page is left while StateInit's dialog is still
			// showing.
			DialogService.HideLoading();
			mStates.Request("StateStopTimer");
		}



		public void	Create()
		{
			// The list fills the screen below the header, using the header height set by the base
			// page.
			double Height = Preferences.ScreenHeight - _HeaderHeight;
			double Width  = Preferences.ScreenWidth;

			// Each tile tap forwards its name and LinkURL to ShowPage, which opens them in an
			// RxVideoPage.
			_MediaList = new RxMediaHTMLList(Width, Height, (MediaTile pTile) => 
            {
				ShowPage(pTile.Name, pTile.LinkURL);
            });
				
			SetBaseView(_MediaList);
		}

		public int	StateInit(
					RxState 	pState, 
					float 		pTime)
		{
            // Resets the shared static color index so tile colors start from the beginning on
            // every load.
            RxMediaHTMLTileGroup._InternalColorIndex = 0;
            _IgnoreAdaptiveLoadingFlag = false;

            // iOS and other platforms read different media XML files from the same backend URL.
            if (Preferences._IOS)
            {
                _MediaController = new RxMediaController(Preferences.StandardBackendURL + "media.xml");
            }
            else
            {
                _MediaController = new RxMediaController(Preferences.StandardBackendURL + "mediadroid.xml");
            }
            _MediaHtmlController = new MediaHtmlController(Preferences.StandardBackendURL + "MediaPage.html", "mediapage.html");

            // Both loads are async void and are not awaited; StateWaitLoading watches their
            // _IsBusy flags instead.
            _MediaController.Load();
            _MediaHtmlController.Load();
            DialogService.ShowLoading(Strings.MediaLoading);
            mStates.mDegbugOnOff = false;
            pState.Next();

            return 0;
        }
        public int StateWaitLoading(
                    RxState pState,
                    float pTime)
        {
            // Returns without calling Next while either download is still running, so this state
            // stays current.
            if (_MediaController._IsBusy || _MediaHtmlController._IsBusy)
            {
                return 0;
            }

            // Succeeds only if both downloads parsed and at least one category exists; an empty
            // category list takes the error path.
            if (_MediaController._ResultIsGood == true && _MediaHtmlController._ResultIsGood == true && _MediaController.HasCategories())
            {
                _CategoryList = _MediaController.GetCategories();   
                _MediaList.SetBaseHTML(_MediaHtmlController.GetStr());
            
                foreach (MediaCategory category in _CategoryList)
                {
                    _MediaList.AddHTML(category);
                }

                // Reset runs after the base HTML and every category have been added.
                _MediaList.Reset();

                pState.Next();
            }
            else
            {
                DialogService.HideLoading();
                DialogService.Alert(Strings.ErrorTitle, Strings.ErrorLoadingMedia);
                mStates.Request("StateStopTimer");
                // Pops the page after the alert; the stop request and Return both run before this
                // handler returns.
                Return();
            }
            return 0;
        }

        public int StateAdaptiveLoad(
       RxState pState,
       float pTime)
        {
            if (_IgnoreAdaptiveLoadingFlag == true)
            {
                DialogService.HideLoading();
                pState.Next();
            }

            // After more than 1f of active time, the dialog is hidden and the list's callback is
            // registered before moving on.
            if (pState.GetTimeActive() > 1f)
            {
                DialogService.HideLoading();
                _MediaList.RegisterCB();
                pState.Next();
            }

            return 0;
        }

        /// <summary>
        /// Idle state with no work; handlers in this list return 0 on every path.
        /// </summary>
        public int StateWait(
        RxState pState,
        float pTime)
        {
            return 0;
        }


		public int	StateStopTimer(
					RxState 	pState, 
					float 		pTime)
		{
			// Stops the state list; Open starts it again from outside.
			mStates.Stop();
			pState.Next();
			return 0;
		}

		public int	StateEnd(
					RxState 	pState, 
					float 		pTime)
		{
			return 0;
		}

		public int	StateEmptyGUI(
					RxState 	pState, 
					float 		pTime)
		{
			return 0;
		}


		public void		InitStates()
		{
			// States are added in the order the loading runs: init, wait for downloads, finish
			// loading, idle. Each one uses StateEmptyGUI as its second callback.
			mStates.Add(0, "StateInit",				StateInit,				StateEmptyGUI);
            mStates.Add(0, "StateWaitLoading",      StateWaitLoading,       StateEmptyGUI);
            mStates.Add(0, "StateAdaptiveLoad",      StateAdaptiveLoad,       StateEmptyGUI);
            mStates.Add(0, "StateWait", StateWait, StateEmptyGUI);
			mStates.Add(0, "StateStopTimer",		StateStopTimer,			StateEmptyGUI);
			mStates.Add(0, "StateEnd",				StateEnd,				StateEmptyGUI);

			// Makes StateInit current so the first Open begins the loading sequence.
			mStates.Goto("StateInit");
		}
	}
}
