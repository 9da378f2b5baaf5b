using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A creep on the map info panel; a click on an unlocked one opens its info.
/// </summary>
public class newCreepData : MonoBehaviour
{
    public RawImage CreepIcon;
    public GameObject LockObject;

    private CreepMapDataBlock creepData;
    private bool isLocked;

    public void SetCreepData(CreepMapDataBlock data, bool _isLocked)
    {
        creepData = data;
        isLocked = _isLocked;
        CreepIcon.texture = data.Icon;
        LockObject.SetActive(_isLocked);
    }

    public void OnClick()
    {
        if (isLocked)
            return;

        EVROVIA.TD.SoundManager.Instance.PlayNormalClick();
        newMapInfo.instance.ShowCreepInfo(creepData);
    }
}
