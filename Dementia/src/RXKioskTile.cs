/*
 * Builds a tappable tile that shows a Tile's logo over a translucent name strip inside a white
 * bordered frame. The constructor must call Create before SetTile, and the logo URL is only
 * assigned when Load runs, so the image stays a transparent placeholder until then.
 * SetLoadingFinished lets a caller react when loading ends. A tap resets the screensaver, plays a
 * short press animation, then passes the tile to the click callback.
 */
using System;
using Xamarin.Forms;

#pragma warning disable 4014

namespace Dementia
{
public class RxKioskTile : ContentView
{
	public double _Width  = Preferences._KioskTileWidth;
	public double _Height = Preferences._KioskTileHeight;
	public double _EditorHeight = ModelSettings.ScaleY(100);

	private RxFancyLabel _Title;
	private RxFancyLabel _Label;

	public RxWebImage _Image;

	public Xamarin.Forms.Frame _Box;

	public Color ColorNormal = Color.FromRgba(255, 255, 255, 255);
	public Color ColorBorder = Color.FromRgba(255, 255, 255, 64);

	public Tile _Tile;

	private Action<RxKioskTile> _OnClicked;

	public RxKioskTile(Tile pTile, Action<RxKioskTile> pOnClicked)
	{
		_OnClicked  = pOnClicked;
		_Tile = pTile;

		// Create must run first, because SetTile writes to _Image and _Title, which stay null
		// until Create builds them.
		Create(_Width, _Height);
		SetTile(_Tile);
	}

	public Tile GetTile()
	{
		return _Tile;
	}
	
	public void SetLoadingFinished(Action<RxWebImage, bool> pAction)
	{
		_Image._EndLoading = pAction;
	}
	
	public void Load()
	{
		if (_Tile != null)
		{
			_Image.ImageUrl = _Tile.LogoURL;
		}
	}

	public void SetTile(Tile pTile)
	{
		_Tile = pTile;
		// Caching keyed by the tile name is only turned on when neither the logo URL nor the name
		// is an empty string.
		if (pTile.LogoURL != "" && pTile.Name != "")
		{
			_Image.SetCaching(true, pTile.Name);
		}

		_Title.Text = pTile.Name; 
		_Title.Hide(); 
	}

	public void Create(double pWidth, double pHeight)
	{
		_Image = new RxWebImage
		{
			Source  = "white.png", 
			Aspect  = Aspect.AspectFill,
			Opacity = 0.0f ///// INITIAL TILE STATE
		};

		_Title = new RxFancyLabel
		{
			BackgroundColor   = Color.FromRgba(255, 255, 255, 64),
			HeightRequest     = _EditorHeight,
			FontSize          = RxFonts.FontsizeXL,
			FontFamily        = "DIN-Medium",
			TextColor         = RxColors.GAME_TEXT_COLOR,
			HorizontalTextAlignment = TextAlignment.Center,
			VerticalTextAlignment   = TextAlignment.Center,
			HorizontalOptions = LayoutOptions.FillAndExpand,
			VerticalOptions   = LayoutOptions.End,
		};

		double pDX = ModelSettings.ScaleUniform(5);
		double pDY = ModelSettings.ScaleUniform(5);
		// The inner size leaves the inset on both sides; for example, a 200 wide tile with an
		// inset that scales to 5 gives 190.
		double pW = pWidth  - pDX*2;
		double pH = pHeight - pDY*2;

		AbsoluteLayout.SetLayoutFlags(_Image, AbsoluteLayoutFlags.None);
		AbsoluteLayout.SetLayoutBounds(_Image, new Rectangle(0, 0, pW, pH));

		AbsoluteLayout.SetLayoutFlags(_Title, AbsoluteLayoutFlags.None);
		// The strip's top is the inner height minus its own height, which keeps it flush with the
		// bottom edge of the image.
		AbsoluteLayout.SetLayoutBounds(_Title, new Rectangle(0, pH-_EditorHeight, pW, _EditorHeight));
			
		_Box = new Frame 
		{	
			Padding = new Thickness(ModelSettings.ScaleUniform(5)), 
			HasShadow = false, 
			OutlineColor = ColorBorder, 
			BackgroundColor = ColorNormal, 
			Content = new AbsoluteLayout
			{
				WidthRequest  = pWidth,
				HeightRequest = pHeight,
				Children = { _Image, _Title }
			}
		};
		Content = _Box;

		_Box.GestureRecognizers.Add(new TapGestureRecognizer
		{
			Command = new Command(async o => 
			{
				ScreensaverPage.Touch();

					// The two awaited 50 ms scales make the press effect, and the click callback
					// runs only after both have finished.
					await this.ScaleTo(0.95f, 50, Easing.CubicOut);
					await this.ScaleTo(1.0f,  50, Easing.CubicIn);
				if (_OnClicked != null) 
				{
					_OnClicked(this);
				}
			})
		});
	}
}
}
