using System.Collections.Generic;
using UnityEngine.Analytics;

/// <summary>
/// Named data sets that are filled, then sent as one analytics event.
/// </summary>
public static class AnalyticsManager
{
    private static readonly Dictionary<string, Dictionary<string, object>> dataSets = new Dictionary<string, Dictionary<string, object>>();

    public static void StartNewDataSet(string name)
    {
        dataSets[name] = new Dictionary<string, object>();
    }

    public static void AddStringData(string name, string key, string value)
    {
        dataSets[name][key] = value;
    }

    public static void Send(string name)
    {
        Analytics.CustomEvent(name, dataSets[name]);
        dataSets.Remove(name);
    }
}
