/*
 * Data asset for one creep: its display texts and effect, an icon, the prefab drawn on the map and
 * its ids, and a rank plus three fields that share one attribute set.
 */
using UnityEngine;

/// <summary>
/// One creep as the menus and tutorials show it.
/// </summary>
public class CreepMapDataBlock : ScriptableObject
{
    public enum RankType
    {
        Normal,
        Infantry,
        Elite,
    }

    public enum AttributeType
    {
        Radiant,
        Magnetic,
        Photon,
        /// <summary>
        /// None lets Type, Resistance or Weakness hold no attribute.
        /// </summary>
        None,
    }

    public string NameInGame;
    public string TextInfo;
    public string Effect;
    public string EffectName;
    public Texture Icon;
    public GameObject CreepMapRendererPrefab;
    public int PrefabID;
    public int _CreepType;
    public RankType Rank;
    public AttributeType Type;
    public AttributeType Resistance;
    public AttributeType Weakness;
}
