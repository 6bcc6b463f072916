/*
 * On click, asks the server for the player's world and national trophy ranks. A successful reply
 * is saved into game settings and shown in the positions popup. The loading animation covers the
 * request, and any other response only hides the animation. The coroutine ends when the callback
 * sets done.
 */
using System.Collections;
using UnityEngine;
using NordaVel;
using NordaVel.Engine;

public class TrophiesButtonBehaviour : MonoBehaviour
{
	[SerializeField]
	private PopupsBehaviour popups;

	[SerializeField]
	private GameObject loadingAnimation;
	private Api server;

	private void Awake()
	{
		server = Singleton<Api>.GetInstance();
	}

	public void OnClick()
	{
		StartCoroutine(LoadTrophiesPositions());
	}

	private IEnumerator LoadTrophiesPositions()
	{
		bool done = false;

		loadingAnimation.SetActive(true);
		server.TrophiesPosition((response) =>
		{
			if (response.code == ResponseCode.OK)
			{
				// The body is parsed into TrophiesPositionResponseData, whose world_position and
				// national_position fields are copied into settings.
				var data = JsonUtility.FromJson<TrophiesPositionResponseData>(response.body);
				var positions = new TrophiesPositions();

				positions.worldRank = data.world_position;
				positions.nationalRank = data.national_position;

				GameSettings.settings.save(positions);

				popups.OpenTrophiesPositions(new TrackRank(positions.worldRank), new TrackRank(positions.nationalRank), () => popups.CloseTrophiesPositions());
			}

			done = true;
			loadingAnimation.SetActive(false);
		});

		// A do-while always yields at least one frame, then checks each frame until the callback
		// has set done.
		do
		{
			yield return null;
		} while (!done);
	}
}
