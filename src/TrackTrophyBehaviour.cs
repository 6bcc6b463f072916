/*
 * Sets the Image on this GameObject to the sprite of the trophy that a personal best earns against
 * a track's thresholds. An empty trophy type makes the image fully transparent, so nothing is
 * shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class TrackTrophyBehaviour : MonoBehaviour 
{
	public Sprite bronze;
	public Sprite silver;
	public Sprite gold;
	public Sprite platinum;

	public void SetTrophy(TrackTime personalBest, TrackTrophyTimes times)
	{
		var trophy = times.currentTrophy(personalBest);
		var image = gameObject.GetComponent<Image>();
		
		image.sprite = GetSpriteByTrophyType(trophy.type);
		image.color = GetColorByTrophyType(trophy.type);
	}

	private Sprite GetSpriteByTrophyType(TrophyType trophyType)
	{
		switch (trophyType)
		{
			case TrophyType.Bronze:
				return bronze;

			case TrophyType.Silver:
				return silver;

			case TrophyType.Gold:
				return gold;

			case TrophyType.Platinum:
				return platinum;
		}

		// Empty, or any type not listed above, has no sprite.
		return null;
	}

	private Color GetColorByTrophyType(TrophyType trophyType)
	{
		var icolor = Color.white;

		// Alpha 0 hides the image when no trophy is earned; other types use opaque white so the
		// sprite shows in its own colours.
		icolor.a = trophyType == TrophyType.Empty ? 0 : 1;

		return icolor;
	}
}
