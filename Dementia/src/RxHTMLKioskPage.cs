/*
 * Shows a kiosk of tiles built from downloaded HTML and pushes a web view page for each tapped
 * tile. Loading runs in the mStates state machine, which Open starts and Close stops through a
 * request. StateInit starts both downloads and shows a loading dialog. StateWaitLoading polls them
 * and either fills the tile list or alerts and leaves the page. StateAdaptiveLoad then hides the
 * dialog and wires tile taps after a short delay, and StateWait idles until StateStopTimer stops
 * the machine.
 */
namespace Dementia
{
	using System;
	using System.Collections.Generic;
	using Xamarin.Forms;

	/// ---------------------------------------------------------------------------------------------
	///
	/// ---------------------------------------------------------------------------------------------
	public class RxHTMLKioskPage : RxSlimHeaderPage
	{
		private RxKioskHTMLList _KioskList;
		private bool _IsReturning = false;

		/// <summary>
		/// Set by Close so a second call neither hides the dialog again nor requests another stop;
		/// Open resets it only when the machine is not running.
		/// </summary>
		private bool _IsClosing                = false;
		private bool _IgnoreAdaptiveLoadingFlag = false;

		// -----------------------------------------------------------------------------------------
		//
		// -----------------------------------------------------------------------------------------
		private KioskController _KioskController;
		private MediaHtmlController _KioskHtmlController;
		private List<Category> _CategoryList;
		/// <summary>
		/// Runs the State methods below as update functions; InitStates fills it and Open starts
		/// it.
		/// </summary>
		public RxStateList mStates = new RxStateList("RxHTMLKioskPage");


		// -----------------------------------------------------------------------------------------
		//
		// -----------------------------------------------------------------------------------------
		public RxHTMLKioskPage()
			:base( "Kiosk", Preferences.StandardHelpURL + "kiosk.html",
					ModelSettings.ScaleY(106), ModelSettings.ScaleX(108), RxColors.DESKTOP_BKG_COLOR )
		{
			InitStates();
			Create();
		}

		// -----------------------------------------------------------------------------------------
		//
		// -----------------------------------------------------------------------------------------
		protected override void OnAppearing()
		{
			RxStats.LogPage( "Kiosk-Html" );
			base.OnAppearing();
			Open();
		}

		// -----------------------------------------------------------------------------------------
		//
		// -----------------------------------------------------------------------------------------
		protected override void OnDisappearing()
		{
			base.OnDisappearing();


			Close();

			// A collection is forced after the loading machine has been asked to stop.
			GC.Collect();
		}

		// -----------------------------------------------------------------------------------------
		//
		// -----------------------------------------------------------------------------------------
		public async void Return()
		{
			//This fixes the back button crash on Windows, iPad, Android
			if( _IsReturning )
				return;

			// A second Return, from the back button or the loading error path, is ignored until
			// Open clears the flag.
			_IsReturning = true;


			await Navigation.PopAsync();
		}

		// -----------------------------------------------------------------------------------------
		//
		// -----------------------------------------------------------------------------------------
		public async void InternalShowPage( string pTileNameStr, string pURLStr )
		{
			// Each tile opens its own RxKioskWebViewPage titled with the tile name.
			await Navigation.PushAsync( new RxKioskWebViewPage( pTileNameStr, pURLStr ));
		}

		// -----------------------------------------------------------------------------------------
		//
		// -----------------------------------------------------------------------------------------
		public async void ShowPage( string pTileNameStr, string pURLStr )
		{
			Console.WriteLine("SHOWPAGE:" + pTileNameStr + ":" + pURLStr );
			// Tile taps arrive through the list's callback, so the push is queued on the main
			// thread.
			Device.BeginInvokeOnMainThread( () =>
			{
				this.InternalShowPage( pTileNameStr, pURLStr );
			});
		}

		// -----------------------------------------------------------------------------------------
		//
		// -----------------------------------------------------------------------------------------
		public void Open()
		{
			// A running machine is left as it is; a stopped one is started again and _IsClosing is
			// cleared so the next Close takes effect.
			if( !mStates.IsRunning() )
			{
				mStates.Start( 10 );
				_IsClosing = false;
			}
			_IsReturning = false;
		}

		// -----------------------------------------------------------------------------------------
		//
		// -----------------------------------------------------------------------------------------
		public void Close()
		{
			if( _IsClosing )
				return;

			_IsClosing = true;

			// Hides the dialog in case the page leaves while StateInit's loading dialog is still
			// showing.
			DialogService.HideLoading();
			// The stop is requested as a state, so mStates.Stop runs inside StateStopTimer's
			// update.
			mStates.Request("StateStopTimer");
		}

		// -----------------------------------------------------------------------------------------
		//
		// -----------------------------------------------------------------------------------------
		public void Create()
		{
			double width  = Preferences.ScreenWidth;
			double height = Preferences.ScreenHeight - _HeaderHeight;

			// Taps are routed to ShowPage with the tile's name and link URL; RegisterCB in
			// StateAdaptiveLoad wires them.
			_KioskList = new RxKioskHTMLList( width, height, delegate(Tile pTile)
			{
				this.ShowPage( pTile.Name, pTile.LinkURL );
			});

			SetBaseView( _KioskList );
		}


		// -----------------------------------------------------------------------------------------
		//
		// -----------------------------------------------------------------------------------------
		public int StateInit( RxState pState, float pTime )
		{
			//Reset color index
			RxMediaHTMLTileGroup._InternalColorIndex = 0;


			_IgnoreAdaptiveLoadingFlag = false;

			//Reset Locations
			_KioskController = new KioskController( Preferences.StandardBackendURL + "kiosk.xml" );
			// Both loads start here and are only polled afterwards by StateWaitLoading through
			// _IsBusy and _ResultIsGood; the tile colour index above is reset so each load starts
			// again from the first colour.
			_KioskHtmlController = new MediaHtmlController( Preferences.StandardBackendURL + "KioskPage.html", "KioskPage.html" );
			_KioskController.Load();
			_KioskHtmlController.Load();

			// Hidden again by StateAdaptiveLoad, by the error path in StateWaitLoading, or by
			// Close.
			DialogService.ShowLoading( Strings.KioskLoading );

			mStates.mDegbugOnOff = false;

			pState.Next();
			return 0;
		}

		// -----------------------------------------------------------------------------------------
		//
		// -----------------------------------------------------------------------------------------
		public int StateWaitLoading( RxState pState, float pTime )
		{
			// While either download is busy the state returns without advancing, so it is polled
			// again on the next update.
			if( _KioskController._IsBusy || _KioskHtmlController._IsBusy )
				return 0;

			// Success needs both results good and at least one category; anything else, an empty
			// kiosk included, takes the error path below.
			if( _KioskController._ResultIsGood
				&& _KioskHtmlController._ResultIsGood
				&& _KioskController.HasCategories() )
			{
				_CategoryList = _KioskController.GetCategories();

				// The base HTML goes in before any category is added from the kiosk list.
				_KioskList.SetBaseHTML( _KioskHtmlController.GetStr() );

				foreach( Category lCategory in _CategoryList )
				{
					_KioskList.AddHTML( lCategory );
				}

				_KioskList.Reset();
				pState.Next();
				return 0;
			}

			DialogService.HideLoading();

			DialogService.Alert( Strings.ErrorTitle, Strings.ErrorLoadingKiosk );
			// Stops the machine and pops the page after the alert; Return's guard keeps this from
			// popping twice.
			mStates.Request("StateStopTimer");
			Return();

			return 0;
		}

		// -----------------------------------------------------------------------------------------
		//
		// -----------------------------------------------------------------------------------------
		public int StateAdaptiveLoad( RxState pState, float pTime )
		{
			if( _IgnoreAdaptiveLoadingFlag )
			{
				DialogService.HideLoading();
				pState.Next();
			}

			// Once GetTimeActive passes 1.0 the dialog is hidden and tile callbacks are
			// registered, so taps reach ShowPage only after this delay.
			if( pState.GetTimeActive() > 1.0f )
			{
				DialogService.HideLoading();
			
				_KioskList.RegisterCB();

				pState.Next();
			}

			return 0;
		}

		// -----------------------------------------------------------------------------------------
		//
		// -----------------------------------------------------------------------------------------
		public int StateWait( RxState pState, float pTime )
		{
			// Idle state once loading is done; the machine stays here until Close requests
			// StateStopTimer.
			return 0;
		}

		// -----------------------------------------------------------------------------------------
		//
		// -----------------------------------------------------------------------------------------
		public int StateStopTimer( RxState pState, float pTime )
		{
			mStates.Stop();

			pState.Next();
			return 0;
		}

		// -----------------------------------------------------------------------------------------
		//
		// -----------------------------------------------------------------------------------------
		public int StateEnd( RxState pState, float pTime )
		{
			return 0;
		}

		// -----------------------------------------------------------------------------------------
		//
		// -----------------------------------------------------------------------------------------
		public int StateEmptyGUI( RxState pState, float pTime )
		{
			return 0;
		}

		// -----------------------------------------------------------------------------------------
 		//
		// -----------------------------------------------------------------------------------------
		public void InitStates()
		{
			// States are added in the order Init, WaitLoading, AdaptiveLoad, Wait, StopTimer, End,
			// each drawing with StateEmptyGUI; Goto selects StateInit to run first.
			mStates.Add( 0, "StateInit",           new RxState.UpdateFunc(StateInit),         new RxState.OnGUIFunc(StateEmptyGUI) );
			mStates.Add( 0, "StateWaitLoading",    new RxState.UpdateFunc(StateWaitLoading),  new RxState.OnGUIFunc(StateEmptyGUI) );
			mStates.Add( 0, "StateAdaptiveLoad",   new RxState.UpdateFunc(StateAdaptiveLoad), new RxState.OnGUIFunc(StateEmptyGUI) );
			mStates.Add( 0, "StateWait",           new RxState.UpdateFunc(StateWait),         new RxState.OnGUIFunc(StateEmptyGUI) );
			mStates.Add( 0, "StateStopTimer",      new RxState.UpdateFunc(StateStopTimer),    new RxState.OnGUIFunc(StateEmptyGUI) );
			mStates.Add( 0, "StateEnd",            new RxState.UpdateFunc(StateEnd),          new RxState.OnGUIFunc(StateEmptyGUI) );
			mStates.Goto( "StateInit" );
		}
	}
}
