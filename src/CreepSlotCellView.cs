/*
 * Shows one creep slot's icon and a lock overlay that is visible while the slot is locked, and
 * forwards clicks on unlocked slots to the controller.
 */
using UnityEngine;
using UnityEngine.UI;
using AlienDemons.Data;

public class CreepSlotCellView : MonoBehaviour {

	public CreepSlotData _data;
	public RawImage CreepIcon;
	public GameObject LockObject;

	private MapConfirmControllerNew thisController;

	void Start () {
	
	}
	
	public void SetData (CreepSlotData data, MapConfirmControllerNew controller)
	{
		_data = data;
		if (_data.IconImage != null) {
			CreepIcon.texture = _data.IconImage;
			// Resizes the image to the texture's own pixel size.
			CreepIcon.SetNativeSize ();
		}
		if (_data.IsUnlock) {
			LockObject.SetActive (false);
		}else{
			LockObject.SetActive (true);
		}

		thisController = controller;
	}

	/// <summary>
	/// This overload only updates the visuals; OnClick still uses the _data and controller set by
	/// the other overload.
	/// </summary>
	public void SetData (Texture image, bool isUnlock)
	{
		if (image != null) {
			CreepIcon.texture = image;
		}
		if (isUnlock) {
			LockObject.SetActive (false);
		}else{
			LockObject.SetActive (true);
		}
	}

	public void OnClick()
	{
		if (_data.IsUnlock == true) {
			thisController.CreepSlotClick(_data._CreepMapDataBlockData);
		}else{
			
		}
	}
}
