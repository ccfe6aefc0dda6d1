using UnityEngine;

/// <summary>
/// Every saved value goes through here and is stored as text, so a snapshot's strings restore into
/// ints and bools. Empty or unreadable text reads as the default.
/// </summary>
public static class GameDataBridge
{
    public static string GetString(string key, string defaultValue)
    {
        var value = PlayerPrefs.GetString(key, string.Empty);
        return value == string.Empty ? defaultValue : value;
    }

    public static void SetString(string key, string value)
    {
        PlayerPrefs.SetString(key, value);
    }

    public static int GetInt(string key, int defaultValue)
    {
        int value;
        return int.TryParse(GetString(key, null), out value) ? value : defaultValue;
    }

    public static void SetInt(string key, int value)
    {
        SetString(key, value.ToString());
    }

    public static bool GetBool(string key, bool defaultValue)
    {
        bool value;
        return bool.TryParse(GetString(key, null), out value) ? value : defaultValue;
    }

    public static void SetBool(string key, bool value)
    {
        SetString(key, value.ToString());
    }
}
