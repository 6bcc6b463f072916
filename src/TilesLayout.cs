/*
 * Contract for arranging Tile lists, with a settable screen size and a readable container size.
 */
using System.Collections.Generic;
using UnityEngine;

public interface TilesLayout
{
	void arrange(List<Tile> tiles);
	float getScreenSize();
	void setScreenSize(float size);
	Vector2 getContainerSize();
}
