/*
 * Runs the end-of-race screen. When EndRaceManager raises RaceEnd, the race time is matched
 * against the track's trophy times and every registered achievement is checked. The player then
 * sees either a splash screen with trophies, ranks and coins, or goes straight to the stats
 * animation. The splash screen's OnDone event also leads to the stats animation. Awake swaps the
 * splash prefab for a child instance before OnEnable subscribes to it. Activate and Deactivate
 * toggle this object and its canvas scaler.
 */
using FormulaNations.Achievements;
using NordaVel;
using Race;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EndRaceInterfaceBehaviour : MonoBehaviour
{
	public EndRaceManager endRace;
	public RaceBehaviour race;
	public RewardsListBehaviour rewardsList;
	public SingleplayerSplashScreen splashScreen;
	public RaceStatsBehaviour raceStats;
	public Canvas canvas;

	public RaceStateMachineBehaviour machine;

	protected Dictionary<TrophyType, Reward> rewardsByTrophyType;
	protected CanvasScaler scaler;

	private List<Achievement> achievements;

	public void Awake()
	{
		scaler = this.canvas.GetComponent<CanvasScaler>();
		// Replaces the prefab reference with a live instance; Unity calls Awake before OnEnable,
		// so the OnDone subscription targets this copy.
		splashScreen = (GameObject.Instantiate(splashScreen.gameObject) as GameObject).GetComponent<SingleplayerSplashScreen>();
		splashScreen.transform.SetParent(this.transform, false);
		// Index 1 places it second among the children; later siblings draw on top.
		splashScreen.transform.SetSiblingIndex(1);
	}

	public void Start()
	{
		uint difficultyId = this.race.getDifficultyId();
		rewardsByTrophyType = this.rewardsList.getRewardsByTrophyTypesForDifficulty(difficultyId);
		AchievementReporter reporter = AchievementReporterFactory.CreateReporter();
		achievements = new List<Achievement>();
		// The one achievement is earned once a race yields at least one trophy.
		achievements.Add(new Achievement(
			"ACHIEVEMENT_ID_PLACEHOLDER",
			data => {
				EarnedTrophyData d = (EarnedTrophyData)data;
				return d.trophies >= 1;
			},
			reporter
		));
	}

	public void Activate()
	{
		this.gameObject.SetActive(true);
		// Wider screens use a smaller reference resolution, which scales the UI up; Deactivate
		// restores 1280x768.
		if (Screen.width > 1280) {
			scaler.referenceResolution = new Vector2(800f, 600f);
		}

		scaler.enabled = true;
	}

	public void Deactivate()
	{
		this.gameObject.SetActive(false);
		if (Screen.width > 1280) {
			scaler.referenceResolution = new Vector2(1280f, 768f);
		}
		scaler.enabled = false;
	}

	public void OnEnable()
	{
		this.endRace.RaceEnd += new EndRaceManager.RaceEndEventHandler (this.OnRaceEnd);
		splashScreen.OnDone += new Action (this.PlayStatsAnimation);
	}

	public void OnDisable()
	{
		// Removing a new delegate works because delegates compare equal by target and method.
		this.endRace.RaceEnd -= new EndRaceManager.RaceEndEventHandler (this.OnRaceEnd);
		splashScreen.OnDone -= new Action (this.PlayStatsAnimation);
	}

	public void OnRaceEnd(RaceEndEventArgs data)
	{
		BeatenTrophies trophies = BeatenTrophiesList.CreateEmpty();
		TrackRank worldAfterRank = TrackRank.CreateEmpty();
		// An invalid time leaves trophies empty, so the else branch plays the stats animation
		// directly.
		if (data.isValidTime)
		{
			TrackTrophyTimes times = this.race.getTrophyTimes();
			TrophyMatcher matcher = new BeatenTrophiesMatcher(data.bestTime, times);
			trophies = matcher.matchByTime(data.raceTime);
			EarnedTrophyData achievementData = new EarnedTrophyData();
			achievementData.trophies = (uint)trophies.asList().Count;
			for (var i = 0; i < achievements.Count; i++)
			{
				// Each achievement is processed in its own coroutine, so they run concurrently.
				StartCoroutine(achievements[i].process(achievementData));
			}
				
			// Only an improved time carries a new world rank; otherwise the empty rank is passed
			// to the splash screen.
			if (data.isBetterTime)
			{
				worldAfterRank = data.worldAfterRank;
			}
				
			
		}

		if (!trophies.isEmpty())
		{
			this.splashScreen.Activate(
				trophies,
				data.worldBeforeRank,
				worldAfterRank,
				data.nationalBeforeRank,
				data.nationalAfterRank,
				data.worldPlayers,
				data.nationalPlayers,
				data.nationalFlag,
				data.trophiesBefore,
				data.trophiesAfter,
				data.coinsBefore,
				data.coinsAfter
			);
		}
		else
		{
			this.PlayStatsAnimation();
		}
	}

	protected void PlayStatsAnimation()
	{
		this.StartCoroutine(this.Stats());
	}

	public IEnumerator Stats()
	{
		this.raceStats.Activate();
		this.machine.Trigger("RaceStats");
		yield return this.raceStats.AnimateIn();
	}
}
