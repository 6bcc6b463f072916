using System;
using UnityEngine;
using UnityEngine.UI;
using NordaVel.Engine;

namespace NordaVel
{
    /// <summary>
    ///     Single number with animation
    /// </summary>
    [RequireComponent(typeof(Text))]
    public class RollingNumber: BaseBehaviour
    {
        [SerializeField]
        private Text text;
        [SerializeField]
        private RollingNumberFormat format;

        /// <summary>
        /// "number" is the target value and "rollingNumber" is the value currently shown during
        /// animation.
        /// </summary>
        private int number;
        private int rollingNumber;
        private bool animate;

        /// <summary>
        /// Seconds per unit step. It is negative when counting down, so its sign gives the
        /// direction.
        /// </summary>
        private float tick;
        private int sign;

        private float passedTime;
        private int change;

        /// <summary>
        ///     Check if cached values are valid
        /// </summary>
        protected override void CheckDependencies()
        {
            base.CheckDependencies();
            this.IsAssigned(this.text);
            this.IsAssigned(this.format);
        }

        /// <summary>
        ///     Run animation
        /// </summary>
        protected void Update()
        {
            if (!this.animate)
                return;
            this.passedTime += Time.deltaTime;
            // The absolute value is used so a negative tick still compares against positive
            // elapsed time.
            if (Mathf.Abs(this.tick) <= this.passedTime)
            {
                // Several steps can be taken in one frame when ticks are shorter than a frame. For
                // example, a tick of 0.005 s with 0.02 s elapsed moves by 4, or by -4 when
                // counting down.
                this.rollingNumber += Mathf.FloorToInt(this.passedTime / this.tick);
                // Clamps overshoot to the target in either direction.
                if (0 < this.tick && this.number < this.rollingNumber)
                    this.rollingNumber = this.number;
                else
                if (this.tick < 0 && this.rollingNumber < this.number)
                    this.rollingNumber = this.number;
                this.text.text = this.FormatNumber(this.rollingNumber);
                this.passedTime = 0;
            }
            if (this.rollingNumber == this.number)
                this.animate = false;
        }

        /// <summary>
        ///     Convert number value to text with format
        /// </summary>
        /// <param name="number"></param>
        /// <returns></returns>
        protected string FormatNumber(int number)
        {
            return this.format.Format(number);
        }

        /// <summary>
        ///     Set number without animation
        /// </summary>
        /// <param name="number"></param>
        public void SetImmediateNumber(int number)
        {
            this.number = number;
            this.text.text = this.FormatNumber(number);
            this.animate = false;
        }

        /// <summary>
        ///     Set number using animation that takes time
        /// </summary>
        /// <param name="number"></param>
        /// <param name="seconds"></param>
        public void SetNumber(int number, float seconds = 0)
        {
            // The animation starts from the last target, not from the value on screen, if an
            // earlier animation was interrupted.
            this.rollingNumber = this.number;
            this.number = number;
            this.Animate(seconds);
        }

        /// <summary>
        ///     Set value without animation but prepare for animation to other value
        /// </summary>
        /// <param name="from"></param>
        /// <param name="to"></param>
        public void PrepareAnimation(int from, int to)
        {
            this.rollingNumber = from;
            this.number = to;
            this.text.text = this.FormatNumber(from);
            this.animate = false;
        }

        /// <summary>
        ///     Animate number change for elased time
        /// </summary>
        /// <param name="seconds"></param>
        public void Animate(float seconds = 0)
        {
            // For example, 2 s from 0 to 100 gives a tick of 0.02 s per unit. An equal start and
            // target divides by zero and gives infinity, which disables animation.
            this.tick = seconds / (this.number - this.rollingNumber);
            // Zero seconds or an infinite tick sets the target text immediately.
            this.animate = seconds != 0 && !Single.IsInfinity(this.tick);
            if (!this.animate)
                this.text.text = this.FormatNumber(this.number);
        }
    }
}
