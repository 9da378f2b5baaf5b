/*
 * Drives a map-confirm screen where the player previews a map's creeps and places towers onto
 * slots before loading the level. Show fills the scene from a map's data and the saved user
 * progress. ChooseTowerInThisTile moves or swaps tower models between slots using one-second
 * construct and deconstruct animations. The popup methods hide the creeps and towers while a
 * monster-info or tower-select panel is open. Each tower's placement lives in
 * TowerUnlocked[].SlotNumber, where -1 means unplaced, and a slot index is used for both
 * ListIndicatorTower and ListPointTower, so those lists must stay aligned.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine.UI;
using AlienDemons.Data;
using GameAnalyticsSDK;
using HighlightingSystem;

public class MapConfirmControllerNew2 : MonoBehaviour {

	public MapConfirmControllerNew mapConfirmNewController;
	public TransitionalObject transitMapConfirm;
	public TransitionGroup transitBorder;
	public TransitionGroup transitTowerChoose;
	public TransitionGroup transitMonsterChoose;

	/// <summary>
	/// Creep models already placed in the scene; each one's creepdata._CreepType is matched against
	/// a map's creep list.
	/// </summary>
	public List<CreepUIClick> ListPrefab = new List<CreepUIClick> ();
	public List<Transform> ListPointTower = new List<Transform>();
	public List<IndicatorUIClick> ListIndicatorTower = new List<IndicatorUIClick>();
	/// <summary>
	/// Indices into ListPrefab of the creeps shown for the current map. ShowCreepDataOnMap fills
	/// this list, and the popup methods read it to hide and restore exactly those creeps.
	/// </summary>
	private List<int> currentIndexCreeps = new List<int>();

	public MapDataBlock thisdata;

	public GameObject MonsterInfoDialog;
	public GameObject TowerInfoDialog;

	public Transform MonsterPrefabInfoPos;
	public Text MonsteInfoNameText;
	public Text MonsteInfoText;
	/// <summary>
	/// The slot picked in ClickShowSelectTower, which ChooseTowerInThisTile later fills.
	/// </summary>
	public int CurrentSlotChoose;


    void Start () {
	}

    /// <summary>
    /// Passing null shows the current map.
    /// </summary>
    public void Show(MapDataBlock data = null)
    {
        // A null argument falls back to the current map, and this map's scene is the one ClickPlay
        // loads.
        thisdata = data != null ? data : DataController.GetCurrentMapData();

        transitMapConfirm.TriggerTransition();
        transitBorder.TriggerGroupTransition();
        ShowCreepDataOnMap(thisdata.CreepsPrefabTypes);
        ShowUnlockSlots();
        ShowTower();
        EventManager.TriggerEvent((int)EventManager.EventTypes.ShowMenuTower_FunnelView);
    }

    void ShowUnlockSlots()
    {
        // Activates the first SlotTowerCount indicators and leaves the rest as they are, so
        // SlotTowerCount must not exceed ListIndicatorTower.Count.
        for (int i = 0; i < DataController.Instance()._UserData.SlotTowerCount; i++)
        {
            if (!ListIndicatorTower[i].gameObject.active)
                ListIndicatorTower[i].gameObject.SetActive(true);
        }
    }

    void ShowTower()
    {
        // A tower whose slot no longer holds it in the saved progress, e.g. unselected on the
        // confirm screen, is cleared first.
        for (int i = 0; i < ListIndicatorTower.Count; i++)
        {
            TowerUIClick built = ListIndicatorTower[i].CurrentTowerScript;
            if (built != null && !DataController.Instance()._UserData.TowerUnlocked.Exists(t => t.IDPrefab == built.PrefabID && t.SlotNumber == i))
            {
                Destroy(built.gameObject);
                ListIndicatorTower[i].CurrentTowerScript = null;
            }
        }
        // Every saved tower with a slot number of 0 or more is then built into that slot unless a
        // model already sits there. For example, a tower saved with SlotNumber 2 and an empty
        // indicator 2 gets CreateNewTower(id, 2).
        for (int i = 0; i < DataController.Instance()._UserData.TowerUnlocked.Count; i++)
        {
            TowerData tower = DataController.Instance()._UserData.TowerUnlocked[i];
            if (tower.SlotNumber > -1)
            {
                // A slot number past the last indicator ends the whole method, so towers later in
                // TowerUnlocked are not placed.
                if (tower.SlotNumber > ListIndicatorTower.Count - 1)
                    return;

                if (ListIndicatorTower[tower.SlotNumber].CurrentTowerScript == null)
                {
                    CreateNewTower(tower.IDPrefab, tower.SlotNumber);
                }
            }
        }
    }

    GameObject FindTowerPrefab(int IDPrefab)
    {
        // Linear search of the fixed tower table by the unit's prefabID. It returns the matching
        // shop prefab, or null when nothing matches, so CreateNewTower needs an ID that exists
        // here.
        for (int i = 0; i < DataController.Instance().MapsFixedDataBlock.TowersData.Count; i++)
        {
            if (DataController.Instance().MapsFixedDataBlock.TowersData[i]._UnitTower.prefabID == IDPrefab)
            {
				return DataController.Instance().MapsFixedDataBlock.TowersData[i].PrefabShop;
            }
        }
        return null;
    }

    void ShowCreepDataOnMap(List<CreepMapDataBlock> list)
    {
        // Cleared first so indices from a previously shown map don't remain.
        currentIndexCreeps.Clear ();
        HideAllCreepPrefab ();
        if (list.Count > 0)
        {
            for (int i = 0; i < list.Count; i++)
            {
                // Every prefab with a matching creep type is shown and recorded, so a type listed
                // twice in the map data adds its index twice.
                for (int j = 0; j < ListPrefab.Count; j++)
                {
                    if (ListPrefab[j].creepdata._CreepType == list[i]._CreepType)
                    {
                        ListPrefab[j].transform.gameObject.SetActive(true);
						currentIndexCreeps.Add(j);
                    }
                }
            }
        }
        else
        {
            // A map with an empty creep list shows every creep prefab; since HideAllCreepPrefab
            // just ran, all of their indices get recorded.
            ShowAllCreepPrefab();
        }
    }

    void HideAllCreepPrefab()
    {
        for (int j = 0; j < ListPrefab.Count; j++)
        {
            if (ListPrefab[j].transform.gameObject.activeSelf)
            {
                ListPrefab[j].transform.gameObject.SetActive(false);
            }
        }
    }

    void ShowAllCreepPrefab()
    {
        for (int j = 0; j < ListPrefab.Count; j++)
        {
            if (!ListPrefab[j].transform.gameObject.activeSelf)
            {
				ListPrefab[j].transform.gameObject.SetActive(true);
				currentIndexCreeps.Add(j);
            }
        }
    }

    public void BackHome()
    {
		MenuController.instance.PlayClickButtonSound ();
        transitMapConfirm.TriggerFadeOut();
        transitBorder.TriggerGroupFadeOut();
        // Fades this screen out and shows the first confirm screen again.
        mapConfirmNewController.Show();
    }

    public void ClickShopTowerUpgrade()
    {
		MenuController.instance.PlayClickButtonSound ();
        transitMapConfirm.TriggerFadeOut();
        transitBorder.TriggerGroupFadeOut();
        FindObjectOfType<TowerScrollController>().Show();
    }
    

    public void ClickShowMonsterInfo(CreepMapDataBlock data)
    {
		MenuController.instance.PlayClickButtonSound ();
        // Clicks are ignored while any tower's construct or deconstruct animation is running.
        if (CheckIfAnimationRunning())
            return;

        transitMonsterChoose.TriggerGroupTransition();
        WhenShowPopUp();
        ShowPrefabMonsterInfo(data);
        EventManager.TriggerEvent((int)EventManager.EventTypes.ShowMenu_MonsterInfo);
    }

	/// <summary>
	/// Clones each creep prefab of the clicked type under MonsterPrefabInfoPos. Each clone is
	/// turned 180 degrees about Y, scaled by 100 and has its Collider removed, and the name and
	/// info texts are filled in.
	/// </summary>
	void ShowPrefabMonsterInfo(CreepMapDataBlock data)
	{
		for (int i = 0; i < ListPrefab.Count; i++) {	
			if(ListPrefab[i].creepdata._CreepType == data._CreepType)
			{
				GameObject instance = Instantiate(ListPrefab[i].transform.gameObject);
				instance.SetActive(true);
				instance.transform.SetParent (MonsterPrefabInfoPos.transform);
				instance.transform.localPosition = Vector3.zero;
				instance.transform.localEulerAngles = new Vector3 (0, 180, 0);
				instance.transform.localScale = new Vector3 (100, 100, 100);
				Destroy (instance.GetComponent<Collider> ());
				MonsteInfoNameText.text = data.NameInGame;
                MonsteInfoText.text = data.TextInfo;
			}
		}
	}

	public void BackShowMonsterInfo()
    {
		MenuController.instance.PlayClickButtonSound ();
        foreach (Transform child in MonsterPrefabInfoPos.transform)
        {
            // Destroys the clones made by ShowPrefabMonsterInfo so the next opening starts empty.
            Destroy(child.gameObject);
        }
        transitMonsterChoose.TriggerGroupFadeOut();
        WhenHidePopUp();

		EventManager.TriggerEvent((int)EventManager.EventTypes.ShowMenuTower_FunnelView);
	}

    public void ClickShowSelectTower(int index)
    {
		MenuController.instance.PlayClickButtonSound ();
        if (CheckIfAnimationRunning())
            return;
        Debug.Log("ClickShowSelectTower");

        // Read later by ChooseTowerInThisTile as the target slot.
        CurrentSlotChoose = index;
        transitTowerChoose.TriggerGroupTransition();
        FindObjectOfType<SelectTowerController>().Show();
        WhenShowPopUp();

        EventManager.TriggerEvent((int)EventManager.EventTypes.ShowMenu_SelectEmptyTile);
    }

    public void ClickHideSelectTower()
    {
		MenuController.instance.PlayClickButtonSound ();
        transitTowerChoose.TriggerGroupFadeOut();
        WhenHidePopUp();
    }
    

    public void ChooseTowerInThisTile(int PrefabID)
    {
        Debug.Log("CurrentSlotChoose: " + CurrentSlotChoose);
        Debug.Log("Choose PrefabID: " + PrefabID);
        // Case 1 is an empty chosen slot. If the chosen tower already stands in another slot, it
        // is deconstructed there and its copy is built here after one second; otherwise it is
        // built at once.
        if (ListIndicatorTower[CurrentSlotChoose].CurrentTowerScript == null)
        {
            bool IsThisTowerExist = false;
            for (int i = 0; i < ListIndicatorTower.Count; i++)
            {
                if (ListIndicatorTower[i].CurrentTowerScript != null &&
                    ListIndicatorTower[i].CurrentTowerScript.PrefabID == PrefabID)
                {
                    IsThisTowerExist = true;
                    ListIndicatorTower[i].CurrentTowerScript.DeConstruct();
                    GameObject oldGO = ListIndicatorTower[i].CurrentTowerScript.gameObject;
                    // ClearOldTower sets this prefab's SlotNumber to -1 right away, and the
                    // delayed CreateNewTower then sets it to the chosen slot. For example, moving
                    // prefab 7 from slot 0 to slot 3 ends with its SlotNumber at 3.
                    StartCoroutine (ClearOldTower (oldGO, ListIndicatorTower[i].CurrentTowerScript.PrefabID));
                    break;
                }
            }
            if (IsThisTowerExist)
            {
                StartCoroutine(CreateNewTowerCoroutine(PrefabID, CurrentSlotChoose));
            }
            else
            {
                CreateNewTower(PrefabID, CurrentSlotChoose);
            }

        }
        else
        {
            if (ListIndicatorTower[CurrentSlotChoose].CurrentTowerScript != null)
            {
                Debug.Log("CurrentSlotChoose ID: " + ListIndicatorTower[CurrentSlotChoose].CurrentTowerScript.PrefabID);
                // Choosing the tower that already stands in this slot changes nothing.
                if (ListIndicatorTower[CurrentSlotChoose].CurrentTowerScript.PrefabID == PrefabID)
                {
                    return;
                }
                else
                {
                        // Case 2 is a slot that holds another tower. If the chosen tower stands
                        // elsewhere, the two swap; otherwise the occupant is torn down and the
                        // chosen tower is built in its place.
                        bool IsThisTowerExist = false;
                        int _PrefabIdNew = PrefabID;
                        int _PrefabIdOld = -1;
                        int _indexOld = CurrentSlotChoose;
                        int _indexNew = -1;
                        for (int i = 0; i < ListIndicatorTower.Count; i++)
                        {
                            if (ListIndicatorTower[i].CurrentTowerScript != null &&
                                ListIndicatorTower[i].CurrentTowerScript.PrefabID == PrefabID)
                            {
                                IsThisTowerExist = true;
                                _PrefabIdOld = ListIndicatorTower[CurrentSlotChoose].CurrentTowerScript.PrefabID;
                                _indexNew = i;
                                break;
                            }
                        }

                        if (IsThisTowerExist)
                        {
                            // Example: slot 1 holds prefab 4 and prefab 9 sits in slot 2. Choosing
                            // 9 for slot 1 calls CreateNewTowerSameTime(9, 4, 1, 2), which leaves
                            // 9 in slot 1 and 4 in slot 2.
                            StartCoroutine(CreateNewTowerSameTime(_PrefabIdNew, _PrefabIdOld, _indexOld, _indexNew));
                        }
                        else
                        {
                            // The occupant's SlotNumber becomes -1 at once and its model is
                            // destroyed after one second, while the new tower appears in the same
                            // slot after the same delay.
                            ListIndicatorTower[_indexOld].CurrentTowerScript.DeConstruct();
                            GameObject oldGO = ListIndicatorTower[_indexOld].CurrentTowerScript.gameObject;
                            StartCoroutine(ClearOldTower(oldGO, ListIndicatorTower[_indexOld].CurrentTowerScript.PrefabID));
                            StartCoroutine(CreateNewTowerCoroutine(_PrefabIdNew, _indexOld));
                    }
                }
            }

        }
    }

    IEnumerator CreateNewTowerCoroutine (int newPrefabID, int indexIndicator)
    {
        // The one-second wait matches the delay in ClearOldTower, so the old model disappears as
        // the new one is built.
        yield return MathUtils.GetWaitForSeconds (1f);
        CreateNewTower (newPrefabID, indexIndicator);
    }

	IEnumerator ClearOldTower (GameObject go, int prefabID)
	{
		// The saved slot is cleared before the wait, so anything that reads TowerUnlocked during
		// that second already sees the tower as unplaced.
		for (int i = 0; i < DataController.Instance ()._UserData.TowerUnlocked.Count; i++) {
			if (DataController.Instance ()._UserData.TowerUnlocked [i].IDPrefab == prefabID) {
				DataController.Instance ()._UserData.TowerUnlocked [i].SlotNumber = -1;
				break;
			}
		}
		yield return MathUtils.GetWaitForSeconds (1f);
		Destroy (go);
	}

	IEnumerator CreateNewTowerSameTime (int id1, int id2, int index1, int index2)
	{
		// Both towers deconstruct together; after one second both models are destroyed and rebuilt
		// as id1 at index1 and id2 at index2, and CreateNewTower rewrites both SlotNumbers.
		ListIndicatorTower [index1].CurrentTowerScript.DeConstruct ();
		ListIndicatorTower [index2].CurrentTowerScript.DeConstruct ();
		yield return MathUtils.GetWaitForSeconds (1f);
		GameObject obj = ListIndicatorTower [index1].CurrentTowerScript.gameObject;
		GameObject obj2 = ListIndicatorTower [index2].CurrentTowerScript.gameObject;
		Destroy (obj);
		Destroy (obj2);
		CreateNewTower (id1, index1);
		CreateNewTower (id2, index2);
	}

    void CreateNewTower(int newPrefabID, int indexIndicator)
    {
        // Builds the shop prefab under the slot's point, resets its local position and scale,
        // starts its Construct animation and saves the slot number on the first TowerUnlocked
        // entry with that ID.
        GameObject go = FindTowerPrefab(newPrefabID);
		GameObject newGo = Instantiate (go);
        newGo.transform.SetParent(ListPointTower[indexIndicator]);
        newGo.transform.localPosition = Vector3.zero;
        newGo.transform.localScale = Vector3.one;
        ListIndicatorTower[indexIndicator].CurrentTowerScript = newGo.GetComponent<TowerUIClick>();
        // ShowTower and ChooseTowerInThisTile match their ID lookups against this PrefabID.
        ListIndicatorTower[indexIndicator].CurrentTowerScript.PrefabID = newPrefabID;
        ListIndicatorTower[indexIndicator].CurrentTowerScript.Construct();
        for (int i = 0; i < DataController.Instance()._UserData.TowerUnlocked.Count; i++)
        {
            if (DataController.Instance()._UserData.TowerUnlocked[i].IDPrefab == newPrefabID)
            {
                DataController.Instance()._UserData.TowerUnlocked[i].SlotNumber = indexIndicator;
                break;
            }
        }
    }

    bool CheckIfAnimationRunning()
    {
        // An enabled Animator marks a running animation, because TowerUIClick enables it for
        // Construct and Deconstruct and disables it one second after Construct.
        for (int i = 0; i < ListIndicatorTower.Count; i++)
        {
            if (ListIndicatorTower[i].CurrentTowerScript != null)
            {
                if (ListIndicatorTower[i].CurrentTowerScript.ani.enabled)
                {
                    return true;
                }
            }
        }
        return false;
    }

    void WhenShowPopUp()
    {
        // Hides the border, the current map's creeps and all tower models, and disables each
        // indicator's 2D collider while a popup is up; WhenHidePopUp reverses each step.
        transitBorder.TriggerGroupFadeOut();
		for (int i = 0; i < currentIndexCreeps.Count; i++) {
			ListPrefab [currentIndexCreeps [i]].gameObject.SetActive (false);
		}
        for (int i = 0; i < ListIndicatorTower.Count; i++)
        {
            if (ListIndicatorTower[i].CurrentTowerScript)
                ListIndicatorTower[i].CurrentTowerScript.gameObject.SetActive(false);
            ListIndicatorTower[i].GetComponent<Collider2D>().enabled = false;
        }
    }

    void WhenHidePopUp()
    {
        transitBorder.TriggerGroupTransition();
		for (int i = 0; i < currentIndexCreeps.Count; i++) {
			ListPrefab [currentIndexCreeps [i]].gameObject.SetActive (true);
		}
        for (int i = 0; i < ListIndicatorTower.Count; i++)
        {
            if (ListIndicatorTower[i].CurrentTowerScript)
                ListIndicatorTower[i].CurrentTowerScript.gameObject.SetActive(true);
            ListIndicatorTower[i].GetComponent<Collider2D>().enabled = true;
        }
    }

    public void ClickPlay()
    {
		MenuController.instance.PlayClickButtonSound ();
        transitBorder.TriggerGroupFadeOut();
        // Loads the scene half a second later. Invoke finds LoadNewScene by name, so renaming that
        // method stops the scene load.
        Invoke("LoadNewScene", .5f);
    }

    private void LoadNewScene()
    {
        // Uses the scene name of the map passed to Show.
        newLoading.instance.LoadNewScene(thisdata.NameScene);
    }
}
