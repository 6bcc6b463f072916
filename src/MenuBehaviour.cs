/*
 * Builds a tiled menu inside this object's RectTransform and keeps its layout in step with the
 * panel's width. Start clears old children, fills a list of six titled tiles, lets a
 * HorizontalTilesLayout give each tile a position and size, and makes one tilePrefab copy per
 * tile. Update repeats the layout every frame with the current width and moves each copy. Tiles
 * are matched to copies by list index, so the two lists must keep the same order and length.
 */
using UnityEngine;

using System.Collections.Generic;

using UnityEngine.UI;

[ExecuteInEditMode]
public class MenuBehaviour : MonoBehaviour {
    public int padding;
    public int tileWidth;
    public GameObject tilePrefab;

    private TilesLayout layout;

    private List<Tile> tiles;

    private RectTransform rectTransform;

    private List<GameObject> prefabs;

    void Start() {
        rectTransform = GetComponent<RectTransform>();
        // Existing children are removed first so each run of Start begins from an empty panel and
        // copies from an earlier run don't pile up.
        ClearMenu();
        float width = rectTransform.rect.width;
        layout = new HorizontalTilesLayout(tileWidth, tileWidth, padding, width);
        tiles = new List<Tile>();
        tiles.Add(new Tile(2, "Race"));
        tiles.Add(new Tile(1, "Rankings"));
        tiles.Add(new Tile(1, "My profile"));
        tiles.Add(new Tile(2, "Car customizer"));
		tiles.Add(new Tile(1, "Options"));
        tiles.Add(new Tile(1, "Quit"));
        tiles[0].setLevel("race");
        tiles[3].setLevel("customizer");
        Loader levelLoader = new Loader();
        layout.arrange(tiles);
        float height = layout.getScreenSize();
        rectTransform.sizeDelta = new Vector2(0, height);
        rectTransform.anchoredPosition = new Vector2(0, -height);
        prefabs = new List<GameObject>();
        int i = 0;
        foreach (Tile tile in tiles) {
            var tileContent = Instantiate(tilePrefab);
            GameObject text = tileContent.transform.Find("Text").gameObject;
            var txt = text.GetComponentInChildren<Text>();
            txt.text = tile.title;
            RectTransform tileTransform = tileContent.GetComponent<RectTransform>();
            tileContent.transform.SetParent(this.rectTransform);
            // Tile y is negated, so a larger layout y puts the tile lower in the UI.
            tileTransform.anchoredPosition = new Vector2(tile.x, -tile.y);
            tileTransform.sizeDelta = tile.getSizeDelta();
            // Only tiles given a level (Race and Car customizer here) get a click listener. The
            // level is copied into a local so each lambda keeps its own value.
            if (tile.level != string.Empty) {
                string level = tile.level;
                Button tileButton = tileContent.GetComponent<Button>();
                tileButton.onClick.AddListener(() => {
                    levelLoader.LoadLevel(level);
                });
            }
            prefabs.Add(tileContent);
            i++;
        }
    }

    void Update() {
        float width = rectTransform.rect.width;
        layout.setScreenSize(width);
        layout.arrange(tiles);
        rectTransform.sizeDelta = new Vector2(0, layout.getScreenSize());
        int i = 0;
        foreach (Tile tile in tiles) {
            GameObject tileContent = prefabs[i];
            RectTransform tileTransform = tileContent.GetComponent<RectTransform>();
            tileTransform.anchoredPosition = new Vector2(tile.x, -tile.y);
            tileTransform.sizeDelta = tile.getSizeDelta();
            i++;
        }
    }

    void ClearMenu() {
        List<GameObject> children = new List<GameObject>();
        foreach (Transform child in transform) {
            children.Add(child.gameObject);
        }
        // Children are gathered first and destroyed afterwards, because destroying them while
        // iterating the transform would change the collection being walked.
        children.ForEach(child => DestroyImmediate(child));
    }
}
