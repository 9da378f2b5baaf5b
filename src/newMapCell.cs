/*
 * Forwards a click on this cell to the map selector, passing its world position.
 */
using UnityEngine;

public class newMapCell : MonoBehaviour {
    // Use this for initialization
    void Start () {
		
	}

    public void OnClick()
    {
        MapSelectController.instance.MapClickButton(transform.position);
    }
}
