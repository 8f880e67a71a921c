/*
 * Fades a view between opacity 0 and 1, animating only when the iOS preference flag is set and
 * setting opacity directly otherwise. The public show and hide calls queue the fade onto the main
 * thread. A new fade starts only when the view's opacity differs from the target and the previous
 * fade's duration has passed since it began; otherwise only the target is updated. The button
 * subclass creates its handler lazily with 250 ms durations on its first Show or Hide.
 */
using System;
using Xamarin.Forms;

namespace Dementia
{
	public class RxSafeHideShow
	{
		View _View;
		uint _CurrentDuration;
		double _Target; //Android doesn't ever make it to target
		double _ShowDuration = 250;
		double _HideDuration = 250;

		DateTime _AnimationTime = DateTime.Now;

		string _IDStr = string.Empty;

		public RxSafeHideShow( string pIDStr, View pView, double pShowDuration, double pHideDuration )
		{
			_IDStr = pIDStr;
			_View = pView;
			_ShowDuration = pShowDuration;
			_HideDuration = pHideDuration;
		}

		/// <summary>
		/// Reports the last requested target, not the view's current opacity, so it can be true
		/// while a fade-in is still running.
		/// </summary>
		public bool IsOnOff()
		{
			if (_Target > 0) {
				return true;
			}
			return false;
		}

		public void ForceHide()
		{
			_Target = 0;
			_View.Opacity = _Target;
		}

		public void ForceShow()
		{
			_Target = 1;
			_View.Opacity = _Target;
		}

		public async void ExecuteFade( string pLocationStr, bool pOnOff )
		{
			double target = ((pOnOff)?1:0);

			// if not ios, dont use animation
			if (Preferences._IOS == false)
			{
				_Target = target;    // force target!
				_View.Opacity = _Target;
				return;
			}

			double duration = (pOnOff) ? _ShowDuration : _HideDuration;


			// _CurrentDuration starts at 0, so the first fade starts on any elapsed time.
			var delta = DateTime.Now - _AnimationTime;

			if (_View.Opacity != target) 
			{
				_Target = target;
				// Example: a show at t=0 with 250 ms starts a fade, and a hide at t=100 ms only
				// sets _Target to 0 because 100 < 250.
				if (delta.TotalMilliseconds > _CurrentDuration) 
				{
					_CurrentDuration = (uint)duration;
					_AnimationTime = DateTime.Now;
					await _View.FadeTo (target, _CurrentDuration, Easing.CubicInOut);
					// Snaps to _Target after the await, so a request made during the animation
					// wins: in the example above the view ends at 0.
					_View.Opacity = _Target;
				}
			}
		}

		public void SetOnOff(bool pOnOff)
		{
			Device.BeginInvokeOnMainThread ( () => 
				{ 
					ExecuteFade(string.Empty, pOnOff); 
				} );
		}

		public void SetOnOff(string pLocationStr, bool pOnOff)
		{
			Device.BeginInvokeOnMainThread ( () => 
				{ 
					ExecuteFade(pLocationStr, pOnOff); 
				} );
		}

		public void Show(string pLocationStr)
		{
			Device.BeginInvokeOnMainThread ( () => 
				{ 
					ExecuteFade(pLocationStr, true); 
				} );
		}

		public void Hide(string pLocationStr)
		{
			Device.BeginInvokeOnMainThread ( () => 
				{ 
					ExecuteFade(pLocationStr, false); 
				} );
		}

	}

	public class RxFancyImageButton : RxImageButton
	{
		public RxSafeHideShow _HideShowHandler;

		public RxFancyImageButton() : base()
		{
		}

		public void SetHideShow(double pShowDuration = 250, double pHideDuration = 250)
		{
			_HideShowHandler = new RxSafeHideShow("RxFancyImageButton", this, pShowDuration, pHideDuration);
		}

		public void Show()
		{
			// Lazy creation means any SetHideShow call made before the first Show or Hide sets the
			// durations.
			if (_HideShowHandler == null) {
				SetHideShow (250, 250);
			}
			_HideShowHandler.SetOnOff (true);
		}

		public void Hide()
		{
			if (_HideShowHandler == null) {
				SetHideShow (250, 250);
			}
			_HideShowHandler.SetOnOff (false);
		}
	}
}
