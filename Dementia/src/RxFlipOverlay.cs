/*
 * Shows one of two views in the same rectangle and switches between them in three ways: by
 * swapping Content directly, by a 250 ms fade-out followed by a fade-in of the swapped view, or by
 * cross-fading both views inside a shared absolute layout. Create must run first, because every
 * method reads the two views and the layout it sets up. _IsFlipped records whether the overlay is
 * meant to be the view on show.
 */
using System;
using Xamarin.Forms;

namespace Dementia
{
   public class RxFlipOverlay:ContentView
   {
      View _BaseContent = null, _OverlayContent = null;
      AbsoluteLayout _Layout;

      /// <summary>
      /// ShowOverlay and ShowBase read this flag to skip a swap when the requested view is already
      /// marked as shown.
      /// </summary>
      public bool _IsFlipped = false;
      private bool _IsFading = false;
      public RxFlipOverlay(View pBaseContent, View pOverlayContent, Rectangle pRect)
      {
         Create( pBaseContent, pOverlayContent, pRect);
      }
      public void Flip()
      {
			Device.BeginInvokeOnMainThread(async () =>
			{
				//we must be in UI thread for animate to work.
			if (Content == _BaseContent)
         {
            _IsFlipped = true;
            await Content.FadeTo(0, 250);
            Content = _OverlayContent;
            Content.Opacity = 0;
            await Content.FadeTo(1, 250);
         }
         else
         {
            _IsFlipped = false;
            await Content.FadeTo(0, 250);
            Content = _BaseContent;
            Content.Opacity = 0;
            await Content.FadeTo(1, 250);
         }
			});
		   _IsFlipped = Content == _BaseContent;
      }

      public void ShowOverlay()
      {
         if (!_IsFlipped)
         {
            _IsFlipped = true;
            Content = _OverlayContent;
         }
      }

      public async void Fade(bool pBaseFlag)
      {
		   // A call made while a cross-fade is still running returns at once and does nothing.
		   if (_IsFading)
		      return;

		   _IsFading = true;
         
         // With true, Content is left unchanged: the base fades to 1 while the overlay fades to 0,
         // and only the overlay fade is awaited.
         if (pBaseFlag)
         {
		      _BaseContent.FadeTo(1, 250);
            await _OverlayContent.FadeTo(0, 250);
         }
         else
         {
            // The layout shows both views, the overlay over the base, while they cross-fade.
            _Layout.Children.Add(_BaseContent);
            _Layout.LowerChild(_BaseContent);
            _Layout.Children.Add(_OverlayContent);
            Content = _Layout;
		      _BaseContent.FadeTo(0, 250);
            await _OverlayContent.FadeTo(1, 250);
         }

         _IsFading = false;
      }

      public void ShowBase()
      {
         if (_IsFlipped)
         {
            _IsFlipped = false;
            Content = _BaseContent;
         }
      }

      public void Create(View pBaseView, View pOverlayView, Rectangle pRect)
      {
         _BaseContent = pBaseView;
         _OverlayContent = pOverlayView;
         AbsoluteLayout.SetLayoutFlags(_BaseContent, AbsoluteLayoutFlags.None);
         AbsoluteLayout.SetLayoutFlags(_OverlayContent, AbsoluteLayoutFlags.None);
         AbsoluteLayout.SetLayoutBounds(_BaseContent, pRect);
         AbsoluteLayout.SetLayoutBounds(_OverlayContent, pRect);
         // Both views are added to this layout, which Fade(false) shows; Content starts as the
         // base view alone.
         _Layout = new AbsoluteLayout
         {
            WidthRequest = pRect.Width,
            HeightRequest = pRect.Height,
            Children =
            {
               _BaseContent,_OverlayContent
            }
         };
         Content = _BaseContent;
      }
   }
}
