/*
 * Static helpers that send Unity Analytics custom events for map start, map end, skill use and
 * tower unlock. Each event is a name plus a dictionary of parameters keyed by string. The integer
 * LogMapBegin overload turns mode codes into labels and forwards them to the string overload,
 * which does the sending.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Analytics;

public class UnityAnalyticController
{
    private const string event_use_skill = "use_skill";
    private const string event_map_begin = "map_begin";
    private const string event_map_end = "map_end";
    private const string event_tower_unlock = "tower_unlock";

    /// <summary>
    /// Copies each child entry into the parent under param_prefix plus its key, overwriting any
    /// same-named parameter. For example, prefix "tower_" and key "A" become "tower_A". The method
    /// returns without changes if either dictionary is null.
    /// </summary>
    private static void AddChildParamDict<T>(
		Dictionary<string, object> parentDict, Dictionary<string, T> childDict,
		string param_prefix)
    {
		if(parentDict == null || childDict == null)
		{
			return;
		}
		foreach(string key in childDict.Keys)
        {
			parentDict[param_prefix+key] = childDict[key];
        }
    }

#region User level system

	public static void LogMapBegin(
        int index, string mapName,
		int typeMode, int hardMode)
    {
		string logMapType;
        // A typeMode of 0 or 1 maps to "Normal" or "Bonus", and anything else is reported as
        // "Unknown".
        switch (typeMode)
        {
			case 0:
				logMapType = "Normal";
				break;
			case 1:
				logMapType = "Bonus";
				break;
			default:
				logMapType = "Unknown";
				break;
        }
        
		string logMapHardType;
        // A hardMode of 0, 1 or 2 maps to "Easy", "Hard" or "Heroic", and any other value becomes
        // "Unknown".
        switch (hardMode)
		{
			case 0:
				logMapHardType = "Easy";
				break;
			case 1:
				logMapHardType = "Hard";
				break;
			case 2:
				logMapHardType = "Heroic";
				break;

			default:
				logMapHardType = "Unknown";
				break;
		}

        LogMapBegin(index, mapName, logMapType, logMapHardType);
    }

    public static void LogMapBegin( int mapIndex, string mapName,
        string typeMode, string hardMode)
    {
        // The index is sent as a string with a prefix, so map 3 is reported as "map_id_3".
        Analytics.CustomEvent(event_map_begin, new Dictionary<string, object>() {
            { "map_index", "map_id_" + mapIndex },
            { "map_name", mapName},
			{ "type_mode", typeMode},
			{ "hard_mode", hardMode},
		});
    }

    public static void LogMapEnd(
        int mapIndex, string mapName,
        string endType,
        int baseHpLost, float endTime,
        int currentGold, int usedGold,
		Dictionary<string, int> towerCount,
        Dictionary<string, int> towerLevelMax)
    {
        // Both dictionaries must be non-null; a map ended with no towers recorded reports level 0.
        int countTowerBuilded = towerCount.Sum(x => x.Value);
        // DefaultIfEmpty is needed because Max throws on an empty sequence. With values 2 and 4,
        // the result is 4.
        int maxLevelTower = towerLevelMax.Select(x => x.Value).DefaultIfEmpty(0).Max();
        // tower_built is the total over every tower name; for example, counts of 2 and 3 report 5.
        // The per-tower dictionaries themselves are not sent.
        var dictData = new Dictionary<string, object>() {
            { "map_index", "map_id_" + mapIndex },
            { "map_name", mapName},
            { "end_type", endType},
            { "end_time", endTime},
            { "base_hp_lost", baseHpLost},
            { "gold_current", currentGold},
            { "gold_used", usedGold},
            { "tower_built", countTowerBuilded},
            { "tower_max_level", maxLevelTower}};
        Analytics.CustomEvent(event_map_end, dictData);
    }

    public static void LogUseSkill(
        string skillName, string mapName, float timeInMap) {
            Analytics.CustomEvent(event_use_skill, new Dictionary<string, object>() {
            { "map_name", mapName},
            { "skill_name", skillName},
            { "map_time", timeInMap}});
    }

    public static void LogTowerUnlock(
        string towerName, int level, string currentMap, float currentGold)
	{
		// The unlock event also records the gold held at that moment, passed as a float.
		Analytics.CustomEvent(event_tower_unlock, new Dictionary<string, object>() {
            { "tower_name", towerName},
            { "level_unlock", level},
            { "current_map", currentMap},
			{ "current_gold", currentGold}});
    }
#endregion
}
