using System;
using System.Collections.Generic;
using UnityEngine;

public class HorizontalTilesLayout : TilesLayout
{
  // Minimal tile widht and height.
  private float minTileWidth, minTileHeight;
  // Padding between tiles.
  private float padding;
  // Current screen width
  private float screenWidth;

  private float height;

  public void setScreenSize(float width)
  {
    screenWidth = width;
  }

  public HorizontalTilesLayout(float minTileWidth,
      float minTileHeight,
      float padding,
      float screen)
  {
    this.minTileWidth = minTileWidth;
    this.minTileHeight = minTileHeight;
    this.padding = padding;
    this.screenWidth = screen;
  }

  /// <summary>
  /// tiles must not be empty, because tiles[0] is read at once. Tiles that do not fit the row go to
  /// the back of the queue and are retried after the tiles that follow them, or on a new row once
  /// nothing else can fill the current one.
  /// </summary>
  public void arrange(List<Tile> tiles)
  {
    float rowSize = getRowSize();
    float tileWidth = getBaseTileWidth(rowSize);
    float tileHeight = minTileHeight;

    int nextTileIdx = 0;

    List<Tile> toLayout = new List<Tile>();
    toLayout.Insert(0, tiles[nextTileIdx]);

    float xpos = padding;
    float ypos = padding;

    float slotsPassed = 0;

    while (toLayout.Count > 0) {
      Tile tile = toLayout[0];
      toLayout.RemoveAt(0);

      bool insertTile = false;

      // Shrinks a tile by only one slot per pass. A tile still too wide is tried again on a later
      // pass.
      if (screenWidth < (tile.size * tileWidth + 2*padding)) { // we must resize tile
        tile.setSize(tile.size-1);
      } else if (screenWidth >= (tile.originalSize * tileWidth + 2*padding)) { // we can even grow tile
        tile.resetSize();
      }

      // Example: rowSize 4 with 3 slots used leaves 1 free slot, so a size 2 tile is postponed.
      if (tile.size > (rowSize - (slotsPassed % rowSize))) { // tile cannot fit on current row anyways, skip
        toLayout.Add(tile);

        // With no tiles left to take and no postponed one that fits, the row is closed as it is.
        if (nextTileIdx + 1 >= tiles.Count && (slotsPassed % rowSize) != 0
            && toLayout.TrueForAll(t => t.size > (rowSize - (slotsPassed % rowSize)))) {
          slotsPassed += rowSize - (slotsPassed % rowSize);
          xpos = padding;
          ypos += tileHeight + padding;
        }
      } else {
        tile.setPosition(xpos, ypos);
        tile.setSides(tileWidth, tileHeight, padding);

        xpos += tile.width + padding;

        slotsPassed += tile.size;
        if ((slotsPassed % rowSize) == 0) { // shift
          xpos = padding;
          ypos += tileHeight + padding;

          // When a row closes with tiles postponed, no new tile is taken, so the postponed tiles
          // get first pick of the fresh row.
          insertTile = toLayout.Count > 0;
        }
      }

      if (!insertTile && ++nextTileIdx < tiles.Count) {
        toLayout.Insert(0, tiles[nextTileIdx]);
      }
    }

    // When the last row is partly filled, its height is added to the total.
    bool noTileCreated = slotsPassed % rowSize == 0;
    height = ypos + (noTileCreated ? 0 : tileHeight + padding);
  }

  ///<summary>
  /// Size of row considering the padding and min tile width
  ///</summary>
  public float getRowSize()
  {
    // Example: width 1000, padding 10, minimum width 100 gives floor(990 / 110) = 9 slots.
    return Mathf.Floor((screenWidth - padding)
        / (minTileWidth + padding));
  }

  ///<summary>
  /// Calculate 'default' tile size - taking padding into account
  ///</summary>
  public float getBaseTileWidth(float rowSize)
  {
    // Spreads the space left after rowSize + 1 gaps evenly, so tiles are at least as wide as the
    // minimum.
    return (screenWidth - (rowSize + 1) * padding)/rowSize;
  }

  public float getScreenSize()
  {
    return height;
  }

  public Vector2 getContainerSize()
  {
    return new Vector2(screenWidth, height);
  }
}
