/*
 * Runs the end-of-race splash for single player. Activate shows the before values and the
 * differences, stores the after values and a queue of beaten trophies, then activates the object.
 * The protected steps have no callers in this class and read that stored state, so Activate must
 * run first. NextTrophy fires Fade while trophies remain and Info once the queue is empty, the
 * roll methods animate counters to the stored totals, and TriggerDone reports completion through
 * OnDone.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using NordaVel.Engine;

namespace NordaVel
{
	public class SingleplayerSplashScreen : BaseBehaviour
	{
		[SerializeField]
		private Animator animator;
		[SerializeField]
		private Text trophyName;
		[SerializeField]
		private Image trophyImage;
		[SerializeField]
		private RollingNumber coinsBalance;
		[SerializeField]
		private Text coinsAddition;
		[SerializeField]
		private RollingNumber trophiesCount;
		[SerializeField]
		private Text trophiesAddition;
		[SerializeField]
		private RollingNumber worldPlacement;
		[SerializeField]
		private Text worldRankImprovement;
		[SerializeField]
		private Text worldPlayers;
		[SerializeField]
		private RollingNumber nationalPlacement;
		[SerializeField]
		private Text nationalRankImprovement;
		[SerializeField]
		private Text nationalPlayers;
		[SerializeField]
		private Image nationalFlag;

		/// <summary>
		/// One shared NumberFormat supplies the format provider for every String.Format call in
		/// this class.
		/// </summary>
		private static NumberFormat format = new NumberFormat();

		[SerializeField]
		private string changeFormat;
		[SerializeField]
		private string playersFormat;

		[SerializeField]
		private Sprite bronze;
		[SerializeField]
		private Sprite silver;
		[SerializeField]
		private Sprite gold;
		[SerializeField]
		private Sprite platinum;

		private uint coins;
		private uint trophies;
		private TrackRank worldRank;
		private TrackRank nationalRank;
		/// <summary>
		/// SetTrophy takes one entry per call; Dequeue on an empty queue throws, so SetTrophy
		/// cannot run more times than there are trophies.
		/// </summary>
		private Queue<Trophy> beatenTrophies;

		/// <summary>
		/// Trigger hashes used by NextTrophy to choose the next animation.
		/// </summary>
		private int fade = Animator.StringToHash("Fade");
		private int info = Animator.StringToHash("Info");

		/// <summary>
		/// Invoked by TriggerDone; a null value is skipped.
		/// </summary>
		public Action OnDone;

		protected override void CheckDependencies()
		{
			base.CheckDependencies();

			IsAssigned(animator);
			IsAssigned(trophyName);
			IsAssigned(trophyImage);
			IsAssigned(coinsBalance);
			IsAssigned(coinsAddition);
			IsAssigned(trophiesCount);
			IsAssigned(trophiesAddition);
			IsAssigned(worldPlacement);
			IsAssigned(worldRankImprovement);
			IsAssigned(worldPlayers);
			IsAssigned(nationalPlacement);
			IsAssigned(nationalRankImprovement);
			IsAssigned(nationalPlayers);
			IsAssigned(changeFormat);
			IsAssigned(playersFormat);

			IsAssigned(bronze);
			IsAssigned(silver);
			IsAssigned(gold);
			IsAssigned(platinum);
		}

		public void Activate(
			Race.BeatenTrophies trophies,
			TrackRank worldBefore, TrackRank worldAfter,
			TrackRank nationalBefore, TrackRank nationalAfter,
			ulong worldPlayers, ulong nationalPlayers,
			Sprite nationalFlag,
			uint trophiesBefore, uint trophiesAfter,
			uint coinsBefore, uint coinsAfter)
		{
			//Save for later steps
			coins = coinsAfter;
			// The after values are kept for the later roll steps, while the before values are
			// shown right away.
			this.trophies = trophiesAfter;
			worldRank = worldAfter;
			nationalRank = nationalAfter;
			this.nationalFlag.sprite = nationalFlag;
			this.beatenTrophies = new Queue<Trophy>(trophies.asList());


			//Setup text (before numbers roll)
			coinsBalance.SetImmediateNumber((int)coinsBefore);
			// The change is formatted with changeFormat, e.g. 120 coins before and 150 after
			// formats 30.
			coinsAddition.text = String.Format(format.info, changeFormat, (coinsAfter - coinsBefore));
			trophiesCount.SetImmediateNumber((int)trophiesBefore);
			trophiesAddition.text = String.Format(format.info, changeFormat, (trophiesAfter - trophiesBefore));
			worldPlacement.SetImmediateNumber((int)worldBefore.GetValue());
			// Before minus after, because a better placement is a lower number: rank 40 to 25
			// gives an improvement of 15.
			worldRankImprovement.text = String.Format(format.info, changeFormat, (int)(worldBefore - worldAfter).GetValue());
			this.worldPlayers.text = String.Format(format.info, playersFormat, worldPlayers);
			nationalPlacement.SetImmediateNumber((int)nationalBefore.GetValue());
			nationalRankImprovement.text = String.Format(format.info, changeFormat, (int)(nationalBefore - nationalAfter).GetValue());
			this.nationalPlayers.text = String.Format(format.info, playersFormat, nationalPlayers);

			// Activating last means the object becomes visible only after every text is filled.
			gameObject.SetActive(true);
		}

		protected void SetTrophy()
		{
			// Only the trophy type is used from the dequeued entry.
			TrophyType type = beatenTrophies.Dequeue().type;
			trophyName.text = GetTrophyName(type);
			trophyImage.sprite = GetTrophySprite(type);
		}

		protected void NextTrophy()
		{
			// An empty queue ends the trophy sequence with Info; otherwise Fade moves on to show
			// the next trophy.
			if (beatenTrophies.Count == 0) {
				animator.SetTrigger(info);
			} else {
				animator.SetTrigger(fade);
			}
		}

		protected void RollRewardNumbers()
		{
			// Both counters roll to their stored totals over one second.
			coinsBalance.SetNumber((int)coins, 1);
			trophiesCount.SetNumber((int)trophies, 1);
		}

		protected void RollWorldRank()
		{
			worldPlacement.SetNumber((int)worldRank, 1.0f);
		}

		protected void RollNationalRank()
		{
			nationalPlacement.SetNumber((int)nationalRank, 1.0f);
		}

		protected void TriggerDone()
		{
			if (OnDone != null) {
				OnDone();
			}
		}

		/// <summary>
		/// Builds a two-line uppercase label, e.g. Silver gives "SILVER\nTROPHY"; a type outside
		/// the switch gives only the second line.
		/// </summary>
		protected string GetTrophyName(TrophyType type)
		{
			string name = String.Empty;
			switch (type) {
			case TrophyType.Bronze:
				name = "Bronze";
				break;
			case TrophyType.Silver:
				name = "Silver";
				break;
			case TrophyType.Gold:
				name = "Gold";
				break;
			case TrophyType.Platinum:
				name = "Platinum";
				break;
			default:
				break;
			}
			name += "\nTrophy";
			return name.ToUpper();
		}

		/// <summary>
		/// Types outside the switch return null, leaving trophyImage without a sprite.
		/// </summary>
		protected Sprite GetTrophySprite(TrophyType type)
		{
			switch (type) {
			case TrophyType.Bronze:
				return bronze;
			case TrophyType.Silver:
				return silver;
			case TrophyType.Gold:
				return gold;
			case TrophyType.Platinum:
				return platinum;
			default:
				return null;
			}
		}
	}
}
