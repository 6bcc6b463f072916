/*
 * Shows a signed change as formatted text on a background coloured by its sign, and hides itself
 * when the change is zero.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using NordaVel.Engine;

namespace NordaVel
{
	public class SplashAddition : BaseBehaviour
	{
		private static NumberFormat format = new NumberFormat();

		[SerializeField]
		private Text number;
		[SerializeField]
		private Image background;
		[SerializeField]
		private Color positive;
		[SerializeField]
		private Color negative;

		public void SetNumber(int number, string format)
		{
			// The parameter named format hides the static field, so the class name is needed to
			// reach the shared provider.
			this.number.text = String.Format(SplashAddition.format.info, format, number);
			// Negative values, e.g. -3, take the negative colour; zero and positive values take
			// the positive colour.
			background.color = (number < 0) ? negative : positive;
			// Text and colour are still set for zero before the object is hidden.
			gameObject.SetActive(!(number == 0)); //! Hide for 0.
		}
	}
}
