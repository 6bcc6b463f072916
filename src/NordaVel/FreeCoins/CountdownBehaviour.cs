/*
 * Counts down to the next free-coins claim. Run starts the countdown from FreeCoinsState's
 * remaining time, both on enable and on resume from pause. Update advances it by frame time and
 * raises OnDone on the frame it stops running. FixedUpdate and Run push the formatted text through
 * OnChange.
 */
using NordaVel.Engine;
using System;

namespace NordaVel.FreeCoins
{
    public class CountdownBehaviour : BaseBehaviour
    {
        private FreeCoinsState freeCoins;
        private Countdown countdown;

        public Action<string> OnChange;
        public Action OnDone;

        protected override void Awake()
        {
            freeCoins = FreeCoinsState.GetInstance();
            countdown = new Countdown(0.0f);
            base.Awake();
        }

        protected override void CheckDependencies()
        {
            base.CheckDependencies();
            IsAssigned(freeCoins);
        }

        void OnEnable()
        {
            Run();
        }

        void OnDisable()
        {
            countdown.Stop();
        }

        void Update()
        {
            if (!countdown.IsRunning())
            {
                return;
            }

            // OnDone can only fire here, on the frame the countdown goes from running to stopped,
            // so it fires once per run.
            countdown.Apply(UnityEngine.Time.deltaTime);

            if (!countdown.IsRunning() && null != OnDone)
            {
                OnDone();
            }
        }

        void FixedUpdate()
        {
            // The text updates at the fixed-step rate, not every rendered frame.
            if (countdown.IsRunning() && null != OnChange)
            {
                OnChange(countdown.ToString());
            }
        }

        public uint GetTotalSeconds()
        {
            return countdown.GetTotalSeconds();
        }

        public void Run()
        {
            // Returns quietly if Awake has not yet created the countdown.
            if (null == countdown)
            {
                return;
            }

            countdown.Start(freeCoins.GetRemainingTime());

            if (countdown.IsRunning() && null != OnChange)
            {
                OnChange(countdown.ToString());
            }
        }

        /// <summary>
        /// On resume, restarts from FreeCoinsState's stored time instead of relying on frame-time
        /// accumulation across the pause.
        /// </summary>
        void OnApplicationPause(bool isPaused)
        {
            if (isPaused) return;

            Run();
        }
    }
}
