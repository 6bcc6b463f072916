/*
 * Default number formatter that returns plain integer text; subclasses override Format for other
 * styles.
 */
using UnityEngine;
using NordaVel.Engine;

namespace NordaVel
{
	public class RollingNumberFormat : BaseBehaviour
	{
		public virtual string Format(int number)
		{
			return number.ToString ();
		}
	}
}
