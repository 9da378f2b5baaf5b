// Stand-in for the Facebook tracking and local notification services (FbTracking, NotificationManager): each event is written to the log.
using UnityEngine;

public class FbTracking
{
    static readonly FbTracking instance = new FbTracking();
    public static FbTracking Instance() { return instance; }

    public void LogPlayMapEvent(int mapIndex, string mapName, int timePlayed)
    {
        Debug.Log("FbTracking: play map " + mapIndex + " " + mapName + ", played " + timePlayed);
    }

    public void LogUnlockTowerEvent(string towerName, int level, string mapName, int gold)
    {
        Debug.Log("FbTracking: unlock " + towerName + " level " + level + " on " + mapName + ", gold " + gold);
    }
}

public class NotificationManager
{
    static readonly NotificationManager instance = new NotificationManager();
    public static NotificationManager Instance() { return instance; }

    public void ShowNotiWhenUnlockHardMode() { Debug.Log("Notification: hard mode unlocked"); }
}
