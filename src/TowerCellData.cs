/*
 * Wraps one TowerMapData entry for a scroller cell. IsEmpty marks a placeholder built by
 * CreateEmpty, whose data stays null.
 */
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.UI;
public class TowerCellData
{
    public TowerMapData data;
    public bool IsEmpty = false;
    public TowerCellData() { }
    public TowerCellData(TowerMapData data) { this.data = data; }
    public static TowerCellData CreateEmpty() { return new TowerCellData() { IsEmpty = true }; }
}
