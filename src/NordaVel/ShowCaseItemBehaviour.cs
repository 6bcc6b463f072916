/*
 * Keeps an earned count and a pending count as integer parameters on an Animator, so animation
 * states can react to them, and mirrors the earned count on a rolling number. SetEarned shows a
 * value at once, SetPending stages an addition, and ApplyPending folds the staged amount into the
 * earned count and rolls the display to the new total.
 */
using UnityEngine;
using NordaVel.Engine;

namespace NordaVel
{
	public class ShowCaseItemBehaviour : BaseBehaviour
	{
		[SerializeField]
		private RollingNumber timesEarned;
		[SerializeField]
		private Animator animator;

		private static int EarnedId = Animator.StringToHash("Earned");
		private static int PendingId = Animator.StringToHash("Pending");

		/// <summary>
		/// The Animator parameter is the only storage for the count, and reads narrow it to byte.
		/// </summary>
		private byte earned
		{
			get { return (byte)animator.GetInteger(EarnedId); }
			set { animator.SetInteger(EarnedId, value); }
		}

		private byte pending
		{
			get { return (byte)animator.GetInteger(PendingId); }
			set { animator.SetInteger(PendingId, value); }
		}

		private bool isEarned
		{
			get { return 0 < earned; }
		}

		private bool isMultipleEarned
		{
			get { return 1 < earned; }
		}

		protected override void CheckDependencies()
		{
			base.CheckDependencies();

			IsAssigned(timesEarned);
			IsAssigned(animator);
		}

		public void SetEarned(byte earned)
		{
			this.earned = earned;
			timesEarned.SetImmediateNumber(earned);
		}

		public void SetPending(byte pending)
		{
			this.pending = pending;
		}

		public void ApplyPending()
		{
			// The roll lasts 0.5 s only when more than one was already earned before the addition;
			// otherwise the display jumps. Example: earned 2 plus pending 1 rolls to 3 over 0.5 s.
			float time = isMultipleEarned ? 0.5f : 0.0f;
			earned += pending;
			// Clearing pending means a second ApplyPending call adds nothing.
			pending = 0;
			timesEarned.SetNumber(earned, time);
		}
	}
}
