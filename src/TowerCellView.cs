/*
 * Scroller cell for one tower. SetData builds the icon sprite, records the tower's prefabID and
 * sets the lock and "new" badges. SetUnNew and SetUnlock later hide those badges. A click passes
 * the stored prefabID to the controller given in SetData.
 */
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.UI;
public class TowerCellView : EnhancedScrollerCellView
{
    public TowerCellData _Celldata;
    public CanvasGroup canvasGroup;
    public Image image;
    public GameObject LockObject;
    public GameObject NewObject;
    public bool _isUnlock;
    public bool _isNew;
    public float AngleMax = 90f;

    private MapConfirmControllerNew thisController;
    private int prefabID;
    public float percent;
    RectTransform _scrollRect;
    RectTransform _cellRect;
    private float width;

    public void SetData(TowerCellData Celldata, bool isUnlock, bool isNew, MapConfirmControllerNew controller)
    {
        _Celldata = Celldata;
        // Resets any rotation left on this recycled view by its previous use.
        transform.localEulerAngles = Vector3.zero;
        Texture2D tex = Celldata.data.IconShop as Texture2D;
        // A new Sprite covering the whole texture, with a centred pivot, is created on every
        // SetData call. IconShop must be a Texture2D, because tex is dereferenced right away.
        Sprite sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
        image.sprite = sprite;
        prefabID = Celldata.data._UnitTower.prefabID;
        _isUnlock = isUnlock;
        _isNew = isNew;
        // A locked cell always hides the "new" badge. Only unlocked cells show it, and only when
        // isNew is true.
        if( isUnlock ) {
            LockObject.SetActive(false);
            if( isNew ) { NewObject.SetActive(true); }
            else { NewObject.SetActive(false); }
        }
        else { LockObject.SetActive(true); NewObject.SetActive(false); }
        thisController = controller;
    }
    public void SetUnNew() {
        NewObject.SetActive(false);
    }
    public void SetUnlock() {
        NewObject.SetActive(false);
        LockObject.SetActive(false);
        _isUnlock = true;
    }
    public void SetScrollRect(RectTransform rect)
    {
        if (_scrollRect != null)
        {
            return;
        }
    }
    void Update()
    {

    }
    /// <summary>
    /// Uses the controller and prefabID stored by the last SetData call.
    /// </summary>
    public void Onclick() {
        thisController.TowerScrollClick(prefabID);
    }
}
