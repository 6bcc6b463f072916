using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Puts a ghost car on the track for each saved ghost the ghost setting turns on; ShadowAI replays it.
/// </summary>
public class GhostCarSpawner : MonoBehaviour
{
	public ShadowAI ghost;

	void Start()
	{
		GhostSetting setting = GameSettings.settings.Gameplay.GetGhostSetting();
		string scene = SceneManager.GetActiveScene().name;

		if (setting.PersonalBest()) {
			Spawn(scene, ShadowType.PlayerBest);
		}
		if (setting.NationalRecord()) {
			Spawn(scene, ShadowType.NationalBest);
		}
		if (setting.WorldRecord()) {
			Spawn(scene, ShadowType.WorldBest);
		}
	}

	void Spawn(string scene, ShadowType type)
	{
		CarDataCollection data = GameSettings.settings.getTrackGhost(scene, type);
		// A ghost that was never saved has no samples and no start position.
		if (data.GetLength() == 0) {
			return;
		}

		data.ResetIndex();
		ShadowAI car = Instantiate(ghost);
		car.name = ShadowTypeTranslation.Translate(type);
		car.Data = data;
		car.gameObject.SetActive(true);
	}
}
