/*
 * Sends each progress action to analytics only the first time, guarded by a stored per-action
 * flag, and keeps a separate stored flag that marks progress as synced.
 */
using Tracking;

public class GameProgress
{
	private PreferenceStorage prefs;
	private Analytics analytics;

	public GameProgress(PreferenceStorage prefs, Analytics analytics)
	{
		this.prefs = prefs;
		this.analytics = analytics;
	}

	public void Log(string action)
	{
		string key = "progress_" + action;

		if (prefs.GetBool(key, false))
		{
			return;
		}

		analytics.LogGameProgress(action);

		prefs.SetBool(key, true);
		prefs.Save();
	}

	public bool IsSynced()
	{
		return prefs.GetBool("progress_synced", false);
	}

	public void Synced()
	{
		prefs.SetBool("progress_synced", true);
		prefs.Save();
	}
}
