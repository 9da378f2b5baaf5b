using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One map: its texts, the scene that plays it, its starting energy and the creeps it sends.
/// </summary>
public class MapDataBlock : ScriptableObject
{
    public string Name;
    public string NameScene;
    public string InfoText;
    public Texture MapPreview;
    public int GoldStart;
    public List<CreepMapDataBlock> CreepsPrefabTypes = new List<CreepMapDataBlock>();
}
