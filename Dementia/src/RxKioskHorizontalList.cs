/*
 * Lays category groups side by side on one wide absolute-layout page inside a carousel, one
 * screen-width slot per category, each holding a centred title above its tile group.
 * AddGroup(Category,bool) advances the slot counter and widens the page as slots are added. When
 * the carousel reports a change, HideShow shows only the selected group and its two neighbours and
 * asks them to load their tiles, so tiles load as the user swipes.
 */
namespace Dementia {
  using Akavache;
  using Dementia.Interface;
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Reactive.Linq;
  using Xamarin.Forms;
  using XLabs.Forms.Controls;
  using Refractored.Xam.Settings;
  using Refractored.Xam.Settings.Abstractions;
  using Plugin.Connectivity;
  using Settings = Refractored.Xam.Settings.CrossSettings;

  public class RxKioskHorizontalList : ContentView {
    RxCarouselView _List;
    List<RxKioskTileGroup> _GroupList = new List<RxKioskTileGroup>();
    List<RxKioskTile> _TileList = new List<RxKioskTile>();
    AbsoluteLayout _Page;
    double _PaddingX = ModelSettings.ScaleX(10);
    double _PaddingY = ModelSettings.ScaleY(10);
    double _TileBaseX = 0;
    double _TileX = 0;
    double _TileY = 0;
    double _Width;
    double _Height;
    Action<RxKioskTile> _OnClicked;
    int _GroupPageIndex;
    public bool _UseAdaptiveLoadingFlag;

    public RxKioskHorizontalList(double pWidth,double pHeight,Action<RxKioskTile> pAction) {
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
      _TileX = _TileBaseX + (Preferences.ScreenWidth-w)/2; 
      AbsoluteLayout.SetLayoutFlags(group,AbsoluteLayoutFlags.None);
      AbsoluteLayout.SetLayoutBounds(group,new Rectangle(_TileX,_TileY,w,h));
      _Page.Children.Add(group);
      _TileY += (h+_PaddingY);
    }

    public void AddGroup(Category pCateGory,bool pAutoLoadFlag) {
      // Each category gets its own screen-width slot: with ScreenWidth 320, the third category
      // (index 2) starts at x 640 and the page is widened to at least 960.
      _TileBaseX = _GroupPageIndex*Preferences.ScreenWidth;
      if(_TileBaseX+Preferences.ScreenWidth > _Page.WidthRequest) {
        _Page.WidthRequest = (_TileBaseX+Preferences.ScreenWidth);
      }
      // Starts every slot at the top; AddGroupTitle then moves _TileY down by the title height
      // plus padding before the group is placed.
      _TileY = ModelSettings.ScaleY(0)+ModelSettings.ScaleY(0);
      RxKioskTileGroup grp = new RxKioskTileGroup(pCateGory,pCateGory.GetWidth(),pCateGory.GetHeight(),_OnClicked);
      AddGroupTitle(pCateGory);
      AddGroup(grp);
      if(pAutoLoadFlag) {
        grp.LoadTiles();
      }
      _GroupPageIndex++;
    }

    public void AddGroup(RxKioskTileGroup pGroup) {
      _GroupList.Add(pGroup);
      // Centres the group in the current slot, e.g. a 280-wide group in slot 2 on a 320 screen
      // lands at 640 + 20 = 660.
      _TileX = _TileBaseX + (Preferences.ScreenWidth-pGroup._Width)/2; 
      AbsoluteLayout.SetLayoutFlags(pGroup,AbsoluteLayoutFlags.None);
      AbsoluteLayout.SetLayoutBounds(pGroup,new Rectangle(_TileX,_TileY,pGroup._Width,pGroup._Height));
      _Page.Children.Add(pGroup);
    }
    
    public void Create(double pWidth,double pHeight) {
      _Page = new AbsoluteLayout {
        WidthRequest = pWidth,
        HeightRequest = pHeight,
        HorizontalOptions = LayoutOptions.CenterAndExpand,
        VerticalOptions = LayoutOptions.CenterAndExpand,
        BackgroundColor = RxColors.PHOTO_DESKTOP_BKG_COLOR
      };

      _List = new RxCarouselView {
        WidthRequest = pWidth,
        HeightRequest = pHeight,
        BackgroundColor = RxColors.PHOTO_DESKTOP_BKG_COLOR,
        Content = _Page
      };
      _List.mFunc = UpdateScroll;

      Content = _List;
    }

    public void UpdateScroll(RxCarouselView pView,int pIndex) {
      // Posted to the main thread because HideShow changes IsVisible on views; pIndex is unused
      // and HideShow reads SelectedIndex itself.
      Device.BeginInvokeOnMainThread(()=>{
        HideShow();
      });
    }

    public void HideShow() {
      foreach(RxKioskTileGroup g in _GroupList) {
        g.IsVisible = false;
      }
      int i = _List.SelectedIndex;
      // Group indices line up with carousel pages because AddGroup(Category,bool) adds one group
      // per slot; the bounds checks skip the missing neighbour at either end.
      if(i >= 0 && i < _GroupList.Count) {
        _GroupList[i].IsVisible = true;
        _GroupList[i].LoadTiles();
      }
      i = _List.SelectedIndex+1;
      if(i >= 0 && i < _GroupList.Count) {
        _GroupList[i].IsVisible = true;
        _GroupList[i].LoadTiles();
      }
      i = _List.SelectedIndex-1;
      if(i >= 0 && i < _GroupList.Count) {
        _GroupList[i].IsVisible = true;
        _GroupList[i].LoadTiles();
      }
    }

    public void AdaptiveLoad(double pX) {      
      if(!_UseAdaptiveLoadingFlag) {
        return;
      }
      // The sign of pX is dropped; a group loads if the viewport's left or right edge falls inside
      // its horizontal span, or if it lies wholly within the viewport. Groups are never unloaded,
      // and LoadTiles ignores repeat calls.
      double x = Math.Abs(pX);
      foreach(RxKioskTileGroup g in _GroupList) {
        if(x >= g.X && x < g.X+g.Width) {
          g.LoadTiles();
          continue;
        }
        if((x+_List.Width) >= g.X && (x+_List.Width) < (g.X+g.Width)) {
          g.LoadTiles();
          continue;
        }
        if(x < g.X && (x+_List.Width) > (g.X+g.Width)) {
          g.LoadTiles();
          continue;
        }
      }
    }
  }
}
