/*
 * Tower shop screen built on an EnhancedScroller, acting as its data delegate. Show loads the user
 * data into dataUser, animates the diamond counter and calls InitData. InitData copies the tower
 * list, registers the delegate and the snap callback, and schedules the first reload. After a
 * reload or a snap, the tower at the centre of the viewport has its stats shown for its current
 * and next level. The diamond box buttons add fixed amounts to the user's count and animate the
 * change.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.UI;
using LaireonGames;
public class TowerScrollController : MonoBehaviour, IEnhancedScrollerDelegate
{
    public EnhancedScroller towerScroller;
    public TowerCellView towerCellViewPrefab;
    private RectTransform scrollerRect;

    /// <summary>
    /// One entry per tower in DataController's TowersData, in the same order. Its indices are the
    /// data indices the scroller asks for.
    /// </summary>
    private List<TowerCellData> _data = new List<TowerCellData>();
    /// <summary>
    /// Every cell has the same size, and GetCellViewSize returns it for any index.
    /// </summary>
    public float sizeCellView = 100f;
    
    public Text textIndex;

    public TransitionGroup transitShopPanel;
    public TransitionalObject transitWatchAdsButton;
    public TransitionGroup transitPopupDiamondBoxes;
    public TransitionalObject transitShop;

    private string slash = "/";

    public TextStepper DiamondCount;

    public Text NameTower;
    public Text InfoText;
    public Text AreaEffectText;
    public Text[] Damages;
    public Text[] Costs;
    public Text[] Areas;
    public Text[] Ranges;
    void Start()
    {
    }

    /// <summary>
    /// Relies on dataUser already being set, because the delayed reload calls GetCellView and
    /// showDataOnIndex, which read it. Show sets dataUser before calling this method.
    /// </summary>
    public void InitData()
    {
        _data.Clear();
        for (int t = 0; t < DataController.Instance().MapsFixedDataBlock.TowersData.Count; t++)
        {
            _data.Add(new TowerCellData(DataController.Instance().MapsFixedDataBlock.TowersData[t]));
        }
        // Invoke finds the method by its string name, so renaming ReloadScoller breaks this
        // silently. The reload runs 0.9 s later, after the delegate and snap callback below are in
        // place.
        Invoke("ReloadScoller", 0.9f);
        scrollerRect = towerScroller.GetComponent<RectTransform>();
        towerScroller.Delegate = this;
        towerScroller.onSnapDone = OnSnapDone;

        SetupReward();
        transitPopupDiamondBoxes.gameObject.SetActive(false);
    }

    private void SetupReward()
    {
        if (true)
        {
            transitWatchAdsButton.gameObject.SetActive(true);
            transitWatchAdsButton.TriggerTransition();
        }       
    }

    void ReloadScoller()
    {
        towerScroller.ReloadData();
        towerScroller.JumpToDataIndex(0);

        // The counter is 1-based: the first of 12 towers shows "1/12".
        textIndex.text = 1 + slash + _data.Count;
        showDataOnIndex(0);
    }

    /// <summary>
    /// Set in Show and read by GetCellView, showDataOnIndex and the Box purchase methods.
    /// </summary>
    DataController dataUser;
    public void Show()
    {
        transitShopPanel.TriggerGroupTransition(true);

        dataUser = DataController.Instance();
        // FinalValue is the target for the stepper animation, which PlayStepper then plays over 2
        // seconds.
        DiamondCount.FinalValue = dataUser._UserData.DiamondCount;
        DiamondCount.PlayStepper(2f);

        InitData();
        EventManager.TriggerEvent(EventsId.HOME_ShowBottomBar);
    }

    public void BackHome()
    {
        EVROVIA.TD.SoundManager.Instance.PlayNormalClick();
        transitShopPanel.TriggerGroupFadeOut();

        // Searches the scene for the map confirm panel and shows it again with a null argument.
        // Nothing happens if no such panel exists.
        var confirmMap = FindObjectOfType<MapConfirmControllerNew>();
        if( confirmMap != null ) { confirmMap.Show(null); }
        if (transitPopupDiamondBoxes.isActiveAndEnabled)
        {
            transitPopupDiamondBoxes.TriggerGroupFadeOut();
        }
    }

    void OnSnapDone()
    {
        // Samples the content position halfway across the viewport to find the centred cell. For
        // example, with ScrollPosition 300, a 200-wide viewport and 100-wide cells with no padding
        // or spacing, position 400 falls in cell 4.
        int targetIndex = towerScroller.GetCellViewIndexAtPosition(towerScroller.ScrollPosition + scrollerRect.rect.width / 2f);

        textIndex.text = (targetIndex + 1) + slash + _data.Count;
        Debug.Log("OnSnapDone: " + targetIndex);
        showDataOnIndex(targetIndex);

    }

    /// <summary>
    /// Fills every stat row as a pair: index 0 holds the current level and index 1 holds the next
    /// level, wrapped in green rich-text colour tags.
    /// </summary>
    void showDataOnIndex(int index)
    {
        Debug.Log(_data[index].data._UnitTower);
        Debug.Log(dataUser._UserData.TowerUnlocked.Count);
        InfoText.text = _data[index].data.TextInfo;
        // Towers not found in TowerUnlocked stay at level 0. Otherwise the first matching entry's
        // UnlockLevel is used.
        int lvTower = 0;
        for (int i = 0; i < dataUser._UserData.TowerUnlocked.Count; i++)
        {
            if(dataUser._UserData.TowerUnlocked[i].IDPrefab == _data[index].data._UnitTower.prefabID)
            {
                lvTower = dataUser._UserData.TowerUnlocked[i].UnlockLevel;
                break;
            }
        }

        // Level numbers start at 0 internally but are shown from 1, so UnlockLevel 2 is shown as
        // "lv3".
        NameTower.text = _data[index].data.NameInGame + " lv" + (lvTower + 1).ToString();

        // Standard, Gatling and channeling towers show damage plus an area column. The
        // tower-type branches below then replace the area column.
        if (_data[index].data._UnitTower.type == TDTK._TowerType.Standard || _data[index].data._UnitTower.type == TDTK._TowerType.GatlingTower || _data[index].data._UnitTower.type == TDTK._TowerType.ChannelingTower)
        {
            // Casting to int truncates, so a damage of 12.9 is shown as 12.
            int dameCurrent = (int)_data[index].data._UnitTower.GetDamageMaxWithLevel(lvTower);
            int dameMax = (int)_data[index].data._UnitTower.GetDamageMaxWithLevel(lvTower + 1);
            int areaCurrent = (int)_data[index].data._UnitTower.GetAOERadius(lvTower);
            int areaMax = (int)_data[index].data._UnitTower.GetAOERadius(lvTower + 1);

            Damages[0].text = dameCurrent.ToString();
            Damages[1].text = "<color=#00ff00ff>" + dameMax.ToString() + "</color>";

            AreaEffectText.text = "Area Of Effect";

            Areas[0].text = areaCurrent.ToString();
            Areas[1].text = "<color=#00ff00ff>" + areaMax.ToString() + "</color>";

            // The _TowerType subtype is checked only inside the TDTK type branch above. It can
            // overwrite the area column with "N/A", range, stun time or a fixed label.
            if (_data[index].data._TowerType == TowerMapData.TowerType.Plasma)
            {
                Areas[0].text = "N/A";
                Areas[1].text = "N/A";
            }
            else if (_data[index].data._TowerType == TowerMapData.TowerType.RailGun)
            {
                Areas[0].text = _data[index].data._UnitTower.GetRange(lvTower).ToString();
                Areas[1].text = "<color=#00ff00ff>" + _data[index].data._UnitTower.GetRange(lvTower + 1).ToString() + "</color>";

            }
            else if (_data[index].data._TowerType == TowerMapData.TowerType.Stun)
            {
                AreaEffectText.text = "Stun Effect";
                float timeCurrent = _data[index].data._UnitTower.GetStunTime(lvTower);
                float timeMax = _data[index].data._UnitTower.GetStunTime(lvTower + 1);
                Areas[0].text = timeCurrent.ToString() + " s";
                Areas[1].text = "<color=#00ff00ff>" + timeMax.ToString() + " s</color>";

            }
            else if (_data[index].data._TowerType == TowerMapData.TowerType.Tesla)
            {
                Areas[0].text = "4 unit";
                Areas[1].text = "<color=#00ff00ff>4 unit</color>";
            }

        }
        else if (_data[index].data._UnitTower.type == TDTK._TowerType.SlowTower)
        {
            Damages[0].text = "N/A";
            Damages[1].text = "N/A";

            AreaEffectText.text = "Slowing Effect";

            // Shown as a truncated percentage: a slow effect of 0.255 becomes 25%.
            int areaCurrent = (int)( _data[index].data._UnitTower.GetSlowEffect(lvTower)*100f);
            int areaMax = (int)(_data[index].data._UnitTower.GetSlowEffect(lvTower + 1) * 100f);

            Areas[0].text = areaCurrent.ToString() + "%";
            Areas[1].text = "<color=#00ff00ff>" + areaMax.ToString() + "%</color>";
        }
        else if (_data[index].data._UnitTower.type == TDTK._TowerType.Support)
        {
            Damages[0].text = "N/A";
            Damages[1].text = "N/A";

            AreaEffectText.text = "Boost";

            // Uses the same percentage truncation as the slow branch: a buff of 0.15 becomes 15%.
            int areaCurrent = (int)(_data[index].data._UnitTower.GetBuffDamge(lvTower) * 100f);
            int areaMax = (int)(_data[index].data._UnitTower.GetBuffDamge(lvTower + 1) * 100f);

            Areas[0].text = areaCurrent.ToString() + "%";
            Areas[1].text = "<color=#00ff00ff>" + areaMax.ToString() + "%</color>";
        }

        // Cost and range are filled after the type branches, so every tower type shows them.
        int priceCurrent = _data[index].data._UnitTower.GetCostShop(lvTower);
        int priceMax = _data[index].data._UnitTower.GetCostShop(lvTower + 1);
        float rangeCurrent = _data[index].data._UnitTower.GetRange(lvTower);
            float rangeMax = _data[index].data._UnitTower.GetRange(lvTower + 1);

        Costs[0].text = priceCurrent.ToString();
        Costs[1].text = "<color=#00ff00ff>" + priceMax.ToString() + "</color>";

        Ranges[0].text = rangeCurrent.ToString();
        Ranges[1].text = "<color=#00ff00ff>" + rangeMax.ToString() + "</color>";

    }

    public void ClickLeft()
    {
        EVROVIA.TD.SoundManager.Instance.PlayNormalClick();
        int targetIndex = towerScroller.GetCellViewIndexAtPosition(towerScroller.ScrollPosition + scrollerRect.rect.width / 2f);
        // Steps only while not on the first cell, so pressing left at index 0 does nothing.
        if (targetIndex > 0)
        {
            towerScroller.JumpToDataIndex(targetIndex - 1);
        }
    }

    public void ClickRight()
    {
        EVROVIA.TD.SoundManager.Instance.PlayNormalClick();
        int targetIndex = towerScroller.GetCellViewIndexAtPosition(towerScroller.ScrollPosition + scrollerRect.rect.width / 2f);
        // Stops at the last data entry, so pressing right at the end does nothing.
        if (targetIndex < _data.Count - 1)
        {
            towerScroller.JumpToDataIndex(targetIndex + 1);
        }
    }

    #region EnhancedScroller Handlers

    /// <summary>
    /// Recycles or creates a view from the prefab through the scroller. It then finds the tower in
    /// TowerUnlocked to set the lock and "new" state.
    /// </summary>
    public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
    {
        TowerCellView cellView = scroller.GetCellView(towerCellViewPrefab) as TowerCellView;
        bool isUnlock = false;
        bool isNew = false;
        for (int i= 0; i < dataUser._UserData.TowerUnlocked.Count; i++)
        {
            if (_data[dataIndex].data._UnitTower.prefabID == dataUser._UserData.TowerUnlocked[i].IDPrefab)
            {
                isUnlock = true;
                // A tower counts as "new" when it is unlocked but its TimeSelected is still 0.
                if (dataUser._UserData.TowerUnlocked[i].TimeSelected == 0) {
                    isNew = true;
                }else { isNew = false; }
                break;
            }
        }
        cellView.SetData(_data[dataIndex], isUnlock, isNew, null);
        return cellView;
    }


    /// <summary>
    /// This tells the scroller what the size of a given cell will be. Cells can be any size and each
    /// cell can be a different size. You can even have cell sizes change after calling ReloadData
    /// as long as you don't call ReloadData with a different number of cells than the scroller
    /// had previously.
    /// </summary>
    /// <param name="scroller">The scroller requesting the cell size</param>
    /// <param name="dataIndex">The index of the cell that the scroller is requesting</param>
    /// <returns>The size of the cell</returns>
    public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
    {
        // dataIndex is ignored because every cell is the same size.
        return sizeCellView;
    }

    /// <summary>
    /// This tells the scroller the number of cells that should have room allocated. This should be the length of your data array.
    /// </summary>
    /// <param name="scroller">The scroller that is requesting the data size</param>
    /// <returns>The number of cells</returns>
    public int GetNumberOfCells(EnhancedScroller scroller)
    {
        return _data.Count;
    }
    #endregion

    public void UnlockButtonClick()
    {
        EVROVIA.TD.SoundManager.Instance.PlayNormalClick();

    }

    public void BuyAllLevelButtonClick()
    {
        EVROVIA.TD.SoundManager.Instance.PlayNormalClick();

    }

    /// <summary>
    /// Stops the button's transition and hides it.
    /// </summary>
    public void ShowAdReWardButtonClick()
    {
        transitWatchAdsButton.Stop();
        transitWatchAdsButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// Opens the diamond box popup and fades out the shop panel. OkDiamondButtonClick reverses both
    /// steps.
    /// </summary>
    public void BuyDiamondButtonClick()
    {
        EVROVIA.TD.SoundManager.Instance.PlayNormalClick();
        transitPopupDiamondBoxes.TriggerGroupTransition();
        transitShop.TriggerFadeOut();
    }

    public void OkDiamondButtonClick()
    {
        EVROVIA.TD.SoundManager.Instance.PlayNormalClick();
        transitPopupDiamondBoxes.TriggerGroupFadeOut();
        transitShop.TriggerTransition();
        
    }

    /// <summary>
    /// Each box adds a fixed number of diamonds: 350 here, 1000 and 2200 in the next two. The
    /// counter then animates from the old total to the new one over 2 seconds, for example from 100
    /// to 450.
    /// </summary>
    public void Box1Bought()
    {
        int oldDiamond = dataUser._UserData.DiamondCount;
        dataUser._UserData.DiamondCount += 350;
        int newDiamond = dataUser._UserData.DiamondCount;
        DiamondCount.PlayStepper(oldDiamond, newDiamond, 2f);
    }

    public void Box2Bought()
    {
        int oldDiamond = dataUser._UserData.DiamondCount;
        dataUser._UserData.DiamondCount += 1000;
        int newDiamond = dataUser._UserData.DiamondCount;
        DiamondCount.PlayStepper(oldDiamond, newDiamond, 2f);
    }

    public void Box3Bought()
    {
        int oldDiamond = dataUser._UserData.DiamondCount;
        dataUser._UserData.DiamondCount += 2200;
        int newDiamond = dataUser._UserData.DiamondCount;
        DiamondCount.PlayStepper(oldDiamond, newDiamond, 2f);
    }
}
