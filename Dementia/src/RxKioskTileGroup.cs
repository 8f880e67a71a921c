/*
 * Draws one category as a coloured Frame around an absolute layout of fixed-size tiles arranged in
 * wrapping rows. Colours come from a static index shared by every instance, so consecutive groups
 * cycle through the palette. Construction builds all tile views at once through ResetTiles, but
 * each tile's Load runs only on the first LoadTiles call, which the list views make as groups come
 * into view.
 */
namespace Dementia {
  using Akavache;
  using Dementia.Interface;
  using System;
  using System.Collections.Generic;
  using System.Reactive.Linq;
  using Xamarin.Forms;
  using XLabs.Forms.Controls;
  using Refractored.Xam.Settings;
  using Refractored.Xam.Settings.Abstractions;
  using Plugin.Connectivity;
  using Settings = Refractored.Xam.Settings.CrossSettings;

  public class RxKioskTileGroup : ContentView {
    AbsoluteLayout _Group;
    List<RxKioskTile> _TileList = new List<RxKioskTile>();
    public Frame _Box;
    public RxFancyLabel _Title;
    public Color ColorNormal = Color.White;
    public Color ColorBorder = Color.Gray;

    double _PaddingX = ModelSettings.ScaleX(10);
    double _PaddingY = ModelSettings.ScaleY(10);
    double _TileWidth = Preferences._KioskTileWidth;
    double _TileHeight = Preferences._KioskTileHeight;
    double _TileX = 0;
    double _TileY = 0;
    public double _Width;
    public double _Height;
    double _InternalWidth;
    double _InternalHeight;

    Color[] _Colors = new Color[] { 
                                    Color.FromHex("00ABA9"),  // 0
                                    Color.FromHex("8CBF26"),  // 1
                                    Color.FromHex("A05000"),  // 2
                                    Color.FromHex("1BA1E2"),  // 3
                                    Color.FromHex("F09609"),  // 4
                                    Color.FromHex("E51400"),  // 5
                                    Color.FromHex("A200FF"),  // 6
                                    Color.FromHex("E671B8"),  // 7
                                    Color.FromHex("339933"),  // 8
                                    Color.FromHex("FF0097")   // 9
                                  };

    /// <summary>
    /// Shared across all instances and advanced on each construction, so the eleventh group created
    /// reuses the first colour.
    /// </summary>
    static int _InternalColorIndex = 0;

    Category _Category;
    Action<RxKioskTile> _OnClicked;
    bool _LoadTilesCalled;

    public RxKioskTileGroup(Category pCategory,double pWidth,double pHeight,Action<RxKioskTile> pAction) {
      // Colours are chosen before Create because the Frame reads ColorBorder and ColorNormal when
      // it is built; border and fill get the same colour.
      ColorBorder = 
      ColorNormal = _Colors[_InternalColorIndex];
      _InternalColorIndex = (_InternalColorIndex+1) % _Colors.Length;
      _OnClicked = pAction;
      _Category = pCategory;
      Create(pWidth,pHeight);
    }

    public void ResetTiles() {
      _Group.Children.Clear();
      _TileX = _PaddingX;
      _TileY = _PaddingY;
      List<Tile> lst = _Category.TileList;
      foreach(Tile t in lst) {
        AddTile(t);
      }
    }

    public void LoadTiles() {
      // One-shot guard: repeat calls, such as HideShow on every page change, return immediately.
      if(_LoadTilesCalled) {
        return;
      }
      _LoadTilesCalled = true;
      foreach(RxKioskTile t in _TileList) {
        t.Load();
      }
    }

    public void AddTile(Tile pTile) {
      RxKioskTile tile = new RxKioskTile(pTile,_OnClicked);
      _TileList.Add(tile);
      AbsoluteLayout.SetLayoutFlags(tile,AbsoluteLayoutFlags.None);
      AbsoluteLayout.SetLayoutBounds(tile,new Rectangle(_TileX,_TileY,_TileWidth,_TileHeight));
      _Group.Children.Add(tile);
      _TileX += (_TileWidth + _PaddingX);
      // Wraps when the next tile would pass the inner width plus one padding: with inner width
      // 300, padding 10 and 90-wide tiles, _TileX reaches 310 after the third tile and 310 + 90 >
      // 310, so each row holds three tiles.
      if(_TileX+_TileWidth > _InternalWidth+_PaddingX) {
        _TileX = _PaddingX;
        _TileY += (_TileHeight+_PaddingY);
        //for safe measure
        if(_TileY+_TileHeight > _InternalHeight) {
          // The inner layout and the frame grow to fit the new row, but _Width and _Height, which
          // the containers use to position the group, keep their constructor values.
          _Group.HeightRequest = _TileY + _TileHeight;
          _Box.HeightRequest = _TileY + _TileHeight + _PaddingY;
        }
      }
    }

    public void Create(double pWidth,double pHeight) {
      _Width = pWidth;
      _Height = pHeight;
      // Leaves one padding on each side, e.g. 320 by 240 gives an inner area of 300 by 220.
      _InternalWidth = pWidth-(_PaddingX*2);
      _InternalHeight = pHeight-(_PaddingY*2);;

      _Group = new AbsoluteLayout {
        WidthRequest = _InternalWidth,
        HeightRequest = _InternalHeight
      };

      _Box = new Frame {
        Padding = new Thickness(ModelSettings.ScaleUniform(5)),
        HasShadow = false,
        OutlineColor = ColorBorder,
        BackgroundColor = ColorNormal,
        Content = _Group
      };
      AbsoluteLayout.SetLayoutFlags(_Box,AbsoluteLayoutFlags.None);
      AbsoluteLayout.SetLayoutBounds(_Box,new Rectangle(0,0,_Width,_Height));
      
      Content = _Box;
      // Must come after _Group and _Box exist, since AddTile adds to the one and may resize the
      // other.
      ResetTiles();
    }

  }
}
