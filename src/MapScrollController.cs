using UnityEngine;
using EnhancedUI;
using EnhancedUI.EnhancedScroller;


using System.Collections.Generic;
using AlienDemons.Data;

/// <summary>
/// Map carousel. _data holds an empty cell at each end and a coming-soon cell after the maps, so
/// data index i+1 is map i.
/// </summary>
public class MapScrollController : MonoBehaviour, IEnhancedScrollerDelegate {
	
	// Internal representation of the data.
	private List<MapCellData> _data;
	
	// For recycling, we only need to specify a prefab for each cell type
	public EnhancedScroller mapScroller;
	public MapCellView mapCellViewPrefab;
	private RectTransform scrollerRect;
	public float sizeCellView = 100f;
	public int _curCenterIndex;

	public TransitionalObject darkBG;
	public TransitionalObject transitPopupMapLock;
	public TransitionalObject transitMapsList;

	public UnlockNewItemController UnlockItemController;

	bool isShow = false;
	DataController _DataController;
	// Use this for initialization
	void Start () {
		InitDataMaps ();
	}
	
	/// <summary>
	/// Fixed-name variant where only Map 1 is open.
	/// </summary>
	public void InitMapsScroll()
	{
		_data = new List<MapCellData>();	
		_data.Add (MapCellData.CreateEmpty());
		_data.Add (MapCellData.CreateMapTemplate("Map 1", true));
		_data.Add (MapCellData.CreateMapTemplate("Map 2", false));
		_data.Add (MapCellData.CreateMapTemplate("Map 3", false));
		_data.Add (MapCellData.CreateMapTemplate("Map 4", false));
		_data.Add (MapCellData.CreateMapTemplate("Map 5", false));
		_data.Add (MapCellData.CreateMapTemplate("Map 6", false));
		_data.Add (MapCellData.CreateMapTemplate("Map 7", false));
		_data.Add (MapCellData.CreateMapTemplate("Map 8", false));
		_data.Add (MapCellData.CreateMapTemplate("Map 9", false));
		_data.Add (MapCellData.CreateMapTemplate("Map 10", false));
		_data.Add (MapCellData.CreateComingSoon ());
		_data.Add (MapCellData.CreateEmpty());

		this.scrollerRect = this.mapScroller.GetComponent<RectTransform>();;
		
		// Tell the scroller that this script will be its delegate
		this.mapScroller.Delegate = this;
		
		// Reload the scroller with the data so it can populate itself
		this.mapScroller.ReloadData();
		// Data index 1 is Map 1, since index 0 is the leading empty cell.
		_curCenterIndex = 1;
		mapScroller.JumpToDataIndex (0);
	}

	/// <summary>
	/// The first listMapDataUnlocked.Count maps are open; the rest are locked with 0 stars.
	/// </summary>
	public void InitMapsScroll(MapsDataBlock data, List<MapData> listMapDataUnlocked)
	{
		_data = new List<MapCellData>();	

		_data.Add (MapCellData.CreateEmpty());

		// Picks the first unlocked map with TimePlayed 0, else the last unlocked map. Example: 4
		// unlocked, maps 0-2 played, map 3 not: 3. All four played: also 3.
		int _indexSelect = -1;
		for (int i = 0; i < data.MapsData.Count; i++) {
			if (i < listMapDataUnlocked.Count) {
				if (listMapDataUnlocked[i].TimePlayed == 0)
				{
					_data.Add (MapCellData.CreateMapTemplate (data.MapsData [i], true, true, listMapDataUnlocked[i].StarPass));
					if (_indexSelect == -1) {
						_indexSelect = i;
					}
				}else{
					_data.Add (MapCellData.CreateMapTemplate (data.MapsData [i], true, false, listMapDataUnlocked[i].StarPass));
				}
			} else {
				_data.Add (MapCellData.CreateMapTemplate (data.MapsData [i], false, false, 0));
			}
		}
		if (_indexSelect == -1) {
			_indexSelect = listMapDataUnlocked.Count-1;
		}
		_data.Add (MapCellData.CreateComingSoon ());
		_data.Add (MapCellData.CreateEmpty());
		
		this.scrollerRect = this.mapScroller.GetComponent<RectTransform>();;

		// Tell the scroller that this script will be its delegate
		this.mapScroller.Delegate = this;

		// Reload the scroller with the data so it can populate itself
		this.mapScroller.ReloadData();

		mapScroller.onSnapDone = OnSnapDone;
		mapScroller.onBeginDrag = OnBeginDrag;
		// As in OnCellViewClick, the jump target is one data index before the cell meant for the
		// centre, and data index _indexSelect+1 holds map _indexSelect.
		_curCenterIndex = _indexSelect;
		mapScroller.JumpToDataIndex (_curCenterIndex);
	}

	public void InitDataMaps()
	{
		_DataController = DataController.Instance ();
		InitMapsScroll (_DataController.MapsFixedDataBlock,_DataController._ListMapDataUnlocked);
	}

	public void Show()
	{
		Debug.Log ("Show Maps");

		// A pending tower unlock is shown instead of the map list.
		if (_DataController.CurrentUnlockTowerID.Count > 0) {
			ShowUnlockNewItem();
		} else {
			transitMapsList.TriggerTransition ();
			isShow = true;
			// Reports the centred map right away, since no snap has happened yet.
			OnSnapDone ();
		}
	}

	void ShowUnlockNewItem()
	{
		UnlockItemController.Show ();
	}

	public void Hide()
	{
		transitMapsList.TriggerFadeOut ();
		isShow = false;
	}

	void OnBeginDrag()
	{
		if (isShow) {
			EventManager.GetViewHandler(0).MapDrag ();
		}
	}

	void OnSnapDone ()
	{
		// The centred cell is the one under the viewport midpoint. Example: scroll position 300,
		// width 600 gives the cell at 600.
		int curCenterIndex = mapScroller.GetCellViewIndexAtPosition (mapScroller.ScrollPosition + scrollerRect.rect.width / 2);
		if (isShow) {
			EventManager.GetViewHandler(0).ChooseMap (curCenterIndex);
		}
	}

	/// <summary>
	/// Clicking a side cell centres it by jumping to the cell before it; clicking the centred cell
	/// plays it.
	/// </summary>
	void OnCellViewClick (int dataIndex)
	{

		_curCenterIndex = mapScroller.GetCellViewIndexAtPosition (mapScroller.ScrollPosition + scrollerRect.rect.width / 2);
		if (dataIndex > _curCenterIndex) {
					mapScroller.JumpToDataIndex (dataIndex - 1);
			EventManager.GetViewHandler (0).ChooseMap (dataIndex);
				} else if (dataIndex < _curCenterIndex) {
					mapScroller.JumpToDataIndex (dataIndex - 1);
			EventManager.GetViewHandler (0).ChooseMap (dataIndex);
				} else {
					ClickPlay ();
				}
	}

	public void ClickPlay()
	{
		MenuController.instance.PlayClickButtonSound ();
		_curCenterIndex = mapScroller.GetCellViewIndexAtPosition (mapScroller.ScrollPosition + scrollerRect.rect.width / 2);
		if (_data [_curCenterIndex].IsOpen == false) {
			darkBG.TriggerTransition ();
			transitPopupMapLock.TriggerTransition ();
		} else {
			transitMapsList.TriggerFadeOut ();
			FindObjectOfType<MapConfirmControllerNew> ().Show (_data [_curCenterIndex].mapdata);
			// Minus one skips the leading empty cell, giving the index into the map list.
			_DataController.CurrentIndexMap = _curCenterIndex - 1;
			_DataController.CurrentMapName = _data [_curCenterIndex].mapdata.Name;
			EventManager.TriggerEvent((int)EventManager.EventTypes.NotUseEventClick_Start_Load);
		}
	}

	public void ClosePopupMapLock()
	{
		MenuController.instance.PlayClickButtonSound ();
		darkBG.TriggerFadeOut ();
		transitPopupMapLock.TriggerFadeOut ();
	}

	/// <summary>
	/// This function must be implemented by the concrete class to specify what
	/// is drawn at the specified data index and cell index.
	/// </summary>
	/// <param name="scroller">This is the EnhancedScroller that is requesting the cell view.</param>
	/// <param name="dataIndex">This is the index of the data associated with the cell.</param>
	/// <param name="cellIndex">
	/// This is the index of the cell being requested. Be aware that this is not
	/// always the same as the data index. It is also worth noting that this index
	/// is not the same as the index into the list of active cells in the scroller. This
	/// index is the index of the cell being displayed in a theoretically infinite
	/// virtualized list of cells. [0, 1, 2, 3, ... infinity]
	/// </param>
	/// <returns>The cell for the scroller to use.</returns>
	public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
	{
		// get a cell from the scroller's recycled cell pool, passing in the prefab if a new cell must be created
		MapCellView cellView = scroller.GetCellView (mapCellViewPrefab) as MapCellView;
		
		// in this example, we just pass the data to our cell's view which will update its UI
		cellView.SetData (_data [dataIndex]);
		// Cells are recycled, so the scroll rect and click handler are set on every request.
		cellView.SetScrollRect (scrollerRect);
		cellView.OnViewClick = OnCellViewClick;
		return cellView;
	}
	
	/// <summary>
	/// This function must be implemented by the concrete class to specify what
	/// is the expected size for the cell at the specified data index.
	/// </summary>
	/// <param name="scroller">This is the EnhancedScroller that is requesting the cell view.</param>
	/// <param name="dataIndex">This is the index of the data associated with the cell.</param>
	public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
	{
		return sizeCellView;
	}
	
	/// <summary>
	/// This function must be implemented by the concrete class to specify how many
	/// cells will be in the scroller.
	/// </summary>
	/// <param name="scroller">This is the EnhancedScroller that is requesting the cell view.</param>
	public int GetNumberOfCells(EnhancedScroller scroller)
	{
		return _data.Count;
	}


}
