/*
 * Implements one card of the memory board: a white, clipped Frame that holds a front picture
 * chosen by the index and a shared back picture, stacked on top of each other. Both images are
 * sized from Preferences._MemoryTileWidth and _MemoryTileHeight, so these must be set before
 * construction. A tap plays a short press animation, then Flip. Flip turns the card face up and
 * locks it, so a later tap cannot turn it back. Only Reset, or the table's UnLockTiles followed by
 * a Flip, turns it face down again.
 */
using System;
using Xamarin.Forms;

namespace Dementia
{
    public class RxMemoryTile : ContentView
    {

        private Frame _Box;
        private RxWebImage _FrontImage;
        private RxWebImage _BackImage;
        /// <summary>
        /// Face-up flag; RxMemoryTable reads it to count and match flipped cards.
        /// </summary>
        public bool _IsFlipped;
        public bool _IsLocked;
        public string _URLStr = string.Empty;
        public string _BackURLStr = string.Empty;
        public string _FileNameStr = string.Empty;
        public string _BackFileNameStr = string.Empty;
        /// <summary>
        /// Picture number the table matches pairs on; it also selects the front image file.
        /// </summary>
        public int _TileIndex;
        /// <summary>
        /// True only while Fade runs; Flip and taps are ignored during that time.
        /// </summary>
        private bool _IsFading;

        public RxMemoryTile(double pX, double pY, int pIndex)
        {
            Create(pX, pY, pIndex);
        }

        /// <summary>
        /// Shows the back and clears both the flipped and locked flags, so the card can be tapped
        /// again.
        /// </summary>
        public void Reset()
        {
            _IsLocked = false;
            _FrontImage.Hide();
            _BackImage.IsVisible = true;
            _BackImage.Show();
            _IsFlipped = false;
        }

        /// <summary>
        /// Both fades start together and only the back-image fade is awaited. pBaseFlag true fades
        /// to the front, false fades back to the back.
        /// </summary>
        public async void Fade(bool pBaseFlag)
        {
            if (_IsFading == true) return;
            _IsFading = true;

            if (pBaseFlag == true)
            {
                _FrontImage.FadeTo(1, 250);
                await _BackImage.FadeTo(0, 250);
            }
            else
            {
                _FrontImage.FadeTo(0, 250);
                await _BackImage.FadeTo(1, 250);
            }

            _IsFading = false;
        }

        public void Flip()
        {
            // Called before the lock check, so it runs even for taps that are then ignored.
            ScreensaverPage.Touch();

            if (_IsLocked == true || _IsFading == true) return;
            _IsFlipped = !_IsFlipped;

            if (_IsFlipped == true)
            {
                _FrontImage.SetCaching(true, _FileNameStr);
                _FrontImage.ImageUrl = _URLStr;
                _FrontImage.Opacity = 0;
                _FrontImage.IsVisible = true;
                _FrontImage.Show();
                _BackImage.Hide();
            }
            else
            {
                _FrontImage.Hide();
                _BackImage.Show();
             }
            // A card that was just turned face up becomes locked, so tapping it again does nothing
            // until something unlocks it.
            _IsLocked = _IsFlipped;
            Console.WriteLine("Flip():" + _URLStr);
        }

        public void Create(double pX, double pY, int pIndex)
        {
            _TileIndex = pIndex;
            // The index is formatted with two digits, so index 7 yields DAmemory07.jpg.
            _FileNameStr = "DAmemory" + pIndex.ToString("D2") + ".jpg";
            _BackFileNameStr = "memorybkg.jpg";
            _URLStr = Preferences.StandardBackendURL + "Images/" + _FileNameStr;
            _BackURLStr = Preferences.StandardBackendURL + "Images/" + _BackFileNameStr;

            _FrontImage = new RxWebImage()
            {
                WidthRequest = Preferences._MemoryTileWidth,
                HeightRequest = Preferences._MemoryTileHeight,
                Opacity = 0,
                Aspect = Aspect.Fill
            };
            _BackImage = new RxWebImage()
            {
                WidthRequest = Preferences._MemoryTileWidth,
                HeightRequest = Preferences._MemoryTileHeight,
                Aspect = Aspect.Fill
            };

            if (Preferences._IOS == true)
            {
                _FrontImage.Aspect = Aspect.AspectFill;
            }

            // Both images get the same bounds and overlap fully; the table passes 0,0.
            AbsoluteLayout.SetLayoutFlags(_FrontImage, AbsoluteLayoutFlags.None);
            AbsoluteLayout.SetLayoutBounds(_FrontImage, new Rectangle(pX, pY, Preferences._MemoryTileWidth, Preferences._MemoryTileHeight));
            AbsoluteLayout.SetLayoutFlags(_BackImage, AbsoluteLayoutFlags.None);
            AbsoluteLayout.SetLayoutBounds(_BackImage, new Rectangle(pX, pY, Preferences._MemoryTileWidth, Preferences._MemoryTileHeight));
            _FrontImage.IsVisible = false;

            _BackImage.IsVisible = true;
            _BackImage.SetHideShow(500, 500);
            _FrontImage.SetHideShow(500, 500);
            _BackImage.SetCaching(true, _BackFileNameStr);
            _BackImage.ImageUrl = _BackURLStr;

            // The back image is added after the front one and so draws over it.
            AbsoluteLayout imgLayout = new AbsoluteLayout()
            {
	            WidthRequest = Preferences._MemoryTileWidth,
	            HeightRequest = Preferences._MemoryTileHeight,
                Children = { _FrontImage, _BackImage }
            };

            // IsClippedToBounds keeps the images inside the card's white frame.
            _Box = new Frame
            {
                Padding = 0,
                WidthRequest = Preferences._MemoryTileWidth,
                HeightRequest = Preferences._MemoryTileHeight,
                HasShadow = false,
                OutlineColor = Color.White,
                BackgroundColor = Color.White,
                IsClippedToBounds = true,
                Content = imgLayout
            };

            Content = _Box;

            var tapGestureRecognizer = new TapGestureRecognizer();
            // Taps during a fade are ignored. Otherwise the card scales to 0.95 and back over 50
            // ms each, and Flip runs only after both awaited scales finish.
            tapGestureRecognizer.Command = new Command(async (o) =>
            {
                if (_IsFading == true) return;
                await _Box.ScaleTo(0.95, 50, Easing.CubicOut);
                await _Box.ScaleTo(1, 50, Easing.CubicIn);
                Flip();
            });
            _Box.GestureRecognizers.Add(tapGestureRecognizer);
        }
    }
}
