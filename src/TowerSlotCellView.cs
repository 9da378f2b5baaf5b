/*
 * Shows one tower slot with an icon, a lock overlay and a highlight, and on click reports the slot
 * index and its tower prefab ID to the controller.
 */
using UnityEngine;
using UnityEngine.UI;

public class TowerSlotCellView : MonoBehaviour {

	public RawImage IconImage;
	public GameObject LockObject;
	public GameObject HightlightObject;
	TowerSlotData _data;
	private MapConfirmControllerNew thisController;
	public bool _isUnlock;
	public int prefabID = -1;

	void Start () {
	
	}
	
	public void SetData (TowerSlotData data, MapConfirmControllerNew controller)
	{
		if (data.IsUnlock == true) {
			LockObject.SetActive (false);
			if (data.Image != null) {
				IconImage.gameObject.SetActive (true);
				IconImage.texture = data.Image;
			} else {
				IconImage.gameObject.SetActive (false);
			}
		} else {
			// A locked slot only shows the lock; the icon keeps whatever state it had before.
			LockObject.SetActive (true);
		}

		prefabID = data.PrefabID;
		_isUnlock = data.IsUnlock;
		thisController = controller;
	}

	public void OnClick(int index)
	{
		if (_isUnlock)
		{
            // Unlocked slots report their prefab ID, which stays -1 when no tower is set; locked
            // slots do nothing.
            if (prefabID != -1)
            {
                thisController.TowerSlotClick(index, prefabID);
            }
            else
            {
                thisController.TowerSlotClick(index, -1);
            }
        }else{
			
		}
	}

	public void ShowHighlight ()
	{
		HightlightObject.SetActive (true);
	}

	public void HideHightlight ()
	{
		HightlightObject.SetActive (false);
	}
}
