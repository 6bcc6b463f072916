/*
 * A race-results panel that is filled by setter calls, then slid in from the right, and later slid
 * out to the left before leaving or restarting the race. Setters write times, speed and penalty
 * into text fields, and prepare each rank counter with a start and end value. AnimateIn moves the
 * panel on screen, then turns on scrolling and starts the rank counters. BackToMenu and
 * RestartRace run AnimateOut to its end before calling the loader.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using NordaVel;
using UnityEngine.SocialPlatforms;

public class RaceStatsBehaviour : MonoBehaviour
{
	public LoaderBehaviour loader;

	public Text bestTime;
	public Text raceTime;
	public Text raceTimeTitle;
	public Text reactionTime;
	public Text topSpeed;
	public Text totalPenalty;
	public Text nextGoal;
	public RollingNumber nationalRank;
	public SplashAddition nationalRankChange;
	public RollingNumber worldRank;
	public SplashAddition worldRankChange;

	public string validTimeTitle;
	public string invalidTimeTitle;
	public string changeFormat;

	private ScrollRect scrollable;
	protected float screenWidth;
	protected float statsWidth;

	public void Awake ()
	{
		scrollable = GetComponentInChildren<ScrollRect>();
		// Scale 0 places the panel just past the right edge: half the parent width, plus the
		// content width, plus a 10-unit margin.
		screenWidth = transform.parent
			.GetComponent<RectTransform>().rect.width;
		statsWidth = scrollable.content.
			GetComponent<RectTransform>().rect.width;
		TranslateX(0f, screenWidth*0.5f+statsWidth+10, 0);
	}

	public void Activate()
	{
		gameObject.SetActive(true);
	}
	public void Deactivate()
	{
		gameObject.SetActive(false);
	}
	public void SetTimes(TrackTime bestTime, TrackTime raceTime, bool isFalseTime)
	{
		this.bestTime.text = bestTime.ToString();
		this.raceTime.text = raceTime.ToString();
		this.raceTimeTitle.text = isFalseTime ? invalidTimeTitle : validTimeTitle;
	}
	protected string formatRaceTime(TimeSpan time)
	{
		return new TrackTime((float)time.TotalSeconds).ToString();
	}

	public void SetReaction(float reactionTime)
	{
		// The format rounds to three decimals, so 0.2346 shows as "+ 0.235 sec".
		this.reactionTime.text = string.Format("+ {0:0.000} sec", reactionTime);
	}

	public void SetTopSpeed(float topSpeed, string unit)
	{
		// The cast truncates, so 187.9 is shown as "187" followed by the unit.
		this.topSpeed.text = string.Format("{0} {1}", (int)topSpeed, unit);
	}

	public void SetTotalPenalty(float penalty)
	{
		totalPenalty.text = new Penalty.PenaltyTime(penalty).ToString();
	}

	public void SetNextGoal(TrackTime time)
	{
		nextGoal.text = time.ToString();
	}

	public void SetNationalRank (TrackRank initialRank, TrackRank rank)
	{
		// With no earlier rank there is nothing to roll from, so the counter starts and ends at
		// the new rank and the change shows 0.
		if(initialRank.IsEmpty())
		{
			nationalRank.PrepareAnimation((int)rank,(int)rank);
			nationalRankChange.SetNumber(0, changeFormat);
		}
		else
		{
			nationalRank.PrepareAnimation((int)initialRank,(int)rank);
			// The change is the old rank minus the new one, so going from 50 to 42 shows 8.
			nationalRankChange.SetNumber((int)(initialRank-rank), changeFormat);
		}
	}

	public void SetWorldRank (TrackRank initialRank, TrackRank rank)
	{
		if(initialRank.IsEmpty())
		{
			worldRank.PrepareAnimation((int)rank,(int)rank);
			worldRankChange.SetNumber(0, changeFormat);
		}
		else
		{
			worldRank.PrepareAnimation((int)initialRank,(int)rank);
			worldRankChange.SetNumber((int)(initialRank-rank), changeFormat);
		}
	}

	/// <summary>
	/// Plays the counters set up by SetNationalRank and SetWorldRank, so those must be called
	/// first.
	/// </summary>
	protected void RollNumbers ()
	{
		nationalRank.Animate(1);
		worldRank.Animate(1);
	}

	public void SetRaceStatusMessage (string raceStatus)
	{
	}

	public void SetRaceStatusLabel (string statusLabel)
	{
	}

	public void EnableScrollRect()
	{
		scrollable.enabled = true;
	}
	
	public void DisableScrollRect()
	{
		scrollable.enabled = false;
	}

	public IEnumerator AnimateIn ()
	{
		float scale = 0;
		float time = 0;
		float duration = 1.0f;

		// The width is measured again here, since the content may have changed after Awake.
		statsWidth = scrollable.content.
			GetComponent<RectTransform>().rect.width;

		while(scale<1.0f)
		{
			// Scale is worked out before time grows, so the first frame sits at the start and the
			// loop ends on the first frame that reaches scale 1.
			scale = Mathf.Clamp01(time/duration);
			TranslateX(scale, screenWidth*0.5f+statsWidth+10, 0);
			time += Time.deltaTime;
			yield return null;
		}

		yield return new WaitForSeconds(0.5f);
		EnableScrollRect();
		RollNumbers();
	}

	public IEnumerator AnimateOut ()
	{
		float scale = 0;
		float time = 0;
		float duration = 1.0f;

		// Scrolling is switched off before the panel moves, and stays off until AnimateIn finishes
		// again.
		DisableScrollRect();
		statsWidth = scrollable.content.
			GetComponent<RectTransform>().rect.width;

		while(scale<1.0f)
		{
			scale = Mathf.Clamp01(time/duration);
			TranslateX(scale, 0, -1*(screenWidth*0.5f+statsWidth+10));
			time += Time.deltaTime;
			yield return null;
		}
	}

	protected void TranslateX (float scale, float from, float to)
	{
		// Linear blend between the two x values; y is always reset to 0.
		transform.localPosition = new Vector2(from + (to-from)*(scale), 0);
	}

	public void BackToMenu()
	{
		StartCoroutine("AnimateAndExit");
	}

	public void RestartRace()
	{
		StartCoroutine("AnimateAndRestart");
	}

	public IEnumerator AnimateAndExit ()
	{
		// Waits for the slide-out to end before loading the main menu.
		yield return StartCoroutine("AnimateOut");
		loader.LoadLevelAfterAd ("mainMenu");
	}
	
	public IEnumerator AnimateAndRestart ()
	{
		yield return StartCoroutine("AnimateOut");
		loader.ReloadAfterAd ();
	}
}
