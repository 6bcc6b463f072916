/*
 * Shows the current free-coins amount in a Text, formatted through TrackPrice and the serialized
 * format string. It stays current by listening to FreeCoinsState.OnAmountChange while enabled.
 */
using NordaVel.Engine;
using UnityEngine;
using UnityEngine.UI;

namespace NordaVel.FreeCoins
{
    [RequireComponent(typeof(Text))]
    public class FreeCoinsAmountBehaviour : BaseBehaviour
    {
        [SerializeField] private Text amount;

        [SerializeField] private string format;

        private FreeCoinsState freeCoins;

        protected override void Awake()
        {
            freeCoins = FreeCoinsState.GetInstance();
            base.Awake();
        }

        protected override void CheckDependencies()
        {
            base.CheckDependencies();
            IsAssigned(amount);
        }

        protected void OnEnable()
        {
            // Writes the text before subscribing, so the label is right even if no change event
            // ever comes.
            SetAmount(freeCoins.GetAmount());
            freeCoins.OnAmountChange += SetAmount;
        }

        protected void OnDisable()
        {
            freeCoins.OnAmountChange -= SetAmount;
        }

        protected void SetAmount(ushort amount)
        {
            // format is expected to hold a {0} placeholder, which receives the price text.
            this.amount.text = string.Format(format, new TrackPrice(amount).ToString());
        }
    }
}
