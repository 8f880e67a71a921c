/*
 * Holds a memory-pairs board: Create fills a 4×4 AbsoluteLayout with RxMemoryTile objects in which
 * each picture index appears on two tiles, in shuffled order. Create stores the computed tile size
 * in Preferences before building any tile, because each tile reads its size from there. Every
 * other method scans _TileList. The counting and matching checks look only at visible tiles, so a
 * tile hidden by HideFlipped is out of play. LockTiles and UnLockTiles set _IsLocked on every
 * tile, hidden ones included.
 */
using System;
using Xamarin.Forms;
using System.Collections.Generic;

namespace Dementia
{
    public class RxMemoryTable : ContentView
    {
        private AbsoluteLayout _TableGrid;
        private List<RxMemoryTile> _TileList = new List<RxMemoryTile>();

        public RxMemoryTable(Double pX, Double pY, double pWidth, double pHeight)
        {
        }

        /// <summary>
        /// Returns true only if at least one visible tile is face up and all such tiles share one
        /// _TileIndex. With two flipped tiles of index 7 the result is true; with 7 and 8 it is
        /// false; with none it is false. A single flipped tile also returns true.
        /// </summary>
        public bool IsFlippedSame()
        {
            int pIndex = -1;
            foreach (RxMemoryTile pTile in _TileList)
            {
                if (pTile.IsVisible == true && pTile._IsFlipped == true)
                {
                    if (pIndex == -1) pIndex = pTile._TileIndex;
                    else if (pIndex != pTile._TileIndex) return false;
                }
            }
            if (pIndex == -1) return false;
            return true;
        }

        /// <summary>
        /// Hidden tiles stay in _TileList, so each call lowers CountVisible by the number of tiles
        /// it hides.
        /// </summary>
        public void HideFlipped()
        {
            foreach (RxMemoryTile pTile in _TileList)
            {
                if (pTile.IsVisible == true && pTile._IsFlipped == true)
                {
                    pTile.IsVisible = false;
                }
            }
        }

        /// <summary>
        /// RxMemoryTile.Reset also clears the tile's lock, so reset tiles can be tapped again.
        /// </summary>
        public void ResetFlipped()
        {
            foreach (RxMemoryTile pTile in _TileList)
            {
                if (pTile.IsVisible == true && pTile._IsFlipped == true)
                {
                    pTile.Reset();
                }
            }
        }

        public void UnLockTiles()
        {
            foreach (RxMemoryTile pTile in _TileList)
            {
                pTile._IsLocked = false;
            }
        }

        public void LockTiles()
        {
            foreach (RxMemoryTile pTile in _TileList)
            {
                pTile._IsLocked = true;
            }
        }

        /// <summary>
        /// Returns 16 right after Create and drops to 0 once every pair has been hidden.
        /// </summary>
        public int CountVisible()
        {
            int pCount = 0;
            foreach (RxMemoryTile pTile in _TileList)
            {
                if (pTile.IsVisible == true) pCount++;
            }
            return pCount;
        }

        public int CountFlipped()
        {
            int pCount = 0;
            foreach (RxMemoryTile pTile in _TileList)
            {
                if (pTile.IsVisible == true && pTile._IsFlipped == true) pCount++;
            }
            return pCount;
        }

        /// <summary>
        /// The list is cleared and a new layout is made on every call, so an earlier board and its
        /// tiles are fully replaced.
        /// </summary>
        public void Create(double pX, double pY, double pWidth, double pHeight)
        {
            _TileList.Clear();

            // pre-calculate testtiles
            double pNumHeight = 4;
            double pNumWidth = 4;
            Random pRandom = new Random();

            List<int> pIndexList = new List<int>();
            int pTotalTileCount = (int)(pNumWidth * pNumHeight);
            // Number of pairs, rounded up: 16 tiles give 8 pairs, while 9 tiles would give 5 pairs
            // (10 values), with the extra value skipped by the guard in the placement loop.
            int pSearchTileCount = pTotalTileCount / 2 + pTotalTileCount % 2;
            // Next(1, 20) returns 1 to 19, the same range the wrap below keeps values in.
            int pTileValue = pRandom.Next(1, 20);
            
	
            // Adds consecutive values twice each, wrapping from 19 to 1. A start of 15 gives 15,
            // 16, 17, 18, 19, 1, 2, 3. Since 19 values exceed 8 pairs, no value appears more than
            // twice.
            for (int pIndex = 0; pIndex < pSearchTileCount; pIndex++)
            {
                int pValue = pTileValue;
                pIndexList.Add(pValue);
                pIndexList.Add(pValue);
                pTileValue++;
                if (pTileValue > 19) pTileValue = 1;
            }

	        // mix then up!
	        for (int pIndex = 0; pIndex < 100; pIndex++)
 	        {
		        int pFirstIndex = pRandom.Next(0, pIndexList.Count);
		        // For 16 values this is (16 + r) % 16 with r from 1 to 15, so the second position
		        // of a swap is 1 to 15.
		        int pSecondIndex = (pIndexList.Count + pRandom.Next(1, pIndexList.Count)) % pIndexList.Count;
		        int pTempIndex = pIndexList[pFirstIndex];		
        		pIndexList[pFirstIndex] = pIndexList[pSecondIndex];
	    		pIndexList[pSecondIndex] =  pTempIndex;
	        }
	        int pValueIndex = 0;

            double pPaddingWidth = ModelSettings.ScaleX(5);
            double pPaddingHeight = ModelSettings.ScaleY(5);
            // Four tiles across need five padding gaps, one on each side and three between.
            double pBackgroundWidth = pPaddingWidth * (pNumWidth + 1);
            double pBackgroundHeight = pPaddingHeight * (pNumHeight + 1);

            // Example: width 400 and padding 5 give a background of 25 and a tile width of (400 −
            // 25) / 4 = 93.75.
            double pTileWidth = (pWidth - pBackgroundWidth) / pNumWidth;
            double pTileHeight = (pHeight - pBackgroundHeight) / pNumHeight;
            // Must be set before the loop below, because every RxMemoryTile reads these values
            // when it is constructed.
            Preferences._MemoryTileWidth = pTileWidth;
            Preferences._MemoryTileHeight = pTileHeight;

            double pXStart = pX + pPaddingWidth;
            double pYStart = pPaddingHeight;

            // With the example above this is 5 + 375 + 5 = 385.
            double pTableWidth = pPaddingWidth + (pNumWidth * Preferences._MemoryTileWidth) + pPaddingWidth;
            double pTableHeight = pPaddingHeight + (pNumHeight * Preferences._MemoryTileHeight) + pPaddingHeight;

            _TableGrid = new AbsoluteLayout
            {
                WidthRequest = pTableWidth,
                HeightRequest = pTableHeight,
                BackgroundColor = RxColors.DESKTOP_WINDOW2_COLOR
            };

            // The outer loop walks columns and the inner loop walks rows, so shuffled values fill
            // each column top to bottom before moving to the next.
            for (int pX2 = 0; pX2 < (int)pNumWidth; pX2++)
	        {
                pYStart = pPaddingHeight;
		        for (int pY2 = 0; pY2 < (int)pNumHeight; pY2++)
		        {
                    // Skips a cell when there are fewer values than cells, which only happens with
                    // an odd tile count.
                    if (pValueIndex >= pIndexList.Count) continue;
                    int pValue = pIndexList[pValueIndex++];
                    
                    // The tile builds its images at 0,0 inside itself; its place on the board
                    // comes from the layout bounds set next.
                    RxMemoryTile pTile = new RxMemoryTile(0, 0, pValue);
                    // set layout position

                    AbsoluteLayout.SetLayoutFlags(pTile, AbsoluteLayoutFlags.None);
                    AbsoluteLayout.SetLayoutBounds(pTile, new Rectangle(pXStart, pYStart, Preferences._MemoryTileWidth, Preferences._MemoryTileHeight));
                    _TileList.Add(pTile);

                    _TableGrid.Children.Add(pTile);

                    pYStart += Preferences._MemoryTileHeight + pPaddingHeight;
                }
                pXStart += Preferences._MemoryTileWidth + pPaddingWidth;
	        }
            Content = _TableGrid;            
        }
    }
}
