/*
 * Builds a tappable magazine cover tile: a white frame holding an absolute layout with a web image
 * and a title strip pinned to its bottom edge. The constructor first builds the views at the tile
 * size from Preferences and then binds the magazine data. SetTile writes into the image and label
 * that Create makes, so Create must run first. No cover is requested until Load assigns the cover
 * URL. Any caching name the magazine supplies has already been set on the image by SetTile. A tap
 * plays a short scale pulse and then passes the tile to the click callback.
 */
using System;
using Xamarin.Forms;

namespace Dementia
{
    public class RxMagazineKioskTile : ContentView
    {
        private RxFancyLabel _Title;
        private RxFancyLabel _Label;

        public double _Width = Preferences._KioskTileWidth;
        public double _Height = Preferences._KioskTileHeight;
        /// <summary>
        /// Height of the title strip, which overlaps the bottom of the image area and is not
        /// stacked under it.
        /// </summary>
        public double _EditorHeight = ModelSettings.ScaleY(100);

        public Color ColorNormal = Color.FromRgba(255, 255, 255, 255);
        /// <summary>
        /// Semi-transparent white for the frame outline: alpha 64 out of 255.
        /// </summary>
        public Color ColorBorder = Color.FromRgba(255, 255, 255, 64);

        public RxWebImage _Image;
        public Frame _Box;
        public XMLKioskMagazine _Tile;

        /// <summary>
        /// May be null, in which case a tap only plays the animation.
        /// </summary>
        private Action<RxMagazineKioskTile> _OnClicked;

        public RxMagazineKioskTile(XMLKioskMagazine pTile,  Action<RxMagazineKioskTile> pOnClicked)
        {
            _OnClicked = pOnClicked;
            _Tile = pTile;
            Create(_Width, _Height);
            SetTile(_Tile);
        }

        public XMLKioskMagazine GetTile()
        {
            return _Tile;
        }

        /// <summary>
        /// Hands the callback to the image. Set it before Load so that it is already attached when
        /// the cover URL is assigned.
        /// </summary>
        public void SetLoadingFinished(Action<RxWebImage, bool> pAction)
        {
            _Image._EndLoading = pAction;
        }

        public void Load()
        {
            // With no magazine, nothing is requested and the image keeps its placeholder.
            if (_Tile != null)
            {
                _Image.ImageUrl = _Tile.GetCoverURL();
            }
        }

        public void SetTile(XMLKioskMagazine pTile)
        {
            _Tile = pTile;
            // Caching is switched on only when the magazine returns a non-empty name for "Cover".
            // Otherwise the image's caching setting is left as it was.
            if (pTile.GetCacheName("Cover") != String.Empty)
            {
                _Image.SetCaching(true, pTile.GetCacheName("Cover"));
            }

            _Title.Text = pTile.Title;
            _Title.Hide();
        }
       
       public void Create(double pWidth, double pHeight)
        {
            // The image starts from a local placeholder file at zero opacity, so the tile shows
            // only its white frame until something raises the opacity.
            _Image = new RxWebImage()
            {
                Source = ImageSource.FromFile("white.png"),
                Aspect = Aspect.AspectFit,
                Opacity = 0.0
            };

            _Title = new RxFancyLabel()
            {
                BackgroundColor = Color.FromRgba(255, 255, 255, 64),
                HeightRequest = _EditorHeight,
                FontSize = RxFonts.FontsizeXL,
                FontFamily = "DIN-Medium",
                TextColor = RxColors.GAME_TEXT_COLOR,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.End
            };

            double left = ModelSettings.ScaleUniform(5);
            double top = ModelSettings.ScaleUniform(5);

            // The insets match the frame padding of scaled 5 on each side. For example, with a 200
            // by 300 tile, an inset of 5 and an editor height of 100, the image area is 190 by 290
            // and the title strip spans y 190 to 290.
            double imageWidth = pWidth - left * 2;
            double imageHeight = pHeight - top * 2;

            AbsoluteLayout.SetLayoutFlags(_Image, AbsoluteLayoutFlags.None);
            AbsoluteLayout.SetLayoutBounds(_Image, new Rectangle(0, 0, imageWidth, imageHeight));

            AbsoluteLayout.SetLayoutFlags(_Title, AbsoluteLayoutFlags.None);
            AbsoluteLayout.SetLayoutBounds(_Title, new Rectangle(0, imageHeight - _EditorHeight, imageWidth, _EditorHeight));

           
            _Box = new Frame
            {
                Padding = new Thickness(ModelSettings.ScaleUniform(5)),
                HasShadow = false,
                OutlineColor = ColorBorder,
                BackgroundColor = ColorNormal,
                Content = new AbsoluteLayout
                {
                    WidthRequest = pWidth,
                    HeightRequest = pHeight,
                    Children =
                    {
                        _Image,
                        _Title
                    }
                }
            };

            base.Content = _Box;

            // The tap first reports the touch to ScreensaverPage. It then shrinks the tile to 0.95
            // and back in two 50 ms steps. The callback runs only after both awaits finish, about
            // 100 ms after the tap.
            _Box.GestureRecognizers.Add(new TapGestureRecognizer()
            {
                Command = new Command(async _ =>
                {
                    ScreensaverPage.Touch();

                    await this.ScaleTo(0.95, 50, Easing.CubicOut);
                     await this.ScaleTo(1, 50, Easing.CubicIn);

                    if (_OnClicked != null)
                    {
                        _OnClicked(this);
                    }
                })
                });


        }
    }
}
