using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's fixed data: every map in play order and every tower the menus list.
/// </summary>
public class MapsDataBlock : ScriptableObject
{
    public List<MapDataBlock> MapsData = new List<MapDataBlock>();
    public List<TowerMapData> TowersData = new List<TowerMapData>();
}
