using EVROVIA.TD;
using UnityEngine;

/// <summary>
/// The map select screen: planets with their map nodes, the confirm bar for the chosen map, and
/// the upgrade button with its badge.
/// </summary>
public class MapSelectController : MonoBehaviour
{
    public static MapSelectController instance;

    public GameObject MapSelectPanel;
    /// <summary>
    /// The map nodes of each planet, under one object per planet.
    /// </summary>
    public GameObject[] PlanetMaps;
    /// <summary>
    /// The node of each map, in map order.
    /// </summary>
    public newMapCell[] MapCells;
    public GameObject UpgradeBadge;

    protected void Awake()
    {
        instance = this;
    }

    void Start()
    {
        Show();
    }

    public void Show()
    {
        MapSelectPanel.SetActive(true);
        DataController.Instance().CurrentMenuScene = DataController.MenuScene.mapSelect;
        InitReadyObject();
        TutorialManager.OnViewMapSelect();
    }

    public void PlanetClickButton(int index)
    {
        SoundManager.Instance.PlayNormalClick();
        for (int i = 0; i < PlanetMaps.Length; i++)
        {
            PlanetMaps[i].SetActive(i == index);
        }
    }

    public void MapClickButton(Vector3 position)
    {
        for (int i = 0; i < MapCells.Length; i++)
        {
            if (MapCells[i].transform.position == position)
            {
                SoundManager.Instance.PlayNormalClick();
                newConfirm.instance.Show(i, -1, -1);
                return;
            }
        }
    }

    public void BackGroundClick()
    {
        newConfirm.instance.Hide();
    }

    public void InitReadyObject()
    {
        UpgradeBadge.SetActive(newUpgrade.instance.IsAvailableUpgrade());
    }

    public void UpgradeButtonClick()
    {
        SoundManager.Instance.PlayNormalClick();
        TutorialManager.OnButtonClick();
        newUpgrade.instance.Show();
    }
}
