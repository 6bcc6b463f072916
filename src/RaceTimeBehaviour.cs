/*
 * Fills a race time panel: a tinted background, an upper-cased title, time text and an optional
 * warning object.
 */
using UnityEngine;
using UnityEngine.UI;

public class RaceTimeBehaviour : MonoBehaviour
{
	public Image panel;
	public Text title;
	public Text time;
	public GameObject warning;

	public void SetBackground(Color background)
	{
		// Only the colour changes; the panel keeps its current transparency.
		background.a = panel.color.a;
		panel.color = background;
	}

	public void SetTitle(string title)
	{
		this.title.text = title.ToUpper();
	}

	public void SetTime(TrackTime time)
	{
		this.time.text = time.ToString();
	}

	public void SetSplitTime(float timeDiff, string sign)
	{
		// Example: -1.2345 with sign "-" shows "- 1.235"; a difference of 75 uses TrackTime's text
		// instead.
		if (Mathf.Abs(timeDiff) < 60f) {
			time.text = string.Format ("{0} {1}", sign, Mathf.Abs(timeDiff).ToString("F3"));
		} else {
			time.text = string.Format ("{0} {1}", sign, new TrackTime(Mathf.Abs(timeDiff)));
		}
	}

	public void ToggleWarning(bool toggle)
	{
		if (null != warning) {
			warning.gameObject.SetActive (toggle);
		}
	}
}
