/*
 * Shows the number as a placement through TrackRank.ToPlacement.
 */
using UnityEngine;

namespace NordaVel
{
	public class RollingTrackRank : RollingNumberFormat
	{
		public override string Format(int number)
		{
			return new TrackRank ((uint)number).ToPlacement();
		}
	}
}
