/*
 * Stores preferences in Unity PlayerPrefs, keeping booleans as the ints 1 and 0.
 */
using UnityEngine;

public class PlayerPreferences : PreferenceStorage
{

    /// <summary>
    /// Left at the int default, so false is stored as 0.
    /// </summary>
    protected readonly int FALSE_VALUE;
    protected readonly int TRUE_VALUE = 1;

    public bool GetBool(string key, bool defaultValue = false)
    {
        // Only a stored 1 reads as true, so a stored 2 under the same key reads as false. A
        // missing key falls back to defaultValue.
        return PlayerPrefs.GetInt(key, (defaultValue ? TRUE_VALUE : FALSE_VALUE)) == TRUE_VALUE;
    }

    public void SetBool(string key, bool value)
    {
        PlayerPrefs.SetInt(key, (value ? TRUE_VALUE : FALSE_VALUE));
    }

    public int GetInt(string key, int defaultValue = 0)
    {
        return PlayerPrefs.GetInt(key, defaultValue);
    }

    public void SetInt(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
    }

    public string GetString(string key, string defaultValue = "")
    {
        return PlayerPrefs.GetString(key, defaultValue);
    }

    public void SetString(string key, string value)
    {
        PlayerPrefs.SetString(key, value);
    }

    /// <summary>
    /// Forces PlayerPrefs to write pending changes to disk now instead of waiting for the
    /// application to quit.
    /// </summary>
    public void Save()
    {
        PlayerPrefs.Save();
    }

}
