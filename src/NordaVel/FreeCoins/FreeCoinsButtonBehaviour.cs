/*
 * Switches between the claim button and the timer button depending on whether free coins are
 * available. While enabled it checks again on each FreeCoinsState timer change and when the
 * countdown ends, and it forwards each countdown text to the timer button. Start makes the first
 * check, after every OnEnable subscription is in place.
 */
using NordaVel.Engine;
using NordaVel.Fuel;
using UnityEngine;

namespace NordaVel.FreeCoins
{
    public class FreeCoinsButtonBehaviour : BaseBehaviour
    {
        [SerializeField] private ClaimButtonBehaviour claim;
        [SerializeField] private TimerButtonBehaviour timer;
        [SerializeField] private CountdownBehaviour countdown;

        [SerializeField] private Transform container;
        private FreeCoinsState freeCoins;

        protected override void Awake()
        {
            freeCoins = FreeCoinsState.GetInstance();

            // Moves itself under the container while keeping its world position, then zeroes its
            // anchored position so it sits on the container's anchor; this needs a RectTransform.
            transform.SetParent(container, true);
            GetComponent<RectTransform>().anchoredPosition = Vector2.zero;

            base.Awake();
        }

        protected override void CheckDependencies()
        {
            base.CheckDependencies();
            IsAssigned(claim);
            IsAssigned(timer);
            IsAssigned(countdown);
            IsAssigned(freeCoins);
        }

        protected void OnEnable()
        {
            freeCoins.OnTimerChange += ToggleButtons;
            countdown.OnChange += timer.CountdownChange;
            countdown.OnDone += ToggleButtons;
        }

        protected void Start()
        {
            ToggleButtons();
        }

        protected void OnDisable()
        {
            freeCoins.OnTimerChange -= ToggleButtons;
            countdown.OnChange -= timer.CountdownChange;
            countdown.OnDone -= ToggleButtons;
        }

        protected void ToggleButtons()
        {
            bool showClaim = freeCoins.IsAvailable();
            claim.gameObject.SetActive(showClaim);
            timer.gameObject.SetActive(!showClaim);

            if (!showClaim)
            {
                // The countdown is restarted only while the timer shows, so it starts from the
                // remaining time that was just stored.
                countdown.Run();
            }
        }
    }
}
