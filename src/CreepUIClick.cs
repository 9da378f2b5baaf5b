using UnityEngine;

/// <summary>
/// A creep shown on the placement view; a click opens its info.
/// </summary>
public class CreepUIClick : MonoBehaviour
{
    public CreepMapDataBlock creepdata;

    void OnMouseDown()
    {
        FindObjectOfType<MapConfirmControllerNew2>().ClickShowMonsterInfo(creepdata);
    }
}
