using UnityEngine;

namespace NordaVel
{
	/// <summary>
	/// Shows the number as a placement through TrackRank; it is cast to uint first.
	/// </summary>
	public class RollingTrackRank : RollingNumberFormat
	{
		public override string Format(int number)
		{
			TrackRank trackRank = new TrackRank ((uint)number);
			return trackRank.ToPlacement();
		}
	}
}
