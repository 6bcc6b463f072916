/*
 * Component that builds a Tile from the inspector's slotSize and title, and sets the tile's label,
 * size and button sprites.
 */
using UnityEngine;
using UnityEngine.UI;

public class TileBehaviour : MonoBehaviour {

	public int slotSize;
	public string title;

	public Text tileName;

	public Tile tile { get; private set; }
	// Use this for initialization
	void Awake () {

		// The tile is created in Awake, so tile is null before Awake runs.
		tile = new Tile (slotSize, title);
	}

	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void SetName(string name)
	{
		tileName.text = name;
	}

	public void SetSize(int size)
	{
		tile.setSize (size);
	}

	public void SetSprites(Sprite normal, Sprite pressed)
	{
		// Nothing changes unless both sprites are given.
		if (null == normal || null == pressed) {
			return;
		}

		Image img = GetComponent<Image> ();
		img.sprite = normal;

		Button btn = GetComponent<Button> ();
		// SpriteState is a struct, so the edited copy is assigned back. The transition is then set
		// to SpriteSwap so the pressed sprite is shown.
		SpriteState st = btn.spriteState;
		st.pressedSprite = pressed;
		btn.spriteState = st;
		btn.transition = Selectable.Transition.SpriteSwap;
	}

}
