using TMPro;
using UnityEngine;

/// <summary>
/// A tower card on the upgrade screen: locked, its level, and a badge while the next level is
/// affordable. A click opens the tower's levels.
/// </summary>
public class NewUpgradeData : MonoBehaviour
{
    public TowerMapData TowerData;
    public GameObject LockObject;
    public GameObject ReadyBadge;
    public TextMeshProUGUI LevelText;

    private bool isLocked;

    public void SetLock(bool locked)
    {
        isLocked = locked;
        LockObject.SetActive(locked);
    }

    /// <summary>
    /// level is the owned level from 0, or -1 when none is owned.
    /// </summary>
    public void Init(bool canAfford, int level)
    {
        ReadyBadge.SetActive(canAfford);
        LevelText.text = "LV" + (level + 1);
    }

    public void ButtonClick()
    {
        if (isLocked)
            return;

        newUpgrade.instance.GotoScrollDetail(TowerData);
    }
}
