using System;
using System.Collections.Generic;

namespace AlienDemons.Data
{
    /// <summary>
    /// The player's progress: resources, purchases, unlocked towers, creeps and maps.
    /// </summary>
    [Serializable]
    public class UserData
    {
        public int GoldCount;
        public int DiamondCount;
        public int SkillCount;
        public int SlotTowerCount;
        public List<TowerData> TowerUnlocked = new List<TowerData>();
        public List<int> TowerCanBuy = new List<int>();
        public List<int> CreepIDUnlocked = new List<int>();
        public List<MapData> MapUnlocked = new List<MapData>();
        public bool isVibrate = true;
        public bool isDoubleGold;
        public bool isBoughtPack1;
        public bool isBoughtPack2;
        public bool isBoughtPack3;
        public bool isUnlockHard;
    }

    /// <summary>
    /// An unlocked tower: its level from 0, and its slot, -1 while it is not placed.
    /// </summary>
    [Serializable]
    public class TowerData
    {
        public int IDPrefab;
        public int UnlockLevel;
        public int SlotNumber = -1;
        public int TimeSelected;
        public bool isBoughtFullLevel;
    }

    [Serializable]
    public class MapData
    {
        public int TimePlayed;
        public int StarPass;
    }
}
