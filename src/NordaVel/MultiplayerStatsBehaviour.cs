/*
 * Fills six text fields with the player's multiplayer statistics: points, best points, races,
 * wins, and the current and best win streaks.
 */
using NordaVel.Engine;

using UnityEngine;
using UnityEngine.UI;

namespace NordaVel {
    public class MultiplayerStatsBehaviour : BaseBehaviour {
        [SerializeField]
        private PlayerBehaviour player;

        [SerializeField]
        private Text points;

        [SerializeField]
        private Text maxPoints;

        [SerializeField]
        private Text races;

        [SerializeField]
        private Text wins;

        [SerializeField]
        private Text winStreak;

        [SerializeField]
        private Text maxWinStreak;

        protected override void CheckDependencies() {
            base.CheckDependencies();
            IsAssigned(player);
            IsAssigned(points);
            IsAssigned(maxPoints);
            IsAssigned(races);
            IsAssigned(wins);
            IsAssigned(winStreak);
            IsAssigned(maxWinStreak);
        }

        /// <summary>
        /// This runs once at Start, so the labels keep the values read then and don't follow later
        /// changes to the player.
        /// </summary>
        protected void Start () {
            this.points.text = player.points.ToString();
            this.maxPoints.text = player.maxPoints.ToString();
            this.races.text = player.races.ToString();
            this.wins.text = player.wins.ToString();
            this.winStreak.text = player.winStreak.ToString();
            this.maxWinStreak.text = player.maxWinStreak.ToString();
        }
    }
}
