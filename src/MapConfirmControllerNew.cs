/*
 * Runs the map confirmation screen: map preview, creep cells for the chosen map, tower loadout
 * slots read from the player's saved data, and a snapping EnhancedScroller of shop towers whose
 * centered cell decides which tower's stats, price and hologram appear. Show is the entry point;
 * its first call builds the shop list, and later calls refresh the slots and re-read the centered
 * cell. Slot clicks, snaps and the select button all route through showDataOnIndex and share the
 * current slot, center index and chosen prefab id. Purchases write directly to DataController user
 * data, then refresh the view.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using EVROVIA.TD;
using EnhancedUI.EnhancedScroller;
using LaireonGames;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// Acts as the delegate of towerScroller, so GetNumberOfCells, GetCellViewSize and GetCellView
/// below supply its cells from _dataTowerCell.
/// </summary>
public class MapConfirmControllerNew : MonoBehaviour, IEnhancedScrollerDelegate
{
public TransitionalObject transitConfirm;
public MapConfirmControllerNew oldMapConfirmController;
public TransitionGroup transitBorder;
public TransitionGroup transitDiamondGroup;
public GameObject MapDataPanel;
public GameObject TowerDataPanel;
public GameObject CreepDataPanel;
public TowerSlotCellView towerSlotViewPrefab;
public CreepSlotCellView creepSlotViewPrefab;
public GameObject ListItemsTowers;
public GameObject ListItemsCreeps;
public ScrollRect ScrollTowers;
public ScrollRect ScrollCreeps;
public Transform PosModel;
[Header("Scroll")]
public List<TowerSlotCellView> ListSlotCell = new List<TowerSlotCellView>();
List<TowerSlotData> _dataTowers = new List<TowerSlotData>();
List<CreepSlotData> _dataCreeps = new List<CreepSlotData>();

Vector2 offset = new Vector2(0, 100f);
/// <summary>
/// Shop entries built once by InitDataShop. Its indices are the scroller data indices and also the
/// indices of listModel, not indices into TowersData, because special towers are skipped.
/// </summary>
List<TowerCellData> _dataTowerCell = new List<TowerCellData>();

[Header("InfoTower")]
public EnhancedScroller towerScroller;
public TowerCellView towerCellViewPrefab;
/// <summary>
/// Returned for every cell by GetCellViewSize, so all shop cells share one size.
/// </summary>
public float sizeCellView = 100;


private RectTransform shopScrollerRect;
string slash = "/";

public Text NameTower;
public Text InfoText;
public Text InfoTypeTower;
public Text InfoEffectTower;
public Text textIndex;
public Text AreaEffectText;
/// <summary>
/// Damages, Costs, Areas and Ranges each pair the current level's value at [0] with the next
/// level's value at [1]; the [1] value is wrapped in green rich-text color tags.
/// </summary>
public Text[] Damages;
public Text[] Costs;
public Text[] Areas;
public Text[] Ranges;


public Button SelectButton;
public TransitionalObject transitSelectButton;
public GameObject PanelUnlock;
public Text SelectStatus;
string fillTutText = "Select Tower to fill the empty slot";
string UnlockLevelText = "UNLOCK LEVEL";
string UnlockText = "UNLOCK";

/// <summary>
/// Hologram instances created lazily by ShowModel3D; entry i belongs to _dataTowerCell[i] and is
/// kept for the life of this object.
/// </summary>
List<HoloController> listModel = new List<HoloController>();
Vector3 scaleHoloObject = new Vector3(10f, 10f, 10f);
/// <summary>
/// Filled by GetCellView and cleared when InitDataShop builds the shop.
/// </summary>
List<TowerCellView> listCellView = new List<TowerCellView>();

//CreepInfo
public Text MonsteInfoNameText;
/// <summary>
/// Filled by ShowCreepInfo as rank [0], type [1], resistance [2], weakness [3] and effect [4], so
/// at least five entries are needed.
/// </summary>
public Text[] MonsteInfoText;
public Transform PosModelCreep;


[Header("Shop")]
public TransitionalObject transitWatchAdsButton;
public TransitionGroup transitPopupDiamondBoxes;
public TextStepper GoldCountText;
public TextStepper DiamondCountText;


[Header("DataMap")]
public RawImage TextureMap;
public Text MapNameText;
public Text MapInfoText;


DataController dataController;

[Header("Data")]
public MapDataBlock thisdata;

[Header("Popup Info")]
public TransitionGroup transitInfo;
public Text infoText;

public Text UnlockButtonText;
public Text GoldPrice;
public Text DiamondPrice;


public TransitionalObject HardTutObject;
public Text HardTutText;
/// <summary>
/// Show and every handler read dataController, so they depend on this having run before them.
/// </summary>
void Start (){
dataController = DataController.Instance();


scrollerRect = towerScroller.GetComponent<RectTransform> ();

}
/// <summary>
/// Gates the one-time shop build in Show.
/// </summary>
bool isInit = false;
bool isInitShop = false;
RectTransform scrollerRect;

/// <summary>
/// Passing null, or the map already shown, keeps the current creep and map panels; only the
/// transitions replay and the loadout refreshes. On the first call the shop list is built and the
/// view moves to an empty slot. On later calls OnSnapDone re-reads the centered tower, so its price
/// and owned state match the current user data.
/// </summary>
public void Show(MapDataBlock data = null){
    
    if(data != null && data != thisdata){
        thisdata = data;
        InitDataCreeps(thisdata);
        InitDataMap(thisdata);
    }


    transitConfirm.TriggerTransition();
    transitBorder.TriggerGroupTransition();
    // Runs before the shop setup below, because JumpToEmptySlot and showDataOnIndex search
    // ListSlotCell for empty or matching slots.
    InitDataTowers();
    if(!isInit)
    {
    isInit = true;
    InitDataShop();
    //jump to an empty slot if avaliable
    JumpToEmptySlot();
    }else
    {
        OnSnapDone();
    }

    EventManager.GetViewHandler(0).ConfirmMap();
}
/// <summary>
/// Slot i is unlocked when i is below SlotTowerCount. An unlocked slot shows the first owned tower
/// whose SlotNumber equals i; otherwise it is empty with prefabID -1. With SlotTowerCount 3 and
/// five slot views, slots 3 and 4 are locked and empty.
/// </summary>
void InitDataTowers(){

    for(int i = 0 ; i < ListSlotCell.Count;i++)
    {
        if(i< dataController._UserData.SlotTowerCount)
        {
            
        bool hasTower = false;
        for(int j = 0 ; j < dataController._UserData.TowerUnlocked.Count;j++)
        {
            if(i == dataController._UserData.TowerUnlocked[j].SlotNumber)
            {
                int id = dataController._UserData.TowerUnlocked[j].IDPrefab;
                ListSlotCell[i].SetData(new TowerSlotData(getImage(id),true,id),this);
                hasTower = true;
                // Stops at the first match, so if two owned towers carry the same SlotNumber, only
                // the earlier one in TowerUnlocked is shown.
                break;
            }
        }
        if(!hasTower)
        {
            ListSlotCell[i].SetData(new TowerSlotData(null,true,-1),this);
        }
   
        }else
        {
            ListSlotCell[i].SetData(new TowerSlotData(null,false,-1),this);
        }
    }
}
int currentChoosePrefabID = -1;
int currentSlotIndex = -1;
int currentCenterIndex = -1;

string unselectText = "UNSELECT";
string selectText ="SELECT";
/// <summary>
/// Clicks the first unlocked empty slot, or slot 0 when none is empty. TowerSlotClick with its
/// default prefab id then centers the first owned tower that is not in any slot.
/// </summary>
void JumpToEmptySlot(){
int emptyIndex = getEmptySlot();
    if (emptyIndex != -1)
    {
        TowerSlotClick(emptyIndex);
    }else
    {
        TowerSlotClick(0);
    }
}

/// <summary>
/// Plays the hint transition and sets its text; HideHardTut fades it out only while its object is
/// active.
/// </summary>
void ShowHardTut(string tut){
HardTutObject.TriggerTransition();
HardTutText.text=tut;
}
void HideHardTut(){
if (HardTutObject.gameObject.activeSelf)
{
    HardTutObject.TriggerFadeOut();
}
}

/// <summary>
/// Linear search of TowersData by prefab id for the shop icon. Returns null when no tower matches,
/// the same value slot views receive for empty slots.
/// </summary>
Texture getImage(int IDPrefab){
for (int i = 0; i < dataController.MapsFixedDataBlock.TowersData.Count; i++)
{
    if (dataController.MapsFixedDataBlock.TowersData[i]._UnitTower.prefabID == IDPrefab)
    {
        return dataController.MapsFixedDataBlock.TowersData[i].IconShop;
    }   
}
return null;
}

/// <summary>
/// Caches one creep model per data block, so revisiting a creep reactivates it instead of
/// instantiating it again; entries are never removed, including on a map change.
/// </summary>
Dictionary<CreepMapDataBlock,GameObject> ListCreep = new Dictionary<CreepMapDataBlock,GameObject>();
/// <summary>
/// Rebuilds the creep grid with at least 14 cells. Five creep types give 5 filled cells and 9
/// placeholders with null data and false, while 20 types give 20 filled cells. Old cells are
/// destroyed first; Unity defers Destroy until after the current update loop, so until then the old
/// children still sit under the parent beside the new ones.
/// </summary>
void InitDataCreeps(MapDataBlock data){
foreach (Transform child in ListItemsCreeps.transform) {
     Destroy(child.gameObject);
    }
    
    int targetCount = 14;

    if (targetCount < data.CreepsPrefabTypes.Count)
    {
        targetCount = data.CreepsPrefabTypes.Count;
    }



    for (int i = 0; i < targetCount; i++)
    {
        GameObject obj = Instantiate(creepSlotViewPrefab.gameObject);
  
        if(i < data.CreepsPrefabTypes.Count)
        {
        CreepSlotData _CreepSlotData = new CreepSlotData (data.CreepsPrefabTypes[i],true);
        obj.GetComponent<CreepSlotCellView>().SetData( _CreepSlotData, this );
        }else
        {
        obj.GetComponent<CreepSlotCellView>().SetData( new CreepSlotData(null,false), this );
        }

        // SetParent keeps the world transform by default, so the local scale is reset to one
        // afterwards to undo any scale picked up from the parent.
        obj.transform.SetParent(ListItemsCreeps.transform);
        obj.transform.localScale = Vector3.one;
    }
}

void InitDataMap(MapDataBlock data){


TextureMap.texture = data.MapPreview;
MapNameText.text = data.Name;
string InfoText = data.InfoText;
// Map info text stores line breaks as the literal "<br>", which is turned into real newlines for
// the Text component.
MapInfoText.text = InfoText.Replace("<br>","\n");
}

/// <summary>
/// Runs once, from the first Show. Fills _dataTowerCell from every non-special tower in TowersData,
/// then hooks this object up as the scroller's delegate and snap handler. It reloads the cells and
/// starts on index 0, so the counter reads "1/N", where N is the number of non-special towers.
/// </summary>
void InitDataShop(){

Debug.Log("InitDataShop");

listCellView.Clear();
_dataTowerCell.Clear();
//AddData
for (int i = 0; i < dataController.MapsFixedDataBlock.TowersData.Count; i++)
{
    if(!dataController.MapsFixedDataBlock.TowersData[i].isSpeacial)
    {
    _dataTowerCell.Add(new TowerCellData(dataController.MapsFixedDataBlock.TowersData[i]));
    }
}

UpdateGoldAndDiamond();

shopScrollerRect = towerScroller.GetComponent<RectTransform>();      
// Delegate and onSnapDone are assigned before ReloadData, because reloading asks the delegate for
// the cell count, sizes and views.
towerScroller.Delegate = this;
towerScroller.onSnapDone = OnSnapDone;
towerScroller.ReloadData();
towerScroller.JumpToDataIndex(0);
textIndex.text = "1"+slash+_dataTowerCell.Count;   

SetupReward();

// The diamond-box popup starts hidden; BuyDiamondButtonClick brings it up with its group
// transition.
transitPopupDiamondBoxes.gameObject.SetActive(false);
}

/// <summary>
/// Shows the watch-ads button and plays its entry transition; ShowAdReWardButtonClick hides it
/// again.
/// </summary>
void SetupReward(){
bool showReward = true;

if(showReward)
{
        transitWatchAdsButton.gameObject.SetActive(true);
        transitWatchAdsButton.TriggerTransition();
}
}



/// <summary>
/// Called by the scroller when a snap finishes, and from Show on later visits. The data index at
/// ScrollPosition plus half the scroller width, the middle of the viewport, is the centered tower.
/// The counter shows it one-based, so index 2 of 7 reads "3/7".
/// </summary>
void OnSnapDone(){
// This local shadows the field of the same name, so the field still holds the previous center when
// showDataOnIndex compares against it to decide whether to swap holograms.
int currentCenterIndex = towerScroller.GetCellViewIndexAtPosition(towerScroller.ScrollPosition + shopScrollerRect.rect.width / 2f);
textIndex.text = ""+(currentCenterIndex+1)+slash+_dataTowerCell.Count;  
showDataOnIndex(currentCenterIndex);



}
/// <summary>
/// Central refresh for one shop index. It swaps the hologram when the index changes and works out
/// owned state and unlock level from user data. It then updates the slot highlight and select
/// state, the price, name and description, and the current/next level stat pairs. It also sets
/// currentChoosePrefabID and currentCenterIndex, which ButtonSelectClick and BuyUnlockButtonClick
/// later act on.
/// </summary>
void showDataOnIndex(int index){

if (currentCenterIndex != index)
{
    // The old hologram fades over 0.3 s from now and the new one starts after 0.35 s, so the two
    // never show at once. On the first call the old index is -1, which HideModel3D ignores.
    HideModel3D(currentCenterIndex,0,.3f);
    ShowModel3D(index,.35f,.3f);
}

// currentUnlock ends true only when the tower is in TowerUnlocked, and BuyUnlockButtonClick uses
// it to choose between levelling up and a first unlock. towerLVIndex stays -1 for a tower not
// owned.
currentUnlock = false;
int towerLVIndex = -1;
for (int j = 0; j < dataController._UserData.TowerUnlocked.Count; j++)
{
    if(dataController._UserData.TowerUnlocked[j].IDPrefab == _dataTowerCell[index].data._UnitTower.prefabID)
    {
    towerLVIndex = dataController._UserData.TowerUnlocked[j].UnlockLevel;
    currentUnlock = true;
    break;
    }
}


currentChoosePrefabID = _dataTowerCell[index].data._UnitTower.prefabID;

currentCenterIndex = index;



// For an owned tower in a slot, the highlight moves to that slot and the state becomes selected.
// An owned tower in no slot moves the highlight to the first unlocked empty slot, unselected. If
// every unlocked slot is full, the highlight stays where it was and the state is unselected.
if (currentUnlock)
{
    bool isInSlot = false;
    for (int i = 0; i < ListSlotCell.Count; i++)
    {
        if (ListSlotCell[i].prefabID == _dataTowerCell[index].data._UnitTower.prefabID)
        {
            
            if (currentSlotIndex != -1)
            {
                ListSlotCell[currentSlotIndex].HideHightlight();
            }
            currentSlotIndex = i;
            ListSlotCell[currentSlotIndex].ShowHighlight();
            
            SelectTower();
            EventManager.GetViewHandler(0).ShopTowerSelected(index+1);
            isInSlot = true;
            break;

        }
    }
    if (!isInSlot)
    {
        bool isHaveEmptySlot = false;
        for (int i = 0; i < ListSlotCell.Count; i++)
        {
            if (ListSlotCell[i].prefabID == -1 && ListSlotCell[i]._isUnlock)
            {
                
                if (currentSlotIndex != -1)
                {
                    ListSlotCell[currentSlotIndex].HideHightlight();
                }
                currentSlotIndex = i;
                ListSlotCell[currentSlotIndex].ShowHighlight();

                UnSelectTower();
                EventManager.GetViewHandler(0).ShopTowerUnselect(index+1);
                isHaveEmptySlot = true;
                break;
            }
        }
        if (!isHaveEmptySlot)
        {
            //if all slot are filled , always unselect.

        UnSelectTower();
        EventManager.GetViewHandler(0).ShopTowerUnselect(index+1);
        }
    }



// The select button exists only for owned towers. The unlock button text switches between
// levelling up an owned tower and buying a new one.
SelectButton.gameObject.SetActive(true);
UnlockButtonText.text = UnlockLevelText;
}else{
SelectButton.gameObject.SetActive(false);
UnlockButtonText.text = UnlockText;
EventManager.GetViewHandler(0).ShopTowerLock(index+1);
}



// The price index is the next level, capped at the last price. A tower not owned (level -1) shows
// PriceList[0]. An owned tower at level 2 with three prices shows PriceList[min(3, 2)], the last
// entry. A price of 0 is shown as FREE.
GoldPrice.text = _dataTowerCell[index].data.PriceList[Mathf.Min(towerLVIndex+1, _dataTowerCell[index].data.PriceList.Count-1)].ToString();
if(_dataTowerCell[index].data.PriceList[Mathf.Min(towerLVIndex+1, _dataTowerCell[index].data.PriceList.Count-1)] == 0){
GoldPrice.text = "FREE";
}

    // From here a tower not owned is shown as level 0, so the name reads "lv1" and the stats
    // compare levels 0 and 1.
    if (towerLVIndex == -1)
    {
        towerLVIndex = 0;
    }
    NameTower.text = _dataTowerCell[index].data.NameInGame + " lv" + (towerLVIndex+1).ToString();

    InfoText.text = _dataTowerCell[index].data.TextInfo;
    setColorAttribute(InfoTypeTower, _dataTowerCell[index].data.Type);

    InfoEffectTower.text = _dataTowerCell[index].data.Effect.Replace("<br>","\n");



    // Damage-dealing tower types show damage and area-of-effect radius, both truncated to int. The
    // Areas row is then replaced per tower map type: Plasma shows N/A, RailGun shows range, Stun
    // shows stun time in seconds under a "Stun Effect" label, and Tesla shows a fixed text.
    if(_dataTowerCell[index].data._UnitTower.type == TDTK._TowerType.Standard || _dataTowerCell[index].data._UnitTower.type == TDTK._TowerType.GatlingTower || _dataTowerCell[index].data._UnitTower.type == TDTK._TowerType.ChannelingTower){
        int damageNow = (int)_dataTowerCell[index].data._UnitTower.GetDamageMaxWithLevel(towerLVIndex);
        int damageNext = (int)_dataTowerCell[index].data._UnitTower.GetDamageMaxWithLevel(towerLVIndex+1);

        int AOERaduisNow = (int)_dataTowerCell[index].data._UnitTower.GetAOERadius(towerLVIndex);
        int AOERaduisNext = (int)_dataTowerCell[index].data._UnitTower.GetAOERadius(towerLVIndex+1);
        Damages[0].text = damageNow.ToString();
        Damages[1].text = "<color=#00ff00ff>"+damageNext.ToString()+"</color>";

        AreaEffectText.text = "Area Of Effect";
        Areas[0].text = AOERaduisNow.ToString();
        Areas[1].text = "<color=#00ff00ff>"+AOERaduisNext.ToString()+"</color>";

        if(_dataTowerCell[index].data._TowerType == TowerMapData.TowerType.Plasma){
        Areas[0].text = "N/A";
        Areas[1].text = "N/A";
        }else if(_dataTowerCell[index].data._TowerType == TowerMapData.TowerType.RailGun){
        AOERaduisNow = (int)_dataTowerCell[index].data._UnitTower.GetRange(towerLVIndex);
        AOERaduisNext = (int)_dataTowerCell[index].data._UnitTower.GetRange(towerLVIndex+1);
        Areas[0].text = AOERaduisNow.ToString();
        Areas[1].text = "<color=#00ff00ff>"+AOERaduisNext.ToString()+"</color>";
        }else if(_dataTowerCell[index].data._TowerType == TowerMapData.TowerType.Stun)
        {
        AreaEffectText.text = "Stun Effect";
        float StunTimeNow = _dataTowerCell[index].data._UnitTower.GetStunTime(towerLVIndex);
        float StunTimeNext = _dataTowerCell[index].data._UnitTower.GetStunTime(towerLVIndex+1);
        Areas[0].text = StunTimeNow.ToString()+" s";
        Areas[1].text = "<color=#00ff00ff>"+StunTimeNext.ToString()+" s</color>";
        }
        else if(_dataTowerCell[index].data._TowerType == TowerMapData.TowerType.Tesla)
        {
        Areas[0].text = "4 unit";
        Areas[1].text = "<color=#00ff00ff>4 unit</color>";
        }

    }else if(_dataTowerCell[index].data._UnitTower.type == TDTK._TowerType.SlowTower){
    Damages[0].text = "N/A";
    Damages[1].text = "N/A";

    AreaEffectText.text = "Slowing Effect";
    int slowNow = (int)(_dataTowerCell[index].data._UnitTower.GetSlowEffect(towerLVIndex)*100);
    int slowNext = (int)(_dataTowerCell[index].data._UnitTower.GetSlowEffect(towerLVIndex+1)*100);
    Areas[0].text = slowNow.ToString()+"%";
    Areas[1].text = "<color=#00ff00ff>"+slowNext.ToString()+"%</color>";

    }else if(_dataTowerCell[index].data._UnitTower.type == TDTK._TowerType.Support){
    Damages[0].text = "N/A";
    Damages[1].text = "N/A";
    AreaEffectText.text = "Boost";
    int BoostNow = (int)(_dataTowerCell[index].data._UnitTower.GetBuffDamge(towerLVIndex)*100);
    int BoostNext = (int)(_dataTowerCell[index].data._UnitTower.GetBuffDamge(towerLVIndex+1)*100);
    Areas[0].text = BoostNow.ToString()+"%";
    Areas[1].text = "<color=#00ff00ff>"+BoostNext.ToString()+"%</color>";
    }
 
    // Cost and range are filled for every tower type, using the same current and next level as
    // above.
    int costNow = _dataTowerCell[index].data._UnitTower.GetCostShop(towerLVIndex);
    int costNext = _dataTowerCell[index].data._UnitTower.GetCostShop(towerLVIndex+1);
        
    float RangeNow = _dataTowerCell[index].data._UnitTower.GetRange(towerLVIndex);
    float RangeNext = _dataTowerCell[index].data._UnitTower.GetRange(towerLVIndex+1);

    Costs[0].text = costNow.ToString();
    Costs[1].text = "<color=#00ff00ff>"+costNext.ToString()+"</color>";

    Ranges[0].text = RangeNow.ToString();
    Ranges[1].text = "<color=#00ff00ff>"+RangeNext.ToString()+"</color>";
}

/// <summary>
/// Creates missing holograms for every index from listModel.Count up to index, keeping listModel
/// aligned with _dataTowerCell; with three models made, showing index 5 creates models 3, 4 and 5.
/// Each is parented to PosModel at zero local position and rotation, scaled by scaleHoloObject and
/// left inactive. ShowHolo then plays the requested one, and setCanClickNext is scheduled for when
/// that animation ends.
/// </summary>
void ShowModel3D(int index,float delay ,float time){
    if (index > listModel.Count - 1)
    {
    for (int i = listModel.Count; i <= index; i++)
        {
        GameObject model = Instantiate(_dataTowerCell[i].data.PrefabHologram);
        model.transform.SetParent(PosModel);
        model.transform.localPosition = Vector3.zero;
        model.transform.localEulerAngles =  Vector3.zero;
        model.transform.localScale =scaleHoloObject;
        model.gameObject.SetActive(false);
        listModel.Add(model.GetComponent<HoloController>());
        listModel[i].gameObject.SetActive(false);
        }
    }

    listModel[index].ShowHolo(delay,time);
    Invoke("setCanClickNext",delay + time);
}
/// <summary>
/// Indices outside listModel, including -1, are ignored, since no hologram exists for them.
/// </summary>
void HideModel3D(int index,float delay ,float time){
    if (index >= listModel.Count || index < 0)
    {
    return;
    }
    listModel[index].HideHolo(delay,time);
}
void setCanClickNext(){

}


/// <summary>
/// Scroller delegate: takes a recycled or new view from the scroller and fills it for dataIndex. A
/// tower is owned when its prefab id is in TowerUnlocked. It counts as new while its TimeSelected
/// is 0, which ButtonSelectClick raises each time the tower is put in a slot.
/// </summary>
public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
{
    TowerCellView cellView = scroller.GetCellView(towerCellViewPrefab) as TowerCellView;
    bool isOwned = false;
    bool isNew = false;
    
    for (int i = 0; i < dataController._UserData.TowerUnlocked.Count; i++)
    {
        if(_dataTowerCell[dataIndex].data._UnitTower.prefabID == dataController._UserData.TowerUnlocked[i].IDPrefab)
        {
            isOwned = true;
            if(dataController._UserData.TowerUnlocked[i].TimeSelected == 0)
            {
                isNew = true;
            }else
            {
                isNew = false;
            }
            break;
        }
    }
    cellView.SetData(_dataTowerCell[dataIndex],isOwned,isNew,this);
    listCellView.Add(cellView);
    return cellView;
}
public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
{
    return sizeCellView;
}
public int GetNumberOfCells(EnhancedScroller scroller)
{
    return _dataTowerCell.Count;
}
/// <summary>
/// Moves the scroller one cell left of the cell at the viewport's middle and does nothing at index
/// 0; ClickRight likewise stops at the last index.
/// </summary>
public void ClickLeft()
{
    SoundManager.Instance.PlayNormalClick();
    int currentCenterIndex = towerScroller.GetCellViewIndexAtPosition(towerScroller.ScrollPosition + shopScrollerRect.rect.width / 2f);
    if (currentCenterIndex > 0)
    {
    towerScroller.JumpToDataIndex(currentCenterIndex-1);
    }
}
public void ClickRight()
{
    SoundManager.Instance.PlayNormalClick();
    int currentCenterIndex = towerScroller.GetCellViewIndexAtPosition(towerScroller.ScrollPosition + shopScrollerRect.rect.width / 2f);
    if (currentCenterIndex < _dataTowerCell.Count - 1)
    {
    towerScroller.JumpToDataIndex(currentCenterIndex+1);
    }
}
public void ButtonDownTowers(){
StartCoroutine(moveCoroutine(-1,ScrollTowers));
}
public void ButtonUpTowers(){
StartCoroutine(moveCoroutine(1,ScrollTowers));
}
public void ButtonDownCreeps(){
StartCoroutine(moveCoroutine(-1,ScrollCreeps));
}
public void ButtonUpCreeps(){
StartCoroutine(moveCoroutine(1,ScrollCreeps));
}

/// <summary>
/// Each frame for about 0.5 s, adds distance times the frame time to the normalized vertical
/// position, so one press moves roughly half the scroll range. -1 moves toward the bottom (0) and 1
/// toward the top (1), as ScrollRect defines them.
/// </summary>
IEnumerator moveCoroutine(float distance,ScrollRect scroll)
{
float time = 0.5f;
while(time > 0){
    time -= Time.deltaTime;
    scroll.verticalNormalizedPosition += Time.deltaTime*distance;
    yield return null;
}
yield return null;
}
/// <summary>
/// Stops the ads button's transition and hides it.
/// </summary>
public void ShowAdReWardButtonClick(){
transitWatchAdsButton.Stop();
transitWatchAdsButton.gameObject.SetActive(false);
}



/// <summary>
/// Opens the diamond box popup and fades out the confirm panel and border; OkDiamondButtonClick
/// reverses both.
/// </summary>
public void BuyDiamondButtonClick(){
SoundManager.Instance.PlayNormalClick();
transitPopupDiamondBoxes.TriggerGroupTransition();
transitConfirm.TriggerFadeOut();
transitBorder.TriggerGroupFadeOut();

}
public void OkDiamondButtonClick(){
SoundManager.Instance.PlayNormalClick();
transitPopupDiamondBoxes.TriggerGroupFadeOut();
transitConfirm.TriggerTransition();
transitBorder.TriggerGroupTransition();

}
/// <summary>
/// Each box adds a fixed amount to DiamondCount and animates the counter from the old total to the
/// new one. Starting from 500 diamonds, box 1 steps the display to 850, box 2 to 1500 and box 3 to
/// 2700.
/// </summary>
public void Box1Bought(){
int start = dataController._UserData.DiamondCount;
dataController._UserData.DiamondCount+=350;
int end = dataController._UserData.DiamondCount;
DiamondCountText.PlayStepper(start,end,2);
}
public void Box2Bought(){
int start = dataController._UserData.DiamondCount;
dataController._UserData.DiamondCount+=1000;
int end = dataController._UserData.DiamondCount;
DiamondCountText.PlayStepper(start,end,2);
}
public void Box3Bought(){
int start = dataController._UserData.DiamondCount;
dataController._UserData.DiamondCount+=2200;
int end = dataController._UserData.DiamondCount;
DiamondCountText.PlayStepper(start,end,2);
}


/// <summary>
/// Handles a loadout slot click. With prefabID -1 (an empty slot, or JumpToEmptySlot) it centers
/// the owned tower that sits in no slot and shows its details. With a tower id it switches or
/// toggles the info panels, centers that tower and marks it selected. Either way the clicked slot
/// gets the highlight last, overriding any slot that showDataOnIndex highlighted.
/// </summary>
public void TowerSlotClick(int index ,int prefabID = -1){
HideHardTut();
    if (prefabID == -1)
    {
    bool isHaveEmpty = false;
    int emptyPrefabID = -1;
    for (int i = 0; i < dataController._UserData.TowerUnlocked.Count; i++)
    {
        
        // SlotNumber -1 marks an owned tower that sits in no slot; the first such tower is taken.
        if (dataController._UserData.TowerUnlocked[i].SlotNumber == -1)
        {
            isHaveEmpty = true;
            emptyPrefabID = (dataController._UserData.TowerUnlocked[i].IDPrefab);
            break;
        }
    }
    
        for (int i = 0; i < _dataTowerCell.Count; i++)
        {
            if(_dataTowerCell[i].data._UnitTower.prefabID == emptyPrefabID)
            {
                towerScroller.JumpToDataIndex(i);
                showDataOnIndex(i);
            }
        }

    }else{

    // A different tower opens the tower panel. Clicking the same tower again opens the panel if it
    // is hidden, otherwise toggles to the map panel.
    if (currentChoosePrefabID != prefabID)
    {
     currentChoosePrefabID = prefabID;
     ShowTowerDataPanel();

    }else if ( !TowerDataPanel.activeSelf)
    {
    ShowTowerDataPanel();
    }else
    {
    ToogleTowerSlotClick();
    }
    


    int ScrollCenterIndex = -1;
    for (int i = 0; i < _dataTowerCell.Count; i++)
    {
        if(currentChoosePrefabID == _dataTowerCell[i].data._UnitTower.prefabID)
        {
         ScrollCenterIndex = i;
         break;
        }
    
    }
    
    towerScroller.JumpToDataIndex(ScrollCenterIndex);
    
    // The slot holds this tower, so the select control switches to its unselect state.
    SelectTower();
    }

    if (currentSlotIndex != -1)
    {
    ListSlotCell[currentSlotIndex].HideHightlight();
    }
    currentSlotIndex = index;
    ListSlotCell[currentSlotIndex].ShowHighlight();
}

/// <summary>
/// Scroller cell click: a new tower opens the tower panel, and the same tower toggles between the
/// map and tower panels. It does not recenter the scroller or refresh the details.
/// </summary>
public void TowerScrollClick(int prefabID){
HideHardTut();
    if (currentChoosePrefabID != prefabID)
    {
     currentChoosePrefabID = prefabID;
     ShowTowerDataPanel();   
    }else{
    ToogleTowerSlotClick();
    }
}

bool currentUnlock = false;
bool isSelected = false;

/// <summary>
/// isSelected decides what ButtonSelectClick does next. The label names the action the button will
/// take, and the select button's transition plays only while the tower is unselected.
/// </summary>
void SelectTower(){
isSelected = true;
SelectStatus.text = unselectText;
transitSelectButton.Stop();
}
void UnSelectTower(){
isSelected = false;
SelectStatus.text = selectText;
transitSelectButton.TriggerTransition();
}


GameObject CurrentGameobject;
/// <summary>
/// Shows only the creep panel with the clicked creep's details and model, then notifies view
/// handler 0.
/// </summary>
public void CreepSlotClick(CreepMapDataBlock CreepMapDataBlockData)
{  
CreepDataPanel.SetActive(true);
MapDataPanel.SetActive(false);
TowerDataPanel.SetActive(false);
ShowCreepInfo(CreepMapDataBlockData);
EventManager.GetViewHandler(0).InfoMonster();

}

void ShowCreepInfo(CreepMapDataBlock CreepMapDataBlockData){
MonsteInfoNameText.text = CreepMapDataBlockData.NameInGame;
setColorRank(MonsteInfoText[0],CreepMapDataBlockData.Rank);
MonsteInfoText[1].text = CreepMapDataBlockData.Type.ToString();
setColorAttribute(MonsteInfoText[2],CreepMapDataBlockData.Resistance);
setColorAttribute(MonsteInfoText[3],CreepMapDataBlockData.Weakness);
MonsteInfoText[4].text = CreepMapDataBlockData.Effect;
Show3DCreepObject( CreepMapDataBlockData);

}

/// <summary>
/// Normal and Infantry are drawn silver and Elite yellow; any other rank leaves the text unchanged.
/// </summary>
void setColorRank(Text text,CreepMapDataBlock.RankType type){
if (type == CreepMapDataBlock.RankType.Normal || type == CreepMapDataBlock.RankType.Infantry)
{
text.text = "<color=#c0c0c0ff>"+type.ToString()+"</color>";
}else if(type == CreepMapDataBlock.RankType.Elite){
text.text = "<color=#ffff00ff>"+type.ToString()+"</color>";
}
}
/// <summary>
/// Also used for the tower type in showDataOnIndex. Magnetic is green, Radiant red and Photon blue;
/// any other value is written without color.
/// </summary>
void setColorAttribute(Text text,CreepMapDataBlock.AttributeType type){
if (type == CreepMapDataBlock.AttributeType.Magnetic)
{
text.text = "<color=#00ff00ff>"+type.ToString()+"</color>";
}else if(type == CreepMapDataBlock.AttributeType.Radiant){
text.text = "<color=#ff0000ff>"+type.ToString()+"</color>";
}else if(type == CreepMapDataBlock.AttributeType.Photon){
text.text = "<color=#0000ffff>"+type.ToString()+"</color>";
}else{
text.text =type.ToString();
}
}


/// <summary>
/// Only one creep model is visible at a time. The previous one is deactivated, then the cached
/// model for this data block is reactivated. On first view it is instead instantiated under
/// PosModelCreep at zero local position and rotation, with the prefab's own scale.
/// </summary>
void Show3DCreepObject(CreepMapDataBlock CreepMapDataBlockData){
if (CurrentGameobject != null)
{
CurrentGameobject.SetActive(false);
}

GameObject Result; 

if (ListCreep.TryGetValue(CreepMapDataBlockData,out Result)) {

    Result.SetActive(true);
    CurrentGameobject = Result;
}else{
    GameObject model = Instantiate(CreepMapDataBlockData.CreepMapRendererPrefab);
    model.transform.SetParent(PosModelCreep);
    model.transform.localPosition = Vector3.zero;
    model.transform.localEulerAngles =  Vector3.zero;
    model.transform.localScale =CreepMapDataBlockData.CreepMapRendererPrefab.transform.localScale;
    ListCreep.Add(CreepMapDataBlockData,model);
    CurrentGameobject = model;
}
}


/// <summary>
/// Switches between the map and tower panels, using the map panel's state as the flag; the creep
/// panel is hidden in both cases.
/// </summary>
public void ToogleTowerSlotClick(){
if ( !MapDataPanel.activeSelf )
{
MapDataPanel.SetActive(true);
TowerDataPanel.SetActive(false);
CreepDataPanel.SetActive(false);
}else{
MapDataPanel.SetActive(false);
TowerDataPanel.SetActive(true);
CreepDataPanel.SetActive(false);
}
}
public void ShowMapDataPanel(){
    if(!MapDataPanel.activeSelf)
    {
    MapDataPanel.SetActive(true);
    TowerDataPanel.SetActive(false);
    CreepDataPanel.SetActive(false);
    }
}
/// <summary>
/// The InfoTower event fires only when the panel actually switches, not when the tower panel is
/// already showing.
/// </summary>
public void ShowTowerDataPanel(){
    if( !TowerDataPanel.activeSelf)
    {
    MapDataPanel.SetActive(false);
    TowerDataPanel.SetActive(true);
    CreepDataPanel.SetActive(false);
    EventManager.GetViewHandler(0).InfoTower();
    }
}

/// <summary>
/// Toggles the chosen tower in the highlighted slot, writing both user data and the slot views.
/// Unselect clears the tower's SlotNumber and empties any slot showing it. Select assigns
/// currentSlotIndex, counts the selection in TimeSelected and empties any other slot that showed
/// the tower. It then evicts the tower that was in the target slot and shows the chosen tower
/// there.
/// </summary>
public void ButtonSelectClick(){
HideHardTut();
if(isSelected){
        Debug.Log("UnSelectTower");
        UnSelectTower();
        EventManager.GetViewHandler(0).ShopTowerUnselect(currentCenterIndex+1);
       

        for (int i = 0; i < dataController._UserData.TowerUnlocked.Count; i++)
        {
            if (dataController._UserData.TowerUnlocked[i].IDPrefab == currentChoosePrefabID)
            {
                dataController._UserData.TowerUnlocked[i].SlotNumber = -1;
            }
        }

        for (int i = 0; i < ListSlotCell.Count; i++)
        {
            if (ListSlotCell[i].prefabID == currentChoosePrefabID)
            {
                ListSlotCell[i].SetData(new TowerSlotData(null,true,-1),this);
            }
        }
}else{
        Debug.Log("SelectTower");
        SelectTower();
        EventManager.GetViewHandler(0).ShopTowerSelected(currentCenterIndex+1);

        for (int i = 0; i < dataController._UserData.TowerUnlocked.Count; i++)
        {
            if (dataController._UserData.TowerUnlocked[i].IDPrefab == currentChoosePrefabID)
            {
                dataController._UserData.TowerUnlocked[i].SlotNumber = currentSlotIndex;
                dataController._UserData.TowerUnlocked[i].TimeSelected ++;
            }
        }
        //remove old 
    for (int i = 0; i < ListSlotCell.Count; i++)
    {
        if (ListSlotCell[i].prefabID == currentChoosePrefabID)
        {
            ListSlotCell[i].SetData(new TowerSlotData(null,true,-1),this);
        }
    }

    //checking the old tower and remove it
    int oldIDprefab = ListSlotCell[currentSlotIndex].prefabID;
    // Clearing first matters: if the chosen tower already sat in the target slot, that slot was
    // just emptied, so oldIDprefab is -1 and nothing is evicted. Example: A is in slot 0, B in
    // slot 2, and A is chosen for slot 2. A gets SlotNumber 2, slot 0 is emptied, B gets
    // SlotNumber -1, and slot 2 shows A.
    if (oldIDprefab != -1)
    {
        for (int i = 0; i < dataController._UserData.TowerUnlocked.Count; i++)
        {
            if (dataController._UserData.TowerUnlocked[i].IDPrefab == oldIDprefab)
            {
                dataController._UserData.TowerUnlocked[i].SlotNumber = -1;
            }
        }
    }
        ListSlotCell[currentSlotIndex].SetData(new TowerSlotData(getImage(currentChoosePrefabID),true,currentChoosePrefabID),this);
}




    


}
/// <summary>
/// Refuses to start while no slot holds a tower, showing the info popup instead. Otherwise it fades
/// the panels, shows the loading cinematic and text, and logs the play event with the map's play
/// count. The scene loads 6 seconds later through Invoke.
/// </summary>
public void ButtonPlayClick(){
MenuController.instance.PlayClickButtonSound();
EventManager.TriggerEvent(501);
if (isEmptyTowerSelect())
{
    transitInfo.TriggerGroupTransition();
    infoText.text = "Please select at lease one Tower to defense your Base";
}else{
transitConfirm.TriggerFadeOut();
transitBorder.TriggerGroupFadeOut();

LoadingCine.TriggerTransition();
Textloading.SetActive(true);
int currentIndexMap = dataController.CurrentIndexMap;
FbTracking.Instance().LogPlayMapEvent(currentIndexMap,dataController.CurrentMapName,dataController._ListMapDataUnlocked[currentIndexMap].TimePlayed);
Invoke("LoadNewScene",6f);
      
}
}

public GameObject Textloading;
public TransitionalObject LoadingCine;
/// <summary>
/// Same start sequence as ButtonPlayClick, without the click sound, event 501 or the filled-slot
/// check.
/// </summary>
public void PlayDirectly(){
transitConfirm.TriggerFadeOut();
transitBorder.TriggerGroupFadeOut();
LoadingCine.TriggerTransition();  
Textloading.SetActive(true);
int currentIndexMap = dataController.CurrentIndexMap;
FbTracking.Instance().LogPlayMapEvent(currentIndexMap,dataController.CurrentMapName,dataController._ListMapDataUnlocked[currentIndexMap].TimePlayed); 
Invoke("LoadNewScene",6f);   
}


/// <summary>
/// Index of the first unlocked slot with no tower, or -1 when every unlocked slot is filled or none
/// are unlocked.
/// </summary>
int getEmptySlot(){
for (int i = 0; i < ListSlotCell.Count; i++)
{
    if(ListSlotCell[i].prefabID == -1 && ListSlotCell[i]._isUnlock)
    {
    return i;
    }
}
return -1;
}

/// <summary>
/// True when no slot holds a tower, including when ListSlotCell is empty.
/// </summary>
bool isEmptyTowerSelect(){
for (int i = 0; i < ListSlotCell.Count; i++)
{
    if(ListSlotCell[i].prefabID != -1)
    {
    

    return false;
    }
}
return true;
}

void LoadNewScene(){
newLoading.instance.LoadNewScene(thisdata.NameScene);
}

/// <summary>
/// Fades out this screen and shows the MapScrollController that FindObjectOfType finds, so one must
/// exist in the scene.
/// </summary>
public void ButtonHomeClick(){
EventManager.TriggerEvent(502);  
MenuController.instance.PlayClickButtonSound();
transitConfirm.TriggerFadeOut();
transitBorder.TriggerGroupFadeOut();
FindObjectOfType<MapScrollController>().Show();
}

/// <summary>
/// Acts on currentUnlock and currentCenterIndex from the last showDataOnIndex. An owned tower may
/// level up while UnlockLevel is below stats.Count - 1, paying PriceList[UnlockLevel + 1]. With
/// three stat entries, level 0 pays PriceList[1], level 1 pays PriceList[2], and level 2 gets "Full
/// Level". A tower not owned costs PriceList[0] and is added through UnlockNewTower. Gold equal to
/// the price is enough.
/// </summary>
public void BuyUnlockButtonClick(){
if (currentUnlock)
{
    int unlockedIndex = -1;
    for (int j = 0; j < dataController._UserData.TowerUnlocked.Count; j++)
    {
        if(dataController._UserData.TowerUnlocked[j].IDPrefab == currentChoosePrefabID)
        {
        unlockedIndex = j;
        break;
        }
    }

    int towerIndex = -1;
    for(int i = 0 ; i <dataController.MapsFixedDataBlock.TowersData.Count;i++)
    {
        if(dataController.MapsFixedDataBlock.TowersData[i]._UnitTower.prefabID == currentChoosePrefabID)
        {
            towerIndex = i;
            break;
        }
    }

    if(dataController._UserData.TowerUnlocked[unlockedIndex].UnlockLevel < dataController.MapsFixedDataBlock.TowersData[towerIndex]._UnitTower.stats.Count-1)
    {

        int price = dataController.MapsFixedDataBlock.TowersData[towerIndex].PriceList[dataController._UserData.TowerUnlocked[unlockedIndex].UnlockLevel +1];
        if(dataController._UserData.GoldCount >= price)
        {
        dataController._UserData.GoldCount -= price;
        dataController._UserData.TowerUnlocked[unlockedIndex].UnlockLevel ++;
        
        showDataOnIndex(currentCenterIndex);

        UpdateGoldAndDiamond();
        
        UnlockEffect();

        

        FbTracking.Instance().LogUnlockTowerEvent(dataController.MapsFixedDataBlock.TowersData[towerIndex].NameInGame,dataController._UserData.TowerUnlocked[unlockedIndex].UnlockLevel,dataController.CurrentMapName,dataController._UserData.GoldCount);
        UnityAnalyticController.LogTowerUnlock(dataController.MapsFixedDataBlock.TowersData[towerIndex].NameInGame,dataController._UserData.TowerUnlocked[unlockedIndex].UnlockLevel,dataController.CurrentMapName,dataController._UserData.GoldCount);
        }else
        {
            Debug.Log("Ko Du tien");
            transitInfo.TriggerGroupTransition();
            infoText.text = notEnoughGold;
        }
        

    }else{
        Debug.Log("MAX cmnr");
        transitInfo.TriggerGroupTransition();
        infoText.text = "Full Level";
    }
    
}else{
    int price = _dataTowerCell[currentCenterIndex].data.PriceList[0];
    Debug.Log(price);
    if(dataController._UserData.GoldCount >= price)
        {
        dataController._UserData.GoldCount -= price;
        dataController.UnlockNewTower(currentChoosePrefabID);
        
        showDataOnIndex(currentCenterIndex);
        UpdateGoldAndDiamond();
        // Reloading makes GetCellView read the owned and new flags again. Jumping back keeps the
        // same tower centered.
        towerScroller.ReloadData();
        towerScroller.JumpToDataIndex(currentCenterIndex);
        
        UnlockEffect();

        FbTracking.Instance().LogUnlockTowerEvent(_dataTowerCell[currentCenterIndex].data.NameInGame,0,dataController.CurrentMapName,dataController._UserData.GoldCount);
        UnityAnalyticController.LogTowerUnlock(_dataTowerCell[currentCenterIndex].data.NameInGame,0,dataController.CurrentMapName,dataController._UserData.GoldCount);

        }else
        {
            Debug.Log("Ko Du tien");
            transitInfo.TriggerGroupTransition();
            infoText.text = notEnoughGold;
        }
    }


}


/// <summary>
/// Replays the current hologram: it hides over 0.5 s and shows again after 0.55 s.
/// </summary>
void UnlockEffect(){
HideModel3D(currentCenterIndex,0,.5f);
ShowModel3D(currentCenterIndex,.55f,.5f);
}

string notEnoughGold = "Not Enough Gold to unlock this Tower";
/// <summary>
/// Spends 9999 diamonds to mark the chosen tower as bought to full level. The count must be
/// strictly greater, so exactly 9999 is not enough. A tower not yet owned is unlocked first, and
/// its entry is taken as the last one in TowerUnlocked.
/// </summary>
public void BuyUnlockAllButtonClick(){
Debug.Log(currentChoosePrefabID);
int unlockedIndex = -1;
    for (int j = 0; j < dataController._UserData.TowerUnlocked.Count; j++)
    {
        if(dataController._UserData.TowerUnlocked[j].IDPrefab == currentChoosePrefabID)
        {
        unlockedIndex = j;
        break;
        }
    }

    int towerIndex = -1;
    for(int i = 0 ; i <dataController.MapsFixedDataBlock.TowersData.Count;i++)
    {
        if(dataController.MapsFixedDataBlock.TowersData[i]._UnitTower.prefabID == currentChoosePrefabID)
        {
            towerIndex = i;
            break;
        }
    }
    //active life time

    int lifetimePrice = 9999;
    if(dataController._UserData.DiamondCount > lifetimePrice)
    {
    dataController._UserData.DiamondCount -= lifetimePrice;
    if (unlockedIndex == -1)
    {
    dataController.UnlockNewTower(currentChoosePrefabID);
    unlockedIndex = dataController._UserData.TowerUnlocked.Count - 1;
    }
    dataController._UserData.TowerUnlocked[unlockedIndex].isBoughtFullLevel = true;
    }else
    {
        transitInfo.TriggerGroupTransition();
        infoText.text = "Not Enough Diamonds";
    }

}

public void OkButtonInfoPopup(){
transitInfo.TriggerGroupFadeOut();
}

/// <summary>
/// Sets each counter's target to the stored total and plays its stepper. Runs when the shop is
/// first built and after gold is spent on an unlock.
/// </summary>
void UpdateGoldAndDiamond(){
GoldCountText.FinalValue = dataController._UserData.GoldCount;
GoldCountText.PlayStepper(1);

DiamondCountText.FinalValue = dataController._UserData.DiamondCount;
DiamondCountText.PlayStepper(1);

}
}
