/*
 * A thin pass-through to Unity's PlayerPrefs: each method forwards its arguments unchanged and
 * returns what PlayerPrefs gives.
 */
using UnityEngine;

// the game's saved settings, kept in PlayerPrefs
public static class MyPlayerPrefs
{
    /// <summary>
    /// A key that was never set gives 0, so RescuedPeopleController counts a name with no pref as
    /// not saved.
    /// </summary>
    public static int GetInt(string key) { return PlayerPrefs.GetInt(key); }
    public static int GetInt(string key, int defaultValue) { return PlayerPrefs.GetInt(key, defaultValue); }
    public static void SetInt(string key, int value) { PlayerPrefs.SetInt(key, value); }
    public static float GetFloat(string key, float defaultValue) { return PlayerPrefs.GetFloat(key, defaultValue); }
    public static void SetFloat(string key, float value) { PlayerPrefs.SetFloat(key, value); }
    public static bool HasKey(string key) { return PlayerPrefs.HasKey(key); }
    public static void DeleteAll() { PlayerPrefs.DeleteAll(); }
    public static void Save() { PlayerPrefs.Save(); }
}
