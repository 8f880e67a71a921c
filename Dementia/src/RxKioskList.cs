/*
 * Stacks category groups vertically on a scrolling absolute-layout page, each preceded by a
 * centred title, using a running _TileY cursor that stretches the page height as content is added.
 * On every scroll the visible window is recomputed: AdaptiveLoad asks groups in view to load their
 * tiles when _UseAdaptiveLoadingFlag is set, and HideShow toggles IsVisible so only groups
 * overlapping the window stay shown.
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

  public class RxKioskList : ContentView {
    ExtendedScrollView _List;
    List<RxKioskTileGroup> _GroupList = new List<RxKioskTileGroup>();
    List<RxKioskTile> _TileList = new List<RxKioskTile>();
    AbsoluteLayout _Page;
    double _PaddingX = ModelSettings.ScaleX(10);
    double _PaddingY = ModelSettings.ScaleY(10);
    double _TileX = 0;
    double _TileY = 0;
    double _Width;
    double _Height;
    Action<RxKioskTile> _OnClicked;
    public bool _UseAdaptiveLoadingFlag;

    public RxKioskList(double pWidth,double pHeight,Action<RxKioskTile> pAction) {
      _OnClicked = pAction;
      _TileX = _PaddingX;
      _TileY = _PaddingY;
      _Width = pWidth;
      _Height = pHeight;
      Create(pWidth,pHeight);
    }

    public void AddGroupTitle(Category pCateGory) {
      double w = pCateGory.GetWidth();
      double h = RxFonts.FontsizeXL*2;
      RxKioskGroupTitle group = new RxKioskGroupTitle(pCateGory.Name,w,h);
      _TileX = (Preferences.ScreenWidth-w)/2; 
      AbsoluteLayout.SetLayoutFlags(group,AbsoluteLayoutFlags.None);
      AbsoluteLayout.SetLayoutBounds(group,new Rectangle(_TileX,_TileY,w,h));
      _Page.Children.Add(group);
      _TileY += (h+_PaddingY);
      // The cursor now sits below the title; the page is stretched to reach it so the scroll view
      // can scroll that far.
      if(_TileY > _Page.HeightRequest) {
        _Page.HeightRequest = _TileY;
      }
    }

    public void AddGroup(Category pCateGory,bool pAutoLoadFlag) {
      RxKioskTileGroup grp = new RxKioskTileGroup(pCateGory,pCateGory.GetWidth(),pCateGory.GetHeight(),_OnClicked);
      AddGroupTitle(pCateGory);
      AddGroup(grp);
      if(pAutoLoadFlag) {
        grp.LoadTiles();
      }
    }

    public void AddGroup(RxKioskTileGroup pGroup) {
      _GroupList.Add(pGroup);
      _TileX = (Preferences.ScreenWidth-pGroup._Width)/2; 
      AbsoluteLayout.SetLayoutFlags(pGroup,AbsoluteLayoutFlags.None);
      AbsoluteLayout.SetLayoutBounds(pGroup,new Rectangle(_TileX,_TileY,pGroup._Width,pGroup._Height));
      _Page.Children.Add(pGroup);
      // Uses the requested _Height rather than the laid-out Height, which is unset until layout
      // has run.
      _TileY += (pGroup._Height+_PaddingY);
      if(_TileY > _Page.HeightRequest) {
        _Page.HeightRequest = _TileY;
      }
    }
    
    /// <summary>
    /// Places a loose tile at the current cursor, which after AddGroup sits at the group's centred
    /// X just below it, then advances along a row that wraps when the next tile would cross the
    /// right padding.
    /// </summary>
    public void AddTile(Tile pTile) {
      RxKioskTile tile = new RxKioskTile(pTile,_OnClicked);
      _TileList.Add(tile);
      AbsoluteLayout.SetLayoutFlags(tile,AbsoluteLayoutFlags.None);
      AbsoluteLayout.SetLayoutBounds(tile,new Rectangle(_TileX,_TileY,tile._Width,tile._Height));
      _Page.Children.Add(tile);
      _TileX += (tile._Width + _PaddingX);
      // Example with _Width 320, padding 10 and 90-wide tiles starting at 10: after the third tile
      // _TileX is 310, and 310 + 90 + 10 exceeds 310, so the row wraps after three tiles.
      if(_TileX+tile._Width+_PaddingX> _Width-_PaddingX) {
        _TileX = _PaddingX;
        _TileY += (tile._Height+_PaddingY);
        // Grows the page only once the next row would pass the initial _Height.
        if(_TileY+tile._Height+_PaddingY > _Height) {
          _Page.HeightRequest = _TileY + tile._Height + _PaddingY;
        }
      }
    }

    public void Create(double pWidth,double pHeight) {
      _Page = new AbsoluteLayout {
        WidthRequest = pWidth,
        HeightRequest = pHeight,
        HorizontalOptions = LayoutOptions.CenterAndExpand,
        VerticalOptions = LayoutOptions.CenterAndExpand,
        BackgroundColor = RxColors.PHOTO_DESKTOP_BKG_COLOR
      };

      _List = new ExtendedScrollView {
        WidthRequest = pWidth,
        HeightRequest = pHeight,
        HorizontalOptions = LayoutOptions.CenterAndExpand,
        VerticalOptions = LayoutOptions.CenterAndExpand,
        BackgroundColor = RxColors.PHOTO_DESKTOP_BKG_COLOR,
        Content = _Page
      };
     
      // AdaptiveLoad runs before HideShow on each scroll; until the first scroll no group has been
      // hidden.
      _List.Scrolled += (ScrollView pScrollView,Rectangle pRect) => {
        AdaptiveLoad(pScrollView.ScrollY);
        HideShow(pScrollView.ScrollY);
      };

      Content = _List;
    }

    public void HideShow(double pY) {
      double y = Math.Abs(pY);
      foreach(RxKioskTileGroup g in _GroupList) {
        // A group is shown if the window's top or bottom edge lies strictly inside it, or if it
        // sits wholly within the window; any other group is hidden, and its already loaded tiles
        // are kept.
        if(y > g.Y && y < g.Y+g.Height) {
          g.IsVisible = true;
          continue;
        }
        if((y+_List.Height) > g.Y && (y+_List.Height) < (g.Y+g.Height)) {
          g.IsVisible = true;
          continue;
        }
        if(y < g.Y && (y+_List.Height) > (g.Y+g.Height)) {
          g.IsVisible = true;
          continue;
        }
        g.IsVisible = false;
      }
    }
    
    public void AdaptiveLoad(double pY) {      
      if(!_UseAdaptiveLoadingFlag) {
        return;
      }
      double y = Math.Abs(pY);
      foreach(RxKioskTileGroup g in _GroupList) {
        // Uses the same overlap tests as HideShow, but nothing is ever unloaded, and LoadTiles
        // ignores groups that have already loaded.
        if(y > g.Y && y < g.Y+g.Height) {
          g.LoadTiles();
          continue;
        }
        if((y+_List.Height) > g.Y && (y+_List.Height) < (g.Y+g.Height)) {
          g.LoadTiles();
          continue;
        }
        if(y < g.Y && (y+_List.Height) > (g.Y+g.Height)) {
          g.LoadTiles();
          continue;
        }
      }
    }
  }
}
