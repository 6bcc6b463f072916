/*
 * Creates a LogAnalytics the first time analytics is read and returns that same instance on every
 * later read.
 */
using UnityEngine;

namespace Tracking
{
	public class AnalyticsInitializer : MonoBehaviour
	{
		private Analytics instance;

		public Analytics analytics
		{
			get
			{
				if (instance == null) {
					instance = new LogAnalytics();
				}
				return instance;
			}
		}
	}
}
