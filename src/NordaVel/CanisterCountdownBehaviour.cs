/*
 * Runs a countdown of the remaining canister time from the fuel state. It restarts whenever the
 * component is enabled or the app resumes. Update ticks it by frame time and raises OnDone once
 * when it reaches zero. FixedUpdate pushes the formatted remainder through OnChange while it runs,
 * and OnDisable stops it.
 */
using NordaVel.Engine;
using System;

namespace NordaVel
{
    public class CanisterCountdownBehaviour : BaseBehaviour
    {
        private FuelState fuel;
        private Countdown countdown;

        public Action<string> OnChange;
        public Action OnDone;

        protected override void Awake()
        {
            fuel = FuelState.GetInstance();
            // A zero-second countdown starts out not running, so Update and FixedUpdate do nothing
            // until Start loads a real time.
            countdown = new Countdown(0.0f);
            base.Awake();
        }

        protected override void CheckDependencies()
        {
            base.CheckDependencies();
            IsAssigned(fuel);
        }

        void OnEnable()
        {
            Start();
        }

        void OnDisable()
        {
            countdown.Stop();
        }

        void Update()
        {
            // Once stopped, by reaching zero or by OnDisable, Update returns here, so OnDone
            // cannot fire twice for one run.
            if (!countdown.IsRunning())
            {
                return;
            }

            countdown.Apply(UnityEngine.Time.deltaTime);

            // This only holds on the frame where Apply took the remainder to zero, so OnDone fires
            // exactly then.
            if (!countdown.IsRunning() && null != OnDone)
            {
                OnDone();
            }
        }

        void FixedUpdate()
        {
            // Runs at the fixed physics rate, so listeners get text at that rate rather than once
            // per rendered frame.
            if (countdown.IsRunning() && null != OnChange)
            {
                OnChange(countdown.ToString());
            }
        }

        public uint GetTotalSeconds()
        {
            return countdown.GetTotalSeconds();
        }

        public void Start()
        {
            // Guards calls that arrive before Awake has created the countdown.
            if (null == countdown)
            {
                return;
            }

            // Reloads the remaining time from the fuel state each time; the local countdown's
            // progress is discarded.
            countdown.Start(fuel.GetRemainingCanisterTime());

            if (countdown.IsRunning() && null != OnChange)
            {
                OnChange(countdown.ToString());
            }
        }

        void OnApplicationPause(bool isPaused)
        {
            // Only resuming restarts; pausing leaves the countdown as it is.
            if (isPaused) return;

            Start();
        }
    }
}
