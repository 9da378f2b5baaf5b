// Stand-in for the tower-defence kit (namespace TDTK): game control, the kit's events, tower data and the build, resource and menu parts the tutorial calls.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TDTK
{
    public enum _TowerType { Standard, SlowTower, Support, GatlingTower, ChannelingTower }

    [Serializable]
    public class Channeling
    {
        public float maxDmg, timePerCharge;
    }

    [Serializable]
    public class UnitStat
    {
        public List<int> cost = new List<int>();
        public int costShop;
        public float damageMax, aoeRadius, range, stunDuration, slow, buffDamage, cooldown;
        public Channeling channeling;
    }

    /// <summary>A tower's stats per level; a level past either end reads the nearest one.</summary>
    [Serializable]
    public class UnitTower
    {
        public int prefabID;
        public _TowerType type;
        public List<UnitStat> stats = new List<UnitStat>();

        UnitStat Stat(int level) { return stats[Math.Max(0, Math.Min(level, stats.Count - 1))]; }

        public float GetDamageMaxWithLevel(int level) { return Stat(level).damageMax; }
        public float GetAOERadius(int level) { return Stat(level).aoeRadius; }
        public float GetRange(int level = 0) { return Stat(level).range; }
        public float GetStunTime(int level) { return Stat(level).stunDuration; }
        public float GetSlowEffect(int level) { return Stat(level).slow; }
        public float GetBuffDamge(int level) { return Stat(level).buffDamage; }
        public int GetCostShop(int level) { return Stat(level).costShop; }
        public float GetCooldown(int level) { return Stat(level).cooldown; }
        public Channeling GetChanneling(int level) { return Stat(level).channeling; }
    }

    public class TDTK
    {
        public static event Action<int> onNewWaveE;
        public static event Action<bool> onGameOverE;
        public static event Action<UnitTower> onTowerConstructedE;

        /// <summary>The kit's tower database; the host fills it from the game data.</summary>
        public static readonly List<UnitTower> towerDB = new List<UnitTower>();

        public static UnitTower GetDBTower(int prefabID) { return towerDB.FirstOrDefault(t => t.prefabID == prefabID); }

        /// <summary>Host-side: the kit's spawner starts a wave.</summary>
        public static void NewWave(int waveID)
        {
            Debug.Log("Wave " + waveID);
            if (onNewWaveE != null) onNewWaveE(waveID);
        }

        /// <summary>Host-side: the player has built this tower.</summary>
        public static void TowerBuilt(int prefabID)
        {
            Debug.Log("Tower built: " + prefabID);
            if (onTowerConstructedE != null) onTowerConstructedE(GetDBTower(prefabID));
        }

        internal static void GameOver(bool playerWon) { if (onGameOverE != null) onGameOverE(playerWon); }
    }

    public static class GameControl
    {
        public static void PauseGame() { Time.timeScale = 0f; }
        public static void ResumeGame() { Time.timeScale = 1f; }
        public static void GameOver(bool playerWon)
        {
            Debug.Log("Game over, " + (playerWon ? "won" : "lost"));
            TDTK.GameOver(playerWon);
        }
    }

    public class BuildManager : MonoBehaviour
    {
        static BuildManager instance;
        public List<int> availableTowerIDList = new List<int>();
        void Awake() { instance = this; }
        public static BuildManager GetInstance() { return instance; }
    }

    [Serializable]
    public class UIButton
    {
        public GameObject rootObj;
    }

    public class UIBuildButton : MonoBehaviour
    {
        static UIBuildButton instance;
        public List<UIButton> buttonList = new List<UIButton>();
        void Awake() { instance = this; }
        public static UIBuildButton GetInstance() { return instance; }
    }

    public static class ResourceManager
    {
        public static readonly List<int> gained = new List<int>();

        public static void GainResource(List<int> resources)
        {
            gained.AddRange(resources);
            Debug.Log("Resources gained: " + string.Join(", ", resources));
        }
    }

    public class UIPauseMenu : MonoBehaviour
    {
        public static UIPauseMenu instance;
        void Awake() { instance = this; }
        public static void Show() { instance.gameObject.SetActive(true); }
    }

    public class UIGameOver
    {
        public static bool isWaitShowWindowReward;
    }
}
