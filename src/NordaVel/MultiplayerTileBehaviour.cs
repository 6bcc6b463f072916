/*
 * Shows a multiplayer tile that unlocks at a trophy count. Start compares the player's trophies
 * with trophyRequirement once and shows either the locked or the unlocked version. OnClick then
 * raises enterMultiplayer or notEnoughTrophies depending on that result.
 */
using System;

using NordaVel.Adverts;
using NordaVel.Engine;

using UnityEngine;
using UnityEngine.UI;

using UnityEngine.Events;

namespace NordaVel {
    public class MultiplayerTileBehaviour : BaseBehaviour {
        [SerializeField]
        private Byte trophyRequirement;

        [SerializeField]
        private Text trophyNumber;

        [SerializeField]
        private GameObject lockedTile;

        [SerializeField]
        private GameObject unlockedTile;

        [SerializeField]
        private PlayerBehaviour player;

        [SerializeField]
        private UnityEvent enterMultiplayer;

        [SerializeField]
        private UnityEvent notEnoughTrophies;

        private Boolean isUnlocked;

        protected override void Awake() {
            base.Awake();
        }

        protected override void CheckDependencies() {
            base.CheckDependencies();
            IsAssigned(trophyNumber);
            IsAssigned(lockedTile);
            IsAssigned(unlockedTile);
            IsAssigned(player);
            IsAssigned(enterMultiplayer);
            IsAssigned(notEnoughTrophies);
        }

        protected void Start () {
            trophyNumber.text = trophyRequirement.ToString();
            // An equal count unlocks the tile: a requirement of 10 with 10 trophies unlocks it,
            // while 9 trophies does not. The result is not recomputed if the trophy count changes
            // later.
            isUnlocked = trophyRequirement <= player.trophies;
            lockedTile.SetActive(!isUnlocked);
            unlockedTile.SetActive(isUnlocked);
        }

        public void OnClick () {
            if (this.isUnlocked) {
                enterMultiplayer.Invoke();
            } else {
                notEnoughTrophies.Invoke();
            }
        }
    }
}
