/*
 * A plain record of a tower slot's image, lock state and prefab ID.
 */
using UnityEngine;

public class TowerSlotData  {

	public Texture Image;
	public bool IsUnlock ;
    public int PrefabID;
	public TowerSlotData(Texture _Image, bool _IsUnlock, int _PrefabID)
	{
		Image = _Image;
		IsUnlock = _IsUnlock;
        PrefabID = _PrefabID;
    }
}
