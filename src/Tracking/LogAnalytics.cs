/*
 * Implements Analytics by writing each event as one line to the Unity console. Each line is
 * "Analytics: ", then an event name, then the arguments filled into a format string; nothing is
 * sent anywhere else.
 */
using UnityEngine;

namespace Tracking
{
	public class LogAnalytics : Analytics
	{
		/// <summary>
		/// string.Format fills {0}, {1} and so on from args in order. For example, LogSale("coins",
		/// "buy", 5) prints "Analytics: sale coins buy 5".
		/// </summary>
		private static void Log(string format, params object[] args)
		{
			Debug.Log("Analytics: " + string.Format(format, args));
		}

		public void LogScreen(string name) { Log("screen {0}", name); }
		public void LogFinishedRace(string trackName, float raceTime, float topSpeed, float reaction, float penaltyTime, int controlsScheme)
		{
			Log("finishedRace {0} time={1} topSpeed={2} reaction={3} penalty={4} controls={5}", trackName, raceTime, topSpeed, reaction, penaltyTime, controlsScheme);
		}
		public void LogException(string message, bool isFatal) { Log("exception {0} fatal={1}", message, isFatal); }
		public void LogGameProgress(string action) { Log("progress {0}", action); }
		/// <summary>
		/// The label is printed before the time, which is the reverse of the parameter order.
		/// </summary>
		public void LogIntroTiming(long time, string label) { Log("introTiming {0} {1}", label, time); }
		/// <summary>
		/// The output order is track, label, time, while the parameters start with time.
		/// </summary>
		public void LogEndRaceTiming(long time, string track, string label) { Log("endRaceTiming {0} {1} {2}", track, label, time); }
		public void LogSale(string type, string action, uint amount) { Log("sale {0} {1} {2}", type, action, amount); }
		public void LogBenchmark(string type, int fps) { Log("benchmark {0} {1}", type, fps); }
		public void LogFirstRaceBenchmark(string preset, int fps, bool finished) { Log("firstRaceBenchmark {0} {1} finished={2}", preset, fps, finished); }
	}
}
