/*
 * Save file section identifiers carry fixed numeric codes, and Terminator is code zero.
 */
namespace NordaVel.Saves
{
	public enum SaveFileSectionId
	{
		Terminator			= 0,
		GameOptions			= 1,
		GameplayOptions		= 2,
		Profile				= 3,
		TrackStatistics		= 4
	}
}
