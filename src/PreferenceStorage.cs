/// <summary>
/// Key-value preferences kept per device; getters return the default when the key is absent.
/// </summary>
public interface PreferenceStorage
{
	bool GetBool(string key, bool defaultValue = false);
	void SetBool(string key, bool value);
	int GetInt(string key, int defaultValue = 0);
	void SetInt(string key, int value);
	string GetString(string key, string defaultValue = "");
	void SetString(string key, string value);
	void Save();
}
