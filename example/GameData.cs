using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;
using AlienDemons.Data;
using UnityEngine;

/// <summary>
/// Loads src/Data/GameData.json into the data blocks; textures and models are blank placeholders.
/// </summary>
public static class GameData
{
    static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true, Converters = { new JsonStringEnumConverter() } };
    static JsonNode root;

    public static MapsDataBlock Maps;
    public static List<CreepMapDataBlock> Creeps;
    public static List<string> Tips;

    public static void Load()
    {
        root = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", "GameData.json")));
        Tips = root["tips"].Deserialize<List<string>>(options);

        Creeps = root["creeps"].Deserialize<List<CreepMapDataBlock>>(options);
        foreach (CreepMapDataBlock creep in Creeps)
        {
            creep.name = creep.NameInGame;
            creep.Icon = Texture(creep.NameInGame + " Icon");
            creep.CreepMapRendererPrefab = Prefab(creep.NameInGame + " Model");
        }

        Maps = new MapsDataBlock { name = "Maps" };
        Maps.TowersData = root["towers"].Deserialize<List<TowerMapData>>(options);
        TDTK.TDTK.towerDB.Clear();
        foreach (TowerMapData tower in Maps.TowersData)
        {
            tower.name = tower.NameInGame;
            tower.IconShop = Texture(tower.NameInGame + " Icon");
            tower.PrefabShop = Prefab(tower.NameInGame + " Model");
            tower.PrefabShop.AddComponent<Animator>();
            tower.PrefabShop.AddComponent<TowerUIClick>();
            tower.PrefabShop.AddComponent<TowerIdle>();
            tower.PrefabHologram = Prefab(tower.NameInGame + " Hologram");
            tower.PrefabHologram.AddComponent<HoloController>();
            TDTK.TDTK.towerDB.Add(tower._UnitTower);
        }

        foreach (JsonNode node in root["maps"].AsArray())
        {
            MapDataBlock map = node.Deserialize<MapDataBlock>(options);
            map.name = map.Name;
            map.MapPreview = Texture(map.Name + " Preview");
            map.CreepsPrefabTypes = node["Creeps"].Deserialize<List<int>>().Select(id => Creeps.First(c => c.PrefabID == id)).ToList();
            Maps.MapsData.Add(map);
        }
    }

    /// <summary>A new player's progress, fresh each time.</summary>
    public static UserData NewPlayer()
    {
        return root["newPlayer"].Deserialize<UserData>(options);
    }

    public static Texture2D Texture(string name)
    {
        return new Texture2D(64, 64) { name = name };
    }

    public static GameObject Prefab(string name)
    {
        return Engine.AsPrefab(new GameObject(name));
    }

    /// <summary>A data block by its name, for typed commands that pass one.</summary>
    public static UnityEngine.Object Find(string name)
    {
        return Creeps.Cast<UnityEngine.Object>().Concat(Maps.MapsData).Concat(Maps.TowersData).FirstOrDefault(o => o.name == name);
    }
}
