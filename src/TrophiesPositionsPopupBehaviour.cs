/*
 * Fills the world and national rank texts and wires the close and accept buttons to the given
 * callback. Earlier listeners are removed first, so opening the popup again doesn't stack
 * handlers.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class TrophiesPositionsPopupBehaviour : MonoBehaviour
{
	public Text worldRank;
	public Text nationalRank;

	public Button close;
	public Button decline;
	public Button accept;

	public void Open(TrackRank world, TrackRank national, UnityAction close)
	{
		worldRank.text 		= world.ToPlacement();
		nationalRank.text 	= national.ToPlacement();

		// The parameter close hides the field, so this.close refers to the button.
		this.close.onClick.RemoveAllListeners();
		this.close.onClick.AddListener(close);

		accept.onClick.RemoveAllListeners();
		accept.onClick.AddListener(close);
	}
}
