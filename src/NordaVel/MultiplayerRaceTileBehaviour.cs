/*
 * Shows a multiplayer tile's fuel cost as text at Start and raises the enterMultiplayer event on
 * click. The cost is only displayed here; it is neither checked nor spent.
 */
using System;

using NordaVel.Adverts;
using NordaVel.Engine;

using UnityEngine;
using UnityEngine.UI;

using UnityEngine.Events;

namespace NordaVel {
    public class MultiplayerRaceTileBehaviour : BaseBehaviour {
        [SerializeField]
        private Byte fuelCost;

        [SerializeField]
        private Text fuelNumber;

        [SerializeField]
        private UnityEvent enterMultiplayer;

        protected override void CheckDependencies() {
            base.CheckDependencies();
            IsAssigned(fuelNumber);
            IsAssigned(enterMultiplayer);
        }

        protected void Start () {
            fuelNumber.text = fuelCost.ToString();
        }

        public void OnClick () {
            enterMultiplayer.Invoke();
        }
    }
}
