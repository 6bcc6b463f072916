/*
 * An analytics sink contract that logs screens, finished races, exceptions, progress, timings,
 * sales and benchmark frame rates.
 */
namespace Tracking
{
	public interface Analytics
	{
		void LogScreen( string name );
		/// <summary>
		/// The race metrics are floats, and the controls scheme is passed as a plain int.
		/// </summary>
		void LogFinishedRace( string trackName, float raceTime, float topSpeed, float reaction, float penaltyTime, int controlsScheme );
		void LogException( string message, bool isFatal );
		void LogGameProgress( string action );
		/// <summary>
		/// The timing arrives as a long, together with a free-form label.
		/// </summary>
		void LogIntroTiming( long time, string label );
		void LogEndRaceTiming( long time, string track, string label );
		void LogSale( string type, string action, uint amount );
		void LogBenchmark( string type, int fps );
		void LogFirstRaceBenchmark( string preset, int fps, bool finished );
	}
}
