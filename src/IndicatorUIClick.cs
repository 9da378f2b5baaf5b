using UnityEngine;

/// <summary>
/// A tower slot on the placement view, with the tower built in it; a click opens the tower list
/// for this slot.
/// </summary>
public class IndicatorUIClick : MonoBehaviour
{
    public TowerUIClick CurrentTowerScript;

    void OnMouseDown()
    {
        MapConfirmControllerNew2 controller = FindObjectOfType<MapConfirmControllerNew2>();
        controller.ClickShowSelectTower(controller.ListIndicatorTower.IndexOf(this));
    }
}
