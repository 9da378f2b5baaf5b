using System.Collections.Generic;
using AlienDemons.Data;
using UnityEngine;

/// <summary>
/// Holds the fixed data and the player's progress. One instance is kept across scenes; a later
/// copy destroys itself.
/// </summary>
public class DataController : MonoBehaviour
{
    public enum MenuScene
    {
        none,
        mapSelect,
        confirm,
        mapInfo,
        shop,
        upgrade,
    }

    private static DataController instance;

    public MapsDataBlock MapsFixedDataBlock;
    public UserData _UserData;
    public List<string> LoadingTips = new List<string>();

    public List<int> CurrentUnlockTowerID = new List<int>();
    public MenuScene CurrentMenuScene;
    public int CurrentIndexMap;
    public int CurrentHardMode;
    public string CurrentMapName;
    public MapDataBlock CurrentMapDataBlock;

    public List<MapData> _ListMapDataUnlocked { get { return _UserData.MapUnlocked; } }

    public static DataController Instance()
    {
        return instance;
    }

    protected void Awake()
    {
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public static MapDataBlock GetCurrentMapData()
    {
        return instance.MapsFixedDataBlock.MapsData[instance.CurrentIndexMap];
    }

    /// <summary>
    /// Adds an unlock record at level 0, not placed in any slot. A tower is recorded once.
    /// </summary>
    public void UnlockNewTower(int prefabID)
    {
        for (int i = 0; i < _UserData.TowerUnlocked.Count; i++)
        {
            if (_UserData.TowerUnlocked[i].IDPrefab == prefabID)
                return;
        }
        _UserData.TowerUnlocked.Add(new TowerData() { IDPrefab = prefabID, UnlockLevel = 0, SlotNumber = -1 });
    }

    /// <summary>
    /// Makes the tower buyable once and queues it for the new-item popup.
    /// </summary>
    public void NewTowerCanBuy(int prefabID)
    {
        if (_UserData.TowerCanBuy.Contains(prefabID))
            return;
        _UserData.TowerCanBuy.Add(prefabID);
        CurrentUnlockTowerID.Add(prefabID);
    }

    public void UnlockAllData()
    {
        while (_UserData.MapUnlocked.Count < MapsFixedDataBlock.MapsData.Count)
        {
            _UserData.MapUnlocked.Add(new MapData());
        }
        for (int i = 0; i < MapsFixedDataBlock.TowersData.Count; i++)
        {
            int prefabID = MapsFixedDataBlock.TowersData[i]._UnitTower.prefabID;
            if (!_UserData.TowerCanBuy.Contains(prefabID))
                _UserData.TowerCanBuy.Add(prefabID);
            UnlockNewTower(prefabID);
        }
    }

    public string GetTip()
    {
        return LoadingTips[Random.Range(0, LoadingTips.Count)];
    }
}
