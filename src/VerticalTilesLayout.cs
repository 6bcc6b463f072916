/*
 * Places tiles into pages of a fixed number of rows, filling each row left to right and padding
 * every gap. Tiles wider than one unit span several tile widths plus the padding between them. The
 * result is written back into each tile's position and size.
 */
using System.Collections.Generic;
using UnityEngine;

public class VerticalTilesLayout : TilesLayout {

	private float tileWidth;
	private float tileHeight;
	private float padding;
	private float screenWidth;
	private float screenHeight;
	private float width;
	private int rows;

	public VerticalTilesLayout(Dimensions tileSize, Dimensions pageSize, LayoutSettings settings)
	{
		tileWidth 		= tileSize.width;
		tileHeight 		= tileSize.height;
		screenWidth 	= pageSize.width;
		screenHeight 	= pageSize.height;
		padding 		= settings.padding;
		rows 			= (int) settings.rows;
	}

	public void arrange(List<Tile> tiles)
	{
		// One running x offset per row, each starting at padding. Capacity equals rows and is used
		// below as the row count.
		var offsets = new List<float>(rows);
		
		for (var i = 0; i < rows; i++)
		{
			offsets.Insert(i, padding);
		}

		var col 		= 0;
		var page 		= 1;
		var currentY 	= padding;

		foreach (var tile in tiles)
		{
			tile.x 			= offsets[col];
			tile.y 			= currentY;

			// A size 2 tile with width 100 and padding 10 is 210 wide.
			var iwidth 		= tile.size * tileWidth + (tile.size - 1) * padding;
			tile.width 		= iwidth;
			tile.height 	= tileHeight;
			offsets[col] 	+= iwidth + padding;

			width 			= Mathf.Max(width, offsets[col]);
			// A row is full once its offset reaches page times (screenWidth minus padding). With
			// screen 330 and padding 10, an offset of 340 gives 340/320 ≥ 1, so the next tile goes
			// on the row below.
			bool pageEdge 	= offsets[col] / (screenWidth - padding) >= page;

			if (pageEdge)
			{
				currentY += tileHeight + padding;
				col += 1;
			}

			// After the last row, tiles go to the next page, back in the top row. That row's
			// offset is already past the previous page edge.
			bool reachedLastRow = col == offsets.Capacity;
			if (reachedLastRow)
			{
				page 		+= 1;
				col 		= 0;
				currentY 	= padding;
			}
		}
	}

	public float getBaseTileHeight(float colSize)
	{
		// Fits colSize tiles plus padding into the height: 640 tall, padding 10 and 3 tiles gives
		// (640 − 40) / 3 = 200.
		return (screenHeight - (colSize + 1) * padding) / colSize;
	}

	public float getScreenSize()
	{
		// Returns the widest row extent set by arrange. width is never reset, so it holds the
		// largest value from every call.
		return width;
	}

	public void setScreenSize(float size)
	{
		screenHeight = size;
	}

	public Vector2 getContainerSize() {
		return new Vector2(this.width, screenHeight);
	}
}
