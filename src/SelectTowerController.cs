/*
 * Builds one button per unlocked tower each time Show runs, naming it from the matching
 * TowerMapData; a chosen tower goes to MapConfirmControllerNew2 for the current tile, and then the
 * list hides.
 */
using AlienDemons.Data;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The list of unlocked towers for the chosen slot of the placement view.
/// </summary>
public class SelectTowerController : MonoBehaviour
{
    public MapConfirmControllerNew2 mapConfirmController;
    public Button TowerButtonPrefab;
    public Transform ListTowers;

    public void Show()
    {
        // Old buttons are removed so each Show starts from an empty list; Destroy takes effect at
        // the end of the frame, so they stay under ListTowers until then.
        foreach (Transform child in ListTowers)
        {
            Destroy(child.gameObject);
        }

        DataController data = DataController.Instance();
        foreach (TowerData tower in data._UserData.TowerUnlocked)
        {
            int prefabID = tower.IDPrefab;
            // Find gives null when no tower in the fixed data has this prefab id.
            TowerMapData towerData = data.MapsFixedDataBlock.TowersData.Find(t => t._UnitTower.prefabID == prefabID);
            Button button = Instantiate(TowerButtonPrefab);
            button.transform.SetParent(ListTowers, false);
            button.name = towerData.NameInGame;
            button.GetComponentInChildren<Text>().text = towerData.NameInGame;
            // Each listener keeps its own prefabID, so a button always reports the tower it was
            // built for.
            button.onClick.AddListener(() => ChooseTower(prefabID));
        }
    }

    void ChooseTower(int prefabID)
    {
        mapConfirmController.ChooseTowerInThisTile(prefabID);
        mapConfirmController.ClickHideSelectTower();
    }
}
