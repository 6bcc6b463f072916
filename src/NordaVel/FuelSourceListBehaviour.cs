/*
 * Holds one inspector-set value per fuel source: new player, rewarded video, timer, multiplayer
 * startup and multiplayer win. Each value is exposed only through a getter, so other code can read
 * but not change it.
 */
using UnityEngine;

using NordaVel.Engine;

namespace NordaVel {

    public class FuelSourceListBehaviour : BaseBehaviour {

        [SerializeField] private uint newPlayer;
        [SerializeField] private uint rewardedVideo;
        [SerializeField] private uint timer;
        [SerializeField] private uint multiplayerStartup;
        [SerializeField] private uint multiplayerWin;

        public uint getNewPlayer() {
            return newPlayer;
        }

        public uint getRewardedVideo() {
            return rewardedVideo;
        }

        public uint getTimer() {
            return timer;
        }

        public uint getMultiplayerStartup() {
            return multiplayerStartup;
        }

        public uint getMultiplayerWin() {
            return multiplayerWin;
        }
    }
}
