using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Popup for towers that have just become buyable; showing them empties the pending list.
/// </summary>
public class UnlockNewItemController : MonoBehaviour
{
    public TransitionalObject transitUnlockItem;
    public Text TowerNamesText;

    public void Show()
    {
        DataController data = DataController.Instance();
        List<string> names = new List<string>();
        foreach (TowerMapData tower in data.MapsFixedDataBlock.TowersData)
        {
            if (data.CurrentUnlockTowerID.Contains(tower._UnitTower.prefabID))
                names.Add(tower.NameInGame);
        }
        TowerNamesText.text = string.Join(", ", names);
        transitUnlockItem.TriggerTransition();
        data.CurrentUnlockTowerID.Clear();
    }
}
