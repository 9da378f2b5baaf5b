using System.Collections.Generic;
using TDTK;
using UnityEngine;

/// <summary>
/// One tower as the menus show it. PriceList holds the price of each level: a positive price is
/// gold, a negative one gems.
/// </summary>
public class TowerMapData : ScriptableObject
{
    public enum TowerType
    {
        Other,
        Plasma,
        RailGun,
        Stun,
        Tesla,
    }

    public string NameInGame;
    public string TextInfo;
    public string Effect;
    public Texture IconShop;
    public GameObject PrefabShop;
    public GameObject PrefabHologram;
    public UnitTower _UnitTower;
    public TowerType _TowerType;
    public CreepMapDataBlock.AttributeType Type;
    public List<int> PriceList = new List<int>();
    public bool isSpeacial;
}
