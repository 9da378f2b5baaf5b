/*
 * Each handler adds itself to EventManager.viewHandlers on Awake and leaves it on destroy, so
 * GetViewHandler(index) reaches live handlers by list position; every public method records and
 * logs a view through SetView.
 */
using UnityEngine;

/// <summary>
/// Keeps the menu's current view as a name and, for views about one item, its index.
/// </summary>
public class EventViewHandler : MonoBehaviour
{
    public string CurrentView;
    /// <summary>
    /// -1 means the view is not about one item, and SetView then logs only the name.
    /// </summary>
    public int CurrentIndex = -1;

    protected void Awake()
    {
        EventManager.viewHandlers.Add(this);
    }

    void OnDestroy()
    {
        // Removing shifts later handlers down one place, so an index used with GetViewHandler
        // holds only until a handler is destroyed.
        EventManager.viewHandlers.Remove(this);
    }

    void SetView(string view, int index)
    {
        CurrentView = view;
        CurrentIndex = index;
        // For example ChooseMap(2) logs "View: ChooseMap 2" and InfoTower() logs "View:
        // InfoTower".
        Debug.Log("View: " + view + (index == -1 ? "" : " " + index));
    }

    public void Setting() { SetView("Setting", -1); }
    public void MapDrag() { SetView("MapDrag", -1); }
    public void ChooseMap(int index) { SetView("ChooseMap", index); }
    public void ConfirmMap() { SetView("ConfirmMap", -1); }
    public void ShopTowerSelected(int index) { SetView("ShopTowerSelected", index); }
    public void ShopTowerUnselect(int index) { SetView("ShopTowerUnselect", index); }
    public void ShopTowerLock(int index) { SetView("ShopTowerLock", index); }
    public void InfoMonster() { SetView("InfoMonster", -1); }
    public void InfoTower() { SetView("InfoTower", -1); }
}
