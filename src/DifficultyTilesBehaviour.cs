/*
 * Rebuilds the difficulty tile list. CreateTiles empties the container, then clones an open tile
 * or a locked tile for each difficulty in order, depending on whether the player has unlocked it.
 * Open tiles switch the menu machine to the Tracks screen for their difficulty, and locked tiles
 * show the trophy requirement.
 */
using UnityEngine;
using UnityEngine.UI;

public class DifficultyTilesBehaviour : MonoBehaviour
{
	public DifficultiesBehaviour difficulties;
	public PlayerBehaviour player;
	public MenuStateMachine machine;
	public GameObject tile;
	public GameObject lockedTile;
	public GameObject container;

	public void CreateTiles()
	{
		// Destroy is deferred to the end of the frame, so the children stay in place during this
		// loop and GetChild(i) reaches every old tile. The new tiles added below are not in this
		// count.
		int children = container.transform.childCount;
		for (int i = 0; i < children; i++) {
			Destroy(container.transform.GetChild(i).gameObject);
		}

		foreach (Difficulty difficulty in difficulties.difficulties) {
			GameObject instance = player.HasUnlockedDifficulty(difficulty)
				? CreateTile(difficulty)
				: CreateLockedTile(difficulty);
			// The clone is activated explicitly, which matters when the template is kept inactive.
			// SetParent with false keeps the template's local layout instead of its world
			// position.
			instance.SetActive(true);
			instance.transform.SetParent(container.transform, false);
		}
	}

	protected GameObject CreateTile(Difficulty difficulty)
	{
		GameObject instance = Instantiate(tile);
		TileBehaviour behaviour = instance.GetComponent<TileBehaviour>();
		behaviour.SetName(difficulty.name);
		behaviour.SetSprites(difficulty.background, difficulty.pressed);

		// The click closure captures this local id, so each tile opens the tracks of its own
		// difficulty.
		uint id = difficulty.id;
		Button button = instance.GetComponent<Button>();
		button.onClick.RemoveAllListeners();
		button.onClick.AddListener(() => {
			machine.Tracks(id);
			machine.ChangeScreen("Tracks");
		});
		return instance;
	}

	protected GameObject CreateLockedTile(Difficulty difficulty)
	{
		GameObject instance = Instantiate(lockedTile);
		LockedTileBehaviour behaviour = instance.GetComponent<LockedTileBehaviour>();
		behaviour.SetRequirement(difficulty.trophyRequirement);
		behaviour.SetSprites(difficulty.background, difficulty.pressed);
		return instance;
	}
}
