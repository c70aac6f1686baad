using UnityEngine;

/// <summary>
/// The game's preferences, kept in PlayerPrefs under the same keys and plain values.
/// </summary>
public static class GarvovoPrefs {
    public static int GetInt(string key, int defaultValue = 0) {
        return PlayerPrefs.GetInt(key, defaultValue);
    }

    public static string GetString(string key, string defaultValue = "") {
        return PlayerPrefs.GetString(key, defaultValue);
    }

    public static void SetInt(string key, int value) {
        PlayerPrefs.SetInt(key, value);
    }

    public static void SetString(string key, string value) {
        PlayerPrefs.SetString(key, value);
    }
}
