/*
 * Each frame, fits a grid of rows by slotsInRow cells into this object's rect, gives the
 * children's tiles to a new VerticalTilesLayout, then copies the resulting tile positions and
 * sizes back onto the children and resizes the container to the layout's reported size. Every
 * child must carry a TileBehaviour, or reading its tile throws.
 */
using UnityEngine;
using System.Collections.Generic;

public class FixedTilesBehaviour : MonoBehaviour {
  public float containerPadding;
  public float tilesPadding;
  public uint rows;
  public uint slotsInRow;
  public uint maxSlotWidth;
  public uint maxSlotHeight;
  public Transform tilesContainer;
  private TilesLayout layout;

  private void Update() {
    List<Tile> tiles = new List<Tile>();
    List<Transform> transforms = new List<Transform>();
    // Both lists are filled in the same order, so index i later pairs each laid-out tile with its
    // own child transform.
    foreach (Transform child in tilesContainer.transform) {
      TileBehaviour behaviour = child.GetComponent<TileBehaviour>();
      tiles.Add(behaviour.tile);
      transforms.Add(child);
    }
    RectTransform screenRect = this.GetComponent<RectTransform>();
    // Adjust container size with padding
    float containerWidth = screenRect.rect.width;
    float containerHeight = screenRect.rect.height;
    containerWidth -= containerPadding * 2;
    containerHeight -= containerPadding * 2;
    // Remove separators between tiles
    containerWidth -= (slotsInRow + 1) * tilesPadding; // for rows of tiles
    containerHeight -= (rows + 1) * tilesPadding; // for columns of tiles
    // Calulate tile single tile size with floor rounding
    float tileWidth = Mathf.Floor(containerWidth / slotsInRow);
    float tileHeight = Mathf.Floor(containerHeight / rows);
    tileWidth = Mathf.Min(tileWidth, maxSlotWidth);
    tileHeight = Mathf.Min(tileHeight, maxSlotHeight);
    // Update width of tiles container with floor rounding
    containerWidth = tileWidth * slotsInRow + tilesPadding * (slotsInRow + 1);
    containerHeight = tileHeight * rows + tilesPadding * (rows + 1);
    Dimensions tileSize = new Dimensions(tileWidth, tileHeight);
    Dimensions container = new Dimensions(containerWidth, containerHeight);
    LayoutSettings settings = new LayoutSettings(rows, slotsInRow, tilesPadding);
    layout = new VerticalTilesLayout(tileSize, container, settings);
    layout.arrange(tiles);
    int i = 0;
    foreach (Tile tile in tiles) {
      Transform transform = transforms[i++];
      RectTransform tileTransform = transform.GetComponent<RectTransform>();
      // y is negated because anchored positions grow upward, so a larger tile y places the tile
      // further down.
      tileTransform.anchoredPosition = new Vector2(tile.x, -tile.y);
      tileTransform.sizeDelta = tile.getSizeDelta();
    }
    RectTransform containerTransform = tilesContainer.GetComponent<RectTransform>();
    containerTransform.sizeDelta = layout.getContainerSize();
  }
}
