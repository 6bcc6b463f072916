/*
 * Shows the post-race results splash for multiplayer. Activate stores the after-race values, puts
 * the before-race numbers and their differences on screen, then enables the object. The protected
 * parameterless steps finish the display: they roll coins, fuel and both ranks to the stored
 * values over one second, set the trophy images for the race placement, fire the animator's Info
 * trigger and raise OnDone. Nothing in this class calls these steps, so their order is set from
 * outside.
 */
using System;
using NordaVel.Adverts;
using NordaVel.Engine;
using UnityEngine;
using UnityEngine.UI;

using UnityEngine.Events;

namespace NordaVel {
    public class MultiplayerSplashScreen : BaseBehaviour {
        [SerializeField]
        private Animator animator;

        [SerializeField]
        private Text placement;

        [SerializeField]
        private Image leftPlacementImage;

        [SerializeField]
        private Image rightPlacementImage;

        [SerializeField]
        private RollingNumber coinsBalance;

        [SerializeField]
        private Text coinsAddition;

        [SerializeField]
        private RollingNumber fuelBalance;

        [SerializeField]
        private Text fuelAddition;

        [SerializeField]
        private RollingNumber worldPlacement;

        [SerializeField]
        private SplashAddition worldRankImprovement;

        [SerializeField]
        private Text worldPlayers;

        [SerializeField]
        private RollingNumber nationalPlacement;

        [SerializeField]
        private SplashAddition nationalRankImprovement;

        [SerializeField]
        private Text nationalPlayers;

        [SerializeField]
        private Image nationalFlag;

        [SerializeField]
        private String changeFormat;

        [SerializeField]
        private String playersFormat;

        [SerializeField]
        private Sprite firstPlacement;

        [SerializeField]
        private Sprite secondPlacement;

        [SerializeField]
        private Sprite thirdPlacement;

        [SerializeField]
        private Sprite otherPlacement;

        /// <summary>
        /// These after-race values are kept from Activate for the rolling steps to use later.
        /// </summary>
        private TrackRank racePlacement;

        private UInt32 coins;

        private UInt32 fuel;

        private TrackRank worldRank;

        private TrackRank nationalRank;

        private Int32 fade = Animator.StringToHash("Fade");

        private Int32 info = Animator.StringToHash("Info");

        public UnityEvent OnDone = new UnityEvent();

        /// <summary>
        /// Shared by every instance for formatting the change strings and the player-count strings.
        /// </summary>
        private static NumberFormat format = new NumberFormat();

        protected override void CheckDependencies() {
            base.CheckDependencies();
            IsAssigned(this.animator);
            IsAssigned(this.placement);
            IsAssigned(this.leftPlacementImage);
            IsAssigned(this.rightPlacementImage);
            IsAssigned(this.coinsBalance);
            IsAssigned(this.coinsAddition);
            IsAssigned(this.fuelBalance);
            IsAssigned(this.fuelAddition);
            IsAssigned(this.worldPlacement);
            IsAssigned(this.worldRankImprovement);
            IsAssigned(this.worldPlayers);
            IsAssigned(this.nationalPlacement);
            IsAssigned(this.nationalRankImprovement);
            IsAssigned(this.nationalPlayers);
            IsAssigned(this.nationalFlag);
            IsAssigned(this.changeFormat);
            IsAssigned(this.playersFormat);
            IsAssigned(this.firstPlacement);
            IsAssigned(this.secondPlacement);
            IsAssigned(this.thirdPlacement);
            IsAssigned(this.otherPlacement);
        }

        /// <summary>
        /// Every label is filled before SetActive(true), so the object appears with the before-race
        /// state already in place.
        /// </summary>
        public void Activate(TrackRank racePlacement, TrackRank worldBefore, TrackRank worldAfter, TrackRank nationalBefore, TrackRank nationalAfter, UInt64 worldPlayers, UInt64 nationalPlayers, Sprite nationalFlag, UInt32 coinsBefore, UInt32 coinsAfter, UInt32 fuelBefore, UInt32 fuelAfter) {
            this.racePlacement = racePlacement;
            this.coins = coinsAfter;
            this.fuel = fuelAfter;
            this.worldRank = worldAfter;
            this.nationalRank = nationalAfter;
            this.nationalFlag.sprite = nationalFlag;
            // SetImmediateNumber shows the before value at once, so the later roll starts from it.
            this.coinsBalance.SetImmediateNumber((Int32)coinsBefore);
            // The Int32 cast turns the wrapped difference back into a signed change, so a decrease
            // shows as a negative number.
            this.coinsAddition.text = String.Format(format.info, this.changeFormat, (Int32)(coinsAfter - coinsBefore));
            this.fuelBalance.SetImmediateNumber((Int32)fuelBefore);
            this.fuelAddition.text = String.Format(format.info, this.changeFormat, (Int32)(fuelAfter - fuelBefore));
            this.worldPlacement.SetImmediateNumber((Int32)worldBefore.GetValue());
            // The improvement is the before rank minus the after rank, cast to Int32, so moving
            // from 120th to 100th gives 20.
            this.worldRankImprovement.SetNumber((Int32)((worldBefore - worldAfter).GetValue()), changeFormat);
            this.worldPlayers.text = String.Format(format.info, this.playersFormat, worldPlayers);
            this.nationalPlacement.SetImmediateNumber((Int32)nationalBefore.GetValue());
            this.nationalRankImprovement.SetNumber((Int32)((nationalBefore - nationalAfter).GetValue()), changeFormat);
            this.nationalPlayers.text = String.Format(format.info, this.playersFormat, nationalPlayers);
            base.gameObject.SetActive(true);
        }

        protected void RollRewardNumbers () {
            // Both balances roll from the before values set in Activate to the stored after values
            // over one second.
            this.coinsBalance.SetNumber((Int32)coins, 1f);
            this.fuelBalance.SetNumber((Int32)fuel, 1f);
        }

        protected void RollWorldRank () {
            // The rank rolls the same way, from the before placement shown in Activate to the
            // after rank stored there.
            this.worldPlacement.SetNumber((Int32)worldRank, 1f);
        }

        protected void RollNationalRank () {
            this.nationalPlacement.SetNumber((Int32)nationalRank, 1f);
        }

        protected void TriggerDone () {
            OnDone.Invoke();
        }

        protected void SetTrophy () {
            // Both trophy images use the same sprite, chosen by the race placement.
            this.placement.text = racePlacement.ToPlacement();
            this.leftPlacementImage.sprite = GetPlacementSprite(racePlacement.GetValue());
            this.rightPlacementImage.sprite = GetPlacementSprite(racePlacement.GetValue());
        }

        protected Sprite GetPlacementSprite (UInt32 placement) {
            // Places 1 to 3 get their own sprites, and every other value, including 0, gets
            // otherPlacement.
            switch (placement) {
                case 1:
                    return this.firstPlacement;
                case 2:
                    return this.secondPlacement;
                case 3:
                    return this.thirdPlacement;
                default:
                    return this.otherPlacement;
            }
        }

        protected void NextTrophy () {
            // Uses the Info hash computed once in the field initializer instead of passing the
            // string each time.
            animator.SetTrigger(info);
        }
    }
}
