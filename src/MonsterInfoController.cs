using UnityEngine;
using EnhancedUI;
using EnhancedUI.EnhancedScroller;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Events;

/// <summary>
/// Monster info pager on EnhancedScroller; textIndex shows the centred cell as "current/total".
/// </summary>
public class MonsterInfoController : MonoBehaviour, IEnhancedScrollerDelegate
{
	// Internal representation of the data.
	private List<MonsterCellData> _data;
	
	public EnhancedScroller monsterScroller;
	public MonsterCellView monsterCellViewPrefab;
	private RectTransform scrollerRect;

	public float sizeCellView = 100f;
	public Text textIndex;
	private string slash = "/";

	public TransitionalObject transitMonsterInfo;

	void Start ()
	{
	}

	public void Show()
	{
		transitMonsterInfo.TriggerTransition();
		_data = new List<MonsterCellData>();
		foreach (CreepMapDataBlock creep in DataController.GetCurrentMapData().CreepsPrefabTypes)
		{
			_data.Add(new MonsterCellData { Info = creep.TextInfo });
		}
		scrollerRect = monsterScroller.GetComponent<RectTransform>();
		monsterScroller.Delegate = this;
		monsterScroller.onSnapDone = OnSnapDone;
		monsterScroller.ReloadData();
		monsterScroller.JumpToDataIndex(0);
	}

	/// <summary>
	/// Hides this panel and shows the MapConfirmControllerNew screen.
	/// </summary>
	public void BackHome()
	{
		transitMonsterInfo.TriggerFadeOut();
		FindObjectOfType<MapConfirmControllerNew>().Show();
	}

	void OnSnapDone ()
	{
		// Centre cell is the one under the viewport midpoint.
		int centerIndex = monsterScroller.GetCellViewIndexAtPosition(monsterScroller.ScrollPosition + scrollerRect.rect.width / 2);
		// Example: centre index 2 with 5 cells shows "3/5".
		textIndex.text = (centerIndex + 1) + slash + _data.Count;
	}


	/// <summary>
	/// Steps one cell left; does nothing on the first cell.
	/// </summary>
	public void ClickLeft()
	{
		int centerIndex = monsterScroller.GetCellViewIndexAtPosition(monsterScroller.ScrollPosition + scrollerRect.rect.width / 2);
		if(centerIndex>0)
		{
			monsterScroller.JumpToDataIndex (centerIndex-1);
		}
	}

	/// <summary>
	/// Steps one cell right; does nothing on the last cell, index _data.Count - 1.
	/// </summary>
	public void ClickRight()
	{
		int centerIndex = monsterScroller.GetCellViewIndexAtPosition(monsterScroller.ScrollPosition + scrollerRect.rect.width / 2);

		if(centerIndex<_data.Count - 1)
		{
			monsterScroller.JumpToDataIndex (centerIndex+1);
		}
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
		MonsterCellView cellView = scroller.GetCellView(monsterCellViewPrefab) as MonsterCellView;
		
		// Cells are recycled, so data is set again on every request.
		cellView.SetData(_data[dataIndex]);
		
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
