// Stand-ins for the services with no server or device here: the leaderboard, device notifications, the GIF recorder and the native dialog.
using System;
using System.Collections.Generic;
using UnityEngine;

// Game services leaderboard: keeps the best score a board.
public static class CM_APIController
{
    static readonly Dictionary<string, long> leaderboards = new Dictionary<string, long>();

    public static void GameServiceUploadScore(string leaderboardId, long score)
    {
        long best;
        if (!leaderboards.TryGetValue(leaderboardId, out best) || score > best)
            leaderboards[leaderboardId] = score;
        Debug.Log("leaderboard " + leaderboardId + ": uploaded " + score + ", best " + leaderboards[leaderboardId]);
    }
}

// Device notifications: kept and printed.
public static class NotificationManager
{
    public static readonly List<string> scheduled = new List<string>();

    public static void RegistLocalNotification(string title, string content, TimeSpan delay)
    {
        var notification = title + ": " + content + " at " + (DateTime.Now + delay).ToString("yyyy-MM-dd HH:mm");
        scheduled.Add(notification);
        Debug.Log("notification: " + notification);
    }
}

// GIF recorder: releases the frames it holds.
public static class RecorderManager
{
    public static void CleanGIFManager()
    {
        Debug.Log("gif: frames released");
    }
}

// The device's native dialog.
public static class NativeDialog
{
    public static void Show(string title, string message)
    {
        Debug.Log("dialog: " + title + " - " + message);
    }
}
