/*
 * A countdown in float seconds that callers tick through Apply. It stops itself at zero, and Start
 * resets it to a new time. GetTotalSeconds and ToString both floor the remainder to whole seconds.
 */
using System;

namespace NordaVel
{
    public class Countdown
    {
        private float seconds;
        private bool running;

        public Countdown(float seconds)
        {
            Start(seconds);
        }

        public void Start(float seconds)
        {
            // Negative input clamps to 0, and zero leaves it stopped, so Start(0) or Start(-5)
            // gives a countdown that is not running.
            this.seconds = Math.Max(seconds, 0f);
            running = this.seconds > 0f;
        }

        public void Stop()
        {
            running = false;
        }

        public bool IsRunning()
        {
            return running;
        }

        public void Apply(float deltaSeconds)
        {
            if (!running)
            {
                return;
            }
            seconds -= deltaSeconds;
            // Clamps an overshoot to zero, so GetTotalSeconds never sees a negative value; 0.3
            // minus a 0.5 step gives 0 and stops.
            if (seconds <= 0f)
            {
                seconds = 0f;
                running = false;
            }
        }

        public uint GetTotalSeconds()
        {
            // Floors the remainder, so 59.9 seconds reports 59.
            return (uint)Math.Floor(seconds);
        }

        public override string ToString()
        {
            uint total = GetTotalSeconds();
            // Example: 3725 gives 1:02:05. 125 gives 2:05, because hours are shown only when
            // nonzero.
            uint hours = total / 3600, minutes = total / 60 % 60, secs = total % 60;
            return hours > 0
                ? string.Format("{0}:{1:00}:{2:00}", hours, minutes, secs)
                : string.Format("{0}:{1:00}", minutes, secs);
        }
    }
}
